using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 一覧検索ボタンです。
    /// </summary>
    public partial class SearchButton : Button, IBaseControl
    {
        /// <summary>逆引き名称コントローを取得／設定します</summary>
        private BaseTextBox _linkObject;
        /// <summary>グループ化用のＩＤを取得／設定します。</summary>
        private string _groupId = string.Empty;

        /// <summary>
        /// 検索対象のテキストボックスを取得／設定します。
        /// </summary>
        public BaseTextBox LinkObject
        {
            get { return _linkObject; }
            set { _linkObject = value; }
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
        public SearchButton()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// クリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens when LinkObject is not set or cannot take input, and any
                // exception from the form call is logged.
                if (this.LinkObject != null)
                {
                    if (this.LinkObject.Enabled && this.LinkObject.Visible && !this.LinkObject.ReadOnly)
                    {
                        // Focus moves first, so the form's search handler and the Enter/Leave
                        // tracking treat the linked box as the active field.
                        this.LinkObject.Focus();
                        // This assumes the button is placed on a BaseForm.
                        BaseForm bf = (BaseForm)this.FindForm();
                        bf.createItemSearchEvent(this.LinkObject);
                    }
                }
            }
            catch (Exception f)
            {
                Logger.errorLog(f);
            }
        }
    }
}
