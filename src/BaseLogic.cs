/*
 * Serves as the base class for screen logic. It opens database connections configured from
 * application settings, runs queries and statements on them, and offers TextBox input checks,
 * Shift_JIS byte-string helpers, grid CSV export and logging. activeDb is the shared state:
 * beginTran opens it, and commitTran or rollbackTran close and clear it. The select and *Commit
 * methods reuse it while a transaction is open; otherwise they open a connection for the single
 * call and close it in finally. executeDb and executeFile use activeDb directly, so they belong
 * between beginTran and its commit or rollback.
 */
namespace torrelio
{
    using System.Collections;
    using System.Windows.Forms;
    using System.Text;
    using System.Data;
    using System.IO;
    using System.Net;
    using System;

    public abstract class BaseLogic
    {
        #region メンバー変数

        /// <summary>
        /// Program id under which logOutput looks up its statement, with section "logOutput".
        /// </summary>
        private const string PRG_ID = "BaseLogic";

        /// <summary>
        /// Connection of the open transaction; null when no transaction is open.
        /// </summary>
        BaseDbAccess activeDb = null;
        UserProfile profile = UserProfile.instance;

        /// <summary>
        /// Written with each logOutput row; its value comes from subclasses.
        /// </summary>
        protected int nowBatchNo;
        #endregion

        #region 接続する DB を切り替えて下さい。

        /// <summary>
        /// Subclasses return true to use OleDbAccess and the settings keys prefixed with "ole.".
        /// </summary>
        protected virtual bool isOleDbMode()
        {
            return false;
        }
        #endregion

        #region Config 情報を取得

        /// <summary>
        /// Returns "" when the key is missing or cannot be read as a string, so callers never
        /// receive null from here.
        /// </summary>
        protected string getConfigString(string key)
        {
            var appReader = new System.Configuration.AppSettingsReader();
            string rtn = "";
            try
            {
                rtn = (string)appReader.GetValue(key, typeof(string));
            }
            catch (System.Exception)
            {
            }
            return rtn;
        }
        #endregion

        #region 接続

        protected BaseDbAccess connectDb()
        {
            BaseDbAccess db = null;
            // Stays "" in the default mode, so the same key names are read with or without the
            // prefix. For example, OLE mode reads ole.dbLogPath, ole.dbDebugMode, ole.dbScriptPath
            // and ole.dbConnect.
            string prefix = "";
            if (isOleDbMode())
            {
                prefix = "ole.";
                db = new OleDbAccess(getConfigString(prefix + "dbLogPath"));
            }
            else
            {
                db = new DbAccess(getConfigString("dbLogPath"));
            }
            // Debug mode turns on only for the exact lowercase text "true".
            if ("true".Equals(getConfigString(prefix + "dbDebugMode")))
            {
                db.debugMode = true;
            }
            db.scriptDir = getConfigString(prefix + "dbScriptPath");
            db.connect(getConfigString(prefix + "dbConnect"), 0);
            return db;
        }

        #endregion

        #region 主要な処理系

        // select
        public ArrayList selectDb(string sql)
        {
            // If a transaction is open, the query runs on its connection and that connection stays
            // open. Otherwise a connection is opened for this call alone and closed in finally,
            // even when the query throws.
            BaseDbAccess db = activeDb;
            bool ownConnection = false;
            if (db == null)
            {
                db = connectDb();
                ownConnection = true;
            }
            ArrayList rtn;
            try
            {
                rtn = db.selectDb(sql);
            }
            finally
            {
                if (ownConnection)
                {
                    db.disconnect();
                }
            }
            return rtn;
        }

        // select
        public ArrayList selectFile(string programId, string sectionId, string param,
            Hashtable bindTbl, ArrayList colList)
        {
            // Works the same way as selectDb for connection ownership. bindTbl and colList go
            // straight to BaseDbAccess.selectFile.
            BaseDbAccess db = activeDb;
            bool ownConnection = false;
            if (db == null)
            {
                db = connectDb();
                ownConnection = true;
            }
            ArrayList rtn;
            try
            {
                rtn = db.selectFile(programId, sectionId, param, bindTbl, colList);
            }
            finally
            {
                if (ownConnection)
                {
                    db.disconnect();
                }
            }
            return rtn;
        }

        /// <summary>
        /// Passes a null column list; the shorter overload below also passes null bind values.
        /// </summary>
        public ArrayList selectFile(string programId, string sectionId, string param,
            Hashtable bindTbl)
        {
            return selectFile(programId, sectionId, param, bindTbl, null);
        }

        public ArrayList selectFile(string programId, string sectionId, string param)
        {
            return selectFile(programId, sectionId, param, null, null);
        }

        // select
        public void selectFileSet(string programId, string sectionId, string param,
            Hashtable bindTbl, DataSet ds, string srcTable)
        {
            // Fills srcTable in ds in place instead of returning rows. Connections are handled as
            // in selectDb.
            BaseDbAccess db = activeDb;
            bool ownConnection = false;
            if (db == null)
            {
                db = connectDb();
                ownConnection = true;
            }
            try
            {
                db.selectFileSet(programId, sectionId, param, bindTbl, ds, srcTable);
            }
            finally
            {
                if (ownConnection)
                {
                    db.disconnect();
                }
            }
        }

        // begin
        public bool beginTran()
        {
            // The new connection stays in activeDb until commitTran or rollbackTran. The return
            // value is the result of sending "begin transaction".
            activeDb = connectDb();
            return activeDb.execute("begin transaction");
        }

        // commit
        public void commitTran()
        {
            // Does nothing when no transaction is open. Clearing activeDb makes later select and
            // *Commit calls open their own connections again.
            if (activeDb != null)
            {
                activeDb.execute("commit");
                activeDb.disconnect();
                activeDb = null;
            }
        }

        // rollback
        public void rollbackTran()
        {
            // Mirrors commitTran but sends "rollback".
            if (activeDb != null)
            {
                activeDb.execute("rollback");
                activeDb.disconnect();
                activeDb = null;
            }
        }

        // sql
        public bool executeDb(string sql)
        {
            return executeDb(sql, null);
        }

        // sql
        public bool executeDb(string sql, Hashtable binParamMap)
        {
            // Uses activeDb directly, so it needs an open transaction; without beginTran, activeDb
            // is null and the call throws.
            return activeDb.execute(sql, binParamMap);
        }

        public bool executeFile(string programId, string sectionId, string param,
            Hashtable bindTbl)
        {
            // Same precondition as executeDb: a transaction must be open.
            return activeDb.executeFile(programId, sectionId, param, bindTbl);
        }

        public bool executeFile(string programId, string sectionId, string param)
        {
            return executeFile(programId, sectionId, param, null);
        }

        // sql(commit)
        public bool executeCommit(string sql)
        {
            return executeCommit(sql, null);
        }

        // sql(commit)
        public bool executeCommit(string sql, Hashtable binParamMap)
        {
            // No commit is sent here. With a transaction open, the statement joins it and is
            // committed or rolled back with it. Otherwise it runs on a connection of its own that
            // is closed afterwards.
            BaseDbAccess db = activeDb;
            bool ownConnection = false;
            if (db == null)
            {
                db = connectDb();
                ownConnection = true;
            }
            bool ret;
            try
            {
                ret = db.execute(sql, binParamMap);
            }
            finally
            {
                if (ownConnection)
                {
                    db.disconnect();
                }
            }
            return ret;
        }

        public bool executeFileCommit(string programId, string sectionId, string param,
            Hashtable bindTbl, Hashtable binParamMap)
        {
            BaseDbAccess db = activeDb;
            bool ownConnection = false;
            if (db == null)
            {
                db = connectDb();
                ownConnection = true;
            }
            bool ret;
            try
            {
                // A null binParamMap selects the four-argument executeFile overload.
                if (binParamMap != null)
                {
                    ret = db.executeFile(programId, sectionId, param, bindTbl, binParamMap);
                }
                else
                {
                    ret = db.executeFile(programId, sectionId, param, bindTbl);
                }
            }
            finally
            {
                if (ownConnection)
                {
                    db.disconnect();
                }
            }
            return ret;
        }

        public bool executeFileCommit(string programId, string sectionId, string param,
            Hashtable bindTbl)
        {
            return executeFileCommit(programId, sectionId, param, bindTbl, null);
        }

        public bool executeFileCommit(string programId, string sectionId, string param)
        {
            return executeFileCommit(programId, sectionId, param, null);
        }

        #endregion

        #region 基礎処理系

        // 文字列をdoubleに変更
        protected double str2double(string sValue)
        {
            double n = 0;
            // Unparsable or null text leaves n at 0, so errors are indistinguishable from a real
            // zero. Parsing follows the current culture.
            double.TryParse(sValue, out n);
            return n;
        }

        // 日付取得
        protected string getNowDate()
        {
            // Uses local time.
            return System.DateTime.Now.ToString("yyyyMMdd");
        }

        // SQL用文字列追加
        public string addSqlParam(string param, string addValue)
        {
            return BaseDbAccess.addParam(param, addValue);
        }

        // SQL用文字列のエスケープ(シングルコート)
        public string sqlString(string value)
        {
            // Doubles each single quote for a SQL literal, e.g. it's becomes it''s. A null value
            // throws.
            return value.Replace("'", "''");
        }

        // SQL用 NULL 対応
        public string sqlNullValue(string value)
        {
            // Null or empty text becomes the SQL keyword null, to be placed without quotes.
            if (value == null || "".Equals(value))
            {
                value = "null";
            }
            return value;
        }

        /// <summary>
        /// 日付妥当性チェック
        /// 年月日共にセットされているかのチェックは出来ないです。
        /// </summary>
        /// <param name="yyyy_MM_dd">yyyy/MM/dd</param>
        /// <returns></returns>
        public bool isDate(string yyyy_MM_dd)
        {
            DateTime? day = null;
            try
            {
                // DateTime.Parse follows the current culture and accepts many layouts besides
                // yyyy/MM/dd. Null or unparsable text throws, which is caught, so the method
                // returns false.
                day = DateTime.Parse(yyyy_MM_dd);
            }
            catch
            {
            }
            return day != null;
        }

        public bool isNumeric(string nValue)
        {
            double? n = null;
            try
            {
                // Follows the current culture, so text with thousands separators such as "1,000"
                // counts as numeric. Null returns false.
                n = double.Parse(nValue);
            }
            catch
            {
            }
            return n != null;
        }

        public bool checkDateParts(TextBox party, TextBox partm, TextBox partd)
        {
            string msg = null;
            TextBox focusObj = null;
            // A date left completely blank is accepted; the checks below apply only when at least
            // one part is filled.
            if (party.Text.Length == 0 && partm.Text.Length == 0 && partd.Text.Length == 0)
            {
                return true;
            }

            // The first empty part in year, month, day order gets focus and a message.
            if (party.Text.Length == 0)
            {
                msg = "KMSVCOMN_02";
                focusObj = party;
            }
            else if (partm.Text.Length == 0)
            {
                msg = "KMSVCOMN_02";
                focusObj = partm;
            }
            else if (partd.Text.Length == 0)
            {
                msg = "KMSVCOMN_02";
                focusObj = partd;
            }

            if (msg != null)
            {
                if (focusObj != null)
                {
                    focusObj.Focus();
                    MessageUtil.showMessage(msg);
                    return false;
                }
            }

            // Padding is written back into the text boxes, e.g. year "5" becomes "0005" and month
            // "3" becomes "03", before the combined date is validated.
            if (party.Text.Length < 4)
            {
                party.Text = party.Text.PadLeft(4, '0');
            }
            if (partm.Text.Length < 2)
            {
                partm.Text = partm.Text.PadLeft(2, '0');
            }
            if (partd.Text.Length < 2)
            {
                partd.Text = partd.Text.PadLeft(2, '0');
            }

            // An impossible date, such as day 31 in a 30-day month, focuses the year box whatever
            // part is wrong.
            if (!isDate(party.Text + "/" + partm.Text + "/" + partd.Text))
            {
                party.Focus();
                MessageUtil.showMessage("HMSVCOMN_02");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Required-field check: empty text focuses the box, shows a message with the caption and
        /// returns false.
        /// </summary>
        public bool checkHissu(TextBox entry, string caption)
        {
            if (entry.Text.Length == 0)
            {
                entry.Focus();
                MessageUtil.showMessage("HMSVCOMN_03", caption);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty text passes; only a non-empty value that isNumeric rejects fails.
        /// </summary>
        public bool checkNumber(TextBox entry, string caption)
        {
            if (entry.Text.Length == 0)
            {
                return true;
            }
            if (!isNumeric(entry.Text))
            {
                entry.Focus();
                MessageUtil.showMessage("HMSVCOMN_06", caption);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same rule and message as checkNumber.
        /// </summary>
        public bool checkKingaku(TextBox entry, string caption)
        {
            if (entry.Text.Length == 0)
            {
                return true;
            }
            if (!isNumeric(entry.Text))
            {
                entry.Focus();
                MessageUtil.showMessage("HMSVCOMN_06", caption);
                return false;
            }
            return true;
        }

        // 砂時計
        public void cursorWait(Form thisForm)
        {
            thisForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        }

        // 元に
        public void cursorNormal(Form thisForm)
        {
            thisForm.Cursor = System.Windows.Forms.Cursors.Default;
        }

        // バイト数を取得
        public static int lenByte(string target)
        {
            // Shift_JIS byte count: ASCII characters count 1 and full-width characters count 2,
            // e.g. "aあ" gives 3.
            return Encoding.GetEncoding("Shift_JIS").GetByteCount(target);
        }

        // 左から指定バイト数切り取り
        public static string LeftB(string stTarget, int iByteSize)
        {
            // Takes the first iByteSize bytes, decoded back to text.
            return MidB(stTarget, 1, iByteSize);
        }

        // 指定バイト切り出し
        public static string MidB(string stTarget, int iStart)
        {
            // iStart is 1-based and the rest of the string is taken, e.g. MidB("abcde", 3) gives
            // "cde". Cuts are by byte, so they can split a two-byte character, and a start outside
            // the string throws.
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            byte[] bStr = enc.GetBytes(stTarget);
            return (enc.GetString(bStr, iStart - 1, bStr.Length - iStart + 1));
        }

        // 指定バイト切り出し
        public static string MidB(string stTarget, int iStart, int iByteSize)
        {
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            byte[] bStr = enc.GetBytes(stTarget);
            // MidB("abcde", 2, 3) gives "bcd". A range beyond the byte array throws
            // ArgumentOutOfRangeException.
            return (enc.GetString(bStr, iStart - 1, iByteSize));
        }

        // 右から指定バイト数切り取り
        public static string RightB(string stTarget, int iByteSize)
        {
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            byte[] bStr = enc.GetBytes(stTarget);
            // RightB("abcde", 2) gives "de". Asking for more bytes than exist throws.
            return (enc.GetString(bStr, bStr.Length - iByteSize, iByteSize));
        }

        // Version
        public string getVersion()
        {
            // The executable's last write time serves as the version stamp, shown as " (ver.<short
            // date> <short time>)".
            FileInfo info = new FileInfo(Application.ExecutablePath);
            return " (ver." + info.LastWriteTime.ToShortDateString() + " " + info.LastWriteTime.ToShortTimeString() + ")";
        }

        // 年月日
        public string dateFormat(string yyyyMMdd)
        {
            // Only an 8-character input gets slashes after the fourth and sixth characters. Any
            // other length is returned as is.
            string rtn = yyyyMMdd;
            if (yyyyMMdd.Length == 8)
            {
                rtn = yyyyMMdd.Substring(0, 4) + "/" + yyyyMMdd.Substring(4, 2) + "/" + yyyyMMdd.Substring(6, 2);
            }
            return rtn;
        }

        // カンマ・ダブルクォーテーション・改行を含む場合はダブルクォーテーションでくくる
        private static string quoteCsvField(string fieldText)
        {
            // A carriage return alone does not trigger quoting. Inner quotes are doubled, e.g. a"b
            // becomes "a""b".
            if (fieldText.IndexOfAny(new char[] { ',', '"', '\n' }) >= 0)
            {
                return "\"" + fieldText.Replace("\"", "\"\"") + "\"";
            }
            return fieldText;
        }

        // グリッドデータ CSV出力
        protected void outputCsv(DataGridView grdList)
        {
            // The user picks the target file. Cancelling returns without writing anything or
            // showing a message.
            var dialog = new SaveFileDialog();

            dialog.Filter = "CSV形式(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.Title = "作成するファイルを指定してください";

            //ダイアログボックスを閉じる前に現在のディレクトリを復元するように
            //する
            dialog.RestoreDirectory = true;

            //既に存在するファイル名を指定したとき警告する
            //デフォルトでTrueなので指定する必要はない
            dialog.OverwritePrompt = true;

            //存在しないパスが指定されたとき警告を表示する
            //デフォルトでTrueなので指定する必要はない
            dialog.CheckPathExists = true;

            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string fileName = dialog.FileName;

            //ファイルの拡張子が指定されていない場合は".csv"を補完する
            if (!Path.HasExtension(fileName))
            {
                // A name without an extension gets ".csv", so "list" is saved as "list.csv".
                fileName += ".csv";
            }

            StreamWriter file = null;
            string rowString = "";
            string fieldText = "";

            try
            {
                // The file is written in Shift_JIS and overwritten if it already exists.
                file = new StreamWriter(fileName, false, Encoding.GetEncoding("shift-jis"));

                // 見出し
                for (int headerIndex = 0; headerIndex < grdList.ColumnCount; headerIndex++)
                {
                    fieldText = "";
                    // A null header is written as an empty field, keeping column positions
                    // aligned.
                    if (grdList.Columns[headerIndex].HeaderText != null)
                    {
                        fieldText = grdList.Columns[headerIndex].HeaderText;
                    }
                    fieldText = quoteCsvField(fieldText);
                    if (headerIndex > 0)
                    {
                        rowString += ",";
                    }
                    rowString += fieldText;
                }
                file.WriteLine(rowString);

                // 本体
                foreach (DataGridViewRow dr in grdList.Rows)
                {
                    // Rows are written in grid order using raw cell Value, not the formatted
                    // display text. A visible new-row placeholder is written as a line of empty
                    // fields.
                    rowString = "";
                    for (int colIndex = 0; colIndex < grdList.ColumnCount; colIndex++)
                    {
                        fieldText = "";
                        if (dr.Cells[colIndex].Value != null)
                        {
                            fieldText = dr.Cells[colIndex].Value.ToString();
                        }
                        fieldText = quoteCsvField(fieldText);
                        if (colIndex > 0)
                        {
                            rowString += ",";
                        }
                        rowString += fieldText;
                    }
                    file.WriteLine(rowString);
                }
                file.Flush();
                // file is cleared after closing so the finally block does not close it a second
                // time. The finally block closes it only when writing failed part way.
                file.Close(); file = null;

                MessageUtil.showMessage("ROSVCOMN_15", "CSV出力");
            }
            catch (Exception ie)
            {
                throw ie;
            }
            finally
            {
                if (file != null)
                {
                    file.Close(); file = null;
                }
            }
        }

        // ログ出力
        public void logOutput(string detail)
        {
            // Writes the full text to the log file first; only the database copy is shortened.
            Logger.outputLog(detail);

            var d = detail;
            // The cut is made before quotes are escaped, so the stored text can exceed 256
            // characters when it contains quotes.
            if (d.Length > 256)
            {
                d = d.Substring(0, 256);
            }

            var param = "";
            param = addSqlParam(param, nowBatchNo.ToString());
            param = addSqlParam(param, sqlString(d));
            // Runs inside the open transaction if there is one; otherwise it uses its own
            // connection.
            executeFileCommit(PRG_ID, "logOutput", param);
        }

        // ホストの名称を取得します。
        public string getDsnName()
        {
            string rtn = "";
            // Resolves the local host name to its addresses and reverse-looks-up each one. The
            // resulting names are concatenated with no separator, and a lookup failure throws.
            IPHostEntry hostEntry = Dns.Resolve(Dns.GetHostName());
            foreach (var address in hostEntry.AddressList)
            {
                rtn += Dns.GetHostByAddress(address).HostName;
            }
            return rtn;
        }

        // 日付計算
        public string getAddDate(string yyyyMMdd, int addValue)
        {
            // Input must be yyyyMMdd. dateFormat inserts the slashes, and the result is parsed
            // with the current culture, so other layouts may throw.
            return DateTime.Parse(dateFormat(yyyyMMdd)).AddDays(addValue).ToString("yyyyMMdd");
        }

        // 月計算
        public string getAddMonth(string yyyyMMdd, int addValue)
        {
            // AddMonths clamps to the month's end, so adding one month to the 31st gives the last
            // day of a shorter month.
            return DateTime.Parse(dateFormat(yyyyMMdd)).AddMonths(addValue).ToString("yyyyMMdd");
        }

        // null を空文字に変換
        public string getNullString(object oValue)
        {
            // Null gives "", and any other object gives its ToString.
            String rtn = "";
            if (oValue != null)
            {
                rtn = oValue.ToString();
            }
            return rtn;
        }
        #endregion
    }
}
