namespace torrelio
{
    partial class BaseRadio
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
            // BaseRadio
            // 
            this.Leave += new System.EventHandler(this.BaseRadio_Leave);
            this.Enter += new System.EventHandler(this.BaseRadio_Enter);
            this.CheckedChanged += new System.EventHandler(this.BaseRadio_CheckedChanged);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
