/*
 * Hosts the PDF viewer window and keeps its ribbon layout, window placement and editor locks in
 * step with the rest of the authoring tool. The constructor registers the dialog with
 * WindowStateManager and then restores the Quick Access Toolbar and dock layout from Settings.
 * Loaded restores the saved placement and locks the other editors. Closing cancels link mode,
 * records pane visibility and placement, finishes PDF editing and unlocks the editors. Key,
 * drag-and-drop and zoom-slider handlers pass user input on to shared commands.
 * PdfViewerDoublePageInfo measures a page and its facing page so spreads of unequal height can be
 * centred.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Controls;
using System.Reflection;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.DockManager;
using Infragistics.Controls.Editors;
using static Velvevio.Renlevan.Authoring.Commands.PDFViewerCommands;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PdfViewerDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PdfViewerDialog : BaseDialog
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PdfViewerDialog()
        {
            InitializeComponent();

            // Lets the user resize the dialog and shows a resize grip in the lower-right corner.
            ResizeMode = ResizeMode.CanResizeWithGrip;

            // ViewModelの反映と取得
            PdfViewerViewModel model = WindowStateManager.PdfViewerViewModel;
            // Reuses the shared view model unless there is none yet or IsOpenManageDialog is set;
            // in those cases the dialog binds to a fresh PdfViewerViewModel instead.
            if (model == null || model.IsOpenManageDialog)
            {
                model = new PdfViewerViewModel();
            }
            DataContext = model;

            // Must run before LoadRibbonSetting, because the static ribbon helpers reach this
            // dialog's ribbon only through WindowStateManager.PdfViewerDialog.
            WindowStateManager.PdfViewerDialog = this;

            // RIBBONメニュー設定
            LoadRibbonSetting();
            //ドッキング情報を復元
            WindowStateManager.LoadPDFViewerDockLayout();
        }

        /// <summary>
        /// Rebuilds the ribbon state from the string that SaveRibbonSetting writes: "id:1" entries
        /// become tools and "id:0" entries become whole ribbon groups, separated by '|'.
        /// </summary>
        public static void LoadRibbonSetting()
        {
            WindowStateManager.PdfViewerDialog.ribbon.IsMinimized = Settings.Default.PdfViewerUserQATIsMinimum;
            // Enum.Parse throws if the saved text is not the name of a QuickAccessToolbarLocation
            // member.
            WindowStateManager.PdfViewerDialog.ribbon.QuickAccessToolbarLocation = (QuickAccessToolbarLocation)Enum.Parse(typeof(QuickAccessToolbarLocation), Settings.Default.PdfViewerUserQATLocation);
            if (!String.IsNullOrEmpty(Settings.Default.PdfViewerUserQATItems))
            {
                foreach (string item in Settings.Default.PdfViewerUserQATItems.Split('|'))
                {
                    // Drops the two-character ":0" or ":1" suffix, so "btnZoom:1" yields the id
                    // "btnZoom".
                    string itemID = item.Substring(0, item.Length - 2);
                    // Entries with any other suffix match neither branch and are skipped.
                    if (item.EndsWith(":0"))
                    {
                        SetQATItem(itemID, true);
                    }
                    else if (item.EndsWith(":1"))
                    {
                        SetQATItem(itemID, false);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the ribbon state and a few viewer options into Settings; LoadRibbonSetting reads
        /// the same keys back.
        /// </summary>
        public static void SaveRibbonSetting()
        {
            Settings.Default.PdfViewerUserQATIsMinimum = WindowStateManager.PdfViewerDialog.ribbon.IsMinimized;
            Settings.Default.PdfViewerUserQATLocation = WindowStateManager.PdfViewerDialog.ribbon.QuickAccessToolbarLocation.ToString();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Only Tool and RibbonGroup placeholders are written; any other target type is left
            // out of the saved list.
            foreach (QatPlaceholderTool item in WindowStateManager.PdfViewerDialog.ribbon.QuickAccessToolbar.Items)
            {
                if (item.TargetType == QatPlaceholderToolType.Tool)
                {
                    sb.Append(item.TargetId + ":1" + "|");
                }
                else if (item.TargetType == QatPlaceholderToolType.RibbonGroup)
                {
                    sb.Append(item.TargetId + ":0" + "|");
                }
            }
            // Every entry ends with '|', so the last character is cut off, e.g. "btnA:1|grpB:0|"
            // becomes "btnA:1|grpB:0". An empty toolbar is stored as null, which LoadRibbonSetting
            // skips.
            if (sb.Length > 0)
            {
                Settings.Default.PdfViewerUserQATItems = sb.ToString().Substring(0, sb.Length - 1);
            }
            else
            {
                Settings.Default.PdfViewerUserQATItems = null;
            }
            // OCRの保存の際はInputLanguageの値を参照し各言語ごとに保存。
            if (Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Japanese)
            {
                Settings.Default.PdfViewerOcrTextLanguage_Ja = Settings.Default.PdfViewerOcrTextLanguage;
            }
            else if (Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Arabic)
            {
                Settings.Default.PdfViewerOcrTextLanguage_Ar = Settings.Default.PdfViewerOcrTextLanguage;
            }
            else
            {
                Settings.Default.PdfViewerOcrTextLanguage_En = Settings.Default.PdfViewerOcrTextLanguage;
            }
            // Stores the ribbon's highlight toggle so it can be restored in a later session.
            Settings.Default.PdfViewerIsHilight = WindowStateManager.PdfViewerRibbonViewModel.IsHilight;
        }

        // Win32 API: The POINT structure defines the x- and y- coordinates of a point.
        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
        }


        // Win32 API: The RECT structure defines the coordinates of the upper-left
        // and lower-right corners of a rectangle.
        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }
        }


        // Win32 API: The WINDOWPLACEMENT structure contains information about the placement of a window
        // on the screen.
        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPLACEMENT
        {
            public int Length;
            public int Flags;
            public SW ShowCmd;
            public POINT MinPosition;
            public POINT MaxPosition;
            public RECT NormalPosition;
        }

        /// <summary>
        /// P/Invoke declarations for user32 placement calls; SetDefaultSetting uses
        /// GetWindowPlacement.
        /// </summary>
        public class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern Boolean SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);
            [DllImport("user32.dll")]
            public static extern Boolean GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);
        }

        // WINDOWPLACEMENT structure API: The showCmd member of the WINDOWPLACEMENT structure
        // specifies how to show the window.
        public enum SW
        {
            HIDE = 0,
            SHOWNORMAL = 1,
            SHOWMINIMIZED = 2,
            SHOWMAXIMIZED = 3,
            SHOWNOACTIVATE = 4,
            SHOW = 5,
            MINIMIZE = 6,
            SHOWMINNOACTIVE = 7,
            SHOWNA = 8,
            RESTORE = 9,
            SHOWDEFAULT = 10,
        }

        /// <summary>
        /// Adds a placeholder to the Quick Access Toolbar only if the id is not already there and
        /// still names a ribbon group, a ribbon tool or an application-menu entry, so saved ids
        /// that no longer exist are dropped quietly.
        /// </summary>
        private static void SetQATItem(string id, bool isGroup)
        {
            if (IsExistInQAT(id))
            {
                return;
            }
            if (!IsExistInRibbon(id) && !IsExistInApplicationMenu(id))
            {
                return;
            }
            QatPlaceholderToolType type = QatPlaceholderToolType.Tool;
            if (isGroup)
            {
                type = QatPlaceholderToolType.RibbonGroup;
            }
            WindowStateManager.PdfViewerDialog.ribbon.QuickAccessToolbar.Items.Add(new QatPlaceholderTool(id, type));
        }

        /// <summary>
        /// Linear scan of the toolbar placeholders, comparing ids by exact, case-sensitive match.
        /// </summary>
        private static bool IsExistInQAT(string id)
        {
            foreach (QatPlaceholderTool item in WindowStateManager.PdfViewerDialog.ribbon.QuickAccessToolbar.Items)
            {
                if (item.TargetId.Equals(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches every tab and group; a group matches on its own Id, otherwise each of its items
        /// is searched in depth by IsExistInRibbonItem.
        /// </summary>
        private static bool IsExistInRibbon(string id)
        {
            foreach (RibbonTabItem tab in WindowStateManager.PdfViewerDialog.ribbon.Tabs)
            {
                foreach (RibbonGroup group in tab.RibbonGroups)
                {
                    if (group.Id.Equals(id))
                    {
                        return true;
                    }
                    foreach (var item in group.Items)
                    {
                        if (IsExistInRibbonItem(item, id))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Application-menu entries are not part of the ribbon tabs, so the four ids allowed on the
        /// toolbar are listed here explicitly.
        /// </summary>
        private static bool IsExistInApplicationMenu(string id)
        {
            if (id.Equals("menuIdOpenFile"))
            {
                return true;
            }
            if (id.Equals("menuIdCloseFile"))
            {
                return true;
            }
            if (id.Equals("menuIdImport"))
            {
                return true;
            }
            if (id.Equals("btnCloseWindow"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recursive search: panels are descended through their Children, any other object matches
        /// on an "Id" property read by reflection, and a MenuTool whose own Id does not match is
        /// descended through its Items.
        /// </summary>
        private static bool IsExistInRibbonItem(object obj, string id)
        {
            if (obj is Panel)
            {
                foreach (var child in (obj as Panel).Children)
                {
                    if (IsExistInRibbonItem(child, id))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Reflection lets any tool type with an Id property match without a type check for
                // each tool class.
                PropertyInfo info = obj.GetType().GetProperty("Id");
                if (info != null && id.Equals((string)info.GetValue(obj, null)))
                {
                    return true;
                }
                else
                {
                    if (obj is MenuTool)
                    {
                        foreach (var child in (obj as MenuTool).Items)
                        {
                            if (IsExistInRibbonItem(child, id))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// ウィンドウが閉じられるときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PDFViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FileViewWindowViewModel windowModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel model = WindowStateManager.PdfViewerViewModel;

            // An unfinished link setting is cancelled so it does not stay pending after the viewer
            // is gone.
            if (windowModel.FileView.IsLinkMode)
            {
                windowModel.CancelLinkSetting();
            }

            SetWindowVisibility();

            SetDefaultSetting();

            // ExecuteWithCan(null) runs the command only if it can execute at this point.
            FinishPdfEditCommand.ExecuteWithCan(null);

            EditorLock(false);
        }

        /// <summary>
        /// Locks (true) or unlocks (false) the section, page, phrase and sentence editors together;
        /// Loaded passes true and Closing passes false, so the editors stay read-only while the
        /// viewer is open.
        /// </summary>
        private void EditorLock(bool isLock)
        {
            // LevelLock
            SectionViewModel viewModelS = WindowStateManager.SectionViewModel;
            PageSkippableViewModel viewModelP = WindowStateManager.PageSkippableViewModel;
            PhraseViewModel viewModelPh = WindowStateManager.PhraseViewModel;
            SentenceEditViewModel viewModelSe = WindowStateManager.SentenceEditViewModel;

            viewModelS.SectionLevelLock(isLock);
            viewModelS.ReadOnly = isLock;
            viewModelP.ReadOnly = isLock;
            viewModelP.ComboTypeLock(isLock);
            viewModelPh.ReadOnly = isLock;

            // IsEditEnabled has the opposite sense of the other flags, so it gets the negated
            // value.
            viewModelSe.IsEditEnabled = !isLock;
        }

        /// <summary>
        /// Sets the dialog's screen position from the saved edges; when all four are zero it takes
        /// its height and top edge from the main window and keeps its own current left edge and
        /// width.
        /// </summary>
        private void LoadDefaultSetting()
        {
            FileViewWindowViewModel windowModel = WindowStateManager.FileViewWindowViewModel;
            IntPtr pdfviewerwnd = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
            FileViewWindowViewModel.RECT prc = new FileViewWindowViewModel.RECT();

            FileViewWindowViewModel.RECT rc = new FileViewWindowViewModel.RECT();

            //前回開いた際の位置情報がない場合はメインウィンドウの位置＋履歴パネルの位置で表示する。
            if (Settings.Default.PdfViewerWindow_Top == 0 && Settings.Default.PdfViewerWindow_Bottom == 0
                && Settings.Default.PdfViewerWindow_Left == 0 && Settings.Default.PdfViewerWindow_Right == 0)
            {
                // windowが立ち上がってない場合はエラーになるので、メインウィンドウを調べる
                IntPtr wnd = ((HwndSource)PresentationSource.FromVisual(WindowStateManager.MainWindow)).Handle;
                //メインウィンドウ
                FileViewWindowViewModel.GetWindowRect(wnd, ref rc);
                //PDFViewer
                FileViewWindowViewModel.GetWindowRect(pdfviewerwnd, ref prc);

                // Example: main window Top 50, Bottom 850 and dialog Left 300, Right 1100 give X
                // 300, Y 50, Width 800, Height 800.
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, 0, 0);
                rect.X = prc.Left;
                rect.Y = rc.Top;
                rect.Width = prc.Right - prc.Left;
                rect.Height = rc.Bottom - rc.Top;
                FileViewWindowViewModel.MoveWindow(pdfviewerwnd, rect.X, rect.Y, rect.Width, rect.Height, true);
                // Returns early, so the saved Maximized flag is not applied on this first-run
                // path.
                return;
            }
            else
            {
                // 前回の位置がディスプレイ外であった時に表示が画面外となってしまわないかの重要度の低い対策として、
                // Xの位置がディスプレイ内となっていなければメインウィンドウと同じXの中心に表示更新する。

                //Settings.Default.PdfViewerWindow_Left、Settings.Default.PdfViewerWindow_Rightがモニターの内かどうか判定する。
                bool isleft = false;
                // The saved left edge counts as on-screen if it lies in [X, X + Width) of any
                // monitor; only the horizontal position is checked.
                foreach (System.Windows.Forms.Screen s in System.Windows.Forms.Screen.AllScreens)
                {
                    if (s.Bounds.X <= Settings.Default.PdfViewerWindow_Left)
                    {
                        if (Settings.Default.PdfViewerWindow_Left < s.Bounds.X + s.Bounds.Width)
                        {
                            isleft = true;
                        }
                    }
                }

                // Example: main window Left 100, Right 900 (centre 500) and saved Left 2500, Right
                // 3300 (centre 2900) move both edges by 2400, giving Left 100 and Right 900;
                // Bottom moves by the same amount as Top, so the height stays the same while Top
                // becomes the main window's top.
                if (!isleft)
                {
                    IntPtr wnd = ((HwndSource)PresentationSource.FromVisual(WindowStateManager.MainWindow)).Handle;
                    //メインウィンドウ
                    FileViewWindowViewModel.GetWindowRect(wnd, ref rc);
                    //次はメインウィンドウを基準に判定する。
                    //まずメインウィンドウの横中心を算出
                    int mainwindowXmid = (rc.Right + rc.Left) / 2;
                    //そこからSettings.Default.PdfViewerWindow_Right、Settings.Default.PdfViewerWindow_Leftの横幅を算出
                    int pdfwindowXmid = (Settings.Default.PdfViewerWindow_Right + Settings.Default.PdfViewerWindow_Left) / 2;
                    //算出した値を、Settings.Default.PdfViewerWindow_Right、Settings.Default.PdfViewerWindow_Leftから引いて 移動量で補正し、
                    //Settings.Default.PdfViewerWindow_Left、Settings.Default.PdfViewerWindow_Right、Settings.Default.PdfViewerWindow_Bottom
                    //をメインウィンドウの上位置＋幅の半分の横位置に表示位置をずらす。
                    Settings.Default.PdfViewerWindow_Left -= pdfwindowXmid - mainwindowXmid;
                    Settings.Default.PdfViewerWindow_Right -= pdfwindowXmid - mainwindowXmid;
                    Settings.Default.PdfViewerWindow_Bottom -= Settings.Default.PdfViewerWindow_Top - rc.Top;
                    Settings.Default.PdfViewerWindow_Top = rc.Top;

                }


                //PDFViewer

                FileViewWindowViewModel.GetWindowRect(pdfviewerwnd, ref prc);

                // The saved edges are turned into the position and size that MoveWindow expects.
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, 0, 0);
                rect.X = Settings.Default.PdfViewerWindow_Left;
                rect.Y = Settings.Default.PdfViewerWindow_Top;
                rect.Width = Settings.Default.PdfViewerWindow_Right - Settings.Default.PdfViewerWindow_Left;
                rect.Height = Settings.Default.PdfViewerWindow_Bottom - Settings.Default.PdfViewerWindow_Top;
                FileViewWindowViewModel.MoveWindow(pdfviewerwnd, rect.X, rect.Y, rect.Width, rect.Height, true);
            }

            // Maximizing after MoveWindow keeps the restored bounds as the normal size for when
            // the user un-maximizes.
            if (Settings.Default.PdfViewerWindow_Maximized)
            {
                WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Stores the window edges and the maximized flag for LoadDefaultSetting in the next
        /// session.
        /// </summary>
        private void SetDefaultSetting()
        {
            FileViewWindowViewModel windowModel = WindowStateManager.FileViewWindowViewModel;

            // In the Normal state the live window rectangle is the restore size, so GetWindowRect
            // is enough.
            if (WindowState == WindowState.Normal)
            {
                // WindowStateが保存されていないみたいなので独自に実装
                IntPtr wnd = ((HwndSource)PresentationSource.FromVisual(this)).Handle;
                FileViewWindowViewModel.RECT rc = new FileViewWindowViewModel.RECT();
                FileViewWindowViewModel.GetWindowRect(wnd, ref rc);
                Settings.Default.PdfViewerWindow_Top = rc.Top;
                Settings.Default.PdfViewerWindow_Bottom = rc.Bottom;
                Settings.Default.PdfViewerWindow_Left = rc.Left;
                Settings.Default.PdfViewerWindow_Right = rc.Right;
                Settings.Default.PdfViewerWindow_Maximized = false;
            }
            else
            {
                PdfViewerDialog.WINDOWPLACEMENT wp;
                // When maximized or minimized, the live rectangle is not the restore size, so the
                // normal-position rectangle from GetWindowPlacement is saved instead.
                PdfViewerDialog.NativeMethods.GetWindowPlacement(new System.Windows.Interop.WindowInteropHelper(this).Handle, out wp);
                Settings.Default.PdfViewerWindow_Top = wp.NormalPosition.Top;
                Settings.Default.PdfViewerWindow_Bottom = wp.NormalPosition.Bottom;
                Settings.Default.PdfViewerWindow_Left = wp.NormalPosition.Left;
                Settings.Default.PdfViewerWindow_Right = wp.NormalPosition.Right;
                // A minimized window is stored as not maximized.
                if (WindowState == WindowState.Maximized)
                {
                    Settings.Default.PdfViewerWindow_Maximized = true;
                }
                else
                {
                    Settings.Default.PdfViewerWindow_Maximized = false;
                }
            }
        }

        /// <summary>
        /// A floating File View or Thumbnail pane that has been collapsed gets its visibility
        /// setting reset to Visible, so the pane is shown again next time instead of staying
        /// hidden.
        /// </summary>
        private void SetWindowVisibility()
        {
            foreach (var pane in dockManager.Panes)
            {
                // Only the first child of each root pane is looked at.
                if (pane.Panes[0] is ContentPane)
                {
                    ContentPane content = pane.Panes[0] as ContentPane;
                    // ウィンドウ表示設定初期化
                    if (content.Name.Equals("fileView") &&
                        content.PaneLocation == Infragistics.Windows.DockManager.PaneLocation.Floating &&
                        content.Visibility == Visibility.Collapsed)
                    {
                        Settings.Default.PdfViewerFileViewWindowVisibility = Visibility.Visible;
                    }

                    if (content.Name.Equals("thumbnailView") &&
                        content.PaneLocation == Infragistics.Windows.DockManager.PaneLocation.Floating &&
                        content.Visibility == Visibility.Collapsed)
                    {
                        Settings.Default.PdfViewerThumbnailWindowVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Placement has to be restored here rather than in the constructor, because
        /// LoadDefaultSetting needs the native window handle from the presentation source.
        /// </summary>
        private void PDFViewer_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadDefaultSetting();
            EditorLock(true);
        }

        /// <summary>
        /// Keyboard handling for the whole window. Escape cancels link mode, and no shortcut is
        /// processed while drawing or in link mode. Any exception is logged and shown to the user
        /// instead of being thrown.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            FileViewWindowViewModel windowModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel model = WindowStateManager.PdfViewerViewModel;

           try
            {
                // エスケープキーでリンクモードをキャンセル
                if (e.Key == Key.Escape && windowModel.FileView.IsLinkMode)
                {
                    windowModel.CancelLinkSetting();
                }

                //領域削除
                windowModel.DeleteObject();

                if (windowModel.FileView.IsDrawing)
                {
                    return;
                }

                if (windowModel.FileView.IsLinkMode)
                {
                    return;
                }

                // 拡大縮小
                if (e.Key == Key.Add || e.Key == Key.OemPlus)
                {
                    ExpandImageCommand.ExecuteWithCan(null);
                }
                if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
                {
                    ReduceImageCommand.ExecuteWithCan(null);
                }

                // エリアタイプ再設定
                if (Key.T == e.Key && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (windowModel.FileView.ActiveObjectID.Length > 0)
                    {
                        ChangeAreaCommand.ExecuteWithCan(PdfAreaTypeEnum.Text);
                    }
                    else
                    {
                        ChangeAreaTypeCommand.ExecuteWithCan("textRdBtn");
                    }
                }
                if (Key.G == e.Key && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (windowModel.FileView.ActiveObjectID.Length > 0)
                    {
                        ChangeAreaCommand.ExecuteWithCan(PdfAreaTypeEnum.Image);
                    }
                    else
                    {
                        ChangeAreaTypeCommand.ExecuteWithCan("imageRdBtn");
                    }
                }
                if (Key.H == e.Key && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (windowModel.FileView.ActiveObjectID.Length > 0)
                    {
                        ChangeAreaCommand.ExecuteWithCan(PdfAreaTypeEnum.Heading);
                    }
                    else
                    {
                        ChangeAreaTypeCommand.ExecuteWithCan("titleRdBtn");
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens only the first dropped file. New dialog view models are created first so the open
        /// command starts from a clean state.
        /// </summary>
        private void Window_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

                // The "as" cast gives null when the dropped data is not a file list, and then
                // nothing is opened.
                if (files != null)
                {
                    WindowStateManager.OpenNewPDFDialogViewModel = new OpenNewPDFDialogViewModel();
                    WindowStateManager.OpenNewPDFDialogViewModel.FilePath = files[0];
                    WindowStateManager.PdfManageDialogViewModel = new PdfManageDialogViewModel();
                    OpenNewPdfCommand.ExecuteWithCan(null);
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only file drops show the Copy cursor.
        /// </summary>
        private void Window_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            // ファイルをドラッグしてきた場合はCopyカーソル, それ以外はNoneカーソルで表示する

            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            // Marking the event handled keeps other controls from overriding the chosen effect.
            e.Handled = true;
        }

        /// <summary>
        /// ステータスバー内のスライダーで拡大縮小した時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param> 
        private void SliderZoomRation_ChangeZoomRation(object sender, RoutedEventArgs args)
        {
            // スライダーの数字から倍率が指定された際の処理
            // スライダーの値を反映してからコマンドの値を反映させたいので先に値を反映させておく
            WindowStateManager.PdfViewerViewModel.StatusBarZoomRation = (int)(ZoomSliderValue.Value);

            // 拡大縮小
            ChangeZoomRationCommand.ExecuteWithCan(null);
        }
    }

    /// <summary>
    /// 見開きページの情報を記憶する為のクラス
    /// </summary>
    public class PdfViewerDoublePageInfo
    {
        private int pagenumber;
        private int otherpagenumber;
        private int pageheight;
        private int pagewidth;
        private int otherpageheight;
        private int otherpagewidth;
        /// <summary>
        /// Half the height gap between the two pages, i.e. the offset that centres the shorter page
        /// vertically; it stays 0 when both heights are equal.
        /// </summary>
        private int heightdifference;

        public PdfViewerDoublePageInfo(int page)
        {
            pagenumber = page;
            GetDoublePageHeightDifference();
        }

        public int Pagenumber
        {
            get
            {
                return pagenumber;
            }
        }
        public int Otherpagenumber
        {
            get
            {
                return otherpagenumber;
            }
        }
        public int Pageheight
        {
            get
            {
                return pageheight;
            }
        }
        public int Pagewidth
        {
            get
            {
                return pagewidth;
            }
        }
        public int Otherpageheight
        {
            get
            {
                return otherpageheight;
            }
        }
        public int Otherpagewidth
        {
            get
            {
                return otherpagewidth;
            }
        }
        public int HeightDifference
        {
            get
            {
                return heightdifference;
            }
        }

        /// <summary>
        /// Looks up the facing page through the PDF manager, then reads both pages' sizes as they
        /// appear on screen.
        /// </summary>
        private void GetDoublePageHeightDifference()
        {
            PdfViewerManager manager = WindowStateManager.PdfViewerViewModel.PdfManager;
            FileViewWindowViewModel windowmodel = WindowStateManager.FileViewWindowViewModel;

            otherpagenumber = manager.GetOpenPagenumber(pagenumber);

            int pagerotation = windowmodel.FileView.PdfPageViewCtrl.GetPageRotation(pagenumber);

            // At 90 or 270 degrees the page lies on its side, so its width and height are swapped.
            if (pagerotation == 90 || pagerotation == 270)
            {
                pageheight = windowmodel.FileView.PdfPageViewCtrl.GetPageWidth(pagenumber);
                pagewidth = windowmodel.FileView.PdfPageViewCtrl.GetPageHeight(pagenumber);
            }
            else
            {
                pageheight = windowmodel.FileView.PdfPageViewCtrl.GetPageHeight(pagenumber);
                pagewidth = windowmodel.FileView.PdfPageViewCtrl.GetPageWidth(pagenumber);
            }

            pagerotation = windowmodel.FileView.PdfPageViewCtrl.GetPageRotation(otherpagenumber);

            if (pagerotation == 90 || pagerotation == 270)
            {
                otherpageheight = windowmodel.FileView.PdfPageViewCtrl.GetPageWidth(otherpagenumber);
                otherpagewidth = windowmodel.FileView.PdfPageViewCtrl.GetPageHeight(otherpagenumber);
            }
            else
            {
                otherpageheight = windowmodel.FileView.PdfPageViewCtrl.GetPageHeight(otherpagenumber);
                otherpagewidth = windowmodel.FileView.PdfPageViewCtrl.GetPageWidth(otherpagenumber);
            }

            // Example: heights 800 and 600 give (800 - 600) / 2 = 100 whichever page is taller;
            // integer division drops any half pixel.
            if (pageheight > otherpageheight)
            {
                heightdifference = (pageheight - otherpageheight) / 2;
                return;
            }
            else if (pageheight < otherpageheight)
            {
                heightdifference = (otherpageheight - pageheight) / 2;
                return;
            }
        }
    }
}
