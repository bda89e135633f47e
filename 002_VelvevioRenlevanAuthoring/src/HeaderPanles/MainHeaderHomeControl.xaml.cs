/*
 * Code-behind for the home ribbon tab. It connects the XAML controls to a MainHeaderHomeViewModel
 * that the constructor creates. On Loaded, that view model gets the project's section header model
 * from WindowStateManager. When the ruby menu opens, its checkboxes are refreshed from the view
 * model. The colour pickers and the emphasis, itemization and column radio buttons push their
 * values into the same view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO.Packaging;

using Velvevio.Renlevan.Authoring.Commons;


namespace Velvevio.Renlevan.Authoring.HeaderPanles
{
    /// <summary>
    /// Interaction logic for MainHeaderHomeControl.xaml
    /// </summary>
    public partial class MainHeaderHomeControl : Infragistics.Windows.Ribbon.RibbonTabItem
    {
        public MainHeaderHomeControl()
        {
            this.InitializeComponent();
            // The view model is created here rather than in Loaded, so DataContext already exists
            // when the Loaded handler casts it.
            this.DataContext = new Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel();
        }

        /// <summary>
        /// Uses a direct cast, so DataContext must still be a MainHeaderHomeViewModel when the tab
        /// loads; any other type throws InvalidCastException. The header model is read from
        /// WindowStateManager on each load, so the project view model has to be registered there
        /// before the tab loads.
        /// </summary>
        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            ((Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel)(this.DataContext)).HeaderViewModel =
                WindowStateManager.ProjectViewModel.SectionHeaderModel;
        }

        /// <summary>
        /// ルビ設定ボタン開、ViewModelの値に従ってチェック付けします
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSetRuby_Opening(object sender, RoutedEventArgs e)
        {
            // Nothing happens while DataContext is null. Otherwise both checkboxes are set from
            // the view model before RubyTypeMenuOpening is called, so the menu shows the current
            // ruby mode every time it opens.
            if (this.DataContext != null)
            {
                //ViewModel取得
                Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel vm = 
                    this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel;

                //チェック更新
                this.chkTextuallyRubyMode.IsChecked = vm.IsTextuallyRubyMode;
                this.chkMonoRubyMode.IsChecked = vm.IsMonoRubyMode;

                //ルビメニュー開く際の処理
                vm.RubyTypeMenuOpening();
            }
        }

        /// <summary>
        /// Writes the chosen colour back onto the picker and then into the view model's
        /// CharacterColor. A cleared selection (null NewColor) returns early, so the view model
        /// keeps its last colour.
        /// </summary>
        private void CharacterColorPicker_SelectedColorChanged(object sender, Infragistics.Controls.Editors.SelectedColorChangedEventArgs e)
        {
            // Ignored when the new colour is missing.
            if (!e.NewColor.HasValue) return;

            CharacterColorPicker.SelectedColor = e.NewColor.Value;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).CharacterColor = e.NewColor.Value;
        }

        /// <summary>
        /// Same pattern as the character colour picker, but it feeds UnderLineColor. A null
        /// NewColor leaves both the picker and the view model unchanged.
        /// </summary>
        private void UnderLineColorPicker_SelectedColorChanged(object sender, Infragistics.Controls.Editors.SelectedColorChangedEventArgs e)
        {
            if (!e.NewColor.HasValue) return;

            UnderLineColorPicker.SelectedColor = e.NewColor.Value;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).UnderLineColor = e.NewColor.Value;
        }

        /// <summary>
        /// Each emphasis handler reads IsChecked from the RadioButton that raised the event. It
        /// runs only on Checked, when IsChecked is true, so it sets its view-model flag to true;
        /// nothing here sets a flag back to false. The event source must be a RadioButton with a
        /// non-null IsChecked, or the cast or .Value fails.
        /// </summary>
        private void EmphasisDot_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsEmphasisDot = tmpRadioButton.IsChecked.Value;
        }

        private void EmphasisCircle_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsEmphasisCircle = tmpRadioButton.IsChecked.Value;
        }

        private void EmphasisSesame_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsEmphasisSesame = tmpRadioButton.IsChecked.Value;
        }

        private void EmphasisDoubleCircle_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsEmphasisDoubleCircle = tmpRadioButton.IsChecked.Value;
        }

        private void EmphasisTriangle_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsEmphasisTriangle = tmpRadioButton.IsChecked.Value;
        }

        /// <summary>
        /// The itemization handlers follow the emphasis pattern. Each one sets its own view-model
        /// flag to true when its button becomes checked.
        /// </summary>
        private void ItemizationNone_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsItemizationNone = tmpRadioButton.IsChecked.Value;
        }

        private void ItemizationDisc_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsItemizationDisc = tmpRadioButton.IsChecked.Value;
        }

        private void ItemizationSquare_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsItemizationSquare = tmpRadioButton.IsChecked.Value;
        }

        private void ItemizationCircle_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsItemizationCircle = tmpRadioButton.IsChecked.Value;
        }

        /// <summary>
        /// The column-count handlers follow the same pattern for the two-, three- and four-column
        /// buttons.
        /// </summary>
        private void ColumnTwo_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsColumnTwo = tmpRadioButton.IsChecked.Value;
        }

        private void ColumnThree_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsColumnThree = tmpRadioButton.IsChecked.Value;
        }

        private void ColumnFour_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton tmpRadioButton = e.OriginalSource as RadioButton;
            (this.DataContext as Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderHomeViewModel).IsColumnFour = tmpRadioButton.IsChecked.Value;
        }

    }
}
