/*
 * Code-behind for the book information dialog. It hides the narrators row unless the saved input
 * language is Arabic, and puts focus on the OK button once the dialog has loaded.
 */
namespace Velvevio.Renlevan.Player.Views {
    using System.Windows;
    using System.Windows.Controls;





    using Velvevio.Renlevan.Player.Properties;
    using Velvevio.Renlevan.Player.Models;
    using Velvevio.Renlevan.Player.Commands;
    using Velvevio.Renlevan.Player.Commons.Types;


    using Velvevio.Utility.Content;


    public partial class BookInfoShowDialog:Models.BaseDialog {

        public BookInfoShowDialog() {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates rowNarrators.
            this.InitialSetting();
        }

        private void InitialSetting() {
            if (Settings.Default.InputLanguage != (int)InputLanguages.Arabic) {
                // A zero height hides the row without removing it from the grid.
                this.rowNarrators.Height = new GridLength(0);
            }
        }

        /// <summary>
        /// Window描画 終了時イベント
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント発生元の引数</param>
        private void Dialog_Loaded(object sender, RoutedEventArgs e) {
            this.btnOK.Focus();
        }
    }
}
