/*
 * Declares an undo and redo history. It holds change flags for sections, phrases, skippables,
 * documents, HTML and files, plus pending text and HTML change items and a read-only list of file
 * changes. Its stack operations report success as Boolean.
 */
using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Authoring.Core
{
    /// <summary>
    /// 編集の元に戻す・やり直し。DBAuthoringUndoRedo が実装する。
    /// </summary>
    public interface IUndoRedo
    {
        /// <summary>
        /// Carries the selected ids as a string array through SimpleEventArgs.
        /// </summary>
        event System.EventHandler<SimpleEventArgs<string[]>> SelectedIdEvent;
        int MaxSize { get; set; }
        Boolean IsSectionChanged { get; set; }
        Boolean IsPhraseChanged { get; set; }
        Boolean IsSkippableChanged { get; set; }
        Boolean IsDocumentChanged { get; set; }
        Boolean IsHtmlChanged { get; set; }
        Boolean IsFileChanged { get; set; }
        Boolean CanUndo { get; }
        Boolean CanRedo { get; }
        OperationItemText ChangeInfo { get; set; }
        OperationItemHtml ChangeHtml { get; set; }
        List<OperationItemFile> ChangeFiles { get; }
        void Clear();
        void SetBeforeIds();
        void Commit();
        Boolean Redo();
        Boolean Undo();
        Boolean RemoveUndoStack();
        Boolean AddUndoStack(OperationItem item);
    }
}
