/*
 * Round-trips one row through the OLE DB scripts of a TestLogic on a shown form: create and clear
 * prepare the table, the insert runs after the session-local values ole_id and ole_name are set,
 * and select returns each row as a Hashtable.
 */
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
	public class OleDbTests
	{
		[Fact]
		public void oleScriptWritesARowAndReadsItBack()
		{
			TestSupport.Init();
			BaseForm form = new BaseForm();
			form.Name = "OleDbTest";
			form.Show();
			Application.DoEvents();
			try
			{
				TestLogic logic = new TestLogic(form);
				logic.updateOleScriptCommit("create");
				logic.updateOleScriptCommit("clear");
				logic.setSessionLocalString("ole_id", "1");
				logic.setSessionLocalString("ole_name", "山田");
				Assert.True(logic.updateOleScriptCommit("insert"));

				ArrayList rows = logic.selectOleScriptList("select");
				Assert.Single(rows);
				Assert.Equal("山田", ((Hashtable)rows[0])["name"]);
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}
