/*
 * Abstract base for database access. Subclasses supply connection, transaction and query
 * primitives. This class reads a named section of a Shift-JIS SQL script, substitutes positional
 * &n parameters and :name bind values, and passes the text to those primitives. Logging appends
 * timestamped entries to database.log under the path given to the constructor, and an empty path
 * turns logging off. scriptDir must be set before any file-based call, because the script path is
 * scriptDir, then the file name, then ".sql", with no separator added.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
namespace torrelio
{

	/// <summary>
	/// データベースアクセスクラスの基幹クラスです。
	/// </summary>
	public abstract class BaseDbAccess
	{
		
		//--ログ出力ファイル名-- 2005/08/22 追加
		private const string LOGFILENAME = "database.log";

		// --------------- Public Methods ---------------
		public abstract   bool   connect(string  connStr,int timeOutValue);
		public abstract   void   disconnect();
		public abstract   bool   beginTran();
		public abstract   void   commitTrans();
		public abstract   void   rollBackTrans();
		public abstract   ArrayList   selectDb(string sql);
		public abstract   ArrayList   selectDb(string sql, ArrayList colList);
		public abstract   void   selectDbSet(string sql, DataSet ds ,string srcTable);
		public abstract   bool   execute(string sql);
		public abstract   bool   execute(string sql, Hashtable binParamMap);
		//-----デバッグ情報出力--- 2005/08/22
		/// <summary>
		/// ログを出力します。
		/// </summary>
		/// <param name="strMsg">ログに出力する文字列</param>
		protected void logoutput(string strMsg)
		{
			//ログ出力フォルダが指定されていなかったら、出力しません。
			if (string.IsNullOrEmpty(this.mstrLogFilename))
				return;

			// Every failure here, including creating the folder, is swallowed, so logging never
			// interrupts a database call.
			try
			{
				string dir = Path.GetDirectoryName(this.mstrLogFilename);
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);

				using (FileStream fs = new FileStream(this.mstrLogFilename, FileMode.Append,
					FileAccess.Write, FileShare.ReadWrite))
				{

					Encoding enc = Encoding.GetEncoding("shift_jis");

					using (StreamWriter sw = new StreamWriter(fs, enc))
					using (TextWriter w = TextWriter.Synchronized(sw))
					{
						string format = "\n-------------------------------------------------------------------------------------\n{0} {1}\n";

						string buf = String.Format(format, DateTime.Now.ToString(), strMsg);

						w.Write(buf);
						w.Flush();

					}
				}
			}
			catch
			{
				//I/Oエラー、参照できないファイルがある、セキュリティ上、
				//出力できない場合などは無視します。
			}
		}

		// 2005/08/23 コンストラクタロジックは子クラスで実装し、
		//                インスタンス生成を親クラスで行うように
		public BaseDbAccess(string logPath)
		{
			// With an empty path mstrLogFilename stays empty, and logoutput returns at once.
			if (logPath != string.Empty)
			{
				this.mstrLogFilename = 
					logPath + "/" + BaseDbAccess.LOGFILENAME;
			}
		}


		// --------------- Protected Member ---------------

		private string	mstrLogFilename = string.Empty; 

		//------debugprintプロパティ制作--2005/08/01 --------------
		private bool _debugMode = false;
		/// <summary>
		/// When true, the subclasses write connection events and each SQL statement to the log.
		/// </summary>
		public bool debugMode 
		{
			get 
			{
				return this._debugMode; 
			}
			set 
			{
				this._debugMode = value; 
			}
		}

		private int mintTimeOut = -1;

		private string	lvstr_scriptdir = ""; 

		public string scriptDir 
		{
			get 
			{
				return this.lvstr_scriptdir; 
			}
			set 
			{
				this.lvstr_scriptdir = value; 
			}
		}
		
		/// <summary>
		/// Same as the five-argument form with no column-name list.
		/// </summary>
		public ArrayList selectFile (string vPstrFileName, string vPstrID, string vPstrParam , Hashtable bindTbl) 
		{
			return this.selectFile(vPstrFileName, vPstrID, vPstrParam, bindTbl, null);
		}
	
		/// <summary>
		/// If colList is given, the subclass adds the column names of the first result row to it.
		/// </summary>
		public ArrayList selectFile (string vPstrFileName, string vPstrID, string vPstrParam , Hashtable bindTbl, ArrayList colList) 
		{
			return this.selectDb(this.getSqlFromFile(vPstrFileName,vPstrID, vPstrParam, bindTbl), colList);
		}

		public void selectFileSet (string vPstrFileName, string vPstrID, string vPstrParam , Hashtable bindTbl, DataSet ds ,string srcTable)
		{
			this.selectDbSet(this.getSqlFromFile(vPstrFileName,vPstrID, vPstrParam, bindTbl), ds, srcTable);
		}

		public bool executeFile (string vPstrFileName, string vPstrID, string vPstrParam , Hashtable bindTbl) 
		{
			return this.execute(this.getSqlFromFile(vPstrFileName,vPstrID, vPstrParam, bindTbl));
		}

		public bool executeFile (string vPstrFileName, string vPstrID, string vPstrParam , Hashtable bindTbl, Hashtable binParamMap) 
		{
			return this.execute(this.getSqlFromFile(vPstrFileName,vPstrID, vPstrParam, bindTbl), binParamMap);
		}

		/// <summary>
		/// Reads the script line by line, drops comments, and collects the text under the section
		/// header [vPstrID], or the whole file if the id is blank. It then replaces &amp;1..&amp;n
		/// with values split from vPstrParam on "\b", and :key with the formatted values of
		/// bindTbl. Lines are joined with "\n". It throws if a non-blank section id never appears
		/// as a header.
		/// </summary>
		public string getSqlFromFile(string vPstrFileName, string vPstrID, string vPstrParam , Hashtable bindTbl) 
		{
			string retstr = "";
			int i = 0;
			string strPath = null;
			StreamReader objReader = null;
			string strLine = null;
			string strLinecompare = System.String.Empty;
			bool blnReadData = false;
			string tmpSql = null;
			bool blnBlockComment = false;
			int idx = 0;
			int idxBegin = 0;
			int idxEnd = 0;
			bool blnCut = false;
			string[] aryParam = null;
			bool blnSectionFound = false;
			
			try
			{
				strPath = this.lvstr_scriptdir + vPstrFileName + ".sql" ;

				// 2005/07/27 パラメータ末尾に区切り文字が入っていた時それを取る処理
				if(vPstrParam.Length > 0)
				{
					// A parameter string built with addParam ends in "\b". Trimming that separator
					// keeps Split from yielding an extra empty element: "A\bB\b" becomes
					// ["A","B"].
					if("\b".Equals(vPstrParam.Substring(vPstrParam.Length-1)))
						vPstrParam = vPstrParam.Substring(0,vPstrParam.Length-1);
				}
				// An empty parameter string still yields one element, "", so any &1 in the SQL is
				// replaced by an empty string.
				aryParam = vPstrParam.Split(new string[] { "\b" }, System.StringSplitOptions.None);

				if(string.IsNullOrEmpty(vPstrID.Trim()))
				{
					blnReadData = true;
					blnSectionFound = true;
				}

				//Shift－JIS指定で、ファイルを開きます。
				objReader = new  System.IO.StreamReader(strPath ,System.Text.Encoding.GetEncoding("shift-jis"));

				while ( objReader.Peek() > -1)
				{

					strLine = objReader.ReadLine();
					
					//コメント以後切り捨て
					idx = strLine.IndexOf("--");
					// Everything from the first "--" to the end of the line is dropped, and a line
					// that starts with "--" becomes empty.
					if (idx > 0)
					{
						strLine = strLine.Substring(0, idx);
					}
					else if (idx == 0)
					{
						strLine = "";
					}

					blnCut = false;
					//ブロックコメント切り捨て処理
					do
					{
						idxBegin = strLine.IndexOf("/*");
						idxEnd = strLine.IndexOf("*/");

						if (idxBegin >= 0 | idxEnd >= 0)
						{
							if ((idxBegin >= 0 & idxEnd >= 0 & idxBegin < idxEnd) | (idxBegin >= 0 & idxEnd < 0))
							{
								if (idxEnd >= 0)
								{
									strLine = strLine.Substring(0, idxBegin) + strLine.Substring(idxEnd + 2);
									blnBlockComment = false;
								}
								else
								{
									strLine = strLine.Substring(0, idxBegin);
									blnBlockComment = true;
								}
							}
							else
							{
								strLine = strLine.Substring(idxEnd + 2);
								blnBlockComment = false;
							}
							blnCut = true;
						}
					} while (idxBegin >= 0 | idxEnd >= 0);

					//Tab文字を空白に置き換え
					tmpSql = strLine.Replace("\t", " ").Trim();
					// Blank lines and lines that were all comment are never added.
					if (string.IsNullOrEmpty(tmpSql))
					{
						continue;
					}

					//ブロックコメント中は処理しない
					if (blnBlockComment & !blnCut)
					{
						continue;
					}

					//セクションチェック
					if (!string.IsNullOrEmpty(vPstrID.Trim()))
					{
						// A line like "[ Insert1 ]" matches the id "insert1", because the match is
						// trimmed and case-insensitive. A matching header starts collection. Any
						// other header met while collecting ends the read, and lines before the
						// matching header are skipped.
						if (tmpSql.Substring(0, 1) == "[" && tmpSql.Substring(tmpSql.Length - 1) == "]")
						{
							if (tmpSql.Substring(1, tmpSql.Length - 2).Trim().ToUpper().Equals(vPstrID.ToUpper()))
							{
								blnReadData = true;
								blnSectionFound = true;
								continue;
							}
							else if (blnReadData)
							{
								break;
							}
						}
						if (!blnReadData)
						{
							continue;
						}
					}
					
					//SQLを追加　
					if (!string.IsNullOrEmpty(strLinecompare))
					{
						// The untrimmed strLine is appended, not tmpSql, so tabs and indentation
						// inside the section survive.
						strLinecompare += "\n";
					}
					strLinecompare += strLine;

				}
				// With a blank id this is already true, so only a named section that is absent
				// raises the error.
				if (!blnSectionFound)
				{
					throw new System.Exception(
						"SQLファイルに指定されたセクションが見つかりませんでした。"
						+ "\n" + "\n"
						+ "ファイル\t->" + strPath + "\n"
						+ "セクション\t->" + vPstrID);
				}
				
				//文字列置換
				if (!string.IsNullOrEmpty(strLinecompare.Trim()))
				{
					// Replacing from the highest index down keeps &1 from matching the front of
					// &10. With ten values, "&10" gets value ten instead of value one followed by
					// "0".
					for (i = aryParam.Length - 1; i >= 0; i += -1)
					{
						strLinecompare = strLinecompare.Replace("&" + (i + 1).ToString(), aryParam[i]);
					}
				}

				//バインド変数の置き換え（厳密なチェックは行わない、シングルコートはエスケープする）
				if (bindTbl != null)
				{
					//「名前順」にソートされているとは限らないので以下を追加
					//key が同じものがあると末尾に来たものが生き残る
					//長い名前のキーが、短い名前のキーの一部となっている場合
					//置換ミスが発生しうるため、長い名前から置換を行う
					//ソートキーを作り
					//文字列長＋アルファベット順　で並び替えてから
					//バインド変数の置き換えを行う
					SortedList sortKeys = new SortedList();

					// The sort key is (10000 - length) padded to five digits, then the name, so
					// longer names sort first. "id" gives "09998/id" and "idx" gives "09997/idx",
					// so :idx is replaced before :id can damage it.
					foreach (string aryKey in bindTbl.Keys)
					{
						//並び替え用のキーを作る
						string tmpKey = (10000 - aryKey.Length).ToString("00000") + "/" + aryKey;
						sortKeys.Add(tmpKey, aryKey);
					}


					foreach (string aryKey in sortKeys.Values)
					{
						// Every occurrence of :key is replaced by the value, converted with
						// Convert.ToString and passed through DbUtil.sqlString.
						strLinecompare = strLinecompare.Replace(":" + aryKey, DbUtil.sqlString(Convert.ToString(bindTbl[aryKey])));
					}
				}

				retstr =(strLinecompare);

				// The reader is closed and set to null here, so the finally block skips a second
				// close.
				if(objReader != null)
				{
					try
					{
						objReader.Close();
						objReader = null;
					}
					catch(System.Exception){}
				}
			}
			catch(System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				if(objReader != null)
				{
					try
					{
						objReader.Close();
						objReader = null;
					}
					catch(System.Exception){}
				}
			}

			return retstr;
		}

		//----追加　パラメータ制作メソッド-----2005/08/01 --------------
		public static string addParam(string vPstrParam,string vPstrParamAdd)
		{
			// Appends one value and the "\b" separator. addParam(addParam("", "A"), "B") gives
			// "A\bB\b", which getSqlFromFile turns into &1=A and &2=B.
			return vPstrParam + vPstrParamAdd + "\b";
		}

	}

}
