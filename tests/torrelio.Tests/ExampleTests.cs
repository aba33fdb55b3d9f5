/*
 * Drives the sample customer screens end to end against the test database. It enters, saves,
 * finds, updates and deletes a customer, loads a customer's detail rows and total, and picks a row
 * on the search screen. TestSupport intercepts message boxes and child dialogs, so the runs need
 * no user.
 */
using System.Collections;
using System.Windows.Forms;
using example;
using Xunit;

namespace torrelio.Tests
{
	public class ExampleTests
	{
		public ExampleTests()
		{
			TestSupport.Init();
		}

		/// <summary>Types into a cell as a user does; Enter moves the current cell to leaveCol.</summary>
		private static void type(BaseGrid grid, int row, string colId, string text, string leaveCol)
		{
			grid.CurrentCell = grid[colId, row];
			Assert.True(grid.BeginEdit(true));
			grid.EditingControl.Text = text;
			// Moving the current cell ends the edit, which commits the value and runs the grid's
			// cell rules. DoEvents then lets the queued messages finish before the asserts.
			grid.CurrentCell = grid[leaveCol, row];
			Application.DoEvents();
		}

		private static string field(string sql)
		{
			ArrayList rows = TestSupport.Query(sql);
			// Returns column v of the first row as a string, or null when there is no row, which
			// lets callers check that a record is gone.
			return rows.Count == 0 ? null : DbUtil.getDbString(((Hashtable)rows[0])["v"]);
		}

		[Fact]
		public void entryFlowSavesFindsUpdatesAndDeletesACustomer()
		{
			CustomerEntry form = new CustomerEntry();
			try
			{
				ArrayList boxes = TestSupport.WithMessageBoxes(() =>
				{
					form.Show();
					Application.DoEvents();
					Assert.Equal(EntryInf.MODE.NEW, form.entryMode);
					// Opens the code list from btnKbn and presses Enter in it. After the focus
					// moves, kbn holds 1 and its label shows 法人.
					TestSupport.WithDialogs<CodeListForm>(() => form.btnKbn.PerformClick(), f => InputControlTests.key(f.lstCode, Keys.Return));
					form.cust_nm.Focus();
					Application.DoEvents();
					Assert.Equal(new[] { "1", "法人" }, new[] { form.kbn.Value, form.kbn_nm.Text });
					form.cust_nm.Value = "O'Brien 商会";
					form.kbn.Value = "9";
					form.pref_cd.Value = "27";
					form.credit_limit.Value = "5000";
					form.dm_flg.Checked = true;
					// a02 is stored upper-cased as A02 and named みかん. The amount is qty × unit
					// price, 99999 × 9999999 = 999989900001, which is beyond Int32 and also
					// becomes the total.
					type(form.grd_item, 0, "item_cd", "a02", "qty");
					type(form.grd_item, 0, "qty", "99999", "unit_price");
					type(form.grd_item, 0, "unit_price", "9999999", "deliv_date");
					type(form.grd_item, 0, "deliv_date", "20250105", "item_cd");
					Assert.Equal("みかん", form.grd_item["item_nm", 0].Value);
					Assert.Equal("999989900001", form.grd_item.getCellString(form.grd_item["amount", 0].Value));
					Assert.Equal("999989900001", form.total_amt.Value);
					string count = field("select count(*) as v from m_customer");
					// With kbn 9 the save fails with the single HMSVCOMN_06 box asserted at the
					// end, and the customer count stays the same.
					Assert.False(form.logic.regist(false, false, true));
					Assert.Equal(count, field("select count(*) as v from m_customer"));
					form.kbn.Value = "2";
					Assert.True(form.logic.regist(false, false, true));
					// The new customer is taken to be the highest cust_id. The checks below
					// confirm that the apostrophe in the name is stored, that dm_flg is saved as
					// 1, and that the screen is cleared after the save.
					string id = field("select max(cust_id) as v from m_customer");
					Assert.Equal("O'Brien 商会", field("select cust_nm as v from m_customer where cust_id = " + id));
					Assert.Equal("1", field("select dm_flg as v from m_customer where cust_id = " + id));
					Assert.Equal("A02,99999,999989900001,20250105", field("select concat_ws(',', item_cd, qty, amount, deliv_date) as v from t_customer_item where cust_id = " + id));
					Assert.Equal("", form.cust_nm.Value);

					// Reference mode comes first. The search button then opens CustomerSearch,
					// where a name search and select hand the key back to cust_id, and search()
					// loads the record in update mode.
					form.logic.modeRef();
					TestSupport.WithDialogs<CustomerSearch>(() => form.btnCustSearch.PerformClick(), s =>
					{
						s.cond_nm.Value = "O'Brien";
						s.logic.search(false);
						s.grd_list.CurrentCell = s.grd_list["cust_nm", 0];
						s.logic.select();
					});
					Assert.Equal(id, form.cust_id.Value);
					form.logic.search();
					Assert.Equal(EntryInf.MODE.UPD, form.entryMode);
					Assert.Equal("O'Brien 商会", form.cust_nm.Value);
					Assert.Equal("27", form.pref_cd.Value);
					Assert.Equal("個人", form.kbn_nm.Text);
					Assert.Equal("999989900001", form.total_amt.Value);

					form.cust_nm.Value = "試験商店（改）";
					Assert.True(form.logic.regist(false, false, true));
					Assert.Equal("試験商店（改）", field("select cust_nm as v from m_customer where cust_id = " + id));

					// Deleting removes the header row and returns the screen to new mode with its
					// fields, the combo included, cleared.
					Assert.True(form.logic.delete(false, false, true));
					Assert.Null(field("select cust_nm as v from m_customer where cust_id = " + id));
					Assert.Equal(EntryInf.MODE.NEW, form.entryMode);
					Assert.Equal("", form.getObjectString("pref_cd"));
				});
				Assert.Equal(new object[] { "torrelio サンプル [HMSVCOMN_06]|区分の入力内容が正しくありません。" }, boxes.ToArray());
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void searchingACustomerLoadsItsDetailRowsAndTotal()
		{
			CustomerEntry form = new CustomerEntry();
			form.Show();
			Application.DoEvents();
			try
			{
				form.logic.modeRef();
				form.cust_id.Value = "1";
				form.logic.search();
				// RowCount includes the new-row line when users may add rows, so that line is
				// subtracted. Customer 1 has two items totalling 2200.
				Assert.Equal(2, form.grd_item.RowCount - (form.grd_item.AllowUserToAddRows ? 1 : 0));
				Assert.Equal("りんご", form.grd_item.Rows[0].Cells["item_nm"].Value);
				Assert.Equal("2200", form.total_amt.Value);
			}
			finally
			{
				form.Dispose();
			}
		}

		[Fact]
		public void searchScreenSearchesAndHandsTheSelectedKeyBack()
		{
			CustomerSearch form = new CustomerSearch();
			form.Show();
			Application.DoEvents();
			try
			{
				form.cond_nm.Value = "大阪";
				form.logic.search(false);
				// The condition 大阪 matches one customer, and select hands back its key, 2, as
				// SelectedValue.
				Assert.Equal(1, form.grd_list.RowCount);
				form.grd_list.CurrentCell = form.grd_list.Rows[0].Cells["cust_nm"];
				form.grd_list.Rows[0].Selected = true;
				form.logic.select();
				Assert.True(form.IsSelected);
				Assert.Equal("2", form.SelectedValue);
			}
			finally
			{
				form.Dispose();
			}
		}
	}
}
