using System;

namespace Velvevio.Controls.Browser
{
	// 改段落線の種類
	public enum SeparatorAttrEnum
	{
		/// <summary>
		/// Starts at 1; the last member is named Dot, not Dotted as in LineAttrEnum.
		/// </summary>
		Single = 1, // srg:single
		Double, // srg:double
		Dashed, // srg:dashed
		Dot // srg:dot 点記号Ｌ
	}
}
