namespace Velvevio.Controls.Browser
{
	/// <summary>縦書き・横書き区別子</summary>
	public enum WriteingModeEnum
	{
		/// <summary>
		/// Every value is set explicitly, so reordering members keeps their numbers.
		/// </summary>
		None = 0,		// 縦書き・横書き区別子なし
		Original = 1,   // BODYのstyleに所属した装飾をそのまま用いる
		Horizontal_ltr = 2,	// 横書きhorizontal
		Vertical = 3,		// 縦書きvertical-rl;
		Horizontal_rtl = 4, // 横書きhorizontal horizontal-bt
	}
}
