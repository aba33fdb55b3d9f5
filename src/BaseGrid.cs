/*
 * Extends DataGridView into a grid driven by per-form configuration, with its own database load
 * and save. configure reads the settings into column definitions (colMap), key and filter lists,
 * code and search maps, and action lists (handleMap), and builds the typed columns through
 * createColumnObject. loadBind or loadScriptBind fill rows through loadRecs, and saveBind turns
 * hidden, flagged and stored rows into delete, update and insert SQL. While the user edits, cell
 * events check and normalize values, keep a per-row change flag and run the configured actions
 * through doEvent. The shared eventRowNo tells actions which row they work on. configure must run
 * after the grid is on a BaseForm and before any load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Linq;

namespace torrelio
{

    /// <summary>
    /// 標準グリッドクラス。
    /// </summary>
    public class BaseGrid : DataGridView
    {

        /// <summary>変更フラグコントロールID初期値。</summary>
        private const string CHGFLG_ID = "chg_flg";
        /// <summary>更新対象コントロールID初期値。</summary>
        private const string RECFLG_ID = "rec_flg";
        /// <summary>チェックボックスコントロールID初期値。</summary>
        private const string CHECKBOX_ID = "checkbox";

        /// <summary>列型-文字列。</summary>
        private const string COLTYPE_STRING = "s";
        /// <summary>列型-文字列-中央合わせ。</summary>
        private const string COLTYPE_STRING_CENTER = "sc";
        /// <summary>列型-文字列-右合わせ。</summary>
        private const string COLTYPE_STRING_RIGHT = "sr";
        /// <summary>列型-文字列-バイト数で長さ制限。</summary>
        private const string COLTYPE_BYTE_STRING = "b";
        /// <summary>列型-数値。</summary>
        private const string COLTYPE_NUMBER = "n";
        /// <summary>列型-数値。(小数0桁)</summary>
        private const string COLTYPE_DECIMAL = "d";
        /// <summary>列型-数値。(小数1桁)</summary>
        private const string COLTYPE_DECIMAL1 = "d1";
        /// <summary>列型-チェック。</summary>
        private const string COLTYPE_CHECK = "c";
        /// <summary>列型-浮動小数-小数1桁。</summary>
        private const string COLTYPE_FLOAT1 = "f1";
        /// <summary>列型-浮動小数-小数2桁。</summary>
        private const string COLTYPE_FLOAT2 = "f2";
        /// <summary>列型-浮動小数-小数3桁。</summary>
        private const string COLTYPE_FLOAT3 = "f3";
        /// <summary>列型-浮動小数-小数4桁。</summary>
        private const string COLTYPE_FLOAT4 = "f4";
        /// <summary>列型-小数1桁-画面上のみ(アクションで小数に再設定)</summary>
        private const string COLTYPE_GAIKA1 = "g1";
        /// <summary>列型-小数2桁-画面上のみ(アクションで小数に再設定)</summary>
        private const string COLTYPE_GAIKA2 = "g2";
        /// <summary>列型-日付マスク付文字列型。</summary>
        private const string COLTYPE_MASK_DATE = "md";
        /// <summary>列型-年月マスク付文字列型。</summary>
        private const string COLTYPE_MASK_MONTH = "mm";
        /// <summary>列型-テキスト日付型。</summary>
        private const string COLTYPE_DATE = "dt";
        /// <summary>列型-テキスト年月型。</summary>
        private const string COLTYPE_MONTH = "mo";
        /// <summary>列型-カスタム型。</summary>
        private const string COLTYPE_MASK_CUSTOM = "mc";
        /// <summary>列型-ボタン型。</summary>
        private const string COLTYPE_BUTTON = "bt";

        /// <summary>設定属性フォーム名。</summary>
        private string _configFormId = string.Empty;
        /// <summary>設定属性フォーム名取得。</summary>
        public string ConfigFormId
        {
            // Read by configure: when not empty, this replaces the host form's Name as the form
            // key for ConfigUtil.getFormConfig, so the grid reads the settings stored under that
            // id.
            get { return _configFormId; }
            set { _configFormId = value; }
        }


        /// <summary>切替表示のグリッドかどうか。</summary>
        private bool _staticMode = false;
        /// <summary>切替表示のグリッドかどうか取得。</summary>
        public bool StaticMode
        {
            get { return _staticMode; }
            set { _staticMode = value; }
        }

        /// <summary>自動新規かどうか。</summary>
        private bool _autoNewRow = false;
        /// <summary>自動新規かどうか取得。</summary>
        public bool AutoNewRow
        {
            // Checked by ProcessDialogKey. When Enter finds no further cell to move to and the
            // current row is the new-row placeholder, one blank row is inserted there and the view
            // scrolls to the last row.
            get { return _autoNewRow; }
            set { _autoNewRow = value; }
        }

        /// <summary>ヘルパー前進可かをセット。</summary>
        private bool _forwardStrictMode = false;
        /// <summary>ヘルパー前進可かを取得・セット。</summary>
        public bool ForwardStrictMode
        {
            // When true, Enter navigation in moveNextCell will not leave a required cell that is
            // still empty. It queues a click on ForwardStrictHelperButton instead and reports the
            // key as handled.
            get { return _forwardStrictMode; }
            set { _forwardStrictMode = value; }
        }

        /// <summary>ヘルパー前進補助ボタン。</summary>
        private Button _forwardStrictHelperButton = null;
        /// <summary>ヘルパー前進補助ボタンを取得・セット。</summary>
        public Button ForwardStrictHelperButton
        {
            // Clicked through BeginInvoke by moveNextCell. When it is null, an empty required cell
            // simply blocks the move and nothing is clicked.
            get { return _forwardStrictHelperButton; }
            set { _forwardStrictHelperButton = value; }
        }

        /// <summary>Read-Only項目にフォーカスするモードかどうかをセット。</summary>
        private bool _focusReadOnlyMode = false;
        /// <summary>Read-Only項目にフォーカスするモードかどうかを取得・セット。</summary>
        public bool FocusReadOnlyMode
        {
            // Lets moveNextCell stop on visible read-only cells as well as editable ones, for
            // example to let the user step through locked keys.
            get { return _focusReadOnlyMode; }
            set { _focusReadOnlyMode = value; }
        }

        /// <summary>Enterキー押下時、画面で制御（標準はフォーカス移動）するかどうかをセット。</summary>
        private bool _enterKeyNormalMode = false;
        /// <summary>Enterキー押下時、画面で制御（標準はフォーカス移動）するかどうかを取得・セット。</summary>
        public bool EnterKeyNormalMode
        {
            // When true, ProcessDataGridViewKey and ProcessDialogKey pass Return to the base
            // DataGridView. That skips the input check, the custom next-cell search and the
            // AutoNewRow insert.
            get { return _enterKeyNormalMode; }
            set { _enterKeyNormalMode = value; }
        }

        /// <summary>複合キーの区切り文字。</summary>
        private string _keySeparator = string.Empty;
        /// <summary>複合キーの区切り文字を取得・セット。</summary>
        public string KeySeparator
        {
            // Raw setting. getKeySeparatorString turns an empty value into "/" and the
            // two-character text \t into a real tab before keys are joined.
            get { return _keySeparator; }
            set { _keySeparator = value; }
        }

        /// <summary>行番号を設定する列ID。</summary>
        private string _seqFlgId = string.Empty;
        /// <summary>行番号を設定する列IDを取得・セット。</summary>
        public string SeqFlgId
        {
            // Column that setRowSeqNo also fills with the plain 1-based row number. It is ignored
            // when empty or when the id is not among the configured columns.
            get { return _seqFlgId; }
            set { _seqFlgId = value; }
        }

        /// <summary>登録動作を手動で制御するかどうかをセット。</summary>
        private bool _registManualMode = false;
        /// <summary>登録動作を手動で制御するかどうかを取得・セット。</summary>
        public bool RegistManualMode
        {
            get { return _registManualMode; }
            set { _registManualMode = value; }
        }

        /// <summary>カーソル移動後も値の編集モード継続するかどうかをセット。</summary>
        private bool _editKeepMode = false;
        /// <summary>カーソル移動後も値の編集モード継続するかどうかを取得・セット。</summary>
        public bool EditKeepMode
        {
            // With EditOnEnter editing, Left and Right stay inside a text editor that holds text
            // instead of moving to the neighbouring cell. An empty editor still lets the arrows
            // move.
            get { return _editKeepMode; }
            set { _editKeepMode = value; }
        }

        /// <summary>入力なし行を空行として扱うかどうかをセット。</summary>
        private bool _allowBlank = false;
        /// <summary>入力なし行を空行として扱うかどうかを取得・セット。</summary>
        public bool AllowBlank
        {
            // Changes how blank rows are treated. loadRecs and saveBind give blank rows the change
            // flag (saveBind only those above the last filled row). isEntry then counts a flagged
            // blank row as an entry, so it is written, and ignores hidden cells when looking for
            // input.
            get { return _allowBlank; }
            set { _allowBlank = value; }
        }

        /// <summary>フォーカスアウト時にイベント発生させる（Valued時は発生しない）動作にするかどうかをセット。</summary>
        private bool _changedEventMode = false;
        /// <summary>フォーカスアウト時にイベント発生させる（Valued時は発生しない）動作にするかどうかを取得・セット。</summary>
        public bool ChangedEventMode
        {
            // When true, name binding, configured actions and item-check events fire only when the
            // committed text differs from focusSaveValue, which CellEnter stores. When false they
            // fire on every validated cell.
            get { return _changedEventMode; }
            set { _changedEventMode = value; }
        }

        /// <summary>色設定を有効にするかどうかを取得・セット。</summary>
        private bool _colorManualFlg = false;
        /// <summary>色設定を有効にするかどうかを取得・セット。</summary>
        public bool ColorManualFlg
        {
            // When true, configure keeps GridColor and LockBackColor as set on the control instead
            // of taking the global grid colours.
            get { return _colorManualFlg; }
            set { _colorManualFlg = value; }
        }

        /// <summary>登録がDelete-Insert方式かをセット。</summary>
        private bool _deleteInsertMode = false;
        /// <summary>登録がDelete-Insert方式を取得・セット。</summary>
        public bool DeleteInsertMode
        {
            // In saveBind, visible rows not marked as stored are deleted by key before the write
            // pass. insertRow and afterDeleteProc clear the stored mark on the rows after the
            // change, so those rows are deleted and inserted again.
            get { return _deleteInsertMode; }
            set { _deleteInsertMode = value; }
        }

        /// <summary>主キーの変更を可能にするかどうかをセット。</summary>
        private bool _keyChangeableMode = false;
        /// <summary>主キーの変更を可能にするかどうかを取得・セット。</summary>
        public bool KeyChangeableMode
        {
            // When false, loadRecs makes every loaded key cell read-only, so the key values that
            // getSqlWhere reads for update and delete stay the ones that were loaded.
            get { return _keyChangeableMode; }
            set { _keyChangeableMode = value; }
        }

        /// <summary>常時入力可能なコントロールかどうか。</summary>
        private bool _alwaysEntryMode = false;
        /// <summary>常時入力可能なコントロールかどうか取得。</summary>
        public bool AlwaysEntryMode
        {
            get { return _alwaysEntryMode; }
            set { _alwaysEntryMode = value; }
        }

        /// <summary>列幅変更を保存するかどうか。</summary>
        private bool _saveColumnSize = false;
        /// <summary>列幅変更を保存するかどうか取得・セット。</summary>
        public bool SaveColumnSize
        {
            // When true, configure ends by calling loadColSize. Widths are written only when a
            // caller runs saveColSize.
            get { return _saveColumnSize; }
            set { _saveColumnSize = value; }
        }

        /// <summary>必須入力コントロールかどうか。</summary>
        private bool _required = true;
        /// <summary>必須入力コントロールかどうかを取得・セット。</summary>
        public bool Required
        {
            // checkSave rejects a grid with no entry rows only when this is true, which is the
            // default.
            get { return _required; }
            set { _required = value; }
        }

        /// <summary>件数表示を同期させるコントロール。</summary>
        private Control _countObject = null;
        /// <summary>件数表示を同期させるコントロールを取得・セット。</summary>
        public Control CountObject
        {
            // setRowCount writes the count of visible rows, not counting the new-row placeholder,
            // into this control's Text after every add, insert, hide and remove.
            get { return _countObject; }
            set { _countObject = value; }
        }

        /// <summary>チェックボックスコントロールId。</summary>
        private string _checkboxId = CHECKBOX_ID;
        /// <summary>チェックボックスコントロールIdを取得・セット。</summary>
        public string CheckboxId
        {
            // Column read by getCheckedValues and written by the one-argument setCheckedAll. Its
            // cells must hold bool or null values, because getCellChecked unboxes them directly.
            get { return _checkboxId; }
            set { _checkboxId = value; }
        }

        /// <summary>変更フラグコントロールId。</summary>
        private string _chgFlgId = CHGFLG_ID;
        /// <summary>変更フラグコントロールIdを取得・セット。</summary>
        public string ChgFlgId
        {
            // Per-row change-flag column. CellValueChanged stores 1 in it, and saveBind and
            // checkSave skip rows whose flag cell is empty. Every use first checks that colMap
            // contains this id, so a grid without the column writes every entry row.
            get { return _chgFlgId; }
            set { _chgFlgId = value; }
        }

        /// <summary>更新フラグコントロールId。</summary>
        private string _recFlgId = RECFLG_ID;
        /// <summary>更新フラグコントロールIdを取得・セット。</summary>
        public string RecFlgId
        {
            // Per-row stored-record column. The text "1" means the row came from the database and
            // is updated; anything else means it is inserted. loadRecs writes "1" when the query
            // result lacks this column.
            get { return _recFlgId; }
            set { _recFlgId = value; }
        }

        /// <summary>新規のみの入力コントロールの背景色。</summary>
        private Color _lockBackColor =
            GlobalInf.gridLockColorFlg ? GlobalInf.gridLockColor : Color.FromArgb(128, 255, 255);
        /// <summary>新規のみの入力コントロールの背景色を取得・セット。</summary>
        public Color LockBackColor
        {
            // Handed to every text and mask column built by createColumnObject.
            // resetSelectionColor also uses it as the selection colour of read-only cells. The
            // initializer and configure both compare against the literal default colour.
            get { return _lockBackColor; }
            set { _lockBackColor = value; }
        }

        /// <summary>
        /// セルのチェックボックスをクリック1回で動作させるかどうかをセット。
        /// </summary>
        private bool _cellDirtyHandled = false;
        /// <summary>
        /// セルのチェックボックスをクリック1回で動作させるかどうかを取得・セット。
        /// </summary>
        public bool CellDirtyHandled
        {
            // When true, BaseGrid_CurrentCellDirtyStateChanged commits a check-box click at once
            // and runs its actions. CellValidated then skips check columns, so their actions do
            // not run a second time.
            get { return _cellDirtyHandled; }
            set { _cellDirtyHandled = value; }
        }

        /// <summary>
        /// グリッドのタイトルキャプションに表示するテキストをセットします。
        /// </summary>
        private string _title = "";
        /// <summary>
        /// グリッドのタイトルキャプションに表示するテキストを取得・セットします。
        /// </summary>
        public string Title
        {
            // Prefixed in brackets to the row number in every showCellMessage text, for example
            // "[Detail] 3".
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>選択行変更イベントデリゲート。</summary>
        public delegate void SelectRowEventHandler(object sender, SelectRowEventArgs e);
        /// <summary>選択行変更イベント。</summary>
        public event SelectRowEventHandler SelectRow;
        /// <summary>新規行作成直後イベントデリゲート。</summary>
        public delegate void NewRowEventHandler(object sender, NewRowEventArgs e);
        /// <summary>新規行作成直後イベント。</summary>
        public event NewRowEventHandler NewRow;
        /// <summary>物理検索イベントデリゲート。</summary>
        public delegate void GridItemSearchEventHandler(object sender, GridItemSearchEventArgs e);
        /// <summary>物理検索イベント。</summary>
        public event GridItemSearchEventHandler ItemSearch;
        /// <summary>物理チェックイベントデリゲート。</summary>
        public delegate void GridItemCheckEventHandler(object sender, GridItemCheckEventArgs e);
        /// <summary>物理チェックイベント。</summary>
        public event GridItemCheckEventHandler ItemCheck;
        /// <summary>チェック直前イベントデリゲート。</summary>
        public delegate void CheckCellEventHandler(object sender, CheckCellEventArgs e);
        /// <summary>チェック直前イベント。</summary>
        public event CheckCellEventHandler CheckCell;
        /// <summary>
        /// フォーカス受給イベントデリゲート
        /// </summary>
        public delegate void FocusControlEventHandler(object sender, FocusControlEventArgs e);
        /// <summary>
        /// フォーカス受給イベント
        /// </summary>
        public event FocusControlEventHandler FocusControl;

        /// <summary>
        /// 選択行変更イベント発火。
        /// </summary>
        /// <param name="e">イベントパラメータ。</param>
        protected virtual void OnSelectRow(SelectRowEventArgs e)
        {
            // Raised by createSelectRowEvent from a double-click or Return. Handlers get only the
            // row index.
            if (SelectRow != null)
            {
                SelectRow(this, e);
            }
        }
        /// <summary>
        /// 新規行作成直後イベント発火。
        /// </summary>
        /// <param name="e">イベントパラメータ。</param>
        protected virtual void OnNewRow(NewRowEventArgs e)
        {
            // Raised through createNewRowEvent from BaseGrid_RowsAdded. Handlers fill
            // e.DefaultValues, and those values are written into the new row afterwards.
            if (NewRow != null)
            {
                NewRow(this, e);
            }
        }
        /// <summary>
        /// 物理検索イベント発火。
        /// </summary>
        /// <param name="e">イベントパラメータ。</param>
        protected virtual void OnItemSearch(GridItemSearchEventArgs e)
        {
            // Raised from searchObject for columns in the search map. eventRowNo already points at
            // the row, so handlers can call setEventString to fill in what they found.
            if (ItemSearch != null)
            {
                ItemSearch(this, e);
            }
        }
        /// <summary>
        /// 物理チェックイベント発火。
        /// </summary>
        /// <param name="e">イベントパラメータ。</param>
        protected virtual void OnItemCheck(GridItemCheckEventArgs e)
        {
            // Raised while a cell in the _check list is validated. Handlers report errors through
            // errorFlg and can replace the value through valueChanged and NewValue.
            if (ItemCheck != null)
            {
                ItemCheck(this, e);
            }
        }
        /// <summary>
        /// チェック直前イベント発火。
        /// </summary>
        /// <param name="e">イベントパラメータ。</param>
        protected virtual void OnCheckCell(CheckCellEventArgs e)
        {
            // Raised by checkSave once per _entries column of each changed entry row. A handler
            // that sets isError stops the save check at that cell.
            if (CheckCell != null)
            {
                CheckCell(this, e);
            }
        }
        /// <summary>
        /// フォーカス受給イベント発火
        /// </summary>
        /// <param name="e">イベントパラメータ</param>
        protected virtual void OnFocusControl(FocusControlEventArgs e)
        {
            if (FocusControl != null)
            {
                // Raised by getCurRowFocusField and getCurRowFocusList. Handlers can give each row
                // its own focusable and required columns; leaving Handled false keeps the
                // configured lists.
                FocusControl(this, e);
            }
        }

        /// <summary>
        /// 日付フォーマット文字列かどうかチェックします。
        /// </summary>
        /// <param name="fmtStr">フォーマット文字列。</param>
        /// <returns>日付フォーマットタイプとして有効。</returns>
        public static bool checkDateFormat(string fmtStr)
        {
            // Only the exact text yyyy/MM/dd counts; any other date pattern returns false.
            if ("yyyy/MM/dd".Equals(fmtStr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 数値フォーマット文字列かどうかチェックします。
        /// </summary>
        /// <param name="fmtStr">フォーマット文字列。</param>
        /// <returns>数値フォーマットタイプとして有効。</returns>
        public static bool checkNumberFormat(string fmtStr)
        {
            int dp = 0;
            // Drops the decimal count. Used where only the yes/no answer matters, as in
            // CellFormatting, CellValidated, checkCellInput and SortCompare.
            return checkNumberFormatEx(fmtStr, out dp);
        }

        /// <summary>
        /// 数値フォーマット文字列かどうかチェックし、小数部の桁数を返却します。
        /// </summary>
        /// <param name="fmtStr">フォーマット文字列。</param>
        /// <param name="dp">小数部の桁数を返却。</param>
        /// <returns>数値フォーマットタイプとして有効。</returns>
        public static bool checkNumberFormatEx(string fmtStr, out int dp)
        {
            bool rtn = false;
            dp = 0;
            // Recognises only the format strings that createColumnObject and the setType helpers
            // assign, and reports their decimal count. Example: "C2" gives true with dp 2, "0"
            // gives true with dp 0, and "N5" or "#,##0" give false with dp 0. Column type "d" uses
            // "0" and setTypeDecimal1 uses "0.0", so both count as numeric.
            if ("N1".Equals(fmtStr) || "C1".Equals(fmtStr))
            {
                rtn = true;
                dp = 1;
            }
            else if ("0.0".Equals(fmtStr))
            {
                rtn = true;
                dp = 1;
            }
            else if ("N2".Equals(fmtStr) || "C2".Equals(fmtStr))
            {
                rtn = true;
                dp = 2;
            }
            else if ("N3".Equals(fmtStr))
            {
                rtn = true;
                dp = 3;
            }
            else if ("N4".Equals(fmtStr))
            {
                rtn = true;
                dp = 4;
            }
            else if ("N0".Equals(fmtStr) || "0".Equals(fmtStr))
            {
                rtn = true;
                dp = 0;
            }
            return rtn;
        }

        //----------------------
        // メンバ変数
        //----------------------
        /// <summary>配置フォーム。</summary>
        private BaseForm myForm = null;

        /// <summary>結合テーブル。
        /// <para>bindTableQueryMode=true時は仮想テーブルのケースあり。</para>
        /// <para>"()"で終了していたら仮想テーブルとみなされます。</para>
        /// </summary>
        private string bindTable = null;
        /// <summary>結合テーブルが仮想テーブルか。</summary>
        private bool bindTableQueryMode = false;

        /// <summary>定義列リスト。</summary>
        private string[] colIds = null;
        /// <summary>定義列情報。</summary>
        private Hashtable colMap = new Hashtable();

        /// <summary>キー列リスト。</summary>
        private string[] keyIds = null;
        /// <summary>キー列リスト（ArrayList）。</summary>
        private ArrayList keyList = null;

        /// <summary>条件列リスト。</summary>
        private string[] condIds = null;

        /// <summary>入力必須列リスト。</summary>
        private string[] needIds = null;

        /// <summary>入力チェック列リスト。</summary>
        private string[] entryIds = null;

        /// <summary>並び順定義。</summary>
        private string orderTable = null;

        //---
        // 属性のアクション紐付け
        //---
        /// <summary>アクション情報保持。
        /// <para>keyは列ID、値はアクションIDのリスト。</para>
        /// <para>キーが"_"で始まる場合は列変更でなくアクションからCallする事を意味する。</para>
        /// <para>キーが"_end_"で始まる場合は終了時イベントを意味する。</para>
        /// </summary>
        private Hashtable handleMap = new Hashtable();
        /// <summary>コードマップ。</summary>
        private Hashtable codeMap = new Hashtable();

        /// <summary>表示対象外の登録時既定値。</summary>
        private Hashtable defValues = null;

        /// <summary>検索マップ。</summary>
        private Hashtable searchMap = new Hashtable();
        /// <summary>ime切替用リストマップ。</summary>
        private Hashtable imeMap = null;
        /// <summary>フォーカス定義列リスト。</summary>
        private ArrayList focusList = null;
        /// <summary>チェック定義列リスト。</summary>
        private ArrayList checkList = null;

        /// <summary>現在処理中の行番号。
        /// <para>外部からチェック、新規、検索を起動する場合には、</para>
        /// <para>行番号セット後、ダミーイベントを飛ばさないとうまくいきません。</para>
        /// <para>raiseAllRowsEventメソッド参照。</para>
        /// </summary>
        private int eventRowNo = -1;

        /// <summary>
        /// フォーカス時の値保持。
        /// </summary>
        private string focusSaveValue = string.Empty;
        /// <summary>
        /// セル確定イベントをスキップするかどうか。
        /// </summary>
        private bool eventLocked = false;
        /// <summary>
        /// 値変更イベントをスキップするかどうか。
        /// </summary>
        private bool changeEventLocked = false;

        /// <summary>コンポーネント。</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>コンストラクタ。</summary>
        public BaseGrid()
        {
            // Only sets styles and wires the event handlers. Columns, keys and actions come later
            // from configure, which needs the grid to sit on a BaseForm.
            InitializeComponent();
        }

        /// <summary>初期化する。</summary>
        public void initControl()
        {
            // 行追加禁止
            AllowUserToAddRows = false;

            // 行削除禁止
            AllowUserToDeleteRows = false;

            // 並びかえ禁止
            AllowUserToOrderColumns = false;

            // 列サイズ可変
            AllowUserToResizeColumns = true;

            // 行サイズ可変
            AllowUserToResizeRows = false;
        }

        /// <summary>
        /// 表示列に適用する共通設定値を返却する
        /// </summary>
        /// <param name="colInfo">表示列情報セット。</param>
        /// <returns>共通設定値セット済み列オブジェクト。</returns>
        public DataGridViewColumn createColumnObject(BindColumn colInfo)
        {
            // Picks the column class from colInfo.colType: check box, button, date or month mask,
            // custom mask, or else a text column whose format and alignment depend on the type.
            // Every branch hides the column when viewWidth is zero or less. Some branches also
            // change colInfo, such as colType or the strict digit sizes.
            if (COLTYPE_CHECK.Equals(colInfo.colType))
            {
                // ---
                // チェック列
                // ---
                DataGridViewCheckBoxColumn retCol = new DataGridViewCheckBoxColumn();
                retCol.Name = colInfo.colId;
                retCol.HeaderText = colInfo.colTitle;

                if (colInfo.viewWidth > 0)
                {
                    retCol.Width = colInfo.viewWidth;
                }
                else
                {
                    retCol.Visible = false;
                }

                retCol.ReadOnly = colInfo.readOnly;

                // カラム内Text中央
                retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // ヘッダ部Text中央
                retCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // NotSet lets the grid-wide AllowUserToResizeColumns decide, while False fixes
                // this column's width.
                retCol.Resizable = colInfo.resizable ? DataGridViewTriState.NotSet : DataGridViewTriState.False;

                return retCol;
            }
            else if (COLTYPE_BUTTON.Equals(colInfo.colType))
            {
                // ---
                // ボタン列
                // ---
                DataGridViewButtonColumn retCol = new DataGridViewButtonColumn();
                retCol.Name = colInfo.colId;
                // The header is left blank; the configured title goes on the buttons instead.
                retCol.HeaderText = " ";  // ヘッダは空白
                // With UseColumnTextForButtonValue, every cell in the column shows the column's
                // Text, so each row's button carries the configured title.
                retCol.UseColumnTextForButtonValue = true;  
                retCol.Text = colInfo.colTitle;  // ボタン文言
                if (colInfo.viewWidth > 0)
                {
                    retCol.Width = colInfo.viewWidth;
                }
                else
                {
                    retCol.Visible = false;
                }
                retCol.ReadOnly = colInfo.readOnly;

                // カラム内Text中央
                retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // ヘッダ部Text中央
                retCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                retCol.Resizable = colInfo.resizable ? DataGridViewTriState.NotSet : DataGridViewTriState.False;

                return retCol;
            }
            else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType))
            {
                // ---
                // 日付マスク型
                // ---
                BaseGridMaskedTextBoxColumn retCol = new BaseGridMaskedTextBoxColumn();
                // Set before the column is added to the grid, from the grid's value at build time.
                retCol.LockBackColor = LockBackColor;
                retCol.Name = colInfo.colId;
                if (COLTYPE_MASK_DATE.Equals(colInfo.colType))
                {
                    // Eight digit slots. getMaskWriteValue fills a stored value such as 12345678
                    // into them, giving 1234/56/78.
                    retCol.Mask = "0000/00/00";
                }
                else if (COLTYPE_MASK_MONTH.Equals(colInfo.colType))
                {
                    // Six digit slots, so a stored 123456 shows as 1234/56.
                    retCol.Mask = "0000/00";
                }

                retCol.HeaderText = colInfo.colTitle;

                if (colInfo.viewWidth > 0)
                {
                    retCol.Width = colInfo.viewWidth;
                }
                else
                {
                    retCol.Visible = false;
                }

                retCol.ReadOnly = colInfo.readOnly;

                // カラム内Text中央
                retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                // ソート可能
                if (colInfo.sortable)
                {
                    retCol.SortMode = DataGridViewColumnSortMode.Automatic;
                }
                retCol.Resizable = colInfo.resizable ? DataGridViewTriState.NotSet : DataGridViewTriState.False;
                return retCol;
            }
            else if (COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
            {
                // ---
                // 指定マスク型
                // ---
                string customType = colInfo.colTypeCustom;
                BaseGridMaskedTextBoxColumn retCol = new BaseGridMaskedTextBoxColumn();
                retCol.LockBackColor = LockBackColor;
                retCol.Name = colInfo.colId;
                // The mask text comes from GlobalInf.getCustomMask for the colTypeCustom key.
                // Unlike the date masks, this type also counts as a string in isStringType, so its
                // value is quoted in SQL.
                retCol.Mask = GlobalInf.getCustomMask(customType);
                retCol.HeaderText = colInfo.colTitle;

                if (colInfo.viewWidth > 0)
                {
                    retCol.Width = colInfo.viewWidth;
                }
                else
                {
                    retCol.Visible = false;
                }

                retCol.ReadOnly = colInfo.readOnly;

                // カラム内Text中央
                retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                // ソート可能
                if (colInfo.sortable)
                {
                    retCol.SortMode = DataGridViewColumnSortMode.Automatic;
                }

                // ヘッダ部Text中央
                retCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                retCol.Resizable = colInfo.resizable ? DataGridViewTriState.NotSet : DataGridViewTriState.False;
                return retCol;

            }
            else
            {
                // ---
                // テキスト型
                // ---
                BaseGridTextBoxColumn retCol = new BaseGridTextBoxColumn();
                retCol.LockBackColor = LockBackColor;
                retCol.Name = colInfo.colId;
                retCol.HeaderText = colInfo.colTitle;
                // Maximum number of characters the editor accepts. Numeric types widen it below
                // when GlobalInf.numberStrict is on, leaving room for the decimal part.
                retCol.MaxInputLength = colInfo.inputSize;

                if (colInfo.viewWidth > 0)
                {
                    retCol.Width = colInfo.viewWidth;
                }
                else
                {
                    retCol.Visible = false;
                }

                retCol.ReadOnly = colInfo.readOnly;

                if (COLTYPE_NUMBER.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型(カンマ区切り小数点なし)
                    // ---
                    setTypeNumber(retCol, colInfo);
                }
                else if (COLTYPE_FLOAT1.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型(カンマ区切り小数点1桁)
                    // ---
                    setTypeFloat1(retCol, colInfo);
                }
                else if (COLTYPE_FLOAT2.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型(カンマ区切り小数点2桁)
                    // ---
                    setTypeFloat2(retCol, colInfo);
                }
                else if (COLTYPE_FLOAT3.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型(カンマ区切り小数点3桁)
                    // ---
                    setTypeFloat3(retCol, colInfo);
                }
                else if (COLTYPE_FLOAT4.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型(カンマ区切り小数点4桁)
                    // ---
                    setTypeFloat4(retCol, colInfo);
                }
                else if (COLTYPE_GAIKA1.Equals(colInfo.colType))
                {
                    // ---
                    // 外貨入力向け数値型(カンマ区切り小数点1桁)
                    // ---
                    retCol.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("en-US");
                    // The en-US culture fixes the currency symbol of the C1 format to "$".
                    // CellValidated, checkNumberValue and checkNumberStrict strip "$" before
                    // parsing.
                    retCol.DefaultCellStyle.Format = "C1";
                    retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

                    // 入力可能桁数をシステム設定に従い調整する。
                    if (GlobalInf.numberStrict)
                    {
                        // Example with inputSize 7: the editor accepts 8 characters, strictDecSize
                        // becomes 1 and strictIntSize 6, so checkNumberStrict rejects values with
                        // more than six integer digits.
                        retCol.MaxInputLength = colInfo.inputSize + 1;
                        colInfo.strictDecSize = 1;
                        colInfo.strictIntSize = colInfo.inputSize - colInfo.strictDecSize;
                    }
                }
                else if (COLTYPE_GAIKA2.Equals(colInfo.colType))
                {
                    // ---
                    // 外貨入力向け数値型(カンマ区切り小数点2桁)
                    // ---
                    retCol.DefaultCellStyle.FormatProvider = new System.Globalization.CultureInfo("en-US");
                    retCol.DefaultCellStyle.Format = "C2";
                    retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

                    // 入力可能桁数をシステム設定に従い調整する。
                    if (GlobalInf.numberStrict)
                    {
                        // Example with inputSize 7: the editor accepts 9 characters, strictDecSize
                        // becomes 2 and strictIntSize 5.
                        retCol.MaxInputLength = colInfo.inputSize + 2;
                        colInfo.strictDecSize = 2;
                        colInfo.strictIntSize = colInfo.inputSize - colInfo.strictDecSize;
                    }
                }
                else if (COLTYPE_DECIMAL.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型（小数0桁）
                    // ---
                    retCol.DefaultCellStyle.Format = "0";
                    // Type "d" uses the plain "0" format set just above, which checkNumberFormat
                    // accepts. No strict digit limits are set for it, and SortCompare also sorts
                    // it as a number by its column type.
                    retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                else if (COLTYPE_DECIMAL1.Equals(colInfo.colType))
                {
                    // ---
                    // 数値型（小数1桁）
                    // ---
                    setTypeDecimal1(retCol, colInfo);
                }
                else
                {
                    // ---
                    // 文字列型
                    // ---
                    if (COLTYPE_STRING_CENTER.Equals(colInfo.colType))
                    {
                        retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        // After styling, the type is rewritten to "s", so isStringType and the SQL
                        // builders treat centered and right-aligned text as plain quoted strings.
                        colInfo.colType = COLTYPE_STRING;
                    }
                    else if (COLTYPE_STRING_RIGHT.Equals(colInfo.colType))
                    {
                        retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        colInfo.colType = COLTYPE_STRING;
                    }
                    else if (COLTYPE_DATE.Equals(colInfo.colType))
                    {
                        // Text date and month columns are recognised later by the column Tag,
                        // because colType is reset to "s" just below. loadRecs, CellEnter,
                        // CellValidated, checkCellInput and the SQL builders all test the Tag.
                        retCol.Tag = COLTYPE_DATE;
                        retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        colInfo.colType = COLTYPE_STRING;
                    }
                    else if (COLTYPE_MONTH.Equals(colInfo.colType))
                    {
                        retCol.Tag = COLTYPE_MONTH;
                        retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        colInfo.colType = COLTYPE_STRING;
                    }
                    else if (COLTYPE_BYTE_STRING.Equals(colInfo.colType))
                    {
                        retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        // The column also becomes a plain "s" string. The editing handlers below
                        // limit length in BaseLogic.lenByte bytes only when the editing control
                        // reports ByteMode.
                        retCol.ByteMode = true;
                        colInfo.colType = COLTYPE_STRING;
                    }
                    else
                    {
                        // Plain "s" and any unrecognised type land here as left-aligned text with
                        // no format.
                        retCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    }
                }

                // ヘッダ部Text中央
                retCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                // ソート可能
                if (colInfo.sortable)
                {
                    // Automatic sorting clicks go through BaseGrid_SortCompare, which sorts
                    // numeric columns as numbers.
                    retCol.SortMode = DataGridViewColumnSortMode.Automatic;
                }

                retCol.Resizable = colInfo.resizable ? DataGridViewTriState.NotSet : DataGridViewTriState.False;
                return retCol;
            }
        }


        /// <summary>
        /// 初期設定を行う。
        /// </summary>
        public void configure()
        {
            // FindForm must return a BaseForm, because myForm is used by the SQL builders, events,
            // messages and the column-width file. If the grid is not yet on a form, myForm is null
            // and the setting lookup below fails.
            myForm = (BaseForm)this.FindForm();

            // 枠線色、背景色がデフォルトなら環境設定の値を使用 color Property
            if (!ColorManualFlg)
            {
                if (GlobalInf.gridBorderColorFlg)
                {
                    GridColor = GlobalInf.gridBorderColor;
                }
                if (GlobalInf.gridLockColorFlg)
                {
                    // Replaced only while it still holds the built-in default, so a colour set on
                    // the control is kept.
                    if (LockBackColor == Color.FromArgb(128, 255, 255))
                    {
                        LockBackColor = GlobalInf.gridLockColor;
                    }

                }
            }

            // 設定取得
            SortedList globalConfig = ConfigUtil.getGlobalConfig("Attr");
            // Settings are looked up by form id and grid Name. globalConfig supplies attribute
            // defaults to BindColumn.setParams.
            SortedList gridConf = ConfigUtil.getFormConfig(
                string.IsNullOrEmpty(_configFormId) ? myForm.Name : _configFormId, this.Name);

            // 結合テーブル
            if (gridConf.ContainsKey("_table"))
            {
                string strTable = (string)gridConf["_table"];
                // A name containing "()" after at least one character marks a table function. "()"
                // is removed, and loadBind later passes the filter values as an array argument
                // instead of a where clause. Example: "items()" gives bindTable "items" and query
                // mode on.
                bindTableQueryMode = strTable.IndexOf("()") > 0;
                bindTable = strTable.Replace("()", "");    // 仮想テーブルサポート
            }

            // 基本ID定義
            if (gridConf.ContainsKey("_columns"))
            {
                // Column ids in display order. Split does not trim, so any space around a comma
                // becomes part of an id.
                colIds = ((string)gridConf["_columns"]).Split(",".ToCharArray());
            }
            else
            {
                colIds = new string[0];
            }

            // キー
            if (gridConf.ContainsKey("_keys"))
            {
                // Key columns identify a row in getSqlWhere. loadBind uses them as filters when no
                // _cond list exists, and getSelectedValue and getCheckedKeys return their values.
                keyIds = ((string)gridConf["_keys"]).Split(",".ToCharArray());
            }
            else
            {
                keyIds = new string[0];
            }

            // キー(array)
            keyList = new ArrayList();
            // keyList mirrors keyIds so that loadRecs and updateBind can use ArrayList.Contains.
            foreach (string key in keyIds)
            {
                keyList.Add(key);
            }

            // 条件
            if (gridConf.ContainsKey("_cond"))
            {
                // Left null when not configured; loadBind then falls back to keyIds. setCondFields
                // can replace it later.
                condIds = ((string)gridConf["_cond"]).Split(",".ToCharArray());
            }

            // 入力必須項目
            if (gridConf.ContainsKey("_needs"))
            {
                // Columns that must not be empty in a changed row. checkSave reads them, and so
                // does getCurRowFocusField when no FocusControl handler gives its own list.
                needIds = ((string)gridConf["_needs"]).Split(",".ToCharArray());
            }
            else
            {
                needIds = new string[0];
            }

            // 入力チェック必須項目
            if (gridConf.ContainsKey("_entries"))
            {
                // Columns that checkSave hands to CheckCell handlers for custom checks.
                entryIds = ((string)gridConf["_entries"]).Split(",".ToCharArray());
            }
            else
            {
                entryIds = new string[0];
            }

            // 基本列定義
            if (colIds.Length != 0)
            {
                // Existing columns are dropped and rebuilt from configuration. Hidden-mode
                // ("hide") columns get no grid column but still enter colMap, so code reading them
                // takes a session value by fieldId instead of a cell.
                Columns.Clear();

                foreach (string colId in colIds)
                {
                    // Bindカラム型オブジェクト作成
                    BindColumn colInfo = new BindColumn();
                    // BindColumn.setParams fills type, title, width, mode and the other attributes
                    // from the grid settings and the global attribute defaults.
                    colInfo.setParams(colId, gridConf, globalConfig);

                    if (!"hide".Equals(colInfo.colMode))
                    {
                        // フォームのコントロールとして作成
                        Columns.Add(createColumnObject(colInfo));
                    }
                    else
                    {
                        // Hidden columns skip createColumnObject, so the alignment-only string
                        // types are reduced to "s" here to get the same isStringType result.
                        if (COLTYPE_STRING_CENTER.Equals(colInfo.colType))
                        {
                            colInfo.colType = COLTYPE_STRING;
                        }
                        else if (COLTYPE_STRING_RIGHT.Equals(colInfo.colType))
                        {
                            colInfo.colType = COLTYPE_STRING;
                        }
                    }

                    // コントロールのもととなる情報オブジェクトを記録
                    colMap.Add(colId, colInfo);
                }

                // フリーズ列
                if (gridConf.ContainsKey("_fixed"))
                {
                    string fixedId = (string)gridConf["_fixed"];
                    // _fixed names the last frozen column: columns are frozen from the left up to
                    // and including it. If no column has that name, every column is frozen.
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        Columns[i].Frozen = true;
                        if (Columns[i].Name.Equals(fixedId))
                        {
                            break;
                        }
                    }
                }
            }

            // 並び順セット
            if (gridConf.ContainsKey("_order"))
            {
                // Appended as written after "order by" in loadBind.
                orderTable = (string)gridConf["_order"];
            }


            // ハンドル情報取得
            foreach (string keyId in gridConf.Keys)
            {
                // A key such as handle.<id> becomes an action list in handleMap. The id is a
                // column id for cell changes and button clicks, "_"+id for checkAllEvent, or
                // "_end_"+id for the end event.
                if (keyId.IndexOf("handle.") == 0)
                {
                    string id = keyId.Substring("handle.".Length);
                    if (!handleMap.ContainsKey(id))
                    {
                        handleMap.Add(id, new ArrayList());
                    }
                    ArrayList procList = (ArrayList)handleMap[id];

                    // Action ids, comma separated; doEvent runs them in this order through
                    // myForm.actionEvent.
                    string[] procIds = ((string)gridConf[keyId]).Split(",".ToCharArray());
                    foreach (string procId in procIds)
                    {
                        procList.Add(procId);
                    }
                }
            }

            // 登録時既定値取得
            if (bindTable != null)
            {
                // 表示対象外となる更新系のdefaultValue項目取得
                defValues = new Hashtable();
                // Columns in the table's _need list that the grid does not define get their
                // default recorded here. insertBind and updateBind add them to every statement.
                SortedList tableDef = ConfigUtil.getDbConfig(bindTable);
                if (tableDef != null)
                {
                    string[] colArray = ((string)tableDef["_need"]).Split(",".ToCharArray());

                    foreach (string colID in colArray)
                    {
                        string colName = colID.Trim();
                        // Columns the grid defines are skipped so they are not written twice.
                        if (colMap.ContainsKey(colName))
                        {
                            continue;
                        }
                        // The stored text describes a default; myForm.getDbDefaultValue turns it
                        // into SQL when a row is written.
                        defValues.Add(colName, (string)tableDef[colName]);
                    }
                }
            }

            // コード情報設定
            if (gridConf.ContainsKey("_codes"))
            {
                string[] codeArray = ((string)gridConf["_codes"]).Split(",".ToCharArray());
                foreach (string codeId in codeArray)
                {
                    if (!gridConf.ContainsKey("code." + codeId))
                    {
                        continue;
                    }

                    // code.<id> is split on commas. The first part goes to CodeUtil.getName and
                    // CodeListForm, and the second part is the column that bindName fills with the
                    // looked-up name. Ids listed in _codes without a code.<id> entry are skipped.
                    string[] kbns = ((string)gridConf["code." + codeId]).Split(',');
                    codeMap.Add(codeId, kbns);
                }
            }

            // 検索コントロール
            if (gridConf.ContainsKey("_searchs"))
            {
                string[] searchArray = ((string)gridConf["_searchs"]).Split(",".ToCharArray());
                foreach (string searchId in searchArray)
                {
                    if (!gridConf.ContainsKey("search." + searchId))
                    {
                        continue;
                    }

                    // The first option is the search id passed to ItemSearch handlers; an optional
                    // second option is the event id.
                    string[] options = ((string)gridConf["search." + searchId]).Split(',');
                    searchMap.Add(searchId, options);
                }
            }

            // ime設定
            settingIme(gridConf, "on");         // 変換ON
            // Each mode keeps its own column list. A column found in more than one list takes the
            // first mode that CellEnter tests.
            settingIme(gridConf, "off");        // 変換OFF
            settingIme(gridConf, "hiragana");   // ひらがな変換
            settingIme(gridConf, "kana");       // カナ変換(半角)
            settingIme(gridConf, "disable");    // 無効

            // フォーカス列
            if (gridConf.ContainsKey("_focus"))
            {
                string[] focusArray = ((string)gridConf["_focus"]).Split(",".ToCharArray());
                // Left null when _focus is not configured; moveNextCell then lets every visible
                // column take focus.
                focusList = new ArrayList();
                foreach (string col in focusArray)
                {
                    focusList.Add(col);
                }
            }

            // チェック列
            if (gridConf.ContainsKey("_check"))
            {
                string[] checkArray = ((string)gridConf["_check"]).Split(",".ToCharArray());
                // Left null when _check is not configured; CellValidating then raises no
                // item-check events.
                checkList = new ArrayList();
                foreach (string col in checkArray)
                {
                    checkList.Add(col);
                }
            }

            // Numbers any rows already present and updates CountObject before data is loaded.
            setRowCount();

            // 列幅情報ファイルロード
            if (SaveColumnSize)
            {
                // Runs last, after the columns and their configured widths exist, because the
                // width file is checked against the visible columns.
                loadColSize();
            }
        }

        /// <summary>
        /// ime設定をリストに記録
        /// </summary>
        /// <param name="gridConf">設定ファイル情報</param>
        /// <param name="imeMode">ime対象モード</param>
        private void settingIme(SortedList gridConf, string imeMode)
        {
            string[] onList = null;
            // The setting _ime.<mode> lists the columns that get that IME mode in CellEnter.
            if (gridConf.ContainsKey("_ime." + imeMode))
            {
                onList = ((string)gridConf["_ime." + imeMode]).Split(",".ToCharArray());
            }
            else
            {
                // No entry for this mode means nothing is recorded. If no mode is configured,
                // imeMap stays null, which CellEnter tests before calling checkImeCtrl.
                return;
            }
            ArrayList list = new ArrayList();
            foreach (string str in onList)
            {
                list.Add(str);
            }
            if (imeMap == null)
            {
                imeMap = new Hashtable();
            }
            // configure calls this once per mode name, so each mode key is added once.
            imeMap.Add(imeMode, list);
        }

        /// <summary>
        /// オブジェクトを文字列変換して返す
        /// </summary>
        /// <param name="oValue">オブジェクト</param>
        /// <returns>文字列変換済み値</returns>
        public string getCellString(object oValue)
        {
            string retStr = "";
            // Null becomes empty text; any other value uses its own ToString. A bool cell
            // therefore gives "True" or "False", and an unchecked check cell holding false is not
            // empty for isEntry.
            if (oValue != null)
            {
                retStr = oValue.ToString();
            }
            return retStr;
        }

        /// <summary>
        /// オブジェクトをチェック値変換して返す
        /// </summary>
        /// <param name="oValue">オブジェクト</param>
        /// <returns>チェック値変換済み値</returns>
        public bool getCellChecked(object oValue)
        {
            bool retFlg = false;
            if (oValue != null)
            {
                // Precondition: the cell holds a bool or null. Any other boxed value, such as the
                // string "1", makes the unboxing throw InvalidCastException.
                retFlg = (bool)oValue;
            }
            return retFlg;
        }

        /// <summary>
        /// 行番号からシーケンス用文字数値を返す
        /// </summary>
        /// <param name="rowNo">行番号</param>
        /// <returns>シーケンス用文字数値</returns>
        private string getRowNumberStr(int rowNo)
        {
            // 最大9999行以下
            return rowNo.ToString("0000");
        }

        /// <summary>
        /// 通常処理時に変更されたとみなさないようにロックする。
        /// 通常通りに戻す時は戻り値を指定したunLock呼出しを行う。
        /// この間にイベント発火した場合は、ロック済みだと正しく動作しないので、
        /// 注意して使用の事。
        /// </summary>
        /// <returns>解除用オブジェクト</returns>
        private object changeFlgLock()
        {
            // The grid's Tag doubles as a load or lock marker, and BaseGrid_CellValueChanged sets
            // change flags only while Tag is null. The previous Tag is returned so a nested lock,
            // such as setRowSeqNo inside loadRecs (Tag "load"), puts the outer marker back instead
            // of null.
            object oSave = this.Tag;
            this.Tag = "L";
            return oSave;
        }

        /// <summary>
        /// 通常処理時に変更されたとみなさないようにロックされた状態を解除する。
        /// </summary>
        /// <param name="oSave">解除用オブジェクト。</param>
        private void changeFlgUnlock(object oSave)
        {
            // Restores whatever Tag the matching changeFlgLock call replaced.
            this.Tag = oSave;
        }

        /// <summary>
        /// 行にシーケンス情報をセットする
        /// </summary>
        /// <param name="rowInfo">対象行オブジェクト</param>
        /// <param name="rowNo">行番号</param>
        private void setRowSeqNo(DataGridViewRow rowInfo, int rowNo)
        {
            // Locked so that writing the header number and the optional sequence column does not
            // mark the row as changed or raise inputChanged.
            object oSave = changeFlgLock();
            try
            {
                // The header shows the number as four digits, so row 7 shows 0007.
                rowInfo.HeaderCell.Value = getRowNumberStr(rowNo); 
                if (!string.IsNullOrEmpty(SeqFlgId))
                {
                    if (colMap.ContainsKey(SeqFlgId))
                    {
                        // The sequence column gets the plain number, for example "7".
                        rowInfo.Cells[SeqFlgId].Value = rowNo.ToString();
                    }
                }
            }
            catch
            {

            }
            // The empty catch above swallows any failure, so the unlock always runs.
            changeFlgUnlock(oSave);
        }

        /// <summary>
        /// リストの値を入力行として追加する
        /// </summary>
        /// <param name="list">データセット(Hashtableの配列</param>
        /// <returns></returns>
        private bool loadRecs(ArrayList list)
        {
            // 読込中は変更フラグを立てない
            this.Tag = "load";

            // The Tag "load" set above keeps CellValueChanged from flagging the loaded values
            // until Tag returns to null at the end. New-row addition is turned off during the fill
            // and restored afterwards.
            bool allowAddRow = AllowUserToAddRows;
            AllowUserToAddRows = false;  // ★これ大事：オープン内イベントでインサート・削除でバグる
            // Rows are appended after any that are already present, starting at the current count.
            // loadBind and loadScriptBind clear Rows first to get a fresh grid.
            int rowNo = Rows.Count;

            // データ列を追加する
            if (list.Count > 0)
                Rows.Add(list.Count);

            // foreachで実施
            foreach (Hashtable onetimeMap in list)
            {
                // 対象行オブジェクト取得
                DataGridViewRow rowInfo = Rows[rowNo];

                // シーケンス番号の設定
                setRowSeqNo(rowInfo, rowNo + 1);

                // カラム数分ループ
                foreach (string colId in colIds)
                {
                    // 行情報
                    BindColumn colInfo = (BindColumn)colMap[colId];
                    // Hidden-mode columns have no grid column, so they are skipped; their cells do
                    // not exist.
                    if ("hide".Equals(colInfo.colMode))
                    {
                        continue;
                    }

                    // A configured column missing from the result row keeps its blank cell. The
                    // one exception is the stored-record flag, which is set to "1" so the row
                    // counts as an existing record.
                    if (!onetimeMap.ContainsKey(colId))
                    {
                        // 対象外（SQLに入っていない）の場合
                        // ※システム用の更新フラグは初期セット

                        // 更新フラグは1に
                        if (colId.Equals(RecFlgId))
                        {
                            rowInfo.Cells[RecFlgId].Value = "1";
                        }
                    }
                    else
                    {
                        // ---
                        // チェックボックス
                        // ---
                        if (COLTYPE_CHECK.Equals(colInfo.colType))
                        {
                            // Check cells get a bool that is true only when getDbString returns
                            // exactly "1".
                            rowInfo.Cells[colInfo.colId].Value = "1".Equals(getDbString(onetimeMap[colId], colInfo.noTrimMode));
                        }
                        // ---
                        // マスク付テキスト
                        // ---
                        else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                        {
                            // 入力値を初期表示値用に整形
                            rowInfo.Cells[colInfo.colId].Value = getMaskWriteValue(colId, getDbString(onetimeMap[colId], colInfo.noTrimMode));
                        }
                        // ---
                        // テキスト日付
                        // ---
                        else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                        {
                            // Text date columns keep the display form made by getDateDispValue.
                            // insertBind, updateBind and readCellString convert it back with
                            // getDateOriginalValue.
                            rowInfo.Cells[colInfo.colId].Value = getDateDispValue(getDbString(onetimeMap[colId], colInfo.noTrimMode));
                        }
                        // ---
                        // テキスト年月
                        // ---
                        else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                        {
                            // Text month columns use getMonthDispValue, and getMonthOriginalValue
                            // converts them back.
                            rowInfo.Cells[colInfo.colId].Value = getMonthDispValue(getDbString(onetimeMap[colId], colInfo.noTrimMode));
                        }
                        // ---
                        // その他の場合
                        // ---
                        else
                        {
                            // Every other type stores the string from getDbString as it is. Number
                            // formats apply only when painting, through CellFormatting.
                            rowInfo.Cells[colInfo.colId].Value = getDbString(onetimeMap[colId], colInfo.noTrimMode);
                        }

                        //---
                        // コード名称を表示
                        // ---
                        bindName(colId, rowNo);

                        // キーなら入力読取専用にする
                        if (keyList.Contains(colId) && !KeyChangeableMode)
                        {
                            // Loaded key cells become read-only. isEntry therefore ignores them,
                            // and moveNextCell skips them unless FocusReadOnlyMode is on.
                            rowInfo.Cells[colInfo.colId].ReadOnly = true;
                        }
                    }
                }

                // 内容の有無チェック
                if (AllowBlank && colMap.ContainsKey(ChgFlgId))
                {
                    // 空行なら、変更済扱いにしてDB書込み時に確実に取り扱う
                    if (!isEntry(rowInfo, false))
                    {
                        // A loaded row with no countable input gets change flag "1" so saveBind
                        // still writes it. isEntry runs with blankInclude false here, so an
                        // existing flag does not count as input.
                        rowInfo.Cells[ChgFlgId].Value = "1";
                    }
                }
                // The next result goes into the next of the rows added in one batch before the
                // loop.
                rowNo++;
            }


            // ---
            // 表示を正しく更新するため、VirtualModeを一度切り替えて元に戻す。
            // ---
            AllowUserToAddRows = allowAddRow;
            // New-row addition is restored first so the placeholder returns after the loaded rows.
            // Then VirtualMode is toggled to refresh the display, and any failure is ignored.
            try
            {
                VirtualMode = true;
                VirtualMode = false;

            }
            catch
            {

            }
            // Clearing Tag turns change tracking back on for later edits.
            this.Tag = null;
            return true;

        }

        /// <summary>
        /// 入力形式に選択された値を初期表示値用に整形する
        /// </summary>
        /// <param name="colId">対象列ID</param>
        /// <param name="iValue">入力値</param>
        /// <returns>整形後表示用データ</returns>
        private string getMaskWriteValue(string colId, string iValue)
        {
            // null・空の場合はそのまま返却
            string oValue = iValue;
            // Only masked columns reach here, because the cast throws for any other column class.
            BaseGridMaskedTextBoxColumn cCol = (BaseGridMaskedTextBoxColumn)Columns[colId];
            // SepInclude means stored values already contain the separators, so they are shown
            // unchanged.
            if (!string.IsNullOrEmpty(oValue) && !cCol.SepInclude)
            {
                string rtn = "";
                string mask = cCol.Mask;
                int vLen = 0;
                for (int i = 0; i < mask.Length; i++)
                {
                    // Walks the mask. Each '0' takes the next stored character, or a space once
                    // the value runs out, and every other mask character is copied. Example: mask
                    // 0000/00 with value 12345 gives "1234/5 ". Characters beyond the mask's digit
                    // slots are dropped.
                    if ("0".Equals(mask.Substring(i, 1)))
                    {
                        if (vLen < oValue.Length)
                        {
                            rtn += oValue.Substring(vLen, 1);
                        }
                        else
                        {
                            rtn += " ";
                        }
                        vLen++;
                    }
                    else
                    {
                        rtn += mask.Substring(i, 1);
                    }
                }
                oValue = rtn;
            }

            return oValue;
        }

        /// <summary>
        /// 表示値から区切り文字を除いたデータ値を返す
        /// </summary>
        /// <param name="colId">対象列ID</param>
        /// <param name="iValue">入力値</param>
        /// <returns>区切り文字除去後データ</returns>
        private string getMaskReadValue(string colId, string iValue)
        {
            // null・空の場合はそのまま返却
            string oValue = iValue;
            BaseGridMaskedTextBoxColumn cCol = (BaseGridMaskedTextBoxColumn)Columns[colId];
            // Mirrors getMaskWriteValue: values of a SepInclude column are returned unchanged.
            if (!string.IsNullOrEmpty(oValue) && !cCol.SepInclude)
            {
                // 区切り文字を除去
                oValue = oValue.Replace("/", "");
                // Removes every '/' and '-', not only those from the mask, so 1234/56 gives
                // 123456. Padding spaces from getMaskWriteValue stay.
                oValue = oValue.Replace("-", "");
            }

            return oValue;
        }

        // ---
        // グリッド内表示値の制御・バインド表示分の処理
        // ---
        /// <summary>
        /// 属性ファイルに基づいたデータベースからデータをロードして表示する
        /// </summary>
        /// <param name="logic"></param>
        /// <returns></returns>
        public bool loadBind(BaseLogic logic)
        {
            // The finally below clears eventLocked again even if the query or the fill throws.
            try
            {
                // 行クリア中はセル確定イベントを処理しない
                eventLocked = true;
                // Clearing rows can raise CellValidated for the cell being left, and eventLocked
                // makes that handler return at once.
                Rows.Clear();
                eventLocked = false;

                bool setComma = true;

                // condIds, when configured or set through setCondFields, replaces keyIds as the
                // filter columns.
                string[] useKeys = condIds;
                if (useKeys == null)
                {
                    useKeys = keyIds;
                }

                // ---
                // 仮想テーブルの引数リストの作成
                // ---
                string colList = "";
                if (bindTableQueryMode)
                {
                    // For a table function, each filter column becomes one quoted array element.
                    // Only hidden-mode columns carry a value, read from the session by fieldId; a
                    // visible filter column adds ''. Example: two hidden keys holding A and B give
                    // 'A','B'.
                    setComma = true;
                    foreach (string colId in useKeys)
                    {
                        BindColumn colInfo = (BindColumn)colMap[colId];
                        if (!setComma)
                        {
                            colList += ",";
                        }
                        else
                        {
                            setComma = false;
                        }

                        string fieldValue = string.Empty;
                        if ("hide".Equals(colInfo.colMode))
                        {
                            // 固定（画面制御対象外）
                            fieldValue = myForm.getSessionVarString(colInfo.fieldId);
                        }
                        // The value goes through DbUtil.sqlString before it is wrapped in single
                        // quotes.
                        colList += "'" + DbUtil.sqlString(fieldValue) + "'";
                    }
                }

                // ---
                // 一覧に表示する列の情報
                // ---
                string sqlStr = "select ";
                // Only columns in "bind" mode are selected. Hidden and "none" columns are not read
                // back, and loadRecs would skip hidden ones anyway.
                setComma = true;
                foreach (string colId in colIds)
                {
                    BindColumn colInfo = (BindColumn)colMap[colId];
                    if (!"bind".Equals(colInfo.colMode))
                    {
                        continue;
                    }
                    if (!setComma)
                    {
                        sqlStr += ",";
                    }
                    else
                    {
                        setComma = false;
                    }
                    sqlStr += colId;
                }
                // bindTable is the configured name with any "()" removed.
                sqlStr += " from " + bindTable;
                // 仮想テーブルの場合は引数を指定
                if (bindTableQueryMode)
                {
                    // Example: table items with the two keys above gives "select a,b from
                    // items(array['A','B'])".
                    sqlStr += "(array[" + colList + "])";
                }
                else
                {
                    // キー列をWhere句に
                    setComma = true;
                    // Otherwise each filter column becomes colId = 'value', joined by and. As in
                    // the array case, only hidden-mode columns get a non-empty value.
                    foreach (string colId in useKeys)
                    {
                        BindColumn colInfo = (BindColumn)colMap[colId];
                        if (!setComma)
                        {
                            sqlStr += " and ";
                        }
                        else
                        {
                            sqlStr += " where ";
                            setComma = false;
                        }

                        string fieldValue = string.Empty;
                        if ("hide".Equals(colInfo.colMode))
                        {
                            // 固定（画面制御対象外）
                            fieldValue = myForm.getSessionVarString(colInfo.fieldId);
                        }
                        sqlStr += colId + " = '" + DbUtil.sqlString(fieldValue) + "'";
                    }
                }

                if (orderTable != null)
                {
                    // Appended as written from the _order setting.
                    sqlStr += " order by " + orderTable;
                }

                // logic.selectDb has to return an ArrayList of Hashtables keyed by column id,
                // which is the form loadRecs reads.
                return loadRecs(logic.selectDb(sqlStr));
            }
            catch
            {
                // Rethrown unchanged; the finally still releases eventLocked.
                throw;
            }
            finally
            {
                // Also runs after a normal return, so the lock never outlives the load.
                eventLocked = false;
            }
        }

        /// <summary>
        /// スクリプト定義からデータをロードして表示する
        /// </summary>
        /// <param name="logic"></param>
        /// <returns></returns>
        public bool loadScriptBind(BaseLogic logic)
        {
            // Unlike loadBind, this clear runs without eventLocked. Rows come from
            // logic.selectFile, keyed by the form's databaseProgramId and "load_" plus this grid's
            // Name, with the form's local session map passed along.
            Rows.Clear();
            return loadRecs(logic.selectFile(myForm.databaseProgramId(), "load_" + this.Name, "", myForm.getSessionLocalMap()));
        }

        /// <summary>
        /// 更新フラグが1なら
        /// 登録済みの行
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <returns></returns>
        private bool isUpdateRow(DataGridViewRow rowInfo)
        {
            // Without a stored-record column every row is treated as new, so saveBind only ever
            // inserts.
            if (!colMap.ContainsKey(RecFlgId))
            {
                return false;
            }
            // Only the exact text "1" marks a stored row; "0", an empty cell or any other text
            // means insert.
            return "1".Equals(getCellString(rowInfo.Cells[RecFlgId].Value));
        }

        /// <summary>
        /// 更新フラグを0で
        /// </summary>
        /// <param name="rowInfo"></param>
        private void resetUpdateRow(DataGridViewRow rowInfo)
        {
            // Does nothing when there is no stored-record column. Otherwise "0" makes the row an
            // insert at the next save.
            if (!colMap.ContainsKey(RecFlgId))
            {
                return;
            }
            // 更新フラグ初期化
            rowInfo.Cells[RecFlgId].Value = "0";
        }

        /// <summary>
        /// Bind列にあるテーブルにinsertを実施
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="rowInfo"></param>
        /// <returns></returns>
        private bool insertBind(BaseLogic logic, DataGridViewRow rowInfo)
        {
            // ---
            // 登録する列の情報
            // ---
            string sqlStr = "insert into " + bindTable + " (";
            // Builds insert into T (columns) values (...). Every configured column whose mode is
            // not "none" is written, hidden-mode columns included, with their values taken from
            // the session.
            bool setComma = true;

            // 指定列数分カンマ区切りでSQLフィールド部分の追記
            foreach (string colId in colIds)
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                if (colInfo.colMode.Equals("none"))
                {
                    continue;
                }

                if (!setComma)
                {
                    sqlStr += ",";
                }
                else
                {
                    setComma = false;
                }
                sqlStr += colId;
            }

            // 表示対象外の既定値項目分カンマ区切りでSQLフィールド部分の追記
            foreach (string colId in defValues.Keys)
            {
                // Default-value columns are appended here and again in the values loop below. Both
                // loops walk the Keys of the same unchanged Hashtable, so names and values line
                // up.
                sqlStr = sqlStr + "," + colId;
            }
            sqlStr += ") values ";

            // ---
            // 登録する値
            // ---
            sqlStr = sqlStr + "(";
            setComma = true;

            // 指定列数分カンマ区切りでSQLデータ部分の追記
            foreach (string colId in colIds)
            {
                // 行情報
                BindColumn colInfo = (BindColumn)colMap[colId];
                if (colInfo.colMode.Equals("none"))
                {
                    continue;
                }

                if (!setComma)
                {
                    sqlStr += ",";
                }
                else
                {
                    setComma = false;
                }

                string fieldValue = string.Empty;
                // Hidden-mode columns take their value from the form session by fieldId, not from
                // a cell.
                if ("hide".Equals(colInfo.colMode))
                {
                    // 固定（画面制御対象外）
                    fieldValue = myForm.getSessionVarString(colInfo.fieldId);
                }
                else
                // --- 
                // 変更可能なValueを読み取る
                // 1)チェックボックス
                // 2)マスク付テキストを使っていないか確認する
                // 3)左記以外のテキストか確認する
                // ---
                {
                    // Check cells are written as 1 or 0.
                    if (COLTYPE_CHECK.Equals(colInfo.colType))
                    {
                        fieldValue = getCellChecked(rowInfo.Cells[colInfo.colId].Value) ? "1" : "0";
                    }
                    // ---
                    // マスク付テキスト
                    // ---
                    else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                    {
                        // 区切り文字を除去
                        fieldValue = getMaskReadValue(colInfo.colId, getCellString(rowInfo.Cells[colInfo.colId].Value));
                    }
                    // ---
                    // テキスト日付
                    // ---
                    else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                    {
                        // Text date cells go back from display form to original form before they
                        // are written.
                        fieldValue = getDateOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                    }
                    // ---
                    // テキスト年月
                    // ---
                    else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                    {
                        fieldValue = getMonthOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                    }
                    // ---
                    // その他の場合
                    // --- 
                    else
                    {
                        fieldValue = getCellString(rowInfo.Cells[colInfo.colId].Value);
                    }
                }

                // 取得したValueを文字列として扱う処理
                if (isStringType(colInfo.colType))
                {
                    // Only "s" and custom-mask types are quoted, and text date and month columns
                    // count here because createColumnObject reset them to "s". Other types, such
                    // as check, number and date or month masks, are written bare, and empty text
                    // becomes null. Example: a number cell 1200 gives 1200, an empty one gives
                    // null, a check cell gives 1 or 0.
                    fieldValue = "'" + DbUtil.sqlString(fieldValue) + "'";
                }
                else
                {
                    // 空白は「null」
                    if (string.Empty.Equals(fieldValue))
                    {
                        fieldValue = "null";
                    }
                }
                sqlStr += fieldValue;
            }

            // 表示対象外の既定値書き込み実施	
            foreach (string colId in defValues.Keys)
            {
                // myForm.getDbDefaultValue turns each recorded default into the SQL text that is
                // appended.
                sqlStr = sqlStr + "," + myForm.getDbDefaultValue((string)defValues[colId]);
            }
            sqlStr += ")";

            // A failed statement returns false, and saveBind stops at that row.
            if (!logic.executeDb(sqlStr))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文字列型かどうかを判定する
        /// </summary>
        /// <param name="sType">列型種別</param>
        /// <returns>文字列型</returns>
        private bool isStringType(string sType)
        {
            // Only these two types are quoted. Types such as sc, sr, dt, mo and b count here
            // because createColumnObject and configure rewrite them to "s".
            return COLTYPE_STRING.Equals(sType) || COLTYPE_MASK_CUSTOM.Equals(sType);
        }

        /// <summary>
        /// 指定の行を取り出し制御情報をもとにWHERE句を作成して返却する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <returns></returns>
        private string getSqlWhere(DataGridViewRow rowInfo)
        {
            // キー列をWhere句に
            string sqlWhere = string.Empty;
            // Reads each key value the same way insertBind does and quotes it the same way. It
            // returns text that starts with a space, such as " where a = 1 and b = 'x'", and is
            // appended right after the table name or the set list.
            bool setComma = true;
            foreach (string colId in keyIds)
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                if (!setComma)
                {
                    sqlWhere += " and ";
                }
                else
                {
                    sqlWhere += " where ";
                    setComma = false;
                }

                string fieldValue = string.Empty;
                if ("hide".Equals(colInfo.colMode))
                {
                    // 固定（画面制御対象外）
                    fieldValue = myForm.getSessionVarString(colInfo.fieldId);
                }
                else
                // --- 
                // 変更可能なValueを読み取る
                // 1)チェックボックス
                // 2)マスク付テキストを使っていないか確認する
                // 3)左記以外のテキストか確認する
                // ---
                {
                    if (COLTYPE_CHECK.Equals(colInfo.colType))
                    {
                        fieldValue = getCellChecked(rowInfo.Cells[colInfo.colId].Value) ? "1" : "0";
                    }
                    // ---
                    // マスク付テキスト
                    // ---
                    else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                    {
                        // 区切り文字を除去
                        fieldValue = getMaskReadValue(colInfo.colId, getCellString(rowInfo.Cells[colInfo.colId].Value));
                    }
                    // ---
                    // テキスト日付
                    // ---
                    else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                    {
                        fieldValue = getDateOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                    }
                    // ---
                    // テキスト年月
                    // ---
                    else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                    {
                        fieldValue = getMonthOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                    }
                    // ---
                    // その他の場合
                    // ---
                    else
                    {
                        fieldValue = getCellString(rowInfo.Cells[colInfo.colId].Value);
                    }
                }

                // 取得したValueを文字列として扱う処理
                if (isStringType(colInfo.colType))
                {
                    fieldValue = "'" + DbUtil.sqlString(fieldValue) + "'";
                }
                else
                {
                    // 空白は「null」
                    if (string.Empty.Equals(fieldValue))
                    {
                        fieldValue = "null";
                    }
                }
                // Example: key columns code (type s) and seq (type n) holding X1 and 3 give "
                // where code = 'X1' and seq = 3".
                sqlWhere = sqlWhere + colId + " = " + fieldValue;
            }
            return sqlWhere;
        }

        /// <summary>
        /// 指定の行を取り出し制御情報をもとに更新処理を実施して返却する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <returns></returns>
        private bool updateBind(BaseLogic logic, DataGridViewRow rowInfo)
        {
            // ---
            // 更新する列の情報
            // ---
            bool setComma = true;
            // Key columns are left out of the set list and used only in the where clause, so a key
            // typed into the grid is not written by an update.
            string sqlStr = "update " + bindTable + " set ";

            // カラム数分の選択した行のルールに従った値を取り出し
            foreach (string colId in colIds)
            {
                if (keyList.Contains(colId))
                {
                    continue;
                }

                // 行情報
                BindColumn colInfo = (BindColumn)colMap[colId];
                // "none" columns are neither read nor written.
                if ("none".Equals(colInfo.colMode))
                {
                    continue;
                }

                if (!setComma)
                {
                    sqlStr += ",";
                }
                else
                {
                    setComma = false;
                }

                // --- 
                // 変更可能なValueを読み取る
                // 1)チェックボックス
                // 2)マスク付テキストを使っていないか確認する
                // 3)左記以外のテキストか確認する
                // ---
                string fieldValue = string.Empty;
                // Values are read and quoted the same way as in insertBind, so a row gives the
                // same SQL values for insert and update.
                if ("hide".Equals(colInfo.colMode))
                {
                    // 固定（画面制御対象外）
                    fieldValue = myForm.getSessionVarString(colInfo.fieldId);
                }
                else
                {
                    if (COLTYPE_CHECK.Equals(colInfo.colType))
                    {
                        fieldValue = getCellChecked(rowInfo.Cells[colInfo.colId].Value) ? "1" : "0";
                    }
                    // ---
                    // マスク付テキスト
                    // ---
                    else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                    {
                        // 区切り文字を除去
                        fieldValue = getMaskReadValue(colInfo.colId, getCellString(rowInfo.Cells[colInfo.colId].Value));
                    }
                    // ---
                    // テキスト日付
                    // ---
                    else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                    {
                        fieldValue = getDateOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                    }
                    // ---
                    // テキスト年月
                    // ---
                    else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                    {
                        fieldValue = getMonthOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                    }
                    // ---
                    // その他の場合
                    // ---
                    else
                    {
                        fieldValue = getCellString(rowInfo.Cells[colInfo.colId].Value);
                    }
                }
                // 取得したValueを文字列として扱う処理
                if (isStringType(colInfo.colType))
                {
                    fieldValue = "'" + DbUtil.sqlString(fieldValue) + "'";
                }
                else
                {
                    // 空白は「null」
                    if (string.Empty.Equals(fieldValue))
                    {
                        fieldValue = "null";
                    }
                }
                // Each pair goes in as colId = value, with commas between pairs.
                sqlStr = sqlStr + colId + " = " + fieldValue;
            }

            // 表示対象外の既定値書き込み実施	
            foreach (string colId in defValues.Keys)
            {
                // Recorded defaults are written again on update, each as name = default, after the
                // grid's own columns.
                sqlStr = sqlStr + "," + colId + " = " + myForm.getDbDefaultValue((string)defValues[colId]);
            }

            // キー情報追加
            sqlStr += getSqlWhere(rowInfo);

            // A failed update returns false, and saveBind stops there.
            if (!logic.executeDb(sqlStr))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定の行を取り出し制御情報をもとに削除処理を実施して返却する
        /// </summary>
        /// <param name="rowInfo">行情報</param>
        /// <returns>対象行</returns>
        private bool deleteBind(BaseLogic logic, DataGridViewRow rowInfo)
        {
            // 削除文
            string sqlStr = "delete from " + bindTable;
            // WHERE句の取得
            sqlStr += getSqlWhere(rowInfo);
            // Deletes the rows whose keys match this row's key values, as built by getSqlWhere.
            if (!logic.executeDb(sqlStr))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// グリッド内DBの保存動作。
        /// グリッドが更新された場合のみ動作し、insert/update/deleteを実施する。
        /// </summary>
        /// <param name="logic"></param>
        /// <returns></returns>
        public bool saveBind(BaseLogic logic)
        {
            // Runs in two passes. The first deletes hidden rows and, in delete-insert mode,
            // visible rows not marked as stored. The second writes each changed entry row as an
            // update or an insert. It returns false at the first failed statement, and nothing
            // here undoes the statements that already ran.
            if (RowCount < 1)
            {
                return true;
            }

            // ---
            // 削除処理
            // ---
            int lineNo;
            lineNo = 0;
            foreach (DataGridViewRow rowInfo in Rows)
            {
                // _line_seq and _line_seq_add are put in the form session before each statement,
                // so code run for this row can read its zero-based and one-based index. In this
                // pass the counter counts every row, hidden ones and the placeholder included.
                int line_seq = lineNo++;  // 明示的にローカル変数
                myForm.setSessionLocalString("_line_seq", line_seq.ToString());
                myForm.setSessionLocalString("_line_seq_add", (line_seq + 1).ToString());

                // 行追加用行は無し
                if (rowInfo.IsNewRow)
                {
                    // The new-row placeholder has never been stored.
                    continue;
                }
                else if (rowInfo.Visible)
                {
                    // Delete-Insert方式で未登録扱いの行は一旦削除
                    if (!isUpdateRow(rowInfo) && _deleteInsertMode)
                    {
                        // Delete-insert mode: a visible row not marked as stored is deleted by its
                        // key first. This also covers rows whose mark was cleared by insertRow or
                        // afterDeleteProc, which the second pass then inserts again.
                        if (!deleteBind(logic, rowInfo))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Visible stored rows stay as they are here; the second pass updates them.
                        continue;
                    }
                }
                else
                {
                    // 非表示（削除済み）行は削除
                    if (!deleteBind(logic, rowInfo))
                    {
                        // Hidden rows are rows removed through hideSelectedRow, and they are
                        // deleted by key. A failure stops the save.
                        return false;
                    }
                }
            }

            // ---
            // 入力のある最終行より前の空行は変更済扱いにする
            // ---
            if (AllowBlank && colMap.ContainsKey(ChgFlgId))
            {
                // Scans upward from the bottom. tailNo becomes the last visible row with input,
                // and every blank visible row above it gets change flag 1. Blank lines inside the
                // data are saved; trailing blank rows are not. Example: rows 0 filled, 1 blank, 2
                // filled, 3 blank give tailNo 2, and only row 1 is flagged.
                int tailNo = -1;
                for (int rowNo = Rows.Count - 1; rowNo >= 0; rowNo--)
                {
                    DataGridViewRow rowInfo = Rows[rowNo];
                    if (!rowInfo.Visible)
                    {
                        continue;
                    }
                    if (rowInfo.IsNewRow)
                    {
                        continue;
                    }
                    bool isEntry = this.isEntry(rowInfo, false);
                    if (tailNo < 0)
                    {
                        if (isEntry)
                        {
                            tailNo = rowNo;
                        }
                    }
                    else
                    {
                        if (rowNo < tailNo)
                        {
                            if (!isEntry)
                            {
                                // An int 1 here and "1" in loadRecs are both non-empty text for
                                // getCellString, which is all the later flag tests look at.
                                rowInfo.Cells[ChgFlgId].Value = 1;
                            }
                        }
                    }
                }
            }



            // ---
            // 変更された行をDBに書き込む
            // ---
            lineNo = 0;
            // Second pass: hidden rows were dealt with above and are skipped.
            foreach (DataGridViewRow rowInfo in Rows)
            {
                if (!rowInfo.Visible)
                {
                    continue;
                }
                // Here the counter counts visible rows only, so the same row can get a different
                // _line_seq than it had in the delete pass.
                int line_seq = lineNo++;
                // 行追加用行は飛ばす。
                if (rowInfo.IsNewRow)
                {
                    continue;
                }

                // 変更フラグを見つつ、空行の登録は実施しない
                if (!isEntry(rowInfo))
                {
                    // isEntry runs with blankInclude true, so a blank row still qualifies when
                    // AllowBlank is on and its change flag is set.
                    continue;
                }

                // 変更を加えていないなら書き込み実施しない。
                if (colMap.ContainsKey(ChgFlgId))
                {
                    // An empty change flag means the row was not edited since it was loaded, so no
                    // statement is run for it.
                    if (string.Empty.Equals(getCellString(rowInfo.Cells[ChgFlgId].Value)))
                    {
                        continue;
                    }
                }

                // 表示行番号をセッションに設定
                myForm.setSessionLocalString("_line_seq", line_seq.ToString());
                // The session row numbers are set only for rows that are actually written, just
                // before their statement.
                myForm.setSessionLocalString("_line_seq_add", (line_seq + 1).ToString());

                // --- 登録・更新モード ---
                if (isUpdateRow(rowInfo))
                {
                    // 存在するレコードを更新処理
                    if (!updateBind(logic, rowInfo))
                    {
                        return false;
                    }
                }
                else
                {
                    // 存在しないレコードを登録処理
                    if (!insertBind(logic, rowInfo))
                    {
                        // A failed insert stops the pass, and the rows after it are not written.
                        return false;
                    }
                }


            }
            // Change and stored flags are left as they are; saving does not reset them.
            return true;
        }

        /// <summary>
        /// グリッド内の登録済みの行をDBから削除する。
        /// </summary>
        /// <param name="logic"></param>
        /// <returns></returns>
        public bool deleteBind(BaseLogic logic)
        {
            // Deletes the database record of each stored entry row, visible or hidden. Rows not
            // marked as stored are left alone.
            if (RowCount < 1)
            {
                return true;
            }

            foreach (DataGridViewRow rowInfo in Rows)
            {
                // 行追加用行は飛ばす。
                if (rowInfo.IsNewRow)
                {
                    continue;
                }

                // 空行は対象外
                if (!isEntry(rowInfo))
                {
                    // Rows with no input are not deleted, even when they are marked as stored.
                    continue;
                }

                // 行番号をセッションに設定
                myForm.setSessionLocalString("_line_seq", rowInfo.Index.ToString());
                // Here the session row numbers are the grid's own row index and index + 1.
                myForm.setSessionLocalString("_line_seq_add", (rowInfo.Index + 1).ToString());

                // 登録済みの行のみ削除する
                if (isUpdateRow(rowInfo))
                {
                    if (!deleteBind(logic, rowInfo))
                    {
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// イベント行の値を取得する
        /// </summary>
        /// <param name="colId"></param>
        /// <returns></returns>
        public string getEventString(string colId)
        {
            // eventRowNo is shared state set by doEvent, CellValidating, checkSave, searchObject
            // and setEventRowNo. A row outside the grid, including -1 during end events, gives
            // empty text instead of throwing.
            if (eventRowNo < 0 || Rows.Count <= eventRowNo)
            {
                return string.Empty;
            }

            DataGridViewRow rowInfo = Rows[eventRowNo];
            if (colMap.ContainsKey(colId))
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                // Mask columns come back without separators. Text date and month columns come back
                // in their display form, which readCellString would convert.
                if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                {
                    return getMaskReadValue(colInfo.colId, getCellString(rowInfo.Cells[colId].Value));
                }
                else
                {
                    return getCellString(rowInfo.Cells[colId].Value);
                }
            }
            else
            {
                // Columns not in colMap, such as ones added at runtime, are read directly. An
                // unknown name makes the Cells indexer throw.
                return getCellString(rowInfo.Cells[colId].Value);
            }
        }

        /// <summary>
        /// イベント行のcolId列の値をwValueにセットする
        /// </summary>
        /// <param name="colId">列ID</param>
        /// <param name="wValue">値</param>
        public void setEventString(string colId, string wValue)
        {
            // A row outside the grid means the write is silently skipped.
            if (eventRowNo < 0 || Rows.Count <= eventRowNo)
            {
                return;
            }
            dumpCellValue("setEventString1", eventRowNo, colId);

            DataGridViewRow rowInfo = Rows[eventRowNo];
            // チェックボックス型の場合、文字列を直接セットするとエラーになる
            if (rowInfo.Cells[colId] is DataGridViewCheckBoxCell)
            {
                // Check cells need a bool, so "1" becomes true and anything else false.
                rowInfo.Cells[colId].Value = "1".Equals(wValue);
            }
            else
            {
                // Other cells take the text as given. Mask and text date columns are not
                // reformatted here, unlike in writeCellString.
                rowInfo.Cells[colId].Value = wValue;
            }

            // 明示的に書き込みを実施した場合はコード名称を上書き
            dumpCellValue("setEventString2", eventRowNo, colId);
            // Refreshes the code-name column for the new value. The write above and this one can
            // both flag the row as changed through CellValueChanged.
            bindName(colId, eventRowNo);

            // New行の場合は明示的に編集を確定させる
            if (rowInfo.IsNewRow)
            {
                // For the placeholder row the grid is put through begin edit, end edit and a dirty
                // notice, as searchObject and the calendar paths also do after writing a value.
                BeginEdit(false);
                EndEdit();
                NotifyCurrentCellDirty(true);
            }
            dumpCellValue("setEventString3", eventRowNo, colId);
        }

        /// <summary>
        /// 合計を計算
        /// </summary>
        /// <param name="colId"></param>
        /// <returns></returns>
        public double getTotal(string colId)
        {
            // Sums visible rows, leaving out the placeholder. Text that double.TryParse cannot
            // read counts as 0. Example with the current culture using ',' for thousands: cells
            // 1,200, abc and 3.5 total 1203.5.
            double rtnVal = 0;
            // カウントは行をループして行う
            foreach (DataGridViewRow rowInfo in Rows)
            {
                if (!rowInfo.Visible)
                {
                    continue;
                }
                if (rowInfo.IsNewRow)
                {
                    continue;
                }
                //指定列のグリッド値を文字列として取得
                string wValue = getCellString(rowInfo.Cells[colId].Value);
                double chkVal = 0;
                // 数値でない値は0として扱う
                double.TryParse(wValue, out chkVal);
                rtnVal += chkVal;
            }
            return rtnVal;
        }

        /// <summary>
        /// 指定IDに紐づくイベントを全行に対して実行し、終了イベントを実行する
        /// </summary>
        /// <param name="objectId"></param>
        public void checkAllEvent(string objectId)
        {
            // Runs the actions registered as handle._<objectId> once for each non-placeholder row,
            // hidden rows included, with eventRowNo set to that row. Then the _end_ actions run
            // once with eventRowNo -1, so getEventString returns empty during them.
            string evtName = "_" + objectId;

            if (handleMap.ContainsKey(evtName))
            {
                foreach (DataGridViewRow rowInfo in Rows)
                {
                    if (rowInfo.IsNewRow)
                    {
                        continue;
                    }

                    doEvent(evtName, rowInfo.Index);
                }
            }

            // 終了イベント
            evtName = "_end_" + objectId;
            if (handleMap.ContainsKey(evtName))
            {
                doEvent(evtName, -1);
            }
        }

        /// <summary>
        /// チェック：Newローかどうか
        /// </summary>
        /// <param name="rowNo"></param>
        /// <returns></returns>
        public bool checkNewRow(int rowNo)
        {
            // Negative indexes, such as the header row, are never the placeholder. An index past
            // the last row makes the Rows indexer throw.
            if (rowNo < 0)
            {
                return false;
            }
            // New行は対象外
            return Rows[rowNo].IsNewRow;
        }

        /// <summary>
        /// 指定したID列に対応するコード名称列を更新する
        /// </summary>
        /// <param name="colId"></param>
        private void bindName(string colId, int rowNo)
        {
            // コード情報がない場合は何もしない
            if (!codeMap.ContainsKey(colId))
            {
                // Only columns with a code entry have a name column to fill.
                return;
            }

            string[] kbns = (string[])codeMap[colId];
            DataGridViewRow row = Rows[rowNo];
            string name = string.Empty;

            string value = getCellString(row.Cells[colId].Value);
            if (!string.Empty.Equals(value))
            {
                // The name is looked up only for non-empty values. CodeUtil.getName gets the first
                // code part and the cell text.
                name = CodeUtil.getName(kbns[0], value);
            }
            // Writes the name, or empty text when the code is blank, into the column named by the
            // second code part. This write raises CellValueChanged and can flag the row.
            row.Cells[kbns[1]].Value = name;
        }

        /// <summary>
        /// カレント行の指定したID列に対応するコード名称列を更新する
        /// </summary>
        /// <param name="colId">イベント発生元列名</param>
        private void bindName(string colId)
        {
            // Needs a current row, because CurrentRow is null when the grid has none.
            bindName(colId, CurrentRow.Index);
        }


        /// <summary>
        /// セル確定イベントから呼ばれる。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // The outer finally makes sure changeEventLocked is cleared however the handler exits.
            try
            {
                try
                {
                    // Set only while loadBind clears rows.
                    if (eventLocked) return;
                    // Mono raises CellValidated from CommitEdit before it stores the typed value
                    // and then overwrites what is written here, so on Mono this runs from CellEndEdit.
                    if (Type.GetType("Mono.Runtime") != null && IsCurrentCellInEditMode) return;

                    dumpCellValue("BaseGrid_CellValidated1", e.RowIndex, e.ColumnIndex);

                    // Validation of the new-row placeholder does no normalizing, name binding or
                    // actions.
                    if (checkNewRow(e.RowIndex))
                    {
                        // Mono adds the row typed into only after CellEndEdit: run once more
                        // after that (sender null marks the second run).
                        if (Type.GetType("Mono.Runtime") != null && sender != null)
                        {
                            BeginInvoke(new DataGridViewCellEventHandler(BaseGrid_CellValidated), null, e);
                        }
                        // New行のイベントは処理しない。
                        return;
                    }


                    // ---
                    // 読取専用セルには自動補正や表示のマスクを行わない。
                    // ---
                    if (Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly)
                    {
                        // Read-only cells, such as loaded keys, are not upper-cased, rounded or
                        // reformatted, and they do not run actions.
                        return;
                    }

                    string ColumnName = Columns[e.ColumnIndex].Name;

                    // ---
                    // 独自処理　自動補正　入力補助 
                    // ---
                    try
                    {
                        // Only configured columns are normalized. Columns added at runtime skip
                        // straight to name binding and actions.
                        if (colMap.ContainsKey(ColumnName))
                        {
                            // ---
                            // そもそも入力値が何かをチェック
                            // ---
                            object objValue = Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                            string strValue = objValue != null ? objValue.ToString() : "";

                            BindColumn colInfo = (BindColumn)colMap[ColumnName];
                            // ---
                            // 大文字化ルールがある場合は、最初に処理する。
                            // ---
                            if (colInfo.upperMode)
                            {
                                if (!string.IsNullOrEmpty(strValue))
                                {
                                    // Upper-casing runs before the number and date handling. This
                                    // write is not under changeEventLocked, so it can flag the row
                                    // as changed.
                                    Rows[e.RowIndex].Cells[e.ColumnIndex].Value = strValue.ToUpper();
                                }
                            }
                            // --- 数値文字列の場合は強制的に書式適用

                            if (checkNumberFormat(this[e.ColumnIndex, e.RowIndex].InheritedStyle.Format))
                            {
                                // Numeric-format cells: text containing '.' or ',' is parsed, "$"
                                // is removed, and the number is rounded half away from zero to the
                                // format's decimals and stored back as a double. Text with neither
                                // character is left as typed.
                                if (!string.IsNullOrEmpty(strValue))
                                {
                                    string chkStr = strValue;
                                    // .が含まれるか、,が含まれている場合のみ
                                    if (chkStr.IndexOf('.') >= 0 || chkStr.IndexOf(',') >= 0)
                                    {
                                        // 丸めても等値になる場合は、変更イベントを無効化
                                        double typedVal = 0;
                                        // typedVal is parsed before "$" is removed, so text with
                                        // "$" never counts as unchanged. Example: "1,200" in an N0
                                        // column gives 1200 both ways, so changeEventLocked stops
                                        // the swap to a double from flagging the row. "1.25" in an
                                        // N1 column becomes 1.3 and does flag it.
                                        bool typedIsNumber = double.TryParse(chkStr, out typedVal);

                                        // 通貨記号を除去
                                        chkStr = chkStr.Replace("$", "");
                                        double dVal;
                                        if (double.TryParse(chkStr, out dVal))
                                        {
                                            // 小数点桁数を設定に合わせる
                                            string fmt = this[e.ColumnIndex, e.RowIndex].InheritedStyle.Format;
                                            int dp = 0;
                                            // This list repeats checkNumberFormatEx. A format
                                            // added there needs the same decimals here, or its
                                            // values round to 0 decimals.
                                            if ("N1".Equals(fmt) || "C1".Equals(fmt))
                                            {
                                                dp = 1;
                                            }
                                            else if ("0.0".Equals(fmt))
                                            {
                                                dp = 1;
                                            }
                                            else if ("N2".Equals(fmt) || "C2".Equals(fmt))
                                            {
                                                dp = 2;
                                            }
                                            else if ("N3".Equals(fmt))
                                            {
                                                dp = 3;
                                            }
                                            else if ("N4".Equals(fmt))
                                            {
                                                dp = 4;
                                            }
                                            // Example: 2.345 with format N2 rounds to 2.35, while
                                            // banker's rounding would give 2.34 only when the
                                            // binary value sits exactly on the midpoint.
                                            double dValR = Math.Round(dVal, dp, MidpointRounding.AwayFromZero);  // 小数桁数指定
                                            if (typedIsNumber && dValR == typedVal)
                                            {
                                                changeEventLocked = true;
                                            }
                                            // The cell now holds a double, which CellFormatting
                                            // and the column format display with separators.
                                            Rows[e.RowIndex].Cells[e.ColumnIndex].Value = dValR;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // 日付テキスト型の場合
                                if (COLTYPE_DATE.Equals(Columns[e.ColumnIndex].Tag))
                                {
                                    if (!string.IsNullOrEmpty(strValue))
                                    {
                                        // 上2桁を省略して入力可能
                                        if (GlobalInf.date6mode)
                                        {
                                            // With date6mode on, six characters get "20" in front,
                                            // so 123456 becomes 20123456. Four characters get the
                                            // current year in front. Both writes are under
                                            // changeEventLocked.
                                            string strYMD = strValue;
                                            if (strYMD.Length == 6)
                                            {
                                                changeEventLocked = true;
                                                Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "20" + strYMD;
                                            }
                                            else if (strYMD.Length == 4)
                                            {
                                                changeEventLocked = true;
                                                Rows[e.RowIndex].Cells[e.ColumnIndex].Value =
                                                    DateTime.Now.ToString("yyyy") + strYMD;
                                            }
                                        }

                                        // Whatever text results is turned into the display form.
                                        // changeEventLocked stays set until the finally below, so
                                        // reformatting never flags the row.
                                        changeEventLocked = true;
                                        Rows[e.RowIndex].Cells[e.ColumnIndex].Value =
                                            getDateDispValue(Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                                    }
                                }
                                else if (COLTYPE_MONTH.Equals(Columns[e.ColumnIndex].Tag))
                                {
                                    if (!string.IsNullOrEmpty(strValue))
                                    {
                                        // 上2桁を省略して入力可能
                                        if (GlobalInf.date6mode)
                                        {
                                            string strYM = strValue;
                                            // With date6mode on, a four-character month gets "20"
                                            // in front, so 1234 becomes 201234, before the display
                                            // form is applied.
                                            if (strYM.Length == 4)
                                            {
                                                changeEventLocked = true;
                                                Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "20" + strYM;
                                            }
                                        }

                                        changeEventLocked = true;
                                        Rows[e.RowIndex].Cells[e.ColumnIndex].Value =
                                            getMonthDispValue(Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Reset even when normalizing throws. The empty catch above drops such
                        // errors, and name binding and actions still run.
                        changeEventLocked = false;
                    }

                    // ---
                    // コード名称の表示
                    // ---
                    if (_changedEventMode)
                    {
                        string strValue = getCellString(Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                        // With ChangedEventMode, the name lookup runs only when the text differs
                        // from the value stored by CellEnter.
                        if (!strValue.Equals(focusSaveValue))
                        {
                            // This overload works on CurrentRow, not on e.RowIndex.
                            bindName(ColumnName);
                        }
                    }
                    else
                    {
                        bindName(ColumnName);
                    }

                    // Actions run only for columns that have a handle.<column> entry.
                    if (handleMap.ContainsKey(ColumnName))
                    {
                        if (_changedEventMode)
                        {
                            string strValue = getCellString(Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                            if (!strValue.Equals(focusSaveValue))
                            {
                                // With CellDirtyHandled on, check columns already ran their
                                // actions in BaseGrid_CurrentCellDirtyStateChanged and are skipped
                                // here.
                                if (CellDirtyHandled)
                                {
                                    bool process = true;
                                    // ---
                                    // チェックボックス列はDirty状態変更時に処理済みのため実行しない
                                    // ---
                                    if (colMap.ContainsKey(ColumnName))
                                    {
                                        BindColumn colInfo = (BindColumn)colMap[ColumnName];
                                        if (COLTYPE_CHECK.Equals(colInfo.colType))
                                        {
                                            process = false;
                                        }
                                    }
                                    if (process)
                                    {
                                        // doEvent sets eventRowNo to the current row before the
                                        // actions run.
                                        doEvent(ColumnName, CurrentRow.Index);
                                    }
                                }
                                else
                                {
                                    doEvent(ColumnName, CurrentRow.Index);
                                }
                            }
                        }
                        else
                        {
                            // Without ChangedEventMode, the actions run every time the cell is
                            // validated, whether its value changed or not.
                            doEvent(ColumnName, CurrentRow.Index);
                        }
                    }
                    dumpCellValue("BaseGrid_CellValidated2", e.RowIndex, e.ColumnIndex);
                }
                catch (System.Exception ex)
                {
                    // Errors from actions or name binding go to the form's error handling instead
                    // of escaping the event.
                    parseError(ex);
                }
            }
            finally
            {
                // A second reset in case the exception came from outside the inner try.
                changeEventLocked = false;
            }
        }

        /// <summary>
        /// 指定された列に登録されたイベントを実行
        /// </summary>
        /// <param name="colId"></param>
        private void doEvent(string colId, int rowNo)
        {
            // eventRowNo is set before the actions and left set afterwards, so action code reads
            // and writes this row through getEventString and setEventString. The precondition is
            // that handleMap contains colId; callers check this first.
            eventRowNo = rowNo;

            ArrayList actList = (ArrayList)handleMap[colId];
            foreach (string actId in actList)
            {
                // Actions run one by one in configured order. An exception stops the rest and
                // reaches the caller.
                myForm.actionEvent(actId);
            }
        }

        /// <summary>
        /// アプリケーションレベルにエラーメッセージ発生させる
        /// </summary>
        /// <param name="ex"></param>
        private void parseError(Exception ex)
        {
            // Errors are dropped when configure has not yet found the form.
            if (myForm != null)
            {
                myForm.parseError(ex);
            }
        }

        /// <summary>
        /// 選択セルの色をカレントセルの色に合わせる
        /// </summary>
        private void resetSelectionColor()
        {
            // Used while the grid is not focused. Selection colours are set to match the current
            // cell's own colours, white or LockBackColor for a read-only cell without its own
            // colour, so the selected cell looks like a normal one. BaseGrid_Enter brings back the
            // dark selection colour.
            try
            {
                bool locked = false;
                if (CurrentCell != null)
                {
                    if (CurrentCell.ReadOnly)
                    {
                        locked = true;
                    }
                }

                if (this.CurrentCell != null)
                {
                    if (this.CurrentCell.Style.BackColor.IsEmpty)
                    {
                        // A read-only cell with no colour of its own shows LockBackColor, the same
                        // as unselected locked cells.
                        DefaultCellStyle.SelectionBackColor =
                         locked ? LockBackColor : Color.White;
                    }
                    else
                    {
                        DefaultCellStyle.SelectionBackColor =
                            CurrentCell.Style.BackColor;
                    }

                    if (CurrentCell.Style.ForeColor.IsEmpty)
                    {
                        DefaultCellStyle.SelectionForeColor = Color.Black;
                    }
                    else
                    {
                        DefaultCellStyle.SelectionForeColor = CurrentCell.Style.ForeColor;
                    }
                }
                else
                {
                    // With no current cell, locked is still false, so the colour is white.
                    DefaultCellStyle.SelectionBackColor =
                        locked ? LockBackColor : Color.White;
                    DefaultCellStyle.SelectionForeColor = Color.Black;
                }
            }
            catch (Exception e)
            {
                // Failures only go to the log, because a colour problem must not stop focus
                // changes.
                Logger.errorLog(e);
            }
        }

        /// <summary>
        /// Celへのペイント時に動的にフォーマットをかける
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // For cells with a numeric format that hold text, the text is swapped for a double
            // only while painting, so the format applies. For example "1234.5" in an N1 column
            // shows as 1,234.5, and the cell value stays a string.
            try
            {
                if (e.Value == null)
                {
                    return;
                }

                string fmt = this[e.ColumnIndex, e.RowIndex].InheritedStyle.Format;
                // Non-numeric columns keep the grid's normal formatting.
                if (!checkNumberFormat(fmt))
                {
                    return;
                }

                // 数値文字列には小数桁数を適用する
                if (e.Value is string)
                {
                    double chkValue;
                    // Text that does not parse is shown as it is.
                    if (double.TryParse((string)e.Value, out chkValue))
                    {
                        e.Value = chkValue;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// 数字のフォーマットチェック
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        private bool checkNumberValue(object objValue)
        {
            // Accepts text that parses as a double once "$" is removed. A value that is not a
            // string fails the cast, and the catch returns false.
            try
            {
                string mnum = (string)objValue;

                // 通貨記号を含んでいるなら除去
                mnum = mnum.Replace("$", "");

                double dVal;
                if (!double.TryParse(mnum, out dVal))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 入力値が数値の整数部桁数制限内かどうか
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        private bool checkNumberStrict(object objValue, int limitIntSize, int limitDecSize)
        {
            // Checks only the length of the integer part against limitIntSize. Example with limit
            // 6: "1,234,567.8" loses its commas, splits into "1234567" and "8", and fails with 7
            // digits. A leading minus sign counts toward the length.
            try
            {
                string mnum = (string)objValue;
                if (string.IsNullOrEmpty(mnum))
                {
                    // Empty input always passes; whether a value is required is checked elsewhere.
                    return true;
                }
                // 通貨記号、カンマを除去
                mnum = mnum.Replace("$", "");
                mnum = mnum.Replace(",", "");


                // 整数部分・少数部分を取得
                string[] wkArray = mnum.Split(new char[] { '.' });
                int intSize = 0;
                int decSize = 0;
                // With a decimal point the integer part is the text before it. Without one, the
                // whole text is the integer part.
                if (wkArray.Length > 1)
                {
                    intSize = wkArray[0].Length;
                    decSize = wkArray[1].Length;
                }
                else
                {
                    intSize = mnum.Length;
                }

                // 整数部分の最大桁数チェック
                if (intSize > limitIntSize)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 入力値の妥当性チェック
        /// </summary>
        /// <param name="iRowIndex">行Index</param>
        /// <param name="iColumnIndex">列Index</param>
        /// <param name="objValue">入力値</param>
        /// <returns>妥当性が合致しているかどうか</returns>
        private bool checkCellInput(int iRowIndex, int iColumnIndex, object objValue)
        {
            // Checks the formatted text before commit. A numeric-format cell must parse as a
            // number and, under numberStrict, fit the column's integer limit. Configured date and
            // month mask or text columns go to ControlUtil.checkInput. Empty or null input passes,
            // and an exception is logged and fails.
            try
            {
                if (checkNumberFormat(this[iColumnIndex, iRowIndex].InheritedStyle.Format))
                {
                    // 入力値チェック
                    if (objValue != null && !string.Empty.Equals(objValue))
                    {
                        // 数値フォーマットでコンバートできない場合は入力NG
                        if (!checkNumberValue(objValue))
                        {
                            // Text such as "12a" is rejected here, before CellValidated could
                            // round it.
                            return false;
                        }

                        // 数値厳格化モード
                        if (GlobalInf.numberStrict)
                        {
                            string ColumnName = Columns[iColumnIndex].Name;
                            if (colMap.ContainsKey(ColumnName))
                            {
                                BindColumn colInfo = (BindColumn)colMap[ColumnName];
                                // strictIntSize is above zero only for types whose setup ran with
                                // numberStrict on (d1, f1 to f4, g1, g2), so other numeric columns
                                // have no digit limit.
                                if (colInfo.strictIntSize > 0)
                                {
                                    if (!checkNumberStrict(objValue, colInfo.strictIntSize, colInfo.strictDecSize))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // 日付・年月の入力値チェック
                    string ColumnName = Columns[iColumnIndex].Name;
                    if (colMap.ContainsKey(ColumnName))
                    {
                        BindColumn colInfo = (BindColumn)colMap[ColumnName];
                        if (COLTYPE_MASK_DATE.Equals(colInfo.colType))
                        {
                            if (objValue != null && !string.Empty.Equals(objValue))
                            {
                                // Date-mask text is checked as a DATE by ControlUtil.checkInput.
                                if (!ControlUtil.checkInput(objValue.ToString(), ControlUtil.TextKinds.DATE, 0))
                                {
                                    return false;
                                }
                            }
                        }
                        else if (COLTYPE_MASK_MONTH.Equals(colInfo.colType))
                        {
                            if (objValue != null && !string.Empty.Equals(objValue))
                            {
                                if (!ControlUtil.checkInput(objValue.ToString(), ControlUtil.TextKinds.MONTH, 0))
                                {
                                    return false;
                                }
                            }
                        }
                        else if (COLTYPE_DATE.Equals(Columns[iColumnIndex].Tag))
                        {
                            if (objValue != null && !string.Empty.Equals(objValue))
                            {
                                string strYMD = objValue.ToString();
                                // 上2桁を省略して入力可能
                                if (GlobalInf.date6mode)
                                {
                                    // The same date6mode expansion as in CellValidated, applied to
                                    // a copy used only for the check. CellValidated writes the
                                    // expanded value after this passes.
                                    if (strYMD.Length == 6)
                                    {
                                        strYMD = "20" + strYMD;
                                    }
                                    else if (strYMD.Length == 4)
                                    {
                                        strYMD = DateTime.Now.ToString("yyyy") + strYMD;
                                    }
                                }

                                if (!ControlUtil.checkInput(strYMD, ControlUtil.TextKinds.DATE, 0))
                                {
                                    return false;
                                }
                            }
                        }
                        else if (COLTYPE_MONTH.Equals(Columns[iColumnIndex].Tag))
                        {
                            if (objValue != null && !string.Empty.Equals(objValue))
                            {
                                string strYM = objValue.ToString();
                                // 上2桁を省略して入力可能
                                if (GlobalInf.date6mode)
                                {
                                    if (strYM.Length == 4)
                                    {
                                        strYM = "20" + strYM;
                                    }
                                }

                                if (!ControlUtil.checkInput(strYM, ControlUtil.TextKinds.MONTH, 0))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                // Columns that are neither numeric nor date or month types always pass.
                return true;
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
            // Reached only after an exception has been logged, so a failure inside the check
            // rejects the input.
            return false;
        }

        /// <summary>
        /// カレントセルの入力値の妥当性チェック
        /// </summary>
        /// <returns>妥当性が合致しているかどうか</returns>
        private bool checkCurrentCellInput()
        {
            try
            {
                DataGridViewCell current = CurrentCell;
                // EditedFormattedValue is the editor's text before commit, which is what the Enter
                // handlers check before moving on. With no current cell, the exception path
                // returns false.
                return checkCellInput(current.RowIndex, current.ColumnIndex, current.EditedFormattedValue);
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
            return false;
        }

        // ---
        // セルからフォーカスが外れた時に発生
        // ---
        private void BaseGrid_CellValidating(Object sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                // While the form is in its no-check state, the edit is cancelled and no validation
                // or item-check event runs.
                if (myForm.isNoCheckState())
                {
                    CancelEdit();
                    EndEdit();
                    return;
                }
                // 入力値チェック
                if (!checkCellInput(e.RowIndex, e.ColumnIndex, e.FormattedValue))
                {
                    // Setting Cancel keeps the cursor in the cell until the text is valid or the
                    // edit is cancelled.
                    MessageBox.Show("入力が正しくありません。", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
                else
                {
                    // 入力チェック確定時に定義されている場合だけイベントを発生させる
                    if (checkList != null)
                    {
                        // Item-check events go only to columns in the _check list. eventRowNo is
                        // set first so handlers can use getEventString and setEventString.
                        if (checkList.Contains(Columns[e.ColumnIndex].Name))
                        {
                            if (e.FormattedValue != null)
                            {
                                // With ChangedEventMode, a value equal to the one held on entry
                                // raises no check.
                                if (_changedEventMode)
                                {
                                    string strValue = getCellString(e.FormattedValue);
                                    if (!strValue.Equals(focusSaveValue))
                                    {
                                        eventRowNo = e.RowIndex;
                                        createItemCheckEvent(e);
                                    }
                                }
                                else
                                {
                                    eventRowNo = e.RowIndex;
                                    createItemCheckEvent(e);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// フォーカスが外れた時に、選択行の背景色を変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_Leave(object sender, EventArgs e)
        {
            // Leaving the grid turns the dark focused selection colour back into the cell's own
            // colour.
            resetSelectionColor();
        }

        /// <summary>
        /// カレント列が変更された時に、選択行の背景色を変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            // While focused, the dark selection from BaseGrid_Enter stays; only an unfocused grid,
            // for example after a cell is set from code, is recoloured.
            if (!Focused)
            {
                resetSelectionColor();
            }
        }

        /// <summary>
        /// GridのError発生時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling the event keeps the grid's default error dialog from showing; the exception
            // is only logged.
            Logger.errorLog(e.Exception);
        }

        /// <summary>
        /// フォーカスが当たった時に、選択行の背景色を濃くする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_Enter(object sender, EventArgs e)
        {
            try
            {
                // At design time only a trace is written.
                if (this.DesignMode)
                {
                    System.Diagnostics.Debug.WriteLine("BaseGrid_Enter");
                    return;
                }

                // While focused, selected cells get white text on a dark navy background.
                DefaultCellStyle.SelectionBackColor =
                    Color.FromArgb(0, 0, 128);
                DefaultCellStyle.SelectionForeColor = Color.White;
                // Tells the form that this grid was the last control to take focus.
                myForm.setLastObject(this);
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// キーイベント時に
        /// 編集状態のテキストボックスを維持するか
        /// (編集中のテキストに値があるかどうか)
        /// </summary>
        /// <returns></returns>
        private bool isKeepCurrentCell()
        {
            try
            {

                // True only when the editing control is a TextBox with text in it, so an empty
                // editor lets the arrow keys move between cells.
                if (EditingControl is TextBox)
                {
                    TextBox box = (TextBox)EditingControl;
                    return (!string.IsNullOrEmpty(box.Text));
                }

            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// キー入力処理
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            try
            {

                // Enter, unless EnterKeyNormalMode is on: an invalid edit keeps the cell and
                // returns false without moving. Otherwise moveNextCell picks the next editable
                // cell that may take focus, and its result is returned.
                if (e.KeyCode == Keys.Return)
                {
                    if (EnterKeyNormalMode)
                    {
                        return base.ProcessDataGridViewKey(e);
                    }
                    else
                    {
                        // 入力値チェック
                        if (IsCurrentCellInEditMode && !checkCurrentCellInput())
                        {
                            // The same check as CellValidating, run here so that an invalid value
                            // does not start the cursor search.
                            return false;
                        }
                        // Returns false when no further cell exists, so the cursor stays where it
                        // is.
                        return moveNextCell(true);
                    }
                }
                else if (e.KeyCode == Keys.Home && EditMode == DataGridViewEditMode.EditOnEnter)
                {
                    // 編集中はHOMEキーを無効にする
                    return false;
                }
                else if (e.KeyCode == Keys.End && EditMode == DataGridViewEditMode.EditOnEnter)
                {
                    // 編集中はENDキーを無効にする
                    return false;
                }
                else if (e.KeyCode == Keys.Left && EditMode == DataGridViewEditMode.EditOnEnter && EditKeepMode)
                {
                    // EditKeepMode keeps the caret moving inside a non-empty editor instead of
                    // leaving the cell.
                    if (IsCurrentCellInEditMode && isKeepCurrentCell())
                    {
                        return false;
                    }
                }
                else if (e.KeyCode == Keys.Right && EditMode == DataGridViewEditMode.EditOnEnter && EditKeepMode)
                {
                    if (IsCurrentCellInEditMode && isKeepCurrentCell())
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // A failure while handling a key counts as handled, so the key does nothing more.
                return true;

            }
            return base.ProcessDataGridViewKey(e);

        }
        /// <summary>
        /// Enter also arrives here while a cell is being edited. The handling is the same as in
        /// ProcessDataGridViewKey, plus the AutoNewRow insert when no next cell exists and the
        /// cursor is on the placeholder.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            try
            {
                // Modifier bits are removed, so Shift+Enter and Ctrl+Enter are handled like Enter.
                Keys key = (keyData & Keys.KeyCode);

                if (key == Keys.Return)
                {
                    if (EnterKeyNormalMode)
                    {
                        return base.ProcessDialogKey(keyData);
                    }
                    else
                    {
                        // 入力値チェック
                        if (IsCurrentCellInEditMode && !checkCurrentCellInput())
                        {
                            return false;
                        }
                        bool retFlg = moveNextCell(true);
                        if (!retFlg && _autoNewRow)
                        {
                            if (CurrentCell != null)
                            {
                                int iRowIndex = CurrentCell.RowIndex;
                                if (Rows[iRowIndex].IsNewRow)
                                {
                                    insertRow(iRowIndex, 1);
                                    // The new row goes in at the placeholder's index, pushing the
                                    // placeholder down, and the view scrolls to the last row.
                                    FirstDisplayedScrollingRowIndex = RowCount - 1;
                                    return true;
                                }
                            }
                        }
                        return retFlg;
                    }
                }
            }
            catch (Exception)
            {
                // As in ProcessDataGridViewKey, an exception counts as handled.
                return true;

            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// 指定行に対して入力必須の対象かどうか。
        /// </summary>
        /// <param name="rowNo">行番号。</param>
        /// <param name="colNo">列番号。</param>
        /// <returns>入力必須対象かどうか。</returns>
        private bool getCurRowFocusField(int rowNo, int colNo)
        {
            // Asks FocusControl handlers for the row's required columns. If a handler sets Handled
            // and gives a needFields list, that list decides; otherwise, or when the list is null,
            // the configured _needs list does.
            FocusControlEventArgs argv = new FocusControlEventArgs();
            argv.Handled = false;
            argv.RowNo = rowNo;
            argv.focusFields = null;
            argv.needFields = null;
            OnFocusControl(argv);
            ArrayList needFields = null;
            if (argv.Handled)
            {
                needFields = argv.needFields;
            }

            if (needFields != null)
            {
                return needFields.Contains(Columns[colNo].Name);
            } 
            else
            {
                // Example: needIds holds code and no handler answers, so only a cell in the code
                // column counts as required.
                return Array.IndexOf(needIds, Columns[colNo].Name) >= 0;
            }
        }

        /// <summary>
        /// 指定行に対してフォーカスの対象列リストを取得。
        /// </summary>
        /// <param name="rowNo">行番号。</param>
        /// <returns>フォーカス対象列リスト。</returns>
        private ArrayList getCurRowFocusList(int rowNo)
        {
            FocusControlEventArgs argv = new FocusControlEventArgs();
            argv.Handled = false;
            argv.RowNo = rowNo;
            argv.focusFields = null;
            OnFocusControl(argv);
            // When a handler sets Handled, its focusFields list is used even if it is null, and
            // null lets every column take focus. Otherwise the configured _focus list is used.
            return argv.Handled ? argv.focusFields : focusList;
        }

        /// <summary>
        /// デバッグ用関数群。
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="rowNo">行番号。</param>
        /// <param name="colNo">列番号。</param>
        public void dumpCellValue(string msg, int rowNo, int colNo)
        {
            // Debug trace only. A bad address is ignored, so calls may stay in event code.
            try
            {

                DataGridViewCell cell = this[colNo, rowNo];
                System.Diagnostics.Debug.WriteLine(msg + ":" + this.Name + "(" + cell.RowIndex + "," + cell.ColumnIndex + ")=[" + getCellString(cell.Value) + "]");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same trace, with the column given by name.
        /// </summary>
        public void dumpCellValue(string msg, int rowNo, string colId)
        {
            try
            {
                DataGridViewCell cell = this[colId, rowNo];
                System.Diagnostics.Debug.WriteLine(msg + ":" + this.Name + "(" + cell.RowIndex + "," + cell.ColumnIndex + ")=[" + getCellString(cell.Value) + "]");
            }
            catch
            {
            }
        }


        /// <summary>
        /// 対象行の編集可能な次の列を探して編集状態にする
        /// </summary>
        /// <param name="nextOnly">編集可能な次の列まで</param>
        /// <returns>編集可能な次の列が見つかったかどうか</returns>
        private bool moveNextCell(bool nextOnly)
        {
            // Starts after the current cell and looks at any cell, not only empty ones.
            return moveNextCell(nextOnly, false);
        }
        /// <summary>
        /// The main cell search. With nextOnly it starts after the current cell and returns false
        /// when there is none. Otherwise it starts at the current cell itself, or at 0,0 when there
        /// is none. firstNewLineMode accepts only cells whose value is null or empty text.
        /// </summary>
        private bool moveNextCell(bool nextOnly, bool firstNewLineMode)
        {
            int rowNo;
            int colNo;
            ArrayList focusList = null;
            int preRowNo = -1;

            // With no current cell, Enter has nowhere to move from. moveFirstCell starts the
            // search at the top-left instead.
            if (CurrentCell == null)
            {
                if (nextOnly)
                {
                    return false;
                }
                else
                {
                    rowNo = 0;
                    colNo = 0;
                }
            }
            else
            {
                // 現在の行番号と列番号
                rowNo = CurrentCell.RowIndex;
                colNo = CurrentCell.ColumnIndex;
            }

            // ---
            // 入力必須セルが未入力なら補助ボタンを実行して移動しない。
            // ---
            if (_forwardStrictMode && nextOnly)
            {
                // The check looks at the cell being left: its editor text while editing, otherwise
                // its value. If that cell is required and empty, the helper button click is queued
                // with BeginInvoke, and true is returned so the cursor stays.
                int chkColNo = colNo;
                int chkRowNo = rowNo;
                if (getCurRowFocusField(chkRowNo, chkColNo))
                {
                    object objValue = null;
                    if (this.IsCurrentCellInEditMode)
                    {
                        objValue = this[chkColNo, chkRowNo].EditedFormattedValue;
                    }
                    else
                    {
                        objValue = this[chkColNo, chkRowNo].Value;
                    }
                    if (string.IsNullOrEmpty(getCellString(objValue)))
                    {
                        // 未入力なので補助ボタンを実行
                        if (this._forwardStrictHelperButton != null)
                        {
                            this.BeginInvoke((MethodInvoker)delegate ()
                            {
                                try
                                {
                                    dumpCellValue("moveNextCell1", chkRowNo, chkColNo);
                                    // focusSaveValue takes whatever the helper wrote, so under
                                    // ChangedEventMode that value does not count as a change when
                                    // the cell is validated.
                                    this._forwardStrictHelperButton.PerformClick();
                                    // 補助ボタンでセットされた値をフォーカス時の値として保持
                                    this.focusSaveValue = getCellString(
                                        this[chkColNo, chkRowNo].Value);
                                    dumpCellValue("moveNextCell2", chkRowNo, chkColNo);
                                }
                                catch
                                {

                                }
                            });
                        }
                        // The key counts as handled even when no helper button is set.
                        return true;
                    }
                }
            }

            // 次列を目指す
            if (!nextOnly)
            {
                // Stepping back one column makes the ++ at the top of the loop land on the start
                // cell itself.
                colNo--;
            }

            // 戻り値用変数
            bool rtnValue = false;

            // ---
            // 編集可能な次の列を探して編集状態に遷移する。
            // ---
            while (true)
            {
                // 右端まで行ったら下の行へ
                if (++colNo >= ColumnCount)
                {
                    // After the last column the search wraps to column 0 of the next row. Example
                    // with 5 columns: from column 4 of row 2 the next cell tried is column 0 of
                    // row 3.
                    ++rowNo;
                    colNo = 0;
                }

                // Past the last row the search ends with false, including the placeholder row when
                // it is the last one.
                if (rowNo >= RowCount) break;

                bool chk_OK = false;

                // 現在位置が非表示でないか、編集可能かどうか
                if (this[colNo, rowNo].Visible && !this[colNo, rowNo].ReadOnly)
                {
                    // A visible, writable cell is a candidate.
                    chk_OK = true;
                }// 現在セルのReadOnly属性展開許容モードかどうか
                else if (this[colNo, rowNo].Visible && this[colNo, rowNo].ReadOnly && FocusReadOnlyMode)
                {
                    // Read-only cells are candidates only with FocusReadOnlyMode.
                    chk_OK = true;
                }

                if (chk_OK)
                {
                    if (preRowNo != rowNo)
                    {
                        // The focus list is fetched once per row, because FocusControl handlers
                        // can give each row its own list.
                        focusList = getCurRowFocusList(rowNo);
                        preRowNo = rowNo;
                    }

                    bool focusOK = false;
                    if (focusList == null)
                    {
                        // No list means any candidate column can take focus.
                        focusOK = true;
                    }
                    else
                    {
                        if (focusList.Contains(Columns[colNo].Name))
                        {
                            focusOK = true;
                        }
                    }
                    if (focusOK)
                    {
                        bool fChk = false;
                        if (! firstNewLineMode)
                        {
                            fChk = true;
                        }
                        else
                        {
                            // newLine Mode の場合は、値がないセルのみ。
                            object curObject = this[colNo, rowNo].Value;
                            // firstNewLineMode skips cells that already hold text, so the cursor
                            // lands on the first empty input.
                            if (curObject != null)
                            {
                                if ("".Equals(curObject.ToString()))
                                {
                                    fChk = true;
                                }
                            }
                            else
                            {
                                fChk = true;
                            }

                        }
                        if (fChk)
                        {
                            // Setting CurrentCell moves the cursor and runs the usual leave and
                            // enter events of the grid.
                            CurrentCell = this[colNo, rowNo];
                            rtnValue = true;
                            break;
                        }
                    }
                }
            }
            // falseなら移動対象無し。
            return rtnValue;
        }


        // ---
        // ユーザーへのメッセージ 
        // ---
        /// <summary>
        /// 指定行のメッセージ表示を実施。
        /// </summary>
        /// <param name="rowNo">メッセージ対象行。</param>
        /// <param name="msgId">メッセージID。</param>
        public DialogResult showCellMessage(int rowNo, string msgId, string[] _msgParams)
        {
            // 行番号は+1して表示
            string lineMsg="";
            // The first message parameter is the 1-based row number, with [Title] in front when a
            // title is set, and the caller's parameters follow. Example: Title "Detail", rowNo 2
            // and params {"Code"} give {"[Detail] 3", "Code"}.
            if (!string.IsNullOrEmpty(Title))
            {
                lineMsg = "[" + Title + "] ";
            }
            int dispRowNo = (1 + rowNo);
            string[] msgParams;
            if (_msgParams != null)
            {
                msgParams = new string[1 + _msgParams.Length];
                msgParams[0] = lineMsg + dispRowNo.ToString();
                for (int cnt = 0; cnt < _msgParams.Length; cnt++)
                {
                    msgParams[1 + cnt] = _msgParams[cnt];
                }
            }
            else
            {
                msgParams = new string[] { lineMsg + dispRowNo.ToString() };
            }
            // MessageUtil.showMessage formats the message registered under msgId with these
            // parameters and returns the button the user picked.
            return MessageUtil.showMessage(msgId, msgParams);
        }

        /// <summary>
        /// 指定行が入力行かどうか
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <returns></returns>
        private bool isEntry(DataGridViewRow rowInfo)
        {
            // By default a flagged blank row counts as an entry when AllowBlank is on.
            const bool blankInclude = true;
            return isEntry(rowInfo, blankInclude);
        }
        /// <summary>
        /// A row is an entry when some cell holds non-empty text, skipping cells in the change-flag
        /// column, in zero-width columns and read-only cells. Failing that, a non-empty change flag
        /// makes it an entry when AllowBlank and blankInclude are both on. Read-only key cells from
        /// loadRecs are therefore never what makes a row an entry.
        /// </summary>
        private bool isEntry(DataGridViewRow rowInfo, bool blankInclude)
        {
            // 行追加用行は飛ばす。
            if (rowInfo.IsNewRow)
            {
                return false;
            }

            // ---
            // 全カラムを見て、
            // 空行以外は登録・更新処理対象
            // 表示されていないコントロールのValueは対象外
            // ---
            foreach (DataGridViewCell valueCell in rowInfo.Cells)
            {
                DataGridViewColumn column = Columns[valueCell.ColumnIndex];

                // 変更フラグ列は対象外
                if (ChgFlgId.Equals(column.Name))
                {
                    continue;
                }
                // A zero-width column is left out like a hidden input.
                if (column.Width == 0)
                {
                    continue;
                }
                // Read-only cells hold values the user cannot enter, so they do not count as
                // input.
                if (valueCell.ReadOnly)
                {
                    continue;
                }

                //指定列のグリッド値を文字列として取得
                if (string.Empty.Equals(getCellString(valueCell.Value)))
                {
                    continue;
                }


                // 非表示は入力対象外
                if (AllowBlank && !valueCell.Visible)
                {
                    // Hidden cells are left out only with AllowBlank; otherwise a value in a
                    // hidden column still makes the row an entry.
                    continue;
                }

                // 値があるので入力行
                return true;
            }
            // ---
            // 変更フラグを見つつ、
            // 空行でない行は登録・更新処理対象
            // ---
            if (AllowBlank && blankInclude && colMap.ContainsKey(ChgFlgId))
            {
                //指定列のグリッド値を文字列として取得
                if (!string.IsNullOrEmpty(getCellString(rowInfo.Cells[ChgFlgId].Value)))
                {
                    // Only the flag column's text is tested, so any non-empty value, 1 or "1",
                    // counts.
                    return true;
                }
            }

            // 空行
            return false;
        }

        /// <summary>
        /// データ件数を計測する
        /// </summary>
        /// <returns></returns>
        public int dataCount()
        {
            // Counts entry rows, hidden rows included, because isEntry does not look at row
            // visibility.
            int rtnInt = 0;
            foreach (DataGridViewRow rowInfo in Rows)
            {
                // 空行以外
                if (isEntry(rowInfo))
                {
                    rtnInt++;
                }
            }
            return rtnInt;

        }

        /// <summary>
        /// 登録前の入力チェック
        /// </summary>
        /// <returns></returns>
        public bool checkSave()
        {
            // データがない場合は通さない
            if (dataCount() < 1)
            {
                // With no entry rows the check fails only when Required is on; an optional empty
                // grid passes.
                if (this.Required)
                {
                    this.Focus();
                    MessageUtil.showMessage("HMSVCOMN_10");
                    return false;
                }
            }

            // 明細行テーブルの入力チェック
            int i = 0;
            foreach (DataGridViewRow rowInfo in Rows)
            {
                // 行追加用行は飛ばす。
                if (rowInfo.IsNewRow)
                {
                    continue;
                }

                if (!rowInfo.Visible)
                {
                    continue;
                }
                // i counts visible real rows, so messages give a row's position among visible
                // rows, not its grid index. Example: with row 1 hidden, grid row 2 is reported as
                // row 2.
                i++;

                // 変更フラグを見つつ、空行の登録は実施しない
                if (!isEntry(rowInfo))
                {
                    continue;
                }

                // 変更フラグなしの行は登録対象にしない
                if (colMap.ContainsKey(ChgFlgId))
                {
                    if (string.Empty.Equals(getCellString(rowInfo.Cells[ChgFlgId].Value)))
                    {
                        continue;
                    }
                }

                // 入力必須チェック
                foreach (string needId in needIds)
                {
                    // Every _needs id must be a configured column with a grid cell, because the
                    // cell is read directly.
                    BindColumn colInfo = (BindColumn)colMap[needId];
                    string fieldValue = string.Empty;
                    fieldValue = getCellString(rowInfo.Cells[colInfo.colId].Value);
                    if (string.Empty.Equals(fieldValue))
                    {
                        Focus();
                        // 非表示のコントロールにはカレントセルを積まない
                        if (rowInfo.Cells[colInfo.colId].Visible)
                        {
                            // A hidden cell cannot become the current cell, so focus stays
                            // wherever it was.
                            CurrentCell = rowInfo.Cells[colInfo.colId];
                        }
                        showCellMessage(i - 1, "HMSVCOMN_08", new string[] { colInfo.colTitle });
                        return false;
                    }
                }

                // 入力チェック
                eventRowNo = rowInfo.Index;
                // One argument object is reused, and its fields are reset for each column before
                // CheckCell is raised.
                CheckCellEventArgs argv = new CheckCellEventArgs();
                foreach (string entryId in entryIds)
                {
                    BindColumn colInfo = (BindColumn)colMap[entryId];
                    string fieldValue = string.Empty;
                    fieldValue = getCellString(rowInfo.Cells[colInfo.colId].Value);
                    argv.colId = entryId;
                    argv.colTitle = colInfo.colTitle;
                    argv.fieldValue = fieldValue;
                    argv.isError = false;
                    argv.RowNo = rowInfo.Index;
                    argv.showMessage = false;
                    // Handlers can read colId, colTitle, fieldValue and RowNo. eventRowNo was set
                    // above, so getEventString also works.
                    OnCheckCell(argv);
                    if (argv.isError)
                    {
                        Focus();
                        CurrentCell = rowInfo.Cells[colInfo.colId];
                        if (argv.showMessage)
                        {
                            //エラーメッセージ
                            showCellMessage(i - 1, argv.msgId, argv.msgParams);
                        }
                        // The first error stops the check and leaves the cursor on the failing
                        // cell.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 行が追加された直後に行番号を設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                // Only e.RowIndex is numbered and passed to NewRow, even when a batch of rows is
                // added at once, as in loadRecs. setRowCount then renumbers every visible row.
                // During loadRecs, Tag "load" keeps the NewRow defaults from flagging rows.
                DataGridViewRow rowInfo = Rows[e.RowIndex];
                setRowSeqNo(rowInfo, e.RowIndex + 1);

                setRowCount();
                // 新規行の初期値設定
                createNewRowEvent(e.RowIndex);
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        // ---
        // ユーザー操作で使うもの
        // ---
        /// <summary>
        /// CSVを出力する
        /// </summary>
        public void outputCsv()
        {
            outputCsv(false);
        }

        /// <summary>
        /// CSVを出力する
        /// </summary>
        /// <param name="showOnly">表示列のみ出力する</param>
        public void outputCsv(bool showOnly)
        {
            // An empty file name from FileUtil.getCsvFilename ends the export without writing
            // anything.
            string writeFilename = FileUtil.getCsvFilename();
            if ("".Equals(writeFilename))
            {
                return;
            }

            StreamWriter logFile = null;
            string output = "";
            string colStr = "";
            int colCnt = 0;
            try
            {
                // CSV files are written in Shift-JIS. Fields that contain a comma or a newline are
                // quoted, and their inner quotes are doubled.
                logFile = new StreamWriter(writeFilename, false, Encoding.GetEncoding("shift-jis"));
                // 見出し行
                for (int i = 0; i < ColumnCount; i++)
                {
                    // showOnly leaves out hidden columns in the header and data rows alike, so the
                    // fields line up.
                    if (showOnly)
                    {
                        if (!Columns[i].Visible)
                        {
                            continue;
                        }
                    }
                    colStr = "";
                    if (Columns[i].HeaderText != null)
                    {
                        colStr = Columns[i].HeaderText;
                    }
                    // カンマを含む場合はダブルクォーテーションでくくる
                    if (colStr.IndexOf(",") >= 0 || colStr.IndexOf("\n") >= 0)
                    {
                        // Fields with a comma or newline are quoted and their quotes doubled, so
                        // a,"b is written as "a,""b". A field with a quote but no comma or newline
                        // is written unquoted.
                        colStr = "\"" + colStr.Replace("\"", "\"\"") + "\"";
                    }
                    if (colCnt++ > 0)
                    {
                        output += ",";
                    }
                    output += colStr;
                }
                // The header row always comes first, even when there are no data rows.
                logFile.WriteLine(output);

                // データ行
                foreach (DataGridViewRow row in Rows)
                {
                    // 削除（非表示）行と新規行は出力しない
                    if (!row.Visible || row.IsNewRow) continue;
                    output = "";
                    colCnt = 0;
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        if (showOnly)
                        {
                            if (!Columns[i].Visible)
                            {
                                continue;
                            }
                        }
                        colStr = "";
                        if (row.Cells[i].Value != null)
                        {
                            // Raw cell values are written, not formatted text. A rounded number
                            // shows as the double's ToString, and text date columns in their
                            // display form.
                            colStr = row.Cells[i].Value.ToString();
                        }
                        // カンマを含む場合はダブルクォーテーションでくくる
                        if (colStr.IndexOf(",") >= 0 || colStr.IndexOf("\n") >= 0)
                        {
                            colStr = "\"" + colStr.Replace("\"", "\"\"") + "\"";
                        }
                        if (colCnt++ > 0)
                        {
                            output += ",";
                        }
                        output += colStr;
                    }
                    logFile.WriteLine(output);
                }
                logFile.Flush();
                logFile.Close();
                // Setting null after Close keeps the finally from closing the writer a second
                // time.
                logFile = null;

                MessageUtil.showMessage("HMSVCOMN_09");
            }
            catch (Exception ex)
            {
                // Errors reach the caller, and the finally still closes the file.
                throw ex;
            }
            finally
            {
                if (logFile != null)
                {
                    // Reached only after a failure, so a partly written file is closed.
                    logFile.Close();
                    logFile = null;
                }
            }
        }

        /// <summary>
        /// セル値変更時に行の変更フラグを立てる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Set while CellValidated or CellEnter reformat a value, so those rewrites do not
                // count as edits.
                if (changeEventLocked) return;
                if (e.RowIndex < 0)
                {
                    return;
                }
                // A non-null Tag means a load or a changeFlgLock is in progress, and no flag is
                // set.
                if (this.Tag == null)
                {
                    // Grids without a change-flag column keep no per-row flags and do not tell the
                    // form either.
                    if (!colMap.ContainsKey(ChgFlgId))
                    {
                        return;
                    }
                    // The placeholder row is not flagged.
                    DataGridViewRow rowInfo = Rows[e.RowIndex];
                    // 新規行は処理をしない。
                    if (!rowInfo.IsNewRow)
                    {
                        // 変更がかかった行はフラグを立てる
                        // Mono raises CellValueChanged for every new boxed 1 it is given, so a flag
                        // already set is not written again.
                        if (!1.Equals(rowInfo.Cells[ChgFlgId].Value))
                        {
                            rowInfo.Cells[ChgFlgId].Value = 1;
                        }

                        // Unless GlobalInf.manualchangemode is on, every counted edit also calls
                        // myForm.inputChanged(true).
                        if (!GlobalInf.manualchangemode)
                        {
                            // フォームの変更フラグを有効にする
                            myForm.inputChanged(true);
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// 選択されているかどうか
        /// </summary>
        /// <returns></returns>
        public bool isRowSelected()
        {
            // In RowHeaderSelect the current cell's row counts, unless it is the placeholder.
            // Other modes need at least one fully selected row.
            if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
            {
                bool rtnFlg = false;
                if (CurrentCell != null)
                {
                    if (!Rows[CurrentCell.RowIndex].IsNewRow)
                    {
                        rtnFlg = true;
                    }
                }
                return rtnFlg;
            }
            else
            {
                return SelectedRows.Count >= 1;
            }
        }

        /// <summary>
        /// 結合キーの区切り文字を取得
        /// </summary>
        /// <returns></returns>
        public string getKeySeparatorString()
        {
            string sepStr = KeySeparator;

            // 結合キー区切り文字指定がない場合は初期値
            if (string.IsNullOrEmpty(sepStr))
            {
                // Example: an unset separator joins the keys 10 and X as "10/X".
                sepStr = "/";
            }
            else if ("\\t".Equals(sepStr))
            {
                // The two characters backslash and t, as written in settings, become a real tab.
                sepStr = "\t";
            }

            return sepStr;
        }

        /// <summary>
        /// 指定キーIDからキーを連結して返却する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <param name="getIds"></param>
        /// <returns></returns>
        private string getKeysValue(DataGridViewRow rowInfo, string[] getIds)
        {
            // Joins the values of getIds in order with the separator. Every id must be in colMap,
            // because its BindColumn is used to read the value.
            string retStr = string.Empty;
            string sepStr = getKeySeparatorString();

            bool setComma = true;

            // キー数分繰り返す
            foreach (string colId in getIds)
            {
                // 行情報
                BindColumn colInfo = (BindColumn)colMap[colId];
                if (!setComma)
                {
                    retStr += sepStr;
                }
                else
                {
                    setComma = false;
                }

                string fieldValue = getRowKeyValueOne(rowInfo, colId, colInfo);

                retStr += fieldValue;
            }

            return retStr;
        }

        /// <summary>
        /// 指定キー1個分の選択行の値を返却する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <param name="colId"></param>
        /// <param name="colInfo"></param>
        /// <returns></returns>
        private string getRowKeyValueOne(DataGridViewRow rowInfo, string colId, BindColumn colInfo)
        {
            string fieldValue = string.Empty;
            // Converts values as the SQL builders do, without quoting. Check cells give 1 or 0,
            // masks lose their separators, text dates go back to original form, and hidden-mode
            // columns come from the session.
            if ("hide".Equals(colInfo.colMode))
            {
                // 固定（画面制御対象外）
                fieldValue = myForm.getSessionVarString(colInfo.fieldId);
            }
            else
            // --- 
            // 変更可能なValueを読み取る
            // 1)チェックボックス
            // 2)マスク付テキストを使っていないか確認する
            // 3)左記以外のテキストか確認する
            // ---
            {
                if (COLTYPE_CHECK.Equals(colInfo.colType))
                {
                    fieldValue = getCellChecked(rowInfo.Cells[colInfo.colId].Value) ? "1" : "0";
                }
                // ---
                // マスク付テキスト
                // ---
                else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                {
                    // 区切り文字を除去
                    fieldValue = getMaskReadValue(colInfo.colId, getCellString(rowInfo.Cells[colInfo.colId].Value));
                }
                // ---
                // テキスト日付
                // ---
                else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                {
                    fieldValue = getDateOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                }
                // ---
                // テキスト年月
                // ---
                else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                {
                    fieldValue = getMonthOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                }
                // ---
                // その他の場合
                // ---
                else
                {
                    fieldValue = getCellString(rowInfo.Cells[colInfo.colId].Value);
                }
            }

            return fieldValue;
        }

        /// <summary>
        /// 指定キーIDから列、値のマップを返却する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <param name="getIds"></param>
        /// <returns></returns>
        private Hashtable getKeysMap(DataGridViewRow rowInfo, string[] getIds)
        {
            Hashtable rtnMap = new Hashtable();

            // キー数分繰り返す
            foreach (string colId in getIds)
            {
                // The pseudo-id "_row" gives the grid row index instead of a cell value.
                if ("_row".Equals(colId))
                {
                    rtnMap.Add(colId, rowInfo.Index.ToString());
                    continue;
                }

                // 行情報
                BindColumn colInfo = (BindColumn)colMap[colId];
                string fieldValue = getRowKeyValueOne(rowInfo, colId, colInfo);

                rtnMap.Add(colId, fieldValue);
            }

            return rtnMap;
        }

        /// <summary>
        /// 選択行の値を返却(単数行が返却なので注意)
        /// </summary>
        /// <returns></returns>
        public string getSelectedValue()
        {
            // キー数分繰り返す
            return getSelectedValue(keyIds);
        }

        /// <summary>
        /// 選択行の値を返却(単数行が返却なので注意)
        /// </summary>
        /// <returns></returns>
        public string getSelectedValue(string[] getIds)
        {
            if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
            {
                // Needs a current cell in RowHeaderSelect, or at least one selected row otherwise.
                // Without one it throws.
                return getKeysValue(Rows[CurrentCell.RowIndex], getIds);
            }
            else
            {
                return getKeysValue(SelectedRows[0], getIds);
            }
        }


        /// <summary>
        /// 選択行の値をListに格納して返却する
        /// </summary>
        /// <returns></returns>
        public SortedList getSelectedAllValue()
        {
            return getSelectedAllValue(keyIds);
        }

        /// <summary>
        /// 選択セルの行の値をListに格納して返却する
        /// </summary>
        /// <returns></returns>
        public SortedList getSelectedAllValue(string[] getIds)
        {
            SortedList sRows = null;
            // Keyed by row index, so several selected cells in one row give one entry, sorted by
            // row.
            if (SelectedCells != null)
            {
                sRows = new SortedList();
                foreach (DataGridViewCell cell in SelectedCells)
                {
                    DataGridViewRow rowInfo = Rows[cell.RowIndex];
                    sRows[rowInfo.Index] = getKeysValue(rowInfo, getIds);
                }
            }
            return sRows;
        }

        /// <summary>
        /// チェック済み行のキー値群を返却する 
        /// </summary>
        /// <returns></returns>
        public ArrayList getCheckedKeys()
        {
            // キー数分繰り返す
            return getCheckedValues(keyIds);
        }

        /// <summary>
        /// チェック済み行の値群を返却する 
        /// </summary>
        /// <returns></returns>
        public ArrayList getCheckedValues(string[] getIds)
        {
            // Only visible real rows whose CheckboxId cell is true are returned, each as a
            // column-to-value map.
            ArrayList aRows = new ArrayList();
            foreach (DataGridViewRow rowInfo in Rows)
            {
                if (!rowInfo.Visible)
                {
                    continue;
                }
                if (rowInfo.IsNewRow)
                {
                    continue;
                }
                // The check cell has to hold a bool or null.
                if (!getCellChecked(rowInfo.Cells[CheckboxId].Value))
                {
                    continue;
                }
                Hashtable kMap = getKeysMap(rowInfo, getIds);
                aRows.Add(kMap);
            }
            return aRows;
        }

        /// <summary>
        /// 全チェックマークを付ける
        /// </summary>
        /// <param name="isChecked"></param>
        public void setCheckedAll(bool isChecked)
        {
            setCheckedAll(CheckboxId, isChecked);
        }

        /// <summary>
        /// 全チェックマークを付ける
        /// </summary>
        /// <param name="colId"></param>
        /// <param name="isChecked"></param>
        public void setCheckedAll(string colId, bool isChecked)
        {
            // Every row, hidden ones included, is set. Each write raises CellValueChanged, so rows
            // whose value changes get their change flag.
            foreach (DataGridViewRow rowInfo in Rows)
            {
                rowInfo.Cells[colId].Value = isChecked;
            }
        }

        /// <summary>
        /// 行が選択された時に発生させるイベントを作成する
        /// </summary>
        private void createSelectRowEvent(int iRowNo)
        {
            // Wraps the row index for OnSelectRow.
            SelectRowEventArgs argv = new SelectRowEventArgs();
            argv.RowNo = iRowNo;
            OnSelectRow(argv);
        }

        /// <summary>
        /// 行が新規作成された直後に発生させるイベントを作成する
        /// </summary>
        private void createNewRowEvent(int iRowNo)
        {
            // DefaultValues starts empty. Handlers add column id and value pairs, which are
            // written into the new row once all handlers have returned. Keys must be grid column
            // names.
            NewRowEventArgs argv = new NewRowEventArgs();
            argv.RowNo = iRowNo;
            argv.DefaultValues = new Hashtable();
            OnNewRow(argv);
            DataGridViewRow rowInfo = Rows[iRowNo];
            foreach (DictionaryEntry colValue in argv.DefaultValues)
            {
                rowInfo.Cells[(string)colValue.Key].Value = colValue.Value;
            }
        }

        /// <summary>
        /// セルがダブルクリックされた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            // 行ヘッダーの情報は無効に
            if (e.RowIndex < 0)
            {
                // Double-clicking a header row does nothing.
                return;
            }

            // 行選択イベント
            createSelectRowEvent(e.RowIndex);


            // SelectRow has already fired even for a row-header double-click, where the column
            // index is negative, before this check stops further work.
            if (e.ColumnIndex < 0)
            {
                return;
            }

            // 表示行数を超える
            if (e.RowIndex >= RowCount)
            {
                // Rows past the end do nothing.
                return;
            }


            // --- セルの情報が変更出来る場合のみ処理する
            DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell.ReadOnly)
            {
                // Read-only cells get no calendar.
                return;
            }

            // ---
            // 日付型カレンダー選択
            // ---
            if (COLTYPE_DATE.Equals(Columns[e.ColumnIndex].Tag))
            {
                // A text date cell opens a calendar that starts from the cell's original value
                // when it has one.
                CalendarForm form = new CalendarForm();
                string wValue = getDateOriginalValue(cell.Value);
                if (!string.IsNullOrEmpty(wValue))
                {
                    form.defaultValue = wValue;
                }
                form.ShowDialog();
                if (form.isSelected)
                {
                    // The picked value goes straight into the cell, and CellValidated later
                    // reformats it.
                    cell.Value = form.selectedValue;
                    Focus();

                    // New行の場合は、値を入れ込んだ時点でEditを明示的に開始しないと情報が飛ばない
                    if (Rows[e.RowIndex].IsNewRow)
                    {
                        BeginEdit(false);
                        EndEdit();
                        NotifyCurrentCellDirty(true);
                    }

                    // 入力中文言を直接セットした場合にnullが返却されて表示が消えるのを上書き
                    refreshEditValue();

                    // Sendkey
                    System.Windows.Forms.SendKeys.Send("{TAB}");
                }
            }


        }

        /// <summary>
        /// キー入力後の処理を行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // DELETEキーまたはBackKeyが押下されたらCell値削除
                if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                {
                    // Delete and Backspace clear a visible, writable current cell to empty text. A
                    // check cell keeps its state.
                    if (!Enabled)
                    {
                        return;
                    }
                    if (CurrentCell != null)
                    {
                        if (!CurrentCell.Visible || CurrentCell.ReadOnly)
                        {
                            return;
                        }

                        // チェックボックス型は適用しない
                        if (!(CurrentCell is DataGridViewCheckBoxCell))
                        {
                            CurrentCell.Value = "";
                        }
                    }
                }
                else if (e.KeyCode == Keys.Return)
                {
                    // 行選択イベント
                    if (SelectionMode == DataGridViewSelectionMode.FullRowSelect)
                    {
                        // Return raises SelectRow in full-row mode or when the whole grid is
                        // read-only. CurrentCellAddress.Y is -1 when there is no current cell.
                        createSelectRowEvent(CurrentCellAddress.Y);
                    }
                    // 編集モードではない場合
                    else if (ReadOnly)
                    {
                        createSelectRowEvent(CurrentCellAddress.Y);
                    }

                }

            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// 行が削除された直後に行番号を設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            try
            {
                // Renumbers the rows that remain and updates CountObject.
                setRowCount();
            }
            catch (Exception ex)
            {
                Logger.errorLog(ex);
            }
        }

        /// <summary>
        /// 各行に行数を設定する
        /// </summary>
        private void setRowCount()
        {
            // Numbers visible real rows 1 to n in order and skips hidden rows; the placeholder
            // gets n+1. Example: rows A, hidden B, C and the placeholder give 0001, B unchanged,
            // 0002 and 0003, and CountObject shows 2.
            int rowNo = 0;
            foreach (DataGridViewRow rowInfo in Rows)
            {
                // 非表示行は対象外
                if (!rowInfo.Visible)
                {
                    continue;
                }
                if (rowInfo.IsNewRow)
                {
                    setRowSeqNo(rowInfo, rowNo + 1);
                    continue;
                }
                // 行ヘッダーの行数設定
                rowNo++;
                setRowSeqNo(rowInfo, rowNo);
            }


            // ---
            // グリッド件数設定
            // ---
            if (CountObject != null)
            {
                // CountObject shows the visible row count, not counting the placeholder.
                CountObject.Text = rowNo.ToString();
            }
        }

        /// <summary>
        /// 物理検索イベント通知を発生させる
        /// </summary>
        /// <param name="colId">列Id</param>
        /// <param name="searchId">物理名ID</param>
        /// <param name="eventId">イベントID</param>
        public void createItemSearchEvent(string colId, string searchId, string eventId)
        {
            // FieldId is this grid's Name, so a handler shared by several grids can tell which one
            // asked.
            GridItemSearchEventArgs argv = new GridItemSearchEventArgs();
            argv.FieldId = Name;
            argv.ColId = colId;
            argv.SearchId = searchId;
            argv.EventId = eventId;
            OnItemSearch(argv);
        }

        /// <summary>
        /// 物理チェックイベント通知を発生させる
        /// </summary>
        public void createItemCheckEvent(DataGridViewCellValidatingEventArgs orgEv)
        {
            // Copies the cell being validated into the check arguments. Handlers reply through
            // errorFlg, valueChanged, NewValue and savedClearFlg.
            GridItemCheckEventArgs argv = new GridItemCheckEventArgs();
            argv.FieldId = Name;
            argv.RowNo = orgEv.RowIndex;
            argv.ColId = Columns[orgEv.ColumnIndex].Name;
            argv.CheckedValue = orgEv.FormattedValue;
            argv.errorFlg = false;
            argv.valueChanged = false;
            argv.savedClearFlg = false;

            // In the no-check state the edit is discarded and no handler is asked.
            if (myForm.isNoCheckState())
            {
                CancelEdit();
                EndEdit();
            }
            else
            {
                OnItemCheck(argv);
                if (argv.errorFlg)
                {
                    // Cancelling validation keeps the user in the failing cell.
                    orgEv.Cancel = true;
                    try
                    {
                        if (argv.valueChanged)
                        {
                            // A NewValue from a handler replaces both the cell value and the
                            // editor text, and then editing starts again. A failure here is
                            // ignored.
                            this[orgEv.ColumnIndex, orgEv.RowIndex].Value = argv.NewValue;
                            EditingControl.Text = argv.NewValue.ToString();
                            BeginEdit(true);
                        }
                    }
                    catch
                    {

                    }

                    try
                    {
                        if (argv.savedClearFlg)
                        {
                            // The clear is deferred with BeginInvoke so it runs after this event
                            // handling is done. Under ChangedEventMode, the next validation of the
                            // cell then sees its value as changed.
                            this.BeginInvoke((MethodInvoker)delegate ()
                            {
                                try
                                {
                                    // 再編集時に必ず変更とみなすようクリア
                                    this.focusSaveValue = string.Empty;
                                }
                                catch
                                {

                                }
                            });
                        }
                    }
                    catch
                    {

                    }

                    // 全選択
                    try
                    {
                        // The editor text is selected so the user can type a new value over it.
                        if (EditingControl is TextBox)
                        {
                            ((TextBox)EditingControl).SelectAll();
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// カレントセルに対応する物理マスタを検索し、対象を選択した時の値をセットする
        /// </summary>
        public void searchObject()
        {
            // カレントセルがnullならなにもしない
            if (CurrentCell == null)
            {
                // With no current cell there is nothing to search for.
                return;
            }
            int iRowIndex = CurrentCell.RowIndex;
            int iColumnIndex = CurrentCell.ColumnIndex;
            string ColumnName = Columns[iColumnIndex].Name;
            // コード検索指定かどうか
            if (codeMap.ContainsKey(ColumnName))
            {
                // Code columns open CodeListForm with the first code part. A non-empty hanCd
                // picked there is written into the current row's cell.
                string[] kbns = (string[])codeMap[ColumnName];
                CodeListForm form = new CodeListForm();
                form.target = this;
                form.hanKbn = kbns[0];
                form.ShowDialog();
                if (!string.Empty.Equals(form.hanCd))
                {
                    DataGridViewRow rowInfo = Rows[iRowIndex];
                    rowInfo.Cells[ColumnName].Value = form.hanCd;
                    // New行の場合は、値を入れ込んだ時点でEditを明示的に開始しないと情報が飛ばない
                    if (rowInfo.IsNewRow)
                    {
                        // For the placeholder row the grid is put through begin edit, end edit and
                        // a dirty notice, as in the calendar paths.
                        BeginEdit(false);
                        EndEdit();
                        NotifyCurrentCellDirty(true);
                    }
                    Focus();
                    System.Diagnostics.Debug.WriteLine("Enterイベントを発生させてから消す:[" + focusSaveValue + "]");
                    // focusSaveValue is cleared so that, under ChangedEventMode, the picked code
                    // counts as a change when the cell is validated, even if it matches the old
                    // value.
                    focusSaveValue = "";
                    // Enterで選択していない場合はフォーカスを移動
                    if (!form.enterSelected)
                    {
                        // Sendkey
                        System.Windows.Forms.SendKeys.Send("{TAB}");
                    }
                }
            }
            else if (searchMap.ContainsKey(ColumnName))
            {
                // 物理検索選択かどうか
                string[] options = (string[])searchMap[ColumnName];
                // The first option is the search id and an optional second one the event id.
                // eventRowNo is set so handlers write their result to this row.
                string searchId = options[0];
                string eventId = string.Empty;
                if (options.Length > 1)
                {
                    eventId = options[1];
                }
                eventRowNo = iRowIndex;
                createItemSearchEvent(ColumnName, searchId, eventId);
            }
            else
            {
                // ---
                // 日付型カレンダー選択
                // ---
                DataGridViewCell cell = Rows[iRowIndex].Cells[iColumnIndex];
                // Read-only cells get no calendar.
                if (cell.ReadOnly)
                {
                    return;
                }
                // Text date cells get the same calendar as a double-click.
                if (COLTYPE_DATE.Equals(Columns[iColumnIndex].Tag))
                {
                    CalendarForm form = new CalendarForm();
                    string wValue = getDateOriginalValue(cell.Value);
                    if (!string.IsNullOrEmpty(wValue))
                    {
                        form.defaultValue = wValue;
                    }
                    form.ShowDialog();
                    if (form.isSelected)
                    {
                        cell.Value = form.selectedValue;
                        Focus();
                        // New行の場合は、値を入れ込んだ時点でEditを明示的に開始しないと情報が飛ばない
                        if (Rows[iRowIndex].IsNewRow)
                        {
                            BeginEdit(false);
                            EndEdit();
                            NotifyCurrentCellDirty(true);
                        }

                        // 入力中文言を直接セットした場合にnullが返却されて表示が消えるのを上書き
                        refreshEditValue();

                        // Sendkey
                        System.Windows.Forms.SendKeys.Send("{TAB}");
                    }
                }
            }
        }

        /// <summary>
        /// 検索条件に指定したフィールド群をセットしなおします。
        /// </summary>
        /// <param name="fieldIds">条件フィールド群。</param>
        public void setCondFields(string[] fieldIds)
        {
            // Replaces the filter columns used by later loadBind calls. Passing null brings back
            // keyIds as the filters.
            condIds = fieldIds;
        }

        /// <summary>
        /// 行をインサートして再採番する
        /// </summary>
        /// <param name="iCnt">インサート数</param>
        public void insertRow(int iCnt)
        {
            // -1 means insert at the current row in RowHeaderSelect, or else at the first selected
            // row.
            insertRow(-1, iCnt);
        }
        /// <summary>
        /// 行をインサートして再採番する
        /// </summary>
        /// <param name="iRow">インサートするRowIndex</param>
        /// <param name="iCnt">インサート数</param>
        public void insertRow(int iRow, int iCnt)
        {
            // After inserting, the cursor goes back to the column that was current in
            // RowHeaderSelect, or to column -1 in row-selection modes.
            int preColNo = -1;
            if (iRow < 0)
            {
                if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
                {
                    if (CurrentCell != null)
                    {
                        preColNo = CurrentCell.ColumnIndex;
                        iRow = CurrentCell.RowIndex;
                    }
                }
                else
                {
                    if (SelectedRows.Count < 1)
                    {
                        return;
                    }
                    iRow = SelectedRows[0].Index;
                }
            }
            if (iRow >= 0)
            {
                // New blank rows go in before iRow. For each insert, RowsAdded numbers the new row
                // and raises NewRow.
                Rows.Insert(iRow, iCnt);
                // Renumbers every visible row, because the rows below the insert have moved.
                setRowCount();

                // カーソル変更
                try
                {
                    if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
                    {
                        CurrentCell = this[preColNo, iRow];
                    }
                    else
                    {
                        CurrentCell = this[-1, iRow];
                    }
                }
                catch
                {
                }

                // 連番再採番
                if (_deleteInsertMode)
                {
                    // Delete-insert mode: entry rows after the inserted block lose their stored
                    // mark, so saveBind deletes them by key and inserts them again. Example:
                    // inserting 1 row at index 2 among 5 stored rows resets the rows now at 3 to
                    // 5.
                    for (int rowNo = iRow + iCnt; rowNo < Rows.Count; rowNo++)
                    {
                        DataGridViewRow rowInfo = Rows[rowNo];

                        // 更新フラグを再登録用にしておく
                        if (!rowInfo.Visible)
                        {
                            continue;
                        }
                        if (rowInfo.IsNewRow)
                        {
                            continue;
                        }
                        if (!isEntry(rowInfo))
                        {
                            continue;
                        }
                        if (isUpdateRow(rowInfo))
                        {
                            resetUpdateRow(rowInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 行をdelete行にする
        /// </summary>
        public void hideSelectedRow()
        {
            int rowNo = -1;
            int colNo = -1;
            // Rows are hidden, not removed, so saveBind can delete their records. With
            // MultiSelect, the row of every selected cell is hidden, except the placeholder, and
            // the smallest index is passed to afterDeleteProc.
            if (this.MultiSelect)
            {
                foreach (DataGridViewCell cell in SelectedCells)
                {
                    int rowNum = cell.RowIndex;
                    if (this.Rows[rowNum].IsNewRow)
                    {
                        continue;
                    }
                    this.Rows[rowNum].Visible = false;
                    if (!GlobalInf.manualchangemode)
                    {
                        // フォームの変更フラグを有効にする
                        myForm.inputChanged(true);
                    }
                    // Tracks the smallest hidden index for afterDeleteProc.
                    if (rowNo < 0 || rowNo > rowNum)
                    {
                        rowNo = rowNum;
                    }
                }
                if (rowNo >= 0)
                {
                    setRowCount();
                    afterDeleteProc(rowNo);
                }
            }
            else
            {
                // Single selection hides the current row in RowHeaderSelect, or else the first
                // selected row.
                if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
                {
                    if (CurrentCell != null)
                    {
                        if (!(Rows[CurrentCell.RowIndex].IsNewRow))
                        {
                            colNo = CurrentCell.ColumnIndex;
                            rowNo = CurrentCell.RowIndex;
                            Rows[CurrentCell.RowIndex].Visible = false;
                            if (!GlobalInf.manualchangemode)
                            {
                                // フォームの変更フラグを有効にする
                                myForm.inputChanged(true);
                            }
                            setRowCount();
                        }
                    }
                }
                else
                {
                    if (SelectedRows.Count < 1)
                    {
                        return;
                    }
                    rowNo = SelectedRows[0].Index;
                    SelectedRows[0].Visible = false;
                    if (!GlobalInf.manualchangemode)
                    {
                        // フォームの変更フラグを有効にする
                        myForm.inputChanged(true);
                    }
                    setRowCount();
                }

                if (rowNo >= 0)
                {
                    // カーソル変更
                    try
                    {
                        if (SelectionMode == DataGridViewSelectionMode.RowHeaderSelect)
                        {
                            // The cursor moves to the same column in the next row. Past the last
                            // row the indexer throws, and the cursor stays where it is.
                            CurrentCell = this[colNo, rowNo + 1];
                        }
                        else
                        {
                            // Row-selection modes move to the next row's header column.
                            CurrentCell = this[-1, rowNo + 1];
                        }
                    }
                    catch
                    {
                    }

                    afterDeleteProc(rowNo);
                }
            }
        }

        /// <summary>
        /// 行削除時の挙動まとめ
        /// </summary>
        private void afterDeleteProc(int rowNo)
        {
            // 連番再採番
            if (_deleteInsertMode)
            {
                // Delete-insert mode: every visible entry row after the hidden one loses its
                // stored mark, so it is deleted and inserted again at the next save. Example:
                // hiding row 1 of 4 stored rows resets rows 2 and 3.
                for (int i = rowNo + 1; i < Rows.Count; i++)
                {
                    DataGridViewRow rowInfo = Rows[i];

                    // 更新フラグを再登録用にしておく
                    if (!rowInfo.Visible)
                    {
                        continue;
                    }
                    if (rowInfo.IsNewRow)
                    {
                        continue;
                    }
                    if (!isEntry(rowInfo))
                    {
                        continue;
                    }
                    if (isUpdateRow(rowInfo))
                    {
                        resetUpdateRow(rowInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 指定した列が編集できるようにする
        /// </summary>
        /// <param name="colIds"></param>
        /// <param name="isEnabled"></param>
        public void lockFields(string[] colIds, bool isEnabled)
        {
            // Works on the row that the current action runs for.
            lockFields(eventRowNo, colIds, isEnabled);
        }
        /// <summary>
        /// 指定した列が編集できるようにする
        /// </summary>
        /// <param name="colIds"></param>
        /// <param name="isEnabled"></param>
        public void lockFields(int rowNo, string[] colIds, bool isEnabled)
        {
            // A row past the end is ignored. isEnabled true makes the listed cells writable, and
            // false makes them read-only.
            if (RowCount <= rowNo)
            {
                return;
            }
            DataGridViewRow rowInfo = Rows[rowNo];
            foreach (string colId in colIds)
            {
                rowInfo.Cells[colId].ReadOnly = !isEnabled;
            }
        }

        /// <summary>
        ///  指定行を選択状態にする
        /// </summary>
        /// <param name="rowNo"></param>
        /// <param name="isSelected"></param>
        public void setRowSelected(int rowNo, bool isSelected)
        {
            // A row past the end is ignored.
            if (RowCount <= rowNo)
            {
                return;
            }
            DataGridViewRow rowInfo = Rows[rowNo];
            rowInfo.Selected = isSelected;
        }

        /// <summary>
        /// 表示行の値をListに格納して返却する。
        /// </summary>
        /// <returns></returns>
        public ArrayList getAllRowsValue(string[] getIds)
        {
            // Each visible real row gives one joined value string, in grid order.
            ArrayList aRows = new ArrayList();
            foreach (DataGridViewRow rowInfo in Rows)
            {
                if (!rowInfo.Visible)
                {
                    continue;
                }
                if (rowInfo.IsNewRow)
                {
                    continue;
                }
                aRows.Add(getKeysValue(rowInfo, getIds));
            }

            return aRows;
        }
        /// <summary>
        /// 指定列に、指定値を含む行番号を返却する。
        /// 表示行だけを対象とする(新規行は対象外)
        /// </summary>
        /// <param name="colId"></param>
        /// <param name="cValue"></param>
        /// <returns></returns> 
        public int getMatchRowNo(string colId, string cValue)
        {
            // Returns the index of the first visible real row whose cell text equals cValue
            // exactly, or -1.
            int rtnNo = -1;

            foreach (DataGridViewRow rowInfo in Rows)
            {
                if (!rowInfo.Visible)
                {
                    continue;
                }
                if (rowInfo.IsNewRow)
                {
                    continue;
                }
                if (cValue.Equals(getCellString(rowInfo.Cells[colId].Value)))
                {
                    rtnNo = rowInfo.Index;
                    break;
                }
            }

            return rtnNo;
        }

        /// <summary>
        /// 指定の値で初期化した行を追加する
        /// </summary>
        /// <param name="map"></param>
        public void appendRow(Hashtable map)
        {
            // Rows.Add raises RowsAdded first, so the numbering and NewRow defaults are in place
            // before the map values overwrite them. Map values are cast to string, so each one
            // must be a string.
            int rowNo = Rows.Add();
            DataGridViewRow rowInfo = Rows[rowNo];
            // Numbers the new row again, now by its grid index.
            setRowSeqNo(rowInfo, rowNo + 1);
            foreach (DictionaryEntry colValue in map)
            {
                string colId = (string)colValue.Key;
                rowInfo.Cells[colId].Value = (string)colValue.Value;
            }
        }

        /// <summary>
        /// 指定行・指定列にフォーカスさせます。
        /// </summary>
        /// <param name="iRowNo">行番号。</param>
        /// <param name="colId">列ID。</param>
        public void focusCell(int iRowNo, string colId)
        {
            try
            {
                // An invalid row or column, or a hidden cell, leaves the cursor where it is.
                CurrentCell = Rows[iRowNo].Cells[colId];
            }
            catch (Exception)
            {
                // 何もしない
            }
        }

        /// <summary>
        /// 表示行に指定のmap(keyが列ID valueが値)の値をセットする
        /// </summary>
        /// <param name="map"></param>
        public void setAllRowsValue(Hashtable map)
        {
            // Writes each map value into every visible real row. Each write raises
            // CellValueChanged and can flag the row.
            foreach (DataGridViewRow rowInfo in Rows)
            {
                if (!rowInfo.Visible)
                {
                    continue;
                }
                if (rowInfo.IsNewRow)
                {
                    continue;
                }
                foreach (DictionaryEntry colValue in map)
                {
                    rowInfo.Cells[((string)colValue.Key)].Value = colValue.Value;
                }
            }
        }

        /// <summary>
        /// 表示行の指定列を変更した時のイベントをすべての行に対し発生させる
        /// </summary>
        /// <param name="colId"></param>
        public void raiseAllRowsEvent(string colId)
        {
            // Runs the column's actions once for each visible real row, with eventRowNo set to
            // each. Unlike raiseRowEvent, it does not refresh code names.
            if (handleMap.ContainsKey(colId))
            {
                foreach (DataGridViewRow rowInfo in Rows)
                {
                    if (!rowInfo.Visible)
                    {
                        continue;
                    }
                    if (rowInfo.IsNewRow)
                    {
                        continue;
                    }
                    doEvent(colId, rowInfo.Index);
                }
            }
        }

        /// <summary>
        /// カレント行の指定列を変更した時のイベントを発生させる
        /// </summary>
        /// <param name="colId"></param>
        public void raiseCurrentRowEvent(string colId)
        {
            // Needs a current row.
            raiseRowEvent(CurrentRow.Index, colId);
        }

        /// <summary>
        /// 指定行の指定列を変更した時のイベントを発生させる
        /// </summary>
        /// <param name="colId"></param>
        public void raiseRowEvent(int rowNo, string colId)
        {
            // Refreshes the code name first, then runs the column's actions for that row, as a
            // typed change would.
            bindName(colId, rowNo);

            if (handleMap.ContainsKey(colId))
            {
                doEvent(colId, rowNo);
            }
        }



        /// <summary>
        /// ソート処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Numeric formats and type "d" compare as doubles; other columns keep the default text
            // comparison, because Handled stays false. Example: "10" and "9" sort 9 before 10 as
            // numbers. A null cell value throws inside, the catch swallows it, and that pair uses
            // the default comparison.
            try
            {
                // 小数0桁の数値型は数値としてソートする
                bool forceNumberSort = false;
                string colId = e.Column.Name;
                if (colMap.ContainsKey(colId))
                {
                    BindColumn colInfo = (BindColumn)colMap[colId];
                    if (COLTYPE_DECIMAL.Equals(colInfo.colType))
                    {
                        forceNumberSort = true;
                    }
                }
                if (!forceNumberSort)
                {
                    // ---
                    // 数値型以外は標準の比較で処理させる。
                    // --- 
                    if (!checkNumberFormat(e.Column.InheritedStyle.Format))
                    {
                        // Non-numeric columns return without setting Handled.
                        return;
                    }
                }

                // ---
                // 数値型はdouble型にしてから比較する
                // ---
                double f1, f2;
                // Text that does not parse counts as 0 when sorting.
                f1 = 0;
                f2 = 0;
                double.TryParse(e.CellValue1.ToString(), out f1);
                double.TryParse(e.CellValue2.ToString(), out f2);
                if (f1 < f2)
                {
                    e.SortResult = -1;
                }
                else if (f1 > f2)
                {
                    e.SortResult = 1;
                }
                else
                {
                    e.SortResult = 0;
                }
                e.Handled = true;
            }
            catch
            {

            }

        }

        /// <summary>
        /// ime切り替えチェック
        /// </summary>
        private bool checkImeCtrl(string colId, string imeMode)
        {
            // Needs imeMap, which CellEnter checks before calling this.
            if (!imeMap.ContainsKey(imeMode))
            {
                return false;
            }
            return ((ArrayList)imeMap[imeMode]).Contains(colId);
        }

        /// <summary>
        /// 日付テキスト表示値用に変換した値を返す
        /// </summary>
        /// <param name="oValue">値変更元テキスト</param>
        /// <returns>置き換え文字列</returns>
        private string getDateDispValue(object oValue)
        {
            // Null or empty gives empty text; anything else goes through ControlUtil.getDispValue
            // for DATE.
            string rtnStr = "";
            if (oValue != null)
            {
                if (!string.IsNullOrEmpty(oValue.ToString()))
                {
                    rtnStr = ControlUtil.getDispValue(oValue.ToString(), ControlUtil.TextKinds.DATE, 10, "");
                }
            }

            return rtnStr;
        }

        /// <summary>
        /// 年月テキスト表示値用に変換した値を返す
        /// </summary>
        /// <param name="oValue">値変更元テキスト</param>
        /// <returns>置き換え文字列</returns>
        private string getMonthDispValue(object oValue)
        {
            // Same as the date version, using MONTH.
            string rtnStr = "";
            if(oValue != null)
            {
                if (!string.IsNullOrEmpty(oValue.ToString()))
                {
                    rtnStr = ControlUtil.getDispValue(oValue.ToString(), ControlUtil.TextKinds.MONTH, 7, "");
                }
            }

            return rtnStr;
        }

        /// <summary>
        /// 日付テキスト型使用時にセットした表示用のテキストを元に戻す
        /// </summary>
        /// <param name="oValue">値変更元テキスト</param>
        /// <returns>置き換え文字列</returns>
        private string getDateOriginalValue(object oValue)
        {
            // Turns display text back into the stored form through ControlUtil.getOriginalValue.
            // Null or empty gives empty text.
            string rtnStr = "";
            if (oValue != null)
            {
                if (!string.IsNullOrEmpty(oValue.ToString()))
                {
                    rtnStr = ControlUtil.getOriginalValue(oValue.ToString(), ControlUtil.TextKinds.DATE, "");
                }
            }

            return rtnStr;
        }

        /// <summary>
        /// 年月テキスト型使用時にセットした表示用のテキストを元に戻す
        /// </summary>
        /// <param name="oValue">値変更元テキスト</param>
        /// <returns>置き換え文字列</returns>
        private string getMonthOriginalValue(object oValue)
        {
            // Month counterpart of getDateOriginalValue.
            string rtnStr = "";
            if(oValue != null)
            {
                if (!string.IsNullOrEmpty(oValue.ToString()))
                {
                    rtnStr = ControlUtil.getOriginalValue(oValue.ToString(), ControlUtil.TextKinds.MONTH, "");
                }
            }

            return rtnStr;
        }

        /// <summary>
        /// セルにカーソルがはいった時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The finally clears changeEventLocked, which the date swap below sets.
            try
            {
                try
                {
                    // ---
                    // 日付テキスト、年月テキスト型の場合はカーソルがはいった時に表示書式をはずす
                    // ---
                    if (COLTYPE_DATE.Equals(Columns[e.ColumnIndex].Tag))
                    {
                        // A writable text date or month cell gets its display text swapped for the
                        // original form, so the user edits the raw value. changeEventLocked keeps
                        // the swap from flagging the row, and CellValidated formats it again on
                        // leave.
                        DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                        if (!cell.ReadOnly)
                        {
                            changeEventLocked = true;
                            cell.Value = getDateOriginalValue(cell.Value);
                        }
                    }
                    else if (COLTYPE_MONTH.Equals(Columns[e.ColumnIndex].Tag))
                    {
                        DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                        if (!cell.ReadOnly)
                        {
                            changeEventLocked = true;
                            cell.Value = getMonthOriginalValue(cell.Value);
                        }
                    }

                    // ---
                    // フォーカス時の値を保持
                    // ---
                    if (_changedEventMode)
                    {
                        // Stored after the date swap, so it holds the raw form. CellValidated and
                        // CellValidating compare against it.
                        DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                        if (!cell.ReadOnly)
                        {
                            focusSaveValue = getCellString(cell.Value);
                            dumpCellValue("BaseGrid_CellEnter", e.RowIndex, e.ColumnIndex);
                        }
                    }
                    // IMEの設定があればその値に応じて
                    if (imeMap != null)
                    {
                        // The first matching mode wins, in the order on, off, hiragana, kana,
                        // disable. Columns in no list get ImeMode.Disable.
                        string ColumnName = Columns[e.ColumnIndex].Name;
                        if (checkImeCtrl(ColumnName, "on"))
                        {
                            this.ImeMode = ImeMode.On;
                        }
                        else if (checkImeCtrl(ColumnName, "off"))
                        {
                            this.ImeMode = ImeMode.Off;
                        }
                        else if (checkImeCtrl(ColumnName, "hiragana"))
                        {
                            this.ImeMode = ImeMode.Hiragana;
                        }
                        else if (checkImeCtrl(ColumnName, "kana"))
                        {
                            this.ImeMode = ImeMode.KatakanaHalf;
                        }
                        else if (checkImeCtrl(ColumnName, "disable"))
                        {
                            this.ImeMode = ImeMode.Disable;
                        }
                        else
                        {
                            this.ImeMode = ImeMode.Disable;
                        }
                    }
                }
                catch
                {

                }
            }
            finally
            {
                changeEventLocked = false;
            }
        }

        /// <summary>
        /// 指定のセルの文字色を変更する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <param name="colId"></param>
        /// <param name="iColor"></param>
        public void setForeColor(DataGridViewRow rowInfo, string colId, Color iColor)
        {
            try
            {
                // On an unfocused grid the selection colours are worked out again, so a selected
                // cell shows its new colour.
                rowInfo.Cells[colId].Style.ForeColor = iColor;
                if (!Focused)
                {
                    resetSelectionColor();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 指定のセルの背景色を変更する
        /// </summary>
        /// <param name="rowInfo"></param>
        /// <param name="colId"></param>
        /// <param name="iColor"></param>
        public void setBackColor(DataGridViewRow rowInfo, string colId, Color iColor)
        {
            try
            {
                // Same as setForeColor, for the background.
                rowInfo.Cells[colId].Style.BackColor = iColor;
                if (!Focused)
                {
                    resetSelectionColor();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 指定した列をすべて表示か非表示にする
        /// </summary>
        /// <param name="colIds"></param>
        /// <param name="isVisible"></param>
        /// <param name="resizeGrid"></param>
        public void setColVisible(string[] colIds, bool isVisible, bool resizeGrid)
        {
            // By default, shown columns go back to their configured width.
            const bool reWidth = true;
            setColVisible(colIds, isVisible, resizeGrid, reWidth);
        }
        /// <summary>
        /// When showing, columns with viewWidth of zero or less are hidden instead. Hidden columns
        /// become visible, optionally at viewWidth, and with resizeGrid their widths are added to
        /// the grid width. When hiding, the widths of columns that were visible are taken away.
        /// Example: showing two hidden columns of 80 and 60 widens the grid by 140.
        /// </summary>
        public void setColVisible(string[] colIds, bool isVisible, bool resizeGrid, bool reWidth)
        {
            try
            {
                if (isVisible)
                {
                    int resize = 0;

                    foreach (string colId in colIds)
                    {
                        DataGridViewColumn col = Columns[colId];
                        BindColumn colInfo = (BindColumn)colMap[colId];
                        if (colInfo.viewWidth > 0)
                        {
                            if (!col.Visible)
                            {
                                if (reWidth)
                                {
                                    col.Width = colInfo.viewWidth;
                                }
                                col.Visible = true;
                                resize += col.Width;
                            }
                        }
                        else
                        {
                            col.Visible = false;
                        }
                    }
                    if (resizeGrid)
                    {
                        Width = Width + resize;
                    }
                }
                else
                {
                    int resize = 0;
                    foreach (string colId in colIds)
                    {
                        DataGridViewColumn col = Columns[colId];
                        if (col.Visible)
                        {
                            resize += col.Width;
                            col.Visible = false;
                        }
                    }
                    if (resizeGrid)
                    {
                        Width = Width - resize;
                    }
                }
            }
            catch
            {
                // Errors go to the caller unchanged.
                throw;
            }
            finally
            {
            }
        }

        /// <summary>
        /// 1セル目にカーソルを移動させる
        /// </summary>
        public void moveFirstCell()
        {
            // By default any cell may take the cursor, filled or not.
            const bool newLineMode = false;
            moveFirstCell(newLineMode);
        }
        /// <summary>
        /// 最初のセル(未入力箇所のみ)にカーソルを移動させる
        /// </summary>
        public void moveFirstCell(bool newLineMode)
        {
            // Searches from the current cell itself, or from 0,0, so the current cell counts when
            // it qualifies. Errors are ignored.
            try
            {
                moveNextCell(false, newLineMode);
            }
            catch
            {

            }
        }

        /// <summary>
        /// DBの値を文字列として取得する。
        /// </summary>
        /// <param name="iValue">生値。</param>
        /// <param name="noTrimMode">trimしないかどうか。</param>
        /// <returns>変換後の値。</returns>
        private string getDbString(object iValue, bool noTrimMode)
        {
            // noTrimMode chooses between the two DbUtil conversions, one of which keeps
            // surrounding spaces.
            return (noTrimMode ? DbUtil.getDbStringNoTrim(iValue) : DbUtil.getDbString(iValue));
        }

        /// <summary>
        /// チェック、新規、検索の現在の行番号を返却する。
        /// </summary>
        /// <returns>行番号。</returns>
        public int getEventRowNo()
        {
            // Returns -1 before any event and during end events.
            return eventRowNo;
        }

        /// <summary>
        /// チェック、新規、検索の現在の行番号を指定する。
        /// </summary>
        /// <param name="rowNo">行番号。</param>
        public void setEventRowNo(int rowNo)
        {
            // Lets outside code aim getEventString, setEventString and the one-row lockFields at a
            // row before running actions, as the note on eventRowNo describes.
            eventRowNo = rowNo;
        }

        /// <summary>
        /// テキスト文字数に関する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing control from cell to cell, so each handler is removed
            // before it is added. That keeps one subscription per handler.
            if (e.Control is DataGridViewTextBoxEditingControl)
            {
                DataGridView grid = (DataGridView)sender;
                DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl)e.Control;
                // ---
                // バイト数での長さ制限のため、キー入力と文字確定時にチェックする。
                // ---
                tb.KeyPress -= new KeyPressEventHandler(EditingControl_KeyPress);
                tb.KeyPress += new KeyPressEventHandler(EditingControl_KeyPress);
                tb.TextChanged -= new EventHandler(EditingControl_TextChanged);
                tb.TextChanged += new EventHandler(EditingControl_TextChanged);
            }
        }

        /// <summary>
        /// バイト数制限のキーイベント制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditingControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Only the grid's own text editor in ByteMode is limited; other editors return at
                // once.
                if (!(sender is BaseGridTextBoxEditingControl))
                {
                    return;
                }
                BaseGridTextBoxEditingControl tbx = (BaseGridTextBoxEditingControl)sender;
                if (!tbx.ByteMode)
                {
                    return;
                }
                // 制御文字の場合は許可
                if (char.IsControl(e.KeyChar))
                {
                    // Control characters such as Backspace are always allowed, so the user can
                    // shorten the text.
                    return;
                }
                int len = BaseLogic.lenByte(tbx.Text);
                int kylen = BaseLogic.lenByte(e.KeyChar.ToString());
                int sellen = BaseLogic.lenByte(tbx.SelectedText);

                // Projected length is current bytes plus key bytes minus selected bytes, because
                // typing replaces the selection. Example: MaxLength 10, 9 bytes of text, nothing
                // selected and a key that lenByte counts as 2 give 11, so the key is rejected.
                if ((len + kylen - sellen) > tbx.MaxLength)
                {
                    e.Handled = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 文字が確定されたタイミングでバイト数を制限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditingControl_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is BaseGridTextBoxEditingControl))
                {
                    return;
                }
                BaseGridTextBoxEditingControl tbx = (BaseGridTextBoxEditingControl)sender;
                if (!tbx.ByteMode)
                {
                    return;
                }

                // Empty text always fits.
                if (string.IsNullOrEmpty(tbx.Text))
                {
                    return;
                }
                // Text within the limit is left alone, and that also ends the second TextChanged
                // raised by the cut below.
                if (BaseLogic.lenByte(tbx.Text) <= tbx.MaxLength)
                {
                    return;
                }
                // Catches text that skipped KeyPress, such as pasted text. It is cut to MaxLength
                // bytes with BaseLogic.LeftB, and the caret moves to the end.
                tbx.Text = BaseLogic.LeftB(tbx.Text, tbx.MaxLength);
                tbx.SelectionStart = tbx.Text.Length;
            }
            catch
            {

            }
        }



        /// <summary>
        /// セルの文字列値を読みだす。
        /// </summary>
        public string readCellString(int rowNo, string colId)
        {
            // The reverse of writeCellString: returns the stored form (check 1 or 0, mask digits
            // without separators, text dates in original form). Ids not in colMap are read
            // directly.
            string retStr = string.Empty;
            DataGridViewRow rowInfo = Rows[rowNo];

            if (colMap.ContainsKey(colId))
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                if (COLTYPE_CHECK.Equals(colInfo.colType))
                {
                    retStr = getCellChecked(rowInfo.Cells[colInfo.colId].Value) ? "1" : "0";
                }
                // ---
                // マスク付テキスト
                // ---
                else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                {
                    // 区切り文字を除去
                    retStr = getMaskReadValue(colInfo.colId, getCellString(rowInfo.Cells[colInfo.colId].Value));
                }
                // ---
                // テキスト日付
                // ---
                else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                {
                    retStr = getDateOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                }
                // ---
                // テキスト年月
                // ---
                else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                {
                    retStr = getMonthOriginalValue(rowInfo.Cells[colInfo.colId].Value);
                }
                // ---
                // その他の場合
                // ---
                else
                {
                    retStr = getCellString(rowInfo.Cells[colInfo.colId].Value);
                }
            }
            else
            {
                // 動的に列を追加したケースもあるのでここで取る
                retStr = getCellString(rowInfo.Cells[colId].Value);
            }

            return retStr;
        }

        /// <summary>
        /// セルの文字列値を設定する。
        /// </summary>
        /// <param name="fieldValue">値。</param>
        public void writeCellString(int rowNo, string colId, string fieldValue)
        {
            // Turns stored-form text into what the cell holds. Example: "1" in a check column
            // gives true, and 12345678 in a date mask gives 1234/56/78. Ids not in colMap are
            // written as given.
            DataGridViewRow rowInfo = Rows[rowNo];

            if (colMap.ContainsKey(colId))
            {
                BindColumn colInfo = (BindColumn)colMap[colId];
                if (COLTYPE_CHECK.Equals(colInfo.colType))
                {
                    rowInfo.Cells[colInfo.colId].Value = "1".Equals(fieldValue);
                }
                // ---
                // マスク付テキスト
                // ---
                else if (COLTYPE_MASK_DATE.Equals(colInfo.colType) || COLTYPE_MASK_MONTH.Equals(colInfo.colType) || COLTYPE_MASK_CUSTOM.Equals(colInfo.colType))
                {
                    // 入力値を初期表示値用に整形
                    rowInfo.Cells[colInfo.colId].Value = getMaskWriteValue(colId, fieldValue);
                }
                // ---
                // テキスト日付
                // ---
                else if (COLTYPE_DATE.Equals(Columns[colId].Tag))
                {
                    rowInfo.Cells[colInfo.colId].Value = getDateDispValue(fieldValue);
                }
                // ---
                // テキスト年月
                // ---
                else if (COLTYPE_MONTH.Equals(Columns[colId].Tag))
                {
                    rowInfo.Cells[colInfo.colId].Value = getMonthDispValue(fieldValue);
                }
                else
                {
                    rowInfo.Cells[colInfo.colId].Value = fieldValue;
                }
            }
            else
            {
                // 動的にグリッド項目を作っているケースがあるので
                // その場合は直セットにしておく
                rowInfo.Cells[colId].Value = fieldValue;
            }

        }



        /// <summary>
        /// ボタン列がクリックされたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only button columns run actions here; clicks on other cell contents are ignored.
                if (!(Columns[e.ColumnIndex] is DataGridViewButtonColumn))
                {
                    return;
                }

                string ColumnName = Columns[e.ColumnIndex].Name;
                if (handleMap.ContainsKey(ColumnName))
                {
                    // The button column's actions run with eventRowNo set to the current row.
                    doEvent(ColumnName, CurrentRow.Index);
                }

            }
            catch (Exception ex)
            {
                // Action errors go to the form's error handling.
                parseError(ex);
            }
        }

        // ---
        // 列幅保存関数群
        // ---
        /// <summary>
        /// 列幅ファイルを出力する
        /// </summary>
        public void saveColSize()
        {
            // Writes one name=width line for each visible column with a positive width.
            StringBuilder sb = new StringBuilder();
            foreach (DataGridViewColumn col in Columns)
            {
                if (!col.Visible)
                {
                    continue;
                }
                if (col.Width <= 0)
                {
                    continue;
                }
                sb.AppendLine(col.Name + "=" + col.Width.ToString());
            }
            try
            {
                // The file is named _<customized form id>_<grid name>.txt and sits in the
                // directory given by the configPath setting. Write failures are ignored.
                string fileName = "_" + myForm.getCustomizedFormId() + "_" + this.Name + ".txt";
                File.WriteAllText(ConfigUtil.getAppConfig("configPath") + fileName, sb.ToString());
            }
            catch
            {

            }
        }

        /// <summary>
        /// 列幅ファイルの情報をロードする
        /// </summary>
        public void loadColSize()
        {
            try
            {
                // Reads the file that saveColSize writes. A missing file leaves the configured
                // widths.
                string fileName = ConfigUtil.getAppConfig("configPath") + "_" + myForm.getCustomizedFormId() + "_" + this.Name + ".txt";
                if (!File.Exists(fileName))
                {
                    return;
                }
                Hashtable colSize = new Hashtable();
                string[] lines = File.ReadAllLines(fileName);
                foreach (string line in lines)
                {
                    string[] vals = line.Split('=');
                    // Each line must be name=width with an integer width. A malformed or repeated
                    // line throws, and the catch below then leaves every width unchanged.
                    colSize.Add(vals[0], int.Parse(vals[1]));
                }

                // 不整合チェック
                int errCnt = 0;
                // The file applies only if it covers exactly the visible, sized columns. A listed
                // column that is now hidden, or a visible column missing from the file, cancels
                // the whole load. Example: a file with a and b while a, b and c are visible leaves
                // all widths unchanged.
                foreach (DataGridViewColumn col in Columns)
                {
                    if (!col.Visible || col.Width <= 0)
                    {
                        if (colSize.ContainsKey(col.Name))
                        {
                            errCnt++;
                            break;
                        }
                        continue;
                    }
                    if (!colSize.ContainsKey(col.Name))
                    {
                        errCnt++;
                        break;
                    }
                }
                if (errCnt > 0)
                {
                    return;
                }

                // サイズの適用
                foreach (DataGridViewColumn col in Columns)
                {
                    if (!col.Visible)
                    {
                        continue;
                    }
                    if (col.Width <= 0)
                    {
                        continue;
                    }
                    if (colSize.ContainsKey(col.Name))
                    {
                        // Only visible columns with a width get the saved value.
                        col.Width = (int)colSize[col.Name];
                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// 数値形式列の設定値(小数1桁・カンマなし)
        /// </summary>
        /// <param name="textCol"></param>
        /// <param name="colInfo"></param>
        private void setTypeDecimal1(BaseGridTextBoxColumn textCol, BindColumn colInfo)
        {
            // "0.0" shows one decimal without thousands separators, and checkNumberFormatEx
            // reports it with 1 decimal.
            textCol.DefaultCellStyle.Format = "0.0";
            textCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // 入力可能桁数をシステム設定に従い調整する。小数点桁数もチェック
            if (GlobalInf.numberStrict)
            {
                // Example: inputSize 5 allows 6 characters, 1 decimal digit and at most 4 integer
                // digits under numberStrict.
                textCol.MaxInputLength = colInfo.inputSize+1;
                colInfo.strictDecSize = 1;
                colInfo.strictIntSize = colInfo.inputSize-colInfo.strictDecSize;
            }
        }

        /// <summary>
        /// 数値形式列の設定値(小数1桁)
        /// </summary>
        /// <param name="textCol"></param>
        /// <param name="colInfo"></param>
        private void setTypeFloat1(BaseGridTextBoxColumn textCol, BindColumn colInfo)
        {
            // N1 shows one decimal with thousands separators.
            textCol.DefaultCellStyle.Format = "N1";
            textCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // 入力可能桁数をシステム設定に従い調整する。小数点桁数もチェック
            if (GlobalInf.numberStrict)
            {
                // Example: inputSize 8 allows 9 characters, 1 decimal digit and at most 7 integer
                // digits.
                textCol.MaxInputLength = colInfo.inputSize + 1;
                colInfo.strictDecSize = 1;
                colInfo.strictIntSize = colInfo.inputSize - colInfo.strictDecSize;
            }
        }

        /// <summary>
        /// 数値形式列の設定値(小数2桁)
        /// </summary>
        /// <param name="textCol"></param>
        /// <param name="colInfo"></param>
        private void setTypeFloat2(BaseGridTextBoxColumn textCol, BindColumn colInfo)
        {
            // N2 shows two decimals with thousands separators.
            textCol.DefaultCellStyle.Format = "N2";
            textCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // 入力可能桁数をシステム設定に従い調整する。小数点桁数もチェック
            if (GlobalInf.numberStrict)
            {
                // Example: inputSize 8 allows 10 characters, 2 decimal digits and at most 6
                // integer digits.
                textCol.MaxInputLength = colInfo.inputSize + 2;
                colInfo.strictDecSize = 2;
                colInfo.strictIntSize = colInfo.inputSize - colInfo.strictDecSize;
            }
        }

        /// <summary>
        /// 数値形式列の設定値(小数3桁)
        /// </summary>
        /// <param name="textCol"></param>
        /// <param name="colInfo"></param>
        private void setTypeFloat3(BaseGridTextBoxColumn textCol, BindColumn colInfo)
        {
            // N3 shows three decimals with thousands separators.
            textCol.DefaultCellStyle.Format = "N3";
            textCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // 入力可能桁数をシステム設定に従い調整する。小数点桁数もチェック
            if (GlobalInf.numberStrict)
            {
                // Example: inputSize 8 allows 11 characters, 3 decimal digits and at most 5
                // integer digits.
                textCol.MaxInputLength = colInfo.inputSize + 3;
                colInfo.strictDecSize = 3;
                colInfo.strictIntSize = colInfo.inputSize - colInfo.strictDecSize;
            }
        }

        /// <summary>
        /// 数値形式列の設定値(小数4桁)
        /// </summary>
        /// <param name="textCol"></param>
        /// <param name="colInfo"></param>
        private void setTypeFloat4(BaseGridTextBoxColumn textCol, BindColumn colInfo)
        {
            // N4 shows four decimals with thousands separators.
            textCol.DefaultCellStyle.Format = "N4";
            textCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // 入力可能桁数をシステム設定に従い調整する。小数点桁数もチェック
            if (GlobalInf.numberStrict)
            {
                // Example: inputSize 10 allows 14 characters, 4 decimal digits and at most 6
                // integer digits.
                textCol.MaxInputLength = colInfo.inputSize + 4;
                colInfo.strictDecSize = 4;
                colInfo.strictIntSize = colInfo.inputSize - colInfo.strictDecSize;
            }
        }

        /// <summary>
        /// 数値形式(少数点なし)
        /// </summary>
        /// <param name="textCol"></param>
        /// <param name="colInfo"></param>
        private void setTypeNumber(BaseGridTextBoxColumn textCol, BindColumn colInfo)
        {
            // N0 shows whole numbers with thousands separators. No strict digit limits are set.
            textCol.DefaultCellStyle.Format = "N0";
            textCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>
        /// 列の型を設定
        /// </summary>
        /// <param name="colId"></param>
        /// <param name="colType"></param>
        public void settingColType(string colId, string colType)
        {
            // Changes a configured column's type after configure. Only n and f1 to f4 restyle the
            // grid column, and those need a BaseGridTextBoxColumn. Other types change
            // colInfo.colType alone, which still affects SQL quoting and how values are read.
            if (!colMap.ContainsKey(colId))
            {
                return;
            }

            BindColumn colInfo = (BindColumn)colMap[colId];
            colInfo.colType = colType;
            if (COLTYPE_FLOAT2.Equals(colInfo.colType))
            {
                BaseGridTextBoxColumn retCol = (BaseGridTextBoxColumn)Columns[colId];
                setTypeFloat2(retCol, colInfo);
            }
            else if (COLTYPE_FLOAT1.Equals(colInfo.colType))
            {
                BaseGridTextBoxColumn retCol = (BaseGridTextBoxColumn)Columns[colId];
                setTypeFloat1(retCol, colInfo);
            }
            else if (COLTYPE_FLOAT3.Equals(colInfo.colType))
            {
                BaseGridTextBoxColumn retCol = (BaseGridTextBoxColumn)Columns[colId];
                setTypeFloat3(retCol, colInfo);
            }
            else if (COLTYPE_FLOAT4.Equals(colInfo.colType))
            {
                BaseGridTextBoxColumn retCol = (BaseGridTextBoxColumn)Columns[colId];
                setTypeFloat4(retCol, colInfo);
            }
            else if (COLTYPE_NUMBER.Equals(colInfo.colType))
            {
                BaseGridTextBoxColumn retCol = (BaseGridTextBoxColumn)Columns[colId];
                setTypeNumber(retCol, colInfo);
            }
        }


        /// <summary>
        /// 入力中のものを強制反映させる。
        /// </summary>
        public void refreshEditValue()
        {
            try
            {
                // ---
                // 編集状態なら置き換えを実施
                // ---
                if (IsCurrentCellInEditMode)
                {
                    // A value written from code while the text editor is open would leave the old
                    // text on screen. The cell value is copied into the editor so they match.
                    Control parts = EditingControl;
                    if (parts is DataGridViewTextBoxEditingControl)
                    {
                        string editedValue = parts.Text;
                        string currentValue = getCellString(CurrentCell.Value);
                        if (!editedValue.Equals(currentValue))
                        {
                            parts.Text = currentValue;
                        }

                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// フォーカス時の値保持をCellの値から再セットする。
        /// 手動で強制的にtextを上書きするときの解消策として準備
        /// </summary>
        public void refreshFocusValue()
        {
            try
            {
                // Stores the current cell's value as the entry value, so a value set from code
                // does not count as a change under ChangedEventMode. With no current cell nothing
                // changes.
                focusSaveValue = getCellString(CurrentCell.Value);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 数値フォーマットを実施している列かどうか
        /// </summary>
        /// <param name="colId"></param>
        /// <returns></returns>
        public bool isNumberCol(string colId)
        {
            // Callers that need only the yes or no answer drop the decimals and separator outputs.
            int dp = 0;
            bool commaFlg = false;
            return isNumberColEx(colId, out dp, out commaFlg);
        }

        /// <summary>
        /// 数値フォーマットを実施している列かどうか
        /// </summary>
        /// <param name="colId"></param>
        /// <returns></returns>
        public bool isNumberColEx(string colId ,out int dp, out bool commaFlg)
        {
            bool rtnVal = false;
            dp = 0;
            commaFlg = false;
            // The inherited format decides first. dp and commaFlg are set only when the format is
            // in the checkNumberFormatEx list.
            string fmt = Columns[colId].InheritedStyle.Format;
            if (checkNumberFormatEx(fmt, out dp))
            {
                // The plain "0" and "0.0" formats have no thousands separator. All other
                // numeric formats report a comma.
                commaFlg = !"0".Equals(fmt) && !"0.0".Equals(fmt);
                rtnVal = true;
            }
            else
            {
                if (colMap.ContainsKey(colId))
                {
                    BindColumn colInfo = (BindColumn)colMap[colId];
                    // A "d" column whose format no longer matches the list still counts as
                    // numeric, with dp 0 and no comma.
                    if (COLTYPE_DECIMAL.Equals(colInfo.colType))
                    {
                        rtnVal = true;
                    }
                }
            }
            return rtnVal;
        }

        /// <summary>
        /// 日付型を実施している列かどうか
        /// </summary>
        /// <param name="colId"></param>
        /// <returns></returns>
        public bool isDateTypeCol(string colId)
        {
            bool rtnVal = false;
            // Only text date columns, tagged "dt", count. Mask dates and month columns return
            // false.
            object tagVal = Columns[colId].Tag;
            if (tagVal != null)
            {
                string mdKbn = tagVal.ToString();
                if (COLTYPE_DATE.Equals(mdKbn))
                {
                    rtnVal = true;
                }
            }
            return rtnVal;
        }

        /// <summary>
        /// チェックボックスは1回クリックで変更を拾う。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (!CellDirtyHandled) return;  // CellDirtyHandledが未指定は従来動作。
                if (CurrentCell != null)
                {
                    string ColumnName = Columns[CurrentCell.ColumnIndex].Name;

                    if (colMap.ContainsKey(ColumnName))
                    {
                        BindColumn colInfo = (BindColumn)colMap[ColumnName];
                        // ---
                        // チェックボックスは特殊対応。
                        // ---
                        if (COLTYPE_CHECK.Equals(colInfo.colType))
                        {
                            // Committing at once makes the new check state the cell value, so the
                            // column's actions run on the first click, with eventRowNo at the
                            // current row. CellValidated skips these columns later.
                            if (IsCurrentCellDirty)
                            {
                                CommitEdit(DataGridViewDataErrorContexts.Commit);
                                doEvent(ColumnName, CurrentRow.Index);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// 現在表示中のグリッドに表示している列Idのリストを返却する
        /// </summary>
        /// <returns>列Id一覧。</returns>
        public ArrayList getShowFields()
        {
            // Lists visible grid columns in column order, check and button columns included.
            // Hidden-mode columns have no grid column and never appear.
            ArrayList shownIds = new ArrayList();
            foreach (DataGridViewColumn col in Columns)
            {
                if (!col.Visible)
                {
                    continue;
                }
                shownIds.Add(col.Name);
            }
            return shownIds;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合はtrue。</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer component container, then the grid itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネントの初期化。
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // 行ヘッダースタイル
            // 
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.NullValue = null;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            // 
            // BaseGrid
            // 
            this.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.RowHeadersWidth = 70;
            this.RowTemplate.DefaultCellStyle.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.RowTemplate.Height = 21;
            this.CellContentClick += new DataGridViewCellEventHandler(this.BaseGrid_CellContentClick);
            this.CellDoubleClick += new DataGridViewCellEventHandler(this.BaseGrid_CellDoubleClick);
            this.CellEnter += new DataGridViewCellEventHandler(this.BaseGrid_CellEnter);
            this.CellFormatting += new DataGridViewCellFormattingEventHandler(this.BaseGrid_CellFormatting);
            this.CellValidated += new DataGridViewCellEventHandler(this.BaseGrid_CellValidated);
            if (Type.GetType("Mono.Runtime") != null)
            {
                this.CellEndEdit += new DataGridViewCellEventHandler(this.BaseGrid_CellValidated);
            }
            this.CellValidating += new DataGridViewCellValidatingEventHandler(this.BaseGrid_CellValidating);
            this.CellValueChanged += new DataGridViewCellEventHandler(this.BaseGrid_CellValueChanged);
            this.CurrentCellChanged += new EventHandler(this.BaseGrid_CurrentCellChanged);
            this.CurrentCellDirtyStateChanged += new EventHandler(this.BaseGrid_CurrentCellDirtyStateChanged);
            this.DataError += new DataGridViewDataErrorEventHandler(this.BaseGrid_DataError);
            this.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.BaseGrid_EditingControlShowing);
            this.RowsAdded += new DataGridViewRowsAddedEventHandler(this.BaseGrid_RowsAdded);
            this.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.BaseGrid_RowsRemoved);
            this.SortCompare += new DataGridViewSortCompareEventHandler(this.BaseGrid_SortCompare);
            this.Enter += new EventHandler(this.BaseGrid_Enter);
            this.KeyDown += new KeyEventHandler(this.BaseGrid_KeyDown);
            this.Leave += new EventHandler(this.BaseGrid_Leave);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
