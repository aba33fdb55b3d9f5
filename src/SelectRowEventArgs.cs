namespace torrelio
{
	/// <summary>
	/// 選択行変更イベント
	/// </summary>
	public class SelectRowEventArgs
	{
		/// <summary>
		/// 選択行番号
		/// </summary>
		public int RowNo;
	}
}
