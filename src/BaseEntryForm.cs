/*
 * Base form for entry screens that carries the state BaseEntryLogic works on. BaseEntryLogic sets
 * entryMode and refMode on each mode change. It reads initValues during init, both to fill fields
 * and to decide on an initial search. It sets IsUpdated only after a save has committed.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio {
    /// <summary>
    /// 入力画面基底クラスです。
    /// </summary>
    public class BaseEntryForm : BaseForm {

        #region 入力画面独自メンバの定義

        /// <summary>
        /// Starts at NONE and refMode at UPD; doSettingMode overwrites both on every mode change.
        /// </summary>
        public EntryInf.MODE entryMode = EntryInf.MODE.NONE;
        public EntryInf.REFMODE refMode = EntryInf.REFMODE.UPD;
        /// <summary>
        /// Field-id to value pairs. When set, BaseEntryLogic.init by default runs an initial
        /// search, and it casts each key and value to String.
        /// </summary>
        public Hashtable initValues = null;
        public Hashtable resultValues = null;

        public bool IsUpdated {
            get  {
                return this._isUpdated;
            }

            set  {
                this._isUpdated = value;
            }
        }

        /// <summary>
        /// Backing field for IsUpdated; it stays false until a save in BaseEntryLogic commits.
        /// </summary>
        private bool _isUpdated = false;


        #endregion

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing ) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // BaseEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "BaseEntryForm";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
