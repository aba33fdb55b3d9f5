/*
 * outputLog appends a timestamped, Shift_JIS-encoded line to the file named by the "logFile" app
 * setting. It skips writing when that setting is empty or unreadable, and the lock serializes
 * appends within the process. errorLog only shows the exception chain in a dialog.
 */
using System;
using System.Configuration;
using System.Text;
using System.IO;

namespace torrelio{
	public class Logger{
		public Logger(){
		}

		/// <summary>
		/// A missing key or a read failure yields "", which turns off file logging.
		/// </summary>
		private static string GetConfigString(AppSettingsReader app, string key){
			string rtn = "";
			try{
				rtn = (String)app.GetValue(key,typeof(String));
			}
			catch(Exception){
			}
			return rtn;
		}
		
		/// <summary>
		/// メッセージがデバッグファイルに指定されている場合のみ出力を行います
		/// </summary>
		public static void outputLog(string strMsg){
		
			AppSettingsReader appReader = new AppSettingsReader();
			string logFile = GetConfigString(appReader,"logFile");
			if(logFile == ""){
				return;
			}
		
			Encoding sjisEcd = Encoding.GetEncoding("shift_jis");
			lock(typeof(Logger)){
				File.AppendAllText(logFile,DateTime.Now.ToString() + "," + strMsg + "\n",sjisEcd);
			}
		}
		
		/// <summary>
		/// 例外を受け取って、詳細説明メッセージダイアログを表示します（ロガーに記録しません）
		/// </summary>
		/// <param name="ex">例外情報を保持している例外オブジェクト</param>		
		public static void errorLog(Exception ex){
			MessageUtil.showMessage("HMSVCOMN_99",new String[] {ExceptionUtil.parseError(ex)});
		}



	}
}
