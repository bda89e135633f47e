namespace Velvevio.Controls.Browser
{
	// 表の横配置
	public enum TableAlignAttrEnum
	{
		/// <summary>
		/// Same values as BoxAlignAttrEnum; zero is not a member.
		/// </summary>
		None = 1,	// none
		Left,		// left
		Right		// right
	}
}
