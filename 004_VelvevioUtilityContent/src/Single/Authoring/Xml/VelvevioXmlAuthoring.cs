/*
 * Builds a DAISY3 dtbook XML document in memory with LINQ to XML, one content item per call, and
 * writes it to disk when the project is closed. OpenProject either loads an existing file or
 * creates the stylesheet instructions, doctype, dtbook root, head, book and bodymatter skeleton;
 * SetContentInfo then fills head metadata, but only for a new file. The Add methods share two
 * cursors: lastAddLevel is the level element that receives new blocks, and last is the element
 * most recently recorded. parentInfo, set from outside through SetParent, tells the helpers
 * whether to look for a list, frame or table container. Text goes through ConverTextStyle, which
 * turns HTML inline tags into namespaced sent, span, strong, em, sup and sub markup. OpenProject,
 * CloseProject, SetContentInfo and every Add method hold the write lock of a non-recursive
 * ReaderWriterLockSlim for their whole body, so the protected helpers they call take no lock of
 * their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Single.Authoring.Core;
using Velvevio.Utility.Event;
using HTML2XHTMLLib;
using System.Threading;



namespace Velvevio.Utility.Content.Single.Authoring.Xml
{
    /// <summary>
    /// Xmlオーサリングクラス
    /// </summary>
    public class VelvevioXmlAuthoring : BuildTextAuthoring
    {
        //以下はDaisy3 XML基本構造パラメータ
        #region Daisy3 XML基本構造パラメータ

        /// <summary>
        /// "日本語"選択時のXMLファイル出力情報
        /// </summary>
        protected XDocument xdoc;

        /// <summary>
        /// ロック用オブジェクト
        /// </summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>
        /// DAISY3のXMLに記書される名前空間
        /// </summary>
        protected XNamespace nameSpace;
#endregion

        //以下はDaisy3_2 XML構成要素部状態パラメータ
        #region Daisy3_2 XML構成要素部状態パラメータ

        /// <summary>
        /// dtbookエレメント
        /// </summary>
        protected XElement rootElement;

        /// <summary>
        /// headエレメント
        /// </summary>
        protected XElement headElement;

        /// <summary>
        /// bookエレメント
        /// </summary>
        protected XElement book;

        /// <summary>
        /// bodymatterエレメント
        /// </summary>
        protected XElement bodymatter;

        /// <summary>
        /// 追加するlevelエレメント
        /// </summary>
        protected XElement lastAddLevel;

        /// <summary>
        /// 保存ファイルのパス
        /// </summary>
        protected string xmlPath;

        /// <summary>
        /// 新規にファイルを作成するフラグ
        /// </summary>
        protected bool isFirstSection;

        /// <summary>
        /// DAISY3形式に存在するlevel位置情報フラグ
        /// </summary>
        protected bool isExistLevel;

        /// <summary>
        /// 最後に追加したエレメント
        /// </summary>
        protected XElement last;
        /// <summary>
        /// Container hint that is set only through SetParent. GetFrameElement and GetTableElement
        /// act only when it is named div. GetListElement, AddListElement and GetLastParent act when
        /// it is named list, and GetParagraphElement when it is named p. The Li case of
        /// AddListElement adds straight into it, so it must already point at a list element.
        /// </summary>
        protected XElement parentInfo;


#region TBD fields

        /// <summary>
        /// タグの状態を設定
        /// </summary>
        protected Regex regexStyle;

        /// <summary>
        /// タグの状態を設定
        /// </summary>
        protected Regex regexSpanStyle;

        /// <summary>
        /// DAISY3形式の段落エレメント追加したかのフラグ
        /// </summary>
        protected bool isInsertP;

        /// <summary>
        /// 作表時，tdエレメントを追加されたかのフラグ
        /// </summary>
        private bool isFirstTd;
#endregion


        #endregion

        #region イベント

        /// <summary>
        /// 表のセルに設定するIDを要求するイベント
        /// </summary>
        public event ReturnObjectEventHandler<SimpleEventArgs<string[]>> RequestTableID;

        /// <summary>
        /// 最後のファイルかどうかを判断するイベント
        /// </summary>
        public event ReturnObjectEventHandler<SimpleEventArgs<string>> IsLastHtml;
#endregion


        #region  オーサリング変換情報

        /// <summary>
        /// ユーザー設定情報
        /// </summary>
        public Convert.Core.ConvertInfo Info
        {
            // Read by OpenProject through GetLanguage, and by SetContentInfo, AddSectionElement,
            // AddSkippableElement, ConverTextStyle and GetDirectionAttribute, so it must be
            // assigned before OpenProject. GetLanguage and GetDirectionAttribute also read
            // Info.CntInfo without checking it for null.
            get; 
            set;
        }
#endregion



        /// <summary >
        /// コンストラクター文
        /// </summary>
        public VelvevioXmlAuthoring()
        {
            //Daisy3 XML作成用のリードライターロックオブジェクト
            rwlock = new ReaderWriterLockSlim();

            //新規にファイルを作成するフラグ
            isFirstSection = false;

            //DAISY3形式に存在する階層情報が存在しないフラグ
            isExistLevel = false;

            //タグの一致状態編集用の変数
            regexStyle = new Regex("<(RT|U|B|I|FONT|sup|sub)>", RegexOptions.IgnoreCase);

            //スタイルタグを取得用の変数: spanタグ全体を検知するパターンが使われている
            regexSpanStyle = new Regex("<(SPAN style=\"(.*)\"(.*?)|SPAN class=(.*) (.*?)|SPAN style=\"(.*)\"|SPAN class=(.*))>", RegexOptions.IgnoreCase);
        }

        #region 機能メソッド

        /// <summary >
        /// xmlプロジェクトファイル新規，或いは開く
        /// </summary>
        /// <param name="id">プロジェクトファイル名称</param>
        /// <returns>成功的には「true」，失敗的には「false」を返す</returns>
        public override bool OpenProject(string id)
        {
            // The write lock is taken before the id check. The early false return still passes
            // through finally, so every exit, including an exception from XDocument.Load, releases
            // it.
            this.rwlock.EnterWriteLock();

            try
            {
                //引数に設定したxmlのファイル情報がないの場合
                //falseを返す
                if (string.IsNullOrEmpty(id))
                {
                    // An empty or null id changes nothing: xmlPath, xdoc and both cursors keep
                    // their previous values.
                    return false;
                }

                //後で使用するxmlファイルパスの生成
                //保存ファイルのパス
                this.xmlPath = id;

                //DAISY3形式に存在する階層情報が存在しないフラグ
                this.isExistLevel = false;

                //「変換結果出力用」のDAISY3用XMLオブジェクト初期化
                xdoc = new XDocument();

                //DAISY3XML呼出，作成用のnameSpaceを設定
                nameSpace = "http://www.daisy.org/z3986/2005/dtbook/";

                //DAISY3形式で存在する階層情報
                IEnumerable<XElement> levelElements;

                //選択したフォルダにXMLファイルが存在する場合
                if (File.Exists(xmlPath))
                {
                    //新規にファイルを作成するフラグ: falseに設定する
                    this.isFirstSection = false;

                    //Loadメソッド(xmlファイルのパス[string(xmlPath), xml文書の保存方法([LoadOptions.PreserveWhitespace : 空白を保持))によるファイルの読み込み

                    xdoc = XDocument.Load(xmlPath, LoadOptions.PreserveWhitespace);//データのロード：staticメソッドによるインスタンス生成

                    //先のファイルをロードしたStringを各構成単位に分解
                    foreach (XElement e in xdoc.Descendants())
                    {
                        //DAISY3のXML作成用の構成要素
                        if (e.Name.LocalName.Equals("dtbook"))
                        {
                            //DAISY3形式のドキュメント構造を定義する要素
                            //dtbookエレメント
                            rootElement = e;
                        }
                        else if (e.Name.LocalName.Equals("bodymatter"))
                        {
                            //DAISY3形式の「本文」を記述する要素
                            //bodymatterエレメント

                            bodymatter = e;
                            // For a loaded file both cursors start at bodymatter, so content added
                            // before any section lands directly inside bodymatter unless a level
                            // is found below it.
                            lastAddLevel = e;
                            last = e;

                            //DAISY3形式に定義されるlevel1～level6の要素を取得
                            levelElements = e.Descendants().Where(el => (el.Name.LocalName.Equals("level1") ||  el.Name.LocalName.Equals("level2") || el.Name.LocalName.Equals("level3") || el.Name.LocalName.Equals("level4") || el.Name.LocalName.Equals("level5") || el.Name.LocalName.Equals("level6")));

                            //先の初期化したlevel情報がゼロ（無い）でない場合
                            if (levelElements.Count() > 0)
                            {
                                //データのあるlevelを取得
                                lastAddLevel = levelElements.Last<XElement>();

                                // levelElements is in document order, so the cursor moves to the
                                // level whose start tag comes last; a file ending in level1 >
                                // level2 resumes in that level2. Returning here ends the
                                // descendant walk. rootElement is already set at this point
                                // because dtbook is an ancestor of bodymatter and is visited
                                // first. headElement and book are not reassigned on this path, and
                                // SetContentInfo only uses headElement for new files.
                                return true;
                            }
                        }
                    }

                    // Also returns true when bodymatter has no levelN below it, or when no
                    // bodymatter was found, in which case lastAddLevel and last keep whatever they
                    // held. isFirstSection stays false, so CloseProject takes the re-serialising
                    // save path.
                    return true;
                }


                //選択したフォルダにすでに存在するXMLファイルが存在しない場合，以下の処理に来る
                //または，新規に作成する場合

                //新規にファイルを作成するフラグ
                this.isFirstSection = true;

                //CSS，XSLファイルのパスを取得
                string[] filenames = GetCssFileName();

                //先ほど取得したファイルが空でない場合
                //つまり，関連ファイルがある場合
                if (filenames != null)
                {
                    //CSSファイルのパスがnullでない場合
                    if (!string.IsNullOrEmpty(filenames[0]))
                    {
                        //プロセシングインストラクションのリンクの設定
                        xdoc.Add(new XProcessingInstruction("xml-stylesheet", "href=\"" + filenames[0] + "\" type=\"text/css\" media=\"screen\""));
                    }

                    //XSLファイルのパスがnullでない場合
                    if (!string.IsNullOrEmpty(filenames[1]))
                    {
                        //プロセシングインストラクションのリンクの設定
                        xdoc.Add(new XProcessingInstruction("xml-stylesheet", "href=\"" + filenames[1] + "\" type=\"text/xsl\" media=\"screen\""));
                    }
                }

                //XMLファイルのエントリ定義設定
                xdoc.Add(new XDocumentType("dtbook", "-//NISO//DTD dtbook 2005-3//EN", "dtbook-2005-3.dtd", null));

                //ルートエレメントの設定
                //言語，バージョン (2005-3)を設定
                rootElement = new XElement(nameSpace + "dtbook", new XAttribute(XNamespace.Xml + "lang", GetLanguage()), new XAttribute("version", "2005-3"));

                //「変換結果出力用」のDAISY3用XMLオブジェクトに結果の追加
                xdoc.Add(rootElement);


                //「変換結果出力用」のDAISY3用XMLオブジェクトを初期化
                headElement = new XElement(nameSpace + "head");
                // headElement is kept in a field because SetContentInfo later appends meta
                // children to it, and only while isFirstSection is true.
                rootElement.Add(headElement);

                //DAISYXML形式での本体，文書的な立位置情報

                //「変換結果出力用」のDAISY3用XMLオブジェクトを初期化
                book = new XElement(nameSpace + "book");
                // The resulting shape is dtbook > head, book > bodymatter, with book placed after
                // head under the root.
                rootElement.Add(book);

                //「変換結果出力用」のDAISY3用XMLオブジェクトを初期化
                bodymatter = new XElement(nameSpace + "bodymatter"); 
                // bodymatter is the base that the level walks climb back to; AddSectionElement and
                // AddImageElement stop their parent walk when they reach an element with this
                // local name.
                book.Add(bodymatter);

                //「変換結果出力用」のDAISY3用XMLオブジェクトを初期化
                lastAddLevel = bodymatter;

                //「変換結果出力用」のDAISY3用XMLオブジェクトを初期化
                last = bodymatter;

                // A new project starts with both cursors on the empty bodymatter and isExistLevel
                // false, so the first section or image creates the first level. Text added through
                // GetParagraph before that finds no element in bodymatter and is not written.
                return true;
            }
            finally
            {
                // Runs on every path, including the false return and a failed load, so a failed
                // open never leaves the write lock held.
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Xmlファイルを保存かつ閉じる
        /// </summary>
        /// <returns>成功的には「true」，失敗的には「false」を返す</returns>
        public override bool CloseProject()
        {
            // Same lock as the Add methods, so saving cannot interleave with an Add call running
            // on another thread.
            this.rwlock.EnterWriteLock();

            try
            {
                //「変換結果出力用」のDAISY3用XMLオブジェクトが空でない場合
                if (this.xdoc != null)
                {
                    //最後のファイル判断イベント：trueの場合
                    //最終素材の確認
                    if (IsLastHtml != null && (bool)IsLastHtml(this, new SimpleEventArgs<string>(null)))
                    {
                        //DAISY3形式で最終後，段落エレメントの追加情報
                        if (this.lastAddLevel.Nodes().Count() <= 1)
                        {
                            // Runs only when an IsLastHtml handler reports the last input; its
                            // result is unboxed to bool, so the handler must return a boxed bool.
                            // A level holding one node or none, typically only its heading, gets
                            // an empty p in the level's namespace; for example, a level2 holding
                            // only h2 becomes h2 followed by p. Only the current level is checked.
                            this.lastAddLevel.Add(new XElement(this.lastAddLevel.Name.Namespace + "p"));
                        }
                    }

                    //新規にファイルを作成するフラグがtrueの場合
                    if (this.isFirstSection)
                    {
                        //DAISY3のXMLファイルをローカールフォルダの指定フォルダにセーブ
                        this.xdoc.Save(this.xmlPath, SaveOptions.OmitDuplicateNamespaces);
                    }
                    else
                    {
                        //既存のフォルダを利用する場合

                        //XMLファイルのデータを扱うStringBuilerによるインスタンス生成
                        StringBuilder stringBuilder = new StringBuilder();

                        //XMLファイルのデータを扱うStringBuilerへの自動リリースの設定
                        using (StringWriter stringWriter = new StringWriter(stringBuilder))
                        {
                            //「変換結果出力用」のDAISY3用XMLオブジェクトをデータ文字列に格納
                            this.xdoc.Save(stringWriter, SaveOptions.OmitDuplicateNamespaces);

                            //文章中の改行文字を置換え，DAISY3のXMLオブジェクトを取得／生成
                            XDocument tempDoc = XDocument.Parse(Regex.Replace(stringBuilder.ToString(), @"\r*\n[ ]*", string.Empty), LoadOptions.PreserveWhitespace);

                            //DAISY3のXMLオブジェクトのエンコードタイプをUTF-8に設定
                            tempDoc.Declaration.Encoding = "UTF-8";

                            //DAISY3のXMLデータをファイルのメモリの指定フォルダに保存
                            tempDoc.Save(this.xmlPath, SaveOptions.OmitDuplicateNamespaces);
                        }
                    }

                    //「変換結果出力用」のDAISY3用XMLオブジェクト情報を最後のデータにNullを設定する
                    this.xdoc = null;

                    //DAISY3のXMLファイルの指定フォルダパスをEmpty文を設定する
                    this.xmlPath = string.Empty;

                    // For a new file the tree was saved as it is. For a loaded file it was written
                    // to a string, every line break together with the spaces after it was removed
                    // (so "<p>\n    <sent>" becomes "<p><sent>", and a break inside text
                    // disappears too), and the string was reparsed. It was then saved with its
                    // declaration changed from the UTF-16 that a StringWriter round trip declares
                    // to UTF-8. Afterwards xdoc is null and xmlPath empty, so a second close
                    // returns false.
                    return true;
                }

                // Reached when no document is open, either before OpenProject or after an earlier
                // close; nothing is written.
                return false;
            }
            finally
            {
                //先に入力させた状態と解放状態
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// daisy情報を設定
        /// </summary>
        /// <param name="info"></param>
        /// <returns>bool</returns>
        public override bool SetContentInfo(ContentInfo info)
        {
            // Must follow OpenProject, which sets isFirstSection, rootElement and headElement. For
            // a loaded file nothing is changed, yet true is still returned.
            this.rwlock.EnterWriteLock();

            try
            {
                //新規にファイルを作成する場合
                if (this.isFirstSection)
                {
                    //DAISY3ファイルのhead構造の初期化
                    string[] names = new string[] { "dc:Title", "dtb:uid" };

                    //DAISY3ファイルのmeta情報初期化
                    string[] contents = new string[] { this.Info.ContentTitle, this.Info.ContentID };

                    //DAISY3ファイルのmeta情報への記述作成
                    for (int i = 0; i < names.Length && i < contents.Length; i++)
                    {
                        // names and contents pair up by index, giving meta name="dc:Title" with
                        // Info.ContentTitle and meta name="dtb:uid" with Info.ContentID; the loop
                        // stops at the shorter array. Calling this twice on the same new project
                        // appends a second pair of meta elements.
                        XElement meta = new XElement(rootElement.Name.Namespace + "meta", new XAttribute("name", names[i]), new XAttribute("content", contents[i]));
                        headElement.Add(meta);
                    }

                    //header要素への言語情報の追加
                    if (!string.IsNullOrEmpty(info.Language))
                    {
                        //言語エレメントへの設定
                        rootElement.SetAttributeValue(XNamespace.Xml + "lang", info.Language);
                    }
                }

                // When info.Language was non-empty, it has replaced the xml:lang that OpenProject
                // took from Info.CntInfo through GetLanguage; for example, "ja" becomes "en".
                return true;
            }
            finally
            {
                //先に入力させた状態と解放状態
                this.rwlock.ExitWriteLock();
            }
        }
        #endregion

        /// <summary>
        /// 章をDAISY3XMLファイルに追加する
        /// </summary>
        /// <param name="element"></param>
        /// <param name="textpath"></param>
        /// <param name="textid"></param>
        /// <returns></returns>
        public override bool AddSectionElement(Element.SectionElement element, string textpath, string textid)
        {
            // Writes one section heading. Only a call made while isExistLevel is false creates
            // level elements. isExistLevel is set here and in AddImageElement and is cleared only
            // by OpenProject. Every later call therefore writes its heading into the current
            // lastAddLevel and takes its number from that level's name.
            this.rwlock.EnterWriteLock();

            try
            {
                // level receives the heading; every branch below assigns it, either by reusing
                // lastAddLevel or by creating a new levelN element.
                XElement level = null;
                // lnum ends as the N shared by the level element and its hN heading. When
                // isExistLevel is already true, it is parsed from lastAddLevel's name (level3
                // gives 3), and the heading becomes a further h3 inside that same level.
                // lastAddLevel is a levelN there because only this method and AddImageElement set
                // the flag, and both leave lastAddLevel on a level they created.
                int lnum = 0;

                //lastLevelが存在する場合
                //最終に追加するlevelがある場合
                if (this.isExistLevel)
                {
                    //最終に追加するlevelを設定
                    level = this.lastAddLevel;

                    //levelを指定
                    lnum = int.Parse(this.lastAddLevel.Name.LocalName.Replace("level", string.Empty));
                }
                else //無い場合
                {
                    // Section division (DivisionUnit Section) builds the whole chain of levels
                    // down to element.Level, starting from the bodymatter field. Any other unit
                    // moves one step down from lastAddLevel, or climbs back up, so that the
                    // heading fits into the existing outline.
                    isExistLevel = true;

                    //セクション単位で分割する場合
                    if (this.Info.DivisionUnit == Convert.Core.ConvertInfo.DivTextFile.Section)
                    {
                        //xmlが6階層なのでlevelに生成
                        level = new XElement(rootElement.Name.Namespace + "level" + element.Level.ToString());

                        //DAISY3の文字の記述方向
                        string[] dirattr = this.GetDirectionAttribute();

                        //空白じゃない場合
                        if ((dirattr != null) && (1 <= dirattr.Count()))
                        {
                            //設定
                            level.SetAttributeValue(dirattr[0], dirattr[1]);
                        }

                        //levelが1以上の場合
                        if (1 < element.Level)
                        {
                            //levelの数，levelタグを生成し，一つ階層したに追加
                            for (int i = 1; i < element.Level; i++)
                            {
                                //xmlが6階層なので，生成したlevel丸ごと追加する
                                XElement levelNode = new XElement(rootElement.Name.Namespace + "level" + i.ToString());

                                //DAISY3もbodymatterを親の親と見なす処理いる
                                bodymatter.Add(levelNode);

                                //次のbodymatter位置を指定
                                bodymatter = levelNode;

                                //追加するlevel位置を指定
                                lastAddLevel = levelNode;

                                //直前の追加部分を記録
                                last = levelNode;
                            }
                        }

                        //DAISY3もbodymatterを親の親と見なす処理いる
                        lastAddLevel.Add(level);

                        // Example: element.Level 3 on a fresh project adds level1 and level2 under
                        // bodymatter and then puts level3 into level2, so the heading is h3. Only
                        // level3 carries the dir attribute. The bodymatter field, lastAddLevel and
                        // last then refer to level2 until the next OpenProject. With element.Level
                        // 1, the new level1 goes straight into lastAddLevel, which after a load
                        // may be an existing level rather than bodymatter.
                        lnum = element.Level;
                    }
                    else //DAISY3section–head–level1–level2–level3 
                    {
                        // Outside section division the current depth is read from lastAddLevel's
                        // name, so level2 gives 2. bodymatter, or any other name not starting with
                        // "level", leaves lnum at 0.
                        if (this.lastAddLevel.Name.LocalName.StartsWith("level"))
                        {
                            lnum = int.Parse(this.lastAddLevel.Name.LocalName.Replace("level", string.Empty));
                        }

                        //現在のレベルが章見出しのレベルより小さい場合
                        if (lnum < element.Level)
                        {
                            //追加するlevel位置の指定
                            lnum++;
                            // Descends one level only, however large the gap: from level1, a
                            // section of level 4 gets level2 and h2, and from bodymatter any
                            // positive level gets level1 and h1.
                            level = new XElement(rootElement.Name.Namespace + "level" + lnum.ToString());

                            //DAISY3の文字の記述方向
                            string[] dirattr = this.GetDirectionAttribute();

                            //空白じゃない場合
                            if ((dirattr != null) && 1 <= dirattr.Count())
                            {
                                //文字の記述方向の設定
                                level.SetAttributeValue(dirattr[0], dirattr[1]);
                            }
                            //追加するlevel位置の指定
                            this.lastAddLevel.Add(level);
                        }
                        else
                        {
                            //章見出しのlevelが追加するlevel以上の場合

                            //最終に追加するlevelの子エレメントがあるかどうか
                            IEnumerable<XElement> children = this.lastAddLevel.Elements();

                            //最終に追加するものがlevelであって，子エレメントがない場合
                            if (children == null || children.Count() <= 1)
                            {
                                //空段落を作る
                                this.AddParagraph();
                            }

                            //作業用のXML要素にlevel情報の取得/格納
                            XElement ele = this.lastAddLevel;

                            //指定回数だけ繰返し
                            for (int i = 0; i <= lnum - element.Level; i++)
                            {
                                //levelの親を取得
                                ele = ele.Parent;

                                //bodymatterまで来たら終了
                                if (ele.Name.LocalName.Equals("bodymatter"))
                                {
                                    // The loop runs lnum - element.Level + 1 times, climbing from
                                    // lastAddLevel to the element that should hold a level of the
                                    // new depth, and reaching bodymatter stops it early. Example:
                                    // at level3 with a level 2 section, it runs twice (level3 to
                                    // level2 to level1), so the new level2 becomes a sibling of
                                    // the old one.
                                    break;
                                }
                            }

                            // A section level of 0 or below is treated as 1. Before the climb, a
                            // lastAddLevel holding at most one child element, usually only its
                            // heading, was given an empty p through AddParagraph, which also moved
                            // last to that p.
                            lnum = (0 < element.Level) ? element.Level : 1;
                            level = new XElement(rootElement.Name.Namespace + "level" + lnum.ToString());


                            //DAISY3の文字の記述方向
                            string[] dirattr = this.GetDirectionAttribute();

                            //空白じゃない場合
                            if ((dirattr != null) && 1 <= dirattr.Count())
                            {
                                //文字の記述方向の設定
                                level.SetAttributeValue(dirattr[0], dirattr[1]);
                            }
                            // The new level is attached to the ancestor found by the climb;
                            // lastAddLevel is switched to it only after the heading has been added
                            // below.
                            ele.Add(level);
                        }
                    }
                }


                //見出しエレメントの作成
                XElement h1 = new XElement(rootElement.Name.Namespace + "h" + lnum.ToString());

                //改行を除いた基本文字の取得
                XElement p = ConverTextStyle("sent", element.Value);

                //生成したXMLオブジェクトにID情報の設定
                p.SetAttributeValue("id", textid);

                //生成したXMLオブジェクトにsmilref情報の設定
                p.SetAttributeValue("smilref", textpath);

                //見出しへの文格納
                h1.Add(p);

                //最後に追加する階層に見出しエレメントを格納
                level.Add(h1);

                //最後に追加するものセット
                this.lastAddLevel = level;

                //最後に追加したエレメント
                this.last = h1;

                // The heading holds one sent element from ConverTextStyle, carrying textid as id
                // and textpath as smilref. Because the new level becomes lastAddLevel and the
                // heading becomes last, the blocks that follow go into this level after its
                // heading.
                return true;
            }
            finally
            {
                //先に入力させた状態と解放状態
                this.rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// DAISY3 XMLファイルにページ番号、行番号、注釈テキストを追加
        /// </summary>
        /// <param name="element">指定素材</param>
        /// <param name="textpath">指定素材</param>
        /// <param name="textid">指定素材</param>
        /// <returns></returns>
        public override bool AddSkippableElement(Element.SkippableElement element, string textpath, string textid)
        {
            // The same write lock guards the placement lookups below, which read lastAddLevel and
            // parentInfo.
            this.rwlock.EnterWriteLock();

            try
            {
                //DAISY3形式エレメントの名称情報リスト
                string elementName = string.Empty;
                // Set only for the three page types; it later becomes the page attribute of the
                // pagenum element.
                string page_attr = string.Empty;
                // Set only for Noteref; it later becomes that element's idref attribute.
                string idref = string.Empty;

                //DAISY3エレメント名，属性の追加用のXML格納用
                XElement last_element = null;

                // The switch picks the element name. For LineNumber, Note and Annotation it also
                // builds the finished element now. The other types leave last_element null and get
                // it from ConverTextStyle once the insertion point is known.
                switch (element.Type)
                {
                    //DAISY3：通常のページの場合
                    case Element.ElementType.PageNormal:
                        //DAISY3要素番号
                        elementName = "pagenum";

                        //DAISY3要素番号の情報
                        page_attr = "normal";

                        //DAISY3要素番号のデータに記載されたルビの除去
                        element.Value = this.RemoveRuby(element.Value, Convert.Core.ConvertInfo.RubyOutput.NoRuby);

                        //DAISY3要素番号のデータに記載されたタグの除去
                        element.Value = this.RemoveAllTag(element.Value);

                        // Page numbers are reduced to plain text: the value goes through
                        // RemoveRuby with NoRuby and then RemoveAllTag before ConverTextStyle sees
                        // it. element.Value itself is overwritten. The front and special cases
                        // below do the same and differ only in page_attr.
                        break;
                    //DAISY3：前付の場合
                    case Element.ElementType.PageFront:
                        //DAISY3要素番号
                        elementName = "pagenum";

                        //DAISY3要素番号の情報
                        page_attr = "front";

                        //DAISY3要素番号のデータに記載されたルビの除去
                        element.Value = this.RemoveRuby(element.Value, Convert.Core.ConvertInfo.RubyOutput.NoRuby);

                        //DAISY3要素番号のデータに記載されたタグの除去
                        element.Value = this.RemoveAllTag(element.Value);
                        break;
                    //DAISY3：特殊の場合
                    case Element.ElementType.PageSpecial:
                        //DAISY3要素番号
                        elementName = "pagenum";

                        //DAISY3要素番号の情報
                        page_attr = "special";

                        //DAISY3要素番号のデータに記載されたルビの除去
                        element.Value = this.RemoveRuby(element.Value, Convert.Core.ConvertInfo.RubyOutput.NoRuby);

                        //DAISY3要素番号のデータに記載されたタグの除去
                        element.Value = this.RemoveAllTag(element.Value);
                        break;

                    //DAISY3：行数の場合
                    case Element.ElementType.LineNumber:
                        //DAISY3要素番号
                        elementName = "linenum";

                        //DAISY3要素番号のデータに記載されたルビの除去
                        element.Value = this.RemoveRuby(element.Value, Convert.Core.ConvertInfo.RubyOutput.NoRuby);

                        //DAISY3要素番号のデータに記載されたタグの除去
                        element.Value = this.RemoveAllTag(element.Value);

                        // The line number becomes a linenum element carrying id and smilref,
                        // wrapped in a line element. The shared code below skips id and smilref
                        // for linenum, so the wrapper stays without them.
                        XElement p = this.ConverTextStyle(elementName, element.Value);

                        //DAISY3：行数のXML作成オブジェクトの作成
                        p.SetAttributeValue("id", textid);
                        p.SetAttributeValue("smilref", textpath);
                        last_element = new XElement(rootElement.Name.Namespace + "line");
                        last_element.Add(p);

                        break;

                    //DAISY3：欄外注釈の場合
                    case Element.ElementType.Note:
                        //DAISY3要素番号
                        elementName = "note";

                        //DAISY3欄外注釈エレメントの作成
                        last_element = new XElement(rootElement.Name.Namespace + elementName);

                        //DAISY3欄外注釈エレメントへの段落を格納
                        last_element.Add(this.ConverTextStyle("p", element.Value));
                        // A note keeps its text in a p from ConverTextStyle; id and smilref are
                        // set further down on the note element itself, not on the p. Annotation
                        // below has the same shape.
                        break;

                    //DAISY3：略記説明の場合
                    case Element.ElementType.Annotation:
                        //DAISY3要素番号
                        elementName = "annotation";

                        //DAISY3略記説明エレメントの作成
                        last_element = new XElement(rootElement.Name.Namespace + elementName);

                        //DAISY3略記説明エレメントへの段落を格納
                        last_element.Add(this.ConverTextStyle("p", element.Value));
                        break;

                    //DAISY3：注釈ページへのリンクの場合
                    case Element.ElementType.Noteref:
                        //DAISY3要素番号
                        elementName = "noteref";

                        //DAISY3要素番号のデータに記載されたルビの除去
                        element.Value = this.RemoveRuby(element.Value, Convert.Core.ConvertInfo.RubyOutput.NoRuby);

                        //DAISY3要素番号のデータに記載されたタグの除去
                        element.Value = this.RemoveAllTag(element.Value);

                        //後でつけるリンクタグのidの名称によってURLを設定
                        var textid_int = int.Parse(regexTextFormat.Match(textid).Value) + 1;

                        //DAISY3要素番号のデータに記載されたリンクタグの作成
                        idref = string.Format("#{0}", string.Format(this.Info.FormatTextID, textid_int));

                        // The idref points at the text id that follows this one: the text that
                        // regexTextFormat matches in textid is parsed, incremented, formatted with
                        // Info.FormatTextID and prefixed with "#". Example: if the match is 41,
                        // idref is "#" followed by FormatTextID applied to 42. int.Parse throws
                        // when the match is empty or not a number.
                        break;

                    //DAISY3形式のみに使われる周囲のエレメント名称
                    case Element.ElementType.Prodnote:
                        // Producer notes and sidebars keep the raw value; ConverTextStyle builds
                        // them below, and both also get render="optional".
                        elementName = "prodnote";
                        break;
                    case Element.ElementType.Sidebar:
                        elementName = "sidebar";
                        break;

                    default:
                        // Any other element type adds nothing and returns false; the finally block
                        // still releases the lock.
                        return false;
                }

                //追加先のエレメント
                XElement append_element = null;

                //lastのデータ取得してあり、そのデータがエレメント場合
                if (this.lastAddLevel.LastNode is XElement)
                {

                    //LastNodeの取得
                    XElement lastElement = (XElement)this.lastAddLevel.LastNode;

                    //囲み枠の場合
                    if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Frame)
                    {
                        //枠内の要素の取得
                        append_element = this.GetFrameElement(lastElement);
                    }
                    else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Table)
                    {
                        //tdタグ情報の取得
                        append_element = this.GetTableElement(lastElement);

                        //tdタグがある場合
                        if (append_element != null)
                        {
                            //表のセルにsmilrefを設定
                            lastElement = this.SetTableID(append_element, textpath);
                        }
                    }
                    //DAISY3形式の注釈の場合
                    else if (elementName.Equals("note") || elementName.Equals("annotation") || elementName.Equals("sidebar"))
                    {

                        // For Table items the last cell is the target, and it gets a smilref from
                        // textpath through SetTableID when it has none yet. Notes, annotations and
                        // sidebars are block content, so they go directly into the current level
                        // beside paragraphs rather than inside one.
                        append_element = this.lastAddLevel;

                        //DAISY3形式の参照先，ページ番号，設定された対象の場合
                    }
                    else if (elementName.Equals("noteref") || elementName.Equals("pagenum") || elementName.Equals("prodnote"))
                    {

                        //lastが<p>タグであって、<p>タグの中に何かあるかどうか
                        if (lastElement.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase) && (lastElement.LastNode) != null)
                        {

                            //<p>タグを設定
                            append_element = lastElement;

                        }
                        else
                        {

                            //段落を取得
                            append_element =this.GetParagraph(element, false, false, null);
                        }

                    }
                    else if (elementName.Equals("linenum"))
                    {

                        // Line numbers go into the current level as line elements. For noteref,
                        // pagenum and prodnote, the branch above reuses the last p when it has
                        // content. Otherwise it asks GetParagraph without outer checks, which
                        // reuses an empty last p unless isInsertP is set, and appends a new p in
                        // any other case.
                        append_element = this.lastAddLevel;
                    }
                }

                //DAISY3の周囲エレメントが空の場合
                if (append_element == null)
                {
                    //ページ番号，製作者注の場合
                    if (elementName.Equals("pagenum") || elementName.Equals("prodnote"))
                    {

                        // This fallback runs when no container was found, including when
                        // lastAddLevel is empty or ends in text; page numbers and producer notes
                        // may then stand directly in the level.
                        append_element = this.lastAddLevel;

                        //それ以外（改ページ以外）
                    }
                    else
                    {

                        // Everything else, such as a note in an empty level or a noteref whose
                        // frame was not found, gets a new empty p through AddParagraph.
                        append_element = this.AddParagraph();
                    }
                }

                //追加するエレメントが空の場合
                if (last_element == null)
                {

                    //( 開始・終了タグ情報)を取得
                    last_element = this.ConverTextStyle(elementName, element.Value);
                }

                //linenum以外の場合
                if (!elementName.Equals("linenum"))
                {

                    //id情報の設定()
                    last_element.SetAttributeValue("id", textid);

                    //smilref情報の設定()
                    last_element.SetAttributeValue("smilref", textpath);
                }

                    //改ページ場合の要素（ページ番号）
                if (!string.IsNullOrEmpty(page_attr))
                {
                    // Example: a PageFront item gives pagenum with id, smilref and page="front".
                    last_element.SetAttributeValue("page", page_attr);
                }

                    //DAISY3形式のNoteref要素の場合
                if (!string.IsNullOrEmpty(idref))
                {

                    //idref情報の設定
                    last_element.SetAttributeValue("idref", idref);
                }

                //製作者注，サイドバーの場合
                if (elementName.Equals("prodnote") || elementName.Equals("sidebar"))
                {

                    last_element.SetAttributeValue("render", "optional");

                }


                //作成したエレメントの追加
                append_element.Add(last_element);

                //追加したエレメントのセット
                last = last_element;

                // last now points at the added element (the line wrapper for LineNumber),
                // replacing the p that AddParagraph may have recorded.
                return true;
            }
            finally
            {
                //先に入力させた状態と解放状態
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DAISY3 XMLファイルにテキスト要素を追加
        /// </summary>
        /// <param name="element"></param>
        /// <param name="textpath"></param>
        /// <param name="textid"></param>
        /// <returns></returns>
        public override bool AddBlockElement(Element.BlockElement element, string textpath, string textid)
        {
            // All edits below run under the write lock; GetParagraph and AddParagraph rely on it
            // and take none themselves.
            this.rwlock.EnterWriteLock();

            try
            {
                //追加先の段落を取得
                XElement append_element = this.GetParagraph(element, true, true, textpath);

                // The block text becomes one sent element. Its target comes from GetParagraph with
                // outer checks on: the last li when parentInfo names a list, the inner div of a
                // frame, or the last table cell. A cell also gets a smilref through SetTableID
                // when it has none.
                XElement p = this.ConverTextStyle("sent", element.Value);

                //指定素材idを設定
                p.SetAttributeValue("id", textid);

                p.SetAttributeValue("smilref", textpath);

                // GetParagraph returns null only when lastAddLevel's last node is not an element,
                // for example an empty bodymatter before any section. The sentence is then not
                // written, yet true is still returned.
                if (append_element != null)
                {
                    append_element.Add(p);
                }

                //一つ前の内容とは異なるようにするため
                this.isInsertP = false;

                // Clearing isInsertP lets the next GetParagraph reuse an empty last p again.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// イメージ つまり、画像要素（Img、キャプション）を追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddImageElement(Element.ImageElement element)
        {
            this.rwlock.EnterWriteLock();

            try
            {

                // Container for the image div. It falls back to lastAddLevel when neither branch
                // below finds one.
                XElement append_element = null;

                //Levelを読み込んだか否かのフラグ
                if (!this.isExistLevel)
                {
                    //最終的に追加するlevelを取得
                    XElement ele = this.lastAddLevel;

                    //指定レベル取得
                    int lnum = 1;

                    //level情報が格納されているかどうか
                    if (this.lastAddLevel.Name.LocalName.IndexOf("level") >= 0)
                    {
                        //レベル情報を設置
                        lnum = int.Parse(this.lastAddLevel.Name.LocalName.Replace("level", string.Empty));

                        //指定回数だけの繰返し
                        for (int i = 0; i <= lnum - element.Level; i++)
                        {
                            //親の取得
                            ele = ele.Parent;

                            //bodymatterまで来たら終了
                            if (ele.Name.LocalName.Equals("bodymatter"))
                            {
                                // Climbs lnum - element.Level + 1 parents, stopping at bodymatter.
                                // Example: from level2, an image of level 2 climbs once to level1,
                                // so the new level2 becomes a sibling. When lastAddLevel's name
                                // lacks "level", as with bodymatter, no climb happens and the new
                                // level goes straight into it.
                                break;
                            }
                        }
                    }

                    //空のLevelを作る
                    XElement nextLevel = new XElement(this.rootElement.Name.Namespace + "level" + element.Level.ToString());
                    ele.Add(nextLevel);

                    //Levelを読み込んだか否かのフラグ
                    this.isExistLevel = true;

                    // Like a section, the first image since OpenProject creates a level (here
                    // without heading or dir attribute) and sets isExistLevel. Later sections
                    // therefore become headings inside this level. The image div goes inside a new
                    // empty p that AddParagraph creates in that level.
                    this.lastAddLevel = nextLevel;

                    //空の段落を作る
                    append_element = this.AddParagraph();
                }
                else if (this.lastAddLevel.LastNode is XElement)
                {

                    //lastElementにLastNodeのデータを格納
                    XElement lastElement = (XElement)this.lastAddLevel.LastNode;

                    //囲み枠の場合
                    if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Frame)
                    {
                        //枠内の要素を取得
                        append_element = this.GetFrameElement(lastElement);
                    }
                    else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Table)
                    {

                        //tdタグを取得
                        append_element = this.GetTableElement(lastElement);
                    }
                }

                //append_elementに最終に追加するものを格納
                if (append_element == null)
                {
                    // Reached when isExistLevel was already set but the level is empty, ends in
                    // text, or the frame or table was not found; the div then sits directly in the
                    // level.
                    append_element = this.lastAddLevel;
                }

                //div要素を新規作成
                XElement div = null;

                div = new XElement(rootElement.Name.Namespace + "div");

                //イメージの位置情報が空でないかどうか
                if (!string.IsNullOrEmpty(element.Align))
                {
                    // Align is stored as the div's class through SetElementStyle.
                    this.SetElementStyle(div, element.Align);
                }

                // Optional caption. It is placed before or after img according to IsCaptionUpper,
                // and without Caption no p is written even when CaptionID is set.
                XElement p = null;

                //イメージエレメントのcaption属性値が存在するか否か
                if (!string.IsNullOrEmpty(element.Caption))
                {
                    p = new XElement(rootElement.Name.Namespace + "p", element.Caption);

                    //imgタグのキャプション情報が空でないかどうか
                    if (!string.IsNullOrEmpty(element.CaptionID))
                    {
                        //キャプションのIDの設定
                        p.SetAttributeValue("id", element.CaptionID);
                    }
                }

                //キャプションラベルがイメージの上に表示する場合
                if (p != null && element.IsCaptionUpper)
                {
                    //divエレメントへの格納
                    div.Add(p);
                }

                //imgタグの作成
                XElement img = new XElement(rootElement.Name.Namespace + "img", new XAttribute("src", element.Uri));

                //イメージエレメントのalt属性値が存在するかどうか
                if (!string.IsNullOrEmpty(element.Alt))
                {
                    //imgタグのalt属性値の設定
                    img.SetAttributeValue("alt", element.Alt);

                    //imgタグのalt情報が空でないかどうか
                    if (!string.IsNullOrEmpty(element.AltID))
                    {
                        //imgタグのIDの設定
                        img.SetAttributeValue("id", element.AltID);
                    }
                }
                else
                {
                    //altタグの情報が空の場合
                    //imgタグのalt属性値の設定
                    img.SetAttributeValue("alt", string.Empty);
                }

                //イメージサイズの設定
                this.SetImageSize(element, img);

                //divエレメントへのイメージ格納
                div.Add(img);

                //キャプションがイメージの下に表示する場合
                if (p != null && !element.IsCaptionUpper)
                {
                    //divエレメントへのキャプション格納
                    div.Add(p);
                }

                //最終に追加するものにdivエレメントを格納
                append_element.Add(div);

                //最終にdivエレメントを格納
                this.last = div;

                // Resulting shape: div > [p caption] img [p caption]. img always has an alt
                // attribute, empty when Alt is empty, and has an id only when both Alt and AltID
                // are non-empty; width and height come from SetImageSize. last points at the div.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 表情報追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddTableElement(Element.TableElement element)
        {
            // A table is built over three kinds of calls in order: Table creates the wrapper, Tr
            // appends a row to it, and Td appends a cell to its last row. Tr and Td find the
            // wrapper as lastAddLevel's last node, so it must still be that node when they run.
            this.rwlock.EnterWriteLock();
            try
            {
                // lastElement ends as the wrapper div in every case and becomes last; maxElement
                // is the table element inside it.
                XElement lastElement, maxElement;
                switch (element.Type)
                {
                    //DAISY3においては、テーブル（表情報：Table）の入れ物 
                    case Element.ElementType.Table:
                        // The wrapper div takes the Align text as its class and holds the optional
                        // caption p and the table.
                        lastElement = new XElement(rootElement.Name.Namespace + "div");

                        //表的位置情報の格納
                        if (!string.IsNullOrEmpty(element.Align))
                        {
                            this.SetElementStyle(lastElement, element.Align);
                        }   

                        XElement p = null;

                        //作表のcaption属性のデータが存在するかどうか
                        if (!string.IsNullOrEmpty(element.Caption))
                        {
                            p = new XElement(rootElement.Name.Namespace + "p", element.Caption);

                            //作表のcaption属性のデータにIDを含めたか否か
                            if (!string.IsNullOrEmpty(element.CaptionID))
                            {
                                p.SetAttributeValue("id", element.CaptionID);
                            }
                        }

                        //作表のcaptionが上にあるかどうか
                        if (p != null && element.IsCaptionUpper)
                        {
                            // With the caption above, the table is the wrapper's last child; with
                            // it below, the table is its first child. Tr, Td and GetTableElement
                            // test both positions for this reason.
                            lastElement.Add(p);
                        }

                        //作表のtableタグの挿入
                        maxElement = new XElement(rootElement.Name.Namespace + "table");
                        
                        //tableタグの格納
                        lastElement.Add(maxElement);

                        //作表のcaptionが下にあるかどうか
                        if (p != null && !element.IsCaptionUpper)
                        {
                            lastElement.Add(p);
                        }

                        //作表エレメントの格納
                        this.lastAddLevel.Add(lastElement);

                        //isFirstTdのデータをtrueに設定
                        this.isFirstTd = true;

                        // isFirstTd lets only the first styled cell of this table copy border and
                        // padding onto the table element.
                        break;

                    //DAISY3においては、tr（行）のタグ情報
                    case Element.ElementType.Tr:
                        // The wrapper is taken as the level's last node, as the Table call left
                        // it.
                        lastElement = (XElement)lastAddLevel.LastNode;

                        //lastElementのデータ再確認
                        if (((XElement)lastElement.LastNode).Name.LocalName.Equals("table"))
                        {
                            maxElement = (XElement)lastElement.LastNode;
                        }
                        else
                        {
                            maxElement = (XElement)lastElement.FirstNode;
                        }

                        //trタグをmaxElementに格納
                        maxElement.Add(new XElement(rootElement.Name.Namespace + "tr"));

                        // The new row starts empty; later Td calls fill whichever row was added
                        // last.
                        break;

                    //DAISY3においては、td（列）のタグ情報
                    case Element.ElementType.Td:
                        lastElement = (XElement)lastAddLevel.LastNode;

                        //lastElementのデータ再確認
                        if (((XElement)lastElement.LastNode).Name.LocalName.Equals("table"))
                        {
                            maxElement = (XElement)lastElement.LastNode;
                        }
                        else
                        {
                            maxElement = (XElement)lastElement.FirstNode;
                        }

                        //tdタグの作成
                        XElement td = new XElement(rootElement.Name.Namespace + "td");
                        // GetTableStyle returns element.Align unless overridden. Without style
                        // text the cell gets no class, and isFirstTd stays set for the next cell.
                        if (!string.IsNullOrEmpty(this.GetTableStyle(element)))
                        {
                            string tdstyle = string.Empty;
                            Regex reg = new Regex(@"text-align:(\s*\w*)");
                            Match matchStr = reg.Match(this.GetTableStyle(element));
                            if (matchStr != null && !string.IsNullOrEmpty(matchStr.Value))
                            {
                                // Only the first text-align declaration is kept, so "text-align:
                                // center; border-width: 1px; padding: 2px" yields "text-align:
                                // center;".
                                tdstyle = matchStr.Value + ";";
                            }

                            //style属性値text-indentを含めたかどうか
                            if (this.GetTableStyle(element).Contains("text-indent: 1em"))
                            {
                                //区切りの空白を追加
                                if (!string.IsNullOrEmpty(tdstyle))
                                {
                                    // The indent test is a plain substring match on "text-indent:
                                    // 1em". With the example above plus an indent, the class
                                    // becomes "text-align: center; text-indent: 1em;".
                                    tdstyle += " ";
                                }

                                //text-indentを追加
                                tdstyle += "text-indent: 1em;";
                            }

                            //スタイル文字列がnullか否か
                            if (!string.IsNullOrEmpty(tdstyle))
                            {
                                //スタイルの設定
                                this.SetElementStyle(td, tdstyle);
                            }

                            //trueであることをチェック
                            if (this.isFirstTd)
                            {
                                //boderのデータを格納
                                string dummy = string.Empty;
                                // On the table's first styled cell, the border-width and padding
                                // given in pixels become the table's border and cellpadding
                                // attributes.
                                reg = new Regex(@"border-width:(\s*\w*)px");
                                matchStr = reg.Match(this.GetTableStyle(element));
                                if (matchStr != null && !string.IsNullOrEmpty(matchStr.Value))
                                {
                                    dummy = matchStr.Value;
                                    dummy = dummy.Replace("border-width: ", string.Empty);
                                    dummy = dummy.Replace("px", string.Empty);
                                    // For "border-width: 1px" the match is cut down to "1", giving
                                    // border="1" on the table.
                                    maxElement.SetAttributeValue("border", dummy);
                                }


                                //cellpaddingのデータを格納
                                reg = new Regex(@"padding:(\s*\w*)px");
                                matchStr = reg.Match(this.GetTableStyle(element));
                                if (matchStr != null && !string.IsNullOrEmpty(matchStr.Value))
                                {
                                    dummy = matchStr.Value;
                                    dummy = dummy.Replace("padding: ", string.Empty);
                                    dummy = dummy.Replace("px", string.Empty);
                                    // For "padding: 2px" this gives cellpadding="2"; a style
                                    // without these declarations leaves both attributes unset.
                                    maxElement.SetAttributeValue("cellpadding", dummy);
                                }
                            }

                            //isFirstTdのデータをfalseに設定
                            this.isFirstTd = false;
                        }

                        //colspanの設定
                        if (!string.IsNullOrEmpty(element.Colspan))
                        {
                            td.SetAttributeValue("colspan", element.Colspan);
                        }

                        //rowspanの設定
                        if (!string.IsNullOrEmpty(element.Rowspan))
                        {
                            td.SetAttributeValue("rowspan", element.Rowspan);
                        }

                        //tdタグを最後の行に格納
                        ((XElement)maxElement.LastNode).Add(td);

                        // The cell goes into the last row of the table, so a Tr call must come
                        // first; with no row, the last-node lookup yields null.
                        break;

                    default:
                        // Types other than Table, Tr and Td return false without changing last.
                        return false;
                }                

                //最終に追加するものにlastElementの格納
                last = lastElement;

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 囲み点線枠部分の追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddFrameElement(Element.FrameElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // A frame is two nested divs. The outer one takes Align as its class and sits in
                // the level; the inner one takes the border style and is what GetFrameElement
                // later returns as the place for framed content.
                XElement lastElement = new XElement(rootElement.Name.Namespace + "div");

                if (!string.IsNullOrEmpty(element.Align))
                {
                    this.SetElementStyle(lastElement, element.Align);
                }

                //囲み点線boderに新規作成したdivタグの作成
                XElement div = new XElement(rootElement.Name.Namespace + "div");

                //囲み点線boderの枠線が空でないかどうか
                if (!string.IsNullOrEmpty(element.Border))
                {
                    //枠線色の文字列から調整
                    if (element.Border.Contains("border-color: rgb(0,0,0);"))
                    {
                        // Black border colour is dropped from the style text, so "border-style:
                        // dotted; border-color: rgb(0,0,0);" becomes "border-style: dotted;".
                        // element.Border itself is changed, and only this exact spelling without
                        // spaces inside rgb is matched.
                        element.Border = element.Border.Replace("border-color: rgb(0,0,0);", string.Empty).Trim();
                    }
                    this.SetElementStyle(div, element.Border);
                }
                lastElement.Add(div);

                //最終に追加するものに囲み点線枠部分の追加・格納
                this.lastAddLevel.Add(lastElement);

                //最終に枠を格納
                this.last = lastElement;

                // The frame is added to lastAddLevel in every case, never nested in a list, frame
                // or table; last is the outer div.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// DAISY3形式の段落区切りを追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddBoundaryElement(Element.BoundaryElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // The separator goes into the inner frame div or the last table cell when the item
                // is inside one and the level's last node is that container; otherwise it goes
                // into the level.
                XElement append_element = null;

                //最後のノードがエレメントの場合
                if (this.lastAddLevel.LastNode is XElement)
                {
                    XElement locElement = (XElement)this.lastAddLevel.LastNode;

                    //外側がFrame場合
                    if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Frame)
                    {
                        append_element = this.GetFrameElement(locElement);
                    }
                    //外側がtable場合
                    else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Table)
                    {
                        append_element = this.GetTableElement(locElement);
                    }
                }

                //追加先がnullの場合
                if (append_element == null)
                {
                    //最終に追加するlevelをセット
                    append_element = this.lastAddLevel;
                }

                //divエレメントの新規作成
                XElement div = new XElement(nameSpace + "div");

                //位置情報がある場合
                if (!string.IsNullOrEmpty(element.Align))
                {
                    this.SetElementStyle(div, element.Align);
                }

                //段落区切りを追加
                this.SetHrElement(div);
                
                //親エレメントの格納
                append_element.Add(div);

                //最後に作ったXML要素
                this.last = div;

                // Result: a div with Align as its class, holding the p class="hr" from
                // SetHrElement; last points at the div.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DAISY3形式での箇条書きの追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddListElement(Element.ListElement element)
        {
            // List and Li calls work together with SetParent: List creates a list element, and Li
            // adds an li to parentInfo, which the caller must already have set to that list.
            this.rwlock.EnterWriteLock();
            try
            {
                XElement lastElement = null;

                switch (element.Type)
                {
                    //リストの場合
                    case Element.ElementType.List:
                        XElement lastElementWrap = null;

                        //最後のノードがエレメントの場合
                        if (this.lastAddLevel.LastNode is XElement)
                        {
                            XElement locElement = (XElement)this.lastAddLevel.LastNode;

                            //親がリストの場合
                            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals(this.GetListElementName(), StringComparison.OrdinalIgnoreCase))
                            {
                                // A list started while parentInfo is a list nests directly inside
                                // that list element, not inside its last li. This check only runs
                                // when the level's last node is an element; otherwise the list
                                // goes into the level.
                                lastElementWrap = this.parentInfo;

                                //外側がFrame場合
                            }
                            else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Frame)
                            {

                                lastElementWrap = this.GetFrameElement(locElement);

                                //外側がtable場合
                            }
                            else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Table)
                            {

                                lastElementWrap = this.GetTableElement(locElement);
                            }
                        }

                        //lastElementWrapが空の場合
                        if (lastElementWrap == null)
                        {
                            //lastのデータ格納
                            lastElementWrap = this.lastAddLevel;
                        }

                        //DAISY3の新規リストの作成
                        lastElement = new XElement(rootElement.Name.Namespace + this.GetListElementName());

                        //リストの種類を設定
                        lastElement.SetAttributeValue("type", this.GetListAttributeValue());

                        //リストを格納
                        lastElementWrap.Add(lastElement);

                        // The defaults give list type="ul"; GetListElementName and
                        // GetListAttributeValue can change both.
                        break;
                    //DAISY3(liは文字の入れ物)の場合
                    case Element.ElementType.Li:
                        //親のリスト
                        lastElement = this.parentInfo;

                        //liエレメントの新規作成
                        lastElement.Add(new XElement(rootElement.Name.Namespace + "li"));

                        // The li starts empty. Text reaches it later through GetParagraph, whose
                        // GetListElement returns parentInfo's last child. last is set to the list,
                        // not to the li.
                        break;
                    default:
                        return false;
                }

                //最後に追加したエレメントを格納
                this.last = lastElement;

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DAISY3形式改行追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddBrElement(Element.BrElement element)
        {
            this.rwlock.EnterWriteLock();

            try
            {
                // contentElement is where the new node goes and append_element is the node itself.
                // Both stay null, and nothing is added, when lastAddLevel's last node is not an
                // element.
                XElement contentElement = null;
                XElement append_element = null;

                //最後のノードがエレメントの場合
                if (this.lastAddLevel.LastNode is XElement)
                {
                    XElement locElement = (XElement)this.lastAddLevel.LastNode;

                    //回り込み解除の指定がある場合
                    if (!string.IsNullOrEmpty(element.Clear))
                    {
                        //外側がFrame場合
                        if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Frame)
                        {
                            //フレームの取得
                            contentElement = GetFrameElement(locElement);
                        }
                        //要素が作表部分の場合
                        else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Table)
                        {
                            //tableの取得
                            contentElement = GetTableElement(locElement);
                        }
                        else
                        {
                            // A clear request outside any frame or table puts a br class="all"
                            // into the level's last element, such as the current p.
                            contentElement = locElement;
                        }

                        // Without a frame or table found, the br goes into the level's last
                        // element, as a clear request outside them does.
                        if (contentElement == null)
                        {
                            contentElement = locElement;
                        }

                        //回り込み解除のbrの作成
                        append_element = CreateBrFloatClearElement(element.Clear);
                    }
                    else
                    {
                        //外側がFrame場合
                        if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Frame)
                        {
                            //囲み点線のFrameElementを取得
                            contentElement = GetFrameElement(locElement);

                            //改行タグ挿入
                            append_element = new XElement(rootElement.Name.Namespace + "br");

                            //TableElementを取得する場合
                        }
                        else if (element.OuterElement == Velvevio.Utility.Content.Element.ElementType.Table)
                        {
                            contentElement = GetTableElement(locElement);

                            //改行タグ挿入
                            append_element = new XElement(rootElement.Name.Namespace + "br");
                        }

                        //上記のFrameとtableがない場合
                        if (contentElement == null)
                        {
                            //段落の外の改行の場合
                            if (element.IsOutParagraph)
                            {
                                //空の段落を作る
                                append_element = new XElement(rootElement.Name.Namespace + "p");
                                // A break outside a paragraph adds an empty p to the level instead
                                // of a br. It is added without AddParagraph, so last does not
                                // change.
                                contentElement = this.lastAddLevel;
                                // isInsertP keeps this empty p from being reused: the next
                                // GetParagraph appends a fresh p for the following text, so this
                                // one stays empty.
                                this.isInsertP = true;
                            }
                            else
                            {
                                //改行挿入
                                append_element = new XElement(rootElement.Name.Namespace + "br");

                                // A break inside a paragraph goes into the level's last element,
                                // such as the current p.
                                contentElement = locElement;
                            }
                        }   

                    }

                    //追加するエレメントがある場合
                    if (append_element != null)
                    {
                        contentElement.Add(append_element);
                    }

                }

                // Returns true even when nothing was added.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary >
        /// 段落追加
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool AddPElement(Element.PtagElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {

                XElement append_element = null;

                //最後のノードがエレメントの場合
                if (this.lastAddLevel.LastNode is XElement)
                {
                    // A new p is added only when the level already ends in an element. On an empty
                    // level, or one ending in text, the call changes nothing and still returns
                    // true.
                    append_element = AddParagraph();

                    //String.Emptyでないか
                    if (!string.IsNullOrEmpty(element.Arrange))
                    {
                        // Arrange becomes the new p's class through SetElementStyle.
                        this.SetElementStyle(append_element, element.Arrange);
                    }
                }
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// XhtmlにTextElementを追加
        /// </summary>
        /// <param name="element">Html解析によって検知したテキスト要素</param>
        /// <returns>成功的には「true」，失敗的には「false」を返す</returns>
        public override bool AddTextElement(Element.TextElement element)
        {
            this.rwlock.EnterWriteLock();

            try
            {
                // Same path as AddBlockElement, except that id and smilref come from the element
                // itself (TextID and Url), and Url is also what SetTableID receives for table
                // cells.
                XElement append_element = this.GetParagraph(element, true, true, element.Url);

                if (append_element != null)
                {
                    // The element must be a TextEXElement; otherwise the cast throws
                    // InvalidCastException.
                    XElement p = this.ConverTextStyle("sent", ((Element.TextEXElement)element).Value);
                    p.SetAttributeValue("id", element.TextID);
                    p.SetAttributeValue("smilref", element.Url);

                    append_element.Add(p);
                }

                this.isInsertP = false;

                return true;
            }
            finally
            {
                //先に入力させた状態と解放状態
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns the element the last Add call recorded, without taking the lock and without side
        /// effects.
        /// </summary>
        public XElement GetLastNavi()
        {
            return this.last;
        }

        /// <summary >
        /// 最終追加XML情報の親を取得
        /// </summary>
        /// <returns></returns>
        public virtual XElement GetLastParent()
        {
            // Picks the container the caller should treat as the parent next, based on the kind of
            // element last recorded. Unlike GetLastNavi it can move last: when last is a list, the
            // list is returned and last steps to its parent, so a second call starts from there.
            XElement result;
            if (this.last != null && this.last.Name.LocalName.Equals("list", StringComparison.OrdinalIgnoreCase))
            {
                result = this.last;
                this.last = result.Parent;
            }
            //親がリストであって、最後がtdの場合
            else if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("list", StringComparison.OrdinalIgnoreCase) && this.last != null && this.last.Name.LocalName.ToLower().Equals("td"))
            {
                // With parentInfo a list and last a td, the walk climbs to the nearest div
                // ancestor, which for a cell built by AddTableElement is the table's wrapper div.
                result = this.last;
                while (!result.Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase))
                {
                    result = result.Parent;
                }
            }
            //親がリストであって、最後が囲み点線枠部分の場合
            else if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("list", StringComparison.OrdinalIgnoreCase) && this.last != null && this.last.Name.LocalName.ToLower().Equals("div") && this.last.FirstAttribute != null && this.last.FirstAttribute.Value.ToLower().Contains("border-"))
            {
                // A div whose first attribute value contains "border-" is treated as a frame
                // inside a list, and its parent is returned.
                result = this.last;
                result = result.Parent;
            }
            else
            {
                // In every other case the current level is the parent.
                result = this.lastAddLevel;
            }            
            return result;
        }

        /// <summary>
        /// Stores parentInfo without taking the lock; callers set it before the Add calls whose
        /// container lookup depends on it.
        /// </summary>
        public void SetParent(XElement parent)
        {
            this.parentInfo = parent;
        }

        /// <summary >
        /// 要素のスタイルを設定する
        /// </summary>
        /// <param name="element">XML形式の要素情報</param>
        /// <param name="style">スタイル</param>
        protected virtual void SetElementStyle(XElement element, string style)
        {
            // The style text becomes the class attribute unchanged, so "text-align: center;" is
            // stored as class="text-align: center;"; subclasses can map it differently.
            element.SetAttributeValue("class", style);
        }

        /// <summary>
        /// Hr要素をDivに設定
        /// </summary>
        /// <param name="div">Div要素</param>
        protected virtual void SetHrElement(XElement div)
        {
            //HR要素Element作成
            XElement hrElement = new XElement(rootElement.Name.Namespace + "p", new XAttribute("class", "hr"));
            // The separator is a p with class hr inside the div.
            div.Add(hrElement);
        }

        /// <summary>
        /// 回り込み解除のbrを生成
        /// </summary>
        /// <param name="clear">回り込み解除の指定</param>
        /// <returns>要素のElement情報</returns>
        protected virtual XElement CreateBrFloatClearElement(string clear)
        {
            return new XElement(rootElement.Name.Namespace + "br", new XAttribute("class", "all"));
        }

        /// <summary >
        /// Daisy3タグのリスト情報を返す
        /// </summary>
        /// <returns></returns>
        protected virtual string GetListElementName()
        {
            return "list";
        }

        /// <summary >
        /// Daisy3属性の情報を返す
        /// </summary>
        /// <returns></returns>
        protected virtual string GetListAttributeValue()
        {
            return "ul";
        }

        /// <summary >
        /// DAISY3形式のテーブルを取得
        /// </summary>
        /// <param name="lastElement">返戻Element</param>
        /// <returns></returns>
        protected XElement GetTableElement(XElement lastElement)
        {
            // Finds the last cell of the table held by lastElement, which is expected to be a
            // table wrapper div. It only looks when parentInfo is a div, and it checks for the
            // table as the wrapper's last child and then as its first, matching the two caption
            // placements.
            XElement parent = null;
            XElement result = null;
                //親がDiv場合
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase) && ((XElement)lastElement.LastNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
            {
                parent = (XElement)lastElement.LastNode;
            }
            else if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase) && ((XElement)lastElement.FirstNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
            {
                parent = (XElement)lastElement.FirstNode;
            }
            
            if (parent != null)
            {
                //最後の行の最後のtd
                result = (XElement)((XElement)parent.LastNode).LastNode;
            }
            // Returns the last td of the last tr, or null when parentInfo is not a div or no table
            // is found. The casts assume lastElement's first and last nodes are elements.
            return result;
        }

        #region Xhtml構成単位抜出

        /// <summary >
        /// DAISY3形式のFrameを取得
        /// </summary>
        /// <param name="lastElement"></param>
        /// <returns></returns>
        protected XElement GetFrameElement(XElement lastElement)
        {

            // Treats lastElement as a frame when parentInfo is a div and lastElement's first child
            // is a div. It then returns lastElement's last child, which for a frame from
            // AddFrameElement is the inner bordered div; otherwise it returns null.
            XElement parent = null;
            XElement result = null;

            //親がDiv場合
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase) && ((XElement)lastElement.FirstNode).Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase))
            {
                parent = lastElement;
            }

            if (parent != null)
            {
                result = (XElement)parent.LastNode;
            }

            return result;
        }

        /// <summary >
        /// DAISY3形式のリストを取得
        /// </summary>
        /// <param name="lastElement"></param>
        /// <returns></returns>
        protected virtual XElement GetListElement(XElement lastElement)
        {
            // When parentInfo is a list, returns its last child, which is the li most recently
            // added by AddListElement. Returns null otherwise, or when the list is still empty.
            XElement parent = null;
            XElement result = null;
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("list", StringComparison.OrdinalIgnoreCase))
            {
                parent = this.parentInfo;
            }

            if (parent != null)
            {
                result = (XElement)parent.LastNode;
            }

            return result;
        }

        /// <summary >
        /// DAISY3形式の段落を取得
        /// </summary>
        /// <param name="lastElement"></param>
        /// <returns></returns>
        protected XElement GetParagraphElement(XElement lastElement)
        {
            // Returns lastElement itself when parentInfo is a p, otherwise null.
            XElement parent = null;

            //親がp場合
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase))
            {
                parent = lastElement;
            }
            return parent;

        }

        /// <summary >
        /// DAISY3形式の段落追加
        /// </summary>
        /// <returns></returns>
        protected XElement AddParagraph()
        {
            // Appends an empty p to lastAddLevel and makes it last. It takes no lock because every
            // caller already holds the write lock, and that lock does not allow recursion.
            XElement result = new XElement(rootElement.Name.Namespace + "p");
            this.lastAddLevel.Add(result);
            this.last = result;
            // Clearing isInsertP lets GetParagraph reuse this p while it is still empty.
            this.isInsertP = false;
            return result;
        }

#endregion

        #region Bodymatter構成単位抜出

        /// <summary >
        /// DAISY3形式の追加先の段落を返す
        /// </summary>
        /// <param name="element"></param>
        /// <param name="isCheckOuterElement"></param>
        /// <param name="isSetTableID"></param>
        /// <param name="textpath"></param>
        /// <returns></returns>
        protected virtual XElement GetParagraph(Element.BaseElement element, bool isCheckOuterElement, bool isSetTableID, string textpath)
        {
            // Chooses where a sentence goes by looking at lastAddLevel's last node. With
            // isCheckOuterElement, list, frame or table items go into the last li, the inner frame
            // div or the last cell. Otherwise, or when that lookup fails, the last p is reused
            // when it has content or when isInsertP is false, and a new p is appended in any other
            // case.
            XElement result = null;

            //最終に追加するデータがエレメントの場合
            if (this.lastAddLevel.LastNode is XElement)
            {

                //LastNodeの取得
                XElement lastElement = (XElement)this.lastAddLevel.LastNode;

                //外側の要素を確認する場合
                if (isCheckOuterElement)
                {
                    //リスト場合
                    if (element.OuterElement == Element.ElementType.List)
                    {
                        result = this.GetListElement(lastElement);
                        //囲み点線枠場合
                    }
                    else if (element.OuterElement == Element.ElementType.Frame)
                    {
                        result = this.GetFrameElement(lastElement);
                        //作表場合
                    }
                    else if (element.OuterElement == Element.ElementType.Table)
                    {
                        result = this.GetTableElement(lastElement);

                        //作表のセルが存在する場合
                        if (result != null)
                        {
                            //isSetTableIDのフラグ
                            if (isSetTableID)
                            {
                                // With isSetTableID, the cell gets a smilref built from textpath
                                // through SetTableID when it has none yet.
                                lastElement = this.SetTableID(result, textpath);
                            }
                        }
                    }
                }

                //追加先が未決定の場合
                if (result == null)
                {

                    //中身のある<p>タグならば
                    if (lastElement.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase) && lastElement.LastNode != null)
                    {
                        //<p>タグを格納
                        result = lastElement;

                        //段落挿入フラグがない場合
                    }
                    else if (lastElement.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase) && !this.isInsertP)
                    {
                        //<p>タグを格納
                        result = lastElement;
                    }
                    else
                    {

                        //<p>タグを作成
                        result = this.AddParagraph();
                    }
                }
            }
            // null exactly when lastAddLevel has no last node or its last node is text.
            return result;
        }

        /// <summary>
        /// 言語と開始/終了タグ段落XMLファイルの作成
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="elementValue"></param>
        /// <returns></returns>
        protected XElement ConverTextStyle(string elementName, string elementValue)
        {
            // Turns one HTML-like text value into a namespaced element named elementName. Spans
            // are first normalised through XHTML conversion, then ruby output is applied. A value
            // that still contains inline style tags is then parsed and its tags mapped to DAISY
            // markup; without such tags, all tags are removed. Only XmlException is caught; any
            // other exception reaches the caller.
            try
            {
                //elementValueがnullの場合
                if (string.IsNullOrEmpty(elementValue))
                {
                    // Null and empty values both give an element with empty content.
                    elementValue = string.Empty;
                }

                //classリストの初期化
                List<string> styledluelist = new List<string>();

                //colorリストの初期化
                List<string> colorvaluelist = new List<string>();

                //elementValueの「spanタグ付きの情報」が包含の場合
                if (this.regexSpanStyle.IsMatch(elementValue))
                {
                    // Reached when the value holds a SPAN opening tag with a style or class
                    // attribute. The text is converted to XHTML, the XHTML namespace declaration
                    // is removed so names stay unqualified, and the result is wrapped in a span so
                    // it parses as one element.
                    string xhtml = string.Empty;

                    //HTML形式からXHTML形式に変換
                    xhtml = new XHTMLUtilities().convertToXHTML(elementValue);


                    //xmlns属性値を除去
                    xhtml = xhtml.Replace("xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty);

                    //不完全なコード除去
                    IncompatibleCode.RemoveCode(ref xhtml);

                    //spanでかぶせたxmlを解析
                    XElement element = XElement.Parse(string.Format(@"<{0}>{1}</{0}>", "span", xhtml), LoadOptions.PreserveWhitespace);


                    //spanタグだけを取得し、classやstyle属性を取得
                    foreach (XElement el in element.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("span")))
                    {
                        if (el.FirstAttribute == null)
                        {
                            // A span without attributes has its tags dropped with the EM tags
                            // below, so it does not end the wrapping span's content early.
                            styledluelist.Add(string.Empty);
                            el.Name = "EM";
                            continue;
                        }

                        //属性が一種類の場合
                        if (el.FirstAttribute.Name.LocalName.Equals(el.LastAttribute.Name.LocalName))
                        {
                           //style属性の場合
                            if (el.FirstAttribute.Name.LocalName.Equals("style"))
                            {
                                //リストにstyle属性値追加する
                                colorvaluelist.Add(el.FirstAttribute.Value.ToLower());

                                //spanタグを一度<FONT>タグに
                                el.Name = "FONT";
                                // The first and last attribute names match only when there is
                                // exactly one attribute. A span whose single attribute is style
                                // becomes FONT, and its lowercased style text, such as "color:
                                // rgb(255, 0, 0)", is queued in colorvaluelist for the FONT loop
                                // below to consume in document order.
                                el.RemoveAttributes();
                            }
                            else if (el.FirstAttribute.Name.LocalName.Equals("class"))
                            {
                                // A span whose single attribute is class becomes EM; its tags are
                                // stripped below, keeping only the text.
                                styledluelist.Add(el.FirstAttribute.Value);
                                //spanタグを一度<EM>タグに
                                el.Name = "EM";
                                el.RemoveAttributes();
                            }
                        }
                        else
                        {
                            // A span with two or more attributes becomes U and so ends up as an
                            // underline span. A single attribute other than style or class leaves
                            // the span unchanged.
                            el.Name = "U";
                            el.RemoveAttributes();
                        }
                    }


                    //spanの中身を取得
                    elementValue = this.regexInnerSpan.Match(element.ToString(SaveOptions.DisableFormatting)).Groups["spanstyle"].Value;


                    //EMタグの削除
                    if (styledluelist.Count != 0)
                    {
                        // Any class-only or attribute-less span makes this run, and it removes
                        // every <EM> and </EM> in the text, including ones that were written in
                        // the input.
                        elementValue = elementValue.Replace("<EM>", string.Empty);
                        elementValue = elementValue.Replace("</EM>", string.Empty);
                    }
                }

                //ルビ出力の指定がある場合
                if (0 < (int)(this.Info.RubyOutputs & (Convert.Core.ConvertInfo.RubyOutput.Bracket |
                                                       Convert.Core.ConvertInfo.RubyOutput.Ruby)))
                {
                    // Ruby handling applies only when RubyOutputs includes Bracket or Ruby;
                    // otherwise the ruby markup stays for the steps below.
                    elementValue = this.RemoveRuby(elementValue, this.Info.RubyOutputs);
                }


                //スタイルタグを含む場合
                if (this.regexStyle.IsMatch(elementValue))
                {
                    //tagの取得および情報の格納
                    XElement tag = this.ParseElement(elementValue);


                    //タグの名前を名前空間付きの名前に変換
                    tag.Name = this.rootElement.Name.Namespace + elementName;


                    //Find the Ruby elements always
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("ruby")))
                    {
                        //rubyタグの作成
                        this.SetRubyTag(el);
                    }


                    //rt情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("rt")))
                    {
                        //rtタグの作成
                        this.SetRtTag(el);
                    }


                    //Uタグ付き情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("u")))
                    {
                        //Uタグの作成
                        this.SetUnderlineTag(el);
                    }


                    //FONTタグ付き情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("font")))
                    {
                        // FONT elements pair with the queued styles by position; once the queue is
                        // empty, further FONT elements keep their name. Each style is normalised
                        // so "rgb(255, 0, 0)" becomes "rgb(255,0,0)". Black text stays a FONT
                        // element, and any other colour becomes a span whose class is the whole
                        // style text.
                        if (colorvaluelist.Count == 0)
                        {
                            continue;
                        }

                        //styleリストの値検知
                        colorvaluelist[0] = Regex.Replace(colorvaluelist[0], @"rgb\((\d+), (\d+), (\d+)\)", @"rgb($1,$2,$3)");

                        //rgb(0,0,0)以外の値である場合
                        if (!colorvaluelist[0].Contains("rgb(0,0,0)"))
                        {
                            //tagの情報格納
                            el.Name = this.rootElement.Name.Namespace + "span";

                            //styleリストの値の属性追加する
                            this.SetFontColorAttribute(el, colorvaluelist[0]);
                        }

                        //styleリストの先頭文字列削除
                        colorvaluelist.RemoveAt(0);
                    }

                    //bタグ付き情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("b")))
                    {
                        //Bタグの作成
                        this.SetBoldTag(el);
                    }


                    //Iタグ付き情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("i")))
                    {
                        //Iタグの作成
                        this.SetItalicTag(el);
                    }

                    //supタグ付き情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("sup")))
                    {
                        // sup and sub keep their names but move into the document's namespace.
                        el.Name = this.rootElement.Name.Namespace + "sup";
                    }


                    //subタグ付き情報のFilterから階層化
                    foreach (XElement el in tag.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("sub")))
                    {
                        el.Name = this.rootElement.Name.Namespace + "sub";
                    }

                    //Invalidタグの変換処理
                    elementValue = this.RemoveUnsupportedTag(tag.ToString(SaveOptions.DisableFormatting));

                    //結果のエレメントを生成
                    XElement resultElement = XElement.Parse(elementValue, LoadOptions.PreserveWhitespace);
                    // The string is reparsed after RemoveUnsupportedTag; a parse failure here
                    // lands in the catch below.
                    return resultElement;
                }
                else
                {
                    //全タグの除去
                    elementValue = this.RemoveAllTag(elementValue);

                    //指定のエレメント作成
                    string ex = System.Web.HttpUtility.HtmlDecode(elementValue);
                    // Reached only when the value holds none of <RT>, <U>, <B>, <I>, <FONT>, <sup>
                    // or <sub> as an opening tag without attributes, compared case-insensitively.
                    // A tag with attributes such as <b class="x"> does not count, so its markup is
                    // stripped here. Entities are decoded once: "A&amp;B" becomes the text "A&B",
                    // which LINQ to XML escapes again when saving.
                    XElement result = new XElement(rootElement.Name.Namespace + elementName);

                    //結果として生成したエレメントへの値追加
                    result.Add(ex);

                    return result;
                }
            }
            catch (XmlException)
            {
                //解析できない場合はタグを除去して作成
                XElement result = new XElement(rootElement.Name.Namespace + elementName);
                // Fallback for markup that cannot be parsed: ruby is removed with NoRuby and all
                // tags are stripped. This uses elementValue as it stood when parsing failed, which
                // may already be the span-rewritten text.
                result.Add(this.RemoveAllTag(this.RemoveRuby(elementValue, Convert.Core.ConvertInfo.RubyOutput.NoRuby)));
                return result;
            }
        }


        /// <summary>
        /// ruby becomes span class="ruby", or class="ruby original" when it already had a class,
        /// whose value is then replaced.
        /// </summary>
        protected virtual void SetRubyTag(XElement tag)
        {
            //spanエレメントに変更
            tag.Name = this.rootElement.Name.Namespace + "span";

            //class属性を設定
            if (tag.Attribute("class") == null)
            {
                tag.SetAttributeValue("class", "ruby");
            }
            else
            {
                tag.SetAttributeValue("class", "ruby original");
            }
        }

        /// <summary>
        /// rt becomes span class="rt", framed by two span class="rp" siblings holding full-width
        /// parentheses, so the reading also appears in brackets after the base text.
        /// </summary>
        protected virtual void SetRtTag(XElement tag)
        {
            //spanエレメントに変更
            tag.Name = this.rootElement.Name.Namespace + "span";

            //ルビ要素に属性を作成する
            tag.SetAttributeValue("class", "rt");

            //開始の括弧エレメント作成
            XElement begin = new XElement(rootElement.Name.Namespace + "span");

            //class属性にrp
            begin.SetAttributeValue("class", "rp");

            //開始文字追加
            begin.Value = "（";

            //ルビの前に追加
            tag.AddBeforeSelf(begin);

            //終了の括弧エレメント作成
            XElement end = new XElement(rootElement.Name.Namespace + "span");

            //class属性にrp
            end.SetAttributeValue("class", "rp");

            //終了文字追加
            end.Value = "）";

            //ルビの後に追加
            tag.AddAfterSelf(end);
        }

        /// <summary>
        /// u becomes span class="underline" in the document's namespace.
        /// </summary>
        protected virtual void SetUnderlineTag(XElement tag)
        {
            //spanエレメントに変更
            tag.Name = this.rootElement.Name.Namespace + "span";

            //class属性の設定
            tag.SetAttributeValue("class", "underline");
        }

        /// <summary>
        /// The style text itself is used as the class value, for example class="color:
        /// rgb(255,0,0);".
        /// </summary>
        protected virtual void SetFontColorAttribute(XElement tag, string color)
        {
            tag.SetAttributeValue("class", color);
        }

        /// <summary>
        /// b becomes strong in the document's namespace.
        /// </summary>
        protected virtual void SetBoldTag(XElement tag)
        {
            //太字用のstrongエレメントに変更
            tag.Name = this.rootElement.Name.Namespace + "strong";
        }

        /// <summary>
        /// イタリック要素を設定
        /// </summary>
        /// <param name="tag"></param>
        protected virtual void SetItalicTag(XElement tag)
        {
            //イタリック用のemエレメントに変更
            tag.Name = this.rootElement.Name.Namespace + "em";
        }

        /// <summary >
        /// 作表のスタイルを取得
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual string GetTableStyle(Element.TableElement element)
        {
            // Style source for Td cells: by default the cell's Align text, from which
            // AddTableElement reads text-align, text-indent, border-width and padding.
            return element.Align;
        }

        /// <summary >
        /// イメージサイズを設定
        /// </summary>
        /// <param name="element"></param>
        /// <param name="img"></param>
        protected virtual void SetImageSize(Element.ImageElement element, XElement img)
        {
            // Width and height drop "px", so "120px" becomes width="120"; other units are copied
            // unchanged, and an empty value leaves the attribute off.
            if (!string.IsNullOrEmpty(element.Width))
            {
                img.SetAttributeValue("width", element.Width.Replace("px", string.Empty));
            }

            if (!string.IsNullOrEmpty(element.Height))
            {
                img.SetAttributeValue("height", element.Height.Replace("px", string.Empty));
            }        
        }

        /// <summary >
        /// 表のセルにsmilref属性を設定する
        /// </summary>
        /// <param name="xelement"></param>
        /// <param name="url"></param>
        protected XElement SetTableID(XElement xelement, string url)
        {
            // Sets a cell's smilref only once, and only when a RequestTableID handler exists. The
            // url is split at "#", and the handler receives the parts with the first one joined to
            // the XML file's folder; it must return the id as a string. Example: "c1.smil#t5" with
            // handler result "t9" gives smilref "c1.smil#t9", with the file name kept relative.
            if (xelement.Attribute("smilref") == null && RequestTableID != null)
            {
                string[] urlSplits = url.Split('#');
                string smilName = urlSplits[0];

                //XMLファイルのフォルダと結合
                urlSplits[0] = Path.Combine(Path.GetDirectoryName(this.xmlPath), smilName);
                string textid = (string)RequestTableID(this, new SimpleEventArgs<string[]>(urlSplits));

                //ファイル名
                xelement.SetAttributeValue("smilref", string.Format("{0}#{1}", smilName, textid));
            }

            // The same cell is returned whether or not it was changed.
            return  xelement;
        }

        #endregion
        

        /// <summary>
        /// Missing content info counts as Japanese; otherwise only an EditLanguage of "japanese",
        /// in any letter case, counts.
        /// </summary>
        protected bool IsJapaneseOutputType()
        {
            //コンテンツ情報がない場合，trueとする
            if (this.Info.CntInfo == null)
            {
                return true;
            }

            if (this.Info.CntInfo.EditLanguage.Equals("japanese", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// xml:lang defaults to "ja" when Info.CntInfo.Language is empty; Info.CntInfo must not be
        /// null here.
        /// </summary>
        protected string GetLanguage()
        {
            string lang="ja";

            if(!string.IsNullOrEmpty(this.Info.CntInfo.Language))
            {
                lang = this.Info.CntInfo.Language;
            }

            return lang;
        }

        /// <summary>
        /// css・xslファイル名称取得
        /// </summary>
        /// <returns>string</returns>
        private string[] GetCssFileName()
        {
            //指定拡張子みつかる場合
            string[] filenames = new string[2];

            //XMLファイルのフォルダを対象として取得
            DirectoryInfo diTop = new DirectoryInfo(Path.GetDirectoryName(this.xmlPath));

            //ディレクトリのファイルを検索
            FileInfo[] fiAryCss = diTop.GetFiles("*.css");
            
            //ファイル数だけ繰返し替え
            for (var fi = 0; fi < fiAryCss.Length; fi++)
            {
                //ファイルの退避
                FileInfo item = fiAryCss[fi];

                //ファイルを指定した挿入
                filenames[0] = item.Name;

                //ループを抜ける
                break;
            }


            // Takes the first *.xsl file, and above the first *.css file, that GetFiles reports in
            // the XML file's folder, in an order the file system decides. Only names are stored,
            // so the stylesheet hrefs are relative to the XML file. A search pattern with a
            // three-letter extension also matches longer ones such as .xslt.
            FileInfo[] fiAryXsl = diTop.GetFiles("*.xsl");

            //ファイル数だけ繰返し替え
            for (var fi = 0; fi < fiAryXsl.Length; fi++)
            {
                FileInfo item = fiAryXsl[fi];

                //ファイルを指定した挿入
                filenames[1] = item.Name;

                //ループを抜ける
                break;
            }
            // An entry is null when no file matched; the array itself is never null, so
            // OpenProject's null check always passes.
            return filenames;
        }

        /// <summary>
        /// 文字の記述方向
        /// </summary>
        /// <returns></returns>
         private string[] GetDirectionAttribute()
         {
             // Returns a name/value pair for a level's dir attribute, or null. Arabic, and any
             // language other than "ja" when IsJapaneseOutputType is false, get dir="rtl" when
             // IsVertical is set and dir="ltr" otherwise. Example: Language "en", EditLanguage
             // "english" and IsVertical false give dir="ltr", while Language "en" with
             // EditLanguage "japanese" gives null.
             string[] attr = null;

            //言語の文字列がアラビア語の場合
             if (Info.CntInfo.Language.Equals("ar", StringComparison.OrdinalIgnoreCase))
             {
                 //縦書きの場合
                if (this.Info.CntInfo.IsVertical)
                { 
                    attr = new string[2] { "dir", "rtl" };
                }
                else
                {
                    attr = new string[2] { "dir", "ltr" };
                }
             }
             //言語の文字列が日本語でない場合
             else if(!Info.CntInfo.Language.Equals("ja", StringComparison.OrdinalIgnoreCase) && !IsJapaneseOutputType())
             {
                 //縦書きの場合
                 if (this.Info.CntInfo.IsVertical)
                 {
                     attr = new string[2] { "dir", "rtl" };
                 }
                 else
                 {
                     attr = new string[2] { "dir", "ltr" };
                 }
             }

             return attr;
         }
    }
}
