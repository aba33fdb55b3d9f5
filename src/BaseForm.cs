/*
 * A base Windows Forms window that collects every named child control into one name-keyed table
 * when it loads, then uses that table to read, write, lock, show, clear and focus controls by
 * name. After Load, a derived form calls configure() to read its section of the configuration: the
 * bound table, column/key/entry/need lists, event definitions and key handles. loadBind,
 * insertBind, updateBind and deleteBind then build SQL from control or session values and run it
 * through a supplied BaseLogic. The KeyDown handler turns Enter and optionally Up/Down into TAB,
 * and F1–F12 (with or without Shift) into clicks on buttons named by the static key tables. Load
 * must run before configure or any by-name call, because the control table is only created there.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Collections;
using System.Windows.Forms;

namespace torrelio {
	/// <summary>
	/// BaseForm の概要の説明です。
	/// </summary>
	public class BaseForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Control name to Control for every named control found at Load; the first control with a
        /// given name wins. It stays null until BaseForm_Load runs, so AllControls and every
        /// by-name lookup throw before then.
        /// </summary>
        private Hashtable _all_controls = null;

		/// <summary>
		/// Raw TabIndex to control, kept in ascending order; focusFirstObject and focusNextObject
		/// walk it. Nested controls add their own TabIndex without the container prefix, so indexes
		/// from different containers can collide and only the first one is kept.
		/// </summary>
		private SortedList tabIndexList = null;
        /// <summary>
        /// Only BaseTextBox controls, keyed by container-prefixed TabIndex plus name, so its order
        /// follows the nesting of containers; getPrevField walks it backwards.
        /// </summary>
        private SortedList entryTabIndexList = null;

		/// <summary>
		/// Filled by configure from the form's "_table", "_columns", "_keys", "_entries" and
		/// "_needs" settings; the comma-split ids are used as they are, without trimming.
		/// </summary>
		private String bindTable = null;
		private String[] colIds = null;
		private String[] keyIds = null;
        private String[] entryIds = null;
		/// <summary>
		/// Column id to BindColumn, built by configure; Add throws on a repeated id, so configure
		/// is meant to run once per form instance.
		/// </summary>
		private Hashtable colMap = new Hashtable();
		private ArrayList keyList = null;
        private String[] needIds = null;
        /// <summary>
        /// Columns named in the table's "_need" setting that are not form columns, mapped to
        /// "type,varId" strings that getDbDefaultValue turns into SQL literals from session
        /// variables.
        /// </summary>
        private Hashtable defValues = null;
        /// <summary>
        /// The defValues columns that updateBind also writes; insertBind writes every defValues
        /// column regardless.
        /// </summary>
        private ArrayList saveAutoList = null;

        /// <summary>
        /// eventMap holds event id to the attribute array given to EventSystem.action; handleMap
        /// holds a control name, or "_" plus a form handle id, to the ordered list of event ids to
        /// run.
        /// </summary>
        private Hashtable eventMap = new Hashtable();
        private Hashtable handleMap = new Hashtable();
        /// <summary>
        /// Name of the control that last reported focus through setLastObject; searchObject starts
        /// from it, and an empty value means no search.
        /// </summary>
        private String lastObjectId = String.Empty;
        private String lastValidateObjectId = String.Empty;
        /// <summary>
        /// Each form instance has its own SessionUtil; every session helper near the end of the
        /// class goes through it.
        /// </summary>
        private SessionUtil sessionObj = new SessionUtil();

        /// <summary>
        /// Set through inputChanged, which also refreshes the title so the change marker follows
        /// the flag.
        /// </summary>
        private bool _changeFlg = false;
        public bool ChangeFlg { get { return _changeFlg; } set { _changeFlg = value; } }

		/// <summary>
		/// The change marker appears in the title only when this and ChangeFlg are both true.
		/// </summary>
		private bool _showChange = false;
		public bool ShowChange { get { return _showChange; } set { _showChange = value; } }

		/// <summary>
		/// 元のタイトル
		/// </summary>
		private string orgTitle = null;

		/// <summary>
		/// フォーム名をベースにした代替タイトル
		/// </summary>
		private string overrideTitle = null;

		/// <summary>
		/// デフォルトの変更通知を無効にする
		/// </summary>
		private bool _manualChangeMode = false;
		/// <summary>
		/// デフォルトの変更通知を無効にする
		/// </summary>
		public bool ManualChangeMode { get { return _manualChangeMode; } set { _manualChangeMode = value; } }

		/// <summary>
		/// cursormovememode=onの時にカーソルと共に移動しない設定
		/// </summary>
		private bool _cursorMoveInvalid = false;
		/// <summary>
		/// cursormovememode=onの時にカーソルと共に移動しない設定
		/// </summary>
		public bool CursorMoveInvalid { get { return _cursorMoveInvalid; } set { _cursorMoveInvalid = value; } }

        /// <summary>
        /// 項目に対応するRangeマップ
        /// </summary>
        private Hashtable rangeMap = new Hashtable();

		/// <summary>
		/// ファンクションキーとボタンの対応マップ
		/// </summary>
		private static Hashtable keyClickTbl;

		/// <summary>
		/// Form毎にFormID用の名称を変更できるフィールド
		/// </summary>
		private string _customFormId = "";
		/// <summary>
		/// Form毎にFormID用の名称を変更できるフィールド
		/// </summary>
		public string CustomFormId { get { return _customFormId; } set { _customFormId = value; } }

        /// <summary>
        /// Shift+ファンクションキーとボタンの対応マップ
        /// </summary>
        private static Hashtable keyShiftClickTbl;

        /// <summary>
        /// Designer container, disposed in Dispose when present.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// new キーを生成した場合のイベント
        /// </summary>
        public event KeyCreatingEventHandler KeyCreating;
        /// <summary>
        /// キーがValidatedされときのイベント
        /// </summary>
        public event KeyValidatedEventHandler KeyValidated;
        /// <summary>
        /// 検索が要求された場合のイベント
        /// </summary>
        public event ItemSearchEventHandler ItemSearch;
		/// <summary>
		/// ディスパッチが要求された場合のイベント
		/// </summary>
		public event DispatchEventHandler Dispatch;

        /// <summary>
        /// キーがValidatedされた場合のイベントの実装例
        /// </summary>
        /// <param name="e">イベントの引数</param>
        protected virtual void OnKeyValidated(KeyValidatedEventArgs e)
        {
            // KeyValidatedイベントの呼び出し
            if (KeyValidated != null)
            {
                // Raised by validatedObject only after every registered key control has a
                // non-empty value.
                KeyValidated(this, e);
            }
        }

        /// <summary>
        /// 検索が要求された場合のイベントの実装例
        /// </summary>
        /// <param name="e">イベントの引数</param>
        protected virtual void OnItemSearch(ItemSearchEventArgs e)
        {
            // ItemSearchイベントの呼び出し
            if (ItemSearch != null)
            {
                ItemSearch(this, e);
            }
        }

        /// <summary>
        /// Keyが作成された場合のイベントの実装例
        /// </summary>
        /// <param name="e">イベントの引数</param>
        protected virtual void OnKeyCreating(EventArgs e)
        {
            // イベントの呼び出し
            if (KeyCreating != null)
            {
                // Raised by createNewKey after key generation, whether or not any key value was
                // produced.
                KeyCreating(this, e);
            }
        }

		/// <summary>
		/// ディスパッチが要求された場合のイベントの実装例
		/// </summary>
		/// <param name="e">イベントの引数</param>
		protected virtual void OnDispatch(DispatchEventArgs e)
		{
			// Dispatchイベントの呼び出し
			if (Dispatch != null)
			{
				// Raised by doDispatch with the parameter array it was given.
				Dispatch(this, e);
			}
		}

        /// <summary>
        /// クラス(静的宣言)
        /// </summary>
        static BaseForm()
        {
			// Maps each unshifted function key to the name of the button it should click; KeyDown
			// looks the name up with getControl, so a form without that button simply ignores the
			// key.
			keyClickTbl = new Hashtable();
			keyClickTbl.Add(Keys.F1,"btnF01");
			keyClickTbl.Add(Keys.F2,"btnF02");
			keyClickTbl.Add(Keys.F3,"btnF03");
			keyClickTbl.Add(Keys.F4,"btnF04");
			keyClickTbl.Add(Keys.F5,"btnF05");
			keyClickTbl.Add(Keys.F6,"btnF06");
			keyClickTbl.Add(Keys.F7,"btnF07");
			keyClickTbl.Add(Keys.F8,"btnF08");
			keyClickTbl.Add(Keys.F9,"btnF09");
			keyClickTbl.Add(Keys.F10,"btnF10");
			keyClickTbl.Add(Keys.F11,"btnF11");
			keyClickTbl.Add(Keys.F12,"btnF12");

            // Same lookup for Shift plus a function key, naming a separate set of buttons.
            keyShiftClickTbl = new Hashtable();
            keyShiftClickTbl.Add(Keys.F1, "btnSF01");
            keyShiftClickTbl.Add(Keys.F2, "btnSF02");
            keyShiftClickTbl.Add(Keys.F3, "btnSF03");
            keyShiftClickTbl.Add(Keys.F4, "btnSF04");
            keyShiftClickTbl.Add(Keys.F5, "btnSF05");
            keyShiftClickTbl.Add(Keys.F6, "btnSF06");
			keyShiftClickTbl.Add(Keys.F7, "btnSF07");
            keyShiftClickTbl.Add(Keys.F8, "btnSF08");
            keyShiftClickTbl.Add(Keys.F9, "btnSF09");
			keyShiftClickTbl.Add(Keys.F10, "btnSF10");
			keyShiftClickTbl.Add(Keys.F11, "btnSF11");
			keyShiftClickTbl.Add(Keys.F12, "btnSF12");
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BaseForm()
		{
			// Only lays out the window and wires Load, KeyDown and FormClosed; control
			// registration waits for Load.
			InitializeComponent();
		}

		/// <summary>
		/// フォーム上の全コントロール
		/// </summary>
		public ICollection AllControls {
			get {
				// Returns the live value collection of the name table, so iteration order is the
				// Hashtable's and not the tab order.
				return _all_controls.Values;
			}
		}

		/// <summary>
		/// コンポーネント毎のTABキー制御の実装
		/// </summary>
		/// <param name="newCtrl">登録対象のコントロール</param>
		/// <param name="prefix">TABIndexの接頭辞</param>
        private void registTabIndexControl(Control newCtrl, string prefix)
        {
            // Only these input types take part in tab ordering; labels, buttons and panels are
            // left out here.
            if (newCtrl is BaseTextBox || 
                newCtrl is BaseDateTime || 
                newCtrl is BaseGrid || 
                newCtrl is ComboBox || 
                newCtrl is CheckBox || 
                newCtrl is RadioButton)
            {
                //
                // いずれかの対象の場合は次の処理へ
                //
            }
            else
            {
                //
                // 対象外の場合は処理終了
                //
                return;
            }

            // Controls skipped by TAB are also left out of both focus lists.
            if (!newCtrl.TabStop)
            {
                //
                // TabStopがfalseの場合は処理終了
                //
                return;
            }

            //
            // タブインデックス用リストへの登録
            //
            int iTabIndex = newCtrl.TabIndex;
            // On a repeated TabIndex the first registered control keeps the slot; for example, two
            // text boxes with TabIndex 5 in different panels leave only the one met first.
            if (!tabIndexList.ContainsKey(iTabIndex))
            {
                //
                // 重複していない場合は登録(重複時はTABINDEXは初回インスタンスを使用)
                //
                tabIndexList.Add(iTabIndex, newCtrl);
            }

            //
            // Entryタブインデックス用リストへの登録
            //
            try
            {
                // Only text boxes go into the entry list, which is what getPrevField searches.
                if (newCtrl is BaseTextBox)
                {
                    // For a text box with TabIndex 3 named txtName inside a container with
                    // TabIndex 2, the key is "00002-00003:txtName"; zero padding keeps the string
                    // order equal to the numeric order.
                    String sIndex = prefix + iTabIndex.ToString("00000") + ":" + newCtrl.Name;
                    // SortedList.Add throws on a repeated key; the empty catch drops that control
                    // from the entry list only.
                    entryTabIndexList.Add(sIndex, newCtrl);
                }
            }
            catch
            {
                //
                // 登録できない場合はスキップ
                //
            }
        }

        /// <summary>
        /// コンポーネント毎のTABキー制御の実装
        /// </summary>
        /// <param name="cCol">TABINDEXリストの生成対象のコントロールコレクション</param>
        /// <param name="prefix">TABIndexの接頭辞</param>
        private void registControls(Control.ControlCollection cCol, String prefix)
        {
            // Walks the tree depth first, registering names and tab entries as it goes.
            foreach (Object cItem in cCol)
            {
                if (cItem is System.Windows.Forms.Control)
                {
                    //
                    // ControlがForm上にあるすべてのコントロールのためCollectionに追加する
                    // ※対象外コントロールも含むため、判断はGetフックにて行う
                    //
                    Control sItem = (Control)cItem;
                    // Unnamed controls are not put in the name table but are still walked, so
                    // their named children are found.
                    if (!String.Empty.Equals(sItem.Name))
                    {
                        if (!this._all_controls.ContainsKey(sItem.Name))
                        {
                            this._all_controls.Add(sItem.Name, sItem);
                        }
                    }

                    //
                    // コントロール別にTABINDEXの制御・設定を行う
                    //
                    if (cItem is BaseGrid)
                    {
                        registTabIndexControl(sItem, prefix);
                    }
                    else if (sItem.HasChildren)
                    {
                        // The child prefix appends this container's padded TabIndex and "-", so a
                        // panel with TabIndex 2 gives its children the prefix "00002-".
                        registControls(sItem.Controls, prefix + sItem.TabIndex.ToString("00000") + "-");
                    }
                    else
                    {
                        // Leaf controls without a name take no part in tab ordering.
                        if (!String.Empty.Equals(sItem.Name))
                        {
                            registTabIndexControl(sItem, prefix);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// グリッドとコンボボックスの初期化を実行する
        /// </summary>
        private void initControls()
        {
            // Runs after registration so every grid and combo box found in the tree is initialized
            // once per Load.
            foreach (Object ctrl in AllControls)
            {
                if (ctrl is BaseGrid)
                {
                    BaseGrid grd = (BaseGrid)ctrl;
                    grd.initControl();
                }
                else if (ctrl is BaseComboBox)
                {
                    BaseComboBox cmb = (BaseComboBox)ctrl;
                    cmb.initControl();
                }
            }
        }

		/// <summary>
		/// 指定したオブジェクトのControlを取得する（派生クラスでも使用するためpublic）
		/// </summary>
		/// <param name="objectId"></param>
		/// <returns>指定したオブジェクトのControl</returns>
		public Control getControl(String objectId) {
			// Unknown names return null instead of throwing; the function-key handler relies on
			// this for missing buttons.
			if (this._all_controls.ContainsKey(objectId)) {
				return (Control)this._all_controls[objectId];
			}else {
				return null;
			}
		}

		/// <summary>
		/// 入力項目値変更通知(フラグ設定)
		/// </summary>
		/// <param name="chgFlg">変更フラグ</param>
		public void inputChanged(bool chgFlg)
		{
			// Recomputes the title each time so the change marker appears or disappears with the
			// flag.
			this.ChangeFlg = chgFlg;
			this.setTitle();
		}

		/// <summary>
		/// タイトルの設定(変更フラグが操作された時に使用)
		/// </summary>
		private void setTitle() {
			// The first call captures the current Text as the base title; later calls build from
			// it so markers are not appended twice.
			if (orgTitle == null) {
				orgTitle = this.Text;
			}

            String changeMessage = "(変更)";

            // A non-empty global setting replaces the default change marker text.
            if (!GlobalInf.changedtitledisp.Equals("")) {
                changeMessage = GlobalInf.changedtitledisp;
            }

            // データベースへの接続情報を表示する場合の処理
            if (GlobalInf.formviewdb) {
                // With base title "受注", formviewid on, Name "FrmOrder" and ShowChange and
                // ChangeFlg both true, the result is "受注【FrmOrder】(変更)"; with formviewdb on, the
                // connection text is placed in front.
                this.Text = GlobalInf.dbconninfo + orgTitle + (GlobalInf.formviewid ? "【" + this.Name + "】" : "")
                            + (ShowChange && ChangeFlg ? changeMessage : "");
            }else {
                this.Text = orgTitle + (GlobalInf.formviewid ? "【" + this.Name + "】" : "")
                            + (ShowChange && ChangeFlg ? changeMessage : "");
            }
		}

		/// <summary>
		/// タイトルを明示的に設定するメソッド
		/// </summary>
		/// <param name="sValue">タイトルの文字列</param>
		public void setFormTitle(string sValue) {
			// Replacing orgTitle makes later setTitle calls build from this text instead of the
			// captured one.
			orgTitle = sValue;
			setTitle();
		}

		/// <summary>
		/// フォームのロード処理(INIファイルからの初期化、タブインデックスの調整)
		/// </summary>
		/// <param name="sender">event発生元</param>
		/// <param name="e">イベント文固有の情報</param>
		private void BaseForm_Load(object sender, System.EventArgs e) {
			// In the designer no registration or configuration takes place.
			if (DesignMode) {
				System.Diagnostics.Debug.WriteLine("BaseForm_Load");
				return;
			}
			// Any failure in the steps below is shown through parseError; whatever ran before the
			// failure remains in effect.
			try {
                // キーの制御を行うため True
				KeyPreview = true;

				// サイズ変更禁止モードがONならWindowの枠を修正し、かつ最大化ボタンを使用禁止
				if (GlobalInf.formfixedmode) {
					// A failure while changing the border is ignored so loading continues.
					try {
						FormBorderStyle  = FormBorderStyle.Fixed3D;
						MaximizeBox = false;
					}catch {
					}
				}
				// アイコンの指定を取得
				String iconPath = ConfigUtil.getAppConfig("iconPath");
				// The icon changes only when a path is configured and the file exists.
				if (!iconPath.Equals("")) {
					if (System.IO.File.Exists(iconPath)) {
						Icon = new Icon(iconPath);
					}
				}

				// Form内にあるすべてのコントロールをCollectionに登録する
                this._all_controls = new Hashtable();

				// タブインデックス用デリゲートリスト
				tabIndexList = new SortedList();

                // Entry専用タブインデックス用リスト
                entryTabIndexList = new SortedList();
				// The three tables are created just before this walk; from here on the by-name
				// methods work.
				registControls(this.Controls, "");

				// コントロールの初期化を行う
				initControls();

				// Monitor placement at Load is applied only to non-modal forms; modal forms are
				// placed by the ShowDialog wrappers instead.
				if (GlobalInf.multimonitorControl) {
					// モダルモードでない場合のみ処理を行う
					if (!this.Modal) {
						setMonitor(false);
					}
				}

				// フォーム名をIDとしたユーザ定義タイトルが取得できた場合は、タイトルに設定
				string overTitle = StringUtil.getPrgTitle(this.Name);
				// A configured title for this form's Name replaces the design-time title as the
				// base that setTitle builds from.
				if (overTitle != null) {
					// 代替タイトル設定
					overrideTitle = overTitle;
					// タイトルバー設定
					orgTitle = overrideTitle;
				}

				// タイトルバーに『全般』の『表示文字列』＋各Form毎の設定を表示させる。
				setTitle();

			}catch(Exception e1) {
				// Reports the exception through the common message path instead of failing the
				// Load event.
				this.parseError(e1);
			}
		}

		/// <summary>
		/// 代替タイトルの取得
		/// </summary>
		/// <returns>代替タイトル</returns>
		public string getOverrideTitle() {
			// Null unless Load found a configured title for this form.
			return overrideTitle;
		}
		/// <summary>
		/// モニター補正を行うshowDialogオーバーライド
		/// </summary>
		/// <param name="owner">親Form</param>
		/// <returns>結果</returns>
		public new DialogResult ShowDialog(IWin32Window owner) {
			// Form表示位置の調整指定が有効化されている場合
			if (GlobalInf.multimonitorControl) {
				// モニター補正のみ実行
				setMonitor(true);
			}
			// Declared with new rather than override, so this placement only happens when the call
			// is made through a BaseForm-typed reference.
			return base.ShowDialog(owner);
		}
		/// <summary>
		/// モニター補正を行うshowDialogオーバーライド
		/// </summary>
		/// <returns>結果</returns>
		public new DialogResult ShowDialog() {
			// Form表示位置の調整指定が有効化されている場合
			if (GlobalInf.multimonitorControl) {
				// モニター補正のみ実行
				setMonitor(true);
			}
			return base.ShowDialog();
		}

		/// <summary>
		/// Formを指定したモニターの中央に設定する
		/// </summary>
		/// <param name="s"></param>
		private void centeringWindow(Screen s) {
			// 引数により渡されたモニターの左上から表示する
			int myX = s.Bounds.X;
			// Starts from the screen's top-left corner and moves inward by half the spare
			// working-area space; on a 1920-wide working area an 800-wide form gets X = Bounds.X +
			// 560, while a form at least as wide stays at the left edge.
			int myY = s.Bounds.Y;

			// 小さいWindowの場合は、無駄に広い余白を表示しないためにモニター中央に補正
			if (Width < s.WorkingArea.Width) {
				myX += (s.WorkingArea.Width - this.Width) / 2;
			}
			if (Height < s.WorkingArea.Height) {
				myY += (s.WorkingArea.Height - this.Height) / 2;
			}
			Point nextPos = new Point(myX, myY);
			// Manual start position is needed so Windows Forms keeps the computed Location when
			// the form is shown.
			StartPosition = FormStartPosition.Manual;
			this.Location = nextPos;
		}

		/// <summary>
		/// モニター移動を実行
		/// </summary>
		/// <param name="modalMode">モーダルモードの場合は、trueにより画面補正は行わない</param>
		private void setMonitor(bool modalMode) {
			try {
                // Repeats the global check so calls from any path return early when placement is
                // off.
                if (!GlobalInf.multimonitorControl) {
                    // Form表示位置の調整指定が無効化されている場合
                    // 処理を終了
                    return;
                }
				Screen setScreen;

				// モニターが1台の場合は現在のモニターの中央に表示
				if (Screen.AllScreens.Length < 2) {
					try {
						setScreen = Screen.FromControl(this);
						// モニター中央に表示
						centeringWindow(setScreen);
					}catch {
					}
					return;
				}

				String monitorLocation = "";

				// 強制移動先の確認を行う
				String keyInfo = this.Name.ToLower();
				// マシン情報も含んだワイルドカード方式(マシン単位に設定できる方式)
				String machine = System.Environment.MachineName.ToUpper();

				// The lookup key is the upper-case machine name and the lower-case form name, for
				// example "PC01:frmorder", so each machine can have its own placement.
				String monitorKey = machine + ":" + keyInfo;

				Hashtable monitorInfo = CodeUtil.getObject(CodeUtil.id_monitor_cd, monitorKey);

				if (monitorInfo != null) {
					monitorLocation = monitorInfo[CodeUtil.id_monitor_config].ToString();
				}

				int n = 0;
				if (!String.IsNullOrEmpty(monitorLocation)) {
					// A non-numeric setting makes Parse throw; the outer catch swallows it and the
					// form stays where it was.
					n = Int32.Parse(monitorLocation);
				}

				// 表示位置の設定がされていた場合
				if (n > 0) {
					// The setting is 1-based: 1 means the first entry of AllScreens. A number past
					// the screen count throws and is swallowed the same way.
					setScreen = Screen.AllScreens[n - 1];

					// ディスプレイの中央に表示
					centeringWindow(setScreen);
				}else {
					// モーダルモードの場合は以下の処理はスキップ
					if (modalMode) {
						// モーダルモードの場合は何もしない
						return;
					}

					// 現在のモニターを取得
					setScreen = Screen.FromControl(this);

					// 現在のディスプレイの中央に表示する
					centeringWindow(setScreen);
				}
			}catch {
			}
		}

		#region トラブル対応 (障害対応-202012-01)
		/// <summary>
		/// エラー発生時の診断情報ログ出力を行う表示
		/// </summary>
		public void parseError(Exception ex) {
			// Formats the exception with ExceptionUtil and shows it under the common error message
			// id.
			MessageUtil.showMessage("HMSVCOMN_99", new String[] { ExceptionUtil.parseError(ex) });
		}
		#endregion

		#region 全Component操作(障害対応-20101220)
		/// <summary>
		/// Componentにロックされたものを除いて初期化処理
		/// </summary>
		public void clearAll() {
			// Clears each registered control except those in StaticMode; combo boxes are cleared
			// through setObjectString so their dependent children are reset too.
			IEnumerator etr = AllControls.GetEnumerator();
			while (etr.MoveNext()) {
				Control objCtrl = (Control)etr.Current;

				if (objCtrl is BaseTextBox) {
					// 移送保護モードの場合は対象外
					BaseTextBox ctrl = (BaseTextBox)objCtrl;
					if (ctrl.StaticMode) continue;
				}else if (objCtrl is BaseComboBox) {
					// 移送保護モードの場合は対象外
					BaseComboBox ctrl = (BaseComboBox)objCtrl;
					if (ctrl.StaticMode) continue;
					setObjectString(objCtrl.Name, "");
					continue;
				}else if (objCtrl is BaseGrid) {
					// 移送保護モードの場合は対象外
					BaseGrid ctrl = (BaseGrid)objCtrl;
					if (ctrl.StaticMode) continue;
				}
				ControlUtil.clearValue(objCtrl);
			}
		}
		/// <summary>
		/// Componentにロックされたものを除いて初期化処理
		/// </summary>
		/// <param name="sGroupId">グループID</param>
		public void clearGroup(String sGroupId) {
			IEnumerator etr = AllControls.GetEnumerator();
			while (etr.MoveNext()) {
				// Only controls implementing IBaseControl carry a group id; others are skipped.
				if (!(etr.Current is IBaseControl)) continue;

				Control objCtrl = (Control)etr.Current;
				IBaseControl aCtrl = (IBaseControl)etr.Current;

				// Matching is exact and case-sensitive; combo boxes again go through
				// setObjectString so dependents are reset.
				if (sGroupId.Equals(aCtrl.GroupId)) {
					if (objCtrl is BaseComboBox) {
						setObjectString(objCtrl.Name, "");
					}else {
						ControlUtil.clearValue(objCtrl);
					}
				}
			}
		}

		/// <summary>
		/// 入力支援グループのロック
		/// </summary>
		/// <param name="sGroupId">グループID</param>
		/// <param name="isEnabled">ロックの際はfalse</param>
		public void lockGroup(String sGroupId, bool isEnabled) {
			// isEnabled is passed straight to Enabled, so false locks each control of the group.
			IEnumerator etr = AllControls.GetEnumerator();
			while (etr.MoveNext()) {
				if (!(etr.Current is IBaseControl)) continue;

				Control objCtrl = (Control)etr.Current;
				IBaseControl aCtrl = (IBaseControl)etr.Current;

				if (sGroupId.Equals(aCtrl.GroupId)) {
					if (objCtrl is BaseTextBox) {
						((BaseTextBox)objCtrl).Enabled = isEnabled;
					}else {
						objCtrl.Enabled = isEnabled;
					}
				}
			}
		}

		/// <summary>
		/// 入力支援グループの表示／非表示の設定
		/// </summary>
		/// <param name="sGroupId">グループID</param>
		/// <param name="isVisible">不可視の場合はfalse</param>
		public void showGroup(String sGroupId, bool isVisible) {
			// Same group matching as lockGroup, setting Visible instead.
			IEnumerator etr = AllControls.GetEnumerator();
			while (etr.MoveNext()) {
				if (!(etr.Current is IBaseControl)) continue;

				Control objCtrl = (Control)etr.Current;
				IBaseControl aCtrl = (IBaseControl)etr.Current;

				if (sGroupId.Equals(aCtrl.GroupId)) {
					if (objCtrl is BaseTextBox) {
						((BaseTextBox)objCtrl).Visible = isVisible;
					}else {
						objCtrl.Visible = isVisible;
					}
				}
			}
		}

		/// <summary>
		/// すべての操作対象のロック可否を設定する
		/// </summary>
		/// <param name="lockFlg">ロックする場合はtrueを設定</param>
		/// <param name="excepts">例外ArrayList(String)</param>
		public void setAllReadOnly(bool lockFlg, ArrayList excepts) {
			// Applies ControlUtil.setReadOnly to every registered control except the names listed
			// in excepts; a null list exempts nothing.
			IEnumerator etr = AllControls.GetEnumerator();
			while (etr.MoveNext()) {
				Control cItem = (Control)etr.Current;
				if (excepts != null) {
					if (excepts.Contains(cItem.Name)) continue;
				}
				ControlUtil.setReadOnly(cItem, lockFlg);
			}
		}
		#endregion

		/// <summary>
		/// 指定したオブジェクトにフォーカスをあてる処理を行う
		/// </summary>
		/// <param name="objectId">対象オブジェクトID</param>
		public void focusObject(String objectId) {
			// Focuses without clearing the text box's saved value.
			focusObject(objectId, false);
		}
		/// <summary>
		/// 指定したオブジェクトにリセットを行いフォーカスをあてる処理を行う
		/// </summary>
		/// <param name="objectId">対象オブジェクトID</param>
		/// <param name="resetFlg">リセットを実行する場合はtrue</param>
		public void focusObject(String objectId, bool resetFlg) {
			// Unknown ids are ignored. The saved value is cleared only after focusing, and only
			// for text boxes.
			if (this._all_controls.ContainsKey(objectId)) {
				Control ctrl = (Control)this._all_controls[objectId];

				ctrl.Focus();
				if (resetFlg) {
					// 【重要】BaseTextBoxのみ対象
					if (ctrl is BaseTextBox) {
						((BaseTextBox)ctrl).clearSaveValue();
					}
				}
			}
		}

        /// <summary>
        /// 指定したオブジェクトが持つ変更前の値を返却する
        /// </summary>
        /// <param name="objectId">オブジェクトID</param>
        /// <returns>オブジェクトの値</returns>
        public String getObjectUniqueString(String objectId) {
            // Goes through ControlUtil.getUniqueString; an unknown id gives an empty string.
            String sRet = String.Empty;
            if (this._all_controls.ContainsKey(objectId)) {
                Control ctrl = (Control)this._all_controls[objectId];
                sRet = ControlUtil.getUniqueString(ctrl);
            }
            return sRet;
        }

		/// <summary>
		/// 指定したオブジェクトが持つ文字列を返却する
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <returns>オブジェクトの値</returns>
		public String getObjectString(String objectId) {
			// An unknown id gives an empty string, which checkNeed and validatedObject treat as
			// not entered.
			String sRet = String.Empty;
			if (this._all_controls.ContainsKey(objectId)) {
				Control ctrl = (Control)this._all_controls[objectId];
				sRet = ControlUtil.getString(ctrl);
			}
			return sRet;
		}

		/// <summary>
		/// 指定したオブジェクトにSetValueをセットする
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="setValue">セットする値</param>
		public void setObjectString(String objectId, String setValue){
			// Every value write in this class goes through here so that controls depending on this
			// one are reset by bindChildren.
			if (this._all_controls.ContainsKey(objectId)) {
				Control ctrl = (Control)this._all_controls[objectId];

				// 情報設定前の稼働確認
				if (GlobalInf.bindChildrenChangeOnly) {
					// フィールド値設定前の情報を取得
					String oldString = ControlUtil.getString(ctrl);

					// フィールド値を設定
					ControlUtil.setString(ctrl, setValue);

					// With bindChildrenChangeOnly on, children are reset only when the text
					// actually changed; writing the same value again leaves them alone.
					if (!setValue.Equals(oldString)) {
						// 子要素のフィールド初期値を設定
						bindChildren(ctrl);
					}
				}else {
					// フィールド値を設定
					ControlUtil.setString(ctrl, setValue);

					// 子要素のフィールド初期値を設定
					bindChildren(ctrl);
				}
			}
		}
		/// <summary>
		/// 指定したオブジェクトのタイトルを設定する
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="setValue">セットする値</param>
		public void setObjectTitle(String objectId, String setValue){
			if (this._all_controls.ContainsKey(objectId)) {
				Control ctrl = (Control)this._all_controls[objectId];
				// Sets the control's caption through ControlUtil; unknown ids are ignored.
				ControlUtil.setTitle(ctrl, setValue);
			}
		}

		/// <summary>
		/// Bind属性を設定する
		/// </summary>
		/// <param name="colInfo">対象Bind属性</param>
		private void setObjectAttr(BindColumn colInfo) {
			// Applies the configured attributes of one column to the control of the same name;
			// columns without a control are skipped.
			if (this._all_controls.ContainsKey(colInfo.colId)) {
				Control ctrl = (Control)this._all_controls[colInfo.colId];
				ControlUtil.setAttribute(ctrl, colInfo);
			}
		}

		/// <summary>
		/// 指定したオブジェクトの表示／非表示を設定する
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="isVisible">表示する場合はtrue</param>
		public void showObject(String objectId, bool isVisible){
            if (this._all_controls.ContainsKey(objectId)) {
                Control ctrl = (Control)this._all_controls[objectId];
				// Unknown ids are ignored.
				ctrl.Visible = isVisible;
			}
        }

		/// <summary>
		/// 指定したオブジェクトのロック／非ロックを設定する
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="isEnabled">ロックする場合はfalse</param>
		public void lockObject(String objectId, bool isEnabled){
			if (this._all_controls.ContainsKey(objectId)) {
				Control ctrl = (Control)this._all_controls[objectId];

                // The text box case goes through the BaseTextBox type, so a member it declares
                // with new is used instead of Control.Enabled.
                if (ctrl is BaseTextBox) {
				    ((BaseTextBox)ctrl).Enabled = isEnabled;
			    }else {
				    ctrl.Enabled = isEnabled;
                }
			}
		}

        /// <summary>
        /// 指定したオブジェクトのロック状態を返却する
        /// </summary>
        /// <param name="objectId">オブジェクトID</param>
        /// <returns>Trueの場合はロック状態</returns>
        public bool getObjectLocked(String objectId) {
            // 稼働フラグを初期設定(ロックされていない状態)
            bool isLocked = false;

            // オブジェクト確認
            if (this._all_controls.ContainsKey(objectId)) {
                // An unknown id reports false, the same as an unlocked control.
                Control ctrl = (Control)this._all_controls[objectId];
                if (ctrl is BaseTextBox) {
                    isLocked = !((BaseTextBox)ctrl).Enabled;
                }else {
                    isLocked = !ctrl.Enabled;
                }
            }
            return isLocked;
        }

        /// <summary>
        /// 指定したオブジェクトの可視状態を返却する
        /// </summary>
        /// <param name="objectId">オブジェクトID</param>
        /// <returns>Trueの場合は表示状態</returns>
        public bool getObjectVisible(String objectId) {
            // 稼働フラグを初期設定(不可視の状態)
            bool isVisible = false;

            // オブジェクト確認
            if (this._all_controls.ContainsKey(objectId)) {
                // An unknown id reports false, so checkNeed with hideInclude false skips fields
                // that are not on the form.
                Control ctrl = (Control)this._all_controls[objectId];
                if (ctrl is BaseTextBox) {
                    isVisible = ((BaseTextBox)ctrl).Visible;
                } else {
                    isVisible = ctrl.Visible;
                }
            }
            return isVisible;
        }

        #region INIファイル設定
        /// <summary>
        /// INIファイルの設定を行います
        /// </summary>
        public void configure() {
			// Reads the shared "Attr" section and this form's "Form" section, keyed by the form's
			// Name; each BindColumn combines both.
			SortedList global = ConfigUtil.getGlobalConfig("Attr");
			SortedList param = ConfigUtil.getFormConfig(this.Name, "Form");

			if (param.ContainsKey("_table")) {
				this.bindTable = (String)param["_table"];
			}
			if (param.ContainsKey("_columns")) {
				// A missing list becomes an empty array, so later loops over it do nothing instead
				// of failing on null.
				this.colIds = ((String)param["_columns"]).Split(",".ToCharArray());
			}else {
				this.colIds = new String[0];
			}
			if (param.ContainsKey("_keys")) {
				this.keyIds = ((String)param["_keys"]).Split(",".ToCharArray());
			}else {
				this.keyIds = new String[0];
			}
            if (param.ContainsKey("_entries")) {
                this.entryIds = ((String)param["_entries"]).Split(",".ToCharArray());
            } else {
                this.entryIds = new String[0];
            }

            // A list copy of keyIds, used for Contains checks; it stays null until configure runs,
            // which validatedObject and isFieldInKeys check for.
            this.keyList = new ArrayList();
            foreach (String key in keyIds) {
                this.keyList.Add(key);
            }
			if (param.ContainsKey("_needs")) {
				this.needIds = ((String)param["_needs"]).Split(",".ToCharArray());
			}else {
				this.needIds = new String[0];
			}
            
			// Each column's attributes are applied to its control immediately, so configure must
			// follow Load.
			foreach (String id in colIds) {
				BindColumn colInfo = new BindColumn();
				colInfo.setParams(id, param, global);
				setObjectAttr(colInfo);

				this.colMap.Add(id, colInfo);
			}

			// イベントの設定
			foreach (String key in param.Keys) {
				// A setting "event.X=a,b" stores ["a","b"] under event id X.
				if (key.IndexOf("event.") != 0) continue;

				String eventId = key.Substring("event.".Length);
				eventMap.Add(eventId, ((String)param[key]).Split(",".ToCharArray()));
			}

			// Keyコードの対応づけ
			foreach (String key in param.Keys) {
				// "handle.txtCode=ev1,ev2" appends ev1 and ev2 to the list for control txtCode, to
				// be run by checkEvent in that order.
				if (key.IndexOf("handle.") != 0) continue;

				String idStr = key.Substring("handle.".Length);
				if (!handleMap.ContainsKey(idStr)) {
					handleMap.Add(idStr, new ArrayList());
				}
				ArrayList collect = (ArrayList)handleMap[idStr];
				String[] eventAry = ((String)param[key]).Split(',');
				foreach (String eventId in eventAry) {
					collect.Add(eventId);
				}
			}

            //
            // DB初期値情報の設定
            //

            if (this.bindTable != null) {
                // defValues is created only when a table is bound; insertBind and updateBind
                // enumerate it, so they need a configured "_table".
                defValues = new Hashtable();
                SortedList bindConf = ConfigUtil.getDbConfig(this.bindTable);
				// When the table has no database configuration, a message is shown and defValues
				// stays empty while saveAutoList stays null.
				if (bindConf == null) {
					// 未登録の場合はエラー通知を行う(以降は処理を行わない)
					MessageUtil.showMessage("HMSVDEBG_01", new String[] { bindTable });
				}else {
					// A configured table is expected to have a "_need" entry; its ids are trimmed
					// before use.
					String[] cols = ((String)bindConf["_need"]).Split(",".ToCharArray());

					foreach (String col in cols) {
						String colId = col.Trim();
						// Columns the form already binds are left out, so each column appears only
						// once in the generated SQL.
						if (colMap.ContainsKey(colId)) continue;
						defValues.Add(colId, (String)bindConf[colId]);
					}

					// _autoの設定のみ自動登録カラムに設定します
					saveAutoList = new ArrayList();
					if (bindConf.ContainsKey("_auto")) {
						// "_auto" limits which default columns updateBind refreshes; without it,
						// all "_need" columns are refreshed.
						saveAutoList.AddRange(((String)bindConf["_auto"]).Split(",".ToCharArray()));
					}else {
						saveAutoList.AddRange(cols);
					}
				}
            }
        }
        #endregion

		#region DB取得
		/// <summary>
		/// 指定したキーにて振り分ける条件を返却
		/// </summary>
		/// <returns></returns>
		private String getSqlWhere() {
			// For keys ["cd","seq"] with values "001" and "2" the result is " where cd = '001' and
			// seq = '2'". With no keys it returns an empty string and the statement carries no
			// where clause.
			String sql = String.Empty;

			bool first = true;
			foreach (String keyId in keyIds) {
				BindColumn colInfo = (BindColumn)colMap[keyId];
				if (!first) {
					sql += " and ";
				}else {
					sql += " where ";
					first = false;
				}

				String val = String.Empty;
				// "hide" columns take their value from the session variable named by fieldId;
				// other columns take it from the control of the same name.
				if ("hide".Equals(colInfo.colMode)) {
					val = getSessionVarString(colInfo.fieldId);
				}else {
					val = getObjectString(colInfo.colId);
				}

				val = toSqlLiteral(colInfo.colType, val);
				sql = sql + keyId + " = " + val;
			}
			return sql;
		}
		/// <summary>
		/// キーのデフォルト値を参照してデフォルトパラメータが正常に設定されているかを確認
		/// </summary>
		/// <param name="paramMap">パラメータMap(値がnull、もしくは空の場合は設定値不良と判断)</param>
		/// <returns>正常に生成されている可否</returns>
		public bool checkKeyParams(Hashtable paramMap) {
			// キー情報が取得できない場合
			if (paramMap == null) return false;

			// キーコードが取得できない場合(設定が不足の場合)
			foreach (String key in keyList) {
				// 実行パラメータのキーが存在しない場合
				if (!paramMap.ContainsKey(key)) return false;
				// 値が空の場合
				String val = (String)paramMap[key];
				// Missing keys and null or empty values both count as a bad parameter map.
				if (String.IsNullOrEmpty(val)) return false;
			}
			// 正常と判断
			return true;
		}
		/// <summary>
		/// 指定したキーのセッション変数を現在の値に設定する
		/// </summary>
		public void setKeys() {
			// Copies each key control's current text into the form's local session; keys with no
			// control are skipped.
			foreach (String keyId in keyList) {
				// キー毎にセットする
				if (!this._all_controls.ContainsKey(keyId)) continue;

				setSessionLocalString(keyId, getObjectString(keyId));
			}
		}

		/// <summary>
		/// 指定したキーにてデータを取得する
		/// </summary>
		public bool loadBind(BaseLogic logic) {
			// Selects only columns in "bind" mode, for example "select cd,name from tbl" followed
			// by the key where clause.
			String sql = "select ";

			bool first = true;
			foreach (String id in colIds) {
				BindColumn colInfo = (BindColumn)colMap[id];
				if (!"bind".Equals(colInfo.colMode)) continue;

				if (!first) {
					sql += ",";
				}else {
					first = false;
				}
				sql += id;
			}

			sql = sql + " from " + this.bindTable;
			sql += getSqlWhere();

			ArrayList data = logic.selectDb(sql);
			// With no row, false is returned and the controls are left unchanged; only the first
			// row is used.
			if (data.Count == 0) return false;

			Hashtable map = (Hashtable)data[0];

			foreach (String id in colIds) {
				BindColumn colInfo = (BindColumn)colMap[id];
				if (!"bind".Equals(colInfo.colMode)) continue;

				// キー情報の場合は対象外で継続
				if (keyList.Contains(id)) continue;

				// DbUtil.getDbString turns the raw column value into display text before it goes
				// through setObjectString, which also resets dependents.
				setObjectString(id, DbUtil.getDbString(map[id]));
			}
			return true;
		}

        /// <summary>
        /// キー生成
        /// </summary>
		/// <param name="logic">登録処理を呼び出し元のロジック層から取得</param>
        private bool createNewKey(BaseLogic logic) {
            // A key gets a generated value only when the table configuration has "_new.<key>"
            // naming a sequence; an empty name skips it.
            SortedList bindConf = ConfigUtil.getDbConfig(this.bindTable);
            foreach (String keyId in keyList) {
                String tgt = "_new." + keyId;
                if (!bindConf.ContainsKey(tgt)) continue;
                String seqName = (String)bindConf[tgt];
                if ("".Equals(seqName)) continue;
                // For key "cd" and sequence "seq_cd" this is "select nextval('seq_cd') as cd", so
                // the result column carries the key's name.
                String sql = "select nextval('" + seqName + "') as " + keyId;

                ArrayList data = logic.selectDb(sql);
                if (data.Count == 0) continue;
                Hashtable map = (Hashtable)data[0];

                // キー用のセッション変数に登録
                setSessionLocalString(keyId, map[keyId].ToString());
                // キー用表示項目に登録
                setObjectString(keyId, map[keyId].ToString());
            }

			// Key seqを生成した場合に通知
			EventArgs keyEvent = new EventArgs();
			OnKeyCreating(keyEvent);

			// Always reports success; keys without a sequence or without a returned row are simply
			// left as they were.
			return true;
        }

        /// <summary>
        /// 生成したキーをクリアする
        /// </summary>
        public void clearNewKey() {
            // Undoes createNewKey for the same "_new." keys by blanking both the session value and
            // the control.
            SortedList bindConf = ConfigUtil.getDbConfig(this.bindTable);
            foreach (String keyId in keyList) {
                String tgt = "_new." + keyId;
                if (!bindConf.ContainsKey(tgt)) continue;

                // キー用のセッション変数をクリア
                setSessionLocalString(keyId, "");
                // キー用表示項目をクリア
                setObjectString(keyId, "");
            }
        }

        public bool insertBind(BaseLogic logic) {
            // Keys are generated first so the values loop below reads the new key values.
            createNewKey(logic);

            String insert = "insert into " + this.bindTable + " (";
            bool first = true;
            // Every column except "none" mode is listed, then each default column; the values loop
            // walks the same two collections in the same order so names and values line up.
            foreach (String id in colIds) {
                BindColumn colInfo = (BindColumn)colMap[id];
                if ("none".Equals(colInfo.colMode)) continue;
                if (!first) {
                    insert += ",";
                }else {
                    first = false;
                }
                insert += id;
            }
            foreach (String key in defValues.Keys) {
                insert = insert + "," + key;
            }
            insert += ") values ";

            String values = insert + "(";
            first = true;
            foreach (String id in colIds) {
                BindColumn colInfo = (BindColumn)colMap[id];
                if ("none".Equals(colInfo.colMode)) continue;
                if (!first) {
                    values += ",";
                }else {
                    first = false;
                }
                String val = String.Empty;
                if ("hide".Equals(colInfo.colMode)) {
                    val = getSessionVarString(colInfo.fieldId);
                }else {
                    val = getObjectString(colInfo.colId);
                }

				// See toSqlLiteral: empty non-string values become null, all others are quoted and
				// passed through DbUtil.sqlString.
				val = toSqlLiteral(colInfo.colType, val);
                values += val;
            }
            foreach (String key in defValues.Keys) {
                // Default columns take their value from the session variable named in their
                // configuration.
                values = values + "," + getDbDefaultValue((String)defValues[key]);
            }
            values += ")";

            // The outcome comes only from executeDb; no row count is checked.
            if (!logic.executeDb(values)) {
                return false;
            }
            return true;
        }

        public bool updateBind(BaseLogic logic) {
            bool first = true;
            String update = "update " + this.bindTable + " set ";
            foreach (String id in colIds) {
                // Keys are not set here because they select the row in the where clause.
                if (keyList.Contains(id)) continue;
                BindColumn colInfo = (BindColumn)colMap[id];
                if ("none".Equals(colInfo.colMode)) continue;
                if (!first) {
                    update += ",";
                }else {
                    first = false;
                }
                String val = String.Empty;
                if ("hide".Equals(colInfo.colMode)) {
                    val = getSessionVarString(colInfo.fieldId);
                }else {
                    val = getObjectString(colInfo.colId);
                }

                val = toSqlLiteral(colInfo.colType, val);
                update = update + id + " = " + val;
            }

            foreach (String key in defValues.Keys) {
                // 自動登録指定が付いていない場合は、次項目へ移動
                if (!saveAutoList.Contains(key)) continue;
                update = update + "," + key + " = " + getDbDefaultValue((String)defValues[key]);
            }

            // The row is chosen by the current key values, so the key controls or session values
            // must hold the row loaded earlier.
            update += getSqlWhere();
            if (!logic.executeDb(update)) {
                return false;
            }
            return true;
        }
		/// <summary>
		/// 指定したキーのデータを削除する
		/// </summary>
		/// <param name="logic">SQLを実行する親(呼び出し元)のロジック層</param>
		/// <returns></returns>
		public bool deleteBind(BaseLogic logic) {
			// Deletes every row matching the current key values.
			String delete = "delete from " + this.bindTable;
			delete += getSqlWhere();
			if (!logic.executeDb(delete)) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// プレフィクスにて文字列か判定する
		/// </summary>
		/// <returns></returns>
		private bool isStringType(String sType) {
			// Type codes "s", "sc", "sr" and "b" count as string types; all other codes, including
			// null, do not.
			return "s".Equals(sType) || "sc".Equals(sType)|| "sr".Equals(sType)  || "b".Equals(sType);
		}

		/// <summary>
		/// 型に応じてSQLのリテラルを生成する(文字列以外で空の場合はnull)
		/// </summary>
		private String toSqlLiteral(String sType, String val) {
			// Type "n" with "" gives null; type "s" with "" gives ''; type "n" with "12" gives
			// '12', so numbers are quoted as well.
			if (!isStringType(sType) && String.IsNullOrEmpty(val)) {
				return "null";
			}
			return "'" + DbUtil.sqlString(val) + "'";
		}

        /// <summary>
        /// デフォルト値の取得
        /// </summary>
        public String getDbDefaultValue(String regValue) {
            // regValue must have at least two comma parts, type then session variable id;
            // "s,USER_ID" reads session variable USER_ID and quotes it as a string.
            String[] defAry = regValue.Split(new char[] { ',' });
            String retVal = getSessionVarString(defAry[1]);
            retVal = toSqlLiteral(defAry[0], retVal);
            return retVal;
        }

        /// <summary>
        /// 画面の活性非活性制御を行う
        /// </summary>
        public void lockControls(bool keyLock, bool isNew) {
			// Defaults isUpdateKeyLock to true.
			lockControls(keyLock, isNew, true);
		}

        /// <summary>
        /// 画面の活性非活性制御を行う
        /// </summary>
        public void lockControls(bool keyLock, bool isNew, bool isUpdateKeyLock) {
            // The second lockObject argument is Enabled. New record: bind-mode keys get keyLock
            // and other keys get its opposite. Existing record: keys get the opposite of keyLock,
            // or stay enabled when isUpdateKeyLock is false. Entry fields always get keyLock.
            foreach (String id in keyIds) {
				BindColumn colInfo = (BindColumn)colMap[id];
                if (isNew) {
					if ("bind".Equals(colInfo.colMode)) {
						lockObject(id, keyLock);
					}else {
						lockObject(id, !keyLock);
					}
                }else {
					if (isUpdateKeyLock) {
						lockObject(id, !keyLock);
					}else {
						lockObject(id, true);
					}
                }
            }

			foreach (String id in entryIds) {
				lockObject(id, keyLock);
			}
        }

		/// <summary>
		/// 親にBind項目を持つ場合に子孫項目を空値に再設定する
		/// </summary>
		/// <param name="parentItem">親項目</param>
        private void bindChildren(Control parentItem) {
			// Children are found by reference equality of ParentCode with the changed control.
			IEnumerator etr = AllControls.GetEnumerator();
			while (etr.MoveNext()) {
				Control cItem = (Control)etr.Current;
				if (cItem is BaseTextBox) {
					BaseTextBox childObject = (BaseTextBox)cItem;
					if (childObject.ParentCode != parentItem) continue;
					// Going through setObjectString repeats the reset down the chain, so
					// grandchildren of a text box are cleared too.
					setObjectString(childObject.Name, String.Empty);
					// Refreshes the linked name display after the code was blanked.
					if (childObject.NameObject != null) childObject.bindName();
				}else if (cItem is BaseComboBox) {
					BaseComboBox childObject = (BaseComboBox)cItem;
					if (childObject.ParentCode != parentItem) continue;
					String tmp = childObject.Value;
					// Combo children are blanked directly and their lists rebuilt; this path does
					// not go through bindChildren for the combo's own dependents.
					childObject.Value = String.Empty;
					childObject.refreshList();
				}
			}
        }

		/// <summary>
		/// 指定したオブジェクトがValidatedを実行したときの処理(キー値を更新)
		/// </summary>
		/// <param name="cItem">キー値が格納されるオブジェクト</param>
		public void validatedObject(Control cItem) {
			validatedObject(cItem, true);
		}
		/// <summary>
		/// 指定したオブジェクトがValidatedを実行したときの処理(キー値を更新)
		/// </summary>
		/// <param name="cItem">キー値が格納されるオブジェクト</param>
		/// <param name="setChangeFlg">変更フラグ更新の設定</param>
		public void validatedObject(Control cItem, bool setChangeFlg) {
			// 情報の更新が行われたら変更検知フラグをTrueにしてFormに通知する
			if ((!GlobalInf.manualchangemode && !this._manualChangeMode) && setChangeFlg) {
				this.inputChanged(true);
			}

			// 親の値に変更があった場合は、依存する子を初期化する
			bindChildren(cItem);

			// Keys以外の場合は終了
			if (keyList == null) return;
			if (!keyList.Contains(cItem.Name)) return;

			// キーが1つでも空の場合はスキップ
			foreach(String key in this.keyList){
				// Keys without a control are ignored; one empty key control stops the event. With
				// keys cd and seq, validating cd raises KeyValidated only once seq is filled as
				// well.
				if (!this._all_controls.ContainsKey(key)) continue;
				if (String.Empty.Equals(getObjectString(key))) return;
			}
			KeyValidatedEventArgs evt = new KeyValidatedEventArgs();
			// Message carries the name of the key control that triggered the event.
			evt.Message = cItem.Name;
			OnKeyValidated(evt);
		}

		/// <summary>
		/// 指定したオブジェクトがGotFocusを実行したときの処理(最後にフォーカスを受け取った項目をスタック)
		/// </summary>
		/// <param name="cItem">最後にフォーカスを受け取ったオブジェクト</param>
		public void setLastObject(Control cItem) {
			// Called from the controls' focus handling; searchObject uses the stored name.
			lastObjectId = cItem.Name;
		}

		/// <summary>
		/// 最後にGotFocusが実行されたときの処理対象を取得
		/// </summary>
		/// <returns></returns>
		public String getLastObject() {
			return lastObjectId;
		}

		/// <summary>
		/// 指定したオブジェクトがENTER,TABを押下した際のイベント呼び出し
		/// </summary>
		/// <param name="cItem">処理対象のオブジェクト</param>
		public void checkEvent(Control cItem) {
            // Runs the events configured by "handle.<control name>" in configuration order;
            // controls without a handle do nothing.
            String controlID = cItem.Name;
			if (handleMap.ContainsKey(controlID)) {
				ArrayList events = (ArrayList)handleMap[controlID];
				foreach(String eventId in events) {
					this.actionEvent(eventId);
				}
			}
		}

		/// <summary>
		/// フォーム単位のハンドルに対応するイベント呼び出し
		/// </summary>
		/// <param name="handleId">ハンドルID</param>
		public void checkFormEvent(String handleId) {
			// Form-level handles are stored with a leading underscore, so handle id X matches the
			// setting "handle._X".
			String keyId = "_" + handleId;
			if (handleMap.ContainsKey(keyId)) {
				ArrayList events = (ArrayList)handleMap[keyId];
				foreach(String eventId in events) {
					this.actionEvent(eventId);
				}
			}
		}

		/// <summary>
		/// 指定したイベントを実行する
		/// </summary>
		/// <param name="eventId">実行するイベントのID</param>
		public void actionEvent(String eventId) {
			// An unknown id shows an error message instead of throwing.
			if (!eventMap.ContainsKey(eventId)) {
				MessageUtil.showMessage("HMSVCOMN_99", new String[] { "未定義のイベント：" + eventId});
			}else {
				String[] evtAttr = (String[])eventMap[eventId];
				EventSystem.action(this, evtAttr);
			}
		}

		/// <summary>
		/// 入力フォーカスを受け取っているオブジェクトを取得する
		/// </summary>
		/// <returns>入力フォーカスを受け取っているオブジェクト</returns>
		public Control getActiveObject() {
			// Unwraps nested SplitContainers until a non-split control is reached; other
			// containers are returned as they are, and null when nothing has focus.
			Control actObj = ActiveControl;
			while (true) {
				if (actObj is SplitContainer) {
					actObj = ((SplitContainer) actObj).ActiveControl;
				}else {
					break;
				}
			}
			return actObj;
		}

        /// <summary>
        /// キーが押下した際のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発信元</param>
        /// <param name="e">イベントに付随する情報</param>
        private void BaseForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            // KeyPreview is set at Load so this handler sees keys before the focused control.
            try {
				// ENTER、上下キーをそれぞれTABキーとしてハンドル
				// そのままの場合はシステムで処理を実行
				if (
						// ENTERが押下された場合
						(e.KeyCode == Keys.Return) ||
						// GlobalInfのモード指定がカーソル対応モードの場合
						(GlobalInf.cursormovemode &&			// カーソル対応モードの場合
						!this._cursorMoveInvalid &&				// BaseFormの値が設定されていない場合
						!e.Shift &&								// SHIFTが押下されていない場合
						((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
						)
					) {
						// Enter always takes this branch; Up and Down take it only in cursor-move
						// mode, when the form has not opted out and Shift is not held.
						var baseCtrl = this.getActiveObject();
						if (baseCtrl != null) {
							if (baseCtrl is BaseGrid) {
								// Grids handle these keys themselves, so nothing is sent.
								return; // グリッド入力抑制(矢印キー方式)
							} else if (baseCtrl is BaseTextBox) {
								BaseTextBox textObject = (BaseTextBox)baseCtrl;
								// In a multiline text box, Enter and arrows keep their normal
								// meaning unless multilineblock is on; then Ctrl passes through
								// and otherwise the key press is suppressed before the TAB is
								// sent.
								if (textObject.Multiline) {
									// 複数行テキストの場合はENTERキー、Up、DownキーのTAB置き換えを無視
									if (GlobalInf.multilineblock) {
										if (e.Control) {
											return;	// Form単位のエンター処理に対応
										} else {
											e.SuppressKeyPress = true; // アラート音の抑制
										}
									} else {
										return;
									}
								}
								// Enterキーによる操作であることを記憶しておく(BaseForm単位で処理が違うことがあるため)
								textObject.EnterKeyFlg = true;
							} else if (baseCtrl is ComboBox && Type.GetType("Mono.Runtime") != null) {
								// Mono raises KeyDown twice for one key in a DropDown combo box;
								// handling it here keeps the second one from sending a second TAB.
								e.Handled = true;
							}
						}
						// Focus moves by synthesized keystrokes, so the usual Validating and Leave
						// events of the focused control run.
						if (e.KeyCode == Keys.Return) {
							// TAB変換
							SendKeys.Send("{TAB}");
						} else if (GlobalInf.cursormovemode) {
							// TAB変換(↓＝TAB) (↑＝Shift+TAB)
							if (e.KeyCode == Keys.Down) {
								SendKeys.Send("{TAB}");
							} else if (e.KeyCode == Keys.Up) {
								// "+{TAB}" is Shift+TAB in SendKeys notation, so Up moves to the
								// previous field.
								SendKeys.Send("+{TAB}");
							}
						}

				// ファンクションキーのマッピング(Shiftとの組み合わせの場合は別マップ)
				} else if (!e.Shift && keyClickTbl.ContainsKey(e.KeyCode)) {
					String button = (string)keyClickTbl[e.KeyCode];
					Control ctrl = this.getControl(button);

					// ボタンが存在するかを確認
					if (ctrl is Button) {
						Button btn = (Button)ctrl;
						// Enable=falseやVisible=falseの場合は処理を終了
						if (!btn.Enabled || !btn.Visible) return;
						// Focusing the button first makes the field being left validate; if that
						// validation cancels the move, Focused stays false and no click happens.
						e.Handled = true;
						btn.Focus();
						if (btn.Focused) {
							btn.PerformClick();
						}
					}
				} else if (e.Shift && keyShiftClickTbl.ContainsKey(e.KeyCode)) {
                    // Shifted function keys use the second table and the same focus-then-click
                    // rule.
                    String button = (string)keyShiftClickTbl[e.KeyCode];
                    Control ctrl = this.getControl(button);

                    // ボタンが存在するかを確認
                    if (ctrl is Button) {
                        Button btn = (Button)ctrl;
                        // Enable=falseやVisible=falseの場合は処理を終了
                        if (!btn.Enabled || !btn.Visible) return;
                        e.Handled = true;
                        btn.Focus();
                        // As with plain function keys, the click is not performed when
                        // validation of the field being left cancels the move.
                        if (btn.Focused) {
                            btn.PerformClick();
                        }
                    }
				} else if (e.KeyCode == Keys.D && e.Shift && e.Alt) {
					// キャッシュデータ等を初期化
					ConfigUtil.clearAll();
					CodeUtil.clearAll();
					MessageUtil.showMessage("HMSVCOMN_98", new String[] { "CONFIGをリセット"});
				}
			} catch (Exception exp) {
				// Errors in key handling are only logged, so a failing key press does not stop the
				// form.
				Logger.errorLog(exp);
			}
        }

		/// <summary>
		/// 指定したコントロールが入力必須設定の場合、入力されているかを問い合わせ
		/// </summary>
		/// <param name="targetIds">確認対象のコントロールID List(String)</param>
		/// <param name="hideInclude">非表示項目を扱う場合はTrue</param>
		/// <returns>未入力の場合はfalse</returns>
		public bool checkNeed(ICollection targetIds, bool hideInclude) {
			// Each id must be a configured column, since its BindColumn is read without a check.
			foreach(String colId in targetIds) {
				BindColumn colInfo = (BindColumn)colMap[colId];

				// With hideInclude false, hidden fields and ids without a control are skipped.
				bool isVisible = hideInclude || getObjectVisible(colInfo.colId);
				if (isVisible) {
					String objString = getObjectString(colInfo.colId);
					// Stops at the first empty field in list order, focuses it and names its
					// column title in the message.
					if (String.Empty.Equals(objString)) {
						focusObject(colInfo.colId);
						MessageUtil.showMessage("HMSVCOMN_03",new String[] { colInfo.colTitle });
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 指定したコントロールが入力必須設定の場合、入力されているかを問い合わせ
		/// </summary>
		/// <param name="targetIds">確認対象のコントロールID</param>
		/// <returns>未入力の場合はfalse</returns>
		public bool checkNeed(ICollection targetIds) {
			return checkNeed(targetIds, false);
		}

		/// <summary>
		/// 入力必須項目のチェックを行う
		/// </summary>
		/// <returns>未入力の場合はfalse</returns>
		public bool checkNeed() {
			// Checks the configured "_needs" list, skipping hidden fields.
			return checkNeed(needIds);
		}

		/// <summary>
		/// 文字列チェックを行う
		/// </summary>
		/// <returns>入力項目内に制限外の文字がある場合はfalse</returns>
		public bool checkInput(ICollection targetIds) {
			// Ids without a control or without column configuration are skipped.
			foreach(String colId in targetIds) {
				// Formに存在しないKeyを処理対象から除外
				if (!this._all_controls.ContainsKey(colId)) continue;
				if (!colMap.ContainsKey(colId)) continue;
				Control cItem = (Control)this._all_controls[colId];
				BindColumn colInfo = (BindColumn)colMap[colId];

				if (cItem is BaseTextBox) {
					BaseTextBox cText = (BaseTextBox)cItem;
					// Text boxes are checked only when visible, editable and enabled; date and
					// combo controls are always checked.
					if (cText.Visible && !cText.ReadOnly && cText.Enabled && !cText.checkInput()) {
						focusObject(colInfo.colId);
						MessageUtil.showMessage("HMSVCOMN_06",new String[] { colInfo.colTitle });
						return false;
					}
				}else if (cItem is BaseDateTime) {
					BaseDateTime cDate = (BaseDateTime)cItem;
					if (!cDate.checkInput()) {
						focusObject(colInfo.colId);
						MessageUtil.showMessage("HMSVCOMN_06",new String[] { colInfo.colTitle });
						return false;
					}
				}else if (cItem is BaseComboBox) {
					BaseComboBox cCombo = (BaseComboBox)cItem;
					if (!cCombo.checkInput()) {
						focusObject(colInfo.colId);
						MessageUtil.showMessage("HMSVCOMN_06",new String[] { colInfo.colTitle });
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 保存前にキーの項目が入力されているかを確認する
		/// </summary>
		/// <returns>入力済みの場合はtrue</returns>
		public bool checkSave() {
			// Required fields are checked before character rules, and only entry fields get the
			// character check on save.
			if (!checkNeed()) return false;
            if (!checkInput(entryIds)) return false;
			return true;
		}

		/// <summary>
		/// 検索前にキーの項目が入力されているかを確認する
		/// </summary>
		/// <returns>入力済みの場合はtrue</returns>
		public bool checkSearch() {
			// Same as checkSave, except every configured column gets the character check.
			if (!checkNeed()) return false;
			if (!checkInput(colIds)) return false;
			return true;
		}
		#endregion

		#region 入力項目受渡し
		/// <summary>
		/// 入力項目を保存する
		/// </summary>
		public void setInput() {
			// Copies every configured column's current text into the local session under the
			// column id.
			foreach (String keyId in colIds) {
				setSessionLocalString(keyId, getObjectString(keyId));
			}
		}
		#endregion

		#region Focus制御

		/// <summary>
		/// 1つ目の入力可能、かつタブインデックスの対象領域にフォーカスを移動する
		/// </summary>
		public void focusFirstObject() {
			// Walks in ascending TabIndex and focuses the first enabled, visible control; grids
			// must also be writable. If none qualifies, focus does not move.
			IEnumerator etr = tabIndexList.Values.GetEnumerator();
			while (etr.MoveNext()) {
				Control cItem = (Control)etr.Current;
				bool enabledStatus = cItem.Enabled;
				if (cItem is BaseTextBox) {
					enabledStatus = ((BaseTextBox)cItem).Enabled;
				}else if (cItem is BaseGrid) {
					BaseGrid grid = (BaseGrid)cItem;
					enabledStatus = grid.Enabled && !grid.ReadOnly;
				}
				if (!enabledStatus || !cItem.Visible) continue;
				cItem.Focus();
				break;
			}
		}
		/// <summary>
		/// 指定したタブインデックスより後ろの入力可能な項目にフォーカスを移動する
		/// </summary>
		/// <param name="iIndex"></param>
		public void focusNextObject(int iIndex) {
			foreach (DictionaryEntry entry in tabIndexList) {
				int entryKey = (int)entry.Key;
				// Only indexes strictly greater than iIndex count; for iIndex 5 the search starts
				// at 6 or above.
				if (!(entryKey > iIndex)) continue;

				Control cItem = (Control)entry.Value;
				bool enabledStatus = cItem.Enabled;
				if (cItem is BaseTextBox) {
					enabledStatus = ((BaseTextBox)cItem).Enabled;
				}else if (cItem is BaseGrid) {
					BaseGrid grid = (BaseGrid)cItem;
					enabledStatus = grid.Enabled && !grid.ReadOnly;
				}
				if (!enabledStatus || !cItem.Visible) continue;
				cItem.Focus();
				break;
			}
		}
		#endregion

		/// <summary>
		/// 項目検索要求時に、イベントを実行する
		/// </summary>
		/// <param name="cText">対象項目</param>
		public void createItemSearchEvent(BaseTextBox cText) {
            // Sends the text box name and its SearchId to ItemSearch subscribers.
            ItemSearchEventArgs evt = new ItemSearchEventArgs();
            evt.ObjectId = cText.Name;
            evt.SearchId = cText.SearchId;
            OnItemSearch(evt);
		}

		/// <summary>
		/// 項目検索要求時に、イベントを実行する
		/// </summary>
		/// <param name="cCombo">対象項目</param>
		public void createItemSearchEvent(BaseComboBox cCombo) {
			// Same for a combo box.
			ItemSearchEventArgs evt = new ItemSearchEventArgs();
			evt.ObjectId = cCombo.Name;
			evt.SearchId = cCombo.SearchId;
			OnItemSearch(evt);
		}

		/// <summary>
		/// 現在フォーカスしている項目にて検索要求を発生する
		/// </summary>
		public void searchObject() {
			// Searches from the last control that reported focus, not from the one that has focus
			// now.
			String objectId = lastObjectId;
			if (String.Empty.Equals(objectId)) return;
			if (!this._all_controls.ContainsKey(objectId)) return;
			Control ctrl = (Control)this._all_controls[objectId];

			if (ctrl is BaseTextBox) {
				BaseTextBox txt = (BaseTextBox)ctrl;
				// Disabled or read-only text boxes do not search. A SearchId raises ItemSearch;
				// otherwise a CodeKbn runs the text box's own code search.
				if (!txt.Enabled || txt.ReadOnly) return;
				if (!String.Empty.Equals(txt.SearchId)) {
					ctrl.Focus();
					createItemSearchEvent(txt);
				}else if (!String.Empty.Equals(txt.CodeKbn)) {
					ctrl.Focus();
					txt.searchCode();
				}
			}else if (ctrl is BaseGrid) {
				BaseGrid grid = (BaseGrid)ctrl;
				// Grids handle the search themselves.
				grid.searchObject();
			}
		}

        /// <summary>
        /// Stores a value in this form's local session; setKeys, createNewKey and setInput write
        /// through here.
        /// </summary>
        public void setSessionLocalString(string keyId, string setValue) {
            sessionObj.setLocal(keyId, setValue);
        }

        public void deleteSessionLocal(string keyId) {
            sessionObj.deleteLocal(keyId);
        }

        public Hashtable getSessionLocalMap() {
            return sessionObj.getLocalMap();
        }

        public String getSessionString(string keyId) {
            return sessionObj.getString(keyId);
        }

        /// <summary>
        /// セッション変数をGlobalから取得する方式に対応
        /// </summary>
        /// <param name="varId"></param>
        /// <returns></returns>
        public String getSessionVarString(string varId) {
            // Resolves a session variable by id; "hide" columns and default column values read
            // from it.
            return sessionObj.getVarString(varId);
        }

        /// <summary>
        /// ディスパッチイベントを発生させる
        /// </summary>
        /// <param name="paramAry">ディスパッチのパラメータ</param>
        public void doDispatch(String[] paramAry) {
			// Wraps the parameters in DispatchEventArgs and raises Dispatch.
			DispatchEventArgs evt = new DispatchEventArgs();
			evt.paramAry = paramAry;
			OnDispatch(evt);
        }

        /// <summary>
        /// データベースアクセス時に使用するプログラムIDを取得する
        /// </summary>
        /// <returns>プログラムID（FormID）</returns>
        public virtual String databaseProgramId() {
            // Derived forms can override this to give another program id; by default it is the
            // form's Name.
            return this.Name;
        }

        /// <summary>
        /// キーコードの中で最大のTABIndex値を取得する
        /// </summary>
        /// <returns></returns>
        public int getKeysMaxIndex() {
            // Returns the largest raw TabIndex among key controls that exist, or -1 when none
            // exists.
            int result = -1;
            foreach (string key in keyIds) {
                if (!this._all_controls.ContainsKey(key)) continue;
                Control ctrl = (Control)this._all_controls[key];

                if (result < ctrl.TabIndex) {
                    result = ctrl.TabIndex;
                }
            }
            return result;
        }

		/// <summary>
		/// 入力が必要でない項目(NoCheckFlg=trueの項目)にFocusが当たっているか
		/// </summary>
		/// <returns></returns>
		public bool isNoCheckState() {
			// True only when the focused control is a BaseButton with NoCheckFlg set; any
			// exception gives false.
			try {
				// Focusを持っている項目が存在しない場合はディフォールト動作
				var focusitem = this.ActiveControl;
				if (focusitem != null) {
					// ボタンの場合で項目チェック免除がTrueの場合
					if (focusitem is BaseButton) {
						BaseButton btn = (BaseButton)focusitem;
						if (btn.NoCheckFlg) {
							return true;
						}
					}
				}
			} catch {
				// エラーが発生した場合はディフォールト動作とする
				return false;
			}
			return false;
		}

        /// <summary>
        /// Each end field maps to the whole start/end pair, so checkRangeOperation can be called
        /// with any end field; Add throws if an end field is already registered.
        /// </summary>
        public void addRangePair(String[] sttItems, String[] endItems) {
            foreach (String endItem in endItems) {
                rangeMap.Add(endItem, new object[] { sttItems, endItems });
            }
        }

        /// <summary>
        /// Intended for an end field: when every end field is empty and any start field has a
        /// value, start values are copied into end fields by position.
        /// </summary>
        public void checkRangeOperation(String fieldId) {
            if (rangeMap.Count < 1) return;
            if (!rangeMap.ContainsKey(fieldId)) return;

            object[] srcAry = (Object[])rangeMap[fieldId];
            String[] sttItems = (String[])srcAry[0];
            String[] endItems = (String[])srcAry[1];

            // 終了項目の中に一件でも入力済みの項目がある場合は終了
            bool endFlg = false;
            // One filled end field stops the copy, so values the user entered are not overwritten.
            foreach (String endItem in endItems) {
                if (!String.IsNullOrEmpty(getObjectString(endItem))) {
                    endFlg = true;
                }
            }
            if (endFlg) return;

            // 開始項目がすべて空値の場合は終了
            bool sttFlg = false;
            foreach (String sttItem in sttItems) {
                if (!String.IsNullOrEmpty(getObjectString(sttItem))) {
                    sttFlg = true;
                }
            }

            if (!sttFlg) return;

            // Pairs by index: with start [dateFrom] and end [dateTo], dateTo gets dateFrom's text.
            // The end list must be at least as long as the start list.
            for (int sidx = 0; sidx < sttItems.Length; sidx++) {
                setObjectString(endItems[sidx], getObjectString(sttItems[sidx]));
            }
        }

        /// <summary>
        /// 指定した項目がKey登録されているか確認
        /// </summary>
        /// <param name="fieldId">確認対象の項目</param>
        /// <returns>Keysに登録されている場合はTrue</returns>
        public bool isFieldInKeys(String fieldId) {
            if (keyList != null) {
                // False before configure, when no key list exists yet.
                return keyList.Contains(fieldId);
            }
            return false;
        }

        /// <summary>
        /// 指定した項目が入力必須登録されているか確認
        /// </summary>
        /// <param name="fieldId">確認対象の項目</param>
        /// <returns>Needsに登録されている場合はTrue</returns>
        public bool isFieldInNeeds(String fieldId) {
            if (needIds != null) {
                // Checks the current need list, which removeNeed can shorten.
                return Array.IndexOf(needIds, fieldId) >= 0;
            }
            return false;
        }

        /// <summary>
        /// 項目の属性情報参照
        /// </summary>
        /// <param name="fieldId">参照する項目</param>
        /// <returns>設定されたBindColumn情報クラス</returns>
        public BindColumn getFieldInfo(String fieldId) {
            BindColumn ret = null;
            if (colMap.ContainsKey(fieldId)) {
                // Null for ids that are not configured columns.
                ret = (BindColumn)colMap[fieldId];
            }
            return ret;
        }
        /// <summary>
		/// 指定した項目のひとつ前の動作が有効なフィールドを取得する
		/// </summary>
		/// <param name="fieldId">指定する項目</param>
		/// <returns>対象項目</returns>
        public Control getPrevField(String fieldId) {
            // Null before Load, when the field has no entry, or when no earlier entry is enabled,
            // editable and visible.
            if (entryTabIndexList == null) {
                return null; 
            }
            Control ret = null;
            Control oCtrl = getControl(fieldId);
            if (oCtrl != null) {
                if (entryTabIndexList.ContainsValue(oCtrl)) {
                    // Moves backwards through entry order, skipping disabled, read-only and hidden
                    // text boxes.
                    int index = entryTabIndexList.IndexOfValue(oCtrl);
                    while (true) {
                        if (index - 1 < 0) break;
                        index--;
                        Control prevCtrl = (Control)entryTabIndexList.GetByIndex(index);
                        if (prevCtrl is BaseTextBox) {
                            BaseTextBox prevText = (BaseTextBox)prevCtrl;
                            if (prevText.Enabled && !prevText.ReadOnly && prevText.Visible) {
                                ret = prevCtrl;
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        public void setLastValidateObjectId(String fieldId) {
            // Holds a field id for other controls to read back with getLastValidateObjectId.
            lastValidateObjectId = fieldId;
        }

        public String getLastValidateObjectId() {
            return lastValidateObjectId;
        }


		#region 出力制御
		/// <summary>
		/// 画面(フォーム)を閉じたら、グリッドの列幅を保存する必要があるかチェック
		/// </summary>
		/// <param name="sender">呼び出し元</param>
		/// <param name="e">イベント引数</param>
		private void BaseForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e) {
			// When the form closes, each BaseGrid with SaveColumnSize on saves its column widths;
			// errors are logged only.
			try {
				// 子コンポーネントに対してループを実行
				foreach (Object ctrl in AllControls) {
					// サポート対象のグリッドでない場合は次へ
					if (!(ctrl is BaseGrid)) continue;
					BaseGrid grid = (BaseGrid)ctrl;
					// サイズ保存がFalseの場合は次へ
					if (!(grid.SaveColumnSize)) continue;
					grid.saveColSize();
				}

			} catch (Exception exp) {
				Logger.errorLog(exp);
			}
		}
		#endregion

		#region 列項目替え対応
		/// <summary>
		/// 切替先の情報にコピーする
		/// </summary>
		/// <param name="eventId">Event定義を切り替える先</param>
		/// <param name="srcEventId">eventId=xx,yy.. の場合に、切り替え元のEventID名称</param>
		public void changeEventConfig(String eventId, String srcEventId) {
			// Both ids then share one attribute array. If srcEventId is absent the entry becomes
			// null, and actionEvent then passes null on instead of showing the undefined-event
			// message.
			eventMap[eventId] = eventMap[srcEventId];
		}
		#endregion
		/// <summary>
		/// クラス作成時の設定した名称、もしくは指定した名称でIDを取得する
		/// </summary>
		/// <returns></returns>
		public String getCustomizedFormId() {
			// A non-empty CustomFormId takes priority over the form's Name.
			return (!String.IsNullOrEmpty(this.CustomFormId)) ? CustomFormId : this.Name;
		}
		/// <summary>
		/// 指定した名称の項目の入力必須を除外する
		/// </summary>
		/// <param name="fieldId"></param>
		/// <returns></returns>
		public bool removeNeed(String fieldId) {
			// 対象項目のインデックスを探す
			int keyIdx = Array.IndexOf(needIds, fieldId);
			// マッチしない場合は終了
			if (keyIdx < 0) return false;
			// 参照先の入力必須項目を作り直ししながら項目を削除
			String[] removeKeyIds = new String[needIds.Length - 1];
			// Builds a copy one shorter that keeps the other ids in order; removing "b" from
			// ["a","b","c"] gives ["a","c"]. needIds must be set by configure first.
			int count = 0;
			for (int i = 0; i < needIds.Length; i++) {
				// 項目が一致しない場合のみコピーする
				if (!needIds[i].Equals(fieldId)) {
					removeKeyIds[count++] = needIds[i];
				}
			}
			this.needIds = removeKeyIds;
			return true;
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true</param>
		protected override void Dispose(bool disposing) {
			// Disposes the designer container, then lets the base class release the window.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout and font, wires the FormClosed, Load and KeyDown handlers, which drive
		/// registration, key mapping and grid width saving.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(331, 284);
			this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Name = "BaseForm";
			this.Text = "Form1";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BaseForm_FormClosed);
			this.Load += new System.EventHandler(this.BaseForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseForm_KeyDown);
			this.ResumeLayout(false);
		}

        /// <summary>
        /// Delegate types for the four public events; KeyCreating takes plain EventArgs.
        /// </summary>
        public delegate void KeyCreatingEventHandler(object sender, EventArgs e);
        public delegate void KeyValidatedEventHandler(object sender, KeyValidatedEventArgs e);
        public delegate void ItemSearchEventHandler(object sender, ItemSearchEventArgs e);
		public delegate void DispatchEventHandler(object sender, DispatchEventArgs e);
	}
}
