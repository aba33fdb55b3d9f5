/*
 * Defines a DataGridView column whose cells are edited through
 * BaseGridMaskedTextBoxEditingControl. The column is built with a BaseGridMaskedTextBoxCell as its
 * template and rejects any other template type. When a cell starts editing, it loads its formatted
 * value into the editing control and copies the owning column's Mask onto it. The column also
 * colours its default cell style from its ReadOnly state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace torrelio
{
    /// <summary>
    /// マスク付きテキストボックスのセル
    /// </summary>
    public class BaseGridMaskedTextBoxCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseGridMaskedTextBoxCell()
            : base()
        {

        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's base would put in its own text box in place of the grid's masked editor.
            if (Type.GetType("Mono.Runtime") == null)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            }

            //編集用コントロールを取得する
            BaseGridMaskedTextBoxEditingControl ctl =
                this.DataGridView.EditingControl as BaseGridMaskedTextBoxEditingControl;
            // If the grid's editing control is not a BaseGridMaskedTextBoxEditingControl, neither
            // the text nor the mask is set.
            if (ctl != null)
            {
                //セルの値を設定する
                string strValue = initialFormattedValue as string;
                // A null or non-string formatted value starts the editor empty.
                ctl.Text = (strValue != null) ? strValue : "";

                //セルのMaskプロパティを設定する
                BaseGridMaskedTextBoxColumn col =
                    this.OwningColumn as BaseGridMaskedTextBoxColumn;
                // The mask is read from the column each time editing starts, so a change to Mask
                // takes effect at the next edit.
                if (col != null) { ctl.Mask = col.Mask; }
            }
        }

        /// <summary>
        /// The grid uses EditType to decide which editing control to create for this cell.
        /// </summary>
        public override Type EditType { get { return typeof(BaseGridMaskedTextBoxEditingControl); } }
        /// <summary>
        /// ValueType object lets the cell hold values of any type.
        /// </summary>
        public override Type ValueType { get { return typeof(object); } }

        /// <summary>
        /// DefaultNewRowValue
        /// </summary>
        public override object DefaultNewRowValue { get { return base.DefaultNewRowValue; } }
    }

    /// <summary>
    /// マスク付きテキストボックスの列
    /// </summary>
    public class BaseGridMaskedTextBoxColumn : DataGridViewColumn
    {
        public BaseGridMaskedTextBoxColumn()
            : base(new BaseGridMaskedTextBoxCell())
        { }

        private string maskValue = "";
        public string Mask
        {
            get { return maskValue; }
            set { maskValue = value; }
        }

        private bool sepIncludeValue = false;
        public bool SepInclude
        {
            get { return sepIncludeValue; }
            set { sepIncludeValue = value; }
        }

        private System.Drawing.Color _lockBackColor = Color.FromArgb(128, 255, 255);
        public Color LockBackColor
        {
            get { return _lockBackColor; }
            set { _lockBackColor = value; }
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            // base.Clone does not copy these custom properties, so they are set here.
            BaseGridMaskedTextBoxColumn col = (BaseGridMaskedTextBoxColumn)base.Clone();
            col.Mask = this.Mask;
            col.SepInclude = this.SepInclude;
            col.LockBackColor = this.LockBackColor;
            return col;
        }

        /// <summary>
        /// BaseGridMaskedTextBoxCell以外がCellTemplateに設定されようとしたら、
        /// InvalidCastExceptionをスローする
        /// </summary>
        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                //BaseGridMaskedTextBoxCell以外がキャストされようとしたら、
                //InvalidCastExceptionをスローする
                if (!(value is BaseGridMaskedTextBoxCell))
                {
                    // Rejecting other cell types keeps every new cell able to set up the masked
                    // editor.
                    throw new
                        InvalidCastException("BaseGridMaskedTextBoxCellオブジェクトを指定してください。");
                }
                base.CellTemplate = value;

            }
        }

        private Color getLockBackColor()
        {
            return this.LockBackColor;
        }

        private void setBackColor()
        {
            // LockBackColor is read only when ReadOnly is assigned, so changing it later does not
            // recolour the column until ReadOnly is set again. A writable column is reset to
            // white.
            if (this.ReadOnly)
                this.DefaultCellStyle.BackColor = getLockBackColor();
            else
                this.DefaultCellStyle.BackColor = Color.White;
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                // The base value is set first so that setBackColor reads the new state.
                base.ReadOnly = value;
                setBackColor();
            }
        }
    }
}
