/*
 * Feeds a figure box the parameter list the page replies with while the thread culture is German,
 * whose decimal separator is a comma, and asserts that "1.5em" still reads as 1.5 and "em", that
 * "2.5px" padding reads likewise, and that an empty side reads as no caption side.
 */
using System.Globalization;
using System.Threading;
using Velvevio.Controls.Browser;
using Xunit;

public class FigureTests
{
  [Fact]
  public void PageReplyWithCaptionAndNoSideIsReadInAnyCulture()
  {
    CultureInfo culture = Thread.CurrentThread.CurrentCulture;
    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
    try
    {
      // Margins, caption, caption ID, side (empty for None, as GetJSParam sends it), float, box.
      var box = new DaisyEditBrowser.Box();
      box.SetJSParam(new object[] { "1.5em", "1.5em", "1.5em", "1.5em", "1.5em", "図1", "c1", "", "",
        "Solid", "2px", "RGB(0,0,0)", "2.5px", "2.5px", "2.5px", "2.5px", "2.5px" });
      Assert.Equal(new object[] { 1.5, "em", CaptionSideEnum.None, 2.5, "px" },
        new object[] { box.Margin, box.MarginUnit, box.CaptionSide, box.BoxPadding, box.BoxPaddingUnit });
    }
    finally
    {
      // Restored in finally, so a failed assertion does not leave later tests on de-DE.
      Thread.CurrentThread.CurrentCulture = culture;
    }
  }
}
