namespace Velvevio.Controls.Browser
{
	// 行揃え
	public enum TextAlignEnum
	{
		/// <summary>
		/// Left is zero, so an unset value means left alignment.
		/// </summary>
		Left = 0, // left
		Center = 1, // center
		Right = 2 // right
	}
}
