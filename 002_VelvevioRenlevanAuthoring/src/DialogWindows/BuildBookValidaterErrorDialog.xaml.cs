/*
 * Lists the errors returned by the validator and narrows the list to one error type each time the
 * filter combo box changes, by setting a predicate on the list's default collection view.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BuildBookValidaterErrorDialog.xaml の相互作用ロジック
    /// バリデータが返したエラーを、選んだ種類で絞り込んで一覧表示する
    /// </summary>
    public partial class BuildBookValidaterErrorDialog : BaseDialog
    {
        public BuildBookValidaterErrorDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// エラーフィルタの変更: All はすべて、それ以外はその種類のエラーだけを表示する
        /// </summary>
        private void ErrorFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object selected = ((ComboBox)sender).SelectedValue;
            // Nothing is filtered when the selected value is not an int or no items are bound yet.
            if (!(selected is int) || this.lstError.ItemsSource == null)
            {
                return;
            }
            int filter = (int)selected;
            // The predicate goes on the shared default view, so other controls bound to the same
            // source are filtered too. Every item is cast to ErrorItem; for example, a filter
            // value of 2 keeps only items whose ErrorType converts to 2.
            CollectionViewSource.GetDefaultView(this.lstError.ItemsSource).Filter = item =>
                filter == (int)ValidateErrorTypes.All
                || (int)((BuildBookValidaterErrorViewModel.ErrorItem)item).ErrorType == filter;
        }
    }
}
