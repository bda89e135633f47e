/*
 * Runs the always-on-top search window. The search text is selected when the window loads, and
 * SearchDialogOpenCommand is executed with true on load and false on close, so the two calls
 * bracket the dialog's lifetime.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Windows;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class SearchDialog
    {
        /// <summary>
        /// Initializes a new instance of the SearchDialog class.
        /// </summary>
        public SearchDialog()
        {
            InitializeComponent();
            // Closing by any route, not only the button, reports the dialog as closed.
            Closed += new EventHandler(SearchDialog_Closed);
            Topmost = true; //搜索窗口总在第一
            InitialSetting();
        }

        /// <summary>
        /// Dialogの表示開始時、必ず全選択状態にする
        /// </summary>
        protected override void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded時に全選択状態にしないと、Alt＋Tabのように１つ前のキー操作にフォーカスが戻ったようになってしまう
            if (!String.IsNullOrEmpty(tbxSearch.Text))
            {
                tbxSearch.SelectAll();
            }

            CallWindowCommands.SearchDialogOpenCommand.Execute(true);

            base.BaseDialog_Loaded(sender, e);
        }

        /// <summary>
        /// ボタンをクリックされた場合
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TextEditCommands.SearchCancelCommand.Execute();
            // Close raises Closed, which reports false after the search is cancelled.
            this.Close();
        }

        /// <summary>
        /// ダイアログ が閉じたとき
        /// </summary>
        private void SearchDialog_Closed(object sender, EventArgs e)
        {
            CallWindowCommands.SearchDialogOpenCommand.Execute(false);
        }

        private void InitialSetting()
        {
            if (Settings.Default.InputLanguage != 0)
            {
                // Hidden keeps the checkbox's layout space while hiding it whenever InputLanguage
                // is not 0.
                this.chkSearchDialogIgnoreWidth.Visibility = System.Windows.Visibility.Hidden;
            }
        }
    }
}
