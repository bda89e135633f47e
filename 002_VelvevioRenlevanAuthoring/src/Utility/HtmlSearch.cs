/*
 * Finds the next or previous occurrence of a text among the phrase spans of a document, starting
 * from a given span and character position. The constructor decides which search can work: the
 * mshtml constructors feed ExecuteSearch and the XDocument constructor feeds ExecuteSearchX. The
 * other method then returns false because its document is null. Both methods list candidate spans
 * in document order, or reversed for a backward search, skip to the start span, and pass each
 * span's markup to HtmlElementOperator for the text match. CancelCheckEvent is polled throughout,
 * and a cancel also returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using mshtml;
using System.Xml.Linq;
using Velvevio.Controls;

namespace Velvevio.Renlevan.Authoring.Utility
{
    public partial class HtmlSearch
    {
        public enum SearchDirection
        {
            Previous,
            Next
        }


        protected HtmlParser htmlParser;
        protected mshtml.HTMLDocument htmlDocument;
        protected XDocument searchXDocument;
        /// <summary>
        /// Decides which SPAN elements count as phrases; ExecuteSearch skips any span for which it
        /// returns none.
        /// </summary>
        protected PhraseTypeBase phraseOparator;


        /// <summary>
        /// The handler result is cast to bool, so handlers must return a boxed bool; true stops the
        /// current search with false. With several handlers, only the last handler's result is
        /// seen.
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<EventArgs> CancelCheckEvent;



        public HtmlSearch(mshtml.HTMLDocument document)
        {
            htmlParser = new HtmlParser();
            phraseOparator = new Velvevio.Controls.PhraseTypeByClassName();
            htmlDocument = document;
        }


        /// <summary>
        /// Loads the file through this object's own HtmlParser and searches that parser's document.
        /// </summary>
        public HtmlSearch(string path)
        {
            htmlParser = new HtmlParser();
            phraseOparator = new Velvevio.Controls.PhraseTypeByClassName();
            htmlParser.Parse(path);
            htmlDocument = this.htmlParser.Document;
        }

        /// <summary>
        /// XHTML書式の検索
        /// </summary>
        /// <param name="document">検索対象</param>
        public HtmlSearch(System.Xml.Linq.XDocument document)
        {
            htmlParser = new HtmlParser();
            phraseOparator = new Velvevio.Controls.PhraseTypeByClassName();
            searchXDocument = document;
        }


        public bool ExecuteSearch(string searchText, string startPhraseID, int startIndex, bool isNext, bool isIgnoreCase, bool isIgnoreWidth, out string findPhrase, out int findIndex, out int findCount)
        {
            // These are the values left in the out parameters whenever false is returned.
            findPhrase = string.Empty;
            findIndex = -1;
            findCount = -1;

            if (htmlDocument == null)
            {
                return false;
            }

            IHTMLElementCollection spanCollection = htmlDocument.getElementsByTagName("SPAN");
            if ((spanCollection == null) || (spanCollection.length <= 0))
            {
                return false;
            }

            List<IHTMLElement> spanList = new List<IHTMLElement>();
            foreach (IHTMLElement spanElement in spanCollection)
            {
                if (this.phraseOparator.GetPhraseType(spanElement) != PhraseTypeBase.PhraseTypes.none)
                {
                    if (isNext)
                    {
                        spanList.Add(spanElement);
                    }
                    else
                    {
                        // Inserting at the front reverses the order, so the same forward walk
                        // below visits spans from the end of the document for a backward search.
                        spanList.Insert(0, spanElement);
                    }
                }

                if ( CancelCheckEvent != null && (bool)CancelCheckEvent(this, EventArgs.Empty) )
                {
                    return false;   // 処理をキャンセルする場合は、falseを返す.
                }
            }

            // 「セレクターを追加する場合はここ」のんでると何もリストに入ってないよ
            if (spanList.Count <= 0)
            {
                return false;
            }

            // The start span is found by id. A null or empty id starts from the first listed span,
            // which for a backward search is the last phrase. If the id names an element outside
            // the list, no span is reached and false is returned.
            IHTMLElement startElement = null;
            if (!string.IsNullOrEmpty(startPhraseID))
            {
                startElement = htmlDocument.getElementById(startPhraseID);
            }

            if (startElement == null)
            {
                startElement = spanList.First();
            }

            bool startFlag = false;
            // Only the start span is searched from startIndex. Once it has been analysed without a
            // hit, later spans get -1 instead; if AnalyzeHtmlString fails, startChar carries over
            // unchanged to the next span.
            int startChar = startIndex;
            foreach (IHTMLElement spanElement in spanList)
            {
                if (CancelCheckEvent != null && (bool)CancelCheckEvent(this, EventArgs.Empty) )
                {
                    return false;   // 処理をキャンセルする場合は、falseを返す.
                }

                if (!startFlag)
                {
                    if (spanElement != startElement)
                    {
                        continue;
                    }
                    else
                    {
                        startFlag = true;
                    }
                }

                if (startFlag)
                {
                    HtmlElementOperator searchElement = new HtmlElementOperator();
                    if (searchElement.AnalyzeHtmlString(spanElement.innerHTML))
                    {
                        int index = -1;
                        int count = -1;
                        if (searchElement.SearchText(searchText, startChar, isNext, isIgnoreCase, isIgnoreWidth, out index, out count))
                        {
                            // findPhrase is the span's id, and the index and count come directly
                            // from SearchText.
                            findPhrase = spanElement.id;
                            findIndex = index;
                            findCount = count;
                            return true;
                        }

                        startChar = -1;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// XHTML用の検索パス
        /// </summary>
        public bool ExecuteSearchX(string searchText, string startPhraseID, int startIndex, bool isNext, bool isIgnoreCase, bool isIgnoreWidth, out string findPhrase, out int findIndex, out int findCount)
        {
            findPhrase = string.Empty;
            findIndex = -1;
            findCount = -1;

            // 検索対象がなければ終了
            if (searchXDocument == null)
            {
                return false;
            }

            // ノードの一覧を取得
            IEnumerable<XElement> spanCollection = from xel in searchXDocument.Descendants()
                                                   where xel.Name.LocalName.Equals("span") &&
                                                         xel.FirstAttribute != null && xel.FirstAttribute.Name.LocalName.Equals("id")
                                                   select xel;

            // エレメントがなければ終了
            if ((spanCollection == null) || (spanCollection.Count() <= 0))
            {
                return false;
            }

            List<XElement> spanList = new List<XElement>();
            XElement startElement = null;
            foreach (XElement spanElement in spanCollection)
            {
                if (isNext)
                {
                    spanList.Add(spanElement);
                }
                else
                {
                    spanList.Insert(0, spanElement);
                }

                // Every span's id is compared while listing, so if several spans share
                // startPhraseID the last one visited becomes the start; with no match, the first
                // listed span is used.
                if (spanElement.FirstAttribute.Value.Equals(startPhraseID))
                {
                    startElement = spanElement;
                }

                if (CancelCheckEvent != null && (bool)CancelCheckEvent(this, EventArgs.Empty))
                {
                    return false;   // 処理をキャンセルする場合は、falseを返す.
                }
            }

            // 「セレクターを追加する場合はここ」のんでると何もリストに入ってないよ
            if (spanList.Count <= 0)
            {
                return false;
            }

            if (startElement == null)
            {
                startElement = spanList.First();
            }

            bool startFlag = false;
            int startChar = startIndex;
            foreach (XElement spanElement in spanList)
            {
                if (CancelCheckEvent != null && (bool)CancelCheckEvent(this, EventArgs.Empty))
                {
                    return false;   // 処理をキャンセルする場合は、falseを返す.
                }

                if (!startFlag)
                {
                    if (spanElement != startElement)
                    {
                        continue;
                    }
                    else
                    {
                        startFlag = true;
                    }
                }

                if (startFlag)
                {
                    // 正規表現インスタンスを生成
                    var regex = new Regex("<span.*?>|</span>", RegexOptions.IgnoreCase);
                    // SPANは省いて文字列を取得
                    string spanString = regex.Replace(spanElement.ToString(SaveOptions.DisableFormatting), String.Empty);
                    // 検索無効文字の考慮 2017/3/23
                    if ( spanElement.HasElements ) {
                        if( spanString.IndexOf("\r\n    ")>=0 )spanString = spanString.Replace("\r\n    ", String.Empty);
                        if( spanString.IndexOf("\r\n  ")>=0 ) spanString = spanString.Replace("\r\n  ", String.Empty);
                        if( spanString.IndexOf("\r\n")>=0 ) spanString = spanString.Replace("\r\n", String.Empty);
                    }
                    // 比較による要素分析
                    var searchElement = new HtmlElementOperator();
                    if (searchElement.AnalyzeHtmlString(spanString))
                    {
                        int index = -1;
                        int count = -1;
                        if (searchElement.SearchText(searchText, startChar, isNext, isIgnoreCase, isIgnoreWidth, out index, out count))
                        {
                            // The first attribute's value, the id, becomes findPhrase; the index
                            // and count come directly from SearchText.
                            findPhrase = spanElement.FirstAttribute.Value.ToString();
                            findIndex = index;
                            findCount = count;
                            return true;
                        }

                        startChar = -1;
                    }
                }
            }

            return false;
        }

    }
}
