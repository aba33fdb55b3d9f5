/*
 * Drives the input controls on a live BaseForm: each test builds named controls, shows them
 * through newForm, moves focus or raises key events, and checks the shown text, the raw Value and
 * any message boxes. Focus changes go through focus, which wraps TestSupport.WithMessageBoxes so
 * that messages raised when a field is left are collected as strings. Modal pickers (code list,
 * calendar, search) are answered inside TestSupport.WithDialogs callbacks while the call that
 * opens them runs. Tests that turn on GlobalInf.date6mode restore it in finally, and each form is
 * disposed there.
 */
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
		/// <summary>
		/// xUnit makes a new instance for every test method, so TestSupport.Init runs once before
		/// each test.
		/// </summary>
		public InputControlTests()
		{
			TestSupport.Init();
		}

		/// <summary>
		/// Stacks the controls 30 pixels apart in argument order, then shows the form and pumps
		/// messages with DoEvents so the form is on screen before a test moves focus.
		/// </summary>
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

		/// <summary>
		/// The Name set here is the id that BaseForm calls such as getObjectString and
		/// setObjectString look controls up by.
		/// </summary>
		private static T named<T>(string name) where T : Control, new()
		{
			T c = new T();
			c.Name = name;
			return c;
		}

		/// <summary>Moves focus to target; returns the message boxes shown on the way.</summary>
		private static ArrayList focus(Control target)
		{
			// Tests assert an empty result to show that the field focus left accepted its value.
			return TestSupport.WithMessageBoxes(() => { target.Focus(); Application.DoEvents(); });
		}

		/// <summary>A key as the control would get it (SendKeys is dropped without a window manager).</summary>
		internal static void key(Control c, Keys k)
		{
			// OnKeyDown is protected, so it is found on the control's runtime type by reflection
			// and invoked with a KeyEventArgs for the key; a Down key sent this way opens the
			// control's picker in the tests below.
			c.GetType().GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(k) });
		}

		[Fact]
		public void textKindsShowDisplayFormKeepRawValueAndRefuseBadInput()
		{
			// A null in the last column skips the refusal step. The NUMBER rows use the range set
			// below, so 2001 and 99 fall outside 100..2000; DATE takes six digits because
			// date6mode is turned on, so 240305 shows as 2024/03/05 and is kept as 20240305.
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
			// other is the first control and the one focus moves to when each tested box is left,
			// so boxes[i + 1] belongs to cases[i].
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
				// ZEROPAD gets a length of 5, and with it 42 becomes 00042.
				t.MaxLength = t.TextKind == Kinds.ZEROPAD ? 5 : 20;
				boxes.Add(t);
			}
			BaseForm form = newForm("KindForm", (Control[])boxes.ToArray(typeof(Control)));
			// date6mode is global, so its old value is kept here and put back in finally.
			bool date6 = GlobalInf.date6mode;
			GlobalInf.date6mode = true;
			try
			{
				for (int i = 0; i < cases.Length; i++)
				{
					BaseTextBox t = (BaseTextBox)boxes[i + 1];
					// Focusing the box first makes the later focus(other) a real leave, which is
					// when the box formats and checks its text.
					focus(t);
					t.Text = (string)cases[i][1];
					Assert.Empty(focus(other));
					Assert.Equal(cases[i][2], t.Text);
					Assert.Equal(cases[i][3], t.Value);
					if (cases[i][4] == null) continue;

					focus(t);
					t.Text = (string)cases[i][4];
					// A refused value gives exactly one message, containing [HMSVCOMN_14], and the
					// box keeps focus, as the ActiveControl check shows.
					ArrayList seen = focus(other);
					Assert.True(seen.Count == 1 && ((string)seen[0]).Contains("[HMSVCOMN_14]"), t.TextKind + " " + t.Text);
					Assert.Same(t, form.ActiveControl);
					// The box is emptied and left again so the next case starts with focus on
					// other.
					t.Text = "";
					focus(other);
				}
				// KANA takes half-width kana and refuses other letters as they are typed
				KeyPressEventArgs kana = new KeyPressEventArgs('ｶ'), hira = new KeyPressEventArgs('か');
				// OnKeyPress is taken from TextBox, but Invoke dispatches virtually, so
				// BaseTextBox's own key handling runs.
				MethodInfo press = typeof(TextBox).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
				// boxes[7] is the KANA box: index 0 holds other, and KANA is the seventh case.
				press.Invoke(boxes[7], new object[] { kana });
				press.Invoke(boxes[7], new object[] { hira });
				// Handled stays false for the half-width ｶ, so it is typed; the hiragana か is
				// marked handled and dropped.
				Assert.False(kana.Handled);
				Assert.True(hira.Handled);
			}
			finally
			{
				GlobalInf.date6mode = date6;
				form.Dispose();
			}
		}

		[Fact]
		public void codeFieldsShowNamesFollowTheirParentAndPickFromTheCodeList()
		{
			BaseTextBox pref = named<BaseTextBox>("pref"), city = named<BaseTextBox>("city"), item = named<BaseTextBox>("item");
			BaseLabel prefNm = named<BaseLabel>("prefNm"), cityNm = named<BaseLabel>("cityNm");
			CodeListButton btn = named<CodeListButton>("btn");
			// CodeKbn chooses the code list, NameObject receives the name for the entered code,
			// and ParentCode makes city's codes depend on pref's value.
			pref.CodeKbn = "PREF";
			pref.NameObject = prefNm;
			city.CodeKbn = "CITY";
			city.NameObject = cityNm;
			city.ParentCode = pref;
			btn.CodeKbn = "ITEM";
			btn.LinkObject = item;
			BaseForm form = newForm("CodeForm", pref, prefNm, city, cityNm, btn, item);
			try
			{
				// Setting Value fills the name labels without any focus change: 13 gives 東京都, and
				// city 02 under 13 gives 中央区.
				pref.Value = "13";
				city.Value = "02";
				Assert.Equal(new[] { "東京都", "中央区" }, new[] { prefNm.Text, cityNm.Text });

				// Typing 27 into pref and leaving it clears city's code and name, since city's old
				// code was one under 13.
				focus(pref);
				pref.Text = "27";
				Assert.Empty(focus(city));
				Assert.Equal(new[] { "大阪府", "", "" }, new[] { prefNm.Text, city.Text, cityNm.Text });

				ArrayList listed = null;
				// The Down key on city opens a CodeListForm; the callback copies its items and
				// presses Return to pick the selected one. Under 27 only 01 大阪市 is listed.
				TestSupport.WithDialogs<CodeListForm>(() => key(city, Keys.Down), f =>
				{
					listed = new ArrayList(f.lstCode.Items);
					key(f.lstCode, Keys.Return);
				});
				Assert.Equal(new object[] { "01 大阪市" }, listed.ToArray());
				Assert.Equal("01", city.Text);
				focus(item);
				Assert.Equal("大阪市", cityNm.Text);

				// The button writes into its LinkObject; with SelectedIndex 1 the entry A02 みかん is
				// picked, and the item box receives the name みかん rather than the code.
				TestSupport.WithDialogs<CodeListForm>(() => btn.PerformClick(), f =>
				{
					listed = new ArrayList(f.lstCode.Items);
					f.lstCode.SelectedIndex = 1;
					key(f.lstCode, Keys.Return);
				});
				Assert.Equal(new object[] { "A01 りんご", "A02 みかん", "B01 キャベツ" }, listed.ToArray());
				Assert.Equal("みかん", item.Text);
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void codeComboListsNamesGivesTheCodeAndChildFollowsParent()
		{
			BaseComboBox pref = named<BaseComboBox>("pref"), city = named<BaseComboBox>("city");
			BaseComboBox plain = named<BaseComboBox>("plain");
			BaseTextBox other = named<BaseTextBox>("other"), plainNm = named<BaseTextBox>("plainNm");
			// plain has no CodeKbn, so its fixed items A and B are both the shown text and the
			// value.
			plain.Items.AddRange(new object[] { "A", "B" });
			plain.NameObject = plainNm;
			pref.CodeKbn = "PREF";
			city.CodeKbn = "CITY";
			city.ParentCode = pref;
			// In DropDownList style only listed entries can be chosen; the code combos list names
			// while getObjectString gives the code.
			pref.DropDownStyle = city.DropDownStyle = ComboBoxStyle.DropDownList;
			BaseForm form = newForm("ComboForm", pref, city, other, plain, plainNm);
			try
			{
				Assert.Equal(new[] { "東京都", "大阪府" }, new[] { pref.GetItemText(pref.Items[0]), pref.GetItemText(pref.Items[1]) });
				// city stays empty until pref has a value, because its list is filtered by the
				// parent code.
				Assert.Empty(city.Items);

				focus(pref);
				// Index 1 is 大阪府, so getObjectString returns its code 27, and leaving pref loads
				// city with the entries under 27.
				pref.SelectedIndex = 1;
				Assert.Empty(focus(other));
				Assert.Equal("27", form.getObjectString("pref"));
				Assert.Equal("大阪市", city.GetItemText(city.Items[0]));

				// Setting pref by code through the form reloads city with the two entries under
				// 13, so 02 can be selected and shows 中央区.
				form.setObjectString("pref", "13");
				Assert.Equal(2, city.Items.Count);
				city.Value = "02";
				Assert.Equal(new[] { "02", "中央区" }, new[] { city.Value, city.Text });

				// without a code division the items are the values, and a typed item is checked
				plain.Value = "B";
				Assert.Equal("B", plain.Value);
				focus(plain);
				plain.Text = "A";
				Assert.True(plain.checkInput());
				Assert.Empty(focus(other));
				Assert.Equal("A", plainNm.Text);
				// Z is not one of plain's items, so checkInput rejects it.
				plain.Text = "Z";
				Assert.False(plain.checkInput());
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void datesAreCheckedAndTheCalendarOpensOnTheFieldAndWritesThePickedDay()
		{
			BaseDateTime date = named<BaseDateTime>("date");
			BaseTextBox text = named<BaseTextBox>("text"), other = named<BaseTextBox>("other");
			CalendarButton button = named<CalendarButton>("button");
			text.TextKind = Kinds.DATE;
			button.LinkObject = date;
			BaseForm form = newForm("DateForm", date, text, button, other);
			// shown records the calendar's SelectionStart while the dialog is open, which shows
			// the date the calendar opened on.
			DateTime shown = DateTime.MinValue;
			Action<CalendarForm, DateTime> pick = (f, day) =>
			{
				// The calendar is the first control of CalendarForm.
				MonthCalendar cal = (MonthCalendar)f.Controls[0];
				shown = cal.SelectionStart;
				// Mono raises DateSelected only from the mouse
				typeof(MonthCalendar).GetMethod("OnDateSelected", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(cal, new object[] { new DateRangeEventArgs(day, day) });
			};
			// Saved because date6mode is switched on below and must be put back in finally.
			bool date6 = GlobalInf.date6mode;
			try
			{
				focus(date);
				// 20240230 is a day February does not have, so leaving brings one message and
				// focus stays on date.
				date.setString("20240230");
				ArrayList seen = focus(other);
				Assert.True(seen.Count == 1 && ((string)seen[0]).Contains("[HMSVCOMN_14]"));
				Assert.Same(date, form.ActiveControl);
				GlobalInf.date6mode = true;
				// With date6mode on, six digits are accepted and the form reads them back as
				// 20240305.
				date.setString("240305");
				Assert.Empty(focus(other));
				Assert.Equal("20240305", form.getObjectString("date"));

				// The button opens the calendar on the field's 2024-03-05 and writes the picked
				// 2024-04-10 back as 20240410.
				TestSupport.WithDialogs<CalendarForm>(() => button.PerformClick(), f => pick(f, new DateTime(2024, 4, 10)));
				Assert.Equal(new DateTime(2024, 3, 5), shown);
				Assert.Equal("20240410", date.getString());

				// A DATE text box opens the same calendar on the Down key, starting from its Value
				// 20240601 and taking the picked day as its text.
				text.Value = "20240601";
				focus(text);
				TestSupport.WithDialogs<CalendarForm>(() => key(text, Keys.Down), f => pick(f, new DateTime(2024, 6, 12)));
				Assert.Equal(new DateTime(2024, 6, 1), shown);
				Assert.Equal("20240612", text.Text);
			}
			finally
			{
				GlobalInf.date6mode = date6;
				form.Dispose();
			}
		}

		[Fact]
		public void labelCheckRadioAndGroupValuesGoThroughTheForm()
		{
			BaseLabel label = named<BaseLabel>("label");
			BaseGroupBox group = named<BaseGroupBox>("group");
			BaseCheckBox check = named<BaseCheckBox>("check");
			BaseRadio r1 = named<BaseRadio>("r1"), r2 = named<BaseRadio>("r2");
			// A dynamic label with NUMBER kind shows the formatted value \1,234,567 while
			// getObjectString still returns the raw digits.
			label.TextKind = Kinds.NUMBER;
			label.Prefix = "\\";
			label.IsDynamic = true;
			check.Top = 15;
			r1.Top = 40;
			r2.Top = 65;
			group.Height = 100;
			group.Controls.AddRange(new Control[] { check, r1, r2 });
			// The chained assignment gives label, group and check the id G that clearGroup and
			// lockGroup act on; r1 and r2 get none.
			label.GroupId = group.GroupId = check.GroupId = "G";

			// a box checked before it is on a form
			Assert.Empty(TestSupport.WithMessageBoxes(() => new BaseCheckBox().Checked = true));

			BaseForm form = newForm("ValueForm", label, group);
			try
			{
				Assert.Empty(TestSupport.WithMessageBoxes(() =>
				{
					form.setObjectString("label", "1234567");
					form.setObjectString("check", "1");
					form.setObjectString("r2", "1");
				}));
				Assert.Equal("\\1,234,567", label.Text);
				// Setting r2 to 1 leaves r1 reading 0.
				Assert.Equal(new[] { "1234567", "1", "0", "1" },
					new[] { form.getObjectString("label"), form.getObjectString("check"), form.getObjectString("r1"), form.getObjectString("r2") });

				// clearGroup empties the label and unchecks check, which then reads 0.
				form.clearGroup("G");
				Assert.Equal(new[] { "", "0" }, new[] { label.Text, form.getObjectString("check") });
				// lockGroup with false disables every control carrying G, the group box included.
				form.lockGroup("G", false);
				Assert.False(group.Enabled || check.Enabled || label.Enabled);
			}
			finally
			{
				form.Dispose();
			}
		}

		/// <summary>
		/// Returned by PickLogic so that TestSupport.WithDialogs can find the dialog by this type.
		/// </summary>
		private class PickForm : BaseSearchForm
		{
		}

		/// <summary>
		/// Overrides getSearchForm to remember the procId it was asked for and to hand back a
		/// PickForm.
		/// </summary>
		private class PickLogic : BaseSimpleLogic
		{
			public string procId;
			public PickLogic(BaseForm form) : base(form) { }

			protected override ISearchForm getSearchForm(string procId)
			{
				this.procId = procId;
				return new PickForm();
			}
		}

		[Fact]
		public void itemSearchFromButtonOrDownKeyWritesTheSelectedValueBack()
		{
			BaseTextBox item = named<BaseTextBox>("item");
			BaseLabel itemNm = named<BaseLabel>("itemNm");
			SearchButton button = named<SearchButton>("button");
			item.SearchId = "S_ITEM";
			item.CodeKbn = "ITEM";
			item.NameObject = itemNm;
			button.LinkObject = item;
			BaseForm form = newForm("SearchForm", item, itemNm, button);
			PickLogic logic = new PickLogic(form);
			ArrayList raised = new ArrayList();
			// Both the button and the Down key raise ItemSearch; the handler records object id and
			// search id and runs the search through the logic, which shows the PickForm.
			form.ItemSearch += (s, e) =>
			{
				raised.Add(e.ObjectId + "/" + e.SearchId);
				logic.searchItem(e.ObjectId, e.SearchId);
			};
			try
			{
				TestSupport.WithDialogs<PickForm>(() => button.PerformClick(), f =>
				{
					// Marking a selection and closing returns A02 to the item box; the name label
					// then shows みかん from the ITEM code list, and procId shows that the SearchId
					// reached getSearchForm.
					f.IsSelected = true;
					f.SelectedValue = "A02";
					f.Close();
				});
				Assert.Equal(new[] { "S_ITEM", "A02", "みかん" }, new[] { logic.procId, item.Text, itemNm.Text });

				TestSupport.WithDialogs<PickForm>(() => key(item, Keys.Down), f =>
				{
					f.IsSelected = true;
					f.SelectedValue = "B01";
					f.Close();
				});
				Assert.Equal(new object[] { "item/S_ITEM", "item/S_ITEM" }, raised.ToArray());
				Assert.Equal(new[] { "B01", "キャベツ" }, new[] { item.Text, itemNm.Text });
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void errorFormListsErrorsAndWritesThemAsShiftJisCsv()
		{
			// A fresh file name per run keeps earlier output from satisfying the check.
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "torrelio_errors_" + Guid.NewGuid().ToString("N") + ".csv");
			ErrorForm form = new ErrorForm();
			// Each entry is a key and error text pair, shown as one grid row.
			form.errList = new ArrayList { new string[] { "k1", "e1" }, new string[] { "k2", "エラー2" } };
			form.Show();
			Application.DoEvents();
			try
			{
				Assert.Equal(new object[] { "k2", "エラー2" }, new[] { form.grdList.Rows[1].Cells[0].Value, form.grdList.Rows[1].Cells[1].Value });

				ArrayList seen = TestSupport.WithMessageBoxes(() => TestSupport.WithDialogs<Form>(() => form.btnOutput.PerformClick(), f => TestSupport.AnswerSaveDialog(f, file)));
				Assert.Equal(new object[] { "torrelio サンプル [ROSVCOMN_15]|CSV出力が完了しました。" }, seen.ToArray());
				// The header comes first, then the rows in list order, decoded as Shift_JIS.
				Assert.Equal(new[] { "キー,エラー情報", "k1,e1", "k2,エラー2" },
					System.IO.File.ReadAllLines(file, System.Text.Encoding.GetEncoding("shift_jis")));
			}
			finally
			{
				form.Dispose();
				// Runs even when an assertion fails, so the temp file is always removed.
				System.IO.File.Delete(file);
			}
		}
	}
}
