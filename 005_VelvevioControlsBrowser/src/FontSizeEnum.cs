/*
 * Font size steps mapped to CSS keyword sizes. Default (0) and Medium (4) both map to medium, but
 * their numbers differ, so comparing by value treats them as distinct.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>文字サイズ</summary>
	public enum FontSizeEnum
	{
        [FontSizeAttribute("medium")]
        Default = 0,    // デフォルト
		
		[FontSizeAttribute("xx-small")]
        XXSmall = 1,    // 50%
		
		[FontSizeAttribute("x-small")]
		XSmall =2,      // 75%
		
		[FontSizeAttribute("small")]
		Small = 3,      // 89%
		
		[FontSizeAttribute("medium")]
		Medium = 4,     // 100%
		
		[FontSizeAttribute("large")]
		Large = 5,      // 120%
		
		[FontSizeAttribute("x-large")]
		XLarge = 6,     // 150%

		[FontSizeAttribute("xx-large")]
		XXLarge = 7,    // 200%
	}
}
