namespace torrelio
{
    partial class BaseComboBox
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
            // BaseComboBox
            // 
            this.SelectedValueChanged += new System.EventHandler(this.BaseComboBox_SelectedValueChanged);
            this.Enter += new System.EventHandler(this.BaseComboBox_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseComboBox_KeyDown);
            this.Leave += new System.EventHandler(this.BaseComboBox_Leave);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseComboBox_Validating);
            this.Validated += new System.EventHandler(this.BaseComboBox_Validated);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
