/*
 * Declares navigation analysis of a content. OpenNaviContent takes a navigation path and
 * CloseNaviContent takes none. Between them the members expose table-of-contents counts, content
 * info, element lists and the current section, page and block, and step through sync paths with
 * GetNextSyncPath and GetPrevSyncPath.
 */
using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
    /// <summary>
    /// ナビ情報の解析。AbstractNaviAnalyzer が実装する。
    /// </summary>
    public interface INaviAnalyzer
    {
        bool IsCancel { get; set; }
        int TocItems { get; }
        int CurTocIndex { get; }
        ContentInfo ContentInfo { get; }
        List<string> ContentFiles { get; }
        BaseElement Current { get; }
        BaseElement Section { get; }
        BaseElement Page { get; }
        BaseElement Block { get; }
        string CurrentSyncPath { get; }
        bool OpenNaviContent(string naviPath);
        void CloseNaviContent();
        BaseElement[] GetElements(ElementType type);
        BaseElement[] GetElements(ElementType type, string id);
        string GetNextSyncPath();
        string GetPrevSyncPath();
        bool SetCurrent(string id);
        bool SetCurrent(BaseElement element);
        /// <summary>
        /// Both handlers have the EventHandler&lt;ReachedIDEventArgs&gt; shape of ISyncAnalyzer's
        /// ReachedNextIDEvent and ReachedPrevIDEvent, so they can be attached to those events.
        /// </summary>
        void OnReachedNextID(object sender, ReachedIDEventArgs args);
        void OnReachedPrevID(object sender, ReachedIDEventArgs args);
    }
}
