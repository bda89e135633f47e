/*
 * Builds the navigation list of a DAISY 2.02 book from its navigation document, turning headings,
 * group divs and classed spans into elements placed between Begin and End markers. SetContentInfo
 * copies metadata from meta name/content pairs and then appends fixed skippable settings.
 * SetSyncFiles depends on naviElements already being filled. It produces syncFiles parallel to
 * that list, giving each block entry the absolute SMIL path from its anchor and giving each marker
 * an empty string, so one index serves both lists. For headings, SetDirectionInfo follows the
 * anchor into the SMIL file and the text document to flag vertical writing.
 */
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Convert;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2
{
    public class Daisy2NaviAnalyzer : AbstractNaviAnalyzer
    {
        /// <summary>
        /// DOMs for the SMIL file and the text document that SetDirectionInfo opens; both are
        /// replaced for every heading.
        /// </summary>
        protected IVelvevioAccess smil;
        protected IVelvevioAccess xhtml;

        public Daisy2NaviAnalyzer()
            : base()
        { }

        public Daisy2NaviAnalyzer(string typeName)
            : base(typeName) { }

        /// <summary>
        /// シンク解析リストにおけるナビ解析リストのインデックスを獲得します。
        /// </summary>
        protected override int SyncIndex
        {
            // syncFiles has one entry per navigation entry, so the navigation index addresses the
            // sync file list directly.
            get
            {
                return this.NaviIndex;
            }
        }

        /// <summary>
        /// With syncFiles ["", a.smil, a.smil, b.smil, ""] (Count 5), SyncIndex -1 gives
        /// syncFiles[1] = a.smil, SyncIndex 2 gives syncFiles[3] = b.smil, and SyncIndex 4 gives
        /// Last(), the empty End entry. Before analysis the result is an empty string.
        /// </summary>
        public override string GetNextSyncPath()
        {
            rwlock.EnterReadLock();
            try
            {
                if (IsAnalyze)
                {
                    if (SyncIndex < 0)
                    {
                        return syncFiles[1];
                    }
                    else if (0 <= SyncIndex && SyncIndex < syncFiles.Count - 1)
                    {
                        return syncFiles[SyncIndex + 1];
                    }
                    else
                    {
                        return syncFiles.Last();
                    }
                }

                return string.Empty;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// For the same five entries, a negative SyncIndex gives the empty Begin entry and
        /// SyncIndex 0 to 3 gives the entry at SyncIndex itself. SyncIndex 4 gives syncFiles[3],
        /// the last real file.
        /// </summary>
        public override string GetPrevSyncPath()
        {
            rwlock.EnterReadLock();
            try
            {
                if (IsAnalyze)
                {
                    if (SyncIndex < 0)
                    {
                        return syncFiles.First();
                    }
                    else if (0 <= SyncIndex && SyncIndex < syncFiles.Count - 1)
                    {
                        return syncFiles[SyncIndex];
                    }
                    else
                    {
                        return syncFiles[syncFiles.Count - 2];
                    }
                }
                return string.Empty;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Begin and End set both indexes to the first and last entry. Any other element is located
        /// by NaviID. Returns false only before analysis.
        /// </summary>
        public override bool SetCurrent(BaseElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (IsAnalyze)
                {
                    switch (element.Type)
                    {
                        case ElementType.Begin:
                            this.NaviIndex = 0;
                            this.SyncIndex = 0;
                            break;

                        case ElementType.End:
                            this.NaviIndex = naviElements.Count - 1;
                            this.SyncIndex = naviElements.Count - 1;
                            break;

                        default:
                            {
                                // When no entry has this NaviID, the index is -1 and the position
                                // stays as it was, yet the method still returns true.
                                int index = element == null ? 0 : naviElements.FindIndex(
                                    el => element.NaviID == el.NaviID);
                                if (0 <= index)
                                {
                                    NaviIndex = index;
                                    // Entries between the markers are BlockElements, since
                                    // SetSyncFiles throws on any other kind.
                                    var syncID = ((BlockElement)naviElements[NaviIndex]).SyncID;
                                    var url = ((BlockElement)naviElements[NaviIndex]).Url;

                                    // Moves forward over the following entries that share this
                                    // SyncID and Url, stopping before the End marker. Example:
                                    // entries 3, 4 and 5 all link a.smil#p1 and the match is at 3,
                                    // so NaviIndex ends at 5.
                                    for (int i = NaviIndex + 1; i < naviElements.Count - 1; i++)
                                    {
                                        var nextSyncID = ((BlockElement)naviElements[i]).SyncID;
                                        var nextUrl = ((BlockElement)naviElements[i]).Url;

                                        if (!syncID.Equals(nextSyncID) || !url.Equals(nextUrl))
                                        {
                                            break;
                                        }

                                        NaviIndex = i;
                                    }
                                }
                            }
                            break;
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
        /// Places the navigator at the first sync file whose path contains path. Several entries
        /// can share one file, so this is the first navigation entry that uses it.
        /// </summary>
        public virtual bool SetCurrentSyncPath(string path)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (IsAnalyze)
                {
                    int index = syncFiles.FindIndex(
                        (data) =>
                        {
                            // Plain substring test: "a.smil" matches ".../data/a.smil", and an
                            // empty path matches index 0, the Begin entry.
                            if (0 > data.IndexOf(path))
                                return false;
                            return true;
                        });

                    if (0 <= index)
                    {
                        NaviIndex = index;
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

        /// <summary>
        /// The navigation document itself is read through XmlAccessByLinq.
        /// </summary>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            return new XmlAccessByLinq();
        }

        /// <summary>
        /// コンテンツ情報登録処理
        /// </summary>
        protected override void SetContentInfo()
        {
            // Matches element names spelling meta in any mix of letter case, anchored at both
            // ends.
            var metaElements = dom.GetElements(new Regex(@"(^(m|M)(e|E)(t|T)(a|A))$"));

            if (null != metaElements)
            {
                foreach (var meta in metaElements)
                {
                    var attributes = dom.GetAttributes(meta);

                    if ((null != attributes) && (0 < attributes.Count()))
                    {
                        var name = string.Empty;
                        var content = string.Empty;

                        // name and content are looked up without regard to case; if an attribute
                        // repeats, the last value wins.
                        foreach (var attribute in attributes)
                        {
                            var key = dom.GetName(attribute);
                            var value = dom.GetValue(attribute);

                            if (key.Equals("name", StringComparison.OrdinalIgnoreCase))
                            {
                                name = value;
                            }
                            else if (key.Equals("content", StringComparison.OrdinalIgnoreCase))
                            {
                                content = value;
                            }
                        }

                        if (!string.IsNullOrEmpty(name))
                        {
                            // Keys are compared in lower case and unknown names are ignored.
                            // Creators and Narrators collect every occurrence, while the other
                            // fields keep the last value read.
                            switch (name.ToLower())
                            {
                                case "dc:title":
                                    this.ContentInfo.Title = content;
                                    break;

                                case "dc:creator":
                                    this.ContentInfo.Creators.Add(content);
                                    break;

                                case "ncc:sourcepublisher":
                                    this.ContentInfo.SourcePublisher = content;
                                    break;

                                case "ncc:sourcedate":
                                    this.ContentInfo.SourceDate = content;
                                    break;

                                case "dc:source":
                                    this.ContentInfo.Isbn = content;
                                    break;

                                case "dc:language":
                                    this.ContentInfo.Language = content;
                                    break;

                                case "dc:publisher":
                                    this.ContentInfo.Publisher = content;
                                    break;

                                case "dc:date":
                                    this.ContentInfo.Date = content;
                                    break;

                                case "ncc:generator":
                                    this.ContentInfo.Generator = content;
                                    break;

                                case "ncc:multimediatype":
                                    // Enum.Parse ignores case but throws when content is empty or
                                    // names no MultimediaType member.
                                    this.ContentInfo.MultimediaType = (MultimediaType)Enum.Parse(typeof(MultimediaType), content, true);
                                    break;

                                case "dc:identifier":
                                    SetIdentifier(content);
                                    break;

                                case "ncc:narrator":
                                    this.ContentInfo.Narrators.Add(content);
                                    break;

                                case "ncc:totaltime":
                                    if (!string.IsNullOrEmpty(content))
                                    {
                                        // The time text is converted to milliseconds; an empty
                                        // value leaves TotalTime untouched.
                                        this.ContentInfo.TotalTime = ConvertString.TimeToMills(content);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Runs even when no meta elements were found.
            SetCustomTest();
        }

        /// <summary>
        /// Appends seven fixed entries with IsOverride true on every one. The page values "normal",
        /// "front" and "special" have IsSkip true, while note, noteref, help (Prodnote) and sidebar
        /// have IsSkip false.
        /// </summary>
        protected void SetCustomTest()
        {
            #region 固有のカスタムテスト対策変数

            ContentInfo.SkippableData skippable = null;

            #endregion

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Page;
            skippable.Value = "normal";
            skippable.IsSkip = true;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Page;
            skippable.Value = "front";
            skippable.IsSkip = true;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Page;
            skippable.Value = "special";
            skippable.IsSkip = true;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Note;
            skippable.Value = "note";
            skippable.IsSkip = false;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Noteref;
            skippable.Value = "noteref";
            skippable.IsSkip = false;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Prodnote;
            skippable.Value = "help";
            skippable.IsSkip = false;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);

            skippable = new ContentInfo.SkippableData();
            skippable.SkippableType = ElementType.Sidebar;
            skippable.Value = "sidebar";
            skippable.IsSkip = false;
            skippable.IsOverride = true;
            this.ContentInfo.SkippableDataList.Add(skippable);
        }

        /// <summary>
        /// ナビ解析に必要な要素のリストを登録します。
        /// </summary>
        protected override void SetNaviElements()
        {
            // Selects candidates with a regex aimed at h1 to h6, span and div, with each letter in
            // either case. ConvertElement then checks the lower-cased name again.
            var navis = dom.GetElements(new Regex(@"(^(h|H)[1-6]|(s|S)(p|P)(a|A)(n|N)|(d|D)(i|I)(v|V))$"));
            if (null != navis)
            {
                foreach (var navi in navis)
                {
                    var element = ConvertElement(navi);
                    // An element is kept only when its type shares at least one bit with this
                    // mask.
                    if (null != element && 0 < ((int)element.Type & 785792))
                    {
                        naviElements.Add(element);
                    }
                }
            }

            // The markers are added even when nothing matched, so index 0 and the last index
            // always hold Begin and End.
            naviElements.Insert(0, BaseElement.Begin);
            naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// 音声解析に利用するデータのリストを登録する。
        /// </summary>
        protected override void SetSyncFiles()
        {
            // Example: [Begin, h1 → a.smil, page → a.smil, End] becomes ["", /dir/a.smil,
            // /dir/a.smil, ""], with relative URLs resolved against the navigation document's
            // path.
            Uri uri = new Uri(dom.Path);
            foreach (var element in naviElements)
            {
                if (element is BlockElement)
                {
                    BlockElement be = (BlockElement)element;
                    Uri file = new Uri(uri, be.Url);
                    syncFiles.Add(file.LocalPath);
                }
                else if (element.Type == ElementType.Begin ||
                    element.Type == ElementType.End)
                {
                    syncFiles.Add(string.Empty);
                }
                else
                {
                    // Any other kind of entry aborts the build. This keeps syncFiles the same
                    // length as naviElements, which the shared index depends on.
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// SMILを要素に変換します。
        /// </summary>
        /// <param name="obj">変換元obj</param>
        /// <returns>変換後の要素</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            // The element's id attribute becomes NaviID. Names other than the three handled cases,
            // and divs or spans that don't qualify, return a plain BaseElement.
            string naviID = dom.GetAttribute(obj, "id");

            switch (dom.GetName(obj).ToLower())
            {
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                    var section = new SectionElement();
                    // The level is the digit after the h, so h3 gives 3.
                    section.Level = int.Parse(string.Empty + dom.GetName(obj)[1]);

                    // When there is exactly one child anchor, its text is the value; otherwise the
                    // whole element's text is used.
                    var childElements = dom.GetChildElements(obj, "a");
                    if (null != childElements && 1 == childElements.Count())
                    {
                        section.Value = dom.GetValue(childElements[0]);
                    }
                    else
                    {
                        section.Value = dom.GetValue(obj);
                    }

                    section.NaviID = naviID;

                    // SetAnchorInfo must run first, because SetDirectionInfo reads the Url and
                    // SyncID that it sets.
                    SetAnchorInfo(obj, section);
                    return SetDirectionInfo(section);

                case "div":
                    string divClass = dom.GetAttribute(obj, "class");
                    // Only a div whose class is "group" (in any case) becomes an entry, and it
                    // gets no direction lookup.
                    if (!string.IsNullOrEmpty(divClass)
                        && divClass.Equals("group", StringComparison.OrdinalIgnoreCase))
                    {
                        var block = new BlockElement();

                        var anchors = dom.GetChildElements(obj, "a");
                        if (null != anchors && 1 == anchors.Count())
                        {
                            block.Value = dom.GetValue(anchors[0]);
                        }
                        else
                        {
                            block.Value = dom.GetValue(obj);
                        }

                        block.NaviID = naviID;

                        return SetAnchorInfo(obj, block);
                    }
                    break;

                case "span":
                    // The span's class decides the type, and a None type drops the span.
                    var type = GetSkippableType(obj);
                    if (type != ElementType.None)
                    {
                        var skippable = new SkippableElement(type);

                        var anchors = dom.GetChildElements(obj, "a");
                        if (null != anchors && 1 == anchors.Count())
                        {
                            skippable.Value = dom.GetValue(anchors[0]);
                        }
                        else
                        {
                            skippable.Value = dom.GetValue(obj);
                        }

                        skippable.NaviID = naviID;

                        return SetAnchorInfo(obj, skippable);
                    }

                    break;
            }

            return new BaseElement();
        }

        /// <summary>
        /// Scans child elements up to the first a element. Its href is split at '#' into a Url
        /// resolved against the navigation document and a SyncID.
        /// </summary>
        protected BaseElement SetAnchorInfo(object obj, BlockElement block)
        {
            var child = dom.GetFirstChildElement(obj);

            while (null != child)
            {
                string tag = dom.GetName(child);
                if (!string.IsNullOrEmpty(tag) && tag.Equals("a", StringComparison.OrdinalIgnoreCase))
                {
                    var src = dom.GetAttribute(child, "href");

                    // An anchor without href ends the scan, leaving Url and SyncID as they were.
                    if (string.IsNullOrEmpty(src))
                        break;

                    // "a.smil#t1" gives Url /dir/a.smil and SyncID t1. "#t1" sets only SyncID, and
                    // "a.smil" sets only Url.
                    var srcAry = src.Split('#');

                    if (!string.IsNullOrEmpty(srcAry[0]))
                    {
                        // smilパスを絶対パスに変換
                        block.Url = new Uri(new Uri(dom.Path), srcAry[0]).LocalPath;
                    }

                    if (1 >= srcAry.Length)
                        break;

                    block.SyncID = srcAry[1];
                    break;
                }

                child = dom.GetNextElement(child);
            }

            return block;
        }

        /// <summary>
        /// Follows the heading from the SMIL element named by SyncID, through its src, to the
        /// target element in the text document. If that target's parent is a div with class exactly
        /// "tate" or "rtl", VerticalWrite is set.
        /// </summary>
        protected BaseElement SetDirectionInfo(SectionElement section)
        {
            try
            {
                smil = CreateVelvevioDom(TypeName);
                smil.Load(section.Url);

                var txtsync = smil.GetElement(section.SyncID);
                var src = smil.GetAttribute(txtsync, "src");

                if (!string.IsNullOrEmpty(src))
                {
                    var srcAry = src.Split('#');
                    if (!string.IsNullOrEmpty(srcAry[0]))
                    {
                        xhtml = CreateVelvevioDom(TypeName);
                        // The text document path is resolved against the navigation document's
                        // path.
                        xhtml.Load(new Uri(new Uri(dom.Path), srcAry[0]).LocalPath);

                        var target = xhtml.GetElement(srcAry[1]);
                        var div = xhtml.GetParentElement(target);

                        // Name and class comparisons here are case-sensitive.
                        if (xhtml.GetName(div).Equals("div"))
                        {
                            if (xhtml.GetAttribute(div, "class").Equals("tate") ||
                                xhtml.GetAttribute(div, "class").Equals("rtl"))
                            {
                                section.VerticalWrite = true;
                            }
                        }
                    }
                }

                smil.Close(false);
                xhtml.Close(false);
            }
            catch
            {
                // Any failure while loading or looking up returns the section unchanged, so it
                // stays horizontal.
                return section;
            }

            return section;
        }

        /// <summary>
        /// Maps the lower-cased class attribute to a skippable type. A missing or unlisted class
        /// gives None.
        /// </summary>
        protected ElementType GetSkippableType(object obj)
        {
            string className = dom.GetAttribute(obj, "class");

            if (!string.IsNullOrEmpty(className))
            {
                switch (className.ToLower())
                {
                    case "page-front":
                        return ElementType.PageFront;

                    case "page-normal":
                        return ElementType.PageNormal;

                    case "page-special":
                        return ElementType.PageSpecial;

                    case "sidebar":
                        return ElementType.Sidebar;

                    case "optional-prodnote":
                        return ElementType.Prodnote;

                    case "noteref":
                        return ElementType.Noteref;

                    case "footnote":
                        return ElementType.Note;
                }
            }

            return ElementType.None;
        }
    }
}
