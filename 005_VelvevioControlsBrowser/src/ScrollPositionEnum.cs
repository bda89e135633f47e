/*
 * Where a scrolled-to phrase lands in the view; the values are explicit, 0 to 3.
 */
namespace Velvevio.Controls.Browser
{
	/// <summary>スクロールするフレーズの位置</summary>
	public enum ScrollPositionEnum
	{
		TopRight = 0, //　スクロールするフレーズはビューの右上
		Center = 1,		// スクロールするフレーズはビューの中央
		BottomLeft = 2,	// スクロールするフレーズはビューの左下
		WindowFix = 3 //　スクロールするフレーズはビューの左上。フレーズが長くてもコンテンツウインドウをはみ出さないように。
	}
}
