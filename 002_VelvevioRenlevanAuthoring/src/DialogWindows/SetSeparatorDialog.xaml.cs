/*
 * Code-behind for the separator dialog: it forwards color picker changes into the
 * SetSeparatorViewModel in DataContext and overlays a caption on the picker with an adorner.
 */
using System.Windows;
using System.Windows.Documents;
using Infragistics.Controls.Editors;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class SetSeparatorDialog : BaseDialog
    {
        public SetSeparatorDialog()
        {
            InitializeComponent();

        }

        #region プライベートメソッド

        /// <summary>
        /// 色の変更イベント
        /// </summary>
        /// <param name="sender">イベントハンドらの送信者</param>
        /// <param name="e">イベントの状態</param>
        private void SeparatorColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            // Skips the update unless both the old and new colors have values.
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            // Writes the color back to the picker and to SeparatorBorderColor; DataContext must be
            // a SetSeparatorViewModel.
            SeparatorColorPicker.SelectedColor = e.NewColor.Value;
            (this.DataContext as SetSeparatorViewModel).SeparatorBorderColor = e.NewColor.Value;
        }

        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender">イベントハンドらの送信者</param>
        /// <param name="e">イベントの状態</param>
        private void SeparatorColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on the picker's Loaded event, when an adorner layer above it is expected; the
            // caption text comes from resources.
            AdornerLayer.GetAdornerLayer(SeparatorColorPicker).Add(new TextAdorner(SeparatorColorPicker, Properties.Resources.SetSeparatorDialogBorderCaption));
        }

        #endregion
    }
}
