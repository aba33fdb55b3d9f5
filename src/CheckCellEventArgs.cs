using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// グリッドのチェックイベント用データクラス
    /// </summary>
    public class CheckCellEventArgs
    {
        /// <summary>行番号</summary>
        public int RowNo;

        /// <summary>列Id</summary>
        public string colId;

        /// <summary>フィールドの値</summary>
        public string fieldValue;

        /// <summary>列名</summary>
        public string colTitle;

        /// <summary>エラーメッセージID</summary>
        public string msgId;

        /// <summary>エラーメッセージパラメータ</summary>
        public string[] msgParams;

        /// <summary>エラーフラグ</summary>
        public bool isError = false;

        /// <summary>検証メソッド内でメッセージ表示するフラグ</summary>
        public bool showMessage = false;
    }
}
