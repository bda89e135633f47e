using System.ComponentModel;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;

namespace Velvevio.Renlevan.Authoring
{
    /// <summary>
    /// メインウィンドウ（リボン ribbon、ドッキングマネージャー dockManager と各サブウィンドウのペイン、ステータスバー）
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 表示後にアプリケーション開始（ウィンドウ状態・リボン・ドッキングの復元、TTS設定）
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ApplicationCommands.ApplicationStartCommand.Execute();
        }

        /// <summary>
        /// The close command decides: it refuses while recording, asks in backup mode, and shuts
        /// the application down itself, so this close is cancelled. The close that the shutdown
        /// makes cannot be cancelled.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            ApplicationCommands.ApplicationCloseCommand.ExecuteWithCan(null);
        }

        /// <summary>
        /// ドロップされたファイルの取込み（PDF・画像はPDFビューア、zip・txt・wav・mp3はインポート）
        /// </summary>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null)
            {
                (this.DataContext as MainWindowVewModel).StartDropContents(files);
            }
        }
    }
}
