using System.Collections;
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

		// Disposing asks nothing, where closing a form with unsaved changes would.
		public static void CloseAll()
		{
			foreach (Form f in new ArrayList(Application.OpenForms))
				f.Dispose();
		}
	}
}
