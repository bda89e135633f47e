/*
 * Opens content for playback through the second-generation XHTML navigation and sync analyzers and
 * wires events between them. OpenContent runs under the write lock. It closes earlier content,
 * sets the base URI, and initializes navigation first, because the sync analyzer opens the path
 * the navigator reports. It then connects the ID-reached events and forwards both the navigator's
 * image-copy handler and the host's destination-path handler to the sync analyzer.
 */
using System;
using System.IO;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
  /// <summary>
  /// DAISY/XML再生時用のアナライザーのクラス
  /// </summary>
  public class XhtmlAnalyzer2 : XhtmlAnalyzer {

    public XhtmlAnalyzer2() { }
    #region プロパティ
    /// <summary>
    /// The delegate held when content is opened is passed to the sync analyzer. Handlers added
    /// after opening do not reach it.
    /// </summary>
    public virtual event ReturnObjectEventHandler<SimpleEventArgs<string>> GetDistPathEvent;
    #endregion

    #region 操作メソッド

    /// <summary>
    /// 再生コンテンツを開く
    /// </summary>
    /// <param name="contentPath">再生コンテンツのパス</param>
    /// <returns>コンテンツを開けたか</returns>
    public override bool OpenContent(string contentPath) {
      rwlock.EnterWriteLock();
      try {
        isCancel = false;

        // Releases any previously opened content before the analyzers are recreated.
        CloseContentCore();

        IsAnalyze = true;
        if (File.Exists(contentPath)) {
          // The trailing backslash makes the Uri a directory, so relative references resolve
          // inside it. The base URI is null when the path is not an existing file.
          BaseUri = new Uri(Path.GetDirectoryName(contentPath) + "\\");
        } else {
          BaseUri = null;
        }
        // Each later step is skipped once cancellation has been flagged.
        if (!isCancel) {
          InitNaviAnalyze(contentPath);
        }
        if (!isCancel) {
          InitSyncAnalyze(contentPath);
        }

        ElapsedTime = 0;
        NaviFilePath = contentPath;
        syncAnalyzer.ReachedNextIDEvent +=
          new EventHandler<Velvevio.Utility.Content.Event.ReachedIDEventArgs>(naviAnalyzer.OnReachedNextID);
        syncAnalyzer.ReachedPrevIDEvent +=
          new EventHandler<Velvevio.Utility.Content.Event.ReachedIDEventArgs>(naviAnalyzer.OnReachedPrevID);
        (syncAnalyzer as XhtmlSyncAnalyzer2).CopyImageFileEvent -=
          new ReturnObjectEventHandler<SimpleEventArgs<string[]>>((naviAnalyzer as XhtmlNaviAnalyzer2).OnCopyImageFile);
        (syncAnalyzer as XhtmlSyncAnalyzer2).GetDistPathEvent -= GetDistPathEvent;
        (syncAnalyzer as XhtmlSyncAnalyzer2).CopyImageFileEvent +=
          new ReturnObjectEventHandler<SimpleEventArgs<string[]>>((naviAnalyzer as XhtmlNaviAnalyzer2).OnCopyImageFile);
        (syncAnalyzer as XhtmlSyncAnalyzer2).GetDistPathEvent += GetDistPathEvent;
        if (isCancel) {
          return false;
        }
        return IsAnalyze;
      } catch (Exception) {
        // Any failure closes the content and returns whatever IsAnalyze holds after closing.
        CloseContentCore();
        return IsAnalyze;
      } finally {
        // The write lock is released on every path, including early returns and exceptions.
        rwlock.ExitWriteLock();
      }
    }

    /// <summary>
    /// ナビゲーション解析機を初期化する
    /// </summary>
    /// <param name="contentPath">ナビゲーションファイルのパス</param>
    protected override void InitNaviAnalyze(string contentPath) {
      // A null analyzer or a failed open is reported as FileNotFoundException, which OpenContent
      // catches.
      naviAnalyzer = CreateNaviAnalyzer();
      if (naviAnalyzer == null) {
        throw new FileNotFoundException(contentPath);
      }
      if (!naviAnalyzer.OpenNaviContent(contentPath)) {
        throw new FileNotFoundException(contentPath);
      }
    }

    /// <summary>
    /// シンク解析機を初期化する
    /// </summary>
    /// <param name="contentPath">ナビゲーションファイルのパス</param>
    protected override void InitSyncAnalyze(string contentPath) {
      // The sync file path comes from the navigator, so this must run after InitNaviAnalyze.
      // Without a navigator, nothing is created.
      if (naviAnalyzer != null) {
        string syncPath = naviAnalyzer.GetNextSyncPath();
        syncAnalyzer = CreateSyncAnalyzer();
        if (syncAnalyzer == null) {
          throw new FileNotFoundException(syncPath);
        }
        (syncAnalyzer as XhtmlSyncAnalyzer2).CopyImageFileEvent +=
          new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(
          (naviAnalyzer as XhtmlNaviAnalyzer2).OnCopyImageFile);
        (syncAnalyzer as XhtmlSyncAnalyzer2).GetDistPathEvent += GetDistPathEvent;
        if (!syncAnalyzer.OpenSyncContent(syncPath, true)) {
          throw new FileNotFoundException(syncPath);
        }
      }
    }

    #endregion
    #region ナビゲーション解析 生成

    /// <summary>
    /// ナビゲーション解析機を生成する
    /// </summary>
    /// <returns></returns>
    protected override INaviAnalyzer CreateNaviAnalyzer() {
      return new XhtmlNaviAnalyzer2(TypeName);
    }
    #endregion
    #region シンク解析 生成

    /// <summary>
    /// シンク解析機を生成する
    /// </summary>
    /// <returns></returns>
    protected override ISyncAnalyzer CreateSyncAnalyzer() {
      return new XhtmlSyncAnalyzer2(TypeName);
    }
    #endregion
  }
}
