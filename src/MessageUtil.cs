/*
 * Shows message boxes built from a table of message ids that the static constructor loads once
 * from the global "Message" config. An entry is "type,text[,defaultButton]", where E, I, Q or Y
 * picks the buttons and icon and {0}, {1}… in the text are filled from the parameters. When an id
 * is unknown or the table failed to load, a warning box lists the parameters through var_dump
 * instead.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;

namespace torrelio{
	/// <summary>
	/// メッセージを管理する処理を提供します
	/// </summary>
	public abstract class MessageUtil{
		static MessageUtil(){
			
			// If loading throws, the table stays null and every id falls back to the var_dump box.
			messageTable = null;
		
			try{
				messageTable = ConfigUtil.getGlobalConfig("Message");
				return;
			}
			catch(Exception){
			}
		}

		/// <summary>
		/// Lists each public property as "name = value" and recurses into its value up to depth 4.
		/// The cap of 5 also stops self-referencing properties from recursing endlessly. Strings
		/// are quoted, and each collection element is listed as Name[i] two levels deeper.
		/// Exceptions raised while reading a property are swallowed.
		/// </summary>
		public static string var_dump(object obj,int recursion){
			StringBuilder retstr = new StringBuilder();
			if(recursion < 5 && obj != null){
				System.Type stype = obj.GetType();
			
				System.Reflection.PropertyInfo[] pi = stype.GetProperties();
				foreach(System.Reflection.PropertyInfo pdata in pi){
				
					try{
						object tobj = pdata.GetValue(obj,null);

						string retsp = string.Empty;
						string RECStr = "|   ";
						string DOTStr = "|...";
						if(recursion > 0){
							// The prefix is "|   " repeated recursion−1 times followed by "|...",
							// so depth 2 gives "|   |...".
							retsp = new StringBuilder(DOTStr).Insert(0,RECStr,recursion - 1).ToString();
						}
						if(tobj != null){
							string tempStr = tobj.ToString();
							if (tobj is String) tempStr = '"' + tempStr + '"';
							retstr.AppendFormat("{0}{1} = {2}\n",retsp,pdata.Name,tempStr);
							try{

								if(!(tobj is System.Collections.ICollection)){
									retstr.Append(var_dump(tobj,recursion + 1));
								}
								else{
								
									int crec = 0;
									foreach(object o in (System.Collections.ICollection)tobj){
									
										string telestr = string.Format("{0}[{1}]",pdata.Name,crec);
										retsp = new StringBuilder(DOTStr).Insert(0,RECStr,recursion).ToString();
										retstr.AppendFormat("{0}{1} = {2}\n",retsp,telestr,o.ToString());
										retstr.Append(var_dump(o,recursion + 2));
										crec++;
									}

									retstr.Append(var_dump(tobj,recursion + 1));
								}
							}
							catch{
							}
						}
						else{
							retstr.AppendFormat("{0}{1} = {2}\n",retsp,pdata.Name,"null");
						}
					}
					catch{
					}
				}
			}
			return retstr.ToString();
		}

		/// <summary>
		/// Returns null both when the table is missing and when the id is absent.
		/// </summary>
		private static string getItem(string msgId){
			string ret = null;
			if(messageTable != null){
				if(messageTable.ContainsKey(msgId)){
					ret = (string)messageTable[msgId];
				}
			}
			return ret;
		}

		private static string setParams(string msgStr,string[] msgParams){
		
			if(msgParams != null){
				for(int i = 0; i < msgParams.Length; i++){
					// Replaces "{i}" with msgParams[i]. "Value {0} of {1}" with ["5","10"] gives
					// "Value 5 of 10", and a placeholder with no matching parameter is left as is.
					msgStr = msgStr.Replace("{" + i.ToString() + "}",msgParams[i]);
				}
			}
			return msgStr;
		}
		
		/// <summary>
		/// メッセージIDに関連づけられているメッセージを表示し、
		/// パラメータを束縛して返します
		/// </summary>
		/// <param name="msgId">メッセージID</param>
		/// <param name="msgParams">束縛するパラメータ</param>
		/// <returns>ユーザが選択したメッセージ結果</returns>
		public static DialogResult showMessage(string msgId,params string[] msgParams){
			
			string itm = getItem(msgId);
		
			if(itm == null){
			
				return MessageBox.Show(var_dump(msgParams,0)
					,GlobalInf.CONST_SYSTEM_NAME + " [" + msgId + "]"
					,MessageBoxButtons.OK
					,MessageBoxIcon.Warning
					,MessageBoxDefaultButton.Button1);
			}
			MessageBoxButtons mbtn = MessageBoxButtons.OK;
			MessageBoxIcon mimg = MessageBoxIcon.Information;
			MessageBoxDefaultButton mdbtn = MessageBoxDefaultButton.Button1;
		
			string[] messages = itm.Split(",".ToCharArray());
			// An unrecognised type letter keeps the OK button and the Information icon.
			switch(messages[0]){
				case "E":
					mbtn = MessageBoxButtons.OK;
					mimg = MessageBoxIcon.Warning;
					break;
				case "I":
					mbtn = MessageBoxButtons.OK;
					mimg = MessageBoxIcon.Information;
					break;
				case "Q":
					mbtn = MessageBoxButtons.OKCancel;
					mimg = MessageBoxIcon.Question;
					break;
				case "Y":
					mbtn = MessageBoxButtons.YesNo;
					mimg = MessageBoxIcon.Question;
					break;
			}
			// Because the entry is split on every comma, the text ends at its first comma. A
			// literal backslash-n in the stored text becomes a real line break.
			messages[1] = messages[1].Replace("\\n","\n");
			itm = setParams(messages[1],msgParams);

			if(messages.Length > 2){
				switch(messages[2]){
					case "1":
						mdbtn = MessageBoxDefaultButton.Button1;
						break;
					case "2":
						mdbtn = MessageBoxDefaultButton.Button2;
						break;
					case "3":
						mdbtn = MessageBoxDefaultButton.Button3;
						break;
				}
			}
		
			//システム名の付加
			string wk_title = GlobalInf.CONST_SYSTEM_NAME + " [" + msgId + "]";
		
			
			return MessageBox.Show(itm
				,wk_title
				,mbtn
				,mimg
				,mdbtn);
		}
		
		/// <summary>
		/// メッセージIDに関連づけられているメッセージを表示し、
		/// 返します
		/// </summary>
		/// <param name="msgId">メッセージID</param>
		/// <returns>ユーザが選択したメッセージ結果</returns>
		public static DialogResult showMessage(string msgId){
			// A null parameter array makes setParams leave the text unchanged.
			return showMessage(msgId,null);
		}

		private static SortedList messageTable;
	}
}
