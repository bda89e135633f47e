namespace Velvevio.Controls.Browser
{
	/// <summary>行間隔</summary>
	public enum LineHeightEnum
	{
		/// <summary>
		/// Original and None are both 100, so code cannot tell them apart.
		/// </summary>
		Original = 100,    // オリジナル
		None = 100,    // 行間隔無し
		Small = 120,    // 小
		Medium = 180,    // 中
		Large = 225,    // 大
	}
}
