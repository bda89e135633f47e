// Example: hosts the player's text view, a DaisyViewBrowser, in a WinForms form on the Awesomium
// stand-in. Once the form is shown it writes a small XHTML page, sets it as the view's Source, sets
// the font size and hides the ruby, then closes the form. The stand-in renders nothing, so the page
// stays loading and the view keeps the settings for when it is ready.
using System;
using System.IO;
using System.Windows.Forms;
using Velvevio.Controls.Browser;

static class Program
{
    [STAThread]
    static int Main()
    {
        string page = Path.Combine(Path.GetTempPath(), "daisy-view-example.html");
        File.WriteAllText(page, "<html xmlns=\"http://www.w3.org/1999/xhtml\"><body><p><span id=\"t0000001\"><ruby>本<rt>ほん</rt></ruby>を読む</span></p></body></html>");

        Form form = new Form { Text = "DaisyViewBrowser example" };
        DaisyViewBrowser browser = new DaisyViewBrowser { Dock = DockStyle.Fill };
        form.Controls.Add(browser);
        form.Shown += (sender, e) =>
        {
            browser.Source = new Uri(page);
            browser.FontSize = FontSizeEnum.Large;
            browser.IsRubyTextVisible = false;
            form.BeginInvoke((Action)form.Close);
        };
        Application.Run(form);

        Console.WriteLine("source {0}, font size {1}, ruby visible {2}", browser.Source, browser.FontSize, browser.IsRubyTextVisible);
        return browser.Source == new Uri(page) && browser.FontSize == FontSizeEnum.Large && !browser.IsRubyTextVisible ? 0 : 1;
    }
}
