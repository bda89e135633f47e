using System.Web;

using Awesomium.Core;
using Awesomium.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// DAISY編集対応ViewBrowser
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// 画像編集管理クラス
        /// </summary>
        protected partial class ImageEditManager : DaisyEditBrowser.FigureManager, DaisyViewBrowser.IVisibleManager
        {
        }
    }
}
