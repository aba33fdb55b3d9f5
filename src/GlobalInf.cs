/*
 * Holds application-wide display and behavior settings as static fields. The static constructor
 * fills them once, first from the "System" global config and then from the custom config, whose
 * values win. A missing key leaves the field at its initializer. Any exception during loading is
 * swallowed, so keys read before a bad value keep their new values while later ones stay at
 * defaults. It also builds the color and mask tables, which getSystemColor and getCustomMask read
 * by lowercase name.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;


namespace torrelio
{
	/// <summary>
	/// GlobalInf の概要の説明です。
	/// </summary>
	public class GlobalInf
	{
		public static string   CONST_SYSTEM_NAME = "";
		public static bool   date6mode = false;	
		public static bool   dateFmtMode = false;

		public static bool   gridBorderColorFlg = false;
		public static bool   gridLockColorFlg = false;
		public static bool   gridColumnResize = true;

		public static string gridDefaultLockColor = "";

		public static bool   cursormovemode = false;

		public static bool   searchdownkey = true;

		public static string   changedtitledisp = "";

		public static bool   multilineblock = false;

		public static Color   gridBorderColor = SystemColors.ControlLight;
		public static Color   gridLockColor = SystemColors.ControlLight;

		public static bool   manualchangemode = false;

		public static bool   formfixedmode = false;

		public static bool   multimonitorControl = false;

		public static bool   codelistCache = true;

		public static bool   bindChildrenChangeOnly = false;

		public static bool   numberStrict = false;
		public static bool   checkInputNeed = false;
		public static bool   checkInputCodelist = false;

		public static bool   autoFocusButton = true;

		public static bool   formviewid = true;
		public static bool   formviewdb = false;
		public static string   dbconninfo = "";

		private static Hashtable colorMap = null;
		private static Hashtable maskMap = null;

		#region　GlobalInf()メソッド　　----　初期処理  ----
		/// <summary>
		/// Runs once, on first use of GlobalInf. Because the custom config is loaded second, it
		/// overrides the same keys from the base config.
		/// </summary>
		static GlobalInf()
		{
			try
			{
				SortedList config = ConfigUtil.getGlobalConfig("System" );
				if (config == null)
				{
					// Without a System config every field keeps its initializer and
					// CONST_SYSTEM_NAME stays "".
					return;
				}

				CONST_SYSTEM_NAME = (String) config["name"];

				loadConfigTbl(config);

				SortedList customtable = ConfigUtil.getGlobalCustomConfig("System" );
				if (customtable.Count > 0)
				{
					loadConfigTbl(customtable);
				}
			}
			catch (Exception)
			{
				//load error.
			}
		}
		#endregion

		#region loadConfigTbl()メソッド
		/// <summary>
		/// Boolean entries go through bool.Parse, which accepts "true" or "false" in any case. Any
		/// other text throws, which stops the remaining keys from loading.
		/// </summary>
		private static void loadConfigTbl(SortedList config)
		{
			if (config.ContainsKey("date6mode")) 
			{
				date6mode = bool.Parse((string) config["date6mode"]);
			}

			if (config.ContainsKey("datefmtmode")) 
			{
				dateFmtMode = bool.Parse((string) config["datefmtmode"]);
			}

			if (config.ContainsKey("cursormovemode")) 
			{
				cursormovemode = bool.Parse((string) config["cursormovemode"]);
			}

			if (config.ContainsKey("searchdownkey")) 
			{
				searchdownkey = bool.Parse((string) config["searchdownkey"]);
			}

			if (config.ContainsKey("changedtitledisp")) 
			{
				changedtitledisp = (string) config["changedtitledisp"];
			}

			if (config.ContainsKey("multilineblock")) 
			{
				multilineblock = bool.Parse((string) config["multilineblock"]);
				//--2005/12/21 us3で優先させる 
				string us3ml = ConfigUtil.getAppConfig("multilineblock");
				// Only when the System config has the key does the application setting
				// "multilineblock" override it: "1" means true and any other non-empty value means
				// false.
				if (!string.IsNullOrEmpty(us3ml))
				{
					multilineblock = "1".Equals(us3ml);
				}
			}
			
			if (config.ContainsKey("grid.border")) 
			{
				string grid_border = (string) config["grid.border"];
				// Expects "R,G,B", for example "192,192,192". Fewer than three parts, non-numbers
				// or values outside 0-255 throw.
				string[] rgb = grid_border.Split(new char[]{','});

				// The flag records that a border color was configured, separately from the default
				// value.
				gridBorderColorFlg = true;
				gridBorderColor = Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
			}

			//ロック時のセルデフォルトカラー
			if (config.ContainsKey("grid.default.lock")) 
			{
				string grid_lock = (string) config["grid.default.lock"];
				string[] rgb = grid_lock.Split(new char[]{','});

				gridLockColorFlg = true;
				gridLockColor = Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
			}

			if (config.ContainsKey("manualchangemode")) 
			{
				manualchangemode = bool.Parse((string) config["manualchangemode"]);
			}

			if (config.ContainsKey("grid.column.resize")) 
			{
				gridColumnResize = bool.Parse((string) config["grid.column.resize"]);
			}

			if (config.ContainsKey("formfixedmode")) 
			{
				formfixedmode = bool.Parse((string) config["formfixedmode"]);
			}

			if (config.ContainsKey("colortable"))
			{
				//テーブルに登録されているカラー名称列挙を取りだしてロード
				string colorStr = (String) config["colortable"];
				if (!string.IsNullOrEmpty(colorStr))
				{
					// colortable lists names separated by commas, with no trimming. A name is
					// loaded only if a matching "color.<name>" entry exists: colortable "warn"
					// with color.warn "255,0,0" gives colorMap["warn"] = red. getSystemColor
					// lowercases its id, so only lowercase names here can be found.
					string[] colorName = colorStr.Split(new char[]{','});
					foreach (String name in colorName)
					{
						string key = "color." + name;
						if (!config.ContainsKey(key))
							continue;
						string rgbStr = (String) config[key];
						string[] rgb = rgbStr.Split(new char[]{','});

						if (colorMap == null) 
							colorMap = new System.Collections.Hashtable();
						colorMap[name] = Color.FromArgb(int.Parse(rgb[0]), int.Parse(rgb[1]), int.Parse(rgb[2]));
					}
				}
			}

			if (config.ContainsKey("multimonitor.control")) 
			{
				multimonitorControl = bool.Parse((string) config["multimonitor.control"]);
			}

			if (config.ContainsKey("codelist.cache"))
			{
				codelistCache = bool.Parse((string) config["codelist.cache"]);
			}

			if (config.ContainsKey("bind.children.change.only"))
			{
				bindChildrenChangeOnly = bool.Parse((string) config["bind.children.change.only"]);
			}
 
			if (config.ContainsKey("number.strict"))
			{
				numberStrict = bool.Parse((string) config["number.strict"]);
			}

			if (config.ContainsKey("check.input.need"))
			{
				checkInputNeed = bool.Parse((string) config["check.input.need"]);
			}

			if (config.ContainsKey("check.input.codelist"))
			{
				checkInputCodelist = bool.Parse((string) config["check.input.codelist"]);
			}

			if (config.ContainsKey("autofocus.button"))
			{
				autoFocusButton = bool.Parse((string) config["autofocus.button"]);
			}

			if (config.ContainsKey("form.view.id"))
			{
				formviewid = bool.Parse((string) config["form.view.id"]);
			}

			if (config.ContainsKey("form.view.db"))
			{
				formviewdb = bool.Parse((string) config["form.view.db"]);
				// Builds the "server/database" key of the current connection string. It compares
				// that key with the release key from the code table, or, if that is empty, from
				// "db.release.key". When the two differ, the key is kept in brackets for display.
				if (formviewdb)
				{
					//接続先が本番環境でなければ、接続先情報を表示する
					string connKey = getDbConnKey(ConfigUtil.getAppConfig("dbConnect"));
					string releaseKey = CodeUtil.getName(CodeUtil.id_configs_mst_cd, CodeUtil.id_config_db_release_han_cd);
					if (string.IsNullOrEmpty(releaseKey))
					{
						releaseKey = (string) config["db.release.key"];
					}
					// connKey is never null. If both release sources are missing, releaseKey is
					// null and the key is always shown.
					if (!connKey.Equals(releaseKey))
					{
						dbconninfo = "[" + connKey + "]";
					}
				}
			}

			if (config.ContainsKey("masktable"))
			{
				//テーブルに登録されているマスク名称列挙を取りだしてロード
				string maskStr = (String) config["masktable"];
				if (!string.IsNullOrEmpty(maskStr))
				{
					string[] maskName = maskStr.Split(new char[]{','});
					// Like colortable: each comma-separated name needs a "mask.custom.<name>"
					// entry, and the mask text is stored as is.
					foreach (String name in maskName)
					{
						string key = "mask.custom." + name;
						if (!config.ContainsKey(key))
							continue;
						string mask_str = (string) config[key];

						if (maskMap == null) 
							maskMap = new System.Collections.Hashtable();
						maskMap[name] = mask_str;
					}
				}
			}

		}
		#endregion

		#region getDbConnKey()メソッド  ----　接続文字列からサーバ名/データベース名を取得します ----
		/// <summary>
		/// Splits on ';' and then on '=', matching the names Server, Host and Database with case
		/// sensitivity. "Server=db1;Database=sales;User Id=u" gives "db1/sales". Missing parts stay
		/// empty, a value containing '=' is cut at that '=', and any error returns what was found
		/// so far.
		/// </summary>
		private static string getDbConnKey(string sValue)
		{
			string server = "";
			string database = "";
			try
			{
				foreach (string item in sValue.Split(new char[]{';'}))
				{
					string[] pair = item.Split(new char[]{'='});
					if ("Server".Equals(pair[0]) || "Host".Equals(pair[0]))
					{
						server = pair[1];
					}
					else if ("Database".Equals(pair[0]))
					{
						database = pair[1];
					}
				}
			}
			catch
			{
			}
			return server + "/" + database;
		}
		#endregion

		#region　　getSystemColor()メソッド  ----　システムカラー取得を行います ----
		public static Color getSystemColor(string id)
		{
			try
			{
				// A missing name gives null, and unboxing null to Color throws, as does a null
				// colorMap. Either way the message is shown and the exception rethrown.
				return (Color) colorMap[id.ToLower()];
			}
			catch
			{
				MessageUtil.showMessage("HMSVCOMN_99" , new string[]{"未定義[" + id.ToLower() + "]"});
				throw;
			}
		}
		#endregion

		#region　　getCustomMask()メソッド  ----　カスタムマスク取得を行います ----
		public static string getCustomMask(string id)
		{
			try
			{
				// A missing name raises ArgumentException, and a null maskMap throws too. In both
				// cases the message is shown and the exception rethrown.
				if (!maskMap.ContainsKey(id.ToLower()))
					throw new ArgumentException(id);
				return (String) maskMap[id.ToLower()];
			}
			catch
			{
				MessageUtil.showMessage("HMSVCOMN_99" , new string[]{"未定義[" + id.ToLower() + "]"});
				throw;
			}
		}
		#endregion

	}
}
