namespace torrelio
{
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Text cell whose background follows its read-only state and whose editor takes its limits
    /// from the owning BaseGridTextBoxColumn.
    /// </summary>
    public class BaseGridTextBoxCell : DataGridViewTextBoxCell
    {
        #region private...

        private Color getLockBackColor()
        {
            // A cell not yet attached to a grid cannot reach BaseGrid, so it falls back to the
            // same default lock colour the column uses.
            if (DataGridView == null)
            {
                return Color.FromArgb(128, 255, 255);
            }
            return ((BaseGrid)DataGridView).LockBackColor;
        }

        private void setBackColor()
        {
            this.Style.BackColor = ReadOnly ? getLockBackColor() : Color.White;
        }

        #endregion

        #region DataGridView 継承

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                // Recolouring happens on every ReadOnly assignment, so a cell made editable again
                // returns to white.
                setBackColor();
            }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's base puts in the cell's own editing control unless the cell already holds
            // the one the grid created from EditType.
            if (System.Type.GetType("Mono.Runtime") != null)
            {
                typeof(DataGridViewTextBoxCell).GetField("editingControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, DataGridView.EditingControl);
            }
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The editing control is shared by the grid and reused between cells, so the column's
            // limits are reapplied each time editing starts.
            BaseGridTextBoxEditingControl ctl = (BaseGridTextBoxEditingControl)DataGridView.EditingControl;
            if (ctl != null)
            {
                BaseGridTextBoxColumn col = (BaseGridTextBoxColumn)OwningColumn;
                ctl.MaxLength = col.MaxInputLength;
                ctl.ByteMode = col.ByteMode;
            }
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            // Mono parses with the converter of the value the cell holds (a double once the grid
            // has rounded it), so letters would throw; the cell's ValueType is used, as on .NET.
            if (System.Type.GetType("Mono.Runtime") != null && valueTypeConverter == null)
            {
                valueTypeConverter = System.ComponentModel.TypeDescriptor.GetConverter(ValueType);
            }
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        public override System.Type EditType
        {
            get { return typeof(BaseGridTextBoxEditingControl); }
        }

        #endregion
    }
}
