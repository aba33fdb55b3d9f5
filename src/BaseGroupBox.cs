/*
 * Gives a group box a GroupId so it takes part in IBaseControl grouping. It has no event handling
 * of its own.
 */
using System.Windows.Forms;

namespace torrelio
{
	/// <summary>
	/// 拡張グループボックスです。
	/// </summary>
	public partial class BaseGroupBox : GroupBox, IBaseControl
	{
        /// <summary>グループ化用のＩＤを取得／設定します</summary>
        private string _groupId = string.Empty;

        /// <summary>
        /// グループ化用のＩＤを取得／設定します。
        /// </summary>
        public string GroupId
        {
            get{ return _groupId; }
            set{ _groupId = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
		public BaseGroupBox()
		{
			this.InitializeComponent();
		}
	}
}
