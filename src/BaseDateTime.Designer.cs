namespace torrelio
{
    partial class BaseDateTime
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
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
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseDateTime
            // 
            this.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.HidePromptOnLeave = true;
            this.Mask = "0000/00/00";
            this.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.ValidatingType = typeof(System.DateTime);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseDateTime_KeyDown);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseDateTime_Validating);
            this.Leave += new System.EventHandler(this.BaseDateTime_Leave);
            this.Enter += new System.EventHandler(this.BaseDateTime_Enter);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
