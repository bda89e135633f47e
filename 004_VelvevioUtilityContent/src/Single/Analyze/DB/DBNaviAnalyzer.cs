/*
 * Builds the navigation model of a content database through the shared IVelvevioAccess: the
 * content summary, the list of navigable elements and the list of section IDs used to open
 * per-section sync data. SetContentInfo takes the phrase count as TotalTime and copies recognised
 * meta records into ContentInfo. SetNaviElements converts each navigation record with
 * ConvertElement, keeps those whose type passes a bit mask and brackets the list with the Begin
 * and End markers. SetSyncFiles reads that finished list, so it yields section IDs only once
 * SetNaviElements has run. Relative text paths are resolved against the database's root path into
 * local file paths.
 */
using System;
using System.IO;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.DB
{
    /// <summary>
    /// DBのNaviAnalyzer
    /// </summary>
    public class DBNaviAnalyzer : AbstractNaviAnalyzer
    {
        #region Constracter

        /// <summary>
        /// DBNaviAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="access">IVelvevioAccessを継承したクラスのインスタンスです。</param>
        public DBNaviAnalyzer(IVelvevioAccess access)
        {
            // The access instance is shared with the other analyzers, and CreateVelvevioDom hands
            // back this same one.
            dom = access;
        }

        #endregion

        #region Abstractからoverride

        /// <summary>
        /// Skcdom要素を返します。
        /// </summary>
        /// <returns>Skcdom要素を返します。</returns>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            // Returns the access object given to the constructor instead of creating a new one, so
            // every analyzer works on the same access object.
            return dom;
        }

        /// <summary>
        /// コンテンツ情報を設定します。
        /// </summary>
        protected override void SetContentInfo()
        {
            //設定されているDBを取得
            var phrases = dom.GetElements("phrase");
            if (phrases != null)
            {
                // Total time is measured in phrases, not seconds. A database with 120 phrase
                // records gives TotalTime 120. When GetElements returns null, the previous
                // TotalTime stays.
                this.ContentInfo.TotalTime = phrases.Length;
            }

            //メタデータタグの取得。メタデータを設定
            var meta = dom.GetElements("meta");
            if (meta != null)
            {
                foreach (var item in meta)
                {
                    // ConvertMetaDataElement returns null only for a null record, and such entries
                    // are skipped.
                    var metaData = ConvertMetaDataElement(item);
                    if (metaData == null) continue;

                    // metaData holds name, content and scheme in that order. Names are matched
                    // case-sensitively, so "velvevio:EditLanguage" needs its capitals. Unknown
                    // names are ignored. creator and narrators accumulate, while every other key
                    // keeps the last value read.
                    switch (metaData[0])
                    {
                        case "velvevio:title":
                            ContentInfo.Title = metaData[1];
                            break;
                        case "velvevio:creator":
                            ContentInfo.Creators.Add(metaData[1]);
                            break;
                        case "velvevio:publisher":
                            ContentInfo.Publisher = metaData[1];
                            break;
                        case "velvevio:date":
                            ContentInfo.Date = metaData[1];
                            break;
                        case "velvevio:sourcepublisher":
                            ContentInfo.SourcePublisher = metaData[1];
                            break;
                        case "velvevio:sourcedate":
                            ContentInfo.SourceDate = metaData[1];
                            break;
                        case "velvevio:isbn":
                            ContentInfo.Isbn = metaData[1];
                            break;
                        case "velvevio:language":
                            ContentInfo.Language = metaData[1];
                            break;
                        case "velvevio:contentid":
                            ContentInfo.ContentID = metaData[1];
                            break;
                        case "velvevio:contentidtextruby":
                            ContentInfo.ContentIDTextuallyRuby = metaData[1];
                            break;
                        case "velvevio:contentidallruby":
                            ContentInfo.ContentIDAllRuby = metaData[1];
                            break;
                        case "velvevio:EditLanguage":
                            ContentInfo.EditLanguage = metaData[1];
                            break;
                        case "velvevio:narrators":
                            ContentInfo.Narrators.Add(metaData[1]);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// ナビ可能な要素を設定します。
        /// </summary>
        protected override void SetNaviElements()
        {
            var navigations = dom.GetElements("navigation");
            if (navigations != null)
            {
                foreach (var item in navigations)
                {
                    // ナビ可能な要素を設定します。
                    BaseElement element = this.ConvertElement(item);
                    // A converted element is kept only when its Type, cast to int, shares at least
                    // one bit with the mask 7552. Every other element is left out of navigation.
                    if (element != null && 0 < ((int)element.Type & 7552))
                    {
                        this.naviElements.Add(element);
                    }
                }
            }
            // 冒頭、終端を naviElements にて管理する都合上、各々を挿入／追加します。
            this.naviElements.Insert(0, BaseElement.Begin);
            // Because the markers are added after the loop, index 0 is always Begin and the last
            // index is always End. With no navigation records the list is just [Begin, End].
            this.naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// SyncNodeファイルを可能な要素を設定します。
        /// </summary>
        protected override void SetSyncFiles()
        {
            foreach (BaseElement element in this.naviElements)
            {
                // Only section elements contribute, in navigation order. Each contributes its
                // NaviID, which ConvertElement took from the record's sectionid attribute.
                if (element.Type == ElementType.Section)
                {
                    syncFiles.Add(element.NaviID);
                }
            }
            // 冒頭、終端を naviElements にて管理する都合上、各々を挿入／追加します。
            this.syncFiles.Insert(0, string.Empty);
            // With sections s1 and s2 the result is ["", s1, s2, ""].
            this.syncFiles.Add(string.Empty);
        }

        /// <summary>
        /// object を BaseElement を継承した具体クラスへ変換します。
        /// </summary>
        /// <param name="obj">変換したい object です。</param>
        /// <returns>変換した BaseElement を返します。</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            //accessのElementから分析された情報を抜き出して、SectionElementを作成するものにしている。
            switch (dom.GetName(obj))
            {
                case "section"://見出し
                    SectionElement section = new SectionElement();
                    section.Level = 1;
                    string level = dom.GetAttribute(obj, "level");
                    // Level stays 1 when the attribute is missing or empty.
                    if (!string.IsNullOrEmpty(level))
                    {
                        // A non-numeric level makes int.Parse throw a FormatException, which
                        // propagates out of ConvertElement.
                        section.Level = int.Parse(level);
                    }
                    section.Value = dom.GetAttribute(obj, "caption");

                    section.NaviID = dom.GetAttribute(obj, "sectionid");
                    // NaviID comes from sectionid and SyncID from phraseid, so one section element
                    // carries both identifiers.
                    section.SyncID = dom.GetAttribute(obj, "phraseid");
                    section.Comment = dom.GetAttribute(obj, "comment");
                    section.TextID = dom.GetAttribute(obj, "textid");
                    // 本文（XHTML等）ファイルパスの生成.
                    // WATCHNOTE：
                    //  後にネット配信用サーバに用いられる状況を想定して、
                    //  ローカルに設置されたディスクのパスを用います。
                    //    「ファイル:///Y:/系列/episode0000001/sect_xxxx.html」
                    string textPath = dom.GetAttribute(obj, "textpath");
                    string rootpath = dom.GetAttribute(null, "rootpath");
                    // Trailing separators are trimmed and exactly one is re-added, so the base Uri
                    // denotes a directory and textPath resolves inside it. For example, rootpath
                    // C:\book or C:\book\ with textpath sect_0001.html both give
                    // C:\book\sect_0001.html. Without the trailing separator, the last segment of
                    // rootpath would be replaced instead.
                    section.TextPath = new Uri(new Uri(rootpath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar), textPath).LocalPath;

                    return section;

                case "skippable"://ページナンバーなど
                    ElementType type = ElementType.None;
                    // An unrecognised or missing skippabletype leaves the type as ElementType.None
                    // rather than failing.
                    switch (dom.GetAttribute(obj, "skippabletype"))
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
                    }
                    SkippableElement skippable = new SkippableElement(type);
                    skippable.NaviID = dom.GetAttribute(obj, "phraseid");
                    // NaviID and SyncID are both the phrase ID, so a skippable is found by the
                    // same value whichever lookup is used.
                    skippable.SyncID = skippable.NaviID;
                    skippable.Value = dom.GetAttribute(obj, "value");

                    return skippable;

                case "group"://ブロック
                    var block = new BlockElement()
                    {
                        NaviID = dom.GetAttribute(obj, "phraseid")
                    };
                    // Groups follow the same rule: the phrase ID serves as both NaviID and SyncID.
                    block.SyncID = block.NaviID;
                    return block;

                default://ブロックエレメント Image
                    // Any other record name yields a bare BaseElement instead of null.
                    return new BaseElement();
            }

        }

        #endregion

        #region メタデータのConvert

        /// <summary>
        /// メタデータタグの情報を取得します。
        /// </summary>
        /// <param name="obj">メタデータのタグ情報</param>
        /// <returns>取得したメタデータ</returns>
        protected string[] ConvertMetaDataElement(object obj)
        {
            if (obj != null)
            {
                string name = dom.GetAttribute(obj, "name");
                string content = dom.GetAttribute(obj, "content");
                string scheme = dom.GetAttribute(obj, "scheme");
                // The array is positional: name at index 0, content at 1 and scheme at 2.
                // SetContentInfo relies on this order.
                return new string[] { name, content, scheme };
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
