/*
 * Implements the sentence editor's commands for images and tables as static members of a partial
 * class. Each Can... predicate gates its command on text edit mode, an existing phrase view model,
 * no selected Section phrase and an editor browser control. The On... handlers read the current
 * selection from the browser, fill a dialog view model, show it through CallWindowCommands and,
 * only when DialogResult is true, write the edited values back through the browser. Shared state
 * comes from WindowStateManager (current editor, phrase list, project workspace) and
 * DaisyAuthoringSingleton.Instance.IsCommitLock, which the OCR and table-removal handlers raise
 * before working and clear in a finally block. InsertImage places the image file in the workspace
 * image folder, moves any overwritten file to a backup for undo, then builds a
 * DaisyEditBrowser.Image and inserts it at the selected phrase.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Controls.Browser;
using System.IO;
using System.Security.Permissions;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// 有声/図表のControlsコマンドです。
    /// </summary>
    public static partial class StyleCommands
    {
        #region private method
        /// <summary>
        /// 画像挿入
        /// </summary>
        /// <param name="insertImageVM"></param>
        /// <param name="isPasteDib"></param>
        private static void InsertImage(InsertImageViewModel insertImageVM, bool isPasteDib, bool isPng)
        {
            // The image folder comes from the selected project's workspace. It is created when
            // missing so that the later Bitmap.Save or File.Copy into it can succeed.
            string imagePath = CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }

            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            UndoRedoDaisyEditBrowser editBrowser = currentVM.BrowserControl;
            // This stays empty unless an existing destination file is moved aside below. It is
            // passed to SaveImageChangeForUndo together with the new path.
            string bkupPath = string.Empty; //更新時の古い画像パス

            // Backslashes become forward slashes so that the case-insensitive comparisons with the
            // source paths below compare like with like. When source and destination match, no
            // file is written, because the image already sits in the folder.
            string destFullPath = Path.Combine(imagePath, insertImageVM.FileName);
            destFullPath = destFullPath.Replace("\\", "/");
            // In the paste case the source is DummyImagePath, which is re-encoded through
            // System.Drawing. Otherwise the file at FilePath is copied byte for byte.
            if (isPasteDib)
            {
                if (!insertImageVM.DummyImagePath.Replace("\\", "/").Equals(destFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    // The extension is lowercased with its dot removed, so "Photo.JPG" gives
                    // "jpg". Only "jpg" and "png" are matched; any other extension, "jpeg"
                    // included, keeps the Bmp format.
                    string Extension = Path.GetExtension(destFullPath);
                    Extension = Extension.Replace(".", string.Empty);
                    Extension = Extension.ToLower();
                    System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                    if (Extension.Equals("jpg"))
                    {
                        imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
                        // With isPng on a jpg name, the image is saved as PNG and ".png" is
                        // appended, so "a.jpg" becomes "a.jpg.png". This is why the paste branch
                        // of Src below takes its name from destFullPath rather than FileName.
                        if (isPng)
                        {
                            imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                            destFullPath += ".png";
                        }
                    }
                    else if (Extension.Equals("png"))
                    {
                        imageFormat = System.Drawing.Imaging.ImageFormat.Png;
                    }

                    // The existence check runs on the final name, after any ".png" suffix has been
                    // added. An existing file is moved to a fresh backup name before the new one
                    // is written, so undo can restore it.
                    if (File.Exists(destFullPath))
                    {
                        ///Undo時のための関係上、更新の場合は上書きのところでバックアップの移動を行う
                        bkupPath = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                        File.Move(destFullPath, bkupPath);
                    }

                    // Disposing the Bitmap at the end of the using block releases the GDI+ hold on
                    // the source file.
                    using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(insertImageVM.DummyImagePath))
                    {
                        bitmap.Save(destFullPath, imageFormat);
                    }
                }
            }
            else
            {
                if (!insertImageVM.FilePath.Replace("\\", "/").Equals(destFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                    // The existing destination is moved to a backup first, exactly as in the paste
                    // branch, so the copy below never destroys the previous image.
                    if (File.Exists(destFullPath))
                    {
                        ///Undo時のための関係上、更新の場合は上書きのところでバックアップの移動を行う
                        bkupPath = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                        File.Move(destFullPath, bkupPath);
                    }
                    // The overwrite flag is set on the copy, although after the move above the
                    // destination normally no longer exists.
                    File.Copy(insertImageVM.FilePath, destFullPath, true);
                }
            }

            DaisyEditBrowser.Image image = new DaisyEditBrowser.Image();

            //分離型かを判定
            bool isEx = false;
            // TtsType stays Empty unless the image is highlighted. Then IsSetLPToAlt selects H2
            // and, failing that, IsSetSPToAlt selects H1. If neither is set, it stays Empty even
            // for a highlighted image.
            image.TtsType = (short)TtsTypes.Empty;
            image.AltText = insertImageVM.SubText;
            if (insertImageVM.IsHighlightImage)
            {
                // isEx is true only for a highlighted image. It is passed to the browser's
                // InsertImage as its third argument.
                isEx = insertImageVM.IsHighlightImage;
                if (insertImageVM.IsSetLPToAlt)
                {
                    image.TtsType = (short)TtsTypes.H2;
                }
                else if (insertImageVM.IsSetSPToAlt)
                {
                    image.TtsType = (short)TtsTypes.H1;
                }
            }

            bool isAudio = false;
            // Caption, audio flag and caption side are set only for a non-empty caption. Otherwise
            // CaptionSide keeps the value the new Image already has.
            if (!string.IsNullOrEmpty(insertImageVM.Caption))
            {
                image.Caption = insertImageVM.Caption;
                isAudio = insertImageVM.IsSetAudioToCaption;

                // The chosen caption position is stored as the default for the next image
                // insertion.
                Properties.Settings.Default.IsImageCaptionUp = insertImageVM.IsCaptionUp;
                if (insertImageVM.IsCaptionUp)
                {
                    image.CaptionSide = CaptionSideEnum.Top;
                }
                else
                {
                    image.CaptionSide = CaptionSideEnum.Bottom;
                }
            }
            image.Width = insertImageVM.ImageWidth;
            image.Height = insertImageVM.ImageHeight;
            // Width and Height are read either as pixels or as a percentage, depending on the
            // dialog's unit choice.
            if (insertImageVM.IsSizePixel)
            {
                image.SizeUnit = "px";
            }
            else
            {
                image.SizeUnit = "%";
            }
            image.Float = insertImageVM.SelectedRotateType;
            if (isPasteDib)
            {
                // Src is relative: the last segment of the image folder path plus the file name.
                // For example, folder ".../images" and file "a.png" give "images/a.png".
                image.Src = Path.Combine(Path.GetFileName(imagePath), Path.GetFileName(destFullPath)).Replace("\\", "/");
            }
            else
            {
                image.Src = Path.Combine(Path.GetFileName(imagePath), insertImageVM.FileName).Replace("\\", "/");
            }

            // Only one margin form is populated. Custom mode sets the four sides and zeroes
            // Margin; uniform mode sets Margin and zeroes the sides. OnSetTable's read-back relies
            // on the same convention for tables.
            if (insertImageVM.IsMarginCustom)
            {
                image.MarginTop = insertImageVM.MarginUp;
                image.MarginRight = insertImageVM.MarginRight;
                image.MarginBottom = insertImageVM.MarginDown;
                image.MarginLeft = insertImageVM.MarginLeft;
                image.Margin = 0;
            }
            else
            {
                image.Margin = insertImageVM.Margin;
                image.MarginTop = 0;
                image.MarginRight = 0;
                image.MarginBottom = 0;
                image.MarginLeft = 0;
            }
            // The margin unit is either "px" or "em", with no other value possible here.
            if (insertImageVM.IsMarginPixel)
            {
                image.MarginUnit = "px";
            }
            else
            {
                image.MarginUnit = "em";
            }

            //選択フレーズIDを取得
            string targetTextID = string.Empty;
            // The image is inserted relative to the selected phrase's TextID. With no phrase
            // selected, an empty ID is passed instead.
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM.SelectedItem != null)
            {
                targetTextID = oprationVM.SelectedItem.TextID;
            }

            ///分離型概要の場合は、再生順再採番しない。
            if (editBrowser.InsertImage(targetTextID, image, isEx, isAudio))
            {
                // An undo entry named "imageUpdate" is recorded only when the browser accepted the
                // insertion. It carries the new file path and the backup path, which is empty when
                // nothing was overwritten.
                SaveImageChangeForUndo("imageUpdate", destFullPath, bkupPath);
            }
            else
            {
                // On failure only an error message is shown; no undo entry is recorded.
                MessageManager.Error(Properties.Resources.MessageErrorInsertImage);
            }
        }
        #endregion private method

        #region CommandMethod
        /// <summary>
        /// 表挿入の実施可否を判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanInsertTable(object parameter)
        {
            // The checks run in order: text edit mode, phrase view model present, no Section
            // phrase selected, then editor and browser control present. The first failing check
            // disables the command.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM == null)
            {
                return false;
            }
            ///見出しが選択されていた場合は表挿入前後で見出しの選択状態の再現ができないため挿入を行わない
            if (oprationVM.SelectedItem != null && oprationVM.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            // Unlike CanOnImage2TextChenge, this check does not require the browser document to
            // have finished loading.
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            if (currentVM == null || currentVM.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OCR画像読込を実施します。
        /// </summary>
        private static void OnImage2TextChenge()
        {
            //音声認識支援動作中は保存処理を行わない
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;

            // The commit lock was raised just before this try, and the finally block clears it on
            // every exit, including each early return inside.
            try
            {
                UndoRedoDaisyEditBrowser editBrowser = WindowStateManager.SentenceEditViewModel.BrowserControl;

                // 選択画像取得.
                DaisyEditBrowser.Image editImage = editBrowser.GetImage();
                // GetImage returns null when no image is selected, and the command stops with a
                // warning.
                if (editImage == null)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningNotSelectedImage);
                    return;
                }

                // 画像ファイル取得.
                string fileName = Path.GetFileName(editImage.Src);
                // Anything from the first '?' onward is removed, so "p1.png?v=2" becomes "p1.png".
                // The name is then looked up in the workspace image folder.
                int del = fileName.IndexOf("?");
                if (0 <= del)
                {
                    fileName = fileName.Remove(del);
                }
                string filePath = Path.Combine(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace), fileName);

                // OCR.
                List<String> list = new List<String>();
                // The current maximum text ID is read before OCR so that ConvertOCR can number new
                // text entries after it. The entries it produces are collected in list.
                long maxTextID = WindowStateManager.SentenceEditViewModel.MaxTextID;
                ImportOCRPicture2Text importOCRPicture2Text = new ImportOCRPicture2Text();
                // A false return from ConvertOCR skips all result handling and shows only the
                // generic OCR warning at the end.
                if (importOCRPicture2Text.ConvertOCR(filePath, maxTextID, list))
                {
                    // ChangeOCRInfo selects the outcome: OK applies the text, NON_TEXT and FAILED
                    // show messages, and CHANCEL returns silently. Any other value falls through
                    // without a message.
                    if (ImportOCRPicture2Text.RunOcrData.OCR_CHENGE_OK == importOCRPicture2Text.ChangeOCRInfo)
                    {
                        // OCR実行結果を元に表を挿入する
                        string pasteData = importOCRPicture2Text.PasteData;

                        // ペーストデータサイズチェック
                        if (Properties.Settings.Default.MaxPasteTextLen < pasteData.Length)
                        {
                            // The length check runs before anything in the document changes, so
                            // text over MaxPasteTextLen leaves the image untouched.
                            MessageManager.Error(Properties.Resources.MessageErrorPasteTextLength);
                            return;
                        }

                        // An empty OCR result removes the image instead of pasting. A failed
                        // deletion shows the image-to-text warning.
                        if (0 == pasteData.Length)
                        {
                            if (false == editBrowser.DeleteImage())
                            {
                                MessageManager.Warning(Properties.Resources.MessageWarningImage2TextChange);
                                return;
                            }
                        }
                        else
                        {
                            // The image is read again so that its AltID and CaptionID are known
                            // before TextReplacePaste replaces it. Those IDs are needed afterwards
                            // for the change notification.
                            DaisyEditBrowser.Image editPresentationImage = editBrowser.GetImage();

                            bool isAlt = false;
                            bool isCaption = false;

                            if (0 < editPresentationImage.AltID.Length) isAlt = true;
                            if (0 < editPresentationImage.CaptionID.Length) isCaption = true;         //サジェスト出力時にキャプションが入っていた場合。

                            //テキストIDをOCR分増やす
                            WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextID + list.Count;

                            // MaxTextID has just been advanced by the number of OCR entries; for
                            // example, 120 with 5 entries becomes 125. A failed paste shows a
                            // warning but does not stop the change notification below.
                            if (false == editBrowser.TextReplacePaste(pasteData, list, true))
                            {
                                MessageManager.Warning(Properties.Resources.MessageWarningTextPast);
                            }

                            // One CaptionChanged item is added for each non-empty alt or caption
                            // ID. An empty argument list is still sent when neither exists.
                            SentenceChangedEventArgs sentenceChangedEventArgs = new SentenceChangedEventArgs();
                            if (isAlt) sentenceChangedEventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CaptionChanged, editPresentationImage.AltID, string.Empty);
                            if (isCaption) sentenceChangedEventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CaptionChanged, editPresentationImage.CaptionID, string.Empty);
                            //Validationを行わせるためにEditChangedを呼び出す
                            PhraseCommands.TextEditChangedCommand.Execute(sentenceChangedEventArgs);
                        }
                    }
                    else if (importOCRPicture2Text.ChangeOCRInfo == ImportOCRPicture2Text.RunOcrData.OCR_CHENGE_NON_TEXT)
                    {
                        MessageManager.Error(Properties.Resources.MessageNonTextImage2TextChange);
                        return;
                    }
                    else if (importOCRPicture2Text.ChangeOCRInfo == ImportOCRPicture2Text.RunOcrData.OCR_CHENGE_FAILED)
                    {
                        MessageManager.Warning(Properties.Resources.MessageWarningImage2TextChange);
                        return;
                    }
                    else if (importOCRPicture2Text.ChangeOCRInfo == ImportOCRPicture2Text.RunOcrData.OCR_CHENGE_CHANCEL)
                    {
                        return;
                    }
                }
                else
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningImage2TextChange);
                }
            }
            finally
            {
                // Clearing the lock here re-enables saving after every path through the try block,
                // whether it returned early or ran to the end.
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                // OCR実行状態までまだ実装されてないので、必ずunwork状態に戻す
                if (WindowStateManager.ImportOCRViewModel != null)
                {
                    // The OCR view model is closed on every exit whenever one exists.
                    WindowStateManager.ImportOCRViewModel.Close();
                }             
            }
        }

        /// <summary>
        /// 画像読込の実施可否を判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanOnImage2TextChenge(object parameter)
        {
            // The first checks match CanInsertTable. This predicate additionally requires a fully
            // loaded browser document and NRActivation.CanOptionStart to return true.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM == null)
            {
                return false;
            }
            ///見出しが選択されていた場合は表挿入前後で見出しの選択状態の再現ができないため挿入を行わない
            if (oprationVM.SelectedItem != null && oprationVM.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            if (currentVM == null || currentVM.BrowserControl == null || !currentVM.BrowserControl.IsDocumentCompleated)
            {
                return false;
            }

            ///音声認識言語パックがインストールされ、日本語の認識エンジンがインストールされていない場合は、
            ///機能を実行しない。
            if (!NRActivation.CanOptionStart())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 表挿入
        /// </summary>
        /// <returns></returns>
        private static void OnInsertTable()
        {
            // The browser control is taken from the current sentence editor before the validity
            // check below.
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            UndoRedoDaisyEditBrowser editBrowser = currentVM.BrowserControl;

            //ブラウザが現在の状態を返さなくなった場合、
            //失敗は許されないので終了とする
            if (currentVM == null || currentVM.BrowserControl == null || !currentVM.BrowserControl.IsDocumentCompleated)
            {
                // Every rejection in this method before the dialog opens shows this same
                // MessageWarningInsertTable warning and returns without changing the document.
                MessageManager.Warning(Properties.Resources.MessageWarningInsertTable);
                return;
            }

            ///名称テキストが選択されていた場合は表挿入を行わない
            if (editBrowser.IsFigureInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningInsertTable);
                return;
            }
            ///見出しが選択されていた場合は表挿入を行わない
            if (editBrowser.IsHeaderInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningInsertTable);
                return;
            }

            ///項目文（「※」「＊」「●」は除く）が選択されていた場合は表挿入を行わない
            if (editBrowser.IsItemization)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningInsertTable);
                return;
            }

            ///項目文（「※」「＊」「●」）の全文を選択していない場合は表挿入を行わない
            if (!editBrowser.IsAllItemization)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningInsertTable);
                return;
            }


            // The dialog opens with a 2 by 2 table as its initial size.
            InsertTableViewModel insertTableVM = new InsertTableViewModel();
            ///初期値は2行2列
            insertTableVM.Row = 2;
            insertTableVM.Column = 2;
            CallWindowCommands.CallInsertTableCommand.Execute(insertTableVM);
            // A null or false DialogResult means the dialog was cancelled, and nothing is
            // inserted.
            if (insertTableVM.DialogResult.HasValue)
            {
                if (insertTableVM.DialogResult.Value)
                {
                    PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;

                    ///v6.2.0 Ctrl+Zによる元に戻す場合に、挿入地点までスクロールをして見せる必要が出たので、現状位置を覚えておく
                    editBrowser.GetBodyInnerHtml();

                    // Both dimensions are clamped: a value of zero or less becomes ROW_MIN, a
                    // value at or above ROW_MAX becomes ROW_MAX, and anything in between is kept.
                    // Columns use the same ROW_MAX and ROW_MIN bounds as rows.
                    DaisyEditBrowser.Table table = new DaisyEditBrowser.Table();
                    //最大/最小値を検査
                    table.Row = 0 < insertTableVM.Row ? insertTableVM.Row < ROW_MAX ? insertTableVM.Row : ROW_MAX : ROW_MIN;
                    table.Col = 0 < insertTableVM.Column ? insertTableVM.Column < ROW_MAX ? insertTableVM.Column : ROW_MAX : ROW_MIN;
                    table.MarginUnit = "em";

                    //選択フレーズIDを取得
                    if (null == oprationVM.SelectedItem)
                    {
                        // With no selected phrase, the table is inserted using an empty text ID;
                        // otherwise the selected phrase's TextID is used.
                        WindowStateManager.SentenceEditViewModel.BrowserControl.InsertTable(string.Empty, table);
                        return;
                    }
                    WindowStateManager.SentenceEditViewModel.BrowserControl.InsertTable(oprationVM.SelectedItem.TextID, table);
                }
            }
        }

        /// <summary>
        /// 表属性変更の実施可否を判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanSetTable(object parameter)
        {
            // The same gate as CanInsertTable, with no document-completed check.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM == null)
            {
                return false;
            }
            ///見出しが選択されていた場合は表挿入前後で見出しの選択状態の再現ができないため挿入を行わない
            if (oprationVM.SelectedItem != null && oprationVM.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            if (currentVM == null || currentVM.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 表属性変更を実施します。
        /// </summary>
        /// <returns></returns>
        private static void OnSetTable()
        {
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            // GetTable returns the table at the selection, or null when the cursor is not in a
            // table.
            DaisyEditBrowser.Table oprationTable = currentVM.BrowserControl.GetTable();

            if (oprationTable == null)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningNotSelectedTable);
                return;
            }

            SetTableViewModel setTableVM = new SetTableViewModel();
            //SutTableViewModelへのセット（枠線太さ、枠線とセルの間、表の名称のテキスト、表の名称の位置、表の位置）
            setTableVM.LineThick = oprationTable.LineWidth;
            setTableVM.CellPadding = oprationTable.CelPadding;
            setTableVM.SelectedRotateType = oprationTable.Float;
            setTableVM.Caption = oprationTable.Caption;
            // A table that has a caption shows its actual side. A table without one shows the
            // stored default position.
            if (oprationTable.Caption != string.Empty)
            {
                if (oprationTable.CaptionSide == CaptionSideEnum.Top)
                {
                    setTableVM.IsCaptionUp = true;
                }
                else
                {
                    setTableVM.IsCaptionUp = false;
                }
            }
            else
            {
                setTableVM.IsCaptionUp = Properties.Settings.Default.IsTableCaptionUp;
            }
            // Equal sides open the dialog in uniform mode with the Margin value. Because uniform
            // margins are written as Margin with all four sides set to 0, such tables read back as
            // uniform.
            if (oprationTable.MarginTop == oprationTable.MarginRight
                && oprationTable.MarginTop == oprationTable.MarginBottom
                && oprationTable.MarginTop == oprationTable.MarginLeft)
            {
                setTableVM.IsMarginCustom = false;
                setTableVM.Margin = oprationTable.Margin;
            }
            else
            {
                setTableVM.IsMarginCustom = true;
                setTableVM.MarginUp = oprationTable.MarginTop;
                setTableVM.MarginRight = oprationTable.MarginRight;
                setTableVM.MarginDown = oprationTable.MarginBottom;
                setTableVM.MarginLeft = oprationTable.MarginLeft;
            }
            // Only "px", compared case-insensitively, selects pixels; "em" or any other unit
            // clears the flag.
            if (oprationTable.MarginUnit.Equals("px", StringComparison.OrdinalIgnoreCase))
            {
                setTableVM.IsMarginPixel = true;
            }
            else
            {
                setTableVM.IsMarginPixel = false;
            }

            // The dialog is told whether the editor uses vertical writing.
            if (currentVM.BrowserControl.WritingMode == WriteingModeEnum.Vertical)
            {
                setTableVM.IsVertical = true;
            }
            else
            {
                setTableVM.IsVertical = false;
            }
            CallWindowCommands.CallSetTableCommand.Execute(setTableVM);
            if (setTableVM.DialogResult.HasValue)
            {
                if (setTableVM.DialogResult.Value)
                {
                    UndoRedoDaisyEditBrowser editBrowser = currentVM.BrowserControl;
                    // The table is copied from a fresh GetTable so that properties the dialog does
                    // not edit are kept. Only the fields assigned below are then replaced.
                    DaisyEditBrowser.Table table = new DaisyEditBrowser.Table();
                    table.Set(editBrowser.GetTable());

                    table.LineWidth = setTableVM.LineThick;
                    table.CelPadding = setTableVM.CellPadding;
                    table.Float = setTableVM.SelectedRotateType;
                    // The stored caption default changes only when the new caption is non-empty.
                    // It does so when the table had no caption, or when the user moved an existing
                    // caption to the other side. For example, a top caption switched to bottom
                    // stores false, while keeping it on top leaves the default unchanged.
                    if (!string.IsNullOrEmpty(setTableVM.Caption))
                    {
                        if (string.IsNullOrEmpty(table.Caption))
                        {
                            Properties.Settings.Default.IsTableCaptionUp = setTableVM.IsCaptionUp;
                        }
                        else
                        {
                            ///元々名称が入っていた場合は上の状態から新しい状態への変更が行われなかったときのみ
                            ///既定値を変える
                            if (table.CaptionSide == CaptionSideEnum.Top)
                            {
                                if (!setTableVM.IsCaptionUp)
                                {
                                    Properties.Settings.Default.IsTableCaptionUp = setTableVM.IsCaptionUp;
                                }
                            }
                            else
                            {
                                if (setTableVM.IsCaptionUp)
                                {
                                    Properties.Settings.Default.IsTableCaptionUp = setTableVM.IsCaptionUp;
                                }
                            }
                        }
                    }
                    // The caption side is written even when the new caption is empty.
                    table.Caption = setTableVM.Caption;
                    if (setTableVM.IsCaptionUp)
                    {
                        table.CaptionSide = CaptionSideEnum.Top;
                    }
                    else
                    {
                        table.CaptionSide = CaptionSideEnum.Bottom;
                    }
                    // The margin form follows the same convention as image insertion: either four
                    // sides with Margin 0, or Margin with the sides at 0.
                    if (setTableVM.IsMarginCustom)
                    {
                        table.MarginTop = setTableVM.MarginUp;
                        table.MarginRight = setTableVM.MarginRight;
                        table.MarginBottom = setTableVM.MarginDown;
                        table.MarginLeft = setTableVM.MarginLeft;
                        table.Margin = 0;
                    }
                    else
                    {
                        table.Margin = setTableVM.Margin;
                        table.MarginTop = 0;
                        table.MarginRight = 0;
                        table.MarginBottom = 0;
                        table.MarginLeft = 0;
                    }
                    if (setTableVM.IsMarginPixel)
                    {
                        table.MarginUnit = "px";
                    }
                    else
                    {
                        table.MarginUnit = "em";
                    }
                    // EditTable applies the assembled table to the table at the current selection.
                    currentVM.BrowserControl.EditTable(table);
                }
            }
        }

        /// <summary>
        /// 表削除の実施可否を判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanRemoveTable(object parameter)
        {
            // The same gate as CanInsertTable.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM == null)
            {
                return false;
            }
            ///見出しが選択されていた場合は表挿入前後で見出しの選択状態の再現ができないため挿入を行わない
            if (oprationVM.SelectedItem != null && oprationVM.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            if (currentVM == null || currentVM.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 表削除を実施します。
        /// </summary>
        /// <returns></returns>
        private static void OnRemoveTable()
        {
            ///アラート禁注対応でValidationエラー時に表削除が行えないため
            ///音声認識支援動作中は保存処理を行わない
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;

            // The commit lock stays raised until the finally block, so no save runs while the
            // table is removed.
            try
            {
                SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
                DaisyEditBrowser.Table oprationTable = currentVM.BrowserControl.GetTable();
                if (oprationTable == null)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningNotSelectedTable);
                    return;
                }

                // The removal dialog opens with IsFrameOnly preselected. Its final value is passed
                // to DeleteTable.
                RemoveTableViewModel removeVM = new RemoveTableViewModel();
                ///枠内テキスト削除の方を初期値として設定
                removeVM.IsFrameOnly = true;
                CallWindowCommands.CallRemoveTableCommand.Execute(removeVM);
                if (removeVM.DialogResult.HasValue)
                {
                    if (removeVM.DialogResult.Value)
                    {
                        currentVM.BrowserControl.DeleteTable(removeVM.IsFrameOnly);
                    }
                }
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// 行追加の実施可否を判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanAddRow(object parameter)
        {
            // The same gate as CanInsertTable.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM == null)
            {
                return false;
            }
            ///見出しが選択されていた場合は表挿入前後で見出しの選択状態の再現ができないため挿入を行わない
            if (oprationVM.SelectedItem != null && oprationVM.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            if (currentVM == null || currentVM.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 行追加を実施します。
        /// </summary>
        /// <returns></returns>
        private static void OnAddRow()
        {
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            // A false CheckRowCol means the selection is not a usable table cell, so the
            // table-not-selected warning is shown.
            if (!currentVM.BrowserControl.CheckRowCol())
            {
                //メッセーイメージ【表編集不可】
                MessageManager.Warning(Properties.Resources.MessageWarningNotSelectedTable);
                return;
            }
            int row = 0;
            // CheckAddRow reports failure through its return value and its reason through row. A
            // value of -2 shows the cannot-add-row warning; any other failure shows the
            // table-not-selected warning.
            if (!currentVM.BrowserControl.CheckAddRow(ref row))
            {
                if (row != -2)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningNotSelectedTable);
                    return;
                }
                MessageManager.Warning(Properties.Resources.MessageWarningNotAddRow);
                return;
            }
            // AddRow runs only after both checks pass.
            WindowStateManager.SentenceEditViewModel.BrowserControl.AddRow();
        }

        /// <summary>
        /// 行削除の実施可否を判定します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanRemoveRow(object parameter)
        {
            // The same gate as CanInsertTable.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel oprationVM = WindowStateManager.PhraseViewModel;
            if (oprationVM == null)
            {
                return false;
            }
            ///見出しが選択されていた場合は表挿入前後で見出しの選択状態の再現ができないため挿入を行わない
            if (oprationVM.SelectedItem != null && oprationVM.SelectedItem.Type == PhraseTypes.Section)
            {
                return false;
            }
            SentenceEditViewModel currentVM = WindowStateManager.SentenceEditViewModel;
            if (currentVM == null || currentVM.BrowserControl == null)
            {
                return false;
            }

            return true;
        }


        #endregion CommandMethod
    }
}
