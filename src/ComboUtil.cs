/*
 * Fills WinForms combo boxes with display text while hiding each item's key in the same string,
 * and selects or reads items by that key.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace torrelio
{
	using System;

	/// <summary>
	/// ComboUtil の概要の説明です。
	/// </summary>
	public abstract class ComboUtil
	{

		private static string getKeyValue(string dispValue)
		{
			string[] vals = dispValue.Split(new string[]{"\b"}, StringSplitOptions.None);
			return vals[1];
		}

		private static void addItem ( ComboBox list , string keyValue , string dispValue)
		{
			// Padding the text to 100 characters pushes the key after the backspace separator out
			// of view, e.g. "Sales" plus 95 spaces then "\b01"; getKeyValue splits on that
			// separator and takes the part after it.
			string val = dispValue.PadRight(100) + "\b" + keyValue;
			list.Items.Add(val);
		}

		public static void setValue(ComboBox list ,string keyValue)
		{
			int index = -1;
			int i = 0;

			foreach (string val in list.Items)
			{
				if(keyValue.Equals(getKeyValue(val)))
				{
					index = i;
					break;
				}
				i++;
			}
			// If no item carries the key the index stays -1, which clears the selection.
			list.SelectedIndex = index;
		}

		public static string getValue(ComboBox list)
		{
			string key="";
			if(list.SelectedIndex >=0)
			{
				key=getKeyValue(list.Items[list.SelectedIndex].ToString());
			}
			return key;
		}

		private const string PRG_ID ="ComboUtil";

		public static void bumonList(ComboBox list, bool isBlank , BaseLogic logic) 
		{
			list.Items.Clear();
			ArrayList dbList = logic.selectFile(PRG_ID , "bumonList" , "");

			// The optional blank entry has an empty key and goes first, before the query rows.
			if(isBlank == true)
			{
				addItem(list , "" , "");  
			}

			foreach (Hashtable row in dbList)
			{
				addItem(list , row["bumon_cd"].ToString() , row["bumon_hyoji"].ToString());  
			}
		}

		public static void opeList(ComboBox list, bool isBlank , BaseLogic logic) 
		{
			list.Items.Clear();
			ArrayList dbList = logic.selectFile(PRG_ID , "opeList" , "");

			if(isBlank == true)
			{
				addItem(list , "" , "");  
			}

			foreach (Hashtable row in dbList)
			{
				addItem(list , row["ope_kind"].ToString() , row["ope_kind_nm"].ToString());  
			}
		}
	  }
}
