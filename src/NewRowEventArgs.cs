using System.Windows.Forms;
using System.Collections;

namespace torrelio
{
    /// <summary>
    /// グリッドの行追加イベント用データクラス
    /// </summary>
    public class NewRowEventArgs
    {
        /// <summary>追加行番号</summary>
        public int RowNo;

        /// <summary>行デフォルト値</summary>
        public Hashtable DefaultValues;
    }
}
