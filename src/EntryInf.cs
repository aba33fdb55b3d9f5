namespace torrelio
{
	/// <summary>
	/// 登録処理情報
	/// </summary>
	public abstract class EntryInf
	{
		/// <summary>
		/// Abstract and empty, so this type only serves as a container for the MODE and REFMODE
		/// enums, which callers reference as EntryInf.MODE and EntryInf.REFMODE.
		/// </summary>
		protected EntryInf()
		{
		}

		/// <summary>
		/// 登録画面の運用モード
		/// </summary>
		public enum MODE
		{
			/// <summary>
			/// 未指定
			/// </summary>
			NONE,
			/// <summary>
			/// 新規登録モード
			/// </summary>
			NEW,
			/// <summary>
			/// 更新モード
			/// </summary>
			UPD
		};

		/// <summary>
		/// 登録画面呼出し時のモード
		/// </summary>
		public enum REFMODE
		{
			/// <summary>
			/// 参照
			/// </summary>
			REF,
			/// <summary>
			/// 修正
			/// </summary>
			UPD,
			/// <summary>
			/// 削除
			/// </summary>
			DEL,
			/// <summary>
			/// 新規
			/// </summary>
			NEW,
			/// <summary>
			/// 複写
			/// </summary>
			COPY
		};
	}
}
