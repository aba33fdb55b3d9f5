/*
 * Carries out command arrays against the controls of a BaseForm: element 0 names the operation
 * (ADD, SUB, MUL, LSUM, DGET, DGETD, EVT, ACTION, CTLG, TAX, UTAX, CASE, SETN, RATELESS, LOCKCTL)
 * and the remaining elements are control ids or literal values. action upper-cases the name and
 * calls the matching private doCmd handler. Handlers read operands through getString, getDouble
 * and getDecimal and write results through setString. Any id containing a dot is treated as
 * "grid.column" and sent to that grid, while any other id names a single control. Read and write
 * failures are caught and shown through Logger.errorLog rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace torrelio{
	/// <summary>
	/// ディスパッチイベント処理クラス
	/// </summary>
	public abstract class EventSystem{

		//税計算時に掛ける小数点の桁数
		public static int utax_dp;

		#region get,set
		/// <summary>
		/// objectId must be "grid.column". A missing dot, or a control that is not a BaseGrid,
		/// raises an exception that is shown through Logger.errorLog, and the total is then 0.
		/// </summary>
		private static double getListTotal(BaseForm myForm,string objectId){
			double ret = 0;
		
			try{
				string[] vstr = objectId.Split(".".ToCharArray());
				BaseGrid grid = (BaseGrid)myForm.getControl(vstr[0]);
				ret = grid.getTotal(vstr[1]);
			}
			catch(Exception e){
				Logger.errorLog(e);
			}
			return ret;
		}

		/// <summary>
		/// A leading '#' marks a literal, so "#0" returns "0" without reading any control. An empty
		/// objectId makes Substring throw.
		/// </summary>
		private static string getStringEx(BaseForm myForm,string objectId){
			if("#".Equals(objectId.Substring(0,1))){
				return objectId.Substring(1);
			}
			else{
				return getString(myForm,objectId);
			}
		}
	
		/// <summary>
		/// Grid columns are read through getEventString and plain controls through
		/// ControlUtil.getString. On any error the result is an empty string.
		/// </summary>
		private static string getString(BaseForm myForm,string objectId){
			string ret = string.Empty;
			try{
				if(objectId.IndexOf('.') >= 0){
					// Only the first two dot-separated parts are used, so "g.c.x" reads column "c"
					// of grid "g".
					string[] vstr = objectId.Split(".".ToCharArray());
					BaseGrid grid = (BaseGrid)myForm.getControl(vstr[0]);
					ret = grid.getEventString(vstr[1]);

				}
				else{
					Control ctrl = myForm.getControl(objectId);
					ret = ControlUtil.getString(ctrl);
				}
			}
			catch(Exception e){
				Logger.errorLog(e);
			}
			return ret;
		}
	
		private static double getDouble(BaseForm myForm,string objectId){
			double ret = 0;
			// A failed parse leaves 0, so blank or non-numeric fields count as zero in the
			// calculations.
			Double.TryParse(getString(myForm,objectId),out ret);
			return ret;
		}

		private static decimal getDecimal(BaseForm myForm,string objectId){
			decimal ret = 0;
			// Uses decimal where MUL and UTAX need exact decimal fractions. For example, 0.1 × 3
			// gives exactly 0.3, while the double-based handlers can carry binary error.
			decimal.TryParse(getString(myForm,objectId),out ret);
			return ret;
		}
		/// <summary>
		/// A failed write shows a message naming the id and the value, and then shows the exception
		/// detail. A failed read shows only the exception.
		/// </summary>
		private static void setString(BaseForm myForm,string objectId,string wValue){
		
			try{
				if(objectId.IndexOf('.') >= 0){
					string[] vstr = objectId.Split(".".ToCharArray());
					BaseGrid grid = (BaseGrid)myForm.getControl(vstr[0]);
					grid.setEventString(vstr[1],wValue);
				}
				else{
					Control ctrl = myForm.getControl(objectId);

					ControlUtil.setString(ctrl,wValue);
				}
			}
			catch(Exception e){
				MessageUtil.showMessage("HMSVCOMN_99",new String[] {"setString: " + objectId + " = [" + wValue + "]"});
				Logger.errorLog(e);
			}
			
		}

		/// <summary>
		/// isEnabled true means editable. It is passed unchanged to grid.lockFields but inverted
		/// for ControlUtil.setReadOnly.
		/// </summary>
		private static void setReadOnly(BaseForm myForm,string objectId,bool isEnabled){
		
			try{
				if(objectId.IndexOf('.') >= 0){
					string[] vstr = objectId.Split(".".ToCharArray());
					BaseGrid grid = (BaseGrid)myForm.getControl(vstr[0]);
					grid.lockFields(new string[] {vstr[1]},isEnabled);
				}
				else{
					Control ctrl = myForm.getControl(objectId);

				    ControlUtil.setReadOnly(ctrl,!isEnabled);
				}
			}
			catch(Exception e){
				Logger.errorLog(e);
			}
			
		}
		#endregion
		#region function

		/// <summary>
		/// Layout is [ADD, target, first, rest...]. With a=10, b=2 and c=3, ["ADD","t","a","b","c"]
		/// writes 15 to t.
		/// </summary>
		private static void doCmdADD(BaseForm myForm,string[] evtp){
		
			double firstVal = getDouble(myForm,evtp[2]);
			double restTotal = 0;
			for(int i = 3; i < evtp.Length; i++){
				restTotal += getDouble(myForm,evtp[i]);
			}
			setString(myForm,evtp[1],(firstVal + restTotal).ToString());
		}

		/// <summary>
		/// Subtracts the sum of every operand after the first. With a=10, b=2 and c=3 this writes
		/// 10 − 5 = 5.
		/// </summary>
		private static void doCmdSUB(BaseForm myForm,string[] evtp){
		
			double firstVal = getDouble(myForm,evtp[2]);
			double restTotal = 0;
			for(int i = 3; i < evtp.Length; i++){
				restTotal += getDouble(myForm,evtp[i]);
			}
			setString(myForm,evtp[1],(firstVal - restTotal).ToString());
		}

		/// <summary>
		/// Layout is [MUL, target, a, b, roundTypeId?, chkMode?, dp?]. evtp[4] is a control whose
		/// value picks the rounding, while evtp[6] is a literal count of decimal places that
		/// defaults to 0.
		/// </summary>
		private static void doCmdMUL(BaseForm myForm,string[] evtp){
		
			decimal val1 = getDecimal(myForm,evtp[2]);
			decimal val2 = getDecimal(myForm,evtp[3]);
			decimal retVal = val1 * val2;
			String roundType = "";
			string chkMode = "";
			int dp = 0;
			if(evtp.Length > 4){
				if(!"".Equals(evtp[4])){
					roundType = getString(myForm,evtp[4]);
				}
			}
			if(evtp.Length > 5){
				chkMode = evtp[5];
			}
			if(evtp.Length > 6){
				Int32.TryParse(evtp[6],out dp);		// 丸めを行う小数点位置
			}
			// With chkMode "null", the target is only filled when it is still empty and both
			// operands have been entered. This keeps a typed-in value from being overwritten.
			if("null".Equals(chkMode)){
				//既存数値チェック
				if(!"".Equals(getString(myForm,evtp[1]))){return;}

				//ベース金額が入力されているどうか
				if("".Equals(getString(myForm,evtp[2])) ||
					"".Equals(getString(myForm,evtp[3]))
					){
					return;
				}
			
			}
		
			// "1" rounds up and "0" rounds down. Any other value, including empty, rounds half
			// away from zero to dp places: 12.345 with dp 2 gives 12.35, and 2.5 with dp 0 gives
			// 3.
			if("1".Equals(roundType)){
				retVal = Math.Ceiling(retVal);
			}
			else if("0".Equals(roundType)){
				retVal = Math.Floor(retVal);
			}
			else{
				retVal = Math.Round(retVal,dp,MidpointRounding.AwayFromZero);		// 指定小数点桁位で丸め
			}
		
			setString(myForm,evtp[1],retVal.ToString());
		}

		/// <summary>
		/// Layout is [LSUM, target, "grid.column"]. It writes that column's total.
		/// </summary>
		private static void doCmdLSUM(BaseForm myForm,string[] evtp){
		
			setString(myForm,evtp[1],getListTotal(myForm,evtp[2]).ToString());
		}

		/// <summary>
		/// Turns "col1&lt;ctrl1:col2&lt;ctrl2" into " where col1 = 'v1' and col2 = 'v2'", with each
		/// value quoted and its single quotes doubled by DbUtil.sqlString. Every entry must contain
		/// '&lt;', or tcond[1] throws.
		/// </summary>
		private static string getSqlWhere(BaseForm myForm,string condParam){
		
			string ret = string.Empty;
		
			string[] conds = condParam.Split(new char[] {':'});
			bool first = true;
			foreach(string cond in conds){
			
				string[] tcond = cond.Split(new char[] {'<'});
			
				string col = tcond[0];
				string ctrlId = tcond[1];

				if(!first){
					ret += " and ";
				}
				else{
					ret += " where ";
					first = false;
				}
				string selv = getString(myForm,ctrlId);
				selv = "'" + DbUtil.sqlString(selv) + "'";
				ret += col + " = " + selv;
			}
			return ret;
		}

		/// <summary>
		/// Layout is [DGET, table, conditions, "dbcol&lt;ctrlId:..."]. It selects the listed
		/// columns and copies the first row into the mapped controls, or clears every mapped
		/// control when no row matches. trimFlg picks between dropping and keeping trailing spaces.
		/// </summary>
		private static void doCmdDGET(BaseForm myForm,string[] evtp,bool trimFlg){
		
			string selTbl = evtp[1];
			string condParam = evtp[2];
			string colParam = evtp[3];

			string[] selCols = colParam.Split(new char[] {':'});
			ArrayList selColumns = new ArrayList();
		
			bool first = true;

			string predWhere = getSqlWhere(myForm,condParam);
			string sql = "select ";
			foreach(string col in selCols){
			
				string[] tcol = col.Split(new char[] {'<'});

			
				// A column mapped to several controls appears once in the SELECT list. It is still
				// written to each of its controls, because the copy loops walk selCols again.
				if(selColumns.Contains(tcol[0])){continue;}		//重複項目に対して何度も飛んでこないように。
				selColumns.Add(tcol[0]);

				if(!first){
					sql += ",";
				}
				else{
					first = false;
				}
				sql += tcol[0];
			}
			sql += " from " + selTbl + " " + predWhere;

			ArrayList recs = DbUtil.selectDb(sql);
			if(recs.Count > 0){
				
				// Only the first record is used. Each value is looked up by the same column text
				// that was put in the SELECT list.
				Hashtable rec = (Hashtable)recs[0];

				foreach(string col in selCols){
				
					string[] tcol = col.Split(new char[] {'<'});
				
					if(trimFlg){
						setString(myForm,tcol[1],DbUtil.getDbString(rec[tcol[0]]));
					}
					else{
						setString(myForm,tcol[1],DbUtil.getDbStringNoTrim(rec[tcol[0]]));
					}
				}
			}
			else{
				foreach(string col in selCols){
				
					string[] tcol = col.Split(new char[] {'<'});

					setString(myForm,tcol[1],"");
				}
			}
			
		}

		/// <summary>
		/// Plain DGET trims trailing spaces, while DGETD keeps them.
		/// </summary>
		private static void doCmdDGET(BaseForm myForm,string[] evtp){
		
			doCmdDGET(myForm,evtp,true);
		}

		/// <summary>
		/// Fires each later element as an event name on the form, in array order.
		/// </summary>
		private static void doCmdEVT(BaseForm myForm,string[] evtp){
		
			for(int i = 1; i < evtp.Length; i++){
			
				myForm.actionEvent(evtp[i]);
			}
		}
	
		private static void doCmdACTION(BaseForm myForm,string[] evtp){
		
			// Forwards the whole array, including the leading "ACTION", to the form.
			myForm.doDispatch(evtp);
		}
	
		private static void doCmdCTLG(BaseForm myForm,string[] evtp){
		
			string targetId = evtp[1];		//変動するコントロール
			string determId = evtp[2];		//判定用コントロール
			string determVal = evtp[3];		//判定用値

			// lockGroup receives true only when the judge control's current text equals determVal
			// exactly. That text is read with getObjectString rather than getString.
			myForm.lockGroup(targetId,determVal.Equals(myForm.getObjectString(determId)));
		}

		/// <summary>
		/// Computes amount × rate / 100. With 1234 and 8 the raw result is 98.72, which "2" (half
		/// away from zero) and "1" (ceiling) turn into 99 and "0" into 98. Any other type leaves
		/// 98.72.
		/// </summary>
		private static void doCmdTAX(BaseForm myForm,string[] evtp){
		
			double strVal = getDouble(myForm,evtp[2]);		//対象金額
			double rateVal = getDouble(myForm,evtp[3]);		//税率
		
			// getStringEx lets the rounding type be a literal such as "#2" or a control id.
			string roundType = getStringEx(myForm,evtp[4]);	//丸め処理区分
		
			double retVal = strVal * rateVal / 100;
			if("2".Equals(roundType)){
				retVal = Math.Round(retVal,0,MidpointRounding.AwayFromZero);
			}
			else if("1".Equals(roundType)){
				retVal = Math.Ceiling(retVal);
			}
			else if("0".Equals(roundType)){
				// Rounds toward zero, so −98.72 becomes −98 and not −99.
				if(retVal < 0){
					retVal = Math.Ceiling(retVal);
				}
				else{
					retVal = Math.Floor(retVal);
				}
			}
			setString(myForm,evtp[1],retVal.ToString());
		}
		/// <summary>
		/// Extracts the tax contained in a tax-inclusive amount: amount × rate / (100 + rate). For
		/// 1080 at 8 this gives 80. For 1000 at 10 it gives 90.909…, which becomes 91 with "2" or
		/// "1" and 90 with "0" when utax_dp is 0. With utax_dp 1 and "0" it becomes 90.9.
		/// </summary>
		private static void doCmdUTAX(BaseForm myForm,string[] evtp){
		
			decimal strVal = getDecimal(myForm,evtp[2]);	//対象金額
			decimal rateVal = getDecimal(myForm,evtp[3]);	//税率
		
			string roundType = getStringEx(myForm,evtp[4]);	//丸め処理区分
		
			decimal retVal = strVal * rateVal / (100 + rateVal);
			// keta scales the value so Ceiling and Floor work at utax_dp decimals. For utax_dp 2,
			// keta is 100. The public static utax_dp defaults to 0.
			decimal keta = (decimal)Math.Pow(10,utax_dp);
			if("2".Equals(roundType)){
				retVal = Math.Round(retVal,utax_dp,MidpointRounding.AwayFromZero);
			}
			else if("1".Equals(roundType)){
				if(utax_dp > 0){
					retVal = Math.Ceiling(retVal * keta) / keta;
				}
				else{
					retVal = Math.Ceiling(retVal);
				}
			}
			else if("0".Equals(roundType)){
				if(utax_dp > 0){
					retVal = Math.Floor(retVal * keta) / keta;
				}
				else{
					retVal = Math.Floor(retVal);
				}
			}
			setString(myForm,evtp[1],retVal.ToString());
		}

		/// <summary>
		/// Layout is [CASE, target, sourceId, v1, id1, v2, id2, …, default?]. For
		/// ["CASE","t","s","A","x","B","y","Z"], s="B" copies y's value, s="C" writes the literal
		/// "Z", and with no default and no match the target becomes "".
		/// </summary>
		private static void doCmdCASE(BaseForm myForm,string[] evtp){
		
			string wkVal = getString(myForm,evtp[2]);		//CASE対象値
			string retVal = "";

			for(int i = 3; i < evtp.Length; i+=2){
				if(i < evtp.Length - 1){
					if(wkVal.Equals(evtp[i])){
						retVal = getString(myForm,evtp[i+1]);
						break;
					}
				}
				else{
					// A lone trailing element is reached only when no pair matched, and it is
					// taken as a literal.
					retVal = evtp[i];
				}
			}
		
			setString(myForm,evtp[1],retVal);
		}

		/// <summary>
		/// Writes the literal evtp[2] only when the target is currently empty.
		/// </summary>
		private static void doCmdSETN(BaseForm myForm,string[] evtp){
		
			if(!"".Equals(getString(myForm,evtp[1]))){
				return;
			}

			setString(myForm,evtp[1],evtp[2]);
		}

		/// <summary>
		/// Computes base × mul × (100 − rate) / 100. An empty evtp[3], [4] or [5] means mul 1, rate
		/// 0 or rounding "2", but all six elements must exist. For 999 at rate 15 this gives
		/// 849.15, which becomes 849 with "2" or "0" and 850 with "1".
		/// </summary>
		private static void doCmdRATELESS(BaseForm myForm,string[] evtp){
		
			double baseVal = getDouble(myForm,evtp[2]);
			double mulVal = 1;
			if(!"".Equals(evtp[3])){
				mulVal = getDouble(myForm,evtp[3]);
			}
			double lessRate = 0;
			if(!"".Equals(evtp[4])){
				lessRate = getDouble(myForm,evtp[4]);
			}
			string roundType = "2";
			if(!"".Equals(evtp[5])){
				roundType = getString(myForm,evtp[5]);
			}

			double rtnVal = baseVal * mulVal * (100 - lessRate) / 100;
		
			if("2".Equals(roundType)){
				rtnVal = Math.Round(rtnVal,0,MidpointRounding.AwayFromZero);
			}
			else if("1".Equals(roundType)){
				rtnVal = Math.Ceiling(rtnVal);
			}
			else if("0".Equals(roundType)){
				rtnVal = Math.Floor(rtnVal);
			}
		
			setString(myForm,evtp[1],rtnVal.ToString());
		}
	
		/// <summary>
		/// When chkId's value equals the trigger, every ':'-separated item is made read-only.
		/// Otherwise every item is made editable again.
		/// </summary>
		private static void doCmdLOCKCTL(BaseForm myForm,string[] evtp){
	
			string chkId = evtp[1];											//チェック対象アイテムのID
			string wValue = evtp[2];										//ロックを掛けるトリガ値
			string lockItems = evtp[3];										//ロック対象アイテム（:区切り）
			string[] items = lockItems.Split(new char[] {':'});
		
			bool lockFlg = wValue.Equals(getString(myForm,chkId));
			foreach(string item in items){
				setReadOnly(myForm,item,!lockFlg);
			}
		}
		#endregion

		/// <summary>
		/// Command names are matched case-insensitively through ToUpper. An unknown name does
		/// nothing.
		/// </summary>
		public static void action(BaseForm myForm,string[] evtp){
		
			string cmd = evtp[0].ToUpper();
		
			if("ADD".Equals(cmd)){
				doCmdADD(myForm,evtp);
			}
			else if("SUB".Equals(cmd)){
				doCmdSUB(myForm,evtp);
			}
			else if("MUL".Equals(cmd)){
				doCmdMUL(myForm,evtp);
			}
			else if("LSUM".Equals(cmd)){
				doCmdLSUM(myForm,evtp);
			}
			else if("DGET".Equals(cmd)){
				doCmdDGET(myForm,evtp);
			}
			else if("DGETD".Equals(cmd)){
				doCmdDGET(myForm,evtp,false);
			}
			else if("EVT".Equals(cmd)){
				doCmdEVT(myForm,evtp);
			}
			else if("ACTION".Equals(cmd)){
				doCmdACTION(myForm,evtp);
			}
			else if("CTLG".Equals(cmd)){
				doCmdCTLG(myForm,evtp);
			}
			else if("TAX".Equals(cmd)){
				doCmdTAX(myForm,evtp);
			}
			else if("UTAX".Equals(cmd)){
				doCmdUTAX(myForm,evtp);
			}
			else if("CASE".Equals(cmd)){
				doCmdCASE(myForm,evtp);
			}
			else if("SETN".Equals(cmd)){
				doCmdSETN(myForm,evtp);
			}
			else if("RATELESS".Equals(cmd)){
				doCmdRATELESS(myForm,evtp);
			}
			else if("LOCKCTL".Equals(cmd)){
				doCmdLOCKCTL(myForm,evtp);
			}
			
		}
	}
}
