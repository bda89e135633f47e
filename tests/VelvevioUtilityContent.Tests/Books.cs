/*
 * Builds sample books on disk for the player and converter tests. Each builder writes a fixed set
 * of XML files through Write into a folder the caller gives, and returns the path a player opens.
 * All three books have the same shape: two chapters, each with a heading, a page number and a line
 * of text. Their ids line up across the navigation, synchronization and content files, so a test
 * can check navigation by which clip id or text comes out. NewPlayer builds a player with no
 * synchronization context, then gives the calling thread its own context back.
 */
using System;
using System.IO;
using System.Threading;
using Velvevio.Utility.Content;

namespace VelvevioUtilityContent.Tests
{
    /// <summary>
    /// Small books that the tests write into a fresh folder: DAISY 2.02, DAISY 3 and EPUB3, each
    /// with two sections and two pages.
    /// </summary>
    public static class Books
    {
        /// <summary>
        /// Each call makes a distinct, empty folder under the system temp path, named vuc- plus a
        /// 32-digit hex GUID with no hyphens, so tests never share or clash over files.
        /// </summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vuc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Creates any missing parent folders first, so a name with a path such as
        /// META-INF/container.xml works. Every file also gets an XML declaration line before text,
        /// which suits XML content only; Epub3 rewrites its mimetype afterwards for this reason.
        /// </summary>
        internal static void Write(string dir, string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + text);
        }

        /// <summary>A DAISY 2.02 full-text audio book; returns the path of its ncc.html.</summary>
        public static string Daisy202(string dir)
        {
            // The ncc links each heading and page span to a text id in the SMIL files: t1 and t2
            // in s1.smil, t4 and t5 in s2.smil. The spans' ids c2 and c5 match the content file's
            // page spans.
            Write(dir, "ncc.html",
@"<html xmlns=""http://www.w3.org/1999/xhtml""><head>
<meta name=""dc:title"" content=""Two Chapters""/>
<meta name=""dc:identifier"" content=""d202-1""/>
<meta name=""ncc:multimediaType"" content=""audioFullText""/>
</head><body>
<h1 id=""c1""><a href=""s1.smil#t1"">Chapter 1</a></h1>
<span class=""page-normal"" id=""c2""><a href=""s1.smil#t2"">1</a></span>
<h1 id=""c4""><a href=""s2.smil#t4"">Chapter 2</a></h1>
<span class=""page-normal"" id=""c5""><a href=""s2.smil#t5"">2</a></span>
</body></html>");
            // Each SMIL file covers one chapter: s1 pairs text ids t1 to t3 with content ids c1 to
            // c3 and audio ids a1 to a3, and s2 does the same with 4 to 6. An audio id alone
            // therefore shows where playback went.
            Write(dir, "s1.smil", Smil202("t1", "c1", "a1", "t2", "c2", "a2", "t3", "c3", "a3"));
            Write(dir, "s2.smil", Smil202("t4", "c4", "a4", "t5", "c5", "a5", "t6", "c6", "a6"));
            // Content ids c1 to c6 are the targets of the SMIL text src fragments; c3 and c6 are
            // the text paragraphs that no ncc entry points at.
            Write(dir, "content.html",
@"<html xmlns=""http://www.w3.org/1999/xhtml""><head><title>Two Chapters</title></head><body>
<h1 id=""c1"">Chapter 1</h1><span class=""page-normal"" id=""c2"">1</span><p id=""c3"">First text.</p>
<h1 id=""c4"">Chapter 2</h1><span class=""page-normal"" id=""c5"">2</span><p id=""c6"">Second text.</p>
</body></html>");
            return Path.Combine(dir, "ncc.html");
        }

        // Three pars: heading, page number (skippable) and text, each with its own clip.
        static string Smil202(string t1, string c1, string a1, string t2, string c2, string a2, string t3, string c3, string a3)
        {
            // Placeholders 0 to 8 take text id, content id and audio id for each par in turn. The
            // second par carries system-required pagenumber-on, the DAISY 2.02 mark of a page
            // number. The clips of a.mp3 run 0 to 1 s, 1 to 2 s and 2 to 3.5 s.
            return string.Format(
@"<smil><head><meta name=""dc:title"" content=""Two Chapters""/></head><body><seq>
<par endsync=""last""><text id=""{0}"" src=""content.html#{1}""/><audio id=""{2}"" src=""a.mp3"" clip-begin=""npt=0.000s"" clip-end=""npt=1.000s""/></par>
<par endsync=""last"" system-required=""pagenumber-on""><text id=""{3}"" src=""content.html#{4}""/><audio id=""{5}"" src=""a.mp3"" clip-begin=""npt=1.000s"" clip-end=""npt=2.000s""/></par>
<par endsync=""last""><text id=""{6}"" src=""content.html#{7}""/><audio id=""{8}"" src=""a.mp3"" clip-begin=""npt=2.000s"" clip-end=""npt=3.500s""/></par>
</seq></body></smil>", t1, c1, a1, t2, c2, a2, t3, c3, a3);
        }

        /// <summary>A DAISY 3 text-only book (textNCX); returns the path of its .opf.</summary>
        public static string Daisy3(string dir)
        {
            // The package declares dtb:multimediaType textNCX and lists s1 then s2 in the spine.
            // Its dc:Identifier d3-1 reappears as the ncx's dtb:uid.
            Write(dir, "book.opf",
@"<package xmlns=""http://openebook.org/namespaces/oeb-package/1.0/"" unique-identifier=""uid""><metadata>
<dc-metadata xmlns:dc=""http://purl.org/dc/elements/1.1/""><dc:Title>Two Chapters</dc:Title><dc:Identifier id=""uid"">d3-1</dc:Identifier></dc-metadata>
<x-metadata><meta name=""dtb:multimediaType"" content=""textNCX""/></x-metadata></metadata>
<manifest><item id=""ncx"" href=""book.ncx"" media-type=""application/x-dtbncx+xml""/><item id=""xml"" href=""book.xml"" media-type=""application/x-dtbook+xml""/>
<item id=""s1"" href=""s1.smil"" media-type=""application/smil""/><item id=""s2"" href=""s2.smil"" media-type=""application/smil""/></manifest>
<spine><itemref idref=""s1""/><itemref idref=""s2""/></spine></package>");
            // playOrder interleaves the two lists: Chapter 1 is 1, page 1 is 2, Chapter 2 is 3 and
            // page 2 is 4. Each entry points at a par id (p1, p2, p4, p5), and every pageTarget
            // names the smilCustomTest pagenum as its class.
            Write(dir, "book.ncx",
@"<ncx xmlns=""http://www.daisy.org/z3986/2005/ncx/""><head><meta name=""dtb:uid"" content=""d3-1""/>
<smilCustomTest id=""pagenum"" bookStruct=""PAGE_NUMBER"" defaultState=""false"" override=""visible""/></head>
<docTitle><text>Two Chapters</text></docTitle><navMap>
<navPoint id=""c1"" playOrder=""1""><navLabel><text>Chapter 1</text></navLabel><content src=""s1.smil#p1""/></navPoint>
<navPoint id=""c4"" playOrder=""3""><navLabel><text>Chapter 2</text></navLabel><content src=""s2.smil#p4""/></navPoint></navMap>
<pageList><pageTarget id=""c2"" type=""normal"" value=""1"" class=""pagenum"" playOrder=""2""><navLabel><text>1</text></navLabel><content src=""s1.smil#p2""/></pageTarget>
<pageTarget id=""c5"" type=""normal"" value=""2"" class=""pagenum"" playOrder=""4""><navLabel><text>2</text></navLabel><content src=""s2.smil#p5""/></pageTarget></pageList></ncx>");
            // s1.smil holds pars p1 to p3 for content ids c1 to c3, and s2.smil holds p4 to p6 for
            // c4 to c6.
            Write(dir, "s1.smil", Smil3("p1", "c1", "p2", "c2", "p3", "c3"));
            Write(dir, "s2.smil", Smil3("p4", "c4", "p5", "c5", "p6", "c6"));
            // The dtbook ids c1 to c6 are what the SMIL text src fragments name; the pagenum
            // elements are the page numbers.
            Write(dir, "book.xml",
@"<dtbook xmlns=""http://www.daisy.org/z3986/2005/dtbook/""><book><bodymatter>
<level1><h1 id=""c1"">Chapter 1</h1><pagenum id=""c2"" page=""normal"">1</pagenum><p id=""c3"">First text.</p></level1>
<level1><h1 id=""c4"">Chapter 2</h1><pagenum id=""c5"" page=""normal"">2</pagenum><p id=""c6"">Second text.</p></level1>
</bodymatter></book></dtbook>");
            return Path.Combine(dir, "book.opf");
        }

        /// <summary>
        /// Builds one text-only chapter with no audio elements. Each par has its own id and a text
        /// element whose id is x plus that id. The middle par references the customTest pagenum
        /// declared in the head, which marks it as a page number.
        /// </summary>
        static string Smil3(string p1, string c1, string p2, string c2, string p3, string c3)
        {
            return string.Format(
@"<smil xmlns=""http://www.w3.org/2001/SMIL20/""><head><customAttributes><customTest id=""pagenum"" defaultState=""false"" override=""visible""/></customAttributes></head><body><seq id=""root"">
<par id=""{0}""><text id=""x{0}"" src=""book.xml#{1}""/></par>
<par id=""{2}"" customTest=""pagenum""><text id=""x{2}"" src=""book.xml#{3}""/></par>
<par id=""{4}""><text id=""x{4}"" src=""book.xml#{5}""/></par>
</seq></body></smil>", p1, c1, p2, c2, p3, c3);
        }

        /// <summary>An EPUB3 book with media overlays; returns the path of its .epub.</summary>
        public static string Epub3(string dir)
        {
            // The book's files go into an epub subfolder and the archive is saved beside it in
            // dir, so zipping the folder never picks up the archive itself.
            string src = Path.Combine(dir, "epub");
            Write(src, "mimetype", "application/epub+zip");
            // Write has just made the folder and put an XML declaration before the mimetype text;
            // this overwrites the file with the bare media type.
            File.WriteAllText(Path.Combine(src, "mimetype"), "application/epub+zip");
            // container.xml points a reader at package.opf at the archive's root.
            Write(src, "META-INF/container.xml",
@"<container version=""1.0"" xmlns=""urn:oasis:names:tc:opendocument:xmlns:container""><rootfiles><rootfile full-path=""package.opf"" media-type=""application/oebps-package+xml""/></rootfiles></container>");
            // Each spine document names its overlay in media-overlay (x1 to m1, x2 to m2), which
            // ties a chapter's XHTML to its SMIL.
            Write(src, "package.opf",
@"<package xmlns=""http://www.idpf.org/2007/opf"" version=""3.0"" unique-identifier=""uid""><metadata xmlns:dc=""http://purl.org/dc/elements/1.1/"">
<dc:title>Two Chapters</dc:title><dc:identifier id=""uid"">urn:uuid:e3-1</dc:identifier><dc:language>en</dc:language>
<meta property=""media:duration"">0:00:09.000</meta></metadata>
<manifest><item id=""nav"" href=""nav.xhtml"" media-type=""application/xhtml+xml"" properties=""nav""/>
<item id=""x1"" href=""c1.xhtml"" media-type=""application/xhtml+xml"" media-overlay=""m1""/><item id=""x2"" href=""c2.xhtml"" media-type=""application/xhtml+xml"" media-overlay=""m2""/>
<item id=""m1"" href=""c1.smil"" media-type=""application/smil+xml""/><item id=""m2"" href=""c2.smil"" media-type=""application/smil+xml""/></manifest>
<spine><itemref idref=""x1""/><itemref idref=""x2""/></spine></package>");
            // The toc and page-list navs link to ids h1, h2, pg1 and pg2, which the loop below
            // writes into the chapter files.
            Write(src, "nav.xhtml",
@"<html xmlns=""http://www.w3.org/1999/xhtml"" xmlns:epub=""http://www.idpf.org/2007/ops""><head><title>nav</title></head><body>
<nav epub:type=""toc""><ol><li><a href=""c1.xhtml#h1"">Chapter 1</a></li><li><a href=""c2.xhtml#h2"">Chapter 2</a></li></ol></nav>
<nav epub:type=""page-list""><ol><li><a href=""c1.xhtml#pg1"">1</a></li><li><a href=""c2.xhtml#pg2"">2</a></li></ol></nav></body></html>");
            // For i = 1 and 2 the loop writes cI.xhtml and cI.smil. For i = 1 the XHTML ids are
            // h1, pg1 and t1, the pars are h1p, pg1p and t1p, and the audio clips are h1a, pg1a
            // and t1a, which are the ids a test hears.
            for (int i = 1; i <= 2; i++)
            {
                Write(src, "c" + i + ".xhtml", string.Format(
@"<html xmlns=""http://www.w3.org/1999/xhtml"" xmlns:epub=""http://www.idpf.org/2007/ops""><head><title>c{0}</title><link rel=""stylesheet"" href=""style.css"" class=""horizontal""/></head><body><section>
<h1 id=""h{0}"">Chapter {0}</h1><span epub:type=""pagebreak"" class=""normal"" id=""pg{0}"">{0}</span><p id=""t{0}"">Text {0}.</p></section></body></html>", i));
                // The pagebreak par carries epub:type pagebreak, the EPUB3 overlay mark of a page
                // number. Both chapters reuse the clips 0 to 1, 1 to 2 and 2 to 3 s of a.mp3.
                Write(src, "c" + i + ".smil", string.Format(
@"<smil xmlns=""http://www.w3.org/ns/SMIL"" xmlns:epub=""http://www.idpf.org/2007/ops"" version=""3.0""><body><seq id=""s{0}"">
<par id=""h{0}p""><text src=""c{0}.xhtml#h{0}""/><audio id=""h{0}a"" src=""a.mp3"" clipBegin=""0:00:00.000"" clipEnd=""0:00:01.000""/></par>
<par id=""pg{0}p"" epub:type=""pagebreak""><text src=""c{0}.xhtml#pg{0}""/><audio id=""pg{0}a"" src=""a.mp3"" clipBegin=""0:00:01.000"" clipEnd=""0:00:02.000""/></par>
<par id=""t{0}p""><text src=""c{0}.xhtml#t{0}""/><audio id=""t{0}a"" src=""a.mp3"" clipBegin=""0:00:02.000"" clipEnd=""0:00:03.000""/></par>
</seq></body></smil>", i));
            }
            string epub = Path.Combine(dir, "book.epub");
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddDirectory(src);
                zip.Save(epub);
            }
            return epub;
        }

        /// <summary>
        /// A player whose progress reports go to the thread pool: it is created with no
        /// synchronization context, so the WinForms pump in its PlayText path never waits for a
        /// test runner's thread.
        /// </summary>
        public static DaisyPlayer NewPlayer()
        {
            // The current context is saved and restored in the finally block, so the calling
            // thread keeps its own context even if the constructor throws; only the constructor
            // runs with none.
            var saved = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try { return new DaisyPlayer(); }
            finally { SynchronizationContext.SetSynchronizationContext(saved); }
        }
    }
}
