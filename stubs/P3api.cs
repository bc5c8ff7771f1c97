// Stand-in for the microscope maker's API library (P3API), which can't be had here. The
// microscope is a device and is not rebuilt: this keeps the state of its stage, nosepiece,
// magnifier and lamp, and computes from it what the program reads. Only the members that the
// program calls.
using System;
using System.Drawing;
using CommonTypesParms;

namespace P3API
{
	public class P3api
	{
		public Hardware hardware = new Hardware();
		public FileManager.Files files = new FileManager.Files();

		/// <summary>
		/// The operator's text for each message id.
		/// </summary>
		public string GetMessage(FileManager.msgID id)
		{
			switch (id)
			{
				case FileManager.msgID.ReadConfigFile:
					return "{0}: the settings file {1} can't be read.";
				case FileManager.msgID.SelectBrightnessCalFirstObj:
					return "Turn the nosepiece to the reference objective and press OK.";
				case FileManager.msgID.BrightnessCalObjectivesDefault:
					return "Turn the nosepiece to the objective to calibrate and press OK. Press Update to save the factors.";
				case FileManager.msgID.SelectBrightnessCalHalfObj:
					return "Swing the 1.5X lens magnifier out and press OK.";
				case FileManager.msgID.BrightnessCalObjectivesHalf:
					return "Swing the 1.5X lens magnifier in and press OK. Press Update to save the factor.";
				case FileManager.msgID.BrightnessCalSelectDiffuser:
					return "The diffuser is In. Press OK to read the reference brightness.";
				case FileManager.msgID.BrightnessCalObjectivesDiffusers:
					return "Pick Shutter or Out, press Change to move the diffuser, then press OK. Press Update to save the factors.";
			}
			return id.ToString();
		}

		/// <summary>
		/// The lamp's range is 0 to 100. cur is the brightness the camera sees now.
		/// </summary>
		public void GetBrightnessRange(ref float min, ref float max, ref float cur, ref bool bInit, ref float offset)
		{
			min = 0.0f;
			max = 100.0f;
			cur = hardware.Brightness();
			bInit = true;
		}

		/// <summary>
		/// The camera's image. There is no camera here, so it is a blank 1024 x 768 frame.
		/// </summary>
		public Bitmap GetImage()
		{
			Bitmap frame = new Bitmap(1024, 768);
			Graphics g = Graphics.FromImage(frame);
			g.Clear(Color.Black);
			g.Dispose();
			return frame;
		}
	}

	public class Hardware
	{
		/// <summary>
		/// The magnification of the objective at each turret position, 1 to 7. The objective at
		/// position p is slot p-1 of the lamp settings.
		/// </summary>
		private static float[] magnification = { 2.0f, 4.0f, 10.0f, 20.0f, 40.0f, 60.0f, 100.0f };

		/// <summary>
		/// The turret position in the light path, set as the operator turns the nosepiece.
		/// </summary>
		public int CurrentObjective = 1;
		/// <summary>
		/// True while the 1.5X lens magnifier is swung in.
		/// </summary>
		public bool LensMagnifier = false;

		private diffPosition diffuser = diffPosition.diffuser_None;
		private float lampLevel = 80.0f;
		private float stageX = 0.0f, stageY = 0.0f;
		private bool moving = false;

		public void GetLensPosition(int objective, ref int turretpos, ref float mag)
		{
			turretpos = objective;
			mag = magnification[objective - 1];
		}

		public void GetObjective(int turretpos, ref int objective)
		{
			objective = turretpos - 1;
		}

		public void MoveLampDiffuserEx(diffPosition position)
		{
			diffuser = position;
		}

		/// <summary>
		/// The lamp's light less what the objective, the magnifier and the diffuser hold back.
		/// </summary>
		internal float Brightness()
		{
			float light = lampLevel * magnification[0] / magnification[CurrentObjective - 1];
			if (LensMagnifier)
				light /= 1.5f * 1.5f;
			if (diffuser == diffPosition.diffuser_Down)
				light *= 0.6f;
			else if (diffuser == diffPosition.diffuser_Up)
				light *= 0.3f;
			return light;
		}

		/// <summary>
		/// True only while a stage move is under way.
		/// </summary>
		public bool ThreadRunning()
		{
			return moving;
		}

		/// <summary>
		/// Moves the stage by dx and dy microns.
		/// </summary>
		public void MoveStageRel(stageMoveType type, float dx, float dy, object caller, ref string errStr)
		{
			lock (this)
			{
				moving = true;
				stageX += dx;
				stageY += dy;
				moving = false;
			}
		}

		/// <summary>
		/// Gives the stage's X and Y in microns, each where its flag is set.
		/// </summary>
		public void GetCurrentStagePositionEx(ref float x, ref float y, bool bX, bool bY)
		{
			lock (this)
			{
				if (bX)
					x = stageX;
				if (bY)
					y = stageY;
			}
		}
	}
}

namespace CommonTypesParms
{
	public enum diffPosition
	{
		diffuser_Down,
		diffuser_Up,
		diffuser_None
	}

	public enum stageMoveType
	{
		stageMove
	}
}

namespace SelectROITools
{
	// The program imports this namespace and calls nothing of it.
	internal class SelectROI
	{
	}
}
