using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace torrelio
{
	/// <summary>
	/// BaseCheckBox
	/// </summary>
	public class BaseCheckBox : CheckBox,IBaseControl,IFocusControl
	{
		private string _groupId = string.Empty; //グループID
		/// <summary>
		/// Holds the saved background colour as an int. BackColorKeepFlg tells whether a saved
		/// value exists.
		/// </summary>
		private int _keepBackColor = 0; //バックカラー退避
		private bool _backColorKeepFlg = false; //バックカラー退避フラグ

		/// <summary>
		/// バックカラー退避フラグ
		/// </summary>
		public bool BackColorKeepFlg
		{
			get { return this._backColorKeepFlg; }
			set { this._backColorKeepFlg = value; }
		}

		/// <summary>
		/// バックカラー退避
		/// </summary>
		public int KeepBackColor
		{
			get { return this._keepBackColor; }
			set { this._keepBackColor = value; }
		}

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
		public BaseCheckBox() : base()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// フォーカス処理
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">EventArgs</param>
		private void BaseCheckBox_Enter(object sender, EventArgs e)
		{
			try
			{
				// Errors in focus handling are logged and swallowed, so a failing handler never
				// stops focus from moving.
				ControlUtil.getFocusOperation(this);
			}
			catch (Exception exp)
			{
				Logger.errorLog(exp);
			}
		}

		/// <summary>
		/// フォーカス喪失処理
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">EventArgs</param>
		private void BaseCheckBox_Leave(object sender, EventArgs e)
		{
			try
			{
				ControlUtil.lostFocusOperation(this);
			}
			catch (Exception exp)
			{
				Logger.errorLog(exp);
			}
		}

		/// <summary>
		/// チェック状態変更
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">EventArgs</param>
		private void BaseCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// A box that is not on any form yet is skipped; a form that is not a BaseForm
				// makes the cast throw, and the error is logged.
				BaseForm baseForm = (BaseForm)this.FindForm();
				if (baseForm != null)
				{
					baseForm.checkEvent(this);
				}
			}
			catch (Exception exp)
			{
				Logger.errorLog(exp);
			}
		}

		//Form は dispose をオーバーライドしてコンポーネント一覧を消去します。
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseCheckBox
			// 
			this.Leave += new System.EventHandler(this.BaseCheckBox_Leave);
			this.Enter += new System.EventHandler(this.BaseCheckBox_Enter);
			this.CheckedChanged += new System.EventHandler(this.BaseCheckBox_CheckedChanged);
			this.ResumeLayout(false);

		}
	}
}
