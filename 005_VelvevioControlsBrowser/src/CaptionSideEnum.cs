namespace Velvevio.Controls.Browser
{
	/// <summary>文中に埋め込まれた注釈に使用する列挙型</summary>
	public enum CaptionSideEnum
	{
		/// <summary>
		/// None is zero, so a field left at its default selects it.
		/// </summary>
		None = 0,	// 埋め込んだ文字列をそのまま出力する
		Top,	// top
		Bottom	// bottom
	}
}
