/*
 * Lists what an analyzer exposes: opening and closing content, a current BaseElement with relative
 * getters and SetCurrent overloads, arrays of sections, pages, skippables and blocks, and timing
 * and table-of-contents counters.
 */
using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
    /// <summary>
    /// コンテンツの解析。AbstractAnalyzer が実装する。
    /// </summary>
    public interface IAnalyzer
    {
        void Cancel();
        /// <summary>
        /// Read-only, like every other property in this interface.
        /// </summary>
        string LINK_ATTRIBUTE { get; }
        bool IsAnalyze { get; }
        ContentInfo ContentInfo { get; }
        List<string> ContentFiles { get; }
        BaseElement Section { get; }
        BaseElement[] Sections { get; }
        BaseElement Page { get; }
        BaseElement[] Pages { get; }
        BaseElement[] Skippables { get; }
        BaseElement Block { get; }
        BaseElement[] Blocks { get; }
        long ElapsedTime { get; }
        int TocItems { get; }
        int CurTocIndex { get; }
        string NaviFilePath { get; }
        string SyncFilePath { get; }
        bool OpenContent(string contentPath);
        void CloseContent();
        BaseElement GetNext();
        BaseElement GetPrev();
        BaseElement GetCurrent();
        BaseElement GetFirstChild();
        BaseElement GetLastChild();
        BaseElement GetParent();
        BaseElement[] GetChildren();
        /// <summary>
        /// Two ways to reposition: by a navigation id paired with a sync id, or by an element the
        /// caller already holds.
        /// </summary>
        bool SetCurrent(string naviID, string syncID);
        bool SetCurrent(BaseElement element);
        string GetOpfPath(string daisyPath);
        bool SetCurrentBySyncFile(string path, string id);
        bool SetCurrentByTextFile(string path, string id);
    }
}
