/*
 * Code-behind for the frame dialog: it widens the layout for non-zero language settings, copies
 * color picker changes into the SetFrameViewModel in DataContext, and overlays a caption on the
 * picker through an adorner.
 */
using System.Windows;
using System.Windows.Documents;
using Infragistics.Controls.Editors;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class SetFrameDialog : BaseDialog
    {
        public SetFrameDialog()
        {
            InitializeComponent();

            InitialSettings();

        }

        #region プライベートメソッド

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitialSettings()
        {
            // Any non-zero language value takes the wider layout: the window becomes 570 wide and
            // the first column 100.
            if (Settings.Default.WindowsLanguage != 0)
            {
                this.Width = 570;

                Column1.Width = new GridLength(100);
            }
        }

        /// <summary>
        /// 色の変更イベント
        /// </summary>
        /// <param name="sender">イベントハンドらの送信者</param>
        /// <param name="e">イベントの状態</param>
        private void FrameColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            // Applies a change only when both the old and new colors have values.
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            // Assumes DataContext is a SetFrameViewModel; the new color goes to both the picker
            // and FrameBorderColor.
            FrameColorPicker.SelectedColor = e.NewColor.Value;
            (this.DataContext as SetFrameViewModel).FrameBorderColor = e.NewColor.Value;
        }

        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender">イベントハンドらの送信者</param>
        /// <param name="e">イベントの状態</param>
        private void FrameColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer.GetAdornerLayer(FrameColorPicker).Add(new TextAdorner(FrameColorPicker, Properties.Resources.SetFrameDialogBorderCaption));
        }

        #endregion

    }
}
