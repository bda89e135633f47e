/*
 * HTML navi converter that only binds the base navi logic to the given VelvevioHtmlAuthoring.
 */
using Velvevio.Utility.Content.Single.Authoring.Html;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Html
{
    public class HtmlNaviConverter : AbstractNaviConverter
    {
        public HtmlNaviConverter(VelvevioHtmlAuthoring authoring)
        {
            this.authoring = authoring;
        }
    }
}
