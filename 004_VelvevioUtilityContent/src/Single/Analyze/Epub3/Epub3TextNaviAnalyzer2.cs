/*
 * Turns an EPUB3 navigation document and its XHTML content into one text file per toc entry, with
 * sentence-level span tags and a matching SMIL sync file, and then builds the navigation and skip
 * element lists from them. SetNaviElements drives the work: ArrangeNavigationFile rebuilds the toc
 * nav so each entry points at a whole file or at one section, CreateSyncFilesAndSplitBySection
 * writes a new XHTML file and SMIL file for each entry and deletes the sources, and
 * CreateSkippableList splices page-list entries in after their files. Span ids are renumbered from
 * the shared phraseID counter, and skipIDDictionary carries each new id back to its old id so
 * page-list hrefs can still be matched. SentenceSeparate must be filled before SetNaviElements
 * runs, and SetAnchorInfo later relies on each generated SMIL having one par per span in document
 * order.
 */
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Epub;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    /// <summary>
    /// Epubファイルの解析定義クラスです。
    /// </summary>
    public class Epub3TextNaviAnalyzer2 : Epub3TextNaviAnalyzer
    {
        /// <summary>
        /// 音声解析IDを格納するハッシュテーブルを取得する為のメンバ変数です。
        /// </summary>
        protected StringDictionary skipIDDictionary = new StringDictionary();

        /// <summary>
        /// 分割した同期ファイルのパスを格納するリストです。
        /// </summary>
        protected List<string> syncDividFiles = new List<string>();

        /// <summary>
        /// Sentence separator strings, loaded into a fresh TextAccess on every AddPhraseToContents
        /// call; they are iterated without a null check, so the list must be assigned before
        /// SetNaviElements runs.
        /// </summary>
        public List<string> SentenceSeparate;

        /// <summary>
        /// フレーズタグのIDの連番を保存する為のメンバ変数です。
        /// </summary>
        protected int phraseID;
        // <summary>
        // opfファイルを開きgenerator情報を取得してその値を返します。
        // </summary>
        // <param name="opfPath">Epubファイルのパスを指定して下さい。</param>
        // <returns>generator情報 string.Empty</returns>
        public string GetContentGenerator(string opfPath)
        {
            // Stays empty when the access cannot be created, when the package has no metadata
            // element, or when no generator meta carries content.
            string generator = string.Empty;

            IVelvevioAccess access = CreateVelvevioDom();
            if (access != null)
            {
                access.Load(opfPath);
                // Only the first metadata element is searched, and only its direct children,
                // walked sibling by sibling from the first child.
                object[] metadatas = access.GetElements("metadata");
                if (metadatas != null && 0 < metadatas.Count())
                {
                    object element = access.GetFirstChildElement(metadatas[0]);
                    while (element != null)
                    {
                        // The first meta whose name is generator and whose content is non-empty
                        // wins and ends the walk; later generator entries are ignored here,
                        // whereas SetMetadata keeps the last one.
                        if (access.GetName(element).Equals("meta") &&
                            access.GetAttribute(element, "name").Equals("generator") &&
                            !string.IsNullOrEmpty(access.GetAttribute(element, "content")))
                        {
                            generator = access.GetAttribute(element, "content");
                            break;
                        }
                        element = access.GetNextElement(element);

                    }
                }
                if (access != null)
                {
                    // The access is closed before returning, whether or not a generator was found.
                    access.Close(false);
                }

            }

            return generator;
        }

        // <summary>
        // NCXファイルのリソースパスを取得する基底クラスの抽象メソッドをオーバーライドしています。
        // </summary>
        // <param name="opfPath">Epubファイルのパスを指定して下さい。</param>
        // <returns>NCXファイルのリソースパス</returns>
        public string GetNcxPath(string opfPath)
        {
            // Loads the package file into a new access object and passes it to the overload that
            // takes an access, so callers can work from a path alone.
            IVelvevioAccess access = CreateVelvevioDom();
            access.Load(opfPath);
            return base.GetNcxPath(access);
        }

    #region オーバーライドメソッド群

        /// <summary>
        /// 抽出した要素群から文章データを取得するクラスへ変換する基底クラスの抽象メソッドをオーバーライドしています。
        /// </summary>
        /// <param name="obj">要素を指定して下さい。</param>
        /// <returns>抽出した要素群から文章データを取得するクラスへ変換しています。</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            BaseElement current = base.ConvertElement(obj);
            // The check compares exact runtime types, so classes derived from SectionElement or
            // SkippableElement come back unchanged. Sections are forced to horizontal writing, and
            // skippable elements that carry a value stop paging automatically.
            if (typeof(SectionElement).Equals(current.GetType()))
            {
                // 背景と文字は横向きです。
                ((SectionElement)current).VerticalWrite = false;
            }
            else if (typeof(SkippableElement).Equals(current.GetType()) &&
                !string.IsNullOrEmpty(((SkippableElement)current).Value))
            {
                // 自動ではページをスキップしません。
                ((SkippableElement)current).IsAutoPage = false;
            }
            return current;
        }

        /// <summary>
        /// 各要素の文章をそれぞれ同期する音声情報が含まれたリソースファイル名に変換する基底クラスの抽象メソッドをオーバーライドしています。
        /// </summary>
        protected override void SetNaviElements()
        {
            //ナビゲーションIDのハッシュテーブルを初期化しています。
            syncDividFiles.Clear();

            // ナビゲーションファイルを整理します。
            ArrangeNavigationFile();

            #region (抽出)ナビゲーションファイルから目次とページからナビ要素を保持する配列に変換しています。

            object[] navigation = null;
            object[] pages = null;
            // If several nav elements share a type, the last one found is used, both for toc and
            // for page-list.
            object[] navs = dom.GetElements("nav");
            XElement toc = null;
            XElement pagelist = null;
            foreach (XElement nav in navs)
            {
                if (dom.GetAttribute(nav, "type").Equals("toc"))
                {
                    toc = nav;
                }
                if (dom.GetAttribute(nav, "type").Equals("page-list"))
                {
                    pagelist = nav;
                }
            }
            // ArrangeNavigationFile has already rewritten this toc, so each li here points at one
            // whole file or one section; Descendants returns them in document order, nested
            // entries included.
            navigation = toc.Descendants(toc.Name.Namespace + "li").ToArray();

            #endregion (抽出)ナビゲーションファイルから目次とページからナビ要素を保持する配列に変換しています。

            //目次の項目がまだ分割されていないのでここでは同期ファイルを分割する。
            navigation = CreateSyncFilesAndSplitBySection(navigation);

            #region スキップ要素を保持するハッシュテーブルに変換しています。

            // ページが存在する場合のみスキップ要素を作成しています。
            if (pagelist != null)
            {
                // Page entries are looked up with the toc's namespace, and CreateSkippableList
                // inserts the matching ones into navigation right after the entry of the split
                // file that holds each page break.
                pages = pagelist.Descendants(toc.Name.Namespace + "li").ToArray();
                CreateSkippableList(ref navigation, pages);
            }
            else
            {
                // スキップ要素を作成しています。
                CreateSkippableList();
            }

            #endregion スキップ要素を保持するハッシュテーブルに変換しています。

            #region (整理)配列のnull要素を省いた配列に変換しています。

            // skipDictionary is left null only when GetTextfilePathList returns null in the
            // page-list branch; analysis then stops with IsAnalyze false and no navi elements are
            // built.
            if (skipDictionary == null)
            {
                IsAnalyze = false;
                return;
            }

            // Only naviAllElements is cleared here; naviElements is appended to below.
            naviAllElements.Clear();
            if (navigation != null)
            {
                // Navi ids count only accepted elements, so the third accepted entry becomes
                // nav00003 however many entries were passed over before it.
                int id = 1;
                foreach (object obj in navigation)
                {
                    BaseElement element = ConvertElement(obj);
                    // An entry is kept only if its type has the 視聴覚ナビ要素 flag and SetAnchorInfo
                    // found a SyncID for it in the SMIL file.
                    if (element != null && 0 < (element.Type & EType.視聴覚ナビ要素) &&
                        !string.IsNullOrEmpty(element.SyncID))
                    {
                        element.NaviID = string.Format("nav{0,0:D5}", id++);
                        // Entries flagged スキップ不可能要素 but not スキップ可能要素 go only into naviAllElements;
                        // skippable entries and entries with neither flag go into both lists.
                        if (0 < (element.Type & ( EType.スキップ可能要素 | EType.スキップ不可能要素)))
                        {
                            if (0 < (element.Type & EType.スキップ可能要素))
                            {
                                naviElements.Add(element);
                            }
                        }
                        else
                        {
                            naviElements.Add(element);
                        }
                        naviAllElements.Add(element);
                    }
                }
            }
            #endregion

            // 先頭と末尾にコンテントとしての情報ナビ要素を追加しています。
            naviElements.Insert(0, BaseElement.Begin);
            // With Begin first and End last, naviElements always holds at least two items, even
            // when no entry was accepted.
            naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// 文字及び音声の情報を含んだファイルをハッシュテーブルに格納しています。
        /// </summary>
        protected override void SetSyncFiles()
        {
            //---------------------同期ファイルをすべて格納しています。
            syncFiles.AddRange(this.syncDividFiles);

            // ２つのリソースファイル名以外の( タグの無い )テキストファイルを格納しています。
            syncFiles.Insert(0, string.Empty);
            // The split files are copied in creation order, one per toc entry, and an empty entry
            // is added at each end, so the list, like naviElements, opens and closes with an item
            // that names no file.
            syncFiles.Add(string.Empty);
        }

        /// <summary>
        /// メタデータの項目を設定しています。
        /// </summary>
        protected override void SetMetadata()
        {
            // 情報群要素を取得しています。
            object[] elements = null;
            // Metadata is read only when the package holds exactly one metadata element; otherwise
            // every ContentInfo field set in this block, MultimediaType included, keeps its
            // previous value.
            elements = opf.GetElements("metadata");

            // メタデータが存在した場合でのみ実行しています。
            if (elements != null && elements.Length == 1)
            {

                #region メタデータの情報を設定しています。
                object[] subelements = null;

                // タイトルの情報を設定しています。
                subelements = opf.GetChildElements(elements[0], "title");
                // Title, publisher and date take only the first matching child; creators below
                // take every one, in document order.
                if (subelements != null && (subelements.Length != 0))
                {
                    ContentInfo.Title = opf.GetValue(subelements[0]);

                }

                // 出版社を取得して設定しています。
                subelements = opf.GetChildElements(elements[0], "publisher");
                if (subelements != null && subelements.Length != 0)
                {
                    ContentInfo.Publisher = opf.GetValue(subelements[0]);
                }

                // メタデータ作成日を設定しています。
                subelements = opf.GetChildElements(elements[0], "date");
                if (subelements != null && subelements.Length != 0)
                {
                    ContentInfo.Date = ConvertDate(opf.GetValue(subelements[0]));
                }

                // 制作者の情報を取得して設定しています。
                subelements = opf.GetChildElements(elements[0], "creator");
                if (subelements != null && subelements.Length != 0)
                {
                    foreach (object subelement in subelements)
                    {
                        ContentInfo.Creators.Add(opf.GetValue(subelement));
                    }
                }

                // オリジナルテキストの情報を取得して設定しています。
                subelements = opf.GetChildElements(elements[0], "source");
                if (subelements != null && subelements.Length != 0)
                {
                    // Source details come from at most the two elements directly after the first
                    // source element; each is used only if it is a meta whose id is date or
                    // publisher, so a later one overwrites an earlier one with the same id.
                    object meta = opf.GetNextElement(subelements[0]);
                    if (meta != null && opf.GetName(meta).Equals("meta"))
                    {
                        string id = opf.GetAttribute(meta, "id");
                        if (!string.IsNullOrEmpty(id))
                        {
                            if (id.Equals("date"))
                            {
                                ContentInfo.SourceDate = ConvertDate(opf.GetValue(meta));
                            }
                            if (id.Equals("publisher"))
                            {
                                ContentInfo.SourcePublisher = opf.GetValue(meta);
                            }
                        }
                    }
                    meta = opf.GetNextElement(meta);
                    if (meta != null && opf.GetName(meta).Equals("meta"))
                    {
                        string id = opf.GetAttribute(meta, "id");
                        if (!string.IsNullOrEmpty(id))
                        {
                            if (id.Equals("date"))
                            {
                                ContentInfo.SourceDate = ConvertDate(opf.GetValue(meta));
                            }
                            if (id.Equals("publisher"))
                            {
                                ContentInfo.SourcePublisher = opf.GetValue(meta);
                            }
                        }
                    }
                }

                // 識別子存在した場合のみ割り当てます。
                subelements = opf.GetChildElements(elements[0], "identifier");
                // Only the first identifier starting with urn:isbn: is used; for example
                // urn:isbn:1234567890 gives 1234567890, and identifiers of any other scheme leave
                // Isbn unset.
                if (subelements != null && subelements.Length != 0)
                {
                    foreach (object subelement in subelements)
                    {
                        string identifier = opf.GetValue(subelement);
                        // ISBNコードは頭にurn:isbn:が付加されているので削除する
                        if (identifier.StartsWith("urn:isbn:"))
                        {
                            ContentInfo.Isbn = identifier.Replace("urn:isbn:", string.Empty);
                            break;
                        }
                    }

                }

                // 言語を設定しています。
                subelements = opf.GetChildElements(elements[0], "language");
                if (subelements != null && subelements.Length != 0)
                {
                    string langage = opf.GetValue(subelements[0]);
                    // The first two characters are matched against ja, ar and en, so en-US is
                    // stored as en, while fr-FR matches none and is stored whole.
                    IEnumerable<string> filter = new string[] { "ja", "ar", "en" }.Where(code => code.Equals(langage.Substring(0, 2)));
                    if (filter.Count() > 0)
                    {
                        ContentInfo.Language = filter.First();
                    }
                    else
                    {
                        ContentInfo.Language = langage;
                    }
                    

                }
                // formatと文書の作り手を取得して設定しています。
                subelements = opf.GetChildElements(elements[0], "meta");

                // MultimediaType is set to textNCX whenever the single metadata element exists,
                // whether or not it has any meta child.
                this.ContentInfo.MultimediaType = MultimediaType.textNCX;


                if (subelements != null && subelements.Length != 0)
                {
                    foreach (object subelement in subelements)
                    {
                        // Every generator meta with non-empty content is applied in turn, so the
                        // last one in the metadata wins.
                        if ((opf.GetAttribute(subelement, "name").Equals("generator")))
                        {
                            string generator = opf.GetAttribute(subelement, "content");
                            if (!string.IsNullOrEmpty(generator))
                            {
                                ContentInfo.Generator = generator;
                            }
                        }
                    }
                }

                #endregion メタデータの情報を設定しています。
            }

            // identifierを取得しています。
            elements = null;
            // The package's unique-identifier attribute value is passed to SetIdentifier as it
            // stands, and only when there is exactly one package element and the attribute is
            // non-empty.
            elements = opf.GetElements("package");
            if (elements != null && elements.Length == 1)
            {
                string identifier = opf.GetAttribute(elements[0], "unique-identifier");
                if (!string.IsNullOrEmpty(identifier))
                {
                    SetIdentifier(identifier);
                }
            }
        }

        /// <summary>
        /// タイトルと著者はここでは設定しません。
        /// </summary>
        protected override void SetTitleAndAuthor()
        {
            // Do nothing.
        }

        /// <summary>
        /// XHTMLの要素の情報から対応するSMIL解析定義インスタンスを生成して、
        /// 音声を取得する為に必要なファイルパス及びIDを取得して基底クラスの
        /// ブロック要素のURLとSyncIDを設定し、その同期ブロック要素を返却しています。
        /// </summary>
        /// <param name="obj">要素を指定して下さい。</param>
        /// <param name="block">ブロック要素を指定して下さい。</param>
        /// <returns>同期する音声情報が存在する場合はブロック要素、存在しない場合はnullを返却します。</returns>
        protected override BaseElement SetAnchorInfo(object obj, BlockElement block)
        {
            // A string argument is read as a target of the form file#id, with .xhtml appended to
            // the part before the hash; for example ch_0#t0000003 gives path ch_0.xhtml and id
            // t0000003. Any other argument is walked as an element whose children carry href
            // attributes.
            if (obj is string)
            {
                string path =
                    ((string)obj).Split('#').First() + ".xhtml";
                string id = ((string)obj).Split('#').Last();
                if (!string.IsNullOrEmpty(path))
                {
                    // SMILファイルのフルパスを取得します。
                    string fullpath =
                        new Uri(
                            new Uri(this.dom.Path),
                            Path.ChangeExtension(path, "smil"))
                            .LocalPath;

                    // Both the XHTML url and the SMIL path are resolved against dom.Path, so
                    // relative targets are read from the navigation document's folder and the SMIL
                    // file must sit beside its XHTML file with the same base name.
                    block.Url =
                        new Uri(new Uri(dom.Path), path).LocalPath;

                    // SMILファイルを読み込んでいます。
                    this.smil = CreateVelvevioDom(this.TypeName);
                    // IsAnalyze records the load result, but the lookup below still runs on
                    // whatever the SMIL access holds.
                    this.IsAnalyze = this.smil.Load(fullpath);

                    object[] elements = this.smil.GetElements("par");
                    if (elements != null && elements.Count() > 0)
                    {
                        string syncid = string.Empty;
                        if (path.Equals(id))
                        {
                            syncid = this.smil.GetAttribute(
                                       elements[0],
                                       "id");
                            block.SyncID = syncid;
                            return block;
                        }

                        // Text elements are paired with par elements by position, which holds for
                        // files written by CreateSmilDom, where each par has exactly one text
                        // child in document order.
                        object[] textElements =
                            this.smil.GetElements("text");
                        for (int i = 0; i < textElements.Count(); i++) {
                            string src = this.smil.GetAttribute(
                                textElements[i],
                                "src");

                            // Only the fragment after the last hash in src is compared, so the id
                            // must equal the span id written into the generated SMIL.
                            if (src.Split('#').Last() == id)
                            {
                                syncid = this.smil.GetAttribute(
                                    elements[i],
                                    "id");

                                block.SyncID = syncid;
                                return block;
                            }
                        }
                    }
                }
                // When no text element matches, the block comes back with its Url set but its
                // SyncID left as it was.
                return block;
            }

            // 各要素群分繰り返します。
            for (object element = base.dom.GetFirstChildElement(obj);
                 element != null;
                 element = base.dom.GetNextElement(element))
            {
                // ナビ要素のリンク先情報の文書ファイル名を取得しています。
                string path = this.dom.GetAttribute(element, "href").Split('#').First();
                // Without a hash in href, path and fragmentID are the same string, which selects
                // the branch below that takes the first par; for example text/ch_0.xhtml yields
                // the SMIL's first par id, phr00001.
                string fragmentID = this.dom.GetAttribute(element, "href").Split('#').Last();
                    
                // ファイルパスのチェックを行い存在しない場合は、次の要素からの解析を行います。
                if (!string.IsNullOrEmpty(path))
                {
                    // SMILファイルのフルパスを取得します。
                    string fullpath = new Uri(new Uri(this.dom.Path), Path.ChangeExtension(path, "smil")).LocalPath;

                    block.Url = new Uri(new Uri(this.dom.Path), path).LocalPath;

                    // SMILファイルを読み込んでいます。
                    this.smil = CreateVelvevioDom(this.TypeName);
                    this.IsAnalyze = this.smil.Load(fullpath);

                    // 最上位の音声要素順のリンク先の要素を探索してIDを取得しています。
                    object[] elements = this.smil.GetElements("par");
                    // The first child whose SMIL yields a match returns at once; children whose
                    // files have no par or no matching text fall through to the next child.
                    if (elements != null && (0 < elements.Count<object>()))
                    {
                        // 目次の要素を登録しています。
                        string syncid = string.Empty;

                        // XHTMLの目次のリンク情報hrefに#以下の指定がない場合は先頭の要素とする。
                        if (path.Equals(fragmentID))
                        {
                            syncid = this.smil.GetAttribute(elements[0], "id");
                            block.SyncID = syncid;
                            return block;
                        }

                        // As in the string branch, text i is taken to belong to par i.
                        object[] textElements = this.smil.GetElements("text");
                        for (int i = 0; i < textElements.Count<object>(); i++)
                        {
                            if (this.smil.GetAttribute(textElements[i], "src").Split('#').Last() == fragmentID)
                            {
                                // 目次の要素を登録しています。
                                syncid = this.smil.GetAttribute(elements[i], "id");

                                block.SyncID = syncid;
                                block.Url += ".xhtml";
                                return block;
                            }
                        }
                    }
                }
            }
            // Reached when no child produced a SyncID; the block carries the Url of the last child
            // that had a path.
            return block;
        }

        #endregion オーバーライドメソッド群

        #region Xhtml2Epub無視タグ削除(div,span,big,small,ruby,em,font,strike,strong,sub,sup,tt)

        /// <summary>
        /// section直下の各要素の文章を文単位でspanタグに分割しています。
        /// </summary>
        /// <param name="sectionElement">section要素群を指定して下さい。</param>
        protected void AddPhraseToContents(XElement sectionElement)
        {
            // A new TextAccess is built for each section, its separators replaced by
            // SentenceSeparate, and it is closed once all direct children have been processed.
            TextAccess sentenceAccess = new TextAccess();
            sentenceAccess.ClearSentenceSeparate();
            foreach (string keyWord in SentenceSeparate)
            {
                sentenceAccess.AddSentenceSeparate(keyWord);
            }

            //各要素ごとにリスト作り
            List<XElement> list = new List<XElement>();//セクション直下にある要素
            // Direct children are collected first because each one is replaced in the tree while
            // the list is walked, which would cut a live sibling walk short.
            XElement rootElement = (XElement)xhtml.GetFirstChildElement(sectionElement);
            while (rootElement != null)
            {
                list.Add(rootElement);
                rootElement = (XElement)xhtml.GetNextElement(rootElement);
            }

            //一要素ごとに文単位でspanタグ
            Regex pagebreakspanRegex = new Regex("<span[^<]+epub:type=\"pagebreak\"[^<]*>[^<]*</span>", RegexOptions.IgnoreCase);
            Regex pattern = new Regex("^h(1|2|3|4|5|6)$", RegexOptions.IgnoreCase);
            Regex listPattern = new Regex("^(ul|ol|)$", RegexOptions.IgnoreCase);
            Regex rubyReg = new Regex("<RUBY.*?>.+?</RUBY>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // removeXtagReg strips inline formatting tags, span included, but keeps their text. It
            // runs after page breaks are swapped for <pagetemp/>, so those spans survive, and
            // before ruby is swapped for <temp/>, so tags inside ruby are stripped as well.
            Regex removeXtagReg = new Regex("(</?(SPAN|BIG|SMALL|EM|FONT|STRIKE|STRONG|SUB|SUP|TT).*?>)|(</?(I|B|U|S) *>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (XElement element in list)
            {
                // Bare br children of the section are dropped outright instead of being split into
                // spans.
                if (element.Name.LocalName.Equals("br"))
                {
                    element.Remove();
                    continue;
                }
                Match mch = pattern.Match(element.Name.LocalName.ToLower());
                Match listMatch = listPattern.Match(element.Name.LocalName.ToLower());


                // List elements keep only ruby, rt and list tags when unused tags are stripped;
                // every other element keeps the wider set of heading, block, table and inline
                // tags.
                string headerPattern = string.Empty;
                if (listMatch.Success)
                {
                    headerPattern = "^(ruby|rt|ol|ul|li)$";
                }
                else
                {
                    headerPattern = "^(h1|h2|h3|h4|h5|h6|span|ruby|rt|b|i|figure|figcaption|img|table|hr|tr|th|td|div|ol|ul|li|p|br)$";
                }
                //指定した要素以外の削除
                string deleteText = DeleteNotUsedTag(element, headerPattern);
                //<temp/>タグ復元用リスト
                List<string> pageList = new List<string>();
                //ページ挿入タグをダミーのpタグに置換
                deleteText = PageTagReplaceDummyTag(pagebreakspanRegex, deleteText, pageList);
                deleteText = removeXtagReg.Replace(deleteText, string.Empty);
                List<string> rubyList = new List<string>();
                //ルビ挿入タグをダミーのpタグに置換
                deleteText = RubyTagReplaceDummyTag(rubyReg, deleteText, rubyList);
                //<br />を改行に置き換える
                deleteText = deleteText.Replace("<br />", "\r\n");
                //指示した文字列で分割
                string appendText = string.Empty;
                string nonInnerText = string.Empty;
                string tagText = string.Empty;
                // The loop consumes deleteText one text run at a time: an opening tag at the front
                // is copied as it is, the text up to the next tag is wrapped in spans, and that
                // tag is appended after it. For example <p>A。B。</p> becomes
                // <p><span>A。</span><span>B。</span></p> when TextAccess returns A。 and B。 as
                // separate pieces.
                while (deleteText.Length > 0)
                {
                    // A remainder of whitespace alone produces no span and ends the loop.
                    if (string.IsNullOrWhiteSpace(deleteText))
                    {
                        deleteText = string.Empty;
                        break;
                    }
                    // The opening-tag test excludes <temp/> so ruby placeholders stay inside the
                    // text run; <pagetemp/> starts like an opening tag and is copied through as
                    // markup.
                    Match mm = Regex.Match(deleteText, "^<[^/](\".*?\"|'.*?'|[^'\"])+?>", RegexOptions.Singleline);
                    if (mm.Success && !mm.Value.Equals("<temp/>"))
                    {
                        appendText += mm.Value;
                        deleteText = deleteText.Substring(mm.Length);
                    }
                    mm = Regex.Match(deleteText, "<(\".*?\"|'.*?'|[^'\"])+?>", RegexOptions.Singleline);
                    if (mm.Success)
                    {
                        // A ruby placeholder joins the text run together with the text before it
                        // and the loop continues, so a sentence containing ruby is split and
                        // wrapped as one run instead of being cut at the ruby.
                        if (mm.Value.Equals("<temp/>"))
                        {
                            nonInnerText += deleteText.Substring(0, mm.Index + mm.Length);
                            deleteText = deleteText.Substring(mm.Index + mm.Length);
                            continue;
                        }
                        nonInnerText += deleteText.Substring(0, mm.Index);
                        tagText = deleteText.Substring(mm.Index, mm.Length);
                        deleteText = deleteText.Substring(mm.Index + mm.Length);
                    }
                    else
                    {
                        nonInnerText += deleteText;
                        deleteText = string.Empty;
                    }

                    // Headings and lists get their whole run in a single span; other elements are
                    // split by TextAccess, and each non-blank piece becomes its own span.
                    if (!string.IsNullOrWhiteSpace(nonInnerText))
                    {
                        if (mch.Success || listMatch.Success)
                        {
                            appendText += string.Format("<span>{0}</span>", nonInnerText);
                        }
                        else if (sentenceAccess.Load(nonInnerText))
                        {
                            foreach (TextAccess.TextAccessElement textele in sentenceAccess.GetElements(string.Empty))
                            {
                                if (!string.IsNullOrWhiteSpace(textele.Text))
                                {
                                    appendText += string.Format("<span>{0}</span>", textele.Text);
                                }
                            }
                        }
                    }
                    appendText += tagText;

                    nonInnerText = string.Empty;
                    tagText = string.Empty;
                }

                // Page placeholders are restored first, then ruby; each list is consumed in the
                // order its placeholders were made, so the n-th placeholder receives the n-th
                // saved tag.
                string pagesRestored = DummyRplacePageTag(appendText, pageList);

                appendText = DummyRplaceRubyTag(pagesRestored, rubyList);

                if (!string.IsNullOrWhiteSpace(appendText))
                {
                    List<string> spList = new List<string>();
                    // CheckChangedParagraph cuts the rebuilt markup into one string per top-level
                    // element, so when the element's own tag was stripped, its children come back
                    // as several sibling pieces.
                    CheckChangedParagraph(appendText, spList);
                    XElement parentElement = (XElement)xhtml.GetParentElement(element);
                    // Document order is kept in all three cases: at the front the pieces are added
                    // in reverse with AddFirst, at the end they are appended, and in the middle
                    // each piece goes after element.PreviousNode, which after the first insert is
                    // the piece just added.
                    if (element.PreviousNode == null)
                    {
                        parentElement.FirstNode.Remove();
                        foreach (string appdent in Enumerable.Reverse(spList))
                        {
                            XElement addElement = XElement.Parse(appdent);
                            parentElement.AddFirst(addElement);
                        }
                    }
                    else if (element.NextNode == null)
                    {
                        parentElement.LastNode.Remove();
                        foreach (string appdent in spList)
                        {
                            XElement addElement = XElement.Parse(appdent);
                            parentElement.Add(addElement);
                        }
                    }
                    else
                    {
                        foreach (string appdent in spList)
                        {
                            XElement addElement = XElement.Parse(appdent);
                            element.PreviousNode.AddAfterSelf(addElement);
                        }
                        element.NextNode.PreviousNode.Remove();
                    }
                }
            }
            sentenceAccess.Close(false);
        }

        /// <summary>
        /// 置き換えに使われた仮タグを削除し、スキップIDのハッシュテーブルに格納してるidに置き換えてます。
        /// </summary>
        /// <param name="sectionElement">section要素群を指定して下さい。</param>
        protected void ReassignPhraseIDToAllElements(XElement sectionElement)
        {
            // searchid holds an old id only until the span that carried it has been mapped, and is
            // reset afterwards so it cannot carry over to the next span.
            string searchid = string.Empty;
            foreach (XElement element in sectionElement.Descendants())
            {
                if ("SPAN".Equals(element.Name.LocalName.ToUpper()))
                {
                    // Every span in the section, in document order, takes the next number from
                    // phraseID, which CreateSyncFilesAndSplitBySection resets once per run; for
                    // example phraseID 12 gives t0000012, so ids stay unique across all split
                    // files of one run.
                    string newid = string.Format("t{0,0:D7}", phraseID++);
                    foreach (XAttribute xat in element.Attributes())
                    {
                        if ("ID".Equals(xat.Name.LocalName.ToUpper()))
                        {
                            searchid = xat.Value;
                            xat.Remove();
                        }
                    }
                    element.SetAttributeValue("id", newid);
                    if (!string.IsNullOrEmpty(searchid))
                    {
                        // The map runs from new id to old id; CreateSkippableList reads it to find
                        // the page-list entry whose href still names the old id. Spans that had no
                        // id get a new id but no entry.
                        skipIDDictionary.Add(newid, searchid);
                        searchid = string.Empty;
                    }
                }
            }
        }

        #endregion

        #region スキップファイルを作成用メソッド群

        /// <summary>
        /// ナビゲーションの要素群からスキップ可能要素を抽出しています。
        /// </summary>
        /// <param name="navigation">ナビゲーションの要素群を指定して下さい。</param>
        /// <param name="pages">ページの要素群を指定して下さい。</param>
        protected virtual void CreateSkippableList(ref object[] navigation, object[] pages)
        {
            // The navigation array is copied into a list so page entries can be inserted, and the
            // result is written back through the ref parameter.
            List<object> list = navigation.ToList();
            // lastindex only moves forward: for each split file, in creation order, it advances
            // past the first later entry whose markup contains that file's name, and the file's
            // page entries are inserted at that point. Every file name must therefore appear in a
            // later entry, or the index runs past the end of the list.
            int lastindex = 0;

            // 同期データファイルパスのリストを取得します。
            List<string> syncdividfiles = GetTextfilePathList();

            if (syncdividfiles != null)
            {
                // スキップ要素格納用のハッシュテーブルを初期化して入ます。
                if (skipDictionary == null)
                {
                    skipDictionary = new StringDictionary();
                }
                else
                {
                    skipDictionary.Clear();
                }

                // 対応するファイルパス分繰り返します。
                foreach (string fileName in syncdividfiles)
                {
                    // ファイルパスを含むインデックスの次の位置を取得しています。
                    while (!((XElement)list[lastindex]).ToString().Contains(Path.GetFileName(fileName)))
                    {
                        lastindex++;
                    }
                    lastindex++;

                    // XHTMLファイルを読み込んでいます。
                    xhtml = CreateVelvevioDom(TypeName);
                    if (xhtml.Load(fileName))
                    {
                        // Candidate page breaks are the spans whose markup mentions epub:type,
                        // which includes the spans rebuilt by DummyRplacePageTag.
                        IEnumerable<object> epubTypeSpans = xhtml.GetElements("span").Where(el => el.ToString().Contains("epub:type"));

                        // 仮ページ用のspan要素群分繰り返します。
                        foreach (object element in epubTypeSpans)
                        {
                            // 対応するXHTMLファイルパス
                            string relativepath =
                                GetRelativePath(opf.Path, fileName);

                            string elementid = xhtml.GetAttribute(element, "id");
                            // The key is the file path relative to the package file, without its
                            // extension, plus the span id; for example text\ch01_0.xhtml and
                            // t0000005 give text\ch01_0#t0000005. GetRelativePath has already
                            // turned slashes into backslashes.
                            string value = string.Format("{0}#{1}",
                                Path.Combine(Path.GetDirectoryName(relativepath),
                                Path.GetFileNameWithoutExtension(relativepath)),
                                elementid);

                            // Each page break maps to its class attribute, which is normal for
                            // spans written by DummyRplacePageTag.
                            skipDictionary.Add(value, xhtml.GetAttribute(element, "class"));

                            // newid receives the old id that ReassignPhraseIDToAllElements stored
                            // for this span, and the page-list entry is found by an href ending in
                            // that old id.
                            string newid = skipIDDictionary[elementid];
                            string pattern = string.Format("href=\"[^#>]+#{0}\"", newid);
                            XElement pageSource = (XElement)pages.Where(obj => obj is XElement && Regex.IsMatch(obj.ToString(), pattern)).FirstOrDefault();
                            if (pageSource != null)
                            {
                                // 対応するページ群を含む要素です。
                                XElement pagehref = pageSource.Elements().Where(el => el != null &&
                                                                                      !string.IsNullOrEmpty(el.Name.LocalName) &&
                                                                                      el.Name.LocalName.Equals("a")).First();

                                // 該当する要素が存在した場合は続けます。
                                if (pagehref != null)
                                {
                                    // type属性が存在しない場合は、属性を追加します。
                                    if (pagehref.Attributes().Where(at => at != null &&
                                                                          at.Name.LocalName.Equals("type")).Count() <= 0)
                                    {
                                        // A type attribute of pagebreak is added only when the
                                        // link has no attribute named type; an existing one is
                                        // left as it is.
                                        pagehref.SetAttributeValue("type", "pagebreak");
                                    }

                                    pagehref.SetAttributeValue("href", value);
                                    // The href is rewritten to the skip key and the entry is
                                    // inserted after the file's navigation entry; incrementing
                                    // lastindex keeps several page breaks of one file in document
                                    // order.
                                    list.Insert(lastindex++, pageSource);
                                }
                            }
                        }
                    }
                }
            }

            navigation = list.ToArray();
        }

        /// <summary>
        /// ナビゲーションの要素群からスキップ可能要素を抽出しています。
        /// </summary>
        protected override void CreateSkippableList()
        {
            // Without a page-list the skip map is only created or emptied, so no page entries are
            // added and SetNaviElements continues with an empty map.
            if (skipDictionary == null)
            {
                skipDictionary = new StringDictionary();
            }
            else
            {
                skipDictionary.Clear();
            }
        }

        #endregion スキップファイルを作成用メソッド群　

        /// <summary>
        /// 章ごとに分割されたファイルパスのリストを取得します。
        /// </summary>
        protected override List<string> GetTextfilePathList()
        {
            // The list returned is the same instance as syncDividFiles, so callers that change it
            // change the field.
            return syncDividFiles;
        }

        /// <summary>
        /// 改行を含む文章を改行が含まれない単位に分割してconvertTextListに格納する
        /// </summary>
        /// <param name="convertText">変換する文章</param>
        /// <param name="convertTextList">段落区切れを解消した文章のリスト</param>
        private void CheckChangedParagraph(string convertText, List<string> convertTextList)
        {
            // divcount is the nesting depth: an opening tag at depth zero starts a new piece,
            // while deeper tags and closing tags are appended to the last piece. Example:
            // <h1><span>A</span></h1><p>B</p> yields <h1><span>A</span></h1> and <p>B</p>.
            int divcount = 0;
            Regex reg = new Regex("<(\".*?\"|'.*?'|[^'\"])+?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Regex openTagRegex = new Regex("<(\".*?\"|'.*?'|[^'\"/])+?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Regex selfClosingTagRegex = new Regex("<(\".*?\"|'.*?'|[^'\"/])+?/ ?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Regex closeTagRegex = new Regex("< ?/ ?(\".*?\"|'.*?'|[^'\"/])+?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            for (Match mch = reg.Match(convertText); mch.Success; mch = reg.Match(convertText))
            {
                // Opening tags are recognised by having no slash outside quoted attribute values,
                // so self-closing and closing tags fall through to the checks below.
                if (openTagRegex.Match(mch.Value).Success)
                {
                    if (divcount == 0)
                    {
                        if (convertTextList.Count > 0)
                        {
                            convertTextList[convertTextList.Count - 1] += convertText.Substring(0, mch.Index);
                        }
                        convertTextList.Add(convertText.Substring(mch.Index, mch.Length));
                    }
                    else
                    {
                        convertTextList[convertTextList.Count - 1] += convertText.Substring(0, mch.Index + mch.Length);
                    }
                    convertText = convertText.Substring(mch.Index + mch.Length);
                    divcount++;
                }
                else if (selfClosingTagRegex.Match(mch.Value).Success)
                {
                    // A self-closing tag at depth zero becomes a piece of its own but leaves the
                    // depth unchanged.
                    if (divcount == 0)
                    {
                        if (convertTextList.Count > 0)
                        {
                            convertTextList[convertTextList.Count - 1] += convertText.Substring(0, mch.Index);
                        }
                        convertTextList.Add(convertText.Substring(mch.Index, mch.Length));
                    }
                    else
                    {
                        convertTextList[convertTextList.Count - 1] += convertText.Substring(0, mch.Index + mch.Length);
                    }
                    convertText = convertText.Substring(mch.Index + mch.Length);
                }
                else if (closeTagRegex.Match(mch.Value).Success)
                {
                    // Text before a closing tag is appended with it to the current piece.
                    if (convertTextList.Count > 0)
                    {
                        convertTextList[convertTextList.Count - 1] += convertText.Substring(0, mch.Index + mch.Length);
                    }
                    convertText = convertText.Substring(mch.Index + mch.Length);
                    divcount--;
                }
                else
                {
                    // A tag that fits none of the three shapes ends the scan, with all remaining
                    // text going into the last piece.
                    convertTextList[convertTextList.Count - 1] += convertText;
                    convertText = string.Empty;
                }
            }
        }

        /// <summary>
        /// 文章中のダミータグをruby情報の詰まったタグに置き換える
        /// </summary>
        /// <param name="convertText">ダミータグを含む文章</param>
        /// <param name="rubyList">ruby情報の詰まったタグのリスト</param>
        /// <returns>ダミータグが置き換わった文章</returns>
        private string DummyRplaceRubyTag(string convertText, List<string> rubyList)
        {
            // Each pass fills the first <temp/> still present, so saved ruby markup goes back in
            // the order RubyTagReplaceDummyTag removed it.
            foreach (string reppText in rubyList)
            {
                Match mch = Regex.Match(convertText, "<temp/>", RegexOptions.Singleline);
                convertText = convertText.Remove(mch.Index, mch.Length);
                convertText = convertText.Insert(mch.Index, reppText);
            }
            return convertText;
        }

        /// <summary>
        /// 文章中のページを置き換えるダミータグをページ情報の詰まったタグに置き換える
        /// </summary>
        /// <param name="convertText">ダミータグを含む文章</param>
        /// <param name="pageList">ページ情報の詰まったid+内容のリスト</param>
        /// <returns>ダミータグが置き換わった文章</returns>
        private string DummyRplacePageTag(string convertText, List<string> pageList)
        {
            // Each entry has the form id,text as written by PageTagReplaceDummyTag; the span is
            // rebuilt with class normal and its own declaration of the epub prefix, so
            // XElement.Parse in AddPhraseToContents can resolve the prefixed attribute.
            foreach (string reppText in pageList)
            {
                Match mch = Regex.Match(convertText, "<pagetemp/>", RegexOptions.Singleline);
                convertText = convertText.Remove(mch.Index, mch.Length);
                string pagetext = string.Format("<span epub:type=\"pagebreak\" class=\"normal\" id = \"{0}\" xmlns:epub=\"http://www.idpf.org/2007/ops\">{1}</span>",
                    reppText.Split(',')[0], reppText.Split(',')[1]);
                convertText = convertText.Insert(mch.Index, pagetext);
            }
            return convertText;
        }

        /// <summary>
        /// ruby情報の詰まったタグを置き換えるダミータグに置き換える
        /// </summary>
        /// <param name="rubyReg">置き換え対象のRubyタグの正規表現</param>
        /// <param name="elementText">置き換え対象となる文章</param>
        /// <param name="rubyList">置き換えられたruby情報の詰まったタグのリスト</param>
        /// <returns>置き換え文章</returns>
        private string RubyTagReplaceDummyTag(Regex rubyReg, string elementText, List<string> rubyList)
        {
            // The search restarts from the beginning after each swap; this ends because <temp/>
            // does not match the ruby pattern.
            for (Match mch = rubyReg.Match(elementText); mch.Success; mch = rubyReg.Match(elementText))
            {
                rubyList.Add(mch.Value);
                elementText = elementText.Remove(mch.Index, mch.Length);
                elementText = elementText.Insert(mch.Index, "<temp/>");
            }
            return elementText;
        }

        /// <summary>
        /// ページbreak情報の詰まったタグを置き換えるダミータグに置き換える
        /// </summary>
        /// <param name="pageReg">置き換え対象のページタグの正規表現</param>
        /// <param name="elementText">置き換え対象となる文章</param>
        /// <param name="pageList">置き換えられたページ情報のリスト</param>
        /// <returns>置き換え文章</returns>
        private string PageTagReplaceDummyTag(Regex pageReg, string elementText, List<string> pageList)
        {
            // Each page-break span is parsed on its own, and its id attribute is required, since
            // First throws when it is missing.
            for (Match mch = pageReg.Match(elementText); mch.Success; mch = pageReg.Match(elementText))
            {
                XElement xele = XElement.Parse(mch.Value);
                string tempText = xele.Value;
                tempText = tempText.Replace("<br />", string.Empty);
                tempText = tempText.Replace("\r\n", string.Empty);
                tempText = tempText.Replace("\n", string.Empty);
                tempText = tempText.Trim();
                // Line breaks are stripped and the text trimmed; blank text becomes a single space
                // so every entry keeps text after the comma. Example: id p12 with a newline, 12
                // and a newline as text gives p12,12.
                if (string.IsNullOrEmpty(tempText))
                {
                    tempText = " ";
                }
                pageList.Add(xele.Attributes("id").First().Value + "," + tempText);
                elementText = elementText.Remove(mch.Index, mch.Length);
                elementText = elementText.Insert(mch.Index, "<pagetemp/>");
            }
            return elementText;
        }

        /// <summary>
        /// 日時を「YYYY-MM-DD」の書式に変換します。
        /// </summary>
        /// <param name="date">変換元日付文字列を指定して下さい。</param>
        /// <returns>変換後日付文字列</returns>
        private string ConvertDate(string date)
        {
            // Values shorter than ten characters are returned unchanged; longer ones are
            // reformatted as yyyy-MM-dd when DateTime.TryParse accepts them under the current
            // culture, and otherwise cut to their first ten characters.
            string result = date;
            if (date.Length >= "YYYY-MM-DD".Length)
            {
                DateTime temp;
                if (DateTime.TryParse(date, out temp))
                {
                    result = temp.ToString("yyyy-MM-dd");
                }
                else
                {
                    result = date.Substring(0, "YYYY-MM-DD".Length);
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the content behind each toc entry into its own XHTML file. For every li it loads
        /// the target file, picks the section named by the fragment, the first section, or the
        /// whole body when there are none, drops nested sections, wraps sentences in spans,
        /// normalises headings, lists and tables, renumbers span ids, saves the result as name_N
        /// with a SMIL file beside it and points the entry's link at it. Source files are deleted
        /// only after all entries are done.
        /// </summary>
        private object[] CreateSyncFilesAndSplitBySection(object[] navigation)
        {
            int fileCount = 0;

            //フレーズタグのidが０から連番になるようidの先端にtを付ける。
            phraseID = 0;

            // Keyed by the original href, so a source file shared by several entries is recorded
            // and deleted once.
            Dictionary<string, string> deleteFileNameList = new Dictionary<string, string>();
            XNamespace ns = "http://www.w3.org/1999/xhtml";

            skipIDDictionary.Clear();
            // navigation→target→Xhtmlファイル→文に対応したID→フレーズのタグのid
            foreach (object li in navigation)
            {
                //navigationタグの子供要素aを取得（カウント数は1つでないと不正な値）
                object[] navChildAr = dom.GetChildElements(li, "a");

                // Each entry must have exactly one a child; otherwise ArgumentException is thrown,
                // no later entry is processed, and files already saved stay on disk.
                if ((navChildAr == null) || (navChildAr.Count() != 1))
                {
                    //Xhtmlが抜けている。ncxに対して、Xhtmlファイル名が一致していない可能性がある
                    throw new ArgumentException();
                }

                // href is split at the hash: aHref[0] is the file, and aHref[1], when present,
                // names the section to extract.
                string[] aHref = dom.GetAttribute(navChildAr[0], "href").Split('#');
                string aHrefDirectoryPath = Path.GetDirectoryName(aHref[0]);
                
                string aHrefFileNameWithoutExtension = Path.GetFileNameWithoutExtension(aHref[0]);
                string aHrefExtension = Path.GetExtension(aHref[0]);

                //xhtmlの読込処理
                string path = Path.Combine(Path.GetDirectoryName(opf.Path), aHref[0]);
                xhtml = CreateVelvevioDom(TypeName);
                xhtml.Load(path);

                //target(sectionタグ)を指定していない場合
                object[] sectionTagAr = xhtml.GetElements("section");
                object target = null;
                // With no section elements the whole body is moved into a new section.
                // XElement.Add copies elements that already have a parent, so the body keeps its
                // originals and the sibling walk continues from them.
                if (sectionTagAr == null)
                {
                    target = new XElement(ns + "section");
                    XElement[] bodyAr = (XElement[])xhtml.GetElements("body");
                    XElement bodyChild = (XElement)xhtml.GetFirstChildElement(bodyAr[0]);
                    while (bodyChild != null)
                    {
                        ((XElement)target).Add(bodyChild);
                        if (xhtml.GetNextElement(bodyChild) != null)
                        {
                            bodyChild = (XElement)xhtml.GetNextElement(bodyChild);
                        }
                        else
                        {
                            bodyChild = null;
                        }
                    }
                }
                else
                {
                    // Without a fragment the first section is used; with one, the section whose id
                    // equals the fragment, or none if no id matches.
                    if (aHref.Length == 1)
                    {
                        target = sectionTagAr[0];
                    }
                    else
                    {
                        foreach (object section in sectionTagAr)
                        {
                            string elementid = xhtml.GetAttribute(section, "id");
                            if (!string.IsNullOrEmpty(elementid) && elementid.Equals(aHref[1]))
                            {
                                target = section;
                                break;
                            }
                        }
                    }
                }

                #region 目次以下のセクションを削除
                // Nested sections directly under the target are removed so each entry holds only
                // its own content; the next sibling is fetched before removal so the walk is not
                // cut off.
                object element = xhtml.GetFirstChildElement(target);
                while (element != null)
                {
                    string elementName = xhtml.GetName(element);
                    XElement removeEle = null;
                    if ("section".Equals(elementName))
                    {
                        removeEle = ((XElement)element);
                    }
                    element = xhtml.GetNextElement(element);
                    if (removeEle != null)
                    {
                        removeEle.Remove();
                    }
                }
                #endregion 目次以下のセクションを削除
                ((XElement)target).SetAttributeValue("id", "sectionstart");

#region フレーズのidを全部変更する
                // The order matters: spans are created first, SetHeader may add a placeholder
                // heading span, lists and tables are reshaped, and only then are all spans
                // renumbered, so every span that ends up in the file has an id of t plus seven
                // digits.
                AddPhraseToContents((XElement)target);
#endregion フレーズのidを全部変更する

                //見出しとしてspanが存在しない場合、h1タグを挿入する
                target = SetHeader((XElement)target);

                //対応していないタグを変換する
                target = ConvertNotUsedTag((XElement)target);

                //li要素の中のul要素を展開する
                target = RestructureList((XElement)target);

                //フレーズのタグのidの再割り当てを行う。
                ReassignPhraseIDToAllElements((XElement)target);

                //変更前の拡張子を除いたファイル名を取得
                string searchfilename = Path.Combine(aHrefDirectoryPath, aHrefFileNameWithoutExtension);
                //変更後ファイル名を形成する為に、カウントと拡張子を取得
                string division_ = "_";
                // fileCount grows with every entry, so names stay unique even when entries share a
                // source; the fourth entry pointing at text/ch01.xhtml#s2 is saved as ch01_3.xhtml
                // in the text folder.
                string division_num = fileCount++.ToString();
                string division_extension = aHrefExtension;

                //Xhtmlファイルを作成（やり直し）
                XDocument xdoc = new XDocument();
                xdoc.Add(new XDocumentType("html", null, null, null));

                //html要素と属性を作成
                ns = "http://www.w3.org/1999/xhtml";
                XNamespace epub = "http://www.idpf.org/2007/ops";
                // The page is rebuilt from scratch with the epub prefix declared on html, ja as
                // both lang values, and two stylesheet links, horizontal and vertical, in a styles
                // folder beside the file's folder.
                XElement html = new XElement(ns + "html",
                    new XAttribute(XNamespace.Xmlns + "epub", epub.NamespaceName),
                    new XAttribute("lang", "ja"),
                    new XAttribute(XNamespace.Xml + "lang", "ja"));
                xdoc.Add(html);

                XElement head = new XElement(ns + "head");
                XElement meta = new XElement(ns + "meta", new XAttribute("charset", "UTF-8"));
                XElement horizontalLink = new XElement(ns + "link",
                    new XAttribute("rel", "stylesheet"),
                    new XAttribute("href", "../styles/ebook_style_h.css"),
                    new XAttribute("type", "text/css"),
                    new XAttribute("class", "horizontal"),
                    new XAttribute("title", "横組"));
                XElement verticalLink = new XElement(ns + "link",
                    new XAttribute("rel", "stylesheet"),
                    new XAttribute("href", "../styles/ebook_style_v.css"),
                    new XAttribute("type", "text/css"),
                    new XAttribute("class", "vertical"),
                    new XAttribute("title", "縦組"));

                head.Add(meta);
                head.Add(horizontalLink);
                head.Add(verticalLink);
                html.Add(head);

                XElement body = new XElement(ns + "body");
                html.Add(body);

                // Adding target, which still belongs to the loaded document when a section was
                // found, places a copy in the new body.
                body.Add(target);

                //変更後ファイル名
                string change = searchfilename + division_ + division_num + division_extension;

                //保存処理
                path = Path.Combine(Path.GetDirectoryName(opf.Path), change);
                // The output path is checked against the package folder before writing; a path
                // that resolves outside it throws ArgumentException.
                EnsureInsideFolder(Path.GetDirectoryName(opf.Path), path);
                xdoc.Save(path, SaveOptions.None);

                //-------------------------------------------------------smilファイルを生成---------------------------------------------
                CreateSmilDom(path);

                //対応後のナビ要素のリンク先の修正
                ((XElement)navChildAr[0]).SetAttributeValue("href", change);
                //ナビ要素の修正終了

                //削除する元ファイル名を重複なしで登録
                if (!deleteFileNameList.ContainsKey(aHref[0]))
                {
                    // The original file is checked the same way, but resolved against dom.Path,
                    // which is also how it is located when deleted below.
                    EnsureInsideFolder(Path.GetDirectoryName(opf.Path), new Uri(new Uri(this.dom.Path), aHref[0]).LocalPath);
                    deleteFileNameList.Add(aHref[0], aHref[0]);
                }


                //ナビ要素のリンク先の修正の為に同期ファイルのリストを作成して追加
                syncDividFiles.Add(path);
            }

            // Deletion waits until every entry is processed, since a later entry may still load
            // the same source file.
            foreach (string s in deleteFileNameList.Values)
            {
                File.Delete(new Uri(new Uri(this.dom.Path), s).LocalPath);
            }
            return navigation;
        }

        /// <summary>
        /// Throws ArgumentException unless path resolves inside baseFolder. The base gets exactly
        /// one trailing separator, so a sibling folder whose name merely starts with the base name,
        /// such as OEBPS2 for base OEBPS, is rejected. An empty base stands for the current
        /// directory, and the comparison ignores case.
        /// </summary>
        private void EnsureInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Writes a SMIL file next to the given XHTML file with one par per span in document order:
        /// par ids run phr00001, phr00002 and onward, and each text src is the file name, a hash
        /// and the span's id. SetAnchorInfo relies on this order. xhtmlPath must be absolute, as it
        /// is turned into a Uri. Any exception is swallowed and reported only as false, and the
        /// access is closed either way.
        /// </summary>
        private bool CreateSmilDom(string xhtmlPath)
        {
            bool result = false;
            XDocument xdoc = new XDocument();
            string htmlPath = new Uri(xhtmlPath).LocalPath;
            IVelvevioAccess htmlAccess = CreateVelvevioDom(TypeName);

            try
            {
                htmlAccess.Load(htmlPath);
                xdoc.Add(new XDocumentType("xml", null, null, null));
                XElement smil = new XElement("smil");
                XElement body = new XElement("body");
                XElement seq = new XElement("seq");
                smil.Add(body);
                body.Add(seq);

                //設定したxhtmlファイル.span要素群
                object[] spanAr = htmlAccess.GetElements("span");
                int count = 1;
                foreach (object spanTag in spanAr)
                {
                    //各span要素対するidを取得する。
                    string id = (string)((XElement)spanTag).Attribute("id");

                    //xhtmlにidを代入
                    string src = Path.GetFileName(xhtmlPath) + '#' + id;
                    XElement par = new XElement("par",
                        new XAttribute("id", string.Format("phr{0,0:D5}", count++)));
                    XElement text = new XElement("text", new XAttribute("src", src));
                    par.Add(text);
                    seq.Add(par);
                }

                //拡張子だけSMILファイルに
                string smilPath = Path.ChangeExtension(xhtmlPath, "smil");

                xdoc.Add(smil);
                xdoc.Save(smilPath);
                result = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                htmlAccess.Close(false);
            }
            return result;
        }

        /// <summary>
        /// Builds targetpath relative to the file basepath, so files beside the package file get a
        /// bare name and files in subfolders keep their folder; slashes are then turned into
        /// backslashes.
        /// </summary>
        private string GetRelativePath(string basepath, string targetpath)
        {
            Uri baseuri = new Uri(basepath);
            Uri targeturi = new Uri(targetpath);
            Uri reluri = baseuri.MakeRelativeUri(targeturi);
            return reluri.ToString().Replace('/', '\\');
        }

        // <summary>
        // ナビゲーションファイルを整理します。
        // </summary>
        private void ArrangeNavigationFile()
        {
            // Rebuilds the toc nav so every entry points either at a whole file, with id
            // IntegratedSection_ plus the path, or at one section, with id SeparatedSection_ plus
            // path#id. As in SetNaviElements, the last nav of type toc is used and it must exist.
            object[] navs = dom.GetElements("nav");
            XElement toc = null;
            foreach (XElement nav in navs)
            {
                if (dom.GetAttribute(nav, "type")
                    .Equals("toc"))
                {
                    toc = nav;
                }
            }
            object[] liList = toc.Descendants(toc.Name.Namespace + "li").ToArray();
            // Every ol in the old toc gets a tocid numbered in document order, so the outermost
            // list is 1; the new tree reuses these numbers to find the list each rebuilt entry
            // belongs in.
            IEnumerable<XElement> olElement = toc.Descendants(toc.Name.Namespace + "ol");
            int count = 1;
            foreach (XElement element in olElement)
            {
                element.SetAttributeValue("tocid", count++);
            }

            // The new root list takes tocid 1 to stand for the old outermost list; nested lists
            // are added as their parent entries are rebuilt.
            XElement newToc = new XElement(toc.Name.Namespace + "nav");
            newToc.Add(new XElement(toc.Name.Namespace + "ol", new XAttribute("tocid", "1")));

            foreach (object li in liList)
            {
                // The counterpart of this entry's parent list is looked up by tocid; it is created
                // further down when the parent entry itself is rebuilt.
                XElement parent = dom.GetParentElement(li) as XElement;
                XElement checkElement = null;
                foreach (XElement element in newToc.Descendants(toc.Name.Namespace + "ol"))
                {
                    if (dom.GetAttribute(element, "tocid").Equals(dom.GetAttribute(parent, "tocid")))
                    {
                        checkElement = element;
                        break;
                    }
                }


                object[] childAr = dom.GetChildElements(li, "a");

                if ((childAr == null) || (childAr.Count() != 1))
                {
                    //Xhtmlが抜けている。ncxに対して、Xhtmlファイル名が一致していない可能性が
                    throw new ArgumentException();
                }

                string[] href = dom.GetAttribute(childAr[0], "href").Split('#');
                // Hrefs are resolved against the navigation document's folder, and the rebuilt
                // links carry that combined path.
                string path = Path.Combine(Path.GetDirectoryName(dom.Path), href[0]);
                xhtml = CreateVelvevioDom(TypeName);
                xhtml.Load(path);

                //target(sectionタグ)を指定していない場合
                object[] sectionTagAr = xhtml.GetElements("section");
                XElement newLiElement = null;
                // An existing whole-file entry for the same path anywhere in the new tree already
                // covers the file, so any later entry for it is skipped.
                bool hasIntegratedEntry = newToc.Descendants(toc.Name.Namespace + "li").Any(e => ("IntegratedSection_" + path).Equals((string)e.Attribute("id")));
                // Files without sections get a single whole-file entry.
                if (sectionTagAr == null)
                {
                    if (hasIntegratedEntry)
                    {
                        continue;
                    }
                    newLiElement = new XElement(toc.Name.Namespace + "li", new XAttribute("id", "IntegratedSection_" + path));
                    newLiElement.Add(new XElement(toc.Name.Namespace + "a", new XAttribute("href", path), ((XmlAccessByLinq)dom).GetRubyValue(childAr[0])));
                }
                else
                {
                    // A link without a fragment, or a file with fewer than two sections, becomes
                    // one entry: whole-file when there are fewer than two sections, otherwise a
                    // section-style entry that keeps the bare path.
                    if (href.Length == 1 || sectionTagAr.Length < 2)
                    {
                        if (hasIntegratedEntry)
                        {
                            continue;
                        }
                        if (sectionTagAr.Length < 2)
                        {
                            newLiElement = new XElement(toc.Name.Namespace + "li", new XAttribute("id", "IntegratedSection_" + path));
                            newLiElement.Add(new XElement(toc.Name.Namespace + "a", new XAttribute("href", path), ((XmlAccessByLinq)dom).GetRubyValue(childAr[0])));
                        }
                        else
                        {
                            newLiElement = new XElement(toc.Name.Namespace + "li", new XAttribute("id", "SeparatedSection_" + path));
                            newLiElement.Add(new XElement(toc.Name.Namespace + "a", new XAttribute("href", path), ((XmlAccessByLinq)dom).GetRubyValue(childAr[0])));
                        }
                    }
                    else
                    {
                        if (hasIntegratedEntry)
                        {
                            continue;
                        }
                        else
                        {
                            // With a fragment and several sections, a fragment that names a
                            // section gives a section entry such as a.xhtml#s2.
                            bool flag = false;
                            foreach (object target in sectionTagAr)
                            {
                                string elementid = xhtml.GetAttribute(target, "id");
                                if (!string.IsNullOrEmpty(elementid) && elementid.Equals(href[1]))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag)
                            {
                                newLiElement = new XElement(toc.Name.Namespace + "li", new XAttribute("id", "SeparatedSection_" + path + "#" + href[1]));
                                newLiElement.Add(new XElement(toc.Name.Namespace + "a", new XAttribute("href", path + "#" + href[1]), ((XmlAccessByLinq)dom).GetRubyValue(childAr[0])));
                            }
                            else
                            {
                                // A fragment that names no section turns the file into one
                                // whole-file entry, and section entries already added for this
                                // path to the same list are removed first.
                                Regex ExistMacher = new Regex(@"^SeparatedSection_" + Regex.Escape(path) + "#.+?");
                                foreach (XElement checkremoveliElement in dom.GetChildElements(checkElement, "li"))
                                {
                                    if (ExistMacher.Match(dom.GetAttribute(checkremoveliElement, "id")).Success)
                                    {
                                        checkremoveliElement.Remove();
                                    }
                                }
                                newLiElement = new XElement(toc.Name.Namespace + "li", new XAttribute("id", "IntegratedSection_" + path));
                                newLiElement.Add(new XElement(toc.Name.Namespace + "a", new XAttribute("href", path), ((XmlAccessByLinq)dom).GetRubyValue(childAr[0])));

                            }
                        }
                    }
                }

                // checkElement is reused: first the list this entry goes into, then the nested
                // list for its children.
                checkElement.Add(newLiElement);
                checkElement = null;
                // If the old entry has a nested list, its counterpart with the same tocid is found
                // or created under the new entry, ready for the child entries that follow.
                object[] oldOlAr = dom.GetChildElements(li, "ol");
                if (oldOlAr != null && oldOlAr.Length != 0)
                {
                    foreach (XElement element in newToc.Descendants(toc.Name.Namespace + "ol"))
                    {
                        if (dom.GetAttribute(element, "tocid").Equals(dom.GetAttribute(oldOlAr[0], "tocid")))
                        {
                            checkElement = element;
                            break;
                        }
                    }
                    if (checkElement == null)
                    {
                        checkElement = new XElement(toc.Name.Namespace + "ol", new XAttribute("tocid", dom.GetAttribute(oldOlAr[0], "tocid")));
                        newLiElement.Add(checkElement);
                    }
                }
            }

            // The old toc keeps its own element and attributes; only its content is replaced by
            // the new root list.
            toc.RemoveNodes();
            toc.Add(newToc.FirstNode);
        }

        /// <summary>
        /// Returns the element's markup with rp elements removed, every tag whose name fails the
        /// tag pattern stripped while keeping its content, and whitespace between tags removed.
        /// Example with the list pattern: names ul, li, a and span are collected, a and span fail
        /// it, and &lt;/?(a|span).*?&gt; strips those tags. Null input gives an empty string.
        /// </summary>
        private string DeleteNotUsedTag(XElement section, string tag)
        {
            if (section != null)
            {
                // rp要素が存在した場合は削除
                bool changed = true;
                List<string> tempTag = new List<string>();
                // Each pass walks the subtree depth-first from the element itself; the first rp
                // found is removed and the walk starts over, so tempTag may hold repeated names,
                // which Distinct removes later.
                for (; changed; )
                {
                    changed = false;
                    object element = section;
                    for (; element != null;)
                    {
                        // An rp with child elements is replaced by those children in order, using
                        // the same first, last and middle placement as AddPhraseToContents; an rp
                        // without child elements is simply removed. Text directly inside an rp is
                        // not kept either way.
                        if (((XElement)element).Name.LocalName.ToLower().Equals("rp"))
                        {
                            if (((XElement)element).HasElements)
                            {
                                List<XElement> childElement = new List<XElement>();
                                XElement elementChild = (XElement)dom.GetFirstChildElement(element);
                                childElement.Add(elementChild);
                                while (dom.GetNextElement(elementChild) != null)
                                {
                                    childElement.Add((XElement)dom.GetNextElement(elementChild));
                                    elementChild = (XElement)dom.GetNextElement(elementChild);
                                }

                                XElement parentEle = (XElement)dom.GetParentElement(element);
                                if (((XElement)element).PreviousNode == null)
                                {
                                    parentEle.FirstNode.Remove();
                                    foreach (XElement childEle in Enumerable.Reverse(childElement))
                                    {
                                        parentEle.AddFirst(childEle);
                                    }
                                }
                                else if (((XElement)element).NextNode == null)
                                {
                                    parentEle.LastNode.Remove();
                                    foreach (XElement childEle in childElement)
                                    {
                                        parentEle.Add(childEle);
                                    }
                                }
                                else
                                {
                                    foreach (XElement childEle in childElement)
                                    {
                                        ((XElement)element).PreviousNode.AddAfterSelf(childEle);
                                    }
                                    ((XElement)element).NextNode.PreviousNode.Remove();
                                }
                            }
                            else
                            {
                                XElement parentEle = (XElement)dom.GetParentElement(element);
                                if (((XElement)element).PreviousNode == null)
                                {
                                    parentEle.FirstNode.Remove();
                                }
                                else if (((XElement)element).NextNode == null)
                                {
                                    parentEle.LastNode.Remove();
                                }
                                else
                                {
                                    ((XElement)element).PreviousNode.NextNode.Remove();
                                }
                            }
                            element = null;
                            changed = true;
                        }
                        else
                        {
                            // Every other element's lower-cased name is collected as a candidate
                            // for stripping.
                            tempTag.Add(((XElement)element).Name.LocalName.ToLower());
                            if (element.Equals(section))
                            {
                                if (xhtml.GetFirstChildElement(element) == null)
                                {
                                    element = null;
                                }
                                else
                                {
                                    element = xhtml.GetFirstChildElement(element);
                                }
                            }
                            else
                            {
                                if (xhtml.GetFirstChildElement(element) != null)
                                {
                                    element = xhtml.GetFirstChildElement(element);
                                    continue;
                                }
                                // With no child to descend into, the walk climbs until it finds an
                                // ancestor below the root that has a next sibling; the last
                                // element under the root ends the walk with null.
                                while (!((XElement)element).Parent.Equals(section) && xhtml.GetNextElement(element) == null)
                                {
                                    element = xhtml.GetParentElement(element);
                                }
                                if (element != null)
                                {
                                    element = xhtml.GetNextElement(element);
                                }
                            }
                        }
                    }
                }


                IEnumerable<string> stringDist = tempTag.Distinct();
                string appendText = string.Empty;
                Regex xTag = new Regex(tag, RegexOptions.IgnoreCase);
                foreach (string stag in stringDist)
                {
                    if (!xTag.Match(stag).Success)
                    {
                        appendText += string.IsNullOrEmpty(appendText) ? stag : "|" + stag;
                    }
                }

                string xText = section.ToString();
                // Whitespace between tags is removed before stripping, so indentation produced by
                // ToString does not end up in the sentence text.
                Regex removeWhiteSpaceReg = new Regex(">" + @"\s*" + "<");
                xText = removeWhiteSpaceReg.Replace(xText, "><");
                if (!string.IsNullOrEmpty(appendText))
                {
                    // The collected names become one alternation, for example </?(a|span).*?>,
                    // which removes opening and closing tags but leaves the text between them.
                    appendText = "</?(" + appendText + ").*?>";
                    Regex notUseXTag = new Regex(appendText, RegexOptions.IgnoreCase);
                    xText = notUseXTag.Replace(xText, string.Empty);
                }
                // Any rp markup still left is cut out, greedily from the first <rp> to the last
                // </rp> on the same line.
                Regex rubyTagReg = new Regex("<rp>.*</rp>", RegexOptions.IgnoreCase);
                xText = rubyTagReg.Replace(xText, string.Empty);


                return xText;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Makes the section start with a heading and turns other headings into paragraphs. A
        /// section without spans gets an h1 holding a 見出し span. If the first child is not a
        /// heading, a new h1 is put first, taking a leading span, the first span of a leading p, or
        /// else a 見出し span.
        /// </summary>
        private XElement SetHeader(XElement sectionElement)
        {
            XNamespace ns = "http://www.w3.org/1999/xhtml";
            if (sectionElement.Descendants(ns + "span").Count() == 0)
            {
                sectionElement.AddFirst(
                    new XElement(ns + "h1", new XElement(ns + "span", "見出し")));
            }

            // The heading pattern is not anchored, so any lower-cased name containing h1 to h6
            // counts.
            Regex pattern = new Regex("(h1|h2|h3|h4|h5|h6)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            XElement findElement = (XElement)xhtml.GetFirstChildElement(sectionElement);
            if (!pattern.Match(findElement.Name.LocalName.ToLower()).Success)
            {
                XElement newElement = new XElement(ns + "h1");
                bool flg = false;
                if (findElement.Name.LocalName.ToLower().Equals("span"))
                {
                    // Add copies the span because it still has a parent, and Remove then drops the
                    // original, which together amount to a move.
                    newElement.Add(findElement);
                    findElement.Remove();
                    flg = true;
                }
                else if (findElement.Name.LocalName.ToLower().Equals("p") && findElement.HasElements)
                {
                    XElement innerElement = (XElement)xhtml.GetFirstChildElement(findElement);
                    if (innerElement.Name.LocalName.ToLower().Equals("span"))
                    {
                        newElement.Add(innerElement);
                        innerElement.Remove();
                        flg = true;
                    }
                }
                if (!flg)
                {
                    newElement.Add(new XElement(ns + "span","見出し"));
                }
                sectionElement.AddFirst(newElement);
                findElement = newElement;
            }


            // Each pass walks depth-first from the first heading; the first later heading with
            // child elements is replaced by a p holding those children, and the walk restarts.
            // Only a direct child of the section with no element before it keeps its heading, and
            // text nodes directly inside a replaced heading are not carried over.
            bool changed = true;
            for (; changed; )
            {
                changed = false;
                object element = findElement;
                for (; element != null;)
                {
                    // セクション先頭の要素以外の見出しタグをpタグに置き換えます。
                    if (!((XElement)element).Parent.Name.LocalName.ToLower().Equals("section") || xhtml.GetPrevElement(element) != null)
                    {
                        if (pattern.Match(((XElement)element).Name.LocalName.ToLower()).Success && ((XElement)element).HasElements)
                        {
                            XElement parerntEle = new XElement(ns + "p");
                            XElement childEle = (XElement)xhtml.GetFirstChildElement(element);
                            parerntEle.Add(childEle);
                            while (xhtml.GetNextElement(childEle) != null)
                            {
                                childEle = (XElement)xhtml.GetNextElement(childEle);
                                parerntEle.Add(childEle);
                            }

                            ((XElement)element).AddBeforeSelf(parerntEle);
                            ((XElement)element).Remove();

                            changed = true;
                            element = null;
                            break;
                        }
                    }

                    if (xhtml.GetFirstChildElement(element) != null)
                    {
                        element = xhtml.GetFirstChildElement(element);
                        continue;
                    }

                    while (!((XElement)element).Parent.Name.LocalName.ToLower().Equals("section") && xhtml.GetNextElement(element) == null)
                    {
                        element = xhtml.GetParentElement(element);
                    }
                    if (element != null)
                    {
                        element = xhtml.GetNextElement(element);
                    }
                }
            }
            return sectionElement;
        }

        /// <summary>
        /// Rewrites lists and tables: each ol gets a ul with copies of its li placed after it, and
        /// the ol is then removed; each th gets a td after it holding copies of its descendant
        /// elements, and the th is then removed.
        /// </summary>
        private XElement ConvertNotUsedTag(XElement sectionElement)
        {
            XNamespace ns = "http://www.w3.org/1999/xhtml";

            #region ol isn't supported tag -> ul
            // ol要素の後ろに同じli要素を持つul要素を追加し、ol要素を削除しています。
            foreach (XElement ol in sectionElement.Descendants(ns + "ol"))
            {
                XElement ul = new XElement(ns + "ul");
                foreach (XElement li in ol.Elements(ns + "li"))
                {
                    ul.Add(li);
                }
                ol.AddAfterSelf(ul);
            }

            // After an ol is removed the walk resumes from its next sibling, not from the start.
            XElement element = (XElement)xhtml.GetFirstChildElement(sectionElement);
            bool changed = true;
            for (; changed; )
            {
                changed = false;
                for (; element != null;)
                {
                    if (element.Name.LocalName.ToLower().Equals("ol"))
                    {
                        XElement nextElelment = (XElement)xhtml.GetNextElement(element);
                        element.Remove();
                        element = nextElelment;
                        changed = true;
                        break;
                    }
                    else if (xhtml.GetFirstChildElement(element) != null)
                    {
                        element = (XElement)xhtml.GetFirstChildElement(element);
                        continue;
                    }
                    else
                    {
                        while (!element.Parent.Name.LocalName.ToLower().Equals("section") && xhtml.GetNextElement(element) == null)
                        {
                            element = (XElement)xhtml.GetParentElement(element);
                        }
                    }
                    if (element != null)
                    {
                        element = (XElement)xhtml.GetNextElement(element);
                    }
                }
            }
            #endregion ol isn't supported tag -> ul

            #region theadが対応していない th td
            foreach (XElement th in sectionElement.Descendants(ns + "th"))
            {
                XElement td = new XElement(ns + "td");
                foreach (XElement descendant in th.Descendants())
                {
                    td.Add(descendant);
                }
                th.AddAfterSelf(td);
            }

            // After a th is removed the walk restarts from the section's first child.
            element = (XElement)xhtml.GetFirstChildElement(sectionElement);
            bool changedth = true;
            for (; changedth; )
            {
                changedth = false;

                for (; element != null;)
                {
                    if (element.Name.LocalName.ToLower().Equals("th"))
                    {
                        element.Remove();
                        element = (XElement)xhtml.GetFirstChildElement(sectionElement);
                        changedth = true;
                        break;
                    }
                    else if (xhtml.GetFirstChildElement(element) != null)
                    {
                        element = (XElement)xhtml.GetFirstChildElement(element);
                        continue;
                    }
                    else
                    {
                        while (!element.Parent.Name.LocalName.ToLower().Equals("section") && xhtml.GetNextElement(element) == null)
                        {
                            element = (XElement)xhtml.GetParentElement(element);
                        }
                    }
                    if (element != null)
                    {
                        element = (XElement)xhtml.GetNextElement(element);
                    }
                }
            }
            #endregion theadが対応していないthead

            return sectionElement;
        }

        /// <summary>
        /// Flattens nested lists: for an li containing a ul, the first such ul's items are placed
        /// directly after the li and the ul is removed, repeating until no li contains a ul.
        /// Example: A holding a list of B and C becomes the siblings A, B, C.
        /// </summary>
        private XElement RestructureList(XElement sectionElement)
        {
            XNamespace ns = "http://www.w3.org/1999/xhtml";
            bool changed = true;
            for (; changed; )
            {
                changed = false;
                // The li elements are read from the whole loaded document, and the search restarts
                // after each change because the tree has been altered.
                var t = xhtml.GetElements("li");
                if (t != null)
                {
                    foreach (object element in t)
                    {
                        var innerul = ((XElement)element).Descendants(ns + "ul");
                        if (innerul.Count() > 0)
                        {
                            // Items are added in reverse, each directly after the li, so they end
                            // up in their original order; AddAfterSelf copies them, and removing
                            // the ul then removes the originals.
                            foreach (XElement innerli in innerul.First().Elements(ns + "li").Reverse())
                            {
                                ((XElement)element).AddAfterSelf(innerli);
                            }
                            innerul.ToArray()[0].Remove();
                            changed = true;
                        }
                        if (changed)
                        {
                            break;
                        }
                    }
                }
            }

            return sectionElement;
        }
    }
}
