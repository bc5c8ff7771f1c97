using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one screen and static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace P3GUITest.Tests
{
	// Reaches the controls of the program's forms and presses them as a user would.
	static class Ui
	{
		public static T Get<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
		}

		public static void Click(object form, string button)
		{
			Get<Button>(form, button).PerformClick();
		}

		public static T Open<T>() where T : Form
		{
			foreach (Form f in Application.OpenForms)
				if (f is T)
					return (T)f;
			return null;
		}

		// Answers the message boxes that come next, in turn, and gives their captions.
		public static List<string> Answer(params DialogResult[] answers)
		{
			List<string> captions = new List<string>();
			Form last = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f.Modal && f != last && captions.Count < answers.Length)
					{
						last = f;
						captions.Add(f.Text);
						f.DialogResult = answers[captions.Count - 1];
						break;
					}
				if (captions.Count == answers.Length)
					timer.Stop();
			};
			timer.Start();
			return captions;
		}

		// Disposing asks nothing, where closing a form with unsaved changes would.
		public static void CloseAll()
		{
			foreach (Form f in new ArrayList(Application.OpenForms))
				f.Dispose();
		}
	}
}
