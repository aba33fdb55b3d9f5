using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Kinds = torrelio.ControlUtil.TextKinds;

namespace torrelio.Tests
{
	/// <summary>Input controls and dialogs, run on a BaseForm.</summary>
	public class InputControlTests
	{
		public InputControlTests()
		{
			TestSupport.Init();
		}

		private static BaseForm newForm(string name, params Control[] controls)
		{
			BaseForm form = new BaseForm();
			form.Name = name;
			int top = 0;
			foreach (Control c in controls)
			{
				c.Top = top;
				top += 30;
				form.Controls.Add(c);
			}
			form.Show();
			Application.DoEvents();
			return form;
		}

		private static T named<T>(string name) where T : Control, new()
		{
			T c = new T();
			c.Name = name;
			return c;
		}

		/// <summary>Moves focus to target; returns the message boxes shown on the way.</summary>
		private static ArrayList focus(Control target)
		{
			return TestSupport.WithMessageBoxes(() => { target.Focus(); Application.DoEvents(); });
		}

		/// <summary>Runs action while a timer hands the first new visible form of type T to drive.</summary>
		private static void onDialog<T>(Action action, Action<T> drive) where T : Form
		{
			ArrayList before = new ArrayList(Application.OpenForms);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f is T && f.Visible && !before.Contains(f))
					{
						timer.Stop();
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

		/// <summary>A key as the control would get it (SendKeys is dropped without a window manager).</summary>
		private static void key(Control c, Keys k)
		{
			c.GetType().GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(k) });
		}

		[Fact]
		public void textKindsShowDisplayFormKeepRawValueAndRefuseBadInput()
		{
			object[][] cases = {
				// kind, typed, shown after leaving, Value, refused
				new object[] { Kinds.NUMBER, "1234", "\\1,234", "1234", "2001" },
				new object[] { Kinds.NUMBER, "100", "\\100", "100", "99" },
				new object[] { Kinds.ZEROPAD, "42", "00042", "00042", "4x" },
				new object[] { Kinds.DATE, "240305", "2024/03/05", "20240305", "20240230" },
				new object[] { Kinds.MONTH, "202403", "2024/03", "202403", "202413" },
				new object[] { Kinds.TIME, "0930", "09:30", "0930", "2400" },
				new object[] { Kinds.KANA, "ｱｲｳ", "ｱｲｳ", "ｱｲｳ", null },
				new object[] { Kinds.HANKAKU, "ab1", "ab1", "ab1", null },
				new object[] { Kinds.ZIP_NO, "1234567", "123-4567", "1234567", "12345" },
				new object[] { Kinds.WAREKI, "4010305", "4 01/03/05", "4010305", "4011305" },
			};
			BaseTextBox other = named<BaseTextBox>("other");
			ArrayList boxes = new ArrayList { other };
			foreach (object[] c in cases)
			{
				BaseTextBox t = named<BaseTextBox>("t" + boxes.Count);
				t.TextKind = (Kinds)c[0];
				if (t.TextKind == Kinds.NUMBER)
				{
					t.Prefix = "\\";
					t.MinValue = 100;
					t.MaxValue = 2000;
				}
				t.MaxLength = t.TextKind == Kinds.ZEROPAD ? 5 : 20;
				boxes.Add(t);
			}
			BaseForm form = newForm("KindForm", (Control[])boxes.ToArray(typeof(Control)));
			bool date6 = GlobalInf.date6mode;
			GlobalInf.date6mode = true;
			try
			{
				for (int i = 0; i < cases.Length; i++)
				{
					BaseTextBox t = (BaseTextBox)boxes[i + 1];
					focus(t);
					t.Text = (string)cases[i][1];
					Assert.Empty(focus(other));
					Assert.Equal(cases[i][2], t.Text);
					Assert.Equal(cases[i][3], t.Value);
					if (cases[i][4] == null) continue;

					focus(t);
					t.Text = (string)cases[i][4];
					ArrayList seen = focus(other);
					Assert.True(seen.Count == 1 && ((string)seen[0]).Contains("[HMSVCOMN_14]"), t.TextKind + " " + t.Text);
					Assert.Same(t, form.ActiveControl);
					t.Text = "";
					focus(other);
				}
				// KANA takes half-width kana and refuses other letters as they are typed
				KeyPressEventArgs kana = new KeyPressEventArgs('ｶ'), hira = new KeyPressEventArgs('か');
				MethodInfo press = typeof(TextBox).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
				press.Invoke(boxes[7], new object[] { kana });
				press.Invoke(boxes[7], new object[] { hira });
				Assert.False(kana.Handled);
				Assert.True(hira.Handled);
			}
			finally
			{
				GlobalInf.date6mode = date6;
				form.Dispose();
			}
		}
	}
}
