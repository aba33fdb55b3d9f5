/*
 * A button that carries a no-check flag and a group ID and, when GlobalInf.autoFocusButton is set,
 * moves focus after each click to the object its BaseForm returns from getLastObject.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace torrelio
{
	/// <summary>
	/// BaseButton 
	/// </summary>
	public class BaseButton : Button, IBaseControl
	{
		private bool _noCheckFlg = false;
		/// <summary>
		/// 必須チェックを行わない
		/// </summary>
		public bool NoCheckFlg
		{
			get { return this._noCheckFlg; }
			set { this._noCheckFlg = value; }
		}

		private string _groupId = string.Empty;
		/// <summary>
		/// グループID
		/// </summary>
		public string GroupId
		{
			get { return this._groupId; }
			set { this._groupId = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BaseButton()
			: base()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// クリック処理
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnClick(EventArgs e)
		{
			// Base handling runs first, so Click subscribers finish before focus is moved.
			base.OnClick(e);
			if (GlobalInf.autoFocusButton)
			{
				// A null from FindForm casts to null and is skipped below; a form that is not a
				// BaseForm makes this cast throw.
				BaseForm form = (BaseForm)this.FindForm();
				if (form != null)
				{
					form.focusObject(form.getLastObject());
				}
			}
		}


		//Form は dispose をオーバーライドしてコンポーネント一覧を消去します。
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);

		}
		#region Windows フォーム デザイナで生成されたコード 

		private System.ComponentModel.IContainer components = null;

		#endregion
	}
}
