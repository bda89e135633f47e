/*
 * A single ruby text size, 60%, read through FontSizeAttribute.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>文字サイズ</summary>
	public enum RubyFontSizeEnum
	{
		[FontSizeAttribute("60%")]
		Default = 0,    // デフォルト
	}
}
