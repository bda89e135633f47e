/*
 * Exposes an exit command for the main window. The command is created on the first read of
 * ExitCommand and reused afterwards, and running it shuts down the whole WPF application through
 * Application.Current.
 */
namespace Velvevio.Renlevan.Player.ViewModels {
    using Velvevio.Renlevan.Player.Commands;
    using System.Windows.Input;
    using System.Windows;

    /// <summary>
    /// MainViewModel
    /// </summary>
    public class MainViewModel : ViewModelBase {
        /// <summary>
        /// 終了コマンド
        /// </summary>
        private DelegateCommand exitCommand;

        /// <summary>
        /// 終了コマンド
        /// </summary>
        public ICommand ExitCommand {
            get {
                if (this.exitCommand == null) {
                    this.exitCommand = new DelegateCommand(Exit);
                }

                return this.exitCommand;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        private void Exit() {
            Application.Current.Shutdown();
        }
    }
}
