/*
 * Classifies HTML elements as phrase types by id, tag name and class name, gathers matching
 * elements from a subtree, and writes a type back as a class name. GetPhraseElements and
 * GetDaisyPlayerElements both walk parent.All and filter through GetPhraseType, so the rule of a
 * span with an id plus the class-name mapping decide what each list holds. ChangePhraseType is the
 * writing side of that mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvevio.Controls
{
    /// <summary>
    /// Daisy2.02(BunkoR)用フレーズ解析.
    /// </summary>
    public class PhraseTypeByClassName : PhraseTypeBase
    {
        /// <summary>
        /// フレーズのタグ名.
        /// </summary>
        protected const string PhraseTagName = "span";
        /// <summary>
        /// DaisyPlayer再生対象の画像タグ名.
        /// </summary>
        protected const string DaissyPhraseTagName = "img";


        /// <summary>
        /// フレーズタイプの取得.
        /// </summary>
        /// <param name="elem">HTML要素.</param>
        /// <returns>フレーズタイプ.</returns>
        public override PhraseTypes GetPhraseType(mshtml.IHTMLElement elem)
        {
            // id属性がなければフレーズではない
            if (elem.id == null || elem.id.Length < 1)
            {
                return PhraseTypes.none;
            }

            // SPANタグでなければフレーズではない
            if (!elem.tagName.Equals(PhraseTagName, StringComparison.OrdinalIgnoreCase))
            {
                return PhraseTypes.none;
            }

            string cname = elem.className;
            if (cname == null || cname.Length < 1)
            {
                // className属性がなければ段落
                return PhraseTypes.phrase;
            }

            // A few class names map to types with different names. ChangePhraseType writes types
            // back from their enum names, so "index" is read as linenum but linenum is written as
            // class "linenum".
            if (cname.Equals("normal"))
            {
                return PhraseTypes.page_normal;
            }

            if (cname.Equals("front"))
            {
                return PhraseTypes.page_front;
            }

            if (cname.Equals("special"))
            {
                return PhraseTypes.page_special;
            }

            if (cname.Equals("index"))
            {
                // BunkoRのリーダー用クラス名をマッピング
                return PhraseTypes.linenum;
            }

            if (cname.Equals("note"))
            {
                return PhraseTypes.note;
            }

            if (cname.Equals("noteref"))
            {
                return PhraseTypes.noteref;
            }

            if (cname.Equals("annotation"))
            {
                return PhraseTypes.annotation;
            }

            if (cname.Equals("help"))
            {
                return PhraseTypes.prodnote;
            }

            if (cname.Equals("sidebar"))
            {
                return PhraseTypes.sidebar;
            }

            // クラス名から列挙型を得る
            try
            {
                // Any other class is lowercased and each '-' becomes '_' before parsing, so
                // "Side-Note" tries "side_note". Enum.Parse also accepts a number, so a class like
                // "3" gives the value 3; anything that fails to parse gives none.
                return (PhraseTypeBase.PhraseTypes)Enum.Parse(typeof(PhraseTypeBase.PhraseTypes), cname.ToLower().Replace('-', '_'));
            }
            catch
            {
                // 不正な値だったらnoneを返す
                return PhraseTypeBase.PhraseTypes.none;
            }
        }


        /// <summary>
        /// 全フレーズ要素群の取得.
        /// </summary>
        /// <param name="parent">スキャン対象要素.</param>
        /// <returns>全フレーズ要素群.</returns>
        public override List<System.Windows.Forms.HtmlElement> GetPhraseElements(System.Windows.Forms.HtmlElement parent)
        {
            List<System.Windows.Forms.HtmlElement> list
                = new List<System.Windows.Forms.HtmlElement>();

            foreach (System.Windows.Forms.HtmlElement elem in parent.All)
            {
                // フレーズ要素の取得.
                if (this.GetPhraseType(elem) != PhraseTypeBase.PhraseTypes.none)
                {
                    list.Add(elem);
                }
            }

            return list;
        }

        /// <summary>
        /// DaisyPlayer再生対象要素群の取得.
        /// </summary>
        /// <param name="parent">スキャン対象要素.</param>
        /// <returns>全フレーズ要素群.</returns>
        public override List<System.Windows.Forms.HtmlElement> GetDaisyPlayerElements(System.Windows.Forms.HtmlElement parent)
        {
            List<System.Windows.Forms.HtmlElement> list
                = new List<System.Windows.Forms.HtmlElement>();

            foreach (System.Windows.Forms.HtmlElement elem in parent.All)
            {
                // Images are taken whatever their id or class; spans are taken only when
                // classified as group.
                if (elem.TagName.Equals(DaissyPhraseTagName, StringComparison.OrdinalIgnoreCase))
                {
                    // 画像要素は、無条件.
                    list.Add(elem);
                }
                else if (elem.TagName.Equals(PhraseTagName, StringComparison.OrdinalIgnoreCase))
                {
                    PhraseTypeBase.PhraseTypes pType = this.GetPhraseType(elem);
                    if ((pType != PhraseTypeBase.PhraseTypes.none)
                        && (pType == PhraseTypeBase.PhraseTypes.group))
                    {
                        // span要素でグループは無条件.
                        list.Add(elem);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// フレーズタイプ変更.
        /// </summary>
        /// <param name="elem">対象要素.</param>
        /// <param name="type">変更タイプ.</param>
        public override void ChangePhraseType(System.Windows.Forms.HtmlElement elem, PhraseTypeBase.PhraseTypes type)
        {
            if (type == PhraseTypeBase.PhraseTypes.none)
            {
                // none leaves the element unchanged. phrase is stored as no class at all, matching
                // GetPhraseType, which reads a missing class as phrase. Any other type becomes its
                // enum name with '_' turned into '-'.
                return;
            }

            // フレーズ段落の場合は、クラス名を削除.
            if (type == PhraseTypeBase.PhraseTypes.phrase)
            {
                ((mshtml.IHTMLElement)elem.DomElement).className = null;
                return;
            }

            // フレーズ段落以外は、クラス名の変更.
            ((mshtml.IHTMLElement)elem.DomElement).className = type.ToString().Replace('_', '-');
        }
    }
}
