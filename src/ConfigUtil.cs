/*
 * Reads Shift-JIS text config files made of [section] headers and key=value lines, and serves one
 * section at a time as a SortedList. Each file is parsed once, on its first request, into one of
 * four caches picked by the public getter. It stays cached until clearAll empties all four. The
 * file path is the configPath app setting followed by the map id and ".conf".
 */
using System;
using System.IO; 
using System.Text; 
using System.Collections;
using System.Configuration;
using System.Data;
using System.Windows.Forms;

namespace torrelio
{
	/// <summary>
	/// ConfigUtil の概要の説明です。
	/// </summary>
	public abstract class ConfigUtil
	{
		public const string CONFIG_FORM = "Form";

		private static  Hashtable globalMap = new Hashtable();
		private static  Hashtable formMap = new Hashtable();
		private static  Hashtable stringsMap = new Hashtable();
		private static  Hashtable printMap = new Hashtable();

		public static void clearAll()
		{
			globalMap.Clear();
			formMap.Clear();
			stringsMap.Clear();
			printMap.Clear();
		}
				 
		public static string getAppConfig(string key)
		{
			AppSettingsReader settingsReader =
				new AppSettingsReader();

			string val = "";
			try
			{
				// A missing key or a failed read leaves the empty string as the result.
				val = (string)settingsReader.GetValue(key,typeof(string)); 
			}
			catch (Exception )
			{
			}
			
			return val;
		}

		private static SortedList loadFile(string fileName , bool allowNoFile)
		{
			SortedList map = new SortedList();

			// A missing optional file yields an empty map, which the caller caches like a loaded
			// one.
			if(allowNoFile)
			{
				if(!File.Exists(fileName))
				{
					// ファイル自体がない場合は、空を返却
					return map;
				}
			}


			string section = string.Empty;

			StreamReader sr = null;
			
			try
			{

				sr = new System.IO.StreamReader(fileName , Encoding.GetEncoding("shift-jis"));

				while (sr.Peek() > -1)
				{
					string line  = sr.ReadLine().Trim();

					if(string.Empty.Equals(line))
					{
						continue;
					}

					if(line.IndexOf("#")==0)
					{
						// 行の頭が # はコメント行
						continue;
					}

					// A header must start with "[" and end with "]", so "[Form]" opens section
					// "Form". A repeated header makes Add throw, and the exception leaves
					// loadFile.
					if(line.IndexOf("[")==0  && line.IndexOf("]")==line.Length-1)
					{
						// 行の頭が [ は MAPの開始
						section = line.Substring(1,line.Length-2);
						map.Add(section , new SortedList());
						continue;
					}

					// Lines before the first header belong to no section and are dropped.
					if(string.Empty.Equals(section))
					{
						continue;
					}

					SortedList row = (SortedList)map[section];
					
					// Only the first '=' splits key and value, so "a=b=c" stores "b=c".
					string [] items = line.Split("=".ToCharArray(), 2);
					// A repeated key only raises a message box and keeps the first value; a line
					// without "=" also raises one and stores an empty value.
					if(! row.ContainsKey(items[0].Trim()))
					{
						if(items.Length < 2)
						{
							MessageBox.Show(fileName + ":" + section + ":右辺なし " +items[0].Trim() );
							row.Add(items[0].Trim(),"");
						}
						else
						{
							row.Add(items[0].Trim(),items[1].Trim());
						}
					}
					else
					{
						MessageBox.Show(fileName + ":" + section + ":重複 " +items[0].Trim() );
					}
				}

				if(sr!= null)
				{
					try
					{
						sr.Close();
						sr = null;
					}
					catch (Exception )
					{
					}
				}

			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				if(sr!= null)
				{
					try
					{
						sr.Close();
						sr = null;
					}
					catch (Exception )
					{
					}
				}
			}


			return map;
		}

		private static SortedList getConfigList(Hashtable mapInfo , string mapId , string sectionId)
		{
			return getConfigList(mapInfo,mapId,sectionId,false);
		}


		private static SortedList getConfigList(Hashtable mapInfo , string mapId , string sectionId,bool allowNoFile)
		{
			SortedList sectionMap = null;
			SortedList fileMap = null;

			if( mapInfo.ContainsKey(mapId))
			{
				fileMap = (SortedList)mapInfo[mapId];
			}
			else
			{
				string fileName = getAppConfig("configPath") + mapId + ".conf";

				fileMap = loadFile(fileName,allowNoFile);
				mapInfo.Add(mapId,fileMap);
			}

			// Null is returned when the file has no such section.
			if( fileMap.ContainsKey(sectionId))
			{
				sectionMap = (SortedList)fileMap[sectionId];
			}

			return sectionMap;
		}

		public static SortedList getGlobalConfig(string catId)
		{
			return getConfigList(globalMap , "global" , catId);
		}

		public static SortedList getGlobalCustomConfig(string catId)
		{
			// Passing true lets this file and the strings files be absent without an exception.
			return getConfigList(globalMap , "global_custom" , catId ,true);
		}



		public static SortedList getDbConfig(string tableId)
		{
			return getConfigList(globalMap , "database" , tableId);
		}

		public static SortedList getFormConfig(string formId ,string objectId) 
		{
			return getConfigList(formMap , formId , objectId);
		}

		public static SortedList getStringsConfig(string fileId , string catId)
		{
			return getConfigList(stringsMap , fileId , catId ,true);
		}

		public static SortedList getPrintConfig(string pid) 
		{
			// Print settings always come from the "Print" section of the file named by pid.
			return getConfigList(printMap , pid , "Print");
		}
	}
}
