/*
 * Builds the navigation model of a content database and keeps it in step with playback. Navigation
 * records are converted in order. Every non-section element takes the NaviID of the nearest
 * preceding section, every converted element goes into naviAllElements, and only those passing a
 * type bit mask go into naviElements between the Begin and End markers. OnReachedNextID, driven by
 * the sync analyzer's events, moves NaviIndex to the element whose NaviID and SyncID both match
 * the reported ones. SetSyncFiles derives the per-section sync IDs from the finished naviElements.
 * Section and group text paths are resolved against the database's root path.
 */
using System;
using System.IO;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Event;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.DB
{
    /// <summary>
    /// DBのNaviAnalyzer
    /// </summary>
    public class DBNaviAnalyzerEx : AbstractNaviAnalyzer
    {
        #region Constracter
        /// <summary>
        /// DBNaviAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="access">IVelvevioAccessを継承したクラスのインスタンスです。</param>
        public DBNaviAnalyzerEx(IVelvevioAccess access)
        {
            // The access instance is shared with the sync analyzer, and CreateVelvevioDom hands
            // back this same one.
            dom = access;
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// SyncAnalyzer が要素の情報に
        /// 基づいて次の要素へ進んだときに実行されます。
        /// </summary>
        /// <param name="sender">イベントを発行したインスタンスです。</param>
        /// <param name="args">要素の情報です。</param>
        public override void OnReachedNextID(object sender, ReachedIDEventArgs args)
        {
            // The write lock is needed because NaviIndex changes while the sync analyzer raises
            // this event.
            this.rwlock.EnterWriteLock();
            try
            {
                // Events that arrive while no content is being analysed are ignored.
                if (IsAnalyze)
                {
                    if (!string.IsNullOrEmpty(args.NaviID) || !string.IsNullOrEmpty(args.SyncID))
                    {
                        // The predicate needs both IDs non-empty, so an event carrying only one of
                        // them matches nothing. Both comparisons ignore case, and FindLastIndex
                        // lets the last match win. Example: a section with s1/p1 is followed by a
                        // skippable whose NaviID became s1 and whose SyncID is p5. An event (s1,
                        // p5) selects the skippable, and (s1, p1) selects the section.
                        int index = naviElements.FindLastIndex(delegate (BaseElement el)
                        {
                            return !string.IsNullOrEmpty(args.NaviID)
                                && !string.IsNullOrEmpty(args.SyncID)
                                && args.NaviID.Equals(el.NaviID, StringComparison.OrdinalIgnoreCase)
                                && args.SyncID.Equals(el.SyncID, StringComparison.OrdinalIgnoreCase)
                                ;
                        });

                        // When nothing matches, NaviIndex keeps its previous value.
                        if (0 <= index)
                        {
                            this.NaviIndex = index;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region Abstractからoverrideしたメソッド・プロパティ

        /// <summary>
        /// Skcdom要素を返します。
        /// </summary>
        /// <returns>Skcdom要素を返します。</returns>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            // Returns the access object given to the constructor, so navigation and sync work on
            // the same access object.
            return dom;
        }

        /// <summary>
        /// コンテンツ情報を設定します。
        /// DBから情報を得て、前処理によって保存している「ContentInfo」に情報を設定します
        /// </summary>
        protected override void SetContentInfo()
        {
            //ファイル中のフレーズ総数を数える
            var phrases = dom.GetElements("phrase");
            if (phrases != null)
            {
                // TotalTime counts phrase records, the same unit in which elapsed time is counted.
                // A null result leaves it unchanged.
                this.ContentInfo.TotalTime = phrases.Length;
            }

            //メタデータタグの取得。メタデータを設定
            var meta = dom.GetElements("meta");
            if (meta != null)
            {
                foreach (var item in meta)
                {
                    // The result is null only for a null record, and those records are skipped.
                    var metaData = ConvertMetaDataElement(item);
                    if (metaData == null) continue;

                    // Keys are matched case-sensitively against index 0. Creator and narrators are
                    // appended, every other key keeps the last value read, and unknown names are
                    // ignored.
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
                // 各項目中の SOUND タグにおいて MP3P-3.0 規定の ID を 設定する為のオブジェクト
                SectionElement ownerSect = null;

                // naviAllElements is emptied first, so each call rebuilds it from the records.
                naviAllElements.Clear();

                foreach (var item in navigations)
                {
                    // ナビ可能な要素を設定します。
                    BaseElement element = this.ConvertElement(item);
                    if (element != null)
                    {
                        if (element is SectionElement)
                        {
                            // Records must come in document order. Each section becomes the owner
                            // of the records that follow it until the next section.
                            ownerSect = (SectionElement)element;
                        }
                        else if (ownerSect != null)
                        {
                            // Only NaviID is replaced; SyncID keeps the record's phraseid set by
                            // ConvertElement. Elements before the first section keep their own
                            // NaviID. Example: a section s1 with phrase p1, followed by a page
                            // skippable with phrase p5, gives the skippable NaviID s1 and SyncID
                            // p5.
                            element.NaviID = ownerSect.NaviID;
                        }

                        // Only elements whose Type, cast to int, shares a bit with the mask 7552
                        // become navigable.
                        if (0 < ((int)element.Type & 7552))
                        {
                            this.naviElements.Add(element);
                        }

                        // Every non-null converted element is recorded here in record order,
                        // whether or not it passed the mask.
                        naviAllElements.Add(element);
                    }
                }
            }
            // 冒頭、終端を naviElements にて管理する都合上、各々を挿入／追加します。
            this.naviElements.Insert(0, BaseElement.Begin);
            // The markers are added after the loop, so with no navigation records the list is
            // [Begin, End].
            this.naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// SyncNodeファイルを可能な要素を設定します。
        /// </summary>
        protected override void SetSyncFiles()
        {
            foreach (BaseElement element in this.naviElements)
            {
                // Only section elements contribute, each with its sectionid-based NaviID, in
                // navigation order.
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
            switch (dom.GetName(obj))
            {
                case "section"://見出し
                    SectionElement section = new SectionElement();
                    section.Level = 1;
                    string level = dom.GetAttribute(obj, "level");
                    // Level stays 1 when the attribute is missing or empty.
                    if (!string.IsNullOrEmpty(level))
                    {
                        // A non-numeric level makes int.Parse throw a FormatException out of
                        // ConvertElement.
                        section.Level = int.Parse(level);
                    }
                    // The same local variable is reused for verticalwrite. bool.Parse accepts True
                    // or False in any letter case and throws a FormatException otherwise. A
                    // missing value leaves VerticalWrite at its default.
                    level = dom.GetAttribute(obj, "verticalwrite");
                    if (!string.IsNullOrEmpty(level))
                    {
                        section.VerticalWrite = bool.Parse(level);
                    }
                    section.Value = dom.GetAttribute(obj, "caption");
                    section.NaviID = dom.GetAttribute(obj, "sectionid");
                    section.SyncID = dom.GetAttribute(obj, "phraseid");
                    section.Comment = dom.GetAttribute(obj, "sectioncomment");
                    section.TextID = dom.GetAttribute(obj, "textid");
                    // audiolength is stored as the raw string, without parsing.
                    section.VoiceLength = dom.GetAttribute(obj, "audiolength");

                    // 本文（XHTML等）ファイルパスの生成.
                    // WATCHNOTE：
                    //  後にネット配信用サーバに用いられる状況を想定して、
                    //  ローカルに設置されたディスクのパスを用います。
                    //    「ファイル:///Y:/系列/episode0000001/sect_xxxx.html」
                    section.TextPath = GetTextPath(obj);

                    return section;

                case "skippable":

                    ElementType type = ElementType.None;
                    // An unrecognised or missing skippabletype leaves the type as
                    // ElementType.None.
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
                    // SyncID is the phraseid. SetNaviElements may later overwrite NaviID with the
                    // owning section's ID but leaves SyncID as it is.
                    skippable.SyncID = skippable.NaviID;
                    skippable.Value = dom.GetAttribute(obj, "value");
                    // 自動ページのフラグ
                    string autoPage = dom.GetAttribute(obj, "autopage");
                    // A missing autopage keeps the default. A value other than True or False makes
                    // bool.Parse throw a FormatException.
                    if (!string.IsNullOrEmpty(autoPage))
                    {
                        skippable.IsAutoPage = bool.Parse(autoPage);
                    }

                    return skippable;

                case "group":
                    #region Block
                    var block = new BlockElement()
                    {
                        NaviID = dom.GetAttribute(obj, "phraseid")
                    };
                    block.SyncID = block.NaviID;
                    // Unlike a skippable, a group also carries TextID and a resolved TextPath.
                    block.TextID = dom.GetAttribute(obj, "textid");
                    block.TextPath = GetTextPath(obj);
                    return block;
                #endregion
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
                // The array is positional: name at index 0, content at 1 and scheme at 2, which is
                // the order SetContentInfo reads.
                return new string[] { name, content, scheme };
            }
            else
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Resolves the record's textpath against the root record's rootpath. Trailing separators
        /// are trimmed and one is re-added so the base denotes a directory. For example, rootpath
        /// C:\book or C:\book\ with textpath sect_0001.html gives C:\book\sect_0001.html. Without
        /// the separator, the last segment of rootpath would be replaced.
        /// </summary>
        private string GetTextPath(object obj)
        {
            string textPath = dom.GetAttribute(obj, "textpath");
            string rootpath = dom.GetAttribute(null, "rootpath");
            return new Uri(new Uri(rootpath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar), textPath).LocalPath;
        }
    }
}
