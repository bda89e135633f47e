/*
 * Declares analysis of one sync file. It opens the file by path, moves a current element among
 * siblings, children and parent, and sets that element by id or by element. It raises
 * ReachedNextIDEvent or ReachedPrevIDEvent with ReachedIDEventArgs.
 */
using System;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
    /// <summary>
    /// 同期情報の解析。AbstractSyncAnalyzer が実装する。
    /// </summary>
    public interface ISyncAnalyzer
    {
        event EventHandler<ReachedIDEventArgs> ReachedNextIDEvent;
        event EventHandler<ReachedIDEventArgs> ReachedPrevIDEvent;
        bool IsAnalyze { get; }
        bool IsCancel { get; set; }
        BaseElement Current { get; }
        bool OpenSyncContent(string syncPath, bool begin);
        void CloseSyncContent();
        BaseElement GetNext();
        BaseElement GetPrev();
        BaseElement GetFirstChild();
        BaseElement GetLastChild();
        BaseElement GetParent();
        BaseElement[] GetChildren();
        bool SetCurrent(string id);
        bool SetCurrent(BaseElement element);
    }
}
