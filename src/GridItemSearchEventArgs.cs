/*
 * Holds the grid, column, search and follow-up event IDs for a cell search.
 */
namespace torrelio
{
	/// <summary>
	/// セル検索処理呼出し
	/// </summary>
	public class GridItemSearchEventArgs
	{
		public string FieldId;
		public string ColId;
		public string SearchId;
		public string EventId;
	}
}
