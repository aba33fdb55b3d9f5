/*
 * Runs a code-list lookup when the button is clicked. With CodeKbn set, it opens CodeListForm
 * itself and writes the chosen name into LinkObject. Without CodeKbn, it moves focus to LinkObject
 * and delegates to that text box's own searchCode. Any exception during the click is swallowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 一覧検索ボタンです。
    /// </summary>
    public partial class CodeListButton : Button, IBaseControl
    {
        /// <summary>コード区分を取得／設定します</summary>
        private string _codeKbn = string.Empty;
        /// <summary>逆引き名称コントローを取得／設定します</summary>
        private BaseTextBox _linkObject;
        /// <summary>上位階層項目を取得／設定します。</summary>
        private Control _parentCode = null;
        /// <summary>グループ化用のＩＤを取得／設定します。</summary>
        private string _groupId = string.Empty;

        /// <summary>
        /// コード区分を取得／設定します。
        /// </summary>
        public string CodeKbn
        {
            get { return _codeKbn; }
            set { _codeKbn = value; }
        }

        /// <summary>
        /// 逆引き名称コントローを取得／設定します。
        /// </summary>
        public BaseTextBox LinkObject
        {
            get { return _linkObject; }
            set { _linkObject = value; }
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
        /// グループ化用のＩＤを取得／設定します。
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CodeListButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// クリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CodeListButton_Click(object sender, EventArgs e)
        {
            try
            {
                //------------------------------------------------------
                // 区分未指定時は紐づけテキストボックスにフォーカスを移動し
                // そのテキストボックスの検索を実行する
                //------------------------------------------------------
                if (!String.IsNullOrEmpty(this._codeKbn))
                {
                    // The dialog gets this button as its target, plus the code division.
                    CodeListForm frm = new CodeListForm();
                    frm.target = this;
                    frm.hanKbn = this._codeKbn;
                    if (this.ParentCode != null)
                    {
                        frm.parentMode = true;
                        // The parent's raw Text is sent as the parent code. BaseComboBox instead
                        // reads it through ControlUtil.getString.
                        frm.pHanCd = this.ParentCode.Text;
                    }
                    frm.ShowDialog();
                    if (!String.Empty.Equals(frm.hanCd))
                    {
                        if (this.LinkObject != null)
                        {
                            // Only the name (hanNm) is written. The chosen code itself is not
                            // stored in any control here.
                            this.LinkObject.Text = frm.hanNm;
                        }
                    }
                    frm.Dispose();
                }
                else
                {
                    if (this.LinkObject != null)
                    {
                        // The linked box must be enabled, visible and editable. Otherwise the
                        // click does nothing.
                        if (this.LinkObject.Enabled && this.LinkObject.Visible && !this.LinkObject.ReadOnly)
                        {
                            this.LinkObject.Focus();
                            this.LinkObject.searchCode();
                        }
                    }
                }
            }
            catch { }
        }
    }
}
