/*
 * Reads a DAISY 3 talking book. OpenNaviContent loads the package (OPF) document into opf, finds
 * the .ncx item in its manifest, loads that into dom, and then builds the navigation list, the
 * content metadata and the ordered list of spine files. Navigation entries come from the NCX's
 * navPoint, pageTarget and navTarget elements, ordered by playOrder or by their content src, and
 * converted to section or skippable elements. They are kept twice: naviElements, framed by Begin
 * and End sentinels, for stepping, and naviAllElements for lookup by id. syncFiles holds spine
 * file paths framed by two empty strings, so its first and last slots pair with the sentinels, and
 * SetCurrent and SetCurrentSyncPath move NaviIndex and SyncIndex within these lists under rwlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using static Velvevio.Utility.Content.Single.ContentInfo;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Convert;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3
{
	public class Daisy3NaviAnalyzer : AbstractNaviAnalyzer
	{
        /// <summary>
        /// Package document loaded by OpenNaviContent; dom holds the NCX loaded after it.
        /// SetMetadata, SetManifest, SetSyncFiles and GetNcxPath read from this one.
        /// </summary>
        protected IVelvevioAccess opf;
        #region Constructor
        public Daisy3NaviAnalyzer() : base()
        {
            this.ContentFiles = new List<string>();
        }
        #endregion

        #region OpenNaviContent
        /// <summary>
        /// Takes the write lock for the whole load so readers never see half-built lists. The
        /// result is the outcome of the last Load call made: when the manifest has no .ncx item, it
        /// is the OPF load result and the lists stay as CloseNaviContentCore left them.
        /// </summary>
        public override bool OpenNaviContent(string naviPath)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Releases whatever a previous call loaded before opf and dom are replaced.
                this.CloseNaviContentCore();
                this.opf = this.CreateVelvevioDom(TypeName);
                this.IsAnalyze = this.opf.Load(naviPath);
                if (this.IsAnalyze)
                {
                    string ncxPath = this.GetNcxPath(this.opf);

                    if (!String.IsNullOrEmpty(ncxPath))
                    {
                        // The NCX href is relative to the OPF file. new Uri(naviPath) needs an
                        // absolute path; a relative one throws, and the catch below handles it.
                        Uri uri = new Uri(new Uri(naviPath), ncxPath);

                        this.dom = this.CreateVelvevioDom(TypeName);

                        this.IsAnalyze = this.dom.Load(uri.LocalPath);


                        if (this.IsAnalyze)
                        {
                            // Navigation elements are built first; ConvertElement opens each
                            // section's referenced files while doing so.
                            this.naviElements.Clear();
                            this.SetNaviElements();

                            this.ContentInfo.Clear();
                            this.SetContentInfo();

                            this.syncFiles.Clear();
                            this.SetSyncFiles();


                            // Both cursors start on the Begin sentinel and the leading empty sync
                            // entry.
                            this.NaviIndex = 0;
                            this.SyncIndex = 0;
                        }
                    }
                }

                return this.IsAnalyze;
            }
            catch (Exception)
            {
                // Any failure while parsing, such as a bad multimediaType or a missing playOrder,
                // ends here. It returns whatever IsAnalyze held when the exception was thrown or
                // after the close.
                this.CloseNaviContentCore();
                return this.IsAnalyze;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region GetElements
        /// <summary>
        /// Looks up entries in naviAllElements, so notes, sidebars and other skippables are found
        /// even though naviElements omits them. The id match ignores case. Returns null before a
        /// successful load and an empty array when nothing matches.
        /// </summary>
        public override BaseElement[] GetElements(ElementType type, string id)
        {
            rwlock.EnterReadLock();
            try
            {
                if (this.IsAnalyze)
                {
                    // ElementType.None acts as "any type". Otherwise an element matches when its
                    // flags share at least one bit with type.
                    if (type == ElementType.None)
                        return (from el in this.naviAllElements
                                where el.NaviID.Equals(id, StringComparison.OrdinalIgnoreCase)
                                select el).ToArray();

                    return (from el in this.naviAllElements
                            where ((el.Type & type) > 0) && el.NaviID.Equals(id, StringComparison.OrdinalIgnoreCase)
                            select el).ToArray();
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }
        #endregion

        #region SetCurrent
        /// <summary>
        /// Moves NaviIndex and SyncIndex to the given element. Begin and End go to the list ends.
        /// Any other element moves to the nearest navigable block at or before it, then forward
        /// over its run of entries. Returns false when nothing is loaded or no such block exists.
        /// </summary>
        public override bool SetCurrent(BaseElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (this.IsAnalyze)
                {
                    int allIndex;
                    int i, j, k;
                    string srcPath, naviSyncId, serialSyncId;

                    switch (element.Type)
                    {
                        case ElementType.Begin:
                            {
                                this.NaviIndex = 0;
                                this.SyncIndex = 0;
                                break;
                            }
                        case ElementType.End:
                            {
                                // The last slots hold the End sentinel and the trailing empty sync
                                // entry.
                                this.NaviIndex = this.naviElements.Count - 1;
                                this.SyncIndex = this.syncFiles.Count - 1;
                                break;
                            }
                        default:
                            {
                                // The position is found by NaviID in naviAllElements, which also
                                // holds skippables that are not in naviElements.
                                allIndex = element == null ? 0 : this.naviAllElements.FindIndex(el => element.NaviID == el.NaviID);
                                if (0 <= allIndex)
                                {
                                    // Walks backwards so that a note or other skippable selects
                                    // the closest preceding block that naviElements contains.
                                    // Blocks absent from naviElements are passed over.
                                    for (i = allIndex; 0 <= i; i--)
                                    {
                                        if ((this.naviAllElements[i].Type & ElementType.NaviBlock) > 0)
                                        {
                                            k = this.naviElements.FindIndex(el => this.naviAllElements[i].NaviID == el.NaviID);

                                            if (0 <= k)
                                            {
                                                this.NaviIndex = k;
                                                serialSyncId = ((BlockElement)this.naviElements[this.NaviIndex]).SyncID;
                                                srcPath = ((BlockElement)this.naviElements[this.NaviIndex]).Url;
                                                // Advances to the last of the following entries that
                                                // share both SyncID and Url. The bound Count - 1
                                                // keeps the End sentinel out of reach. Example: for
                                                // [Begin, A(s1,u1), B(s1,u1), C(s2,u1), End],
                                                // choosing A gives NaviIndex 2, because B matches
                                                // and C differs.
                                                for (j = this.NaviIndex + 1; j < this.naviElements.Count - 1; j++)
                                                {
                                                    naviSyncId = ((BlockElement)this.naviElements[j]).SyncID;
                                                    string naviUrl = ((BlockElement)this.naviElements[j]).Url;

                                                    if (((serialSyncId.Equals(naviSyncId)) &&
                                                         (srcPath.Equals(naviUrl))) == false)
                                                        break;

                                                    this.NaviIndex = j;
                                                }

                                                // Picks the first sync file whose path contains the
                                                // block's Url as a substring. If none does,
                                                // SyncIndex is left unchanged.
                                                int l = this.syncFiles.FindIndex(str =>
                                                {
                                                    if (0 > str.IndexOf(srcPath))
                                                        return false;

                                                    return true;
                                                });

                                                if (0 <= l)
                                                    this.SyncIndex = l;

                                                return true;
                                            }
                                        }
                                    }
                                }

                                return false;
                            }
                    }

                    return true;
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        /// <summary>
        /// Sets SyncIndex to the first syncFiles entry containing path as a substring. An empty
        /// path matches index 0, the leading empty sentinel, since every string contains the empty
        /// string.
        /// </summary>
        public virtual bool SetCurrentSyncPath(string path)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (this.IsAnalyze)
                {

                    int i = this.syncFiles.FindIndex(data =>
                    {
                        if (0 > data.IndexOf(path))
                            return false;

                        return true;
                    });

                    if (0 <= i)
                    {
                        this.SyncIndex = i;
                        return true;
                    }

                    return false;
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region CreateNaviDom
        /// <summary>
        /// Every document in this analyzer is read through XmlAccessByLinq.
        /// </summary>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            return new XmlAccessByLinq();
        }
        #endregion

        #region SetContentInfo
        /// <summary>
        /// Fills ContentInfo from both the OPF and the NCX. dom and opf must already be loaded.
        /// </summary>
        protected override void SetContentInfo()
        {
            this.SetMetadata();
            this.SetTitleAndAuthor();
            this.SetCustomTest();
            this.SetManifest();
        }
        #endregion

        #region SetCustomTest
        /// <summary>
        /// Turns each smilCustomTest in the NCX into a SkippableData entry keyed by its id.
        /// </summary>
        protected void SetCustomTest()
        {
            object[] elements = this.dom.GetElements("smilCustomTest");

            if (null != elements)
            {
                foreach (object element in elements)
                {
                    string bookStruct = this.dom.GetAttribute(element, "bookStruct");

                    if (String.IsNullOrEmpty(bookStruct) == false)
                    {
                        SkippableData skippableData = new SkippableData();

                        switch (bookStruct)
                        {
                            case "PAGE_NUMBER":
                                skippableData.SkippableType = ElementType.Page;
                                break;
                            case "NOTE":
                                skippableData.SkippableType = ElementType.Note;
                                break;
                            case "NOTE_REFERENCE":
                                skippableData.SkippableType = ElementType.Noteref;
                                break;
                            case "ANNOTATION":
                                skippableData.SkippableType = ElementType.Annotation;
                                break;
                            case "LINE_NUMBER":
                                skippableData.SkippableType = ElementType.LineNumber;
                                break;
                            case "OPTIONAL_SIDEBAR":
                                skippableData.SkippableType = ElementType.Sidebar;
                                break;
                            case "OPTIONAL_PRODUCER_NOTE":
                                skippableData.SkippableType = ElementType.Prodnote;
                                break;
                            default:
                                // Inside the foreach, continue skips this element entirely, so
                                // unrecognised bookStruct values add nothing.
                                continue;
                        }

                        skippableData.Value = this.dom.GetAttribute(element, "id");
                        
                        string defaultState = this.dom.GetAttribute(element, "defaultState");

                        // IsSkip is true only when defaultState is exactly "false". An absent
                        // attribute or any other value gives false.
                        skippableData.IsSkip = String.IsNullOrEmpty(defaultState) ? false : defaultState.Equals("false");

                        string @override = this.dom.GetAttribute(element, @"override");

                        // An absent override attribute counts as visible. Any value other than
                        // "visible" gives false.
                        skippableData.IsOverride = String.IsNullOrEmpty(@override) ? true : @override.Equals("visible");


                        this.ContentInfo.SkippableDataList.Add(skippableData);
                    }
                }
            }
        }
        #endregion

        #region SetTitleAndAuthor
        /// <summary>
        /// Reads the first docTitle and first docAuthor in the NCX. Each tag is paired by index
        /// with its DocData entry, and that entry is filled from the element's text and audio
        /// children.
        /// </summary>
        protected void SetTitleAndAuthor()
        {
            string[] tags = new string[] { "docTitle", "docAuthor" };
            DocData[] docData = new DocData[] { this.ContentInfo.DocTitle, this.ContentInfo.DocAuthor };

            for (int i = 0; i < tags.Length; i++)
            {
                object[] elements = this.dom.GetElements(tags[i]);

                if (elements != null && 0 < elements.Count())
                {
                    for (object child = this.dom.GetFirstChildElement(elements[0]); child != null; child = this.dom.GetNextElement(child))
                    {
                        string pTag = this.dom.GetName(child);

                        if (!String.IsNullOrEmpty(pTag))
                        {
                            switch (pTag)
                            {
                                case "text":
                                    {
                                        docData[i].Text = this.dom.GetValue(child);
                                        break;
                                    }
                                case "audio":
                                    {
                                        // Clip times go through ConvertString.TimeToMills. The
                                        // audio src is resolved against the NCX path, and an
                                        // absent src leaves AudioPath empty.
                                        docData[i].AudioBegin = ConvertString.TimeToMills(this.dom.GetAttribute(child, "clipBegin"));
                                        docData[i].AudioEnd = ConvertString.TimeToMills(this.dom.GetAttribute(child, "clipEnd"));

                                        string src = this.dom.GetAttribute(child, "src");
                                        if (!String.IsNullOrEmpty(src))
                                        {
                                            docData[i].AudioPath = new Uri(new Uri(this.dom.Path), src).LocalPath;
                                        }
                                        else
                                        {
                                            docData[i].AudioPath = String.Empty;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region SetMetadata
        /// <summary>
        /// Collects book metadata. Dublin Core fields come from the OPF dc-metadata, dtb:generator
        /// comes from the NCX meta elements, and the other dtb: values come from the OPF meta
        /// elements.
        /// </summary>
        protected void SetMetadata()
        {
            object[] elements;

            elements = this.opf.GetElements("dc-metadata");

            // Only a single dc-metadata block is read; zero or several skip all Dublin Core
            // fields.
            if (elements != null && elements.Length == 1)
            {
                object[] childs = null;

                childs = this.opf.GetChildElements(elements[0], "Title");

                if (childs != null && 0 < childs.Length)
                    this.ContentInfo.Title = this.opf.GetValue(childs[0]);

                childs = this.opf.GetChildElements(elements[0], "Publisher");

                if (childs != null && 0 < childs.Length)
                    this.ContentInfo.Publisher = this.opf.GetValue(childs[0]);

                childs = this.opf.GetChildElements(elements[0], "Date");

                if (childs != null && childs.Length > 0)
                    this.ContentInfo.Date = this.opf.GetValue(childs[0]);


                childs = this.opf.GetChildElements(elements[0], "Identifier");

                if (childs != null && childs.Length > 0)
                {
                    foreach (object child in childs)
                    {
                        string ptr;

                        // Every Identifier carrying an id attribute is passed to SetIdentifier in
                        // document order.
                        if (!String.IsNullOrEmpty(this.opf.GetAttribute(child, "id")))
                        {
                            string id = this.opf.GetValue(child);
                            this.SetIdentifier(id);
                        }

                        ptr = this.opf.GetAttribute(child, "scheme");

                        // The scheme check ignores case. With several ISBN identifiers, the last
                        // one read is kept.
                        if (!String.IsNullOrEmpty(ptr) && ptr.Equals("ISBN", StringComparison.OrdinalIgnoreCase))
                            this.ContentInfo.Isbn = this.opf.GetValue(child);
                    }
                }

                childs = this.opf.GetChildElements(elements[0], "Language");

                if (childs != null && 0 < childs.Length)
                        this.ContentInfo.Language = this.opf.GetValue(childs[0]);

                childs = this.opf.GetChildElements(elements[0], "Creator");

                if (childs != null && childs.Length > 0)
                {
                    foreach (object child in childs)
                        this.ContentInfo.Creators.Add(this.opf.GetValue(child));
                }
            }

            elements = this.dom.GetElements("meta");

            foreach (object element in elements)
            {
                string name = this.dom.GetAttribute(element, "name");

                if (!String.IsNullOrEmpty(name) && name == "dtb:generator")
                    this.ContentInfo.Generator = this.dom.GetAttribute(element, "content");
            }


            elements = this.opf.GetElements("meta");

            foreach (object element in elements)
            {
                string name = this.opf.GetAttribute(element, "name");

                if (!String.IsNullOrEmpty(name))
                {
                    switch (name)
                    {
                        case "dtb:sourceDate":
                            this.ContentInfo.SourceDate = this.opf.GetAttribute(element, "content");
                            break;
                        case "dtb:sourcePublisher":
                            this.ContentInfo.SourcePublisher = this.opf.GetAttribute(element, "content");
                            break;
                        case "dtb:multimediaType":
                            if (!string.IsNullOrEmpty(this.opf.GetAttribute(element, "content")))
                            {
                                // Enum.Parse is case-sensitive and throws on a name MultimediaType
                                // lacks. The exception reaches OpenNaviContent's catch and ends
                                // the load.
                                this.ContentInfo.MultimediaType = (MultimediaType)Enum.Parse(typeof(MultimediaType), this.opf.GetAttribute(element, "content"));
                            }
                            break;
                        case "dtb:narrator":
                            string narrator = this.opf.GetAttribute(element, "content");

                            if (!String.IsNullOrEmpty(narrator))
                                this.ContentInfo.Narrators.Add(narrator);
                            break;

                        case "dtb:totalTime":
                            string totalTime = this.opf.GetAttribute(element, "content");

                            if (!String.IsNullOrEmpty(totalTime))
                                this.ContentInfo.TotalTime = ConvertString.TimeToMills(totalTime);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ContentFiles from the item hrefs of the single OPF manifest. Each href is
        /// joined to the OPF directory by Path.Combine, so a rooted href is kept as written.
        /// </summary>
        protected void SetManifest()
        {
            this.ContentFiles.Clear();

            object[] manifests = this.opf.GetElements("manifest");

            if (manifests != null && manifests.Length == 1)
            {
                object[] manifestItems = null;

                manifestItems = this.opf.GetChildElements(manifests[0], "item");

                if (manifestItems != null && manifestItems.Length > 0)
                {
                    foreach (object manifestItem in manifestItems)
                    {
                        string contentFile = this.opf.GetAttribute(manifestItem, "href");
                        string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.opf.Path), contentFile);
                        this.ContentFiles.Add(path);
                    }
                }
            }
        }
        #endregion

        #region SetNaviElements
        /// <summary>
        /// Orders every navPoint, pageTarget and navTarget, converts each one, and fills
        /// naviElements and naviAllElements. The NCX needs at least one navPoint, because the first
        /// one decides the ordering.
        /// </summary>
        protected override void SetNaviElements()
        {
            object[] naviPoints = this.dom.GetElements("navPoint");
            object[] pageTargets = this.dom.GetElements("pageTarget");
            object[] navTargets = this.dom.GetElements("navTarget");

            object[] sortedNaviElements = null;

            // Ordering by playOrder is chosen only when the first navPoint carries that attribute.
            // In that case every entry must have it.
            if (String.IsNullOrEmpty(this.dom.GetAttribute(naviPoints[0], "playOrder")))
            {
                sortedNaviElements = this.SetNaviElementsByContentID(naviPoints, pageTargets, navTargets);
            }
            else
            {
                sortedNaviElements = this.SetNaviElementsByPlayOrder(naviPoints, pageTargets, navTargets);
            }

            // naviElements was cleared by OpenNaviContent. This list is cleared here so each call
            // starts empty.
            this.naviAllElements.Clear();


            if (sortedNaviElements != null)
            {
                foreach (object element in sortedNaviElements)
                {
                    BaseElement naviElement = this.ConvertElement(element);

                    // Sections, blocks and skippables are kept. Skippable entries reach naviElements only when
                    // they are pages, while naviAllElements keeps every block so GetElements and
                    // SetCurrent can still find notes, sidebars and the like.
                    if (naviElement != null && 0 < (naviElement.Type & (ElementType.Section | ElementType.Block | ElementType.Skippable)))
                    {
                        if (0 < (naviElement.Type & ElementType.Skippable))
                        {
                            if (0 < (naviElement.Type & ElementType.Page))
                            {
                                this.naviElements.Add(naviElement);
                            }
                        }
                        else
                        {
                            this.naviElements.Add(naviElement);
                        }

                        this.naviAllElements.Add(naviElement);
                    }
                }
            }

            // Sentinels go only into naviElements. Navigable entries therefore sit at indices 1 to
            // Count - 2, and SetCurrent relies on that.
            this.naviElements.Insert(0, BaseElement.Begin);
            this.naviElements.Add(BaseElement.End);
        }
        #endregion

        #region SetSyncFile
        /// <summary>
        /// Lists the spine's itemref targets as absolute local paths in spine order. Each idref is
        /// resolved to a manifest item by id, and non-item targets or empty hrefs are skipped.
        /// </summary>
        protected override void SetSyncFiles()
        {
            object[] spines = this.opf.GetElements("spine");
            
            if (spines != null && 0 < spines.Count())
            {
                object child = this.opf.GetFirstChildElement(spines[0]);

                while (child != null)
                {
                    if (this.opf.GetName(child).Equals("itemref", StringComparison.OrdinalIgnoreCase))
                    {
                        string idref = this.opf.GetAttribute(child, "idref");

                        if (!String.IsNullOrEmpty(idref))
                        {
                            object element = this.opf.GetElement(idref);

                            if (this.opf.GetName(element).Equals("item", StringComparison.OrdinalIgnoreCase))
                            {
                                string href = this.opf.GetAttribute(element, "href");

                                if (!String.IsNullOrEmpty(href))
                                {
                                    Uri uri = new Uri(new Uri(this.opf.Path), href);

                                    this.syncFiles.Add(uri.LocalPath);
                                }
                            }
                        }
                    }

                    child = this.opf.GetNextElement(child);
                }
            }

            // Empty strings at both ends keep syncFiles aligned with the Begin and End sentinels
            // of naviElements.
            this.syncFiles.Insert(0, string.Empty);
            this.syncFiles.Add(string.Empty);
        }
        #endregion

        #region GetNcxPath
        /// <summary>
        /// Scans only the first manifest, in document order. It returns the href of the first item
        /// ending in .ncx (trimmed, case-insensitive) as written, or an empty string.
        /// </summary>
        protected string GetNcxPath(IVelvevioAccess opfDom)
        {
            object[] manifests = opfDom.GetElements("manifest");

            if (manifests != null && 0 < manifests.Count())
            {
                for (object child = opfDom.GetFirstChildElement(manifests[0]); child != null; child = opfDom.GetNextElement(child))
                {
                    if (opfDom.GetName(child).Equals("item"))
                    {
                        string href = opfDom.GetAttribute(child, "href");

                        if (!String.IsNullOrEmpty(href) && href.Trim().EndsWith(".ncx", StringComparison.OrdinalIgnoreCase))
                        {
                            return href;
                        }
                    }
                }
            }

            return String.Empty;
        }
        #endregion

        #region SetNaviElementsByPlayOrder
        /// <summary>
        /// Merges all three kinds into one list sorted by ascending integer playOrder. A missing or
        /// non-numeric playOrder makes int.Parse throw out of Sort.
        /// </summary>
        protected object[] SetNaviElementsByPlayOrder(object[] naviPoints, object[] pageTargets, object[] navTargets)
        {
            List<object> sortedList = new List<object>();

            sortedList.AddRange(naviPoints);

            if (pageTargets != null && 0 < pageTargets.Count())
                sortedList.AddRange(pageTargets);

            if (navTargets != null && 0 < navTargets.Count())
                sortedList.AddRange(navTargets);

            // List.Sort is not stable, so entries with equal playOrder may come out in either
            // order.
            sortedList.Sort((object x, object y) =>
            {
                string xPlayOrder = this.dom.GetAttribute(x, "playOrder");
                string yPlayOrder = this.dom.GetAttribute(y, "playOrder");

                return int.Parse(xPlayOrder) - int.Parse(yPlayOrder);
            });

            return sortedList.ToArray();
        }
        #endregion

        #region SetNaviElementsByContentID
        /// <summary>
        /// Merges all three kinds and sorts them by their content src. The file part is compared
        /// first, then the fragment, then the tag kind.
        /// </summary>
        protected object[] SetNaviElementsByContentID(object[] naviPoints, object[] pageTargets, object[] navTargets)
        {
            List<object> sortedList = new List<object>();

            sortedList.AddRange(naviPoints);

            if (pageTargets != null && 0 < pageTargets.Count())
                sortedList.AddRange(pageTargets);

            if (navTargets != null && 0 < navTargets.Count())
                sortedList.AddRange(navTargets);

            sortedList.Sort(new Comparison<object>((object x, object y) =>
            {
                int result;

                object[] xChilds;
                object[] yChilds;

                xChilds = this.dom.GetChildElements(x, "content");

                // Each entry must have exactly one content child; otherwise the comparison throws
                // and the load fails.
                if (xChilds == null || xChilds.Count() != 1)
                    throw new ArgumentException();

                yChilds = this.dom.GetChildElements(y, "content");

                if (yChilds == null || yChilds.Count() != 1)
                    throw new ArgumentException();


                string xPath = this.dom.GetAttribute(xChilds[0], "src");
                string yPath = this.dom.GetAttribute(yChilds[0], "src");

                string[] xValues = xPath.Split(new char[] { '#' });
                string[] yValues = yPath.Split(new char[] { '#' });

                // string.Compare is culture-sensitive and compares text, not numbers. For example,
                // "c.smil#p10" sorts before "c.smil#p9".
                result = string.Compare(xValues[0], yValues[0]);

                if (result == 0)
                {
                    // Comparing fragments requires a '#' in both srcs whenever their file parts
                    // are equal; a src without one throws here.
                    result = string.Compare(xValues[1], yValues[1]);

                    if (result == 0)
                    {
                        string xTag = this.dom.GetName(x);
                        string yTag = this.dom.GetName(y);

                        // When the targets are equal, navPoint comes before pageTarget, which
                        // comes before navTarget.
                        switch (xTag)
                        {
                            case "navPoint":
                                switch (yTag)
                                {
                                    case "navPoint":
                                        result = 0;
                                        break;
                                    case "pageTarget":
                                    case "navTarget":
                                        result = -1;
                                        break;
                                }
                                break;
                            case "pageTarget":
                                switch (yTag)
                                {
                                    case "navPoint":
                                        result = 1;
                                        break;
                                    case "pageTarget":
                                        result = 0;
                                        break;
                                    case "navTarget":
                                        result = -1;
                                        break;
                                }
                                break;
                            case "navTarget":
                                switch (yTag)
                                {
                                    case "navPoint":
                                    case "pageTarget":
                                        result = 1;
                                        break;
                                    case "navTarget":
                                        result = 0;
                                        break;
                                }
                                break;
                        }
                    }
                }

                return result;
            }));

            return sortedList.ToArray();
        }
        #endregion

        #region ConvertElement
        /// <summary>
        /// Maps an NCX entry to a navigation element. navPoint becomes a SectionElement, and
        /// pageTarget or navTarget becomes a SkippableElement of the type given by its class.
        /// Anything else, including targets of no known type, becomes a plain BaseElement.
        /// </summary>
        protected override BaseElement ConvertElement(object obj)
        {
            string id = this.dom.GetAttribute(obj, "id");

            object[] child = null;

            switch (this.dom.GetName(obj).ToLower())
            {
                case "navpoint":
                    SectionElement sectionElement = new SectionElement();

                    // Level counts the navPoint ancestors plus one. A top-level navPoint is 1, and
                    // one nested inside it is 2.
                    sectionElement.Level = 1;

                    object parentElement = this.dom.GetParentElement(obj);

                    while (parentElement != null && this.dom.GetName(parentElement).Equals("navPoint", StringComparison.OrdinalIgnoreCase))
                    {
                        sectionElement.Level++;
                        parentElement = this.dom.GetParentElement(parentElement);
                    }

                    child = this.dom.GetChildElements(obj, "navLabel");

                    if (child != null && 0 < child.Count())
                    {
                        object ptr = this.dom.GetFirstChildElement(child[0]);

                        while (ptr != null)
                        {
                            string tag = this.dom.GetName(ptr);

                            if (!String.IsNullOrEmpty(tag))
                            {
                                if (tag.Equals("text", StringComparison.OrdinalIgnoreCase))
                                {
                                    sectionElement.Value = this.dom.GetValue(ptr);
                                }
                                else if (tag.Equals("audio", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.SetAudioInfo(ptr, sectionElement);
                                }
                            }

                            ptr = this.dom.GetNextElement(ptr);
                        }
                    }

                    sectionElement.NaviID = id;

                    // SetAnchorInfo must run before SetDirectionInfo, which reads the Url and
                    // SyncID it sets.
                    this.SetAnchorInfo(obj, sectionElement);

                    return this.SetDirectionInfo(sectionElement);
                case "pagetarget":
                case "navtarget":
                    ElementType skippableType = this.GetSkippableType(obj);

                    if (skippableType != ElementType.None)
                    {
                        SkippableElement skippableElement = new SkippableElement(skippableType);

                        child = this.dom.GetChildElements(obj, "navLabel");

                        if (child != null && 0 < child.Count())
                        {
                            object ptr = this.dom.GetFirstChildElement(child[0]);

                            while (ptr != null)
                            {
                                string tag = this.dom.GetName(ptr);

                                if (!String.IsNullOrEmpty(tag))
                                {
                                    if (tag.Equals("text", StringComparison.OrdinalIgnoreCase))
                                    {
                                        skippableElement.Value = this.dom.GetValue(ptr);
                                    }
                                    else if (tag.Equals("audio", StringComparison.OrdinalIgnoreCase))
                                    {
                                        this.SetAudioInfo(ptr, skippableElement);
                                    }
                                }

                                ptr = this.dom.GetNextElement(ptr);
                            }
                        }

                        skippableElement.NaviID = id;

                        return this.SetAnchorInfo(obj, skippableElement);
                    }

                    break;
            }

            // Entries that match no case fall through to a plain element, which SetNaviElements
            // then filters by its type flags.
            return new BaseElement();
        }
        #endregion

        #region SetAnchorInfo
        /// <summary>
        /// Takes the first content child. Its src is split at '#': the file part becomes Url,
        /// resolved against the NCX path, and the fragment becomes SyncID. A content child with an
        /// empty src stops the search and leaves both fields unset.
        /// </summary>
        protected BaseElement SetAnchorInfo(object obj, BlockElement block)
        {
            object child = this.dom.GetFirstChildElement(obj);

            while (child != null)
            {
                string tag = this.dom.GetName(child);

                if (!String.IsNullOrEmpty(tag) && tag.Equals("content", StringComparison.OrdinalIgnoreCase))
                {
                    string src = this.dom.GetAttribute(child, "src");

                    if (String.IsNullOrEmpty(src))
                        break;

                    string[] values = src.Split(new char[] { '#' });

                    if (!String.IsNullOrEmpty(values[0]))
                        block.Url = new Uri(new Uri(this.dom.Path), values[0]).LocalPath;

                    if (1 < values.Length)
                    {
                        block.SyncID = values[1];
                    }

                    break;
                }

                child = this.dom.GetNextElement(child);
            }


            return block;
        }
        #endregion

        #region GetSkippableType
        /// <summary>
        /// Resolves an entry's class attribute. If an element has that id and is a smilCustomTest,
        /// its bookStruct gives the type, and page numbers are further split by the entry's type
        /// attribute. If an element has that id but is anything else, or has an unknown bookStruct,
        /// the result is None.
        /// </summary>
        protected ElementType GetSkippableType(object obj)
        {
            string className = this.dom.GetAttribute(obj, "class");

            if (!String.IsNullOrEmpty(className))
            {
                object element = this.dom.GetElement(className);

                if (element != null)
                {
                    string tag = this.dom.GetName(element);

                    if (!String.IsNullOrEmpty(tag) && tag.Equals("smilCustomTest", StringComparison.OrdinalIgnoreCase))
                    {
                        string bookStruct = this.dom.GetAttribute(element, "bookStruct");

                        if (!String.IsNullOrEmpty(bookStruct))
                        {
                            switch (bookStruct)
                            {
                                case "LINE_NUMBER":
                                    return ElementType.LineNumber;
                                case "NOTE":
                                    return ElementType.Note;
                                case "NOTE_REFERENCE":
                                    return ElementType.Noteref;
                                case "ANNOTATION":
                                    return ElementType.Annotation;
                                case "PAGE_NUMBER":
                                    // A PAGE_NUMBER entry without a front, normal or special type
                                    // gives None and is dropped from navigation.
                                    string type = this.dom.GetAttribute(obj, "type");

                                    if (String.IsNullOrEmpty(type))
                                        return ElementType.None;

                                    switch (type)
                                    {
                                        case "front":
                                            return ElementType.PageFront;
                                        case "normal":
                                            return ElementType.PageNormal;
                                        case "special":
                                            return ElementType.PageSpecial;
                                        default:
                                            return ElementType.None;
                                    }
                                case "OPTIONAL_PRODUCER_NOTE":
                                    return ElementType.Prodnote;
                                case "OPTIONAL_SIDEBAR":
                                    return ElementType.Sidebar;
                            }
                        }
                    }

                    return ElementType.None;
                }

                // The literal class "pagenum" is used only when no element has that id.
                if (className.Equals("pagenum", StringComparison.OrdinalIgnoreCase))
                    return ElementType.PageNormal;
            }

            return ElementType.None;
        }
        #endregion

        #region SetDirectionInfo
        /// <summary>
        /// Sets VerticalWrite when the text behind a section has dir="rtl" on its nearest enclosing
        /// level element. It follows Url to the element with id SyncID, then to the src of that
        /// element's first text child. Any failure, such as a missing file or id, returns the
        /// section without that flag.
        /// </summary>
        private BaseElement SetDirectionInfo(SectionElement section)
        {
            try
            {
                IVelvevioAccess content = CreateVelvevioDom(TypeName);

                content.Load(section.Url);

                object contentObjBody = content.GetElement(section.SyncID);
                object[] textS = content.GetChildElements(contentObjBody, "text");
                if (textS.Count() > 0)
                {
                    string src = content.GetAttribute(textS[0], "src");
                    if (!string.IsNullOrEmpty(src))
                    {
                        string[] srcA = src.Split(new char[] { '#' });
                        if (!string.IsNullOrEmpty(srcA[0]))
                        {
                            var textDom = CreateVelvevioDom(TypeName);
                            // The text file is resolved against the NCX path, not against the file
                            // given by section.Url.
                            textDom.Load(new Uri(new Uri(this.dom.Path), srcA[0]).LocalPath);

                            var element = textDom.GetElement(srcA[1]);

                            // Climbs to the closest ancestor, or the element itself, whose name
                            // starts with "level". If none exists, element ends as null and dir is
                            // not read.
                            while (!textDom.GetName(element).StartsWith("level"))
                            {
                                element = textDom.GetParentElement(element);
                                if (element == null) break;
                            }

                            if (element != null)
                            {
                                var dir = textDom.GetAttribute(element, "dir");
                                if (!string.IsNullOrEmpty(dir) && dir.Equals("rtl"))
                                {
                                    section.VerticalWrite = true;
                                }
                            }

                            textDom.Close(false);
                        }
                    }
                    content.Close(false);
                }
            }
            catch
            {

                return section;
            }

            return section;
        }
        /// <summary>
        /// Copies audio clip data from an NCX audio element into the block. Both clip-begin and
        /// clipbegin spellings are accepted, and an absent attribute leaves that time unset.
        /// </summary>
        private void SetAudioInfo(object obj, BlockElement blockElement)
        {
            string src = this.dom.GetAttribute(obj, "src");
            if (!String.IsNullOrEmpty(src))
            {
                // An .mp3 source is replaced by a .wav with the same base name.
                // GetFileNameWithoutExtension drops any folder, so "audio/a.mp3" becomes "a.wav"
                // beside the NCX.
                if (System.IO.Path.GetExtension(src).Equals(".mp3", StringComparison.OrdinalIgnoreCase))
                    src = System.IO.Path.GetFileNameWithoutExtension(src) + ".wav";

                blockElement.AudioPath = new Uri(new Uri(this.dom.Path), src).LocalPath;
            }

            string clipBegin = this.dom.GetAttribute(obj, "clip-begin");

            if (String.IsNullOrEmpty(clipBegin))
                clipBegin = this.dom.GetAttribute(obj, "clipbegin");

            if (!String.IsNullOrEmpty(clipBegin))
                blockElement.AudioBegin = ConvertString.TimeToMills(clipBegin);

            string clipEnd = this.dom.GetAttribute(obj, "clip-end");

            if (String.IsNullOrEmpty(clipEnd))
                clipEnd = this.dom.GetAttribute(obj, "clipend");

            if (!String.IsNullOrEmpty(clipEnd))
                blockElement.AudioEnd = ConvertString.TimeToMills(clipEnd);
        }
        #endregion
    }
}
