/*
 * Reads DAISY 3 SMIL files on top of the DAISY 2.02 sync analyzer, replacing how file-level timing
 * is read and how SMIL nodes become elements. SetSyncInfo picks the root, reads
 * dtb:totalElapsedTime from the meta elements, and takes this file's duration from the dur of the
 * root's first child. ConvertElement turns text, audio, par and seq nodes into element objects.
 * Par and seq nodes pick up skip settings through ConvertCustomTest, which resolves a customTest
 * id within the same SMIL document.
 */
using Velvevio.Utility.Convert;
using System;
using System.Linq;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3
{
    public class Daisy3SyncAnalyzer : Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2.Daisy2SyncAnalyzer
    {
        #region コンストラクタ

        public Daisy3SyncAnalyzer()
        {
        }

        public Daisy3SyncAnalyzer(string typeName)
            : base(typeName)
        {
        }
        #endregion
        #region 基本情報登録処理

        protected override void SetSyncInfo()
        {
            // root is set only when exactly one element has RootName; otherwise it stays null.
            root = null;

            var roots = dom.GetElements(RootName);
            if (1 == roots.Count())
            {
                root = roots[0];
            }

            // -1 marks a time that was not found in this file.
            TimeInThisFile = -1;
            TotalElapsedTime = -1;

            var metas = dom.GetElements(InfoName);
            if (null != metas)
            {
                foreach (var meta in metas)
                {
                    string name = dom.GetAttribute(meta, "name");
                    string content = dom.GetAttribute(meta, "content");

                    // A meta needs both a non-empty name and a non-empty content. The name is
                    // trimmed and compared without regard to case, and the content is converted to
                    // milliseconds.
                    if (!string.IsNullOrEmpty(name) &&
                        !string.IsNullOrEmpty(content))
                    {
                        name = name.Trim();

                        if (name.Equals("dtb:totalElapsedTime", StringComparison.OrdinalIgnoreCase))
                        {
                            TotalElapsedTime = ConvertString.TimeToMills(content);
                        }
                    }
                }
            }


            // The file's duration is the dur of the root's first child element; when dur is
            // missing or empty, TimeInThisFile stays -1.
            var firstSync = dom.GetFirstChildElement(root);
            string timeStr = dom.GetAttribute(firstSync, "dur");
            if (!string.IsNullOrEmpty(timeStr))
            {
                TimeInThisFile = ConvertString.TimeToMills(timeStr);
            }
        }
        #endregion
        #region 要素登録処理

        // オーバーライド対象メソッド
        protected override Velvevio.Utility.Content.Element.BaseElement ConvertElement(object obj)
        {
            // The node's id becomes SyncID. Unhandled node names fall through to a plain
            // BaseElement.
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

                    // "book.xml#d1" gives an absolute local Url plus TextID and NaviID "d1"; "#d1"
                    // gives an empty Url; a missing src returns an element carrying only SyncID.
                    string[] textSrc = src.Split('#');
                    if (!string.IsNullOrEmpty(textSrc[0]))
                    {
                        text.Url = new Uri(new Uri(dom.Path), textSrc[0]).LocalPath;
                    }
                    else
                    {
                        text.Url = string.Empty;
                    }

                    // The same fragment serves as TextID, which
                    // Daisy2Analyzer.SetCurrentByTextFile searches for, and as NaviID, which ties
                    // the text to a navigation entry.
                    if (1 < textSrc.Length)
                    {
                        // DAISY202、3合成用
                        text.TextID = textSrc[1];
                        text.NaviID = textSrc[1];
                    }

                    // The parent's customTest id is copied as SkipName, so text inside a skippable
                    // par can be recognised.
                    var parent = dom.GetParentElement(obj);
                    var customTest = dom.GetAttribute(parent, "customTest");
                    if (!string.IsNullOrEmpty(customTest))
                    {
                        // スキップ処理用
                        text.SkipName = customTest;
                    }
                    return text;
                case "audio":
                    Velvevio.Utility.Content.Element.AudioElement audio = new Velvevio.Utility.Content.Element.AudioElement();
                    audio.SyncID = syncID;

                    SetAudioInfo(obj, audio);
                    return audio;
                case "par":
                    Velvevio.Utility.Content.Element.ParElement par = new Velvevio.Utility.Content.Element.ParElement();
                    par.SyncID = syncID;

                    // NaviID comes from the fragment of the node's own src attribute, when that
                    // attribute has one.
                    string parSrc = dom.GetAttribute(obj, "src");
                    if (!string.IsNullOrEmpty(parSrc))
                    {
                        string[] tmps = parSrc.Split('#');
                        if (1 < tmps.Length)
                        {
                            par.NaviID = tmps[1];
                        }
                    }
                    // Passing a SeqElement here relies on SeqElement deriving from ParElement.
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

            return new Velvevio.Utility.Content.Element.BaseElement();
        }

        /// <summary>
        /// Resolves the customTest attribute as an element id in the same document. When the
        /// attribute is missing or the id isn't found, par is left untouched.
        /// </summary>
        protected void ConvertCustomTest(object obj, Velvevio.Utility.Content.Element.ParElement par)
        {
            string customTest = dom.GetAttribute(obj, "customTest");
            if (!string.IsNullOrEmpty(customTest))
            {
                object customTestElement = dom.GetElement(customTest);

                if (customTestElement != null)
                {
                    par.IsSkippable = true;

                    // IsSkip is true only for defaultState "true" in any case; a missing or
                    // different value gives false.
                    var skip = dom.GetAttribute(customTestElement, "defaultState");
                    if (!string.IsNullOrEmpty(skip))
                    {
                        par.IsSkip = skip.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }
                    else
                    {
                        par.IsSkip = false;
                    }


                    // IsOverride is true for "visible" in any case or when override is absent; any
                    // other value gives false.
                    var visible = dom.GetAttribute(customTestElement, "override");
                    if (!string.IsNullOrEmpty(visible))
                    {
                        par.IsOverride = visible.Equals("visible", StringComparison.OrdinalIgnoreCase);
                    }
                    else
                    {
                        par.IsOverride = true;
                    }

                    // Value holds the customTest id, which Daisy2Analyzer.GetCurrent later
                    // classifies into a skippable type.
                    par.Value = customTest;
                }
            }
        }
        #endregion
    }
}
