/*
 * Tests that drive the login dialog and the main form through their private controls, each test
 * working in its own new temporary folder that the constructor creates and Dispose removes after
 * disposing every open form. Login fills in the ID and password and presses OK. A refused login
 * leaves DialogResult at None and explains why in labelMessage.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace P3GUITest.Tests
{
	public class LoginTests : IDisposable
	{
		/// <summary>
		/// A unique folder per test instance keeps each test's user file apart from the others.
		/// </summary>
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public LoginTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Ui.CloseAll();
			Directory.Delete(dir, true);
		}

		static PasswordDialog Login(Users users, string id, string password)
		{
			PasswordDialog dlg = new PasswordDialog(users, PasswordDialogButtons.OKQuit);
			dlg.Show();
			Ui.Get<TextBox>(dlg, "textBoxID").Text = id;
			Ui.Get<TextBox>(dlg, "textBoxPassword").Text = password;
			Ui.Click(dlg, "buttonOK");
			return dlg;
		}

		static string Message(PasswordDialog dlg)
		{
			return Ui.Get<Label>(dlg, "labelMessage").Text;
		}

		[Fact]
		public void DefaultAdministratorLogsIn()
		{
			// The default administrator's password is its own ID.
			PasswordDialog dlg = Login(new Users(dir), Users.AdminID, Users.AdminID);
			Assert.Equal(DialogResult.OK, dlg.DialogResult);
			Assert.Equal(IDType.Administrator, dlg.UserType);
			Assert.Equal("Quit", Ui.Get<Button>(dlg, "buttonQuit").Text);
		}

		[Fact]
		public void UnknownIdAndWrongPasswordAreRefusedWithTheirOwnMessages()
		{
			Users users = new Users(dir);
			PasswordDialog dlg = Login(users, "nobody", Users.AdminID);
			Assert.Equal(DialogResult.None, dlg.DialogResult);
			Assert.Equal("User ID not found.", Message(dlg));

			dlg = Login(users, Users.AdminID, "wrong");
			Assert.Equal(DialogResult.None, dlg.DialogResult);
			Assert.Equal("Invalid password.", Message(dlg));
			// After a wrong password the password box is emptied.
			Assert.Equal("", Ui.Get<TextBox>(dlg, "textBoxPassword").Text);
		}

		[Fact]
		public void GuestNeedsNoPasswordOnlyWhileGuestLoginIsOn()
		{
			Users users = new Users(dir);
			// While guest login is off, the guest ID is reported as not found.
			Assert.Equal("User ID not found.", Message(Login(users, Users.GuestID, "")));

			users.EnableGuestLogin = true;
			PasswordDialog dlg = Login(users, Users.GuestID, "");
			Assert.Equal(DialogResult.OK, dlg.DialogResult);
			Assert.Equal(IDType.Guest, dlg.UserType);
		}

		[Fact]
		public void OnlyAdministratorsReachCalibrationAndUserMaintenance()
		{
			// The two menu items are enabled only for Administrator. Guest and Operator see them
			// disabled.
			foreach (IDType type in new IDType[] { IDType.Guest, IDType.Operator, IDType.Administrator })
			{
				Form1 main = new Form1(type);
				Assert.Equal(type == IDType.Administrator, Ui.Get<MenuItem>(main, "menuItemCalibration").Enabled);
				Assert.Equal(type == IDType.Administrator, Ui.Get<MenuItem>(main, "menuItemUserMaintenance").Enabled);
				main.Dispose();
			}
		}
	}
}
