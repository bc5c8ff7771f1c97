/*
 * A Windows Forms dialog for editing the login settings and user list held by a Users object built
 * from the process's current working directory. Load copies the two login flags into check boxes,
 * takes the UserInfo list from Users and fills the list box through RefreshUserList, which also
 * fills the detail fields. Detail edits reach the selected UserInfo only through
 * UpdateCurrentUser, which rejects a blank or duplicate ID. Three change flags each add a star to
 * their group box caption; saving clears all of them, and closing with any flag set asks whether
 * to save first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace P3GUITest
{
	public class UsersMaintenance : System.Windows.Forms.Form
	{
		// data members:
		private System.Windows.Forms.Button buttonInitializeALL;
		private System.Windows.Forms.Button buttonAddNew;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label soLabelFeatureID;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button buttonRemoveUser;
		private System.Windows.Forms.CheckedListBox checkedListBoxUsers;
		private System.Windows.Forms.Label uslabel6;
		private System.Windows.Forms.Label uslabel5;
		private System.Windows.Forms.Label uslabel4;
		private System.Windows.Forms.Label uslabel3;
		private System.Windows.Forms.Label uslabel1;
		private System.Windows.Forms.TextBox textBoxUsID;
		private System.Windows.Forms.TextBox textBoxUsName;
		private System.Windows.Forms.TextBox textBoxUsDesc;
		private System.Windows.Forms.ComboBox ComboBoxUsCategory;
		private System.Windows.Forms.Button buttonSaveUsers;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonUsUpdateUser;
		private System.Windows.Forms.TextBox textBoxUsPassword;
		private System.Windows.Forms.GroupBox groupBoxUsers;
		private System.Windows.Forms.GroupBox groupBoxMain;
		private System.Windows.Forms.CheckBox checkBoxEnableUserLogin;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox checkBoxGuestLogin;
		private System.ComponentModel.IContainer components;
		// members for computing changes:
		private Users		xtUsers;
		/// <summary>
		/// UserInfo list from xtUsers; list box rows are built from it in the same order, so
		/// CurrentSelectedUser indexes both.
		/// </summary>
		private ArrayList	users;
		protected bool	_UserInfoChanged=false;
		protected bool	_ThisNewUser=false;
		/// <summary>
		/// Detail group caption without the change star; ThisNewUser switches it, and
		/// UserInfoChanged prefixes "*" to it.
		/// </summary>
		protected string grpBox1Label = "User Setup";
		protected bool	_UserListChanged=false;
		protected bool	_UserMainChanged=false;
		/// <summary>
		/// -1 means no selection; RefreshUserList clamps it into 0..Count-1.
		/// </summary>
		private int		_CurrentSelectedUser=-1;
		/// <summary>
		/// Row format for the list box: ID, Type, Name and Description, separated by a space and a
		/// tab.
		/// </summary>
		private string		SF="{0} \t{1} \t{2} \t{3}";

		// for dialog re-entry safety:
		public static bool DialogOpened=false;

		/// <summary>
		/// Sets the static DialogOpened flag, which Dispose clears again.
		/// </summary>
		public UsersMaintenance()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// dialog open and operation flags:
			DialogOpened=true;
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

			// indicate user maintenance dialog not opened
			DialogOpened=false;
			
			// DialogOpened is cleared whether or not disposing is true.
			base.Dispose( disposing );
		}

		
		private void UsersMaintenance_Load(object sender, System.EventArgs e)
		{
			string projPath=Directory.GetCurrentDirectory();

			// The user data location follows whatever the working directory is when the dialog
			// loads.
			xtUsers=new Users(projPath);

			// set up isUserLogin frame:
			checkBoxEnableUserLogin.Checked=xtUsers.EnableUserLogin;
			checkBoxGuestLogin.Checked=xtUsers.EnableGuestLogin;
			// Setting the check boxes above fires their CheckedChanged handlers when the value
			// differs, which marks the main settings as changed, so the flag is reset here.
			UserMainChanged=false;
			// set up list box:
			users=xtUsers.GetUsers();
			// refresh the whole user page:
			RefreshUserList();
		}

		private void UsersMaintenance_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// check for change first:
			if(UserMainChanged || UserListChanged || UserInfoChanged)
			{
				string msg =   "You have made changes to the user list.  ";
					   msg+= "\nDo you want to save before you close?";
				DialogResult res=MessageBox.Show(msg, "Save Changes?",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				if(res==DialogResult.Yes)
				{
					
					// save current user info if applied:
					if(UserInfoChanged)
					{
						// Goes through the same validation as the Update button; a refused update
						// leaves UserInfoChanged set.
						this.buttonUsUpdateUser_Click(null/*fake object*/, null/*EventArgs, not used*/);
						// still changed when the update was refused, so stay open to mend it:
						if(UserInfoChanged)
						{
							e.Cancel=true;
							return;
						}
					}
					// save user setup information:
					if(UserMainChanged || UserListChanged)
					{
						// Saving clears all three flags, including the detail flag.
						this.buttonSaveUsers_Click(null/*fake object*/, null/*EventArgs, not used*/);
					}

				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxUsers = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonRemoveUser = new System.Windows.Forms.Button();
			this.buttonInitializeALL = new System.Windows.Forms.Button();
			this.buttonAddNew = new System.Windows.Forms.Button();
			this.buttonSaveUsers = new System.Windows.Forms.Button();
			this.checkedListBoxUsers = new System.Windows.Forms.CheckedListBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ComboBoxUsCategory = new System.Windows.Forms.ComboBox();
			this.textBoxUsDesc = new System.Windows.Forms.TextBox();
			this.textBoxUsName = new System.Windows.Forms.TextBox();
			this.textBoxUsID = new System.Windows.Forms.TextBox();
			this.buttonUsUpdateUser = new System.Windows.Forms.Button();
			this.textBoxUsPassword = new System.Windows.Forms.TextBox();
			this.soLabelFeatureID = new System.Windows.Forms.Label();
			this.uslabel6 = new System.Windows.Forms.Label();
			this.uslabel5 = new System.Windows.Forms.Label();
			this.uslabel4 = new System.Windows.Forms.Label();
			this.uslabel3 = new System.Windows.Forms.Label();
			this.uslabel1 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBoxMain = new System.Windows.Forms.GroupBox();
			this.checkBoxEnableUserLogin = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.checkBoxGuestLogin = new System.Windows.Forms.CheckBox();
			this.groupBoxUsers.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBoxMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxUsers
			// 
			this.groupBoxUsers.Controls.Add(this.label1);
			this.groupBoxUsers.Controls.Add(this.buttonRemoveUser);
			this.groupBoxUsers.Controls.Add(this.buttonInitializeALL);
			this.groupBoxUsers.Controls.Add(this.buttonAddNew);
			this.groupBoxUsers.Controls.Add(this.buttonSaveUsers);
			this.groupBoxUsers.Controls.Add(this.checkedListBoxUsers);
			this.groupBoxUsers.Controls.Add(this.groupBox1);
			this.groupBoxUsers.Controls.Add(this.label10);
			this.groupBoxUsers.Controls.Add(this.label9);
			this.groupBoxUsers.Controls.Add(this.label8);
			this.groupBoxUsers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxUsers.Location = new System.Drawing.Point(8, 96);
			this.groupBoxUsers.Name = "groupBoxUsers";
			this.groupBoxUsers.Size = new System.Drawing.Size(746, 432);
			this.groupBoxUsers.TabIndex = 14;
			this.groupBoxUsers.TabStop = false;
			this.groupBoxUsers.Text = "FenneLix Users";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label1.Location = new System.Drawing.Point(272, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 16);
			this.label1.TabIndex = 42;
			this.label1.Text = "Description";
			// 
			// buttonRemoveUser
			// 
			this.buttonRemoveUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonRemoveUser.Location = new System.Drawing.Point(577, 285);
			this.buttonRemoveUser.Name = "buttonRemoveUser";
			this.buttonRemoveUser.Size = new System.Drawing.Size(96, 28);
			this.buttonRemoveUser.TabIndex = 4;
			this.buttonRemoveUser.Text = "Remove User";
			this.toolTip1.SetToolTip(this.buttonRemoveUser, "Remove the selected user from the FenneLix Users list.");
			this.buttonRemoveUser.Click += new System.EventHandler(this.buttonRemoveUser_Click);
			// 
			// buttonInitializeALL
			// 
			this.buttonInitializeALL.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonInitializeALL.Location = new System.Drawing.Point(577, 333);
			this.buttonInitializeALL.Name = "buttonInitializeALL";
			this.buttonInitializeALL.Size = new System.Drawing.Size(96, 28);
			this.buttonInitializeALL.TabIndex = 5;
			this.buttonInitializeALL.Text = "Delete ALL";
			this.toolTip1.SetToolTip(this.buttonInitializeALL, "Remove all users from the FenneLix Users list, and create one default Administr" +
				"ator user.");
			this.buttonInitializeALL.Click += new System.EventHandler(this.buttonInitializeALL_Click);
			// 
			// buttonAddNew
			// 
			this.buttonAddNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonAddNew.Location = new System.Drawing.Point(577, 253);
			this.buttonAddNew.Name = "buttonAddNew";
			this.buttonAddNew.Size = new System.Drawing.Size(96, 28);
			this.buttonAddNew.TabIndex = 3;
			this.buttonAddNew.Text = "Add New User";
			this.toolTip1.SetToolTip(this.buttonAddNew, "Add a new user to the FenneLix Users list.");
			this.buttonAddNew.Click += new System.EventHandler(this.buttonAddNew_Click);
			// 
			// buttonSaveUsers
			// 
			this.buttonSaveUsers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSaveUsers.Location = new System.Drawing.Point(577, 365);
			this.buttonSaveUsers.Name = "buttonSaveUsers";
			this.buttonSaveUsers.Size = new System.Drawing.Size(96, 28);
			this.buttonSaveUsers.TabIndex = 2;
			this.buttonSaveUsers.Text = "Save Users";
			this.toolTip1.SetToolTip(this.buttonSaveUsers, "Save the FenneLix Users list to the user maintenance file.");
			this.buttonSaveUsers.Click += new System.EventHandler(this.buttonSaveUsers_Click);
			// 
			// checkedListBoxUsers
			// 
			this.checkedListBoxUsers.HorizontalScrollbar = true;
			this.checkedListBoxUsers.Location = new System.Drawing.Point(16, 50);
			this.checkedListBoxUsers.Name = "checkedListBoxUsers";
			this.checkedListBoxUsers.Size = new System.Drawing.Size(712, 184);
			this.checkedListBoxUsers.TabIndex = 0;
			this.toolTip1.SetToolTip(this.checkedListBoxUsers, "Select/highlight a user to make changes in the section below.");
			this.checkedListBoxUsers.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxUsers_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ComboBoxUsCategory);
			this.groupBox1.Controls.Add(this.textBoxUsDesc);
			this.groupBox1.Controls.Add(this.textBoxUsName);
			this.groupBox1.Controls.Add(this.textBoxUsID);
			this.groupBox1.Controls.Add(this.buttonUsUpdateUser);
			this.groupBox1.Controls.Add(this.textBoxUsPassword);
			this.groupBox1.Controls.Add(this.soLabelFeatureID);
			this.groupBox1.Controls.Add(this.uslabel6);
			this.groupBox1.Controls.Add(this.uslabel5);
			this.groupBox1.Controls.Add(this.uslabel4);
			this.groupBox1.Controls.Add(this.uslabel3);
			this.groupBox1.Controls.Add(this.uslabel1);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(80, 246);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(473, 170);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "User Setup";
			this.toolTip1.SetToolTip(this.groupBox1, "Detail user setup for the user that is selected in the user list above.");
			// 
			// ComboBoxUsCategory
			// 
			this.ComboBoxUsCategory.Items.AddRange(new object[] {
																	"Administrator",
																	"Operator"});
			this.ComboBoxUsCategory.Location = new System.Drawing.Point(96, 123);
			this.ComboBoxUsCategory.Name = "ComboBoxUsCategory";
			this.ComboBoxUsCategory.Size = new System.Drawing.Size(136, 21);
			this.ComboBoxUsCategory.TabIndex = 4;
			this.toolTip1.SetToolTip(this.ComboBoxUsCategory, "User category. Only administrators can access the Calibration and User Maintenanc" +
				"e functions.");
			this.ComboBoxUsCategory.SelectedIndexChanged += new System.EventHandler(this.UserSetup_TextChanged);
			// 
			// textBoxUsDesc
			// 
			this.textBoxUsDesc.Location = new System.Drawing.Point(96, 73);
			this.textBoxUsDesc.Name = "textBoxUsDesc";
			this.textBoxUsDesc.Size = new System.Drawing.Size(224, 20);
			this.textBoxUsDesc.TabIndex = 2;
			this.textBoxUsDesc.Text = "textBox2";
			this.toolTip1.SetToolTip(this.textBoxUsDesc, "User description.");
			this.textBoxUsDesc.TextChanged += new System.EventHandler(this.UserSetup_TextChanged);
			// 
			// textBoxUsName
			// 
			this.textBoxUsName.Location = new System.Drawing.Point(96, 48);
			this.textBoxUsName.Name = "textBoxUsName";
			this.textBoxUsName.Size = new System.Drawing.Size(224, 20);
			this.textBoxUsName.TabIndex = 1;
			this.textBoxUsName.Text = "textBox2";
			this.toolTip1.SetToolTip(this.textBoxUsName, "User name.");
			this.textBoxUsName.TextChanged += new System.EventHandler(this.UserSetup_TextChanged);
			// 
			// textBoxUsID
			// 
			this.textBoxUsID.Enabled = false;
			this.textBoxUsID.Location = new System.Drawing.Point(96, 23);
			this.textBoxUsID.Name = "textBoxUsID";
			this.textBoxUsID.Size = new System.Drawing.Size(96, 20);
			this.textBoxUsID.TabIndex = 0;
			this.textBoxUsID.Text = "ID";
			this.toolTip1.SetToolTip(this.textBoxUsID, "User ID. This can only be entered for a new user.");
			this.textBoxUsID.TextChanged += new System.EventHandler(this.UserSetup_TextChanged);
			// 
			// buttonUsUpdateUser
			// 
			this.buttonUsUpdateUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonUsUpdateUser.Location = new System.Drawing.Point(361, 27);
			this.buttonUsUpdateUser.Name = "buttonUsUpdateUser";
			this.buttonUsUpdateUser.Size = new System.Drawing.Size(96, 28);
			this.buttonUsUpdateUser.TabIndex = 5;
			this.buttonUsUpdateUser.Text = "Update";
			this.toolTip1.SetToolTip(this.buttonUsUpdateUser, "Update the user setup to the FenneLix Users list.");
			this.buttonUsUpdateUser.Click += new System.EventHandler(this.buttonUsUpdateUser_Click);
			// 
			// textBoxUsPassword
			// 
			this.textBoxUsPassword.Enabled = false;
			this.textBoxUsPassword.Location = new System.Drawing.Point(96, 98);
			this.textBoxUsPassword.Name = "textBoxUsPassword";
			this.textBoxUsPassword.PasswordChar = '*';
			this.textBoxUsPassword.Size = new System.Drawing.Size(96, 20);
			this.textBoxUsPassword.TabIndex = 3;
			this.textBoxUsPassword.Text = "textBox2";
			this.toolTip1.SetToolTip(this.textBoxUsPassword, "User password. This can only be entered for a new user.");
			this.textBoxUsPassword.TextChanged += new System.EventHandler(this.UserSetup_TextChanged);
			// 
			// soLabelFeatureID
			// 
			this.soLabelFeatureID.AutoSize = true;
			this.soLabelFeatureID.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.soLabelFeatureID.ForeColor = System.Drawing.SystemColors.ControlText;
			this.soLabelFeatureID.Location = new System.Drawing.Point(96, 25);
			this.soLabelFeatureID.Name = "soLabelFeatureID";
			this.soLabelFeatureID.Size = new System.Drawing.Size(0, 16);
			this.soLabelFeatureID.TabIndex = 23;
			// 
			// uslabel6
			// 
			this.uslabel6.AutoSize = true;
			this.uslabel6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.uslabel6.ForeColor = System.Drawing.SystemColors.ControlText;
			this.uslabel6.Location = new System.Drawing.Point(16, 125);
			this.uslabel6.Name = "uslabel6";
			this.uslabel6.Size = new System.Drawing.Size(53, 16);
			this.uslabel6.TabIndex = 20;
			this.uslabel6.Text = "Category:";
			this.toolTip1.SetToolTip(this.uslabel6, "User category. Only administrators can access the Calibration and User Maintenanc" +
				"e functions.");
			// 
			// uslabel5
			// 
			this.uslabel5.AutoSize = true;
			this.uslabel5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.uslabel5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.uslabel5.Location = new System.Drawing.Point(16, 100);
			this.uslabel5.Name = "uslabel5";
			this.uslabel5.Size = new System.Drawing.Size(57, 16);
			this.uslabel5.TabIndex = 19;
			this.uslabel5.Text = "Password:";
			this.toolTip1.SetToolTip(this.uslabel5, "User password. This can only be entered for a new user.");
			// 
			// uslabel4
			// 
			this.uslabel4.AutoSize = true;
			this.uslabel4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.uslabel4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.uslabel4.Location = new System.Drawing.Point(16, 25);
			this.uslabel4.Name = "uslabel4";
			this.uslabel4.Size = new System.Drawing.Size(19, 16);
			this.uslabel4.TabIndex = 18;
			this.uslabel4.Text = "ID:";
			this.toolTip1.SetToolTip(this.uslabel4, "User ID. This can only be entered for a new user.");
			// 
			// uslabel3
			// 
			this.uslabel3.AutoSize = true;
			this.uslabel3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.uslabel3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.uslabel3.Location = new System.Drawing.Point(16, 50);
			this.uslabel3.Name = "uslabel3";
			this.uslabel3.Size = new System.Drawing.Size(38, 16);
			this.uslabel3.TabIndex = 17;
			this.uslabel3.Text = "Name:";
			this.toolTip1.SetToolTip(this.uslabel3, "User name.");
			// 
			// uslabel1
			// 
			this.uslabel1.AutoSize = true;
			this.uslabel1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.uslabel1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.uslabel1.Location = new System.Drawing.Point(16, 75);
			this.uslabel1.Name = "uslabel1";
			this.uslabel1.Size = new System.Drawing.Size(33, 16);
			this.uslabel1.TabIndex = 16;
			this.uslabel1.Text = "Desc:";
			this.toolTip1.SetToolTip(this.uslabel1, "User description.");
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label10.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label10.Location = new System.Drawing.Point(194, 32);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(34, 16);
			this.label10.TabIndex = 37;
			this.label10.Text = "Name";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label9.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label9.Location = new System.Drawing.Point(112, 32);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(50, 16);
			this.label9.TabIndex = 36;
			this.label9.Text = "Category";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label8.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label8.Location = new System.Drawing.Point(40, 32);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(46, 16);
			this.label8.TabIndex = 35;
			this.label8.Text = "Login ID";
			// 
			// groupBoxMain
			// 
			this.groupBoxMain.Controls.Add(this.checkBoxGuestLogin);
			this.groupBoxMain.Controls.Add(this.checkBoxEnableUserLogin);
			this.groupBoxMain.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxMain.Location = new System.Drawing.Point(8, 8);
			this.groupBoxMain.Name = "groupBoxMain";
			this.groupBoxMain.Size = new System.Drawing.Size(746, 72);
			this.groupBoxMain.TabIndex = 15;
			this.groupBoxMain.TabStop = false;
			this.groupBoxMain.Text = "User Login";
			this.toolTip1.SetToolTip(this.groupBoxMain, "Main settings for the user login feature.");
			// 
			// checkBoxEnableUserLogin
			// 
			this.checkBoxEnableUserLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxEnableUserLogin.Location = new System.Drawing.Point(93, 20);
			this.checkBoxEnableUserLogin.Name = "checkBoxEnableUserLogin";
			this.checkBoxEnableUserLogin.Size = new System.Drawing.Size(184, 24);
			this.checkBoxEnableUserLogin.TabIndex = 0;
			this.checkBoxEnableUserLogin.Text = "Enable User Login feature? ";
			this.toolTip1.SetToolTip(this.checkBoxEnableUserLogin, "Check this to enable User Login feature. Restart the XT software for this to take" +
				" effect.");
			this.checkBoxEnableUserLogin.CheckedChanged += new System.EventHandler(this.checkBoxEnableUserLogin_CheckedChanged);
			// 
			// checkBoxGuestLogin
			// 
			this.checkBoxGuestLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxGuestLogin.Location = new System.Drawing.Point(93, 42);
			this.checkBoxGuestLogin.Name = "checkBoxGuestLogin";
			this.checkBoxGuestLogin.Size = new System.Drawing.Size(184, 24);
			this.checkBoxGuestLogin.TabIndex = 1;
			this.checkBoxGuestLogin.Text = "Enable \"guest\" user login? ";
			this.toolTip1.SetToolTip(this.checkBoxGuestLogin, "Check this to enable users to login with the \"guest\" user ID without requiring a " +
				"password.");
			this.checkBoxGuestLogin.CheckedChanged += new System.EventHandler(this.checkBoxGuestLogin_CheckedChanged);
			// 
			// UsersMaintenance
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(763, 544);
			this.Controls.Add(this.groupBoxMain);
			this.Controls.Add(this.groupBoxUsers);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UsersMaintenance";
			this.Text = "User Maintenance";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.UsersMaintenance_Closing);
			this.Load += new System.EventHandler(this.UsersMaintenance_Load);
			this.groupBoxUsers.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBoxMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		// properties management:
		public bool UserInfoChanged
		{
			get
			{
				return _UserInfoChanged;
			}
			// The caption is rewritten only when the value flips, so repeated sets never stack
			// stars; for example, true gives "*User Setup" or "*New User Setup".
			set
			{
				if(_UserInfoChanged!=value)
				{
					groupBox1.Text = (value?"*":"") + this.grpBox1Label;
				}
				_UserInfoChanged=value;
			}
		}

		public bool ThisNewUser
		{
			get
			{
				return _ThisNewUser;
			}
			// ID and password can be edited only in new-user mode, and the password is shown in
			// plain text there ('\0' turns masking off); rewriting the caption also drops any
			// change star.
			set
			{
				grpBox1Label = value ? "New User Setup" : "User Setup";
				this.groupBox1.Text = this.grpBox1Label;
				_ThisNewUser=value;
				this.textBoxUsID.Enabled=_ThisNewUser;
				this.textBoxUsPassword.Enabled=_ThisNewUser;
				this.textBoxUsPassword.PasswordChar = _ThisNewUser?'\0':'*';
			}
		}

		public bool UserListChanged
		{
			get
			{
				return _UserListChanged;
			}
			set
			{
				if(_UserListChanged!=value)
				{
					groupBoxUsers.Text = (value?"*":"") + "FenneLix Users";
				}
				_UserListChanged=value;
			}
		}

		public bool UserMainChanged
		{
			get
			{
				return _UserMainChanged;
			}
			set
			{
				if(_UserMainChanged!=value)
				{
					groupBoxMain.Text = (value?"*":"") + "User Login";
				}
				_UserMainChanged=value;
			}
		}

		public int CurrentSelectedUser
		{
			get
			{
				return this._CurrentSelectedUser;
			}
			// Picking a different index always leaves new-user mode, so callers must set the index
			// before turning ThisNewUser on.
			set 
			{
				if(this._CurrentSelectedUser!=value)
				{
					// disable new user setup feature if new item picked:
					this.ThisNewUser=false;
				}
				this._CurrentSelectedUser=value;
			}
		}

		#region user's event handlers:
		private void buttonAddNew_Click(object sender, System.EventArgs e)
		{
			// add and focus on the newly added user:
			int pos=xtUsers.AddNewUser();
			// Order matters: setting ThisNewUser after the index keeps the setter above from
			// switching it back off.
			this.CurrentSelectedUser=pos;
			this.ThisNewUser=true;
			// When pos is in range, the refresh selects the row already at pos, so the selection
			// event changes nothing and new-user mode stays on; filling the password afterwards
			// marks the details as changed.
			RefreshUserList();
			// set default password same as user ID:
			this.textBoxUsPassword.Text = this.textBoxUsID.Text;

			// refresh user setup when done:
			this.UserListChanged=true;
			this.textBoxUsID.Focus(); //focus on the new user
		}

		/// <summary>
		/// After removal the index may equal Count and is clamped by the refresh; for example,
		/// removing index 2 of 3 users selects index 1.
		/// </summary>
		private void buttonRemoveUser_Click(object sender, System.EventArgs e)
		{
			// remove one item:
			if(this.CurrentSelectedUser>=0 && this.CurrentSelectedUser< this.users.Count)
			{
				this.users.RemoveAt(this.CurrentSelectedUser);
				// if no user or no admin user, add one admin user back:
				if(this.users.Count==0 || xtUsers.CountAdminUsers()==0)
				{
					xtUsers.AddOneAdmin();
				}

				// refresh user list
				RefreshUserList();
				
				// enable save:
				this.UserListChanged=true;
			}
		}

		/// <summary>
		/// Setting -1 first makes the refresh clamp the selection to 0, the re-added administrator.
		/// </summary>
		private void buttonInitializeALL_Click(object sender, System.EventArgs e)
		{
			// remove all regardless:
			this.CurrentSelectedUser=-1;
			this.users.Clear();

			// add one default administrator item:
			xtUsers.AddOneAdmin();

			// refresh user list
			RefreshUserList();
			
			// don't enable save because there is always one default administrator item
		}

		private void buttonSaveUsers_Click(object sender, System.EventArgs e)
		{
			// save users:
			xtUsers.SaveUsers();
			UserInfoChanged=false;
			UserListChanged=false;
			UserMainChanged=false;
		}

		/// <summary>
		/// picked is saved because RefreshUserList selects CurrentSelectedUser again, which
		/// overwrites the user's choice.
		/// </summary>
		private void checkedListBoxUsers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int picked=this.checkedListBoxUsers.SelectedIndex;
			// see if there are pending changes for the current user:
			if(this.UserInfoChanged)
			{
				string msg =   "You have made changes to the user setup.";
					   msg+= "\nDo you wish to save before changing user?   ";
				DialogResult res=MessageBox.Show(msg, "Save Changes?",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				// update information if yes:
				if(res==DialogResult.Yes)
				{
					if(!UpdateCurrentUser())
					{
						// refused: keep the edits and the user being edited, without asking again
						this.UserInfoChanged=false;
						// Clearing the flag before reselecting keeps the nested selection event
						// from asking again; that event sees the unchanged index and does nothing
						// more.
						this.checkedListBoxUsers.SelectedIndex=this.CurrentSelectedUser;
						this.UserInfoChanged=true;
						return;
					}
					RefreshUserList();
					// enable save user list
					this.UserListChanged=true;
					// the refresh selects the saved user again, so go on to the one picked:
					this.checkedListBoxUsers.SelectedIndex=picked;
				}
			}

			// always set the changed state false so that remove button works as expected:
			if(this.checkedListBoxUsers.SelectedIndex != this.CurrentSelectedUser)
			{
				// Setting the index leaves new-user mode, and the fields are then loaded from the
				// newly picked user.
				this.CurrentSelectedUser=this.checkedListBoxUsers.SelectedIndex;
				RefreshCurrentUser();
			}
			this.UserInfoChanged=false;
		}

		private void buttonUsUpdateUser_Click(object sender, System.EventArgs e)
		{
			// update current user:
			if(this.CurrentSelectedUser>=0 && this.CurrentSelectedUser< this.users.Count)
			{
				// On refusal nothing is redrawn and UserInfoChanged stays set, which the closing
				// check relies on.
				if(UpdateCurrentUser())
				{
					// refresh user list
					RefreshUserList();
					// enable save user list
					this.UserListChanged=true;
				}
			}
		}
		/// <summary>
		/// Also fires when code sets the field text, so refreshing the fields marks them changed
		/// until the caller clears the flag.
		/// </summary>
		private void UserSetup_TextChanged(object sender, System.EventArgs e)
		{
			if(!this.UserInfoChanged)
			{
				this.UserInfoChanged=true;
			}
		}

		#endregion

		/// <summary>
		///  update user maintenance feature selection
		/// </summary>
		private void checkBoxEnableUserLogin_CheckedChanged(object sender, System.EventArgs e)
		{
			// if user changes this, enable save button:
			this.UserMainChanged=true;
			// change user feature enable/disable state, to be processed when loading program
			xtUsers.EnableUserLogin = this.checkBoxEnableUserLogin.Checked;
		}

		private void checkBoxGuestLogin_CheckedChanged(object sender, System.EventArgs e)
		{
			// if user changes this, enable save button:
			this.UserMainChanged=true;
			// change guest user feature enable/disable state
			xtUsers.EnableGuestLogin = this.checkBoxGuestLogin.Checked;
		}

		private bool UpdateCurrentUser()
		{
			string msg;
			// Only the blank check trims; the ID is stored untrimmed.
			if(this.textBoxUsID.Text.Trim()=="")
			{
				msg = "User ID is not specified, please enter.  ";
				MessageBox.Show(msg, "No User ID", MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.textBoxUsID.Focus();
				return false;
			}
			// The current index is passed along with the ID being checked.
			if(xtUsers.FindDuplicate(this.textBoxUsID.Text,CurrentSelectedUser))
			{
				msg = "Duplicate user found, please change the User ID.  ";
				MessageBox.Show(msg, "Duplicate ID", MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.textBoxUsID.Focus();
				return false;
			}

			// update user in the list
			UserInfo ui=(UserInfo)users[CurrentSelectedUser];
			// ID and password are written only for a new user, matching the fields enabled by
			// ThisNewUser.
			if(_ThisNewUser)
			{
				ui.ID=textBoxUsID.Text;
				// password = name + password
				ui.Password=xtUsers.GetUserPassword(ui.ID + this.textBoxUsPassword.Text.Trim());
			}
			ui.Name=textBoxUsName.Text;
			ui.Description=textBoxUsDesc.Text;
			ui.Type=xtUsers.GetCategoryType(this.ComboBoxUsCategory.Text);

			return true;
		}

		/// <summary>
		/// Rebuilds every row from users, clamps the index, reloads the detail fields, clears the
		/// detail flag and then selects the current row.
		/// </summary>
		private void RefreshUserList()
		{
			// clear list:
			this.checkedListBoxUsers.Items.Clear();
			// read list items:
			foreach(UserInfo ui in this.users)
			{
				string item = string.Format(SF,ui.ID,ui.Type,ui.Name,ui.Description);
				this.checkedListBoxUsers.Items.Add(item);
			}

			// correct current user position:
			if(CurrentSelectedUser<0)
			{
				CurrentSelectedUser=0;
			} 
			else if(CurrentSelectedUser>=users.Count)
			{
				// For example, an index of 5 with 3 users becomes 2.
				CurrentSelectedUser=users.Count-1;
			}

			// update the current user settings
			this.RefreshCurrentUser();
			// The field updates in RefreshCurrentUser fire UserSetup_TextChanged, so the flag is
			// cleared after them.
			this.UserInfoChanged=false;

			// display current item:
			this.checkedListBoxUsers.SelectedIndex=CurrentSelectedUser;
		}

		/// <summary>
		/// Requires CurrentSelectedUser to be a valid index into users; the category text comes
		/// from the user's Type through GetCategoryString.
		/// </summary>
		private void RefreshCurrentUser()
		{
			UserInfo ui= (UserInfo)users[CurrentSelectedUser];
			
			this.textBoxUsID.Text=ui.ID;
			this.textBoxUsName.Text=ui.Name;
			this.textBoxUsDesc.Text=ui.Description;
			this.ComboBoxUsCategory.Text=xtUsers.GetCategoryString(ui.Type);
		}
	}
}
