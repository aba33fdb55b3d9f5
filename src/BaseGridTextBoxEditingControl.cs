/*
 * Provides a grid cell editor that, in byte mode, replaces the normal paste with one that counts
 * length in Shift_JIS bytes. It inserts only as much clipboard text as fits in MaxLength bytes.
 * The owning cell sets ByteMode and MaxLength each time editing starts.
 */
namespace torrelio
{
    using System.Drawing;
    using System.Windows.Forms;

    public class BaseGridTextBoxEditingControl : DataGridViewTextBoxEditingControl
    {
        #region 公開プロパティ

        private bool _byteMode = false;
        public bool ByteMode
        {
            get { return _byteMode; }
            set { _byteMode = value; }
        }
        #endregion

        #region フォームへ追加

        void InitializeComponent()
        {
            this.SuspendLayout();

            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));

            this.ResumeLayout(false);
        }

        #endregion

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Message 770 is the paste message. In byte mode OnPaste handles it and the base text
            // box never receives it; otherwise it passes through unchanged.
            switch (m.Msg)
            {
                //「貼り付け」メッセージの場合
                case 770:
                    if (ByteMode)
                    {
                        OnPaste(new System.EventArgs());
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        //貼り付け
        protected virtual void OnPaste(System.EventArgs e)
        {
            // Any exception, such as a failed clipboard read, is swallowed and leaves the text as
            // it was.
            try
            {
                if (!ByteMode)
                {
                    return;
                }

                //クリップボードからテキストを取得
                object data = Clipboard.GetDataObject().GetData(DataFormats.Text);
                //クリップボードが空だった場合は何もしない
                if (data == null)
                {
                    return;
                }

                //文字列を取得
                string str = data.ToString();

                //最大バイト数の判定
                int orgByte = BaseLogic.lenByte(this.Text);
                int clipByte = BaseLogic.lenByte(str);
                int selByte = BaseLogic.lenByte(this.SelectedText);
                // The bytes left are the limit minus the bytes that remain once the selection is
                // replaced. For example, MaxLength 10 with text "abcdef" and "ab" selected gives
                // 10 - (6 - 2) = 6. A MaxLength of 0 leaves no room, so nothing is pasted.
                int ableByteSize = this.MaxLength - (orgByte - selByte);
                if (ableByteSize <= 0)
                {
                    return;
                }

                if (ableByteSize >= clipByte)
                {
                    this.SelectedText = str;
                    return;
                }

                // 文字単位で残りバイト数に収まるまで詰める
                string clipText = str.Substring(0, System.Math.Min(ableByteSize, str.Length));
                // Every character takes at least one byte, so at most ableByteSize characters can
                // fit. Trailing characters are then dropped until the byte count fits. For
                // example, with 4 bytes left, "あいう" (6 bytes) trims to "あい".
                while (BaseLogic.lenByte(clipText) > ableByteSize)
                {
                    clipText = clipText.Substring(0, clipText.Length - 1);
                }
                this.SelectedText = clipText;
                return;

            }
            catch
            {
            }
        }
    }
}
