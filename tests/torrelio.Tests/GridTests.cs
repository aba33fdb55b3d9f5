/*
 * Tests BaseGrid on a small form whose grid is set up from its conf section. It covers cell rules
 * and change flags, the masked date editor, Enter navigation, loading by SQL and by script, row
 * insert and hide, save checks, transactional save and delete, and selected values. Each test
 * builds a fresh form after the reset section of the GridTestForm script has run, and sets the
 * slip and program id as session values before Show.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace torrelio.Tests
{
	/// <summary>A detail screen: one grid configured from GridTestForm.conf [grdDtl] and a total label.</summary>
	public class GridTestForm : BaseForm
	{
		public BaseGrid grid = new BaseGrid();
		public BaseLabel total = new BaseLabel();
		public TestLogic logic;

		public GridTestForm()
		{
			Name = "GridTestForm";
			grid.Name = "grdDtl";
			grid.Size = new System.Drawing.Size(640, 200);
			total.Name = "lblTotal";
			total.Top = 210;
			Controls.Add(grid);
			Controls.Add(total);
			// The logic exists only after Load, which is why GridTests reads form.logic after
			// showing the form.
			Load += delegate
			{
				logic = new TestLogic(this);
				logic.init();
			};
		}
	}

	public class GridTests : IDisposable
	{
		private GridTestForm form = new GridTestForm();
		private TestLogic logic;
		private BaseGrid grid;

		public GridTests()
		{
			TestSupport.Init();
			new TestLogic().executeFileCommit("GridTestForm", "reset", "");
			// These values are set before Show so that loading and saving can use them. g_pg
			// reappears as g_upd in the saved rows.
			form.setSessionLocalString("g_slip", "S1");
			form.setSessionLocalString("g_pg", "GridTestForm");
			Assert.Empty(TestSupport.WithMessageBoxes(() =>
			{
				form.Show();
				Application.DoEvents();
			}));
			logic = form.logic;
			grid = form.grid;
		}

		public void Dispose()
		{
			form.Dispose();
		}

		/// <summary>
		/// Types text into a cell as a user does and ends with Enter, on which the grid moves the
		/// current cell on. Returns the editor the grid put in.
		/// </summary>
		private Control type(int row, string colId, string text)
		{
			grid.CurrentCell = grid[colId, row];
			// If the grid already entered edit mode when the current cell changed, BeginEdit is
			// not needed.
			Assert.True(grid.IsCurrentCellInEditMode || grid.BeginEdit(true));
			Control editor = grid.EditingControl;
			editor.Text = text;
			// Leaving for g_no, or for g_cd when g_no itself is edited, ends the edit so the grid
			// commits and checks the value.
			grid.CurrentCell = grid[colId == "g_no" ? "g_cd" : "g_no", row];
			Application.DoEvents();
			return editor;
		}

		private string cell(int row, string colId)
		{
			return grid.getCellString(grid[colId, row].Value);
		}

		[Fact]
		public void editedCellsGetTheGridRulesAndFlagTheirRow()
		{
			ArrayList boxes = TestSupport.WithMessageBoxes(() =>
			{
				Assert.True(grid.loadBind(logic));
				Assert.Equal(2, grid.RowCount);
				Assert.Equal("りんご", cell(0, "g_nm"));
				Assert.True(grid["g_no", 0].ReadOnly);
				Assert.Equal("2024/01/01", cell(0, "g_date"));

				// Typing a02 into g_cd upper-cases it, looks up its name and sets chg_flg on that
				// row only.
				type(0, "g_cd", "a02");
				Assert.Equal("A02", cell(0, "g_cd"));
				Assert.Equal("みかん", cell(0, "g_nm"));
				Assert.Equal("1", cell(0, "chg_flg"));
				Assert.Equal("", cell(1, "chg_flg"));

				type(1, "g_qty", "6.5");
				// The total is 9 both after 6.5 and after 7, so 6.5 is kept as a value that sums
				// like 7. abc is refused with the one box asserted at the end.
				Assert.Equal("9", form.total.Value);
				Assert.Equal(9, grid.getTotal("g_qty"));
				type(1, "g_qty", "abc");
				type(1, "g_qty", "7");
				Assert.Equal(9, grid.getTotal("g_qty"));

				// g_price is rounded to two places (1234.567 to 1234.57) and shown with a
				// thousands separator.
				type(1, "g_price", "1234.567");
				Assert.Equal(1234.57, grid["g_price", 1].Value);
				Assert.Equal("1,234.57", grid["g_price", 1].FormattedValue);

				Assert.IsType<BaseGridMaskedTextBoxEditingControl>(type(1, "g_date", "20240315"));
				// The cell shows 2024/03/15, while readCellString gives the stored form 20240315.
				Assert.Equal("2024/03/15", cell(1, "g_date"));
				Assert.Equal("20240315", grid.readCellString(1, "g_date"));

				// Enter with read-only cells focusable skips the hidden (here read-only) flag columns.
				grid.FocusReadOnlyMode = true;
				grid.Columns["chg_flg"].ReadOnly = true;
				grid.CurrentCell = grid["g_date", 0];
				// ProcessDialogKey is protected, so Enter is sent by reflection. From g_date on
				// row 0, the current cell goes on to g_no on row 1.
				typeof(BaseGrid).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(grid, new object[] { Keys.Return });
				Assert.Equal(grid["g_no", 1], grid.CurrentCell);
			});
			// Only the abc input raised a box, and its title is empty.
			Assert.Equal(new object[] { "|入力が正しくありません。" }, boxes.ToArray());
		}

		[Fact]
		public void scriptLoadedRowsAreCheckedAndSavedInOneTransaction()
		{
			bool saved = true;
			ArrayList boxes = TestSupport.WithMessageBoxes(() =>
			{
				Assert.True(grid.loadScriptBind(logic));
				Assert.Equal(new[] { "1", "2" }, new[] { cell(0, "g_no"), cell(1, "g_no") });

				grid.CurrentCell = grid["g_cd", 1];
				// insertRow(1) adds a blank row at index 1, pushing the second loaded row to index
				// 2, which is then hidden. A total of 5 + 4 = 9 shows that hidden rows are not
				// counted.
				grid.insertRow(1);
				Assert.Equal(3, grid.RowCount);
				type(1, "g_no", "3");
				type(1, "g_qty", "4");
				type(0, "g_qty", "5");
				grid.ClearSelection();
				grid["g_cd", 2].Selected = true;
				grid.hideSelectedRow();
				Assert.Equal(9, grid.getTotal("g_qty"));

				// checkSave refuses the new row, which has no item code, and names it as row 2
				// (counted from 1).
				saved = grid.checkSave();
			});
			Assert.False(saved);
			Assert.EndsWith("|2行目：品目を入力してください。", (string)Assert.Single(boxes));

			boxes = TestSupport.WithMessageBoxes(() =>
			{
				type(1, "g_cd", "b01");
				Assert.Equal("キャベツ", cell(1, "g_nm"));
				Assert.True(grid.checkSave());
				// The test opens and commits the transaction itself around saveBind.
				logic.beginTran();
				Assert.True(grid.saveBind(logic));
				logic.commitTran();
			});
			Assert.Empty(boxes);

			ArrayList rows = TestSupport.Query("select concat_ws(' ', g_no, g_cd, g_qty, g_upd) as r from t_g_detail where g_slip = 'S1' order by g_no");
			// The hidden row (g_no 2) is gone from the table, and the new row is saved with g_upd
			// taken from g_pg.
			Assert.Equal(new object[] { "1 A01 5 GridTestForm", "3 B01 4 GridTestForm" }, rows.Cast<Hashtable>().Select(r => r["r"]));

			// Deleting by a key shown through a custom mask ("2024-01-01") finds the stored "20240101".
			GridTestForm masked = new GridTestForm();
			// Renamed before Show, the grid is set up from its grdMask settings, which show g_date
			// as 2024-01-01.
			masked.grid.Name = "grdMask";
			masked.setSessionLocalString("g_slip", "S1");
			Assert.Empty(TestSupport.WithMessageBoxes(() =>
			{
				masked.Show();
				Assert.True(masked.grid.loadBind(masked.logic));
				Assert.Equal("2024-01-01", masked.grid.getCellString(masked.grid["g_date", 0].Value));
				masked.logic.beginTran();
				Assert.True(masked.grid.deleteBind(masked.logic));
				masked.logic.commitTran();
			}));
			masked.Dispose();
			// Only the row saved as g_no 3 is left for slip S1.
			Assert.Equal(new object[] { "3" }, TestSupport.Query("select g_no from t_g_detail where g_slip = 'S1'").Cast<Hashtable>().Select(r => r["g_no"]));
		}

		[Fact]
		public void selectedValuesGiveEachRowOnceAndSelectRowTellsTheRow()
		{
			int rowNo = -1;
			// SelectRow should report the row that is double-clicked below, row 1.
			grid.SelectRow += (s, e) => rowNo = e.RowNo;
			Assert.Empty(TestSupport.WithMessageBoxes(() =>
			{
				grid.loadBind(logic);
				grid.CurrentCell = grid["g_cd", 1];
				grid["g_qty", 1].Selected = true;
				grid["g_cd", 0].Selected = true;
				// getSelectedValue gives the current row's key. getSelectedAllValue gives one key
				// for each row with a selected cell, in row order, even though row 1 has two
				// selected cells.
				Assert.Equal("S1/2", grid.getSelectedValue());
				Assert.Equal(new object[] { "S1/1", "S1/2" }, grid.getSelectedAllValue().Values.Cast<object>());

				// OnCellDoubleClick is protected, so it is invoked by reflection for column g_nm
				// on row 1.
				typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["g_nm"].Index, 1) });
			}));
			Assert.Equal(1, rowNo);
		}
	}
}
