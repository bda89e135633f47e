using System;

namespace Velvevio.Controls.Browser
{
	// 囲み記事の線の種類
	public enum FrameLineAttrEnum
	{
		/// <summary>
		/// Values run from 1 to 4; zero, the default, is not a member.
		/// </summary>
		Solid = 1,	// solid
		Double,		// double
		Dashed,		// dashed
		Dotted		// dotted
	}
}
