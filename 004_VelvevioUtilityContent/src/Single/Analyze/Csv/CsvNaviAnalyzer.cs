/*
 * Builds the navigation data for CSV content from an access object handed in by the owning
 * analyzer, which has already loaded it; no access object of its own is created. OpenNaviContent
 * rebuilds three collections under the write lock in a fixed order: navigation elements from
 * "navigation" records, content info from "phrase" and "meta" records, then sync file IDs taken
 * from the section elements just collected. SetSyncFiles therefore has to run after
 * SetNaviElements. ConvertElement turns each record into a section, skippable, block or plain
 * element by its name and attributes. An exception during the rebuild closes the navigation
 * content instead of leaving it half built.
 */
using System;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Csv
{
    /// <summary>
    /// NaviAnalyzer for the csv system.
    /// </summary>
    public class CsvNaviAnalyzer : AbstractNaviAnalyzer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvNaviAnalyzer"/> class.
        /// </summary>
        /// <param name="access">The access.</param>
        public CsvNaviAnalyzer(IVelvevioAccess access)
            : base()
        {
            // Uses the shared access instead of creating one, and CreateVelvevioDom hands back
            // this same object.
            this.dom = access;
        }

        #region - IVelvevioAnalyzer Members -
        /// <summary>
        /// Open the specified contents.
        /// </summary>
        /// <param name="naviPath">The contents path.</param>
        /// <returns>True is success.</returns>
        public override bool OpenNaviContent(string naviPath)
        {
            // The write lock covers the whole clear-and-refill sequence, so a reader never sees a
            // list that has been cleared but not yet refilled.
            this.rwlock.EnterWriteLock();
            try
            {
                this.IsAnalyze = true;
                if(this.IsAnalyze)
                {
                    // The order matters: SetSyncFiles walks naviElements, so the navigation
                    // elements have to be rebuilt before the sync file list.
                    this.naviElements.Clear();
                    this.SetNaviElements();
                    this.ContentInfo.Clear();
                    this.SetContentInfo();
                    this.syncFiles.Clear();
                    this.SetSyncFiles();

                    // Both indices go back to the first entry, which in naviElements is always the
                    // Begin sentinel that SetNaviElements inserts.
                    this.NaviIndex = 0;
                    this.SyncIndex = 0;
                }
                return this.IsAnalyze;
            }
            catch(Exception)
            {
                // Parse failures in ConvertElement land here, such as a non-numeric level or an
                // autopage value other than true or false. The core close runs while the write
                // lock is still held.
                this.CloseNaviContentCore();
                return this.IsAnalyze;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region - AbstractVelvevioAnalyzer Members -
        /// <summary>
        /// Creates the instance of IVelvevioDom.
        /// </summary>
        /// <returns>Instance of IVelvevioDom.</returns>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            // Returns the access object given to the constructor, so the base class works on the
            // same object that the owning analyzer loaded.
            return this.dom;
        }

        /// <summary>
        /// Sets the conttent info.
        /// </summary>
        protected override void SetContentInfo()
        {
            // TotalTime is set to the number of phrase records, not to a duration: for example,
            // 120 phrase records give a TotalTime of 120. When the access object returns null,
            // TotalTime is left unchanged.
            object[] phrases = this.dom.GetElements("phrase");
            if(phrases != null)
            {
                this.ContentInfo.TotalTime = phrases.Length;
            }

            // The Language default is set only when meta records exist, and before the loop, so a
            // Language row anywhere in the list replaces it.
            object[] metas = this.dom.GetElements("meta");
            if(metas != null)
            {
                this.ContentInfo.Language = "ja"; //初期値として日本語「ja」として扱う。

                foreach(object obj in metas)
                {
                    string[] metaData = this.ConvertMetaDataElement(obj);
                    if(metaData != null)
                    {
                        // The name is in metaData[0] and the content in metaData[1]; the scheme is
                        // read but not used. A null or unknown name goes to the default case and
                        // is ignored. Repeated scalar names overwrite earlier values, so the last
                        // Title row wins.
                        switch(metaData[0])
                        {
                            case "Title":
                                this.ContentInfo.Title = metaData[1];
                                break;
                            // Creators, and Narrators below, add one entry for each row instead of
                            // overwriting.
                            case "Creators":
                                this.ContentInfo.Creators.Add(metaData[1]);
                                break;
                            case "Publisher":
                                this.ContentInfo.Publisher = metaData[1];
                                break;
                            case "Date":
                                this.ContentInfo.Date = metaData[1];
                                break;
                            case "SourcePublisher":
                                this.ContentInfo.SourcePublisher = metaData[1];
                                break;
                            case "SourceDate":
                                this.ContentInfo.SourceDate = metaData[1];
                                break;
                            case "Isbn":
                                this.ContentInfo.Isbn = metaData[1];
                                break;
                            case "Language":
                                this.ContentInfo.Language = metaData[1];
                                break;
                            case "ContentID":
                                this.ContentInfo.ContentID = metaData[1];
                                break;
                            case "ContentIDTextuallyRuby":
                                this.ContentInfo.ContentIDTextuallyRuby = metaData[1];
                                break;
                            case "ContentIDAllRuby":
                                this.ContentInfo.ContentIDAllRuby = metaData[1];
                                break;
                            case "Narrators":
                                this.ContentInfo.Narrators.Add(metaData[1]);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the navi elements.
        /// </summary>
        protected override void SetNaviElements()
        {
            // When there are no navigation records, naviAllElements is not cleared and
            // naviElements ends up holding only the two sentinels.
            object[] roots = this.dom.GetElements("navigation");
            if(roots != null)
            {
                this.naviAllElements.Clear();

                foreach(object obj in roots)
                {
                    // The base ConvertElement never returns null, because unknown names still
                    // produce a BaseElement. Every record therefore reaches naviAllElements.
                    BaseElement element = this.ConvertElement(obj);
                    if(element != null)
                    {
                        // Only elements whose Type shares at least one bit with the mask 7552 go
                        // into the navigable list. naviAllElements keeps every converted element,
                        // whatever its type.
                        if(0 < ((int)element.Type & 7552))
                        {
                            this.naviElements.Add(element);
                        }

                        this.naviAllElements.Add(element);
                    }
                }
            }

            // Begin and End bracket the list, so index 0 and the last index are always sentinels.
            // For example, three elements that pass the mask give a count of 5.
            this.naviElements.Insert(0, BaseElement.Begin);
            this.naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// Sets the sync files.
        /// </summary>
        protected override void SetSyncFiles()
        {
            // Only elements of type Section contribute, and what they contribute is their NaviID,
            // the sectionid attribute.
            foreach(BaseElement element in this.naviElements)
            {
                if(element.Type == ElementType.Section)
                {
                    this.syncFiles.Add(element.NaviID);
                }
            }

            // Empty entries at both ends mirror the Begin and End sentinels. For example, sections
            // "s1" and "s2" give "", "s1", "s2", "".
            this.syncFiles.Insert(0, string.Empty);
            this.syncFiles.Add(string.Empty);
        }

        /// <summary>
        /// Converts to the element specified by type of element.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>type of element.</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            // Stays None when skippabletype matches no known value, so an unrecognised skippable
            // still becomes a SkippableElement of type None.
            ElementType type = ElementType.None;

            string name = this.dom.GetName(obj);
            switch(name)
            {
                case "section":
                    SectionElement sectionElement = new SectionElement();
                    // A missing or empty level keeps the default of 1. A non-numeric level throws
                    // from int.Parse and aborts the whole open.
                    sectionElement.Level = 1;
                    string levelStr = this.dom.GetAttribute(obj, "level");
                    if(!string.IsNullOrEmpty(levelStr))
                    {
                        sectionElement.Level = int.Parse(levelStr);
                    }

                    sectionElement.Value = this.dom.GetAttribute(obj, "caption");
                    sectionElement.NaviID = this.dom.GetAttribute(obj, "sectionid");
                    // A section carries two IDs: NaviID comes from sectionid, and SyncID from
                    // phraseid, which links the section to its first phrase.
                    sectionElement.SyncID = this.dom.GetAttribute(obj, "phraseid");
                    sectionElement.Comment = this.dom.GetAttribute(obj, "sectioncomment");
                    sectionElement.TextID = this.dom.GetAttribute(obj, "textid");
                    sectionElement.TextPath = this.dom.GetAttribute(obj, "textpath");
                    return sectionElement;
                case "skippable":
                    // The value strings mapped here are the same ones that
                    // CsvSyncAnalyzer.GetSkippableType recognises.
                    string skippableType = this.dom.GetAttribute(obj, "skippabletype");
                    switch(skippableType)
                    {
                        case "page-normal":
                            type = ElementType.PageNormal;
                            break;
                        case "page-front":
                            type = ElementType.PageFront;
                            break;
                        case "page-special":
                            type = ElementType.PageSpecial;
                            break;
                        case "annotation":
                            type = ElementType.Annotation;
                            break;
                        case "note":
                            type = ElementType.Note;
                            break;
                        case "noteref":
                            type = ElementType.Noteref;
                            break;
                        case "prodnote":
                            type = ElementType.Prodnote;
                            break;
                        case "sidebar":
                            type = ElementType.Sidebar;
                            break;
                        case "linenumber":
                            type = ElementType.LineNumber;
                            break;
                        default:
                            break;
                    }

                    // For skippables, NaviID and SyncID are the same phraseid value.
                    SkippableElement element = new SkippableElement(type);
                    element.NaviID = this.dom.GetAttribute(obj, "phraseid");
                    element.SyncID = element.NaviID;
                    element.Value = this.dom.GetAttribute(obj, "value");
                    // autopage must read "true" or "false", ignoring case. A missing or empty
                    // value keeps the default; any other value throws and aborts the open.
                    string autoPage = this.dom.GetAttribute(obj, "autopage");
                    if (!string.IsNullOrEmpty(autoPage))
                    {
                        element.IsAutoPage = bool.Parse(autoPage);
                    }
                    return element;
                // A group becomes a BlockElement that carries only its phraseid, used as both of
                // its IDs.
                case "group":
                    BlockElement blockElement = new BlockElement();
                    blockElement.NaviID = this.dom.GetAttribute(obj, "phraseid");
                    blockElement.SyncID = blockElement.NaviID;
                    return blockElement;
                default:
                    break;
            }

            // Any other record name gives a plain BaseElement. It still goes into naviAllElements,
            // and the type mask in SetNaviElements decides whether it is navigable.
            return new BaseElement();
        }

        /// <summary>
        /// Converts the meta element to its name, content and scheme.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>name, content and scheme.</returns>
        protected string[] ConvertMetaDataElement(object obj)
        {
            // Returns name, content and scheme in that order, and returns null only when obj is
            // null.
            if(obj != null)
            {
                string name = this.dom.GetAttribute(obj, "name");
                string content = this.dom.GetAttribute(obj, "content");
                string scheme = this.dom.GetAttribute(obj, "scheme");

                return new string[] { name, content, scheme };
            }
            return null;
        }
        #endregion
    }
}
