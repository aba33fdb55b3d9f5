/*
 * Builds the customer search dialog in code: two condition boxes, a read-only result grid and
 * three function buttons, all forwarding to a CustomerSearchLogic created in Load. Double-clicking
 * a row selects it just as F9 does. When AutoSelectMode is set, the Load handler runs
 * search(false) at once.
 */
using System.Drawing;
using System.Windows.Forms;
using torrelio;

namespace example
{
	/// <summary>
	/// 顧客検索画面（設定：conf/CustomerSearch.conf、SQL：sql/CustomerSearch.sql）
	/// </summary>
	public class CustomerSearch : BaseSearchForm
	{
		internal CustomerSearchLogic logic;

		internal BaseTextBox cond_nm;
		internal BaseTextBox cond_kbn;
		internal BaseGrid grd_list;
		internal Button btnF05, btnF09, btnF12;

		public CustomerSearch()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 画面部品の配置
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "CustomerSearch";
			this.Text = "顧客検索";
			this.ClientSize = new Size(560, 400);

			cond_nm = new BaseTextBox();
			addField("顧客名", cond_nm, "cond_nm", 10, 150, 1);
			cond_kbn = new BaseTextBox();
			cond_kbn.CodeKbn = "KBN";
			addField("区分", cond_kbn, "cond_kbn", 40, 40, 2);

			grd_list = new BaseGrid();
			grd_list.Name = "grd_list";
			grd_list.Location = new Point(10, 75);
			grd_list.Size = new Size(540, 270);
			grd_list.ReadOnly = true;
			grd_list.TabIndex = 3;
			grd_list.CellDoubleClick += delegate { logic.select(); };
			this.Controls.Add(grd_list);

			btnF05 = addFunction("btnF05", "F5 検索", 0, delegate { logic.search(); });
			btnF09 = addFunction("btnF09", "F9 選択", 1, delegate { logic.select(); });
			btnF12 = addFunction("btnF12", "F12 閉じる", 2, delegate { logic.end(); });

			this.Load += delegate
			{
				logic = new CustomerSearchLogic(this);
				logic.init();
				if (AutoSelectMode)
				{
					logic.search(false);
				}
			};
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Unlike CustomerEntry.addField, x is fixed here (label at 10, control at 110), and the
		/// width comes before tabIndex, so cond_nm is 150 wide at y=10.
		/// </summary>
		private void addField(string caption, Control c, string name, int y, int width, int tabIndex)
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point(10, y + 3);
			label.AutoSize = true;
			this.Controls.Add(label);
			c.Name = name;
			c.Location = new Point(110, y);
			c.Size = new Size(width, 22);
			c.TabIndex = tabIndex;
			this.Controls.Add(c);
		}

		private Button addFunction(string name, string text, int pos, System.EventHandler click)
		{
			Button b = new Button();
			b.Name = name;
			b.Text = text;
			b.TabStop = false;
			b.Location = new Point(10 + pos * 125, 360);
			b.Size = new Size(115, 30);
			b.Click += click;
			this.Controls.Add(b);
			return b;
		}
	}
}
