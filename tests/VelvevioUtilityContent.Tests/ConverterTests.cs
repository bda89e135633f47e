using System.ComponentModel;
using System.IO;
using System.Text;
using Velvevio.Utility.Content;
using Xunit;

namespace VelvevioUtilityContent.Tests
{
    /// <summary>File-to-file conversions through ContentConverter, run as a host runs them.</summary>
    public class ConverterTests
    {
        static DoWorkEventArgs Run(string src, System.Action<ContentConverter, BackgroundWorker, DoWorkEventArgs> job, out string dest)
        {
            // ContentConverter pumps Application.DoEvents while it waits for its worker.
            Display.Ensure();
            string dir = Path.GetDirectoryName(src);
            dest = Path.Combine(dir, "out", "out.html");
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            var e = new DoWorkEventArgs(new ContentConverter.ContentConverterArgs { SrcPath = src, DestPath = dest, TextEncoding = Encoding.UTF8 });
            job(new ContentConverter(dir), new BackgroundWorker(), e);
            return e;
        }

        [Fact]
        public void TextFileToHtml_WritesTheHtmlFile()
        {
            string src = Path.Combine(Books.NewFolder(), "a.txt");
            File.WriteAllText(src, "Chapter one\nFirst text.\n");
            string dest;
            var e = Run(src, (c, w, a) => c.TextFile2HtmlConverter(w, a), out dest);
            Assert.Equal(true, e.Result);
            string html = File.ReadAllText(dest);
            Assert.Contains("<html", html);
            Assert.Contains("First text.", html);
        }
    }
}
