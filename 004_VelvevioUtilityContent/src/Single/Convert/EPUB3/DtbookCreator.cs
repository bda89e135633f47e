/*
 * Builds a DTBook XML document in memory and writes it to disk only when it is closed. A caller
 * runs CreateFile, then SetStructure, which creates the dtbook root with head, book and
 * bodymatter. After that it may call SetContentInfo and any mix of AddSectionElement,
 * AddTextElement and AddSkippableElement, and finally CloseFile. lastAddLevel is the shared
 * cursor: section calls move it to a new levelN element, and text and page calls write under it.
 * Text values are read from source files through an HTML access object. A set of written text IDs,
 * emptied whenever another source file is loaded, keeps an ID from being written twice from the
 * same file.
 */
namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using Velvevio.Utility.Content.Access;
    using Velvevio.Utility.Content.Access.Html;
    using Velvevio.Utility.Content.Element;
    using Velvevio.Utility.Content.Single.Convert.Core;

    /// <summary>
    /// DTBookファイルを作成するクラス
    /// </summary>
    public class DtbookCreator
    {
        /// <summary>XDocumentオブジェクト</summary>
        protected XDocument xdoc;

        /// <summary>DTBookファイルルート要素</summary>
        protected XElement root;

        /// <summary>DTBookファイルヘッド要素</summary>
        protected XElement head;

        /// <summary>DTBookファイルブック要素</summary>
        protected XElement book;

        /// <summary>DTBookファイル本文要素</summary>
        protected XElement bodymatter;

        /// <summary>最後に追加した要素</summary>
        protected XElement lastAddLevel;

        /// <summary>変換対象のテキストファイルアクセスオブジェクト</summary>
        protected IVelvevioAccess textAccess;

        /// <summary>テキスト要素IDを格納しているハッシュセット</summary>
        protected HashSet<string> hashTextID;

        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        public DtbookCreator()
        {
            // Source HTML is read through this object, and its Path tells GetValue and IsNewText
            // which source file is loaded at the moment.
            this.textAccess = new HtmlAccessByMshtml();
            // Holds the IDs already written from the loaded source file; GetValue clears it when
            // it switches to another file.
            this.hashTextID = new HashSet<string>();
        }

        /// <summary>
        /// DTBookファイルのパスを取得します。
        /// </summary>
        public string Path { get; protected set; }

        /// <summary>
        /// CSSファイルのパスを取得または設定します。
        /// </summary>
        public string CssFilePath { get; set; }

        /// <summary>
        /// 変換情報を取得または設定します。
        /// </summary>
        public ConvertInfo Info { get; set; }

        /// <summary>
        /// 指定されたパスにDTBookファイルを作成します。
        /// </summary>
        /// <param name="path">DTBookファイルのパス</param>
        /// <returns>DTBookファイルの生成に成功すれば true、そうでなければ false</returns>
        public virtual bool CreateFile(string path)
        {
            // The document is only built in memory here; nothing is written to path until
            // CloseFile saves it.
            this.xdoc = new XDocument();

            if (this.xdoc != null)
            {
                this.Path = path;
                return true;
            }

            return false;
        }

        /// <summary>
        /// DTBookファイルを閉じます。
        /// </summary>
        /// <returns>DTBookファイルを閉じるのに成功すれば true、そうでなければ false</returns>
        public virtual bool CloseFile()
        {
            if (this.xdoc != null)
            {
                // Saves to the path remembered by CreateFile. Clearing xdoc turns a second call
                // into a no-op that still returns true.
                this.xdoc.Save(this.Path);
                this.xdoc = null;
            }

            return true;
        }

        /// <summary>
        /// DTBookファイルの構造を設定します。
        /// </summary>
        /// <returns>DTBookファイルの構造設定に成功すれば true、そうでなければ false</returns>
        public virtual bool SetStructure()
        {
            // スタイルシートの処理命令要素を作成して追加します。
            if (!string.IsNullOrEmpty(this.CssFilePath))
            {
                string stylesheetFile = System.IO.Path.GetFileName(this.CssFilePath);
                // Only the file name of the CSS path goes into href, so it resolves relative to
                // the saved DTBook; e.g. C:\css\book.css gives href="book.css".
                this.xdoc.Add(new XProcessingInstruction(
                        "xml-stylesheet",
                        "href=\"" + stylesheetFile + "\" type=\"text/css\" media=\"screen\""));
            }

            // DOCTYPE文を作成して追加します。
            this.xdoc.Add(
                new XDocumentType(
                    "dtbook",
                    "-//NISO//DTD dtbook 2005-3//EN",
                    "dtbook-2005-3.dtd", null));

            // ルート要素（dtbook要素）と、その子要素を作成します。
            var ns = (XNamespace)"http://www.daisy.org/z3986/2005/dtbook/";
            // Without conversion info the language defaults to ja; otherwise Info.CntInfo.Language
            // is used, and SetContentInfo can still replace it later.
            if (this.Info == null)
            {
                this.root = new XElement(ns + "dtbook",
                    new XAttribute(XNamespace.Xml + "lang", "ja"),
                    new XAttribute("version", "2005-3"));
            }
            else
            {
                this.root = new XElement(ns + "dtbook",
                    new XAttribute(XNamespace.Xml + "lang", this.Info.CntInfo.Language),
                    new XAttribute("version", "2005-3"));
            }

            // The root is added after the processing instruction and the DOCTYPE, since XDocument
            // requires the document type to come before the root element.
            this.xdoc.Add(this.root);

            this.head = new XElement(ns + "head");
            this.root.Add(this.head);

            this.book = new XElement(ns + "book");
            this.root.Add(this.book);
            
            this.bodymatter = new XElement(ns + "bodymatter");
            this.book.Add(this.bodymatter);

            // Starting the cursor at bodymatter makes the first AddSectionElement see level 0 and
            // open level1. SetStructure must run before any Add method, because they all
            // dereference root, head or lastAddLevel.
            this.lastAddLevel = this.bodymatter;

            return true;
        }

        /// <summary>
        /// DTBookファイルにContentInfoを設定します。
        /// </summary>
        /// <param name="info">設定する情報</param>
        /// <returns>DTBookファイルにContentInfoの設定が成功すれば true、そうでなければ false</returns>
        public virtual bool SetContentInfo(ContentInfo info)
        {
            // Names and contents are paired by index, giving a meta for dc:Title with the title
            // and one for dtb:uid with the content ID; the loop bound keeps both arrays in range.
            string[] names = new string[] { "dc:Title", "dtb:uid" };
            string[] contents = new string[] { info.Title, info.ContentID };

            for (int i = 0; (i < names.Length) && (i < contents.Length); i++)
            {
                var x = new XElement(this.root.Name.Namespace + "meta",
                    new XAttribute("name", names[i]),
                    new XAttribute("content", contents[i]));
                this.head.Add(x);
            }

            // An empty language keeps the xml:lang set by SetStructure.
            if (!string.IsNullOrEmpty(info.Language))
            {
                this.root.SetAttributeValue(XNamespace.Xml + "lang", info.Language);
            }

            return true;
        }

        /// <summary>
        /// セクション要素の位置にしたがって，要素を追加します。
        /// </summary>
        /// <param name="section">追加するセクション要素</param>
        /// <param name="syncName">メディアSMILファイル名</param>
        /// <param name="syncID">メディアSMILファイル内の同期要素ID</param>
        /// <returns>DTBookファイルへのセクション要素の追加に成功すれば true、そうでなければ false</returns>
        public virtual bool AddSectionElement(SectionElement section, string syncName, string syncID)
        {
            XElement levelNode = null;
            int levelNumber = 0;

            // 葉っぱの要素名からlevelxx（xxはint型）を抜き出す
            if (this.lastAddLevel.Name.LocalName.StartsWith("level"))
            {
                // Only levelN names reach this parse, because the levels this class creates are
                // all named levelN. At bodymatter levelNumber stays 0.
                levelNumber = int.Parse(
                               this.lastAddLevel.Name.LocalName.Replace("level", string.Empty));
            }

            // 下の階層へ要素を追加
            if (levelNumber < section.Level)
            {
                // Descends only one level per call, even when the section is deeper: under level1
                // a Level 3 section opens level2 and gets an h2 heading.
                levelNumber = levelNumber + 1;
                levelNode = new XElement(
                    this.root.Name.Namespace + ("level" + levelNumber.ToString()));

                this.lastAddLevel.Add(levelNode);
            }
            else
            {  // levelNumber >= section.Level
               // level n に"p" 要素がなければ"p" を補填
                var pTextArry = this.lastAddLevel.Elements(this.root.Name.Namespace + "p");
                // A level that is being left without any p child gets an empty p before the new
                // sibling or ancestor level is opened.
                if ((pTextArry == null) || (pTextArry.Count() <= 0))
                {
                    var dummy = new XElement(this.root.Name.Namespace + "p");
                    this.lastAddLevel.Add(dummy);
                }

                XElement hTarget = this.lastAddLevel;
                // Climbs (levelNumber - section.Level) + 1 parents and stops at bodymatter. From
                // level2, a Level 2 section climbs once to level1 and a Level 1 section climbs up
                // to bodymatter; either way the new level is added there.
                for (int i = 0; i <= (levelNumber - section.Level); i++)
                {
                    hTarget = hTarget.Parent;
                    if (hTarget.Name.LocalName.Equals("bodymatter"))
                    {
                        break;
                    }
                }

                // Section levels of zero or below are written as level1.
                levelNumber = 0 < section.Level ? section.Level : 1;
                levelNode = new XElement(this.root.Name.Namespace + ("level" + levelNumber.ToString()));

                hTarget.Add(levelNode);
            }

            // タイトルを抽出してDTBookファイルに追加する
            string sectionVal = this.GetValue(section.TextPath, section.TextID);

            // The heading text becomes a sent carrying the source text ID and a smilref made of
            // the sync file name plus the ID, e.g. C:\out\a.smil with p0001 gives a.smil#p0001.
            // The sent sits inside an hN that matches the level just opened.
            var htmlSent = new XElement(
                    this.root.Name.Namespace + "sent",
                    new XAttribute("id", section.TextID),
                    new XAttribute("smilref", System.IO.Path.GetFileName(syncName) + "#" + syncID),
                    sectionVal);

            var dtbSent = new XElement(
                          this.root.Name.Namespace + ("h" + levelNumber.ToString()),
                          htmlSent);

            levelNode.Add(dtbSent);

            // Moving the cursor to the new level makes later texts and pages land in this section
            // until the next section call.
            this.lastAddLevel = levelNode;

            return true;
        }

        /// <summary>
        /// スキッパブル要素を追加します。
        /// </summary>
        /// <param name="skippableType">追加するスキッパブル要素の種類</param>
        /// <param name="text">スキッパブル要素の子要素となるテキスト要素</param>
        /// <param name="syncName">メディアSMILファイル名</param>
        /// <param name="syncID">メディアSMILファイル内の同期要素ID</param>
        /// <returns>スキッパブル要素の追加に成功すれば true、そうでなければ false</returns>
        public virtual bool AddSkippableElement(
                                ElementType skippableType, TextElement text, string syncName, string syncID)
        {
            string element = string.Empty;
            string page = string.Empty;

            // Three page types map to pagenum, with a page attribute of normal, front or special.
            // The other listed types only set an element name, and any type not listed returns
            // false without writing anything.
            switch (skippableType)
            {
                case ElementType.PageNormal:
                    page = "normal";
                    element = "pagenum";
                    break;

                case ElementType.PageFront:
                    page = "front";
                    element = "pagenum";
                    break;

                case ElementType.PageSpecial:
                    page = "special";
                    element = "pagenum";
                    break;

                case ElementType.LineNumber:
                    element = "linenum";
                    break;

                case ElementType.Note:
                    element = "note";
                    break;

                case ElementType.Noteref:
                    element = "noteref";
                    break;

                case ElementType.Annotation:
                    element = "annotation";
                    break;

                case ElementType.Prodnote:
                    element = "prodnote";
                    break;

                case ElementType.Sidebar:
                    element = "sidebar";
                    break;

                default:
                    return false;
            }

            // An ID already written from the loaded source file is skipped and still reported as
            // success.
            if (this.IsNewText(text))
            {
                XElement t = null;
                if (element.Equals("pagenum"))
                {
                    string val = this.GetValue(text.Url, text.TextID);

                    t = new XElement(
                                this.root.Name.Namespace + element,
                                new XAttribute("id", text.TextID),
                                new XAttribute("page", page),
                                new XAttribute("smilref", System.IO.Path.GetFileName(syncName) + "#" + syncID),
                                val);

                    // Page numbers go straight under the current level rather than inside a p.
                    // Their ID is recorded so that a repeat is skipped.
                    this.lastAddLevel.Add(t);
                    this.hashTextID.Add(text.TextID);
                }
                else
                {
                    // Skippables other than pages are written as ordinary sentences in a
                    // paragraph; the element name chosen above is not used on this path.
                    return this.AddTextElement(text, syncName, syncID);
                }
            }

            return true;
        }

        /// <summary>
        /// テキスト要素を追加します。
        /// </summary>
        /// <param name="text">テキスト要素</param>
        /// <param name="syncName">メディアSMILファイル名</param>
        /// <param name="syncID">メディアSMILファイル内の同期要素ID</param>
        /// <returns>テキスト要素の追加に成功すれば true、そうでなければ false</returns>
        public virtual bool AddTextElement(TextElement text, string syncName, string syncID)
        {
            // 最後に追加した要素が段落でない場合は、段落作成
            XElement pParent = null;
            // Consecutive texts share one p as long as nothing else was added to the level after
            // it; a pagenum written in between starts a new p.
            if (this.lastAddLevel.LastNode is XElement)
            {
                XElement elem = (XElement)this.lastAddLevel.LastNode;
                if (elem.Name.LocalName.Equals("p", System.StringComparison.OrdinalIgnoreCase))
                {
                    pParent = elem;
                }
            }

            // The paragraph is ensured before the duplicate check below, so it exists even when
            // the text itself is skipped.
            if (pParent == null)
            {
                pParent = new XElement(this.root.Name.Namespace + "p");
                this.lastAddLevel.Add(pParent);
            }

            // 追加済みのIDのテキスト要素は追加しない
            if (this.IsNewText(text))
            {
                // GetValue may load a different source file and clear the ID set before this
                // text's ID is added, so the set then holds IDs of the new file only.
                string val = this.GetValue(text.Url, text.TextID);

                var sentence = new XElement(
                            this.root.Name.Namespace + "sent", 
                            new XAttribute("id", text.TextID),
                            new XAttribute("smilref", System.IO.Path.GetFileName(syncName) + "#" + syncID),
                            val);

                pParent.Add(sentence);
                this.hashTextID.Add(text.TextID);    
            }

            return true;
        }

        /// <summary>
        /// A text is written unless its id was already written from the source file that is loaded;
        /// a text of another source file may reuse an id.
        /// </summary>
        private bool IsNewText(TextElement text)
        {
            // With an empty Url, only the ID set decides.
            return !this.hashTextID.Contains(text.TextID) || (!string.IsNullOrEmpty(text.Url) && !text.Url.Equals(this.textAccess.Path, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 指定したテキストファイルパスとテキスト要素IDから、テキスト要素を取得し、テキスト値文字列を取得します。
        /// </summary>
        /// <param name="path">テキストファイルパス</param>
        /// <param name="id">テキスト要素ID</param>
        /// <returns>テキスト値文字列</returns>
        protected virtual string GetValue(string path, string id)
        {
            // An empty path yields an empty value and leaves both the loaded file and the ID set
            // unchanged.
            if (!string.IsNullOrEmpty(path))
            {
                // Switching files clears the written-ID set first, so IDs are tracked per source
                // file. Paths are compared case-insensitively, and a failed load throws
                // FileNotFoundException.
                if (!path.Equals(this.textAccess.Path, System.StringComparison.OrdinalIgnoreCase))
                {
                    this.hashTextID.Clear();
                    if (!textAccess.Load(path))
                    {
                        throw new FileNotFoundException();
                    }
                }

                // The element is looked up by ID in the loaded file, and its text is read through
                // the same access object.
                object obj = this.textAccess.GetElement(id);
                return this.textAccess.GetValue(obj);
            }

            return string.Empty;
        }
    }
}
