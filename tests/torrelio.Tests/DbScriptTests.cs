/*
 * Exercises the SQL script runner and plain queries against the PostgreSQL test database. It
 * covers sectioned script files with parameters and bind values, and scripts found through a form.
 * It also checks that connections close after failures, that duplicate column names work, and that
 * transactions commit or roll back. The constructor runs the create and clear sections of
 * TestScript before each test, so every test starts with an empty t_script_test.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
	public class DbScriptTests
	{
		/// <summary>A logic that hands its form through an override of thisForm.</summary>
		private class FormLogic : BaseSimpleLogic
		{
			private readonly BaseForm form;
			public FormLogic(BaseForm form) { this.form = form; }
			/// <summary>
			/// Helpers that find their script through the form see this form, whose Name is
			/// TestScript; the setter is ignored.
			/// </summary>
			protected override BaseForm thisForm { get { return form; } set { } }
		}

		public DbScriptTests()
		{
			TestSupport.Init();
			TestLogic logic = new TestLogic();
			logic.executeFileCommit("TestScript", "create", "");
			logic.executeFileCommit("TestScript", "clear", "");
		}

		[Fact]
		public void sectionedScriptRunsWithParametersAndBindValues()
		{
			TestLogic logic = new TestLogic();
			Hashtable bind = new Hashtable();
			bind["name"] = "山田";
			// addSqlParam adds "1" to an empty parameter string, and the Hashtable supplies the
			// name bind value by key.
			Assert.True(logic.executeFileCommit("TestScript", "insert", logic.addSqlParam("", "1"), bind));
			bind["name"] = "佐藤";
			logic.executeFileCommit("TestScript", "insert", logic.addSqlParam("", "2"), bind);

			ArrayList rows = logic.selectFile("TestScript", "select", logic.addSqlParam("", "2"));
			Assert.Single(rows);
			Assert.Equal("佐藤", ((Hashtable)rows[0])["name"]);
			// Assert.Throws matches the exact type, so an unknown section must throw
			// System.Exception itself and not a subclass.
			Assert.Throws<System.Exception>(() => logic.selectFile("TestScript", "nosuch", ""));
			// no section: the whole file
			DbAccess db = new DbAccess("");
			db.scriptDir = "sql/";
			Assert.Contains("delete from t_script_test", db.getSqlFromFile("TestScript", "", "", null));
		}

		[Fact]
		public void formScriptsRunThroughAnOverriddenFormWithQuotedBindValues()
		{
			using (BaseForm form = new BaseForm())
			{
				form.Name = "TestScript";
				form.Show();
				Application.DoEvents();
				FormLogic logic = new FormLogic(form);
				// The bound name holds an apostrophe and reaches the insert through the form's
				// session-local map. by_name finding row 5 again shows the value was quoted
				// correctly.
				logic.setSessionLocalString("name", "O'Neil");
				Assert.True(logic.executeFileCommit("TestScript", "insert", logic.addSqlParam("", "5"), form.getSessionLocalMap()));
				ArrayList rows = logic.selectScriptList("by_name");
				Assert.Equal(5, ((Hashtable)rows[0])["id"]);
				// updateScriptCommit runs the clear section of the form's script, after which
				// by_name returns no rows.
				Assert.True(logic.updateScriptCommit("clear"));
				Assert.Empty(logic.selectScriptList("by_name"));
			}
		}

		[Fact]
		public void failedQueriesCloseTheirConnectionAndJoinsKeepTheirRows()
		{
			TestLogic logic = new TestLogic();
			// Counts server sessions on the torrelio database. If a failed query left its
			// connection open, the count after the loop would be higher than before.
			Func<long> open = () => (long)((Hashtable)logic.selectDb(
				"select count(*) as n from pg_stat_activity where datname = 'torrelio'")[0])["n"];
			long before = open();
			for (int i = 0; i < 3; i++)
			{
				Assert.ThrowsAny<Exception>(() => logic.selectDb("select nosuch"));
				Assert.ThrowsAny<Exception>(() => DbUtil.selectDb("select nosuch"));
				Assert.ThrowsAny<Exception>(() => DbUtil.updateDb("update nosuch set x = 1"));
			}
			Assert.Equal(before, open());

			// two columns of the same name, as in a join
			Assert.Equal(2, ((Hashtable)logic.selectDb("select 1 as id, 2 as id")[0])["id"]);
			Assert.Equal(2, ((Hashtable)new OleDbLogic().selectDb("select 1 as id, 2 as id")[0])["id"]);
		}

		[Fact]
		public void rollbackLeavesNoRowAndCommitKeepsIt()
		{
			TestLogic logic = new TestLogic();
			logic.beginTran();
			logic.executeDb("insert into t_script_test (id, name) values (10, 'x')");
			Assert.Single(logic.selectDb("select * from t_script_test where id = 10"));
			// Rolling back removes the row that was visible inside the transaction, while the
			// commit below keeps row 11.
			logic.rollbackTran();
			Assert.Empty(logic.selectDb("select * from t_script_test where id = 10"));

			logic.beginTran();
			logic.executeDb("insert into t_script_test (id, name) values (11, 'y')");
			logic.commitTran();
			Assert.Single(logic.selectDb("select * from t_script_test where id = 11"));
		}
	}
}
