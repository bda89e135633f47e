/*
 * Binds the writing-data dialog to a WritingDataViewModel it creates itself, and has the update
 * button make that view model refresh its devices.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// WritingData.xaml の相互作用ロジック
    /// </summary>
    public partial class WritingDataDialog : BaseDialog
    {
        private WritingDataViewModel writeVM;

        public WritingDataDialog()
        {
            InitializeComponent();

            // Set after InitializeComponent, so it replaces any DataContext the markup set.
            writeVM = new WritingDataViewModel();
            this.DataContext = this.writeVM;
        }


        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        private void BtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // 再検索
            this.writeVM.UpdateDevice();
        }

    }
}
