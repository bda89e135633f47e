/*
 * Lists the text decorations. Each one is tagged with an element name, a class, a style template
 * and a priority, which the extension methods at the end read back by reflection. Many decorations
 * share the span element and differ only in class or style. Templates holding {0} are composite
 * format strings that take one argument. None carries empty strings and priority 0. Priorities do
 * not follow declaration order: TextCombine is 1, the underlines 2 to 5, Italic 6, Bold 7, the
 * emphasis marks 8 to 12, FontColor 13, Superscript 14 and Subscript 15.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>文字装飾</summary>
	public enum DecorationEnum
	{
		[Name("")]
		[Clazz("")]
		[StyleAttribute("")]
		[Priority(0)]
		None = 0,   // 装飾なし
		[Name("b")]
		[Clazz("")]
		[StyleAttribute("")]
		[Priority(7)]
		Bold,       // 太字
		[Name("i")]
		[Clazz("")]
		[StyleAttribute("")]
		[Priority(6)]
		Italic,     // 斜体
		/// <summary>
		/// The four underline styles share one template, which applies the same argument to the
		/// bottom and right borders; only the class and priority tell them apart.
		/// </summary>
		[Name("span")]
		[Clazz("underline-solid")]
		[StyleAttribute("border-bottom-color: {0}; border-right-color: {0};")]
		[Priority(2)]
		UnderLineSolid,     // 実線アンダーライン
		[Name("span")]
		[Clazz("underline-dotted")]
		[StyleAttribute("border-bottom-color: {0}; border-right-color: {0};")]
		[Priority(3)]
		UnderLineDotted,    // 点線アンダーライン
		[Name("span")]
		[Clazz("underline-dashed")]
		[StyleAttribute("border-bottom-color: {0}; border-right-color: {0};")]
		[Priority(4)]
		UnderLineDashed,    // 破線アンダーライン
		[Name("span")]
        [Clazz("underline-double")]
		[StyleAttribute("border-bottom-color: {0}; border-right-color: {0};")]
		[Priority(5)]
		UnderLineDouble,    // 二重線アンダーライン
		[Name("span")]
		[Clazz("em_disc")]
		[StyleAttribute("")]
		[Priority(8)]
		EmphasisDot,        // 傍点
		[Name("span")]
        [Clazz("em_large-circle")]
		[StyleAttribute("")]
		[Priority(9)]
		EmphasisCircle,     // 丸傍点
		[Name("span")]
		[Clazz("em_accent")]
		[StyleAttribute("")]
		[Priority(10)]
		EmphasisSesame,     // ゴマ傍点
		[Name("span")]
		[Clazz("em_dot")]
		[StyleAttribute("")]
		[Priority(11)]
		EmphasisDoubleCircle,   // 二重丸傍点
		[Name("span")]
		[Clazz("em_triangle")]
		[StyleAttribute("")]
		[Priority(12)]
		EmphasisTriangle,       // 三角傍点
		[Name("span")]
		[Clazz("")]
		[StyleAttribute("color: {0};")]
		[Priority(13)]
		FontColor,      // 文字色
		[Name("span")]
		[Clazz("tcy")]
		[StyleAttribute("")]
		[Priority(1)]
		TextCombine,    // 縦中横
        [Name("sup")]
        [Clazz("")]
        [StyleAttribute("")]
        [Priority(14)]
        Superscript,        // 上付き
        [Name("sub")]
        [Clazz("")]
        [StyleAttribute("")]
        [Priority(15)]
        Subscript           // 下付き
	}

	/// <summary>The attribute helpers for a decoration, called as its own methods.</summary>
	public static class DecorationEnumExtensions
	{
		/// <summary>
		/// Each call does a fresh reflection lookup and, like the attribute helpers, throws for a
		/// value outside the named fields.
		/// </summary>
		public static string GetName(this DecorationEnum value) {
			return NameAttribute.GetName(value);
		}

		public static string GetClazz(this DecorationEnum value) {
			return ClazzAttribute.GetClazz(value);
		}

		public static string GetStyle(this DecorationEnum value) {
			return StyleAttribute.GetStyle(value);
		}

		public static int GetPriority(this DecorationEnum value) {
			return PriorityAttribute.GetPriority(value);
		}
	}
}
