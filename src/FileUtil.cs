/*
 * Wraps Windows Forms dialogs and process launching. It picks a CSV save path or an output folder,
 * runs programs either from the assembly's own directory or as given, deletes files older than a
 * number of days, and opens documents through the program that shell32's FindExecutable reports.
 * The dialog helpers return an empty string when the user cancels.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;

namespace torrelio{
	
	/// <summary>
	/// ファイルに関する便利関数クラス
	/// </summary>
	public abstract class FileUtil{
		//ドキュメントのShellOpen時に使用する
		[DllImport("shell32.dll")]
		public static extern int FindExecutable(string lpFile, string lpDirectory, StringBuilder lpResult);

		/// <summary>
		/// 既定のCSV書き込みファイル名の取得
		/// </summary>
		/// <returns>CSVファイルのファイル名</returns>
		public static string getCsvFilename(){
			// The shorter overloads pass empty strings, which the full overload treats as "not
			// given".
			return getCsvFilename("","");
		}
		public static string getCsvFilename(string sTitle){
			return getCsvFilename(sTitle,"");
		}

		public static string getCsvFilename(string sTitle ,string fileName){
			return getCsvFilename(sTitle,fileName,"");
		}

		/// <summary>
		/// Returns "" on cancel. A chosen name without an extension gets ".csv", so "report"
		/// becomes "report.csv", while "report.txt" is kept as it is.
		/// </summary>
		public static string getCsvFilename(string sTitle,string fileName,string initDir){
		
			string fname = "";

			SaveFileDialog sfd = new SaveFileDialog();

			//[ファイルの種類]に表示される選択肢を指定する
			sfd.Filter = "CSV形式(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
			// FilterIndex is 1-based, so the CSV entry is preselected.
			sfd.FilterIndex = 1;
			//タイトルを設定する
			sfd.Title = string.IsNullOrEmpty(sTitle) ? "作成するファイルを指定してください" : sTitle;
			//ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
			sfd.RestoreDirectory = true;
			//既に存在するファイル名を指定したとき警告する
			//デフォルトでTrueなので指定する必要はない
			sfd.OverwritePrompt = true;
			//存在しないパスが指定されたとき警告を表示する
			//デフォルトでTrueなので指定する必要はない
			sfd.CheckPathExists = true;
			if(!string.IsNullOrEmpty(fileName)){
				sfd.FileName = fileName;
			}
			if(!string.IsNullOrEmpty(initDir)){
				sfd.InitialDirectory = initDir;
			}
		
			if(sfd.ShowDialog() != DialogResult.OK){
				return fname;
			}
			else{
				fname = sfd.FileName;
				if(!Path.HasExtension(fname)){
					fname = fname + ".csv";
				}
				return fname;
			}

		}


		
		/// <summary>
		/// Resolves execFilename against the directory of the executing assembly, blocks until the
		/// process exits, and returns its exit code.
		/// </summary>
		public static int execProcess(string execFilename,string execArguments){
		
			//exeファイルのあるパスを取得
			string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		
			ProcessStartInfo psi = new ProcessStartInfo();
			psi.FileName = exeDir + Path.DirectorySeparatorChar + execFilename;
			psi.Arguments = execArguments;
			using(Process p = Process.Start(psi)){

				//終了するまで待機
				p.WaitForExit();

				return p.ExitCode;
			}
		}

		/// <summary>
		/// Returns 0 without waiting when waitFlg is false or when Process.Start returns null, for
		/// example when an already-running process handles the file.
		/// </summary>
		public static int execProcessDirect(string execFilename,string execArguments,bool waitFlg){
		
			//プロセスを起動する
			using(Process p = Process.Start(execFilename, execArguments)){
		
				if(p != null && waitFlg){
					//終了するまで待機
					p.WaitForExit();
					return p.ExitCode;
				}
				else{
					return 0;
				}
			}
		
		}

		/// <summary>
		/// 指定期間までが経過しているファイルを削除します。指定した経過期間未満のファイルはそのまま残ります。
		/// </summary>
		/// <param name="delPath">ファイル削除を行うディレクトリのパス</param>
		/// <param name="iTerm">削除までの日数。0を指定すると全て削除される。</param>
		/// <returns>成功：1、失敗：0　失敗は呼び出し元は無視</returns>
		public static int deleteOldFiles(string delPath,int iTerm){
			// Files whose last write is at or before now minus iTerm days are deleted. With iTerm
			// 7, a file written 8 days ago goes and one written 6 days ago stays. Only top-level
			// files are checked. The result is 1 only if every eligible delete succeeded.
			int iRetCode = 0;
			bool allDeleted = true;
			try{
				DirectoryInfo diTargetDir = new DirectoryInfo(delPath);
				DateTime updateTime = DateTime.Now;
				updateTime = updateTime.AddDays(-1 * iTerm);

				foreach(FileInfo file in diTargetDir.GetFiles()){
					if(file.LastWriteTime.CompareTo(updateTime) <= 0){
						//経過期間を過ぎていたら削除（削除できないファイルは残して次へ）
						try{
							file.Delete();
						}catch(Exception){
							allDeleted = false;
						}
					}
				}
				iRetCode = allDeleted ? 1 : 0;
			}catch(Exception){
				//処理が通らなくても呼び出し元に害がない
			}

			return iRetCode;
		}

		/// <summary>
		/// ShellExecuteで使用する呼び出し側のフック
		/// ファイルから関連付けられたアプリケーションを呼び出します
		/// iniファイルの違い等でこの処理だとうまく動かない端末がいるかもしれません。
		/// タスクマネージャには子プロセスが登録されるのでタスクマネージャから削除してもOK
		/// </summary>
		/// <param name="sDocPath">関連づいているアプリケーションを起動したいファイルのフルパス</param>
		/// <returns>呼び出したアプリケーションのプロセスオブジェクト</returns>
		public static System.Diagnostics.Process execShowReportApp(string sDocPath){
			// If no associated program is found, the document itself is started. Otherwise that
			// program is launched with "/x" followed by the quoted path.
			System.Diagnostics.Process proc = null;
			string sExt = System.IO.Path.GetExtension(sDocPath);	// ファイルの拡張子を返す
			System.Text.StringBuilder objAssocEXE = new StringBuilder(1024);
			FindExecutable(sDocPath, null, objAssocEXE);
			if(string.IsNullOrEmpty(objAssocEXE.ToString())){
				proc = Process.Start(sDocPath);
			}
			else{
				proc = Process.Start(objAssocEXE.ToString(), "/x \"" + sDocPath + "\"");
			}
			return proc;
		}
		/// <summary>
		/// 保存フォルダダイアログ出力
		/// </summary>
		/// <param name="initDir">初期フォルダ</param>
		/// <returns>選択したフォルダ</returns>
		public static string getWriteDir(string initDir){
			// Returns "" on cancel, otherwise the chosen folder path.
			FolderBrowserDialog fbd = new FolderBrowserDialog();

			//上部に表示する説明テキストを指定する
			fbd.Description = "出力するフォルダを指定してください";
			//最初に選択するフォルダを指定する
			//RootFolder以下にあるフォルダである必要がある
			fbd.SelectedPath = initDir;
			//ユーザーが新しいフォルダを作成できるようにする
			//デフォルトでTrue
			fbd.ShowNewFolderButton = true;

			//ダイアログを表示する
			if(fbd.ShowDialog() != DialogResult.OK){
			    return "";
			}
			return fbd.SelectedPath;
		}
		
	}
}
