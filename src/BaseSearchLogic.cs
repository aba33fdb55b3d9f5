/*
 * Base logic for search screens, driving a BaseSearchForm and its BaseGrid controls through
 * search, bulk registration, per-checked-row processing and single-row selection. search() checks
 * the conditions with the form and then checkSearchCustom, creates a session, sets the input, runs
 * prepareSearch, searches the grids and switches to LOAD mode. registEx checks the form and every
 * grid, asks for confirmation, then saves every grid inside one transaction between the
 * updateBeforeCustom and updateCustom hooks. registCheckedEx and outputChecked go through
 * updateChecked, which takes the checked row keys from one grid and, in one transaction, writes
 * each row's keys into the session and runs the section script once per row. The virtual hooks
 * return true by default, and a false from any of them stops the sequence.
 */
using System;
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// 検索共通ロジック
    /// </summary>
    public abstract class BaseSearchLogic : BaseSimpleLogic
    {
        /// <summary>
        /// 検索時確認チェック
        /// </summary>
        /// <returns>処理が正常の場合 true</returns> 
        protected virtual bool updateBeforeChecked()
        {
            // Called by updateChecked after the transaction has begun and before the row loop;
            // returning false rolls the transaction back and no row script runs.
            return true;
        }

        /// <summary>
        /// 検索時確認チェック
        /// </summary>
        /// <returns>処理が正常の場合 true</returns> 
        protected virtual bool updateAfterChecked()
        {
            // Called by updateChecked after every checked row's script has succeeded and before
            // commit; returning false rolls back all of those rows.
            return true;
        }

        /// <summary>
        /// 検索前処理
        /// </summary>
        /// <returns>処理が正常の場合 true</returns> 
        protected virtual bool prepareSearch()
        {
            // Runs in doSearch after createSession and setInput and before searchGrids. Returning
            // false skips the grid search, so search() does not switch to LOAD, and a re-search
            // after registration makes the caller return false.
            return true;
        }

        /// <summary>
        /// 検索条件確認
        /// </summary>
        /// <returns>エラーがない場合 true</returns>
        protected virtual bool reportChecked()
        {
            // Runs in outputChecked after updateChecked has already committed, outside any
            // transaction; returning false stops before updateReport.
            return true;
        }

        /// <summary>
        /// 検索出力処理
        /// </summary>
        /// <returns>エラーがない場合 true</returns>
        protected virtual bool updateReport()
        {
            // Runs in outputChecked only when reportChecked passed; returning false skips the
            // re-search and the completion message.
            return true;
        }

        /// <summary>
        /// カスタムチェック
        /// </summary>
        /// <returns>処理が正常の場合 true</returns>
        protected virtual bool checkSearchCustom()
        {
            // Reached only when thisForm.checkSearch() has passed; the two checks short-circuit in
            // that order.
            return true;
        }

        /// <summary>
        /// 更新前処理
        /// </summary>
        /// <returns>処理が正常の場合 true</returns>
        protected virtual bool updateBeforeCustom()
        {
            // The first step inside update()'s transaction, before any grid's saveBind; returning
            // false rolls back before any grid is saved.
            return true;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <returns>処理が正常の場合 true</returns>
        protected virtual bool updateCustom()
        {
            // Runs after every grid's saveBind has succeeded and before commit, so its work shares
            // the grids' transaction.
            return true;
        }

        /// <summary>
        /// 検索
        /// </summary>
        protected abstract void beginSearch();

        /// <summary>
        /// 選択
        /// </summary>
        protected abstract void beginSelect();
        /// <summary>
        /// A null result makes select() use the grid's parameterless getSelectedValue and
        /// getSelectedAllValue; a non-null array is passed to the overloads that take ids.
        /// </summary>
        protected virtual string[] getSelectIds()
        {
            return null;
        }


        /// <summary>
        /// 検索条件チェック
        /// </summary>
        /// <returns>エラーなし　true</returns> 
        private bool checkSearch()
        {
            // The form-level search check runs first; checkSearchCustom is called only if it
            // passes.
            if ( !thisForm.checkSearch() )
            {
                return false;
            }
            if ( !checkSearchCustom() )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 画面上のすべてのグリッドをチェックします
        /// </summary>
        /// <returns>チェック結果</returns>
        private bool checkRegist()
        {
            // The form-level save check runs first, then each BaseGrid found in
            // thisForm.AllControls in that order; the first failing grid stops the scan and the
            // result is false.
            if ( !thisForm.checkSave() )
            {
                return false;
            }

            foreach ( Object obj in thisForm.AllControls )
            {
                if ( obj is BaseGrid )
                {
                    BaseGrid grid = (BaseGrid)obj;
                    if ( !grid.checkSave() )
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        //------------------
        // 一覧し更新
        //------------------

        /// <summary>
        /// 一覧表更新
        /// </summary>
        /// <returns>処理が正常の場合 true</returns> 
        private bool update()
        {
            // isTrans is true only between a successful beginTran and commitTran, so the catch
            // rolls back only a transaction that is open and then rethrows to the caller.
            bool isTrans = false;

            try
            {
                beginTran();
                isTrans = true;

                // A hook refusal rolls back immediately, before any grid is saved.
                if ( !updateBeforeCustom() )
                {
                    rollbackTran();
                    return false;
                }

                // 各グリッドの更新（サーバークラス）
                foreach ( Object obj in thisForm.AllControls )
                {
                    if ( obj is BaseGrid )
                    {
                        BaseGrid grid = (BaseGrid)obj;
                        // Grids are saved in AllControls order inside the single transaction; the
                        // first grid whose saveBind returns false rolls back that transaction and
                        // returns false, after the earlier grids in the loop have already called
                        // saveBind.
                        if ( !grid.saveBind(this) )
                        {
                            rollbackTran();
                            return false;
                        }
                    }
                }

                if ( !updateCustom() )
                {
                    rollbackTran();
                    return false;
                }

                // The flag is cleared right after commit so the catch never rolls back a
                // transaction that has already been committed.
                commitTran();
                isTrans = false;

            }
            catch ( Exception e )
            {
                if ( isTrans )
                {
                    rollbackTran();
                }

                throw e;
            }

            return true;
        }


        //------------------
        // チェック系メソッド
        //
        // 引数にチェック対象のフィールドIDを指定
        // 引数を省略した場合、一番最初のCheckedGridが対象
        //------------------

        /// <summary>
        /// 選択行に対する更新処理（チェックボックス欄指定）
        /// </summary>
        private bool updateChecked(string sectionId, bool isConfirm, bool isAllowZero)
        {
            // Uses the default confirmation message id used elsewhere in this class.
            return updateChecked(sectionId, isConfirm, isAllowZero, "HMSVCOMN_07");
        }
        private bool updateChecked(string sectionId, bool isConfirm, bool isAllowZero, string confirmMsgId)
        {
            // An empty grid field id means the first eligible grid on the form is used.
            return updateChecked("", sectionId, isConfirm, isAllowZero, confirmMsgId);
        }
        private bool updateChecked(string gridFieldId, string sectionId, bool isConfirm, bool isAllowZero, string confirmMsgId)
        {
            // Same transaction bookkeeping as update(): rollback in the catch happens only while a
            // transaction is open.
            bool isTrans = false;

            try
            {
                // Check行のRowリスト取得
                ArrayList checkList = null;

                foreach ( Object obj in thisForm.AllControls )
                {
                    if ( obj is BaseGrid )
                    {
                        BaseGrid grid = (BaseGrid)obj;

                        // A grid qualifies when the name matches, or no name was given, and it is
                        // neither ReadOnly nor in RegistManualMode; with an empty id and grids A
                        // (ReadOnly) then B in AllControls, B's keys are used, and break ensures
                        // only one grid is read.
                        if ( (String.IsNullOrEmpty(gridFieldId) || gridFieldId.Equals(grid.Name)) && !grid.ReadOnly && !grid.RegistManualMode )
                        {
                            checkList = grid.getCheckedKeys();
                            break;
                        }
                    }
                }

                // チェックボックスがなければここでなにも処理はしない
                if ( checkList == null )
                {
                    // No qualifying grid leaves checkList null: the method reports success without
                    // confirmation or transaction, so callers still go on to re-search and show
                    // their message.
                    return true;
                }

                // ここまで処理を進めているが、チェックが入っていない判定
                if ( !isAllowZero )
                {
                    // With isAllowZero false, an empty selection shows a message and fails before
                    // any confirmation or transaction; with true, an empty list still commits
                    // after the two hooks run.
                    if ( checkList.Count == 0 )
                    {
                        MessageUtil.showMessage("HMSVCOMN_17");
                        return false;
                    }
                }

                // コンファーム
                if ( isConfirm )
                {
                    // Any dialog result other than OK cancels, and nothing has been opened yet to
                    // roll back.
                    if ( !(System.Windows.Forms.DialogResult.OK == MessageUtil.showMessage(confirmMsgId)) )
                    {
                        return false;
                    }
                }

                // The transaction begins only after the selection and confirmation checks, so a
                // cancel never leaves a transaction open.
                beginTran();
                isTrans = true;

                if ( !updateBeforeChecked() )
                {
                    rollbackTran();
                    return false;
                }

                //結果をループ
                int ln = 0;
                // Each element holds one checked row's key columns; every key/value pair is
                // written as a session local string under the column name before that row's script
                // runs.
                foreach ( Hashtable keyValue in checkList )
                {
                    //セッションに行キーを設定する
                    foreach ( DictionaryEntry kv in keyValue )
                    {
                        setSessionLocalString((string)kv.Key, (string)kv.Value);
                    }

                    // Zero-based position within the checked list: the first checked row runs with
                    // "0", the third with "2".
                    setSessionLocalString("_line_no", ln.ToString());

                    //画面のスクリプト呼出
                    if ( !updateScript(sectionId) )
                    {
                        // One row's failing script rolls back the work of every row before it, so
                        // the checked rows succeed or fail together.
                        rollbackTran();
                        return false;
                    }
                    ln++;
                }

                if ( !updateAfterChecked() )
                {
                    rollbackTran();
                    return false;
                }

                commitTran();
                isTrans = false;

            }
            catch ( Exception e )
            {
                if ( isTrans )
                {
                    rollbackTran();
                }

                throw e;
            }

            return true;
        }



        /// <summary>
        /// チェックボックスを一括指定
        /// </summary>
        /// <param name="isChecked">一括指定値</param>
        public void checkedAll(bool isChecked)
        {
            // Only the first grid in AllControls that is not ReadOnly is changed; later grids are
            // left as they are.
            foreach ( Object obj in thisForm.AllControls )
            {
                if ( obj is BaseGrid )
                {
                    BaseGrid grid = (BaseGrid)obj;

                    if ( !grid.ReadOnly )
                    {
                        grid.setCheckedAll(isChecked);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// チェックボックスを一括指定
        /// </summary>
        /// <param name="fieldId">一括指定対象のGridのID</param><param name="isChecked">一括指定値</param>
        public void checkedAll(String fieldId, bool isChecked)
        {
            // The control found by id is cast to BaseGrid, so an id naming another control type
            // throws InvalidCastException.
            BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
            grid.setCheckedAll(isChecked);
        }
        /// <summary>
        /// チェックボックスを一括指定
        /// </summary>
        /// <param name="fieldId">一括指定対象のGridのID</param><param name="isChecked">一括指定値</param>
        public void checkedAll(String fieldId, String colId, bool isChecked)
        {
            BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
            grid.setCheckedAll(colId, isChecked);
        }

        public BaseSearchLogic(BaseSearchForm _thisForm)
        {
            // Assigns through the property below, which stores the form in the base class field.
            thisForm = _thisForm;
        }

        /// <summary>
        /// BaseSearchForm
        /// </summary>
        protected BaseSearchForm thisForm
        {
            get
            {
                // The base class keeps the form under its own type; this property casts it back so
                // the search-form members can be reached.
                return (BaseSearchForm)base.thisForm;
            }
            set
            {
                base.thisForm = value;
            }
        }

        //------------------
        // 各種モード共通部分の切替
        //------------------

        /// <summary>
        /// 色々なモードの切り替えをする
        /// </summary>
        public void settingMode(SearchInf.MODE iMode)
        {
            // opeMode is set before the switch so beginSearch and beginSelect already see the new
            // mode. NONE clears the form and calls beginSearch, LOAD calls beginSelect and then
            // setListFieldFirstPos, and any other mode only records the value; focus moves in
            // every case.
            thisForm.opeMode = iMode;

            switch ( thisForm.opeMode )
            {
                case SearchInf.MODE.NONE:
                    thisForm.clearAll();
                    beginSearch();  // 子スレッドクラスのSearch()
                    break;
                case SearchInf.MODE.LOAD:
                    beginSelect();
                    setListFieldFirstPos();
                    break;
            }
            // 合わせてフォーカスも移動
            thisForm.focusFirstObject();
        }

        /// <summary>
        /// 画面初期化
        /// </summary>
        public void init()
        {
            // Base initialisation runs first, then NONE mode clears the form, and only then are
            // the initial values written, so clearAll does not wipe them.
            base.init();

            settingMode(SearchInf.MODE.NONE);

            //初期値が入れられていたら、値をセットする
            if ( thisForm.initValues != null )
            {
                if ( thisForm.initValuesOrder != null )
                {
                    // initValuesOrder fixes the order fields are set, which matters when setting
                    // one field affects another; without it the Hashtable's enumeration order is
                    // used, which is not defined.
                    foreach ( string fieldId in thisForm.initValuesOrder )
                    {
                        // A field id listed in the order but missing from initValues gets null,
                        // because the Hashtable indexer returns null for a missing key.
                        setFieldString(fieldId, (string)thisForm.initValues[fieldId]);
                    }
                }
                else
                {
                    foreach ( DictionaryEntry d in thisForm.initValues )
                    {
                        setFieldString(((string)d.Key), ((string)d.Value));
                    }
                }
            }
        }

        /// <summary>
        /// 検索処理。
        /// </summary>
        private bool doSearch(bool isShowMessage)
        {
            // 検索するためにセッション作成
            createSession();

            // 検索条件セット
            setInput();

            // A false from prepareSearch returns before searchGrids, so no grid is searched and
            // callers treat the search as failed.
            if ( !prepareSearch() )
            {
                return false;
            }

            // 検索実施
            searchGrids(true, isShowMessage);
            // searchGrids returns nothing to check here, so true is reported once it returns.
            return true;
        }

        /// <summary>
        /// 検索ボタン以外で検索する場合のメソッド
        /// </summary>
        public void search()
        {
            // The parameterless form shows search messages.
            search(true);
        }
        public void search(bool isShowMessage)
        {
            #region 検索処理

            // 入力条件チェック
            if ( !checkSearch() )
            {
                // A failed condition check leaves the mode and the grids unchanged.
                return;
            }

            // モード切替
            if ( !doSearch(isShowMessage) )
            {
                return;
            }

            // LOAD is set only after a completed search, which runs beginSelect and positions the
            // list.
            settingMode(SearchInf.MODE.LOAD);

            #endregion

        }

        /// <summary>
        /// 登録ボタン以外で検索する場合のメソッド
        /// </summary>
        public void regist()
        {
            // Defaults: confirm, show the completion message, and search again afterwards.
            regist(true, true, true);
        }

        public void regist(bool isConfirm, bool isMessage, bool isResearch)
        {
            // The success result of registEx is dropped here; callers that need it call registEx
            // directly.
            registEx(isConfirm, isMessage, isResearch);
        }

        //trueの場合、登録できたでぇす
        public bool registEx(bool isConfirm, bool isMessage, bool isResearch)
        {
            #region 処理

            // グリッドの必須入力が入力されているかチェック
            if ( !checkRegist() )
            {
                // Required-input checks run before the confirmation, so the user is only asked
                // once the data passes.
                return false;
            }

            // コンファームを表示確認
            if ( isConfirm )
            {
                // Anything other than OK on the confirmation dialog cancels with nothing saved.
                if ( !(System.Windows.Forms.DialogResult.OK == MessageUtil.showMessage("HMSVCOMN_07")) )
                {
                    return false;
                }
            }

            //一覧し更新
            if ( !update() )
            {
                // update() has already rolled back when it returns false; exceptions from it
                // propagate out of this method.
                return false;
            }

            if ( isResearch )
            {
                // The re-search runs with messages off; if it fails, false is returned even though
                // the update has been committed.
                if ( !doSearch(false) )
                {
                    return false;
                }
            }

            // メッセージ表示
            if ( isMessage )
            {
                // Reached only after the save and any re-search succeeded.
                MessageUtil.showMessage("HMSVCOMN_01");
            }

            // フォーカスを最初のフィールドへ移動する
            thisForm.focusFirstObject();

            // 登録が行われたのでチェンジフラグ落とす
            setChangeFlg(false);

            // The change flag is cleared only on this full success path; every earlier return
            // leaves it set.
            return true;

            #endregion
        }

        /// <summary>
        /// registCheckedのパラメータ省略させるよー
        /// </summary>
        /// <returns>処理が正常の場合 true</returns> 
        public bool registCheckedEx(string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage)
        {
            // Supplies the default confirmation message id.
            return registCheckedEx(sectionId, isConfirm, isAllowZero, isResearch, isMessage, "HMSVCOMN_07");
        }

        public bool registCheckedEx(string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage, string confirmMsgId)
        {
            // An empty grid id makes updateChecked use the first eligible grid.
            return registCheckedEx("", sectionId, isConfirm, isAllowZero, isResearch, isMessage, confirmMsgId);
        }
        public bool registCheckedEx(string gridFieldId, string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage, string confirmMsgId)
        {

            #region 処理
            // 一覧処理呼び出し
            if ( !updateChecked(gridFieldId, sectionId, isConfirm, isAllowZero, confirmMsgId) )
            {
                // A refusal, an empty selection or a failed row script ends here; an absent grid
                // does not, since updateChecked then returns true.
                return false;
            }

            if ( isResearch )
            {
                // Re-searches with messages off after the checked-row transaction has committed.
                if ( !doSearch(false) )
                {
                    return false;
                }
            }

            if ( isMessage )
            {
                MessageUtil.showMessage("HMSVCOMN_01");
            }

            // Unlike registEx, this path neither moves focus nor clears the change flag.
            return true;
            #endregion
        }

        /// <summary>
        /// 一覧処理呼び出し
        /// </summary>
        /// <param name="sectionId">スクリプト実行セクションID</param><param name="isConfirm">コンファームの確認処理を行わない場合 false</param><param name="isResearch">再検索を行わない場合、false</param>
        public void registChecked(string sectionId, bool isConfirm, bool isAllowZero, bool isResearch, bool isMessage)
        {
            // Result of registCheckedEx is dropped.
            registCheckedEx(sectionId, isConfirm, isAllowZero, isResearch, isMessage, "HMSVCOMN_07");
        }

        /// <summary>
        /// 一覧処理呼び出し
        /// </summary>
        /// <param name="sectionId">スクリプト実行セクションID</param>
        public void registChecked(string sectionId, bool isAllowZero)
        {
            // Confirms, re-searches and shows the completion message.
            registChecked(sectionId, true, isAllowZero, true, true);
        }

        /// <summary>
        /// 一覧処理呼出し
        /// </summary>
        /// <param name="sectionId">スクリプト実行セクションID</param>
        public void registChecked(string sectionId)
        {
            // Zero checked rows are allowed by default.
            registChecked(sectionId, true);
        }


        /// <summary>
        /// 出力実行メソッド
        /// </summary>
        /// <param name="sectionId">スクリプト実行セクションID</param>
        public void outputChecked(string sectionId)
        {
            // Re-search and message default to on; the three-argument overload then allows zero
            // checked rows.
            outputChecked(sectionId, true, true);
        }
        public void outputChecked(string sectionId, bool isResearch, bool isShowMessage, bool isAllowZero)
        {
            // 一覧処理呼び出し
            if ( !updateChecked(sectionId, false, isAllowZero) )
            {
                // No confirmation is shown on this path, so updateChecked's default confirmation
                // id is never displayed.
                return;
            }

            #region 検索条件確認一時テーブルを更新
            // 実行前処理
            if ( !reportChecked() )
            {
                // reportChecked and updateReport run after the checked-row transaction has
                // committed, so their failure does not undo the rows.
                return;
            }
            // 結果更新
            if ( !updateReport() )
            {
                return;
            }

            if ( isResearch )
            {
                if ( !doSearch(false) )
                {
                    // Re-search runs with messages off.
                    return;
                }
            }

            if ( isShowMessage )
            {
                // Uses a different completion message id from the registration methods.
                MessageUtil.showMessage("HMSVCOMN_12");
            }
            #endregion

        }

        /// <summary>
        /// 出力実行メソッド
        /// </summary>
        /// <param name="sectionId">スクリプト実行セクションID</param><param name="isResearch">再検索を行わない場合、false</param>
        public void outputChecked(string sectionId, bool isResearch, bool isShowMessage)
        {

            // Allows zero checked rows.
            outputChecked(sectionId, isResearch, isShowMessage, true);


        }

        /// <summary>
        /// グリッド選択処理。選択データを画面の選択値に格納し画面を終了します
        /// </summary>
        /// <remarks>
        /// 　　ビルダクラスで一つしかないグリッドから選択した情報を他画面に返却したい場合に利用
        /// 　　（大きなテーブルで、主キーが文字列で１つを利用している場合に限る）
        /// </remarks>
        public void select()
        {
            // チェックしているのを確かめてから実行処理しちゃおう
            foreach ( Object obj in thisForm.AllControls )
            {
                // Grids are scanned in AllControls order; a grid whose selected value is empty is
                // skipped and the scan continues, and the first grid giving a non-empty value
                // decides the result.
                if ( obj is BaseGrid )
                {
                    BaseGrid grid = (BaseGrid)obj;

                    // 選択をしている行があるかどうか
                    if ( grid.isRowSelected() )
                    {
                        // 1つのデータであれば選択されているので、hashに収める
                        String[] selectIds = getSelectIds();

                        String newValue = string.Empty;
                        if ( selectIds == null )
                        {
                            // No ids from getSelectIds, so the grid's own selected value is used.
                            newValue = grid.getSelectedValue();
                        }
                        else
                        {
                            newValue = grid.getSelectedValue(selectIds);
                        }

                        // An empty value is not treated as a selection, so the form stays open.
                        if ( !string.Empty.Equals(newValue) )
                        {
                            // IsSelected, SelectedValue and the separator are set together so the
                            // receiving screen can split multi-key values.
                            thisForm.IsSelected = true;    // 選択したかどうかのフラグ

                            thisForm.SelectedValue = newValue;

                            // 結合文字列取得
                            thisForm.SelectedKeySeparator = grid.getKeySeparatorString();

                            // SelectedAllValues is set only for multi-select grids and keeps its
                            // previous value otherwise.
                            if ( grid.MultiSelect )
                            {
                                // 複数選択プロパティ
                                if ( selectIds == null )
                                {
                                    thisForm.SelectedAllValues = grid.getSelectedAllValue();
                                }
                                else
                                {
                                    thisForm.SelectedAllValues = grid.getSelectedAllValue(selectIds);
                                }
                            }

                            // The screen is ended only after the result fields are filled; when no
                            // grid yields a value, nothing is set and the screen stays open.
                            end();

                            return;
                        }

                    }

                }
            }
        }
    }
}
