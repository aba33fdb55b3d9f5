namespace torrelio
{
    /// <summary>
    /// 検索フォームインターフェース
    /// </summary>
    public interface ISearchForm
    {
        /// <summary>
        /// 選択フラグを取得／設定します
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// 選択値を取得／設定します
        /// </summary>
        string SelectedValue { get; set; }

        /// <summary>
        /// 保存モードを取得／設定します
        /// </summary>
        bool SaveMode { get; set; }
    }
}
