using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace P3GUITest.Tests
{
	// The stand-in's lamp gives 80 through the 2X objective at turret 1 with the diffuser out;
	// light falls with magnification, the 1.5X magnifier passes 1/2.25, and the diffuser In 0.6
	// and Shutter 0.3 of it.
	public class CalibrationTests : IDisposable
	{
		Form1 main = new Form1(IDType.Administrator);
		P3API.P3api api;

		public CalibrationTests()
		{
			main.Show();
			// The tests change api.hardware directly to act out the operator turning the nosepiece
			// or swinging the magnifier in.
			api = Ui.Get<P3API.P3api>(main, "api");
		}

		public void Dispose()
		{
			Ui.CloseAll();
		}

		Calibration OpenCalibration(string button)
		{
			Ui.Get<MenuItem>(main, "menuItemCalibration").PerformClick();
			Calibration cal = Ui.Open<Calibration>();
			Ui.Click(cal, button);
			// Calibration hides itself when a calibration form opens.
			Assert.False(cal.Visible);
			return cal;
		}

		static string Factor(Calibration cal, int slot)
		{
			return (string)Ui.Get<ListBox>(cal, "listBoxFactors").Items[slot];
		}

		Color VideoPixel(int x, int y)
		{
			return ((Bitmap)Ui.Get<PictureBox>(main, "pictureBoxVideo").Image).GetPixel(x, y);
		}

		static void Check(Brightness b, string radio)
		{
			Ui.Get<RadioButton>(b, radio).Checked = true;
		}

		static string Ratio(Brightness b)
		{
			return Ui.Get<Label>(b, "relativeBrightness").Text;
		}

		[Fact]
		public void ObjectiveFactorIsSavedAndShownInCalibration()
		{
			Calibration cal = OpenCalibration("buttonBrightness");
			Brightness b = Ui.Open<Brightness>();
			// Red over the black frame shows that a cross hair is drawn while Brightness is open;
			// black after closing shows that it was erased.
			Assert.Equal(Color.Red.ToArgb(), VideoPixel(512, 10).ToArgb());
			Assert.Equal("2X", Ui.Get<Label>(b, "labelObjective").Text);

			Ui.Click(b, "buttonOK");
			api.hardware.CurrentObjective = 3;
			Ui.Click(b, "buttonOK");
			Assert.Equal("10X", Ui.Get<Label>(b, "labelObjective").Text);
			// Turret 1 gives 80 x 2 / 2 = 80 and turret 3 gives 80 x 2 / 10 = 16, so the ratio is
			// 16 / 80 = 0.2.
			Assert.Equal("0.2000", Ratio(b));
			Ui.Click(b, "buttonUpdate");
			b.Close();

			Assert.True(cal.Visible);
			Assert.Equal("Objective 3:  0.2000", Factor(cal, 2));
			// The reference objective's slot reads 1.
			Assert.Equal("Objective 1:  1.0000", Factor(cal, 0));
			Assert.Equal(Color.Black.ToArgb(), VideoPixel(512, 10).ToArgb());
		}

		[Fact]
		public void MagnifierFactorGoesIntoSlot7()
		{
			Calibration cal = OpenCalibration("buttonBrightness");
			Brightness b = Ui.Open<Brightness>();
			Check(b, "radio15LensMagnifier");
			Ui.Click(b, "buttonOK");
			api.hardware.LensMagnifier = true;
			Ui.Click(b, "buttonOK");
			// 80 / 2.25 = 35.56, and 35.56 / 80 gives 0.4444.
			Assert.Equal("0.4444", Ratio(b));
			Ui.Click(b, "buttonUpdate");
			b.Close();
			Assert.Equal("1.5X Magnifier:  0.4444", Factor(cal, 7));
		}

		[Fact]
		public void DiffuserFactorsAreTakenAgainstIn()
		{
			Calibration cal = OpenCalibration("buttonBrightness");
			Brightness b = Ui.Open<Brightness>();
			Check(b, "radioDiffusers");
			// The reference is read with the diffuser In: 80 x 0.6 = 48.
			Ui.Click(b, "buttonOK");
			Assert.False(Ui.Get<RadioButton>(b, "radioBottom").Enabled);

			Check(b, "radioNone");
			Ui.Click(b, "moveDiffusers");
			Ui.Click(b, "buttonOK");
			// Out passes all 80, and 80 / 48 = 1.6667.
			Assert.Equal("1.6667", Ratio(b));
			Check(b, "radioTop");
			Ui.Click(b, "moveDiffusers");
			Ui.Click(b, "buttonOK");
			// Shutter passes 80 x 0.3 = 24, and 24 / 48 = 0.5.
			Assert.Equal("0.5000", Ratio(b));
			Ui.Click(b, "buttonUpdate");
			b.Close();

			Assert.Equal("Diffuser In:  1.0000", Factor(cal, 8));
			Assert.Equal("Diffuser Shutter:  0.5000", Factor(cal, 9));
			Assert.Equal("Diffuser Out:  1.6667", Factor(cal, 10));
		}

		[Fact]
		public void ArrowsMoveTheStageAndOscillationReturnsToTheStart()
		{
			Calibration cal = OpenCalibration("buttonCameraOrientation");
			CameraOrientation co = Ui.Open<CameraOrientation>();
			Ui.Click(co, "stageXinc");
			Ui.Click(co, "stageYdec");
			// One click in each direction moves the stage 500 microns from 0.
			Assert.Equal("500.00", Ui.Get<TextBox>(co, "textXposition").Text);
			Assert.Equal("-500.00", Ui.Get<TextBox>(co, "textYposition").Text);

			float x = 0, y = 0;
			Ui.Click(co, "buttonRMove");
			Thread.Sleep(350);
			api.hardware.GetCurrentStagePositionEx(ref x, ref y, true, true);
			// After 350 ms the oscillation has moved the stage away from its start.
			Assert.NotEqual(500.0f, x);
			Ui.Click(co, "buttonRMove");
			// Waits up to 50 x 100 ms = 5 s for the move thread to end.
			for (int i = 0; i < 50 && Ui.Get<Thread>(co, "moveThread") != null; i++)
				Thread.Sleep(100);
			api.hardware.GetCurrentStagePositionEx(ref x, ref y, true, true);
			Assert.Equal(500.0f, x);
			Assert.Equal(-500.0f, y);

			Ui.Click(co, "buttonOK");
			Assert.True(co.IsDisposed);
			Assert.True(cal.Visible);
		}

		[Fact]
		public void StepThatIsNoNumberIsRefusedBeforeAnyMove()
		{
			OpenCalibration("buttonCameraOrientation");
			CameraOrientation co = Ui.Open<CameraOrientation>();
			Ui.Get<TextBox>(co, "textStageStep").Text = "abc";
			List<string> boxes = Ui.Answer(DialogResult.OK, DialogResult.OK);
			Ui.Click(co, "stageXinc");
			Ui.Click(co, "buttonRMove");
			// Each click with the step set to abc is turned away, so neither the position nor a
			// thread changes.
			Assert.Equal(new[] { "Step", "Step" }, boxes);
			Assert.Equal("0.00", Ui.Get<TextBox>(co, "textXposition").Text);
			Assert.Null(Ui.Get<Thread>(co, "moveThread"));
		}

		[Fact]
		public void OscillationRestartedAtOnceSwingsAloneAndClosingEndsIt()
		{
			OpenCalibration("buttonCameraOrientation");
			CameraOrientation co = Ui.Open<CameraOrientation>();
			Ui.Click(co, "buttonRMove");
			Thread.Sleep(250);
			Ui.Click(co, "buttonRMove");
			Ui.Click(co, "buttonRMove");
			// One thread keeps the stage a step either side of the start; two would add up.
			float x = 0, y = 0;
			for (int i = 0; i < 5; i++)
			{
				Thread.Sleep(150);
				api.hardware.GetCurrentStagePositionEx(ref x, ref y, true, true);
				Assert.Equal(500.0f, Math.Abs(x));
			}

			// Closing the form must stop the thread and bring X back to its start at 0.
			co.Close();
			for (int i = 0; i < 50 && Ui.Get<Thread>(co, "moveThread") != null; i++)
				Thread.Sleep(100);
			api.hardware.GetCurrentStagePositionEx(ref x, ref y, true, true);
			Assert.Equal(0.0f, x);
		}
	}
}
