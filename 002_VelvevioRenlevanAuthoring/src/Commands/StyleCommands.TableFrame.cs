/*
 * Runs the table, frame (box) and horizontal-line editing commands for the sentence-edit browser.
 * Each Can* predicate gates its command on four checks: text-edit mode, an existing phrase view
 * model, a selected phrase that is not a Section, and an existing sentence-edit view model with a
 * browser control. The On* handlers then check the browser's selection state. Several do this
 * through Check* calls that return false and report a reason code in a ref int, which picks the
 * warning shown before any mutation. Deleting rows, columns or frames raises
 * DaisyAuthoringSingleton.Instance.IsCommitLock for the whole operation, Settings.Default
 * remembers the cell-join size between runs, and the frame dialogs show a wait cursor that is
 * restored in a finally block.
 */
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using System;
using System.Windows;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// このクラスはBrowser.xamlの編集機能のコマンド実行部を担当します。
    /// </summary>
    public static partial class StyleCommands
    {
        #region 行の操作
        /// <summary>最小値</summary>
        private const int ROW_MIN = 1;

        /// <summary>最大値</summary>
        private const int ROW_MAX = 50;

        /// <summary>行削除</summary>
        private static void OnRemoveRow()
        {
            // The commit lock is raised before the checks and lowered on every exit.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            // A false CheckRowCol is reported as no table being selected, so it is the first gate
            // before any row-specific check runs.
            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (!sentenceEditViewModel.BrowserControl.CheckRowCol())
            {
                MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                return;
            }

            // tdnum starts at 0 and is filled by CheckDelRow. On failure, -2 gets the specific
            // cannot-delete-row warning and every other value falls back to the generic no-table
            // warning.
            int tdnum = 0;
            if (!sentenceEditViewModel.BrowserControl.CheckDelRow(ref tdnum))
            {
                if(tdnum == -2)
                {
                    MessageManager.Warning(Resources.MessageWarningNotDelRow);
                }
                else
                {
                    MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                }
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                return;
            }

            // Confirmation is asked only after both checks pass. Cancel aborts with the lock
            // lowered, and any other result goes on to delete.
            MessageBoxResult result = MessageManager.QuestionOKCancel(Resources.MessageDeleteTableRow);
            if (result == MessageBoxResult.Cancel)
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                return;
            }
            // DelRow runs while the commit lock is still raised. The lock is cleared only after it
            // returns.
            sentenceEditViewModel.BrowserControl.DelRow();
            DaisyAuthoringSingleton.Instance.IsCommitLock = false;
        }

        #endregion

        #region 列の操作

        /// <summary>列追加有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanAddColumn(object parameter)
        {
            // CanAddColumn returning true does not mean a table is selected. It only rules out
            // non-text mode, a missing view model or browser, and a selected Section phrase. When
            // no phrase is selected, the command is still allowed. Table selection is checked
            // later, inside OnAddColumn.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>列追加</summary>
        private static void OnAddColumn()
        {
            // Follows the same check order as row deletion (table selected, then the specific add
            // check), but it sets no commit lock and asks no confirmation.
            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (!sentenceEditViewModel.BrowserControl.CheckRowCol())
            {
                MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                return;
            }

            // When CheckAddColum fails, -2 shows the cannot-add-column warning and any other code
            // shows the no-table warning.
            int tdnum = 0;
            if (!sentenceEditViewModel.BrowserControl.CheckAddColum(ref tdnum))
            {
                if (tdnum == -2)
                {
                    MessageManager.Warning(Resources.MessageWarningNotAddColum);
                }
                else
                {
                    MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                }
                return;
            }
            sentenceEditViewModel.BrowserControl.AddColum();
        }

        /// <summary>列削除有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanRemoveColumn(object parameter)
        {
            // Uses the same four gates, in the same order, as the other table and frame
            // predicates. Table selection is checked only when OnRemoveColumn runs.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>列削除</summary>
        private static void OnRemoveColumn()
        {
            // The lock is raised before the first check, and each of the three early returns
            // lowers it by hand before leaving.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (!sentenceEditViewModel.BrowserControl.CheckRowCol())
            {
                MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                return;
            }

            int tdnum = 0;
            // tdnum works as in row deletion: -2 selects the cannot-delete-column message and any
            // other failure code selects the no-table message.
            if (!sentenceEditViewModel.BrowserControl.CheckDelColum(ref tdnum))
            {
                if (tdnum == -2)
                {
                    MessageManager.Warning(Resources.MessageWarningNotDelColum);
                }
                else
                {
                    MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                }
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                return;
            }

            // Only an explicit Cancel stops the deletion here. The lock is lowered on that path as
            // well as after DelColum.
            MessageBoxResult result = MessageManager.QuestionOKCancel(Resources.MessageDeleteTableColumn);
            if (result == MessageBoxResult.Cancel)
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                return;
            }
            sentenceEditViewModel.BrowserControl.DelColum();
            DaisyAuthoringSingleton.Instance.IsCommitLock = false;
        }



        #region Cell Control

        /// <summary>セル結合有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanJoinColumn(object parameter)
        {
            // Uses the same gating as the other table predicates. The row and column counts are
            // checked only after the dialog in OnJoinColumn.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>セル結合</summary>
        private static void OnJoinColumn()
        {
            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            // The table check comes before the dialog, so the join dialog never opens while the
            // selection is outside a table.
            if (!sentenceEditViewModel.BrowserControl.CheckRowCol())
            {
                MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                return;
            }

            // The dialog is prefilled with the counts saved by the last confirmed join, read from
            // Settings.Default.
            JoinColumViewModel dialogContext = new JoinColumViewModel();
            dialogContext.Row = Settings.Default.JoinCellRowValue;
            dialogContext.Column = Settings.Default.JoinCellColumValue;
            // Execute is expected to show the dialog and set DialogResult. A null or false result
            // ends the command without touching settings or the document.
            CallWindowCommands.CallJoinColumCommand.Execute(dialogContext);

            if (dialogContext.DialogResult.HasValue)
            {
                if (dialogContext.DialogResult.Value)
                {
                    // Both counts are clamped to the range ROW_MIN..ROW_MAX, the row bounds also
                    // being used for columns. For example, 0 becomes 1, 60 becomes 50 and 7 stays
                    // 7.
                    int joinColumn = (ROW_MIN < dialogContext.Column) ? (dialogContext.Column < ROW_MAX ? dialogContext.Column : ROW_MAX) : ROW_MIN;
                    int joinRow = (ROW_MIN < dialogContext.Row) ? (dialogContext.Row < ROW_MAX ? dialogContext.Row : ROW_MAX) : ROW_MIN;
                    // The clamped values are saved before CheckJoinColum runs, so the next dialog
                    // shows them even if this join is refused.
                    Settings.Default.JoinCellRowValue = joinRow;
                    Settings.Default.JoinCellColumValue = joinColumn;

                    int tdnum = 0;
                    // CheckJoinColum receives the clamped counts and reports a reason in tdnum: -2
                    // means an empty row or column, -1 means no table, and any other failure code
                    // means the cells cannot be joined.
                    if (!sentenceEditViewModel.BrowserControl.CheckJoinColum(joinColumn, joinRow, ref tdnum))
                    {
                        if (tdnum == -2)
                        {
                            // For -2, the warning follows the writing direction: vertical text
                            // reports an empty column and horizontal text reports an empty row.
                            if (sentenceEditViewModel.BrowserControl.WritingMode == WriteingModeEnum.Vertical)
                            {
                                MessageManager.Warning(Resources.MessageWarningEmptyColum);
                            }
                            else
                            {
                                MessageManager.Warning(Resources.MessageWarningEmptyRow);
                            }
                        }
                        else if (tdnum == -1)
                        {
                            MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                        }
                        else
                        {
                            MessageManager.Warning(Resources.MessageWarningNotJoinColum);
                        }
                        return;
                    }
                    // The join uses the same clamped counts that passed the check.
                    sentenceEditViewModel.BrowserControl.JoinColum(joinColumn, joinRow);
                }
            }
        }

        #endregion




        /// <summary>セル分割有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanSplitColumn(object parameter)
        {
            // Same gating as the other table predicates. Split has no extra precondition here
            // beyond the table check in OnSplitColumn.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>セル分割</summary>
        private static void OnSplitColumn()
        {
            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            // Splitting needs only the table check, with no dialog, reason code or confirmation
            // before SplitColum runs.
            if (!sentenceEditViewModel.BrowserControl.CheckRowCol())
            {
                MessageManager.Warning(Resources.MessageWarningNotSelectedTable);
                return;
            }

            sentenceEditViewModel.BrowserControl.SplitColum();
        }

        #endregion

        #region 枠の操作

        /// <summary>枠挿入有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanInsertFrame(object parameter)
        {
            // This predicate does not require IsDocumentCompleated. OnInsertFrame checks that
            // itself and warns instead of disabling the command.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>枠挿入</summary>
        private static void OnInsertFrame()
        {
            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            UndoRedoDaisyEditBrowser browser = sentenceEditViewModel.BrowserControl;
            // A missing view model or browser, or a document that has not finished loading, gets
            // the same insert-frame warning as the other refusals below.
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null || !sentenceEditViewModel.BrowserControl.IsDocumentCompleated)
            {
                MessageManager.Warning(Resources.MessageWarningInsertBox);
                return;
            }
            // The selection's figure type decides the insertion path. An empty string takes the
            // plain path, and any other value goes through SetFrameRange.
            string frameType = sentenceEditViewModel.BrowserControl.GetSelectedFigureType();

            // This is a substring test, so any figure type whose string contains box, table or hr
            // is refused.
            if (frameType.Contains("box") || frameType.Contains("table") || frameType.Contains("hr"))
            {
                // 枠内で枠の挿入は禁止
                MessageManager.Warning(Resources.MessageWarningInsertBox);
                return;
            }
            if (browser.IsHeaderInSelection)
            {
                // 見出しを範囲選択して、枠挿入を行うと、見出しの解除は難しいので禁止する
                MessageManager.Warning(Resources.MessageWarningInsertBox);
                return;
            }
            if (!browser.IsAllItemization)
            {
                // リストの内部で枠挿入すると構造化がめちゃくちゃになるので、禁止する
                MessageManager.Warning(Resources.MessageWarningInsertBox);
                return;
            }

            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;

            // A new frame starts with its margin unit set to em. The other Box fields keep their
            // defaults.
            DaisyEditBrowser.Box box = new DaisyEditBrowser.Box();
            box.MarginUnit = "em";
            // With no figure selected, the frame is anchored at the selected phrase's TextID, or
            // at an empty ID when no phrase is selected.
            if (frameType.Equals(string.Empty))
            {
                if (phrase.SelectedItem == null)
                {
                    sentenceEditViewModel.BrowserControl.InsertBox(string.Empty, box);
                    return;
                }
                sentenceEditViewModel.BrowserControl.InsertBox(phrase.SelectedItem.TextID, box);
            }
            else
            {
                // SetFrameRange supplies the anchor ID for a figure selection. A null ID is
                // refused, and so is the literal "curret" when the figure type contains img.
                string textId = browser.SetFrameRange();
                if (textId == null || (textId.Equals("curret") && frameType.Contains("img")))
                {
                    MessageManager.Warning(Resources.MessageWarningInsertBox);
                    return;
                }

                sentenceEditViewModel.BrowserControl.InsertBox(textId, box);
            }
        }

        /// <summary>枠編集有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanSetFrame(object parameter)
        {
            // Same gating as the other frame predicates. Whether a frame is actually selected is
            // checked only in OnSetFrame through GetBox.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>枠編集</summary>
        private static void OnSetFrame()
        {
            // The cursor is saved before the try block, so the finally block restores it on the
            // missing-box return, on dialog cancel and on any exception.
            Cursor saveCorsol = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
                // GetBox returns the box at the selection, or null when there is none, which ends
                // the command with a warning.
                DaisyEditBrowser.Box box = sentenceEditViewModel.BrowserControl.GetBox();
                if (box == null)
                {
                    // 選択した枠が無い場合、エラー
                    MessageManager.Warning(Resources.MessageWarningNotSelectedBox);
                    return;
                }

                SetFrameViewModel dialogContext = new SetFrameViewModel();
                // The line style goes to the dialog as the int value of the enum and comes back
                // through the reverse cast to FrameLineAttrEnum.
                dialogContext.LineType = (int)box.BoxLineStyle;
                dialogContext.LineThick = box.BoxLineWidth;

                string rStr = string.Empty;
                string gStr = string.Empty;
                string bStr = string.Empty;
                // Parses the rgb form written back below. For example, "rgb(12,34,56)" becomes the
                // remainder "12,34,56)", which yields R "12", G "34" and B "56". Each channel
                // string stays empty when its delimiter is not found.
                if (!string.IsNullOrEmpty(box.BoxLineColor))
                {
                    int ips = -1;
                    ips = box.BoxLineColor.IndexOf("(", 0);
                    if (ips != -1)
                    {
                        string colorstr = box.BoxLineColor.Substring(ips + 1, box.BoxLineColor.Length - ips - 1);
                        ips = colorstr.IndexOf(",", 0);
                        if (ips != -1)
                        {
                            rStr = colorstr.Substring(0, ips);
                            colorstr = colorstr.Substring(ips + 1, colorstr.Length - ips - 1);
                            ips = colorstr.IndexOf(",", 0);
                            if (ips != -1)
                            {
                                gStr = colorstr.Substring(0, ips);
                                colorstr = colorstr.Substring(ips + 1, colorstr.Length - ips - 1);
                                ips = colorstr.IndexOf(")", 0);
                                if (ips != -1)
                                {
                                    bStr = colorstr.Substring(0, ips);
                                }
                            }
                        }
                    }
                    // Alpha is fixed at 255, and the three channels are parsed from the strings
                    // cut out above, so BoxLineColor is expected to hold three comma-separated
                    // byte values inside parentheses.
                    System.Windows.Media.Color color = new System.Windows.Media.Color();
                    color.A = byte.Parse("255");
                    color.R = byte.Parse(rStr);
                    color.G = byte.Parse(gStr);
                    color.B = byte.Parse(bStr);

                    dialogContext.FrameBorderColor = color;
                }

                // 回転設定
                dialogContext.SelectedRotateType = box.Float;

                // 余白設定
                if (box.MarginTop == box.MarginRight
                    && box.MarginTop == box.MarginBottom
                    && box.MarginTop == box.MarginLeft)
                {
                    // 表示側では、まとめて設定で表示
                    dialogContext.IsMarginCustom = false;
                    // When all four margins are equal, the dialog shows one shared value
                    // (box.Margin) instead of the per-side fields.
                    dialogContext.Margin = box.Margin;
                }
                else
                {
                    // When the margins differ, custom mode is used and each side is copied into
                    // its own field.
                    dialogContext.IsMarginCustom = true;
                    dialogContext.MarginUp = box.MarginTop;
                    dialogContext.MarginRight = box.MarginRight;
                    dialogContext.MarginDown = box.MarginBottom;
                    dialogContext.MarginLeft = box.MarginLeft;
                }

                // Only a px unit, in any letter case, counts as pixels. Every other unit string is
                // shown as non-pixel.
                if (box.MarginUnit.Equals("px", StringComparison.OrdinalIgnoreCase))
                {
                    dialogContext.IsMarginPixel = true;
                }
                else
                {
                    dialogContext.IsMarginPixel = false;
                }

                // 余白設定
                if (box.BoxPaddingTop == box.BoxPaddingRight
                    && box.BoxPaddingTop == box.BoxPaddingBottom
                    && box.BoxPaddingTop == box.BoxPaddingLeft)
                {
                    // 表示側では、まとめて設定で表示
                    dialogContext.IsPaddingCustom = false;
                    // Padding follows the same rule as margins: four equal sides show the shared
                    // BoxPadding value.
                    dialogContext.Padding = box.BoxPadding;
                }
                else
                {
                    // Unequal padding sides switch the dialog to per-side custom values.
                    dialogContext.IsPaddingCustom = true;
                    dialogContext.PaddingUp = box.BoxPaddingTop;
                    dialogContext.PaddingRight = box.BoxPaddingRight;
                    dialogContext.PaddingDown = box.BoxPaddingBottom;
                    dialogContext.PaddingLeft = box.BoxPaddingLeft;
                }

                // As with margins, only px (case-insensitive) marks the padding as pixels.
                if (box.BoxPaddingUnit.Equals("px", StringComparison.OrdinalIgnoreCase))
                {
                    dialogContext.IsPaddingPixel = true;
                }
                else
                {
                    dialogContext.IsPaddingPixel = false;
                }

                // The dialog is told the browser's writing direction. Vertical mode is the only
                // case that sets IsVertical.
                if (sentenceEditViewModel.BrowserControl.WritingMode == WriteingModeEnum.Vertical)
                {
                    dialogContext.IsVertical = true;
                }
                else
                {
                    dialogContext.IsVertical = false;
                }
                // The dialog edits dialogContext in place, and only a true DialogResult applies
                // the changes.
                CallWindowCommands.CallSetFrameCommand.Execute(dialogContext);

                if (dialogContext.DialogResult.HasValue)
                {
                    if (dialogContext.DialogResult.Value)
                    {
                        // The box is read again after the dialog closes and copied into a new Box
                        // through Set. Properties the dialog does not touch keep their current
                        // values.
                        UndoRedoDaisyEditBrowser browser = sentenceEditViewModel.BrowserControl;
                        DaisyEditBrowser.Box withenBox = new DaisyEditBrowser.Box();
                        withenBox.Set(browser.GetBox());
                        withenBox.Float = dialogContext.SelectedRotateType;

                        withenBox.BoxLineStyle = (FrameLineAttrEnum)dialogContext.LineType;
                        withenBox.BoxLineWidth = dialogContext.LineThick;

                        System.Windows.Media.Color selectColor = new System.Windows.Media.Color();
                        selectColor = dialogContext.FrameBorderColor;
                        // The color is written back as "rgb(R,G,B)", the form parsed on the way
                        // in. Alpha is dropped.
                        withenBox.BoxLineColor = "rgb(" + selectColor.R.ToString() + "," + selectColor.G.ToString() + "," + selectColor.B.ToString() + ")";

                        // 余白設定
                        if (dialogContext.IsPaddingCustom)
                        {
                            // In custom mode the shared BoxPadding is zeroed, so only one
                            // representation, per-side or shared, holds values.
                            withenBox.BoxPaddingTop = dialogContext.PaddingUp;
                            withenBox.BoxPaddingRight = dialogContext.PaddingRight;
                            withenBox.BoxPaddingBottom = dialogContext.PaddingDown;
                            withenBox.BoxPaddingLeft = dialogContext.PaddingLeft;
                            withenBox.BoxPadding = 0.0;
                        }
                        else
                        {
                            // In uniform mode the per-side padding is zeroed and only the shared
                            // value is kept.
                            withenBox.BoxPadding = dialogContext.Padding;
                            withenBox.BoxPaddingTop = 0.0;
                            withenBox.BoxPaddingRight = 0.0;
                            withenBox.BoxPaddingBottom = 0.0;
                            withenBox.BoxPaddingLeft = 0.0;
                        }
                        // The padding unit is normalized to px or em. Any other unit read from the
                        // box is not kept.
                        if (dialogContext.IsPaddingPixel)
                        {
                            withenBox.BoxPaddingUnit = "px";
                        }
                        else
                        {
                            withenBox.BoxPaddingUnit = "em";
                        }

                        // 余白設定
                        if (dialogContext.IsMarginCustom)
                        {
                            // Margins follow the padding rule: per-side values in custom mode with
                            // the shared Margin zeroed.
                            withenBox.MarginTop = dialogContext.MarginUp;
                            withenBox.MarginRight = dialogContext.MarginRight;
                            withenBox.MarginBottom = dialogContext.MarginDown;
                            withenBox.MarginLeft = dialogContext.MarginLeft;
                            withenBox.Margin = 0.0;
                        }
                        else
                        {
                            // In uniform mode the shared Margin is set and the four sides are
                            // reset to 0.0.
                            withenBox.Margin = dialogContext.Margin;
                            withenBox.MarginTop = 0.0;
                            withenBox.MarginRight = 0.0;
                            withenBox.MarginBottom = 0.0;
                            withenBox.MarginLeft = 0.0;
                        }
                        // The margin unit is likewise set to px or em.
                        if (dialogContext.IsMarginPixel)
                        {
                            withenBox.MarginUnit = "px";
                        }
                        else
                        {
                            withenBox.MarginUnit = "em";
                        }

                        // EditBox receives the fully rebuilt box, including unchanged fields
                        // copied through Set.
                        sentenceEditViewModel.BrowserControl.EditBox(withenBox);
                    }
                }
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = saveCorsol;
            }
        }

        /// <summary>枠解除有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanRemoveFrame(object parameter)
        {
            // Same gating as the other frame predicates. Whether a box is selected is checked only
            // in OnRemoveFrame.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;
            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>枠解除</summary>
        private static void OnRemoveFrame()
        {
            // Unlike the row and column deletions, the commit lock here is lowered in the finally
            // block, together with the cursor restore.
            Cursor saveCorsol = WindowStateManager.MainWindow.Cursor;
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;
                SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
                DaisyEditBrowser.Box box = sentenceEditViewModel.BrowserControl.GetBox();
                if (box == null)
                {
                    // 選択した枠が無い場合、エラー
                    MessageManager.Warning(Resources.MessageWarningNotSelectedBox);
                    return;
                }

                RemoveFrameViewModel dialogContext = new RemoveFrameViewModel();
                // IsFrameOnly is preset to true, and the value the user leaves in the dialog is
                // passed straight to DeleteBox.
                dialogContext.IsFrameOnly = true;
                CallWindowCommands.CallRemoveFrameCommand.Execute(dialogContext);

                if (dialogContext.DialogResult.HasValue)
                {
                    if (dialogContext.DialogResult.Value)
                    {
                        sentenceEditViewModel.BrowserControl.DeleteBox(dialogContext.IsFrameOnly);
                    }
                }
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                WindowStateManager.MainWindow.Cursor = saveCorsol;
            }
        }


        #endregion

        #region 水平線の操作

        /// <summary>水平線挿入有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanInsertSeparator(object parameter)
        {
            // This is the only predicate here that also requires IsDocumentCompleated, so the
            // command stays disabled until the document has finished loading.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;
            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null || !sentenceEditViewModel.BrowserControl.IsDocumentCompleated)
            {
                return false;
            }

            return true;
        }


        /// <summary>水平線挿入</summary>
        private static void OnInsertSeparator()
        {
            // CheckAddElement gates line insertion, and a refusal shows the insert-line warning
            // without inserting anything.
            if (!WindowStateManager.SentenceEditViewModel.BrowserControl.CheckAddElement)
            {
                MessageManager.Warning(Resources.MessageWarningInsertLine);
                return;
            }

            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            DaisyEditBrowser.Line line = new DaisyEditBrowser.Line();
            // The line is anchored like a plain frame insert: at the selected phrase's TextID, or
            // at an empty ID when no phrase is selected.
            if (phrase.SelectedItem == null)
            {
                WindowStateManager.SentenceEditViewModel.BrowserControl.InsertLine(string.Empty, line);
            }
            else
            {
                WindowStateManager.SentenceEditViewModel.BrowserControl.InsertLine(phrase.SelectedItem.TextID, line);
            }
        }

        /// <summary>水平線解除有効判定</summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可能かどうか</returns>
        private static bool CanRemoveSeparator(object parameter)
        {
            // Uses the same gating as the other predicates and does not require the document to
            // have finished loading.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel PhraseControlContext = WindowStateManager.PhraseViewModel;

            if (PhraseControlContext == null)
            {
                return false;
            }

            if (PhraseControlContext.SelectedItem != null)
            {
                if (PhraseControlContext.SelectedItem.Type == PhraseTypes.Section)
                {
                    return false;
                }
            }

            SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
            if (sentenceEditViewModel == null || sentenceEditViewModel.BrowserControl == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
