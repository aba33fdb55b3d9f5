using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using torrelio;

namespace torrelio.Tests
{
	/// <summary>Concrete logic for tests of BaseLogic / BaseSimpleLogic.</summary>
	public class TestLogic : BaseSimpleLogic
	{
		public TestLogic() : base() { }
		public TestLogic(BaseForm form) : base(form) { }
	}

	public static class TestSupport
	{
		/// <summary>The folder of the test assembly, where conf/ and sql/ are copied.</summary>
		public static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

		static TestSupport()
		{
			Environment.CurrentDirectory = BaseDir;
		}

		public static void Init() { }

		/// <summary>Rows of a query as an ArrayList of Hashtables.</summary>
		public static ArrayList Query(string sql)
		{
			Init();
			return new TestLogic().selectDb(sql);
		}

		public static void Exec(string sql)
		{
			Init();
			new TestLogic().executeCommit(sql);
		}

		/// <summary>Runs action while a timer hands each new visible form of type T, once, to drive.</summary>
		public static void WithDialogs<T>(Action action, Action<T> drive) where T : Form
		{
			ArrayList handled = new ArrayList(Application.OpenForms);
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f is T && f.Visible && !handled.Contains(f))
					{
						handled.Add(f);
						drive((T)f);
						return;
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
		}

		/// <summary>
		/// Runs action while every message box that opens is answered: answer(title, text)
		/// returns the button text to press ("OK", "Cancel", ...). Returns the boxes seen as
		/// "title|text".
		/// </summary>
		public static ArrayList WithMessageBoxes(Action action, Func<string, string, string> answer = null)
		{
			ArrayList seen = new ArrayList();
			WithDialogs<Form>(action, f =>
			{
				if (f.GetType().Name != "MessageBoxForm")
				{
					return;
				}
				string text = findText(f);
				seen.Add(f.Text + "|" + text);
				string press = answer == null ? "OK" : answer(f.Text, text);
				foreach (Control c in f.Controls)
				{
					if (c is Button && c.Text.Replace("&", "") == press)
					{
						((Button)c).PerformClick();
						return;
					}
				}
				f.Close();
			});
			return seen;
		}

		/// <summary>Mono's save dialog: types the file name and presses Save.</summary>
		public static void AnswerSaveDialog(Form f, string fileName)
		{
			foreach (Control c in f.Controls)
			{
				if (c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList)
				{
					c.Text = fileName;
				}
			}
			foreach (Control c in f.Controls)
			{
				if (c is Button && c.Text == "Save")
				{
					((Button)c).PerformClick();
				}
			}
		}

		private static string findText(Form f)
		{
			System.Reflection.FieldInfo fi = f.GetType().GetField("msgbox_text",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			return fi == null ? "" : (string)fi.GetValue(f);
		}
	}
}
