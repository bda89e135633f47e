/*
 * Provides the sentence editor's image commands: insert, edit, remove, clear float, copy and
 * paste. Each CanX predicate gates its OnX handler by checking in turn for text edit mode, a
 * selected phrase that is not a section, and a browser document that has finished loading. Insert,
 * edit, remove and clear-align set DaisyAuthoringSingleton.Instance.IsCommitLock before their work
 * and clear it in a finally block. Editing reads the clicked image into a dialog view model, shows
 * the dialog, then compares the result with the image to decide which alt and caption elements the
 * browser must insert or remove. Copy puts a ClipImage on the clipboard, and paste either rebuilds
 * an image from it or hands raw bitmap data to PasteDibImage, which writes a temporary file and
 * runs the insert dialog.
 */
namespace Velvevio.Renlevan.Authoring.Commands
{
    #region

    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using Velvevio.Controls.Browser;
    using Velvevio.Renlevan.Authoring.Commons;
    using Velvevio.Renlevan.Authoring.Commons.Types;
    using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
    using Velvevio.Renlevan.Authoring.Properties;
    using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
    using Velvevio.Renlevan.Authoring.Utility;
    using Velvevio.Utility.Content.Element;
    #endregion

    public static partial class StyleCommands
    {
        #region Methods

        /// <summary>
        /// Opens the insert dialog and inserts the result. A caller may pass a prefilled view
        /// model, and null gets a fresh one. Inside an itemization or a header the method only
        /// warns, and this early return comes before the lock is taken, so nothing needs releasing.
        /// </summary>
        private static void OnInsertImage(InsertImageViewModel insertImageVM = null)
        {
            if (WindowStateManager.SentenceEditViewModel.BrowserControl.IsItemization || WindowStateManager.SentenceEditViewModel.BrowserControl.IsHeader)
            {
                MessageManager.Warning(Resources.MessageWarningInsertImage);
                return;
            }
            // The lock is set before the try, so the finally releases it even if the dialog or
            // InsertImage throws.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                if (insertImageVM == null)
                {
                    insertImageVM = new InsertImageViewModel();
                }
                // Only Vertical counts as vertical, and every other writing mode gives false.
                if (sevm.BrowserControl.WritingMode == WriteingModeEnum.Vertical)
                {
                    insertImageVM.IsVertical = true;
                }
                else
                {
                    insertImageVM.IsVertical = false;
                }
                // The default caption position comes from the persisted setting, which OnSetImage
                // updates when the user changes a caption's side.
                insertImageVM.IsCaptionUp = Settings.Default.IsImageCaptionUp;
                CallWindowCommands.CallInsertImageCommand.Execute(insertImageVM);
                // DialogResult is nullable, and both null and false skip insertion. Only true
                // inserts. The two false arguments are the positions where PasteDibImage passes
                // true and its PNG flag.
                if (insertImageVM.DialogResult != null)
                {
                    if ((bool)insertImageVM.DialogResult)
                    {
                        InsertImage(insertImageVM, false, false);
                    }
                }
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }
        
        /// <summary>
        /// Returns true only when all three gates pass. A null SelectedItem does not block, because
        /// only a selected section is rejected.
        /// </summary>
        private static bool CanSetImage(object parameter)
        {
            //編集モードで無いと動かさせない
            if (CanCommand.IsTextEditMode() == false)
            {
                return false;
            }
            #region セクション上では不可
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null) return false;

            if (pvm.SelectedItem != null && pvm.SelectedItem.Type == PhraseTypes.Section)
            {
                //セクション上での画像設定は不可
                return false;
            }
            #endregion
            // The handler queries the browser for the clicked image, so the browser must exist and
            // its document must be completely loaded.
            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (sevm == null ||
                sevm.BrowserControl == null ||
                sevm.BrowserControl.IsDocumentCompleated == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Edits the selected image in four phases: it loads the image's properties into a
        /// SetImageViewModel, runs the dialog, turns the answers into an edited image plus
        /// insert/remove flags for alt and caption, and calls EditImage. If the alt text-to-speech
        /// type changed, it also saves the alt phrase.
        /// </summary>
        private static void OnSetImage()
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                SetImageViewModel vm = new SetImageViewModel();
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
                // GetImage yields the image the user clicked. Null means nothing is selected, so
                // the method warns and returns, and the finally still clears the lock.
                DaisyEditBrowser.Image clickedImage = sevm.BrowserControl.GetImage();
                if (clickedImage == null)
                {
                    MessageManager.Warning(Resources.MessageWarningNotSelectedImage);
                    return;
                }
                vm.ImageWidth = clickedImage.Width;
                vm.ImageHeight = clickedImage.Height;
                vm.ImageUri = clickedImage.Src;

                // Any unit other than "px" shows as a non-pixel size. On save a false IsSizePixel
                // is written as "%", so a width in another unit comes back as a percentage.
                if (clickedImage.SizeUnit.Equals("px", StringComparison.OrdinalIgnoreCase))
                {
                    vm.IsSizePixel = true;
                }
                else
                {
                    vm.IsSizePixel = false;
                }

                vm.SelectedRotateType = clickedImage.Float;
                vm.SubText = clickedImage.AltText;

                // currentTtsType keeps the alt phrase's synthesis type, so that after the dialog
                // the new type can be compared with it. It stays -1 when there is no alt ID, when
                // the phrase is not found, or when the alt phrase holds recorded audio.
                short currentTtsType = -1; // -1: 現在メニューで Alt TTS が設定されていない; 0: 音声モード; 5: シンセMODE; 6:  PC合成MODE
                PhraseViewModel.ViewModelItem itm = null;
                // TTS is on by default. Only an alt phrase that is not voice synthesis turns it
                // off.
                vm.IsUseTTS = true;
                // With an AltID, all four alt flags are reset first and then derived from the alt
                // phrase. If the phrase is not found, every flag stays false, including
                // IsHighlightImage, and the save path will then remove the alt.
                if (!string.IsNullOrEmpty(clickedImage.AltID))
                {
                    vm.IsSetLPToAlt = false;
                    vm.IsSetSPToAlt = false;
                    vm.IsSetAudioToAlt = false;
                    vm.IsHighlightImage = false;
                    if (!string.IsNullOrEmpty(clickedImage.AltID))
                    {
                        itm = pvm.FindItemByTextID(clickedImage.AltID);
                        if (itm != null)
                        {
                            // Recorded audio sets the audio flag, turns TTS off and leaves
                            // currentTtsType at -1. Synthesis type 6 maps to the LP flag and 5 to
                            // the SP flag, each recording its type. Any other synthesis type maps
                            // to the audio flag with currentTtsType 0.
                            if (itm.IsVoiceSynthesis == false)
                            {
                                vm.IsSetAudioToAlt = true;
                                vm.IsUseTTS = false;
                            }
                            else
                            {
                                if (itm.VoiceSynthesisType == 6)
                                {
                                    vm.IsSetLPToAlt = true;
                                    currentTtsType = itm.VoiceSynthesisType;
                                }
                                else if (itm.VoiceSynthesisType == 5)
                                {
                                    vm.IsSetSPToAlt = true;
                                    currentTtsType = itm.VoiceSynthesisType;
                                }
                                else
                                {
                                    vm.IsSetAudioToAlt = true;
                                    currentTtsType = 0;
                                }
                            }
                            // Any found alt phrase marks the image as highlighted. Without an
                            // AltID this method leaves IsHighlightImage untouched.
                            vm.IsHighlightImage = true;
                        }
                    }
                }
                // A non-empty caption takes its audio flag from whether a CaptionID exists and its
                // side from CaptionSide. An empty caption falls back to the stored setting for the
                // side.
                vm.Caption = clickedImage.Caption;
                if (clickedImage.Caption != string.Empty)
                {
                    if (clickedImage.CaptionID != string.Empty)
                    {
                        vm.IsSetAudioToCaption = true;
                    }
                    else
                    {
                        vm.IsSetAudioToCaption = false;
                    }
                    if (clickedImage.CaptionSide == CaptionSideEnum.Top)
                    {
                        vm.IsCaptionUp = true;
                    }
                    else
                    {
                        vm.IsCaptionUp = false;
                    }
                }
                else
                {
                    vm.IsCaptionUp = Settings.Default.IsImageCaptionUp;
                }

                // Four equal sides are shown as one uniform value, taken from Margin rather than
                // MarginTop. For example, 5,5,5,5 is uniform, while 5,0,5,0 switches to custom
                // per-side margins.
                if (clickedImage.MarginTop == clickedImage.MarginRight &&
                    clickedImage.MarginTop == clickedImage.MarginBottom &&
                    clickedImage.MarginTop == clickedImage.MarginLeft)
                {
                    vm.IsMarginCustom = false;
                    vm.Margin = clickedImage.Margin;
                }
                else
                {
                    vm.IsMarginCustom = true;
                    vm.MarginUp = clickedImage.MarginTop;
                    vm.MarginRight = clickedImage.MarginRight;
                    vm.MarginDown = clickedImage.MarginBottom;
                    vm.MarginLeft = clickedImage.MarginLeft;
                }
                // Only "em" counts as non-pixel. Every other unit, including an empty one, shows
                // as pixels and is written back as "px".
                if (clickedImage.MarginUnit.Equals("em", StringComparison.OrdinalIgnoreCase))
                {
                    vm.IsMarginPixel = false;
                }
                else
                {
                    vm.IsMarginPixel = true;
                }
                if (sevm.BrowserControl.WritingMode == WriteingModeEnum.Vertical)
                {
                    vm.IsVertical = true;
                }
                else
                {
                    vm.IsVertical = false;
                }

                // The dialog's answers are read from vm right after Execute returns. Null or false
                // DialogResult leaves the image unchanged.
                CallWindowCommands.CallSetImageCommand.Execute(vm);

                if (vm.DialogResult != null)
                {
                    if ((bool)vm.DialogResult)
                    {
                        UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                        // editedImage is filled from the browser's current image through Set. The
                        // checks below treat its AltID and CaptionID as the ids that already exist
                        // before the edit.
                        DaisyEditBrowser.Image editedImage = new DaisyEditBrowser.Image();
                        editedImage.Set(browser.GetImage());
                        editedImage.Width = vm.ImageWidth;
                        editedImage.Height = vm.ImageHeight;
                        if (vm.IsSizePixel == true)
                        {
                            editedImage.SizeUnit = "px";
                        }
                        else
                        {
                            editedImage.SizeUnit = "%";
                        }
                        editedImage.Float = vm.SelectedRotateType;

                        // These flags tell EditImage which alt and caption elements to add or
                        // drop. isEditAltTtsType is handled separately after EditImage succeeds.
                        bool isInsertAlt = false;
                        bool isRemoveAlt = false;
                        bool isEditAltTtsType = false;

                        //強調表示する
                        //inputイメージは代替テキストの扱いを今まで同様にする
                        if (!vm.IsHighlightImage)
                        {
                            // Without highlighting, an existing alt element is removed. A SubText
                            // of a single space clears the alt text, and any other value,
                            // including null, is stored as it is.
                            if (editedImage.AltID != string.Empty)
                            {
                                isRemoveAlt = true;
                            }
                            if (vm.SubText != null && vm.SubText == " ")
                            {
                                editedImage.AltText = string.Empty;
                            }
                            else
                            {
                                editedImage.AltText = vm.SubText;
                            }
                        }
                        else
                        {
                            // The LP and SP flags map to 6 and 5, and anything else maps to 0,
                            // which are the same numbers read into currentTtsType earlier, so the
                            // comparison below is meaningful.
                            if (vm.IsSetLPToAlt)
                            {
                                editedImage.TtsType = 6;
                            }
                            else if (vm.IsSetSPToAlt)
                            {
                                editedImage.TtsType = 5;
                            }
                            else
                            {
                                editedImage.TtsType = 0;
                            }
                            // No alt yet means one is inserted. An existing alt whose type differs
                            // gets its phrase updated after the edit. For example, a
                            // recorded-audio alt left currentTtsType at -1, so choosing audio
                            // again gives TtsType 0, and since -1 != 0 the phrase is saved with 0.
                            if (string.IsNullOrEmpty(editedImage.AltID))
                            {
                                isInsertAlt = true;
                            }
                            else if (currentTtsType != editedImage.TtsType)
                            {
                                isEditAltTtsType = true;
                            }

                            editedImage.AltText = vm.SubText;
                        }
                        // An empty caption with a CaptionID is removed. A non-empty caption that
                        // wants audio but has no CaptionID gets one inserted, and one that drops
                        // audio while having an id is removed. Every other combination leaves both
                        // flags false. A null caption takes the non-empty branch.
                        bool isInsertCaption = false;
                        bool isRemoveCaption = false;
                        //キャプションが空文字の場合、ない場合、編集の3パターン
                        if (vm.Caption == string.Empty)
                        {
                            if (editedImage.CaptionID != string.Empty)
                            {
                                isRemoveCaption = true;
                            }
                        }
                        else
                        {
                            if (vm.IsSetAudioToCaption)
                            {
                                if (editedImage.CaptionID == string.Empty)
                                {
                                    isInsertCaption = true;
                                }
                            }
                            else
                            {
                                if (editedImage.CaptionID != string.Empty)
                                {
                                    isRemoveCaption = true;
                                }
                            }
                        }
                        //title
                        if (!string.IsNullOrEmpty(vm.Caption))
                        {
                            if (string.IsNullOrEmpty(editedImage.Caption) == true)
                            {
                                Settings.Default.IsImageCaptionUp = vm.IsCaptionUp;
                            }
                            else if (editedImage.CaptionSide == CaptionSideEnum.Top)
                            {
                                if (vm.IsCaptionUp == false)
                                {
                                    Settings.Default.IsImageCaptionUp = vm.IsCaptionUp;
                                }
                            }
                            else
                            {
                                if (vm.IsCaptionUp == true)
                                {
                                    Settings.Default.IsImageCaptionUp = vm.IsCaptionUp;
                                }
                            }
                        }
                        // CaptionSide is always set from IsCaptionUp, even when the caption is
                        // empty.
                        editedImage.Caption = vm.Caption;
                        if (vm.IsCaptionUp)
                        {
                            editedImage.CaptionSide = CaptionSideEnum.Top;
                        }
                        else
                        {
                            editedImage.CaptionSide = CaptionSideEnum.Bottom;
                        }

                        // Custom margins zero the uniform value and a uniform margin zeroes the
                        // four sides, so only one form ever carries numbers.
                        if (vm.IsMarginCustom)
                        {
                            editedImage.MarginTop = vm.MarginUp;
                            editedImage.MarginRight = vm.MarginRight;
                            editedImage.MarginBottom = vm.MarginDown;
                            editedImage.MarginLeft = vm.MarginLeft;
                            editedImage.Margin = 0;
                        }
                        else
                        {
                            editedImage.Margin = vm.Margin;
                            editedImage.MarginTop = 0;
                            editedImage.MarginRight = 0;
                            editedImage.MarginBottom = 0;
                            editedImage.MarginLeft = 0;
                        }

                        if (vm.IsMarginPixel)
                        {
                            editedImage.MarginUnit = "px";
                        }
                        else
                        {
                            editedImage.MarginUnit = "em";
                        }
                        // If EditImage fails, an error is shown and the phrase is not touched. The
                        // finally still releases the lock.
                        if (!browser.EditImage(editedImage, isInsertAlt, isInsertCaption, isRemoveAlt, isRemoveCaption))
                        {
                            MessageManager.Error(Resources.MessageErrorEditImage);
                            return;
                        }
                        // itm is non-null only when the image had an alt phrase. After the new
                        // type is saved, the items are reloaded by SyncID so the phrase list shows
                        // the change.
                        if (isEditAltTtsType && itm != null)
                        {
                            (itm.Model as TextElement).TtsType = editedImage.TtsType;
                            PhraseCommands.SaveElementCommand.Execute(itm);
                            PhraseCommands.LoadItemsCommand.Execute(itm.Model.SyncID);
                        }
                    }
                }
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// Uses the same gates as CanSetImage: edit mode, no selected section, and a loaded browser
        /// document.
        /// </summary>
        private static bool CanRemoveImage(object parameter)
        {
            //編集モードで無いと動かさせない
            if (CanCommand.IsTextEditMode() == false)
            {
                return false;
            }
            #region セクション上では不可
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null) return false;

            if (pvm.SelectedItem != null && pvm.SelectedItem.Type == PhraseTypes.Section)
            {
                //セクション上での画像削除は不可
                return false;
            }

            #endregion

            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (sevm == null ||
                sevm.BrowserControl == null ||
                sevm.BrowserControl.IsDocumentCompleated == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Warns when no image is selected, then asks for confirmation, and only Cancel aborts. If
        /// DeleteImage returns true the method returns quietly, and false shows a delete error.
        /// </summary>
        private static void OnRemoveImage()
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                if (sevm.BrowserControl.GetImage() == null)
                {
                    MessageManager.Warning(Resources.MessageWarningNotSelectedImage);
                    return;
                }
                if (MessageManager.QuestionOKCancel(Resources.MessageQuestionRemoveImage) == MessageBoxResult.Cancel)
                {
                    return;
                }
                if (sevm.BrowserControl.DeleteImage())
                {
                    return;
                }
                MessageManager.Error(Resources.MessageErrorDeleteImage);
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// Unlike the other predicates, this one needs a selected phrase, because the handler uses
        /// its TextID. It does not check the browser document.
        /// </summary>
        private static bool CanClearImageAlign(object parameter)
        {
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null || pvm.SelectedItem == null || pvm.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            //編集モードで無いと動かさせない
            return CanCommand.IsTextEditMode();
        }

        private static void OnClearImageAlign()
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;

                // A caption phrase and an itemization both get the same warning and stop before
                // any change.
                if (sevm.BrowserControl.IsImageCaptionPhrase(sevm.BrowserControl.CurrentID))
                {
                    MessageManager.Warning(Resources.MessageWarningInsertBrClearBoth);
                    return;
                }
                if (sevm.BrowserControl.IsItemization)
                {
                    MessageManager.Warning(Resources.MessageWarningInsertBrClearBoth);
                    return;
                }

                PhraseViewModel pvm = WindowStateManager.PhraseViewModel;

                // The selected phrase's text id tells the browser where to clear the float.
                sevm.BrowserControl.ClearFloatBoth(pvm.SelectedItem.TextID);
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        // 画像コピー
        private static bool CanCopyImage(object parameter)
        {
            //編集モードで無いと動かさせない
            if (CanCommand.IsTextEditMode() == false)
            {
                return false;
            }
            #region セクション上では不可
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null) return false;

            if (pvm.SelectedItem != null && pvm.SelectedItem.Type == PhraseTypes.Section)
            {
                //セクション上での画像設定は不可
                return false;
            }

            #endregion

            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (sevm == null ||
                sevm.BrowserControl == null ||
                sevm.BrowserControl.IsDocumentCompleated == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copying takes no commit lock, and with no selected image it returns silently. The figure
        /// and image properties are copied field by field into a ClipImage for the clipboard.
        /// </summary>
        private static void OnCopyImage()
        {
            DaisyEditBrowser.Image image = WindowStateManager.SentenceEditViewModel.BrowserControl.GetImage();
            if (image == null)
            {
                return;
            }
            ClipImage img = new ClipImage();
            // Figure部分
            img.Caption = image.Caption;
            img.CaptionSide = image.CaptionSide;
            img.Margin = image.Margin;
            img.MarginTop = image.MarginTop;
            img.MarginBottom = image.MarginBottom;
            img.MarginRight = image.MarginRight;
            img.MarginLeft = image.MarginLeft; ;
            img.MarginUnit = image.MarginUnit;
            img.Float = image.Float;
            // Image部分
            img.Src = image.Src;
            // Src keeps only the text before the first '?', so "images/a.png?123" becomes
            // "images/a.png".
            if (0 <= img.Src.IndexOf('?'))
            {
                img.Src = img.Src.Split('?')[0];
            }
            img.Height = image.Height;
            img.Width = image.Width;
            img.SizeUnit = image.SizeUnit;
            img.AltText = image.AltText;

            // The clipboard is emptied before the ClipImage is placed on it.
            Clipboard.Clear();

            Clipboard.SetDataObject(img);
        }


        // 画像貼り付け
        private static bool CanPasteImage(object parameter)
        {
            //編集モードで無いと動かさせない
            if (CanCommand.IsTextEditMode() == false)
            {
                return false;
            }
            #region セクション上では不可
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null) return false;

            if (pvm.SelectedItem != null && pvm.SelectedItem.Type == PhraseTypes.Section)
            {
                //セクション上での画像設定は不可
                return false;
            }

            #endregion

            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (sevm == null ||
                sevm.BrowserControl == null ||
                sevm.BrowserControl.IsDocumentCompleated == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Repeats CanPasteImage's section and document checks but not the edit-mode check. The
        /// clipboard is tried in order: the app's own ClipImage, then DIB data for PasteDibImage
        /// with false, then a "PNG" stream with true. Anything else is ignored.
        /// </summary>
        private static void OnPasteImage()
        {
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;

            if (pvm == null)
            {
                return;
            }
            if (pvm.SelectedItem != null && pvm.SelectedItem.Type == PhraseTypes.Section)
            {
                //セクション上での画像設定は不可
                return;
            }

            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (sevm == null ||
                sevm.BrowserControl == null ||
                sevm.BrowserControl.IsDocumentCompleated == false)
            {
                return;
            }

            ClipImage image = new ClipImage();
            IDataObject imageData = Clipboard.GetDataObject();
            if (imageData == null || imageData.GetDataPresent(typeof(ClipImage)) == false)
            {
                if (imageData == null)
                {
                    return;
                }
                if (imageData.GetDataPresent(DataFormats.Dib))
                {
                    PasteDibImage(imageData, false);
                    return;
                }
                else if ((MemoryStream)imageData.GetData("PNG") != null)
                {
                    PasteDibImage(imageData, true);
                    return;
                }
                return;
            }
            image = imageData.GetData(typeof(ClipImage)) as ClipImage;
            if (image == null)
            {
                return;
            }
            // Only the file name is kept, and that file must already exist in the image folder of
            // the selected project's workspace. Otherwise the paste does nothing, so pasting into
            // another project needs a same-named file there.
            string fileName = Path.GetFileName(image.Src);
            string imagePath = CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
            if (!File.Exists(Path.Combine(imagePath, fileName)))
            {
                return;
            }
            DaisyEditBrowser.Image img = new DaisyEditBrowser.Image();
            // Figure部分
            img.Caption = image.Caption;
            img.CaptionSide = image.CaptionSide;
            img.Margin = image.Margin;
            img.MarginTop = image.MarginTop;
            img.MarginBottom = image.MarginBottom;
            img.MarginRight = image.MarginRight;
            img.MarginLeft = image.MarginLeft; ;
            img.MarginUnit = image.MarginUnit;
            img.Float = image.Float;
            // Image部分
            img.Src = Path.Combine(Path.GetFileName(imagePath), fileName).Replace("\\", "/");
            img.Height = image.Height;
            img.Width = image.Width;
            img.SizeUnit = image.SizeUnit;
            img.AltText = image.AltText;

            // Pasted images never get new alt or caption elements.
            bool isInsertAlt = false;
            bool isInsertCaption = false;

            // With no selected phrase, an empty text id is passed.
            if (pvm.SelectedItem == null)
            {
                WindowStateManager.SentenceEditViewModel.BrowserControl.PasteImage(string.Empty, img, isInsertAlt, isInsertCaption);
                return;
            }
            WindowStateManager.SentenceEditViewModel.BrowserControl.PasteImage(pvm.SelectedItem.TextID, img, isInsertAlt,
                isInsertCaption);
        }

        /// <summary>
        /// Writes clipboard bitmap data to a temporary .bmp in the project image folder, stores its
        /// path and pixel size in an InsertImageViewModel, and runs the insert dialog. The
        /// temporary file is deleted afterwards, whether or not the dialog was accepted.
        /// </summary>
        private static void PasteDibImage(IDataObject imageData, bool isPng)
        {
            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            InsertImageViewModel insertImageVM = new InsertImageViewModel();
            if (sevm.BrowserControl.WritingMode == WriteingModeEnum.Vertical)
            {
                insertImageVM.IsVertical = true;
            }
            else
            {
                insertImageVM.IsVertical = false;
            }
            string imagePath = CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
            
            // The folder is created if missing, so the temporary file can be written and listed.
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }
            string[] imageFiles = Directory.GetFiles(imagePath);
            string extension = isPng ? ".png" : ".jpg";
            // PNG data gets a .png name and DIB data a .jpg name. Both extensions are passed to
            // GetNewImageFileName. An empty result falls back to image.png or image.jpg.
            insertImageVM.FileName = CommonFunctions.GetNewImageFileName(imagePath, extension, new string[] { ".png", ".jpg" });
            if (string.IsNullOrEmpty(insertImageVM.FileName))
            {
                insertImageVM.FileName = isPng ? "image.png" : "image.jpg";
            }
            // With N files in the folder there are N+1 candidate names, so at least one was absent
            // when the folder was listed. For example, dummyImage0.bmp and a.png (N=2) lead to
            // dummyImage1.bmp.
            for (int i = 0; i <= imageFiles.Length; i++)
            {
                string file = "dummyImage" + i + ".bmp";
                string newImagePath = Path.Combine(imagePath, file).Replace("\\", "/");
                if (!File.Exists(newImagePath))
                {
                    insertImageVM.DummyImagePath = newImagePath;
                    break;
                }
            }
            
            // Fallback used when the loop picked no free name.
            if (string.IsNullOrEmpty(insertImageVM.DummyImagePath))
            {
                insertImageVM.DummyImagePath = insertImageVM.ImagePath + "\\dummyImage.bmp";
            }

            int imageWidth = 0;
            int imageHeight = 0;
            if (isPng)
            {
                // The PNG stream is decoded with System.Drawing and saved to the temporary path.
                // The size is read before the bitmap is disposed.
                System.IO.MemoryStream stream1 =(System.IO.MemoryStream)imageData.GetData("PNG");
                if (stream1 != null)
                {
                    System.Drawing.Bitmap bitmap1 =new System.Drawing.Bitmap(System.Drawing.Image.FromStream(stream1));
                    bitmap1.Save(insertImageVM.DummyImagePath);
                    imageWidth = bitmap1.Width;
                    imageHeight = bitmap1.Height;
                    bitmap1.Dispose();
                }
                else
                {
                    System.Windows.Interop.InteropBitmap bitmap = (System.Windows.Interop.InteropBitmap)imageData.GetData(DataFormats.Bitmap);
                    BmpBitmapEncoder encoder = new BmpBitmapEncoder();	 
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));	 
                    FileStream fileStream = new FileStream(insertImageVM.DummyImagePath, FileMode.OpenOrCreate, FileAccess.Write); 
                    encoder.Save(fileStream);
                    fileStream.Close();
                    fileStream.Dispose();
                    imageWidth = bitmap.PixelWidth;
                    imageHeight = bitmap.PixelHeight;
                }
            }
            else
            {
                // DIB path: the Bitmap format is read as an InteropBitmap, encoded as BMP to the
                // temporary file, and its pixel dimensions are recorded.
                System.Windows.Interop.InteropBitmap bitmap = (System.Windows.Interop.InteropBitmap)imageData.GetData(DataFormats.Bitmap);
                        BmpBitmapEncoder encoder = new BmpBitmapEncoder();	 
                        encoder.Frames.Add(BitmapFrame.Create(bitmap));	 
                        FileStream fileStream = new FileStream(insertImageVM.DummyImagePath, FileMode.OpenOrCreate, FileAccess.Write); 
                        encoder.Save(fileStream);
                        fileStream.Close();
                        fileStream.Dispose();
                        imageWidth = bitmap.PixelWidth;
                        imageHeight = bitmap.PixelHeight;
            }
            // The decoded pixel size prefills the dialog with the aspect ratio locked. The caption
            // side comes from the stored setting.
            insertImageVM.IsImageRatio = true;
            insertImageVM.ImageWidth = imageWidth;
            insertImageVM.ImageHeight = imageHeight;
            insertImageVM.IsCaptionUp = Settings.Default.IsImageCaptionUp;
            CallWindowCommands.CallInsertImageCommand.Execute(insertImageVM);
            // As in OnInsertImage, only a true DialogResult inserts, here marked as a clipboard
            // paste with the PNG flag.
            if (insertImageVM.DialogResult != null)
            {
                if ((bool)insertImageVM.DialogResult)
                {
                    InsertImage(insertImageVM, true, isPng);
                }
            }
            // Runs after the dialog either way, so an accepted or cancelled paste leaves no
            // temporary file behind.
            if (File.Exists(insertImageVM.DummyImagePath))
            {
                File.Delete(insertImageVM.DummyImagePath);
            }
        }
        #endregion
    }
}
