/*
 * Drives an entry screen through the NONE, NEW and UPD modes on top of BaseSimpleLogic, and runs
 * saves and deletes inside one transaction each. Every mode change goes through doSettingMode: it
 * stores the modes on the form, clears or keeps fields, locks controls, calls the matching
 * beginEntry hook and places focus. init chooses between an initial search and NEW mode, and
 * searchEx moves NONE or UPD into UPD after a successful search. regist and delete check, confirm,
 * write and then choose the next mode. Subclasses adjust this flow through the virtual hooks and
 * must implement beginEntryNew and beginEntryUpd. While a mode change runs, opeFlg stops
 * confirmLost from prompting.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Windows.Forms;

namespace torrelio {
    /// <summary>
    /// 入力画面ビジネスロジック基底クラスです。
    /// </summary>
    public abstract class BaseEntryLogic : BaseSimpleLogic {

        #region 画面オブジェクトの定義

        /// <summary>
        /// Hides the base thisForm behind a typed view; the getter casts, so the stored form must
        /// be a BaseEntryForm, which the constructor ensures.
        /// </summary>
        protected new BaseEntryForm thisForm {
            get  {
                return (BaseEntryForm)base.thisForm;
            }

            set  {
                base.thisForm = value;
            }
        }

        #endregion
#region フック用メソッドの定義

        /// <summary>
        /// 新規登録後に新規画面のままとするかを取得します。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool isNewContinue() {
            // Used by regist after a successful save when isResearch is on: true returns to a
            // cleared screen, false searches the record just saved.
            return true;
        }

        /// <summary>
        /// 登録前のチェックを追加する場合はオーバライドします。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool checkPrepareSave() {
            // Runs last in checkRegist, after the header and grid checks; returning false stops
            // regist before the confirmation dialog.
            return true;
        }

        /// <summary>
        /// 削除前のチェックを追加する場合はオーバライドします。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool checkPrepareDelete() {
            // Called by checkDelete before the confirmation dialog; returning false cancels the
            // delete.
            return true;
        }

        /// <summary>
        /// 登録処理中で自ブロックの更新、削除を追加する場合はオーバライドします。
        /// <para>登録処理はFORMのBIND情報やGRIDのBIND情報以外に</para>
        /// <para>自ブロック固有の登録・削除処理を追加したい場合はこのメソッドに記載します。</para>
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool updateCustom() {
            // Runs inside the update transaction after the header and grid writes; returning false
            // rolls back all of them.
            return true;
        }

        /// <summary>
        /// 自ブロック固有の登録処理で自身のFORMのBIND情報やGRIDのBIND情報よりも先に処理したい場合はオーバライドします。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool updateBeforeCustom() {
            // Runs inside the update transaction right after setKeys and before any header or grid
            // write; returning false rolls back.
            return true;
        }

        /// <summary>
        /// 削除処理中で自ブロックの削除を追加する場合はオーバライドします。
        /// <para>削除処理はFORMのBIND情報やGRIDのBIND情報以外に</para>
        /// <para>自ブロック固有の削除処理を追加したい場合はこのメソッドに記載します。</para>
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool deleteCustom() {
            // Runs first inside the delete transaction, before the grid and header deletes;
            // returning false rolls back.
            return true;
        }

        /// <summary>
        /// ヘッダ部の登録処理を実施する場合はオーバライドします。
        /// 行のみで始まる場合等はオーバライドしてfalseを返します。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool needSaveHeader() {
            // Governs both the header validation in checkRegist and the header insert or update in
            // update; grids are handled either way.
            return true;
        }

        /// <summary>
        /// キー項目をロックすべき場合はオーバライドしてfalseを返します。
        /// </summary>
        /// <returns>キーロック判定結果</returns>
        protected virtual bool needKeyLock() {
            // Only the pair UPD plus COPY unlocks the keys, and in that case doSettingMode also
            // moves focus past the last key; every other pair, NEW included, locks them.
            if(thisForm.entryMode == EntryInf.MODE.UPD
                && thisForm.refMode == EntryInf.REFMODE.COPY) {
                    return false;
                } else {
                    return true;
                }
        }

        /// <summary>
        /// 新規モードの場合の検索をオーバライドする場合はオーバライドします。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool searchNewMode() {
            // searchEx ignores this result and returns true in NEW mode; the default does nothing.
            return true;
        }

        /// <summary>
        /// 修正モードの場合の検索をオーバライドする場合はオーバライドします。
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool searchRefMode() {
            // Searches the header through base.search and searches the grids only when it
            // succeeds; false makes searchEx return without a mode change.
            if(!base.search()) {
                return false;
            } else {
                searchGrids(false, false);
                return true;
            }
        }

        /// <summary>
        /// NONEモードに入った際の追加処理をオーバライドする場合はオーバライドします。
        /// <para>画面初期化時のデフォルトで呼ばれます。</para>
        /// <para>検索が呼ばれてNONEになる際も呼ばれます。</para>
        /// </summary>
        protected virtual void beginEntryNone() {
        }

        /// <summary>
        /// 新規モードに入った際の追加処理を記述します。
        /// <para>画面初期化時のデフォルトで呼ばれます。</para>
        /// <para>「新規」ボタン押下時に呼ばれます。</para>
        /// </summary>
        protected abstract void beginEntryNew();

        /// <summary>
        /// 修正モードに入った際の追加処理を記述します。
        /// <para>検索実行時に呼ばれます。</para>
        /// </summary>
        protected abstract void beginEntryUpd();

        #endregion

        #region 登録・削除用メソッドの定義

        /// <summary>
        /// 登録確認メッセージを返します。
        /// </summary>
        protected virtual String registMsgId {
            // Message id shown by regist before saving when confirmation is on; only
            // DialogResult.OK lets the save go ahead.
            get  {
                return "HMSVCOMN_07";
            }
        }

        /// <summary>
        /// 初期検索画面のかを判定します。
        /// <para>falseの場合は検索条件が画面起動時にセットされている場合でも初期検索はしません</para>
        /// </summary>
        /// <returns>判定結果</returns>
        protected virtual bool isInitSearch() {
            // With the default, any non-null initValues makes init go to NONE and search, rather
            // than to NEW.
            return thisForm.initValues != null;
        }

        /// <summary>
        /// Passed to setListFieldFirstPos at the end of every mode change.
        /// </summary>
        protected virtual bool isListNewLineMode() {
            return false;
        }

        /// <summary>
        /// Returning true makes doSettingMode skip its focus placement, so the subclass must set
        /// focus itself.
        /// </summary>
        protected virtual bool focusManualControl() {
            return false;
        }

        #endregion

        #region 内部処理用メソッド
        /// <summary>
        /// True only while doSettingMode runs; confirmLost returns true without asking while it is
        /// set.
        /// </summary>
        private bool opeFlg = false;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// <para>各ブロックでオーバライドしてメンバ変数が一つ以上に限りデフォルトのコンストラクタを記述可能です。</para>
        /// <para>フィールド初期化を適切に行いたい場合はオーバライドして適切なタイミングで呼出し実施してください。</para>
        /// </summary>
        /// <param name="_thisForm">画面オブジェクト</param>
        public BaseEntryLogic(BaseEntryForm _thisForm) {
            // Goes through the typed setter, which stores the form in the base class.
            this.thisForm = _thisForm;
        }

        /// <summary>
        /// Searches the header alone: unlike search, it runs no grid search and changes no mode.
        /// </summary>
        public bool searchHeader() {
            return base.search();
        }

        /// <summary>
        /// 画面モードを切り替えて変更します。
        /// </summary>
        /// <param name="iMode">変更先のモード</param>
        /// <param name="iRefMode">遷移後のモードにて検索を行う場合の遷移前のモード</param>
        /// <param name="isCopyMode">複写して新規モードに入るかどうか</param>
        private void doSettingMode(EntryInf.MODE iMode, EntryInf.REFMODE iRefMode, bool isCopyMode) {
            // addFlg and updFlg only feed lockControls; keyFlg only chooses where focus goes.
            bool addFlg = true;     // 追加ボタン
            bool updFlg = false;    // 修正ボタン
            bool keyFlg = true;     // キー項目

            // Stays -1 unless the keys unlock, and focusNextObject receives it only in that same
            // case.
            int initKeysFocusIndex = -1; // フォーカスのデフォルトポジション(キーのnext)

            // Set before the mode switch starts, so confirmLost does not prompt while fields are
            // being cleared.
            opeFlg = true;

            // Stored first, so needKeyLock and the beginEntry hooks see the new modes.
            thisForm.entryMode = iMode;
            thisForm.refMode = iRefMode;

            switch(thisForm.entryMode) {

                // NONEモードの場合
                case EntryInf.MODE.NONE:
                    // NONE clears everything and passes addFlg false to lockControls.
                    thisForm.clearAll();
                    addFlg = false;
                    break;

                // NEWモードの場合
                case EntryInf.MODE.NEW:

                    // When copyNew calls this, the displayed values stay and only the new-key
                    // fields are cleared, so the record is re-entered under a new key.
                    if(!isCopyMode) {
                        thisForm.clearAll();
                    }
                    thisForm.clearNewKey();
                    // Grid add mode is switched on in NEW and UPD but not in NONE.
                    this.setGridAddMode(true);
                    updFlg = true;
                    break;

                // UPDモードの場合
                case EntryInf.MODE.UPD:
                    this.setGridAddMode(true);

                    // Example: UPD with refMode COPY gives keyFlg false and initKeysFocusIndex =
                    // getKeysMaxIndex(), so focus skips the keys.
                    if(!needKeyLock()) {
                        keyFlg = false;
                        initKeysFocusIndex = thisForm.getKeysMaxIndex();
                    }
                    break;
            }

            // コントロール制御
            thisForm.lockControls(addFlg, updFlg, needKeyLock());

            // 追加処理
            switch(thisForm.entryMode) {
                // The hooks run after lockControls, so control states they set are not overwritten
                // by it during this call.
                case EntryInf.MODE.NONE:
                    beginEntryNone();
                    break;

                case EntryInf.MODE.NEW:
                    beginEntryNew();
                    break;

                case EntryInf.MODE.UPD:
                    beginEntryUpd();
                    break;
            }

            // With keys locked, focus goes to the first object; with keys open, it goes to the
            // object after the last key.
            if(!focusManualControl()) {
                // 初期フォーカス位置設定

                if(keyFlg) {
                    thisForm.focusFirstObject();
                } else {
                    thisForm.focusNextObject(initKeysFocusIndex);
                }
            }

            // リストの追加FMTの初期位置をセット
            this.setListFieldFirstPos(this.isListNewLineMode());

            // 入力チェック動作フラグON
            thisForm.inputChanged(false);

            // Cleared only at the end, after the hooks and focus have run.
            opeFlg = false;
        }

        /// <summary>
        /// 画面モードを切り替えて変更します。
        /// </summary>
        /// <param name="iMode">変更先のモード</param>
        public void settingMode(EntryInf.MODE iMode) {
            // Defaults refMode to UPD.
            this.settingMode(iMode, EntryInf.REFMODE.UPD);
        }

        /// <summary>
        /// 画面モードを切り替えて変更します。
        /// </summary>
        /// <param name="iMode">変更先のモード</param>
        /// <param name="iRefMode">遷移後のモードにて検索を行う場合の遷移前のモード</param>
        public void settingMode(EntryInf.MODE iMode, EntryInf.REFMODE iRefMode) {
            // Not a copy, so entering NEW clears all fields.
            this.doSettingMode(iMode, iRefMode, false);
        }

        /// <summary>
        /// 現在の内容を複写して新規モードに入ります。
        /// </summary>
        public void copyNew() {
            // Only acts in UPD mode; in any other mode it returns without effect.
            if(thisForm.entryMode != EntryInf.MODE.UPD) {
                return;
            }

            // isCopyMode true keeps the current values; see the NEW branch of doSettingMode.
            this.doSettingMode(EntryInf.MODE.NEW, EntryInf.REFMODE.UPD, true);
        }

        /// <summary>
        /// 初期化処理
        /// <para>2回目以降のLoadでの呼出しは想定されていません。</para>
        /// <para>(Loadは各画面で実装必須)</para>
        /// </summary>
        public void init(){
            // Runs base initialisation first, then shows the change button and opens a session
            // before any field is filled.
            base.init();
            thisForm.ShowChange = true; // 変更反映ボタンは常に表示

            this.createSession();

            // Example: initValues {"K":"1"} gives NONE mode, field K set to "1", then a search; a
            // hit moves the screen to UPD.
            if(this.isInitSearch()) {
                // 初期検索ありの場合は先頭のキー項目にフォーカスを移動して検索する
                this.settingMode(EntryInf.MODE.NONE);

                // Fields are filled after settingMode, because entering NONE clears every field.
                foreach(DictionaryEntry entry in thisForm.initValues) {
                    this.setFieldString((String)entry.Key, (String)entry.Value);
                }

                // Goes through searchEx, which in NONE mode searches and enters UPD on success.
                this.search();
            } else {
                this.settingMode(EntryInf.MODE.NEW);

                // The null check is needed because this branch runs both when initValues is null
                // and when an override of isInitSearch returns false.
                if(thisForm.initValues != null) {
                    foreach(DictionaryEntry entry in thisForm.initValues) {
                        this.setFieldString((String)entry.Key, (String)entry.Value);
                    }
                }
            }
        }

        public void modeNew() {

            // If the user declines to drop their changes, the mode stays as it is.
            if(!this.confirmLost()) {
                return;
            }

            // A new session is created before fields are cleared for NEW.
            this.createSession();

            settingMode(EntryInf.MODE.NEW);
        }

        public void modeRef() {
            // Defaults refMode to UPD.
            this.modeRef(EntryInf.REFMODE.UPD);
        }

        public void modeRef(EntryInf.REFMODE iRefMode) {
            if(!this.confirmLost()) {
                return;
            }

            // Enters NONE with the given refMode; searchEx later passes thisForm.refMode on to
            // UPD, so the refMode outlives the search.
            settingMode(EntryInf.MODE.NONE, iRefMode);
        }

        /// <summary>
        /// 検索(画面モードによって挙動が異なる)
        /// <para>NONE  ：キー項目に対して検索を行い、値がHITした場合にUPDモードに入る</para>
        /// <para>UPD   ：現在表示中のキー項目に対して再検索を行う</para>
        /// <para>NEW   ：モード変化なし(検索処理は行わない)</para>
        /// </summary>
        public bool searchEx() {

            // NEW never searches or changes mode and always returns true.
            if(thisForm.entryMode == EntryInf.MODE.NEW) {
                // 新規モードの場合は検索なし
                this.searchNewMode();
                return true;
            } else {
                // UPDモードに移行するために検索
                if(!this.searchRefMode()) {
                    // A failed search leaves the current mode and fields untouched.
                    return false;
                }

                // 検索後はUPDモードへ
                settingMode(EntryInf.MODE.UPD, thisForm.refMode);
                // Reached only after searchRefMode succeeded and settingMode has moved the screen
                // to UPD.
                return true;
            }
        }

        /// <summary>
        /// 検索（戻り値の無いもの、呼出し側で戻り値が無視されるかレコードオブジェクトから呼んでいるもの)
        /// </summary>
        public void search() {
            // Discards the searchEx result.
            this.searchEx();
        }
        
        /// <summary>
        /// 登録前のチェック
        /// </summary>
        /// <returns>判定結果</returns>
        private bool checkRegist() {

            // ヘッダ部入力チェック
            if(this.needSaveHeader()) {
                // Validation stops at the first failing check: header, then each editable grid,
                // then checkPrepareSave.
                if(!thisForm.checkSave()) {
                    return false;
                }
            }
            
            // 明細部入力チェック
            foreach(Object colControl in thisForm.AllControls) {
                // Each BaseGrid found among AllControls is checked unless it is ReadOnly.
                if(colControl is BaseGrid) {
                    BaseGrid grid = (BaseGrid)colControl;

                    // ReadOnlyの場合はbind情報のチェックもされないためここでもスルー
                    if(!grid.ReadOnly) {
                        // 一度も検索をしていない空状態でも呼んでおかないとあとの登録処理で着いてしまうためチェック
                        if(!grid.checkSave()) {
                            return false;
                        }
                    }
                }
            }

            // カスタムチェック
            if(!checkPrepareSave()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 削除前のチェック
        /// </summary>
        /// <returns>判定結果</returns>
        private bool checkDelete() {

            // カスタムチェック
            if(!this.checkPrepareDelete()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フィールド情報、グリッド情報を元にINSERTもしくはUPDADEを実施します。
        /// </summary>
        private bool update() {

            // Tracks whether a transaction is open, so the catch rolls back only after beginTran
            // succeeded and never after commit.
            bool isTran = false;

            try {

                this.beginTran();
                isTran = true;
                // Keys are saved into the previous-key slot before any write.
                thisForm.setKeys(); // 登録前に「前キー」にキー項目を退避しておく

                // 自ブロック固有のDBサービス処理開始
                if(!this.updateBeforeCustom()) {
                    this.rollbackTran();
                    return false;
                }
                // 自ブロック固有のDBサービス処理終了

                // FORMの登録
                if(this.needSaveHeader()) {
                    // In NONE mode no header write happens.
                    switch(thisForm.entryMode){
                        // 新規登録
                        case EntryInf.MODE.NEW:

                            if(!thisForm.insertBind(this)) {
                                this.rollbackTran();
                                return false;
                            }
                            break;

                        // 更新処理
                        case EntryInf.MODE.UPD:

                            if(!thisForm.updateBind(this)) {
                                this.rollbackTran();
                                return false;
                            }
                            break;
                    }
                }

                // 明細部の処理は明細部を削除→明細部の登録の順番に行う
                foreach(Object colControl in thisForm.AllControls) {
                    // Grids that are ReadOnly, RegistManualMode or StaticMode are skipped; the
                    // first saveBind failure rolls back everything done so far.
                    if(colControl is BaseGrid) {
                        BaseGrid grid = (BaseGrid)colControl;

                        // ReadOnlyの場合はbind情報のチェックもされないためここでもスルー
                        if(!grid.ReadOnly && !grid.RegistManualMode && !grid.StaticMode) {
                            if(!grid.saveBind(this)) {
                                this.rollbackTran();
                                return false;
                            }
                        }
                    }
                }

                // 自ブロック固有のDBサービス処理開始
                if(!this.updateCustom()) {
                    this.rollbackTran();
                    return false;
                }
                // 自ブロック固有のDBサービス処理終了

                this.commitTran();
                // Cleared right after commit so that a later exception does not roll back a
                // committed transaction.
                isTran = false;
                // Set only on a committed save; failures leave it unchanged.
                thisForm.IsUpdated = true; // 更新成功時のみTrue
                return true;
            } catch(Exception e) {
                if(isTran) {
                    this.rollbackTran();
                }
                // Any exception is rethrown after the rollback, so the caller sees it and regist
                // never reaches its success handling.
                throw e;
            }
        }

        /// <summary>
        /// フィールド情報、グリッド情報を元にDELETEを実施します。
        /// </summary>
        private bool remove() {

            // Same transaction bookkeeping as update: rollback only while a transaction is open.
            bool isTran = false;

            try {

                this.beginTran();
                isTran = true;

                // 自ブロック固有のDBサービス処理開始
                if(!this.deleteCustom()) {
                    this.rollbackTran();
                    return false;
                }
                // 自ブロック固有のDBサービス処理終了

                foreach(Object colControl in thisForm.AllControls) {
                    // Unlike update, every BaseGrid is passed to deleteBind here with no ReadOnly
                    // or mode filter, and grids are deleted before the header.
                    if(colControl is BaseGrid) {
                        BaseGrid grid = (BaseGrid)colControl;
                        if(!grid.deleteBind(this)) {
                            this.rollbackTran();
                            return false;
                        }
                    }
                }

                // The header row is deleted last, after all grid rows.
                if(!thisForm.deleteBind(this)) {
                    this.rollbackTran();
                    return false;
                }

                this.commitTran();
                isTran = false;
                return true;
            } catch(Exception e) {
                if(isTran) {
                    this.rollbackTran();
                }
                throw e;
            }
        }

        /// <summary>
        /// 実行確認ありで登録を行います。
        /// </summary>
        public void regist() {
            // Checks, confirms, shows the done message and searches again.
            this.regist(true, true, true);
        }

        /// <summary>
        /// 登録処理
        /// </summary>
        /// <param name="isConfirm">実行確認を実施するかどうか</param>
        /// <param name="isMessage">約動後にメッセージを表示するかどうか</param>
        /// <param name="isResearch">検索し直すかどうか</param>
        public bool regist(bool isConfirm, bool isMessage, bool isResearch){
            // Order of steps: check, confirm, write, message, follow-up mode, then reset the
            // change flag.
            if(!checkRegist()) {
                return false;
            }

            if(isConfirm){
                if(DialogResult.OK != MessageUtil.showMessage(this.registMsgId)){
                    return false;
                }
            }

            // On failure no message is shown and the change flag stays as it was.
            if(!this.update()){
                return false;
            }else{

                if(isMessage) {
                    MessageUtil.showMessage("HMSVCOMN_01");
                }

                if(isResearch) {
                    // Example: after a NEW save with isNewContinue false, entryMode is set
                    // straight to UPD so that search takes its search branch and loads the saved
                    // record.
                    if(thisForm.entryMode == EntryInf.MODE.NEW) {
                        if(this.isNewContinue()) {
                            this.settingMode(EntryInf.MODE.NEW);
                        } else {

                            // 詳細入力画面は「修正：再編集」の場合も新規登録で閉じない
                            // (具体的には自動採番がある画面は入力処理しても採番番号がここでしかわからないのでクリアしない)
                            thisForm.entryMode = EntryInf.MODE.UPD;

                            this.search();
                        }
                    } else {

                        // DELモード中に登録しても、検索し直さない
                        switch(thisForm.refMode) {
                            // A save made from a screen entered with refMode NEW returns to NONE
                            // with refMode NEW when isNewContinue is true; otherwise refMode
                            // becomes UPD and the record is searched again.
                            case EntryInf.REFMODE.NEW:

                                if(this.isNewContinue()) {
                                    this.settingMode(EntryInf.MODE.NONE, EntryInf.REFMODE.NEW);
                                } else {
                                    // 詳細入力画面は「新規：連続入力」の場合も新規登録で閉じない
                                    // (具体的には自動採番がある画面は入力処理しても採番番号がここでしかわからないのでクリアしない)
                                    thisForm.refMode = EntryInf.REFMODE.UPD;

                                    this.search();
                                }
                                break;

                            // After a save in DEL refMode the screen returns to NONE without
                            // searching.
                            case EntryInf.REFMODE.DEL:

                                this.settingMode(EntryInf.MODE.NONE, EntryInf.REFMODE.DEL);
                                break;

                            default:

                                // Any other refMode searches the current keys again.
                                this.search();
                                break;
                        }
                    }
                }

                // Reached only after a successful save and after the follow-up mode change.
                this.setChangeFlg(false);

                return true;
            }
        }

        /// <summary>
        /// 削除を行います。
        /// </summary>
        private bool doDelete(bool isConfirm){
            // Only UPD mode can delete; any other mode returns false with no message.
            if(thisForm.entryMode != EntryInf.MODE.UPD){
                return false;
            }
            if(!checkDelete()) {
                return false;
            }

            if(isConfirm){
                // Uses a fixed message id; anything other than OK cancels.
                if(DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_13")){
                    return false;
                }
            }

            if(!this.remove()){
                return false;
            }else{
                return true;
            }
        }

        /// <summary>
        /// 画面を閉じて削除を行います。
        /// </summary>
        public void deleteEnd() {
            this.deleteEnd(true);
        }

        public void deleteEnd(bool isConfirm) {
            // Closes through base.end only after a successful delete, skipping this class's end
            // and its confirmLost prompt.
            if(!this.doDelete(isConfirm)) {
                return;
            }

            base.end();
        }

        /// <summary>
        /// 実行確認あり＆実行後メッセージ表示ありで削除を行います。
        /// </summary>
        public void delete() {
            // Confirms, shows the done message and enters NEW.
            this.delete(true, true, true);
        }

        /// <summary>
        /// 実行確認あり＆実行後メッセージ表示ありで削除を行います。
        /// </summary>
        /// <param name="isConfirm">実行確認を実施するかどうか</param>
        /// <param name="isMessage">約動後にメッセージを表示するかどうか</param>
        public void delete(bool isConfirm, bool isMessage) {
            // Always enters NEW after a successful delete.
            this.delete(isConfirm, isMessage, true);
        }

        /// <summary>
        /// 削除メソッドの本体
        /// </summary>
        /// <param name="isConfirm">実行確認を実施するかどうか</param>
        /// <param name="isMessage">約動後にメッセージを表示するかどうか</param>
        /// <param name="isAfterModeNew">約動後に新規モードに入るかどうか</param>
        /// <returns>成功/失敗</returns>
        public bool delete(bool isConfirm, bool isMessage, bool isAfterModeNew) {

            if(!this.doDelete(isConfirm)) {
                return false;
            }

            if(isAfterModeNew) {
                // The mode changes before the done message appears, so the screen is already
                // cleared when the message shows.
                this.settingMode(EntryInf.MODE.NEW);
            }

            if(isMessage) {
                MessageUtil.showMessage("HMSVCOMN_12");
            }

            return true;
        }

        /// <summary>
        /// 画面を閉じます。
        /// </summary>
        public void end() {
            // If the user keeps their changes, the form stays open.
            if(!this.confirmLost()) {
                return;
            }

            // The change flag is reset before base.end runs.
            this.setChangeFlg(false);

            // 親クラスの終了処理呼出し
            base.end();
        }

        /// <summary>
        /// 入力内容を破棄してよいかを確認します。
        /// </summary>
        /// <returns>判定結果</returns>
        public bool confirmLost() {

            // モード切替処理中またはNONEモードは確認しない
            if(opeFlg || thisForm.entryMode == EntryInf.MODE.NONE) {
                // In NONE there is nothing to lose, so no prompt is shown.
                return true;
            }

            // 親クラスの確認処理呼出し
            return base.confirmLost();
        }

        /// <summary>
        /// Meant for the form's FormClosing event; reasons other than UserClosing and None let the
        /// close go ahead.
        /// </summary>
        public void trapClosing(System.Windows.Forms.FormClosingEventArgs e) {
            // Endボタン経由は処理しない
            if(e.CloseReason == CloseReason.UserClosing) {
                // A user close is cancelled when the user declines to drop their changes.
                if(!this.confirmLost()) {
                    e.Cancel = true;
                }
            } else if(e.CloseReason == CloseReason.None) {
                // CloseReason.None is always cancelled.
                e.Cancel = true;
            }
        }
    }
}
