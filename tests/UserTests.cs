/*
 * Tests for the user maintenance dialog, opened from the main form's menu, and for the Users store
 * that it edits and saves. The constructor makes the new temporary folder the current directory.
 * Dispose disposes the forms, restores the saved directory and only then deletes the folder.
 * Message boxes raised by the dialog are answered by Ui.Answer, which must be armed before the
 * step that shows them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace P3GUITest.Tests
{
	public class UserTests : IDisposable
	{
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// The current directory belongs to the whole process, so it is kept here for Dispose to
		/// put back.
		/// </summary>
		string cwd = Directory.GetCurrentDirectory();

		public UserTests()
		{
			Directory.CreateDirectory(dir);
			// The dialog opens the user file of the current directory.
			Directory.SetCurrentDirectory(dir);
		}

		public void Dispose()
		{
			Ui.CloseAll();
			Directory.SetCurrentDirectory(cwd);
			Directory.Delete(dir, true);
		}

		static string Row(CheckedListBox list, int i)
		{
			// Rows hold fields joined by " \t", for example "bob \tOperator \tBob".
			return (string)list.Items[i];
		}

		[Fact]
		public void UserMaintenanceAddsRemovesSavesAndDeletesAll()
		{
			Form1 main = new Form1(IDType.Administrator);
			main.Show();
			MenuItem command = Ui.Get<MenuItem>(main, "menuItemUserMaintenance");
			command.PerformClick();
			UsersMaintenance dlg = Ui.Open<UsersMaintenance>();
			// A second click while the dialog is open opens no other one, so only the main form
			// and one dialog are open.
			command.PerformClick();
			Assert.Equal(2, Application.OpenForms.Count);

			CheckedListBox list = Ui.Get<CheckedListBox>(dlg, "checkedListBoxUsers");
			// A fresh folder holds only the default administrator.
			Assert.Single(list.Items);
			Assert.StartsWith(Users.AdminID + " ", Row(list, 0));

			Ui.Click(dlg, "buttonAddNew");
			TextBox id = Ui.Get<TextBox>(dlg, "textBoxUsID");
			Assert.True(id.Enabled);
			id.Text = "bob";
			Ui.Get<TextBox>(dlg, "textBoxUsPassword").Text = "secret";
			Ui.Get<TextBox>(dlg, "textBoxUsName").Text = "Bob";
			Ui.Get<ComboBox>(dlg, "ComboBoxUsCategory").Text = "Operator";
			Ui.Click(dlg, "buttonUsUpdateUser");
			Assert.StartsWith("bob \tOperator \tBob", Row(list, 1));

			// Removing the only administrator brings the default one back.
			list.SelectedIndex = 0;
			// Bob moves up to row 0, and the default administrator is added again at the end.
			Ui.Click(dlg, "buttonRemoveUser");
			Assert.Equal(2, list.Items.Count);
			Assert.StartsWith("bob ", Row(list, 0));
			Assert.StartsWith(Users.AdminID + " \tAdministrator", Row(list, 1));

			Ui.Get<CheckBox>(dlg, "checkBoxEnableUserLogin").Checked = true;
			Ui.Click(dlg, "buttonSaveUsers");

			// This resets the list to the default administrator alone. The file saved above still
			// holds bob, as checked further down.
			Ui.Click(dlg, "buttonInitializeALL");
			Assert.Single(list.Items);
			Assert.StartsWith(Users.AdminID + " ", Row(list, 0));
			dlg.Close();
			Assert.False(UsersMaintenance.DialogOpened);

			// The program reads the saved file on its next start.
			Users saved = new Users(dir);
			Assert.True(saved.EnableUserLogin);
			Assert.False(saved.EnableGuestLogin);
			IDType type = IDType.Guest;
			// CheckUser sets type through ref on success. Guest is only a starting value that gets
			// overwritten.
			Assert.Equal(UserStatus.OK, saved.CheckUser("bob", "secret", ref type));
			Assert.Equal(IDType.Operator, type);
			Assert.Equal(UserStatus.OK, saved.CheckUser(Users.AdminID, Users.AdminID, ref type));
			Assert.Equal(IDType.Administrator, type);
		}

		[Fact]
		public void PendingEditsAreSavedBeforeMovingOnAndKeptWhenRefused()
		{
			Form1 main = new Form1(IDType.Administrator);
			main.Show();
			Ui.Get<MenuItem>(main, "menuItemUserMaintenance").PerformClick();
			UsersMaintenance dlg = Ui.Open<UsersMaintenance>();
			CheckedListBox list = Ui.Get<CheckedListBox>(dlg, "checkedListBoxUsers");
			TextBox id = Ui.Get<TextBox>(dlg, "textBoxUsID");
			Ui.Click(dlg, "buttonAddNew");
			// A blank ID makes the pending edit invalid.
			id.Text = "";

			// Yes to saving, then OK to the refusal: the edit and the user being edited stay.
			List<string> boxes = Ui.Answer(DialogResult.Yes, DialogResult.OK);
			// Message boxes are modal, so Answer's timer is started before the selection change
			// that raises them.
			list.SelectedIndex = 0;
			Assert.Equal(new[] { "Save Changes?", "No User ID" }, boxes);
			// Selection goes back to the user being edited, row 1.
			Assert.Equal(1, list.SelectedIndex);
			Assert.Equal("", id.Text);

			boxes = Ui.Answer(DialogResult.Yes, DialogResult.OK);
			// Closing is refused in the same way, so the form is not disposed.
			dlg.Close();
			Assert.Equal(new[] { "Save Changes?", "No User ID" }, boxes);
			Assert.False(dlg.IsDisposed);

			id.Text = "carol";
			// With a valid ID only the save prompt appears. The user is stored, and the fields
			// load the newly selected administrator.
			boxes = Ui.Answer(DialogResult.Yes);
			list.SelectedIndex = 0;
			Assert.Single(boxes);
			Assert.StartsWith("carol ", Row(list, 1));
			Assert.Equal(0, list.SelectedIndex);
			Assert.Equal(Users.AdminID, id.Text);
		}

		[Fact]
		public void NewUsersGetFreshIdsAndTheirIdAsPassword()
		{
			Users users = new Users(dir);
			// A new store starts with user login disabled.
			Assert.False(users.EnableUserLogin);
			int first = users.AddNewUser();
			users.AddNewUser();
			// Removing the first added user checks that the next new ID does not clash with the
			// one left.
			users.GetUsers().RemoveAt(first);
			int last = users.AddNewUser();

			UserInfo ui = (UserInfo)users.GetUsers()[last];
			Assert.False(users.FindDuplicate(ui.ID, last));
			Assert.NotEqual(ui.ID + ui.ID, ui.Password);
			IDType type = IDType.Guest;
			// A new user logs in with its ID as password and as an Operator.
			Assert.Equal(UserStatus.OK, users.CheckUser(ui.ID, ui.ID, ref type));
			Assert.Equal(IDType.Operator, type);
		}

		[Fact]
		public void FindDuplicateSkipsTheUserBeingEdited()
		{
			Users users = new Users(dir);
			users.AddNewUser();
			// The second argument is the index to skip. The administrator at 0 is no duplicate of
			// itself, but it is one when index 1 is skipped, and -1 skips none.
			Assert.False(users.FindDuplicate(Users.AdminID, 0));
			Assert.True(users.FindDuplicate(Users.AdminID, 1));
			Assert.False(users.FindDuplicate("nobody", -1));
		}
	}
}
