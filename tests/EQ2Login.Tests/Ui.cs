using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// the forms share one display: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EQ2Login.Tests
{
	/// <summary>
	/// Drives the program's modal windows as a user would: each waits in its own message loop,
	/// so a timer running in that loop fills in the fields and presses the buttons.
	/// </summary>
	static class Ui
	{
		public static void WhenShown(Func<Form, bool> match, Action<Form> act)
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate {
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
				if (form == null) return;
				timer.Stop();
				act(form);
			};
			timer.Start();
		}

		public static void WhenShown<T>(Action<Form> act) where T : Form
		{
			WhenShown(f => f is T, act);
		}

		// answers the next dialogs of Windows Forms' own (message boxes, the folder browser),
		// one after the other, with the buttons of these texts
		public static void Answer(params string[] buttons)
		{
			if (buttons.Length == 0) return;
			WhenShown(f => f.GetType().Assembly == typeof(Form).Assembly && Find<Button>(f, b => b.Text == buttons[0]) != null,
				f => { Answer(buttons.Skip(1).ToArray()); Press(f, buttons[0]); });
		}

		public static void Press(Control form, string text)
		{
			Find<Button>(form, b => b.Text == text).PerformClick();
		}

		public static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				T found = c as T;
				if (found != null && match(found)) return found;
				found = Find(c, match);
				if (found != null) return found;
			}
			return null;
		}

		public static T Field<T>(Control form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}
	}

	/// <summary>
	/// A scratch game folder with the program's registry setting pointed at it, as the folder
	/// browser would leave it.
	/// </summary>
	class GameFolder : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "eq2login-" + Guid.NewGuid().ToString("N"));
		readonly object previous;

		public GameFolder(string skin)
		{
			Directory.CreateDirectory(Path.Combine(Root, "UI", skin));
			File.WriteAllText(Path.Combine(Root, "Everquest2.exe"), "placeholder");
			File.WriteAllText(Path.Combine(Root, "eq2.ini"), "cl_ui_skinname " + skin + "\ncl_ui_subdir UI/\n");
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EvvaRo\EQ2Login"))
			{
				previous = key.GetValue("RootPath");
				key.SetValue("RootPath", Root);
			}
		}

		public string Scene(string skin)
		{
			return Path.Combine(Root, "UI", skin, "eq2ui_loginscene.xml");
		}

		public void Dispose()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EvvaRo\EQ2Login"))
			{
				if (previous != null) key.SetValue("RootPath", previous);
				else key.DeleteValue("RootPath", false);
			}
			Directory.Delete(Root, true);
		}
	}
}
