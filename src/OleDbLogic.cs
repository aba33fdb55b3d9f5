namespace torrelio
{
    /// <summary>
    /// OLEDB経由で対象データベースにアクセスするロジッククラスです。
    /// </summary>
    public class OleDbLogic : BaseLogic
    {
        /// <summary>
        /// OLEDB利用モードかどうかを判定します。
        /// </summary>
        /// <returns>
        /// OLEDB利用モードの場合はtrue、
        /// それ以外はfalse
        /// </returns>
        protected override bool isOleDbMode()
        {
            // This subclass exists only to switch BaseLogic into OLEDB mode; all other behaviour
            // is inherited.
            return true;
        }
    }
}
