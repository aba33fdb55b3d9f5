/*
 * Shows a single month calendar for picking one date. The caller may set defaultValue as yyyyMMdd
 * before showing it, and Load preselects that day. Picking a date stores it in selectedValue as
 * yyyyMMdd, sets isSelected and closes. Escape closes with isSelected left false, so the caller
 * reads both fields after the form closes.
 */
namespace torrelio
{
    using System.Windows.Forms;
    using System;
    using System.Drawing;

    public class CalendarForm : Form
    {
        #region public プロパティ

        // カレンダーから選択された値
        public bool isSelected = false;
        /// <summary>
        /// Holds the picked date as yyyyMMdd; it is only meaningful when isSelected is true.
        /// </summary>
        public String selectedValue = "";

        // カレンダー初期表示時値
        public String defaultValue = "";
        #endregion


        #region フォームへの張り付け

        private System.ComponentModel.IContainer components = null;

        public CalendarForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void monthCalendar1_DateSelected(object sender, DateRangeEventArgs e)
        {
            try
            {
                // e.Start is the first day of the chosen range, and only that day is returned.
                selectedValue = e.Start.ToString("yyyyMMdd");
                isSelected = true;
                Close();
            }
            catch
            {
            }
        }

        private void monthCalendar1_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Closing here leaves isSelected false, so the caller keeps its previous value.
                if (e.KeyCode == Keys.Escape)
                {
                    Close();
                }
            }
            catch
            {
            }
        }

        private void CalendarForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(defaultValue))
                {
                    // Text not exactly in yyyyMMdd form throws and is swallowed, leaving the
                    // calendar on its own default date.
                    monthCalendar1.SelectionStart = DateTime.ParseExact(defaultValue, "yyyyMMdd", null);
                    // Both ends of the selection are set to the same day, so one day is
                    // highlighted.
                    monthCalendar1.SelectionEnd = monthCalendar1.SelectionStart;
                }
            }
            catch
            {
            }
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
            this.SuspendLayout();
            // 
            // monthCalendar1
            // 
            this.monthCalendar1.Location = new System.Drawing.Point(0, 0);
            this.monthCalendar1.Name = "monthCalendar1";
            this.monthCalendar1.TabIndex = 0;
            this.monthCalendar1.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendar1_DateSelected);
            this.monthCalendar1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.monthCalendar1_KeyDown);
            // 
            // CalendarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(219, 188);
            this.Controls.Add(this.monthCalendar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalendarForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "カレンダー";
            this.Load += new System.EventHandler(this.CalendarForm_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.MonthCalendar monthCalendar1;
        #endregion
        #endregion
    }
}
