/*
 * Checks that the DAISY 3 navigation converter writes each page's pageTarget with the class of its
 * kind's group, and marks its smilCustomTest as PAGE_NUMBER. The test calls the converter in order
 * (create, structure, info, add pages, close) and then reads the written ncx back.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3;
using Xunit;

namespace VelvevioUtilityContent.Tests
{
    /// <summary>
    /// The DAISY 3 navigation that Build Book's export writes, given the page entries as the
    /// authoring tool's BuildBook adds them (its code needs the project database and WPF).
    /// </summary>
    public class BuildBookPagesTests
    {
        [Fact]
        public void Daisy3Navigation_FindsTheGroupOfEachPageKind()
        {
            var info = new ContentInfo { ContentID = "b1", Title = "Two Chapters" };
            // Each page kind is registered under its own group name, and these names are what the
            // pageTarget class attributes are expected to carry.
            info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.PageNormal, "normal", false, true));
            info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.PageFront, "front", false, true));
            info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.PageSpecial, "special", false, true));
            string opf = Path.Combine(Books.NewFolder(), "book.opf");
            var navi = new Daisy3NaviConverter();
            // The && chain stops at the first step that returns false, so a failure in any of the
            // three setup calls fails this assert.
            Assert.True(navi.CreateNaviFile(opf) && navi.SetNaviStructure() && navi.SetNaviInfo(info));
            var pages = new[] { ElementType.PageFront, ElementType.PageNormal, ElementType.PageSpecial };
            for (int i = 0; i < pages.Length; i++)
                navi.AddSkippableElement(new SkippableElement(pages[i]) { Value = "1", NaviID = "pg" + i, SyncID = "p" + i }, null, null, "s1.smil", null);
            navi.CloseNaviFile(true);

            XDocument ncx;
            // The ncx sits beside the opf path with the .ncx extension. DtdProcessing.Ignore lets
            // the reader load it even if it has a DOCTYPE, which default reader settings reject.
            using (var reader = XmlReader.Create(Path.ChangeExtension(opf, ".ncx"), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                ncx = XDocument.Load(reader);
            XNamespace ns = "http://www.daisy.org/z3986/2005/ncx/";
            // Pages were added front, normal, special, so their classes in document order must
            // follow that order.
            Assert.Equal("front|normal|special", string.Join("|", ncx.Descendants(ns + "pageTarget").Select(x => (string)x.Attribute("class"))));
            Assert.All(ncx.Descendants(ns + "smilCustomTest"), x => Assert.Equal("PAGE_NUMBER", (string)x.Attribute("bookStruct")));
        }
    }
}
