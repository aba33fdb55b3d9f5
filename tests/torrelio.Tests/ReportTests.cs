/*
 * Checks what reaches the report engine by reading report.log under TestSupport.BaseDir, one
 * tab-separated line per request. readRequests returns the lines and deletes the file, so each
 * test first clears old requests and then sees only its own.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace torrelio.Tests
{
	public class ReportTests
	{
		private static string[] readRequests()
		{
			string file = Path.Combine(TestSupport.BaseDir, "report.log");
			string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
			File.Delete(file);
			return lines;
		}

		[Fact]
		public void outputReportReachesTheReportEngineWithItsParameters()
		{
			TestSupport.Init();
			readRequests();
			TestLogic logic = new TestLogic();
			Assert.True(logic.outputReport("R001", true, new ArrayList { "a", "b c" }, false, "PRN1"));
			Assert.Equal(new[] { "preview=1\treport=R001\tparams=a|b c\tprinter=PRN1" }, readRequests());
		}
	
		[Fact]
		public void outputReportExecStartsTheBootProgramWithQuotedParameters()
		{
			TestSupport.Init();
			readRequests();
			TestLogic logic = new TestLogic();
			Assert.True(logic.outputReportExec("R002", false, new ArrayList { "x", "y z" }, false));
			// The exec form prefixes each parameter with @.
			Assert.Equal(new[] { "preview=0\treport=R002\tparams=@x|@y z\tprinter=" }, readRequests());
		}
	}
}
