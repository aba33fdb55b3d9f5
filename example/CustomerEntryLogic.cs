/*
 * Fills in BaseEntryLogic's hooks for the customer screen. It sets button states and defaults for
 * each mode, and reads the header and then the grids in reference mode. It deletes the detail rows
 * before an update or a delete, opens the search dialog for the CUST id, and outputs a report.
 */
using System;
using System.Collections;
using torrelio;

namespace example
{
	/// <summary>
	/// 顧客登録画面のロジック
	/// </summary>
	public class CustomerEntryLogic : BaseEntryLogic
	{
		public CustomerEntryLogic(CustomerEntry form) : base(form)
		{
		}

		/// <summary>
		/// 新規モード：取引開始日の初期値は本日、削除は不可
		/// </summary>
		protected override void beginEntryNew()
		{
			setFieldString("start_date", DateTime.Today.ToString("yyyyMMdd"));
			setFieldEnabled("btnF03", false);
		}

		/// <summary>
		/// 修正モード：削除を可能にする
		/// </summary>
		protected override void beginEntryUpd()
		{
			setFieldEnabled("btnF03", true);
		}

		/// <summary>
		/// 明細はスクリプト（load_grd_item）から読み込む
		/// </summary>
		protected override bool searchRefMode()
		{
			if (!searchHeader())
			{
				return false;
			}
			// The header lookup must succeed first, and returning false here stops the grids from
			// being loaded for a customer that was not found.
			searchGrids(true, false);
			return true;
		}

		/// <summary>
		/// 明細は削除してから全行を登録し直す
		/// </summary>
		protected override bool updateBeforeCustom()
		{
			// Runs the "delete_items" section of the script named by the form's
			// databaseProgramId(), using the session-local values as bind values. deleteCustom
			// reuses this method, so deleting a customer also clears its item rows.
			return executeFile(thisForm.databaseProgramId(), "delete_items", "", thisForm.getSessionLocalMap());
		}

		protected override bool deleteCustom()
		{
			return updateBeforeCustom();
		}

		/// <summary>
		/// Maps the SearchId set on cust_id ("CUST") to the CustomerSearch dialog; any other id
		/// gets null.
		/// </summary>
		protected override ISearchForm getSearchForm(string procId)
		{
			if ("CUST".Equals(procId))
			{
				return new CustomerSearch();
			}
			return null;
		}

		/// <summary>
		/// 顧客台帳の出力
		/// </summary>
		public void printCustomer()
		{
			// The current cust_id is the only parameter passed to report CUST01.
			outputReport("CUST01", true, new ArrayList { getFieldString("cust_id") }, true);
		}
	}
}
