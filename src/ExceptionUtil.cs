/*
 * Builds one text from an exception and each inner exception in turn, each message followed by its
 * stack trace.
 */
using System;
namespace torrelio{
	/// <summary>
	/// 例外に関連したユーティリティ
	/// </summary>
	public abstract class ExceptionUtil{
		public static string parseError(Exception ex){
			
			string ret = "";
			for(Exception e = ex;e != null;e = e.InnerException){
				ret += e.Message + "\n"
					+ e.StackTrace + "\n";
			}
			return ret;
		}	
	}
}
