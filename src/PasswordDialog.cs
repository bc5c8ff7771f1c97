/*
 * Asks for a user ID and password, and ends with OK only once Users.CheckUser accepts them; the
 * second button ends it with Cancel. After a refusal it shows the reason in red, clears the
 * password and waits for another try. After OK the caller reads UserType to learn the user's
 * category.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace P3GUITest
{
	public class PasswordDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelID;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.TextBox textBoxID;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonQuit;
		private System.ComponentModel.Container components = null;

		protected Users users = null;
		// the category of the user who logged in:
		public IDType UserType = IDType.Guest;

		public PasswordDialog(Users usersP, PasswordDialogButtons buttons)
		{
			users = usersP;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The pair names its dismiss button after OK, so OKQuit gives "Quit".
			buttonQuit.Text = buttons.ToString().Substring(2);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelID = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.labelMessage = new System.Windows.Forms.Label();
			this.textBoxID = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonQuit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelID
			// 
			this.labelID.Location = new System.Drawing.Point(16, 16);
			this.labelID.Name = "labelID";
			this.labelID.Size = new System.Drawing.Size(72, 20);
			this.labelID.TabIndex = 0;
			this.labelID.Text = "User ID:";
			this.labelID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxID
			// 
			this.textBoxID.Location = new System.Drawing.Point(96, 16);
			this.textBoxID.Name = "textBoxID";
			this.textBoxID.Size = new System.Drawing.Size(152, 20);
			this.textBoxID.TabIndex = 1;
			this.textBoxID.Text = "";
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(16, 48);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(72, 20);
			this.labelPassword.TabIndex = 2;
			this.labelPassword.Text = "Password:";
			this.labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(96, 48);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(152, 20);
			this.textBoxPassword.TabIndex = 3;
			this.textBoxPassword.Text = "";
			// 
			// labelMessage
			// 
			this.labelMessage.ForeColor = System.Drawing.Color.Red;
			this.labelMessage.Location = new System.Drawing.Point(16, 80);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(232, 20);
			this.labelMessage.TabIndex = 4;
			// 
			// buttonOK
			// 
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(88, 112);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(76, 28);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonQuit
			// 
			this.buttonQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonQuit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonQuit.Location = new System.Drawing.Point(172, 112);
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.Size = new System.Drawing.Size(76, 28);
			this.buttonQuit.TabIndex = 6;
			// 
			// PasswordDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonQuit;
			this.ClientSize = new System.Drawing.Size(264, 152);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.textBoxID);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonQuit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Login";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The password is trimmed but the ID is not. CheckUser sets UserType only on success,
			// so after a refusal it keeps its earlier value, Guest at first.
			UserStatus status = users.CheckUser(textBoxID.Text, textBoxPassword.Text.Trim(), ref UserType);
			if (status == UserStatus.OK)
			{
				// Setting DialogResult closes the modal dialog, so ShowDialog returns OK.
				this.DialogResult = DialogResult.OK;
				return;
			}

			// Ask again, with the reason shown.
			if (status == UserStatus.UserNotFound)
				labelMessage.Text = "User ID not found.";
			else
				labelMessage.Text = "Invalid password.";
			// Clearing and focusing the password lets the user retype just that field.
			textBoxPassword.Text = "";
			textBoxPassword.Focus();
		}
	}
}
