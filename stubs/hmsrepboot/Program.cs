// Stand-in for the report boot program hmsrepboot.exe, which cannot be had here.
// Arguments: <1|0> <report id> @param ... It records the request as the ksp.ReportUtil stand-in
// does (the same file, one line) and exits 0; 1 when no report id is given or nothing is recorded.
namespace hmsrepboot
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				return 1;
			}
			return new ksp.ReportUtil().printMain(args, null) ? 0 : 1;
		}
	}
}
