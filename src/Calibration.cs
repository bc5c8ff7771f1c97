/*
 * Shows the eleven brightness factors stored in the lamp settings file and starts the two
 * calibration forms. On load the file is deserialized into an array, and each value fills one list
 * box line beside its slot name from factorNames. Each button hides this window and opens a form
 * that gets the API, the main window and this window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace P3GUITest
{
	public class Calibration : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonBrightness;
		private System.Windows.Forms.Button buttonCameraOrientation;
		private System.Windows.Forms.GroupBox groupBoxLamp;
		private System.Windows.Forms.ListBox listBoxFactors;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The API and the main window are kept here only to be handed on to the calibration forms.
		/// </summary>
		protected P3API.P3api api = null;
		protected P3GUITest.Form1 parent = null;

		/// <summary>
		/// What each slot of the lamp settings' brightness factors is for.
		/// </summary>
		private static string[] factorNames = {
			"Objective 1", "Objective 2", "Objective 3", "Objective 4", "Objective 5",
			"Objective 6", "Objective 7", "1.5X Magnifier", "Diffuser In", "Diffuser Shutter",
			"Diffuser Out" };

		public Calibration(P3API.P3api apiP, P3GUITest.Form1 parentP)
		{
			api = apiP;
			parent = parentP;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.buttonBrightness = new System.Windows.Forms.Button();
			this.buttonCameraOrientation = new System.Windows.Forms.Button();
			this.groupBoxLamp = new System.Windows.Forms.GroupBox();
			this.listBoxFactors = new System.Windows.Forms.ListBox();
			this.groupBoxLamp.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonBrightness
			// 
			this.buttonBrightness.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonBrightness.Location = new System.Drawing.Point(16, 16);
			this.buttonBrightness.Name = "buttonBrightness";
			this.buttonBrightness.Size = new System.Drawing.Size(136, 32);
			this.buttonBrightness.TabIndex = 0;
			this.buttonBrightness.Text = "Brightness";
			this.buttonBrightness.Click += new System.EventHandler(this.buttonBrightness_Click);
			// 
			// buttonCameraOrientation
			// 
			this.buttonCameraOrientation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCameraOrientation.Location = new System.Drawing.Point(16, 56);
			this.buttonCameraOrientation.Name = "buttonCameraOrientation";
			this.buttonCameraOrientation.Size = new System.Drawing.Size(136, 32);
			this.buttonCameraOrientation.TabIndex = 1;
			this.buttonCameraOrientation.Text = "Camera Orientation";
			this.buttonCameraOrientation.Click += new System.EventHandler(this.buttonCameraOrientation_Click);
			// 
			// groupBoxLamp
			// 
			this.groupBoxLamp.Controls.Add(this.listBoxFactors);
			this.groupBoxLamp.Location = new System.Drawing.Point(168, 8);
			this.groupBoxLamp.Name = "groupBoxLamp";
			this.groupBoxLamp.Size = new System.Drawing.Size(232, 200);
			this.groupBoxLamp.TabIndex = 2;
			this.groupBoxLamp.TabStop = false;
			this.groupBoxLamp.Text = "Brightness Factors";
			// 
			// listBoxFactors
			// 
			this.listBoxFactors.Location = new System.Drawing.Point(8, 20);
			this.listBoxFactors.Name = "listBoxFactors";
			this.listBoxFactors.Size = new System.Drawing.Size(216, 172);
			this.listBoxFactors.TabIndex = 0;
			// 
			// Calibration
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(416, 216);
			this.Controls.Add(this.buttonBrightness);
			this.Controls.Add(this.buttonCameraOrientation);
			this.Controls.Add(this.groupBoxLamp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Calibration";
			this.Text = "Calibration";
			this.Load += new System.EventHandler(this.Calibration_Load);
			this.groupBoxLamp.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Calibration_Load(object sender, System.EventArgs e)
		{
			LoadScopeLampSettings();
		}

		/// <summary>
		/// Reads the brightness factors from the lamp settings file and shows them.
		/// </summary>
		public void LoadScopeLampSettings()
		{
			string filename = api.files.GetXMLFilename(FileManager.XMLFile.lampXMLFilename, false);
			// Eleven matches factorNames; CopyTo throws if the file holds more factors than this
			// array can take.
			float [] brightnessData = new float[11];

			// Opening throws if the file is missing, and nothing here catches it.
			FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
			try
			{
				XmlSerializer xmlSer = new XmlSerializer(typeof(FileManager.lampSerializer));
				((FileManager.lampSerializer)xmlSer.Deserialize(fs)).GetBrightnessValues(ref brightnessData);
			}
			finally
			{
				// Closes the file even when deserialization throws.
				fs.Close();
			}

			// Clearing first makes a second load replace the lines instead of adding to them.
			listBoxFactors.Items.Clear();
			// A factor of 0.2 in slot 2 shows as "Objective 3:  0.2000".
			for (int i = 0; i < brightnessData.Length; i++)
				listBoxFactors.Items.Add(factorNames[i] + ":  " + brightnessData[i].ToString("#0.0000"));
		}

		/// <summary>
		/// Each calibration form shows this window again when it closes.
		/// </summary>
		private void buttonBrightness_Click(object sender, System.EventArgs e)
		{
			// Hidden rather than closed, so the form that gets this window can show it again.
			this.Visible = false;
			new Brightness(api, parent, this).Show();
		}

		private void buttonCameraOrientation_Click(object sender, System.EventArgs e)
		{
			this.Visible = false;
			new CameraOrientation(api, parent, this).Show();
		}
	}
}
