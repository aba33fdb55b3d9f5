namespace torrelio
{
	/// <summary>
	/// 起動パラメタ
	/// </summary>
	public class DispatchEventArgs
	{
		/// <summary>
		/// Launch parameters, stored as a plain array.
		/// </summary>
		public string[] paramAry;
	}
}
