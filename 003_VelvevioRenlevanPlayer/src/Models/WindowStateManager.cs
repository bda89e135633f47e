/*
 * Holds the main window and the app's view models in static members, and moves window, docking and
 * ribbon state between the main window and the user settings. The static constructor captures
 * Application.Current.MainWindow once, when the class is first used. If no main window exists at
 * that point, mainWindow stays null and any method that touches the window would throw
 * NullReferenceException, so first use must come after the main window is assigned. Load methods
 * read Settings.Default and apply it to the window, while Save methods write the window's current
 * state back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using Velvevio.Renlevan.Player.Properties;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Views;

namespace Velvevio.Renlevan.Player.Models
{
    /// <summary>
    /// ウィンドウの状態を管理する
    /// </summary>
    public static class WindowStateManager
    {
        /// <summary>
        /// メインウィンドウ
        /// </summary>
        private static MainWindow mainWindow;

        /// <summary>
        /// セクションビューモデル
        /// </summary>
        public static SectionViewModel SectionViewModel { get; set; }

        /// <summary>
        /// ページビューモデル
        /// </summary>
        public static PageViewModel PageViewModel { get; set; }

        /// <summary>
        /// スキップ可能な行の一覧
        /// </summary>
        public static SkippableViewModel SkippableViewModel { get; set; }

        /// <summary>
        /// テキストの一覧
        /// </summary>
        public static TextViewModel TextViewModel { get; set; }

        /// <summary>
        /// レベルメーター
        /// </summary>
        public static LevelMeterViewModel LevelViewModel { get; set; }

        /// <summary>
        /// メインヘッダーのホーム情報ビューモデル
        /// </summary>
        public static MainHeaderHomeViewModel HomeRibbonViewModel { get; set; }

        /// <summary>
        /// 設定ビューモデル
        /// </summary>
        public static MainHeaderSettingViewModel SettingRibbonViewModel { get; set; }

        /// <summary>
        /// WindowStateManager スタティック コンストラクタ
        /// </summary>
        static WindowStateManager()
        {
            // Returning early keeps the type initializer from throwing when there is no
            // application or main window yet; the cast requires the main window to be a
            // MainWindow.
            if (Application.Current == null || Application.Current.MainWindow == null) return;

            WindowStateManager.mainWindow = (MainWindow)Application.Current.MainWindow;
        }

        /// <summary>
        /// メインウィンドウのインスタンス
        /// </summary>
        public static MainWindow MainWindow
        {
            get
            {
                return mainWindow;
            }
        }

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

                //メインウィンドウの大きさの指定がされている時は変更する
                double height = Settings.Default.UserMainWindowHeight;
                double top = 0;
                Rect workArea = SystemParameters.WorkArea;
                // The window is clamped to the primary screen's working area and centred in it.
                // For example, a working height of 1040 and a saved height of 800 give a top of
                // 120 below the working area's top.
                if (workArea.Height < height)
                {
                    //指定された情報が大きすぎたら直す
                    height = workArea.Height;
                    top = workArea.Top;
                }
                else
                {
                    top = workArea.Top + (workArea.Height - height) / 2;
                }

                // Width follows the same rule as height: an oversized saved width is cut to the
                // working area and placed at its left edge, otherwise it is centred.
                double width = Settings.Default.UserMainWindowWidth;
                double left = 0;
                if (workArea.Width < width)
                {
                    width = workArea.Width;
                    left = workArea.Left;
                }
                else
                {
                    left = workArea.Left + (workArea.Width - width) / 2;
                }

                // No saved position is read, because SaveMainWindowState stores only the size, so
                // a restored normal window always opens centred on the working area.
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
            // When the window is maximized, height and width are not overwritten, so the last
            // normal size saved earlier is restored on the next start.
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                //最大化されていた時の状態保存
                Settings.Default.UserMainWindowMaximum = true;
            }
            else
            {
                Settings.Default.UserMainWindowMaximum = false;
                Settings.Default.UserMainWindowHeight = mainWindow.Height;
                Settings.Default.UserMainWindowWidth = mainWindow.Width;
            }
        }

        /// <summary>
        /// ドッキング情報を反映する
        /// </summary>
        public static void LoadDockLayout()
        {
            //ドッキングレイアウトを保存していた場合
            string layout = Settings.Default.UserWindowSetting;
            if (!string.IsNullOrEmpty(layout))
            {
                // The stored layout string is written as UTF-8 into a memory stream. The flush
                // pushes the writer's buffered bytes into it, and the rewind lets LoadLayout read
                // from the start. An empty or null setting leaves the current layout untouched.
                using (MemoryStream stream = new MemoryStream())
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    //ドッキング情報をストリームに書き込む
                    writer.Write(layout);
                    writer.Flush();
                    stream.Position = 0;
                    mainWindow.dockManager.LoadLayout(stream);
                }
            }
        }

        /// <summary>
        /// ドッキング情報を保存する
        /// </summary>
        public static void SaveDockLayout()
        {
            // SaveLayout writes into the stream, which is rewound and read back as text into
            // UserWindowSetting; LoadDockLayout reverses this.
            using (MemoryStream stream = new MemoryStream())
            {
                //ドッキング情報を保存する
                mainWindow.dockManager.SaveLayout(stream);
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                {
                    Settings.Default.UserWindowSetting = reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// ドッキング情報を初期化する
        /// </summary>
        public static void SetDefaultEDockLayout()
        {
            //初期ドッキングレイアウトを保存していた場合
            string layout = Settings.Default.DefaultWindowSetting;
            // Works like LoadDockLayout, but reads DefaultWindowSetting; an empty value changes
            // nothing.
            if (!string.IsNullOrEmpty(layout))
            {
                using (MemoryStream stream = new MemoryStream())
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    //ドッキング情報をストリームに書き込む
                    writer.Write(layout);
                    writer.Flush();
                    stream.Position = 0;
                    mainWindow.dockManager.LoadLayout(stream);
                }
            }
        }

        /// <summary>
        /// 再生設定を保存する
        /// </summary>
        public static void SavePlaySetting()
        {
            //コントロールの値を保存
            Settings.Default.UserVolumeValue = (int)HomeRibbonViewModel.PlayVolume;
            // HomeRibbonViewModel must be assigned before this runs, and both values are stored as
            // int.
            Settings.Default.UserSpeedValue = (int)HomeRibbonViewModel.PlaySpeed;
        }

        /// <summary>
        /// TTS設定を反映する
        /// </summary>
        public static void LoadTtsSetting()
        {
            var settings = new TtsSettingViewModel();
            settings.ApplySettings();
        }

        /// <summary>
        /// SAPI設定を反映する
        /// </summary>
        public static void LoadSapiSetting()
        {
            var settings = new SapiSettingViewModel();
            settings.ApplySettings();
        }

        /// <summary>
        /// ユーザー設定を反映する
        /// </summary>
        public static void LoadRibbonSetting()
        {
            //リボンの設定サンプル
            mainWindow.riboon.IsMinimized = Settings.Default.UserQATIsMinimum;

            // Parses the enum name that SaveRibbonSetting wrote with ToString; a value that is not
            // a member name makes Enum.Parse throw.
            QuickAccessToolbarLocation qatPosition = (QuickAccessToolbarLocation)Enum.Parse(typeof(QuickAccessToolbarLocation), Settings.Default.UserQATLocation);
            mainWindow.riboon.QuickAccessToolbarLocation = qatPosition;

            // UserQATItems holds entries joined by '|', each an id followed by :0 for a ribbon
            // group or :1 for a tool. For example, a:1|b:0 adds tool a and group b. The last two
            // characters are cut off to get the id, and entries with any other suffix are skipped.
            if (!string.IsNullOrEmpty(Settings.Default.UserQATItems))
            {
                string[] items = Settings.Default.UserQATItems.Split('|');
                foreach (string item in items)
                {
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
        /// ユーザー設定を保存する
        /// </summary>
        public static void SaveRibbonSetting()
        {
            Settings.Default.UserQATIsMinimum = mainWindow.riboon.IsMinimized;
            Settings.Default.UserQATLocation = mainWindow.riboon.QuickAccessToolbarLocation.ToString();
            StringBuilder builder = new StringBuilder();
            // Only tools and ribbon groups are recorded; other placeholder types are left out of
            // the setting.
            foreach (QatPlaceholderTool item in mainWindow.riboon.QuickAccessToolbar.Items)
            {
                if (item.TargetType == QatPlaceholderToolType.Tool)
                {
                    builder.Append(item.TargetId + ":1|");
                }
                else if (item.TargetType == QatPlaceholderToolType.RibbonGroup)
                {
                    builder.Append(item.TargetId + ":0|");
                }
            }
            // Each entry ends with '|', so the last one is trimmed. With no entries the setting
            // becomes null, which LoadRibbonSetting treats as nothing to add.
            if (0 < builder.Length)
            {
                Settings.Default.UserQATItems = builder.ToString().Substring(0, builder.Length - 1);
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
            // Ids already on the toolbar are skipped, so duplicates in the setting add nothing.
            // Ids not found anywhere in the ribbon are also skipped, so settings naming removed
            // items are ignored.
            if (IsExistInQAT(id))
            {
                return;
            }
            if (!IsExistInRibbon(id))
            {
                return;
            }
            QatPlaceholderToolType qatType = QatPlaceholderToolType.Tool;
            if (isGroup)
            {
                qatType = QatPlaceholderToolType.RibbonGroup;
            }
            mainWindow.riboon.QuickAccessToolbar.Items.Add(new QatPlaceholderTool(id, qatType));
        }

        /// <summary>
        /// クイックツールバーに指定されたIDの物があるか
        /// </summary>
        /// <param name="id">チェックするツールのID</param>
        /// <returns>戻り値（true:ある,false:ない）</returns>
        private static bool IsExistInQAT(string id)
        {
            foreach (QatPlaceholderTool content in mainWindow.riboon.QuickAccessToolbar.Items)
            {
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
            // Searches every tab and group in order; a group matches by its own Id, and its items
            // are searched in depth by IsExistInRibbonItem.
            foreach (RibbonTabItem tab in mainWindow.riboon.Tabs)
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
        /// ユーザー設定判定支援関数
        /// </summary>
        /// <param name="obj">要素</param>
        /// <param name="id">ツールのID</param>
        /// <returns>有無</returns>
        private static bool IsExistInRibbonItem(object obj, string id)
        {
            // Panels are searched through their children. Any other object is matched through a
            // public Id property found by reflection, and a MenuTool also searches its items. An
            // object with no Id property matches nothing and is not searched further.
            if (obj is System.Windows.Controls.Panel)
            {
                System.Windows.Controls.Panel panel = obj as System.Windows.Controls.Panel;
                foreach (var child in panel.Children)
                {
                    if (IsExistInRibbonItem(child, id))
                    {
                        return true;
                    }
                }
            }
            else
            {
                PropertyInfo pi = obj.GetType().GetProperty("Id");
                if (pi != null)
                {
                    if (id.Equals((string)pi.GetValue(obj, null)))
                    {
                        return true;
                    }

                    //メニューの中身も判定する
                    if (obj is MenuTool)
                    {
                        MenuTool menuTool = obj as MenuTool;
                        foreach (var child in menuTool.Items)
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
    }
}
