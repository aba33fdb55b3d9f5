namespace torrelio
{
	/// <summary>
	/// IME変換結果イベント
	/// </summary>
	public class CompositionCompletedEventArgs : System.EventArgs
	{
		/// <summary>
		/// 変換結果の読み文字列
		/// </summary>
		public string ReadString;

		public CompositionCompletedEventArgs(string readString)
		{
			ReadString = readString;
		}
	}
}
