/*
 * Base search form that keeps the result a caller reads back after the dialog (a selected flag, a
 * value, its key separator and all column values), along with switches for select mode, save mode
 * and searching on load. OnLoad passes only the first call through to the base load, so later Load
 * events leave the screen as it is. isResetSaveForm returns false here, and derived forms can
 * override it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using ksp;

namespace torrelio
{
    /// <summary>
    /// 検索系フォーム基底クラス
    /// </summary>
    public class BaseSearchForm : BaseForm, ISearchForm
    {
        public SearchInf.MODE opeMode;
        /// <summary>
        /// Values for first display, with their order kept in initValuesOrder; both stay null until
        /// a caller sets them.
        /// </summary>
        public Hashtable initValues = null; // 初期表示時設定用
        public ArrayList initValuesOrder = null; // 初期表示時設定用順序
        private bool _isSelected = false; // 選択状態であるかどうか
        private string _selectedValue = string.Empty; // 選択結果値
        private string _selectedKeySeparator = string.Empty; // 選択結果値の区切り文字
        /// <summary>
        /// Stays null until assigned, so readers of SelectedAllValues must allow for null.
        /// </summary>
        private SortedList _selectedAllValues = null; // 選択結果値(全列)
        /// <summary>
        /// Select mode and auto-select start on; save mode starts off.
        /// </summary>
        private bool _selectMode = true; // 選択モードかどうか
        private bool _saveMode = false; // 画面遷移系
        private bool _autoSelectMode = true; // 画面遷移系
        /// <summary>
        /// Set only after base.OnLoad returns, so if a Load handler throws, the flag stays false
        /// and the next load runs again.
        /// </summary>
        protected bool loadedFlg = false; // load済みフラグ

        /// <summary>
        /// 選択結果値(全列)
        /// </summary>
        public SortedList SelectedAllValues
        {
            get { return _selectedAllValues; }
            set { _selectedAllValues = value; }
        }

        /// <summary>
        /// 選択結果値
        /// </summary>
        public string SelectedValue
        {
            get { return _selectedValue; }
            set { _selectedValue = value; }
        }

        /// <summary>
        /// 選択結果値の区切り文字
        /// </summary>
        public string SelectedKeySeparator
        {
            get { return _selectedKeySeparator; }
            set { _selectedKeySeparator = value; }
        }

        /// <summary>
        /// 選択状態であるかどうか
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        /// <summary>
        /// 選択モードかどうかのプロパティ
        /// </summary>
        public bool SelectMode
        {
            get { return _selectMode; }
            set { _selectMode = value;	}
        }

        /// <summary>
        /// SAVEして次のフォームへ行くモード設定プロパティ
        /// </summary>
        public bool SaveMode
        {
            get { return _saveMode; }
            set { _saveMode = value; }
        }

        /// <summary>
        /// ロードと同時に一覧を検索するモード設定プロパティ
        /// </summary>
        public bool AutoSelectMode
        {
            get { return _autoSelectMode; }
            set { _autoSelectMode = value; }
        }

        /// <summary>
        /// SAVEした際のリセットの必要性
        /// </summary>
        /// <returns></returns>
        public virtual bool isResetSaveForm(BaseSearchForm newForm)
        {
            return false;
        }

        /// <summary>
        /// ロード処理は一度だけ行う（Mono は ShowDialog で再表示するたびに Load を発生させるため、
        /// 保存画面の設定と検索条件・一覧をそのまま残す）
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Returning before base.OnLoad keeps the Load event from reaching derived handlers;
            // setting loadedFlg back to false lets it fire again.
            if (loadedFlg) return;
            base.OnLoad(e);
            loadedFlg = true;
        }

        #region Windows フォーム デザイナで生成されたコード 

        //Form は dispose をオーバーライドしてコンポーネント一覧を消去します。
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。 
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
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
