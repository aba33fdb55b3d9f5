/*
 * Provides a date entry box that uses the mask "0000/00/00". Prompt and literals are excluded from
 * Text, so the value moves in and out as bare yyyyMMdd digits. Enter records the text once as
 * saveValue. Leave compares against it, clears it, and on a change fills in a short year, applies
 * the default value, and calls the owning BaseForm's validatedObject and checkEvent. Validating
 * cancels focus loss when checkInput fails, unless the text is listed in ExceptValues. The Down
 * key opens CalendarForm and writes back the picked value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 日付入力用拡張テキストボックスクラスです。
    /// </summary>
    public partial class BaseDateTime : MaskedTextBox, IBaseControl, IFocusControl
    {
        /// <summary>動的作成オブジェクトモードを指定します</summary>
        private bool _isDynamic = false;
        /// <summary>コード区分を取得／設定します</summary>
        private string _codeKbn = string.Empty;
        /// <summary>紐づけ名称コントローを取得／設定します</summary>
        private Control _nameObject = null;
        /// <summary>処理内容欄の種類を取得／設定します</summary>
        private ControlUtil.TextKinds _textKind = ControlUtil.TextKinds.FREE;
        /// <summary>グループ化用のＩＤを取得／設定します</summary>
        private string _groupId = string.Empty;
        /// <summary>紐づけ画面呼び出しＩＤを取得／設定します</summary>
        private string _searchId = string.Empty;
        /// <summary> フォーカス時背景色を取得／設定します</summary>
        private int _keepBackColor = 0;
        /// <summary>上位階層項目を取得／設定します。</summary>
        private Control _parentCode = null;
        /// <summary>変更値比較用</summary>
        private string saveValue = null;
        /// <summary>形式チェック除外値リスト（Program.SystemNV.チェック除外パターンリスト）</summary>
        private string _exceptValues = string.Empty;
        /// <summary>デフォルト値（自動補完）</summary>
        private string _defaultValue = string.Empty;
        /// <summary>テキストボックスが変更になった時に以下の動作を行う：「デフォルト値が設定されていたらそちらを、されていないなら今日の日付をセット」</summary>
        private bool _autoDefaultMode = false;
        /// <summary>アクティブになっても背景色を変えないかどうかのフラグです</summary>
        private bool _backColorKeepFlg = false;

        /// <summary>
        /// 形式チェック除外値リストを取得／設定します。
        ///（Program.SystemNV.チェック除外パターンリスト）
        /// </summary>
        public string ExceptValues
        {
            get { return _exceptValues; }
            set { _exceptValues = value; }
        }

        /// <summary>
        /// デフォルト値（自動補完）。
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// テキストボックスが変更になった時に以下の動作を行う：
        /// 「デフォルト値が設定されていたらそちらを、されていないなら今日の日付をセット」
        /// </summary>
        public bool AutoDefaultMode
        {
            get { return _autoDefaultMode; }
            set { _autoDefaultMode = value; }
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
        /// コード区分を取得／設定します
        /// </summary>
        public string CodeKbn
        {
            get { return _codeKbn; }
            set { _codeKbn = value; }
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
        /// 上位階層項目を取得／設定します。
        /// </summary>
        public Control ParentCode
        {
            get { return _parentCode; }
            set { _parentCode = value; }
        }

        /// <summary>
        /// 処理内容欄の種類を取得／設定します。
        /// </summary>
        public ControlUtil.TextKinds TextKind
        {
            get { return _textKind; }
            set { _textKind = value; }
        }

        /// <summary>
        /// テキストボックスに値をセットします。（yyyyMMdd形式のみ）
        /// </summary>
        /// <param name="yyyyMMdd"></param>
        public void setString(string yyyyMMdd)
        {
            // Assigning digits fills the mask positions in order, so yyyyMMdd displays as
            // yyyy/MM/dd.
            this.Text = yyyyMMdd;
        }

        /// <summary>
        /// テキストボックスから値を取得します。（yyyyMMdd形式のみ）
        /// </summary>
        /// <returns></returns>
        public string getString()
        {
            // TextMaskFormat excludes both prompt and literals, so the result holds digits only
            // and is empty when nothing has been entered.
            return this.Text;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDateTime()
        {
            this.InitializeComponent();
            // The input method editor is disabled because the mask accepts only digits.
            this.ImeMode = ImeMode.Disable;
        }

        /// <summary>
        /// フォーカス取得時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDateTime_Enter(object sender, EventArgs e)
        {
            try
            {
                // フォーカス取得時の背景色変更
                if (this.Enabled && !this.ReadOnly)
                {
                    // The focus colour is applied only when the box is editable, and the same
                    // condition guards the restore in Leave.
                    ControlUtil.getFocusOperation(this);
                }

                // 選択表示
                try
                {
                    // Focus and SelectAll are wrapped on their own, so a failure there does not
                    // stop the baseline and last-object recording below.
                    this.Focus();
                    this.SelectAll();
                }
                catch (Exception) { }

                // saveValue is null only after construction or a Leave, so the text at the start
                // of this focus visit becomes the baseline.
                if (this.saveValue == null)
                {
                    this.saveValue = this.Text;
                }

                // A box on a form that is not a BaseForm throws here, and the exception is logged.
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
        private void BaseDateTime_Leave(object sender, EventArgs e)
        {
            try
            {
                // The baseline is read and cleared first, so the next Enter always records a fresh
                // one.
                string savedValue = this.saveValue;
                this.saveValue = null;
                // Only a changed text runs the completion and form checks, while the background
                // colour is restored either way. A null baseline, from a Leave without an Enter,
                // counts as a change.
                if (!this.Text.Equals(savedValue))
                {
                    // テキストボックスの内容が変わったときのみ

                    #region 入力された桁数に応じて年を補完する
                    if (GlobalInf.date6mode)
                    {
                        // Trim drops blanks left by unfilled mask positions. Six digits yyMMdd
                        // become "20" followed by those digits, making eight. Four digits MMdd get
                        // the current four-digit year in front. Any other length is left for
                        // checkInput to judge.
                        string trimmed = this.Text.Trim();
                        if (trimmed.Length == 6)
                        {
                            // yyMMdd
                            this.Text = "20" + trimmed;
                        }
                        else if (trimmed.Length == 4)
                        {
                            // MMdd
                            this.Text = DateTime.Now.ToString("yyyy") + trimmed;
                        }
                    }
                    #endregion

                    #region 自動補完モードなら
                    // Runs after the year completion, so only a still-empty field is filled: with
                    // DefaultValue, or with today's yyyyMMdd when DefaultValue is empty.
                    if (this.AutoDefaultMode)
                    {
                        // 入力の度に「何も入力されていない場合」はデフォルト値かなければ今日の日付を補完
                        if ("".Equals(this.Text))
                        {
                            string defaultVal = this.DefaultValue;

                            if ("".Equals(defaultVal))
                            {
                                defaultVal = DateTime.Now.ToString("yyyyMMdd");
                            }

                            this.Text = defaultVal;
                        }
                    }
                    #endregion

                    // The form checks see the completed or defaulted text, not what was typed.
                    BaseForm f = (BaseForm)this.FindForm();
                    f.validatedObject(this);
                    f.checkEvent(this);
                }

                // フォーカス喪失時の背景色変更
                if (this.Enabled && !this.ReadOnly)
                {
                    // Restores the background colour whether or not the text changed.
                    ControlUtil.lostFocusOperation(this);
                }
            }
            catch (Exception g) 
            {
                Logger.errorLog(g);
            }
        }

        /// <summary>
        /// カレンダーを表示します。
        /// </summary>
        public void showCalendar()
        {
            try
            {
                // The calendar starts from the current digits. On a pick, the value is written and
                // Tab is sent, so Leave runs the change handling. Any exception, including from
                // the dialog, is swallowed here.
                CalendarForm frm = new CalendarForm();
                frm.defaultValue = this.Text;
                frm.ShowDialog();
                if (frm.isSelected)
                {
                    this.setString(frm.selectedValue);
                    SendKeys.Send("{TAB}");
                }
                // ShowDialog does not dispose the form, so it is disposed after isSelected and
                // selectedValue have been read.
                frm.Dispose();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// キーイベント取得
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDateTime_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Same key rule as the combo box: Down alone when cursor-move mode is off,
                // Shift+Down when it is on.
                if (e.KeyCode == Keys.Down && (!GlobalInf.cursormovemode || e.Shift))
                {
                    // カレンダーを表示する
                    this.showCalendar();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 入力チェック処理
        /// </summary>
        /// <returns>
        /// 入力エラーの場合はfalse、入力内容に問題がない時はtrue
        /// </returns>
        public bool checkInput()
        {
            // Spaces are removed so unfilled positions do not count. ExceptValues holds bracketed
            // entries, for example "[99999999][00000000]". A val of "99999999" finds "[99999999]"
            // and passes without the date check.
            string val = this.Text.Replace(" ", "");

            // ユーザーが登録した例外値に一致する場合はチェック行わない
            if (!string.IsNullOrEmpty(this.ExceptValues))
            {
                if (!string.IsNullOrEmpty(val))
                {
                    string token = "[" + val + "]";
                    if (this.ExceptValues.IndexOf(token) >= 0)
                    {
                        return true;
                    }
                }
            }

            // 共通の入力チェック
            if (!ControlUtil.checkInput(val, ControlUtil.TextKinds.DATE, 0))
            {
                // Anything not excepted, including empty text, is judged by the shared DATE check
                // in ControlUtil.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validating検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDateTime_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // Enabledではない場合は検証は行わない
                if (!this.Enabled)
                {
                    return;
                }

                // 変更不可の場合は検証は行わない
                if (this.ReadOnly)
                {
                    return;
                }

                // 日付形式の入力検証を行う
                if (!this.checkInput())
                {
                    // Cancelling keeps focus in the box after message HMSVCOMN_14 is shown, so the
                    // user must correct the date first. Disabled and read-only boxes never reach
                    // this point.
                    MessageUtil.showMessage("HMSVCOMN_14");
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception f) 
            {
                Logger.errorLog(f);
            }
        }
    }
}
