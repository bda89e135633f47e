/*
 * Creates the trial licence activation dialog, binds it to a new LicenceActivateTrialViewModel it
 * creates itself, and sets the width to 390 for window languages other than 0.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// LicenceActivateTrialDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenceActivateTrialDialog : BaseDialog
    {
        /// <summary>
        /// The same instance assigned to DataContext, so bindings and this field refer to one view
        /// model.
        /// </summary>
        private LicenceActivateTrialViewModel licenceVM;
        public LicenceActivateTrialDialog()
        {
            InitializeComponent();
            licenceVM = new LicenceActivateTrialViewModel();
            this.DataContext = licenceVM;
            InitialSetting();
        }

        /// <summary>
        /// 言語ごとの初期化処理
        /// </summary>
        private void InitialSetting()
        {
            if (Properties.Settings.Default.WindowsLanguage != 0)
            {
                Width = 390;
            }
        }
    }//end class
}//end namespace
