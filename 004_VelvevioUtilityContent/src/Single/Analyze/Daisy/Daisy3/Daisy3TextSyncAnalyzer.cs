/*
 * Converts DAISY 3 SMIL nodes the same way as Daisy3SyncAnalyzer, except that there is no audio
 * case, so audio nodes fall to the default and become plain BaseElement instances with no audio
 * information.
 */
using System;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3
{
    public class Daisy3TextSyncAnalyzer : Daisy3SyncAnalyzer
    {
        /// <summary>
        /// SMILを要素に変換します。
        /// </summary>
        /// <param name="obj">変換元obj</param>
        /// <returns>変換後の要素</returns>
        protected override Velvevio.Utility.Content.Element.BaseElement ConvertElement(object obj)
        {
            // The node's id becomes SyncID for every handled node name.
            string syncID = dom.GetAttribute(obj, "id");

            switch (dom.GetName(obj).ToLower())
            {
                case "text":
                    Velvevio.Utility.Content.Element.TextElement text = new Velvevio.Utility.Content.Element.TextElement();
                    text.SyncID = syncID;

                    string src = dom.GetAttribute(obj, "src");
                    if (string.IsNullOrEmpty(src))
                    {
                        return text;
                    }

                    // As in the parent, "book.xml#d1" gives an absolute local Url and a fragment
                    // "d1", while a leading '#' leaves Url empty.
                    string[] textSrc = src.Split('#');
                    if (!string.IsNullOrEmpty(textSrc[0]))
                    {
                        text.Url = new Uri(new Uri(dom.Path), textSrc[0]).LocalPath;
                    }
                    else
                    {
                        text.Url = string.Empty;
                    }

                    // The fragment becomes both TextID and NaviID, which text-file positioning and
                    // navigation matching rely on.
                    if (1 < textSrc.Length)
                    {
                        // DAISY202、3合成用
                        text.TextID = textSrc[1];
                        text.NaviID = textSrc[1];
                    }

                    // The enclosing par's customTest id is carried as SkipName.
                    var parent = dom.GetParentElement(obj);
                    var customTest = dom.GetAttribute(parent, "customTest");
                    if (!string.IsNullOrEmpty(customTest))
                    {
                        // スキップ処理用
                        text.SkipName = customTest;
                    }
                    return text;

                // Par and seq take NaviID from their own src fragment and get skip settings from
                // ConvertCustomTest.
                case "par":
                    Velvevio.Utility.Content.Element.ParElement par = new Velvevio.Utility.Content.Element.ParElement();
                    par.SyncID = syncID;

                    string parSrc = dom.GetAttribute(obj, "src");
                    if (!string.IsNullOrEmpty(parSrc))
                    {
                        string[] tmps = parSrc.Split('#');
                        if (1 < tmps.Length)
                        {
                            par.NaviID = tmps[1];
                        }
                    }
                    ConvertCustomTest(obj, par);
                    return par;
                case "seq":
                    Velvevio.Utility.Content.Element.SeqElement seq = new Velvevio.Utility.Content.Element.SeqElement();
                    seq.SyncID = syncID;

                    string seqSrc = dom.GetAttribute(obj, "src");
                    if (!string.IsNullOrEmpty(seqSrc))
                    {
                        string[] tmps = seqSrc.Split('#');
                        if (1 < tmps.Length)
                        {
                            seq.NaviID = tmps[1];
                        }
                    }
                    ConvertCustomTest(obj, seq);
                    return seq;

            }

            // Audio and any other node name end here, returning a plain BaseElement.
            return new Velvevio.Utility.Content.Element.BaseElement();
        }
    }
}
