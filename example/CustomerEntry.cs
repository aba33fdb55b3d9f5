/*
 * Builds the customer entry screen in code and leaves all behavior to CustomerEntryLogic. Each
 * input control is created, given the name that the torrelio base form and the logic use to find
 * it, and placed through addField, addControl or addButton. The function buttons F3 to F12 and the
 * form's ItemSearch, KeyValidated and FormClosing events all forward to one CustomerEntryLogic.
 * The Load handler creates that logic and calls init on it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using torrelio;

namespace example
{
	/// <summary>
	/// 顧客登録画面（設定：conf/CustomerEntry.conf、SQL：sql/CustomerEntry.sql）
	/// </summary>
	public class CustomerEntry : BaseEntryForm
	{
		/// <summary>
		/// Assigned only in the Load handler, and every button and event delegate set up in
		/// InitializeComponent reaches the logic through this field, so those delegates depend on
		/// Load having run.
		/// </summary>
		internal CustomerEntryLogic logic;

		internal BaseTextBox cust_id;
		internal SearchButton btnCustSearch;
		internal BaseTextBox cust_nm;
		internal BaseTextBox cust_kana;
		internal BaseTextBox credit_limit;
		internal BaseTextBox start_date;
		internal CalendarButton btnStartDate;
		internal BaseTextBox kbn;
		internal BaseLabel kbn_nm;
		internal CodeListButton btnKbn;
		internal BaseComboBox pref_cd;
		internal BaseCheckBox dm_flg;
		internal BaseDateTime visit_date;
		internal BaseGrid grd_item;
		internal BaseTextBox total_amt;
		internal Button btnF03, btnF05, btnF09, btnF10, btnF11, btnF12;

		public CustomerEntry()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 画面部品の配置
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "CustomerEntry";
			this.Text = "顧客登録";
			this.ClientSize = new Size(760, 520);

			cust_id = new BaseTextBox();
			cust_id.TextKind = ControlUtil.TextKinds.NUMBER;
			cust_id.SearchId = "CUST";
			addField("顧客ID", cust_id, "cust_id", 10, 10, 100, 1);
			btnCustSearch = new SearchButton();
			btnCustSearch.LinkObject = cust_id;
			addButton(btnCustSearch, "btnCustSearch", "検索", 230, 10, 50);

			cust_nm = new BaseTextBox();
			addField("顧客名", cust_nm, "cust_nm", 10, 40, 250, 2);
			cust_kana = new BaseTextBox();
			cust_kana.TextKind = ControlUtil.TextKinds.KANA;
			addField("カナ", cust_kana, "cust_kana", 10, 70, 250, 3);
			credit_limit = new BaseTextBox();
			credit_limit.TextKind = ControlUtil.TextKinds.NUMBER;
			credit_limit.MinValue = 0;
			credit_limit.MaxValue = 99999999;
			addField("与信限度額", credit_limit, "credit_limit", 10, 100, 120, 4);
			start_date = new BaseTextBox();
			start_date.TextKind = ControlUtil.TextKinds.DATE;
			addField("取引開始日", start_date, "start_date", 10, 130, 100, 5);
			btnStartDate = new CalendarButton();
			btnStartDate.LinkControl = start_date;
			addButton(btnStartDate, "btnStartDate", "...", 230, 130, 30);

			kbn = new BaseTextBox();
			kbn.CodeKbn = "KBN";
			addField("区分", kbn, "kbn", 400, 10, 40, 6);
			kbn_nm = new BaseLabel();
			addControl(kbn_nm, "kbn_nm", 580, 10, 100);
			kbn.NameObject = kbn_nm;
			btnKbn = new CodeListButton();
			btnKbn.LinkObject = kbn;
			addButton(btnKbn, "btnKbn", "...", 545, 10, 30);
			pref_cd = new BaseComboBox();
			pref_cd.CodeKbn = "PREF";
			addField("都道府県", pref_cd, "pref_cd", 400, 40, 150, 7);
			dm_flg = new BaseCheckBox();
			dm_flg.Text = "DM送付";
			addField("", dm_flg, "dm_flg", 400, 70, 100, 8);
			visit_date = new BaseDateTime();
			addField("訪問日", visit_date, "visit_date", 400, 100, 100, 9);

			grd_item = new BaseGrid();
			addControl(grd_item, "grd_item", 10, 170, 740, 260);
			grd_item.TabIndex = 10;
			total_amt = new BaseTextBox();
			total_amt.TextKind = ControlUtil.TextKinds.NUMBER;
			total_amt.ReadOnly = true;
			total_amt.TabStop = false;
			addField("合計金額", total_amt, "total_amt", 520, 440, 110, 11);

			btnF03 = addFunction("btnF03", "F3 削除", 0, delegate { logic.delete(); });
			btnF05 = addFunction("btnF05", "F5 検索", 1, delegate { logic.modeRef(); });
			btnF09 = addFunction("btnF09", "F9 登録", 2, delegate { logic.regist(); });
			btnF10 = addFunction("btnF10", "F10 帳票", 3, delegate { logic.printCustomer(); });
			btnF11 = addFunction("btnF11", "F11 CSV", 4, delegate { logic.outputCsv(); });
			btnF12 = addFunction("btnF12", "F12 閉じる", 5, delegate { logic.end(); });

			this.Load += delegate
			{
				logic = new CustomerEntryLogic(this);
				logic.init();
			};
			this.ItemSearch += delegate(object sender, ItemSearchEventArgs e) { logic.searchItem(e.ObjectId, e.SearchId); };
			this.KeyValidated += delegate { logic.search(); };
			this.FormClosing += delegate(object sender, FormClosingEventArgs e) { logic.trapClosing(e); };
			this.ResumeLayout(false);
		}

		private void addControl(Control c, string name, int x, int y, int width, int height = 22)
		{
			c.Name = name;
			c.Location = new Point(x, y);
			c.Size = new Size(width, height);
			this.Controls.Add(c);
		}

		/// <summary>
		/// Puts an unnamed caption label at (x, y+3) and the control 100 pixels to its right. For
		/// example, cust_id at x=10 gets its box at x=110.
		/// </summary>
		private void addField(string caption, Control c, string name, int x, int y, int width, int tabIndex)
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point(x, y + 3);
			label.AutoSize = true;
			this.Controls.Add(label);
			addControl(c, name, x + 100, y, width);
			c.TabIndex = tabIndex;
		}

		private void addButton(Button b, string name, string text, int x, int y, int width)
		{
			b.Text = text;
			b.TabStop = false;
			addControl(b, name, x, y, width);
		}

		/// <summary>
		/// Lays the function buttons out in one row at y=480, each 115 wide on a 125 step, so pos 5
		/// (F12) starts at x=635. The height is set to 30 after addButton has given it 22.
		/// </summary>
		private Button addFunction(string name, string text, int pos, EventHandler click)
		{
			Button b = new Button();
			addButton(b, name, text, 10 + pos * 125, 480, 115);
			b.Height = 30;
			b.Click += click;
			return b;
		}
	}
}
