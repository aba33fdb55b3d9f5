namespace torrelio
{
    /// <summary>
    /// 拡張コントロールインターフェース
    /// </summary>
    public interface IBaseControl
    {
        /// <summary>
        /// グループ化用のＩＤを取得／設定します。
        /// </summary>
        string GroupId { get; set; }
    }
}
