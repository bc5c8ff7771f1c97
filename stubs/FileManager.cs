// Stand-in for the file manager of the microscope maker's API library (P3API), which can't be
// had here: the names of the settings files and the lamp settings that XmlSerializer reads and
// writes. Only the members that the program calls.
using System;
using System.IO;

namespace FileManager
{
	public enum XMLFile
	{
		lampXMLFilename
	}

	public enum msgID
	{
		ReadConfigFile,
		SelectBrightnessCalFirstObj,
		BrightnessCalObjectivesDefault,
		SelectBrightnessCalHalfObj,
		BrightnessCalObjectivesHalf,
		BrightnessCalSelectDiffuser,
		BrightnessCalObjectivesDiffusers
	}

	public class Files
	{
		/// <summary>
		/// The path of the settings file, beside the program.
		/// </summary>
		public string GetXMLFilename(XMLFile file, bool bDefault)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lamp.xml");
		}
	}

	public class lampSerializer
	{
		/// <summary>
		/// Slots 0 to 6 hold the objectives, 7 the 1.5X magnifier, and 8 to 10 the diffuser In,
		/// Shutter and Out.
		/// </summary>
		public float[] BrightnessFactors = new float[11];

		public void GetBrightnessValues(ref float[] values)
		{
			BrightnessFactors.CopyTo(values, 0);
		}

		public void SetBrightnessValues(float[] values)
		{
			values.CopyTo(BrightnessFactors, 0);
		}
	}
}
