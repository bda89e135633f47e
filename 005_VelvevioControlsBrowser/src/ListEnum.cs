namespace Velvevio.Controls.Browser
{
	// 箇条書
	public enum ListEnum
	{
		/// <summary>
		/// Only LI maps to li; every other member maps to ul and differs only in list-style-type.
		/// </summary>
		[Name("li")]
		[StyleAttribute("")]
		LI = 0,		// <li>
		[Name("ul")]
		[StyleAttribute("list-style-type: none;")]
		UL_NONE,	// <ul style="list-style-type: none;">
		[Name("ul")]
		[StyleAttribute("list-style-type: disc;")]
		UL_DISC,	// <ul style="list-style-type: disc;">
		[Name("ul")]
		[StyleAttribute("list-style-type: square;")]
		UL_SQUARE,	// <ul style="list-style-type: square;">
		[Name("ul")]
		[StyleAttribute("list-style-type: circle;")]
		UL_CIRCLE,	// <ul style="list-style-type: circle;">
		[Name("ul")]
		[StyleAttribute("list-style-type: decimal;")]
		DECIMAL,	// <ul style="list-style-type: decimal;">
	}
}
