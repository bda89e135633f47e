namespace Velvevio.Controls.Browser
{
	// 表の横配置
	public enum BoxAlignAttrEnum
	{
		/// <summary>
		/// Members start at 1, so zero, the default value, names no member.
		/// </summary>
		None = 1, // none
		Left,	// left
		Right	// right
	}
}
