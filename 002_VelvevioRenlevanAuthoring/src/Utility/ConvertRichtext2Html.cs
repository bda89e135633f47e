/*
 * Turns RTF text into an HTML fragment made of paragraphs, id-tagged spans, bold, italic and
 * underline markup, ruby and tables. Convert drives the chain. WPF's RichTextBox converts the RTF
 * to XAML, and HtmlParse flattens that XAML into characterInfoList, with one entry per character
 * plus marker entries for breaks, tables and cells. A fixed series of passes then changes flags on
 * that list and removes entries, and MakeHtmlData writes the markup from it. The ruby passes
 * depend on each other's flags, so their order matters. Ruby settings live in static
 * RubyExtensions members, and span ids continue from the caller's maximum and are added to the
 * caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections;
using System.Xml;
using System.IO;
using System.Web;
using System.Xml.Linq;
using HTML2XHTMLLib;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Utility.Content.Single.Authoring.Html;
using static Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// テキストコンバート for richtext
    /// </summary>
    public class ConvertRichtext2Html : ConvertText2Html
    {
        #region "定義"

        protected const string TrgMakeColorTbl = @"\colortbl";
        protected const string TrgMakeColorTblEnd=";}";
        protected const string TrgMakeColor = @"\\red?|\\green?|\\blue?";
        protected const string TrgMakeColorSep = @";";

        protected const string TrgMakeDocumentArea = @"{\info";
        protected const string TrgMakeFontArea = @"{\fonttbl";
        protected const string TrgMakeColorArea = @"{\colortbl";
        protected const string TrgMakeStryleArea = @"{\stylesheet";
        protected const string TrgMakeGeneratorArea = @"{\*\generator";
        /// <summary>
        /// Half-width space; SpaceWordCheck compares a whole entry's WordData with it, and
        /// RubySpaceDataCheck and MakeHtmlData strip it from ruby readings.
        /// </summary>
        protected const string TrgMakeHalfSpace = " ";
        /// <summary>
        /// Full-width ideographic space (U+3000), used in the same places as the half-width space
        /// above.
        /// </summary>
        protected const string TrgMakefSpace = "　";
        /// <summary>
        /// MakeHtmlData keeps these tags nested as underline outside bold outside italic, so
        /// closing an outer one while an inner one is open means closing the inner tag first and
        /// reopening it afterwards.
        /// </summary>
        protected const string HTMLTrgWordEffectStartBold = "<b>";
        protected const string HTMLTrgWordEffectEndBold = "</b>";
        protected const string HTMLTrgWordEffectStartItalic = "<i>";
        protected const string HTMLTrgWordEffectEndItalic = "</i>";
        /// <summary>
        /// The underline opener is closed with the generic HTMLTrgWordEffectEnd, the same tag that
        /// closes id spans, so which span a given closing tag ends depends only on the order in
        /// which tags are written.
        /// </summary>
        protected const string HTMLTrgWordEffectStartUnderLine = "<span class=\"underline-solid\" style=\"border-bottom-color: rgb(0,0,0); border-right-color: rgb(0,0,0);\">";
        protected const string HTMLTrgWordEffectStart = "<span ";
        protected const string HTMLTrgWordEffectEnd = "</span>";
        protected const string HTMLTrgWordEffectUlSolid = "class=\"" + "underline-solid";
        protected const string HTMLTrgWordEffectUlDotted = "class=\"" + "underline-dotted";
        protected const string HTMLTrgWordEffectUlDashed = "class=\"" + "underline-dashed";
        protected const string HTMLTrgWordEffectUlDouble = "class=\"" + "underline-double";
        protected const string HTMLTrgWordEffectUlColor = "style=\"border-bottom-color: ";
        protected const string HTMLTrgWordEffectFontEndColor=");>";
        /// <summary>
        /// MakeHtmlData picks this opener or the one with class "original" according to
        /// RubyExtensions.IsOriginalRuby.
        /// </summary>
        protected const string HTMLTrgWordEffectRubySatrt = "<ruby>";
        protected const string HTMLTrgWordEffectRubySatrtOriginal = "<ruby class=\"original\">";
        protected const string HTMLTrgWordEffectRubyEnd = "</ruby>";
        /// <summary>
        /// The rt element wraps one reading; between mono-ruby pairs MakeHtmlData writes
        /// &lt;/rt&gt; without &lt;/ruby&gt;, so all pairs of a group share one ruby element.
        /// </summary>
        protected const string HTMLTrgWordEffectRubyRtSatrt = "<rt>";
        protected const string HTMLTrgWordEffectRubyRtEnd = "</rt>";
        /// <summary>
        /// The figure and table openers appear again, character for character, in the Replace calls
        /// at the end of MakeHtmlData that remove empty tables and figures, so a change here has to
        /// be repeated there.
        /// </summary>
        protected const string HTMLTrgWordEffectHyouStart = "<figure" + " style=\"margin-top: 0px; margin-right: 0px; margin-bottom: 0px; margin-left: 0px; " + "\"" + ">";
        protected const string HTMLTrgWordEffectHyouEnd = "</figure>";
        protected const string HTMLTrgWordEffectTblStart = "<table" + " style=\"border-collapse: collapse; table-layout: auto; " + "\"" + ">";
        protected const string HTMLTrgWordEffectTblEnd = "</table>";
        protected const string HTMLTrgWordEffectTblRowStart = "<tr>";
        protected const string HTMLTrgWordEffectTblRowEnd = "</tr>";
        /// <summary>
        /// {0} receives the attribute text built in MakeHtmlData, which is at least one space and
        /// so also separates td from style; for ColumnSpan 2 the result starts with &lt;td
        /// colspan="2" style=.
        /// </summary>
        protected const string HTMLTrgWordEffectCellStart = "<td{0}" + "style=\"border-top-width: 1px; border-right-width: 1px; border-bottom-width: 1px; border-left-width: 1px; border-top-style: solid; border-right-style: solid; border-bottom-style: solid; border-left-style: solid; border-color: initial; border-image: initial; padding-top: 10px; padding-right: 10px; padding-bottom: 10px; padding-left: 10px; " + "\"" + ">";
        protected const string HTMLTrgWordEffectCellEnd = "</td>";

        /// <summary>
        /// Share of the body font size at or below which a character counts as a ruby reading: with
        /// a 10.5-point body the cut-off is 10.5 × 0.65 = 6.825, so 6-point text becomes reading
        /// and 7-point text stays body text.
        /// </summary>
        protected const double RUBY_FONT_RANGE = 0.65;
        protected const double RUBY_FONT_RATIO = 1.53;
        protected const double RUBY_FONT_RATIO_RANGE = 1.0;

        /// <summary>
        /// In DoubleParentheses mode this marks where an explicit ruby base starts; it is removed from
        /// the output.
        /// </summary>
        protected const string RUBY_BASE_START_SYMBOL = @"｜";
        #endregion

        /// <summary>
        /// モノルビ分解関数 (StyleCommands.GetMonoRuby): the readings of one ruby, one per base character.
        /// </summary>
        private delegate string[] GetMonoRubyDelegate(string rubyText, string baseText);

        /// <summary>
        /// Static, so the delegate set by the most recently constructed instance serves every
        /// instance; MonoRubyCheck calls it with the reading text and the base text.
        /// </summary>
        static private GetMonoRubyDelegate getMonoRuby = null;
        /// <summary>
        /// Cells counted so far during HtmlChildeParseData; it restarts for every top-level node
        /// and after each row and table.
        /// </summary>
        private int cellCnt = 0;
        private int tblCntCnt = 0;
        /// <summary>
        /// Running cell counts inside the current row, reduced to their maximum when a row-group
        /// child ends.
        /// </summary>
        private List<int> cellCntList = new List<int>();
        /// <summary>
        /// Row widths collected inside the current table, reduced to their maximum and appended to
        /// tblcellList when a table child ends.
        /// </summary>
        private List<int> tblcellCntList = new List<int>();
        /// <summary>
        /// Results of the counting walk, one entry appended per child of each table, in document
        /// order.
        /// </summary>
        private List<int> tblcellList = new List<int>();
        /// <summary>
        /// Position in tblcellList for the table being analyzed; the Table branch of
        /// AnalysisChildeParse advances it and HtmlParse resets it before the analysis walk.
        /// </summary>
        private int tblIndex = 0;
        private ArrayList colorList = null;
        /// <summary>
        /// When false, AnalysisChildeParse handles no table nodes, so tables and the text inside
        /// them are left out of the output.
        /// </summary>
        private bool tableExpansion = true;
        /// <summary>
        /// Last span id number issued; MakeHtmlData increments it before each use, so the first
        /// span after Convert(…, maxid, …) gets maxid + 1.
        /// </summary>
        private long spanID = 0;
        /// <summary>
        /// When true, paragraph starts and LineBreak elements add line-break marker entries,
        /// rendered as a new &lt;p&gt; or as &lt;br /&gt;; when false no such markers are created
        /// at all.
        /// </summary>
        private bool lineBrek = false;
        /// <summary>
        /// Font size read from the XAML root, used for characters whose paragraph and run give
        /// none.
        /// </summary>
        private double defFontSize = 0;
        /// <summary>
        /// Each of these options decides whether the matching attribute is read from the XAML; when
        /// one is off, AnalysisParagraphParse never sets that formatting flag, so its tags are not
        /// written.
        /// </summary>
        private bool isBold = false;
        private bool isItalic = false;
        /// <summary>
        /// Enables the ruby passes in HtmlParse; without it no pass flags entries as reading or
        /// base, so no ruby markup is produced.
        /// </summary>
        private bool isRuby = false;
        private bool isUnderLine = false;
        /// <summary>
        /// Delimiters registered through SeparateList. An entry whose text contains any of them
        /// ends a sentence for RubyCheck and ends an id span in MakeHtmlData; the list is kept
        /// across conversions.
        /// </summary>
        private List<string> separateList = new List<string>();
        /// <summary>
        /// Scratch list of characterInfoList indices queued for removal. Each pass that uses it
        /// clears it, collects indices in ascending order (RubyCheck sorts to get there), and
        /// removes from the highest index down so earlier removals do not shift later ones.
        /// </summary>
        private List<int> deleteData = new List<int>();
        /// <summary>
        /// Set while AnalysisChildeParse is inside a top-level TableRowGroup; row groups and tables
        /// met meanwhile are walked without adding table markers.
        /// </summary>
        private bool tblRowGrpIn = false;
        /// <summary>
        /// Nesting depth of TableRowGroup during analysis; cells become cell markers only at depth
        /// 1.
        /// </summary>
        private int tblRowGrpInCnt = 0;
        /// <summary>
        /// The flat model of the document: ConvertRtf2TextData entries in reading order. An entry
        /// is either one UTF-16 character with its formatting and ruby flags, or a marker without
        /// WordData (line break, table, row, cell, or their closings). Every pass after analysis
        /// works on this list by index.
        /// </summary>
        private ArrayList characterInfoList = null;
        /// <summary>
        /// One ConvertRtf2TextData per distinct font size, holding how many characters were set in
        /// it; HtmlParse uses it to find the body font size.
        /// </summary>
        private ArrayList tertgetRubyList = null;
        /// <summary>
        /// Cut-off font size for ruby readings, computed in HtmlParse from tertgetRubyList and
        /// RUBY_FONT_RANGE and read by CheckFontSizeRuby.
        /// </summary>
        private double tertgetRubyFontSize = 0;
        /// <summary>
        /// Enables the text-indent pass in Convert.
        /// </summary>
        private bool isIndent = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertRichtext2Html()
        {
            // Installs StyleCommands.GetMonoRuby as the static splitter that MonoRubyCheck calls
            // through.
            GetMonoRuby = new GetMonoRubyDelegate(StyleCommands.GetMonoRuby);
            this.colorList = new ArrayList();

            this.tableExpansion = true;

            lineBrek = false;
            this.tblRowGrpIn = false;
            this.tblRowGrpInCnt = 0;

            characterInfoList = new ArrayList();
            characterInfoList.Clear();
            tertgetRubyList = new ArrayList();
            tertgetRubyList.Clear();

        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ConvertRichtext2Html()
        {
        }

        /// <summary>
        /// テーブルの固定配置、伸張配置の設定
        /// </summary>
        public bool TableExpansion
        {
            // Write-only; AnalysisChildeParse reads the value during the next Convert.
            set { this.tableExpansion = value; }
        }

        /// <summary>
        /// 改行タグの設定
        /// </summary>
        public bool LineBrek
        {
            set { lineBrek = value; }
        }

        /// <summary>
        /// テキスト太文字処理の有無
        /// </summary>
        public bool IsBold
        {
            set { isBold = value; }
        }
        /// <summary>
        /// テキスト斜体処理の有無
        /// </summary>
        public bool IsItalic
        {
            set { isItalic = value; }
        }
        /// <summary>
        /// テキスト下線処理の有無
        /// </summary>
        public bool IsUnderLine
        {
            set { isUnderLine = value; }
        }
        /// <summary>
        /// テキストルビ処理の有無
        /// </summary>
        public bool IsRuby
        {
            set { isRuby = value; }
        }
         /// <summary>
        /// テキストルビ処理のルビ対象文字設定
        /// </summary>
        public int RubyTextTypeData
        {
            set {
                // Only values defined in ImportRubyTextTypeEnum are taken, and any other integer
                // leaves the current mode unchanged. The mode is written to a static member of
                // RubyExtensions, so it applies beyond this instance.
                if (Enum.IsDefined(typeof(ImportRubyTextTypeEnum), value))
                {
                    RubyExtensions.RubyTextType = (ImportRubyTextTypeEnum)value;
                }
            }
        }

        /// <summary>
        /// モノルビ処理の有無
        /// </summary>
        public bool IsMonoRubyData
        {
            // Static setting on RubyExtensions; HtmlParse runs MonoRubyCheck only when this is
            // true and the ruby type is not None.
            set { RubyExtensions.IsMonoRuby = value; }
        }
        /// <summary>
        ///オリジナルルビ処理の有無
        /// </summary>
        public bool IsOriginalRubyData
        {
            // MakeHtmlData reads this same static value to choose between the plain and the
            // original-class ruby opener.
            get { return RubyExtensions.IsOriginalRuby; }
            set { RubyExtensions.IsOriginalRuby = value; }
        }
        /// <summary>
        ///インデント設定の設定
        /// </summary>
        public bool IsIndent
        {
            get { return isIndent; }
            set { isIndent = value; }
        }
        /// <summary>
        /// スパンタグのID
        /// </summary>
        protected long SpanID
        {
            get { return spanID; }
            set{ spanID = value; }
        }
        /// <summary>
        /// モノルビ分解呼び出し用の関数をセットする
        /// </summary>
        static private GetMonoRubyDelegate GetMonoRuby
        {
            set { getMonoRuby = value; }
        }

        /// <summary>
        /// 標準フォントサイズ
        /// </summary>
        private double DefFontSize
        {
            set { defFontSize = value; }
            get { return defFontSize; }
        }

        // メソッド
        #region パブリックメソッド

        /// <summary>
        /// コンバート処理
        /// </summary>
        /// <param name="text">XAML文字データ</param>
        /// <param name="maxid">Spanタグ番号最大数値</param>
        /// <param name="list">spanID管理テーブル</param>
        /// <returns></returns>
        /// <param name="textFormat"></param>
        public string Convert(string text, string textFormat, long maxid, List<string> list)
        {
            //入力データが入っていない場合には空を返す。
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // Span numbering continues from the caller's maximum; MakeHtmlData increments SpanID
            // before building each id.
            SpanID = maxid;

            // RTF becomes XAML, the XAML becomes the character list, and the list becomes HTML;
            // the ids of all spans written are added to list on the way.
            string convHtmlTxt = ConvertTextData(text,textFormat, list);

            // The HTML is used only when textAccess.Load accepts it; once Load has succeeded,
            // textAccess.Close(false) in the finally block runs on both paths, even when the
            // indent pass throws.
            if (textAccess.Load(convHtmlTxt))
            {
                try
                {
                    // Indent pass: a paragraph whose first child element begins with whitespace
                    // gets text-indent: 1em in place of that whitespace, and paragraphs without
                    // content are removed.
                    if (isIndent)
                    {                       
                        // A single body root turns the fragment into one XML tree for
                        // XElement.Parse after the XHTML conversion; the body tags are stripped
                        // again before returning.
                        string str = "<body>" + convHtmlTxt + "</body>";
                        // Creates a COM object from the class ID and uses its convertToXHTML, so
                        // that the HTML can be parsed as XML.
                        dynamic lib = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("59939390-0E6A-4F1B-A742-20C5459501F7")));
                        XElement parentEl = XElement.Parse(((XHTMLUtilities)lib).convertToXHTML(str));

                        // Finds all p elements at any depth, matched by local name, so a namespace
                        // added by the conversion does not stop the match.
                        var trgEl = parentEl.Descendants().Where(el => el.Name.LocalName.Equals("p"));                                                
                             
                        if (trgEl.Count() > 0)
                        {                           
                            // ToArray takes a snapshot first, because paragraphs and spans are
                            // removed inside the loop and a lazy Descendants query would otherwise
                            // be walked while the tree changes.
                            foreach (XElement paragraphEl in trgEl.ToArray())
                            {
                                // 文字がない場合は、削除する
                                var spanTrgEl = paragraphEl.Elements();

                                // A paragraph with no child elements is dropped, even if it
                                // contains bare text.
                                if (spanTrgEl.Count() == 0)
                                {
                                    paragraphEl.Remove();
                                    continue;
                                }

                                XElement firstEl = spanTrgEl.First();                                
                                if (firstEl != null)
                                {
                                    // 文字コードがスペースの場合は、styleにtext-indentを追加する
                                    if (firstEl.Value.Trim().Length == 0)
                                    {                                       
                                        // スペースだけのspan本体は削除する
                                        if (spanTrgEl.Count() == 1)
                                        {                                           
                                            paragraphEl.Remove();
                                        }
                                        else
                                        {
                                            // The leading whitespace span is replaced by the
                                            // indent; SetAttributeValue overwrites any style the
                                            // paragraph already had.
                                            paragraphEl.SetAttributeValue("style", "text-indent: 1em; ");
                                            firstEl.Remove();
                                        }
                                    }
                                    else if (firstEl.Value.ToString().Substring(0, 1).Trim().Length == 0)
                                    {                                     
                                        paragraphEl.SetAttributeValue("style", "text-indent: 1em; ");

                                        // 空白分を削除
                                        XText firstText = firstEl.DescendantNodes().OfType<XText>().FirstOrDefault(t => t.Value.Length > 0);
                                        if (firstText != null)
                                        {
                                            firstText.Value = firstText.Value.Substring(1);
                                        }
                                    }
                                }
                            }
                        }
                        // DisableFormatting stops the serializer from adding indentation, which
                        // would otherwise appear as whitespace text in the result.
                        string convertText = parentEl.ToString(SaveOptions.DisableFormatting);
                        // 余分なタグを削除する
                        convertText = Regex.Replace(convertText, @"<body.*?>|</body>", string.Empty);

                        // The returned string has the body wrapper removed, leaving the converted
                        // paragraphs.
                        return convertText;
                    }
                    else
                    {
                        // Without indenting, the HTML built by MakeHtmlData is returned unchanged.
                        return convHtmlTxt;
                    }

                }
                finally
                {
                    textAccess.Close(false);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// SEPARATELISTに、挿入したい区切り文字のリストを挿入してください。
        /// </summary>
        /// <param name="sentenceSeparate">区切り文字が格納された配列</param>
        public void SeparateList(List<string> sentenceSeparate)
        {
            // Null or empty input leaves the delimiter list as it is.
            if (sentenceSeparate == null || sentenceSeparate.Count <= 0)
                return;

            // Delimiters are compared by exact string equality, and the list is never cleared, so
            // it grows over the lifetime of the instance.
            foreach (string sepaLine in sentenceSeparate)
            {
                //重複確認
                foreach (string lineItem in this.separateList)
                {
                    if (sepaLine.Equals(lineItem))
                    {
                        // すでに区切り文字として対応済み
                        return;
                    }
                }
                //一致する文字列がリストに登録されていない。
                this.separateList.Add(sepaLine);

            }
        }

        #endregion


        #region プライベートメソッド

        /// <summary>
        /// textdataのコンバートを行う
        /// </summary>
        /// <param name="text">XAML文字データ</param>
        /// <param name="list">spanID管理テーブル</param>
        /// <returns></returns>
        /// <param name="textFormat"></param>
        private string ConvertTextData(string text, string textFormat, List<string> list)
        {
            // The RTF first goes through WPF's converter to XAML. The two Replace calls then map
            // the vertical presentation forms of the ideographic comma and full stop (U+FE11,
            // U+FE12) to the ordinary 、 and 。, so later matching against those characters also
            // covers the vertical forms.
            string retTxt = ConvertRtfToXaml(text);
            retTxt = retTxt.Replace("︑","、");
            retTxt = retTxt.Replace("︒", "。");

            // textFormat and list pass straight through to MakeHtmlData, which uses them for the
            // span ids.
            return HtmlParse(retTxt, textFormat, list); 

        }


        /// <summary>
        /// リッチテキスタブックスタイルのテキスト[rtf]データをXMLに変換する。
        /// </summary>
        /// <param name="rtfText">リッチテキスタブックスタイルのテキスト[rtf]の文字データ</param>
        /// <returns></returns>
        private string ConvertRtfToXaml(string rtfText)
        {
            // The RichTextBox provides the FlowDocument that TextRange loads into; as a WPF
            // control it must be created on an STA thread.
            System.Windows.Controls.RichTextBox dataConvertRtb = new System.Windows.Controls.RichTextBox();

            if (!string.IsNullOrEmpty(rtfText))
            {
                TextRange dataConvertTextRange;
                dataConvertTextRange = new TextRange(dataConvertRtb.Document.ContentStart, dataConvertRtb.Document.ContentEnd);

                // The RTF string is written through a StreamWriter, which uses UTF-8 by default,
                // and the stream is rewound to 0 before Load reads it as DataFormats.Rtf.
                using (MemoryStream dataConvertStreamReadMS = new MemoryStream())
                {
                    using (StreamWriter dataConvertStreamWriter = new StreamWriter(dataConvertStreamReadMS))
                    {
                        dataConvertStreamWriter.Write(rtfText);
                        dataConvertStreamWriter.Flush();

                        dataConvertStreamReadMS.Seek(0, System.IO.SeekOrigin.Begin);
                        dataConvertTextRange.Load(dataConvertStreamReadMS, System.Windows.DataFormats.Rtf);
                    }
                }

                using (MemoryStream dataConvertStreamWriteMS = new MemoryStream())
                {
                    // After loading, a new range spanning the whole document is saved as XAML into
                    // a second stream, which is rewound and read back as the returned string.
                    dataConvertTextRange = new TextRange(dataConvertRtb.Document.ContentStart, dataConvertRtb.Document.ContentEnd);
                    dataConvertTextRange.Save(dataConvertStreamWriteMS, System.Windows.DataFormats.Xaml);

                    dataConvertStreamWriteMS.Seek(0, System.IO.SeekOrigin.Begin);
                    using (StreamReader dataConvertStreamReader = new StreamReader(dataConvertStreamWriteMS))
                    {
                        return dataConvertStreamReader.ReadToEnd();
                    }
                }
            }

            // Empty input yields an empty string without loading anything.
            return string.Empty;
        }

        /// <summary>
        /// XAMLからXMLデータの解析を行う
        /// </summary>
        /// <param name="rtf2Html"></param>
        /// <param name="textFormat"></param>
        /// <param name="list">span ID 管理リスト</param>
        /// <returns></returns>
        private string HtmlParse(string rtf2Html, string textFormat,List<string> list)
        {
            //テキストクリア
            textAccess.GetElements(string.Empty);
            // The XAML from TextRange.Save is parsed as XML; its root element carries the
            // document-wide defaults.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(rtf2Html);

            XmlElement root = doc.DocumentElement;

            //標準FontSizeの取得
            for (int i = 0; i < root.Attributes.Count; i++)
            {
                XmlAttribute attri = root.Attributes[i];
                // The first root attribute whose name contains FontSize sets the default; if there
                // is none, DefFontSize keeps its previous value (0 on a new instance).
                if (attri.Name.IndexOf("FontSize") >= 0)
                {
                    DefFontSize = double.Parse(attri.Value);
                    break;
                }
            }

            if (root.HasChildNodes)
            {
                // The per-conversion lists are cleared so the instance can convert again;
                // separateList is kept.
                this.cellCntList.Clear();
                this.tblcellCntList.Clear();
                this.tblcellList.Clear();
                this.characterInfoList.Clear();
                this.tertgetRubyList.Clear();

                // The first walk only counts table cells into tblcellList; cellCnt restarts for
                // every top-level node.
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    cellCnt = 0;
                    this.HtmlChildeParseData(root.ChildNodes[i]);
                }
                // Table state is reset between the counting walk and the analysis walk, which
                // fills characterInfoList and tertgetRubyList.
                tblIndex = 0;
                tblRowGrpIn = false;
                tblCntCnt = 0;

                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    this.AnalysisChildeParse(root.ChildNodes[i]);
                }

                // The body size is the font size with the largest size × character count. Example:
                // 10.5 pt × 300 characters = 3150 beats 6 pt × 40 = 240, giving a cut-off of 10.5
                // × 0.65 = 6.825. On a tie the earlier size wins, because the test is strictly
                // greater.
                Double tergetFontSize = 0;
                Double tergetWordCount = 0;
                Double tergetTwoCount = 0;
                foreach(ConvertRtf2TextWordCountData olupeObj in this.tertgetRubyList)
                {
                    tergetTwoCount = olupeObj.FontSize * olupeObj.WordCount;
                    if(tergetTwoCount > tergetWordCount)
                    {
                        tergetWordCount = tergetTwoCount;
                        tergetFontSize = olupeObj.FontSize;
                    }
                }
                tertgetRubyFontSize = tergetFontSize * RUBY_FONT_RANGE;
            }

            // The ruby passes run in dependency order: readings by font size, readings by brackets
            // (which turn small text just before a bracket into base), removal of readings holding
            // only spaces or brackets, base detection, and finally the optional split into mono
            // ruby.
            if (isRuby == true)
            {
                CheckFontSizeRuby();

                // Bracket detection runs only when a bracket style is selected; with None,
                // readings come from font size alone.
                if (RubyExtensions.RubyTextType != ImportRubyTextTypeEnum.None)
                {
                    CheckBracketsRuby();
                }
                RubySpaceCheck();
                RubyCheck();
                if (RubyExtensions.IsMonoRuby && RubyExtensions.RubyTextType != ImportRubyTextTypeEnum.None)
                {
                    MonoRubyCheck();
                }
            }
            // The delimiter and space clean-up runs whether or not ruby is enabled, and always
            // finishes before MakeHtmlData reads the flags.
            DelimiterDecorationWordCheck();
            DelimiterOverlapWordCheck();
            SpaceWordCheck();

            return MakeHtmlData(textFormat, list);
        }

        /// <summary>
        /// xmldataの解析を行い文字の変換を行う
        /// </summary>
        /// <param name="valueNodeData">XAMLに対応したタグ情報</param>
        private void HtmlChildeParseData(XmlNode valueNodeData)
        {
            // Counting walk over the XAML. Each TableCell raises cellCnt, each TableRow records
            // the running count, and at the end of each child of a row group and of a table the
            // largest count so far is carried up, the table level appending it to tblcellList.
            // Paragraph and List subtrees are not entered.
            for (int i = 0; i < valueNodeData.ChildNodes.Count; i++)
            {
                if (valueNodeData.Name.IndexOf("Paragraph") >= 0)
                {
                    break;
                }
                if (valueNodeData.Name.IndexOf("ListItem") >= 0)
                {
                    break;
                }
                if (valueNodeData.Name.IndexOf("List") >= 0)
                {
                    break;
                }

                // TableRowGroup is tested before TableRow because its name also passes the
                // TableRow IndexOf test; the TableRow branch below excludes it explicitly for the
                // same reason.
                if (valueNodeData.Name.IndexOf("TableRowGroup") >= 0 && !tblRowGrpIn)
                {
                    this.HtmlChildeParseData(valueNodeData.ChildNodes[i]);

                    int cellMaxCnt = 0;
                    foreach (int cnt in this.cellCntList)
                    {
                        if (cellMaxCnt < cnt)
                        {
                            cellMaxCnt = cnt;
                        }
                    }
                    this.cellCntList.Clear();
                    this.tblcellCntList.Add(cellMaxCnt);
                    cellCnt = 0;
                }
                else if (valueNodeData.Name.IndexOf("TableRow") >= 0 && valueNodeData.Name.IndexOf("TableRowGroup") < 0)
                {
                    // Each walked child of a row appends the running cellCnt, so a row of three
                    // cells records 1, 2 and 3, whose maximum 3 is the row width.
                    this.HtmlChildeParseData(valueNodeData.ChildNodes[i]);
                    this.cellCntList.Add(cellCnt);
                }
                else if (valueNodeData.Name.IndexOf("TableCell") >= 0)
                {
                    // A cell counts once and only its first child is walked; the break leaves the
                    // loop over the cell's children.
                    cellCnt++;
                    this.HtmlChildeParseData(valueNodeData.ChildNodes[i]);
                    break;
                }
                else if (valueNodeData.Name.IndexOf("TableColumn") >= 0)
                {
                    this.HtmlChildeParseData(valueNodeData.ChildNodes[i]);
                }
                else if (valueNodeData.Name.IndexOf("Table") >= 0 && valueNodeData.Name.Length == "Table".Length && !tblRowGrpIn)
                {
                    // The length test restricts this branch to the Table element itself, so
                    // Table.Columns, TableCell and similar names do not match.
                    this.HtmlChildeParseData(valueNodeData.ChildNodes[i]);

                    int cellMaxCnt = 0;
                    foreach (int cnt in this.tblcellCntList)
                    {
                        if (cellMaxCnt < cnt)
                        {
                            cellMaxCnt = cnt;
                        }
                    }
                    this.tblcellList.Add(cellMaxCnt);
                    this.tblcellCntList.Clear();
                    cellCnt = 0;

               }
                else
                {
                    // Any other node, such as a Section, is walked into so tables below it are
                    // still counted.
                    this.HtmlChildeParseData(valueNodeData.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// xmldataの解析を行いXAMLに対応したプレーンテキストの分類を行う。
        /// </summary>
        /// <param name="valueNodeData">XAMLに対応したタグ情報</param>
        private void AnalysisChildeParse(XmlNode valueNodeData)
        {
            // Analysis walk that appends to characterInfoList in document order. Paragraphs and
            // lists go to AnalysisParagraphParse, and, when tableExpansion is on, tables add
            // opening and closing markers around their content. Nodes matched by none of the
            // branches are not descended into.
            for (int i = 0; i < valueNodeData.ChildNodes.Count; i++)
            {
                // Paragraph, ListItem and List nodes are handed over whole and the loop ends,
                // because AnalysisParagraphParse reads their children itself; the Console lines
                // only write trace text.
                if (valueNodeData.Name.IndexOf("Paragraph") >= 0)
                {
                    System.Console.WriteLine("Paragraph COME");
                    this.AnalysisParagraphParse(valueNodeData);
                    break;
                }
                if (valueNodeData.Name.IndexOf("ListItem") >= 0)
                {
                    System.Console.WriteLine("ListItem COME");
                    this.AnalysisParagraphParse(valueNodeData);
                    break;
                }
                if (valueNodeData.Name.IndexOf("List") >= 0)
                {
                    System.Console.WriteLine("List COME");
                    this.AnalysisParagraphParse(valueNodeData);
                    break;
                }
                if (this.tableExpansion)
                {
                    //テーブルの単一処理
                    if (valueNodeData.Name.IndexOf("TableRowGroup") >= 0)
                    {
                        // Each child of a top-level TableRowGroup is wrapped in one
                        // TblRowData/TblRowCloseData pair, which MakeHtmlData renders as a tr
                        // element, so each row becomes one table row. A row group met while
                        // tblRowGrpIn is set is walked without markers.
                        tblRowGrpInCnt++;
                        if (!tblRowGrpIn)
                        {
                            System.Console.WriteLine("TableRowGroup COME");
                            this.tblRowGrpIn = true;

                            ConvertRtf2TextData characterInfoTblRowGroup = new ConvertRtf2TextData();
                            characterInfoTblRowGroup.TblRowData = true;
                   
                            this.characterInfoList.Add(characterInfoTblRowGroup);

                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);

                            if (this.tblcellList.Count > 0)
                            {
                                int cellMaxCnt = this.tblcellList[tblIndex];
                            }
                            ConvertRtf2TextData characterInfoTblRowGroupClose = new ConvertRtf2TextData();
                            characterInfoTblRowGroupClose.TblRowCloseData = true;
                            this.characterInfoList.Add(characterInfoTblRowGroupClose);
                            cellCnt = 0;

                            tblRowGrpIn = false;
                        }
                        else
                        {
                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                        }
                        tblRowGrpInCnt--;
                        tblCntCnt++;
                    }
                    else if (valueNodeData.Name.IndexOf("TableRow") >= 0)
                    {
                        // Rows add no markers of their own; both branches only walk on into the
                        // cells.
                        if (tblRowGrpInCnt <= 1)
                        {
                            System.Console.WriteLine("TableRow COME");
                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                        }
                        else
                        {
                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                        }
                    }
                    else if (valueNodeData.Name.IndexOf("TableCell") >= 0)
                    {
                        System.Console.WriteLine("TableCell COME");

                        // Only cells of the outermost row group (depth 1) get cell markers.
                        // ColumnSpan and RowSpan are copied when present, and MakeHtmlData writes
                        // colspan or rowspan only for values above 0.
                        if (tblRowGrpInCnt <= 1)
                        {
                            ConvertRtf2TextData characterInfoCellInfo = new ConvertRtf2TextData();
                            characterInfoCellInfo.TblCellData = true;
                            XmlAttribute colSpan = valueNodeData.Attributes["ColumnSpan"];
                            if (colSpan != null)
                            {
                                if (!string.IsNullOrEmpty(colSpan.Value))
                                {
                                    // int.Parse throws on a span value that is not an integer,
                                    // which ends the conversion with that exception.
                                    characterInfoCellInfo.TblCellColumnSpan = int.Parse(colSpan.Value);
                                }
                            }
                            XmlAttribute rowSpan = valueNodeData.Attributes["RowSpan"];
                            if (rowSpan != null)
                            {
                                if (!string.IsNullOrEmpty(rowSpan.Value))
                                {
                                    characterInfoCellInfo.TblCellRowSpan = int.Parse(rowSpan.Value);
                                }
                            }
                            this.characterInfoList.Add(characterInfoCellInfo);

                            // The inner loop walks all remaining children of the cell, so its
                            // paragraphs land between the opening and closing cell markers; the
                            // break below then ends the outer loop.
                            for (; i < valueNodeData.ChildNodes.Count; i++)
                            {
                                this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                            }
                            characterInfoCellInfo = new ConvertRtf2TextData();
                            characterInfoCellInfo.TblCellCloseData = true;
                            this.characterInfoList.Add(characterInfoCellInfo);

                            cellCnt++;
                        }
                        else
                        {
                            // In a cell of a nested table, only the child at the current index is
                            // walked before the break, and its text joins the enclosing cell.
                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                        }
                        break;
                    }
                    else if (valueNodeData.Name.IndexOf("TableColumn") >= 0 || valueNodeData.Name.IndexOf("Table.Columns") >= 0)
                    {
                        System.Console.WriteLine("TableColumn COME");
                        this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                    }
                    else if (valueNodeData.Name.IndexOf("Table") >= 0 && valueNodeData.Name.Length == "Table".Length)
                    {
                        // Each child of the Table element, Table.Columns as well as each
                        // TableRowGroup, is wrapped in TblRowGroupData/TblRowGroupCloseData and
                        // rendered as figure plus table. The Table.Columns child therefore yields
                        // an empty table, which the Replace calls at the end of MakeHtmlData
                        // remove.
                        if (!this.tblRowGrpIn)
                        {
                            ConvertRtf2TextData characterInfoTblRowGroup = new ConvertRtf2TextData();
                            characterInfoTblRowGroup.TblRowGroupData = true;
                            this.characterInfoList.Add(characterInfoTblRowGroup);

                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);

                            ConvertRtf2TextData characterInfoTblRowGroupClose = new ConvertRtf2TextData();
                            characterInfoTblRowGroupClose.TblRowGroupCloseData = true;
                            this.characterInfoList.Add(characterInfoTblRowGroupClose);

                            this.tblIndex++;
                        }
                        else
                        {
                            this.AnalysisChildeParse(valueNodeData.ChildNodes[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paragraphに対しての詳細処理
        /// </summary>
        /// <param name="paragraphNodeData">XAML</param>
        private void AnalysisParagraphParse(XmlNode paragraphNodeData)
        {
            // Turns one Paragraph, ListItem or List into entries. It adds a paragraph-break marker
            // first, then, for each child, one entry per character of each grandchild's text with
            // bold, italic, underline and font size resolved from paragraph and child attributes,
            // plus a line-break marker for each LineBreak grandchild. It also counts characters
            // per font size in tertgetRubyList.
            bool isBoldDataA = false;
            bool isItalicDataA = false;
            bool isUnderLineDataA = false;
            bool isSpanDataA = false;
            double fontSize = 0;
            double fontSizeP = 0;
            double fontSizeTarget = 0;
 
            textAccess.GetElements(string.Empty);

            XmlNode paragraphData = paragraphNodeData;
            // The while loop runs at most once because every path ends in a break; it only serves
            // as a block that can be left early.
            while (paragraphData != null)
            {
                fontSize = 0;
                // A node whose name contains neither Paragraph nor List, or whose text is empty,
                // adds nothing, not even a break marker.
                if (paragraphData.Name.IndexOf("Paragraph") < 0 && paragraphData.Name.IndexOf("List") < 0)
                {
                    break;
                }
                if (string.IsNullOrEmpty(paragraphData.InnerText))
                {
                    break;
                }

                isBoldDataA = false;
                isItalicDataA = false;
                isUnderLineDataA = false;
                bool boldCheckData = false;
                bool itaricCheckData = false;
                bool underLineCheckData = false;
                fontSizeP = 0;
                // Paragraph-level attributes: once a Bold, Italic or Underline match is found, its
                // check flag stops later attributes from resetting it to false. Each attribute is
                // read only while its option (isBold, isItalic, isUnderLine) is on.
                for (int i = 0; i < paragraphData.Attributes.Count; i++)
                {
                    XmlAttribute attrP = paragraphData.Attributes[i];
                    if (isBold == true)
                    {
                        if (attrP.Name.IndexOf("FontWeight") >= 0 &&
                                attrP.Value.IndexOf("Bold") >= 0 && !boldCheckData)
                        {
                            isBoldDataA = true;
                            boldCheckData = true;
                        }
                        else if (!boldCheckData)
                        {
                            isBoldDataA = false;
                        }
                    }
                    else
                    {
                        isBoldDataA = false;
                    }
                    if (isItalic == true)
                    {
                        if (attrP.Name.IndexOf("FontStyle") >= 0 &&
                                attrP.Value.IndexOf("Italic") >= 0 && !itaricCheckData)
                        {
                            isItalicDataA = true;
                            itaricCheckData = true;
                        }
                        else if (!itaricCheckData)
                        {
                            isItalicDataA = false;
                        }
                    }
                    else
                    {
                        isItalicDataA = false;
                    }
                    if (isUnderLine == true)
                    {
                        if (attrP.Name.IndexOf("TextDecorations") >= 0 &&
                                attrP.Value.IndexOf("Underline") >= 0 && !underLineCheckData)
                        {
                            isUnderLineDataA = true;
                            underLineCheckData = true;
                        }
                        else if (!underLineCheckData)
                        {
                            isUnderLineDataA = false;
                        }
                    }
                    else
                    {
                        isUnderLineDataA = false;
                    }
                    if (attrP.Name.IndexOf("FontSize") >= 0)
                    {
                        // Paragraph font size; a child's own FontSize overrides it below.
                        fontSize = double.Parse(attrP.Value);
                    }
                }
                // No marker goes before the first content, so the output does not open with an
                // empty paragraph. SplitParagraph makes MakeHtmlData start a new p element instead
                // of writing <br />.
                if (this.characterInfoList.Count > 0)
                {
                    if (this.lineBrek == true)
                    {
                        ConvertRtf2TextData cokaVal = new ConvertRtf2TextData();
                        cokaVal.CrlfType = true;
                        cokaVal.SplitParagraph = true;
                        this.characterInfoList.Add(cokaVal);
                    }
                }
                if (!paragraphData.HasChildNodes)
                {
                    break;
                }

                // Each child (Run, Span, LineBreak and so on) is read on its own, with its
                // formatting flags reset first.
                for (int chils = 0; chils < paragraphData.ChildNodes.Count; chils++)
                {
                    bool isBoldDataC1 = false;
                    bool isItalicDataC1 = false;
                    bool isUnderLineDataC1 = false;
                    bool boldCheckDataC1 = false;
                    bool itaricCheckDataC1 = false;
                    bool underLineCheckDataC1 = false;
                    bool boldCheckData2 = false;
                    bool itaricCheckData2 = false;
                    bool boldNormalCheckData = false;
                    bool itaricNormalCheckData = false;
                    XmlNode valueNodeData = paragraphData.ChildNodes[chils];
                    isSpanDataA = false;
                    fontSizeP = 0;
                    for (int valuenodeAttr = 0; valuenodeAttr < valueNodeData.Attributes.Count; valuenodeAttr++)
                    {
                        XmlAttribute valNodeAttr = valueNodeData.Attributes[valuenodeAttr];
                        // A Span with any attribute whose XML contains Font sets isSpanDataA, and
                        // paragraph underline is then not applied to that Span's text.
                        if (!isSpanDataA)
                        {
                            if (valueNodeData.LocalName.IndexOf("Span") >= 0 &&
                                valNodeAttr.OuterXml.IndexOf("Font") >= 0)
                            {
                                isSpanDataA = true;
                            }
                        }

                        // Bold, italic and underline are taken only from children whose local name
                        // contains Span; a Run's own FontWeight is not read here, although its
                        // FontSize is.
                        if (isBold == true)
                        {
                            if (valueNodeData.LocalName.IndexOf("Span") >= 0 &&
                                valNodeAttr.Name.IndexOf("FontWeight") >= 0 &&
                                valNodeAttr.Value.IndexOf("Bold") >= 0)
                            {
                                isBoldDataC1 = true;
                                boldCheckDataC1 = true;
                            }
                            else if (!boldCheckDataC1)
                            {
                                isBoldDataC1 = false;
                            }
                        }
                        else
                        {
                            isBoldDataC1 = false;
                        }
                        // A Span with FontWeight Normal sets boldCheckData2, which cancels
                        // paragraph-level bold for its text; FontStyle Normal does the same for
                        // italic below.
                        if (valueNodeData.LocalName.IndexOf("Span") >= 0 &&
                                valNodeAttr.Name.IndexOf("FontWeight") >= 0 &&
                                valNodeAttr.Value.IndexOf("Normal") >= 0)
                        {
                            boldCheckData2 = true;
                            boldNormalCheckData = true;
                        }
                        else if (!boldNormalCheckData)
                        {
                            boldCheckData2 = false;
                        }
                        if (isItalic == true)
                        {
                            if (valueNodeData.LocalName.IndexOf("Span") >= 0 &&
                                valNodeAttr.Name.IndexOf("FontStyle") >= 0 &&
                                valNodeAttr.Value.IndexOf("Italic") >= 0)
                            {
                                isItalicDataC1 = true;
                                itaricCheckDataC1 = true;
                            }
                            else if (!itaricCheckDataC1)
                            {
                                isItalicDataC1 = false;
                            }
                        }
                        else
                        {
                            isItalicDataC1 = false;
                        }
                        if (valueNodeData.LocalName.IndexOf("Span") >= 0 &&
                            valNodeAttr.Name.IndexOf("FontStyle") >= 0 &&
                            valNodeAttr.Value.IndexOf("Normal") >= 0)
                        {
                            itaricCheckData2 = true;
                            itaricNormalCheckData = true;
                        }
                        else if (!itaricNormalCheckData)
                        {
                            itaricCheckData2 = false;
                        }
                        if (isUnderLine == true)
                        {
                            if (valueNodeData.LocalName.IndexOf("Span") >= 0 &&
                                valNodeAttr.Name.IndexOf("TextDecorations") >= 0 &&
                                valNodeAttr.Value.IndexOf("Underline") >= 0)
                            {
                                isUnderLineDataC1 = true;
                                underLineCheckDataC1 = true;
                            }
                            else if (!underLineCheckDataC1)
                            {
                                isUnderLineDataC1 = false;
                            }
                        }
                        else
                        {
                            isUnderLineDataC1 = false;
                        }
                        if (valNodeAttr.Name.IndexOf("FontSize") >= 0)
                        {
                            fontSizeP = double.Parse(valNodeAttr.Value);
                        }
                    }
                    // Font size precedence is the child's FontSize, then the paragraph's, then the
                    // root default. Example: paragraph 12 with a Span of 7 gives 7, and a Run
                    // without a size inside a paragraph without one gives DefFontSize.
                    if (fontSizeP != 0)
                    {
                        fontSizeTarget = fontSizeP;
                    }
                    else if (fontSize != 0)
                    {
                        fontSizeTarget = fontSize;
                    }
                    else
                    {
                        fontSizeTarget = this.DefFontSize;
                    }
                    if (valueNodeData.HasChildNodes)
                    {
                        for (int source = 0; source < valueNodeData.ChildNodes.Count; source++)
                        {
                            XmlNode trgVal = valueNodeData.ChildNodes[source];
                            // Each UTF-16 char of the node's text becomes its own entry, so a
                            // surrogate pair becomes two entries.
                            if (trgVal.InnerText.Length > 0)
                            {
                                string trgText = trgVal.InnerText;
                                for (int cnt = 0; cnt < trgText.Length; cnt++)
                                {
                                    char c = trgText[cnt];
                                    ConvertRtf2TextData characterInfoO = new ConvertRtf2TextData();

                                    // Underline comes from the child itself, or from the paragraph
                                    // when the child is not a font-bearing Span. Italic and bold
                                    // come from either level unless the child sets Normal.
                                    if (isUnderLineDataC1 || (isUnderLineDataA && !isSpanDataA))
                                    {
                                        characterInfoO.UndlerLineType = true;
                                    }
                                    if (isItalicDataC1 || isItalicDataA)
                                    {
                                        if (!itaricCheckData2)
                                        {
                                            characterInfoO.ItalicType = true;
                                        }
                                    }
                                    if (isBoldDataC1 || isBoldDataA)
                                    {
                                        if (!boldCheckData2)
                                        {
                                            characterInfoO.BoldType = true;
                                        }
                                    }
                                    characterInfoO.FontSize = fontSizeTarget;
                                    characterInfoO.WordData = c.ToString();
                                    this.characterInfoList.Add(characterInfoO);

                                    // Counts the character under its font size. A size of 0 never
                                    // matches an existing entry, so each such character adds a new
                                    // entry with a count of 1.
                                    bool addFontSize = false;
                                    foreach(ConvertRtf2TextWordCountData lupeObj in this.tertgetRubyList)
                                    {
                                        if (lupeObj.FontSize == fontSizeTarget && fontSizeTarget > 0)
                                        {
                                            lupeObj.AddWordCount();
                                            addFontSize = true;
                                            break;
                                        }
                                    }
                                    if(addFontSize == false)
                                    {
                                        ConvertRtf2TextWordCountData convertObj = new ConvertRtf2TextWordCountData();
                                        convertObj.FontSize = fontSizeTarget;
                                        convertObj.AddWordCount();
                                        tertgetRubyList.Add(convertObj);
                                    }
                                }
                            }
                            else if (trgVal.LocalName.IndexOf("LineBreak") >= 0)
                            {
                                // A LineBreak without text adds a marker with SplitParagraph
                                // false, which is rendered as <br />; as with paragraph markers,
                                // none is added while the list is empty or lineBrek is off.
                                if (this.characterInfoList.Count > 0)
                                {
                                    if (this.lineBrek == true)
                                    {
                                        ConvertRtf2TextData cokaVal = new ConvertRtf2TextData();
                                        cokaVal.CrlfType = true;
                                        cokaVal.SplitParagraph = false;
                                        this.characterInfoList.Add(cokaVal);
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            }

         }

        /// <summary>
        /// FontSize指定がない場合、ルビの打ち消し処理を行う
        /// </summary>
        private void CheckFontSizeRuby()
        {

            //ルビ処理の場合、ルビ文字（フォントサイズ指定有りの場合）へルビ文字表示フラグを設定する
            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                // ArrayList.GetEnumerator(cnt, 1) yields just the entry at cnt, so the while loop
                // handles one entry; the same pattern recurs in every pass. This first pass flags
                // as a reading (RubyInfo) every entry with text at or below tertgetRubyFontSize;
                // entries with empty WordData are never flagged.
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData work = (ConvertRtf2TextData)rubyNodedata.Current;
                        if (work.FontSize <= this.tertgetRubyFontSize)
                        {
                            if (!string.IsNullOrEmpty(work.WordData))
                            {
                                work.RubyInfo = true;
                            }
                        }
                    }
                }
            }

            //比較したいデータの前後にルビが設定されているか比較する
            ArrayList tergetIndex = new ArrayList();

            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;

                        // At index 0 the size-based reading flag is cleared, since no base can
                        // come before it.
                        if (rubyNodedataG.RubyInfo == true && cnt <= 0)
                        {
                            rubyNodedataG.RubyInfo = false;
                        }
                        else
                        {
                            // A line-break marker is queued for removal when the entry after it is
                            // a reading, whatever comes before it, so a reading that wrapped onto
                            // the next line joins its base. Example: 漢字, break, かんじ in small type
                            // becomes 漢字かんじ with no break.
                            if (rubyNodedataG.CrlfType == true)
                            {
                                if (cnt > 0 && (cnt + 1) < this.characterInfoList.Count)
                                {
                                    IEnumerator beforedata = this.characterInfoList.GetEnumerator(cnt - 1, 1);

                                    while (beforedata.MoveNext() == true)
                                    {
                                        ConvertRtf2TextData beforedataG = (ConvertRtf2TextData)beforedata.Current;

                                        IEnumerator afterdata = this.characterInfoList.GetEnumerator(cnt + 1, 1);
                                        while (afterdata.MoveNext() == true)
                                        {
                                            ConvertRtf2TextData afterdataG = (ConvertRtf2TextData)afterdata.Current;

                                            if (beforedataG.RubyInfo == true && afterdataG.RubyInfo == true)
                                            {
                                                tergetIndex.Add(cnt);
                                                break;
                                            }
                                            if (beforedataG.RubyInfo == false && afterdataG.RubyInfo == true)
                                            {
                                                tergetIndex.Add(cnt);
                                                break;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The indices were queued in ascending order and are removed from the last one down,
            // so the lower indices stay valid.
            for (int cnt2 = (tergetIndex.Count - 1); cnt2 >= 0; cnt2--)
            {
                IEnumerator tergetdata = tergetIndex.GetEnumerator(cnt2, 1);

                if (tergetdata != null)
                {
                    while (tergetdata.MoveNext() == true)
                    {
                        int val = (int)tergetdata.Current;
                        this.characterInfoList.RemoveAt(val);
                    }
                }

            }


        }

        /// <summary>
        /// ルビの抽出方法に括弧を設定された場合の処理
        /// </summary>
        private void CheckBracketsRuby()
        {

            // Marks bracketed text as ruby readings: half-width ( ) in Parentheses mode, 《 》 in
            // DoubleParentheses mode. Each opening bracket hands off to CheckBrackets, and the
            // loop resumes after the range it returned. After the tabs queued inside brackets are
            // removed, a second pass turns readings that sit right before an opening bracket into
            // base text.
            this.deleteData.Clear();

            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;

                        if (!string.IsNullOrEmpty(rubyNodedataG.WordData))
                        {
                            {
                                if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses)
                                {
                                    if (rubyNodedataG.WordData.IndexOf("(") >= 0)
                                    {
                                        // cnt jumps to the index where CheckBrackets stopped, so a
                                        // bracket range is not scanned twice; the for loop then
                                        // moves past it.
                                        cnt = CheckBrackets(cnt);
                                    }
                                }
                                else if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses)
                                {
                                    if (rubyNodedataG.WordData.IndexOf("《") >= 0)
                                    {
                                        cnt = CheckBrackets(cnt);
                                    }
                                }

                            }
                        }

                    }
                }
            }

            // Tabs inside the bracket ranges are removed now, before the second pass walks back
            // from each bracket.
            for (int cntRev = (this.deleteData.Count - 1); cntRev >= 0; cntRev--)
            {
                this.characterInfoList.RemoveAt(this.deleteData[cntRev]);
            }

            this.deleteData.Clear();

            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;

                        if (rubyNodedataG.RubyInfo == true)
                        {
                            // Example: with a base set in the same small type as (かんじ), the font
                            // pass flagged the base as reading too; walking back from ( turns
                            // those entries into base (TergetRubyInfo) and stops at the first
                            // entry that is not a reading.
                            if ((rubyNodedataG.WordData == "(" && RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses) || ( rubyNodedataG.WordData=="《"&&RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses)){
                                bool endChData = false;
                                for (int cntRub = (cnt - 1); cntRub >= 0; cntRub--)
                                {
                                    IEnumerator pNodedata = this.characterInfoList.GetEnumerator(cntRub, 1);

                                    if (pNodedata != null)
                                    {
                                        while (pNodedata.MoveNext() == true)
                                        {
                                            ConvertRtf2TextData pNodedataG = (ConvertRtf2TextData)pNodedata.Current;

                                            if (pNodedataG.RubyInfo == true)
                                            {
                                                pNodedataG.RubyInfo = false;
                                                pNodedataG.TergetRubyInfo = true;
                                            }
                                            else
                                            {
                                                endChData = true;
                                                break;
                                            }
                                        }
                                        if (endChData)
                                        {
                                            break;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// orglenが空白だった場合、括弧単位のエリアのRubyフラグを取り消す
        /// </summary>
        /// <param name="index">開始位置</param>
        /// <returns></returns>
        private int CheckBrackets(int index)
        {
            // Scans forward from index. Each opening bracket of the current mode records beginData
            // and raises the depth; each closing bracket lowers it and, unless it drops below
            // zero, flags every entry from the last opening bracket through the closing one as
            // reading and queues the tabs among them. Example: in (よ(み)) only (み) is flagged,
            // because beginData holds the last opening bracket and the scan stops at the first
            // closing one.
            int cnt;
            int count = 0;
            int beginData = 0;

            for (cnt = index; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;
                        if ((RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses && rubyNodedataG.WordData.IndexOf("(") >= 0) ||(RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses && rubyNodedataG.WordData.IndexOf("《") >= 0))
                        {
                            beginData = cnt;
                            count++;
                        }
                        else if ((RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses && rubyNodedataG.WordData.IndexOf(")") >= 0) || (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses && rubyNodedataG.WordData.IndexOf("》") >= 0))
                        {
                            count--;
                            if (count < 0)
                            {
                                break;
                            }

                            for (int cnt2 = beginData; cnt2 <= cnt; cnt2++)
                            {
                                IEnumerator rubyNodedata2 = this.characterInfoList.GetEnumerator(cnt2, 1);

                                if (rubyNodedata2 != null)
                                {
                                    while (rubyNodedata2.MoveNext() == true)
                                    {
                                        ConvertRtf2TextData rubyNodedataG2 = (ConvertRtf2TextData)rubyNodedata2.Current;
                                        rubyNodedataG2.SetRubyInfo(true);
                                        if (rubyNodedataG2.WordData == "\t")
                                        {
                                            this.deleteData.Add(cnt2);
                                        }


                                    }
                                }
                            }
                            break;
                        }

                    }
                }
            }
            // Returns the closing bracket's index, the index of an unmatched closing bracket, or
            // Count when the list ended first.
            return (cnt);
        }

        /// <summary>
        /// SEPARATELISTに格納されている文言をルビ対象の文言の間に挿入する
        /// </summary>
        private void RubySpaceCheck()
        {
            // For each reading entry, RubySpaceDataCheck examines the run that starts there and
            // returns the index of the entry that ended it; the for loop then continues after that
            // entry.
            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData work = (ConvertRtf2TextData)rubyNodedata.Current;
                        if (work.RubyInfo == true)
                        {
                           cnt = RubySpaceDataCheck(cnt);
                        }

                    }
                }
            }

        }

        /// <summary>
        /// SEPARATELISTに格納されている文言をRubyとルビの被り部分に挿入する
        /// </summary>
        /// <param name="index">開始位置</param>
        /// <returns>開始位置</returns>
        private int RubySpaceDataCheck(int index)
        {
            // Collects the text of the consecutive reading entries from index up to the first
            // entry that is not a reading.
            int count = 0;
            bool blkcheck = false;
            StringBuilder orgData = new StringBuilder();
            orgData.Clear();
            for (count = index; count < this.characterInfoList.Count; count++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(count, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;
                        if (rubyNodedataG.RubyInfo == true)
                        {
                            orgData.Append(rubyNodedataG.WordData);
                        }
                        else
                        {
                            blkcheck = true;
                        }
                    }
                }

                if (blkcheck)
                {
                    break;
                }
            }
            orgData.Replace(TrgMakeHalfSpace, string.Empty);
            orgData.Replace(TrgMakefSpace, string.Empty);
            orgData.Replace("\t", string.Empty);
            if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses)
            {
                orgData.Replace("(", string.Empty);
                orgData.Replace(")", string.Empty);
            }
            else if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses)
            {
                orgData.Replace("《", string.Empty);
                orgData.Replace("》", string.Empty);
            }
            if (string.IsNullOrEmpty(orgData.ToString()))
            {
                // Clears RubyInfo across the run so it renders as plain text; when the run reached
                // the end of the list without a non-reading entry, only the entry at index is
                // cleared.
                for (int cntd = index; cntd < count; cntd++)
                {
                    IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cntd, 1);

                    if (rubyNodedata != null)
                    {
                        while (rubyNodedata.MoveNext() == true)
                        {
                            ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;
                            if (rubyNodedataG.RubyInfo == true)
                            {
                                rubyNodedataG.RubyInfo = false;
                            }
                            else
                            {
                                blkcheck = true;
                            }
                        }
                    }

                    if (!blkcheck)
                    {
                        break;
                    }
                }
            }
            // The returned index is the entry that ended the run, or Count.
            return count;
        }

        /// <summary>
        /// ルビチェック処理
        /// </summary>
        private void RubyCheck()
        {
            // Finds the base for each reading run and removes what may not stay. A reading with no
            // base in front of it loses RubyInfo, and so does one right after a table marker. Tabs
            // between base characters and any ｜ used as a base marker are then deleted.
            string TrgData;
            bool rubyblk = false;
            this.deleteData.Clear();
            TrgData = string.Empty;
            //文字列を格納、ルビの情報がある場合にルビ対象の終了をみなす
            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;
                        bool blkcheck = false;
                        // TrgData holds the text since the last line break or delimiter entry and
                        // is reset at either one; only its ｜ test is used.
                        if (rubyNodedataG.CrlfType == true)
                        {
                            blkcheck = true;
                        }
                        else
                        {
                            foreach (string SepaLine in this.separateList)
                            {
                                if (rubyNodedataG.WordData.IndexOf(SepaLine) >= 0)
                                {
                                    blkcheck = true;
                                    break;
                                }
                            }
                        }
                        if (blkcheck == true)
                        {
                            TrgData = string.Empty;
                            blkcheck = false;
                        }
                        else
                        {
                            TrgData = TrgData + rubyNodedataG.WordData;
                        }

                        if (rubyNodedataG.RubyInfo == true)
                        {
                            // rubyblk carries a block set by a table marker: every following
                            // reading entry loses RubyInfo until an entry that is not a reading
                            // resets the flag.
                            if (rubyblk == true)
                            {
                                rubyNodedataG.RubyInfo = false;
                                break;
                            }
                            bool itaEndKey = false;

                            // In DoubleParentheses mode, a ｜ earlier in the same sentence marks where
                            // the base starts explicitly. Every character back to it becomes base,
                            // and the ｜ itself is queued for deletion.
                            if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses)
                            {
                                if(TrgData.Contains(RUBY_BASE_START_SYMBOL))
                                {
                                    itaEndKey = true;
                                }
                            }
                            // Walks back from the entry before the reading. A table marker cancels
                            // the reading and stops the walk, and an entry that is already base or
                            // reading ends it. Otherwise the entry becomes base if it is a kanji,
                            // or in ｜ mode anything but the ｜ itself; tab entries keep the walk
                            // going without becoming base.
                            for (int cntRub = (cnt - 1); cntRub >= 0; cntRub--)
                            {
                                bool itaStartChBlk = true;
                                IEnumerator pNodedata = this.characterInfoList.GetEnumerator(cntRub, 1);

                                if (pNodedata != null)
                                {
                                    while (pNodedata.MoveNext() == true)
                                    {

                                        ConvertRtf2TextData pNodedataG = (ConvertRtf2TextData)pNodedata.Current;
                                        if (pNodedataG.TblRowGroupData || pNodedataG.TblRowGroupCloseData || pNodedataG.TblRowData || pNodedataG.TblRowCloseData || pNodedataG.TblCellData || pNodedataG.TblCellCloseData)
                                        {
                                            rubyNodedataG.RubyInfo = false;
                                            rubyblk = true;
                                            break;

                                        }

                                        if (!pNodedataG.RubyInfo && !pNodedataG.TergetRubyInfo)
                                        {
                                            itaStartChBlk = false;
                                            if (itaEndKey == true)
                                            {
                                                if (pNodedataG.WordData.Equals(RUBY_BASE_START_SYMBOL))
                                                {
                                                    deleteData.Add(cntRub);
                                                    itaStartChBlk = false;
                                                }
                                                else
                                                {
                                                    itaStartChBlk = true;
                                                }
                                            }
                                            else
                                            {
                                                // Without an explicit ｜ the base is the run of kanji
                                                // just before the reading. Example: これは漢字(かんじ) gives
                                                // base 漢字, because は is not a kanji and stops the
                                                // walk.
                                                itaStartChBlk = IsKanji(pNodedataG.WordData);

                                            }
                                            if (pNodedataG.WordData != "\t")
                                            {
                                                if (itaStartChBlk)
                                                {
                                                    pNodedataG.SetTergetRubyInfo(true);
                                                }
                                            }
                                            else
                                            {
                                                itaStartChBlk = true;
                                            }
                                            // CheckRubyRun is told whether the walk may continue. It
                                            // scans forward from the reading and returns where the
                                            // reading run ends, and that becomes the outer loop
                                            // index.
                                            cnt = CheckRubyRun(cnt, itaStartChBlk);

                                        }
                                        else
                                        {
                                            // An earlier base or reading entry ends the walk, so
                                            // base text already set by CheckBracketsRuby is kept
                                            // as it is.
                                            itaStartChBlk = false;
                                        }

                                    }
                                    if (!itaStartChBlk)
                                    {
                                        break;
                                    }
                                }
                                if (rubyblk)
                                {
                                    break;
                                }
                            }

                        }
                        else
                        {
                            // An entry that is not a reading ends any block carried from a table
                            // marker.
                            rubyblk = false;
                        }
                    }
                }
            }

            //ルビ対象範囲を設定する
            bool itaChk = false;
            // Second pass: tab entries between two base entries are queued for deletion, and a
            // non-tab entry that is not base breaks the pair. cnt-- makes the second base of a
            // pair the start of the next pair, so every gap in a base run is checked. Example: 漢,
            // tab, 字 queues the tab.
            int saveStart = 0;
            for (int cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;
                        if (rubyNodedataG.TergetRubyInfo == true)
                        {
                            if (itaChk == false)
                            {
                                saveStart = cnt;
                                itaChk = true;
                            }
                            else
                            {
                                for (int cnt2 = saveStart + 1; cnt2 < cnt; cnt2++)
                                {
                                    this.deleteData.Add(cnt2);

                                }
                                itaChk = false;
                                cnt--;
                            }
                        }
                        else
                        {
                            if (itaChk == true && rubyNodedataG.WordData == "\t")
                            {

                            }
                            else
                            {
                                itaChk = false;
                            }
                        }
                    }
                }

            }
            // Sort merges the ｜ indices from the first pass with the tab indices from this one
            // into the ascending order that the reverse removal needs.
            this.deleteData.Sort();


            for (int cnt2 = (this.deleteData.Count - 1); cnt2 >= 0; cnt2--)
            {
                this.characterInfoList.RemoveAt(this.deleteData[cnt2]);
            }

            this.deleteData.Clear();
        }

        /// <summary>
        /// orglenに指定された文字数、または強制終了フラグが立つまで対象のデータを参照する
        /// </summary>
        /// <param name="index">開始位置</param>
        /// <param name="checkKanji"></param>
        /// <returns>開始位置</returns>
        private int CheckRubyRun(int index, bool checkKanji)
        {
            // Scans forward from index over reading entries, passing over entries without text.
            // When checkKanji is false every reading in the run loses RubyInfo, so a reading with
            // no base becomes plain text. Example: in Parentheses mode かな(よみ) has no kanji before
            // the bracket, so (よみ) stays plain text.
            bool blkcheck = false;
            int cnt;
            for (cnt = index; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData rubyNodedataG = (ConvertRtf2TextData)rubyNodedata.Current;
                        if ((rubyNodedataG.RubyInfo == true) && (!string.IsNullOrEmpty(rubyNodedataG.WordData)))
                        {
                            if (!checkKanji)
                            {
                                rubyNodedataG.SetRubyInfo(false);
                            }
                        }
                        else if (!string.IsNullOrEmpty(rubyNodedataG.WordData))
                        {
                            blkcheck = true;
                            break;
                        }
                    }
                    if (blkcheck)
                    {
                        break;
                    }
                }
            }
            // Returns the first entry with text that is not a reading, or Count, which RubyCheck
            // uses as its new loop index.
            return cnt;
        }

        /// <summary>
        /// ルビ対象の文字をモノルビに変換する
        /// </summary>        
        private void MonoRubyCheck()
        {
            // Splits each ruby group with a base of two or more characters into one reading per
            // base character. Scanning with the previous entry, it keeps the base run's start
            // index and text, and the last reading index and the reading text. When a reading run
            // ends, brackets and tabs are stripped from the reading and getMonoRuby splits it; a
            // non-null result is written back by MakeMonoRuby.
            int rubCount;
            int TgrStartRubCount = 0;
            int TgrEndRubCount = 0;
            StringBuilder TgrData = new StringBuilder();
            StringBuilder rubyData = new StringBuilder();
            ConvertRtf2TextData saveRubyInfo = new ConvertRtf2TextData();

            this.deleteData.Clear();

            for (rubCount = 0; rubCount < this.characterInfoList.Count; rubCount++)
            {
                IEnumerator rubyNodedata = this.characterInfoList.GetEnumerator(rubCount, 1);

                if (rubyNodedata != null)
                {
                    while (rubyNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData nodedata = (ConvertRtf2TextData)rubyNodedata.Current;
                        if (nodedata.RubyInfo == false && saveRubyInfo.RubyInfo == true)
                        {
                            // Single-character bases are left as they are; both buffers are
                            // cleared at the end of the reading run either way.
                            if (TgrData.Length > 1 && rubyData.Length > 0)
                            {

                                string value = TgrData.ToString();
                                if (value.Length > 1)
                                {
                                    if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses)
                                    {
                                        rubyData.Replace("(", string.Empty);
                                        rubyData.Replace(")", string.Empty);
                                    }
                                    else if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses)
                                    {
                                        rubyData.Replace("《", string.Empty);
                                        rubyData.Replace("》", string.Empty);
                                    }
                                    rubyData.Replace("\t", string.Empty);
                                    string valueRuby = rubyData.ToString();
                                    string[] mnorubyInfo = null;

                                    mnorubyInfo = getMonoRuby(valueRuby, value);

                                    if (mnorubyInfo != null)
                                    {
                                        MakeMonoRuby(mnorubyInfo, TgrStartRubCount, TgrEndRubCount);
                                    }

                                    TgrData.Clear();
                                    rubyData.Clear();
                                }
                            }
                        }
                        if (nodedata.RubyInfo == false && saveRubyInfo.RubyInfo == true)
                        {
                            TgrData.Clear();
                            rubyData.Clear();
                        }
                        if (nodedata.TergetRubyInfo == true)
                        {
                            if (saveRubyInfo.TergetRubyInfo != nodedata.TergetRubyInfo)
                            {
                                TgrData.Clear();
                                TgrStartRubCount = rubCount;
                            }
                            TgrData.Append(nodedata.WordData);
                        }
                        if (nodedata.RubyInfo == true)
                        {
                            TgrEndRubCount = rubCount;
                            rubyData.Append(nodedata.WordData);
                        }
                        saveRubyInfo = nodedata;
                    }
                }

            }
            // A group that runs to the end of the list has no following entry to trigger the
            // split, so it is handled here; this check also accepts a one-character base.
            if (TgrData.Length > 0 && rubyData.Length > 0)
            {
                string value = TgrData.ToString();
                if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses)
                {
                    rubyData.Replace("(", string.Empty);
                    rubyData.Replace(")", string.Empty);
                }
                else if (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses)
                {
                    rubyData.Replace("《", string.Empty);
                    rubyData.Replace("》", string.Empty);
                }
                string valueRuby = rubyData.ToString();
                string[] mnorubyInfo = null;
                valueRuby = valueRuby.Replace("\t", string.Empty);
                mnorubyInfo = getMonoRuby(valueRuby, value);

                if (mnorubyInfo != null)
                {
                    MakeMonoRuby(mnorubyInfo, TgrStartRubCount, TgrEndRubCount);
                }

                TgrData.Clear();
                rubyData.Clear();

            }
            // MakeMonoRuby only queues the surplus slots, so indices stay valid during the scan;
            // they are removed here from the highest down.
            for (int i = (deleteData.Count - 1); i >= 0; i--)
            {
                this.characterInfoList.RemoveAt(deleteData[i]);
            }

            this.deleteData.Clear();

        }

        /// <summary>
        /// ルビ対象の文字をモノルビに変換する
        /// </summary>
        /// <param name="rubyInfo">ルビ文字配列</param>
        /// <param name="trgRubyIndex"></param>
        /// <param name="rubyIndex"></param>
        private void MakeMonoRuby(string[] rubyInfo,int trgRubyIndex, int rubyIndex)
        {
            // Rewrites the slots from trgRubyIndex on, in place, as base, reading, base, reading,
            // and so on, and queues the slots left over up to rubyIndex for deletion. The base
            // entries are cloned first because the rewrite overwrites later base slots before they
            // would be read.
            ArrayList chkbase = new ArrayList();
            int count;
            int rubyCount;
            bool isFlg = false;
            for (count = trgRubyIndex; count <= rubyIndex; count++)
            {
                IEnumerator rNodedata = this.characterInfoList.GetEnumerator(count, 1);

                if (rNodedata != null)
                {
                    while (rNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData nodedata = (ConvertRtf2TextData)rNodedata.Current;
                        if (nodedata.TergetRubyInfo == true)
                        {
                            ConvertRtf2TextData data = new ConvertRtf2TextData();
                            data = nodedata.Clone();
                            chkbase.Add(data);
                        }
                        else
                        {
                            isFlg = true;
                        }
                    }
                }
                if (isFlg == true)
                {
                    break;
                }
            }
            rubyCount = 0;
            // Example: base 漢字 at 10–11 and reading (かんじ) at 12–16, and the splitter returns かん
            // and じ. Slots 10–13 become 漢, かん, 字, じ, the loop stops at 14, and 14–16 are queued.
            // MakeHtmlData then writes <ruby>漢<rt>かん</rt>字<rt>じ</rt></ruby>.
            for (count = trgRubyIndex; count < characterInfoList.Count; count++)
            {
                if (rubyCount >= rubyInfo.Length)
                {
                    break;
                }
                IEnumerator rNodedata = this.characterInfoList.GetEnumerator(count, 1);

                if (rNodedata != null)
                {
                    while (rNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData work = (ConvertRtf2TextData)rNodedata.Current;
                        IEnumerator rNodeCopydata = chkbase.GetEnumerator(rubyCount, 1);

                        if (rNodeCopydata != null)
                        {
                            while (rNodeCopydata.MoveNext() == true)
                            {
                                ConvertRtf2TextData CopyData = (ConvertRtf2TextData)rNodeCopydata.Current;
                                // All flags are copied from the cloned base, so this slot becomes
                                // that base character with its formatting.
                                work.FontSize = CopyData.FontSize;
                                work.CrlfType = CopyData.CrlfType;
                                work.BoldType = CopyData.BoldType;
                                work.ItalicType = CopyData.ItalicType;
                                work.UndlerLineType = CopyData.UndlerLineType;
                                work.DelimiterWordType = CopyData.DelimiterWordType;
                                work.WordData = CopyData.WordData;
                                work.TergetRubyInfo = CopyData.TergetRubyInfo;
                                work.RubyInfo = CopyData.RubyInfo;
                                work.TblRowGroupData = CopyData.TblRowGroupData;
                                work.TblRowGroupCloseData = CopyData.TblRowGroupCloseData;
                                work.TblRowData = CopyData.TblRowData;
                                work.TblRowCloseData = CopyData.TblRowCloseData;
                                work.TblCellData = CopyData.TblCellData;
                                work.TblCellCloseData = CopyData.TblCellCloseData;
                                work.TblCellCount = CopyData.TblCellCount;
                                work.TblCellCloseCount = CopyData.TblCellCloseCount;
                            }
                        }

                    }
                    // The next slot becomes the reading for that base character, with bold, italic
                    // and underline turned off.
                    IEnumerator rNodeDeletedata = this.characterInfoList.GetEnumerator(++count, 1);

                    if (rNodeDeletedata != null)
                    {
                        while (rNodeDeletedata.MoveNext() == true)
                        {
                            ConvertRtf2TextData DeleteData = (ConvertRtf2TextData)rNodeDeletedata.Current;
                            DeleteData.TergetRubyInfo = false;
                            DeleteData.RubyInfo = true;
                            DeleteData.BoldType = false;
                            DeleteData.ItalicType = false;
                            DeleteData.UndlerLineType = false;
                            DeleteData.WordData = rubyInfo[rubyCount];


                        }
                    }
                }
                rubyCount++;
            }
            // Slots between the end of the written pairs and rubyIndex are surplus, and each of
            // their indices is queued in deleteData.
            if (rubyIndex >= count)
            {
                for (int delCount = count; delCount <= rubyIndex; delCount++)
                {
                    IEnumerator rNodedata = this.characterInfoList.GetEnumerator(count, 1);

                    if (rNodedata != null)
                    {
                        while (rNodedata.MoveNext() == true)
                        {
                            this.deleteData.Add(delCount);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 装飾タグを挿入する単語の正規化処理
        /// </summary>
        private void DelimiterDecorationWordCheck()
        {
            // Prepares delimiters and tabs for MakeHtmlData. Readings lose bold, italic and
            // underline. Every other entry whose text contains a separateList string is flagged
            // DelimiterWordType. Tabs are removed unless they are delimiters themselves, and a tab
            // delimiter is removed as well when it comes first or follows a line break, a
            // delimiter or a table marker.
            int cnt;

            ConvertRtf2TextData saveIndex = null;
            List<int> deleteList = new List<int>();
            for (cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rNodedata != null)
                {
                    while (rNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData work = (ConvertRtf2TextData)rNodedata.Current;
                        // Ruby readings carry no formatting of their own; their markup comes from
                        // the surrounding base run.
                        if (work.RubyInfo == true && work.TergetRubyInfo == false)
                        {
                            work.BoldType = false;
                            work.ItalicType = false;
                            work.UndlerLineType = false;
                        }
                        else
                        {
                            bool blk = false;
                            foreach (string SepaLine in this.separateList)
                            {
                                if (work.WordData.IndexOf(SepaLine) >= 0)
                                {
                                    blk = true;
                                    break;
                                }
                            }

                            if (work.WordData == "\t" && !blk)
                            {
                                deleteList.Add(cnt);
                            }

                            if (saveIndex != null)
                            {
                                if ((saveIndex.CrlfType == true) || (saveIndex.DelimiterWordType == true)
                                    || (saveIndex.TblRowGroupData == true) || (saveIndex.TblRowGroupCloseData == true) || (saveIndex.TblRowData == true) || (saveIndex.TblRowCloseData == true)
                                    || (saveIndex.TblCellData == true) || (saveIndex.TblCellCloseData == true))
                                {
                                    if (blk && work.WordData == "\t")
                                    {
                                        deleteList.Add(cnt);
                                    }
                                }
                            }
                            else
                            {
                                if (work.WordData == "\t")
                                {
                                    if (blk)
                                    {
                                        deleteList.Add(cnt);
                                    }
                                }
                            }

                            if (blk)
                            {
                                work.DelimiterWordType = true;
                            }

                            // saveIndex tracks the previous entry that is not a reading, so
                            // readings are skipped when deciding what precedes a tab delimiter.
                            saveIndex = work;                          
                        }
                    }
                }
            }
            // deleteList was filled in ascending order and is removed from the top.
            for (int cnt2 = (deleteList.Count - 1); cnt2 >= 0; cnt2--)
            {
                this.characterInfoList.RemoveAt(deleteList[cnt2]);
            }

        }

        /// <summary>
        /// 装飾タグを挿入する単語の正規化処理
        /// </summary>
        private void DelimiterOverlapWordCheck()
        {
            // Of adjacent delimiter entries only the last keeps DelimiterWordType, and a delimiter
            // directly before a line-break marker loses it. Because MakeHtmlData closes the id
            // span after a flagged entry, a run such as 。」 with both registered ends one span
            // after 」 instead of one after each.
            int cnt;
            for (cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rNodedata != null)
                {
                    while (rNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData work = (ConvertRtf2TextData)rNodedata.Current;
                        if (cnt > 0)
                        {
                            IEnumerator rNodedata2 = this.characterInfoList.GetEnumerator(cnt - 1, 1);

                            if (rNodedata2 != null)
                            {
                                while (rNodedata2.MoveNext() == true)
                                {
                                    ConvertRtf2TextData work2 = (ConvertRtf2TextData)rNodedata2.Current;
                                    if (work.DelimiterWordType == true && work2.DelimiterWordType == true)
                                    {
                                        work2.DelimiterWordType = false;                                       
                                    }
                                    else if (work.CrlfType == true && work2.DelimiterWordType == true)
                                    {
                                        work2.DelimiterWordType = false;
                                    }

                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// スペース文字連続処理チェック処理
        /// </summary>
        private void SpaceWordCheck()
        {

            // Removes a half- or full-width space between two boundaries. The entry before it must
            // be a line break, delimiter, or row group, row or cell closing marker; the entry
            // after it must be a line break, a delimiter other than a tab, a row group, row or
            // cell opening marker, or a cell closing marker. The last entry is never removed
            // because it has no successor.
            int cnt;
            ConvertRtf2TextData saveIndex = new ConvertRtf2TextData();
            List<int> deleteList = new List<int>();

            for (cnt = 0; cnt < this.characterInfoList.Count; cnt++)
            {
                IEnumerator rNodedata = this.characterInfoList.GetEnumerator(cnt, 1);

                if (rNodedata != null)
                {
                    while (rNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData work = (ConvertRtf2TextData)rNodedata.Current;
                        if ((work.WordData == TrgMakeHalfSpace) || (work.WordData == TrgMakefSpace))
                        {
                            if ((cnt + 1) < this.characterInfoList.Count)
                            {
                                IEnumerator rNodedata2 = this.characterInfoList.GetEnumerator(cnt + 1, 1);

                                if (rNodedata2 != null)
                                {
                                    while (rNodedata2.MoveNext() == true)
                                    {
                                        ConvertRtf2TextData work2 = (ConvertRtf2TextData)rNodedata2.Current;
                                        if ((saveIndex.CrlfType == true) || (saveIndex.DelimiterWordType == true) ||
                                        (saveIndex.TblRowGroupCloseData == true) || (saveIndex.TblRowCloseData == true) || (saveIndex.TblCellCloseData == true))
                                        {
                                            if (work2.CrlfType == true || (work2.DelimiterWordType == true && work2.WordData != "\t")
                                                || (work2.TblRowGroupData == true) || (work2.TblRowData == true) || (work2.TblCellData == true) || (work2.TblCellCloseData == true))
                                            {
                                                deleteList.Add(cnt);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // saveIndex is the previous entry of any kind, spaces included. Example:
                        // break, space, space, break keeps both spaces, because each has the other
                        // space as a neighbour on one side.
                        saveIndex = work;
                    }
                }
            }
            for (int cnt2 = (deleteList.Count - 1); cnt2 >= 0; cnt2--)
            {
                this.characterInfoList.RemoveAt(deleteList[cnt2]);
            }


        }

        /// <summary>
        /// HTMLの構成を行う
        /// </summary>
        /// <param name="textFormat"></param>
        /// <param name="list">span ID 管理リスト</param>
        /// <returns>結果HTML文字列</returns>
        private string MakeHtmlData(string textFormat, List<string> list)
        {
            // Writes the HTML from characterInfoList in one pass, comparing each entry with the
            // one last recorded in beforeNodedata. Base text is buffered in rubyWork and reading
            // text in rubyWorkRpType, and each is flushed when its run ends. Open tags are tracked
            // by flags: boldFlg, italicFlg and underLineFlg for formatting, rubyFlg for a base
            // run, spanTagFlg for an open rt, isSpanIdNull for an open p, and isTableCheck inside
            // a table.
            StringBuilder work = new StringBuilder();
            StringBuilder rubyWork = new StringBuilder();
            StringBuilder rubyWorkRpType = new StringBuilder();
            int count;
            bool boldFlg = false;
            bool italicFlg = false;
            bool underLineFlg = false;
            bool spanTagFlg = false;
            bool rubyFlg = false;
            bool isSpanIdNull = false;
            bool isTableCheck = false;
            string SpanID;
            // isFistMake stays true over leading tabs; the first other entry opens a p element
            // when outside a table, and opens the first id span when it has text.
            bool isFistMake = true;

            ConvertRtf2TextData beforeNodedata = new ConvertRtf2TextData();
            for (count = 0; count < this.characterInfoList.Count; count++)
            {
                IEnumerator rNodedata = this.characterInfoList.GetEnumerator(count, 1);

                if (rNodedata != null)
                {
                    while (rNodedata.MoveNext() == true)
                    {
                        ConvertRtf2TextData nodedata = (ConvertRtf2TextData)rNodedata.Current;
                        if (isFistMake == true)
                        {
                            if (nodedata.WordData == "\t")
                            {
                                continue;
                            }
                            if (!string.IsNullOrEmpty(nodedata.WordData))
                            {
                                if (!isTableCheck)
                                {
                                    work.Append("<p>");
                                    isSpanIdNull = true;
                                }
                                // The format receives the incremented number, so with a format
                                // such as s{0} and maxid 5 the first id is s6. Each id is added to
                                // the caller's list in output order.
                                SpanID = String.Format(textFormat, this.SpanID = this.SpanID + 1);
                                list.Add(SpanID);
                                work.Append("<span id=\"");
                                work.Append(SpanID);
                                work.Append("\">");
                                work.Append(string.Empty);

                            }
                            isFistMake = false;
                        }
                        {
                            // After a delimiter, the next character closes italic, bold and
                            // underline, ends the id span and opens a new one; the flags are
                            // cleared so the tags are reopened below inside the new span if this
                            // character needs them.
                            if (beforeNodedata.DelimiterWordType == true && !string.IsNullOrEmpty(nodedata.WordData))
                            {
                                if (italicFlg)
                                {
                                    work.Append(HTMLTrgWordEffectEndItalic);
                                    italicFlg = false;
                                }
                                if (boldFlg)
                                {
                                    work.Append(HTMLTrgWordEffectEndBold);
                                    boldFlg = false;
                                }
                                if (underLineFlg)
                                {
                                    work.Append(HTMLTrgWordEffectEnd);
                                    underLineFlg = false;
                                }
                                work.Append(HTMLTrgWordEffectEnd);
                                if (count <= (this.characterInfoList.Count - 1))
                                {
                                    SpanID = String.Format(textFormat, this.SpanID = this.SpanID + 1);
                                    list.Add(SpanID);
                                    work.Append("<span id=\"");
                                    work.Append(SpanID);
                                    work.Append("\">");
                                    work.Append(string.Empty);
                                }                                
                            }
                            else if (string.IsNullOrEmpty(beforeNodedata.WordData))
                            {
                                // After an entry without text: a line break or cell opening
                                // followed by text opens a new id span, and a table closing
                                // followed by text opens a new p element as well.
                                if ((beforeNodedata.CrlfType == true && !string.IsNullOrEmpty(nodedata.WordData)) || (beforeNodedata.TblCellData == true && !string.IsNullOrEmpty(nodedata.WordData)))
                                {
                                    SpanID = String.Format(textFormat, this.SpanID = this.SpanID + 1);
                                    list.Add(SpanID);
                                    work.Append("<span id=\"");
                                    work.Append(SpanID);
                                    work.Append("\">");
                                    work.Append(string.Empty);
                                }
                                else if (beforeNodedata.TblRowGroupCloseData == true && !string.IsNullOrEmpty(nodedata.WordData))
                                {
                                    SpanID = String.Format(textFormat, this.SpanID = this.SpanID + 1);
                                    work.Append("<p>");
                                    isSpanIdNull = true;
                                    list.Add(SpanID);
                                    work.Append("<span id=\"");
                                    work.Append(SpanID);
                                    work.Append("\">");
                                    work.Append(string.Empty);
                                }

                            }
                            else if (string.IsNullOrEmpty(nodedata.WordData) && !string.IsNullOrEmpty(beforeNodedata.WordData))
                            {
                                // A marker right after text: italic and bold close when the
                                // marker's flags differ and are off, the id span closes, and
                                // underline closes last under the same test.
                                if (italicFlg != nodedata.ItalicType)
                                {
                                    if (!nodedata.ItalicType)
                                    {
                                        work.Append(HTMLTrgWordEffectEndItalic);
                                    }
                                }
                                if (boldFlg != nodedata.BoldType)
                                {
                                    if (!nodedata.BoldType)
                                    {
                                        work.Append(HTMLTrgWordEffectEndBold);
                                    }
                                }
                                if (spanTagFlg == nodedata.RubyInfo || !spanTagFlg)
                                {
                                    work.Append(HTMLTrgWordEffectEnd);
                                }
                                if (underLineFlg != nodedata.UndlerLineType)
                                {
                                    if (!nodedata.UndlerLineType)
                                    {
                                        work.Append(HTMLTrgWordEffectEnd);
                                    }

                                }
                            }
                            // Leaving a base run: open formatting is closed inside the buffered
                            // base, and rubyWork, which begins with the ruby opener, is appended
                            // to the output.
                            if (rubyFlg != nodedata.TergetRubyInfo)
                            {
                                if (rubyFlg)
                                {
                                    if (italicFlg)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectEndItalic);
                                        italicFlg = false;
                                    }
                                    if (boldFlg)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectEndBold);
                                        boldFlg = false;
                                    }
                                    if (underLineFlg)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectEnd);
                                        underLineFlg = false;
                                    }
                                    work.Append(rubyWork);
                                    rubyWork.Clear();
                                    rubyFlg = nodedata.TergetRubyInfo;
                                }
                            }

                            // Leaving a reading: </rt> is written, and </ruby> as well unless the
                            // next entry is base again, so mono-ruby pairs share one ruby element.
                            if (spanTagFlg != nodedata.RubyInfo)
                            {
                                if (spanTagFlg)
                                {
                                    rubyWorkRpType.Append(HTMLTrgWordEffectRubyRtEnd);
                                    if (!nodedata.TergetRubyInfo)
                                    {
                                        rubyWorkRpType.Append(HTMLTrgWordEffectRubyEnd);
                                    }
                                    work.Append(rubyWorkRpType);
                                    rubyWorkRpType.Clear();

                                    spanTagFlg = nodedata.RubyInfo;
                                    if (string.IsNullOrEmpty(nodedata.WordData) && !string.IsNullOrEmpty(beforeNodedata.WordData))
                                    {
                                        work.Append(HTMLTrgWordEffectEnd);
                                    }
                                }
                            }
                            // Start of a base run not directly after a reading: every open
                            // formatting tag is closed (each test is true exactly when that flag
                            // is on), the ruby opener is written, and the tags the base character
                            // needs are reopened further down inside the ruby.
                            if (nodedata.TergetRubyInfo == true)
                            {
                                if (rubyFlg != nodedata.TergetRubyInfo)
                                {
                                    if (!beforeNodedata.RubyInfo)
                                    {
                                        if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType) || (italicFlg != nodedata.ItalicType && !nodedata.ItalicType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndItalic);
                                            italicFlg = nodedata.ItalicType;
                                        }
                                        if ((boldFlg == nodedata.BoldType && nodedata.BoldType) || (boldFlg != nodedata.BoldType && !nodedata.BoldType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndBold);
                                            boldFlg = nodedata.BoldType;
                                        }
                                        if ((underLineFlg == nodedata.UndlerLineType && nodedata.UndlerLineType) || (underLineFlg != nodedata.UndlerLineType && !nodedata.UndlerLineType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEnd);
                                            underLineFlg = nodedata.UndlerLineType;
                                        }

                                        if (RubyExtensions.IsOriginalRuby)
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectRubySatrtOriginal);
                                        }
                                        else
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectRubySatrt);
                                        }
                                    }
                                }
                                // Within a base run the formatting can change per character;
                                // closing bold while italic is open writes </i></b><i>, so the
                                // tags stay nested as underline, bold, italic.
                                if (italicFlg != nodedata.ItalicType)
                                {
                                    if (!nodedata.ItalicType)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectEndItalic);
                                        italicFlg = nodedata.ItalicType;
                                    }
                                }
                                if (boldFlg != nodedata.BoldType)
                                {
                                    if (!nodedata.BoldType)
                                    {
                                        if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndItalic);
                                            rubyWork.Append(HTMLTrgWordEffectEndBold);
                                            rubyWork.Append(HTMLTrgWordEffectStartItalic);
                                        }
                                        else
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndBold);
                                        }
                                        boldFlg = nodedata.BoldType;
                                    }
                                }
                                // Closing underline likewise closes and reopens whichever of bold
                                // and italic are on, keeping the same nesting.
                                if (underLineFlg != nodedata.UndlerLineType)
                                {
                                    if (!nodedata.UndlerLineType)
                                    {
                                        if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType) && (boldFlg == nodedata.BoldType && nodedata.BoldType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndItalic);
                                            rubyWork.Append(HTMLTrgWordEffectEndBold);
                                            rubyWork.Append(HTMLTrgWordEffectEnd);
                                            rubyWork.Append(HTMLTrgWordEffectStartBold);
                                            rubyWork.Append(HTMLTrgWordEffectStartItalic);
                                        }
                                        else if ((boldFlg == nodedata.BoldType && nodedata.BoldType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndBold);
                                            rubyWork.Append(HTMLTrgWordEffectEnd);
                                            rubyWork.Append(HTMLTrgWordEffectStartBold);
                                        }
                                        else if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType))
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEndItalic);
                                            rubyWork.Append(HTMLTrgWordEffectEnd);
                                            rubyWork.Append(HTMLTrgWordEffectStartItalic);
                                        }
                                        else
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectEnd);
                                        }
                                        underLineFlg = nodedata.UndlerLineType;
                                    }
                                }

                                if (underLineFlg != nodedata.UndlerLineType)
                                {
                                    if (nodedata.UndlerLineType)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectStartUnderLine);
                                    }
                                }
                                if (boldFlg != nodedata.BoldType)
                                {
                                    if (nodedata.BoldType)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectStartBold);
                                    }
                                }
                                if (italicFlg != nodedata.ItalicType)
                                {
                                    if (nodedata.ItalicType)
                                    {
                                        rubyWork.Append(HTMLTrgWordEffectStartItalic);
                                    }
                                }
                                // Right after the ruby opener, the formatting closed before it is
                                // reopened in the order underline, bold, italic.
                                if (rubyFlg != nodedata.TergetRubyInfo)
                                {
                                    if (!beforeNodedata.RubyInfo)
                                    {
                                        if (underLineFlg == nodedata.UndlerLineType && nodedata.UndlerLineType)
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectStartUnderLine);
                                        }
                                        if (boldFlg == nodedata.BoldType && nodedata.BoldType)
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectStartBold);
                                        }
                                        if (italicFlg == nodedata.ItalicType && nodedata.ItalicType)
                                        {
                                            rubyWork.Append(HTMLTrgWordEffectStartItalic);
                                        }
                                    }
                                }
                                rubyFlg = nodedata.TergetRubyInfo;
                                // Tab entries take part in the comparisons but are never written.
                                if (nodedata.WordData != "\t")
                                {
                                    rubyWork.Append(nodedata.WordData);
                                }
                                beforeNodedata = nodedata;
                                underLineFlg = nodedata.UndlerLineType;
                                boldFlg = nodedata.BoldType;
                                italicFlg = nodedata.ItalicType;
                            }
                            else
                            {
                                if (nodedata.RubyInfo == true)
                                {
                                    // Bracket characters of the current mode are left out of the
                                    // reading. The first other reading character opens rt, and
                                    // spaces and tabs are stripped from the buffer after each
                                    // character.
                                    if (!CheckMakeRubyData(nodedata.WordData))
                                    {
                                        if (spanTagFlg != nodedata.RubyInfo)
                                        {
                                            rubyWorkRpType.Append(HTMLTrgWordEffectRubyRtSatrt);
                                            spanTagFlg = nodedata.RubyInfo;
                                        }
                                        if (nodedata.WordData != "\t")
                                        {
                                            rubyWorkRpType.Append(nodedata.WordData);
                                            rubyWorkRpType.Replace("\t", string.Empty);
                                        }
                                        rubyWorkRpType.Replace(TrgMakeHalfSpace, string.Empty);
                                        rubyWorkRpType.Replace(TrgMakefSpace, string.Empty);
                                    }
                                    // beforeNodedata is updated even for skipped brackets, so the
                                    // next entry sees a reading before it.
                                    beforeNodedata = nodedata;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(nodedata.WordData))
                                    {
                                        // Opening a table closes an open p element, because a
                                        // figure may not sit inside a paragraph, and sets
                                        // isTableCheck, which suppresses p and <br /> output until
                                        // the table closes.
                                        if (nodedata.TblRowGroupData)
                                        {
                                            if (isSpanIdNull)
                                            {
                                                work.Append("</p>");
                                                isSpanIdNull = false;
                                            }
                                            isTableCheck = true;
                                            work.Append(HTMLTrgWordEffectHyouStart);
                                            work.Append(HTMLTrgWordEffectTblStart);
                                        }
                                        if (nodedata.TblRowGroupCloseData)
                                        {
                                            work.Append(HTMLTrgWordEffectTblEnd);
                                            work.Append(HTMLTrgWordEffectHyouEnd);
                                            isTableCheck = false;
                                        }
                                        if (nodedata.TblRowData)
                                        {
                                            work.Append(HTMLTrgWordEffectTblRowStart);
                                        }
                                        if (nodedata.TblRowCloseData)
                                        {
                                            work.Append(HTMLTrgWordEffectTblRowEnd);
                                        }
                                        // spanyongTg starts as a single space and gains colspan
                                        // and rowspan only for values above 0. Example: ColumnSpan
                                        // 2 and RowSpan 0 give <td colspan="2" style=…>.
                                        if (nodedata.TblCellData)
                                        {
                                            string spanyongTg = " ";
                                            if (0 < nodedata.TblCellColumnSpan)
                                            {
                                                spanyongTg = spanyongTg + @"colspan=""" + nodedata.TblCellColumnSpan.ToString() + @""" ";
                                            }
                                            if (0 < nodedata.TblCellRowSpan)
                                            {
                                                spanyongTg = spanyongTg + @"rowspan=""" + nodedata.TblCellRowSpan.ToString() + @""" ";
                                            }
                                            work.Append(string.Format(HTMLTrgWordEffectCellStart, spanyongTg));
                                        }
                                        if (nodedata.TblCellCloseData)
                                        {
                                            work.Append(HTMLTrgWordEffectCellEnd);
                                        }
                                        // Line breaks inside a table write nothing. Outside one, a
                                        // paragraph break closes the open p element, if any, and
                                        // opens a new one, while a LineBreak writes <br />.
                                        if (nodedata.CrlfType == true)
                                        {
                                            if (!isTableCheck)
                                            {
                                                if (nodedata.SplitParagraph)
                                                {
                                                    if (isSpanIdNull)
                                                    {
                                                        work.Append("</p>");
                                                    }
                                                    work.Append("<p>");
                                                    isSpanIdNull = true;
                                                }
                                                else
                                                {
                                                    work.Append("<br />");
                                                }

                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Plain text: formatting that turns off is closed first,
                                        // then formatting that turns on is opened, keeping the
                                        // nesting underline, bold, italic.
                                        if (italicFlg != nodedata.ItalicType)
                                        {
                                            if (!nodedata.ItalicType)
                                            {
                                                work.Append(HTMLTrgWordEffectEndItalic);
                                            }
                                        }
                                        if (boldFlg != nodedata.BoldType)
                                        {
                                            if (!nodedata.BoldType)
                                            {
                                                if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndItalic);
                                                    work.Append(HTMLTrgWordEffectEndBold);
                                                    work.Append(HTMLTrgWordEffectStartItalic);
                                                }
                                                else
                                                {
                                                    work.Append(HTMLTrgWordEffectEndBold);
                                                }
                                            }
                                        }
                                        if (underLineFlg != nodedata.UndlerLineType)
                                        {
                                            if (!nodedata.UndlerLineType)
                                            {
                                                if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType)
                                                    && (boldFlg == nodedata.BoldType && nodedata.BoldType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndItalic);
                                                    work.Append(HTMLTrgWordEffectEndBold);
                                                    work.Append(HTMLTrgWordEffectEnd);
                                                    work.Append(HTMLTrgWordEffectStartBold);
                                                    work.Append(HTMLTrgWordEffectStartItalic);
                                                }
                                                else if ((boldFlg == nodedata.BoldType && nodedata.BoldType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndBold);
                                                    work.Append(HTMLTrgWordEffectEnd);
                                                    work.Append(HTMLTrgWordEffectStartBold);
                                                }
                                                else if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndItalic);
                                                    work.Append(HTMLTrgWordEffectEnd);
                                                    work.Append(HTMLTrgWordEffectStartItalic);
                                                }
                                                else
                                                {
                                                    work.Append(HTMLTrgWordEffectEnd);
                                                }
                                            }
                                        }
                                        if (underLineFlg != nodedata.UndlerLineType)
                                        {
                                            if (nodedata.UndlerLineType)
                                            {
                                                if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType)
                                                    && (boldFlg == nodedata.BoldType && nodedata.BoldType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndItalic);
                                                    work.Append(HTMLTrgWordEffectEndBold);
                                                    work.Append(HTMLTrgWordEffectStartUnderLine);
                                                    work.Append(HTMLTrgWordEffectStartBold);
                                                    work.Append(HTMLTrgWordEffectStartItalic);

                                                }
                                                else if ((boldFlg == nodedata.BoldType && nodedata.BoldType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndBold);
                                                    work.Append(HTMLTrgWordEffectStartUnderLine);
                                                    work.Append(HTMLTrgWordEffectStartBold);
                                                }
                                                else if ((italicFlg == nodedata.ItalicType && nodedata.ItalicType))
                                                {
                                                    work.Append(HTMLTrgWordEffectEndItalic);
                                                    work.Append(HTMLTrgWordEffectStartUnderLine);
                                                    work.Append(HTMLTrgWordEffectStartItalic);
                                                }
                                                else
                                                {
                                                    work.Append(HTMLTrgWordEffectStartUnderLine);
                                                }
                                            }
                                        }
                                        if (boldFlg != nodedata.BoldType)
                                        {
                                            if (nodedata.BoldType)
                                            {
                                                work.Append(HTMLTrgWordEffectStartBold);
                                            }
                                        }
                                        if (italicFlg != nodedata.ItalicType)
                                        {
                                            if (nodedata.ItalicType)
                                            {
                                                work.Append(HTMLTrgWordEffectStartItalic);
                                            }
                                        }
                                        if (nodedata.WordData != "\t")
                                        {
                                            // Text is HTML-encoded, so <, > and & in the document
                                            // come out as entities; tab entries are skipped.
                                            string makeWord = HttpUtility.HtmlEncode(nodedata.WordData);
                                            work.Append(makeWord);
                                        }                                           
                                    }
                                    // The flags take this entry's values for markers as well as
                                    // for text; any closing tags for a marker come only from the
                                    // marker-after-text branch above.
                                    if (boldFlg != nodedata.BoldType)
                                    {
                                        boldFlg = nodedata.BoldType;
                                    }
                                    if (italicFlg != nodedata.ItalicType)
                                    {
                                        italicFlg = nodedata.ItalicType;
                                    }
                                    if (underLineFlg != nodedata.UndlerLineType)
                                    {
                                        underLineFlg = nodedata.UndlerLineType;
                                    }

                                    beforeNodedata = nodedata;
                                }
                            }
                        }

                    }
                }
            }
            // End of input: a pending base run and a pending reading are flushed with their
            // closing tags; otherwise any open underline, italic and bold are closed.
            if (rubyFlg)
            {
                if (underLineFlg)
                {
                    rubyWork.Append(HTMLTrgWordEffectEnd);
                }
                if (italicFlg)
                {
                    rubyWork.Append(HTMLTrgWordEffectEndItalic);
                }
                if (boldFlg)
                {
                    rubyWork.Append(HTMLTrgWordEffectEndBold);
                }
                work.Append(rubyWork);
                rubyWork.Clear();
            }
            if (spanTagFlg)
            {
                rubyWorkRpType.Append(HTMLTrgWordEffectRubyRtEnd);
                rubyWorkRpType.Append(HTMLTrgWordEffectRubyEnd);
                work.Append(rubyWorkRpType);
                rubyWorkRpType.Clear();
            }
            if (!rubyFlg && !spanTagFlg)
            {
                if (underLineFlg)
                {
                    work.Append(HTMLTrgWordEffectEnd);
                }
                if (italicFlg)
                {
                    work.Append(HTMLTrgWordEffectEndItalic);
                }
                if (boldFlg)
                {
                    work.Append(HTMLTrgWordEffectEndBold);
                }

            }
            // The last id span is closed only when the last recorded entry had text.
            if (!string.IsNullOrEmpty(beforeNodedata.WordData))
            {
                work.Append(HTMLTrgWordEffectEnd);
            }

            // The final </p> is written only outside a table and only while a p element is open.
            if (!isTableCheck)
            {
                if (isSpanIdNull)
                {
                    work.Append("</p>");
                }

            }
            // Removes empty structures. The Table.Columns child produces a figure holding an empty
            // table; removing the empty table first leaves an empty figure for the next Replace to
            // remove, so the order of these calls matters. The third Replace joins tables that
            // directly follow each other.
            work.Replace("<table" + " style=\"border-collapse: collapse; table-layout: auto; " + "\"" + "></table>", string.Empty);
            work.Replace("<figure" + " style=\"margin-top: 0px; margin-right: 0px; margin-bottom: 0px; margin-left: 0px; " + "\"" + "></figure>", string.Empty);
            work.Replace("</table><table" + " style=\"border-collapse: collapse; table-layout: auto; " + "\"" + ">", string.Empty);

            return work.ToString();

        }


        /// <summary>
        /// ルビ用にしようされているキーワードの一致確認
        /// </summary>
        /// <param name="tergetText">対象のテキスト情報</param>
        /// <returns></returns>
        private bool CheckMakeRubyData(string tergetText)
        {
            // True for either bracket of the current mode; None mode always gives false.
            bool retData = false;

            if ((RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses && tergetText.IndexOf("(") >= 0) ||
                (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.Parentheses && tergetText.IndexOf(")") >= 0))
            {
                retData = true;
            }
            else if ((RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses && tergetText.IndexOf("《") >= 0) ||
                (RubyExtensions.RubyTextType == ImportRubyTextTypeEnum.DoubleParentheses && tergetText.IndexOf("》") >= 0))
            {
                retData = true;
            }
            return retData;
        }

        /// <summary>
        /// 判別
        /// </summary>
        /// <param name="str">対象文字</param>
        /// <returns></returns>
        private bool IsKanji(string str)
        {
            //CJKユニファイド漢字拡張A (かんい) （の一部）- U+3400-U+4DFFの4B(16進数)
            //CJKユニファイド漢字 - U+4E00-U+9FFFの42,000字
            //CJK互換漢字 - U+F900 - U+FAFFの512文字
            //U+20000から始まるシエン拡張に含まれる55,000字の漢字
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"[仝〆〇ヶ々\u3400-\u9FFF\uF900-\uFAFF]|[\uD840-\uD87F][\uDC00-\uDFFF]");
        }


        #endregion
    }
}
