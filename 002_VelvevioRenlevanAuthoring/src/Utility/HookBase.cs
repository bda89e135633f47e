/*
 * Installs a Windows hook when a derived class is constructed and removes it on Dispose or
 * finalization. The handler delegate is held in a GCHandle so the garbage collector keeps it alive
 * while native code may still call it. Dispose unhooks and frees that handle only while it is
 * allocated, so later calls do nothing. OnHook by default passes each event on to the next hook,
 * and subclasses override it.
 */
using System;
using System.Runtime.InteropServices;

namespace Velvevio.Renlevan.Authoring.Utility
{
    //  
    //  Win32フック処理要素クラス
    //  

    /// <summary>
    /// フック処理の基本クラス
    /// </summary>
    public abstract class HookBase : IDisposable
    {
        /// <summary>
        /// フックしたウィンドウのハンドル
        /// </summary>
        private IntPtr hook;

        /// <summary>
        /// フック処理で使用するデータの格納情報
        /// </summary>
        private GCHandle hookSave;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hookType">どんなフックかを表すWH_MOUSEなど</param>
        protected HookBase(HookWin32.WH hookType)
        {
            var handler = new HookWin32.HookHandler(OnHook);
            this.hookSave = GCHandle.Alloc(handler);
            this.hook = HookWin32.SetWindowsHookEx(hookType, handler);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
		~HookBase()
		{
			this.Dispose();
		}

        /// <summary>
        /// フックを解除する
        /// </summary>
        public virtual void Dispose()
        {
			// フックハンドルがNULLでないかどうかのチェック
			if (this.hookSave.IsAllocated)
			{
				HookWin32.UnhookWindowsHookEx(this.hook);
				this.hook = IntPtr.Zero;
				this.hookSave.Free();
			}
		}

        /// <summary>
        /// フックで呼ばれる関数
        /// </summary>
        protected virtual int OnHook(int code, HookWin32.WM message, IntPtr state)
        {
			return HookWin32.CallNextHookEx(this.hook, code, message, state);
		}
    }
}
