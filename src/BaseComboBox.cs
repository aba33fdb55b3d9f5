/*
 * Maps between a code and a display name in a combo box. Without a code division the items are
 * plain strings, and each item is its own code. With one, initControl and refreshList bind a
 * DataTable with "code" and "name" columns, filled from CodeUtil, and the Value property reads and
 * writes the code. The focus handlers share saveValue. Enter records the value once, and Leave
 * compares against it, clears it, and on a change calls the owning BaseForm's validatedObject and
 * checkEvent. When ChangeEventMode is on, that work moves to SelectedValueChanged. The Down key
 * and searchCode open search dialogs for picking a code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// コード入力を伴うコンボボックスです。
    /// </summary>
    public partial class BaseComboBox : ComboBox, IBaseControl, IFocusControl
    {
        /// <summary>静的モードを取得／設定します。</summary>
        private bool _staticMode = false;
        /// <summary>動的作成オブジェクトモードを指定します</summary>
        private bool _isDynamic = false;
        /// <summary>厳密チェックモードを指定します</summary>
        private bool _strictMode = false;
        /// <summary>選択値が変更後にイベントを発生させるかを指定する</summary>
        private bool _changeEventMode = false;
        /// <summary>コード区分を取得／設定します</summary>
        private string _codeKbn = string.Empty;
        /// <summary>コードヒント表示を取得／設定します。</summary>
        private bool _codeHintMode = false;
        /// <summary>検索モードを取得／設定します。</summary>
        private bool _searchMode = true;
        /// <summary>グループ化用のＩＤを取得／設定します</summary>
        private string _groupId = string.Empty;
        /// <summary>紐づけ画面呼び出しＩＤを取得／設定します</summary>
        private string _searchId = string.Empty;
        /// <summary> フォーカス時背景色を取得／設定します</summary>
        private int _keepBackColor = 0;
        /// <summary>アクティブになっても背景色を変えないかどうかのフラグです</summary>
        private bool _backColorKeepFlg = false;
        /// <summary>上位階層項目を取得／設定します。</summary>
        private Control _parentCode = null;
        /// <summary>紐づけ名称コントローを取得／設定します</summary>
        private Control _nameObject = null;
        /// <summary>変更値比較用</summary>
        private string saveValue = null;
        /// <summary>値変更時の検証処理の除外モード</summary>
        private bool _exceptChanged = false;

        /// <summary>
        /// 静的モードを取得／設定します。
        /// </summary>
        public bool StaticMode
        {
            get { return _staticMode; }
            set { _staticMode = value; }
        }

        /// <summary>
        /// 選択値が変更後にイベントを発生させるかを指定する
        /// </summary>
        public bool ChangeEventMode
        {
            get { return _changeEventMode; }
            set { _changeEventMode = value; }
        }

        /// <summary>
        /// 厳密チェックモードを取得／設定します。
        /// </summary>
        public bool StrictMode
        {
            get { return _strictMode; }
            set { _strictMode = value; }
        }

        /// <summary>
        /// アクティブになっても背景色を変えないかどうかのフラグ
        /// </summary>
        public bool BackColorKeepFlg
        {
            get { return _backColorKeepFlg; }
            set { _backColorKeepFlg = value; }
        }

        /// <summary>
        /// 検索モードを取得／設定します。
        /// </summary>
        public bool SearchMode
        {
            get { return _searchMode; }
            set { _searchMode = value; }
        }

        /// <summary>
        /// フォーカス時背景色を取得／設定します。
        /// </summary>
        public int KeepBackColor
        {
            get { return _keepBackColor; }
            set { _keepBackColor = value; }
        }

        /// <summary>
        /// 紐づけ画面呼び出しＩＤを取得／設定します。
        /// </summary>
        public string SearchId
        {
            get { return _searchId; }
            set { _searchId = value; }
        }

        /// <summary>
        /// グループ化用のＩＤを取得／設定します。
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        /// <summary>
        /// 動的作成オブジェクトモードを指定します。
        /// </summary>
        public bool IsDynamic
        {
            get { return _isDynamic; }
            set { _isDynamic = value; }
        }

        /// <summary>
        /// コード区分を取得／設定します。
        /// </summary>
        public string CodeKbn
        {
            get { return _codeKbn; }
            set { _codeKbn = value; }
        }

        /// <summary>
        /// コードヒント表示を取得／設定します
        /// </summary>
        public bool CodeHintMode
        {
            get { return _codeHintMode; }
            set { _codeHintMode = value; }
        }

        /// <summary>
        /// 上位階層項目を取得／設定します。
        /// </summary>
        public Control ParentCode
        {
            get { return _parentCode; }
            set { _parentCode = value; }
        }

        /// <summary>
        /// 紐づけ名称コントローを取得／設定します。
        /// </summary>
        public Control NameObject
        {
            get { return _nameObject; }
            set { _nameObject = value; }
        }

        /// <summary>
        /// 現在の値
        /// </summary>
        public string Value
        {
            get
            {
                // The getter gets its result from whichever selection source matches how the list
                // was filled.
                string ret = "";

                // An index of -1 means nothing is selected, so the result stays an empty string
                // rather than null.
                if (this.SelectedIndex >= 0)
                {
                    // Without a code division the selected item is a plain string and is returned
                    // as is. With one, ValueMember "code" makes SelectedValue the code column of
                    // the selected row.
                    if (string.IsNullOrEmpty(this.CodeKbn))
                    {
                        ret = (string)this.SelectedItem;
                    }
                    else
                    {
                        ret = (string)this.SelectedValue;
                    }
                }

                return ret;
            }
            set
            {
                try
                {
                    // The designer has no form or bound data, so the setter does nothing there.
                    if (this.DesignMode)
                    {
                        // デザイナ上でのエラー回避用
                        System.Diagnostics.Debug.WriteLine("BaseComboBox.Value set");
                        return;
                    }

                    // An empty string clears the selection. Any other value selects by code (the
                    // item itself without a code division), and a code that is not in the list
                    // leaves the selection as the binding decides.
                    if (!String.Empty.Equals(value))
                    {
                        if (string.IsNullOrEmpty(this.CodeKbn))
                        {
                            this.SelectedItem = value;
                        }
                        else
                        {
                            this.SelectedValue = value;
                        }
                    }
                    else
                    {
                        // Mono moves a bound combo from -1 to index 0 on the first assignment;
                        // the second one empties it.
                        this.SelectedIndex = -1;
                        this.SelectedIndex = -1;
                    }
                    // The linked name control is refreshed after both branches, so it receives the
                    // display text of whatever selection resulted, including a cleared one.
                    if (this.NameObject != null)
                    {
                        this.bindName();
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 値変更時の検証処理の除外モードを取得／設定します。
        /// </summary>
        public bool ExceptChanged
        {
            get { return _exceptChanged; }
            set { _exceptChanged = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseComboBox()
        {
            // InitializeComponent wires the focus, key, validation and selection handlers below.
            this.InitializeComponent();
        }

        /// <summary>
        /// テキストボックスに紐づけられた名称を表示します。
        /// </summary>
        public void bindName()
        {
            // Copies the display name, not the code. NameObject must be non-null, which every
            // caller in this class checks before calling.
            this.NameObject.Text = this.Text;
        }

        /// <summary>
        /// 入力された文字列からコードに一致する行の値を取得します。
        /// </summary>
        /// <param name="sName">名称</param>
        /// <returns>コード</returns>
        public string getMatchValue(string sName)
        {
            // Stays empty when no row matches, and checkInput and the Validating handler treat an
            // empty result as an unknown entry.
            string code = "";

            // DataSource is the DataTable built by initControl. Without one (no code division),
            // the items are plain strings and a matching item is its own code.
            DataTable dtSource = (DataTable)this.DataSource;
            if (dtSource == null)
            {
                return this.Items.Contains(sName) ? sName : code;
            }

            // 一覧から取得
            foreach (DataRow dr in dtSource.Rows)
            {
                // The first row whose name equals sName exactly wins. For example, with rows (01,
                // Tokyo) and (02, Osaka), an sName of "Osaka" gives "02". sName must be non-null
                // for Equals to be called.
                if (sName.Equals(dr["name"].ToString()))
                {
                    code = dr["code"].ToString();
                    break;
                }
            }
            return code;
        }

        /// <summary>
        /// 現在選択している値からコードに一致する行の値を取得します。
        /// </summary>
        /// <returns>コード</returns>
        public string getNowMatchValue()
        {
            // Uses the edited Text, so in DropDown style it reflects what the user typed, not
            // necessarily a selected row.
            return this.getMatchValue(this.Text);
        }

        /// <summary>
        /// 検証モードの終了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseComboBox_Validated(object sender, EventArgs e)
        {
            try
            {
                // A disabled combo keeps its selection and name untouched.
                if (!this.Enabled)
                {
                    return;
                }

                // ドロップダウン形式の場合は入力文字列に一致するコードを選択する
                if (this.DropDownStyle == ComboBoxStyle.DropDown)
                {
                    string code = this.getNowMatchValue();
                    // code is a string, so Equals compares it by value against the current
                    // SelectedValue, and the assignment runs only when they differ. An unmatched
                    // entry gives "", which is then looked up among the codes.
                    if (!code.Equals(this.SelectedValue))
                    {
                        this.SelectedValue = code;
                    }
                }

                // 名称のバインド
                if (this.NameObject != null)
                {
                    this.bindName();
                }
            }
            catch (Exception f)
            {
                Logger.errorLog(f);
            }
        }

        /// <summary>
        /// フォーカス取得時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseComboBox_Enter(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }

            try
            {
                // 選択表示
                if (!this.Enabled)
                {
                    return;
                }

                // フォーカス取得時の背景色変更
                ControlUtil.getFocusOperation(this);

                // saveValue is null only after construction or a Leave, so the value at the start
                // of this focus visit becomes the baseline that Leave compares against.
                if (this.saveValue == null)
                {
                    this.saveValue = this.Value;
                }

                this.SelectAll();
                // The containing form is cast to BaseForm. A combo on another form type, or on no
                // form, throws here, and the exception is logged.
                BaseForm f = (BaseForm)this.FindForm();
                f.setLastObject(this);
            }
            catch (Exception f)
            {
                Logger.errorLog(f);
            }
        }

        /// <summary>
        /// フォーカス喪失時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseComboBox_Leave(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }

            try
            {
                // The baseline is read and cleared before the Enabled check, so even a disabled
                // combo starts fresh on its next Enter.
                string savedValue = this.saveValue;
                this.saveValue = null;

                // フォーカス喪失時の背景色変更
                ControlUtil.lostFocusOperation(this);

                if (!this.Enabled)
                {
                    return;
                }

                // Value is never null, so Equals is safe here. A null baseline, from a Leave
                // without an earlier Enter, counts as a change.
                if (!this.Value.Equals(savedValue))
                {
                    // 選択値変更時にイベントを発生させる設定の場合は
                    // 選択値変更イベントで処理するためここでは実行しない
                    if (!_changeEventMode)
                    {
                        BaseForm f = (BaseForm)this.FindForm();
                        // The second argument is the inverse of ExceptChanged, so setting
                        // ExceptChanged to true passes false to the form's validation.
                        f.validatedObject(this, !_exceptChanged);
                        f.checkEvent(this);
                    }
                }
            }
            catch (Exception f) 
            {
                Logger.errorLog(f);
            }
        }

        /// <summary>
        /// コードを選択するためのフォームを表示します。
        /// </summary>
        public void searchCode()
        {
            // Opens the code list modally, seeded with the code division, hint mode and current
            // value. When a parent control is set, the parent's code is passed through
            // ControlUtil.getString so the list is restricted to children.
            CodeListForm frm = new CodeListForm();
            frm.target = this;
            frm.hanKbn = this._codeKbn;
            frm.hintMode = this._codeHintMode;
            frm.nowValue = this.Value;
            if (this.ParentCode != null)
            {
                frm.parentMode = true;
                frm.pHanCd = ControlUtil.getString(this.ParentCode);
            }

            frm.ShowDialog();

            // An empty hanCd means nothing was picked, and the current value is left unchanged.
            if (!String.Empty.Equals(frm.hanCd))
            {
                this.Value = frm.hanCd;

                // グリッドに紐づいている場合はグリッドのキー操作で実現するためこの処理を実行しない
                if (!frm.isKeySelect)
                {
                    // Sending Tab moves focus to the next control, so Leave runs the change check
                    // right after the pick.
                    SendKeys.Send("{TAB}");
                }
            }
            // ShowDialog does not dispose the form, so it is disposed here after its results have
            // been read.
            frm.Dispose();
        }

        /// <summary>
        /// キーイベント取得
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!this.Enabled)
                {
                    return;
                }
                // Down opens the search when cursor-move mode is off, or Shift+Down when it is on.
                // For example, with cursormovemode true, a plain Down matches neither branch and
                // the key passes through.
                if (e.KeyCode == Keys.Down && (!GlobalInf.cursormovemode || e.Shift))
                {
                    if (this.SearchMode)
                    {
                        // The search needs SearchMode on and a SearchId set. The default SearchId
                        // is empty, so nothing opens until one is configured.
                        if (!String.Empty.Equals(this.SearchId))
                        {
                            BaseForm bf = (BaseForm)this.FindForm();
                            bf.createItemSearchEvent(this);
                        }
                    }
                }
                else if (e.Control && e.KeyCode == Keys.C)
                {
                    if (this.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        // Ctrl+Cが押された時は表示名称をクリップボードにコピー
                        Clipboard.SetText(this.Text);
                    }
                }
            }
            catch (Exception f) 
            {
                Logger.errorLog(f);
            }
        }

        /// <summary>
        /// 入力チェック処理
        /// </summary>
        /// <returns>入力エラーの場合はfalse、入力内容に問題がない時はtrue</returns>
        public bool checkInput()
        {
            return this.checkInput(true);
        }

        /// <summary>
        /// 入力チェック処理
        /// </summary>
        /// <returns>入力エラーの場合はfalse、入力内容に問題がない時はtrue</returns>
        public bool checkInput(bool needCodeCheck)
        {
            // needCodeCheck false, empty text and DropDownList style all pass. Only DropDown text
            // with no matching name fails, for example typing "Osak" when the rows hold "Osaka".
            if (needCodeCheck)
            {
                if (!"".Equals(this.Text))
                {
                    if (this.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        // 入力文字列に一致するコードがない場合はエラー
                        if (string.IsNullOrEmpty(this.getNowMatchValue()))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validating検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseComboBox_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // Enabledではない場合は検証は行わない
                if (!this.Enabled) return;

                // Applies the same rule as checkInput, but only in StrictMode. Cancelling keeps
                // focus in the combo after message HMSVCOMN_14 is shown.
                if (!"".Equals(this.Text))
                {
                    if (this.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        if (_strictMode)
                        {
                            // 入力文字列に一致するコードがない場合はエラー
                            if (string.IsNullOrEmpty(this.getNowMatchValue()))
                            {
                                MessageUtil.showMessage("HMSVCOMN_14");
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception f) 
            {
                Logger.errorLog(f);
            }
        }

        /// <summary>
        /// Dataコントロールを初期化します（単項目）
        /// </summary>
        public void initControl()
        {
            if (this.DesignMode)
            {
                return;
            }
            // Without a code division no table is bound, and the combo keeps whatever plain items
            // it was given.
            if (String.Empty.Equals(this._codeKbn))
            {
                return;
            }

            // getMatchValue and refreshList read the column names "code" and "name", so all three
            // must stay in step.
            DataTable dtSource = new DataTable("DataSource");
            dtSource.Columns.Add("code", typeof(string));
            dtSource.Columns.Add("name", typeof(string));

            this.DataSource = dtSource;
            this.ValueMember = "code";
            this.DisplayMember = "name";

            this.refreshList();
        }

        /// <summary>
        /// コード情報で一覧情報を更新します。
        /// </summary>
        public void refreshList()
        {
            if (!String.Empty.Equals(this._codeKbn))
            {
                DataTable dtSource = (DataTable)this.DataSource;
                // Returns early until initControl has bound a table, so refreshList only works
                // after initControl.
                if (dtSource == null)
                {
                    return;
                }

                // DataSourceは一度外しておく
                this.DataSource = null;

                // The rows are rebuilt while the table is detached, so the combo is not bound to
                // it during the clear and refill.
                dtSource.Rows.Clear();

                SortedList codeMap;
                // With a parent control, the entries come from the parent-filtered map, and the
                // child code column (id_c_han_cd) supplies each code.
                if (this.ParentCode != null)
                {
                    codeMap = CodeUtil.getCodeMap(this._codeKbn, ControlUtil.getString(this.ParentCode));
                }
                else
                {
                    codeMap = CodeUtil.getCodeMap(this._codeKbn);
                }

                // Builds a second SortedList to order the entries. The key is the code, prefixed
                // by the sort-key column and "/" when a sort-key column name is configured. For
                // example, sort key "2" with code "A01" gives "2/A01". Keys compare as strings, so
                // "10/…" sorts before "2/…".
                SortedList sortedMap = new SortedList();

                foreach (Hashtable ht in codeMap.Values)
                {
                    string key;
                    if (this.ParentCode != null)
                    {
                        key = ht[CodeUtil.id_c_han_cd].ToString();
                    }
                    else
                    {
                        key = ht[CodeUtil.id_han_cd].ToString();
                    }
                    if (!"".Equals(CodeUtil.id_sort_key))
                    {
                        key = ht[CodeUtil.id_sort_key].ToString() + "/" + key;
                    }

                    // Two entries with the same key make Add throw ArgumentException, which
                    // propagates to the caller of refreshList.
                    sortedMap.Add(key, ht);
                }

                // The rows are added in sortedMap order, so the drop-down shows that order. The
                // code again comes from the child or plain code column, depending on ParentCode.
                foreach (Hashtable ht in sortedMap.Values)
                {
                    string key;
                    if (this.ParentCode != null)
                    {
                        key = ht[CodeUtil.id_c_han_cd].ToString();
                    }
                    else
                    {
                        key = ht[CodeUtil.id_han_cd].ToString();
                    }
                    dtSource.Rows.Add(new object[] { key, ht[CodeUtil.id_han_nm].ToString() });
                }

                // DataSourceは一度外したのを付け直しておく
                this.DataSource = dtSource;

                this.ValueMember = "code";
                this.DisplayMember = "name";
                // Rebinding can select a row, so the index is reset to leave the refreshed list
                // with nothing selected.
                this.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// 値の変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Enabledではない場合は再検証は行わない
                if (!this.Enabled) return;

                // 変更後にイベント発生させる設定の場合は選択値変更時にチェック処理を発生させる
                if (this._changeEventMode)
                {
                    // In ChangeEventMode the checks run on every selection change, including
                    // changes made by code such as the Value setter, instead of on Leave. No
                    // exclusion flag is passed here, unlike in Leave.
                    BaseForm f = (BaseForm)this.FindForm();
                    f.validatedObject(this);
                    f.checkEvent(this);
                }
            }
            catch (Exception f)
            {
                Logger.errorLog(f);
            }
        }
    }
}
