/*
 * Makes a radio button change its background on focus and restore it on leave through ControlUtil.
 * It also reports to its BaseForm when it becomes checked. Only the checking side notifies the
 * form, so switching the choice within a group produces one checkEvent.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 拡張ラジオボタンです。
    /// </summary>
    public partial class BaseRadio : RadioButton, IBaseControl, IFocusControl
    {
        /// <summary>グループ化用のＩＤを取得／設定します</summary>
        private string _groupId = string.Empty;
        /// <summary> フォーカス時背景色を取得／設定します</summary>
        private int _keepBackColor = 0;
        /// <summary>アクティブになっても背景色を変えないかどうかのフラグです</summary>
        private bool _backColorKeepFlg = false;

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
        public BaseRadio()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// フォーカス取得時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseRadio_Enter(object sender, EventArgs e)
        {
            try
            {
                // フォーカス取得時の背景色変更
                ControlUtil.getFocusOperation(this);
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
        private void BaseRadio_Leave(object sender, EventArgs e)
        {
            try
            {
                // フォーカス喪失時の背景色変更
                ControlUtil.lostFocusOperation(this);
            }
            catch (Exception f)
            {
                Logger.errorLog(f);
            }
        }

        /// <summary>
        /// チェック変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseRadio_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // CheckedChanged fires for both the button being checked and the one being
                // unchecked, and only the newly checked one reaches checkEvent.
                if (((RadioButton)sender).Checked)
                {
                    BaseForm bf = (BaseForm)this.FindForm();
                    // FindForm returns null while the button is not yet on a form, for example
                    // when Checked is set before it is added, so the call is skipped. A form that
                    // is not a BaseForm makes the cast throw, and the exception is logged.
                    if (bf != null)
                    {
                        bf.checkEvent(this);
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
