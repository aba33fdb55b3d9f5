/*
 * TextBox for data-entry forms that keeps a raw value while focused and a formatted display value
 * otherwise, both converted by ControlUtil according to TextKind and Prefix. Enter checks that an
 * empty required previous field is refused, strips the display format and records the text as
 * saveValue; KeyPress filters characters and arms forwardCheckFlg, which the next TextChanged uses
 * to truncate byte length and tab on when full. WinForms raises Leave before Validating and
 * Validated: Leave normalises dates, zero padding and defaults, compares the text with saveValue
 * and, when changed, notifies the owning BaseForm, then reformats for display. Validating runs the
 * type and code-name checks and the FieldItemCheck event and cancels the focus change on error,
 * and Validated records the last validated field for the next Enter. Code kinds link the box to a
 * name label, extra mapped controls, a parent code and the code search dialog.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Diagnostics;

namespace torrelio
{
    /// <summary>
    /// TextBoxカスタム
    /// </summary>
    public class BaseTextBox : TextBox, IBaseControl, IFocusControl
    {
        //==============================
        // 入力フィールド用追加プロパティ
        //==============================
        #region FieldItemCheckイベント

        public delegate void FieldItemCheckEventHandler(object sender, FieldItemCheckEventArgs e);

        /// <summary>
        /// FieldItemCheckイベントハンドラー
        /// </summary>
        public event FieldItemCheckEventHandler FieldItemCheck;

        #endregion

        /// <summary> 他のテキストボックスと連携する </summary>
        public bool ParentConnectMode { get { return _parentConnectMode; } set { _parentConnectMode = value; } }
        /// <summary>
        /// Read only by UniqueValue, which then prefixes the parent code's unique value.
        /// </summary>
        bool _parentConnectMode = false;

        /// <summary> 連携する他のControl sample: radio, checkbox, cmb </summary>
        public Control ChildObject { get { return _childObject; } set { _childObject = value; } }
        /// <summary>
        /// After a change has been reported on Leave and the text is not empty, this control
        /// receives ChildValue through ControlUtil.setString.
        /// </summary>
        Control _childObject = null;

        /// <summary> 連携するControlの値 </summary>
        public string ChildValue { get { return _childValue; } set { _childValue = value; } }
        string _childValue = string.Empty;

        /// <summary> カーソル移動 </summary>
        public bool AutoForwardMode { get { return _autoForwardMode; } set { _autoForwardMode = value; } }
        /// <summary>
        /// Read by doForward to decide whether a full field sends Tab.
        /// </summary>
        bool _autoForwardMode = false;

        /// <summary> ディスプレイのみモード </summary>
        public bool StaticMode { get { return _staticMode; } set { _staticMode = value; } }
        bool _staticMode = false;

        /// <summary> チェックカスタム </summary>
        public bool CustomInputCheck { get { return _customInputCheck; } set { _customInputCheck = value; } }
        /// <summary>
        /// When true, Validating raises FieldItemCheck after the built-in checks pass.
        /// </summary>
        bool _customInputCheck = false;

        /// <summary> 値が変更されてないとき、validatingを呼び出したくない場合 </summary>
        public bool ExceptChanged { get { return _exceptChanged; } set { _exceptChanged = value; } }
        /// <summary>
        /// Passed negated to the form's validatedObject when a change is reported on Leave.
        /// </summary>
        bool _exceptChanged = false;

        /// <summary> 入力されてないときデフォルト値をセットする </summary>
        public string DefaultValue { get { return _defaultValue; } set { _defaultValue = value; } }
        /// <summary>
        /// Used on Leave only when AutoDefaultMode is on and the text is empty; an empty default
        /// makes the current date in yyyyMMdd form the value.
        /// </summary>
        string _defaultValue = string.Empty;

        /// <summary> 入力されてないとき今日の日付をセットする </summary>
        public bool AutoDefaultMode { get { return _autoDefaultMode; } set { _autoDefaultMode = value; } }
        /// <summary>
        /// Enables the default substitution on Leave; it applies to every TextKind, not only dates.
        /// </summary>
        bool _autoDefaultMode = false;

        /// <summary> TextAlign手動モード </summary>
        public bool AlignManualMode { get { return _alignManualMode; } set { _alignManualMode = value; } }
        bool _alignManualMode = false;

        /// <summary> ImeMode手動モード </summary>
        public bool ImeManualMode { get { return _imeManualMode; } set { _imeManualMode = value; } }
        bool _imeManualMode = false;

        /// <summary> Enterキーによるフォワードのフラグ </summary>
        public bool EnterKeyFlg { get { return _enterKeyFlg; } set { _enterKeyFlg = value; } }
        /// <summary>
        /// Within this class it is only cleared, on Enter and on Leave; whatever sets it true makes
        /// an EnterValidateMode box report its change and run FieldItemCheck.
        /// </summary>
        bool _enterKeyFlg = false;

        /// <summary> enter, tab確定モード </summary>
        public bool EnterValidateMode { get { return _enterValidateMode; } set { _enterValidateMode = value; } }
        /// <summary>
        /// When true, the Leave notification and the FieldItemCheck event both require EnterKeyFlg
        /// to be set.
        /// </summary>
        bool _enterValidateMode = false;

        /// <summary> 値が変更されてない場合、パラメータ保存を行います </summary>
        public bool AlwaysValidateMode { get { return _alwaysValidateMode; } set { _alwaysValidateMode = value; } }
        /// <summary>
        /// Makes Leave report to the form even when the text equals the value saved on Enter.
        /// </summary>
        bool _alwaysValidateMode = false;

        /// <summary> 表示プレフィックス </summary>
        public string Prefix { get { return _prefix; } set { _prefix = value; } }
        /// <summary>
        /// Passed to every display and original-value conversion in ControlUtil.
        /// </summary>
        string _prefix = string.Empty;

        /// <summary> boundモード切替の背景色保持用のフラグ </summary>
        public bool BackColorKeepFlg { get { return _backColorKeepFlg; } set { _backColorKeepFlg = value; } }
        bool _backColorKeepFlg = false;

        /// <summary> Enabled </summary>
        new public bool Enabled
        {
            get
            {
                // The new keyword hides TextBox.Enabled, so only calls through a BaseTextBox
                // reference reach this version. With LockReadOnlyMode on, Enabled maps to the
                // inverse of ReadOnly, and the event handlers' Enabled checks use this mapping.
                if ( !_lockReadOnlyMode )
                {
                    return base.Enabled;
                }
                else
                {
                    return !this.ReadOnly;
                }
            }
            set
            {
                // Exceptions from setting either property are swallowed, so the assignment may
                // silently have no effect.
                try
                {
                    if ( !_lockReadOnlyMode )
                    {
                        base.Enabled = value;
                    }
                    else
                    {
                        this.ReadOnly = !value;
                    }
                }
                catch ( Exception )
                {
                    //なぜかオブジェクトを参照していませんとかたまに出る
                    //改善策不明
                }
            }
        }

        /// <summary> EnabledではなくReadOnlyを使う </summary>
        public bool LockReadOnlyMode { get { return _lockReadOnlyMode; } set { _lockReadOnlyMode = value; } }
        /// <summary>
        /// Switches the Enabled property between the base Enabled and ReadOnly.
        /// </summary>
        bool _lockReadOnlyMode = false;

        /// <summary> 小文字を大文字に変換する </summary>
        public bool ToUpper { get { return _toUpper; } set { _toUpper = value; } }
        /// <summary>
        /// Upper-casing happens on Leave only when a change is reported, so unchanged text keeps
        /// its case.
        /// </summary>
        bool _toUpper = false;

        /// <summary> キー検索フラグ </summary>
        public bool SearchMode { get { return _searchMode; } set { _searchMode = value; } }
        /// <summary>
        /// On by default; turning it off disables every down-key search action.
        /// </summary>
        bool _searchMode = true;

        /// <summary> 最小値 </summary>
        public int MinValue { get { return _minValue; } set { _minValue = value; } }
        /// <summary>
        /// MinValue and MaxValue are passed to ControlUtil.checkInput together with the TextKind
        /// and MaxLength.
        /// </summary>
        int _minValue = Int32.MinValue;
        /// <summary> 最大値 </summary>
        public int MaxValue { get { return _maxValue; } set { _maxValue = value; } }
        int _maxValue = Int32.MaxValue;

        /// <summary>
        /// Set by KeyPress for a key it did not reject and consumed by the next TextChanged;
        /// KeyDown, Enter and Leave clear it.
        /// </summary>
        private bool forwardCheckFlg = false; //カーソル移動入力フラグ

        /// <summary> back色保持 </summary>
        public int KeepBackColor { get { return _keepBackColor; } set { _keepBackColor = value; } }
        int _keepBackColor = 0;

        /// <summary> 検索項目のhash識別子 sample:haniKbn_his_select </summary>
        public string SearchId { get { return _searchId; } set { _searchId = value; } }
        /// <summary>
        /// A non-empty SearchId makes the down key raise the form's item search and takes priority
        /// over CodeKbn and the calendar.
        /// </summary>
        string _searchId = string.Empty;

        /// <summary> 前入力、次入力のキーとして使用する識別子 </summary>
        public string GroupId { get { return _groupId; } set { _groupId = value; } }
        string _groupId = string.Empty;

        /// <summary> 動的項目識別フラグ </summary>
        public bool IsDynamic { get { return _isDynamic; } set { _isDynamic = value; } }
        private bool _isDynamic = false;

        /// <summary> 動的項目ヒント識別子 </summary>
        public string CodeKbn { get { return _codeKbn; } set { _codeKbn = value; } }
        /// <summary>
        /// Non-empty together with NameObject enables name binding; also passed to the code search
        /// dialog.
        /// </summary>
        private string _codeKbn = string.Empty;

        /// <summary> コードヒントモード </summary>
        public bool CodeHintMode { get { return _codeHintMode; } set { _codeHintMode = value; } }
        private bool _codeHintMode = false;

        /// <summary> byte数チェック </summary>
        public bool ByteMode { get { return _byteMode; } set { _byteMode = value; } }
        /// <summary>
        /// Makes limitText truncate by byte count and doForward compare bytes instead of characters
        /// with MaxLength.
        /// </summary>
        private bool _byteMode = false;

        /// <summary> コードに対応しているラベル </summary>
        public Control NameObject { get { return _nameObject; } set { _nameObject = value; } }
        /// <summary>
        /// Receives the looked-up name; checkInput fails when the box has text but this label is
        /// empty.
        /// </summary>
        private Control _nameObject = null;

        /// <summary> コード名コントロールマップ </summary>
        public string CodeFieldsMap { get { return _codeFieldsMap; } set { _codeFieldsMap = value; } }
        /// <summary>
        /// Comma-separated entries of the form key=controlName; bindName copies each key's value
        /// from the looked-up record into the named control on the same form.
        /// </summary>
        private string _codeFieldsMap = null;

        /// <summary> 親コード </summary>
        public Control ParentCode { get { return _parentCode; } set { _parentCode = value; } }
        /// <summary>
        /// Its unique value narrows code lookups, the code dialog and this box's UniqueValue.
        /// </summary>
        private Control _parentCode = null;

        /// <summary> テキスト種別 </summary>
        public ControlUtil.TextKinds TextKind
        {
            get
            {
                return _textKind;
            }
            set
            {
                _textKind = value;
            }
        }
        /// <summary>
        /// FREE is the default and skips display conversion on Enter and Leave.
        /// </summary>
        private ControlUtil.TextKinds _textKind = ControlUtil.TextKinds.FREE;

        // 一意な識別キー
        public string UniqueValue
        {
            get
            {

                // With a parent code whose unique value is "01" and this Value "5", the key is
                // "015"; otherwise it is just Value.
                if ( _parentConnectMode && ParentCode != null )
                {
                    return ControlUtil.getUniqueValue(ParentCode) + this.Value;
                }
                else
                {
                    return this.Value;
                }
            }
        }



        /// <summary>保存値</summary>
        public string Value
        {
            get
            {
                // Converts the displayed text back to the stored form, so reading Value works
                // whether or not the box is focused.
                return ControlUtil.getOriginalValue(this.Text, TextKind, Prefix);
            }
            set
            {
                try
                {
                    // Setting Value in the designer is ignored.
                    if ( this.DesignMode ) //デザイン時定義不要
                    {
                        Debug.WriteLine("BaseTextBox.Value set");
                        return;
                    }

                    // Only non-empty values go through display conversion; an empty string is
                    // assigned unchanged.
                    if ( !string.Empty.Equals(value) )
                    {
                        this.Text = ControlUtil.getDispValue(value, TextKind, this.MaxLength, Prefix);
                    }
                    else
                    {
                        this.Text = value;
                    }

                    //桁名を表示する
                    if ( !string.Empty.Equals(CodeKbn) && NameObject != null )
                    {
                        // Re-binds the name label so it follows values set in code, not only typed
                        // ones.
                        bindName();
                    }
                }
                catch ( Exception )
                {
                    //初期化時とか、NameObjectが存在しない場合とかで多少エラー発生するが、現状無視
                }
            }
        }

        //==============================
        // 内部使用
        //==============================

        private string saveValue = null;                  // 画面遷移時保存値
        /// <summary>
        /// Holds the text captured on Enter until Validated clears it; Validating restores it when
        /// the form is in its no-check state.
        /// </summary>
        private string validatedValue = null;             // Validated時点での値
        /// <summary>
        /// Forces the next Leave to report a change even when the text is unchanged; cleared once
        /// reported or when Enter takes a new snapshot.
        /// </summary>
        private bool forceChangeFlg = false;                          // 強制更新フラグ

        private System.ComponentModel.IContainer components = null;

        public BaseTextBox()
        {
            // Wires all event handlers; a BaseTextBox created without this constructor would have
            // no behaviour.
            InitializeComponent();
        }

        public void bindName()
        {
            // Without a map only the name is looked up, with the parent code's unique value added
            // when ParentCode is set; an empty Value blanks the label.
            if ( String.IsNullOrEmpty(CodeFieldsMap) )
            {
                string name = "";

                string dispValue = Value;
                if ( !String.Empty.Equals(dispValue) )
                {
                    if ( this.ParentCode != null )
                    {
                        name = CodeUtil.getName(CodeKbn, dispValue, ControlUtil.getUniqueValue(ParentCode));
                    }
                    else
                    {
                        name = CodeUtil.getName(CodeKbn, dispValue);
                    }
                }

                BaseForm bForm = (BaseForm)(this.FindForm());
                NameObject.Text = name;
            }
            else
            {
                // With a map the whole record is fetched; a null record or empty Value leaves the
                // name and every mapped control empty.
                Hashtable ht = null;
                string name = "";

                string dispValue = Value;
                if ( !String.Empty.Equals(dispValue) )
                {
                    if ( this.ParentCode != null )
                    {
                        ht = CodeUtil.getObject(CodeKbn, dispValue, ControlUtil.getUniqueValue(ParentCode));
                    }
                    else
                    {
                        ht = CodeUtil.getObject(CodeKbn, dispValue);
                    }

                    if ( ht != null )
                    {
                        name = ht[CodeUtil.id_han_nm].ToString();
                    }
                }

                BaseForm bForm = (BaseForm)(this.FindForm());
                NameObject.Text = name;

                // For "a=txtA,b" only txtA is set, to the record's "a" entry or empty; "b" has no
                // equals sign, splits to one part and is skipped.
                String[] fields = CodeFieldsMap.Split(new Char[] {','});
                foreach ( String s in fields )
                {
                    String[] map = s.Split(new Char[] {'='});
                    if ( map.Length > 1 )
                    {
                        String v = String.Empty;
                        if ( ht != null && ht[map[0]] != null )
                        {
                            v = ht[map[0]].ToString();
                        }
                        // Controls are found through the owning form by name, so the map needs
                        // names on that form.
                        ControlUtil.setString(bForm.getControl(map[1]), v);
                    }
                }
            }
        }


        /// <summary>
        /// validatedイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_Validated(object sender, System.EventArgs e)
        {
            try
            {
                // Nothing is recorded for designer instances.
                if ( this.DesignMode )
                {
                    return;
                }

                // 空入力エラーチェック用の情報保持
                // ※取込ロジックで利用しているので最終Validated項目情報を保持しておく
                if ( GlobalInf.checkInputNeed )
                {
                    // Recorded before the Enabled and ReadOnly checks, so every validated box
                    // becomes the last validated field that the next box's Enter compares with.
                    BaseForm bForm = (BaseForm)(this.FindForm());
                    bForm.setLastValidateObjectId(this.Name);
                }

                if ( !this.Enabled )
                {
                    return;
                }

                if ( this.ReadOnly )
                {
                    return;
                }

                // 桁名を表示する
                if ( !GlobalInf.checkInputCodelist ) // 表示コードチェックをしない場合だけ表示する
                {
                    // When code checking is on, Validating binds the name instead, before checking
                    // it.
                    if ( !string.Empty.Equals(CodeKbn) && NameObject != null )
                    {
                        bindName();
                    }
                }

                // ValidateValue情報をnullにする
                validatedValue = null;

            }
            catch ( Exception ex )
            {
                // Errors are logged and not rethrown, so validation completes.
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// Enterイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_Enter(object sender, System.EventArgs e)
        {
            // Checks the required-field rule on Enter rather than Validating, since Validating
            // would break Tab navigation (see the note below).
            if ( this.DesignMode )
            {
                // Designer instances skip all focus handling.
                return;
            }

            try
            {
                // 以下順不同

                _enterKeyFlg = false;
                // カーソル移動フラグクリア
                forwardCheckFlg = false;

                // superメソッド呼び出し
                BaseForm bForm = (BaseForm)(this.FindForm());

                // 空入力エラーチェック
                if ( GlobalInf.checkInputNeed )
                {
                    // 通常のエラーチェック
                    //
                    // ※タブを移る時、validatingではなくenterを使わないとタブキーの機能が損なわれる
                    //
                    // エラーチェックで問題なければvalidatedにて最終ValidatedItemIDFieldを更新しているので、そちらを参照することで最低限の動作が可能。
                    Control prevItem = bForm.getPrevField(this.Name);
                    // The previous field is blocked only if it was the last control validated, is
                    // not a key field, is required, and is empty; then focus returns to it and the
                    // message names the column title, or the control name without bind info.
                    if ( prevItem != null )
                    {
                        if ( bForm.getLastValidateObjectId().Equals(prevItem.Name) )
                        {
                            if ( !bForm.isFieldInKeys(prevItem.Name) )
                            {
                                if ( bForm.isFieldInNeeds(prevItem.Name) )
                                {
                                    if ( String.Empty.Equals(ControlUtil.getString(prevItem)) )
                                    {

                                        String prevName = prevItem.Name;
                                        BindColumn bindCol = bForm.getFieldInfo(prevItem.Name);
                                        if ( bindCol != null )
                                        {
                                            prevName = bindCol.colTitle;
                                        }
                                        bForm.focusObject(prevItem.Name);
                                        MessageUtil.showMessage("HMSVCOMN_03", new string[] { prevName });

                                        // Returning here skips clearing the last validated id and
                                        // the snapshot for this box, so the check triggers again
                                        // on the next Enter.
                                        return;

                                    }
                                }
                            }
                        }
                    }

                    // 最終ValidatedItemIDをEnterの時に内容が問題無いものとしてnull化する
                    //
                    // ※前の項目がValidatedされているケース（＝問題無いケース）で今の項目にEnterしたタイミングでnull化
                    // ※前の項目が未validate、つまり、入力値が空の状態で今の項目にEnterしているケースでの最終ValidatedItemIDはずっと残っている
                    bForm.setLastValidateObjectId("");
                }

                // Disabled or read-only boxes keep their display text and take no snapshot.
                if ( !this.Enabled )
                {
                    return;
                }

                if ( this.ReadOnly )
                {
                    return;
                }

                // 背景色セット
                ControlUtil.getFocusOperation(this);

                // Non-FREE text is turned back into its raw editing form while focused; Leave
                // formats it again.
                if ( _textKind != ControlUtil.TextKinds.FREE )
                {
                    this.Text = ControlUtil.getOriginalValue(this.Text, this.TextKind, this.Prefix);
                }

                // 大小チェック
                bForm.checkRangeOperation(this.Name);

                // save値保存
                if ( null == saveValue )
                {
                    // The snapshot is taken only when saveValue is null, which Leave guarantees;
                    // after clearSaveValue or refreshSaveValue the preset value is kept and Leave
                    // compares against it.
                    saveValue = this.Text;
                    forceChangeFlg = false;
                }

                // validate値保存
                if ( null == validatedValue )
                {
                    // Kept until Validated clears it, so a later Enter before a successful
                    // validation keeps the first captured text.
                    validatedValue = this.Text;
                }

                // Selecting all lets typing replace the whole value.
                this.SelectAll();

                // Tells the form this box last received focus.
                bForm.setLastObject(this);
            }
            catch ( Exception ex )
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// Leaveイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_Leave(object sender, System.EventArgs e)
        {
            if ( this.DesignMode )
            {
                return;
            }

            try
            {
                // 以下順不同
                bool keyFlg = this._enterKeyFlg;
                // The flag is copied before clearing so this Leave still uses the state it had on
                // arrival.
                this._enterKeyFlg = false;
                forwardCheckFlg = false;

                string savedValue = saveValue;
                // Cleared before the early returns so the next Enter always takes a fresh
                // snapshot.
                saveValue = null;

                // Runs even for disabled or read-only boxes, so focus styling is undone
                // regardless.
                ControlUtil.lostFocusOperation(this);

                if ( !this.Enabled )
                {
                    return;
                }

                if ( this.ReadOnly )
                {
                    return;
                }

                // テキスト種別ごと処理
                if ( TextKind == ControlUtil.TextKinds.DATE )
                {
                    // yyyy/MM/dd
                    // から
                    // yyyyMMdd
                    // に変更
                    if ( !"".Equals(this.Text) )
                    {
                        // 日付フォーマットモード
                        if ( GlobalInf.dateFmtMode )
                        {
                            // 自分の入力した値が日付かどうかをチェックする
                            DateTime dt = DateTime.Now;
                            // DateTime.TryParse uses the current culture; a parsed value is
                            // rewritten as four-digit year with two-digit month and day, and the
                            // slashes are then removed, giving eight digits, while unparsable text
                            // only loses its slashes.
                            if ( DateTime.TryParse(this.Text, out dt) )
                            {
                                this.Text = dt.ToString("yyyy/MM/dd");
                            }
                        }

                        // 日付スラッシュ抹消
                        this.Text = this.Text.Replace("/", "");
                    }

                    // 和暦8桁表示設定で和暦4桁6桁を入力された場合は補完処理を実施する
                    if ( GlobalInf.date6mode )
                    {
                        string trimmed = this.Text.Trim();

                        // Six characters get "20" in front and four characters get the current
                        // four-digit year, so both end as eight characters; other lengths are left
                        // alone.
                        if ( trimmed.Length == 6 )
                        {
                            this.Text = "20" + trimmed;
                        }
                        else if ( trimmed.Length == 4 )
                        {
                            this.Text = DateTime.Now.ToString("yyyy") + trimmed;
                        }
                    }
                }
                else if ( TextKind == ControlUtil.TextKinds.ZEROPAD )
                {
                    double num = 0;
                    if ( double.TryParse(this.Text, out num) )
                    {
                        // A parsable number is padded on the left to MaxLength: with MaxLength 5,
                        // "42" becomes "00042"; text that does not parse is kept unchanged.
                        this.Text = num.ToString().PadLeft(MaxLength, '0');
                    }
                }

                // デフォルト値表示
                if ( AutoDefaultMode )
                {
                    // Applied before the change test, so a default filled into an empty box counts
                    // as a change.
                    if ( "".Equals(this.Text) )
                    {
                        string defaultVal = DefaultValue;
                        if ( "".Equals(defaultVal) )
                        {
                            defaultVal = DateTime.Now.ToString("yyyyMMdd");
                        }
                        this.Text = defaultVal;
                    }
                }

                // テキストが入力から変更されている、または常時確定モード、または強制更新の時
                if ( !this.Text.Equals(savedValue) || this.AlwaysValidateMode || forceChangeFlg )
                {
                    // The comparison uses the normalised text against the Enter snapshot, so
                    // typing "42" that pads back to the saved "00042" is not a change.
                    forceChangeFlg = false;

                    // 要求により大文字変換
                    if ( _toUpper )
                    {
                        // Done before notifying so the form receives the upper-cased text.
                        this.Text = this.Text.ToUpper();
                    }

                    // enter, tab確定モード
                    if ( !_enterValidateMode || keyFlg )
                    {
                        // Notification first, then parameter saving, then the child control; in
                        // enter-validate mode none of this happens unless the flag was set on
                        // arrival.
                        BaseForm bForm = (BaseForm)(this.FindForm());

                        // 変換済みであることを通知する
                        bForm.validatedObject(this, !_exceptChanged);

                        // パラメータ保存をする
                        bForm.checkEvent(this);

                        // An empty text never changes the child control.
                        if ( _childObject != null )
                        {
                            if ( !"".Equals(this.Text) )
                            {
                                ControlUtil.setString(_childObject, _childValue);
                            }
                        }
                    }
                }

                // FREE text is left as typed; other kinds are converted to display form below.
                if ( _textKind == ControlUtil.TextKinds.FREE ) //FREE以下はここでテキスト更新
                {
                    return;
                }

                // FREEモード以外
                if ( !string.Empty.Equals(this.Text) )
                {
                    // Empty text stays empty instead of being formatted.
                    this.Text = ControlUtil.getDispValue(this.Text, this.TextKind, this.MaxLength, this.Prefix);
                }
            }
            catch ( Exception ex )
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// コード検索ダイアログ呼出し
        /// </summary>
        public void searchCode()
        {
            // Opens a modal code list seeded with this box's code kind, hint mode, current text,
            // parent code and field map.
            CodeListForm codeSearch = new CodeListForm();
            codeSearch.target = this;
            codeSearch.hanKbn = _codeKbn;
            codeSearch.hintMode = _codeHintMode;
            codeSearch.nowValue = this.Text;

            if ( ParentCode != null )
            {
                codeSearch.parentMode = true;
                codeSearch.pHanCd = ControlUtil.getUniqueValue(ParentCode);
            }

            codeSearch.extMap = _codeFieldsMap;

            codeSearch.ShowDialog();

            if ( !string.Empty.Equals(codeSearch.hanCd) )
            {
                // A non-empty choice replaces the text, and unless it was picked by keyboard a Tab
                // is sent so Leave and validation run as if the user tabbed out.
                this.Text = codeSearch.hanCd;

                if ( !codeSearch.isKeySelect )
                {
                    // 規定のテキストを送信する
                    SendKeys.Send("{TAB}");
                }
            }
            // The dialog is disposed after its result has been read.
            codeSearch.Dispose();
        }

        /// <summary>
        /// KeyDownイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Clearing here means only a KeyPress following this key can arm forwarding.
            try
            {
                // 前回のキーで立ったまま残ったカーソル移動フラグはクリア
                forwardCheckFlg = false;

                // プロパティウィンドウ用
                if ( this.DesignMode )
                {
                    return;
                }

                if ( !this.Enabled )
                {
                    return;
                }

                if ( this.ReadOnly )
                {
                    return;
                }

                // ↓キーで検索画面を呼び出すという機能
                if ( e.KeyCode == Keys.Down && (!GlobalInf.cursormovemode || e.Shift) && GlobalInf.searchdownkey )
                {
                    // Down opens a search only when the down-key setting is on and either
                    // cursor-move mode is off or Shift is held; SearchId wins over CodeKbn, and
                    // the calendar is used only for DATE boxes with neither.
                    if ( SearchMode )
                    {
                        // 検索項目識別子がセットされていた場合、フォーム内で開くeventを実行する
                        if ( !String.Empty.Equals(SearchId) )
                        {
                            BaseForm bForm = (BaseForm)(this.FindForm());
                            bForm.createItemSearchEvent(this);
                        }
                        else if ( !String.Empty.Equals(CodeKbn) )
                        {
                            // 選択肢が動的項目識別子の場合、コード検索画面を呼び出す
                            searchCode();
                        }
                        else if ( TextKind == ControlUtil.TextKinds.DATE )
                        {
                            // 日付項目の場合かつ、カーソル移動入力OFF＋＋shift＋↓の場合カレンダーモード
                            showCalendar();
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // Errors are logged and the key is processed normally.
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// [制御キー]の何れかのキーか判定
        /// </summary>
        /// <param name="cValue">入力されたキー</param>
        /// <returns>判定結果</returns>
        private bool isCtrlChar(char cValue)
        {
            // Character 13 counts here too, so Enter passes the KANA character filter and is
            // stopped by the separate Enter branch.
            if ( (cValue == 8) |        //BackSpace  
            (cValue == 13) )            //Enter                
            { return true; }

            return false;
        }

        /// <summary>
        /// [CrtlキーとC(コピー)]の同時押しか判定
        /// </summary>
        /// <param name="iKey">入力されたキー</param>
        /// <returns>判定結果</returns>
        private bool isCtrlC(char iKey)
        {
            if ( iKey == 3 ) //__Ctrl + C 
            { return true; }

            return false;
        }


        /// <summary>
        /// [CrtlキーとV(ペースト)]の同時押しか判定
        /// </summary>
        /// <param name="iKey">入力されたキー</param>
        /// <returns>判定結果</returns>
        private bool isCtrlV(char iKey)
        {
            if ( iKey == 22 )//__Ctrl + V
            { return true; }

            return false;
        }


        /// <summary>
        /// KeyPressイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // プロパティウィンドウ用
            if ( this.DesignMode )
            {
                return;
            }

            if ( !this.Enabled )
            {
                return;
            }
            if ( this.ReadOnly )
            {
                return;
            }

            // テキストタイプ判定
            if ( TextKind == ControlUtil.TextKinds.KANA )
            {
                // 半角英数、カンマ、ピリオド、スペース、&、（、）以外は入力不可
                if ( (!isCtrlC(e.KeyChar)) && (!isCtrlV(e.KeyChar)) 
                   && (!isCtrlChar(e.KeyChar))
                   && e.KeyChar != ',' && e.KeyChar != '.' && e.KeyChar != ' ' && e.KeyChar != '&' //__イレギュラー
                   && e.KeyChar != '(' && e.KeyChar != ')' //__イレギュラー
                   && (e.KeyChar < 48 || e.KeyChar > 57) //__イレギュラー
                   && (e.KeyChar < 65 || e.KeyChar > 90)
                   && (e.KeyChar < 97 || e.KeyChar > 122)
                   && (e.KeyChar < 65382 || e.KeyChar > 65439)
                    )
                {
                    // Only the listed punctuation, ASCII digits and letters, code points 65382
                    // through 65439, Backspace, Enter, Ctrl+C and Ctrl+V pass; for example 'a'
                    // (97) passes and '-' (45) is rejected.
                    e.Handled = true;
                }
                else if ( e.KeyChar == 13 ) // Enterの入力を抑止する
                {
                    // Enter passed the filter above and is suppressed here.
                    e.Handled = true;
                }
            }
            else
            {
                // Enter is suppressed in single-line boxes; Multiline boxes accept it as a new
                // line.
                if ( e.KeyChar == '\r' ) // Enterの入力を抑止する
                {
                    if ( !Multiline ) //複数行はEnter押させてみる
                    {
                        e.Handled = true;
                    }
                }
            }

            //各入力型でコードチェックされた場合は、カーソル移動が抑止されるので
            //制御キーで無い場合は、カーソル移動フラグをたてておく
            if ( !e.Handled )
            {
                // Only keys that were not rejected arm auto-forward, until the next key or Leave,
                // so a blocked key or a programmatic Text change never moves focus.
                forwardCheckFlg = true;
            }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns>チェック結果</returns>
        public bool checkInput()
        {
            // The parameterless check includes the code-name check.
            return checkInput(true);
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <param name="needCodeCheck">Code チェックを行う場合 true</param>
        /// <returns>チェック結果</returns>
        public bool checkInput(bool needCodeCheck)
        {
            // タイプ別入力チェック実施
            if ( !ControlUtil.checkInput(this.Value, this.TextKind, this.MaxLength, this.MinValue, this.MaxValue) )
            {
                // The type and range check uses the raw Value, not the displayed text.
                return false;
            }

            // A code-name check passes when the text is empty or there is no label; a non-empty
            // text with an empty label means no name was found and fails.
            if ( needCodeCheck )
            {
                // 連動表示コードチェック
                if ( !"".Equals(this.Text) )
                {
                    if ( NameObject != null )
                    {
                        if ( "".Equals(NameObject.Text) )
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// FieldItemCheckイベント呼出処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected virtual void OnFieldItemCheck(FieldItemCheckEventArgs e)
        {
            // Subscribers set errorFlg to block the focus change.
            if ( this.FieldItemCheck != null )
            {
                this.FieldItemCheck(this, e);
            }
        }

        /// <summary>
        /// Validatingイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if ( this.DesignMode )
                {
                    return;
                }

                if ( !this.Enabled )
                {
                    return;
                }

                if ( this.ReadOnly )
                {
                    return;
                }

                // The form decides whether this focus change is checked at all.
                BaseForm bForm = (BaseForm)(this.FindForm());

                // 保存ボタンなど入力チェックを行わない状態であったらValidateをしない
                if ( bForm.isNoCheckState() )
                {
                    // ValidateされたときのValue値を画面へ反映
                    if ( validatedValue != null )
                    {
                        // Restores the text captured on Enter through the Value setter, which
                        // formats it and rebinds the name.
                        this.Value = validatedValue;
                    }
                    return;
                }


                // コードチェックがtrueの場合に桁名を表示する
                if ( GlobalInf.checkInputCodelist )
                {
                    if ( !string.Empty.Equals(CodeKbn) && NameObject != null )
                    {
                        // Binding before checkInput means the code check sees the label for the
                        // current text.
                        bindName();
                    }
                }

                if ( !checkInput(GlobalInf.checkInputCodelist) )
                {
                    MessageUtil.showMessage("HMSVCOMN_14");

                    // Cancelling keeps focus in this box until the value is corrected.
                    e.Cancel = true;

                    return;
                }

                if ( CustomInputCheck )
                {
                    // In enter-validate mode the custom check waits for the enter flag, matching
                    // the Leave notification.
                    if ( !_enterValidateMode || _enterKeyFlg )
                    {
                        //バリデイト
                        FieldItemCheckEventArgs args = new FieldItemCheckEventArgs();
                        args.FieldId = this.Name;
                        args.CheckedValue = this.Text;
                        args.errorFlg = false;
                        args.valueChanged = false;

                        OnFieldItemCheck(args);

                        //エラーあるならフォーカス変更不可
                        if ( args.errorFlg )
                        {
                            // A handler's error cancels the focus change without a built-in
                            // message.
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // Exceptions are logged and focus is not kept.
                Logger.errorLog(ex);
            }
        }


        #region カーソル移動入力

        /// <summary>
        /// 入力最大桁制限
        /// </summary>
        private void limitText()
        {
            //byte数制限

            if ( !this._byteMode )
            {
                // Byte truncation applies only in byte mode; character limits are left to
                // MaxLength.
                return;
            }

            if ( string.IsNullOrEmpty(this.Text) )
            {
                return;
            }

            if ( BaseLogic.lenByte(this.Text) <= MaxLength )
            {
                return;
            }

            // Reassigning Text raises TextChanged again and re-enters this method; the caret is
            // then moved to the end.
            this.Text = BaseLogic.LeftB(this.Text, this.MaxLength);
            this.SelectionStart = this.Text.Length;
        }

        private void doForward()
        {
            //カーソル移動
            if ( this._autoForwardMode )
            {
                // Empty text never forwards, even when MaxLength is zero.
                if ( !string.IsNullOrEmpty(this.Text) )
                {
                    // Moves on by sending Tab once the character count (the byte count in byte
                    // mode) reaches MaxLength, so Leave and validation run as if the user had tabbed.
                    if ( (this._byteMode ? BaseLogic.lenByte(this.Text) : this.Text.Length) >= MaxLength )
                    {
                        SendKeys.Send("{TAB}");

                    }
                }
            }
        }

        /// <summary>
        /// TextChangedイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_TextChanged(object sender, System.EventArgs e)
        {

            try
            {
                //プロパティウィンドウ用
                if ( this.DesignMode )
                {
                    return;
                }

                // Truncation runs before forwarding, so a truncated full field can still tab on.
                limitText();

                //カーソル移動入力
                if ( forwardCheckFlg )
                {
                    // Cleared before doForward so text changes caused by the Tab or by truncation
                    // re-entering this handler do not forward twice.
                    forwardCheckFlg = false;
                    doForward();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// MouseClickイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            try
            {
                //プロパティウィンドウ用
                if ( this.DesignMode )
                {
                    return;
                }


                // A single click in a date box selects the whole value.
                if ( this.TextKind == ControlUtil.TextKinds.DATE )
                {
                    this.SelectAll();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// MouseDoubleClickイベント処理
        /// </summary>
        /// <param name="sender">送信元コントロール</param>
        /// <param name="e"></param>
        private void BaseTextBox_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            try
            {
                //プロパティウィンドウ用
                if ( this.DesignMode )
                {
                    return;
                }

                if ( this.TextKind == ControlUtil.TextKinds.DATE )
                {
                    // Double-click places the caret at the clicked character with an empty
                    // selection.
                    int nowPos = this.GetCharIndexFromPosition(e.Location);

                    this.Select(nowPos, 0);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///  保存値クリア
        /// </summary>
        public void clearSaveValue()
        {
            // "" is not null, so the next Enter keeps it and Leave treats any non-empty text as a
            // change.
            saveValue = "";
        }


        /// <summary>
        ///  保存値更新
        /// </summary>
        public void refreshSaveValue()
        {

            // Makes the current text the comparison value, so an unchanged value on Leave is not
            // reported.
            saveValue = this.Text;
        }


        #endregion カーソル移動入力

        #region カレンダー表示

        /// <summary>
        /// カレンダー呼出し
        /// </summary>
        public void showCalendar()
        {
            try
            {
                // The calendar starts from the current text only when the box is not empty.
                CalendarForm cal = new CalendarForm();

                if ( !"".Equals(this.Text) )
                {
                    cal.defaultValue = this.Text;
                }

                cal.ShowDialog();

                if ( cal.isSelected )
                {
                    this.Text = cal.selectedValue;

                    // Tabbing on after a pick runs Leave, so the date is normalised and reported.
                    SendKeys.Send("{TAB}");
                }
                cal.Dispose();
            }
            catch ( Exception )
            {
            }
        }

        #endregion カレンダー表示

        /// <summary>
        /// 強制更新フラグ設定
        /// </summary>
        /// <param name="bFlg">該当値</param>
        public void setForceChangeFlg(bool bFlg)
        {
            // Lets callers force the next Leave to report even without a text change.
            forceChangeFlg = bFlg;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合 true</param>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is disposed here; the base class releases the window.
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// イベント設定
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.TextChanged += new System.EventHandler(this.BaseTextBox_TextChanged);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseTextBox_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.BaseTextBox_MouseDoubleClick);
            this.Enter += new System.EventHandler(this.BaseTextBox_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseTextBox_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BaseTextBox_KeyPress);
            this.Leave += new System.EventHandler(this.BaseTextBox_Leave);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseTextBox_Validating);
            this.Validated += new System.EventHandler(this.BaseTextBox_Validated);
            this.ResumeLayout(false);
        }
    }
}
