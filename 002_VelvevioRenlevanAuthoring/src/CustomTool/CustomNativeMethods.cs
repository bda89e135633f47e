/*
 * Declares the Win32 structures, hook delegate and P/Invoke entry points needed to show a
 * save-file dialog through comdlg32 with a hook procedure and a child dialog template. It also
 * declares user32 calls to find, reparent, measure and move the dialog's windows. The structures
 * use sequential layout so the marshaled fields line up with their native counterparts.
 * OpenFileName is passed by ref to GetSaveFileName. Notifications reaching the hook can be read as
 * OfNotify, whose header is an NmHdr.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Velvevio.Renlevan.Authoring.CustomTool
{
    /// <summary>
    /// CustomSaveFileDialogで使用するWin32 API（comdlg32・user32）の宣言
    /// </summary>
    public static class CustomNativeMethods
    {
        /// <summary>
        /// コモンダイアログのフック関数
        /// </summary>
        public delegate IntPtr OfnHookProc(IntPtr handle, ushort msg, int param1, int param2);

        /// <summary>
        /// ファイルダイアログの設定（OPENFILENAMEW）
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OpenFileName
        {
            /// <summary>
            /// The API expects this to hold the marshaled byte size of the structure, normally
            /// Marshal.SizeOf(typeof(OpenFileName)).
            /// </summary>
            public int StructSize;
            public IntPtr WndOwner;
            public IntPtr Instance;
            public IntPtr IpstrFilter;
            public IntPtr IpstrCustomFilter;
            public int MaxCustFilter;
            public int FilterIndex;
            /// <summary>
            /// Points to an unmanaged buffer that receives the chosen path; because the charset is
            /// Unicode, MaxFile counts characters, not bytes.
            /// </summary>
            public IntPtr IpstrFile;
            public int MaxFile;
            public IntPtr IpstrFileTitle;
            public int MaxFileTitle;
            public IntPtr IpstrInitialDir;
            public IntPtr IpstrTitle;
            public int Flags;
            /// <summary>
            /// These are character offsets into the file buffer, filled in by the dialog, that mark
            /// where the file name and its extension start.
            /// </summary>
            public short FileOffset;
            public short FileExtension;
            public IntPtr IpstrDefExt;
            public IntPtr CustData;
            /// <summary>
            /// Marshaled as a native function pointer; the delegate instance must stay referenced
            /// for as long as the dialog runs, because the garbage collector does not track the
            /// native copy.
            /// </summary>
            public OfnHookProc LpfnHook;
            public IntPtr IpTemplateName;
            public IntPtr Reserved;
            public int ReservedFlags;
            public int FlagsEx;
        }

        /// <summary>
        /// 通知メッセージのヘッダ（NMHDR）。Codeは通知コードの下位16bit
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NmHdr
        {
            public IntPtr HwndFrom;
            public IntPtr IdFrom;
            public ushort Code;
        }

        /// <summary>
        /// コモンダイアログの通知（OFNOTIFYW）
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct OfNotify
        {
            /// <summary>
            /// NmHdr comes first, so a pointer to this notification can also be read as a bare
            /// NmHdr; OpenFileName here is only a pointer and must be marshaled separately to read
            /// the settings.
            /// </summary>
            public NmHdr NmHdr;
            public IntPtr OpenFileName;
            public IntPtr FileNameShareViolation;
        }

        /// <summary>
        /// ダイアログに追加する子ダイアログのテンプレート（DLGTEMPLATEと空のメニュー・クラス・タイトル）。
        /// スタイルはWS_CHILD | WS_CLIPSIBLINGS | DS_3DLOOK | DS_CONTROL、コントロールなし
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public class DlgTemplate
        {
            public int Style = 0x40000000 | 0x04000000 | 0x0004 | 0x0400;
            public int ExtendedStyle = 0;
            public short NumItems = 0;
            public short X = 0;
            public short Y = 0;
            public short CX = 0;
            public short CY = 0;
            public short Menu = 0;
            public short WindowClass = 0;
            public short Title = 0;
        }

        /// <summary>
        /// GetClientRect fills this with client coordinates starting at 0,0, and GetWindowRect
        /// fills it with screen coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Combined with ScreenToClient, it turns a screen position, such as a GetWindowRect
        /// corner, into a parent's client coordinates before calling MoveWindow.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Returns false when the user cancels or the call fails; on success the buffer at
        /// IpstrFile holds the selected path.
        /// </summary>
        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetSaveFileNameW")]
        public static extern bool GetSaveFileName(ref OpenFileName ofn);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDlgItem(IntPtr dialog, int id);

        /// <summary>
        /// For an Explorer-style hook, the window passed to the hook is a child of the file dialog,
        /// so GetParent gives the window that owns the standard controls.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr handle);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        [DllImport("user32.dll")]
        public static extern bool GetClientRect(IntPtr handle, ref RECT rect);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr handle, ref RECT rect);

        /// <summary>
        /// Takes a width and height, not right and bottom; for example, a RECT of 10,20,110,45
        /// moves to x 10, y 20, width 100, height 25.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr handle, int x, int y, int width, int height, bool repaint);

        [DllImport("user32.dll")]
        public static extern bool ScreenToClient(IntPtr handle, ref POINT point);

        /// <summary>
        /// The StringBuilder is marshaled as a writable Unicode buffer; for messages that return
        /// text, its capacity must be at least the length passed in param1.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr handle, uint msg, uint param1, StringBuilder param2);
    }
}
