/*
 * Holds the main window, its view models and the PDF viewer's dialogs and view models as static
 * properties, so any code can reach them. The view models fill their slots themselves, and a slot
 * stays null until then, which checks such as CanCommand treat as absent. The main window is taken
 * once from Application.Current in the static constructor. The Load, Save and SetDefault methods
 * move window size, ribbon state, quick access toolbar contents and docking layouts between the
 * windows and Settings.Default in matching pairs. They only read and set Settings.Default
 * properties and never write the settings to disk. They dereference mainWindow or PdfViewerDialog
 * without a null check, so that window must exist first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel;
using Velvevio.Renlevan.Authoring.PDFViewer;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// ウィンドウの状態を管理する。メインウィンドウ、そのビューモデル、PDFビューアの各ウィンドウを保持し、
    /// ウィンドウ状態・リボン・ドッキングレイアウトを設定に保存し、復元する。
    /// 各ビューモデルはコンストラクタで自身をここに登録する。
    /// </summary>
    public static class WindowStateManager
    {
        /// <summary>
        /// メインウィンドウ
        /// </summary>
        private static MainWindow mainWindow;

        /// <summary>
        /// WindowStateManager スタティック コンストラクタ
        /// </summary>
        static WindowStateManager()
        {
            // A static constructor runs once, on the first use of any member. If there is no main
            // window at that moment, mainWindow stays null for the whole run, and the methods that
            // use it throw NullReferenceException.
            if (Application.Current == null || Application.Current.MainWindow == null) return;

            // The cast throws InvalidCastException if the application's main window is of another
            // type. A failure in a type initializer makes every later use of this class throw
            // TypeInitializationException.
            WindowStateManager.mainWindow = (MainWindow)Application.Current.MainWindow;
        }

        #region メインウィンドウ

        /// <summary>
        /// メインウィンドウのインスタンス
        /// </summary>
        public static MainWindow MainWindow
        {
            get
            {
                // Null when the static constructor ran before a main window existed.
                return mainWindow;
            }
        }

        /// <summary>
        /// メインウィンドウのビューモデル
        /// </summary>
        public static MainWindowVewModel MainWindowViewModel { get; set; }

        /// <summary>
        /// プロジェクトビューモデル
        /// </summary>
        public static ProjectViewModel ProjectViewModel { get; set; }

        /// <summary>
        /// セクションビューモデル
        /// </summary>
        public static SectionViewModel SectionViewModel { get; set; }

        /// <summary>
        /// ページ・スキッパブルビューモデル
        /// </summary>
        public static PageSkippableViewModel PageSkippableViewModel { get; set; }

        /// <summary>
        /// フレーズビューモデル
        /// </summary>
        public static PhraseViewModel PhraseViewModel { get; set; }

        /// <summary>
        /// センテンス編集ビューモデル
        /// </summary>
        public static SentenceEditViewModel SentenceEditViewModel { get; set; }

        /// <summary>
        /// レベルメータービューモデル
        /// </summary>
        public static LevelMeterViewModel LevelViewModel { get; set; }

        /// <summary>
        /// 波形表示ビューモデル
        /// </summary>
        public static WaveformDisplayViewModel WaveformDisplayViewModel { get; set; }

        /// <summary>
        /// リボン（ホーム）ビューモデル
        /// </summary>
        public static MainHeaderHomeViewModel MainHeaderHomeViewModel { get; set; }

        /// <summary>
        /// リボン（再生・録音）ビューモデル
        /// </summary>
        public static MainHeaderPlayRecordViewModel MainHeaderPlayRecordViewModel { get; set; }

        /// <summary>
        /// リボン（設定）ビューモデル
        /// </summary>
        public static MainHeaderSettingViewModel MainHeaderSettingViewModel { get; set; }

        #endregion

        #region PDFビューア

        /// <summary>
        /// PDFビューアダイアログ
        /// </summary>
        public static PdfViewerDialog PdfViewerDialog { get; set; }

        /// <summary>
        /// PDFビューアビューモデル
        /// </summary>
        public static PdfViewerViewModel PdfViewerViewModel { get; set; }

        /// <summary>
        /// PDFビューアリボンビューモデル
        /// </summary>
        public static PdfViewerRibbonViewModel PdfViewerRibbonViewModel { get; set; }

        /// <summary>
        /// PDF表示ウィンドウビューモデル
        /// </summary>
        public static FileViewWindowViewModel FileViewWindowViewModel { get; set; }

        /// <summary>
        /// サムネイルウィンドウビューモデル
        /// </summary>
        public static ThumbnailWindowViewModel ThumbnailWindowViewModel { get; set; }

        /// <summary>
        /// 取込み領域一覧ウィンドウビューモデル
        /// </summary>
        public static ImportAreaListWindowViewModel ImportAreaListWindowViewModel { get; set; }

        /// <summary>
        /// 取込み管理ダイアログビューモデル
        /// </summary>
        public static ImportManageDialogViewModel ImportManageDialogViewModel { get; set; }

        /// <summary>
        /// PDF管理ダイアログ
        /// </summary>
        public static PdfManageDialog PdfManageDialog { get; set; }

        /// <summary>
        /// PDF管理ダイアログビューモデル
        /// </summary>
        public static PdfManageDialogViewModel PdfManageDialogViewModel { get; set; }

        /// <summary>
        /// PDFを開くダイアログ
        /// </summary>
        public static OpenNewPDFDialog OpenNewPDFDialog { get; set; }

        /// <summary>
        /// PDFを開くダイアログビューモデル
        /// </summary>
        public static OpenNewPDFDialogViewModel OpenNewPDFDialogViewModel { get; set; }

        /// <summary>
        /// 順序設定ダイアログビューモデル
        /// </summary>
        public static OrderSettingDialogViewModel OrderSettingDialogViewModel { get; set; }

        /// <summary>
        /// 認識テキストダイアログビューモデル
        /// </summary>
        public static RecognizeTextDialogViewModel RecognizeTextDialogViewModel { get; set; }

        /// <summary>
        /// OCR取込みビューモデル
        /// </summary>
        public static ImportOCRViewModel ImportOCRViewModel { get; set; }

        /// <summary>
        /// OCRテキスト変換
        /// </summary>
        public static ConverterOCR2Text ConverterOCR2Text { get; set; }

        #endregion

        /// <summary>
        /// 状態の変更を知らせ、コマンドの実行可否を再評価させる
        /// </summary>
        public static void PropertyChanged()
        {
            // CommandManager.InvalidateRequerySuggested raises RequerySuggested, so commands
            // listening to it re-run their CanExecute, including checks such as CanCommand. Call
            // it after changing any state those checks read.
            CommandManager.InvalidateRequerySuggested();
        }

        #region メインウィンドウの状態

        /// <summary>
        /// メインウィンドウの状態を反映する
        /// </summary>
        public static void LoadMainWindowState()
        {
            //メインウィンドウの大きさを元に戻す
            if (Settings.Default.UserMainWindowMaximum)
            {
                //メインウィンドウを最大化する
                mainWindow.WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                //メインウィンドウを普通の大きさに戻す
                mainWindow.WindowState = System.Windows.WindowState.Normal;

                // The window is clamped to the primary screen's working area and centred in it.
                // For example, a working height of 1040 and a saved height of 800 give a top of
                // 120 below the working area's top.
                Rect workArea = SystemParameters.WorkArea;
                // When the height is clamped, top stays at the area's top, so a saved 1200 on a
                // 1040 area becomes a height of 1040 starting at the area's top.
                double height = Settings.Default.UserMainWindowHeight;
                double top = workArea.Top;
                if (workArea.Height < height)
                {
                    //指定された情報が大きすぎたら直す
                    height = workArea.Height;
                }
                else
                {
                    top = workArea.Top + (workArea.Height - height) / 2;
                }

                // Width follows the same rule. On a working width of 1920, a saved 2000 becomes
                // 1920 at the area's left, while a saved 1200 gives a left of 360 past the area's
                // left.
                double width = Settings.Default.UserMainWindowWidth;
                double left = workArea.Left;
                if (workArea.Width < width)
                {
                    width = workArea.Width;
                }
                else
                {
                    left = workArea.Left + (workArea.Width - width) / 2;
                }

                // No saved position is read, so the window opens centred, or at the area's top or
                // left edge on an axis that was clamped.
                mainWindow.Height = height;
                mainWindow.Width = width;
                mainWindow.Top = top;
                mainWindow.Left = left;
            }
        }

        /// <summary>
        /// メインウィンドウの状態を保存する
        /// </summary>
        public static void SaveMainWindowState()
        {
            // Height and width are saved only when the window is not maximised, so closing while
            // maximised keeps the earlier normal size for the next restore. Position is not saved
            // because loading recentres the window.
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                Settings.Default.UserMainWindowMaximum = true;
            }
            else
            {
                Settings.Default.UserMainWindowMaximum = false;
                Settings.Default.UserMainWindowHeight = mainWindow.Height;
                Settings.Default.UserMainWindowWidth = mainWindow.Width;
            }
        }

        #endregion

        #region ドッキングレイアウト

        /// <summary>
        /// ドッキング情報を反映する
        /// </summary>
        public static void LoadDockLayout()
        {
            // dockManager is the named docking element of MainWindow. A null or empty
            // UserWindowSetting leaves the docking as the window was built.
            LoadLayout(mainWindow.dockManager, Settings.Default.UserWindowSetting);
        }

        /// <summary>
        /// ドッキング情報を保存する
        /// </summary>
        public static void SaveDockLayout()
        {
            // Replaces the stored layout with the current one, turned into text by SaveLayout.
            Settings.Default.UserWindowSetting = SaveLayout(mainWindow.dockManager);
        }

        /// <summary>
        /// ドッキング情報を初期化する
        /// </summary>
        public static void SetDefaultEDockLayout()
        {
            // Only loads the default layout into the window. UserWindowSetting is unchanged until
            // SaveDockLayout runs, and an empty default leaves the current layout as it is.
            LoadLayout(mainWindow.dockManager, Settings.Default.DefaultWindowSetting);
        }

        /// <summary>
        /// PDFビューアのドッキング情報を反映する
        /// </summary>
        public static void LoadPDFViewerDockLayout()
        {
            // PdfViewerDialog must be registered before these three PDF viewer methods run,
            // because they read its dockManager without a null check.
            LoadLayout(PdfViewerDialog.dockManager, Settings.Default.PdfViewerUserWindowSetting);
        }

        /// <summary>
        /// PDFビューアのドッキング情報を保存する
        /// </summary>
        public static void SavePDFViewerDockLayout()
        {
            // Kept in its own setting, separate from the main window's layout.
            Settings.Default.PdfViewerUserWindowSetting = SaveLayout(PdfViewerDialog.dockManager);
        }

        /// <summary>
        /// PDFビューアのドッキング情報を初期化する
        /// </summary>
        public static void SetDefaultPDFViewerEDockLayout()
        {
            LoadLayout(PdfViewerDialog.dockManager, Settings.Default.PdfViewerDefaultWindowSetting);
        }

        /// <summary>
        /// 保存されたドッキング情報をドッキングマネージャーに反映する
        /// </summary>
        /// <param name="dockManager">ドッキングマネージャー</param>
        /// <param name="layout">ドッキング情報（無い場合は今のまま）</param>
        private static void LoadLayout(XamDockManager dockManager, string layout)
        {
            // Nothing here catches exceptions, so whatever dockManager.LoadLayout throws for text
            // it cannot read reaches the caller.
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }
            // The text is written back into a stream as UTF-8, which Encoding.UTF8 starts with a
            // byte order mark. Flush moves the writer's buffer into the stream and Position = 0
            // rewinds it; without both steps, LoadLayout would read a partial or empty stream.
            using (MemoryStream stream = new MemoryStream())
            using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
            {
                writer.Write(layout);
                writer.Flush();
                stream.Position = 0;
                dockManager.LoadLayout(stream);
            }
        }

        /// <summary>
        /// ドッキングマネージャーのドッキング情報を取得する
        /// </summary>
        /// <param name="dockManager">ドッキングマネージャー</param>
        /// <returns>ドッキング情報</returns>
        private static string SaveLayout(XamDockManager dockManager)
        {
            // The layout is written into memory and rewound before reading. StreamReader detects a
            // byte order mark and otherwise reads UTF-8, the same encoding that LoadLayout writes
            // back.
            using (MemoryStream stream = new MemoryStream())
            {
                dockManager.SaveLayout(stream);
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Disposing the reader also closes the memory stream; the outer using then
                    // disposes it again, and Dispose may be called more than once.
                    return reader.ReadToEnd();
                }
            }
        }

        #endregion

        #region リボン

        /// <summary>
        /// リボンの設定（最小化、クイックアクセスツールバー）を反映する
        /// </summary>
        public static void LoadRibbonSetting()
        {
            // UserQATIsMinimum holds the ribbon's minimised state, the value that
            // SaveRibbonSetting stores.
            mainWindow.ribbon.IsMinimized = Settings.Default.UserQATIsMinimum;

            // Enum.Parse throws on an unknown name. The stored value must be a name written by
            // SaveRibbonSetting.
            mainWindow.ribbon.QuickAccessToolbarLocation = (QuickAccessToolbarLocation)Enum.Parse(typeof(QuickAccessToolbarLocation), Settings.Default.UserQATLocation);

            // Items already on the toolbar are not removed. Entries are appended in stored order,
            // and SetQATItem skips duplicates and ids missing from the ribbon.
            if (!string.IsNullOrEmpty(Settings.Default.UserQATItems))
            {
                // The format is "id:0" for a group and "id:1" for a tool, joined by '|', for
                // example "grpA:0|btnB:1". Entries with any other suffix are ignored.
                foreach (string item in Settings.Default.UserQATItems.Split('|'))
                {
                    // The last two characters are cut off before the suffix is checked, so
                    // "btnB:1" gives "btnB". An entry shorter than two characters, such as the
                    // empty piece between two '|' in a row, makes Substring throw
                    // ArgumentOutOfRangeException.
                    string target = item.Substring(0, item.Length - 2);
                    if (item.EndsWith(":0"))
                    {
                        //グループを追加
                        SetQATItem(target, true);
                    }
                    else if (item.EndsWith(":1"))
                    {
                        //ツールを追加
                        SetQATItem(target, false);
                    }
                }
            }
        }

        /// <summary>
        /// リボンの設定（最小化、クイックアクセスツールバー）を保存する
        /// </summary>
        public static void SaveRibbonSetting()
        {
            Settings.Default.UserQATIsMinimum = mainWindow.ribbon.IsMinimized;
            // Stored as the enum member name, which LoadRibbonSetting parses back.
            Settings.Default.UserQATLocation = mainWindow.ribbon.QuickAccessToolbarLocation.ToString();
            StringBuilder builder = new StringBuilder();
            // Each toolbar item is cast to QatPlaceholderTool, so any other item type on the
            // toolbar throws InvalidCastException.
            foreach (QatPlaceholderTool item in mainWindow.ribbon.QuickAccessToolbar.Items)
            {
                // Only tools and ribbon groups are recorded, in toolbar order; placeholders of
                // other target types are left out and are not restored. For example, a tool btnB
                // followed by a group grpA gives "btnB:1|grpA:0".
                if (item.TargetType == QatPlaceholderToolType.Tool)
                {
                    builder.Append(item.TargetId + ":1|");
                }
                else if (item.TargetType == QatPlaceholderToolType.RibbonGroup)
                {
                    builder.Append(item.TargetId + ":0|");
                }
            }
            // The trailing '|' is dropped. An empty toolbar is stored as null, which loading skips.
            if (0 < builder.Length)
            {
                Settings.Default.UserQATItems = builder.ToString(0, builder.Length - 1);
            }
            else
            {
                Settings.Default.UserQATItems = null;
            }
        }

        /// <summary>
        /// クイックツールバーに追加する
        /// </summary>
        /// <param name="id">ツールないしグループのID</param>
        /// <param name="isGroup">グループかどうか</param>
        private static void SetQATItem(string id, bool isGroup)
        {
            // Loading the same id twice, or an id that no ribbon group or item carries, adds
            // nothing, so stale entries in the setting are dropped silently.
            if (IsExistInQAT(id) || !IsExistInRibbon(id))
            {
                return;
            }
            QatPlaceholderToolType qatType = isGroup ? QatPlaceholderToolType.RibbonGroup : QatPlaceholderToolType.Tool;
            mainWindow.ribbon.QuickAccessToolbar.Items.Add(new QatPlaceholderTool(id, qatType));
        }

        /// <summary>
        /// クイックツールバーに指定されたIDの物があるか
        /// </summary>
        /// <param name="id">チェックするツールのID</param>
        /// <returns>戻り値（true:ある,false:ない）</returns>
        private static bool IsExistInQAT(string id)
        {
            foreach (QatPlaceholderTool content in mainWindow.ribbon.QuickAccessToolbar.Items)
            {
                // String.Equals here is ordinal and case-sensitive.
                if (content.TargetId.Equals(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// リボンに指定されたIDの物があるか
        /// </summary>
        /// <param name="id">チェックするリボンのID</param>
        /// <returns>戻り値（true:ある,false:ない）</returns>
        private static bool IsExistInRibbon(string id)
        {
            // Every tab's groups are searched in order: first a group's own Id, then its items
            // recursively. The first match returns true.
            foreach (RibbonTabItem tab in mainWindow.ribbon.Tabs)
            {
                foreach (object child in tab.RibbonGroups)
                {
                    // Entries of RibbonGroups that are not RibbonGroup objects are skipped.
                    RibbonGroup group = child as RibbonGroup;
                    if (group == null)
                    {
                        continue;
                    }
                    if (id.Equals(group.Id))
                    {
                        return true;
                    }
                    foreach (object item in group.Items)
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
        /// ユーザー設定判定支援関数
        /// </summary>
        /// <param name="obj">要素</param>
        /// <param name="id">ツールのID</param>
        /// <returns>有無</returns>
        private static bool IsExistInRibbonItem(object obj, string id)
        {
            // Panels are searched through their children; other objects are matched through a
            // public string Id property, and menus through their items as well.
            if (obj is System.Windows.Controls.Panel)
            {
                // A panel returns after searching its children, so a panel's own Id is never
                // compared.
                foreach (object child in ((System.Windows.Controls.Panel)obj).Children)
                {
                    if (IsExistInRibbonItem(child, id))
                    {
                        return true;
                    }
                }
                return false;
            }
            // Reflection looks for a public property named Id on the runtime type. A value that is
            // not a string becomes null through as and never matches.
            PropertyInfo pi = obj.GetType().GetProperty("Id");
            if (pi != null && id.Equals(pi.GetValue(obj, null) as string))
            {
                return true;
            }
            if (obj is MenuTool)
            {
                // A menu item can itself be a panel or a menu; each one goes through this same
                // method.
                foreach (object child in ((MenuTool)obj).Items)
                {
                    if (IsExistInRibbonItem(child, id))
                    {
                        return true;
                    }
                }
            }
            // Any other object without a matching Id ends the search on that branch.
            return false;
        }

        #endregion
    }
}
