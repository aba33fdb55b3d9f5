/*
 * Keeps the F9 select button enabled only while results are shown: BaseSearchLogic's beginSearch
 * hook disables it and beginSelect enables it.
 */
using torrelio;

namespace example
{
	/// <summary>
	/// 顧客検索画面のロジック
	/// </summary>
	public class CustomerSearchLogic : BaseSearchLogic
	{
		public CustomerSearchLogic(CustomerSearch form) : base(form)
		{
		}

		/// <summary>
		/// 検索条件の入力に戻ったとき：選択は不可
		/// </summary>
		protected override void beginSearch()
		{
			setFieldEnabled("btnF09", false);
		}

		/// <summary>
		/// 検索結果を表示したとき：選択を可能にする
		/// </summary>
		protected override void beginSelect()
		{
			setFieldEnabled("btnF09", true);
		}
	}
}
