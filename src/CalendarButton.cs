/*
 * Provides a button that opens the calendar of a linked date-entry control when clicked.
 * LinkObject takes precedence over LinkControl. Only BaseDateTime and BaseTextBox targets react,
 * and only when enabled, visible and not read-only. Any error during the click is swallowed, so a
 * failing calendar does not surface to the form.
 */
namespace torrelio
{
    using System.Windows.Forms;
    using System;

    public class CalendarButton : Button, IBaseControl
    {
        #region プロパティ

        private BaseDateTime _linkObject = null;
        public BaseDateTime LinkObject
        {

            get { return _linkObject; }
            set { _linkObject = value; }
        }

        private Control _linkControl = null;
        public Control LinkControl
        {

            get { return _linkControl; }
            set { _linkControl = value; }
        }

        /// <summary>
        /// Carried for IBaseControl; nothing in the click handling reads it.
        /// </summary>
        private string _groupId = string.Empty;
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }
        #endregion

        #region フォームに貼る場合.

        private System.ComponentModel.IContainer components = null;

        public CalendarButton()
        {
            InitializeComponent();
        }

        private void CalendarButton_Click(object sender, EventArgs e)
        {
            try
            {
                Control target = null;
                // When both links are set, LinkObject wins and LinkControl is ignored.
                if (LinkObject != null)
                {
                    target = LinkObject;
                }
                else if (LinkControl != null)
                {
                    target = LinkControl;
                }
                if (target != null)
                {
                    // Any other type of linked control makes the click do nothing.
                    if (target is BaseDateTime)
                    {
                        BaseDateTime tDate = (BaseDateTime)target;
                        // Disabled, hidden or read-only targets ignore the click. Focus moves to
                        // the target before its calendar opens.
                        if (tDate.Enabled && tDate.Visible && !tDate.ReadOnly)
                        {
                            tDate.Focus();
                            tDate.showCalendar();
                        }
                    }
                    else if (target is BaseTextBox)
                    {
                        BaseTextBox tDate = (BaseTextBox)target;
                        if (tDate.Enabled && tDate.Visible && !tDate.ReadOnly)
                        {
                            tDate.Focus();
                            tDate.showCalendar();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Releases the designer component container, which stays null unless components are added.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // CalendarButton
            //
            this.Click += new System.EventHandler(this.CalendarButton_Click);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
