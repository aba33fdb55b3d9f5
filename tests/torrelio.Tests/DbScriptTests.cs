using System.Collections;
using Xunit;

namespace torrelio.Tests
{
	public class DbScriptTests
	{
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
			Assert.True(logic.executeFileCommit("TestScript", "insert", logic.addSqlParam("", "1"), bind));
			bind["name"] = "佐藤";
			logic.executeFileCommit("TestScript", "insert", logic.addSqlParam("", "2"), bind);

			ArrayList rows = logic.selectFile("TestScript", "select", logic.addSqlParam("", "2"));
			Assert.Single(rows);
			Assert.Equal("佐藤", ((Hashtable)rows[0])["name"]);
			Assert.Throws<System.Exception>(() => logic.selectFile("TestScript", "nosuch", ""));
		}

		[Fact]
		public void rollbackLeavesNoRowAndCommitKeepsIt()
		{
			TestLogic logic = new TestLogic();
			logic.beginTran();
			logic.executeDb("insert into t_script_test (id, name) values (10, 'x')");
			Assert.Single(logic.selectDb("select * from t_script_test where id = 10"));
			logic.rollbackTran();
			Assert.Empty(logic.selectDb("select * from t_script_test where id = 10"));

			logic.beginTran();
			logic.executeDb("insert into t_script_test (id, name) values (11, 'y')");
			logic.commitTran();
			Assert.Single(logic.selectDb("select * from t_script_test where id = 11"));
		}
	}
}
