/*
 * A MaskedTextBox that a DataGridView can host as a cell editor. The grid assigns the grid and row
 * properties and reads EditingControlFormattedValue when it commits. Every text change sets the
 * changed flag and marks the current cell dirty, so the grid knows to commit.
 */
namespace torrelio
{
	using System.Windows.Forms;

	/// <summary>
	/// マスク付きテキストボックスの編集用コントロール
	/// </summary>
	public class BaseGridMaskedTextBoxEditingControl : MaskedTextBox, IDataGridViewEditingControl
	{
		private DataGridView _grid;
		private int _rowIndex;
		private bool _valueChanged = false;

		public BaseGridMaskedTextBoxEditingControl()
		{
			this.TabStop = false;
		}

		#region IDataGridViewEditingControl

		public DataGridView EditingControlDataGridView
		{
			get { return _grid; }
			set { _grid = value; }
		}

		/// <summary>
		/// リテラルを含む文字列（例 2024/03/05）、未入力なら ""
		/// </summary>
		public object EditingControlFormattedValue
		{
			get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
			set { this.Text = value as string; }
		}

		public int EditingControlRowIndex
		{
			get { return _rowIndex; }
			set { _rowIndex = value; }
		}

		public bool EditingControlValueChanged
		{
			get { return _valueChanged; }
			set { _valueChanged = value; }
		}

		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			this.ForeColor = dataGridViewCellStyle.ForeColor;
			this.BackColor = dataGridViewCellStyle.BackColor;
		}

		/// <summary>
		/// Keeps the caret keys, Home, End and Delete inside the box so the user can move within
		/// the mask. Any other key is kept by the editor only when the grid does not want it.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.Delete:
					return true;
			}
			return !dataGridViewWantsInputKey;
		}

		/// <summary>
		/// Briefly switches TextMaskFormat to see whether any character was typed without prompts
		/// or literals, then reads the text with literals and restores the caller's format. A mask
		/// with nothing typed therefore gives "" rather than its literals alone.
		/// </summary>
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			MaskFormat format = this.TextMaskFormat;
			this.TextMaskFormat = MaskFormat.ExcludePromptAndLiterals;
			bool isEmpty = this.Text.Length == 0;
			this.TextMaskFormat = MaskFormat.IncludeLiterals;
			string text = this.Text;
			this.TextMaskFormat = format;
			return isEmpty ? "" : text;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
			if (selectAll)
			{
				this.SelectAll();
			}
		}

		#endregion

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			// 変更をグリッドへ通知する
			_valueChanged = true;
			// _grid is null until the grid assigns EditingControlDataGridView, so text set before
			// then only sets the flag.
			if (_grid != null)
			{
				_grid.NotifyCurrentCellDirty(true);
			}
		}
	}
}
