/*
 * Static helpers that let screen code treat the program's custom controls and standard WinForms
 * controls through one string-based interface. Values move through a per-kind format pair:
 * getDispValue adds separators, slashes, colons or a hyphen for display, and getOriginalValue
 * strips them again. checkInput validates the same raw forms and, for the Japanese-calendar kinds,
 * converts through wa2sei before parsing a date. The setters, getters, clearing and read-only
 * helpers dispatch on the control's runtime type. getFocusOperation and lostFocusOperation share a
 * saved colour and flag kept on each IFocusControl, so they are meant to be called as a pair.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace torrelio
{
    /// <summary>
    /// 画面端末部品のユーティリティクラス
    /// </summary>
    public abstract class ControlUtil
    {
        #region "ENUM"
        /// <summary>
        /// Focus background colour, kept as an ARGB int that getFocusOperation turns back into a
        /// Color; alpha 255 makes it fully opaque.
        /// </summary>
        private static int MC_BCOLOR_FOCUS = (Color.FromArgb(255, 255, 223, 255)).ToArgb(); //フォーカス取得時の色

        /// <summary>
        /// 入力タイプの列挙体
        /// </summary>
        /// <version>	V4.10.00</version>
        public enum TextKinds
        {
            /// <summary>
            /// 自由入力
            /// </summary>
            FREE = 0,
            /// <summary>
            /// 数値入力
            /// </summary>
            NUMBER = 1,
            /// <summary>
            /// ゼロ詰め数値入力
            /// </summary>
            ZEROPAD = 2,
            /// <summary>
            /// 日付入力
            /// </summary>
            DATE = 3,
            /// <summary>
            /// 年月入力
            /// </summary>
            MONTH = 4,
            /// <summary>
            /// カタカナ入力
            /// </summary>
            KANA = 5,
            /// <summary>
            /// 漢字入力
            /// </summary>
            KANJI = 6,
            /// <summary>
            /// 半角英数字入力
            /// </summary>
            HANKAKU = 7,
            /// <summary>
            /// 年入力
            /// </summary>
            YEAR = 8,
            /// <summary>
            /// 時分入力
            /// </summary>
            TIME = 9,
            /// <summary>
            /// 和暦入力
            /// </summary>
            WAREKI = 10,
            /// <summary>
            /// 和暦6桁入力
            /// </summary>
            WAREKI6 = 11,
            /// <summary>
            /// 小数数値入力
            /// </summary>
            DOUBLE1 = 12,
            /// <summary>
            /// In getDispValue, DOUBLE2 and DOUBLE3 show two and three decimal places with
            /// thousands separators. The NC kinds show the same places without separators, DECIMAL
            /// shows whole numbers without separators, and ZIP_NO gets a hyphen after its third
            /// character.
            /// </summary>
            DOUBLE2 = 13,
            DOUBLE3 = 14,
            DECIMAL = 15,
            DOUBLE1NC = 16,
            DOUBLE2NC = 17,
            DOUBLE3NC = 18,
            ZIP_NO = 19
        }
        #endregion
        #region "値取得系"
        /// <summary>
	    /// テキスト形式に応じた元の値を取得する。
	    /// </summary>
	    /// <version>	V4.10.01</version>
	    /// <param name="resultValue">結果値</param>
	    /// <param name="_textKind">テキスト入力タイプ</param>
	    /// <param name="sPrefix">接頭文字</param>
		public static string getOriginalValue(string resultValue, TextKinds _textKind, string sPrefix) {
		// Strips only the decoration getDispValue adds for each kind, so showing a value and then
		// reading it back gives the raw value: with prefix "$", "$1,234.50" becomes "1234.50".
		// Kinds with no case, such as FREE or KANA, come back unchanged, and a null resultValue
		// throws for the handled kinds.
		switch (_textKind) {
			case TextKinds.NUMBER:
			case TextKinds.DECIMAL:
			case TextKinds.DOUBLE1:
			case TextKinds.DOUBLE2:
			case TextKinds.DOUBLE3:
			case TextKinds.DOUBLE1NC:
			case TextKinds.DOUBLE2NC:
			case TextKinds.DOUBLE3NC:// 数値型 
				// Replace removes the prefix wherever it occurs in the text, not only at the
				// start.
				if (!string.IsNullOrEmpty(sPrefix)) {
					resultValue = resultValue.Replace(sPrefix, "");
				}
				resultValue = resultValue.Replace(",", "");
				break;
			case TextKinds.DATE: // 日付型
            case TextKinds.MONTH: // 年月型
				resultValue = resultValue.Replace("/", "");
				break;
			// Both the slash and the space that getDispValue puts after the era digit are removed,
			// so "4 01/03/05" becomes "4010305".
			case TextKinds.WAREKI: // 和暦型
            case TextKinds.WAREKI6: // 和暦型
				resultValue = resultValue.Replace("/", "");
				resultValue = resultValue.Replace(" ", "");

				break;
			case TextKinds.TIME: // 時間型
				resultValue = resultValue.Replace(":", "");
				break;
            case TextKinds.ZIP_NO:// 郵便番号数値型
                resultValue = resultValue.Replace("-", "");
                break;
		}
        return resultValue;
	}

	/// <summary>
	/// テキスト形式に応じた表示値を取得する。
	/// </summary>
	/// <version>	V4.10.01</version>
	/// <param name="nValue">値</param>
	/// <param name="_textKind">テキスト入力タイプ</param>
	/// <param name="iMaxLength">入力最大長</param>
	/// <param name="sPrefix">接頭文字</param>
	public static string getDispValue(string nValue, TextKinds _textKind, int iMaxLength, string sPrefix)
	{
		// Any exception, such as Substring on text too short for the pattern, is swallowed and the
		// input is returned as given. nValue is assigned only after the whole new string is built,
		// so a failed case leaves it untouched.
		try
		{
			switch (_textKind) 
			{
				case TextKinds.NUMBER:
				case TextKinds.DECIMAL:
                case TextKinds.DOUBLE1:
				case TextKinds.DOUBLE2:
				case TextKinds.DOUBLE3:
                case TextKinds.DOUBLE1NC:
                case TextKinds.DOUBLE2NC:
				case TextKinds.DOUBLE3NC:// 数値型 
					{
						double dNumberValue = 0;
						// Text that does not parse is returned unchanged and without the prefix.
						// double.TryParse accepts thousands separators, so an already formatted
						// "1,234" is reformatted rather than rejected; parsing and ToString both
						// follow the current culture.
						if (double.TryParse(nValue, out dNumberValue) == true) {
							// Example: "1234567" gives "1,234,567" with this format,
							// "1,234,567.00" with DOUBLE2's format and "1234567" with DECIMAL's
							// "#0". Each format rounds to its decimal places, so NUMBER shows
							// "1234.56" as "1,235".
							string format = "#,##0"; // デフォルトはフォーマット有り

							switch (_textKind) {
								case TextKinds.DECIMAL:
									format = "#0";
									break;
								case TextKinds.DOUBLE1:
									format = "#,##0.0";
									break;
								case TextKinds.DOUBLE2:
									format = "#,##0.00";
									break;
								case TextKinds.DOUBLE3:
									format = "#,##0.000";
									break;
                                case TextKinds.DOUBLE1NC:
                                    format = "#0.0";
                                    break;
                                case TextKinds.DOUBLE2NC:
                                    format = "#0.00";
                                    break;
                                case TextKinds.DOUBLE3NC:
                                    format = "#0.000";
                                    break;
							}
							// The prefix is added only after a successful parse, so it appears
							// once, in front of the formatted number.
							nValue = sPrefix + dNumberValue.ToString(format);
						}
					}
					break;

				case TextKinds.DATE: // 日付型
					{
						// Slashes are removed before being put back, so both "yyyyMMdd" and
						// "yyyy/MM/dd" give "yyyy/MM/dd", and any characters after the eighth are
						// dropped.
						string sDate = nValue.Replace("/", "");
						nValue = sDate.Substring(0, 4) + "/" + sDate.Substring(4, 2) + "/" + sDate.Substring(6, 2);
					}
					break;

                case TextKinds.MONTH: // 月型
                    {
                        // Only the first six characters are kept: four for the year and two for
                        // the month.
                        string sMonth = nValue.Replace("/", "");
                        nValue = sMonth.Substring(0, 4) + "/" + sMonth.Substring(4, 2);
                    }
                    break;

                case TextKinds.TIME: // 時間型
					{
						// The colon is removed first, so "0930" and "09:30" both give "09:30".
						string sTime = nValue.Replace(":", "");
						nValue = sTime.Substring(0, 2) + ":" + sTime.Substring(2, 2);
					}
					break;

				case TextKinds.WAREKI: // 和暦型
					{
						// After slashes and spaces are removed, seven characters are expected: the
						// era digit, then two each for year, month and day, so "4010305" shows as
						// "4 01/03/05".
						string sWareki = nValue.Replace("/", "");
						sWareki = sWareki.Replace(" ", "");
						nValue = sWareki.Substring(0,1) + " " + sWareki.Substring(1, 2) + "/" + sWareki.Substring(3, 2) + "/" + sWareki.Substring(5, 2);
					}
					break;

				case TextKinds.WAREKI6: // 和暦型
					{
						// The six-character form has no era digit and shows as "yy/MM/dd".
						string sWareki6 = nValue.Replace("/", "");
						sWareki6 = sWareki6.Replace(" ", "");
						nValue = sWareki6.Substring(0, 2) + "/" + sWareki6.Substring(2, 2) + "/" + sWareki6.Substring(4, 2);
					}
					break;

                case TextKinds.ZIP_NO:// 郵便番号数値型 ※ハイフン付けて表示
                    {
                        // Existing hyphens are removed first so that a stored "NNN-NNNN" is not
                        // hyphenated twice. "1234567" becomes "123-4567", and text of three
                        // characters or fewer comes back without a hyphen.
                        nValue = nValue.Replace("-", "");
                        if(nValue.Length > 3)
                        {
                            nValue = nValue.Substring(0, 3) + "-" + nValue.Substring(3);
                        }
                    }
                    break;
            }
		}
		catch
		{
			// 何もしない
		}
		
        return nValue;
	}

	/// <summary>
	/// 値を表示
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem">部品</param>
	/// <param name="sValue">表示する値</param>
	public static void setString(Control cItem, string sValue){
        // An exception from any branch shows the message and is then rethrown, while an
        // unsupported control type only shows the message and returns.
        try{
            if (cItem is BaseTextBox)
            {
                BaseTextBox itemEX = (BaseTextBox)cItem;
                itemEX.Value = sValue;
                // Reselecting all the text keeps a focused box's new value highlighted. Any
                // failure here is ignored so that it cannot undo the value already set.
                try{
                    if (itemEX.Focused)
                        itemEX.SelectAll();
                }catch(Exception f){
                    ;
                }
            }
            else if (cItem is BaseComboBox)
            {
                BaseComboBox itemEX = (BaseComboBox)cItem;
                itemEX.Value = sValue;
            }
            else if (cItem is BaseDateTime)
            {
                BaseDateTime itemEX = (BaseDateTime)cItem;
                itemEX.setString(sValue);
            }
            else if (cItem is BaseLabel)
            {
                BaseLabel itemEX = (BaseLabel)cItem;
                itemEX.Value = sValue;
            }
            else if (cItem is CheckBox)
            {
                CheckBox itemEX = (CheckBox)cItem;
                // Only the exact string "1" checks the box. "0", empty, null or any other text
                // clears it, which matches the "1"/"0" that getString returns.
                itemEX.Checked = "1".Equals(sValue);
            }
            else if (cItem is RadioButton)
            {
                RadioButton itemEX = (RadioButton)cItem;
                itemEX.Checked = "1".Equals(sValue);
            }
            else if (cItem is Button)
            {
                Button itemEX = (Button)cItem;
                itemEX.Text = sValue;
            }
            else if (cItem is GroupBox)
            {
                GroupBox itemEX = (GroupBox)cItem;
                itemEX.Text = sValue;
            }
            else
            {
                // The message reports the control's name and type name for a control type this
                // method cannot write to.
                MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
            }
        }catch(Exception e){
            MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
            throw e;
        }
    }

	/// <summary>
	/// 値をのタイトルに表示
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem">部品</param>
	/// <param name="sValue">表示する値</param>
	public static void setTitle(Control cItem, string sValue) {
		// Dispatches the same way as setString, except that CheckBox and RadioButton get sValue as
		// their caption Text instead of having Checked set from "1".
		try {
			if (cItem is BaseTextBox) {
				BaseTextBox itemEX = (BaseTextBox)cItem;
				itemEX.Value = sValue;
                try {
                    if (itemEX.Focused) 
                        itemEX.SelectAll();
                } catch (Exception f) {
					;
				}
			}
				else if (cItem is BaseComboBox) {
				BaseComboBox itemEX = (BaseComboBox)cItem;
				itemEX.Value = sValue;
			}
			else if (cItem is BaseDateTime) {
				BaseDateTime itemEX = (BaseDateTime)cItem;
				itemEX.setString(sValue);
			}
			else if (cItem is BaseLabel) {
				BaseLabel itemEX = (BaseLabel)cItem;
				itemEX.Value = sValue;
			}
			else if (cItem is CheckBox) {
				CheckBox itemEX = (CheckBox)cItem;
				itemEX.Text = sValue;
			}
			else if (cItem is RadioButton) {
				RadioButton itemEX = (RadioButton)cItem;
				itemEX.Text = sValue;
			}
			else if (cItem is Button) {
				Button itemEX = (Button)cItem;
				itemEX.Text = sValue;
			}
			else if (cItem is GroupBox) {
				GroupBox itemEX = (GroupBox)cItem;
				itemEX.Text = sValue;
			}
			else {
				MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
			}
		} catch (Exception e) {
			MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
			throw e;
		}
	}

	/// <summary>
	/// 値を取得
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem">部品</param>
	/// <returns>値</returns>
	public static string getUniqueValue(Control cItem) {
		// Gives the same result as getUniqueString: a BaseTextBox supplies its UniqueValue and
		// every other control falls back to getString.
		if (cItem is BaseTextBox) {
			BaseTextBox itemEX = (BaseTextBox)cItem;
			return itemEX.UniqueValue;
		}
		else {
			return getString(cItem);
		}
	}

	/// <summary>
	/// 値を取得
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem">部品</param>
	/// <returns>値</returns>
	public static string getString(Control cItem)
	{
		// Starts empty so that unsupported types return an empty string, not null, after the
		// message. Button and GroupBox, which setString writes to, are not read here and take that
		// branch.
		string rt = string.Empty;

		if (cItem is BaseTextBox)
		{
			BaseTextBox itemEX = (BaseTextBox)cItem;
			rt = itemEX.Value;
		}
		else if (cItem is BaseComboBox)
		{
			BaseComboBox itemEX = (BaseComboBox)cItem;
			rt = itemEX.Value;
		}
		else if (cItem is BaseDateTime)
		{
			BaseDateTime itemEX = (BaseDateTime)cItem;
			rt = itemEX.getString();
		}
		else if (cItem is BaseLabel)
		{
			BaseLabel itemEX = (BaseLabel)cItem;
			rt = itemEX.Value;
		}
		else if (cItem is CheckBox)
		{
			CheckBox itemEX = (CheckBox)cItem;
			// The checked state comes back as "1" or "0", the form setString accepts.
			rt = itemEX.Checked ? "1" : "0";
		}
		else if (cItem is RadioButton)
		{
			RadioButton itemEX = (RadioButton)cItem;
			rt = itemEX.Checked ? "1" : "0";
		}
		else
		{
			MessageUtil.showMessage("HMSVCOMN_99", new string[] { cItem.Name + " " + cItem.GetType().Name });
		}

		return rt;
	}

	/// <summary>
	/// GETSTRING　＋意図した値を返す場合は、他クラスで。
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem"></param>
	/// <returns></returns>
	public static string getUniqueString(Control cItem) {
		// Same dispatch as getUniqueValue, with the result built in a local variable.
		string rt = string.Empty;

		if (cItem is BaseTextBox) {
			BaseTextBox itemEX = (BaseTextBox)cItem;
			rt = itemEX.UniqueValue;
		}
		else {
			rt = getString(cItem);
		}

		return rt;
	}

	/// <summary>
	/// Attribute属性情報をセット
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem"></param>
	/// <param name="colInfo"></param>
	public static void setAttribute(Control cItem, BindColumn colInfo)
	{
		// Only a BaseTextBox is configured and other controls are left unchanged; a null colInfo
		// throws because inputSize is read first.
		if (cItem is BaseTextBox)
		{
			BaseTextBox itemEX = (BaseTextBox)cItem;

            itemEX.MaxLength = colInfo.inputSize;

			// Unless AlignManualMode is set, alignment follows the column type code: the listed
			// codes align right, "sc" centres, and every other code, including null, aligns left.
			if (!itemEX.AlignManualMode) {
				if ("n".Equals(colInfo.colType) || "d".Equals(colInfo.colType) || "d1".Equals(colInfo.colType) 
                    || "f1".Equals(colInfo.colType) || "f2".Equals(colInfo.colType) || "f3".Equals(colInfo.colType) 
                    || "g1".Equals(colInfo.colType) || "g2".Equals(colInfo.colType) ||"sr".Equals(colInfo.colType)) {
					itemEX.TextAlign = HorizontalAlignment.Right;
				}
				else if ("sc".Equals(colInfo.colType)) {
					itemEX.TextAlign = HorizontalAlignment.Center;
				}
				else {
					itemEX.TextAlign = HorizontalAlignment.Left;
				}
			}
			// A box with a non-empty CodeKbn or SearchId has its IME disabled whatever its
			// TextKind, and a null value also counts as non-empty here because
			// string.Empty.Equals(null) is false. With ImeManualMode set, neither branch runs and
			// ImeMode stays as it is.
			if (!itemEX.ImeManualMode && ((string.Empty).Equals(itemEX.CodeKbn) == false || (string.Empty).Equals(itemEX.SearchId) == false))
			{
				itemEX.ImeMode = ImeMode.Disable;
			}
			else if (!itemEX.ImeManualMode)
			{
				// Kinds without a case, FREE and YEAR, keep their current ImeMode.
				switch (itemEX.TextKind)
				{
					case TextKinds.NUMBER:
					case TextKinds.ZEROPAD:
					case TextKinds.DATE:
                    case TextKinds.MONTH:
					case TextKinds.HANKAKU:
					case TextKinds.TIME:
					case TextKinds.WAREKI:
                    case TextKinds.WAREKI6:
					case TextKinds.DOUBLE1:
					case TextKinds.DOUBLE2:
					case TextKinds.DOUBLE3:
					case TextKinds.DECIMAL:
                    case TextKinds.DOUBLE1NC:
                    case TextKinds.DOUBLE2NC:
                    case TextKinds.DOUBLE3NC:
                    case TextKinds.ZIP_NO:
						itemEX.ImeMode = ImeMode.Disable;
						break;
					case TextKinds.KANA:
						itemEX.ImeMode = ImeMode.KatakanaHalf;
						break;
					case TextKinds.KANJI:
						itemEX.ImeMode = ImeMode.Hiragana;
						break;
				}
			}
		}
	}

	/// <summary>
	/// クリア
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem"></param>
	public static void clearValue(Control cItem)
	{
		// Controls of other types, including RadioButton, Button and GroupBox, are left unchanged,
		// and unlike getString no message is shown.
		if (cItem is BaseTextBox)
		{
			BaseTextBox itemEX = (BaseTextBox)cItem;
			itemEX.Value = string.Empty;
		}
		else if (cItem is BaseComboBox)
		{
			BaseComboBox itemEX = (BaseComboBox)cItem;
			// Index -1 clears the selection instead of assigning Value.
			itemEX.SelectedIndex = -1;
		}
		else if (cItem is BaseDateTime)
		{
			BaseDateTime itemEX = (BaseDateTime)cItem;
			itemEX.Text = string.Empty;
		}
		else if (cItem is BaseLabel)
		{
			BaseLabel itemEX = (BaseLabel)cItem;

			// Only labels marked IsDynamic are cleared, so the other labels keep their text.
			if (itemEX.IsDynamic)
			{
				itemEX.Value = string.Empty;
			}
		}
		else if (cItem is CheckBox)
		{
			CheckBox itemEX = (CheckBox)cItem;
			itemEX.Checked = false;
		}
		else if (cItem is BaseGrid)
		{
			BaseGrid itemEX = (BaseGrid)cItem;
			// Every row is removed, not just the cell values.
			itemEX.Rows.Clear();
		}

	}
	#endregion

    #region "フォーカス系"
    /// <summary>
	/// フォーカスを取得した時の処理
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem">フォーカスされている部品のクラス</param>
	public static void getFocusOperation(Control cItem)
	{
		// Only an IFocusControl has the slots for the saved colour and its flag, so any other
		// control is skipped.
		if (!(cItem is IFocusControl)) {
			return;
		}

		// ボタン表示のチェックボックスは見た目変更は行わない
        if (cItem is BaseCheckBox)
        {
            BaseCheckBox check = (BaseCheckBox)cItem;
            // A check box drawn as a button keeps its own colours.
            if (check.Appearance != System.Windows.Forms.Appearance.Normal)
            {
                return;
            }
        }

        IFocusControl focusItem = (IFocusControl)cItem;

        // 元の背景色を未保持なら保持する
        if (!focusItem.BackColorKeepFlg)
        {
            focusItem.KeepBackColor = cItem.BackColor.ToArgb();
            focusItem.BackColorKeepFlg = true;
        }

        // 背景色をフォーカス取得時の色にする
        cItem.BackColor = Color.FromArgb(MC_BCOLOR_FOCUS);
    }

	/// <summary>
	/// フォーカスを失った時の処理
	/// </summary>
	/// <version>	V4.10.00</version>
	/// <param name="cItem">フォーカスされている部品のクラス</param>
	public static void lostFocusOperation(Control cItem)
	{
        if (!(cItem is IFocusControl)) {
			return;
		}

        IFocusControl focusItem = (IFocusControl)cItem;

        // フォーカスを失ったので、フォーカスを得たときの背景色に戻す
        if (focusItem.BackColorKeepFlg)
        {
            cItem.BackColor = Color.FromArgb(focusItem.KeepBackColor);
            focusItem.BackColorKeepFlg = false;
        }
	}
    #endregion

    #region "入力チェック系"
	/// <summary>
	/// テキスト形式に応じた入力値のチェックを実行する。
	/// </summary>
	/// <version>	V4.10.00</version>
    /// <param name="nValue">入力値</param>
	/// <param name="_textKind">テキスト入力タイプ</param>
	/// <param name="iMaxLength">入力最大長</param>
	/// <returns>チェック結果正常時True、それ以外False</returns>
	public static bool checkInput(string nValue, TextKinds _textKind, int iMaxLength)
	{
        // int.MinValue and int.MaxValue act as "no bound" values in the five-argument overload, so
        // numeric input is only checked for being parseable.
        return checkInput(nValue, _textKind, iMaxLength, int.MinValue, int.MaxValue);
	}

    /// <summary>
	/// テキスト形式に応じた入力値のチェックを実行する。
	/// </summary>
	/// <version>	V4.10.00</version>
    /// <param name="nValue">入力値</param>
	/// <param name="_textKind">テキスト入力タイプ</param>
	/// <param name="iMaxLength">入力最大長</param>
    /// <param name="iMinValue">入力値が数値の場合の最小値</param>
    /// <param name="iMaxValue">入力値が数値の場合の最大値</param>
	/// <returns>チェック結果正常時True、それ以外False</returns>
    public static bool checkInput(string nValue, TextKinds _textKind, int iMaxLength, int iMinValue, int iMaxValue)
	{
		bool rt = false;

		try
		{
            // Empty input always passes, so this method does not require a value. Null is not
            // treated as empty: kinds that parse or reformat it throw and return false, while
            // kinds with no case return true.
            if ("".Equals(nValue))
            {
                return true;
            }
			switch(_textKind) 
			{
				case TextKinds.NUMBER:
				case TextKinds.DECIMAL:
                case TextKinds.DOUBLE1:
				case TextKinds.DOUBLE2:
				case TextKinds.DOUBLE3:
                case TextKinds.DOUBLE1NC:
                case TextKinds.DOUBLE2NC:
				case TextKinds.DOUBLE3NC:
                case TextKinds.ZEROPAD:// 数値型 
                    {
                        // Bounds are inclusive and compared as doubles, so with iMinValue 0 and
                        // iMaxValue 100, "100" passes and "100.5" fails. Text that double.Parse
                        // rejects throws and ends in false through the catch.
                        double d = double.Parse(nValue);
                        if (iMinValue != int.MinValue)
                        {
                            if (d < iMinValue)
                            {
                                return false;
                            }
                        }
                        if (iMaxValue != int.MaxValue)
                        {
                            if (d > iMaxValue)
                            {
                                return false;
                            }
                        }
                    }
					break;
				case TextKinds.DATE: // 日付型
                    {

                        string dWk = nValue;
                        dWk = dWk.Replace("/", "");
                        // Reformatting to "yyyy/MM/dd" and parsing rejects impossible days, so
                        // month 02 with day 30 fails. Fewer than eight characters makes Substring
                        // throw, which also gives false, and parsing follows the current culture.
                        dWk = dWk.Substring(0, 4) + "/" + dWk.Substring(4, 2) + "/" + dWk.Substring(6, 2);
                        DateTime d = DateTime.Parse(dWk);
                    }
					break;

                case TextKinds.MONTH: // 年月型
                    {

                        string dWk = nValue;
                        dWk = dWk.Replace("/", "");
                        // The day is fixed at 01, so only the year and month are validated.
                        dWk = dWk.Substring(0, 4) + "/" + dWk.Substring(4, 2) + "/01";
                        DateTime d = DateTime.Parse(dWk);
                    }
                    break;

                case TextKinds.YEAR: // 年型
                    {
                        string dWk = nValue;
                        dWk = dWk.Replace("/", "");
                        // Only the first four characters are checked, as a year starting on the
                        // first of January.
                        dWk = dWk.Substring(0, 4) + "/01/01";
                        DateTime d = DateTime.Parse(dWk);
                    }
                    break;

                case TextKinds.TIME: // 時間型
                    {
                        string dWk = nValue;
                        dWk = dWk.Replace(":", "");
                        dWk = dWk.Substring(0, 2) + ":" + dWk.Substring(2, 2);
                        // ParseExact with "HH:mm" accepts 00:00 to 23:59, so "2400" and "0960"
                        // fail; a null provider means the current culture is used.
                        DateTime d = DateTime.ParseExact(dWk, "HH:mm", null);
                    }
					break;

				case TextKinds.WAREKI: // 和暦型
                    {
                        string dWk = nValue;
                        dWk = dWk.Replace("/", "");
                        dWk = dWk.Replace(" ", "");
                        // The length test comes first so that wa2sei always receives an era digit
                        // plus six characters. A non-digit year part makes its int.Parse throw,
                        // which also ends in false.
                        if (dWk.Length != 7)
                        {
                            return false;
                        }
                        dWk = wa2sei(dWk);
                        dWk = dWk.Substring(0, 4) + "/" + dWk.Substring(4, 2) + "/" + dWk.Substring(6, 2);
                        DateTime d = DateTime.Parse(dWk);
                    }
					break;

                case TextKinds.WAREKI6: // 和暦型
                    {
                        string dWk = nValue;
                        dWk = dWk.Replace("/", "");
                        if (dWk.Length != 6)
                        {
                            return false;
                        }
                        // The six-character form carries no era digit, so "4" is prefixed and the
                        // year is read against that digit's offset. Unlike WAREKI, spaces are not
                        // removed here, so a space changes the length and fails the test above.
                        dWk = wa2sei("4" + dWk);
                        dWk = dWk.Substring(0, 4) + "/" + dWk.Substring(4, 2) + "/" + dWk.Substring(6, 2);
                        DateTime d = DateTime.Parse(dWk);
                    }
					break;

                case TextKinds.ZIP_NO: // 郵便番号数値型
					{
                        string dWk = nValue;
                        dWk = dWk.Replace("-", "");
                        // Only the length, seven characters once hyphens are removed, is checked;
                        // the characters are not required to be digits.
                        if (dWk.Length != 7)
                        {
                            return false;
                        }
					}
					break;
            }
            rt = true;
		}
        catch (Exception e)
		{
			// Any exception from parsing or Substring leaves rt false, so the input is reported as
			// invalid.
			;
		}
        return rt;
	}
	#endregion 


	#region "汎用系"
	/// <summary>
	/// 表示部品の状態を設定する。
	/// </summary>
	/// <version>	V5.0.0</version>
	/// <param name="cItem">状態を設定する部品</param>
	/// <param name="lockFlg">入力不可にする場合True</param>
	public static void setReadOnly(Control cItem, bool lockFlg)
	{
		// A text box becomes ReadOnly and so can still take focus, while combo boxes, date
		// controls and check boxes are disabled instead. Any other control type is ignored.
		if (cItem is BaseTextBox)
		{
			BaseTextBox itemEX = (BaseTextBox)cItem;
			itemEX.ReadOnly = lockFlg;
		}
		else if (cItem is BaseComboBox)
		{
			BaseComboBox itemEX = (BaseComboBox)cItem;
			itemEX.Enabled = !lockFlg;
		}
		else if (cItem is BaseDateTime)
		{
			BaseDateTime itemEX = (BaseDateTime)cItem;
            itemEX.Enabled = !lockFlg;
        }
        else if (cItem is CheckBox)
        {
            CheckBox itemEX = (CheckBox)cItem;
            itemEX.Enabled = !lockFlg;
        }
    }
    #endregion


    #region "和暦関連"
    /// <summary>
    /// 和暦を西暦に変換する
    /// </summary>
    /// <param name="waValue"></param>
    /// <returns></returns>
    private static string wa2sei(string waValue)
    {
        // Input is an era digit followed by yyMMdd, and the result is yyyyMMdd: "4010305" gives
        // 1988+1, so "19890305"; era digit 5 gives 2018+1. An era digit other than 1 to 5 gives
        // an empty result, so the check fails.
        string strReturn = string.Empty;
        string dgo = string.Empty;
        string nen = string.Empty;
        int addYY = 0;

        // Empty input returns empty without reading an era digit.
        if (!(string.Empty).Equals(waValue))
        {
            dgo = waValue.Substring(0, 1);
            switch (dgo)
            {
                case "5":
                    addYY = 2018;
                    break;
                case "4":
                    addYY = 1988;
                    break;
                case "3":
                    addYY = 1925;
                    break;
                case "2":
                    addYY = 1911;
                    break;
                case "1":
                    addYY = 1867;
                    break;
                default:
                    return strReturn;
            }
            // The era year from the two digits after the era digit is added to the offset and
            // padded to four digits, then the last four characters, month and day, are appended.
            // int.Parse on non-digits and Substring on a string shorter than seven characters
            // throw, and the exception is left to the caller.
            nen = (addYY + int.Parse(waValue.Substring(1, 2))).ToString("0000");
            strReturn = nen + waValue.Substring(3, 4);
        }

        return strReturn;
    }
    #endregion
}
}
