/*
 * Checks the disc information files CDWriteIMAPI2 writes for a book placed in a new temporary
 * folder. It covers a DAISY 3 distInfo file, built from the package file's title and identifier,
 * and a DAISY 2.02 discinfo file built from ncc.html. The discinfo file is written only once the
 * ncc carries an http-equiv meta. Each result is reloaded with its DTD ignored and then checked
 * element by element.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Velvevio.Renlevan.Authoring.Utility;
using Xunit;

namespace VelvevioRenlevanAuthoring.Tests
{
    /// <summary>
    /// Output jobs of the authoring tool that run without WPF: the disc information files that the CD
    /// writer behind the CD write dialog (WritingDataViewModel) puts beside a book.
    /// </summary>
    public class OutputSafetyLicenceTests
    {
        [Fact]
        public void CdWrite_Daisy3DistInfoNamesTheBookFolder()
        {
            string dir = NewFolder("BOOK");
            string opf = Path.Combine(dir, "BOOK.opf");
            File.WriteAllText(opf,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<package xmlns=\"http://openebook.org/namespaces/oeb-package/1.0/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" +
                "<metadata><dc-metadata><dc:Title>Sample Title</dc:Title><dc:Identifier>ID-42</dc:Identifier></dc-metadata></metadata>" +
                "</package>");

            var writer = new CDWriteIMAPI2();
            // The folder name given as the second argument reappears in the written pkgRef as
            // ./BOOK/BOOK.opf.
            writer.CreateDistInfoFile(opf, "BOOK");

            XNamespace ns = "http://www.daisy.org/z3986/2005/distInfo/";
            // The distInfo elements are in the DAISY distInfo namespace, so each lookup qualifies
            // its name with ns.
            XElement book = LoadWithoutDtd(writer.DistInfoPath).Root.Element(ns + "book");
            Assert.Equal("ID-42", (string)book.Attribute("uid"));
            Assert.Equal("./BOOK/BOOK.opf", (string)book.Attribute("pkgRef"));
            Assert.Equal("Sample Title", book.Element(ns + "docTitle").Element(ns + "text").Value);
        }

        [Fact]
        public void CdWrite_Daisy202DiscInfoLinksNccOnlyWithItsContentType()
        {
            string dir = NewFolder("BOOK2");
            string ncc = Path.Combine(dir, "ncc.html");

            // Without an http-equiv meta no disc information file is written.
            File.WriteAllText(ncc,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<html xmlns=\"http://www.w3.org/1999/xhtml\" lang=\"ja\"><head><title>Book Two</title></head><body /></html>");
            var writer = new CDWriteIMAPI2();
            writer.CreateDiscInfoFile(ncc, "BOOK2");
            Assert.Null(writer.DiscInfoPath);

            File.WriteAllText(ncc,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<html xmlns=\"http://www.w3.org/1999/xhtml\" lang=\"ja\"><head><title>Book Two</title>" +
                "<meta http-equiv=\"Content-type\" content=\"text/html; charset=utf-8\" /></head><body /></html>");
            // The same writer is used again; this time the meta is present, so DiscInfoPath is
            // set.
            writer.CreateDiscInfoFile(ncc, "BOOK2");

            XDocument info = LoadWithoutDtd(writer.DiscInfoPath);
            XNamespace xhtml = "http://www.w3.org/1999/xhtml";
            XElement link = info.Descendants(xhtml + "a").Single();
            Assert.Equal("./BOOK2/ncc.html", (string)link.Attribute("href"));
            Assert.Equal("Book Two", link.Value);
            // The ncc's lang attribute and its http-equiv meta are carried over into the disc
            // information file.
            Assert.Equal("ja", (string)info.Root.Attribute("lang"));
            Assert.Equal("Content-type", (string)info.Descendants(xhtml + "meta").Single().Attribute("http-equiv"));
        }

        /// <summary>The files name their DTD on the web; it is not fetched.</summary>
        private static XDocument LoadWithoutDtd(string path)
        {
            // With DtdProcessing.Ignore the DOCTYPE is skipped, where the default Prohibit setting
            // would throw.
            using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
            {
                return XDocument.Load(reader);
            }
        }

        private static string NewFolder(string name)
        {
            // GetRandomFileName gives each call a fresh parent folder, so the book folder can keep
            // a fixed name without clashing.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), name);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
