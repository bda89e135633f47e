/*
 * Ribbon-tab code-behind that feeds five colour pickers and one colour gallery into the
 * border-colour properties of a MainHeaderSettingViewModel, and keeps a window menu open while its
 * check boxes are clicked. The Loaded handler creates that view model around the project's section
 * header model, and every colour handler casts DataContext to it, so those handlers depend on
 * Loaded having run first. When each picker loads it gets a caption adorner, and clicking the
 * caption toggles the picker's drop-down. One bool field per picker records whether the drop-down
 * was open at mouse press, and mouse release reads that field to decide whether to open or close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Ribbon.Events;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.CustomTool;
using Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using Infragistics.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.HeaderPanles
{
    /// <summary>
    /// MainHeaderSettingControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MainHeaderSettingControl : RibbonTabItem
    {
        /// <summary>
        /// Drop-down state of the section picker, captured on each mouse press over its caption
        /// adorner and read on release. It starts as true, so a release that arrives without a
        /// preceding press closes the drop-down. The next four fields do the same for the
        /// skippable, group, sentence and paragraph pickers.
        /// </summary>
        private bool isSectionOpen = true;
        private bool isSkippableOpen = true;
        private bool isGroupOpen = true;
        private bool isOtherOpen = true;
        private bool isParagraphOpen = true;

        public MainHeaderSettingControl()
        {
            // The window menu's check boxes show the sub-windows' WindowVisibility through the
            // player's converter.
            this.Resources["VisibilityBoolConverter"] = new Velvevio.Renlevan.Player.ViewModels.Converter.VisibilityBoolConverter();
            // The converter is added to Resources before InitializeComponent, so that resource
            // lookups made while the XAML loads can find it under "VisibilityBoolConverter".
            this.InitializeComponent();
        }

        #region Event handler

        #region Common

        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the tab is re-shown. Each time, a fresh view model
            // replaces the DataContext and points at the header model WindowStateManager holds at
            // that moment.
            this.DataContext = new MainHeaderSettingViewModel()
            {
                HeaderViewModel = WindowStateManager.ProjectViewModel.SectionHeaderModel
            };
        }
        #endregion

        #region フォント設定
        /// <summary>
        /// ギャラリーアイテムクリック時のイベントハンドラ
        /// </summary>
        private void ColorPickerGalleryTool_ItemClicked(object sender, GalleryItemEventArgs e)
        {
            // Clicks that land outside a real item, or on an item with no Tag, are ignored. Any
            // other Tag is unboxed to Color, so a Tag that is not a Color throws here.
            if (e.Item == null || e.Item.Tag == null)
            {
                return;
            }

            ((MainHeaderSettingViewModel)this.DataContext).SectionBorderColor = (Color)e.Item.Tag;

        }

        private void SectionColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            // A change is applied only when both the old and the new colour are present. A change
            // from or to "no colour" therefore leaves the view model untouched.
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            
            // The new colour is written back to the picker and then passed to the section border
            // colour in the view model. The four handlers below follow the same pattern for their
            // own picker and property.
            this.SectionColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).SectionBorderColor = e.NewColor.Value;
            
        }

        private void SkippableColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {

            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            
            this.SkippableColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).SkippableBorderColor = e.NewColor.Value;

        }

        private void GroupColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {

            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            
            this.GroupColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).GroupBorderColor = e.NewColor.Value;
        }

        private void SentenceColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            
            // The sentence picker feeds PhraseBorderColor, not a property named after the picker.
            this.SentenceColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).PhraseBorderColor = e.NewColor.Value;
        }

        private void ParagraphColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {

            if (!e.NewColor.HasValue || !e.OriginalColor.HasValue)
            {
                return;
            }
            
            this.ParagraphColorPicker.SelectedColor = e.NewColor.Value;
            ((MainHeaderSettingViewModel)this.DataContext).ParagraphBorderColor = e.NewColor.Value;
        }
        #endregion
        #region 画面設定
        private void CheckBoxTool_Window_Click(object sender, RoutedEventArgs e)
        {
            // Runs after a check box inside the window menu is clicked. If that click closed the
            // menu, this reopens it, so the menu stays open after each click.
            if (!this.menuWindow.IsOpen)
            {
                this.menuWindow.IsOpen = true;
            }
        }


        #endregion

        #endregion

        #region SetAdorner

        private void SectionColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // The adorner layer and the caption adorner are created on each Loaded, so a picker
            // that loads twice gets a second caption adorner added to its layer.
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this.SectionColorPicker);
            TextAdorner adorner = new TextAdorner(this.SectionColorPicker, Properties.Resources.MainHeaderSetTextHeadingColorCaption);
            adorner.MouseLeftButtonUp += (sender1, e1) =>
            {
                // The choice uses the state saved at mouse press, not the current IsDropDownOpen,
                // because the press itself may already have changed the drop-down. Example:
                // drop-down open at press gives isSectionOpen = true, and release sets it closed;
                // drop-down closed at press gives false, and release opens it.
                if (this.isSectionOpen)
                {
                    this.SectionColorPicker.IsDropDownOpen = false;
                }
                else
                {
                    this.SectionColorPicker.IsDropDownOpen = true;
                }
            };
            adorner.MouseLeftButtonDown += (sender1, e1) =>
            {
                // This runs before the matching MouseLeftButtonUp, so the release handler sees the
                // state from before the click.
                this.isSectionOpen = this.SectionColorPicker.IsDropDownOpen;
            };
            aLayer.Add(adorner);
        }

        private void SkippableColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this.SkippableColorPicker);
            TextAdorner adorner = new TextAdorner(this.SkippableColorPicker, Properties.Resources.MainHeaderSetTextSkippableColorCaption);
            adorner.MouseLeftButtonUp += (sender1, e1) =>
            {
                if (this.isSkippableOpen)
                {
                    this.SkippableColorPicker.IsDropDownOpen = false;
                }
                else
                {
                    this.SkippableColorPicker.IsDropDownOpen = true;
                }
            };
            adorner.MouseLeftButtonDown += (sender1, e1) =>
            {
                this.isSkippableOpen = this.SkippableColorPicker.IsDropDownOpen;
            };
            aLayer.Add(adorner);
        }

        private void GroupColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this.GroupColorPicker);
            TextAdorner adorner = new TextAdorner(this.GroupColorPicker, Properties.Resources.MainHeaderSetTextGroupColorCaption);
            adorner.MouseLeftButtonUp += (sender1, e1) =>
            {
                if (this.isGroupOpen)
                {
                    this.GroupColorPicker.IsDropDownOpen = false;
                }
                else
                {
                    this.GroupColorPicker.IsDropDownOpen = true;
                }
            };
            adorner.MouseLeftButtonDown += (sender1, e1) =>
            {
                this.isGroupOpen = this.GroupColorPicker.IsDropDownOpen;
            };
            aLayer.Add(adorner);
        }

        private void SentenceColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this.SentenceColorPicker);
            // The sentence picker's caption uses the "other" caption resource and the isOtherOpen
            // flag.
            TextAdorner adorner = new TextAdorner(this.SentenceColorPicker, Properties.Resources.MainHeaderSetTextOtherColorCaption);
            adorner.MouseLeftButtonUp += (sender1, e1) =>
            {
                if (this.isOtherOpen)
                {
                    this.SentenceColorPicker.IsDropDownOpen = false;
                }
                else
                {
                    this.SentenceColorPicker.IsDropDownOpen = true;
                }
            };
            adorner.MouseLeftButtonDown += (sender1, e1) =>
            {
                this.isOtherOpen = this.SentenceColorPicker.IsDropDownOpen;
            };
            aLayer.Add(adorner);
        }

        private void ParagraphColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this.ParagraphColorPicker);
            TextAdorner adorner = new TextAdorner(this.ParagraphColorPicker, Properties.Resources.MainHeaderSetParagraphColorCaption);
            adorner.MouseLeftButtonUp += (sender1, e1) =>
            {
                if (this.isParagraphOpen)
                {
                    this.ParagraphColorPicker.IsDropDownOpen = false;
                }
                else
                {
                    this.ParagraphColorPicker.IsDropDownOpen = true;
                }
            };
            adorner.MouseLeftButtonDown += (sender1, e1) =>
            {
                this.isParagraphOpen = this.ParagraphColorPicker.IsDropDownOpen;
            };
            aLayer.Add(adorner);
        }
        #endregion

    }
}
