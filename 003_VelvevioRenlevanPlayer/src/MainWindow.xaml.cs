/*
 * Main window code-behind. It passes start-up to ApplicationStartCommand once the window has
 * loaded, and shutdown to ApplicationExitCommand when closing begins. Window_Closing never sets
 * e.Cancel, so closing always goes ahead after the exit command runs.
 */
using System.ComponentModel;
using System.Windows;
using Velvevio.Renlevan.Player.Commands;

namespace Velvevio.Renlevan.Player
{
    /// <summary>
    /// メインウィンドウ（リボン riboon、ドッキングマネージャー dockManager と各ペイン）
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 表示後にアプリケーション開始（ウィンドウ状態の復元、TTS、起動引数の本）
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ApplicationCommands.ApplicationStartCommand.Execute();
        }

        /// <summary>
        /// 閉じるときにアプリケーション終了（再生停止、レイアウトと設定の保存）
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ApplicationCommands.ApplicationExitCommand.Execute();
        }
    }
}
