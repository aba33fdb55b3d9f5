/*
 * Provides a popup list for choosing a code. The caller fills the public fields (target, hanKbn
 * and the optional mode fields) before showing it. Load has CodeListLogic fill and position the
 * list. Enter or a click stores the chosen code in hanCd, and hanNm unless parentMode is set.
 * Escape ends without a choice. isKeySelect tells whether the choice came from the keyboard.
 */
namespace torrelio
{
    using System.Windows.Forms;
    using System.Drawing;
    using System;
    using System.ComponentModel;

    public class CodeListForm : BaseForm
    {
        /// <summary>
        /// Control the list opens beside. It must be set before Load, because init reads its
        /// position and size.
        /// </summary>
        public Control target;
        public String hanKbn;
        public String hanCd = string.Empty;
        public String hanNm = string.Empty;
        /// <summary>
        /// Lists child codes under pHanCd instead of plain codes and returns only hanCd.
        /// </summary>
        public bool parentMode = false;
        public String pHanCd = string.Empty;
        /// <summary>
        /// Comma-separated key=value pairs. Only the keys are used, naming extra fields appended to
        /// each list line.
        /// </summary>
        public String extMap = string.Empty;
        /// <summary>
        /// When nowValue is not empty, only codes starting with nowValue are listed.
        /// </summary>
        public bool hintMode = false;
        public String nowValue = string.Empty;

        // キー押下時に選択されたらtrue
        public bool isKeySelect = false;
        public bool enterSelected = false;

        private CodeListLogic logic;

        #region フォーム記述

        #region フォームへの張り付け

        private System.ComponentModel.IContainer components = null;

        public CodeListForm()
        {
            InitializeComponent();
            logic = new CodeListLogic(this);
        }

        #region フォーム表示

        private void CodeListForm_Load(object sender, EventArgs e)
        {
            try
            {
                logic.init();
            }
            catch (Exception ie)
            {
                parseError(ie);
            }
        }

        #endregion

        #region フォームイベント

        private void lstCode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    // enterSelected is set even when no item is selected and nothing is returned.
                    enterSelected = true;
                    logic.select(true);
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    logic.end();
                }
            }
            catch (Exception ie)
            {
                parseError(ie);
            }
        }

        private void lstCode_Click(object sender, EventArgs e)
        {
            try
            {
                // A click selects at once, with isKeySelect false.
                logic.select(false);
            }
            catch (Exception ie)
            {
                parseError(ie);
            }
        }

        private void lstCode_DoubleClick(object sender, EventArgs e)
        {
        }
        #endregion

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
            this.lstCode = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lstCode
            // 
            this.lstCode.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.lstCode.FormattingEnabled = true;
            this.lstCode.Location = new System.Drawing.Point(0, 0);
            this.lstCode.Name = "lstCode";
            this.lstCode.Size = new System.Drawing.Size(186, 225);
            this.lstCode.TabIndex = 0;
            this.lstCode.Click += new System.EventHandler(this.lstCode_Click);
            this.lstCode.DoubleClick += new System.EventHandler(this.lstCode_DoubleClick);
            this.lstCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstCode_KeyDown);
            // 
            // CodeListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(185, 225);
            this.Controls.Add(this.lstCode);
            this.KeyPreview = true;
            this.Name = "CodeListForm";
            this.Text = "コード選択";
            this.Load += new System.EventHandler(this.CodeListForm_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Public so that CodeListLogic can fill it and read the selection.
        /// </summary>
        public System.Windows.Forms.ListBox lstCode;
        #endregion
        #endregion
        #endregion
    }
}
