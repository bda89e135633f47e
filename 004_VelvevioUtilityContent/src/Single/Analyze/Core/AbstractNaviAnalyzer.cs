/*
 * Reads a navigation file through an IVelvevioAccess instance and keeps three lists: navigation
 * elements, an optional list of all nested elements, and playback file paths. It also keeps two
 * cursors: NaviIndex points into the navigation list and SyncIndex into the file list.
 * OpenNaviContent loads the file under the write lock, has the subclass fill the lists and the
 * content info in a fixed order, and then resets both cursors to 0. Properties such as Current,
 * Section, Page and Block read the lists under the read lock and search backwards from NaviIndex.
 * SetCurrent and the two ReachedID handlers move NaviIndex to follow the timing side, and
 * SetCurrent can also move SyncIndex. Public members first check IsAnalyze and return null, an
 * empty string or false when nothing is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Event;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
   /// <summary>
   /// ナビ解析の抽象クラス
   /// </summary>
   public abstract class AbstractNaviAnalyzer : INaviAnalyzer
   {
      /// <summary>
      /// Access instance created on each successful open by CreateVelvevioDom(TypeName), and closed
      /// by CloseNaviContentCore before the next open.
      /// </summary>
      protected IVelvevioAccess dom;

      /// <summary>
      /// Guards the lists and both cursors. Getters, GetElements and the sync path getters take the
      /// read lock, while open, close, SetCurrent and the ReachedID handlers take the write lock.
      /// Code that already holds it must not enter it again.
      /// </summary>
      protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();

      /// <summary>
      /// ナビ要素
      /// </summary>
      protected List<BaseElement> naviElements = new List<BaseElement>();

      /// <summary>
      /// ナビの全要素
      /// </summary>
      protected List<BaseElement> naviAllElements = new List<BaseElement>();

      /// <summary>
      /// 再生ファイル
      /// </summary>
      protected List<string> syncFiles = new List<string>();

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AbstractNaviAnalyzer()
      {
         // ContentInfo is created once here and then cleared and refilled on each open or close,
         // so callers holding the reference see the new content.
         this.IsCancel = false;
         this.ContentInfo = new ContentInfo();
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="typeName"></param>
      public AbstractNaviAnalyzer(string typeName)
         : this()
      {
         // When non-empty, this name is resolved with Type.GetType to create the access instance
         // instead of calling the subclass factory.
         this.TypeName = typeName;
      }

      /// <summary>
      /// 解析中か
      /// </summary>
      public bool IsAnalyze { get; protected set; }

      /// <summary>
      /// 解析をキャンセルするか
      /// </summary>
      public bool IsCancel { get; set; }

      /// <summary>
      /// TOC項目数
      /// </summary>
      public int TocItems
      {
         get
         {
            // Counts every entry in naviElements, including the first and last entries, and reads
            // the list without taking the lock.
            return this.naviElements.Count();
         }
      }

      /// <summary>
      /// Exposes the navigation cursor without taking the lock, so a concurrent SetCurrent or
      /// ReachedID handler can change it right after it is read.
      /// </summary>
      public int CurTocIndex
      {
         get
         {
            return this.NaviIndex;
         }
      }

      /// <summary>
      /// コンテンツ情報
      /// </summary>
      public virtual ContentInfo ContentInfo { get; protected set; }

      /// <summary>
      /// コンテンツファイルリスト
      /// </summary>
      public virtual List<string> ContentFiles { get; protected set; }

      /// <summary>
      /// 現在のナビ要素
      /// </summary>
      public virtual BaseElement Current
      {
         get
         {
            // There is no bounds check here, so NaviIndex must stay inside naviElements while
            // content is open. Open resets it to 0, and the other writers only assign indexes
            // found in or clamped to the list.
            this.rwlock.EnterReadLock();
            try
            {
               if (this.IsAnalyze == true)
               {
                  return this.naviElements[this.NaviIndex];
               }
               return null;
            }
            finally
            {
               this.rwlock.ExitReadLock();
            }
         }
      }

      /// <summary>
      /// 現在のセクション要素
      /// </summary>
      public virtual BaseElement Section
      {
         get
         {
            this.rwlock.EnterReadLock();
            try
            {
               if (this.IsAnalyze == true)
               {
                  // Returns the nearest entry at or before the cursor that has any of these flags.
                  // Because Begin and End are included, a Begin or End entry found first also ends
                  // the search.
                  ElementType type = ElementType.Begin | ElementType.End | ElementType.Section;
                  return this.GetPrevElement(type);
               }
               return null;
            }
            finally
            {
               this.rwlock.ExitReadLock();
            }
         }
      }

      /// <summary>
      /// 現在のページ要素
      /// </summary>
      public virtual BaseElement Page
      {
         get
         {
            this.rwlock.EnterReadLock();
            try
            {
               if (this.IsAnalyze == true)
               {
                  // Any of the three page kinds counts, so the nearest page of any kind at or
                  // before the cursor is returned.
                  ElementType type = ElementType.Begin | ElementType.End | ElementType.PageNormal | ElementType.PageFront | ElementType.PageSpecial;
                  return this.GetPrevElement(type);
               }
               return null;
            }
            finally
            {
               this.rwlock.ExitReadLock();
            }
         }
      }

      /// <summary>
      /// 現在のブロック要素
      /// </summary>
      public virtual BaseElement Block
      {
         get
         {
            this.rwlock.EnterReadLock();
            try
            {
               if (this.IsAnalyze == true)
               {
                  // Section is in the mask too, so when a section entry lies between the last
                  // block and the cursor, that section is returned instead of the block.
                  ElementType type = ElementType.Begin | ElementType.End | ElementType.Section | ElementType.Block;
                  return this.GetPrevElement(type);
               }
               return null;
            }
            finally
            {
               this.rwlock.ExitReadLock();
            }
         }
      }

      /// <summary>
      /// 現在の再生ファイル名
      /// </summary>
      public virtual string CurrentSyncPath
      {
         get
         {
            this.rwlock.EnterReadLock();
            try
            {
               if (this.IsAnalyze == true)
               {
                  // SyncIndex must be a valid index into syncFiles. Open sets it to 0, which
                  // assumes the subclass put at least one file in the list.
                  return this.syncFiles[this.SyncIndex];
               }
               return string.Empty;
            }
            finally
            {
               this.rwlock.ExitReadLock();
            }
         }
      }

      #region private/protected メソッド

      /// <summary>
      /// コントローラの型名
      /// </summary>
      protected virtual string TypeName { get; set; }

      /// <summary>
      /// ナビの位置
      /// </summary>
      protected virtual int NaviIndex { get; set; }

      /// <summary>
      /// 再生ファイルの位置
      /// </summary>
      protected virtual int SyncIndex { get; set; }

      #endregion private/protected メソッド

      #region abstract メソッド

      /// <summary>
      /// スキーマ操作インスタンスの生成
      /// </summary>
      /// <returns>スキーマ操作インスタンス</returns>
      protected abstract IVelvevioAccess CreateVelvevioDom();

      /// <summary>
      /// 目次要素の設定
      /// </summary>
      protected abstract void SetNaviElements();

      /// <summary>
      /// 再生ファイルリストの設定
      /// </summary>
      protected abstract void SetSyncFiles();

      /// <summary>
      /// コンテンツ情報の設定
      /// </summary>
      protected abstract void SetContentInfo();

      /// <summary>
      /// 要素の変換
      /// </summary>
      /// <param name="obj"></param>
      /// <returns>共通要素</returns>
      protected abstract BaseElement ConvertElement(object obj);
      #endregion abstract メソッド

      #region virtual メソッド

      /// <summary>
      /// コンテンツを開く。スレッドセーフ
      /// </summary>
      /// <param name="naviPath">ナビファイルのパス</param>
      /// <returns>開けた場合はtrue</returns>
      public virtual bool OpenNaviContent(string naviPath)
      {
         // The write lock blocks all readers while the lists are cleared and refilled, so no
         // reader sees a half-built state.
         this.rwlock.EnterWriteLock();
         try
         {
            // Clears the previous content first so elements from the old file never mix with the
            // new one.
            this.CloseNaviContentCore();
            // An unresolvable TypeName makes Activator.CreateInstance throw, and the catch below
            // turns that into a false result.
            this.dom = this.CreateVelvevioDom(this.TypeName);
            this.IsAnalyze = this.dom.Load(naviPath);
            if (this.IsAnalyze == true)
            {
               // Each list is cleared just before the subclass refills it. The order (elements,
               // content info, sync files) runs after a successful Load, so the subclass can read
               // this.dom. The cursors are reset only after all lists exist.
               this.naviElements.Clear();
               this.SetNaviElements();
               this.ContentInfo.Clear();
               this.SetContentInfo();
               this.syncFiles.Clear();
               this.SetSyncFiles();
               this.NaviIndex = 0;
               this.SyncIndex = 0;
            }
            return this.IsAnalyze;
         }
         catch (Exception)
         {
            // Any exception from loading or from the subclass setters is swallowed. Content is
            // closed, and IsAnalyze, now false, is returned.
            this.CloseNaviContentCore();
            return this.IsAnalyze;
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// コンテンツを閉じる
      /// </summary>
      public virtual void CloseNaviContent()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            this.CloseNaviContentCore();
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 全ナビ要素の取得
      /// </summary>
      /// <param name="type">指定するナビ要素タイプ</param>
      /// <returns>nullの場合は、解析していない</returns>
      public virtual BaseElement[] GetElements(ElementType type)
      {
         this.rwlock.EnterReadLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // 要素なしの状態はありえないと思うが、一応。
               if (type == ElementType.None)
               {
                  // Skips the first and last entries. For example, with 5 entries GetRange(1, 3)
                  // returns indexes 1 to 3. This needs at least two entries, or GetRange throws.
                  return this.naviElements.GetRange(1, (this.naviElements.Count - 2)).ToArray();
               }
               // ネストしているナビの場合
               if (0 < this.naviAllElements.Count)
               {
                  // When the subclass has filled the all-elements list, type queries search it
                  // instead of the top-level list. An element matches if it shares any flag with
                  // type.
                  return this.naviAllElements.Where((el) =>
                  {
                     return 0 < (el.Type & type);
                  }).ToArray();
               }
               return this.naviElements.Where((el) =>
               {
                  return 0 < (el.Type & type);
               }).ToArray();
            }
            return null;
         }
         finally
         {
            this.rwlock.ExitReadLock();
         }
      }

      /// <summary>
      /// 指定したIDと一致するナビ要素の取得
      /// </summary>
      /// <param name="type">指定するナビ要素タイプ</param>
      /// <param name="id">ナビID</param>
      /// <returns>nullの場合は、指定したタイプ、いずれの要素もINaviデータに定義されていない</returns>
      public virtual BaseElement[] GetElements(ElementType type, string id)
      {
         this.rwlock.EnterReadLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // 要素なしの状態はありえないと思うが、一応。
               if (type == ElementType.None)
               {
                  // Matches NaviID ignoring case, regardless of type. With a type given, the
                  // element must also share a flag with it.
                  return this.naviElements.Where((el) =>
                  {
                     return el.NaviID.Equals(id, StringComparison.OrdinalIgnoreCase);
                  }).ToArray();
               }
               return this.naviElements.Where((el) =>
               {
                  return (0 < (el.Type & type)) && el.NaviID.Equals(id, StringComparison.OrdinalIgnoreCase);
               }).ToArray();
            }
            return null;
         }
         finally
         {
            this.rwlock.ExitReadLock();
         }
      }

      /// <summary>
      /// 次の再生ファイル名を取得
      /// </summary>
      /// <returns>見つけられなかったらnull、開いていなかったら空文字</returns>
      public virtual string GetNextSyncPath()
      {
         this.rwlock.EnterReadLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Moves the playback cursor forward and clamps it. With 3 files: 0→1, 1→2, and 2
               // stays at 2. With 1 file, Math.Min(1, Math.Max(0, 0)) gives 0. With 0 files the
               // index stays 0 and the bounds check below returns null. SyncIndex is changed here
               // even though only the read lock is held.
               if (this.SyncIndex <= 0)
               {
                  // 初端だった場合は第1ファイルへ。
                  this.SyncIndex = Math.Min(1, Math.Max(0, this.syncFiles.Count - 1));
               }
               else if (0 < this.SyncIndex && this.SyncIndex < (this.syncFiles.Count - 1))
               {
                  // 最終端じゃない場合
                  this.SyncIndex++;
               }
               else
               {
                  // 最終端だった場合、最終ファイルへ
                  this.SyncIndex = (this.syncFiles.Count - 1);
               }
               // Returns null only when the cursor lands outside the list, which happens when
               // syncFiles is empty.
               return (0 <= this.SyncIndex && this.SyncIndex < this.syncFiles.Count) ? this.syncFiles[this.SyncIndex] : null;
            }
            return string.Empty;
         }
         finally
         {
            this.rwlock.ExitReadLock();
         }
      }

      /// <summary>
      /// 前の再生ファイル名を取得
      /// </summary>
      /// <returns>見つけられなかったらnull、開いていなかったら空文字。</returns>
      public virtual string GetPrevSyncPath()
      {
         this.rwlock.EnterReadLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Moves the playback cursor back. With 3 files: 2 (last)→1 through the last branch,
               // 1→0 through the middle branch, and 0 stays at 0.
               if (this.SyncIndex <= 0)
               {
                  // 初端だった場合は第1ファイルへ。
                  this.SyncIndex = 0;
               }
               else if (0 < this.SyncIndex && this.SyncIndex < (this.syncFiles.Count - 1))
               {
                  // 最終端じゃない場合
                  this.SyncIndex--;
               }
               else
               {
                  // 最終端だった場合、最終ファイルへ
                  this.SyncIndex = (this.syncFiles.Count - 2);
               }
               return this.syncFiles[this.SyncIndex];
            }
            return string.Empty;
         }
         finally
         {
            this.rwlock.ExitReadLock();
         }
      }

      /// <summary>
      /// 現在のナビ要素を、指定するnaviIDと同じ要素にする。
      /// このメソッドだけ対応していない場合はfalseを返します。
      /// </summary>
      /// <param name="id">指定するnaviID</param>
      /// <returns>設定できない場合はfalse、設定できた場合はtrue</returns>
      public virtual bool SetCurrent(string id)
      {
         // Wraps the id in a new element with only NaviID set, and lets the BaseElement overload
         // match it under its own lock.
         BaseElement element = new BaseElement();
         element.NaviID = id;
         return this.SetCurrent(element);
      }

      /// <summary>
      /// 現在のナビ要素を、指定する要素と同じ要素にする。
      /// 指定できた場合は、ナビ要素とタイミング要素をそこまで進める。
      /// このメソッドだけ対応していない場合はfalseを返します。
      /// </summary>
      /// <param name="element">指定する要素</param>
      /// <returns>設定できない場合はfalse、設定できた場合はtrue</returns>
      public virtual bool SetCurrent(BaseElement element)
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Begin and End markers move both cursors straight to the first or last index of
               // their lists. Any other type is matched by NaviID.
               switch (element.Type)
               {
                  case ElementType.Begin:
                     {
                        this.NaviIndex = 0;
                        this.SyncIndex = 0;
                     }
                     break;
                  case ElementType.End:
                     {
                        this.NaviIndex = (this.naviElements.Count - 1);
                        this.SyncIndex = (this.syncFiles.Count - 1);
                     }
                     break;
                  default:
                     {
                        // Matches NaviID with ordinal equality, so unlike GetElements this is
                        // case-sensitive. If nothing matches, both cursors stay where they are and
                        // the method still returns true.
                        int idx = element == null ? 0 : this.naviElements.FindIndex((el) =>
                        {
                           return element.NaviID == el.NaviID;
                        });
                        if (0 <= idx)
                        {
                           this.NaviIndex = idx;
                           // For a non-block element only the navigation cursor moves, and the
                           // playback cursor is left unchanged.
                           if (!(this.naviElements[this.NaviIndex] is BlockElement)) return true;

                           // 各音声が独立して再生できないコンテンツの場合
                           string syncID = ((BlockElement)this.naviElements[this.NaviIndex]).SyncID;
                           string path = ((BlockElement)this.naviElements[this.NaviIndex]).Url;

                           // Moves the cursor forward over the following block entries that share
                           // this SyncID and Url, stopping before the last entry. Example: blocks
                           // at 4, 5 and 6 all have SyncID s and Url a, and entry 7 differs;
                           // starting at 4, NaviIndex ends at 6.
                           for (int i = (this.NaviIndex + 1); i < (this.naviElements.Count - 1); i++)
                           {
                              if (!(this.naviElements[i] is BlockElement)) break;
                              string tID = ((BlockElement)this.naviElements[i]).SyncID;
                              string tPath = ((BlockElement)this.naviElements[i]).Url;
                              if (syncID.Equals(tID) == false || path.Equals(tPath) == false) break;
                              this.NaviIndex = i;
                           }

                           // Chooses the first playback file whose path contains the block's Url
                           // as a substring. If none does, SyncIndex keeps its old value.
                           int sync = this.syncFiles.FindIndex((str) =>
                           {
                              if (0 > str.IndexOf(path)) return false;
                              return true;
                           });
                           if (0 <= sync)
                           {
                              this.SyncIndex = sync;
                           }
                        }
                     }
                     break;
               }
               // Returns true whenever content is open, whether or not a match was found.
               return true;
            }
            return false;
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 指定するidを再生したかを進める
      /// </summary>
      /// <param name="sender">送信元</param>
      /// <param name="args">ID要素</param>
      public virtual void OnReachedNextID(object sender, ReachedIDEventArgs args)
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Does nothing when both ids are empty, because then there is nothing to match.
               if (false == (string.IsNullOrEmpty(args.NaviID) && string.IsNullOrEmpty(args.SyncID)))
               {
                  // Finds the last matching entry. A non-empty NaviID is matched alone, ignoring
                  // case. Otherwise block entries must match both args.Name (the timing file path
                  // set by the sync analyzer) against their Url and the SyncID, while other
                  // entries match by SyncID alone.
                  int navi = this.naviElements.FindLastIndex((el) =>
                  {
                     if (false == string.IsNullOrEmpty(args.NaviID))
                     {
                        return args.NaviID.Equals(el.NaviID, StringComparison.OrdinalIgnoreCase);
                     }

                     // バグなのかどうか不明だが、Header2では，Level = 0の場合にl1ではなくtextblockに
                     // imageやaudioが格納されるようだ。(2012-09-18記)
                     // そのため，imageに属するナイビ要素もBlockElementで判定するようにしたが
                     // 対処療法的面が拭えない。

                     // BlockElementして判定するのは、textblockが同一SyncIDを格納している可能性がある為
                     if (el is BlockElement)
                     {
                        BlockElement block = (BlockElement)el;
                        return args.Name.Equals(block.Url, StringComparison.OrdinalIgnoreCase) && args.SyncID.Equals(el.SyncID, StringComparison.OrdinalIgnoreCase);
                     }

                     return args.SyncID.Equals(el.SyncID, StringComparison.OrdinalIgnoreCase);
                  });
                  if (0 <= navi)
                  {
                     // When nothing matches, the cursor is left unchanged.
                     this.NaviIndex = navi;
                  }
               }
            }
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 指定するidを再生したかを巻きもどす
      /// </summary>
      /// <param name="sender">送信元</param>
      /// <param name="args">ID要素</param>
      public virtual void OnReachedPrevID(object sender, ReachedIDEventArgs args)
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // If the cursor sits on the last entry, it is first pulled back to Count-2 (0 when
               // there are fewer than two entries) before searching.
               if (this.NaviIndex >= (this.naviElements.Count - 1))
               {
                  this.NaviIndex = Math.Max(0, this.naviElements.Count - 2);
               }
               if (false == (string.IsNullOrEmpty(args.NaviID) && string.IsNullOrEmpty(args.SyncID)))
               {
                  // Finds the first match, then puts the cursor one entry before it. For example,
                  // a match at 5 sets NaviIndex to 4, and a match at 0 sets it to 0.
                  int navi = this.naviElements.FindIndex((el) =>
                  {
                     if (false == string.IsNullOrEmpty(args.NaviID))
                     {
                        return args.NaviID.Equals(el.NaviID, StringComparison.OrdinalIgnoreCase);
                     }

                     // バグなのかどうか不明だが、Header2では，Level = 0の場合にl1ではなくtextblockに
                     // imageやaudioが格納されるようだ。(2012-09-18記)
                     // そのため，imageに属するナイビ要素もBlockElementで判定するようにしたが
                     // 対処療法的面が拭えない。

                     // BlockElementして判定するのは、textblockが同一SyncIDを格納している可能性がある為
                     if (el is BlockElement)
                     {
                        BlockElement block = (BlockElement)el;
                        return args.Name.Equals(block.Url, StringComparison.OrdinalIgnoreCase) && args.SyncID.Equals(el.SyncID, StringComparison.OrdinalIgnoreCase);
                     }

                     return args.SyncID.Equals(el.SyncID, StringComparison.OrdinalIgnoreCase);
                  });
                  if (0 <= navi)
                  {
                     // 前側にフラグを立てる
                     this.NaviIndex = Math.Max(0, navi - 1);
                  }
               }
            }
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 画像ファイルパスの渡しにハンドルを立てた場合に発生。
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="args"></param>
      public virtual string OnCopyImageFile(object sender, SimpleEventArgs<string> args)
      {
         // The base class does nothing with the image path and returns an empty string. Subclasses
         // override this to handle the copy.
         return string.Empty;
      }

      /// <summary>
      /// スキーマ操作インスタンスの生成
      /// </summary>
      /// <returns></returns>
      protected virtual IVelvevioAccess CreateVelvevioDom(string typeName)
      {
         // With no type name, the abstract subclass factory builds the access instance.
         if (string.IsNullOrEmpty(typeName))
         {
            return this.CreateVelvevioDom();
         }
         return (IVelvevioAccess)Activator.CreateInstance(Type.GetType(typeName));
      }

      /// <summary>
      /// コンテンツを閉じる（スレッドセーフでない）
      /// </summary>
      protected virtual void CloseNaviContentCore()
      {
         // The caller must hold the write lock. Lists and the navigation cursor are cleared only
         // when content is open, but IsAnalyze always ends up false.
         if (this.IsAnalyze == true)
         {
            if (this.dom != null) this.dom.Close(false);
            this.ContentInfo.Clear();
            this.naviElements.Clear();
            this.syncFiles.Clear();
            this.NaviIndex = 0;
         }
         this.IsAnalyze = false;
      }

      /// <summary>
      /// 指定するナビ要素タイプを対象に、現在の要素から逆順に探して１つ目の発見した要素
      /// </summary>
      /// <param name="type">指定するナビ要素タイプ</param>
      /// <returns>見つけられなかったらnull</returns>
      protected virtual BaseElement GetPrevElement(ElementType type)
      {
         // Called from the getters while they hold the read lock. Exactly Begin or End would read
         // Current, which enters the lock again, so the getters pass combined flags that reach the
         // default branch.
         switch (type)
         {
            case ElementType.None:
               {
                  break;
               }
            case ElementType.Begin:
            case ElementType.End:
               {
                  return this.Current;
               }
            default:
               {
                  // Walks from the cursor down to index 0 and returns the first entry that shares
                  // a flag with type. Example: with NaviIndex 6 and a Section at 3, Section
                  // returns entry 3 unless a Begin or End entry lies between 3 and 6.
                  for (int i = this.NaviIndex; 0 <= i; i--)
                  {
                     if (0 < (this.naviElements[i].Type & type))
                     {
                        return this.naviElements[i];
                     }
                  }
               }
               break;
         }

         return null;
      }

      /// <summary>
      /// コンテンツの識別子を設定する。
      /// リビジョン、タイトル、発行元などが構造化されていない場合のみの設定に使用する。
      /// </summary>
      /// <param name="contentID">コンテンツの識別子（nccファイル名、コンテンツタイトル、コンテンツID、ユニークな識別文字列等何でも）</param>
      protected virtual void SetIdentifier(string contentID)
      {
         // Copies the same identifier into all three fields. A null or empty id leaves the
         // previous values in place.
         if (false == string.IsNullOrEmpty(contentID))
         {
            this.ContentInfo.ContentID = contentID;
            this.ContentInfo.ContentIDTextuallyRuby = contentID;
            this.ContentInfo.ContentIDAllRuby = contentID;
         }
      }

      #endregion

   }
}
