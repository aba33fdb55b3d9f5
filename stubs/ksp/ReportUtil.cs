// Stand-in for the report engine's ReportUtil (ksp), which cannot be had here.
// It prints nothing: each request is recorded as one line of "report.log" in the folder named by
// the app setting "reportLogPath" (the current folder when unset).
namespace ksp
{
	using System;
	using System.Configuration;
	using System.IO;
	using System.Text;

	public class ReportUtil
	{
		/// <summary>
		/// Records one report request.
		/// </summary>
		/// <param name="args">["1" preview / "0" print, report id, parameters...]</param>
		/// <param name="printerId">printer, null for the default one</param>
		/// <returns>false only when the request could not be recorded</returns>
		public bool printMain(string[] args, string printerId)
		{
			try
			{
				string dir = ConfigurationManager.AppSettings["reportLogPath"];
				if (string.IsNullOrEmpty(dir))
				{
					dir = Environment.CurrentDirectory;
				}
				string line = "preview=" + args[0] + "\treport=" + args[1]
					+ "\tparams=" + string.Join("|", args, 2, args.Length - 2)
					+ "\tprinter=" + printerId + Environment.NewLine;
				File.AppendAllText(Path.Combine(dir, "report.log"), line, new UTF8Encoding(false));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
