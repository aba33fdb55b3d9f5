using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using ksp;

namespace torrelio
{
	/// <summary>
	/// 単純なデータ取得処理ロジック基底クラス
	/// </summary>
	public abstract class BaseSimpleLogic : BaseLogic
	{
		/// <summary>
		/// Every helper in this class goes through this form. A logic built with the parameterless
		/// constructor throws on first use unless a subclass sets or overrides thisForm.
		/// </summary>
		private BaseForm _thisForm = null; // BaseFormクラス

		/// <summary>
		/// ObjectProperity制御には、フォーム(継承クラス)を指定する必要有り
		/// </summary>
		protected virtual BaseForm thisForm
		{
			get { return _thisForm; }
			set { _thisForm = value; }
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public BaseSimpleLogic() : base()
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="_thisForm">継承クラスのthis(ObjectProperity制御にはフォーム(継承クラス)を指定する必要有り)</param>
		public BaseSimpleLogic(BaseForm _thisForm) : base()
		{
			this.thisForm = _thisForm;
		}

		#region 空シーケンス処理
		/// <summary>
		/// 空シーケンスを取得する
		/// </summary>
		/// <returns>空シーケンスに設定されている値(データ取得失敗時は空文字を返す)</returns>
		private string getSessionId()
		{
			string target_id = string.Empty;

			// Reads the next value of the database sequence seq_session_id. Each call advances the
			// sequence whether or not the value gets used.
			string sql = "select nextval('seq_session_id') as s_id";
			ArrayList list = selectDb(sql);
			// No row leaves the result as the empty string, and the caller gets no error.
			if (list.Count > 0)
			{
				Hashtable map = (Hashtable)list[0];
				target_id = map["s_id"].ToString();
			}
			return target_id;
		}

		/// <summary>
		/// 空シーケンスを取得し、「s_id」のローカル変数にセットする
		/// </summary>
		/// <remarks>
		/// データ取得失敗時も「s_id」のローカル変数にセットする(要注意)
		/// </remarks>
		public void createSession()
		{
			// The value is stored under s_id even when it is empty, so later scripts that read
			// s_id receive an empty id instead of failing.
			this.thisForm.setSessionLocalString("s_id", getSessionId());
		}
		#endregion

		#region Logicの基本処理
		/// <summary>
		/// 全てのグリッドを初期化する
		/// </summary>
		protected void initGrid()
		{
			foreach (Control control in thisForm.AllControls)
			{
				if (control is BaseGrid)
				{
					BaseGrid grid = (BaseGrid)control;
					grid.configure();
				}
			}
		}

		/// <summary>
		/// フォーム初期化
		/// </summary>
		public void init()
		{
			// Order matters: the form is configured first, then every BaseGrid among its controls.
			thisForm.configure();	// フォームの初期化
			initGrid();				// グリッドの初期化
		}

		/// <summary>
		/// 検索結果無しメッセージID
		/// </summary>
		protected virtual string searchNoRecMsgId
		{
			get { return "HMSVCOMN_05"; }
		}

		/// <summary>
		/// 検索前の論理・事前処理
		/// </summary>
		protected virtual bool prepareSearch()
		{
			return true;
		}

		/// <summary>
		/// 検索処理
		/// </summary>
		public bool search()
		{
			// Keys are read from the form before the hook runs, so prepareSearch overrides can see
			// them.
			this.thisForm.setKeys();
			// Override prepareSearch and return false to cancel the search with no message shown.
			if (!prepareSearch()) return false;
			
			// 検索SQLを実行してオブジェクトにセットする
			bool isRead = thisForm.loadBind(this);
			// If loadBind reports no data, the no-record message is shown and the "loaded" event
			// is not raised.
			if (!isRead)
			{
				// 対象データが存在しない場合は、異常表示
				MessageUtil.showMessage(searchNoRecMsgId);
				return false;
			}
			
			// Form-level "loaded" handlers run only after a successful load.
			checkFormEvent("loaded");
			return true;
		}

		/// <summary>
		/// 指定のイベントを起動
		/// </summary>
		/// <param name="eventId">指定のイベントID</param>
		public void checkFormEvent(string eventId)
		{
			thisForm.checkFormEvent(eventId);
		}

		/// <summary>
		/// 子孫を含む全てのBaseGridの検索
		/// </summary>
		/// <param name="isScriptMode">スクリプトから取得するか</param>
		/// <param name="isShowMessage">検索結果無しメッセージを表示するか</param>
		public bool searchGrids(bool isScriptMode, bool isShowMessage)
		{
			foreach (Control control in thisForm.AllControls)
			{
				if (control is BaseGrid)
				{
					BaseGrid grid = (BaseGrid)control;
					// StaticMode and RegistManualMode grids are left as they are and never
					// reloaded.
					if (grid.StaticMode) continue;
					if (grid.RegistManualMode) continue;

					// 検索SQLを実行してオブジェクトにセットする
					if (isScriptMode)
					{
						// スクリプトを異なる場合
						grid.loadScriptBind(this);
					}
					else
					{
						grid.loadBind(this);
					}
					// The grid's "loaded" event fires even when the load returned no rows.
					grid.checkAllEvent("loaded");
					//異常処理
					if (isShowMessage)
					{
						// With several grids, the no-record message can appear once for each empty
						// grid. The method still returns true.
						if (grid.RowCount < 1)
						{
							MessageUtil.showMessage(searchNoRecMsgId);
						}
					}
				}
			}
			// Always true: an empty result does not count as failure here.
			return true;
		}

		/// <summary>
		/// 基底用 データ検索処理の呼出し
		/// チェック有り
		/// </summary>
		public bool processSearch()
		{
			// 入力チェック
			if (!thisForm.checkNeed()) return false;

			// データ検索処理
			if (!search()) return false;

			// Both the required-field check and the search itself must pass. Either one failing
			// returns false.
			return true;
		}
		#endregion

		/// <summary>
		/// フォームのLABELに値を設定
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="sValue">設定値</param>
		public void setFieldTitle(string objectId, string sValue)
		{
			thisForm.setObjectTitle(objectId, sValue);
		}

		/// <summary>
		/// フォームの項目に値を設定(setObjectStringを呼び出す)
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="sValue">設定値</param>
		public void setFieldString(string objectId, string sValue)
		{
			thisForm.setObjectString(objectId, sValue);
		}

		/// <summary>
		/// フォームの項目からユニーク値を取得
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <returns>ユニーク値</returns>
		public string getFieldUniqueString(string objectId)
		{
			return thisForm.getObjectUniqueString(objectId);
		}

		/// <summary>
		/// フォームの項目から値を取得(getObjectStringを呼び出す)
		/// 改行文字は半角スペースに変更される
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <returns>値</returns>
		public string getFieldString(string objectId)
		{
			return thisForm.getObjectString(objectId);
		}

		/// <summary>
		/// 指定したオブジェクトのLock状態を取得(lockObjectを呼び出す)
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <returns>Lock状態(参照可能？)</returns>
		public bool getFieldEnabled(string objectId)
		{
			return !thisForm.getObjectLocked(objectId);
		}

		/// <summary>
		/// 指定したオブジェクトのShow状態を取得(showObjectを呼び出す)
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <returns>Show状態(参照可能？)</returns>
		public bool getFieldVisible(string objectId)
		{
			return thisForm.getObjectVisible(objectId);
		}

		/// <summary>
		/// フォームのオブジェクトLock状態を設定(lockObjectを呼び出す)
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="isEnabled">Lock状態(参照可能？)</param>
		public void setFieldEnabled(string objectId, bool isEnabled)
		{
			thisForm.lockObject(objectId, isEnabled);
		}

		/// <summary>
		/// フォームのオブジェクトVisible状態を設定(showObjectを呼び出す)
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="isVisible">Show状態(参照可能？)</param>
		public void setFieldVisible(string objectId, bool isVisible)
		{
			thisForm.showObject(objectId, isVisible);
		}

		/// <summary>
		/// フォームに指定したオブジェクトにフォーカスを当てる
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		public void focusField(string objectId)
		{
			thisForm.focusObject(objectId);
		}

		/// <summary>
		/// フォームに指定したオブジェクトにフォーカスを当てる
		/// </summary>
		/// <param name="objectId">オブジェクトID</param>
		/// <param name="resetFlg">フォーカスリセットするか</param>
		public void focusField(string objectId, bool resetFlg)
		{
			thisForm.focusObject(objectId, resetFlg);
		}

		/// <summary>
		/// フォームを閉じる(終了)
		/// </summary>
		public void end()
		{
			thisForm.Close();
		}

		/// <summary>
		/// モーダルフォーム起動
		/// </summary>
		/// <param name="newForm">継承Formクラス</param>
		/// <returns>フォームのダイアログ結果(ボタンの押されたステータス)</returns>
		public DialogResult showModal(BaseForm newForm)
		{
			// Modal forms are centred on their parent. ShowDialog blocks until the form closes.
			newForm.StartPosition = FormStartPosition.CenterParent;
			return newForm.ShowDialog();
		}

		/// <summary>
		/// ノーマルフォーム起動
		/// </summary>
		/// <param name="newForm">継承Formクラス</param>
		public void showNormal(BaseForm newForm)
		{
			newForm.StartPosition = FormStartPosition.CenterScreen;
			newForm.Show();
			// Activate brings the modeless form to the front, because Show alone may leave it
			// behind the caller.
			newForm.Activate();
		}

		/// <summary>
		/// 入力モードで画面を表示
		/// </summary>
		public void setInput()
		{
			thisForm.setInput();
		}

		/// <summary>
		/// 帳票出力(output)
		/// </summary>
		/// <param name="pid">起動帳票クラス名</param>
		/// <param name="isPreview">プレビュー表示するか</param>
		/// <param name="paramList">帳票パラメタ</param>
		/// <returns>処理結果</returns>
		public bool outputReport(string pid, bool isPreview, ArrayList paramList)
		{
			return outputReport(pid, isPreview, paramList, true);
		}

		/// <summary>
		/// 帳票出力(output)
		/// </summary>
		/// <param name="pid">起動帳票クラス名</param>
		/// <param name="isPreview">プレビュー表示するか</param>
		/// <param name="paramList">帳票パラメタ</param>
		/// <param name="needConfirm">確認メッセージを表示するか</param>
		/// <returns>処理結果</returns>
		public bool outputReport(string pid, bool isPreview, ArrayList paramList, bool needConfirm)
		{
			return outputReport(pid, isPreview, paramList, needConfirm, "");
		}

		/// <summary>
		/// 帳票出力(output)
		/// </summary>
		/// <param name="pid">起動帳票クラス名</param>
		/// <param name="isPreview">プレビュー表示するか</param>
		/// <param name="paramList">帳票パラメタ</param>
		/// <param name="needConfirm">確認メッセージを表示するか</param>
		/// <param name="printerId">プリンタID</param>
		/// <returns>処理結果</returns>
		public bool outputReport(string pid, bool isPreview, ArrayList paramList, bool needConfirm, string printerId)
		{
			if (needConfirm)
			{
				// 確認メッセージ表示 true:OKならそのまま処理続行
				if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_11"))
				{
					// A declined confirmation returns true, the same value as a printed report, so
					// callers cannot tell cancel from success.
					return true;
				}
			}
			// The parameters are joined with backspace (\b) as the separator and split again at
			// once. Example: preview, pid "R01", params {"a","b"} gives ["1","R01","a","b"]. A
			// parameter that contains \b is split into several.
			string startParam = "";
			startParam = (isPreview ? "1" : "0");
			startParam += "\b" + pid;
			foreach (string param in paramList)
			{
				startParam += "\b" + param;
			}
			ReportUtil printer = new ReportUtil();
			bool printResult = printer.printMain(startParam.Split('\b'), printerId);
			if (!printResult)
			{
				MessageUtil.showMessage("HMSVCOMN_05");
				// A print failure shows the message and then returns true. This method never
				// returns false.
				return true;
			}
			return true;
		}

		/// <summary>
		/// 帳票出力(output)
		/// </summary>
		/// <param name="pid">起動帳票クラス名</param>
		/// <param name="isPreview">プレビュー表示するか</param>
		/// <param name="paramList">帳票パラメタ</param>
		/// <param name="needConfirm">確認メッセージを表示するか</param>
		/// <returns>処理結果</returns>
		public bool outputReportExec(string pid, bool isPreview, ArrayList paramList, bool needConfirm)
		{
			if (needConfirm)
			{
				// 確認メッセージ表示 true:OKならそのまま処理続行
				if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_11"))
				{
					return true;
				}
			}
			string startParam = "";
			startParam = (isPreview ? "1" : "0");
			startParam += "\b" + pid;
			foreach (string param in paramList)
			{
				// 空白または引用符を含む値は""で囲む
				string argValue = "@" + param;
				if (argValue.IndexOf(' ') >= 0 || argValue.IndexOf('"') >= 0)
				{
					// Example: param "a b" becomes "@a b", which is then wrapped as "\"@a b\"".
					// Embedded quotes are escaped as \".
					argValue = "\"" + argValue.Replace("\"", "\\\"") + "\"";
				}
				startParam += "\b" + argValue;
			}
			// Here \b becomes a space, so the arguments reach hmsrepboot.exe as one command line.
			// Unquoted values must not contain spaces. An exit code of 0 means success.
			int printResult = FileUtil.execProcess("hmsrepboot.exe", startParam.Replace('\b', ' '));
			bool isSuccess = printResult == 0;
			if (!isSuccess)
			{
				MessageUtil.showMessage("HMSVCOMN_05");
				// As in outputReport, failure is reported only through the message. The return
				// value is always true.
				return true;
			}
			return true;
		}
		/// <summary>
		/// 子孫を含む全てのBaseGridにてCSV出力を行う
		/// </summary>
		public void outputCsv()
		{
			foreach (Control control in thisForm.AllControls)
			{
				if (control is BaseGrid)
				{
					BaseGrid grid = (BaseGrid)control;
					grid.outputCsv();
				}
			}
		}

		/// <summary>
		/// 子孫を含む「ReadOnly」以外の全てのBaseGridで行追加のモードを設定する
		/// </summary>
		/// <param name="isAddMode">行追加モードにするか</param>
		protected void setGridAddMode(bool isAddMode)
		{
			foreach (Control control in thisForm.AllControls)
			{
				if (control is BaseGrid)
				{
					BaseGrid grid = (BaseGrid)control;
					// A ReadOnly grid never allows added rows, whatever isAddMode is.
					grid.AllowUserToAddRows = (grid.ReadOnly) ? false : isAddMode;
				}
			}
		}

		/// <summary>
		/// 子孫を含む「ReadOnly」以外の全てのBaseGridでセルを先頭にセットする
		/// </summary>
		protected void setListFieldFirstPos()
		{
			setListFieldFirstPos(false);
		}

		/// <summary>
		/// 子孫を含む「ReadOnly」以外の全てのBaseGridでセルを先頭にセットする
		/// </summary>
		/// <param name="newLineMode">改行モード(NewLineModeのBaseGridのみ影響する)</param>
		protected void setListFieldFirstPos(bool newLineMode)
		{
			foreach (Control control in thisForm.AllControls)
			{
				if (control is BaseGrid)
				{
					BaseGrid grid = (BaseGrid)control;
					// ReadOnlyなら次に行く
					if (grid.ReadOnly) continue;
					grid.moveFirstCell(newLineMode);
				}
			}
		}

		/// <summary>
		/// 指定セッションのスクリプトをコミットする
		/// </summary>
		/// <param name="sectionId">セッション</param>
		public bool updateScriptCommit(string sectionId)
		{
			return updateScriptCommit(this, sectionId);
		}

		/// <summary>
		/// 指定セッションのスクリプトをコミットする
		/// </summary>
		/// <param name="sectionId">セッション</param>
		/// <param name="binParamMap">置き換えバインド変数</param>
		public bool updateScriptCommit(string sectionId, Hashtable binParamMap)
		{
			return updateScriptCommit(this, sectionId, binParamMap);
		}

		/// <summary>
		/// 指定セッションのスクリプトをコミットする
		/// </summary>
		/// <param name="sectionId">セッション</param>
		public bool updateOleScriptCommit(string sectionId)
		{
			// Each call builds a new OleDbLogic, so the script runs through OleDb instead of this
			// logic's own connection.
			return updateScriptCommit(new OleDbLogic(), sectionId);
		}

		/// <summary>
		/// 指定セッションのスクリプトをコミットする
		/// </summary>
		/// <param name="logic">呼出しロジック</param>
		/// <param name="sectionId">セッション</param>
		public bool updateScriptCommit(BaseLogic logic, string sectionId)
		{
			// The script file is chosen by the form's databaseProgramId plus sectionId. The form's
			// local session map supplies the bind values.
			return logic.executeFileCommit(thisForm.databaseProgramId(), sectionId, "", thisForm.getSessionLocalMap());
		}

		/// <summary>
		/// 指定セッションのスクリプトをコミットする
		/// </summary>
		/// <param name="logic">呼出しロジック</param>
		/// <param name="sectionId">セッション</param>
		/// <param name="binParamMap">置き換えバインド変数</param>
		public bool updateScriptCommit(BaseLogic logic, string sectionId, Hashtable binParamMap)
		{
			return logic.executeFileCommit(thisForm.databaseProgramId(), sectionId, "", thisForm.getSessionLocalMap(), binParamMap);
		}

		/// <summary>
		/// 指定セッションのスクリプトをコミットしない
		/// </summary>
		/// <param name="sectionId">セッション</param>
		public bool updateScript(string sectionId)
		{
			// Unlike updateScriptCommit, this runs through this logic without committing, so the
			// caller controls the transaction.
			return executeFile(thisForm.databaseProgramId(), sectionId, "", thisForm.getSessionLocalMap());
		}

		/// <summary>
		/// 指定登録しているイベント起動
		/// </summary>
		public void searchEvent()
		{
			thisForm.searchObject();
		}


		/// <summary>
		/// 検索モーダル
		/// </summary>
		/// <param name="procId"></param>
		/// <returns></returns>
		protected virtual ISearchForm getSearchForm(string procId)
		{
			// Returns null by default, which makes searchItem and searchGridItem do nothing.
			// Subclasses map procId to a search form.
			return null;
		}

		/// <summary>
		/// 検索モーダル
		/// </summary>
		/// <param name="sForm"></param>
		/// <returns></returns>
		public string getSearchValue(ISearchForm sForm)
		{
			return SearchUtil.getSearchValue(sForm, this.thisForm.databaseProgramId());
		}

		/// <summary>
		/// 項目(フォームのオブジェクト)検索処理呼出し
		/// </summary>
		/// <param name="fieldId"></param>
		/// <param name="procId"></param>
		public void searchItem(string fieldId, string procId)
		{
			ISearchForm sForm = getSearchForm(procId);
			if (sForm == null)
			{
				// 検索処理が無い場合は終了
				return;
			}
			string selectValues = getSearchValue(sForm);

			// 戻り値取得
			if (!string.Empty.Equals(selectValues))
			{
				setFieldString(fieldId, selectValues);
				focusField(fieldId);
				Control target = thisForm.getControl(fieldId);
				if (target is BaseTextBox)
				{
					BaseTextBox targetText = (BaseTextBox)target;
					if (targetText.EnterValidateMode)
					{
						// Marks the box as if Enter had been pressed, so its enter-validation runs
						// when the TAB below moves focus away.
						targetText.EnterKeyFlg = true;
					}
				}
				// SendKeys sends TAB to whichever control has focus, so focusField must run first
				// for the TAB to leave the intended field.
				SendKeys.Send("{TAB}");
			}
			else
			{
				// 未選択の場合は自身へ戻す
				focusField(fieldId);
			}
		}

		/// <summary>
		/// セル検索処理呼出し
		/// </summary>
		/// <param name="fieldId"></param>
		/// <param name="colId"></param>
		/// <param name="procId"></param>
		public void searchGridItem(string fieldId, string colId, string procId, string afterEventId)
		{
			ISearchForm sForm = getSearchForm(procId);
			if (sForm == null) return;
			string selectValues = getSearchValue(sForm);

			// 戻り値取得
			if (!string.Empty.Equals(selectValues))
			{
				// 列値設定
				setListFieldString(fieldId, colId, selectValues);
				// 後イベント起動
				if (!"".Equals(afterEventId))
				{
					this.thisForm.actionEvent(afterEventId);
				}
				// 再フォーカス
				focusField(fieldId);
			}
			else
			{
				focusField(fieldId);
			}
		}


		/// <summary>
		/// スクリプトにセッションデータをセットする
		/// </summary>
		/// <param name="keyId">キーID</param>
		/// <param name="setValue">セットする値</param>
		public void setSessionLocalString(string keyId, string setValue)
		{
			this.thisForm.setSessionLocalString(keyId, setValue);
		}

		/// <summary>
		/// スクリプトからセッションデータを取得する
		/// </summary>
		public string getSessionString(string keyId)
		{
			return this.thisForm.getSessionString(keyId);
		}

		/// <summary>
		/// スクリプトからの取得情報を返す
		/// </summary>
		/// <param name="sectionId">指定のセッションID</param>
		/// <returns>取得情報</returns>
		public ArrayList selectScriptList(string sectionId)
		{
			return selectScriptList(this, sectionId);
		}

		/// <summary>
		/// スクリプトからの取得情報をDataSetにセットする
		/// </summary>
		/// <param name="sectionId">指定のセッションID</param>
		/// <param name="ds">DataSet</param>
		/// <param name="srcTable">テーブル名</param>
		public void selectScriptSet(string sectionId, DataSet ds, string srcTable)
		{
			selectScriptSet(this, sectionId, ds, srcTable);
		}
		
		/// <summary>
		/// スクリプトからの取得情報を返す(OleDb)
		/// </summary>
		/// <param name="sectionId">指定のセッションID</param>
		/// <returns>取得情報</returns>
		public ArrayList selectOleScriptList(string sectionId)
		{
			return selectScriptList(new OleDbLogic(), sectionId);
		}

		/// <summary>
		/// スクリプトからの取得情報を返す
		/// </summary>
		/// <param name="logic">呼出しロジック</param>
		/// <param name="sectionId">指定のセッションID</param>
		/// <returns>取得情報</returns>
		public ArrayList selectScriptList(BaseLogic logic, string sectionId)
		{
			return logic.selectFile(thisForm.databaseProgramId(), sectionId, "", thisForm.getSessionLocalMap());
		}

		/// <summary>
		/// スクリプトからの取得情報をDataSetにセットする
		/// </summary>
		/// <param name="logic">呼出しロジック</param>
		/// <param name="sectionId">指定のセッションID</param>
		/// <param name="ds">DataSet</param>
		/// <param name="srcTable">テーブル名</param>
		public void selectScriptSet(BaseLogic logic, string sectionId, DataSet ds, string srcTable)
		{
			logic.selectFileSet(thisForm.databaseProgramId(), sectionId, "", thisForm.getSessionLocalMap(), ds, srcTable);
		}

		/// <summary>
		/// スクリプトから結果を取得する
		/// </summary>
		/// <param name="sectionId">指定のセッションID</param>
		public void selectScript(string sectionId)
		{
			selectScript(this, sectionId);
		}

		/// <summary>
		/// スクリプトから結果を取得する(OleDb)
		/// </summary>
		/// <param name="sectionId">指定のセッションID</param>
		public void selectOleScript(string sectionId)
		{
			selectScript(new OleDbLogic(), sectionId);
		}

		/// <summary>
		/// スクリプトから結果を取得する
		/// </summary>
		/// <param name="logic">呼出しロジック</param>
		/// <param name="sectionId">指定のセッションID</param>
		public void selectScript(BaseLogic logic, string sectionId)
		{
			ArrayList list =selectScriptList(logic, sectionId);
			// Only the first row is used. Each of its columns is copied into the local session
			// under the column name. A null column value would throw on ToString.
			if (list.Count > 0)
			{
				Hashtable map = (Hashtable)list[0];
				foreach (DictionaryEntry de in map)
				{
					this.setSessionLocalString((string)de.Key, de.Value.ToString());
				}
			}
		}

		/// <summary>
		/// 指定したBaseGridの指定列の値を返す
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="colId">指定の列ID</param>
		public string getListFieldString(string fieldId, string colId)
		{
			// The cast throws if fieldId is not a BaseGrid, and getControl returning null causes a
			// null reference below. The other grid helpers share both rules.
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			return grid.getEventString(colId);
		}

		/// <summary>
		/// 指定したBaseGridの指定列に値をセットする
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="colId">指定の列ID</param>
		/// <param name="wValue">設定する値</param>
		public void setListFieldString(string fieldId, string colId, string wValue)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setEventString(colId, wValue);
		}

		/// <summary>
		/// 指定したBaseGridの選択列の行キー項目の連結値を返す
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <returns>列値の連結文字列</returns>
		public string getListFieldSelectedValue(string fieldId)
		{
			return getListFieldSelectedValue(fieldId, null);
		}

		/// <summary>
		/// 指定したBaseGridの選択列の指定列列の連結値を返す
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="getIds">列インデックスリスト</param>
		/// <returns>列値の連結文字列</returns>
		public string getListFieldSelectedValue(string fieldId, string[] getIds)
		{
			string iValue = string.Empty;
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			// With no row selected the result is the empty string, not null.
			if (grid.isRowSelected())
			{
				// A null getIds means the grid's row key columns are used.
				if(getIds != null)
				{
					iValue = grid.getSelectedValue(getIds);
				}
				else
				{
					iValue = grid.getSelectedValue();
				}
			}
			return iValue;
		}

		/// <summary>
		/// 指定したBaseGridのチェック列の行キー項目の連結値を返す
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <returns>列値の連結文字列</returns>
		public ArrayList getListFieldCheckedKeys(string fieldId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			return grid.getCheckedKeys();
		}

		/// <summary>
		/// 指定したBaseGridの指定列のチェック列の指定列列の連結値を返す
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="getIds">列インデックスリスト</param>
		/// <returns>列値の連結文字列</returns>
		public ArrayList getListFieldCheckedValues(string fieldId, string[] getIds)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			return grid.getCheckedValues(getIds);
		}

		/// <summary>
		/// 指定したBaseGridに有効な行数を返す
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <returns>有効な行数</returns>
		public int getListFieldEntryCount(string fieldId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			int iCnt = 0;
			foreach (DataGridViewRow r in grid.Rows)
			{
				// Hidden rows, such as those removed by deleteSelectedRow, and the new-row
				// placeholder are not counted.
				if (!r.Visible) continue;
				if (r.IsNewRow) continue;
				iCnt++;
			}
			return iCnt;
		}

		/// <summary>
		/// フォーム上の配下のオブジェクトから指定グループのオブジェクトをクリアする
		/// </summary>
		/// <param name="sGroupId">指定グループID</param>
		public void clearGroupFields(string sGroupId)
		{
			thisForm.clearGroup(sGroupId);
		}

		/// <summary>
		/// フォーム上の配下のオブジェクトから指定グループのオブジェクトのEnabled状態を変更する
		/// </summary>
		/// <param name="sGroupId">指定グループID</param>
		/// <param name="isEnabled">Enabled状態(参照可能？)</param>
		public void setGroupEnabled(string sGroupId, bool isEnabled)
		{
			thisForm.lockGroup(sGroupId, isEnabled);
		}

		/// <summary>
		/// フォーム上の配下のオブジェクトから指定グループのオブジェクトのVisible状態を変更する
		/// </summary>
		/// <param name="sGroupId">指定グループID</param>
		/// <param name="isVisible">Visible状態(参照可能？)</param>
		public void setGroupVisible(string sGroupId, bool isVisible)
		{
			thisForm.showGroup(sGroupId, isVisible);
		}

		/// <summary>
		/// フォーム上の配下のオブジェクトの一括ReadOnly設定を行う
		/// </summary>
		/// <param name="lockFlg">ReadOnlyにするならtrue</param>
		/// <param name="excepts">除外リスト</param>
		public void readOnlyAll(bool lockFlg, ArrayList excepts)
		{
			thisForm.setAllReadOnly(lockFlg, excepts);
		}

		/// <summary>
		/// (引数) フォーム上のオブジェクトの必須チェックを行う
		/// </summary>
		public bool checkNeed()
		{
			return thisForm.checkNeed();
		}

		/// <summary>
		/// 指定オブジェクトの必須チェックを行う
		/// </summary>
		/// <param name="targetIds">対象のオブジェクトID</param>
		public bool checkNeedItems(ICollection targetIds)
		{
			return checkNeedItems(targetIds, false);
		}

		/// <summary>
		/// 指定オブジェクトの必須チェックを行う
		/// </summary>
		/// <param name="targetIds">対象のオブジェクトID</param>
		/// <param name="hideInclude">非表示対象も含めるか</param>
		public bool checkNeedItems(ICollection targetIds, bool hideInclude)
		{
			return thisForm.checkNeed(targetIds, hideInclude);
		}

		/// <summary>
		/// 指定オブジェクトの入力チェックを行う
		/// </summary>
		/// <param name="targetIds">対象のオブジェクトID</param>
		public bool checkInputItems(ICollection targetIds)
		{
			return thisForm.checkInput(targetIds);
		}

		/// <summary>
		/// 指定SQLからCSV出力を行う
		/// </summary>
		/// <param name="outputFilename">出力先ファイル</param>
		/// <param name="sectionId">SQLのセッション</param>
		/// <param name="colIds">列IDリスト</param>
		public bool outputCsvScript(string outputFilename, string sectionId, ICollection colIds)
		{
			return outputCsvScript(outputFilename, sectionId, colIds, true, false);
		}

		/// <summary>
		/// 指定SQLからCSV出力を行う
		/// </summary>
		/// <param name="outputFilename">出力先ファイル</param>
		/// <param name="sectionId">SQLのセッション</param>
		/// <param name="colIds">列IDリスト</param>
		/// <param name="needHeader">ヘッダを出力するかどうか</param>
		public bool outputCsvScript(string outputFilename, string sectionId, ICollection colIds, bool needHeader)
		{
			return outputCsvScript(outputFilename, sectionId, colIds, needHeader, false);
		}

		/// <summary>
		/// 指定SQLからCSV出力を行う
		/// </summary>
		/// <param name="outputFilename">出力先ファイル</param>
		/// <param name="sectionId">SQLのセッション</param>
		/// <param name="colIds">列IDリスト</param>
		/// <param name="needHeader">ヘッダを出力するかどうか</param>
		/// <param name="isEscape">カラムをダブルクォートて囲むか</param>
		public bool outputCsvScript(string outputFilename, string sectionId, ICollection colIds, bool needHeader, bool isEscape)
		{
			return outputCsvScript(outputFilename, sectionId, colIds, needHeader, null, isEscape);
		}

		/// <summary>
		/// 指定SQLからCSV出力を行う
		/// </summary>
		/// <param name="outputFilename">出力先ファイル</param>
		/// <param name="sectionId">SQLのセッション</param>
		/// <param name="colIds">列IDリスト</param>
		/// <param name="needHeader">ヘッダを出力するかどうか</param>
		/// <param name="customHeader">自作ヘッダ</param>
		public bool outputCsvScript(string outputFilename, string sectionId, ICollection colIds, bool needHeader, string customHeader)
		{
			return outputCsvScript(outputFilename, sectionId, colIds, needHeader, customHeader, false);
		}

		/// <summary>
		/// 指定SQLからCSV出力を行う
		/// </summary>
		/// <param name="outputFilename">出力先ファイル</param>
		/// <param name="sectionId">SQLのセッション</param>
		/// <param name="colIds">列IDリスト</param>
		/// <param name="needHeader">ヘッダを出力するかどうか</param>
		/// <param name="customHeader">自作ヘッダ</param>
		/// <param name="isEscape">カラムをダブルクォートて囲むか</param>
		public bool outputCsvScript(string outputFilename, string sectionId, ICollection colIds, bool needHeader, string customHeader, bool isEscape)
		{
			StreamWriter sw = null;
            string line = "";
			try
			{
				ArrayList wList = selectScriptList(sectionId);
				// No rows means no file is created or overwritten, and the method returns false.
				if (wList.Count < 1) { return false; }
				// append is false, so an existing file is overwritten. The text is written in
				// Shift-JIS.
				sw = new StreamWriter(outputFilename, false, System.Text.Encoding.GetEncoding("shift-jis"));

                // ヘッダ
				if (needHeader)
				{
					// Always true at this point because of the empty check above.
					if (wList.Count > 0)
					{
                        line = "";
                        // A non-null customHeader is written exactly as given and is not checked
                        // against colIds.
                        if (customHeader != null) 
                        {
                            // カスタムヘッダを利用
                            line = customHeader;
                        }
                        else
                        {
                            // 自動ヘッダを生成
                            int iPos = 0;
                            // Example: colIds {"a","b"} gives the header "a,b".
                            foreach (string colId in colIds)
                            {
                                if (iPos > 0)
                                {
                                    line += ",";
                                }
                                line += colId;
                                iPos++;
                            }
                        }
                        
						sw.WriteLine(line);
					}
				}

                // カラム
				foreach (Hashtable rec in wList)
				{
                    line = "";
					int colCnt = 0;
					foreach (string colId in colIds)
					{
                        if (colCnt > 0)
                        {
                            line += ",";
                        }
                        // Quoting wraps each value in double quotes and doubles the quotes inside it.
                        if (isEscape)
                        {
                            string dStr = '"'.ToString();
                            line += dStr + DbUtil.getDbStringNoTrim(rec[colId]).Replace(dStr, dStr + dStr) + dStr;
                        }
                        else
                        {
                            line += DbUtil.getDbStringNoTrim(rec[colId]);
                        }
						colCnt++;
					}
					sw.WriteLine(line);
				}
				sw.Flush();
				sw.Close();
				// Set to null so the finally block does not close the writer a second time.
				sw = null;
			}
			catch (Exception exp)
			{
				// Rethrowing with "throw exp" resets the stack trace to this line.
				throw exp;
			}
			finally
			{
				//ファイルを閉じる
				if (sw != null)
				{
					sw.Close();
					sw = null;
				}

			}
			return true;
		}

		/// <summary>
		/// 指定SQLから固定長でファイル出力を行う
		/// </summary>
		/// <param name="outputFilename">出力先ファイル</param>
		/// <param name="sectionId">SQLのセッション</param>
		/// <param name="colIds">列IDリスト</param>
		/// <param name="colTbl">列IDごとのバイト長</param>
		public bool outputCsvScriptFixed(string outputFilename, string sectionId, ArrayList colIds, Hashtable colTbl)
		{
			StreamWriter sw = null;
            string line = "";
			try
			{
				ArrayList wList = selectScriptList(sectionId);
				if (wList.Count < 1) { return false; }
				sw = new StreamWriter(outputFilename, false, System.Text.Encoding.GetEncoding("shift-jis"));

                // カラム
				foreach (Hashtable rec in wList)
				{
                    line = "";
					int colCnt = 0;
					foreach (string colId in colIds)
					{
						int len = 0;
						// A width missing from colTbl throws here. A value that is not a number
						// leaves len at 0, and that column then contributes nothing.
						int.TryParse(colTbl[colId].ToString(), out len);

						var str = DbUtil.getDbStringNoTrim(rec[colId]);
						// The value is padded with spaces to len characters and then cut by
						// BaseLogic.LeftB, whose name and the byte-length meaning of colTbl
						// suggest a limit in bytes. Any multi-byte character shortens the padding.
						str = BaseLogic.LeftB(str.PadRight(len), len);

						line += str;
						colCnt++;
					}
					sw.WriteLine(line);
				}
				sw.Flush();
				sw.Close();
				sw = null;
			}
			catch (Exception exp)
			{
				throw exp;
			}
			finally
			{
				//ファイルを閉じる
				if (sw != null)
				{
					sw.Close();
					sw = null;
				}

			}
			return true;
		}

		/// <summary>
		/// 指定したBaseGridの終了処理を指定する
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="condFields">終了処理のオブジェクトリスト</param>
		public void setListCondFields(string fieldId, string[] condFields)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setCondFields(condFields);
		}

		/// <summary>
		/// フォームの入力が変更されたかどうかを返す
		/// </summary>
		public bool isChanged()
		{
			return thisForm.ChangeFlg;
		}

		/// <summary>
		/// 変更がある場合、破棄の確認を行う
		/// </summary>
		public bool confirmLost()
		{
			// When nothing has changed, the method returns true with no prompt.
			if (isChanged())
			{
				// 確認メッセージ表示 true:OKならそのまま処理続行
				if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_15"))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 「Form:キー項目の変更」を明示的に終了可能モードにする
		/// </summary>
		/// <param name="changeFlg">変更したかどうか</param>
		public void setChangeFlg(bool changeFlg)
		{
			thisForm.inputChanged(changeFlg);
		}

		/// <summary>
		/// 指定されたオブジェクトの値を指定されたオブジェクトにコピーを行う
		/// </summary>
		/// <param name="copyTbl">キー:コピー先オブジェクト, 値:コピー元オブジェクト</param>
		public void copyFields(Hashtable copyTbl)
		{
			// Each key is a destination and each value is a source. Copies run in Hashtable order,
			// which is undefined, so a field that is both a source and a destination gives
			// unpredictable results.
			foreach (DictionaryEntry de in copyTbl)
			{
				string copyTo = (string)de.Key;
				string copyFrom = (string)de.Value;
				thisForm.setObjectString(copyTo, thisForm.getObjectString(copyFrom));
			}
		}

		/// <summary>
		/// BaseGridからの行追加時のイベント(空作成)
		/// </summary>
		/// <param name="fieldId">処理対象のグリッドのオブジェクトID</param>
		/// <returns>true:行追加成功</returns>
		protected virtual bool checkPrepareInsertRow(string fieldId)
		{
			return true;
		}

		/// <summary>
		/// 行の挿入を行う
		/// </summary>
		/// <param name="fieldId">対象グリッドのオブジェクトID</param>
		/// <param name="iCnt">挿入数</param>
		public bool insertRow(string fieldId, int iCnt)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			// A row must be selected first, otherwise HMSVCOMN_17 is shown. The override hook runs
			// only after that check passes.
			if (!grid.isRowSelected())
			{
				MessageUtil.showMessage("HMSVCOMN_17");
				return false;
			}
			else if (!checkPrepareInsertRow(fieldId))
			{
				return false;
			}
			grid.insertRow(iCnt);
			return true;
		}

		/// <summary>
		/// 行削除のイベント(空作成)
		/// </summary>
		/// <param name="fieldId">処理対象のグリッドのオブジェクトID</param>
		/// <returns>true:行削除成功</returns>
		protected virtual bool checkPrepareDeleteRow(string fieldId)
		{
			return true;
		}

		/// <summary>
		/// 選択中の行に対してイベントを起動して、制御を行う
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <returns>処理結果(削除OK？)</returns>
		public bool deleteSelectedRow(string fieldId)
		{
			return deleteSelectedRow(fieldId, true);
		}

		/// <summary>
		/// 選択中の行に対してイベントを起動して、制御を行う
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="isConfirm">削除確認を行うか</param>
		/// <returns>処理結果(削除OK？)</returns>
		public bool deleteSelectedRow(string fieldId, bool isConfirm)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			// Same order as insertRow: selection check, then the override hook, then the optional
			// confirmation.
			if (!grid.isRowSelected())
			{
				MessageUtil.showMessage("HMSVCOMN_17");
				return false;
			}
			else if (!checkPrepareDeleteRow(fieldId))
			{
				return false;
			}
				
			if (isConfirm)
			{
				// 削除確認メッセージ表示後、処理続行
				if (DialogResult.OK != MessageUtil.showMessage("HMSVCOMN_16"))
				{
					return false;
				}
			}

			// The row is only hidden, not removed, so it stays in Rows and getListFieldEntryCount
			// skips it.
			grid.hideSelectedRow();
			return true;
		}

		/// <summary>
		/// 主画面の色を変更する
		/// </summary>
		/// <param name="iCol">色</param>
		public void setBackColor(System.Drawing.Color iCol)
		{
			thisForm.BackColor = iCol;
		}

		/// <summary>
		/// 対象グリッドの対象行にて制御変更を行う
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="rowNo">行番号</param>
		/// <param name="targetIds">変更対象の項目IDリスト</param>
		/// <param name="isEnabled">trueならEnabled、falseならReadOnly</param>
		public void setListFieldEnabled(string fieldId, int rowNo, string[] targetIds, bool isEnabled)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.lockFields(rowNo, targetIds, isEnabled);
		}

		/// <summary>
		/// 指定の行を選択状態にする
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		/// <param name="rowNo">対象の行番号</param>
		/// <param name="isSelected">選択状態にするか</param>
		public void setListSelectRow(string fieldId, int rowNo, bool isSelected)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setRowSelected(rowNo, isSelected);
		}

		/// <summary>
		/// 対象グリッドの全行の値を配列で返す
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="targetIds">変更対象の項目IDリスト</param>
		/// <returns>処理結果(項目ごとに配列の値が入る)</returns>
		public ArrayList getListFieldAllRowsValue(string fieldId, string[] targetIds)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			return grid.getAllRowsValue(targetIds);
		}

		/// <summary>
		/// 対象グリッドの指定列に対する値が一致する行番号を返す
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="colId">列ID</param>
		/// <param name="cValue">比較する値</param>
		/// <returns>処理結果(行番号)</returns>
		public int getListFieldMatchRow(string fieldId, string colId, string cValue)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			return grid.getMatchRowNo(colId, cValue);
		}

		/// <summary>
		/// 対象グリッドに行を追加する
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="map">追加項目IDリスト</param>
		public void setListFieldAppendRow(string fieldId, Hashtable map)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.appendRow(map);
		}

		/// <summary>
		/// 対象グリッドにフォーカスを合わせる
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="iRowNo">行番号</param>
		/// <param name="colId">列ID</param>
		public void setListFieldFocus(string fieldId, int iRowNo, string colId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.focusCell(iRowNo, colId);
		}

		/// <summary>
		/// 対象グリッドの全行に値を一括でセットする
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="map">列ID、値</param>
		public void setListFieldAllValue(string fieldId, Hashtable map)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setAllRowsValue(map);
		}

		/// <summary>
		/// 対象グリッドの指定列のイベントを起動を全行にわたって行う
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="colId">指定の列ID</param>
		public void raiseListFieldAllEvent(string fieldId, string colId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.raiseAllRowsEvent(colId);
		}

		/// <summary>
		/// 対象グリッドの指定列のイベントを起動を現在行で行う
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="colId">指定の列ID</param>
		public void raiseListFieldEvent(string fieldId, string colId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.raiseCurrentRowEvent(colId);
		}

		/// <summary>
		/// 対象グリッドにデータを取得する
		/// </summary>
		/// <param name="logic">カスタムロジック</param>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="isScriptMode">スクリプトから取得するか</param>
		/// <param name="isShowMessage">検索結果無しメッセージを表示するか</param>
		public bool searchGrid(BaseLogic logic, string fieldId, bool isScriptMode, bool isShowMessage)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);

			// 検索SQLを実行してオブジェクトにセットする
			if (isScriptMode)
			{
				// スクリプトを異なる場合
				grid.loadScriptBind(logic);
			}
			else
			{
				grid.loadBind(logic);
			}
			grid.checkAllEvent("loaded");
			if (isShowMessage)
			{
				if (grid.RowCount < 1)
				{
					MessageUtil.showMessage(this.searchNoRecMsgId);
				}
			}
			return true;
		}

		/// <summary>
		/// 対象グリッドにデータを取得する
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="isScriptMode">スクリプトから取得するか</param>
		/// <param name="isShowMessage">検索結果無しメッセージを表示するか</param>
		public bool searchGrid(string fieldId, bool isScriptMode, bool isShowMessage)
		{
			return searchGrid(this, fieldId, isScriptMode, isShowMessage);
		}

		/// <summary>
		/// 対象グリッドにデータを取得する(OleDB版)
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="isScriptMode">スクリプトから取得するか</param>
		/// <param name="isShowMessage">検索結果無しメッセージを表示するか</param>
		public bool searchOleGrid(string fieldId, bool isScriptMode, bool isShowMessage)
		{
			return searchGrid(new OleDbLogic(), fieldId, isScriptMode, isShowMessage);
		}

		/// <summary>
		/// 対象グリッドをCSV出力する
		/// showOnlyは常時false
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		public void outputCsvOne(string fieldId)
		{
			this.outputCsvOne(fieldId, false);
		}

		/// <summary>
		/// 対象グリッドをCSV出力する
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="showOnly">画面表示のみ対応か</param>
		public void outputCsvOne(string fieldId, bool showOnly)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.outputCsv(showOnly);
		}

		/// <summary>
		/// 指定のローカルセッションを削除する
		/// </summary>
		/// <param name="fields">削除するローカルセッションキーのリスト</param>
		public void clearSessionLocal(string[] fields)
		{
			foreach (string field in fields)
			{
				this.thisForm.deleteSessionLocal(field);
			}
		}

		/// <summary>
		/// ローカルセッションを指定の項目に入力する
		/// </summary>
		/// <param name="fields">オブジェクトID(ローカルセッションキーと同じ)のリスト</param>
		/// <param name="trimFlg">Trimする</param>
		public void copyFieldsBySession(string[] fields, bool trimFlg)
		{
			foreach (string field in fields)
			{
				string val = this.getSessionString(field);
				if (trimFlg) val = val.Trim();
				this.setFieldString(field, val);
			}
		}

		/// <summary>
		/// 指定グリッドの指定オブジェクトのイベントチェックを行う
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="objectId">指定イベント名</param>
		public void checkListAllEvent(string fieldId, string objectId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.checkAllEvent(objectId);
		}

		/// <summary>
		/// 指定グリッドの指定ヘッダ列の表示制御を行う
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="colIds">制御対象の列IDリスト</param>
		/// <param name="isVisible">Visibleにするかどうか</param>
		/// <param name="resizeGrid">Grid自体のサイズを変更するかどうか</param>
		public void setListColVisible(string fieldId, string[] colIds, bool isVisible, bool resizeGrid)
		{
			setListColVisible(fieldId, colIds, isVisible, resizeGrid, true);
		}

		/// <summary>
		/// 指定グリッドの指定ヘッダ列の表示制御を行う
		/// </summary>
		/// <param name="fieldId">グリッドのオブジェクトID</param>
		/// <param name="colIds">制御対象の列IDリスト</param>
		/// <param name="isVisible">Visibleにするかどうか</param>
		/// <param name="resizeGrid">Grid自体のサイズを変更するかどうか</param>
		/// <param name="reWidth">列幅を再計算するかどうか</param>
		public void setListColVisible(string fieldId, string[] colIds, bool isVisible, bool resizeGrid, bool reWidth)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			grid.setColVisible(colIds, isVisible, resizeGrid, reWidth);
		}

		/// <summary>
		/// 指定グリッドをクリアする
		/// </summary>
		/// <param name="fieldId">オブジェクトID</param>
		public void clearList(string fieldId)
		{
			BaseGrid grid = (BaseGrid)thisForm.getControl(fieldId);
			// Setting RowCount to 0 clears every row.
			grid.RowCount = 0;
		}

		/// <summary>
		/// DBのバイナリ内容を「Image」にして返す
		/// </summary>
		/// <param name="oStamp">DB画像の「Object」</param>
		/// <returns>「Image」に変換したデータ</returns>
		public Image decodeDbImage(Object oStamp)
		{
			try
			{
				byte[] yStamp = (byte[])oStamp;
				// The cast happens first, so a non-byte[] value is caught below and returns null.
				// A null value returns null here.
				if (yStamp == null) return null;
				int iPos = 0;
				// The first byte is skipped and the rest is read as pairs of hex digits. Example:
				// 5 bytes gives (5-1)/2 = 2 output bytes from positions 1..4.
				int iLen = (yStamp.Length - 1) / 2;
				byte[] dStamp = new byte[iLen];

				// 2文字の16進表記をひとつの配列の要素とする
				char[] charByte = new char[2];
				for (int i = 1; i < yStamp.Length; i += 2)
				{
					charByte[0] = System.Convert.ToChar(yStamp[i]);
					// An even length makes the last pair run past the end. The catch turns that
					// into a null result, as with bad hex.
					charByte[1] = System.Convert.ToChar(yStamp[i + 1]);
					
					string s = char.ToString(charByte[0]) + char.ToString(charByte[1]);
					dStamp[iPos++] = System.Convert.ToByte(s, 16);
				}
				// 変換したデータをイメージに変換
				MemoryStream msStamp = new MemoryStream(dStamp);
				// The stream is left open because Image.FromStream needs it for as long as the
				// image exists.
				return Image.FromStream(msStamp, false, false);
			}
			catch (Exception)
			{
				// 変換できない場合
				return null;
			}
		}

		/// <summary>
		/// タイトル文字列を表示
		/// </summary>
		/// <param name="sValue">タイトル文字列</param>
		public void setTitle(string sValue)
		{
			thisForm.setFormTitle(sValue);
		}

		/// <summary>
		/// スクリプトの結果をオブジェクトに設定する
		/// </summary>
		/// <param name="sectionId">セッションID</param>
		/// <param name="fields">オブジェクトIDリスト</param>
		/// <param name="trimFlg">値をトリミングしてセットするかどうか</param>
		public void setSelectFields(string sectionId, string[] fields, bool trimFlg)
		{
			foreach (string field in fields)
			{
				// Each field is cleared first, so one the script does not return ends up empty
				// instead of keeping an old value.
				this.setSessionLocalString(field, "");
			}
			this.selectScript(sectionId);
			foreach (string field in fields)
			{
				string val = this.getSessionString(field);
				if (trimFlg) val = val.Trim();
				this.setFieldString(field, val);
			}
			
		}
	}
}
