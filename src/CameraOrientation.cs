/*
 * Gives a dialog for jogging the stage through the P3api hardware object and shows where the stage
 * is. On load it starts the parent's video, sets a default step, selects the X axis and reads the
 * position. Each arrow button sends the step text for one axis, and "0" for the other, to
 * gotoStageRelative with a sign of +1 or -1, and the position boxes are then refreshed. The
 * oscillate button starts a thread that swings the stage back and forth along the chosen axis
 * until bOscMove is cleared, and then moves it back to where it began. The UI thread and that
 * thread share bOscMove, xySel and oscStep.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using P3API;
using CommonTypesParms;
using System.Threading;
using SelectROITools;

namespace P3GUITest
{
	public class CameraOrientation : System.Windows.Forms.Form
	{
        /// <summary>
        /// The oscillation thread, or null. moveThr sets it to null when it ends, and
        /// buttonRMove_Click joins any previous thread before it starts a new one.
        /// </summary>
        Thread moveThread = null;
        /// <summary>
        /// Axis for oscillation: 0 is X and 1 is Y. The radio handlers set it, and moveThr reads it
        /// once when it starts.
        /// </summary>
        int xySel = 0;
        /// <summary>
        /// Keeps the oscillation loop in moveThr running. It is set on the UI thread and cleared by
        /// the button or by closing the form.
        /// </summary>
        bool bOscMove = false;
        /// <summary>
        /// The step of the oscillating move, read from the step box before its thread starts.
        /// </summary>
        float oscStep = 0.0f;

        /// <summary>
        /// The form that is made visible again when this one closes.
        /// </summary>
        protected Calibration		callCal = null;
        protected P3api api = null;
        protected Form1 parent = null;

		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button stageYdec;
		private System.Windows.Forms.Button stageYinc;
		private System.Windows.Forms.Button stageXdec;
		private System.Windows.Forms.Button stageXinc;
		private System.Windows.Forms.TextBox textXposition;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textYposition;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textStageStep;
		private System.Windows.Forms.Button buttonRMove;
		private System.Windows.Forms.RadioButton radioX;
        private System.Windows.Forms.RadioButton radioY;
        private System.Windows.Forms.Button buttonOK;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Last position read from the hardware. Both fields are passed by ref and filled in place.
        /// </summary>
        private float curX = 0.0f, curY = 0.0f;

        public CameraOrientation(P3api	apiP, Form1 parentP, Calibration	calP)
		{

            api = apiP;
            parent = parentP;
            callCal = calP;
            
            

            InitializeComponent();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


        private void CameraOrientation_Load(object sender, System.EventArgs e)
        {

            // With no parent form, the video is simply not started.
            if (parent != null)
            {
                parent.StartVideo();
            }

            textStageStep.Text = "500";

            // Checking this fires radioX_CheckedChanged, which sets xySel to 0.
            radioX.Checked = true;

            UpdateStagePosition();

        }


        /// <summary>
        /// Shows the calibration form again when this one closes. A running oscillation is
        /// stopped, so its thread brings the stage back and ends.
        /// </summary>
        private void CameraOrientation_Closed(object sender, System.EventArgs e)
        {
            bOscMove = false;
            callCal.Visible = true;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            groupBox3 = new GroupBox();
            buttonOK = new Button();
            radioY = new RadioButton();
            radioX = new RadioButton();
            buttonRMove = new Button();
            label8 = new Label();
            textStageStep = new TextBox();
            label6 = new Label();
            textYposition = new TextBox();
            label5 = new Label();
            textXposition = new TextBox();
            label4 = new Label();
            stageXinc = new Button();
            stageXdec = new Button();
            stageYinc = new Button();
            stageYdec = new Button();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = SystemColors.ControlLight;
            this.groupBox3.Controls.Add(buttonOK);
            this.groupBox3.Controls.Add(this.radioY);
            this.groupBox3.Controls.Add(this.radioX);
            this.groupBox3.Controls.Add(this.buttonRMove);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.textStageStep);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.textYposition);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.textXposition);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.stageXinc);
            this.groupBox3.Controls.Add(this.stageXdec);
            this.groupBox3.Controls.Add(this.stageYinc);
            this.groupBox3.Controls.Add(this.stageYdec);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(8, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(336, 184);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            // 
            // buttonOK
            // 
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Location = new System.Drawing.Point(224, 128);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 32);
            this.buttonOK.TabIndex = 31;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // radioY
            // 
            this.radioY.Location = new System.Drawing.Point(160, 132);
            this.radioY.Name = "radioY";
            this.radioY.Size = new System.Drawing.Size(32, 24);
            this.radioY.TabIndex = 30;
            this.radioY.Text = "Y";
            this.radioY.CheckedChanged += new System.EventHandler(this.radioY_CheckedChanged);
            // 
            // radioX
            // 
            this.radioX.Location = new System.Drawing.Point(128, 132);
            this.radioX.Name = "radioX";
            this.radioX.Size = new System.Drawing.Size(32, 24);
            this.radioX.TabIndex = 29;
            this.radioX.Text = "X";
            this.radioX.CheckedChanged += new System.EventHandler(this.radioX_CheckedChanged);
            // 
            // buttonRMove
            // 
            this.buttonRMove.FlatStyle = FlatStyle.Flat;
            this.buttonRMove.Location = new System.Drawing.Point(23, 128);
            this.buttonRMove.Name = "buttonRMove";
            this.buttonRMove.Size = new System.Drawing.Size(90, 32);
            this.buttonRMove.TabIndex = 28;
            this.buttonRMove.Text = "Osc Moves";
            this.buttonRMove.Click += new System.EventHandler(this.buttonRMove_Click);
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.label8.Location = new System.Drawing.Point(256, 24);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(48, 23);
            this.label8.TabIndex = 27;
            this.label8.Text = "microns";
            this.label8.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // textStageStep
            // 
            this.textStageStep.Location = new System.Drawing.Point(200, 24);
            this.textStageStep.Name = "textStageStep";
            this.textStageStep.Size = new System.Drawing.Size(56, 22);
            this.textStageStep.TabIndex = 26;
            this.textStageStep.Text = "";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(144, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 24);
            this.label6.TabIndex = 25;
            this.label6.Text = "Step:";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // textYposition
            // 
            this.textYposition.Enabled = false;
            this.textYposition.Location = new System.Drawing.Point(200, 78);
            this.textYposition.Name = "textYposition";
            this.textYposition.Size = new System.Drawing.Size(104, 22);
            this.textYposition.TabIndex = 24;
            this.textYposition.Text = "";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(144, 77);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(51, 24);
            this.label5.TabIndex = 23;
            this.label5.Text = "Cur Y:";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // textXposition
            // 
            this.textXposition.Enabled = false;
            this.textXposition.Location = new System.Drawing.Point(200, 54);
            this.textXposition.Name = "textXposition";
            this.textXposition.Size = new System.Drawing.Size(104, 22);
            this.textXposition.TabIndex = 22;
            this.textXposition.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(144, 53);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(51, 24);
            this.label4.TabIndex = 21;
            this.label4.Text = "Cur X:";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // stageXinc
            // 
            this.stageXinc.FlatStyle = FlatStyle.Flat;
            this.stageXinc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.stageXinc.Location = new System.Drawing.Point(88, 48);
            this.stageXinc.Name = "stageXinc";
            this.stageXinc.Size = new System.Drawing.Size(24, 24);
            this.stageXinc.TabIndex = 20;
            this.stageXinc.Text = ">";
            this.stageXinc.Click += new System.EventHandler(this.stageXinc_Click);
            // 
            // stageXdec
            // 
            this.stageXdec.FlatStyle = FlatStyle.Flat;
            this.stageXdec.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.stageXdec.Location = new System.Drawing.Point(24, 48);
            this.stageXdec.Name = "stageXdec";
            this.stageXdec.Size = new System.Drawing.Size(24, 24);
            this.stageXdec.TabIndex = 19;
            this.stageXdec.Text = "<";
            this.stageXdec.Click += new System.EventHandler(this.stageXdec_Click);
            // 
            // stageYinc
            // 
            this.stageYinc.FlatStyle = FlatStyle.Flat;
            this.stageYinc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.stageYinc.Location = new System.Drawing.Point(56, 72);
            this.stageYinc.Name = "stageYinc";
            this.stageYinc.Size = new System.Drawing.Size(24, 24);
            this.stageYinc.TabIndex = 18;
            this.stageYinc.Text = "v";
            this.stageYinc.Click += new System.EventHandler(this.stageYinc_Click);
            // 
            // stageYdec
            // 
            this.stageYdec.FlatStyle = FlatStyle.Flat;
            this.stageYdec.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.stageYdec.Location = new System.Drawing.Point(56, 24);
            this.stageYdec.Name = "stageYdec";
            this.stageYdec.Size = new System.Drawing.Size(24, 24);
            this.stageYdec.TabIndex = 17;
            this.stageYdec.Text = "^";
            this.stageYdec.Click += new System.EventHandler(this.stageYdec_Click);
            // 
            // CameraOrientation
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(349, 192);
            this.Controls.Add(this.groupBox3);
            this.Name = "CameraOrientation";
            this.Text = "Camera Orientation Calibration";
            this.Load += new System.EventHandler(this.CameraOrientation_Load);
            this.Closed += new System.EventHandler(this.CameraOrientation_Closed);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void stageYdec_Click(object sender, System.EventArgs e)
        {

            gotoStageRelative( "0", textStageStep.Text, -1.0f);

        }

        private void stageXdec_Click(object sender, System.EventArgs e)
        {
            gotoStageRelative(textStageStep.Text, "0", -1.0f);
        }


        private void stageXinc_Click(object sender, System.EventArgs e)
        {

            gotoStageRelative(textStageStep.Text, "0", 1.0f);

        }

        private void stageYinc_Click(object sender, System.EventArgs e)
        {

            gotoStageRelative("0", textStageStep.Text, 1.0f);
        }

        private void gotoStageRelative(string xDelta, string yDelta, float mult)
        {

            // While the hardware reports its thread running, a click does nothing and gives no
            // message.
            if (!api.hardware.ThreadRunning())
            {

                // mult only sets the direction. Step text that is not a number is refused with a
                // message before any move is sent.
                float xStep, yStep;
                if (!StepIsNumber(xDelta, out xStep) || !StepIsNumber(yDelta, out yStep))
                    return;

                // For example, the left button with step "500" gives mult -1, so xNew is -500 and
                // yNew is 0.
                float xNew =
                            mult *       // (Inc or Dec)
                            xStep;                // (X or Y delta)


                float yNew =
                            mult *       // (Inc or Dec)
                            yStep;                // (X or Y delta)

                string	errStr2=null;
                // errStr2 starts as null. When the call fills it, the text is shown in a box, and
                // the position is read again either way.
                api.hardware.MoveStageRel(stageMoveType.stageMove, xNew, yNew,
                    null, ref errStr2);
                if (!String.IsNullOrEmpty(errStr2))
                    MessageBox.Show(errStr2, "Stage Move", MessageBoxButtons.OK, MessageBoxIcon.Error);

                UpdateStagePosition();

            }

        }

        /// <summary>
        /// Reads a step in microns. Text that is not a number gets a message and false.
        /// </summary>
        private bool StepIsNumber(string text, out float step)
        {
            if (Single.TryParse(text, out step))
                return true;
            MessageBox.Show("The step must be a number of microns.", "Step", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        private void UpdateStagePosition()
        {

            // The two true arguments are passed through unchanged. The format "#0.00" shows 0.5 as
            // "0.50".
            api.hardware.GetCurrentStagePositionEx( ref curX, ref curY, 
                true, true);

            textXposition.Text = curX.ToString("#0.00");
            textYposition.Text = curY.ToString("#0.00");

        }

        private void radioY_CheckedChanged(object sender, System.EventArgs e)
        {
            if(radioY.Checked)
            {
                xySel = 1;
            }
        }

        private void radioX_CheckedChanged(object sender, System.EventArgs e)
        {
            if(radioX.Checked)
            {
                xySel = 0;
            }
        }

        private void buttonRMove_Click(object sender, System.EventArgs e)
        {
            // Turning oscillation off only clears the flag. The running thread still finishes its
            // return move on its own, and a new start waits for that.
            if(bOscMove)
            {
                buttonRMove.Text = "Osc Move";
                bOscMove = false;
            }
            else
            {
                // The thread can't read the step box, so the step is read here.
                if (!StepIsNumber(textStageStep.Text, out oscStep))
                    return;
                // A local copy is taken because moveThr sets the field to null when it finishes.
                // Join blocks until the earlier thread has made its return move.
                Thread last = moveThread;
                if (last != null)
                    last.Join();
                buttonRMove.Text = "Stop Osc";
                // The flag is set before Start so that the new thread's loop can run.
                bOscMove = true;

                moveThread =
                    new Thread(new ThreadStart(moveThr));

                moveThread.Start();


                
            }
        }

        private void moveThr()
        {

            string errStr=null;
            // start by backing off one step
            float	stepSize = oscStep;
            // A unit direction along the chosen axis, which stepSize scales.
            float	xStep = (xySel == 0) ? 1.0f : 0.0f;
            float	yStep = (xySel == 0) ? 0.0f : 1.0f;

            api.hardware.MoveStageRel(CommonTypesParms.stageMoveType.stageMove,
                xStep*stepSize, yStep*stepSize, null, ref errStr);

            // The loop stops when the flag is cleared or when the hardware reports its own thread
            // running.
            while(bOscMove && !api.hardware.ThreadRunning())
            {
                // now swing over to the other side
                xStep *= -1.0f;
                yStep *= -1.0f;

                // A move of twice the step crosses from one side to the other. With a step s, the
                // stage goes 0 → s → -s → s and so on.
                api.hardware.MoveStageRel(CommonTypesParms.stageMoveType.stageMove,
                    2.0f*xStep*stepSize, 2.0f*yStep*stepSize, null, ref errStr);

                // Pauses 100 ms between swings.
                Thread.Sleep(100);
                Application.DoEvents();
    
            }

            // One more reversal of a single step brings the stage back to 0. If it ended at +s,
            // the direction is flipped to -1. If it ended at -s, it is flipped to +1. If the loop
            // never ran, +s is followed by -s.
            xStep *= -1.0f;
            yStep *= -1.0f;
            api.hardware.MoveStageRel(CommonTypesParms.stageMoveType.stageMove,
                xStep*stepSize, yStep*stepSize, null, ref errStr);


            // Lets the next start see no earlier thread, so it does not wait.
            moveThread = null;
        }
	}
}
