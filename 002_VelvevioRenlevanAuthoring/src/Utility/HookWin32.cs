/*
 * Declares the user32 and kernel32 calls that install, chain and remove a Windows hook on the
 * calling thread, with enums for hook types and for the messages a hook callback receives. A
 * caller installs a HookHandler through SetWindowsHookEx, passes each call on with CallNextHookEx
 * using the returned handle, and removes the hook with UnhookWindowsHookEx and that same handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Velvevio.Renlevan.Authoring.Utility
{
    //  
    //  Win32フック処理のAPI宣言クラス
    //  

    /// <summary>
    /// フック処理で使用するWin32 APIの宣言
    /// </summary>
    public static class HookWin32
    {
        /// <summary>
        /// フックの種類（SetWindowsHookExのidHook）
        /// </summary>
        public enum WH
        {
            /// <summary>
            /// These values are the idHook codes SetWindowsHookEx expects and are passed unchanged
            /// across the interop boundary.
            /// </summary>
            WH_MSGFILTER = -1,
            WH_JOURNALRECORD = 0,
            WH_JOURNALPLAYBACK = 1,
            WH_KEYBOARD = 2,
            WH_GETMESSAGE = 3,
            WH_CALLWNDPROC = 4,
            WH_CBT = 5,
            WH_SYSMSGFILTER = 6,
            WH_MOUSE = 7,
            WH_DEBUG = 9,
            WH_SHELL = 10,
            WH_FOREGROUNDIDLE = 11,
            WH_CALLWNDPROCRET = 12,
            WH_KEYBOARD_LL = 13,
            WH_MOUSE_LL = 14,
        }

        /// <summary>
        /// フック関数に渡されるメッセージ（wParam）
        /// </summary>
        public enum WM
        {
            /// <summary>
            /// These values are the message codes a hook receives in wParam. The CallNextHookEx
            /// wrapper casts them back to an integer before passing them on.
            /// </summary>
            WM_KEYDOWN = 0x0100,
            WM_KEYUP = 0x0101,
            WM_CHAR = 0x0102,
            WM_SYSKEYDOWN = 0x0104,
            WM_SYSKEYUP = 0x0105,
            WM_MOUSEMOVE = 0x0200,
            WM_LBUTTONDOWN = 0x0201,
            WM_LBUTTONUP = 0x0202,
            WM_LBUTTONDBLCLK = 0x0203,
            WM_RBUTTONDOWN = 0x0204,
            WM_RBUTTONUP = 0x0205,
            WM_RBUTTONDBLCLK = 0x0206,
            WM_MBUTTONDOWN = 0x0207,
            WM_MBUTTONUP = 0x0208,
            WM_MOUSEWHEEL = 0x020A,
        }

        /// <summary>
        /// フック関数
        /// </summary>
        /// <param name="code">フックコード</param>
        /// <param name="message">メッセージ（wParam）</param>
        /// <param name="state">メッセージの情報（lParam）</param>
        public delegate int HookHandler(int code, WM message, IntPtr state);

        /// <summary>
        /// 現在のスレッドにフックを設定する
        /// </summary>
        /// <param name="hookType">フックの種類</param>
        /// <param name="hook">フック関数</param>
        /// <returns>フックのハンドル</returns>
        public static IntPtr SetWindowsHookEx(WH hookType, HookHandler hook)
        {
            // A zero module handle with the current thread id installs the hook for this thread
            // only. The caller must keep the delegate passed here referenced until the hook is
            // removed, since native code keeps only its function pointer.
            return SetWindowsHookEx(hookType, hook, IntPtr.Zero, GetCurrentThreadId());
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(WH hookType, HookHandler hook, IntPtr module, uint threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(IntPtr hook);

        /// <summary>
        /// 次のフック関数を呼び出す
        /// </summary>
        public static int CallNextHookEx(IntPtr hook, int code, WM message, IntPtr state)
        {
            // The message goes out as a pointer-sized wParam. The pointer-sized result is read as
            // a 64-bit value and then narrowed to int.
            return (int)CallNextHookEx(hook, code, (IntPtr)(int)message, state).ToInt64();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr message, IntPtr state);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
    }
}
