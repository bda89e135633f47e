/*
 * Ruby markup pieces; ruby and rubyOriginal share their element and priority and differ only by
 * the original class.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>ルビ</summary>
	public enum RubyEnum
	{
		[Name("ruby")]
		[Clazz("")]
		[StyleAttribute("")]
		[Priority(-10)]
		ruby = 0,   // ルビ
		[Name("rt")]
		[Clazz("")]
		[StyleAttribute("")]
		[Priority(-9)]
		rt,         // 振り仮名
		[Name("ruby")]
		[Clazz("original")]
		[StyleAttribute("")]
		[Priority(-10)]
		rubyOriginal,// オリジナルルビ
	}
}
