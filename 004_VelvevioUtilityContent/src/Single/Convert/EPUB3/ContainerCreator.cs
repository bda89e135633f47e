/*
 * Builds the META-INF container document of an EPUB 3 package in memory and writes it beside the
 * output path. CreateFile must run first: it makes the XDocument and stores Path. SetStructure
 * then adds the container root and its rootfiles element and resets the counters, SetContentFile
 * adds entries, and CloseFile saves. AddSectionElement and AddSkippableElement build navPoint,
 * pageTarget and navTarget entries from one shared playOrder counter. navPoints are nested by the
 * level class of the last one added, and skippable entries are grouped into one navList per
 * element type, named from the ContentInfo given to SetContentInfo.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
    public class ContainerCreator
    {
        protected XDocument xdoc;
        protected XElement root;
        protected XElement head;
        /// <summary>
        /// Holds the rootfiles element created in SetStructure; SetContentFile appends rootfile
        /// entries to it.
        /// </summary>
        protected XElement title;
        protected XElement author;
        protected XElement navMap;
        protected XElement pageList;
        /// <summary>
        /// Maps an ElementType to the navList element created for it, so each skippable type gets
        /// exactly one list; SetStructure clears it.
        /// </summary>
        protected Hashtable navListTable;
        /// <summary>
        /// The navPoint most recently added; AddSectionElement reads its level class to place the
        /// next one, so it must hold an element before the first call.
        /// </summary>
        protected XElement lastAddNavPoint;
        protected ContentInfo contentInfo;

        /// <summary>
        /// Shared by navPoints, pageTargets and navTargets: each new entry takes the
        /// pre-incremented value, so the first is 1 and numbering follows call order across all
        /// three kinds.
        /// </summary>
        protected int playOrder;

        public ContainerCreator()
        {
            navListTable = new Hashtable();
        }

        public string Path
        {
            get;
            protected set;
        }

        /// <summary>
        /// Deepest navPoint level reached so far, raised by AddSectionElement when it nests an
        /// entry one level below the last one.
        /// </summary>
        protected int Depth
        {
            get;
            set;
        }

        /// <summary>
        /// Counts every pageTarget added, whatever its page type.
        /// </summary>
        protected int TotalPageCount
        {
            get;
            set;
        }

        /// <summary>
        /// Largest numeric value among normal pages; front and special pages do not affect it.
        /// </summary>
        protected int MaxPageNumber
        {
            get;
            set;
        }

        /// <summary>
        /// ファイル作成
        /// </summary>
        public virtual bool CreateFile(string path)
        {
            // The declaration names no encoding or standalone value; the encoding written is left
            // to the writer used in CloseFile.
            xdoc = new XDocument(new XDeclaration("1.0", null, null));

            if (xdoc != null)
            {
                // Path is kept only to name the output in CloseFile; no file is created here.
                Path = path;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ファイルクローズ
        /// </summary>
        public virtual bool CloseFile()
        {
            if (xdoc != null)
            {
                // The document goes into a META-INF folder beside the given path under the same
                // file name: for out/book/container.xml it is saved as
                // out/book/META-INF/container.xml.
                string metaDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), "META-INF");

                if (!Directory.Exists(metaDir))
                {
                    Directory.CreateDirectory(metaDir);
                }

                using (StreamWriter sw = new MyStreamWriter(System.IO.Path.Combine(metaDir, System.IO.Path.GetFileName(Path))))
                {
                    xdoc.Save(sw);
                }
            }

            // Returns true even when no document exists, in which case nothing is written.
            return true;
        }

        /// <summary>
        /// 作業データ初期化
        /// </summary>
        public virtual bool SetStructure()
        {
            // Every later element takes its namespace from root.Name, so the whole tree stays in
            // this container namespace.
            XNamespace xns = "urn:oasis:names:tc:opendocument:xmlns:container";

            root = new XElement(xns + "container");
            root.SetAttributeValue("version", "1.0");
            // Needs CreateFile to have run, since xdoc is used here.
            xdoc.Add(root);

            title = new XElement(root.Name.Namespace + "rootfiles");
            root.Add(title);

            // Resetting the counters and the navList cache lets a reused instance number from 1
            // again.
            playOrder = 0;
            Depth = 0;
            TotalPageCount = 0;
            MaxPageNumber = 0;
            navListTable.Clear();

            return true;
        }

        public virtual bool SetContentInfo(ContentInfo info)
        {
            contentInfo = info;

            return true;
        }

        public virtual bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            XElement nav = new XElement(root.Name.Namespace + "navPoint");

            XElement nLab = new XElement(root.Name.Namespace + "navLabel",
                                         new XElement(root.Name.Namespace + "text", section.Value));
            nav.Add(nLab);

            // The src is the sync file name without folders plus a fragment, where an explicit
            // syncID wins over the section's own SyncID: syncName text/ch1.xhtml with syncID s5
            // gives ch1.xhtml#s5.
            string sfile = System.IO.Path.GetFileName(syncName) + "#" + (!string.IsNullOrEmpty(syncID) ? syncID : section.SyncID);
            XElement cnt = new XElement(root.Name.Namespace + "content", new XAttribute("src", sfile));
            nav.Add(cnt);

            nav.SetAttributeValue("id", !string.IsNullOrEmpty(naviID) ? naviID : section.NaviID);
            nav.SetAttributeValue("playOrder", ++playOrder);

            XAttribute lastClass = lastAddNavPoint.Attribute("class");
            // The last entry's level comes from its class attribute, so level2 gives 2; a missing
            // or empty class counts as 0, and any other form makes int.Parse throw.
            int lastLebel = ((lastClass == null || string.IsNullOrEmpty(lastClass.Value)) ? 0 : int.Parse(lastClass.Value.Replace("level", string.Empty)));

            // A deeper section is nested under the last entry only one level further down, so
            // after a level1 entry a section of Level 3 becomes a level2 child.
            if (lastLebel < section.Level)
            {
                nav.SetAttributeValue("class", "level" + (lastLebel + 1));
                lastAddNavPoint.Add(nav);

                if (Depth < lastLebel + 1)
                {
                    Depth = lastLebel + 1;
                }
            }
            else
            {
                // Otherwise it climbs lastLebel - Level + 1 parents, stopping at navMap. Example:
                // after a level3 entry, a Level 2 section takes two steps from the level3 navPoint
                // to the level1 navPoint, and the new entry becomes a level2 sibling of the old
                // level2.
                XElement lastPoint = lastAddNavPoint;
                for (int i = 0; i <= (lastLebel - section.Level); i++)
                {
                    lastPoint = lastPoint.Parent;

                    if (lastPoint.Name.LocalName.Equals("navMap"))
                    {
                        break;
                    }
                }

                lastPoint.Add(nav);

                // Levels of 0 or below are labeled level1.
                nav.SetAttributeValue("class", "level" + (0 < section.Level ? section.Level : 1));
            }

            // The new entry becomes the reference point for the next call.
            lastAddNavPoint = nav;

            return true;
        }

        /// <summary>
        /// ページ作成
        /// </summary>
        public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            XElement page;
            string file;

            // Elements with any PageExtendElement bit become pageTargets; otherwise an entry is
            // made only when phrase is a ParElement, and any other input adds nothing but still
            // returns true.
            if (skippable != null && 0 < (skippable.Type & ElementType.PageExtendElement))
            {
                // Every page type other than PageFront and PageSpecial is written as normal.
                string type = "normal";
                if (skippable.Type == ElementType.PageFront)
                {
                    type = "front";    
                }
                else if (skippable.Type == ElementType.PageSpecial)
                {
                    type = "special";
                }

                page = new XElement(root.Name.Namespace + "pageTarget",
                                    new XAttribute("id", !string.IsNullOrEmpty(naviID) ? naviID : skippable.NaviID),
                                    new XAttribute("type", type),
                                    new XAttribute("class", GetSkippableGroup(skippable.Type)),
                                    new XAttribute("playOrder", ++playOrder));

                // Only normal pages carry a value attribute.
                if (skippable.Type == ElementType.PageNormal)
                {
                    page.SetAttributeValue("value", skippable.Value);
                }

                page.Add(new XElement(root.Name.Namespace + "navLabel",
                                       new XElement(root.Name.Namespace + "text", skippable.Value)));

                file = System.IO.Path.GetFileName(syncName) + "#" + (!string.IsNullOrEmpty(syncID) ? syncID : skippable.SyncID);
                page.Add(new XElement(root.Name.Namespace + "content", new XAttribute("src", file)));

                // pageList must already hold an element when a page arrives.
                pageList.Add(page);

                ++TotalPageCount;
                // Normal page values must be integer text or int.Parse throws; for values 3, 7 and
                // 5 in turn, MaxPageNumber ends at 7.
                if (skippable.Type == ElementType.PageNormal && MaxPageNumber < int.Parse(skippable.Value))
                {
                    MaxPageNumber = int.Parse(skippable.Value);
                }
            }
            else if (phrase is ParElement)
            {
                ParElement par = phrase as ParElement;

                // The group name becomes the class of the list and its targets; a type with no
                // match gives an empty group and a navList id of -navList.
                string group = GetSkippableGroup(par.SkippableType);

                XElement navList = (XElement)navListTable[par.SkippableType];
                // The first target of a type creates its navList, labels it with the group name,
                // caches it and appends it to root after existing children; later targets of that
                // type reuse it.
                if (navList == null)
                {
                    navList = new XElement(root.Name.Namespace + "navList",
                                               new XAttribute("id", group + "-navList"),
                                               new XAttribute("class", group));

                    navList.Add(new XElement(root.Name.Namespace + "navLabel",
                                                  new XElement(root.Name.Namespace + "text", group)));

                    navListTable.Add(par.SkippableType, navList);
                    root.Add(navList);
                }

                XElement navTarget = new XElement(root.Name.Namespace + "navTarget",
                                                  new XAttribute("id", !string.IsNullOrEmpty(naviID) ? naviID : par.NaviID),
                                                  new XAttribute("class", group),
                                                  new XAttribute("playOrder", ++playOrder));

                navTarget.Add(new XElement(root.Name.Namespace + "navLabel",
                                           new XElement(root.Name.Namespace + "text", par.Value)));

                file = System.IO.Path.GetFileName(syncName) + "#" + (!string.IsNullOrEmpty(syncID) ? syncID : par.SyncID);
                navTarget.Add(new XElement(root.Name.Namespace + "content", new XAttribute("src", file)));

                navList.Add(navTarget);
            }

            return true;
        }

        /// <summary>
        /// コンテンツファイル設定
        /// </summary>
        public virtual bool SetContentFile(string name)
        {
            // Each call adds one rootfile whose full-path is the file name under OEBPS, so
            // work/package.opf gives OEBPS/package.opf; SetStructure must have run first.
            title.Add(new XElement(root.Name.Namespace + "rootfile",
                                        new XAttribute("full-path", "OEBPS/" + System.IO.Path.GetFileName(name)),
                                        new XAttribute("media-type", "application/oebps-package+xml")));

            return true;
        }

        /// <summary>
        /// Maps skippable types to fixed structure names; the three page types share PAGE_NUMBER
        /// and any type not listed gives an empty string.
        /// </summary>
        protected string GetBookStruct(ElementType type)
        {
            switch (type)
            {
                case ElementType.PageNormal:
                case ElementType.PageFront:
                case ElementType.PageSpecial:
                    return "PAGE_NUMBER";

                case ElementType.Note:
                    return "NOTE";

                case ElementType.Noteref:
                    return "NOTE_REFERENCE";

                case ElementType.Annotation:
                    return "ANNOTATION";

                case ElementType.LineNumber:
                    return "LINE_NUMBER";

                case ElementType.Sidebar:
                    return "OPTIONAL_SIDEBAR";

                case ElementType.Prodnote:
                    return "OPTIONAL_PRODUCER_NOTE";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the Value of the first SkippableDataList entry whose type matches exactly, or an
        /// empty string; SetContentInfo must have supplied contentInfo before any call.
        /// </summary>
        protected string GetSkippableGroup(ElementType type)
        {
            foreach (ContentInfo.SkippableData data in contentInfo.SkippableDataList)
            {
                if (data.SkippableType == type)
                {
                    return data.Value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reports a null Encoding so that XDocument.Save finds no writer encoding to put in the
        /// XML declaration, while the bytes are still written with the StreamWriter's default
        /// encoding.
        /// </summary>
        public class MyStreamWriter : StreamWriter
        {
            public MyStreamWriter(String s)
                : base(s)
            {
            }
            public override Encoding Encoding
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
