using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using mshtml;

namespace Velvevio.Controls
{
    /// <summary>
    /// FTRSyncP・FDocPlayer用の要素タイプの基底クラスです。
    /// </summary>
    public abstract class PhraseTypeBase
    {
        #region 抽象メソッド

        /// <summary>
        /// 要素の Id/Name 属性から、要素の文書・フレーズ構造を判別します。
        /// </summary>
        /// <param name="elem">Id/Name属性を取得する要素のインスタンス</param>
        /// <returns>戻り値は、PhraseTypes列挙型の値。</returns>
        public abstract PhraseTypes GetPhraseType(IHTMLElement elem);

        /// <summary>
        /// 文書の DaisyPlayer クラスを持つ要素を取得します。
        /// </summary>
        /// <param name="parent">取得する要素を含んだ親要素。</param>
        /// <returns>戻り値は、取得した DaisyPlayer クラスを持つ HtmlElement 要素の List。</returns>
        public abstract List<HtmlElement> GetDaisyPlayerElements(HtmlElement parent);

        /// <summary>
        /// ブラウザ内の要素に、現在のページ種別をセットします。
        /// </summary>
        /// <param name="elem">種別をセットする要素。</param>
        /// <param name="type">セットする種別。</param>
        public abstract void ChangePhraseType(HtmlElement elem, PhraseTypes type);

        #endregion

        #region フレーズ種別

        /// <summary>
        /// 要素のフレーズ種別を表す列挙型。
        /// </summary>
        public enum PhraseTypes
        {
            /// <summary>
            /// 文書要素以外。
            /// </summary>
            none = 0,

            /// <summary>
            /// 章見出し の h1要素を表す値。
            /// </summary>
            h1 = 1,

            /// <summary>
            /// 節見出し の h2 要素を表す値。
            /// </summary>
            h2 = 2,

            /// <summary>
            /// 項見出し の h3 要素を表す値。
            /// </summary>
            h3 = 3,

            /// <summary>
            /// h4 要素を表す値。
            /// </summary>
            h4 = 4,

            /// <summary>
            /// h5 要素を表す値。
            /// </summary>
            h5 = 5,

            /// <summary>
            /// h6 要素を表す値。
            /// </summary>
            h6 = 6,


            /// <summary>
            /// 段付け要素の div 要素を表す値。
            /// </summary>
            group = 20,

            /// <summary>
            /// 通常ページ の span/p（タグ） 要素を表す値。
            /// </summary>
            page_normal = 40,

            /// <summary>
            /// 前付けページ の span/p（タグ） 要素を表す値。
            /// </summary>
            page_front = 41,

            /// <summary>
            /// 特殊ページ の span/p（タグ） 要素を表す値。
            /// </summary>
            page_special = 42,

            /// <summary>
            /// 脚注 の div 要素を表す値。
            /// </summary>
            note = 43,

            /// <summary>
            /// 脚注参照 の a（タグ） 要素を表す値。
            /// </summary>
            noteref = 44,

            /// <summary>
            /// 組み込み脚注 の span/p（タグ） 要素を表す値。
            /// </summary>
            prodnote = 45,

            /// <summary>
            /// 欄外脚注の div 要素を表す値。
            /// </summary>
            sidebar = 46,

            /// <summary>
            /// アノテーションの span/p（タグ） 要素を表す値。
            /// </summary>
            annotation = 47,

            /// <summary>
            /// 行番号の span/p（タグ） 要素を表す値。
            /// </summary>
            linenum = 48,

            /// <summary>
            /// フレーズ要素 の span（タグ） 要素を表す値。
            /// </summary>
            phrase = 100,
        }


        #endregion

        #region Id属性解析

        /// <summary>
        /// HtmlElement 要素の文書・フレーズ構造を判別します。
        /// </summary>
        /// <param name="elem">判別する要素。</param>
        /// <returns>戻り値は、PhraseTypes列挙型の値。</returns>
        public virtual PhraseTypes GetPhraseType(HtmlElement elem)
        {
            // Lets derived classes implement only the IHTMLElement overload; a null elem throws
            // here.
            return this.GetPhraseType((IHTMLElement)elem.DomElement);
        }

        /// <summary>
        /// 文字列のスペース・改行・タブコードを削除(トリム)します。
        /// </summary>
        /// <param name="str">トリムする文字列。</param>
        /// <returns>戻り値は、トリムした文字列。</returns>
        protected string TrimContents(string str)
        {
            // Trims only these four characters, so other whitespace such as the ideographic space
            // U+3000 stays; a null str throws.
            return str.Trim(new char[] { ' ', '\r', '\n', '\t' });
        }

        /// <summary>
        /// 親要素に含まれる、フレーズ種別を持つ要素を取得します。
        /// </summary>
        /// <param name="parent">取得する要素を含んだ親要素。</param>
        /// <returns>戻り値は、取得した HtmlElement 要素の List。</returns>
        public virtual List<HtmlElement> GetPhraseElements(HtmlElement parent)
        {
            // Walks every descendant of parent, not parent itself, and keeps those whose type is
            // not none. The result is empty when nothing matches. GetPhraseType runs once for each
            // element.
            List<HtmlElement> list = new List<HtmlElement>();

            foreach (HtmlElement e in parent.All)
            {
                if (this.GetPhraseType(e) != PhraseTypes.none)
                {
                    list.Add(e);
                }
            }

            return list;
        }

        #endregion



        #region Smil再生

        /// <summary>
        /// 要素がセクションに含まれる要素かどうかを判定します。
        /// </summary>
        /// <returns>セクションに含まれるなら戻り値は true、そうでないなら false。</returns>
        public virtual bool IsSectionElement(IHTMLElement elem)
        {
            PhraseTypes elemKind = GetPhraseType(elem);

            // Relies on the enum layout: headings are 1 to 6 and group is 20, so only h1 to h6
            // count, and none, group, the pages, the notes and phrase do not. A new heading value
            // must stay below 20.
            return ((elemKind >= PhraseTypes.h1) && (elemKind < PhraseTypes.group));
        }

        #endregion
    }

    public class RubyString
    {
        public int Index { get; set; }
        public string BaseText { get; set; }
        public string RubyText { get; set; }
        public bool IsOriginal { get; set; }    // ブラウザ上で注記とルビのスタイルが異なっている場合
    }
}
