using System;

namespace Velvevio.Controls.Browser
{
	// 段落行取り圏の種類
	public enum LineAttrEnum
	{
		/// <summary>
		/// Same members and values as FrameLineAttrEnum, starting at 1.
		/// </summary>
		Solid = 1,	// solid
		Double,		// double
		Dashed,		// dashed
		Dotted		// dotted
	}
}
