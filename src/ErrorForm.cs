/*
 * Shows a list of errors in a read-only two-column grid, with buttons for CSV output and for
 * closing. The caller fills errList before the form loads. On Load, ErrorLogic.init copies each
 * entry into a grid row. Each button handler delegates to ErrorLogic and passes any exception to
 * parseError.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torrelio {
    /// <summary>
    /// エラー情報画面クラスです。
    /// </summary>
    public class ErrorForm : BaseForm {
        private ErrorLogic logic; 
        /// <summary>
        /// Must be set before Load; each element is read as a String[] with the key at 0 and the
        /// text at 1.
        /// </summary>
        public ArrayList errList; // エラー情報リスト　{ID, 情報}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorForm() {
            // この呼び出しは、Windows フォーム デザイナで必要です。
            InitializeComponent();
            // Created after InitializeComponent so that the grid exists when the logic uses it.
            logic = new ErrorLogic(this);
        }

        private void ErrorForm_Load(object sender, EventArgs e) {
            try {
                // Exceptions, including a null or ill-formed errList, are passed to parseError.
                logic.init();
            } catch(Exception ex) {
                this.parseError(ex);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            try {
                logic.close();
            } catch(Exception ex) {
                this.parseError(ex);
            }
        }

        private void btnOutput_Click(object sender, EventArgs e) {
            try {
                logic.report();
            } catch(Exception ex) {
                this.parseError(ex);
            }
        }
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
            this.grdList = new System.Windows.Forms.DataGridView();
            this.btnOutput = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdList)).BeginInit();
            this.SuspendLayout();
            // 
            // grdList
            // 
            this.grdList.AllowUserToAddRows = false;
            this.grdList.AllowUserToDeleteRows = false;
            this.grdList.AllowUserToResizeRows = false;
            this.grdList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.grdList.Location = new System.Drawing.Point(12, 44);
            this.grdList.MultiSelect = false;
            this.grdList.Name = "grdList";
            this.grdList.ReadOnly = true;
            this.grdList.RowTemplate.Height = 21;
            this.grdList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdList.Size = new System.Drawing.Size(946, 297);
            this.grdList.TabIndex = 2;
            // 
            // btnOutput
            // 
            this.btnOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOutput.Location = new System.Drawing.Point(12, 345);
            this.btnOutput.Margin = new System.Windows.Forms.Padding(4);
            this.btnOutput.Name = "btnOutput";
            this.btnOutput.Size = new System.Drawing.Size(112, 31);
            this.btnOutput.TabIndex = 6;
            this.btnOutput.Text = "CSV出力(&O)";
            this.btnOutput.UseVisualStyleBackColor = true;
            this.btnOutput.Click += new System.EventHandler(this.btnOutput_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(846, 345);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(112, 31);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "終了(&X)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "キー";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column1.Width = 80;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.HeaderText = "エラー情報";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ErrorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(972, 385);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOutput);
            this.Controls.Add(this.grdList);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Name = "ErrorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "エラー情報";
            this.Load += new System.EventHandler(this.ErrorForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdList)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #region "Windows フォーム デザイナで生成されたフィールド"
        public System.Windows.Forms.Button btnOutput;
        public System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.DataGridView grdList;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
    }

    /// <summary>
    /// エラー情報画面ロジッククラスです。
    /// </summary>
    public class ErrorLogic : BaseLogic {
        private const String PRG_ID = "Error";

        #region カラムの定義
        private const int COL_KEY    = 0;  // キー
        private const int COL_INFO   = 1;  // エラー情報
        #endregion

        private ErrorForm thisForm = null;
        private torrelio.UserProfile profile = torrelio.UserProfile.instance;

        /// <summary>
        /// コンストラクタ
        /// <param name="_thisForm">エラー情報画面</param>
        /// </summary>
        public ErrorLogic(ErrorForm _thisForm) {
            this.thisForm = _thisForm;
        }

        /// <summary>
        /// 検索を行います。
        /// </summary>
        private void search() {
            // Clears the grid first, so a repeated call does not duplicate rows.
            thisForm.grdList.RowCount = 0;
            foreach(String[] row in thisForm.errList) {
                // Rows.Add returns the new row's index, which is used to fill its two cells.
                int n = thisForm.grdList.Rows.Add();
                DataGridViewRow rowData = thisForm.grdList.Rows[n];
                rowData.Cells[COL_KEY].Value       = row[0]; // キー
                rowData.Cells[COL_INFO].Value      = row[1]; // エラー情報
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void init(){
            this.search();
        }

        public void close() {
            thisForm.Close();
        }

        public void report() {
            // Exports what is in the grid, not errList itself.
            this.outputCsv(thisForm.grdList);
        }
    }
}
