/*
 * Runs a Windows Forms dialog that measures brightness ratios for microscope objectives, a lens
 * magnifier and lamp diffuser positions, and saves them in the lamp XML file. On load it starts
 * video, draws crosshairs, moves the diffuser to its "In" position, reads the stored ratios into
 * brightnessData and shows the current objective. Selecting a factor radio button arms a two-step
 * measurement. The first OK records the brightness reported by the API as a baseline; each later
 * OK divides the new brightness by that baseline and stores the ratio in a fixed slot of
 * brightnessData. Update writes the array back to the file, and closing returns control to the
 * calibration form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace P3GUITest
{
	public class Brightness : Form
	{
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label labelInstruction;
		private System.Windows.Forms.PictureBox pictureBoxSecondPoint;
		private System.Windows.Forms.PictureBox pictureBoxFirstPoint;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label labelObjective;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.CheckBox check15X;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label labelBrightness;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.RadioButton radio15LensMagnifier;
		private System.Windows.Forms.RadioButton radioDiffusers;
		private System.Windows.Forms.RadioButton radioObjectives;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button moveDiffusers;
		private System.Windows.Forms.RadioButton radioTop;
		private System.Windows.Forms.RadioButton radioBottom;
		private System.Windows.Forms.Label relativeBrightness;
		private System.Windows.Forms.RadioButton radioNone;
		private System.ComponentModel.Container components = null;

		protected Calibration callCal=null;
		protected P3API.P3api api = null;
		protected P3GUITest.Form1 parent = null;

		/// <summary>
		/// mag, turretpos and currentObj are filled by DisplayObjectiveInfo through ref calls;
		/// currentObj selects the brightnessData slot for objective ratios.
		/// </summary>
		private float mag = 2.0f;
		private int turretpos = 1;
		private int currentObj = 0;
		/// <summary>
		/// Slots are indexed by objective number; slot 7 holds the magnifier ratio, and slots 8, 9
		/// and 10 hold the In, Shutter and Out diffuser ratios.
		/// </summary>
		private float [] brightnessData = new float[11];
		private float curBrightness = 1.0f;
		private float firstBrightness = 1.0f;
		private float secondBrightness = 1.0f;
		private float rangeMin = 0;
		private float rangeMax = 100;

		/// <summary>
		/// Two-step state: the factor radio handlers set the first flag, and the first OK swaps it
		/// for the second, which then stays set so every further OK recomputes the ratio.
		/// </summary>
		private bool waitingForFirstClick = false;
		private bool waitingForSecondClick = false;

		/// <summary>
		/// callCal is used without a null check when the form closes, so it must be supplied;
		/// parent may be null.
		/// </summary>
		public Brightness(P3API.P3api apiP, P3GUITest.Form1 parentP, P3GUITest.Calibration calP)
		{
			api = apiP;
			parent = parentP;
			callCal = calP;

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
		private void Brightness_Load(object sender, System.EventArgs e)
		{
			labelObjective.Text = "";
			labelBrightness.Text = "0";

			if (parent != null)
				parent.StartVideo();
			if (parent != null)
				parent.DrawCrossHairs(512,384,Color.Red,true);

			// In must be checked before MoveLampDiffusers so the diffuser moves Down. Checking
			// Objectives afterwards fires its handler, which arms the first click and disables the
			// diffuser controls.
			radioBottom.Checked=true;
			MoveLampDiffusers();
			radioObjectives.Checked=true;

			// Throws if the lamp file cannot be read, which aborts the load.
			XMLReadWrite(true);

			DisplayObjectiveInfo();

		}
		
		private void Brightness_Closed(object sender, EventArgs e)
		{
            if (parent != null)
                parent.DrawCrossHairs(-1, -1, Color.Red, true);
            // The calibration form reloads its lamp settings and is shown again.
            callCal.LoadScopeLampSettings();
            callCal.Visible = true;
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Brightness));
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.labelInstruction = new System.Windows.Forms.Label();
			this.pictureBoxSecondPoint = new System.Windows.Forms.PictureBox();
			this.pictureBoxFirstPoint = new System.Windows.Forms.PictureBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.labelBrightness = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.check15X = new System.Windows.Forms.CheckBox();
			this.labelObjective = new System.Windows.Forms.Label();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.radio15LensMagnifier = new System.Windows.Forms.RadioButton();
			this.radioDiffusers = new System.Windows.Forms.RadioButton();
			this.radioObjectives = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.moveDiffusers = new System.Windows.Forms.Button();
			this.radioTop = new System.Windows.Forms.RadioButton();
			this.radioBottom = new System.Windows.Forms.RadioButton();
			this.radioNone = new System.Windows.Forms.RadioButton();
			this.relativeBrightness = new System.Windows.Forms.Label();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(717, 152);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 32);
			this.buttonOK.TabIndex = 13;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.labelInstruction);
			this.groupBox2.Location = new System.Drawing.Point(178, 4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(632, 140);
			this.groupBox2.TabIndex = 12;
			this.groupBox2.TabStop = false;
			// 
			// labelInstruction
			// 
			this.labelInstruction.BackColor = System.Drawing.SystemColors.Info;
			this.labelInstruction.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelInstruction.Location = new System.Drawing.Point(8, 13);
			this.labelInstruction.Name = "labelInstruction";
			this.labelInstruction.Size = new System.Drawing.Size(616, 120);
			this.labelInstruction.TabIndex = 2;
			// 
			// pictureBoxSecondPoint
			// 
			this.pictureBoxSecondPoint.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSecondPoint.Image")));
			this.pictureBoxSecondPoint.Location = new System.Drawing.Point(40, 88);
			this.pictureBoxSecondPoint.Name = "pictureBoxSecondPoint";
			this.pictureBoxSecondPoint.Size = new System.Drawing.Size(125, 125);
			this.pictureBoxSecondPoint.TabIndex = 10;
			this.pictureBoxSecondPoint.TabStop = false;
			this.pictureBoxSecondPoint.Visible = false;
			this.pictureBoxSecondPoint.Click += new System.EventHandler(this.pictureBoxSecondPoint_Click);
			// 
			// pictureBoxFirstPoint
			// 
			this.pictureBoxFirstPoint.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxFirstPoint.Image")));
			this.pictureBoxFirstPoint.Location = new System.Drawing.Point(16, 16);
			this.pictureBoxFirstPoint.Name = "pictureBoxFirstPoint";
			this.pictureBoxFirstPoint.Size = new System.Drawing.Size(125, 125);
			this.pictureBoxFirstPoint.TabIndex = 9;
			this.pictureBoxFirstPoint.TabStop = false;
			this.pictureBoxFirstPoint.Click += new System.EventHandler(this.pictureBoxFirstPoint_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.BackColor = System.Drawing.SystemColors.ControlLight;
			this.groupBox3.Controls.Add(this.relativeBrightness);
			this.groupBox3.Controls.Add(this.labelBrightness);
			this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox3.Location = new System.Drawing.Point(558, 208);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(144, 80);
			this.groupBox3.TabIndex = 14;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Brightness";
			// 
			// labelBrightness
			// 
			this.labelBrightness.Location = new System.Drawing.Point(17, 19);
			this.labelBrightness.Name = "labelBrightness";
			this.labelBrightness.Size = new System.Drawing.Size(96, 24);
			this.labelBrightness.TabIndex = 0;
			this.labelBrightness.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBox4
			// 
			this.groupBox4.BackColor = System.Drawing.SystemColors.ControlLight;
			this.groupBox4.Controls.Add(this.check15X);
			this.groupBox4.Controls.Add(this.labelObjective);
			this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox4.Location = new System.Drawing.Point(558, 152);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(144, 56);
			this.groupBox4.TabIndex = 15;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Objective";
			// 
			// check15X
			// 
			this.check15X.Enabled = false;
			this.check15X.Location = new System.Drawing.Point(84, 24);
			this.check15X.Name = "check15X";
			this.check15X.Size = new System.Drawing.Size(56, 24);
			this.check15X.TabIndex = 1;
			this.check15X.Text = "1.5X";
			// 
			// labelObjective
			// 
			this.labelObjective.Location = new System.Drawing.Point(16, 24);
			this.labelObjective.Name = "labelObjective";
			this.labelObjective.Size = new System.Drawing.Size(56, 24);
			this.labelObjective.TabIndex = 0;
			this.labelObjective.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonUpdate.Location = new System.Drawing.Point(718, 192);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.Size = new System.Drawing.Size(80, 32);
			this.buttonUpdate.TabIndex = 16;
			this.buttonUpdate.Text = "Update";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.BackColor = System.Drawing.SystemColors.ControlLight;
			this.groupBox5.Controls.Add(this.radio15LensMagnifier);
			this.groupBox5.Controls.Add(this.radioDiffusers);
			this.groupBox5.Controls.Add(this.radioObjectives);
			this.groupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox5.Location = new System.Drawing.Point(184, 152);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(151, 95);
			this.groupBox5.TabIndex = 17;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Change Factors";
			// 
			// radio15LensMagnifier
			// 
			this.radio15LensMagnifier.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radio15LensMagnifier.Location = new System.Drawing.Point(16, 46);
			this.radio15LensMagnifier.Name = "radio15LensMagnifier";
			this.radio15LensMagnifier.Size = new System.Drawing.Size(124, 20);
			this.radio15LensMagnifier.TabIndex = 2;
			this.radio15LensMagnifier.Text = "1.5 Lens Magnifier";
			this.radio15LensMagnifier.CheckedChanged += new System.EventHandler(this.radio15LensMagnifier_CheckedChanged);
			// 
			// radioDiffusers
			// 
			this.radioDiffusers.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioDiffusers.Location = new System.Drawing.Point(16, 68);
			this.radioDiffusers.Name = "radioDiffusers";
			this.radioDiffusers.Size = new System.Drawing.Size(104, 20);
			this.radioDiffusers.TabIndex = 1;
			this.radioDiffusers.Text = "Diffusers";
			this.radioDiffusers.CheckedChanged += new System.EventHandler(this.radioDiffusers_CheckedChanged);
			// 
			// radioObjectives
			// 
			this.radioObjectives.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioObjectives.Location = new System.Drawing.Point(16, 24);
			this.radioObjectives.Name = "radioObjectives";
			this.radioObjectives.Size = new System.Drawing.Size(104, 20);
			this.radioObjectives.TabIndex = 0;
			this.radioObjectives.Text = "Objectives";
			this.radioObjectives.CheckedChanged += new System.EventHandler(this.radioObjectives_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.groupBox1.Controls.Add(this.moveDiffusers);
			this.groupBox1.Controls.Add(this.radioTop);
			this.groupBox1.Controls.Add(this.radioBottom);
			this.groupBox1.Controls.Add(this.radioNone);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(350, 152);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(192, 95);
			this.groupBox1.TabIndex = 18;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Diffusers";
			// 
			// moveDiffusers
			// 
			this.moveDiffusers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.moveDiffusers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.moveDiffusers.Location = new System.Drawing.Point(98, 30);
			this.moveDiffusers.Name = "moveDiffusers";
			this.moveDiffusers.Size = new System.Drawing.Size(80, 32);
			this.moveDiffusers.TabIndex = 14;
			this.moveDiffusers.Text = "Change";
			this.moveDiffusers.Click += new System.EventHandler(this.moveDiffusers_Click);
			// 
			// radioTop
			// 
			this.radioTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioTop.Location = new System.Drawing.Point(16, 46);
			this.radioTop.Name = "radioTop";
			this.radioTop.Size = new System.Drawing.Size(80, 20);
			this.radioTop.TabIndex = 2;
			this.radioTop.Text = "Shutter";
			this.radioTop.CheckedChanged += new System.EventHandler(this.radioTop_CheckedChanged);
			// 
			// radioBottom
			// 
			this.radioBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioBottom.Location = new System.Drawing.Point(16, 24);
			this.radioBottom.Name = "radioBottom";
			this.radioBottom.Size = new System.Drawing.Size(80, 20);
			this.radioBottom.TabIndex = 1;
			this.radioBottom.Text = "In";
			this.radioBottom.CheckedChanged += new System.EventHandler(this.radioBottom_CheckedChanged);
			// 
			// radioNone
			// 
			this.radioNone.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioNone.Location = new System.Drawing.Point(16, 68);
			this.radioNone.Name = "radioNone";
			this.radioNone.Size = new System.Drawing.Size(80, 20);
			this.radioNone.TabIndex = 0;
			this.radioNone.Text = "Out";
			this.radioNone.CheckedChanged += new System.EventHandler(this.radioNone_CheckedChanged);
			// 
			// relativeBrightness
			// 
			this.relativeBrightness.Location = new System.Drawing.Point(24, 49);
			this.relativeBrightness.Name = "relativeBrightness";
			this.relativeBrightness.Size = new System.Drawing.Size(96, 24);
			this.relativeBrightness.TabIndex = 1;
			this.relativeBrightness.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Brightness
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(824, 294);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.buttonUpdate);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.pictureBoxSecondPoint);
			this.Controls.Add(this.pictureBoxFirstPoint);
			this.Name = "Brightness";
			this.Text = "Brightness Calibration";
			this.Load += new System.EventHandler(this.Brightness_Load);
			this.Closed += new System.EventHandler(this.Brightness_Closed);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Diffuser position buttons and Change are usable only while Diffusers is the selected
		/// factor; callers then disable individual buttons as needed.
		/// </summary>
		private void EnableDiffuserControls()
		{      
			bool bSet = radioDiffusers.Checked;

			radioBottom.Enabled = bSet;
			radioTop.Enabled = bSet;
			radioNone.Enabled = bSet;
			moveDiffusers.Enabled = bSet;
		}

		private void DisplayBrightnessInfo()
		{
			bool bInit=false;
			float flOffset=1.0F;

			// Refreshes rangeMin, rangeMax and curBrightness; bInit and flOffset are discarded.
			api.GetBrightnessRange(ref rangeMin, ref rangeMax, ref curBrightness,
								  ref bInit, ref flOffset);

			labelBrightness.Text = curBrightness.ToString();
		}

		private void DisplayObjectiveInfo()
		{
			// Turret position and magnification come from the current objective, and GetObjective
			// maps that position to currentObj; a magnification of 2 displays "2X".
			api.hardware.GetLensPosition(api.hardware.CurrentObjective, ref turretpos, ref mag);
			api.hardware.GetObjective(turretpos, ref currentObj);

			labelObjective.Text = mag.ToString() + "X";
			check15X.Checked = api.hardware.LensMagnifier;
		}

		private void XMLReadWrite(bool bRead)
		{
			// A missing file makes the FileStream constructor throw before the catch below.
			string filename = api.files.GetXMLFilename(FileManager.XMLFile.lampXMLFilename, false);


			FileStream fs = new FileStream(filename, FileMode.Open);
			XmlSerializer xmlSer;
			FileManager.lampSerializer serObj;

			try
			{
				// The file is always deserialized first, so a write replaces only the brightness
				// values and keeps the rest of the loaded object.
				xmlSer = new XmlSerializer(typeof(FileManager.lampSerializer));
				serObj = (FileManager.lampSerializer)xmlSer.Deserialize(fs);
				// The read stream must be closed before StreamWriter reopens the same file for
				// writing.
				fs.Close();
			}
			catch
			{
				fs.Close();
				string szMessage = api.GetMessage( FileManager.msgID.ReadConfigFile);
				throw (new Exception( String.Format( szMessage , "Brightnsee", filename) ));
			}

			try
			{
				if (bRead)
				{
					serObj.GetBrightnessValues( ref brightnessData );
				}
				else
				{
					// StreamWriter truncates the file, then the whole updated object is written
					// back.
					System.IO.TextWriter w = new System.IO.StreamWriter(filename);
					serObj.SetBrightnessValues( brightnessData );
					xmlSer.Serialize(w, serObj);
					w.Close();
				}
			}
			catch (System.Exception exc)
			{
				throw exc;
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
		   string szInstruction = "";
			float bright = 1.0F;

			// Refresh first so curBrightness reflects the lamp setting at the moment OK is
			// pressed.
			DisplayObjectiveInfo();
			DisplayBrightnessInfo();

			// Stays 1 on the baseline step, so the label then shows 1.0000.
			bright = 1.0F;

			if (radioObjectives.Checked)
			{
			   if (waitingForFirstClick)
			   {
					szInstruction = api.GetMessage(FileManager.msgID.BrightnessCalObjectivesDefault);

					labelInstruction.Text = szInstruction;
					pictureBoxSecondPoint.Visible = true;
					waitingForFirstClick = false;
					waitingForSecondClick = true;

					// The baseline objective gets a ratio of exactly 1.
					brightnessData[currentObj] = 1.0F;

					firstBrightness = curBrightness;
			   }
			   else if (waitingForSecondClick)
			   {
					secondBrightness = curBrightness;

					// Example: a baseline of 50 and a current value of 75 give 1.5, shown as
					// 1.5000. A zero baseline yields an infinite or NaN float rather than an
					// exception.
					bright = secondBrightness / firstBrightness;

					brightnessData[currentObj] = bright;
			   }
			}
			else if (radio15LensMagnifier.Checked)
			{
			   if (waitingForFirstClick)
			   {
					szInstruction = api.GetMessage(FileManager.msgID.BrightnessCalObjectivesHalf);

					labelInstruction.Text = szInstruction;
					pictureBoxSecondPoint.Visible = true;
					waitingForFirstClick = false;
					waitingForSecondClick = true;

					firstBrightness = curBrightness;
			   }
			   else if (waitingForSecondClick)
			   {
					secondBrightness = curBrightness;

					bright = secondBrightness / firstBrightness;

					brightnessData[7] = bright;
			   }
			}
			else if (radioDiffusers.Checked)
			{
			   if (waitingForFirstClick)
			   {
					szInstruction = api.GetMessage(FileManager.msgID.BrightnessCalObjectivesDiffusers);

					labelInstruction.Text = szInstruction;
					pictureBoxSecondPoint.Visible = true;
					waitingForFirstClick = false;
					waitingForSecondClick = true;

					firstBrightness = curBrightness;
					// The baseline is taken with the diffuser In, so slot 8 is 1.
					brightnessData[8]=1.0F;

					// Enables the diffuser controls, then disables In and preselects Shutter.
					// Checking a button does not move the hardware; Change does.
					EnableDiffuserControls();
					radioBottom.Enabled = false;
					radioTop.Checked = true;
			   }
			   else if (waitingForSecondClick)
			   {
					secondBrightness = curBrightness;

					bright = secondBrightness / firstBrightness;

					// With In checked, slot 8 stays 1; otherwise the ratio goes to the slot of the
					// chosen position.
					if (radioBottom.Checked)
					   brightnessData[8] = 1.0F;
					else if (radioTop.Checked)
					   brightnessData[9] = bright;
					else if (radioNone.Checked)
					   brightnessData[10] = bright;
			   }
			}
			// The format keeps four decimals and at least one integer digit.
			relativeBrightness.Text = bright.ToString("#0.0000");
		}

		private void pictureBoxFirstPoint_Click(object sender, System.EventArgs e)
		{
			// Both pictures redraw the crosshair at the same point.
			if (parent != null)
				parent.DrawCrossHairs(512,384,Color.Red,true);
		}
		
		private void pictureBoxSecondPoint_Click(object sender, System.EventArgs e)
		{
			if (parent != null)
				parent.DrawCrossHairs(512,384,Color.Red,true);
		}
		
		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			XMLReadWrite(false);
		}
		
		/// <summary>
		/// CheckedChanged fires on both check and uncheck, so each factor handler also runs when
		/// its button is cleared; all of them reset the same flags.
		/// </summary>
		private void radioObjectives_CheckedChanged(object sender, System.EventArgs e)
		{
			string szInstruction = api.GetMessage(FileManager.msgID.SelectBrightnessCalFirstObj);

			labelInstruction.Text = szInstruction;
			pictureBoxSecondPoint.Visible = false;
			waitingForFirstClick = true;
			waitingForSecondClick = false;

			EnableDiffuserControls();
		}

		private void radio15LensMagnifier_CheckedChanged(object sender, System.EventArgs e)
		{
			string szInstruction = api.GetMessage(FileManager.msgID.SelectBrightnessCalHalfObj);

			labelInstruction.Text = szInstruction;
			pictureBoxSecondPoint.Visible = false;
			waitingForFirstClick = true;
			waitingForSecondClick = false;

			EnableDiffuserControls();
		}

		private void radioDiffusers_CheckedChanged(object sender, System.EventArgs e)
		{      
			string szInstruction = api.GetMessage( FileManager.msgID.BrightnessCalSelectDiffuser );

			labelInstruction.Text = szInstruction;
			pictureBoxSecondPoint.Visible = false;
			waitingForFirstClick = true;
			waitingForSecondClick = false;

			EnableDiffuserControls();

			// Forces In and moves the hardware there, so the baseline is always measured with the
			// diffuser In.
			radioBottom.Checked = true;
			radioTop.Enabled = false;
			radioNone.Enabled = false;

			MoveLampDiffusers();
		}
		
		private void radioNone_CheckedChanged(object sender, System.EventArgs e)
		{      
		}
		
		private void radioTop_CheckedChanged(object sender, System.EventArgs e)
		{
		}
		
		private void radioBottom_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void moveDiffusers_Click(object sender, System.EventArgs e)
		{
			// Moves the diffuser only while the Diffusers factor is selected.
			if (radioDiffusers.Checked)
				MoveLampDiffusers();
		}

		private void MoveLampDiffusers()
		{      
			// In maps to Down, Shutter to Up and Out to None; if no position is checked, nothing
			// moves.
			if (radioBottom.Checked)
			{
				api.hardware.MoveLampDiffuserEx(CommonTypesParms.diffPosition.diffuser_Down);
			}
			else if (radioTop.Checked)
			{
			   api.hardware.MoveLampDiffuserEx(CommonTypesParms.diffPosition.diffuser_Up);
			}
			else if (radioNone.Checked)
			{
			   api.hardware.MoveLampDiffuserEx(CommonTypesParms.diffPosition.diffuser_None);
			}
		}
	}
}
