/*
 * Starts the sample with CustomerEntry as the main form. The assembly attribute lets
 * torrelio.Tests reach internal members such as the forms' control fields.
 */
using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("torrelio.Tests")]

namespace example
{
	/// <summary>
	/// サンプルプログラムの起動（顧客登録画面）
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new CustomerEntry());
		}
	}
}
