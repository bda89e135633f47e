/*
 * Builds the DAISY 2.02 ncc.html navigation document in memory and saves it as XHTML.
 * CreateNaviFile sets the output path and an empty XDocument. SetNaviStructure adds the doctype,
 * html, head and body elements that every later method uses. SetNaviInfo stores the ContentInfo
 * that CloseNaviFile reads. The Add* methods append headings, spans and group divs to body, each
 * with a link into a SMIL file. CloseNaviFile then reads those entries back to work out the depth,
 * page and note counts for the head meta elements before it writes the file.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Convert;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy2
{
    /// <summary>
    /// NAVI変換クラス
    /// </summary>
    public class Daisy2NaviConverter : INaviConverter
    {
        #region field

        /// <summary>NAVI保存ファイルパス</summary>
        protected string nccPath;

        /// <summary>NAVIドキュメント</summary>
        protected XDocument xdoc;

        /// <summary>rootタグ</summary>
        protected XElement root;

        /// <summary>headerタグ</summary>
        protected XElement head;

        /// <summary>bodyタグ</summary>
        protected XElement body;

        /// <summary>コンテンツ情報</summary>
        protected ContentInfo contentInfo;

        #endregion

        #region constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Daisy2NaviConverter()
        {

            // FileEncoding is always null at this point, so UTF-8 becomes the default; an object
            // initializer can replace it afterwards.
            if (FileEncoding == null)
            {
                FileEncoding = System.Text.Encoding.UTF8;
            }


        }
        #endregion

        #region properties

        /// <summary>
        /// ファイル名
        /// </summary>
        public string NccName { get; protected set; }

        /// <summary>
        /// 変換先のファイル文字コード
        /// </summary>
        public Encoding FileEncoding { get; set; }
        #endregion

        #region method

        /// <summary>
        /// NAVIファイル生成
        /// </summary>
        /// <param name="naviPath">保存先ファイルパス</param>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool CreateNaviFile(string naviPath)
        {
            // Only the directory of naviPath is used, and the file is always named ncc.html; for
            // example, "C:\book\x.html" gives "C:\book\ncc.html". TrimEnd removes the separator of
            // a root such as "C:\" so that the separator is not doubled.
            this.nccPath = Path.GetDirectoryName(naviPath).TrimEnd(Path.DirectorySeparatorChar) +
                           Path.DirectorySeparatorChar + "ncc.html";

            // Daisy2Converter uses NccName as the text target when there is no text output.
            this.NccName = Path.GetFileName(this.nccPath);
            // The document stays empty until SetNaviStructure adds the root, so SetNaviStructure
            // has to be called before the other methods.
            xdoc = new XDocument();

            if (xdoc != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// NAVIファイル書き込み
        /// </summary>
        /// <param name="save">終了時のファイル保存指示</param>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool CloseNaviFile(bool save)
        {
            // head, root, body and contentInfo are used here, so SetNaviStructure and SetNaviInfo
            // must already have been called.
            if (xdoc != null)
            {
                // タイトルの追記
                head.Add(new XElement(root.Name.Namespace + "title", contentInfo.Title));

                // メタデータの追記
                if (contentInfo.Creators.Count <= 0)
                {
                    // When there are no creators, one dc:creator with empty content is written.
                    SetMetaData("dc:creator", string.Empty, string.Empty);
                }
                else
                {
                    contentInfo.Creators.ForEach(creator =>
                    {
                        SetMetaData("dc:creator", creator, string.Empty);
                    });
                }
                // The scheme attribute is written as given; for the date it is "yyyy-mm-dd".
                SetMetaData("dc:date", contentInfo.Date, "yyyy-mm-dd");
                SetMetaData("dc:format", "Daisy 2.02", string.Empty);
                SetMetaData("dc:identifier", contentInfo.ContentID, string.Empty);
                SetMetaData("dc:language", contentInfo.Language, "ISO 639");
                SetMetaData("dc:publisher", contentInfo.Publisher, string.Empty);
                if (!string.IsNullOrEmpty(contentInfo.Isbn))
                {
                    SetMetaData("dc:source", contentInfo.Isbn, "ISBN");
                }
                SetMetaData("dc:title", contentInfo.Title, string.Empty);

                // ncc:charset uses the web name of the encoding the file is written in, so the
                // header matches the bytes on disk.
                SetMetaData("ncc:charset", FileEncoding.WebName, string.Empty);

                // The depth is the deepest heading level in body, and 1 when there are no
                // headings.
                int depth = this.GetSectionDepth();
                SetMetaData("ncc:depth", depth.ToString(), string.Empty);

                // 脚注数
                int footnote = this.GetFootnoteCount();
                if (0 < footnote)
                {
                    SetMetaData("ncc:footnotes", footnote.ToString(), string.Empty);
                }

                SetMetaData("ncc:generator", contentInfo.Generator, string.Empty);

                // 最大ページ番号
                int maxPageNormal = this.GetMaxPageNormal();
                if (0 < maxPageNormal)
                {
                    SetMetaData("ncc:maxPageNormal", maxPageNormal.ToString(), string.Empty);
                }

                // content 出力方法
                if (contentInfo.MultimediaType.Equals(MultimediaType.audioNCX))
                {
                    // ncc
                    SetMetaData("ncc:multimediaType", "audioNcc", string.Empty);
                }
                else if (contentInfo.MultimediaType.Equals(MultimediaType.textPartAudio))
                {
                    // 部分音声
                    SetMetaData("ncc:multimediaType", "textPartAudio", string.Empty);
                }
                else
                {
                    // full
                    SetMetaData("ncc:multimediaType", "audioFullText", string.Empty);
                }

                // The three page-count metas are always written, even when a count is zero.
                SetMetaData("ncc:pageFront", this.GetPageFrontCount().ToString(), string.Empty);
                SetMetaData("ncc:pageNormal", this.GetPageNormalCount().ToString(), string.Empty);
                SetMetaData("ncc:pageSpecial", this.GetPageSpecialCount().ToString(), string.Empty);

                int prodnote = this.GetProdnoteCount();
                if (0 < prodnote)
                {
                    SetMetaData("ncc:prodNotes", prodnote.ToString(), string.Empty);
                }

                // 側注
                int sidebar = this.GetSidebarCount();
                if (0 < sidebar)
                {
                    SetMetaData("ncc:sidebars", sidebar.ToString(), string.Empty);
                }

                // 更新年
                if (!string.IsNullOrEmpty(contentInfo.SourceDate))
                {
                    // The scheme is chosen from the form of the date: "1998" gives yyyy, "1998-04"
                    // gives yyyy-mm, and any other text gives yyyy-mm-dd.
                    if (Regex.IsMatch(contentInfo.SourceDate, "^[0-9][0-9][0-9][0-9]$"))
                    {
                        SetMetaData("ncc:sourceDate", contentInfo.SourceDate, "yyyy");
                    }
                    else if (Regex.IsMatch(contentInfo.SourceDate, "^[0-9][0-9][0-9][0-9]-[0-9][0-9]$"))
                    {
                        SetMetaData("ncc:sourceDate", contentInfo.SourceDate, "yyyy-mm");
                    }
                    else
                    {
                        SetMetaData("ncc:sourceDate", contentInfo.SourceDate, "yyyy-mm-dd");
                    }
                }
                if (!string.IsNullOrEmpty(contentInfo.SourcePublisher))
                {
                    SetMetaData("ncc:sourcePublisher", contentInfo.SourcePublisher, string.Empty);
                }


                // Counts every direct child of body (headings, spans and group divs) as a
                // table-of-contents item.
                SetMetaData("ncc:tocItems",
                    body.Elements().Count().ToString(),
                    string.Empty);

                // TotalTime is the millisecond sum collected by the converter, formatted by
                // ConvertInteger.ToTimeString for the hh:mm:ss scheme.
                SetMetaData("ncc:totalTime",
                    ConvertInteger.ToTimeString(contentInfo.TotalTime, true),
                    "hh:mm:ss");

                // One ncc:narrator meta is written per narrator; none when the list is empty.
                contentInfo.Narrators.ForEach(narrator =>
                {
                    SetMetaData("ncc:narrator", narrator, string.Empty);
                });

                // The Content-type meta is added last and states the same encoding as ncc:charset.
                head.Add(new XElement(
                    root.Name.Namespace + "meta",
                    new XAttribute("http-equiv", "Content-type"),
                    new XAttribute("content", string.Format("text/html; charset='{0}'", FileEncoding.WebName))));

                XmlWriterSettings xset = new XmlWriterSettings();
                xset.Encoding = this.FileEncoding;
                xset.Indent = true;
                // The XmlWriter writes with FileEncoding and indentation to the ncc.html path set
                // in CreateNaviFile, replacing any existing file.
                using (XmlWriter writer = XmlWriter.Create(nccPath, xset))
                {
                    xdoc.Save(writer);
                }
            }

            // Returns true even when xdoc is null and nothing is written.
            return true;
        }

        /// <summary>
        /// NAVI構造の追記
        /// </summary>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool SetNaviStructure()
        {
            // All navigation elements are created in the XHTML namespace through
            // root.Name.Namespace.
            XNamespace ns = "http://www.w3.org/1999/xhtml";

            xdoc.Add(new XDocumentType(
                "html",
                "-//W3C//DTD XHTML 1.0 Transitional//EN",
                "xhtml1-transitional.dtd",
                null));

            root = new XElement(ns + "html");
            // Both xml:lang and lang default to "ja"; SetNaviInfo replaces them when the content
            // has a language.
            root.SetAttributeValue(XNamespace.Xml + "lang", "ja");
            root.SetAttributeValue("lang", "ja");
            xdoc.Add(root);

            // head and body are kept in fields because the Add* methods and CloseNaviFile write
            // into them directly.
            head = new XElement(root.Name.Namespace + "head");
            root.Add(head);

            body = new XElement(root.Name.Namespace + "body");
            root.Add(body);

            return true;
        }

        /// <summary>
        /// NAVIメタ情報の出力
        /// </summary>
        /// <param name="contentInfo">コンテンツ情報</param>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool SetNaviInfo(ContentInfo contentInfo)
        {
            // The reference is stored and read only later, in CloseNaviFile, so changes made to
            // the ContentInfo before closing still reach the metadata.
            this.contentInfo = contentInfo;

            // 言語指定がある場合のみ言語属性を上書き
            if (!string.IsNullOrEmpty(contentInfo.Language))
            {
                root.SetAttributeValue(XNamespace.Xml + "lang", contentInfo.Language);
                root.SetAttributeValue("lang", contentInfo.Language);
            }

            return true;
        }

        /// <summary>
        /// NAVIセクションの追加
        /// </summary>
        /// <param name="section">セクション要素</param>
        /// <param name="phrase">前要素</param>
        /// <param name="naviID"> NAVI-ID</param>
        /// <param name="syncName"> SYNC ファイル名</param>
        /// <param name="syncID"> SYNC-ID</param>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool AddSectionElement(SectionElement section,  BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // セクション作成
            XElement sec = new XElement(root.Name.Namespace + "h" + section.Level.ToString());
            // The heading tag is "h" + section level, so a level outside 1–6 creates a tag that
            // GetSectionDepth does not count. An empty naviID falls back to the section's own
            // NaviID.
            sec.SetAttributeValue("id", string.IsNullOrEmpty(naviID) ? section.NaviID : naviID);
            // Only the first entry in body gets class "title"; later headings get no class.
            if (!body.HasElements)
            {
                sec.SetAttributeValue("class", "title");
            }
            // The link is sync file name + "#" + sync id, for example "s0001.smil#p5"; an empty
            // syncID falls back to the section's SyncID.
            string href = Path.GetFileName(syncName) + "#" + (string.IsNullOrEmpty(syncID) ? section.SyncID : syncID);
            AddLinkElement(sec, href, section.Value);

            // bodyタグに追加
            this.body.Add(sec);

            return true;
        }

        /// <summary>
        /// スキップ要素の追加
        /// </summary>
        /// <param name="skippable">スキップ要素</param>
        /// <param name="phrase">本フレーズ</param>
        /// <param name="naviID">NAVI-ID</param>
        /// <param name="syncName"> SYNC ファイル名</param>
        /// <param name="syncID">SYNC-ID</param>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // skippable may be null; the page check below tests for this before reading its Type.
            XElement span = new XElement(root.Name.Namespace + "span");
            // An empty naviID falls back to skippable.NaviID.
            span.SetAttributeValue("id", string.IsNullOrEmpty(naviID) ? skippable.NaviID : naviID);

            // Page要素
            if (skippable != null &&
                0 < (skippable.Type & ElementType.Page))
            {
                // Only PageNormal, PageFront and PageSpecial create a page span; any other type
                // with the page bit returns without adding anything.
                switch (skippable.Type)
                {
                    case ElementType.PageNormal:
                        span.SetAttributeValue("class", "page-normal");
                        break;
                    case ElementType.PageFront:
                        span.SetAttributeValue("class", "page-front");
                        break;
                    case ElementType.PageSpecial:
                        span.SetAttributeValue("class", "page-special");
                        break;
                    default:
                        // Page要素以外はここでは登録しない
                        return true;
                }

                // Page spans link to the sync id, or to the page element's own SyncID when no sync
                // id is given, and show the page value as link text.
                string href = Path.GetFileName(syncName) + "#" + (string.IsNullOrEmpty(syncID) ? skippable.SyncID : syncID);
                AddLinkElement(span, href, skippable.Value);
            }
            // ノートなどの部分要素
            else if (phrase is ParElement)
            {
                // This branch handles notes and similar parts, using the par's SkippableType and
                // Value.
                ParElement par = phrase as ParElement;
                if (par != null)
                {
                    // Sidebar, prodnote and noteref each get their class and a link;
                    // GetSidebarCount, GetProdnoteCount and GetFootnoteCount count these classes
                    // later.
                    switch (par.SkippableType)
                    {
                        case ElementType.Sidebar:
                            span.SetAttributeValue("class", "sidebar");
                            break;
                        case ElementType.Prodnote:
                            span.SetAttributeValue("class", "optional-prodnote");
                            break;
                        case ElementType.Noteref:
                            span.SetAttributeValue("class", "noteref");
                            break;
                        // Note pars and all other types return without adding a span.
                        case ElementType.Note: //脚注のつなぎtext要素以外は登録しない
                        default:
                            return true;
                    }

                    // An empty syncID falls back to the par's own SyncID.
                    string href = Path.GetFileName(syncName) + "#" + (string.IsNullOrEmpty(syncID) ? par.SyncID : syncID);
                    AddLinkElement(span, href, par.Value);
                }
            }

            // スキップ要素書き込み
            body.Add(span);

            return true;
        }

        /// <summary>
        /// NAVIブロック要素の追加
        /// </summary>
        /// <param name="block">ブロック要素</param>
        /// <param name="phrase">本フレーズ</param>
        /// <param name="naviID">NAVI-ID</param>
        /// <param name="syncName"> SYNC ファイル名</param>
        /// <param name="syncID">SYNC-ID</param>
        /// <returns>true:成功/false:失敗</returns>
        public virtual bool AddBlockElement(BlockElement block, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // Group divs use naviID and syncID exactly as given, without falling back to the
            // block's ids.
            XElement div = new XElement(root.Name.Namespace + "div");
            div.SetAttributeValue("id", naviID);
            div.SetAttributeValue("class", "group");

            // Builds the link as sync file name + "#" + sync id, in the same form as headings and
            // spans.
            string href = Path.GetFileName(syncName) + "#" + syncID;
            // The link text is always "!", whatever the block's content.
            AddLinkElement(div, href, "!");

            body.Add(div);

            return true;
        }

        /// <summary>
        /// linkタグの追加
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="href">参照情報</param>
        /// <param name="value">リンク値</param>
        /// <returns>true:成功/false:失敗</returns>
        protected virtual bool AddLinkElement(XElement parent, string href, string value)
        {
            // リンク作成
            XElement a = new XElement(root.Name.Namespace + "a");
            // SetValue stores the text as element content, and XML escaping is applied when the
            // document is saved.
            a.SetAttributeValue("href", href);
            a.SetValue(value);

            // リンク書き込み
            parent.Add(a);

            return true;
        }

        /// <summary>
        /// meta要素の追加
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="value">属性値</param>
        /// <param name="scheme">フォーマット属性値</param>
        private void SetMetaData(string name, string value, string scheme)
        {
            // A null value is written as empty content instead of leaving the attribute out.
            if (value == null)
            {
                value = string.Empty;
            }

            // An empty scheme leaves the scheme attribute out; otherwise it follows name and
            // content.
            if (string.IsNullOrEmpty(scheme))
            {
                head.Add(new XElement(
                    root.Name.Namespace + "meta",
                    new XAttribute("name", name),
                    new XAttribute("content", value)));
            }
            else
            {
                head.Add(new XElement(
                    root.Name.Namespace + "meta",
                    new XAttribute("name", name),
                    new XAttribute("content", value),
                    new XAttribute("scheme", scheme)));
            }
        }

        /// <summary>
        /// 見出し階層の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetSectionDepth()
        {
            // Headings are compared as strings, which gives the right order for the single digits
            // "h1" to "h6"; with no headings Max returns null.
            var max = body.Elements().Where(el => Regex.IsMatch(el.Name.LocalName, "h[1-6]", RegexOptions.IgnoreCase))
                        .Select(el => el.Name.LocalName)
                        .Max();

            // The digits after "h" are read as the depth, for example "h3" gives 3.
            if (!string.IsNullOrEmpty(max))
            {
                return int.Parse(max.Substring(1));
            }
            // A document without headings reports a depth of 1.
            return 1;
        }

        /// <summary>
        /// 脚注数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetFootnoteCount()
        {
            // Counts direct span children of body whose class is exactly "noteref"; the
            // element-name test ignores case but the class test does not.
            return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                               el.Attribute("class") != null &&
                                               "noteref".Equals(el.Attribute("class").Value))
                        .Select(el => el.Name.LocalName)
                        .Count();
        }

        /// <summary>
        /// normalページ数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetPageNormalCount()
        {
            // Counts the page-normal spans added by AddSkippableElement; this count becomes
            // ncc:pageNormal.
            return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                               el.Attribute("class") != null &&
                                               "page-normal".Equals(el.Attribute("class").Value))
                        .Select(el => el.Name.LocalName)
                        .Count();
        }

        /// <summary>
        /// frontページ数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetPageFrontCount()
        {
            // Counts page-front spans with the same exact class test.
            return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                               el.Attribute("class") != null &&
                                               "page-front".Equals(el.Attribute("class").Value))
                        .Select(el => el.Name.LocalName)
                        .Count();
        }

        /// <summary>
        /// specialページ数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetPageSpecialCount()
        {
            // Counts page-special spans with the same exact class test.
            return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                               el.Attribute("class") != null &&
                                               "page-special".Equals(el.Attribute("class").Value))
                                  .Select(el => el.Name.LocalName)
                                  .Count();
        }

        /// <summary>
        /// 側注数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetSidebarCount()
        {
            // Counts sidebar spans; CloseNaviFile writes ncc:sidebars only when this is positive.
            return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                               el.Attribute("class") != null &&
                                               "sidebar".Equals(el.Attribute("class").Value))
                        .Select(el => el.Name.LocalName)
                        .Count();
        }

        /// <summary>
        /// Prodnote数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetProdnoteCount()
        {
            // Counts optional-prodnote spans for ncc:prodNotes.
            return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                               el.Attribute("class") != null &&
                                               "optional-prodnote".Equals(el.Attribute("class").Value))
                        .Select(el => el.Name.LocalName)
                        .Count();
        }

        /// <summary>
        /// ページ数の取得
        /// </summary>
        /// <returns> amount </returns>
        private int GetMaxPageNormal()
        {
            // The text of each page-normal span, which is its link text, has to parse as an
            // integer.
            try
            {
                // For pages "1", "2" and "10" the result is 10; an empty set makes Max throw.
                return body.Elements().Where(el => "span".Equals(el.Name.LocalName, StringComparison.OrdinalIgnoreCase) &&
                                                   el.Attribute("class") != null &&
                                                   "page-normal".Equals(el.Attribute("class").Value))
                            .Select(el => int.Parse(el.Value))
                            .Max();
            }
            catch
            {
                // Any parse failure, such as a page value "iv", or the lack of any page-normal
                // span, gives 0, and CloseNaviFile then leaves out ncc:maxPageNormal.
                return 0;
            }
        }
        #endregion
    }
}
