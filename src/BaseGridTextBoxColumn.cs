/*
 * Defines a grid text column whose cells are BaseGridTextBoxCell and which holds the input limit,
 * byte mode and locked color. When one of its cells starts editing, the cell copies MaxInputLength
 * and ByteMode into the editing control, so changes take effect at the next edit.
 */
namespace torrelio
{
    using System.Drawing;
    using System.Windows.Forms;
    using System;

    public class BaseGridTextBoxColumn : DataGridViewColumn
    {
        #region メンバー変数...

        /// <summary>
        /// Stays zero unless set. The cell passes it unchanged into the editing control's
        /// MaxLength.
        /// </summary>
        private int _maxInputLength;
        private Color _lockBackColor = Color.FromArgb(128, 255, 255);
        private bool _byteMode = false;
        #endregion

        #region 公開プロパティ...

        public BaseGridTextBoxColumn()
            : base(new BaseGridTextBoxCell())
        {
        }

        // .LockBackColor
        public Color LockBackColor
        {
            get { return _lockBackColor; }
            set { _lockBackColor = value; }
        }

        // .MaxInputLength
        public int MaxInputLength
        {
            get { return _maxInputLength; }
            set { _maxInputLength = value; }
        }

        public bool ByteMode
        {
            get { return _byteMode; }
            set { _byteMode = value; }
        }

        // .Clone()
        public override object Clone()
        {
            // base.Clone creates an instance of this type but copies only base column settings.
            // These three values are copied here so that copied columns keep their limit, byte
            // mode and color.
            BaseGridTextBoxColumn clone = (BaseGridTextBoxColumn)base.Clone();
            clone.MaxInputLength = MaxInputLength;
            clone.ByteMode = ByteMode;
            clone.LockBackColor = LockBackColor;
            return clone;
        }

        #endregion

        #region 継承 DataGridViewColumn

        // .CellTemplate
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Cells of this column must be BaseGridTextBoxCell, because that cell casts its
                // owning column to this class when editing starts.
                if (!(value is BaseGridTextBoxCell))
                {
                    throw new InvalidCastException("BaseGridTextBoxCell を指定して下さい。");
                }
                base.CellTemplate = value;
            }
        }

        Color getLockBackColor()
        {
            return LockBackColor;
        }

        void setBackColor()
        {
            // The color is applied only when ReadOnly is assigned, so LockBackColor has to be set
            // before ReadOnly for the new color to show.
            this.DefaultCellStyle.BackColor = ReadOnly ? getLockBackColor() : Color.White;
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                setBackColor();
            }
        }
        #endregion
    }
}
