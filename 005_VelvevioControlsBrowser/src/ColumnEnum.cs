/*
 * Column layouts, each tagged with the body element and a multicolumn style name.
 */
namespace Velvevio.Controls.Browser
{
	public enum ColumnEnum
	{
		[Name("body")]
		[StyleAttribute("multicol2")]
		CL_TWO,		// 2段組
		[Name("body")]
		[StyleAttribute("multicol3")]
		CL_THREE,	// 3段組
		[Name("body")]
		[StyleAttribute("multicol4")]
		CL_FOUR,	// 4段組
	}
}
