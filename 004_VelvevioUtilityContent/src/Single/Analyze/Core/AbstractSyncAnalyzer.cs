/*
 * Walks a timing document node by node through an IVelvevioAccess, keeping the raw node in current
 * and its converted form in Current. OpenSyncContent loads a file, reusing the loaded one when the
 * path matches, and places the position at the Begin or End marker. GetNext, GetPrev and the child
 * and parent moves then step through the tree, using the abstract Has* checks and the Set*Element
 * helpers. Forward moves onto text, audio or image raise ReachedNextIDEvent, and GetPrev raises
 * ReachedPrevIDEvent; these events carry the file path and ids that AbstractNaviAnalyzer's
 * handlers use to move the navigation cursor. Audio steps keep a running ElapsedTime built from
 * each clip's MillsEnd minus MillsBegin. Navigation runs under one write lock, and most moves
 * throw InvalidOperationException when nothing is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
   /// <summary>
   /// タイミング解析の基底クラス
   /// </summary>
   public abstract class AbstractSyncAnalyzer : ISyncAnalyzer
   {
      /// <summary>
      /// Access instance for the loaded timing file. It is kept after closing, and its Path decides
      /// whether OpenSyncContent reloads.
      /// </summary>
      protected IVelvevioAccess dom;

      /// <summary>
      /// Raw node matching Current, passed to HasNext, HasPrev, HasParent and HasElements. Open and
      /// SetCurrent set it to null whenever Current becomes the Begin or End marker.
      /// </summary>
      protected object current;

      /// <summary>
      /// Every navigation method takes the write lock, because each one can change current, Current
      /// and ElapsedTime. Event handlers run synchronously while the lock is held.
      /// </summary>
      protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();

      /// <summary>
      /// シーケンシャルに再生したときに発生する。同一SyncIDを重複してこのイベントが発生することはない。
      /// </summary>
      public event EventHandler<ReachedIDEventArgs> ReachedNextIDEvent;

      /// <summary>
      /// 再生したかを巻き戻したときに発生する
      /// </summary>
      public event EventHandler<ReachedIDEventArgs> ReachedPrevIDEvent;

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public AbstractSyncAnalyzer()
      {
         this.IsCancel = false;
      }

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="typeName"></param>
      public AbstractSyncAnalyzer(string typeName)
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
      /// 解析中止状態か
      /// </summary>
      public bool IsCancel { get; set; }

      /// <summary>
      /// 現在の共通要素
      /// </summary>
      public BaseElement Current { get; protected set; }

      /// <summary>
      /// ナビ要素の経過時間
      /// </summary>
      public long TotalElapsedTime { get; protected set; }

      /// <summary>
      /// 指定する最小再生単位の再生時間
      /// </summary>
      public long TimeInThisFile { get; protected set; }

      #region private/protected フィールドとプロパティ

      protected string TypeName { get; set; }
      /// <summary>
      /// Running time in the same unit as MillsBegin and MillsEnd. A value of -1 means time is not
      /// tracked, and the audio steps then leave it unchanged.
      /// </summary>
      protected long ElapsedTime { get; set; } // 経過時間を記録するもの。

      #endregion private/protected フィールドとプロパティ

      #region abstract メソッド

      /// <summary>
      /// スキーマ操作インスタンスの生成
      /// </summary>
      /// <returns>スキーマ操作インスタンス</returns>
      protected abstract IVelvevioAccess CreateVelvevioDom();

      /// <summary>
      /// ネイティブタイミング情報の取得
      /// </summary>
      protected abstract void SetSyncInfo();

      /// <summary>
      /// 指定するObjectの親を持っているか
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      protected abstract bool HasParent(object obj);

      /// <summary>
      /// 指定するObjectが子要素を持っているか
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      protected abstract bool HasElements(object obj);

      /// <summary>
      /// 指定するObjectに次要素が存在しているか
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      protected abstract bool HasNext(object obj);

      /// <summary>
      /// 指定するObjectに前要素が存在しているか
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      protected abstract bool HasPrev(object obj);

      /// <summary>
      /// 要素の変換
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      protected abstract BaseElement ConvertElement(object obj);

      #endregion abstract メソッド

      #region virtual メソッド

      /// <summary>
      /// コンテンツを開く。スレッドセーフ
      /// </summary>
      /// <param name="syncPath"></param>
      /// <param name="begin">開始するidをセットするかどうか。falseは末尾</param>
      /// <returns></returns>
      public virtual bool OpenSyncContent(string syncPath, bool begin)
      {
         // The write lock keeps navigation calls out while the document may be replaced.
         this.rwlock.EnterWriteLock();
         try
         {
            // [2012-09-19追加]暫定対処。パンくずを押した時に飛んできてるのではないかと調べて
            if (this.dom == null || this.dom.Path.Equals(syncPath, StringComparison.OrdinalIgnoreCase) == false)
            {
               // Runs when nothing has been loaded yet or the path differs, ignoring case. The
               // same path keeps the loaded document, and SetSyncInfo is not run again.
               this.CloseSyncContentCore();
               this.dom = this.CreateVelvevioDom(this.TypeName);
               this.IsAnalyze = this.dom.Load(syncPath);
               this.SetSyncInfo();
            }
            else
            {
               // The same file is only marked open again, with no reload.
               this.IsAnalyze = true;
            }
            // Every open starts at a marker. The raw node is null, so the first GetNext or GetPrev
            // works from the marker.
            this.Current = (begin ? BaseElement.Begin : BaseElement.End);
            this.current = null;
            // Sets the starting time. For example, with TotalElapsedTime 60000 and TimeInThisFile
            // 15000, it starts at 60000 when begin is true and at 75000 at the end. If either
            // value is negative, tracking is turned off with -1.
            if (0 <= this.TotalElapsedTime && 0 <= this.TimeInThisFile)
            {
               this.ElapsedTime = begin ? this.TotalElapsedTime : (this.TotalElapsedTime + this.TimeInThisFile);
            }
            else
            {
               this.ElapsedTime = -1;
            }
            return this.IsAnalyze;
         }
         catch (Exception)
         {
            // Any exception closes the content. IsAnalyze is false after that call, so false is
            // returned.
            this.CloseSyncContentCore();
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
      public virtual void CloseSyncContent()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            this.CloseSyncContentCore();
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// Nextの操作を行う
      /// </summary>
      /// <returns>nullの場合は進める要素が見つけられなかったとき</returns>
      public virtual BaseElement GetNext()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Moves only when the subclass reports a next node. Otherwise it falls back to the
               // parent check below.
               if (this.HasNext(this.current) == true)
               {
                  this.SetNextElement();
                  if (this.ReachedNextIDEvent != null)
                  {
                     // テキスト、音声、画像の要素が再生しているかを更新する
                     if (0 < (this.Current.Type & (ElementType.Text | ElementType.Audio | ElementType.Image)))
                     {
                        var args = this.SetReachedIDEventArgs(this.Current, new ReachedIDEventArgs());
                        this.ReachedNextIDEvent(this, args);
                     }
                  }

                  // [2012-09-24追加]
                  if (this.Current.Type == ElementType.Audio)
                  {
                     AudioElement audio = (AudioElement)this.Current;
                     audio.ElapsedMills = this.ElapsedTime;
                     if (0 <= this.ElapsedTime)
                     {
                        this.ElapsedTime += (audio.MillsEnd - audio.MillsBegin);
                     }
                  }

                  return this.Current;
               }
               else
               {
                  // With no next node and no parent, the walk is at the top-level end, so the End
                  // marker becomes current and is returned. Inside a parent, null is returned so
                  // the caller can move up with GetParent.
                  if (this.HasParent(this.current) == false)
                  {
                     if (this.Current.Type != ElementType.End)
                     {
                        this.Current = BaseElement.End;
                     }
                     return this.Current;
                  }
               }
               return null;
            }
            // Navigation on closed content throws instead of returning null, so callers can tell
            // "closed" apart from "no next element".
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// Prevの操作を行う
      /// </summary>
      /// <returns>nullの場合は戻す要素が見つけられなかったとき</returns>
      public virtual BaseElement GetPrev()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // [2012-12-26追加]
               if (this.ReachedPrevIDEvent != null)
               {
                  if (this.current != null)
                  {
                     var element = this.ConvertElement(this.current);
                     var args = this.SetReachedIDEventArgs(element, new ReachedIDEventArgs());
                     this.ReachedPrevIDEvent(this, args);
                  }
                  else
                  {
                     var args = this.SetReachedIDEventArgs(this.Current, new ReachedIDEventArgs());
                     this.ReachedPrevIDEvent(this, args);
                  }
               }

               if (this.HasPrev(this.current) == true)
               {
                  this.SetPrevElement();

                  // [2012-09-24追加]
                  if (this.Current.Type == ElementType.Audio)
                  {
                     AudioElement audio = (AudioElement)this.Current;
                     if (0 <= this.ElapsedTime)
                     {
                        this.ElapsedTime -= (audio.MillsEnd - audio.MillsBegin);
                     }
                     audio.ElapsedMills = this.ElapsedTime;
                  }

                  return this.Current;
               }
               else
               {
                  // With no previous node and no parent, the Begin marker becomes current. Inside
                  // a parent, null is returned.
                  if (this.HasParent(this.current) == false)
                  {
                     if (this.Current.Type != ElementType.Begin)
                     {
                        this.Current = BaseElement.Begin;
                     }
                     return this.Current;
                  }
               }
               return null;
            }
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// FirstChild の操作を行う
      /// </summary>
      /// <returns>見つけられなかったらnull</returns>
      public virtual BaseElement GetFirstChild()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Stepping into the first child works like GetNext: the event fires for text, audio
               // or image, and audio adds its length after stamping.
               if (this.HasElements(this.current) == true)
               {
                  this.SetFirstChildElement();
                  if (this.ReachedNextIDEvent != null)
                  {
                     // テキスト、音声、画像の要素が再生しているかを更新する
                     if (0 < (this.Current.Type & (ElementType.Text | ElementType.Audio | ElementType.Image)))
                     {
                        var args = this.SetReachedIDEventArgs(this.Current, new ReachedIDEventArgs());
                        this.ReachedNextIDEvent(this, args);
                     }
                  }

                  // [2012-09-24追加]
                  if (this.Current.Type == ElementType.Audio)
                  {
                     AudioElement audio = (AudioElement)this.Current;
                     audio.ElapsedMills = this.ElapsedTime;
                     if (0 <= this.ElapsedTime)
                     {
                        this.ElapsedTime += (audio.MillsEnd - audio.MillsBegin);
                     }
                  }

                  return this.Current;
               }
               return null;
            }
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// LastChild の操作を行う
      /// </summary>
      /// <returns>見つけられなかったらnull</returns>
      public virtual BaseElement GetLastChild()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               if (this.HasElements(this.current) == true)
               {
                  // Stepping into the last child is a backward move, so no event is raised and
                  // audio time is subtracted before stamping.
                  this.SetLastChildElement();

                  // [2012-09-24追加]
                  if (this.Current.Type == ElementType.Audio)
                  {
                     AudioElement audio = (AudioElement)this.Current;
                     if (0 <= this.ElapsedTime)
                     {
                        this.ElapsedTime -= (audio.MillsEnd - audio.MillsBegin);
                     }
                     audio.ElapsedMills = this.ElapsedTime;
                  }

                  return this.Current;
               }
               return null;
            }
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 親Parentの操作を行う
      /// </summary>
      /// <returns>見つけられなかったらnull</returns>
      public virtual BaseElement GetParent()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Moving up raises no event and leaves ElapsedTime unchanged.
               if (this.HasParent(this.current) == true)
               {
                  this.SetParentElement();
                  return this.Current;
               }
               return null;
            }
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 兄弟要素を含めて、全要素の取得を行う
      /// </summary>
      /// <returns>見つけられなかったらnull</returns>
      public virtual BaseElement[] GetChildren()
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Returns all children of the current node's parent, converted, including the
               // current node itself. It returns null when there is no parent or the parent has no
               // children, and unlike the moves it does not throw when closed.
               object obj = this.dom.GetParentElement(this.current);
               if (null != obj)
               {
                  object[] elements = this.dom.GetChildElements(obj, string.Empty);
                  if (null != elements && 0 < elements.Length)
                  {
                     List<BaseElement> elementList = new List<BaseElement>();
                     foreach (object element in elements)
                     {
                        elementList.Add(this.ConvertElement(element));
                     }
                     return elementList.ToArray();
                  }
               }
            }
            return null;
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 現在のタイミング要素を、指定するnaviIDと同じ要素にする。
      /// このメソッドだけ対応していない場合はfalseを返します。
      /// </summary>
      /// <param name="id">指定するnaviID</param>
      /// <returns>設定できない場合はfalse、設定できた場合はtrue</returns>
      public virtual bool SetCurrent(string id)
      {
         this.rwlock.EnterWriteLock();
         try
         {
            if (this.IsAnalyze == true)
            {
               // Looks the id up directly in the document. ElapsedTime is not changed, so the time
               // stamps after a jump continue from the old total.
               object element = this.dom.GetElement(id);
               if (null != element)
               {
                  this.current = element;
                  this.Current = this.ConvertElement(element);
                  return true;
               }
               return false;
            }
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// 現在のタイミング要素を、指定する要素と同じ要素にする。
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
               if (element != null)
               {
                  // Markers reset the raw node to null. Any other element is located by its
                  // SyncID, not its NaviID, and a null element or a missing node gives false.
                  switch (element.Type)
                  {
                     case ElementType.Begin:
                        this.Current = BaseElement.Begin;
                        this.current = null;
                        return true;
                     case ElementType.End:
                        this.Current = BaseElement.End;
                        this.current = null;
                        return true;
                     default:
                        {
                           object syncNode = this.dom.GetElement(element.SyncID);
                           if (null != syncNode)
                           {
                              this.current = syncNode;
                              this.Current = this.ConvertElement(syncNode);

                              return true;
                           }
                        }
                        break;
                  }
               }
               return false;
            }
            throw new InvalidOperationException("IsAnalyze is false.");
         }
         finally
         {
            this.rwlock.ExitWriteLock();
         }
      }

      /// <summary>
      /// スキーマ操作インスタンスの生成
      /// </summary>
      /// <returns></returns>
      protected virtual IVelvevioAccess CreateVelvevioDom(string typeName)
      {
         if (string.IsNullOrEmpty(typeName))
         {
            return this.CreateVelvevioDom();
         }
         return (IVelvevioAccess)Activator.CreateInstance(Type.GetType(typeName));
      }

      /// <summary>
      /// コンテンツを閉じる（スレッドセーフでない）
      /// </summary>
      protected virtual void CloseSyncContentCore()
      {
         // The caller must hold the write lock. Only an open document is closed, and dom is kept
         // so its Path can still be compared on the next open.
         if (this.IsAnalyze == true)
         {
            this.IsAnalyze = false;
            this.dom.Close(false);
            this.Current = null;
         }
      }

      /// <summary>
      /// 指定した要素のReachedIDEventArgsの生成
      /// </summary>
      /// <param name="element">指定要素</param>
      /// <param name="args"></param>
      /// <returns></returns>
      protected virtual ReachedIDEventArgs SetReachedIDEventArgs(BaseElement element, ReachedIDEventArgs args)
      {
         // Name is the loaded timing file path. AbstractNaviAnalyzer compares it with block Urls
         // when matching by SyncID.
         args.Name = this.dom.Path;
         args.NaviID = element.NaviID;
         args.SyncID = element.SyncID;
         return args;
      }

      /// <summary>
      /// 次の要素を解析して、再生している要素の更新を行う
      /// </summary>
      protected virtual void SetNextElement()
      {
         // The node returned by the access layer becomes the new raw node, and it is also
         // converted into Current.
         this.current = this.dom.GetNextElement(this.current);
         this.Current = this.ConvertElement(this.current);
      }

      /// <summary>
      /// 前の要素を解析して、再生している要素の更新を行う
      /// </summary>
      protected virtual void SetPrevElement()
      {
         // The node returned by the access layer becomes the new raw node, and it is also
         // converted into Current.
         this.current = this.dom.GetPrevElement(this.current);
         this.Current = this.ConvertElement(this.current);
      }

      /// <summary>
      /// 子の最初の要素を解析して、再生している要素の更新を行う
      /// </summary>
      protected virtual void SetFirstChildElement()
      {
         // The node returned by the access layer becomes the new raw node, and it is also
         // converted into Current.
         this.current = this.dom.GetFirstChildElement(this.current);
         this.Current = this.ConvertElement(this.current);
      }

      /// <summary>
      /// 子の最後の要素を解析して、再生している要素の更新を行う
      /// </summary>
      protected virtual void SetLastChildElement()
      {
         // Descends through last children until the node's local name is par or there is no deeper
         // child. For example, seq > seq > par ends on the par. The cast means the access layer
         // must hand out XElement nodes.
         while (!((XElement)this.current).Name.LocalName.Equals("par"))
         {
            var el = this.dom.GetLastChildElement(this.current);
            if (el == null) break;
            this.current = el;
         }
         this.Current = this.ConvertElement(this.current);
      }

      /// <summary>
      /// 親の要素を解析して、再生している要素の更新を行う
      /// </summary>
      protected virtual void SetParentElement()
      {
         // The node returned by the access layer becomes the new raw node, and it is also
         // converted into Current.
         this.current = this.dom.GetParentElement(this.current);
         this.Current = this.ConvertElement(this.current);
      }

      #endregion virtual メソッド
   }
}
