/*
 * Tests whole screens built as T8Form instances: run shows the form, runs the test body and always
 * closes and disposes it. Fields are reached by name through BaseForm calls; records go to the
 * t8_item table through TestLogic and the bind methods; configured commands fire when type fills a
 * field and leaves it; and real key presses come from xdotool for function keys and Enter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
	/// <summary>A screen as a program writes one: a BaseForm subclass whose name picks its .conf and .sql.</summary>
	public class T8Form : BaseForm
	{
		/// <summary>
		/// Text 原題 is kept when no program name replaces it, as the T8Calc title test shows.
		/// </summary>
		public T8Form(string name, params Control[] controls)
		{
			Name = name;
			Text = "原題";
			ClientSize = new Size(620, 700);
			for (int i = 0; i < controls.Length; i++)
			{
				// TabIndex follows argument order, so moving to the next field goes down the list.
				// Each column holds 25 controls, 26 pixels apart, and columns are 300 pixels
				// apart: control 25 is at (300, 0).
				controls[i].TabIndex = i;
				controls[i].Location = new Point(i / 25 * 300, i % 25 * 26);
				Controls.Add(controls[i]);
			}
		}

		public static BaseTextBox box(string name, string group = "")
		{
			return new BaseTextBox { Name = name, GroupId = group };
		}

		/// <summary>Shows the form, runs the test, disposes the form.</summary>
		public T8Form run(Action<T8Form> test)
		{
			// TestSupport.Init runs before Show so the shared setup is ready when the form first
			// appears.
			TestSupport.Init();
			Show();
			Application.DoEvents();
			try
			{
				test(this);
			}
			finally
			{
				Close();
				Dispose();
			}
			return this;
		}

		/// <summary>Types a value into a field and leaves it, as a user does.</summary>
		public void type(string name, string value)
		{
			Control c = getControl(name);
			c.Focus();
			Application.DoEvents();
			c.Text = value;
			// Moving to the next tab stop forward, wrapping at the end, is the leave that makes
			// the field's checks and commands run; DoEvents lets their events finish.
			SelectNextControl(c, true, true, true, true);
			Application.DoEvents();
		}
	}

	public class ScreenTests
	{
		[Fact]
		public void controlsAreFoundByIdAndTheirValuesReadSetClearedLockedAndShown()
		{
			BaseLabel cityName = new BaseLabel { Name = "lbl_city", IsDynamic = true };
			BaseTextBox pref = new BaseTextBox { Name = "t8_pref", CodeKbn = "PREF" };
			BaseTextBox city = new BaseTextBox { Name = "t8_city", CodeKbn = "CITY", ParentCode = pref, NameObject = cityName };
			// town has no CodeKbn, yet it is cleared with the other children when pref changes.
			BaseTextBox town = new BaseTextBox { Name = "t8_town", ParentCode = pref };
			BaseComboBox wards = new BaseComboBox { Name = "t8_ward", CodeKbn = "CITY", ParentCode = pref };
			new T8Form("T8Entry", T8Form.box("t8_id"), T8Form.box("t8_nm"), new BaseCheckBox { Name = "t8_flag" },
				new BaseRadio { Name = "t8_kind1" }, new BaseRadio { Name = "t8_kind2" },
				T8Form.box("t8_qty", "g1"), T8Form.box("t8_memo", "g1"), new BaseTextBox { Name = "t8_fixed", StaticMode = true },
				pref, city, cityName, town, wards).run(f =>
			{
				Assert.Same(pref, f.getControl("t8_pref"));
				Assert.Null(f.getControl("nosuch"));

				f.setObjectString("t8_flag", "1");
				f.setObjectString("t8_kind2", "1");
				Assert.Equal("1", f.getObjectString("t8_flag"));
				Assert.Equal("0", f.getObjectString("t8_kind1"));
				Assert.Equal("1", f.getObjectString("t8_kind2"));
				f.setObjectString("t8_flag", "0");
				Assert.Equal("0", f.getObjectString("t8_flag"));

				// a child coded under its parent is reset when the parent changes
				f.setObjectString("t8_pref", "13");
				f.setObjectString("t8_city", "02");
				f.setObjectString("t8_town", "銀座");
				f.setObjectString("t8_ward", "01");
				// 02 under 13 names 中央区, and the ward combo shows 千代田区 for 01.
				Assert.Equal("中央区|千代田区", cityName.Text + "|" + wards.Text);
				f.setObjectString("t8_pref", "27");
				Assert.Equal("", f.getObjectString("t8_city") + f.getObjectString("t8_town") + f.getObjectString("t8_ward"));
				// After the parent change, 01 under 27 shows 大阪市 and the old city name is gone.
				f.setObjectString("t8_ward", "01");
				Assert.Equal("大阪市", wards.Text);
				Assert.Equal("", cityName.Text);

				// t8_fixed is in StaticMode, so clearAll leaves its x.
				foreach (string id in new[] { "t8_nm", "t8_qty", "t8_memo", "t8_fixed" })
				{
					f.setObjectString(id, "x");
				}
				f.clearGroup("g1");
				Assert.Equal("", f.getObjectString("t8_qty") + f.getObjectString("t8_memo"));
				Assert.Equal("x", f.getObjectString("t8_nm"));
				f.setObjectString("t8_flag", "1");
				f.clearAll();
				// clearAll empties text and combo fields and sets the check box to 0.
				Assert.Equal("|0", f.getObjectString("t8_nm") + f.getObjectString("t8_ward") + "|" + f.getObjectString("t8_flag"));
				Assert.Equal("x", f.getObjectString("t8_fixed"));

				f.lockGroup("g1", false);
				f.showGroup("g1", false);
				Assert.False(f.getControl("t8_qty").Enabled || f.getControl("t8_memo").Visible);
				Assert.True(f.getControl("t8_nm").Enabled && f.getControl("t8_nm").Visible);
				f.lockObject("t8_nm", false);
				f.showObject("t8_id", false);
				Assert.False(f.getControl("t8_nm").Enabled || f.getControl("t8_id").Visible);
				// lockObject with false disables the field, which getObjectLocked reports as true.
				Assert.True(f.getObjectLocked("t8_nm") && !f.getObjectLocked("t8_id"));

				// Text boxes become ReadOnly except the ids listed, while the check box is
				// disabled instead.
				f.setAllReadOnly(true, new ArrayList { "t8_id" });
				Assert.True(((BaseTextBox)f.getControl("t8_memo")).ReadOnly);
				Assert.False(((BaseTextBox)f.getControl("t8_id")).ReadOnly);
				Assert.False(f.getControl("t8_flag").Enabled);
			});
		}

		[Fact]
		public void titleIsTheProgramNameWithTheFormIdAndTheChangeMarker()
		{
			new T8Form("T8Entry").run(f =>
			{
				// T8Entry's title is the configured program name followed by the form id; T8Calc
				// keeps 原題.
				Assert.Equal("品目登録【T8Entry】", f.Text);
				f.inputChanged(true);
				Assert.Equal("品目登録【T8Entry】", f.Text);
				// The change marker appears only once ShowChange is true.
				f.ShowChange = true;
				f.inputChanged(true);
				Assert.Equal("品目登録【T8Entry】(変更)", f.Text);
				f.inputChanged(false);
				Assert.Equal("品目登録【T8Entry】", f.Text);
			});
			new T8Form("T8Calc").run(f => Assert.Equal("原題【T8Calc】", f.Text));

			// form.view.db (as a global_custom.conf sets it) puts the server and database of dbConnect first
			System.Reflection.MethodInfo load = typeof(GlobalInf).GetMethod("loadConfigTbl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			load.Invoke(null, new object[] { new SortedList { { "form.view.db", "true" } } });
			try
			{
				new T8Form("T8Calc").run(f => Assert.Equal("[localhost/torrelio]原題【T8Calc】", f.Text));
			}
			finally
			{
				load.Invoke(null, new object[] { new SortedList { { "form.view.db", "false" } } });
			}
		}

		static T8Form entryForm(params Control[] more)
		{
			TestSupport.Init();
			// Creates the t8_item table the row helper reads from.
			new TestLogic().executeFileCommit("T8Entry", "create", "");
			// t8_id and t8_qty are NUMBER fields, so text such as 1x or abc is refused in them.
			ArrayList list = new ArrayList { new BaseTextBox { Name = "t8_id", TextKind = ControlUtil.TextKinds.NUMBER },
				T8Form.box("t8_nm"), new BaseCheckBox { Name = "t8_flag" },
				new BaseTextBox { Name = "t8_qty", TextKind = ControlUtil.TextKinds.NUMBER }, T8Form.box("t8_memo") };
			list.AddRange(more);
			return new T8Form("T8Entry", (Control[])list.ToArray(typeof(Control)));
		}

		static Hashtable row(string id)
		{
			// The id is joined into the SQL text, so callers pass numeric ids; null means no row.
			ArrayList rows = TestSupport.Query("select * from t8_item where t8_id = " + id);
			return rows.Count == 0 ? null : (Hashtable)rows[0];
		}

		[Fact]
		public void recordIsInsertedWithANewKeyLoadedUpdatedAndDeleted()
		{
			entryForm(T8Form.box("t8_state")).run(f =>
			{
				TestLogic logic = new TestLogic(f);
				logic.init();
				int created = 0;
				// KeyCreating is counted to show it fires once when insertBind makes the new key.
				f.KeyCreating += delegate { created++; };
				f.setSessionLocalString("t8_user", "田中");
				f.setObjectString("t8_nm", "りんご");
				f.setObjectString("t8_flag", "1");
				f.setObjectString("t8_qty", "12");
				logic.beginTran();
				// The new key is written to both t8_id and the session; the user comes from
				// session t8_user into both user columns.
				Assert.True(f.insertBind(logic));
				logic.commitTran();
				string id = f.getObjectString("t8_id");
				Assert.Equal(1, created);
				Assert.Equal(id, f.getSessionString("t8_id"));
				Hashtable r = row(id);
				Assert.Equal(new object[] { "りんご", "1", 12, "田中", "田中", "A" },
					new object[] { r["t8_nm"], r["t8_flag"], r["t8_qty"], r["t8_ins_user"], r["t8_upd_user"], r["t8_kbn"] });

				f.clearAll();
				f.setObjectString("t8_id", id);
				Assert.True(logic.search());
				Assert.Equal("りんご|1|12|読込済", f.getObjectString("t8_nm") + "|" + f.getObjectString("t8_flag") + "|"
					+ f.getObjectString("t8_qty") + "|" + f.getObjectString("t8_state"));

				f.setSessionLocalString("t8_user", "佐藤");
				f.setObjectString("t8_memo", "青森産");
				logic.beginTran();
				// The update changes t8_upd_user only, keeping 田中 as the inserting user.
				Assert.True(f.updateBind(logic));
				logic.commitTran();
				r = row(id);
				Assert.Equal(new object[] { "青森産", "田中", "佐藤" }, new object[] { r["t8_memo"], r["t8_ins_user"], r["t8_upd_user"] });

				logic.beginTran();
				Assert.True(f.deleteBind(logic));
				logic.commitTran();
				// Each bind runs in its own begin and commit pair, and a null row proves the
				// delete committed.
				Assert.Null(row(id));
			});
		}

		[Fact]
		public void requiredAndBadFieldsAreFocusedAndReportedBeforeSaveOrSearch()
		{
			entryForm(T8Form.box("t8_from"), T8Form.box("t8_to")).run(f =>
			{
				new TestLogic(f).init();
				bool[] results = new bool[5];
				ArrayList seen = TestSupport.WithMessageBoxes(() =>
				{
					f.setObjectString("t8_id", "5");
					// checkNeed finds t8_nm empty, reports it and moves focus there.
					results[0] = f.checkNeed();
					Assert.Same(f.getControl("t8_nm"), f.ActiveControl);
					f.setObjectString("t8_nm", "x");
					f.getControl("t8_qty").Text = "abc";
					results[1] = f.checkSave();
					Assert.Same(f.getControl("t8_qty"), f.ActiveControl);
					f.setObjectString("t8_qty", "3");
					f.getControl("t8_id").Text = "1x";
					// checkSave passes with t8_id set to 1x, so only checkSearch reports the id;
					// checkInput checks only the listed fields.
					results[2] = f.checkSave();
					results[3] = f.checkSearch();
					results[4] = f.checkInput(new[] { "t8_nm", "t8_qty" });
					f.setObjectString("t8_id", "5");
				});
				Assert.Equal(new[] { false, false, true, false, true }, results);
				Assert.Equal(new object[] { "torrelio サンプル [HMSVCOMN_03]|品目名を入力してください。",
					"torrelio サンプル [HMSVCOMN_06]|数量の入力内容が正しくありません。",
					"torrelio サンプル [HMSVCOMN_06]|品目IDの入力内容が正しくありません。" }, seen.ToArray());

				// a range end left empty takes the start when it is entered
				f.addRangePair(new[] { "t8_from" }, new[] { "t8_to" });
				// Leaving t8_from empty of a value in t8_to copies A10 into t8_to when it gets
				// focus; a filled end such as B20 is kept by checkRangeOperation.
				f.type("t8_from", "A10");
				f.getControl("t8_to").Focus();
				Application.DoEvents();
				Assert.Equal("A10", f.getObjectString("t8_to"));
				f.setObjectString("t8_to", "B20");
				f.checkRangeOperation("t8_to");
				Assert.Equal("B20", f.getObjectString("t8_to"));
			});
		}

		[Fact]
		public void sessionValuesShadowGlobalOnesAndBindIntoTheScreensScript()
		{
			entryForm().run(f =>
			{
				TestLogic logic = new TestLogic(f);
				logic.createSession();
				// Each createSession gives a larger s_id.
				long first = long.Parse(f.getSessionString("s_id"));
				logic.createSession();
				Assert.True(long.Parse(f.getSessionString("s_id")) > first);

				SessionUtil.setGlobal("t8_who", "全体");
				SessionUtil.setGlobal("t8_only", "全体だけ");
				f.setSessionLocalString("t8_who", "画面");
				// A local value hides the global one; getSessionVarString resolves $t8_only from
				// the globals and returns t8_only without $ unchanged.
				Assert.Equal("画面|全体だけ|t8_only", f.getSessionString("t8_who") + "|" + f.getSessionVarString("$t8_only")
					+ "|" + f.getSessionVarString("t8_only"));
				// After the local is deleted, the global value shows through.
				f.deleteSessionLocal("t8_who");
				Assert.Equal("全体", f.getSessionVarString("$t8_who"));

				// on conflict do nothing keeps the row at -8 from failing the insert on later
				// runs.
				TestSupport.Exec("insert into t8_item (t8_id, t8_nm) values (-8, 'セッション') on conflict do nothing");
				f.setSessionLocalString("t8_who", "画面");
				f.setSessionLocalString("t8_id", "-8");
				Hashtable r = (Hashtable)logic.selectScriptList("session")[0];
				Assert.Equal(f.getSessionString("s_id") + "|画面|セッション", r["sid"] + "|" + r["who"] + "|" + r["t8_nm"]);
			});
		}

		static T8Form calcForm(params string[] ids)
		{
			ArrayList list = new ArrayList();
			foreach (string id in ids)
			{
				// c_grid becomes a BaseGrid, c_y joins group cg, and every other id is a plain
				// text box.
				list.Add(id == "c_grid" ? (Control)new BaseGrid { Name = id } : T8Form.box(id, id == "c_y" ? "cg" : ""));
			}
			return new T8Form("T8Calc", (Control[])list.ToArray(typeof(Control)));
		}

		static string values(BaseForm f, params string[] ids)
		{
			return string.Join("|", Array.ConvertAll(ids, id => f.getObjectString(id)));
		}

		[Fact]
		public void arithmeticCommandsComputeAndRoundAfterAValueChange()
		{
			string[] outs = { "c_sum", "c_diff", "c_mul", "c_muln", "c_tax", "c_utax", "c_net" };
			calcForm("c_a", "c_b", "c_c", "c_rate", "c_rnd", "c_sum", "c_diff", "c_mul", "c_muln", "c_tax", "c_utax", "c_net").run(f =>
			{
				new TestLogic(f).init();
				// c_c and c_rate are set without leaving them; the results are checked after c_b
				// and c_a are typed and left.
				f.setObjectString("c_c", "2");
				f.setObjectString("c_rate", "10");
				f.type("c_b", "0.25");
				f.type("c_a", "105");
				Assert.Equal("107.25|102.75|26.3|26|10.5|9|23.625", values(f, outs));
				// c_rnd changes the rounding of the results computed when c_a or c_b is next left.
				f.setObjectString("c_rnd", "1");
				f.type("c_a", "205");
				Assert.Equal("207.25|202.75|52|26|21|18|47", values(f, outs));
				f.setObjectString("c_rnd", "0");
				f.type("c_b", "0.5");
				Assert.Equal("207.5|202.5|102|26|20|18|92", values(f, outs));
			});
		}

		[Fact]
		public void lookupCommandsFillFieldsFromTablesCasesAndGridTotals()
		{
			calcForm("c_gcd", "c_gnm", "c_gprice", "c_gnmd", "c_kind", "c_a", "c_b", "c_case", "c_setn", "c_total", "c_grid").run(f =>
			{
				new TestLogic().executeFileCommit("T8Entry", "create", "");
				TestLogic logic = new TestLogic(f);
				logic.init();
				// A known code fills name, price and a padded name; Z99 finds nothing and clears
				// all three.
				f.type("c_gcd", "A01");
				Assert.Equal("りんご|120|りんご       ", values(f, "c_gnm", "c_gprice", "c_gnmd"));
				f.type("c_gcd", "Z99");
				Assert.Equal("||", values(f, "c_gnm", "c_gprice", "c_gnmd"));

				string[] dispatched = null;
				f.Dispatch += (s, e) => dispatched = e.paramAry;
				f.setObjectString("c_a", "甲");
				f.setObjectString("c_b", "乙");
				// Typing 2 picks c_b's value for c_case, fills c_setn while it is empty, and
				// raises Dispatch with the action and field; a value set by hand is kept when 3 is
				// typed.
				f.type("c_kind", "2");
				Assert.Equal("乙|未設定", values(f, "c_case", "c_setn"));
				Assert.Equal(new[] { "ACTION", "t8open", "c_kind" }, dispatched);
				f.setObjectString("c_setn", "手入力");
				f.type("c_kind", "3");
				Assert.Equal("なし|手入力", values(f, "c_case", "c_setn"));

				// Loading the grid fills c_total with the sum 350.
				logic.searchGrid("c_grid", true, false);
				Assert.Equal("350", f.getObjectString("c_total"));
			});
		}

		[Fact]
		public void lockingCommandsFollowTheTriggerValue()
		{
			calcForm("c_lock", "c_x", "c_y", "c_z").run(f =>
			{
				new TestLogic(f).init();
				// 1 leaves c_y enabled and c_x editable; 9 disables c_y and makes c_x and c_z
				// read-only.
				f.type("c_lock", "1");
				Assert.True(f.getControl("c_y").Enabled);
				Assert.False(((BaseTextBox)f.getControl("c_x")).ReadOnly);
				f.type("c_lock", "9");
				Assert.False(f.getControl("c_y").Enabled);
				Assert.True(((BaseTextBox)f.getControl("c_x")).ReadOnly && ((BaseTextBox)f.getControl("c_z")).ReadOnly);
			});
		}

		/// <summary>
		/// Presses keys as the X server delivers them (xdotool) and handles them in a message loop
		/// (DoEvents skips the dialog-key step that moves focus on Tab).
		/// </summary>
		static void press(string keys)
		{
			// xdotool sends the keys 20 ms apart while Application.Run keeps a full message loop
			// running to handle them.
			System.Diagnostics.Process p = System.Diagnostics.Process.Start("xdotool", "key --delay 20 " + keys);
			ApplicationContext loop = new ApplicationContext();
			Timer timer = new Timer { Interval = 100 };
			int ticks = 0;
			timer.Tick += delegate
			{
				// The && only counts ticks after xdotool has exited, so the loop ends one tick
				// (100 ms) later, letting queued keys be handled.
				if (p.HasExited && ++ticks == 2)
				{
					timer.Stop();
					loop.ExitThread();
				}
			};
			timer.Start();
			Application.Run(loop);
			timer.Dispose();
			p.Dispose();
		}

		[Fact]
		public void functionKeysClickTheirButtonsAndEnterMovesToTheNextField()
		{
			ArrayList clicked = new ArrayList(), expected = new ArrayList();
			string keys = "";
			ArrayList controls = new ArrayList { T8Form.box("t8_nm"), new BaseComboBox { Name = "t8_combo", CodeKbn = "PREF" }, T8Form.box("t8_memo") };
			for (int i = 1; i <= 12; i++)
			{
				keys += " F" + i + " shift+F" + i;
				foreach (string name in new[] { "btnF", "btnSF" })
				{
					// Names are btnF01 to btnF12 and btnSF01 to btnSF12, and expected lists them
					// in the same F then shift+F order as the keys.
					BaseButton b = new BaseButton { Name = name + i.ToString("00"), Text = name + i };
					b.Click += (s, e) => clicked.Add(((Control)s).Name);
					controls.Add(b);
					expected.Add(b.Name);
				}
			}
			new T8Form("T8Keys", (Control[])controls.ToArray(typeof(Control))).run(f =>
			{
				f.Activate();
				f.getControl("t8_nm").Focus();
				Application.DoEvents();
				press(keys);
				Assert.Equal(expected.ToArray(), clicked.ToArray());

				f.getControl("t8_nm").Focus();
				Application.DoEvents();
				// Two Enter presses from t8_nm pass t8_combo and reach t8_memo.
				press("Return Return");
				Assert.Same(f.getControl("t8_memo"), f.ActiveControl);
			});
		}
	}
}
