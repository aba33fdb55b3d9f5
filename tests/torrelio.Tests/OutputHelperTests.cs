/*
 * Checks the library's output paths (CSV from grids and scripts, mail, the log) and its helpers
 * for rounding, input formatting, Shift_JIS bytes, entry checks, processes, old files, instance
 * creation and saved search forms. Files go under TestSupport.BaseDir through file, which deletes
 * any earlier copy so each test reads only what it wrote. Save dialogs and message boxes are
 * answered or captured through TestSupport, and CSV and log files are read back with the Shift_JIS
 * encoding in Sjis.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using K = torrelio.ControlUtil.TextKinds;

namespace torrelio.Tests
{
	/// <summary>Output (CSV, mail, log) and helper jobs.</summary>
	public class OutputHelperTests
	{
		/// <summary>
		/// Every CSV and log file here is compared after decoding with this encoding.
		/// </summary>
		private static readonly Encoding Sjis = Encoding.GetEncoding("shift_jis");

		public OutputHelperTests()
		{
			TestSupport.Init();
		}

		/// <summary>
		/// Deleting first means a leftover from an earlier run can never satisfy the assertions.
		/// </summary>
		private static string file(string name)
		{
			string path = Path.Combine(TestSupport.BaseDir, name);
			File.Delete(path);
			return path;
		}

		private static void show(Form form, params Control[] controls)
		{
			form.Controls.AddRange(controls);
			form.Show();
			Application.DoEvents();
		}

		[Fact]
		public void gridCsvGoesToTheFileChosenInTheSaveDialog()
		{
			string path = file("grid_out.csv");
			using (BaseForm form = new BaseForm())
			{
				// A grid configured as a program does it, from conf/OutCsvForm.conf.
				form.Name = "OutCsvForm";
				BaseGrid grid = new BaseGrid();
				grid.Name = "grdList";
				// init runs in Load, which fires during show, so the grid is set up from the
				// form's configuration before columns and rows are added.
				form.Load += delegate { new TestLogic(form).init(); };
				show(form, grid);
				grid.Columns.Add("key", "キー");
				grid.Columns.Add("cd", "コード");
				// A comma in the header makes it quoted, and the value a,"b" is quoted with its
				// inner quotes doubled.
				grid.Columns.Add("name", "氏名,カナ");
				grid.Columns["key"].Visible = false;
				// The empty new row that this adds is left out by grid.outputCsv but written as
				// ",," by BaseLogic's outputCsv below.
				grid.AllowUserToAddRows = true;
				grid.Rows.Add("K1", "A001", "山田");
				grid.Rows.Add("K2", "A002", "a,\"b\"");
				ArrayList boxes = null;
				// The dialog is answered without the .csv extension, yet the file is read from
				// path, so the extension is added.
				TestSupport.WithDialogs<Form>(() => boxes = TestSupport.WithMessageBoxes(() => grid.outputCsv()),
					f => TestSupport.AnswerSaveDialog(f, path.Replace(".csv", "")));
				Assert.Equal(new[] { "キー,コード,\"氏名,カナ\"", "K1,A001,山田", "K2,A002,\"a,\"\"b\"\"\"" },
					File.ReadAllLines(path, Sjis));

				File.Delete(path);
				// With the current cell on row 0, deleteSelectedRow removes the K1 row.
				grid.CurrentCell = grid["cd", 0];
				Assert.True(new TestLogic(form).deleteSelectedRow("grdList", false));
				// outputCsv(true) leaves out the hidden key column; boxes gathers the messages of
				// both exports, two in all.
				TestSupport.WithDialogs<Form>(() => boxes.AddRange(TestSupport.WithMessageBoxes(() => grid.outputCsv(true))),
					f => TestSupport.AnswerSaveDialog(f, path));
				Assert.Equal(new[] { "コード,\"氏名,カナ\"", "A002,\"a,\"\"b\"\"\"" }, File.ReadAllLines(path, Sjis));
				Assert.Equal(2, boxes.Count);
				Assert.EndsWith("|CSVファイルを出力しました。", (string)boxes[1]);

				// the logic's own grid CSV: every row and column
				path = file("logic_out.csv");
				// BaseLogic.outputCsv is non-public, so it is invoked by reflection on a new
				// TestLogic.
				System.Reflection.MethodInfo outputCsv = typeof(BaseLogic).GetMethod("outputCsv",
					System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				TestSupport.WithDialogs<Form>(() => TestSupport.WithMessageBoxes(() => outputCsv.Invoke(new TestLogic(form), new object[] { grid })),
					f => TestSupport.AnswerSaveDialog(f, path));
				Assert.Equal(new[] { "キー,コード,\"氏名,カナ\"", "K1,A001,山田", "K2,A002,\"a,\"\"b\"\"\"", ",," }, File.ReadAllLines(path, Sjis));
			}
		}

		[Fact]
		public void scriptCsvWritesHeaderQuotedValuesAndFixedByteWidths()
		{
			string path = file("script_out.csv");
			using (BaseForm form = new BaseForm())
			{
				form.Name = "OutCsvForm";
				TestLogic logic = new TestLogic(form);
				string[] cols = { "cd", "name", "amt" };
				// The default call writes a header from cols and the values as they are. With the
				// extra arguments false and true the header is gone and every value is quoted with
				// inner quotes doubled, so "山田",太郎 becomes """山田"",太郎" and an empty amount becomes
				// "".
				Assert.True(logic.outputCsvScript(path, "csv", cols));
				Assert.Equal(new[] { "cd,name,amt", "A001,\"山田\",太郎,1200", "A002,佐藤," }, File.ReadAllLines(path, Sjis));
				Assert.True(logic.outputCsvScript(path, "csv", cols, false, true));
				Assert.Equal(new[] { "\"A001\",\"\"\"山田\"\",太郎\",\"1200\"", "\"A002\",\"佐藤\",\"\"" }, File.ReadAllLines(path, Sjis));

				// Widths are Shift_JIS byte counts given as strings or as an int. cd A001 is cut
				// to A00, name "山田",太郎 is cut to 7 bytes ("山田", is 1+2+2+1+1), 1200 is padded to
				// 5, and 佐藤 gets 3 spaces plus 5 for the empty amount, with no separators.
				Hashtable widths = new Hashtable();
				widths["cd"] = "3";
				widths["name"] = "7";
				widths["amt"] = 5;
				Assert.True(logic.outputCsvScriptFixed(path, "csv", new ArrayList(cols), widths));
				Assert.Equal(new[] { "A00\"山田\",1200 ", "A00佐藤        " }, File.ReadAllLines(path, Sjis));
			}
		}

		/// <summary>A one-connection SMTP server on a free loopback port; returns what it received.</summary>
		private static string receiveMail(Action<int> send)
		{
			// Port 0 lets the system choose a free port, which is read back from LocalEndpoint
			// before send is called.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			StringBuilder got = new StringBuilder();
			// Handles one connection: greets with 220, answers 354 to DATA and 250 after the lone
			// dot ending the message, 221 to QUIT and 250 to any other line, appending every
			// received line with \n.
			Thread server = new Thread(() =>
			{
				try
				{
					using (TcpClient client = listener.AcceptTcpClient())
					{
						NetworkStream stream = client.GetStream();
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
						writer.WriteLine("220 localhost");
						bool data = false;
						for (string line; (line = reader.ReadLine()) != null; )
						{
							got.Append(line).Append('\n');
							if (data)
							{
								// In data mode only a line holding a single dot ends the message.
								data = line != ".";
								if (!data) writer.WriteLine("250 OK");
							}
							else if (line.StartsWith("DATA"))
							{
								data = true;
								writer.WriteLine("354 go on");
							}
							else
							{
								writer.WriteLine(line.StartsWith("QUIT") ? "221 bye" : "250 OK");
							}
						}
					}
				}
				catch (Exception e)
				{
					// An exception is written into the result so it shows in a failing assertion.
					got.AppendLine(e.ToString());
				}
			});
			server.Start();
			try
			{
				send(((IPEndPoint)listener.LocalEndpoint).Port);
			}
			finally
			{
				// The 10-second limit keeps a send that never connects from hanging the test;
				// stopping the listener then ends a blocked accept.
				server.Join(10000);
				listener.Stop();
			}
			return got.ToString();
		}

		[Fact]
		public void mailReachesTheServerWithSubjectBodyRecipientsAndAttachment()
		{
			string attach = file("添付.txt");
			File.WriteAllText(attach, "attached text");
			// Recipients are separated by ;, and the last argument is the Cc address; each appears
			// as its own RCPT TO.
			string mail = receiveMail(port => MailUtil.send("127.0.0.1", port, "from@example.com",
				"to1@example.com;to2@example.com", "Monthly report", "本文です。", "", "", new ArrayList { attach },
				false, false, "cc@example.com"));
			foreach (string to in new[] { "to1", "to2", "cc" })
			{
				Assert.Contains("RCPT TO:<" + to + "@example.com>", mail);
			}
			Assert.Contains("To: to1@example.com, to2@example.com\nCc: cc@example.com\nSubject: Monthly report\n", mail);
			// The received text is 7-bit, so its bytes are decoded as iso-2022-jp to find the
			// Japanese body.
			Assert.Contains("本文です。", Encoding.GetEncoding("iso-2022-jp").GetString(Encoding.ASCII.GetBytes(mail)));
			// The non-ASCII attachment name is sent as a UTF-8 base64 encoded word.
			Assert.Contains("filename=\"=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes("添付.txt")) + "?=\"", mail);
			Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("attached text")), mail);
		}

		[Fact]
		public void outputLogAppendsToTheLogFileAndErrorLogShowsTheMessage()
		{
			Directory.CreateDirectory("log");
			string path = "log/torrelio.log";
			// Counting the existing lines lets the test tolerate a log that already holds earlier
			// entries.
			int before = File.Exists(path) ? File.ReadAllLines(path, Sjis).Length : 0;
			Logger.outputLog("一行目");
			Logger.outputLog("二行目");
			string[] lines = File.ReadAllLines(path, Sjis);
			Assert.Equal(before + 2, lines.Length);
			Assert.EndsWith(",一行目", lines[before]);
			Assert.EndsWith(",二行目", lines[before + 1]);

			// One message box is shown, containing [HMSVCOMN_99] and the exception's message.
			ArrayList boxes = TestSupport.WithMessageBoxes(() => Logger.errorLog(new InvalidOperationException("壊れました")));
			Assert.Single(boxes);
			Assert.Contains("[HMSVCOMN_99]|壊れました\n", (string)boxes[0]);
		}

		[Fact]
		public void truncAndCeilCutTowardAndAwayFromZero()
		{
			// The second argument sets the step: 100 keeps two decimals, so 1.239 becomes 1.23;
			// 0.1 keeps tens, so 129 becomes 120. trunc moves toward zero and ceil away from it,
			// for both signs.
			Assert.Equal(1.23m, MathUtil.truncValue(1.239m, 100));
			Assert.Equal(-1.23m, MathUtil.truncValue(-1.239m, 100));
			Assert.Equal(1.24m, MathUtil.ceilValue(1.231m, 100));
			Assert.Equal(-1.24m, MathUtil.ceilValue(-1.231m, 100));
			Assert.Equal(120m, MathUtil.truncValue(129m, 0.1m));
		}

		[Fact]
		public void inputKindsAreShownRestoredAndChecked()
		{
			string[][] cases =
			{
				// kind, stored value, displayed value, prefix
				new[] { "NUMBER", "1234567", "1,234,567", "" },
				new[] { "DOUBLE2NC", "1234.50", "1234.50", "" },
				new[] { "DATE", "20240305", "2024/03/05", "" },
				new[] { "MONTH", "202403", "2024/03", "" },
				new[] { "TIME", "0930", "09:30", "" },
				new[] { "WAREKI", "4010305", "4 01/03/05", "" },
				new[] { "WAREKI6", "010305", "01/03/05", "" },
				new[] { "ZIP_NO", "1234567", "123-4567", "" },
			};
			// For each kind the stored value formats to the display value, a display value passes
			// through unchanged, getOriginalValue turns it back, and both forms pass checkInput.
			foreach (string[] c in cases)
			{
				K kind = (K)Enum.Parse(typeof(K), c[0]);
				Assert.Equal(c[2], ControlUtil.getDispValue(c[1], kind, 10, c[3]));
				Assert.Equal(c[2], ControlUtil.getDispValue(c[2], kind, 10, c[3]));
				Assert.Equal(c[1], ControlUtil.getOriginalValue(c[2], kind, c[3]));
				Assert.True(ControlUtil.checkInput(c[1], kind, 10) && ControlUtil.checkInput(c[2], kind, 10), c[0]);
			}
			Assert.Equal("$1,234,567", ControlUtil.getDispValue("1234567", K.NUMBER, 10, "$"));
			Assert.Equal("1234567", ControlUtil.getOriginalValue("$1,234,567", K.NUMBER, "$"));
			// A ZIP of only 3 digits is left unformatted.
			Assert.Equal("123", ControlUtil.getDispValue("123", K.ZIP_NO, 8, ""));
			// Partly typed values without leading zeros are returned as they are.
			Assert.Equal(new[] { "2024/1/5", "9:3", "2024/3", "4 1/3/5", "1/3/5" }, new[] { ControlUtil.getDispValue("2024/1/5", K.DATE, 10, ""), ControlUtil.getDispValue("9:3", K.TIME, 5, ""),
				ControlUtil.getDispValue("2024/3", K.MONTH, 7, ""), ControlUtil.getDispValue("4 1/3/5", K.WAREKI, 10, ""), ControlUtil.getDispValue("1/3/5", K.WAREKI6, 8, "") });
			Assert.True(ControlUtil.checkInput("", K.DATE, 10));
			// With the range 0 to 100, 150 is refused.
			Assert.False(ControlUtil.checkInput("150", K.NUMBER, 5, 0, 100));
			Assert.False(ControlUtil.checkInput("12a", K.NUMBER, 5));
			// 2023 has no February 29, while 2024 does.
			Assert.False(ControlUtil.checkInput("20230229", K.DATE, 10));
			Assert.True(ControlUtil.checkInput("20240229", K.DATE, 10));
			Assert.False(ControlUtil.checkInput("202413", K.MONTH, 7));
			Assert.False(ControlUtil.checkInput("2400", K.TIME, 5));
			// 4010230 is refused for its 02/30 day part; a leading 6 is refused even with 01/03/05
			// after it.
			Assert.False(ControlUtil.checkInput("4010230", K.WAREKI, 10));
			Assert.True(ControlUtil.checkInput("3640107", K.WAREKI, 10));
			Assert.True(ControlUtil.checkInput("5060229", K.WAREKI, 10));
			Assert.False(ControlUtil.checkInput("6010305", K.WAREKI, 10));
			Assert.False(ControlUtil.checkInput("12345", K.ZIP_NO, 8));
		}

		[Fact]
		public void byteHelpersCountAndCutShiftJisBytes()
		{
			// In Shift_JIS AB takes 1 byte per letter and 山田 2 per character, 6 in all. Positions
			// are 1-based bytes: MidB from 3 starts at 山, and a length of 2 keeps only 山.
			Assert.Equal(6, BaseLogic.lenByte("AB山田"));
			Assert.Equal("AB山", BaseLogic.LeftB("AB山田", 4));
			Assert.Equal("山田", BaseLogic.MidB("AB山田", 3));
			Assert.Equal("山", BaseLogic.MidB("AB山田", 3, 2));
			Assert.Equal("田", BaseLogic.RightB("AB山田", 2));
		}

		[Fact]
		public void entryChecksShowTheirMessages()
		{
			using (Form form = new Form())
			{
				TextBox y = new TextBox(), m = new TextBox(), d = new TextBox();
				show(form, y, m, d);
				TestLogic logic = new TestLogic();
				bool ok = true;
				// Each check returns false and shows one message; ok collects the negations so one
				// assertion covers all four.
				ArrayList boxes = TestSupport.WithMessageBoxes(() =>
				{
					ok &= !logic.checkHissu(y, "氏名");
					y.Text = "12a";
					ok &= !logic.checkNumber(y, "金額");
					y.Text = "2024";
					ok &= !logic.checkDateParts(y, m, d);
					m.Text = "2";
					d.Text = "30";
					ok &= !logic.checkDateParts(y, m, d);
				});
				Assert.True(ok);
				// Only the part after | is compared.
				Assert.Equal(new[] { "氏名を入力してください。", "金額の入力内容が正しくありません。",
					"日付を入力してください。", "日付が正しくありません。" },
					Array.ConvertAll((string[])boxes.ToArray(typeof(string)), s => s.Substring(s.IndexOf('|') + 1)));
				// checkDateParts pads the month 2 to 02 while checking.
				Assert.Equal("02", m.Text);

				// 2024/02/29 exists, so every check now passes, and 2024 counts as a number.
				d.Text = "29";
				Assert.True(logic.checkHissu(y, "氏名") && logic.checkNumber(y, "年") && logic.checkDateParts(y, m, d));
			}
		}

		[Fact]
		public void execProcessGivesTheExitCodeAndDeleteOldFilesKeepsRecentOnes()
		{
			// Exit code 0 with arguments and 1 without them come back from the started process.
			Assert.Equal(0, FileUtil.execProcess("hmsrepboot.exe", "0 R900 @x"));
			Assert.Equal(1, FileUtil.execProcess("hmsrepboot.exe", ""));
			// Deleted because ReportTests reads the lines of this file as report requests.
			File.Delete(Path.Combine(TestSupport.BaseDir, "report.log"));

			string dir = Path.Combine(TestSupport.BaseDir, "old_files");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "old.txt"), "");
			File.WriteAllText(Path.Combine(dir, "new.txt"), "");
			// old.txt is 10 days old, so only it is past the 7-day limit; a limit of 0 then
			// removes new.txt, and a missing folder gives 0.
			File.SetLastWriteTime(Path.Combine(dir, "old.txt"), DateTime.Now.AddDays(-10));
			Assert.Equal(1, FileUtil.deleteOldFiles(dir, 7));
			Assert.Equal(new[] { Path.Combine(dir, "new.txt") }, Directory.GetFiles(dir));
			Assert.Equal(1, FileUtil.deleteOldFiles(dir, 0));
			Assert.Empty(Directory.GetFiles(dir));
			Assert.Equal(0, FileUtil.deleteOldFiles(Path.Combine(dir, "none"), 0));
		}

		[Fact]
		public void createInstanceMakesAClassFromADllBesideTheLibrary()
		{
			// The two-argument form gives torrelio.Logger; the three-argument form joins its last
			// two arguments into torrelio.Tests.TestLogic.
			Assert.Equal("torrelio.Logger", AssemblyUtil.createInstance("torrelio", "Logger").GetType().FullName);
			Assert.Equal("torrelio.Tests.TestLogic",
				AssemblyUtil.createInstance("torrelio.Tests", "torrelio.Tests.", "TestLogic").GetType().FullName);
		}

		[Fact]
		public void savedSearchFormIsReusedUntilReset()
		{
			// Closes each search dialog as it opens, choosing the next value.
			Queue choices = new Queue(new[] { "A", "B", "C", "1", "2", "1" });
			ArrayList shown = new ArrayList();
			// A WinForms timer ticks inside the modal dialog's message loop, so it can answer each
			// search dialog while getSearchValue is blocked in it.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					// CustomerSearch is matched first so it gets its own handling: choice 1 or 2
					// selects grid row 0 or 1.
					if (f is example.CustomerSearch && f.Visible && f.Modal)
					{
						// the example's screen: the row of the chosen customer (1 or 2) is picked
						example.CustomerSearch cs = (example.CustomerSearch)f;
						cs.grd_list.CurrentCell = cs.grd_list["cust_nm", int.Parse((string)choices.Dequeue()) - 1];
						cs.logic.select();
						return;
					}
					if (f is BaseSearchForm && f.Visible && f.Modal)
					{
						shown.Add(f);
						((BaseSearchForm)f).IsSelected = true;
						((BaseSearchForm)f).SelectedValue = (string)choices.Dequeue();
						f.Close();
						return;
					}
				}
			};
			timer.Start();
			try
			{
				// Forms with SaveMode and the same Name share a saved instance: second is disposed
				// and first is shown again, giving B. third carries initValues, so first is
				// disposed and third is shown, which makes shown first, first, third.
				BaseSearchForm first = new BaseSearchForm { Name = "SuSearch", SaveMode = true };
				Assert.Equal("A", SearchUtil.getSearchValue(first, "p1"));
				BaseSearchForm second = new BaseSearchForm { Name = "SuSearch", SaveMode = true };
				Assert.Equal("B", SearchUtil.getSearchValue(second, "p1"));
				Assert.True(second.IsDisposed);
				BaseSearchForm third = new BaseSearchForm { Name = "SuSearch", SaveMode = true, initValues = new Hashtable() };
				Assert.Equal("C", SearchUtil.getSearchValue(third, "p1"));
				Assert.True(first.IsDisposed);
				Assert.Equal(new object[] { first, first, third }, shown.ToArray());
				third.Dispose();

				// a screen that sets itself up in Load (Mono raises Load on every show) is shown again as it was
				example.CustomerSearch saved = new example.CustomerSearch { SaveMode = true };
				// Each search picks the row of its choice from the queue, and the value returned
				// follows that row.
				Assert.Equal("1", SearchUtil.getSearchValue(saved, "p1"));
				Assert.Equal("2", SearchUtil.getSearchValue(new example.CustomerSearch { SaveMode = true }, "p1"));
				Assert.Equal("1", SearchUtil.getSearchValue(new example.CustomerSearch { SaveMode = true }, "p1"));
				saved.Dispose();
			}
			finally
			{
				timer.Dispose();
			}
		}
	}
}
