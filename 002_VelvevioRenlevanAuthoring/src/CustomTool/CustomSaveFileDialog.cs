/*
 * Wraps the native Win32 save-file dialog so that a caller-supplied Windows Forms control is shown
 * inside it, beside the dialog's own panel. The constructor allocates unmanaged buffers and
 * strings and fills the ofn structure. Show passes that structure to GetSaveFileName, and
 * MyHookProc receives the dialog's messages while it is open: it reparents the user control on
 * WM_INITDIALOG, re-lays out both panels on WM_SIZE and on selection change, and copies each newly
 * selected path into the shared file name buffer that SelectedPath reads. Dispose frees that
 * buffer, so SelectedPath must be read before disposing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace Velvevio.Renlevan.Authoring.CustomTool
{
    public class CustomSaveFileDialog : IDisposable
    {
        public delegate void SelectionChangedHandler(string path);

        /// <summary>
        /// Raised from inside the hook each time the selection changes, with the full path read
        /// back from the dialog.
        /// </summary>
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Length in characters of the file name and file title buffers; 260 UTF-16 characters fill
        /// the 520 bytes allocated for each.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int CONTENT_PANEL_ID = 1121;
        private const int PANEL_GAP_FACTOR = 3;

        /// <summary>
        /// Unmanaged buffer the dialog reads the initial name from and writes the chosen path into;
        /// the hook also overwrites it on each selection change.
        /// </summary>
        private IntPtr fileNameBuffer;
        private IntPtr fileTitleBuffer;
        /// <summary>
        /// Native structure passed by reference to GetSaveFileName; it holds pointers to the
        /// buffers and strings allocated in the constructor.
        /// </summary>
        private CustomNativeMethods.OpenFileName ofn;
        private Control userControl;
        private IntPtr template;

        /// <summary>
        /// Initializes a new instance of the CustomSaveFileDialog class.
        /// </summary>
        public CustomSaveFileDialog(IntPtr parent, string defaultExtension, string title, string defaultDir, string fileName, string filter, Control userControl)
        {
            // Allocate unmanaged memory for file name and title. This memory
            // is released in the dispose method.
            fileNameBuffer = Marshal.AllocCoTaskMem(520);
            fileTitleBuffer = Marshal.AllocCoTaskMem(520);

            // Initialize the unmanaged memory contents with nulls.
            byte[] zero = new byte[522];
            for (int i = 0; i < 522; i++)
            {
                zero[i] = 0;
            }
            // Zero-fills both buffers so that a short initial name is followed by null characters
            // and reads back as a terminated string.
            System.Runtime.InteropServices.Marshal.Copy(zero, 0, fileNameBuffer, 520);
            System.Runtime.InteropServices.Marshal.Copy(zero, 0, fileTitleBuffer, 520);

            // Build the dialog template in memory.
            this.template = this.BuildDialogTemplate();

            // Setup all of the native properties.
            this.ofn.WndOwner = parent;
            // With the template-handle flag set below, the Instance field carries the in-memory
            // dialog template rather than a module handle.
            this.ofn.Instance = this.template;
            // The native API reads the structure's size from this field, so it must be the
            // marshalled size.
            this.ofn.StructSize = Marshal.SizeOf(this.ofn);
            this.ofn.IpstrFile = fileNameBuffer;
            this.ofn.MaxFile = MAX_PATH;
            this.ofn.IpstrDefExt = Marshal.StringToCoTaskMemUni(defaultExtension);
            this.ofn.IpstrInitialDir = Marshal.StringToCoTaskMemUni(defaultDir);
            this.ofn.IpstrTitle = Marshal.StringToCoTaskMemUni(title);
            this.ofn.IpstrFileTitle = fileTitleBuffer;
            this.ofn.MaxFileTitle = MAX_PATH;
            this.ofn.IpstrFilter = Marshal.StringToCoTaskMemUni(filter);

            // OFN_ENABLEHOOK | OFN_ENABLETEMPLATEHANDLE | OFN_EXPLORER | OFN_ENABLESIZING
            this.ofn.Flags = 8913056;

            // Storing the delegate in the structure makes the dialog call MyHookProc for its
            // messages.
            this.ofn.LpfnHook = new CustomNativeMethods.OfnHookProc(MyHookProc);

            // The initial name is written as UTF-16 without a terminator; the zero-filled buffer
            // supplies the terminating null.
            byte[] bytes = new System.Text.UnicodeEncoding().GetBytes(fileName);
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, fileNameBuffer, bytes.Length);

            this.userControl = userControl;
        }

        /// <summary>
        /// Frees the unmanaged blocks when Dispose was not called.
        /// </summary>
        ~CustomSaveFileDialog()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets pointer to the browse file name.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                // Reads up to the first null character, giving the initial name, the last path
                // copied in by the hook, or the name the dialog wrote on OK.
                return Marshal.PtrToStringUni(this.fileNameBuffer);
            }
        }

        /// <summary>
        /// Closes the CustomSaveFileNameDialog instance and releases all resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Frees the file name, file title and template blocks and zeroes their pointers; explicit
        /// disposal also suppresses the finalizer so that the finalizer does not run later.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }

            Marshal.FreeCoTaskMem(this.fileNameBuffer);
            this.fileNameBuffer = IntPtr.Zero;
            Marshal.FreeCoTaskMem(this.fileTitleBuffer);
            this.fileTitleBuffer = IntPtr.Zero;
            Marshal.FreeCoTaskMem(this.template);
            this.template = IntPtr.Zero;
        }

        /// <summary>
        /// Displays the dialog when called.
        /// </summary>
        /// <returns>True if the user selected OK, false otherwise.</returns>
        public bool Show()
        {
            // Blocks until the dialog closes; the hook runs during this call.
            return CustomNativeMethods.GetSaveFileName(ref this.ofn);
        }

        /// <summary>
        /// Returns zero for every message it receives; a zero window handle is ignored.
        /// </summary>
        public IntPtr MyHookProc(IntPtr handle, ushort msg, int param1, int param2)
        {
            if (handle == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            IntPtr parent = IntPtr.Zero;
            CustomNativeMethods.OfNotify ofn;

            switch (msg)
            {
                // WM_SIZE
                case 5:
                    FindAndResizePanels(handle);
                    return IntPtr.Zero;

                // The notification structure is read from the pointer in param2, and only the
                // selection-change code is acted on.
                case 78:
                    // notification from common dialog
                    ofn = (CustomNativeMethods.OfNotify)Marshal.PtrToStructure(new IntPtr(param2), typeof(CustomNativeMethods.OfNotify));
                    // CDN_SELCHANGE
                    if (ofn.NmHdr.Code == 64934)
                    {
                        FindAndResizePanels(handle);

                        // The hook receives messages for the child dialog built from the template,
                        // so its parent is the dialog window that answers the path query.
                        parent = CustomNativeMethods.GetParent(handle);

                        // need reference to filename entry
                        StringBuilder builder = new StringBuilder(MAX_PATH);

                        // send CDM_GETFILEPATH to get filename
                        CustomNativeMethods.SendMessage(parent, 1125u, MAX_PATH, builder);

                        string path = builder.ToString();

                        // A trailing null is added so that SelectedPath stops at the new path even
                        // when the previous contents were longer; for example, writing "a.txt"
                        // over "report.txt" without it would read back as "a.txtt.txt".
                        byte[] bytes = new System.Text.UnicodeEncoding().GetBytes(path + "\0");
                        System.Runtime.InteropServices.Marshal.Copy(bytes, 0, fileNameBuffer, bytes.Length);

                        if (this.SelectionChanged != null)
                        {
                            this.SelectionChanged(path);
                        }
                    }

                    // otherwise
                    return IntPtr.Zero;

                // WM_INITDIALOG: reparent user control
                case 272:
                    // At dialog initialisation the user control is moved into the dialog window so
                    // that it is laid out alongside the standard panel.
                    parent = CustomNativeMethods.GetParent(handle);
                    CustomNativeMethods.SetParent(this.userControl.Handle, parent);
                    return IntPtr.Zero;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// 独自のファイルダイアログを開く
        /// </summary>
        /// <returns></returns>
        private IntPtr BuildDialogTemplate()
        {
            // Allocates a block the size of a default-initialised template and copies the template
            // into it; Dispose frees the block.
            CustomNativeMethods.DlgTemplate template = new CustomNativeMethods.DlgTemplate();
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(template));
            System.Runtime.InteropServices.Marshal.StructureToPtr(template, buffer, true);

            return buffer;
        }

        /// <param name="handle"></param>
        private void FindAndResizePanels(IntPtr handle)
        {
            // find dialog handle
            IntPtr parent = CustomNativeMethods.GetParent(handle);

            // get reference to preview panel
            IntPtr previewHandle = CustomNativeMethods.GetDlgItem(parent, CONTENT_PANEL_ID);

            // Client rectangle of the dialog; only its right edge is used below.
            System.Drawing.Rectangle clientRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            CustomNativeMethods.RECT rect = new CustomNativeMethods.RECT();
            CustomNativeMethods.GetClientRect(parent, ref rect);
            clientRect.X = rect.Left;
            clientRect.Y = rect.Top;
            clientRect.Width = rect.Right - rect.Left;
            clientRect.Height = (rect.Bottom - rect.Top) / 2;

            System.Drawing.Rectangle previewRect = new System.Drawing.Rectangle(0, 0, 0, 0);

            // set size for preview panel
            if (previewHandle != IntPtr.Zero)
            {
                // The panel's screen rectangle is converted corner by corner into dialog client
                // coordinates.
                CustomNativeMethods.GetWindowRect(previewHandle, ref rect);
                CustomNativeMethods.POINT point;
                point.X = rect.Left;
                point.Y = rect.Top;
                CustomNativeMethods.ScreenToClient(parent, ref point);

                CustomNativeMethods.POINT bottomRight;
                bottomRight.X = rect.Right;
                bottomRight.Y = rect.Bottom;
                CustomNativeMethods.ScreenToClient(parent, ref bottomRight);
                previewRect.X = point.X;
                previewRect.Width = bottomRight.X - point.X;
                previewRect.Y = point.Y;
                previewRect.Height = bottomRight.Y - point.Y;

                // Size the file dialog native panel to half of the remaining client width.
                int width = clientRect.Right - previewRect.Left;
                // For example, a client right edge of 800 and a panel left edge of 10 give a width
                // of 790, so the panel becomes 395 + 3 = 398 wide and ends at 408.
                previewRect.Width = (width / 2) + PANEL_GAP_FACTOR;
                
                CustomNativeMethods.MoveWindow(previewHandle, previewRect.Left, previewRect.Top, previewRect.Width, previewRect.Height, true);
            }

            // resize user control
            System.Drawing.Rectangle rectUser = new System.Drawing.Rectangle(previewRect.Right + 6, previewRect.Top, clientRect.Right - previewRect.Right - 9, previewRect.Bottom - previewRect.Top);
            // The user control starts 6 pixels to the right of the panel and takes the remaining
            // width minus 9, with the panel's top and height; with the numbers above it sits at x
            // 414 with width 383. If the panel is not found, previewRect stays empty and the
            // control gets zero height.
            CustomNativeMethods.MoveWindow(this.userControl.Handle, rectUser.X, rectUser.Y, rectUser.Width, rectUser.Height, true);
        }
    }
}
