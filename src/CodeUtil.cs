/*
 * Looks up rows of a general-purpose code table through DbUtil and returns them as whole rows,
 * names or single field values. Rows are keyed either by a division code alone or by a division
 * plus a parent code. The table and column names live in static fields that the static constructor
 * overwrites from the "@CodeTable" section of the database config, so every query depends on that
 * step. Query results become SortedLists keyed by code. When GlobalInf.codelistCache is on, they
 * are kept in kbnMap until one of the clear methods drops them.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
	/// <summary>
	/// CodeUtil の概要の説明です。
	/// </summary>
	public abstract class CodeUtil
	{

		/// <summary>
		/// Cache of loaded code maps: plain division keys come from the one-argument getCodeMap and
		/// "division/parent" keys from getPairCode, so both kinds share this one table.
		/// </summary>
		private static Hashtable kbnMap = new Hashtable();

		public static string id_v_hanyo_all = "v_hanyo_all";
		public static string id_han_kbn = "han_kbn";
		public static string id_han_cd = "han_cd";
		public static string id_p_han_cd = "p_han_cd";
		public static string id_c_han_cd = "c_han_cd";
		public static string id_han_nm = "han_nm";
		/// <summary>
		/// These optional ids stay empty unless the config section names them.
		/// </summary>
		public static string id_sort_key = "";
		public static string id_mst_cd = "";
		public static string id_mst_size = "";
		public static string id_mst_height = "";
		public static string id_mst_font = "";
		public static string id_monitor_cd = "";
		public static string id_monitor_config = "";
		public static string id_strings_mst_cd = "";
		public static string id_strings_han_cd = "";
		public static string id_configs_mst_cd = "";
		public static string id_config_db_release_han_cd = "";

		static CodeUtil()
		{
			// Any failure while reading the config is swallowed, leaving the fields already
			// assigned as they are and the defaults for the rest.
			try
			{
				// DBの共通コード設定を取得
				SortedList map = ConfigUtil.getDbConfig("@CodeTable");
				if(map==null)
				{
					return;
				}

				// The six core names are read unconditionally; a key absent from the section
				// yields null here, not the default.
				id_v_hanyo_all = (string)map["v_hanyo_all"];
				id_han_kbn	= (string)map["han_kbn"];
				id_han_cd	= (string)map["han_cd"];
				id_p_han_cd	= (string)map["p_han_cd"];
				id_c_han_cd	= (string)map["c_han_cd"];
				id_han_nm	= (string)map["han_nm"];

				// 下記はシステム毎で必要なときのみ設定してください。
				if(map.ContainsKey("sort_key"))
				{
					id_sort_key =(string)map["sort_key"];
				}
				if(map.ContainsKey("mst_cd"))
				{
					id_mst_cd =(string)map["mst_cd"];
				}
				if(map.ContainsKey("mst_size"))
				{
					id_mst_size =(string)map["mst_size"];
				}
				if(map.ContainsKey("mst_height"))
				{
					id_mst_height =(string)map["mst_height"];
				}
				if(map.ContainsKey("mst_font"))
				{
					id_mst_font =(string)map["mst_font"];
				}
				if(map.ContainsKey("monitor_cd"))
				{
					id_monitor_cd =(string)map["monitor_cd"];
				}
				if(map.ContainsKey("monitor_config"))
				{
					id_monitor_config =(string)map["monitor_config"];
				}
				if(map.ContainsKey("strings_mst_cd"))
				{
					id_strings_mst_cd =(string)map["strings_mst_cd"];
				}
				if(map.ContainsKey("strings_han_cd"))
				{
					id_strings_han_cd =(string)map["strings_han_cd"];
				}
				if(map.ContainsKey("configs_mst_cd"))
				{
					id_configs_mst_cd =(string)map["configs_mst_cd"];
				}
				if(map.ContainsKey("config_db_release_han_cd"))
				{
					id_config_db_release_han_cd =(string)map["config_db_release_han_cd"];
				}
				bool cache = GlobalInf.codelistCache;
			}
			catch (Exception)
			{
			}
		}
	

		// 全てのコードマップをクリア
		public static void clearAll()
		{
			kbnMap.Clear();
		}
		// 指定された区分のデータのコードマップをクリア
		public static void clearCash( string hanKbn)
		{
			if(kbnMap.ContainsKey(hanKbn))
			{
				kbnMap.Remove(hanKbn);
			}
		}

		// 指定された区分のデータのコードマップをクリア
		public static void clearCash( string hanKbn ,string pHanCd)
		{
			// Builds the same "division/parent" key that the two-argument getCodeMap caches under,
			// so only that cache entry is removed.
			string key = getPairCode(hanKbn,pHanCd);

			if(kbnMap.ContainsKey(key))
			{
				kbnMap.Remove(key);
			}
		}

		// SQL文字列リテラル用にシングルクォートをエスケープ
		private static string escapeSql(string value)
		{
			if(value == null)
			{
				return value;
			}
			// Doubling each quote keeps the value inside the quoted literal, e.g. O'Neil becomes
			// O''Neil.
			return value.Replace("'", "''");
		}

		// 指定された区分のデータのコードマップを返却
		public static SortedList getCodeMap( string hanKbn)
		{
			SortedList codeMap = new SortedList();

			// On a cache miss all rows of the division are fetched and keyed by their code column;
			// SortedList.Add throws if two rows share a code.
			if(!kbnMap.ContainsKey(hanKbn))
			{
				string query = 
					"select * from " + id_v_hanyo_all  + " where " + 
					id_han_kbn +" = '" + escapeSql(hanKbn) + "'";

				ArrayList list = DbUtil.selectDb(query);
				
				foreach( Hashtable row in list )
				{
					codeMap.Add(row[id_han_cd],row);
				}

				// With caching off nothing is stored, so every call runs the query again.
				if(GlobalInf.codelistCache)
				{
					kbnMap.Add(hanKbn,codeMap);
				}
			}
			else
			{
				codeMap = (SortedList)kbnMap[hanKbn];
			}
			return codeMap;
		}

		public static SortedList getCodeMap( string hanKbn ,string pHanCd)
		{
			SortedList codeMap = new SortedList();

			string key = getPairCode(hanKbn,pHanCd);

			// Rows here are keyed by the child code column, not the plain code column, which is
			// why the getObject, getName and getValue overloads taking a parent code look up hanCd
			// as a child code.
			if(!kbnMap.ContainsKey(key))
			{
				string query = 
					"select * from " + id_v_hanyo_all  + " where " + 
					id_han_kbn +" = '" + escapeSql(hanKbn) + "' and " +
					id_p_han_cd +" = '" + escapeSql(pHanCd) + "'";

				ArrayList list = DbUtil.selectDb(query);
				foreach( Hashtable row in list )
				{
					codeMap.Add(row[id_c_han_cd],row);

				}
				if(GlobalInf.codelistCache)
				{
					kbnMap.Add(key,codeMap);
				}
			}
			else
			{
				codeMap = (SortedList)kbnMap[key];
			}
			return codeMap;
		}
		// 指定された区分+ｺｰﾄﾞのデータのをハッシュ変数で返却
		public static Hashtable getObject( string hanKbn ,string hanCd)
		{
			Hashtable data = null;

			SortedList codeMap = null;

			codeMap =  getCodeMap(hanKbn);
			
			if( codeMap.ContainsKey(hanCd))
			{
				data = (Hashtable)codeMap[hanCd];
			}

			return data;
		}

		/// <summary>
		/// For division "A1" and parent "10" the key is "A1/10".
		/// </summary>
		private static string getPairCode(string hanKbn ,string pHanCd)
		{
			return hanKbn + "/" + pHanCd;
		}

		// 指定された区分+ｺｰﾄﾞのデータのをハッシュ変数で返却
		public static Hashtable getObject( string hanKbn ,string hanCd ,string pHanCd)
		{
			Hashtable data = null;

			SortedList codeMap = null;

			codeMap =  getCodeMap(hanKbn,pHanCd);

			if( codeMap.ContainsKey(hanCd))
			{
				data = (Hashtable)codeMap[hanCd];
			}
			return data;
		}
		// 指定された区分+ｺｰﾄﾞの名称を取得
		public static string getName( string hanKbn ,string hanCd)
		{
			// An unknown division or code yields an empty string rather than null.
			string val = string.Empty;

			Hashtable data = getObject (hanKbn, hanCd);

			if(data != null)
			{
				val = data[id_han_nm].ToString();
			}
			return val;
		}
		// 指定された親区分+親ｺｰﾄﾞで子供の区分+ｺｰﾄﾞの名称を取得
		public static string getName( string hanKbn ,string hanCd ,string pHanCd)
		{
			string val = string.Empty;

			Hashtable data = getObject (hanKbn, hanCd, pHanCd);

			if(data != null)
			{
				val = data[id_han_nm].ToString();
			}
			return val;
		}

		// 指定された区分+ｺｰﾄﾞの指定されたフィールドの値を取得
		public static string getValue( string hanKbn ,string hanCd,string fieldId)
		{
			string val = string.Empty;

			Hashtable data = getObject (hanKbn, hanCd);

			// fieldId is any column name of the view, and the row's value is converted with
			// ToString.
			if(data != null)
			{
				val = data[fieldId].ToString();
			}
			return val;
		}

		// 指定された親区分+親ｺｰﾄﾞで子供の区分+ｺｰﾄﾞの指定されたフィールドの値を取得
		public static string getValue( string hanKbn ,string hanCd , string pHanCd,string fieldId)
		{
			string val = string.Empty;

			Hashtable data = getObject (hanKbn, hanCd, pHanCd);

			if(data != null)
			{
				val = data[fieldId].ToString();
			}
			return val;
		}
	}
}
