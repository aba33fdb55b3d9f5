/*
 * Checks the message catalogue, the code master, the combo list helpers and log output against the
 * data that TestSupport.Init prepares. TestSupport.WithMessageBoxes intercepts message boxes,
 * records each as "title|text" and answers it through the given callback.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
	public class CatalogueTests
	{
		public CatalogueTests()
		{
			TestSupport.Init();
		}

		[Fact]
		public void confirmationAnswersOkOrCancelAndParametersFillTheText()
		{
			DialogResult ok = DialogResult.None, cancel = DialogResult.None;
			// While the first HMSVCOMN_07 box is shown, ok is still None, so it is answered OK.
			// The second box is answered Cancel because its text starts with 登録 and ok is set by
			// then, which shows the callback sees the text.
			ArrayList seen = TestSupport.WithMessageBoxes(() =>
			{
				ok = MessageUtil.showMessage("HMSVCOMN_07");
				cancel = MessageUtil.showMessage("HMSVCOMN_07");
				MessageUtil.showMessage("HMSVCOMN_03", "顧客名");
				MessageUtil.showMessage("HMSVTEST_01", "数量");
				MessageUtil.showMessage("NOSUCH_01");
			}, (title, text) => text.StartsWith("登録") && ok != DialogResult.None ? "Cancel" : "OK");
			Assert.Equal(DialogResult.OK, ok);
			Assert.Equal(DialogResult.Cancel, cancel);
			Assert.Equal("torrelio サンプル [HMSVCOMN_03]|顧客名を入力してください。", seen[2]);
			// a text holding '=' is read whole; an id missing from the catalogue still shows a box
			Assert.Equal("torrelio サンプル [HMSVTEST_01]|数量=0 の行は登録しません。", seen[3]);
			Assert.Equal("torrelio サンプル [NOSUCH_01]|", seen[4]);
		}

		[Fact]
		public void codeNamesAndMapsComeFromTheCodeMaster()
		{
			Assert.Equal("東京都", CodeUtil.getName("PREF", "13"));
			Assert.Equal("", CodeUtil.getName("PREF", "99"));
			// The assertion depends on the PREF map giving its keys in the order 13, 27.
			Assert.Equal(new object[] { "13", "27" }, new ArrayList(CodeUtil.getCodeMap("PREF").Keys).ToArray());
			// CITY lookups take a parent code as a third argument: 02 under 13 and 01 under 27
			// resolve to different names.
			Assert.Equal("中央区", CodeUtil.getName("CITY", "02", "13"));
			Assert.Equal("大阪市", CodeUtil.getName("CITY", "01", "27"));
			Assert.Equal(2, CodeUtil.getCodeMap("CITY", "13").Count);
		}

		[Fact]
		public void comboListsFillAndReturnTheSelectedKey()
		{
			ComboBox combo = new ComboBox();
			TestLogic logic = new TestLogic();
			ComboUtil.bumonList(combo, true, logic);
			Assert.Equal(3, combo.Items.Count);
			combo.SelectedIndex = 2;
			// getValue returns only the key of the selected item, 200, while the item's text holds
			// the key and the name.
			Assert.Equal("200", ComboUtil.getValue(combo));
			Assert.StartsWith("200 総務部", combo.Items[2].ToString());

			// Refilling the same combo with opeList replaces its items. setValue then selects by
			// key, so key 2 lands at index 1.
			ComboUtil.opeList(combo, false, logic);
			ComboUtil.setValue(combo, "2");
			Assert.Equal(1, combo.SelectedIndex);
			Assert.Equal("2", ComboUtil.getValue(combo));
		}

		[Fact]
		public void logOutputAppendsToTheLogFileAndTheLogTable()
		{
			Directory.CreateDirectory("log");
			// The Guid makes the marker unique across runs, and its apostrophe checks that a quote
			// reaches t_log. The query at the end doubles the quote to match it, and the log file
			// is read as Shift_JIS.
			string marker = "ログ出力 O'Neil " + System.Guid.NewGuid();
			new TestLogic().logOutput(marker);
			Assert.Contains("," + marker + "\n", File.ReadAllText("log/torrelio.log", System.Text.Encoding.GetEncoding("shift_jis")));
			Assert.Single(TestSupport.Query("select * from t_log where batch_no = 0 and detail = '" + marker.Replace("'", "''") + "'"));
		}
	}
}
