/*
 * Code-behind for the settings ribbon tab. On load it creates a MainHeaderSettingViewModel, makes
 * it the DataContext and publishes it through WindowStateManager; the color and radio handlers
 * write user choices into that view model. Each of the three color pickers gets a TextAdorner
 * caption whose mouse handlers toggle the picker's drop-down, using isTextOpen, isBackOpen and
 * isSelectOpen to remember whether it was open at mouse-down. Keyboard handlers on the combo box
 * and the radio tools return focus to the main window. The color and radio handlers cast
 * DataContext, so they depend on the Loaded handler having run first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;

using Infragistics.Controls.Editors;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Ribbon;

using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Commons;
using Velvevio.Renlevan.Player.Properties;
using Velvevio.Renlevan.Player.Views.CustomTool;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// MainHeaderSettingControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MainHeaderSettingControl : RibbonTabItem
    {
        /// <summary>
        /// Textカラーのポップアップ表示可否
        /// </summary>
        private Boolean isTextOpen = true;
        /// <summary>
        /// Backカラーのポップアップ表示可否
        /// </summary>
        private Boolean isBackOpen = true;
        /// <summary>
        /// 選択文字カラーのポップアップ表示可否
        /// </summary>
        private Boolean isSelectOpen = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainHeaderSettingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 読み込み完了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is created on Loaded rather than in the constructor, so each time the
            // tab's Loaded event fires, a new instance replaces the previous one, both here and in
            // WindowStateManager.
            MainHeaderSettingViewModel viewModel = new MainHeaderSettingViewModel();
            this.DataContext = viewModel;
            WindowStateManager.SettingRibbonViewModel = viewModel;
        }

        /// <summary>
        /// スキップ可能箇所チェック項目クリック
        /// </summary>
        /// <param name="sender">CheckBox</param>
        /// <param name="e"></param>
        private void CheckBoxTool_Skippable_Click(object sender, RoutedEventArgs e)
        {
            // If the Skippable menu is closed when its check item is clicked, it is opened again,
            // so the menu stays open after toggling.
            if (!this.menuSkippable.IsOpen)
            {
                this.menuSkippable.IsOpen = true;
            }
        }

        /// <summary>
        /// ウィンドウチェック項目クリック
        /// </summary>
        /// <param name="sender">CheckBox</param>
        /// <param name="e"></param>
        private void CheckBoxTool_Click(object sender, RoutedEventArgs e)
        {
            // Same rule for the window menu: a click on its check item leaves menuWindow open.
            if (!this.menuWindow.IsOpen)
            {
                this.menuWindow.IsOpen = true;
            }
        }

        /// <summary>
        /// コンボボックス上のキー操作を処理(本文にフォーカスを移す)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbVoiceType_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt and system keys hand focus back to the main window; every other key is left to
            // the combo box.
            switch (e.Key)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                    WindowStateManager.MainWindow.Focus();
                    break;
            }
        }



        /// <summary>
        /// ラジオ上のキー操作を処理(チェックをつける)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rdo_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter checks the radio tool that received the key and then returns focus to the
                // main window. The cast assumes this handler is attached only to
                // CustomRadioButtonTool instances.
                case Key.Enter:
                    ((CustomRadioButtonTool)sender).IsChecked = true;
                    WindowStateManager.MainWindow.Focus();
                    break;
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                    WindowStateManager.MainWindow.Focus();
                    break;
            }
        }

        /// <summary>
        /// 色選択フロートバーに代替テキストを追加
        /// </summary>
        /// <param name="sender">XamColorPicker</param>
        /// <param name="e"></param>
        private void TextColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // The adorner wraps the picker with the localized caption from Resources and is added
            // to the picker's adorner layer, so it is drawn over the picker.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.TextColorPicker);
            TextAdorner textAdorner = new TextAdorner(this.TextColorPicker, Properties.Resources.MainHeaderSetTextColorCaption);
            // Mouse-down runs first and records whether the drop-down was open; mouse-up then sets
            // the opposite state. Example: if the list is open at mouse-down, isTextOpen becomes
            // true and mouse-up closes it; if it is closed, isTextOpen becomes false and mouse-up
            // opens it. If a mouse-up arrives with no mouse-down on the adorner, the initial value
            // true makes it close the drop-down.
            textAdorner.MouseLeftButtonUp += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
            {
                if (this.isTextOpen) { this.TextColorPicker.IsDropDownOpen = false; }
                else { this.TextColorPicker.IsDropDownOpen = true; }
            });
            textAdorner.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
            {
                this.isTextOpen = this.TextColorPicker.IsDropDownOpen;
            });
            adornerLayer.Add(textAdorner);
        }

        /// <summary>
        /// 色選択フロートバーに代替テキストを追加
        /// </summary>
        /// <param name="sender">XamColorPicker</param>
        /// <param name="e"></param>
        private void BackColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // Same toggle scheme as the text picker, with isBackOpen holding the state seen at
            // mouse-down.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.BackColorPicker);
            TextAdorner textAdorner = new TextAdorner(this.BackColorPicker, Properties.Resources.MainHeaderSetBackColorCaption);
            textAdorner.MouseLeftButtonUp += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
            {
                if (this.isBackOpen) { this.BackColorPicker.IsDropDownOpen = false; }
                else { this.BackColorPicker.IsDropDownOpen = true; }
            });
            textAdorner.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
            {
                this.isBackOpen = this.BackColorPicker.IsDropDownOpen;
            });
            adornerLayer.Add(textAdorner);
        }

        /// <summary>
        /// 色選択フロートバーに代替テキストを追加
        /// </summary>
        /// <param name="sender">XamColorPicker</param>
        /// <param name="e"></param>
        private void SelectColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // Same toggle scheme again, with isSelectOpen holding the state seen at mouse-down.
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.SelectColorPicker);
            TextAdorner textAdorner = new TextAdorner(this.SelectColorPicker, Properties.Resources.MainHeaderSetSelectColorCaption);
            textAdorner.MouseLeftButtonUp += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
            {
                if (this.isSelectOpen) { this.SelectColorPicker.IsDropDownOpen = false; }
                else { this.SelectColorPicker.IsDropDownOpen = true; }
            });
            textAdorner.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
            {
                this.isSelectOpen = this.SelectColorPicker.IsDropDownOpen;
            });
            adornerLayer.Add(textAdorner);
        }

        /// <summary>
        /// テキストカラー選択そのものが変更された場合の動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            // A change is ignored when either the new or the original color is null, so clearing a
            // color, or changing from no original color, is not passed to the view model.
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue) { return; }
            this.TextColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).TextColor = (Color)e.NewColor;
        }

        /// <summary>
        /// Backカラーの変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            // Same null filter as the text color; the view model's BackColor receives the new
            // color.
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue) { return; }
            this.BackColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).BackColor = (Color)e.NewColor;
        }

        /// <summary>
        /// 選択色の変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            // Same null filter; the new color goes to the view model's SelectColor.
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue) { return; }
            this.SelectColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).SelectColor = (Color)e.NewColor;
        }
        /// <summary>
        /// 再生開始位置 の変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rdo_CheckedChange(object sender, RoutedEventArgs e)
        {
            ((MainHeaderSettingViewModel)this.DataContext).IsOriginal = sender == this.rdoOriginal ? true : false;
        }
    }
}
