/*
 * Loads an HTML file into an mshtml document through a blank helper document, then reads image
 * paths from it or writes it back out as HTML or XHTML. Parse must run first, because every other
 * member works on the document it stores. It also keeps the loaded path, so asking for the same
 * path again does nothing until Close clears it. Each save method first rewrites every IMG src in
 * place so it is relative to the target file, then serializes the document. The XHTML methods also
 * turn each FIGURE tag's MARGIN shorthand into four longhand properties and pass the markup
 * through HTML2XHTMLLib before writing UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using HTML2XHTMLLib;
using mshtml;


namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// Holds one loaded document at a time; Dispose only calls Close, so the same object can load a
    /// file again with Parse afterwards.
    /// </summary>
    public class HtmlParser : IDisposable
    {
        /// <summary>
        /// The loaded document; null before a successful Parse and after Close.
        /// </summary>
        protected HTMLDocument document;
        /// <summary>
        /// Blank helper document whose createDocumentFromUrl produced document; it is kept and
        /// cleared together with it.
        /// </summary>
        protected HTMLDocument parent;
        /// <summary>
        /// Path of the file now loaded; Parse compares against it to skip a reload, and Close
        /// resets it to empty.
        /// </summary>
        protected string path;

        /// <summary>
        /// HTMLドキュメント
        /// </summary>
        public HTMLDocument Document
        {
            get
            {
                return document;
            }
        }

        /// <summary>
        /// ドキュメント閉じる
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// HTMLドキュメントの作成
        /// </summary>
        /// <param name="path">パス</param>
        public void Parse(string path)
        {
            // Reloads only when nothing is loaded or a different path is given; string.Equals is
            // an ordinal, case-sensitive match, so the same file spelled differently is loaded
            // again.
            if (string.IsNullOrEmpty(this.path) || !this.path.Equals(path))
            {
                if (document != null)
                {
                    Close();
                }

                // Up to five attempts: a COMException on attempts one to four starts a new
                // attempt, while one on the fifth is rethrown; other exception types are not
                // caught here.
                for (int loop = 0, retry = 5; loop < retry; loop++)
                {
                    try
                    {
                        // Creates a COM object from a fixed CLSID and casts it to HTMLDocument to
                        // act as the helper.
                        parent = (HTMLDocument)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("25336920-03F9-11CF-8FD0-00AA00686F13")));

                        // Gives the helper a minimal page and closes its write stream before it is
                        // asked to create the target document.
                        parent.write("<html></html>");
                        parent.close();

                        document = (HTMLDocument)parent.createDocumentFromUrl(path, "null");

                        // Blocks with no timeout until the document reports "complete", pumping
                        // Windows Forms messages on each pass.
                        while (!document.readyState.Equals("complete"))
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }

                        // Recorded only after loading completes, so a failed attempt never marks
                        // the path as loaded.
                        this.path = path;
                    }
                    catch (COMException ex)
                    {
                        if ((retry - 1) <= loop)
                        {
                            throw ex;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Reached only when the attempt did not throw, which ends the retry loop.
                    break;
                }
            }
        }

        /// <summary>
        /// ドキュメント閉じる
        /// </summary>
        public void Close()
        {
            // The fields are reset even when no document exists, so Close can be called repeatedly
            // and the next Parse always reloads.
            if (document != null)
            {
                document.close();
            }

            document = null;
            parent = null;
            path = string.Empty;
        }

        /// <summary>
        /// HTML画像相対パスを取得
        /// </summary>
        /// <returns>相対パスのリスト</returns>
        public string[] GetImagePathInHtml()
        {
            // Returns null when no document is loaded, and an empty array when the document has no
            // usable IMG elements.
            if (document != null)
            {
                List<string> list = new List<string>();

                for (int i = 0; i < document.images.length; i++)
                {
                    IHTMLElement imgElement = document.images.item(i, i) as IHTMLElement;

                    if ((imgElement != null) && imgElement.tagName.Equals("IMG"))
                    {
                        string path = new Uri(imgElement.getAttribute("src", 0)).LocalPath;
                        string fragment = Uri.UnescapeDataString(new Uri(imgElement.getAttribute("src", 0)).Fragment);
                        path += fragment.Replace("/", "\\");

                        if (!string.IsNullOrEmpty(path))
                        {
                            // クエリを排除
                            if (0 <= path.IndexOf('?'))
                            {
                                // Keeps the text before the first '?', so a.png?v=2 becomes a.png.
                                path = path.Split('?')[0];
                            }
                            list.Add(path);
                        }
                    }
                }

                return list.ToArray();
            }

            return null;
        }

        /// <summary>
        /// 画像相対パス修正、HTMLドキュメントの保存
        /// </summary>
        /// <param name="path">保存先</param>
        public void SaveHTMLDocument(string path)
        {
            // Base for MakeRelativeUri; path must be absolute for this constructor to succeed.
            Uri uri1 = new Uri(path);

            foreach (object obj in document.images)
            {
                IHTMLElement imgElement = obj as IHTMLElement;

                if ((imgElement != null) && imgElement.tagName.Equals("IMG"))
                {
                    string imgSrc = imgElement.getAttribute("src", 0);
                    Uri uri2 = new Uri(imgSrc);

                    imgSrc = uri1.MakeRelativeUri(uri2).ToString();
                    imgElement.setAttribute("src", imgSrc, 1);
                }
            }

            // Overwrites any existing file, because append is false, and writes UTF-8 text through
            // Encoding.UTF8, which emits a byte-order mark.
            using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                writer.Write(document.documentElement.outerHTML);
            }
        }

        /// <summary>
        /// 画像相対パス修正、HTMLドキュメントの保存
        /// </summary>
        public void SaveXHTMLDocument(string path)
        {
            Uri uri1 = new Uri(path);

            // Same in-place src rewrite as SaveHTMLDocument, relative to this save path.
            foreach (object obj in document.images)
            {
                IHTMLElement imgElement = obj as IHTMLElement;

                if ((imgElement != null) && imgElement.tagName.Equals("IMG"))
                {
                    string imgSrc = imgElement.getAttribute("src", 0);
                    Uri uri2 = new Uri(imgSrc);

                    imgSrc = uri1.MakeRelativeUri(uri2).ToString();
                    imgElement.setAttribute("src", imgSrc, 1);
                }
            }

            // 他エディターで開くと、document.documentElement.outerHTMLのマージンがずれるので...
            string outerHTML3 = ((IHTMLDocument3)document).documentElement.outerHTML;
            // If this returns empty, nothing is written and any existing file at path stays as it
            // was.
            string analyzeHTML = XHTMLDocumentConvertMargin(outerHTML3);
            if (!string.IsNullOrEmpty(analyzeHTML))
            {
                // Removes every line break before conversion; this step is the only difference
                // from SaveXHTMLDocumentFromInport.
                analyzeHTML = analyzeHTML.Replace(Environment.NewLine, string.Empty);

                var convert = new HTML2XHTMLLib.XHTMLUtilities();
                string output = convert.convertToXHTML(analyzeHTML);
                // Removes every xmlns:xml="urn:xml" declaration from the converter's output.
                output = output.Replace("xmlns:xml=\"urn:xml\"", string.Empty);

                // The XML declaration is joined directly to the converted markup, with no line
                // break before the root element.
                string header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                string text = header + output;

                // UTF8 で書き出す
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    writer.Write(text);
                }
            }
        }
        
        /// <summary>
        /// 画像相対パス修正、HTMLドキュメントの保存 ※マージン保護なし
        /// </summary>
        public void SaveXHTMLDocumentFromInport(string path)
        {
            Uri uri1 = new Uri(path);

            // Same in-place src rewrite as the other save methods, relative to this save path.
            foreach (object obj in document.images)
            {
                IHTMLElement imgElement = obj as IHTMLElement;

                if ((imgElement != null) && imgElement.tagName.Equals("IMG"))
                {
                    string imgSrc = imgElement.getAttribute("src", 0);
                    Uri uri2 = new Uri(imgSrc);

                    imgSrc = uri1.MakeRelativeUri(uri2).ToString();
                    imgElement.setAttribute("src", imgSrc, 1);
                }
            }

            // XHTMLDocumentConvertMargin
            string outerHTML3 = ((IHTMLDocument3)document).documentElement.outerHTML;
            // Same margin and converter steps as SaveXHTMLDocument, except that line breaks in the
            // markup are kept.
            string analyzeHTML = XHTMLDocumentConvertMargin(outerHTML3);
            if (!string.IsNullOrEmpty(analyzeHTML))
            {
                var convert = new HTML2XHTMLLib.XHTMLUtilities();
                string output = convert.convertToXHTML(analyzeHTML);
                output = output.Replace("xmlns:xml=\"urn:xml\"", string.Empty);

                string header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                string text = header + output;

                // UTF8 で書き出す
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    writer.Write(text);
                }
            }
        }


        /// <summary>
        /// XHTML データの自動整形
        /// </summary>
        private string XHTMLDocumentConvertMargin(string srchtml)
        {
            // strhull holds the HTML cut into consecutive pieces, so joining them rebuilds the
            // input; nocnvcounter holds the strhull indices of the pieces that are FIGURE opening
            // tags.
            List<string> strhull = new List<string>();      //分割したHTML
            List<int> nocnvcounter = new List<int>();       //FIGURE StyleタグのIndex
            // counter always equals strhull.Count, so the value recorded for a tag piece is its
            // own index.
            int counter = 0;                                //カウンター 
            string tmphtml = srchtml;                       //計算対象HTML
            string rethtml = string.Empty;                  //スタイル挿入後のデータ格納
            int texcnt = 0;                                 //文字のサーチインデックス

            while (true)
            {
                // Case-sensitive search for the next "<FIGURE style="; the text before it becomes
                // one piece, and the tag up to its first '>' becomes the next.
                texcnt = tmphtml.IndexOf("<FIGURE style=", 0);
                if (texcnt == -1)
                {
                    strhull.Add(tmphtml);
                    break;
                }

                string tmpstr = tmphtml.Substring(0, texcnt);
                strhull.Add(tmpstr);
                counter++;

                tmphtml = tmphtml.Substring(texcnt, tmphtml.Length - texcnt);
                for (int idx = 0; idx < tmphtml.Length; idx++)
                {
                    if (tmphtml.Substring(idx, 1) == ">")
                    {
                        strhull.Add(tmphtml.Substring(0, idx + 1));
                        nocnvcounter.Add(counter);
                        counter++;
                        tmphtml = tmphtml.Substring(idx + 1, tmphtml.Length - idx - 1);
                        break;
                    }
                }
            }

            for (int i = 0; i < nocnvcounter.Count; i++)
            {
                string strresult = string.Empty;        //最終結果
                string unitytag = string.Empty;         //span文の先頭文字データ格納  
                string newtag = string.Empty;           //計算済みのスタイル文字
                string stredge = string.Empty;          //span文の残りの文字
                string split = string.Empty;            //em/px

                List<string> olddt = new List<string>();    //計算用データ

                // Only the first MARGIN: in the tag is rewritten. Its value runs up to the next
                // double quote or semicolon, and everything from that character on is kept as
                // stredge.
                texcnt = strhull[nocnvcounter[i]].IndexOf("MARGIN:", 0);
                if (texcnt == -1)
                {
                    break;
                }
                unitytag = strhull[nocnvcounter[i]].Substring(0, texcnt);
                string tmpstr = strhull[nocnvcounter[i]].Substring(texcnt + 7, strhull[nocnvcounter[i]].Length - texcnt - 7);

                for (int idx = 0; idx < tmpstr.Length; idx++)
                {
                    string checkchar = tmpstr.Substring(idx, 1);
                    if (checkchar == "\"" || checkchar == ";")
                    {
                        newtag = tmpstr.Substring(0, idx);
                        stredge = tmpstr.Substring(idx, tmpstr.Length - idx);
                        break;
                    }
                }
                // The unit is px if the value contains px, otherwise em if it contains em,
                // otherwise px.
                if (!newtag.Contains("px"))
                {
                    if (!newtag.Contains("em"))
                    {
                        split = "px";
                    }else
                    {
                        split = "em";
                    }
                }else
                {
                    split = "px";
                }

                string calctag = newtag;
                // Splits the value on the unit and collects the text before each occurrence.
                // Whatever follows the last unit stays in calctag, such as the auto in "0px auto",
                // which yields one value and takes the auto branch.
                while (true)
                {
                    texcnt = calctag.IndexOf(split, 0);
                    if (texcnt == -1)
                    {
                        break;
                    }
                    olddt.Add(calctag.Substring(0, texcnt));
                    calctag = calctag.Substring(texcnt + split.Length, calctag.Length - texcnt - split.Length);
                }

                if (olddt.Count > 0)
                {
                    // Four values are top, right, bottom, left. Three are top, then left and
                    // right, then bottom. Two are top and bottom, then left and right; one value
                    // followed by auto centres horizontally. Any other count puts the first value
                    // on every side.
                    // Example: " 1em 2em 3em" gives top 1em, right and left 2em, bottom 3em.
                    if (olddt.Count == 4)
                    {
                        newtag = "margin-top:" + olddt[0] + split + "; margin-bottom:" + olddt[2] + split + "; margin-right:" + olddt[1] + split + "; margin-left:" + olddt[3] + split;
                    }else if (olddt.Count == 3)
                    {
                        newtag = "margin-top:" + olddt[0] + split + "; margin-bottom:" + olddt[2] + split + "; margin-right:" + olddt[1] + split + "; margin-left:" + olddt[1] + split;
                    }else if (olddt.Count == 2)
                    {
                        newtag = "margin-top:" + olddt[0] + split + "; margin-bottom:" + olddt[0] + split + "; margin-right:" + olddt[1] + split + "; margin-left:" + olddt[1] + split;
                    }else if (olddt.Count == 1 && calctag.Trim() == "auto")
                    {
                        newtag = "margin-top:" + olddt[0] + split + "; margin-bottom:" + olddt[0] + split + "; margin-right: auto; margin-left: auto";
                    }else
                    {
                        newtag = "margin-top:" + olddt[0] + split + "; margin-bottom:" + olddt[0] + split + "; margin-right:" + olddt[0] + split + "; margin-left:" + olddt[0] + split;
                    }
                }else
                {
                    // A value with no number followed by the unit, such as a bare 0, sets all four
                    // sides to 0 in the chosen unit.
                    newtag = "margin-top:" + "0" + split + "; margin-bottom:" + "0" + split + "; margin-right:" + "0" + split + "; margin-left:" + "0" + split;
                }

                // Example: style="MARGIN: 10px 20px" gives unitytag <FIGURE style=", newtag " 10px
                // 20px" and stredge ">. The values " 10" and " 20" become margin-top: 10px;
                // margin-bottom: 10px; margin-right: 20px; margin-left: 20px, with the leading
                // spaces kept.
                strhull[nocnvcounter[i]] = unitytag + newtag + stredge;

            }

            foreach(string output in strhull)
            {
                // Joins the pieces back in order, so text outside the rewritten FIGURE tags comes
                // back unchanged.
                rethtml = rethtml + output;
            }

            return rethtml;
        }
    }

}
