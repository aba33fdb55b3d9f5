using System.Drawing;

namespace torrelio
{
    /// <summary>
    /// 画像タグを描画するロジッククラスです。
    /// </summary>
    public abstract class AbstractVectorLogic
    {

        /// <summary>
        /// 図形タグを描画します。
        /// </summary>
        /// <param name="g">描画対象</param>
        /// <param name="filename">ファイル名</param>
        public abstract void drawImage(Graphics g, string filename,
            int px, int py, int pwidth, int pheight);

        /// <summary>
        /// 図形タグを描画します。
        /// </summary>
        /// <param name="g">描画対象</param>
        /// <param name="filename">ファイル名</param>
        public abstract void drawImage(Graphics g, string filename,
            int px, int py, int pwidth, int pheight,double densityXY);

        /// <summary>
        /// サーバーURLを指定します。
        /// </summary>
        /// <param name="sValue">
        /// サーバーURL
        /// </param>
        virtual public void setServerURL(string sValue)
        {
        }
    }
}
