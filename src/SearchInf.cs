namespace torrelio {
    /// <summary>
    /// 画面情報を定義したメタクラスです。
    /// </summary>
    public abstract class SearchInf {
        /// <summary>
        /// 画面モードを表す列挙型です。
        /// </summary>
        public enum MODE{
            /// <summary>
            /// 初期状態（空表示）
            /// </summary>
            NONE = 0, 
            
            /// <summary>
            /// 読み込み済み
            /// </summary>
            LOAD = 1
        }
    }
}
