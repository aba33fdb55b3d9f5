/*
 * Text box that hooks its window procedure to report the reading string of a completed IME
 * conversion. When a WM_IME_COMPOSITION message carries the GCS_RESULTREADSTR flag and
 * CompositionCompleted has a handler, it reads that string from the window's input context through
 * Imm32 and raises the event before normal message handling continues.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace torrelio
{
    /// <summary>
    /// 画面部品コンバート用 テキストボックス
    /// </summary>
    public class ConvTextBox : BaseTextBox
    {

        #region CompositionCompleted(Win32APIのフック）

        //IMEの変換結果を取得
        [DllImport("Imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);
        [DllImport("Imm32.dll")]
        private static extern Int32 ImmGetCompositionString(IntPtr hIMC, Int32 dwIndex, System.Text.StringBuilder lpBuf, Int32 dwBufLen);
        [DllImport("Imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        //Windowsメッセージ/コマンド定数
        private const Int32 WM_IME_COMPOSITION = 0x010F;
        //lParam定数
        private const Int32 GCS_RESULTREADSTR = 0x200;

        //メッセージをWindowProcの呼出し前に受信
        protected override void WndProc(ref Message m)
        {
            // With no subscriber, no input-context calls are made and the message goes straight to
            // base handling.
            if (CompositionCompleted != null)
            {
                if ((m.Msg == WM_IME_COMPOSITION) && ((m.LParam.ToInt32() & GCS_RESULTREADSTR) == GCS_RESULTREADSTR))
                {
                    //変換結果文字列を取得
                    IntPtr hIMC = ImmGetContext(this.Handle);
                    // The first call, with a null buffer and zero length, only returns the size
                    // needed. The builder is then filled with that many spaces so that its Length
                    // can be passed as the buffer size in the second call.
                    int BufLen = ImmGetCompositionString(hIMC, GCS_RESULTREADSTR, null, 0);
                    System.Text.StringBuilder strB = new System.Text.StringBuilder(BufLen);
                    strB.Append(new string(' ', BufLen));
                    ImmGetCompositionString(hIMC, GCS_RESULTREADSTR, strB, strB.Length);
                    // The context taken above is released before the event is raised, so handlers
                    // run without it held.
                    ImmReleaseContext(this.Handle, hIMC);

                    //変換結果時にフックしたいライブラリ側
                    CompositionCompletedEventArgs cm = new CompositionCompletedEventArgs(strB.ToString());
                    // The event is raised synchronously on the window's message thread, before
                    // base.WndProc handles the same message.
                    CompositionCompleted(this, cm);
                }
            }
            //メッセージを処理
            base.WndProc(ref m);
        }


        public delegate void CompositionCompletedEventHandler(object sender, CompositionCompletedEventArgs e);
        //変換結果発生時
        public event CompositionCompletedEventHandler CompositionCompleted;

        #endregion
    }
}
