/*
 * Serves fixed strings from the "@Default" section of a strings config, whose name comes from the
 * code table, or "strings" if that is empty. The map loads once in the static constructor. A load
 * error leaves it null, so every lookup then returns null.
 */
using System;
using System.Collections;

namespace torrelio
{
	/// <summary>
	/// StringUtil の概要の説明です。
	/// </summary>
	public class StringUtil
	{

		#region 　変数領域
		private static SortedList defaultMap = null;
		#endregion

		#region　StringUtil()メソッド　　----　初期処理  ----
		static StringUtil()
		{
			try
			{
				// ＤＢアクセスを行い、テーブルから設定ファイル名称を取得
				string nameHan = CodeUtil.getName(CodeUtil.id_strings_mst_cd, CodeUtil.id_strings_han_cd);
				if (string.IsNullOrEmpty(nameHan))
				{
					nameHan = "strings";
				}
				defaultMap = ConfigUtil.getStringsConfig(nameHan, "@Default" );
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region　getString()メソッド：固定文字列の取得
		public static string getString(string sKey)
		{
			// Returns null both when nothing was loaded and when the key is absent.
			if (defaultMap != null)
			{
				if (defaultMap.ContainsKey(sKey))
				{
					return (string) defaultMap[sKey];
				}
			}
			return null;
		}
		#endregion

		#region　getPrgTitle()メソッド：プログラム名称を取得
		/// <summary>
		/// Program titles are stored under "_prg." plus the id, so id "A01" reads "_prg.A01".
		/// </summary>
		public static string getPrgTitle(string id)
		{
			return getString("_prg." + id);
		}
		#endregion

	}
}
