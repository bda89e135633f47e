/*
 * Each test writes a small source book into a new folder from Books.NewFolder, runs one
 * ContentConverter method or one writer class on it, and reads the output back as XML to check
 * element text and attributes. Run builds the worker arguments, and the converter reports success
 * through e.Result, which every converter test asserts is true before loading the file. The
 * HTML-to-XML conversions pass through Exported first, so they get the title and ID they later
 * assert on. DtbookCreator, VelvevioHtml2EpubAuthoring, CsvAccess2 and OpfCreator are driven
 * directly, calling their open, add and close steps in order.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Access.Csv2;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Authoring.Xhtml;
using Velvevio.Utility.Content.Single.Convert.Core;
using Xunit;

namespace VelvevioUtilityContent.Tests
{
    /// <summary>File-to-file conversions through ContentConverter, run as a host runs them.</summary>
    public class ConverterTests
    {
        /// <summary>
        /// Load keeps namespaces, so element lookups must use these qualified names; a bare "h1"
        /// would match nothing in XHTML or DTBook output.
        /// </summary>
        static readonly XNamespace Xhtml = "http://www.w3.org/1999/xhtml";
        static readonly XNamespace Dtbook = "http://www.daisy.org/z3986/2005/dtbook/";

        /// <summary>
        /// The output is always written to an "out" folder beside the source, as out.html. The
        /// converter is built on the source's own folder, and the same DoWorkEventArgs is returned
        /// so the caller can read the Result the converter set.
        /// </summary>
        static DoWorkEventArgs Run(string src, System.Action<ContentConverter, BackgroundWorker, DoWorkEventArgs> job, out string dest)
        {
            string dir = Path.GetDirectoryName(src);
            dest = Path.Combine(dir, "out", "out.html");
            // The out folder is created before the job runs, so the converter writes into a folder
            // that already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            // The converter reads its paths and encoding from e.Argument, as it would under a real
            // BackgroundWorker.
            var e = new DoWorkEventArgs(new ContentConverter.ContentConverterArgs { SrcPath = src, DestPath = dest, TextEncoding = Encoding.UTF8 });
            job(new ContentConverter(dir), new BackgroundWorker(), e);
            return e;
        }

        /// <summary>The book's details that an export from the project gives the HTML to XML conversions.</summary>
        static DoWorkEventArgs Exported(DoWorkEventArgs e)
        {
            // Sets the output encoding and the book details on the job's own argument object. For
            // example, "Two Chapters" later shows up as the DTBook meta content and as the XHTML 1
            // title.
            var args = (ContentConverter.ContentConverterArgs)e.Argument;
            args.OutputEncoding = Encoding.UTF8;
            var info = args.Info;
            info.CntInfo = new ContentInfo();
            info.ContentTitle = "Two Chapters";
            info.ContentID = "b1";
            return e;
        }

        static XDocument Load(string path)
        {
            // ProjectHtml starts with "<!DOCTYPE html []>". With default settings XmlReader
            // prohibits DTDs and would throw, but Ignore skips the declaration and still parses
            // the document.
            using (var reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                return XDocument.Load(reader);
        }

        static string Text(XDocument doc, XName name)
        {
            // Joins the trimmed text of every matching element in document order with "|". For
            // example, an h1 sent and a p sent give "Chapter 1|First text.". No match gives an
            // empty string.
            return string.Join("|", doc.Descendants(name).Select(x => x.Value.Trim()));
        }

        /// <summary>
        /// The project's own HTML (what the HTML conversions write and the PjtAnalyzer reads): an
        /// EPUB-style section whose heading and phrases are spans with ids, and a page break.
        /// </summary>
        static string ProjectHtml(string text = "First text.")
        {
            // Each call uses a new folder, and text goes into span s2 unescaped, so callers can
            // pass markup such as nested spans.
            string src = Path.Combine(Books.NewFolder(), "p1.html");
            Books.Write(Path.GetDirectoryName(src), "p1.html",
@"<!DOCTYPE html []><html xmlns:epub=""http://www.idpf.org/2007/ops"" lang=""ja"" xml:lang=""ja"" xmlns=""http://www.w3.org/1999/xhtml""><head><meta charset=""UTF-8"" />
<link rel=""stylesheet"" href=""../styles/ebook_style_h.css"" type=""text/css"" class=""horizontal"" title=""h"" /><title>Two Chapters</title></head>
<body><section id=""sectionstart""><h1><span id=""s1"">Chapter 1</span></h1><span id=""pg1"" epub:type=""pagebreak"" class=""normal"">1</span><p><span id=""s2"">" + text + @"</span></p></section></body></html>");
            return src;
        }

        [Fact]
        public void TextFileToHtml_WritesTheHtmlFile()
        {
            string src = Path.Combine(Books.NewFolder(), "a.txt");
            File.WriteAllText(src, "Chapter one\nFirst text.\n");
            string dest;
            // The import's line-break separator: the first line heads the section, each further line is a paragraph.
            var e = Run(src, (c, w, a) =>
            {
                ((ContentConverter.ContentConverterArgs)a.Argument).SentenceSeparate.Add("\r\n");
                c.TextFile2HtmlConverter(w, a);
            }, out dest);
            Assert.Equal(true, e.Result);
            var html = Load(dest);
            Assert.Equal("Chapter one", Text(html, Xhtml + "h1"));
            Assert.Equal("First text.", Text(html, Xhtml + "p"));
        }

        [Fact]
        public void XmlToHtml_WritesOneHtmlFilePerSection()
        {
            // DTBook as the product writes it: a heading's text is in a sent with an id.
            string dir = Books.NewFolder();
            Books.Write(dir, "book.xml",
@"<dtbook xmlns=""http://www.daisy.org/z3986/2005/dtbook/""><book><bodymatter>
<level1><h1><sent id=""s1"">Chapter 1</sent></h1><p><sent id=""s2"">First text.</sent></p></level1>
<level1><h1><sent id=""s3"">Chapter 2</sent></h1><p><sent id=""s4"">Second text.</sent></p></level1>
</bodymatter></book></dtbook>");
            string dest;
            // Each level1 becomes its own file: the first goes to out.html and the second to
            // out_1.html, which the last assertion loads.
            var e = Run(Path.Combine(dir, "book.xml"), (c, w, a) => c.XML2HTMLConverter(w, a), out dest);
            Assert.Equal(true, e.Result);
            var first = Load(dest);
            // The heading's sent id "s1" has to carry over as the id of the span inside h1.
            Assert.Equal("s1", first.Descendants(Xhtml + "h1").Single().Element(Xhtml + "span").Attribute("id").Value);
            Assert.Equal("Chapter 1", Text(first, Xhtml + "h1"));
            Assert.Equal("First text.", Text(first, Xhtml + "p"));
            Assert.Equal("Chapter 2", Text(Load(Path.Combine(dir, "out", "out_1.html")), Xhtml + "h1"));
        }

        [Fact]
        public void Daisy202TextToHtml_WritesHeadingsPagesAndPhrases()
        {
            // A DAISY 2.02 text document: headings link back to the ncc, phrases are spans.
            string dir = Books.NewFolder();
            Books.Write(dir, "content.html",
@"<html xmlns=""http://www.w3.org/1999/xhtml""><head><title>Two Chapters</title></head><body>
<h1 id=""h1""><a href=""ncc.html#n1"">Chapter 1</a></h1><p><span id=""s1"">First text.</span></p><span class=""page-normal"" id=""pg1"">1</span>
</body></html>");
            string dest;
            // The DAISY 2.02 page span with class "page-normal" is expected to come out with class
            // "normal". The heading text is taken from inside its ncc anchor.
            var e = Run(Path.Combine(dir, "content.html"), (c, w, a) => c.DAISY202XHTML2HTMLConverter(w, a), out dest);
            Assert.Equal(true, e.Result);
            var html = Load(dest);
            Assert.Equal("Chapter 1", Text(html, Xhtml + "h1"));
            var page = html.Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "pg1");
            Assert.Equal("normal", (string)page.Attribute("class"));
            // Casting an XElement to string gives its full text content, so this checks that the
            // phrase text is unchanged.
            Assert.Equal("First text.", (string)html.Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "s1"));
        }

        [Fact]
        public void Daisy202TextToHtml_TakesAHeadingWithoutAnAnchor()
        {
            string dir = Books.NewFolder();
            Books.Write(dir, "content.html",
@"<html xmlns=""http://www.w3.org/1999/xhtml""><head><title>Two Chapters</title></head><body>
<h1 id=""h1""><a href=""ncc.html#n1"">Chapter 1</a></h1><p><span id=""s1"">First text.</span></p>
<h2 id=""h2"">Part</h2><p><span id=""s2"">Second text.</span></p>
</body></html>");
            string dest;
            // The h2 has no anchor. The phrase after it, s2, must still be written, which shows
            // the heading did not stop the read.
            var e = Run(Path.Combine(dir, "content.html"), (c, w, a) => c.DAISY202XHTML2HTMLConverter(w, a), out dest);
            Assert.Equal(true, e.Result);
            Assert.Equal("Second text.", (string)Load(dest).Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "s2"));
        }

        [Fact]
        public void XhtmlToHtml_WritesTheFileThatTheHostNames()
        {
            // An EPUB3 text document made elsewhere; the host names the output through GetDistPath.
            string dir = Books.NewFolder();
            Books.Write(dir, "c1.xhtml",
@"<html xmlns=""http://www.w3.org/1999/xhtml"" xmlns:epub=""http://www.idpf.org/2007/ops""><head><title>c1</title>
<link rel=""stylesheet"" href=""style.css"" type=""text/css""/></head><body><section>
<h1><span id=""h1"">Chapter 1</span></h1><span id=""pg1"" epub:type=""pagebreak"" class=""normal"">1</span><p><span id=""s1"">First text.</span></p>
</section></body></html>");
            string dest, named = null;
            var e = Run(Path.Combine(dir, "c1.xhtml"), (c, w, a) =>
            {
                // Records DestPath when the converter raises GetDistPath. Comparing it with dest
                // shows the file written is the one the host named.
                c.GetDistPath += (s, p) => named = ((ContentConverter.ContentConverterArgs)a.Argument).DestPath;
                c.XHTML2HTMLConverter(w, a);
            }, out dest);
            Assert.Equal(true, e.Result);
            Assert.Equal(dest, named);
            var html = Load(dest);
            Assert.Equal("Chapter 1", Text(html, Xhtml + "h1"));
            // The page-break span is expected to end up inside a paragraph, so the p texts read
            // "1" then "First text.".
            Assert.Equal("1|First text.", Text(html, Xhtml + "p"));
        }

        [Fact]
        public void Html4ToHtml5_TurnsClassedSpansIntoSectionsAndPages()
        {
            // HTML4 of the product's older format: spans in body, headings and pages by class.
            string src = Path.Combine(Books.NewFolder(), "a.html");
            File.WriteAllText(src,
@"<html><head><title>Two Chapters</title></head><body>
<span class=""h1"" id=""h1"">Chapter 1</span><br>
<span class=""page-normal"" id=""pg1"">1</span><br>
<span id=""s1"">First text.</span>
</body></html>");
            string dest;
            // HTML4 classes map to HTML5 structure: class "h1" becomes an h1 holding span h1, and
            // "page-normal" becomes a span with epub:type "pagebreak".
            var e = Run(src, (c, w, a) => c.HTML42HTML5Converter(w, a), out dest);
            Assert.Equal(true, e.Result);
            var html = Load(dest);
            Assert.Equal("h1", html.Descendants(Xhtml + "h1").Single().Element(Xhtml + "span").Attribute("id").Value);
            Assert.Equal("Chapter 1", Text(html, Xhtml + "h1"));
            var page = html.Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "pg1");
            Assert.Equal("pagebreak", (string)page.Attribute(XNamespace.Get("http://www.idpf.org/2007/ops") + "type"));
            // Contains is used because the output may hold other paragraphs besides the one with
            // the phrase.
            Assert.Contains("First text.", Text(html, Xhtml + "p"));
        }

        [Fact]
        public void Html4ToHtml5_ReadsOnPastAParagraphsLastSpan()
        {
            string src = Path.Combine(Books.NewFolder(), "a.html");
            File.WriteAllText(src,
@"<html><head><title>Two Chapters</title></head><body>
<span class=""h1"" id=""h1"">Chapter 1</span><br>
<p><span id=""s1"">First text.</span></p>
<p><span id=""s2"">Second text.</span></p>
</body></html>");
            string dest;
            // Reading must carry on after the closing p of the first paragraph, so the second
            // paragraph's s2 text also reaches the output.
            var e = Run(src, (c, w, a) => c.HTML42HTML5Converter(w, a), out dest);
            Assert.Equal(true, e.Result);
            Assert.Contains("Second text.", Text(Load(dest), Xhtml + "p"));
        }

        [Fact]
        public void Html4ToHtml5_KeepsTheSpaceBetweenTwoStyledWords()
        {
            string src = Path.Combine(Books.NewFolder(), "a.html");
            File.WriteAllText(src,
@"<html><head><title>Two Chapters</title></head><body>
<span class=""h1"" id=""h1"">Chapter 1</span><br>
<span id=""s1""><B>Bold</B> <I>italic</I></span>
</body></html>");
            string dest;
            var e = Run(src, (c, w, a) => c.HTML42HTML5Converter(w, a), out dest);
            Assert.Equal(true, e.Result);
            Assert.Equal("Bold italic", (string)Load(dest).Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "s1"));
        }

        [Fact]
        public void HtmlToDtbook_WritesLevelsSentencesAndPageNumbers()
        {
            string dest;
            // The project HTML is exported as DTBook. The first meta holds the title set by
            // Exported, the heading's span id becomes the sent id inside level1's h1, and the page
            // span becomes a pagenum with page "normal".
            var e = Run(ProjectHtml(), (c, w, a) => c.HTML2DTBOOK_2005_3Converter(w, Exported(a)), out dest);
            Assert.Equal(true, e.Result);
            var xml = Load(dest);
            Assert.Equal("Two Chapters", xml.Descendants(Dtbook + "meta").First().Attribute("content").Value);
            Assert.Equal("Chapter 1", Text(xml, Dtbook + "h1"));
            Assert.Equal("s1", (string)xml.Descendants(Dtbook + "level1").Single().Element(Dtbook + "h1").Element(Dtbook + "sent").Attribute("id"));
            Assert.Equal("normal", (string)xml.Descendants(Dtbook + "pagenum").Single().Attribute("page"));
            // Both the heading and the phrase are sents, so the joined text lists them in order.
            Assert.Equal("Chapter 1|First text.", Text(xml, Dtbook + "sent"));
        }

        [Fact]
        public void HtmlToDtbook_KeepsAPhraseWithAColouredAndAPlainSpan()
        {
            string dest;
            // Span s2 holds a coloured span, plain text and an unstyled span. Its sent must keep
            // all of that text, "Red and plain text.".
            var e = Run(ProjectHtml(@"<span style=""color:#ff0000"">Red</span> and <span>plain</span> text."), (c, w, a) => c.HTML2DTBOOK_2005_3Converter(w, Exported(a)), out dest);
            Assert.Equal(true, e.Result);
            var sent = Load(dest).Descendants(Dtbook + "sent").Single(x => (string)x.Attribute("id") == "s2");
            Assert.Equal("Red and plain text.", sent.Value.Trim());
        }

        [Fact]
        public void Dtbook_WritesASentenceOfANewSourceFileWhoseIdTheLastFileUsed()
        {
            // Two source files of one book, each numbering its sentences from s1.
            string dir = Books.NewFolder();
            Books.Write(dir, "a.html", @"<html><body><p><span id=""s1"">First text.</span></p></body></html>");
            Books.Write(dir, "b.html", @"<html><body><p><span id=""s1"">Second text.</span></p></body></html>");
            // Both source files use sentence id "s1". Each AddTextElement reads the phrase from
            // its own file's Url, so both texts must appear in order.
            var dtbook = new Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3.DtbookCreator();
            // && short-circuits, so SetStructure runs only when CreateFile succeeds. Both have to
            // come before AddTextElement.
            Assert.True(dtbook.CreateFile(Path.Combine(dir, "book.xml")) && dtbook.SetStructure());
            dtbook.AddTextElement(new TextElement { Url = Path.Combine(dir, "a.html"), TextID = "s1" }, "a.smil", "p1");
            dtbook.AddTextElement(new TextElement { Url = Path.Combine(dir, "b.html"), TextID = "s1" }, "b.smil", "p1");
            Assert.True(dtbook.CloseFile());
            Assert.Equal("First text.|Second text.", Text(Load(Path.Combine(dir, "book.xml")), Dtbook + "sent"));
        }

        [Fact]
        public void HtmlToXhtml1Traditional_WritesDaisy202Content()
        {
            string dest;
            // The DAISY 2.02 form moves the heading span's id "s1" onto h1 itself and wraps the
            // text in an anchor. The EPUB pagebreak span gets the class "page-normal".
            var e = Run(ProjectHtml(), (c, w, a) => c.HTML2XHTML_1_TRADITIONALConverter(w, Exported(a)), out dest);
            Assert.Equal(true, e.Result);
            var html = Load(dest);
            Assert.Equal("Two Chapters", Text(html, Xhtml + "title"));
            var h1 = html.Descendants(Xhtml + "h1").Single();
            Assert.Equal("s1", (string)h1.Attribute("id"));
            Assert.Equal("Chapter 1", h1.Element(Xhtml + "a").Value);
            Assert.Equal("page-normal", (string)html.Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "pg1").Attribute("class"));
            Assert.Equal("First text.", (string)html.Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "s2"));
        }

        [Fact]
        public void HtmlToXhtml_WritesEpubContent()
        {
            string dest;
            // The EPUB output takes its title from the first heading, "Chapter 1", not from the
            // book title given by Exported. The section keeps the id "sectionstart".
            var e = Run(ProjectHtml(), (c, w, a) => c.HTML2XHTMLConverter(w, Exported(a)), out dest);
            Assert.Equal(true, e.Result);
            var html = Load(dest);
            Assert.Equal("Chapter 1", Text(html, Xhtml + "title"));
            Assert.Equal("sectionstart", (string)html.Descendants(Xhtml + "section").Single().Attribute("id"));
            Assert.Equal("s1", (string)html.Descendants(Xhtml + "h1").Single().Element(Xhtml + "span").Attribute("id"));
            Assert.Equal("First text.", Text(html, Xhtml + "p"));
        }

        [Fact]
        public void HtmlToXhtml_KeepsAPhraseWithAColouredAndAPlainSpan()
        {
            string dest;
            var e = Run(ProjectHtml(@"<span style=""color:#ff0000"">Red</span> and <span>plain</span> text."), (c, w, a) => c.HTML2XHTMLConverter(w, Exported(a)), out dest);
            Assert.Equal(true, e.Result);
            // The span's string value includes the text of its nested spans, so losing either
            // inner span's text would change "Red and plain text.".
            Assert.Equal("Red and plain text.", (string)Load(dest).Descendants(Xhtml + "span").Single(x => (string)x.Attribute("id") == "s2"));
        }

        [Fact]
        public void EpubAuthoring_ClosesAnUnclosedStyledFragment()
        {
            // A phrase with an attributed span left open, as HTML editors hand it on.
            var heading = EpubAuthoredHeading("Chapter <SPAN class=em_1>one").Element(Xhtml + "span");
            Assert.Equal("Chapter one", heading.Value);
            Assert.Equal("one", heading.Elements(Xhtml + "span").Single(x => (string)x.Attribute("class") == "em_1").Value);
        }

        [Fact]
        public void EpubAuthoring_ReadsATagWhoseAttributeValueHasASpace()
        {
            // The quoted face value contains a space, and the tag must still be read as one tag,
            // giving the text "Chapter one two".
            Assert.Equal("Chapter one two", EpubAuthoredHeading("Chapter <B>one</B> <FONT face=\"Times New Roman\">two</FONT>").Value);
        }

        // The h1 that VelvevioHtml2EpubAuthoring writes for a level-1 section with this value.
        static XElement EpubAuthoredHeading(string value)
        {
            // Open, add and close have to run in that order, and the file is read only after
            // CloseProject. The level-1 section with id "s1" yields the single h1 returned.
            string dest = Path.Combine(Books.NewFolder(), "c1.xhtml");
            var authoring = new VelvevioHtml2EpubAuthoring { Info = new ConvertInfo { CntInfo = new ContentInfo() } };
            Assert.True(authoring.OpenProject(dest));
            Assert.True(authoring.AddSectionElement(new SectionElement { Level = 1, Value = value }, null, "s1"));
            Assert.True(authoring.CloseProject());
            return Load(dest).Descendants(Xhtml + "h1").Single();
        }

        [Fact]
        public void CsvProject_WithoutItsFiles_ThrowsTheMissingFileError()
        {
            // The CSV import's project reader, given a folder that holds none of its csv files.
            Assert.Throws<FileNotFoundException>(() => new CsvAccess2().Load(Books.NewFolder()));
        }

        [Fact]
        public void Epub3Package_GivesContentXhtmlItsMediaTypeWithoutTheRegistry()
        {
            // The EPUB3 export's package lists each book file; mono's registry has no media types.
            string dir = Books.NewFolder();
            // The package is created at dir/package.opf but read from the OEBPS subfolder, so that
            // folder has to exist before CloseFile.
            Directory.CreateDirectory(Path.Combine(dir, "OEBPS"));
            var opf = new Velvevio.Utility.Content.Single.Convert.EPUB3.OpfCreator();
            Assert.True(opf.CreateFile(Path.Combine(dir, "package.opf")) && opf.SetStructure());
            opf.SetContentInfo(new ContentInfo { ContentID = "id1", Title = "Book", Language = "ja" });
            Assert.True(opf.SetContentFile("text1.xhtml", 0) && opf.CloseFile());
            XNamespace opfNs = "http://www.idpf.org/2007/opf";
            // The single item is the one added by SetContentFile. Its media type must come from
            // the ".xhtml" extension.
            var item = XDocument.Load(Path.Combine(dir, "OEBPS", "package.opf")).Descendants(opfNs + "item").Single();
            Assert.Equal("application/xhtml+xml", (string)item.Attribute("media-type"));
        }
    }
}
