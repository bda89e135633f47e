/*
 * Handler signature for crash events, taking a sender and a CrashingEventArgs.
 */
namespace Velvevio.Controls.Browser
{
	public delegate void CrashingEventHandler(object sender, CrashingEventArgs e);
}
