using System;
using System.Collections;
namespace torrelio{
	/// <summary>
	/// データベースユーティリティ（静的関数）
	/// </summary>
	public abstract class DbUtil{
		// データベースへの接続
		private static DbAccess connectDb(){
			
			// DB接続を行う
			DbAccess dbCon = new DbAccess(ConfigUtil.getAppConfig("dbLogPath"));
						
			if("true".Equals(ConfigUtil.getAppConfig("dbDebugMode"))){
				// Only the exact lowercase string "true" turns debug mode on; any other value or a
				// missing setting leaves it off.
				dbCon.debugMode = true;
			}
			dbCon.scriptDir = ConfigUtil.getAppConfig("dbScriptPath");
			// Every call opens a fresh connection from the app config; nothing is pooled or shared
			// between calls.
			dbCon.connect(ConfigUtil.getAppConfig("dbConnect")
				,0);
			
			return dbCon;
		}
		
		/// <summary>
		/// データベースに対してSELECT文を実行し、取得したレコードを返す
		/// </summary>
		/// <param name="sql">SQL文</param>
		/// <returns>取得したレコードリスト、ヌル=エラー</returns>
		public static ArrayList selectDb(string sql){
			
			DbAccess dbCon = connectDb();
			// finally disconnects even when the query throws.
			try{
				return dbCon.selectDb(sql);
			}finally{
				dbCon.disconnect();
			}
		}
		
		/// <summary>
		/// Object型で取得したデータの値を比較用文字列に変換して返します
		/// </summary>
		/// <param name="iValue">Object型で取得したデータ</param>
		/// <returns>比較用文字列</returns>
		public static string getDbString(object iValue){
			
			string ret = string.Empty;
			if(iValue != null){
				// TrimEnd drops trailing padding so fixed-width values compare with plain text;
				// null gives "".
				ret = iValue.ToString().TrimEnd();			
			}
			return ret;
		}

		/// <summary>
		/// Object型で取得したデータの値を比較用文字列に変換して返します(トリムしない)
		/// </summary>
		/// <param name="iValue">Object型で取得したデータ</param>
		/// <returns>比較用文字列</returns>
		public static string getDbStringNoTrim(object iValue){
			
			string ret = string.Empty;
			if(iValue != null){
				ret = iValue.ToString();			
			}
			return ret;
		}


		/// <summary>
		/// SQLに渡す文字列の整形を行います
		/// エスケープ文字を付加します
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string sqlString(string value){
			// Doubles single quotes for use inside a quoted SQL literal, e.g. O'Neil becomes
			// O''Neil. value must not be null.
			return value.Replace("'","''");
		}

		/// <summary>
		/// SQLに渡す値がヌルのとき,"null"を返します
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string sqlNullValue(string value){
			
			// Empty string counts as null; both give the unquoted literal null, and other values
			// come back unchanged.
			if(value == null || "".Equals(value)){value = "null";}
			return value;
		}
		/// <summary>
		/// 複数条件検索のときの検索条件文字列を仮想テーブルを使用して作成する
		/// </summary>
		/// <param name="state">条件の文法
		/// (ex)customer c
		/// (ex)customer
		/// </param>
		/// <param name="sWords">検索キーワード文字列</param>
		/// <returns>状態後方に続く部分</returns>
		public static string getMultiWorkCondition(string state, string sWords){
			return getMultiWorkCondition(state, sWords, "%KEY%");
		}
		/// <summary>
		/// 複数条件検索のときの検索条件文字列を仮想テーブルを使用して作成する
		/// </summary>
		/// <param name="state">条件の文法
		/// (ex)customer c
		/// (ex)customer
		/// </param>
		/// <param name="sWords">検索キーワード文字列</param>
		/// <param name="replaceKey">stateで指定するキーの文字列（既定値は"%KEY%"）</param>
		/// <returns></returns>
		public static string getMultiWorkCondition(string state, string sWords, string replaceKey){
			
			string wkCond = "";
		
			//キーワードごとに条件を連結
			foreach(string word in sWords.Split(' ')){
				// Consecutive spaces give empty entries; skipping them keeps " and " from being
				// emitted twice. Only the half-width space separates words.
				if(string.Empty.Equals(word)){continue;}
			
				if(!string.Empty.Equals(wkCond)){wkCond += " and ";}
				// Each word is quote-escaped and replaces every replaceKey in state; words are
				// joined with " and ". With state "name like '%%KEY%%'" and sWords "a b", the
				// result is "name like '%a%' and name like '%b%'". Blank sWords returns "".
				wkCond += state.Replace(replaceKey,sqlString(word));
			
			}	
			return wkCond;
		}
		/// <summary>
		/// データベースに対してINSERT,DELETE,UPDATE文を実行します
		/// </summary>
		/// <param name="sql">SQL文</param>
		/// <returns>成功=true/失敗=false</returns>
		public static bool updateDb(string sql){
			
			DbAccess dbCon = connectDb();
			try{
				return dbCon.execute(sql);
			}finally{
				dbCon.disconnect();
			}

		}
	}
}
