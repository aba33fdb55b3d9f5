/*
 * Holds the target object ID and the search ID for an item search.
 */
namespace torrelio
{
	/// <summary>
	/// 項目(フォームのオブジェクト)検索処理呼出し
	/// </summary>
	public class ItemSearchEventArgs
	{
		public string ObjectId;
		public string SearchId;
	}
}
