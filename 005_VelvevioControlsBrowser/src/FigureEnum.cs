/*
 * Figure kinds, each tagged with the element name that NameAttribute reads.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>図表</summary>
	public enum FigureEnum
	{
		[Name("img")]
		Image = 0,
		[Name("table")]
		Table,
		[Name("box")]
		Box,
		[Name("line")]
		Line
	}
}
