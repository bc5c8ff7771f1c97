using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace P3GUITest
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemCalibration;
		private System.Windows.Forms.MenuItem menuItemUserMaintenance;
		private System.Windows.Forms.PictureBox pictureBoxVideo;
		private System.ComponentModel.IContainer components = null;

		protected P3API.P3api api = new P3API.P3api();
		// the camera's image without cross hairs:
		private Bitmap frame = null;

		public Form1(IDType userType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Only administrators can open Calibration and User Maintenance.
			menuItemCalibration.Enabled = userType == IDType.Administrator;
			menuItemUserMaintenance.Enabled = userType == IDType.Administrator;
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

		/// <summary>
		/// The user file in the current directory says whether to ask for a login. With login
		/// off, everyone has an administrator's access.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			IDType userType = IDType.Administrator;
			Users users = new Users(Directory.GetCurrentDirectory());
			if (users.EnableUserLogin)
			{
				PasswordDialog dlg = new PasswordDialog(users, PasswordDialogButtons.OKQuit);
				// Quit ends the program.
				if (dlg.ShowDialog() != DialogResult.OK)
					return;
				userType = dlg.UserType;
			}
			Application.Run(new Form1(userType));
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemCalibration = new System.Windows.Forms.MenuItem();
			this.menuItemUserMaintenance = new System.Windows.Forms.MenuItem();
			this.pictureBoxVideo = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemCalibration,
																					  this.menuItemUserMaintenance});
			// 
			// menuItemCalibration
			// 
			this.menuItemCalibration.Index = 0;
			this.menuItemCalibration.Text = "Calibration";
			this.menuItemCalibration.Click += new System.EventHandler(this.menuItemCalibration_Click);
			// 
			// menuItemUserMaintenance
			// 
			this.menuItemUserMaintenance.Index = 1;
			this.menuItemUserMaintenance.Text = "User Maintenance";
			this.menuItemUserMaintenance.Click += new System.EventHandler(this.menuItemUserMaintenance_Click);
			// 
			// pictureBoxVideo
			// 
			this.pictureBoxVideo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxVideo.Name = "pictureBoxVideo";
			this.pictureBoxVideo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxVideo.TabIndex = 0;
			this.pictureBoxVideo.TabStop = false;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.pictureBoxVideo);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "P3GUITest";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shows the camera's image.
		/// </summary>
		public void StartVideo()
		{
			frame = api.GetImage();
			pictureBoxVideo.Image = frame;
		}

		/// <summary>
		/// Draws a cross hair of that colour through x,y of the camera's image, or none at -1,-1.
		/// bErase takes away the cross hairs drawn before.
		/// </summary>
		public void DrawCrossHairs(int x, int y, Color color, bool bErase)
		{
			Bitmap image = new Bitmap(bErase ? frame : pictureBoxVideo.Image);
			if (x >= 0 && y >= 0)
			{
				Graphics g = Graphics.FromImage(image);
				Pen pen = new Pen(color, 3);
				g.DrawLine(pen, x, 0, x, image.Height);
				g.DrawLine(pen, 0, y, image.Width, y);
				pen.Dispose();
				g.Dispose();
			}
			pictureBoxVideo.Image = image;
		}

		private void menuItemCalibration_Click(object sender, System.EventArgs e)
		{
			new Calibration(api, this).Show();
		}

		private void menuItemUserMaintenance_Click(object sender, System.EventArgs e)
		{
			// one User Maintenance dialog at a time:
			if (!UsersMaintenance.DialogOpened)
				new UsersMaintenance().Show();
		}
	}
}
