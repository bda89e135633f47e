/*
 * Declares the nested contract for toggling visibility and applying updates.
 */
namespace Velvevio.Controls.Browser 
{
	public partial class DaisyViewBrowser : ViewBrowser 
	{
		protected interface IVisibleManager
		{
			bool IsVisible { get; set; }
			void Update(bool immed);
		}
	}
}
