namespace torrelio
{
    /******************************************
     * 項目検索イベント引数クラス
     * ******************************************/
    public class GridItemCheckEventArgs
    {
        /// <summary>項目ID</summary>
        public string FieldId;
        /// <summary>列ID</summary>
        public string ColId;
        /// <summary>行番号</summary>
        public int RowNo;
        /// <summary>検索値</summary>
        public object CheckedValue;
        /// <summary>エラーフラグ</summary>
        public bool errorFlg;
        /// <summary>値変更フラグ</summary>
        public bool valueChanged;
        /// <summary>変更値</summary>
        public object NewValue;
        /// <summary>初期化フラグ</summary>
        public bool savedClearFlg;
    }

    /******************************************
     * フォーカスコントロールイベント引数クラス
     * ******************************************/
    public class FocusControlEventArgs
    {
        /// <summary>確定フラグ</summary>
        public bool Handled;
        /// <summary>行番号</summary>
        public int RowNo;
        /// <summary>フォーカス項目ID</summary>
        public System.Collections.ArrayList focusFields;
        /// <summary>必須項目ID</summary>
        public System.Collections.ArrayList needFields;
    }

    /******************************************
     * 項目検索イベント引数クラス
     * ******************************************/
    public class FieldItemCheckEventArgs
    {
        /// <summary>項目ID</summary>
        public string FieldId;
        /// <summary>検索値</summary>
        public object CheckedValue;
        /// <summary>エラーフラグ</summary>
        public bool errorFlg;
        /// <summary>値変更フラグ</summary>
        public bool valueChanged;
        /// <summary>変更値</summary>
        public object NewValue;
    }
}
