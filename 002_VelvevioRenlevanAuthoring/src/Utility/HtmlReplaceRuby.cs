/*
 * Changes the reading text of matching ruby annotations in the HTML file named by FileName, using
 * HtmlParser to load and hold the document. ReplaceRubyTags loads the file, edits RT children in
 * memory and reports the body before and after any change through infos. Save then writes the
 * edited document back over the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mshtml;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// Htmlに含まれるルビタグを検索/置換する
    /// </summary>
    public class HtmlReplaceRuby : HtmlParser
    {
        /// <summary>
        /// Must be set before ReplaceRubyTags or Save; it is both the file that is loaded and the
        /// file that is overwritten.
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Queried again from the document on each access.
        /// </summary>
        protected IHTMLElementCollection RubyCollection
        {
            get
            {
                return Document.getElementsByTagName("RUBY");
            }
        }

        public bool ReplaceRubyTags(string baseText, string orgRubyText, string rubyText,ref Dictionary<string,object> infos)
        {
            // Parse skips reloading an unchanged path, so repeated calls for one FileName keep
            // editing the document already in memory, earlier replacements included.
            Parse(FileName);

            if (Document == null)
            {
                return false;
            }

            var oldhtml = Document.body.innerHTML;

            // ルビが存在しているか調べる。
            if (RubyCollection == null || RubyCollection.length <= 0)
            {
                return false;
            }

            // ルビID一括置換
            foreach (IHTMLElement rubyElement in RubyCollection)
            {
                // A ruby matches when its whole text, base plus reading, equals baseText followed
                // by orgRubyText; every RT child of a match gets rubyText.
                if (rubyElement.innerText.Equals(baseText + orgRubyText))
                {
                    var childrens = rubyElement.children as IHTMLElementCollection;
                    foreach (IHTMLElement rtElement in childrens)
                    {
                        if (rtElement.tagName.Equals("RT", StringComparison.OrdinalIgnoreCase))
                        {
                            rtElement.innerText = rubyText;
                        }
                    }
                }
            }


            var newhtml = Document.body.innerHTML;
            // infos gets an entry keyed by FileName only when the body changed; true is returned
            // whenever at least one RUBY element exists, even if none matched.
            if (!newhtml.Equals(oldhtml))
            {
                var d = new Dictionary<string,string>();
                infos[FileName] = d;
                d["before"] = oldhtml;
                d["after"]  = newhtml;
            }
            return true;
        }
        /// <summary>
        /// HTMLファイルの強制更新
        /// </summary>
        public void Save()
        {
            using (var writer = new StreamWriter(FileName, false, System.Text.Encoding.UTF8))
            {
                IHTMLDocument3 document = (IHTMLDocument3)Document;
                writer.Write(document.documentElement.outerHTML);
                writer.Close();
            }

        }
    }
}
