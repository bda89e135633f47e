/*
 * Heading font sizes in em; numbering starts at H1 = 0, so each value is its heading level minus
 * one.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>文字サイズ</summary>
	public enum HeadingFontSizeEnum
	{
		[FontSizeAttribute("1.5em")]
		H1,    // 見出し1
		
		[FontSizeAttribute("1.17em")]
        H2,    // 見出し2
		
		[FontSizeAttribute("1.12em")]
        H3,    // 見出し3
		
		[FontSizeAttribute("1.00em")]
        H4,    // 見出し4
		
		[FontSizeAttribute("0.83em")]
        H5,    // 見出し5
		
		[FontSizeAttribute("0.67em")]
        H6,    // 見出し6
	}
}
