/*
 * Figure float sides; numbering starts at 1, so default(FloatEnum) matches no member.
 */
namespace Velvevio.Controls.Browser
{
	//図の横回り
	public enum FloatEnum
	{
		None = 1,
		Left,
		Right
	}
}
