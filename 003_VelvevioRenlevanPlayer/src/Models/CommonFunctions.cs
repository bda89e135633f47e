/*
 * Static holders for the current book path and the clear-on-exit flag, plus helpers that build the
 * shared application data folder path and find the window that new dialogs should be owned by.
 */
using System;
using System.IO;
using System.Windows;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.Models
{
    /// <summary>
    /// 共通関数
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// 再生する本のパス（起動引数またはファイルを開くで設定）
        /// </summary>
        public static string DaisyBookPath { get; set; }

        /// <summary>
        /// 終了時に本のフォルダを削除するかどうか
        /// </summary>
        public static bool IsClearBook { get; set; }

        /// <summary>
        /// アプリケーションデータフォルダパスを取得する
        /// </summary>
        public static string GetAppDataPath()
        {
            // The path is the machine-wide CommonApplicationData folder with two resource strings,
            // Manufacture and then ApplicationDataName, added as nested folders.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Resources.Manufacture), Resources.ApplicationDataName);
        }

        /// <summary>
        /// 最前面のウィンドウ（開いているダイアログまたはメインウィンドウ）を取得する
        /// </summary>
        public static Window GetTopWindow()
        {
            var window = (Window)WindowStateManager.MainWindow;
            try
            {
                while (true)
                {
                    // Only the first owned window at each level is followed, and only while it is
                    // a BaseDialog. Example: with main, then dialog A, then dialog B, the result
                    // is B; an owned window of another type stops the walk.
                    if (window.OwnedWindows.Count >= 1 && window.OwnedWindows[0] is BaseDialog)
                    {
                        window = window.OwnedWindows[0];
                    }
                    else
                    {
                        break;
                    }
                }
                return window;
            }
            catch
            {
                // Any exception during the walk returns the window reached so far.
                return window;
            }
        }
    }
}
