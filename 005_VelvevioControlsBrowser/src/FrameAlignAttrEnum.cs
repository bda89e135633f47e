namespace Velvevio.Controls.Browser
{
	// 囲み記事の横配置
	public enum FrameAlignAttrEnum
	{
		/// <summary>
		/// Starts at 1 like the other align enums; zero is not a member.
		/// </summary>
		None = 1,   // none
		Left,       // left
		Right       // right
	}
}
