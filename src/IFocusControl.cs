namespace torrelio
{
    /// <summary>
    /// フォーカス表示のインターフェース
    /// </summary>
    public interface IFocusControl
    {
        /// <summary>
        /// フォーカス時背景色を取得／設定します。
        /// </summary>
        int KeepBackColor { get; set; }

        /// <summary>
        /// アクティブになっても背景色を変えないかどうかのフラグ
        /// </summary>
        bool BackColorKeepFlg { get; set; }
    }
}
