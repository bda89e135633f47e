/*
 * Exposes the PDF viewer's commands as lazily created static command objects, each pairing an
 * execute handler with a can-execute check, and implements those handlers against view models
 * fetched from WindowStateManager. Shared viewer state lives there, chiefly
 * PdfViewerViewModel.PdfManager (file path, page number, area list, order-select mode), the
 * file-view view model that wraps the page control, the ribbon view model and the import area
 * list. Opening a PDF first finishes the previous one, which saves its areas to an .xml file
 * beside the PDF. Opening then restores areas, rotation and layout from that file. Import extracts
 * checked areas as HTML into a temp folder, pastes or converts the HTML into sections, and pushes
 * undo records.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;

using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.Serialization;

using AvsDotNetGuiCtl;

using Infragistics.Controls.Charts;

using WindowsForms = System.Windows.Forms;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.PDFViewer;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;
using Velvevio.Renlevan.Authoring.Commons;
using Infragistics.Windows.Ribbon;
using Microsoft.VisualBasic;
using System.Security.AccessControl;
using Velvevio.Renlevan.Authoring.Commons.Types;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// PDFViewer用コマンド群
    /// </summary>
    public static class PDFViewerCommands
    {
        #region パブリック プロパティ

        /// <summary>
        /// Window切替(DIABLE)コマンド
        /// </summary>
        public static BaseCommand WindowSwitchCommand
        {
            get
            {
                // Created on first read and cached in windowSwitchCommand, so every binding shares
                // one instance. The same null-coalescing pattern is repeated for most commands
                // below.
                return windowSwitchCommand ?? (windowSwitchCommand = new PlayStopBaseCommand(OnWindowSwitch, CanWindowSwitch));
            }
        }

        /// <summary>
        /// PdfViewerDialog表示コマンド
        /// </summary>
        public static BaseCommand StartPdfViewerCommand
        {
            get
            {
                // The handler brings an existing viewer window forward and creates one only when
                // none is found. The can-execute check requires edit mode and the option check
                // only while the viewer is closed.
                return startPdfViewerCommand ?? (startPdfViewerCommand = new PlayStopBaseCommand(OnStartPdfViewer, CanStartPdfViewer));
            }
        }

        /// <summary>
        /// Pdf管理ダイアログ表示コマンド
        /// </summary>
        public static BaseCommand OpenPdfManegeDialogCommand
        {
            get
            {
                // Disabled while the order-setting dialog keeps the manager in order-select mode,
                // like most layout and navigation commands here.
                return openPdfManageDialogCommand ?? (openPdfManageDialogCommand = new PlayStopBaseCommand(OnOpenPdfManageDialog, CanOpenPdfManageDialog));
            }
        }

        /// <summary>
        /// PDFオープン(ダイアログ)コマンド
        /// </summary>
        public static BaseCommand OpenNewPdfDialogCommand
        {
            get
            {
                return openNewPdfDialogCommand ?? (openNewPdfDialogCommand = new PlayStopBaseCommand(OnOpenNewPdfDialog, CanOpenNewPdfDialog));
            }
        }

        /// <summary>
        /// PDFオープンコマンド
        /// </summary>
        public static BaseCommand OpenNewPdfCommand
        {
            get
            {
                // The handler takes no parameter. It reads the chosen file path and comment from
                // the open-new dialog view model, so that dialog must have filled them before this
                // runs.
                return openNewPdfCommand ?? (openNewPdfCommand = new PlayStopBaseCommand(OnOpenNewPdf, CanOpenNewPdf));
            }
        }

        /// <summary>
        /// PDFオープンコマンド( pdfファイル名指定 )
        /// </summary>
        public static BaseCommandGenericArg<string> OpenPdfCommand
        {
            get
            {
                // The argument is a file name in the project's PDF folder. A full path also works
                // because Path.Combine returns a rooted second argument unchanged, and
                // OnOpenNewPdf relies on that.
                return openPdfCommand ?? (openPdfCommand = new BaseCommandGenericArg<string>(OnOpenPdf, CanOpenPdf));
            }
        }

        /// <summary>
        /// PDF編集情報保存コマンド
        /// </summary>
        public static BaseCommand SavePdfEditInfoCommand
        {
            get
            {
                // Writes the current areas, comment, page rotation and ribbon layout flags to the
                // .xml file that sits beside the open PDF.
                return savePdfEditInfoCommand ?? (savePdfEditInfoCommand = new PlayStopBaseCommand(OnSavePdfEditInfo, CanSavePdfEditInfo));
            }
        }

        /// <summary>
        /// PDFファイル編集完了コマンド
        /// </summary>
        public static BaseCommand FinishPdfEditCommand
        {
            get
            {
                // Finishing saves the edit info, closes the document and clears the manager's path
                // and areas. Opening another PDF and closing the viewer both call it first.
                return finishPdfEditCommand ?? (finishPdfEditCommand = new PlayStopBaseCommand(OnFinishPdfEdit, CanFinishPdfEdit));
            }
        }

        /// <summary>
        /// Viewerダイアログ終了コマンド
        /// </summary>
        public static BaseCommand CloseViewerDialogCommand
        {
            get
            {
                return closeViewerDialogCommand ?? (closeViewerDialogCommand = new PlayStopBaseCommand(OnCloseViewerDialog, CanCloseViewerDialog));
            }
        }

        /// <summary>
        /// Pdf削除コマンド
        /// </summary>
        public static BaseCommandGenericArg<string> RemovePdfCommand
        {
            get
            {
                // The argument is a file name in the project's PDF folder. The PDF and the .xml
                // file with the same base name are both deleted.
                return removePdfCommand ?? (removePdfCommand = new BaseCommandGenericArg<string>(OnRemovePdf, CanRemovePdf));
            }
        }

        /// <summary>
        /// 順序設定ダイアログを開くコマンド
        /// </summary>
        public static BaseCommand OpenOrderSettingDialogCommand
        {
            get
            {
                // Opening the order dialog sets order-select mode, which disables most other
                // viewer commands until OnSetOrderSetting clears it.
                return openOrderSettingDialogCommand ?? (openOrderSettingDialogCommand = new PlayStopBaseCommand(OnOpenOrderSettingDialog, CanOpenOrderSettingDialog));
            }
        }

        /// <summary>
        /// インポート管理ダイアログを開くコマンド
        /// </summary>
        public static BaseCommand OpenImportManageDialogCommand
        {
            get
            {
                return openImportManageDialogCommand ?? (openImportManageDialogCommand = new PlayStopBaseCommand(OnOpenImportManageDialog, CanOpenImportManageDialog));
            }
        }

        /// <summary>
        /// 順序設定し直し
        /// </summary>
        public static BaseCommand CancelOrderSettingCommand
        {
            get
            {
                return cancelOrderSettingCommand ?? (cancelOrderSettingCommand = new PlayStopBaseCommand(OnCancelOrderSetting, CanCancelOrderSetting));
            }
        }

        /// <summary>
        /// 順序決定
        /// </summary>
        public static BaseCommand SetOrderSettingCommand
        {
            get
            {
                // Enabled only when every area has a temporary order number. Confirming makes the
                // temporary order final and leaves order-select mode.
                return setOrderSettingCommand ?? (setOrderSettingCommand = new PlayStopBaseCommand(OnSetOrderSetting, CanSetOrderSetting));
            }
        }

        /// <summary>
        /// エリアの削除コマンド(図Area右クリックメニュー)
        /// </summary>
        public static BaseCommand RemoveSelectAreaFromImageCommand
        {
            get
            {
                // The image-side and list-side removal commands share OnRemoveSelectArea and
                // differ only in their can-execute checks. The image variant is always enabled,
                // while the list variant needs a right-clicked area and no order or link mode.
                return removeSelectAreaFromImageCommand ?? (removeSelectAreaFromImageCommand = new PlayStopBaseCommand(OnRemoveSelectArea, CanRemoveSelectAreaFromImage));
            }
        }

        /// <summary>
        /// エリアの削除コマンド(リストArea右クリックメニュー)
        /// </summary>
        public static BaseCommand RemoveSelectAreaFromListCommand
        {
            get
            {
                return removeSelectAreaFromListCommand ?? (removeSelectAreaFromListCommand = new PlayStopBaseCommand(OnRemoveSelectArea, CanRemoveSelectAreaFromList));
            }
        }

        /// <summary>
        /// 選択エリアのタイプ(見出し、本文、図)を変更するコマンド(図Area右クリックメニュー）
        /// </summary>
        public static BaseCommandGenericArg<string> SetAreaTypeFromImageCommand
        { 
            get
            {
                // The argument is "text", "heading" or "image". Any other string falls back to the
                // text type in OnSetAreaType.
                return setAreaTypeFromImageCommand ?? (setAreaTypeFromImageCommand = new PlayStopBaseCommandGenericArg<string>(OnSetAreaType, CanSetAreaTypeFromImage));
            }
        }

        /// <summary>
        /// 選択エリアのタイプ(見出し、本文、図)を変更するコマンド(リストArea右クリックメニュー）
        /// </summary>
        public static BaseCommandGenericArg<string> SetAreaTypeFromListCommand
        {
            get
            {
                return setAreaTypeFromListCommand ?? (setAreaTypeFromListCommand = new PlayStopBaseCommandGenericArg<string>(OnSetAreaType, CanSetAreaTypeFromList));
            }
        }

        /// <summary>
        /// AreaとPointの当たり判定チェック用（インポート用ではない）
        /// </summary>
        public static BaseCommand CheckPointInAreaCommand
        {
            get
            {
                // No execute handler is given, and the can-execute check always returns true.
                return checkPointInAreaCommand ?? (checkPointInAreaCommand = new PlayStopBaseCommand(null, CanCheckPointInArea));
            }
        }

        /// <summary>
        /// PDF取込みコマンド
        /// </summary>
        public static BaseCommand ImportPdfDataCommand
        {
            get
            {
                if (null == importPdfDataCommand)
                {
                    // Marked as an undo/redo command. The handler pushes a section-insert
                    // operation and a file operation onto the undo stack through
                    // SetUndoBuferPdfImport.
                    importPdfDataCommand = new PlayStopBaseCommand(OnImportPdfData, CanImportPdfData);
                    importPdfDataCommand.IsUndoRedoMode = true;
                }

                return importPdfDataCommand;
            }
        }

        /// <summary>
        /// 別枠表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommandGenericArg<string> CoverAnotherCommand
        {
            get
            {
                // The argument is a bool string. An empty string is treated as true, which makes
                // the handler run its link-release check in two-column layout.
                return coverAnotherCommand ?? (coverAnotherCommand = new PlayStopBaseCommandGenericArg<string>(OnCoverAnother, CanCoverAnother));
            }
        }

        /// <summary>
        /// ２ページ見開き表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommand DoublePageCommand
        {
            get
            {
                // Toggles between one-page and two-page layouts by shifting the layout enum value
                // by two, and rebuilds or removes link number frames to match.
                return doublePageCommand ?? (doublePageCommand = new PlayStopBaseCommand(OnDoublePage, CanDoublePage));
            }
        }

        /// <summary>
        /// 右開き表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommandGenericArg<string> RightViewCommand
        {
            get
            {
                return rightViewCommand ?? (rightViewCommand = new PlayStopBaseCommandGenericArg<string>(OnRightView, CanRightView));
            }
        }

        /// <summary>
        /// ページ前頁表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommand MovePdfPrevPageCommand
        {
            get
            {
                // Disabled on page 1 and during order selection. The handler saves the current
                // page's areas before it moves.
                return movePdfPrevPageCommand ?? (movePdfPrevPageCommand = new PlayStopBaseCommand(OnMovePdfPrevPage, CanMovePdfPrevPage));
            }
        }

        /// <summary>
        /// ページ次頁表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommand MovePdfNextPageCommand
        {
            get
            {
                return movePdfNextPageCommand ?? (movePdfNextPageCommand = new PlayStopBaseCommand(OnMovePdfNextPage, CanMovePdfNextPage));
            }
        }

        /// <summary>
        /// 拡大表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommand ExpandImageCommand
        {
            get
            {
                // Enabled only when the file view model reports that expanding is possible. The
                // handler caps the zoom at 500.
                return expandImageCommand ?? (expandImageCommand = new PlayStopBaseCommand(OnExpandImage, CanExpandImage));
            }
        }

        /// <summary>
        ///  縮小表示コマンド(リボン出力)
        /// </summary>
        public static BaseCommand ReduceImageCommand
        {
            get
            {
                return reduceImageCommand ?? (reduceImageCommand = new PlayStopBaseCommand(OnReduceImage, CanReduceImage));
            }
        }

        /// <summary>
        /// 表示領域Typeを変える
        /// </summary>
        public static BaseCommandGenericArg<object> ChangeAreaTypeCommand
        {
            get
            {
                // The argument is a type string passed to the ribbon view model. With null, the
                // ribbon's current type is used to recolour the default frame property.
                return changeAreaTypeCommand ?? (changeAreaTypeCommand = new BaseCommandGenericArg<object>(OnChangeAreaType, CanChangeAreaType));
            }
        }

        /// <summary>
        /// 表示領域Shapeを変える
        /// </summary>
        public static BaseCommandGenericArg<object> ChangeAreaShapeCommand
        {
            get
            {
                return changeAreaShapeCommand ?? (changeAreaShapeCommand = new BaseCommandGenericArg<object>(OnChangeAreaShape, CanChangeAreaShape));
            }
        }

        /// <summary>
        /// 表示領域の選択
        /// </summary>
        public static BaseCommandGenericArg<object> ChangeAreaSelectCommand
        {
            get
            {
                // Switches the page control into input-rectangle selection when the ribbon's shape
                // becomes Select, then reapplies the type colour.
                return changeAreaSelectCommand ?? (changeAreaSelectCommand = new BaseCommandGenericArg<object>(OnAreaSelect, CanAreaSelect));
            }
        }

        /// <summary>
        ///  図調整枠ＯＮ/ＯＦＦ
        /// </summary>
        public static BaseCommand DispFrameCommand
        {
            get
            {
                // Toggles bit 1 of the page control's CtrlStyle and mirrors the new state into the
                // ribbon checkbox.
                return dispFrameCommand ?? (dispFrameCommand = new PlayStopBaseCommand(OnDispFrame, CanDispFrame));
            }
        }

        /// <summary>
        /// Window位置を初日期値に戻すコマンド
        /// </summary>
        public static BaseCommand WindowDefaultCommand
        {
            get
            {
                if (windowDefaultCommand == null)
                {
                    // Delegates straight to the window-state manager's default-layout routine and
                    // has no can-execute check.
                    windowDefaultCommand = new BaseCommand(Velvevio.Renlevan.Authoring.Commons.WindowStateManager.SetDefaultPDFViewerEDockLayout, null);
                }
                return windowDefaultCommand;
            }
        }

        /// <summary>
        /// 黄色蛍光
        /// </summary>
        public static BaseCommand HilightCommand
        {
            get
            {
                // On or off is decided by the ribbon's IsHilight flag, not by a parameter. In
                // two-page view the facing page is highlighted as well.
                return hilightCommand ?? (hilightCommand = new PlayStopBaseCommand(OnHilight, CanHilight));
            }
        }

        /// <summary>
        /// 選択中のエリア削除
        /// </summary>
        public static BaseCommand SelectAreaRemoveCommand
        {
            get
            {
                if (selectAreaRemoveCommand == null)
                {
                    // Removes the area behind the page control's active object after confirmation.
                    // This differs from the right-click removal, which uses the manager's
                    // right-clicked area.
                    selectAreaRemoveCommand       = new BaseCommand(OnSelectAreaRemoveCommand, CanSelectAreaRemoveCommand);
                }
                return selectAreaRemoveCommand;
            }
        }

        /// <summary>
        /// リンク設定
        /// </summary>
        public static BaseCommand LinkSettingCommand
        {
            get
            {
                if (linkSettingCommand == null)
                {
                    linkSettingCommand   = new BaseCommand(OnLinkSettingCommand, CanLinkSettingCommand);
                }
                return linkSettingCommand;
            }
        }

        /// <summary>
        /// リンク解除
        /// </summary>
        public static BaseCommand LinkReleaseCommand
        {
            get
            {
                if (linkReleaseCommand == null)
                {
                    linkReleaseCommand   = new BaseCommand(OnLinkReleaseCommand, CanLinkReleaseCommand);
                }
                return linkReleaseCommand;
            }
        }

        /// <summary>
        /// 選択種別変更（タイプ）
        /// </summary>
        public static BaseCommandGenericArg<object> ChangeAreaCommand
        {
            get
            {
                // The argument must be a boxed PdfAreaTypeEnum, and it is applied to the file
                // view's active object.
                return changeAreaCommand ?? (changeAreaCommand = new BaseCommandGenericArg<object>(OnChangeArea, CanChangeArea));
            }
        }

        /// <summary>
        /// 文字部分黄色蛍光
        /// </summary>
        public static BaseCommand TextHilightCommand
        {
            get
            {
                if (textHilightCommand == null)
                {
                    // Flips the ribbon highlight checkbox and then runs HilightCommand, so
                    // keyboard or menu use mirrors a checkbox click.
                    textHilightCommand  = new BaseCommand(OnTextHilight, CanTextHilight);
                }
                return textHilightCommand;
            }
        }

        /// <summary>
        /// 倍率変更
        /// </summary>
        public static BaseCommand ChangeZoomRationCommand
        {
            get
            {
                if (changeZoomRationCommand == null)
                {
                    // Applies the zoom value held in the status bar. It is the reverse direction
                    // of expand and reduce, which write the control's zoom into the status bar.
                    changeZoomRationCommand = new BaseCommand(OnChangeZoomRation, CanChangeZoomRation);
                }
                return changeZoomRationCommand;
            }
        }

        /// <summary>
        /// 方向変更
        /// </summary>
        public static BaseCommandGenericArg<object> ChangeRotateCommand
        {
            get
            {
                changeRotateCommand = new BaseCommandGenericArg<object>(OnChangeRotate, CanChangeRotate);
                return changeRotateCommand;
            }
        }

        /// <summary>
        /// 文字起こし
        /// </summary>
        public static BaseCommand TextConfirmCommand
        {
            get
            {
                if (null == textConfirmCommand)
                {
                    // Also marked as an undo/redo command, like import. Enabled only for a heading
                    // or text area under the active object.
                    textConfirmCommand = new PlayStopBaseCommand(OnTextConfirmCommand, CanTextConfirmCommand);
                    textConfirmCommand.IsUndoRedoMode = true;
                }
                return textConfirmCommand;
            }
        }

        /// <summary>
        /// 全てのエリアにチェック状態にする
        /// </summary>
        public static BaseCommand AllAreaCheckONCommand
        {
            get
            {
                if (allAreaCheckONCommand == null)
                {
                    // The check-on and check-off commands touch only the areas of the manager's
                    // current page, not every page of the PDF.
                    allAreaCheckONCommand = new BaseCommand(OnAllAreaCheckONCommand, CanAllAreaCheckONCommand);
                }
                return allAreaCheckONCommand;
            }
        }

        /// <summary>
        /// 全てのエリアにチェック解除
        /// </summary>
        public static BaseCommand AllAreaCheckOFFCommand
        {
            get
            {
                if (allAreaCheckOFFCommand == null)
                {
                    allAreaCheckOFFCommand = new BaseCommand(OnAllAreaCheckOFFCommand, CanAllAreaCheckOFFCommand);
                }
                return allAreaCheckOFFCommand;
            }
        }

        /// <summary>
        /// 全てのエリアを削除する
        /// </summary>
        public static BaseCommand AllAreaDeleteCommand
        {
            get
            {
                if (allAreaDeleteCommand == null)
                {
                    // Asks for confirmation and then lets the file view model delete every area.
                    allAreaDeleteCommand = new BaseCommand(OnAllAreaDeleteCommand, CanAllAreaDeleteCommand);
                }
                return allAreaDeleteCommand;
            }
        }
        #endregion

        #region [共通部   PDF有無チェック]
        /// <summary>
        /// PDFが開かれているか
        /// </summary>
        /// <returns></returns>
        public static bool IsPdfOpened()
        {
            // A PDF counts as open when the viewer view model and its manager exist and the
            // manager holds a non-empty file path. OnFinishPdfEdit clears that path, so after
            // finishing this returns false.
            PdfViewerViewModel pdfViewerViewModel = Velvevio.Renlevan.Authoring.Commons.WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if ((pdfViewerViewModel.PdfManager != null) && !String.IsNullOrEmpty(pdfViewerViewModel.PdfManager.PdfFilePath))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region [共通部   PDFViewerボタンEnable/Disable]
        /// <summary>
        /// PDFViewerボタンEnable/Disable
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可/使用不可</returns>
        public static bool CanStartPdfViewer(object parameter)
        {
            // PDFViewer表示中？
            if (!CanCommand.IsPDFViewerOpen())
            {
                // 編集モードか？
                if (!CanCommand.IsEditMode())
                {
                    return false;
                }

                // The edit-mode and option checks apply only while the viewer is closed. An open
                // viewer can always be brought forward by this command.
                if (!NRActivation.CanOptionStart())
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region ファイルドロップ可能状態
        public static bool CanDropFile()
        {
            PdfViewerViewModel pdfViewerViewModel = Velvevio.Renlevan.Authoring.Commons.WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                // Drops are refused while the order dialog holds the manager in order-select mode.
                // With no viewer view model at all the answer is true.
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region[共通部　Window切替]
        /// <summary>
        /// Window切替可否
        /// </summary>
        /// <param name="patameter"></param>
        /// <returns></returns>
        private static bool CanWindowSwitch(object patameter)
        {
            PdfViewerViewModel pdfViewerViewModel = Velvevio.Renlevan.Authoring.Commons.WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                // This order-select guard repeats in most can-execute checks below.
                // OnOpenOrderSettingDialog sets the flag and OnSetOrderSetting clears it, and in
                // between the window, layout, page and shape commands are disabled.
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Window切替処理
        /// </summary>
        private static void OnWindowSwitch()
        {
            Window mainWindow = WindowStateManager.MainWindow;
            // Only owned windows of the main window are searched. Each BaseDialog named
            // "PDFViewer" is minimized, and other owned dialogs are left as they are.
            foreach (Window o in mainWindow.OwnedWindows)
            {
                if (o is BaseDialog)
                {
                    if (((BaseDialog)o).Name.Equals("PDFViewer"))
                    {
                        ((BaseDialog)o).WindowState = WindowState.Minimized;
                    }
                }
            }
        }
        #endregion

        #region[共通部　PDFViewer起動]
        /// <summary>
        /// PDFViewer起動
        /// </summary>
        private static void OnStartPdfViewer()
        {
            bool isOpen = false;
            // PDFViewerが起動されていた場合は、
            // 起動されたままにする

            foreach (Window win in Application.Current.Windows)
            {
                // All application windows are searched, not only those owned by the main window.
                // The exact type must be PdfViewerDialog and the name "PDFViewer"; a match is
                // restored if minimized and then activated.
                if (win.GetType() == typeof(PdfViewerDialog))
                {
                    if (((PdfViewerDialog)win).Name.Equals("PDFViewer"))
                    {
                        if (((PdfViewerDialog)win).WindowState == WindowState.Minimized)
                        {
                            ((PdfViewerDialog)win).WindowState = WindowState.Normal;
                        }
                        ((PdfViewerDialog)win).Activate();
                        isOpen = true;
                        // Stops at the first matching viewer, so at most one window is activated.
                        break;
                    }
                }
            }

            if (!isOpen)
            {
                // A new viewer is created through the window command only when none was found. The
                // view model is read after that call and flagged as having the viewer window open.
                CallWindowCommands.CallPdfViewerCommand.ExecuteWithCan(null);
                Velvevio.Renlevan.Authoring.Commons.WindowStateManager.PdfViewerViewModel.IsOpenPDFViewerWindow = true;
            }
        }
        #endregion

        #region[共通部   Pdf管理ダイアログを開くコマンド]
        private static bool CanOpenPdfManageDialog(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = Velvevio.Renlevan.Authoring.Commons.WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        private static void OnOpenPdfManageDialog()
        {
            CallWindowCommands.CallPdfManageDialogCommand.ExecuteWithCan(null);
        }
        #endregion

        #region [共通部   新規Pdfオープンダイアログを開くコマンド]
        private static bool CanOpenNewPdfDialog(object parameter)
        {
            return true;
        }

        private static void OnOpenNewPdfDialog()
        {
            CallWindowCommands.CallNewPdfOpenCommand.ExecuteWithCan(null);
        }
        #endregion

        #region[共通部   カレントプロジェクトのPdf一覧からPdfを開くコマンド]
        /// <summary>
        /// カレントプロジェクトのPdf一覧からPdfを開くコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanOpenNewPdf(object parameter)
        {
            // All three view models must exist, because OnOpenNewPdf reads the file and comment
            // from the open-new dialog, closes the manage dialog and drives the viewer.
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            if (WindowStateManager.OpenNewPDFDialogViewModel == null)
            {
                return false;
            }
            if (WindowStateManager.PdfManageDialogViewModel == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// カレントプロジェクトのPdf一覧からPdfを開くコマンド
        /// </summary>
        private static void OnOpenNewPdf()
        {
            // Returns silently during order selection, the same condition that CanDropFile reports
            // for drag and drop.
            if (!CanDropFile())
            {
                return;
            }

            PdfViewerViewModel         _pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            OpenNewPDFDialogViewModel  _dialogViewModel    = WindowStateManager.OpenNewPDFDialogViewModel;
            PdfManageDialogViewModel   _manageDiaModel     = WindowStateManager.PdfManageDialogViewModel;



            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The wait cursor covers the whole copy or conversion. The finally block resets it to
            // null on every exit from the try, including early returns.
            Mouse.OverrideCursor = Cursors.Wait;

            // ファイル展開
            string[] needCheckExts    = Resources.PDFViewerCheckExtensions.Split(Convert.ToChar(";"));
            string[] imageCheckExts   = Resources.PDFViewerImageExtensions.Split(Convert.ToChar(";"));
            string[] printSupportExts = Resources.PDFViewerOtherAppExtensions.Split(Convert.ToChar(";"));

            // Extensions are lowercased with VbStrConv.Lowercase under the ja-JP culture's LCID
            // before each Array.IndexOf lookup, so ".PDF" and ".pdf" find the same list entry.
            CultureInfo ci = new CultureInfo("ja-JP", true);
            // Workspace of the selected project. CommonFunctions.GetPdfPath maps it to the folder
            // that holds imported PDFs and their .xml edit info.
            string project = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
            string importedPdfPath = string.Empty;
            int lcid = ci.LCID;

            /// Pdf取り込み画面から開かれた場合
            if (Array.IndexOf(imageCheckExts, Strings.StrConv(Path.GetExtension(_dialogViewModel.FilePath), VbStrConv.Lowercase, lcid)) == -1)
            {
                // Non-image files keep their name in the PDF folder, while image files get ".pdf"
                // appended for the converted copy. For example scan.png becomes scan.png.pdf, and
                // its edit info is then scan.png.xml, because GetFileNameWithoutExtension strips
                // only ".pdf".
                importedPdfPath = Path.Combine(CommonFunctions.GetPdfPath(project), Path.GetFileName(_dialogViewModel.FilePath));
            }
            else
            {
                importedPdfPath = Path.Combine(CommonFunctions.GetPdfPath(project), Path.GetFileName(_dialogViewModel.FilePath) + ".pdf");
            }

            string importedInfoPath = Path.Combine(CommonFunctions.GetPdfPath(project), Path.GetFileNameWithoutExtension(importedPdfPath) + ".xml");

            // Backup names are generated in the PDF folder. orgPdf receives the existing project
            // copy before it is replaced. The catch block copies back whichever backup exists, and
            // the finally block deletes both.
            string orgPdf = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetPdfPath(project));
            string orgInfo = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetPdfPath(project));

            try
            {


                // Unsupported extensions are rejected before any file is touched, so no restore is
                // needed on this path.
                if (Array.IndexOf(needCheckExts, Strings.StrConv(Path.GetExtension(_dialogViewModel.FilePath), VbStrConv.Lowercase, lcid)) == -1)
                {
                    MessageManager.Error(Resources.PdfViewerNotFoundErrorMessage);
                    return;
                }

                if (!File.Exists(_dialogViewModel.FilePath))
                {
                    MessageManager.Error(Resources.MessageErrorPdfFileNotExists);
                    return;
                }

                if (File.Exists(importedPdfPath)) // プロジェクトフォルダ内のPDFファイルを選択した場合や、取り込みファイルと同名のファイルがあった場合
                {
                    // The user decides whether the project copy is overwritten. Answering No skips
                    // the replacement, but the existing project copy is still opened below.
                    if (MessageManager.QuestionYesNo(string.Format(Resources.PdfViewerQuestionMessageUpdateFileOpen, Path.GetFileName(importedPdfPath))) == MessageBoxResult.Yes)
                    {
                        // File names are compared, not full paths. If the file being replaced is
                        // the one shown, its edit is finished first so its display is closed and
                        // its .xml is saved before the file is moved away.
                        if (Path.GetFileName(_pdfViewerViewModel.PdfManager.PdfFilePath).Equals(Path.GetFileName(importedPdfPath)))
                        {
                            OnFinishPdfEdit();
                        }

                        // The existing copy is moved to the backup name. It is copied back if
                        // the replacement fails, and deleted in the finally block.
                        File.Move(importedPdfPath, orgPdf);
                        // An image is converted into a PDF at the target path. If conversion
                        // fails, the moved-away original is copied back, and the finally block
                        // then deletes the backup.
                        if (Array.IndexOf(imageCheckExts, Strings.StrConv(Path.GetExtension(_dialogViewModel.FilePath), VbStrConv.Lowercase, lcid)) > -1)
                        {
                            if (!_pdfViewerViewModel.PdfManager.ConvertPdfSharp(_dialogViewModel.FilePath, importedPdfPath))
                            {
                                File.Copy(orgPdf, importedPdfPath, true);
                                MessageManager.Error(Resources.MessageErrorNotConvertPDF);
                                return;
                            }
                        }
                        else
                        {
                            // Other files are copied unchanged, and the read-only attribute is
                            // cleared on the copy so later moves, overwrites and deletes of the
                            // project file are not blocked by it.
                            Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(_dialogViewModel.FilePath, importedPdfPath);
                            FileAttributes attributes = File.GetAttributes(importedPdfPath);
                            File.SetAttributes(importedPdfPath, attributes & ~FileAttributes.ReadOnly);
                        }
                    }
                    // OnOpenPdf gets the full path, restores areas, rotation and layout from the
                    // .xml, and only warns if that path is already shown. The manage dialog is
                    // closed and the viewer brought forward either way.
                    OnOpenPdf(importedPdfPath);
                    _manageDiaModel.CloseDialog();
                    ActivateViewerWindow();
                }
                else
                {
                    // A new import first finishes any current edit, so the previous PDF's areas
                    // are saved to its own .xml before the shared area list is reused. With no PDF
                    // open, finishing only saves ribbon and dock settings.
                    if (CanFinishPdfEdit(null))
                    {
                        OnFinishPdfEdit();
                    }

                    if (Array.IndexOf(imageCheckExts, Strings.StrConv(Path.GetExtension(_dialogViewModel.FilePath), VbStrConv.Lowercase, lcid)) > -1)
                    {
                        // The PDF folder is created if missing before the conversion writes into
                        // it.
                        if (!Directory.Exists(CommonFunctions.GetPdfPath(project)))
			            {
				            Directory.CreateDirectory(CommonFunctions.GetPdfPath(project));
			            }

                        // Nothing was moved on this path, so a failed conversion has no backup to
                        // restore and simply shows the error.
                        if (!_pdfViewerViewModel.PdfManager.ConvertPdfSharp(_dialogViewModel.FilePath, importedPdfPath))
                        {
                            MessageManager.Error(Resources.MessageErrorNotConvertPDF);
                            return;
                        }
                    }
                    else
                    {
                        Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(_dialogViewModel.FilePath, importedPdfPath);
                        FileAttributes attributes = File.GetAttributes(importedPdfPath);
                        File.SetAttributes(importedPdfPath, attributes & ~FileAttributes.ReadOnly);
                    }

                    // Files meant for an external application are copied into the project,
                    // launched through the shell by their quoted path, and then the manage dialog
                    // and viewer are closed. They are never loaded into the viewer. A launch
                    // failure shows an error but keeps the copy.
                    if (Array.IndexOf(printSupportExts, Strings.StrConv(Path.GetExtension(_dialogViewModel.FilePath), VbStrConv.Lowercase, lcid)) > -1)
                    {
                        try
                        {
                            Process.Start("\"" + importedPdfPath + "\"");
                            _manageDiaModel.CloseDialog();
                            OnCloseViewerDialog();
                        }
                        catch
                        {
                            // Word/Excelファイルを印刷前提のシステムで選択した場合
                            MessageManager.Error(Resources.MessageErrorPdfNotStartSupprtApplication);
                        }
                        return;
                    }

                    // The path and first page are set before the page control loads the file. The
                    // path is assigned again after a successful load.
                    _pdfViewerViewModel.PdfManager.PdfFilePath = importedPdfPath;
                    _pdfViewerViewModel.PdfManager.PageNumber = 1;

                    bool openResult = WindowStateManager.FileViewWindowViewModel.InitPdfImage(importedPdfPath);
                    // Highlighting is reapplied whether or not the load succeeded.
                    _pdfViewerViewModel.PdfManager.HilightSetting();

                    if (openResult)
                    {

                        ActivateViewerWindow();

                        // The comment typed in the open-new dialog becomes the PDF's comment. The
                        // first save runs only when no .xml exists, so an existing edit info with
                        // the same base name is kept unchanged.
                        _pdfViewerViewModel.PdfManager.PdfComment = _dialogViewModel.PdfComment;
                        _pdfViewerViewModel.PdfManager.PdfFilePath = importedPdfPath;
                        if (!File.Exists(importedInfoPath))
                        {
                            OnSavePdfEditInfo();
                        }

                        _pdfViewerViewModel.RefleshWindowTitle();
                    }
                    // The manage dialog is closed whether or not the load succeeded.
                    _manageDiaModel.CloseDialog();
                }
            }
            catch (System.Exception e)
            {
                // Recovery: if a backup exists, the original project files are copied back over
                // the partial result. Otherwise the new project copy is deleted so no
                // half-imported file remains. The exception is then logged.
                MessageManager.Error(Resources.MessageErrorPdfOpen);
                // 上書き失敗時
                if (File.Exists(orgPdf) || File.Exists(orgInfo))
                {
                    if (File.Exists(orgPdf)) File.Copy(orgPdf, importedPdfPath, true);  // プロジェクト内のPDFファイル
                    if (File.Exists(orgInfo)) File.Copy(orgInfo, importedInfoPath, true);  // 対象になるプロジェクト内の編集情報
                }
                else
                {
                    if (File.Exists(importedPdfPath))
                    {
                        File.Delete(importedPdfPath);
                    }
                }
                CommonFunctions.WriteLog(e);
            }
            finally
            {
                // Backups are deleted on every exit from the try, including after a successful
                // replacement, so the previous version of an overwritten PDF is not kept.
                if (File.Exists(orgPdf))
                {
                    File.Delete(orgPdf);
                }
                if (File.Exists(orgInfo))
                {
                    File.Delete(orgInfo);
                }
                Mouse.OverrideCursor = null;
                sw.Stop();
            }
        }
        #endregion

        #region [共通部   カレントプロジェクトのPdf一覧からPdfを開くコマンド]
        /// <summary>
        /// カレントプロジェクトのPdf一覧からPdfを開くコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanOpenPdf(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// カレントプロジェクトのPdf一覧からPdfを開くコマンド
        /// </summary>
        /// <param name="pdfName">profile.txtの項目</param>
        private static void OnOpenPdf(string pdfName)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            PdfViewerViewModel _pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            #region 印刷対応拡張子の処理
            CultureInfo  ci           = new CultureInfo("ja-JP", true);
            string[]     printSupportExts = Resources.PDFViewerOtherAppExtensions.Split(Convert.ToChar(";"));
            // 印刷対応拡張子の場合、プロジェクトからファイルを印刷
            if (Array.IndexOf(printSupportExts, Strings.StrConv(Path.GetExtension(pdfName), VbStrConv.Lowercase, ci.LCID)) > -1)
            {
                try
                {
                    string sorPdf = Path.Combine(CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace), pdfName);
                    Process.Start("\"" + sorPdf + "\"");
                    OnCloseViewerDialog();
                }
                catch
                {
                    // Word/Excelファイルを印刷前提のシステムで選択した場合
                    MessageManager.Error(Resources.MessageErrorPdfNotStartSupprtApplication);
                }

                return;
            }
            #endregion

            string project        = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
            // pdfName may be a bare name from the project list or a full path from OnOpenNewPdf.
            // The edit info is the same base name with ".xml" in the PDF folder, for example
            // book.pdf gives book.xml.
            string pdfLocate      = Path.Combine(CommonFunctions.GetPdfPath(project), pdfName);
            string pdfInfoLocate  = Path.Combine(CommonFunctions.GetPdfPath(project), Path.GetFileNameWithoutExtension(pdfLocate) + ".xml");

            // 既に開いている場合、何もしない
            if (_pdfViewerViewModel.PdfManager.PdfFilePath == pdfLocate)
            {
                MessageManager.Warning(Resources.PdfViewerPdfManageDialogOpenErroMessage);
                return;
            }

            File.SetLastAccessTime(pdfLocate, System.DateTime.Now);   // 最終アクセス日時を書き換える

            try
            {
                // 前回、編集していたPDFがあった場合は、
                // 編集完了作業をする
                if (CanFinishPdfEdit(null))
                {
                    OnFinishPdfEdit();
                }

                // Page numbering starts at 1. LoadLayoutSetting below then moves to the page
                // stored in the edit info.
                _pdfViewerViewModel.PdfManager.PageNumber = 1;

                FileViewWindowViewModel fileWindowVM = WindowStateManager.FileViewWindowViewModel;
                // The edit info is read only when the page control loaded the PDF. A failed load
                // leaves the area list empty after the finish step, and the title unchanged.
                if (fileWindowVM.InitPdfImage(pdfLocate))
                {
                    XmlSerializer  serializer          = new XmlSerializer(typeof(PdfSettingInfo));
                    // The .xml is read as UTF-8 without a byte order mark, matching how
                    // OnSavePdfEditInfo writes it. A missing .xml throws FileNotFoundException,
                    // which is caught below with the non-PDF message.
                    StreamReader   sr                  = new StreamReader(pdfInfoLocate, new System.Text.UTF8Encoding(false));
                    PdfSettingInfo previousInsertVaule = (PdfSettingInfo)serializer.Deserialize(sr);
                    sr.Close();

                    if(previousInsertVaule.PdfEditInfoList != null)
                    {
                        foreach (var area in previousInsertVaule.PdfEditInfoList)
                        {
                            // 開くPDFに前回保存したページがあれば追加
                            // ない場合は、エリア情報を削除する
                            if (_pdfViewerViewModel.PdfManager.LastPageNumber >= area.PageNumber)
                            {
                                _pdfViewerViewModel.PdfManager.AreaList.Add(area);
                            }
                            else
                            {
                                _pdfViewerViewModel.PdfManager.AreaList.Clear();
                                break;
                            }
                        }
                    }

                    // The comment and path are taken over only when the edit info contains an area
                    // list.
                    if (previousInsertVaule.PdfEditInfoList != null ) 
                    {
                        _pdfViewerViewModel.PdfManager.PdfComment = previousInsertVaule.Comment;
                    }
                    if (previousInsertVaule.PdfEditInfoList != null )
                    {
                        _pdfViewerViewModel.PdfManager.PdfFilePath = pdfLocate;
                    }

                    // Frames are drawn before rotation and layout are restored. The layout call
                    // then goes to the saved current page with the saved two-page, cover and
                    // right-view flags.
                    fileWindowVM.DrawRectList();
                    fileWindowVM.ChangePageRotate(previousInsertVaule.PdfPageRotateInfoList);

                    // 最終ページ位置へ移動
                    _pdfViewerViewModel.PdfManager.LoadLayoutSetting(previousInsertVaule.CurrentPage, previousInsertVaule.DoublePage, 
                                                                     previousInsertVaule.CoverAnother, previousInsertVaule.RightView);

                    _pdfViewerViewModel.PdfManager.HilightSetting();

                    // The list window is filled with the areas of the current page only.
                    WindowStateManager.ImportAreaListWindowViewModel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(_pdfViewerViewModel.PdfManager.GetAreaListInPage(_pdfViewerViewModel.PdfManager.PageNumber)));

                    _pdfViewerViewModel.RefleshWindowTitle();
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // PDF以外ファイルが選択された場合
                MessageManager.Error(Resources.MessageErrorNotSelectedPdfExtFile);
            }
            catch (System.Exception e)
            {
                CommonFunctions.WriteLog(e);
                MessageManager.Error(Resources.MessageErrorPdfOpen);
            }
            finally
            {
                sw.Stop();
            }
        }
        #endregion

        #region[共通部   ＰＤＦ編集情報保存するコマンド]
        /// <summary>
        /// ＰＤＦ編集情報保存コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanSavePdfEditInfo(object parameter)
        {
            // Saving needs a PDF path, because the .xml location is derived from it.
            return IsPdfOpened();
        }

        /// <summary>
        /// ＰＤＦ編集情報保存コマンド
        /// </summary>
        private static void OnSavePdfEditInfo()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The edit info sits beside the PDF under the same base name with ".xml", and its
            // backup uses ".bak". For example, book.pdf gives book.xml and book.bak.
            string pdfLocate = Path.Combine(Path.GetDirectoryName(pdfViewerViewModel.PdfManager.PdfFilePath), Path.GetFileNameWithoutExtension(pdfViewerViewModel.PdfManager.PdfFilePath) + ".xml");
            string backupPdfLocate = Path.Combine(Path.GetDirectoryName(pdfLocate), Path.GetFileNameWithoutExtension(pdfLocate) + ".bak");

            try
            {
                // 存在すれば、一時的にファイル名の変更
                if (File.Exists(pdfLocate))
                {
                    // Moving rather than deleting keeps the previous edit info so it can be
                    // restored if serialization fails.
                    File.Move(pdfLocate, backupPdfLocate);
                }

                var serializer    = new XmlSerializer(typeof(PdfSettingInfo));
                // Append mode writes into a new file here, because any earlier .xml was just moved
                // to the .bak name.
                var writer        = new StreamWriter(pdfLocate, true, new System.Text.UTF8Encoding(false));   //true:追加する 
                var insertValue   = new PdfSettingInfo();

                // シリアライズするインスタンスを作成
                insertValue.PdfEditInfoList         = pdfViewerViewModel.PdfManager.AreaList;
                insertValue.Comment                 = pdfViewerViewModel.PdfManager.PdfComment;
                insertValue.PdfName                 = Path.GetFileName(pdfViewerViewModel.PdfManager.PdfFilePath);
                insertValue.PdfPageRotateInfoList   = pdfViewerViewModel.FileViewWiondowViewModel.SavePageRotateInfo();
                PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;
                insertValue.CurrentPage             = pdfViewerViewModel.PdfManager.PageNumber;
                insertValue.DoublePage              = pdfVR.IsDoublePage;
                insertValue.CoverAnother            = pdfVR.IsCoverAnother;
                insertValue.RightView               = pdfVR.IsRight;

                try
                {
                    // The writer is closed in its own finally, so the .xml handle is released
                    // before the outer handlers may copy the backup over it.
                    serializer.Serialize(writer, insertValue);
                }
                finally
                {
                    writer.Close();
                }
            }
            catch (IOException ioE)
            {
                // Both failure branches restore the previous edit info from the .bak and differ
                // only in the message shown. The finally block then deletes the .bak in every
                // case.
                CommonFunctions.WriteLog(ioE);
                if (File.Exists(backupPdfLocate))
                {
                    File.Copy(backupPdfLocate, pdfLocate, true);
                }
                MessageManager.Error(Resources.MessageErrorSavePdfEditInfoIOException);
            }
            catch (System.Exception e)
            {
                CommonFunctions.WriteLog(e);
                if (File.Exists(backupPdfLocate))
                {
                    File.Copy(backupPdfLocate, pdfLocate, true);
                }
                MessageManager.Error(Resources.MessageErrorSavePdfEditInfo);
            }
            finally
            {
                if (File.Exists(backupPdfLocate))
                {
                    File.Delete(backupPdfLocate);
                }

                sw.Stop();
            }
        }
        #endregion

        #region[共通部   PDF編集完了コマンド]
        /// <summary>
        /// PDF編集完了コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanFinishPdfEdit(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                // 順序設定モードの場合は使用不可
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    // Finishing is blocked during order selection and whenever the viewer window
                    // is not open. With no viewer view model at all, the check reports true.
                    return false;
                }

                if (!CanCommand.IsPDFViewerOpen())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// PDF編集完了コマンド
        /// </summary>
        private static void OnFinishPdfEdit()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;


            try
            {
                // Ribbon settings and dock layout are saved even when no PDF is open.
                PdfViewerDialog.SaveRibbonSetting();
                WindowStateManager.SavePDFViewerDockLayout();

                // The steps below run only when a file is current, and their order matters. Page
                // areas are taken from the control, then written to .xml while the path still
                // names the PDF, and only then is the document closed and the path cleared.
                if (!String.IsNullOrEmpty(pdfViewerViewModel.PdfManager.PdfFilePath))
                {

                    // PDF表示ページ情報の保存
                    pdfViewerViewModel.FileViewWiondowViewModel.SaveAreaInfoInPage();

                    // PDF編集情報の保存
                    OnSavePdfEditInfo();

                    // 表示をクリア
                    pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.CloseDocument();
                    pdfViewerViewModel.PdfManager.PdfFilePath = string.Empty;
                    // Clearing the list after saving keeps the next PDF from inheriting these
                    // areas, because OnOpenPdf appends into this same list.
                    pdfViewerViewModel.PdfManager.AreaList.Clear();

                    // エリアリスト削除
                    pdfViewerViewModel.PdfManager.UpdateAreaListOfNowPage();

                    // PDF無し表示に
                    pdfViewerViewModel.RefleshWindowTitle();

                    pdfViewerViewModel.IsOpenPDFViewerWindow = false;

                    // LastPageNumber is set to Int32.MaxValue while no document is open, and the
                    // status bar page display is refreshed.
                    pdfViewerViewModel.PdfManager.LastPageNumber = Int32.MaxValue;
                    pdfViewerViewModel.PdfManager.UpdateStatusBarPageNum();
                }
            }
            catch (Exception ex)
            {
                // Any failure shows the import error text followed by the exception message, and
                // the remaining steps after the failing one are skipped.
                MessageManager.Error(Resources.PdfViewerImportErrorMessage + ex.Message);
            }
        }
        #endregion

        #region[共通部   PDF Viewerを終了するコマンド]
        /// <summary>
        /// PDF Viewer終了コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanCloseViewerDialog(object parameter)
        {
            return true;
        }

        /// <summary>
        /// PDF Viewer終了コマンド
        /// </summary>
        private static void OnCloseViewerDialog()
        {
            // An open PDF is finished first so its edit info is saved before any window closes.
            if (IsPdfOpened())
            {
                OnFinishPdfEdit();
            }

            PdfViewerDialog dialog = WindowStateManager.PdfViewerDialog;
            if (dialog != null)
            {
                // Pdf管理ダイアログを閉じる
                foreach (Window window in dialog.OwnedWindows)
                {
                    // Owned windows, such as the manage, order and import dialogs, are closed
                    // before the viewer itself.
                    window.Close();
                }

                try
                {
                    // The viewer is closed only when it is still loaded. Any exception raised
                    // while closing is swallowed.
                    if (WindowStateManager.PdfViewerDialog != null)
                    {
                        if (WindowStateManager.PdfViewerDialog.IsLoaded)
                        {
                            dialog.Close();
                        }
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region[共通部   カレントプロジェクトのPdf一覧からPdfを削除するコマンド]
        /// <summary>
        /// カレントプロジェクトのPdf一覧からPdfを削除するコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanRemovePdf(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// カレントプロジェクトのPdf一覧からPdfを削除するコマンド
        /// </summary>
        /// <param name="pdfName">profile.txtの項目</param>
        private static void OnRemovePdf(string pdfName)
        {

            Stopwatch sw = new Stopwatch();
            sw.Start();

			string project          = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
			string pdfLocate        = Path.Combine(CommonFunctions.GetPdfPath(project), pdfName);
			string pdfInfoLocate    = Path.Combine(CommonFunctions.GetPdfPath(project), Path.GetFileNameWithoutExtension(pdfLocate) + ".xml");

			try
			{
				// Deletes the PDF and its edit info. File.Delete does nothing for a missing file,
				// so a PDF without an .xml is still removed. Any failure shows the exception
				// message.
				File.Delete(pdfLocate);
				File.Delete(pdfInfoLocate);
			}
			catch (Exception ex)
			{
				MessageManager.Error(ex.Message);
			}
        }
        #endregion

        #region[共通部   順序設定ダイアログを開くコマンド]

        #region[共通部   順序設定ダイアログを開くコマンド]
        private static bool CanOpenOrderSettingDialog(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            // Ordering works on the areas of an open PDF, so the command is disabled without one.
            if (!IsPdfOpened())
            {
                return false;
            }
            return true;
        }

        private static void OnOpenOrderSettingDialog()
        {
            FileViewWindowViewModel   viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel        pdfViewerViewModel  = WindowStateManager.PdfViewerViewModel;
            PdfViewerDialog           dialog              = WindowStateManager.PdfViewerDialog;
            ImportAreaListWindowViewModel listVM          = WindowStateManager.ImportAreaListWindowViewModel;

            bool isOpen = false;
            // An order dialog that is already open is only activated. The scan still checks every
            // owned window.
            foreach (Window win in dialog.OwnedWindows)
            {
                if (win is BaseDialog)
                {
                    if ((win as BaseDialog).Name.Equals("OrderDialog"))
                    {
                        ((BaseDialog)win).Activate();
                        isOpen = true;
                    }
                }
            }

            // Any unfinished link setting is cancelled first, whether or not a new dialog is
            // opened.
            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            if (!isOpen)
            {
                CallWindowCommands.CallOrderSettingDialogCommand.ExecuteWithCan(null);

                // Entering order-select mode disables most other viewer commands through their
                // can-execute checks, until OnSetOrderSetting clears the flag.
                pdfViewerViewModel.PdfManager.IsOrderSelectMode = true;

                // 他状態のクリア
                viewWindowViewModel.ClearState();
                // 選択エリアを非選択状態にする
                pdfViewerViewModel.PdfManager.SelectedAreaInfo = null;
                // The selection is cleared in both the manager and the list, where -1 means no
                // row, so ordering starts without a selected area.
                listVM.ListViewControl.SelectedIndex = -1;

                // 矢印選択状態にする
                ChangeAreaSelectCommand.ExecuteWithCan("selectRdBtn");

                // After switching the ribbon to the arrow selection tool, the thumbnail view is
                // disabled until OnSetOrderSetting enables it again.
                WindowStateManager.ThumbnailWindowViewModel.ThumbView.IsEnabled = false;
            }
        }
        #endregion

        #region[共通部   インポート管理ダイアログを開くコマンド]
        /// <summary>
        /// インポート管理ダイアログを開くコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanOpenImportManageDialog(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            // Import management is disabled during order selection and without an open PDF.
            return IsPdfOpened();
        }

        /// <summary>
        /// インポート管理ダイアログを開くコマンド
        /// </summary>
        private static void OnOpenImportManageDialog()
        {
            FileViewWindowViewModel  viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel       pdfViewerViewModel  = WindowStateManager.PdfViewerViewModel;
            PdfViewerDialog          dialog              = WindowStateManager.PdfViewerDialog;

            bool isOpen = false;
            foreach (Window win in dialog.OwnedWindows)
            {
                if (win is BaseDialog)
                {
                    if ((win as BaseDialog).Name.Equals("ImportSettingDialog"))
                    {
                        ((BaseDialog)win).Activate();
                        isOpen = true;
                    }
                }
            }

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            if (!isOpen)
            {
                CallWindowCommands.CallImportManageDialogCommand.ExecuteWithCan(null);
                // The import flag is set only when a new import dialog was opened. Activating an
                // existing dialog leaves the flag unchanged.
                pdfViewerViewModel.PdfManager.IsImportMode = true;
            }
        }
        #endregion

        #region[共通部   順序設定し直し]
        /// <summary>
        ///  順序設定し直しのコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanCancelOrderSetting(object parameter)
        {
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            if (WindowStateManager.FileViewWindowViewModel == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 順序設定し直しのコマンド
        /// </summary>
        private static void OnCancelOrderSetting()
        {
            OrderSettingDialogViewModel viewModel = WindowStateManager.OrderSettingDialogViewModel;
            viewModel.CanccelSetting();
            viewModel.CloseDialog();
        }
        #endregion

        #region[共通部   順序決定]
        /// <summary>
        ///  順序決定のコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanSetOrderSetting(object parameter)
        {
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            // Confirming is allowed only after IsAllAreaSetTempOrder reports that every area has a
            // temporary order number.
            if (!WindowStateManager.PdfViewerViewModel.PdfManager.IsAllAreaSetTempOrder())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 順序決定のコマンド
        /// </summary>
        private static void OnSetOrderSetting()
        {
            PdfViewerViewModel       pdfViewerViewModel  = WindowStateManager.PdfViewerViewModel;
            OrderSettingDialogViewModel viewModel                 = WindowStateManager.OrderSettingDialogViewModel;

            // Order mode is left and the thumbnail view enabled again before the temporary order
            // is made final. The dialog is closed last.
            pdfViewerViewModel.PdfManager.IsOrderSelectMode = false;
            WindowStateManager.ThumbnailWindowViewModel.ThumbView.IsEnabled = true;
            pdfViewerViewModel.PdfManager.DetermineTempOrder();

            viewModel.CloseDialog();
        }
        #endregion

        #endregion

        #region[共通部   エリアの削除コマンド（図Area右クリックメニュー、インポートエリアリスト右クリックメニュー共通）]
        /// <summary>
        /// エリアの削除コマンド実行条件(図Area右クリック時)
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanRemoveSelectAreaFromImage(object parameter)
        {
            return true;
        }

        /// <summary>
        /// エリアの削除コマンド実行条件(リストArea右クリック時)
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanRemoveSelectAreaFromList(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel fileWindowVM = WindowStateManager.FileViewWindowViewModel;

            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }

            // List-side removal is blocked while a link is being set in the file view, as well as
            // during order selection.
            if ((fileWindowVM != null))
            {
                if (fileWindowVM.FileView != null)
                {
                    if (fileWindowVM.FileView.IsLinkMode)
                    {
                        return false;
                    }
                }
            }

            if (WindowStateManager.ImportAreaListWindowViewModel == null)
            {
                return false;
            }
            if (pdfViewerViewModel.PdfManager.SelectedAreaInfoRightButton == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// エリアの削除コマンド
        /// </summary>
        private static void OnRemoveSelectArea()
        {
            PdfViewerViewModel viewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel fileWindowVM = WindowStateManager.FileViewWindowViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            // Confirmation comes first. Cancel leaves the areas and selections unchanged.
            if (MessageManager.QuestionOKCancel(Resources.PdfViewerQuestionMessageAreaRemove) == MessageBoxResult.Cancel)
            {
                return;
            }

            // 画像上から図を削除
            if (viewModel.PdfManager.SelectedAreaInfoRightButton != null)
            {
                // 画像から枠を削除
                if (viewModel.FileViewWiondowViewModel.RemoveAreaObject(viewModel.PdfManager.SelectedAreaInfoRightButton, true))
                {
                    // エリアリストから削除
                    viewModel.PdfManager.RemoveArea(viewModel.PdfManager.SelectedAreaInfoRightButton);
                    // The area is removed from the manager only if the page control removed its
                    // frame. Right-click and normal selection are then cleared, and the list row
                    // is set to none.
                    viewModel.PdfManager.SelectedAreaInfoRightButton = null;
                    viewModel.PdfManager.SelectedAreaInfo = null;
                    listViewModel.ListViewControl.SelectedIndex = -1;
                }
            }

            // インポートリストの更新
            listViewModel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(listViewModel.AreaItems));
            // The list, current page areas, preview numbers and status bar are refreshed even when
            // the page control declined the removal.
            viewModel.PdfManager.UpdateAreaListOfNowPage();

            fileWindowVM.ChangePreviewNumber();
            viewModel.PdfManager.UpdateStatusBarPageNum();
        }
        #endregion

        #region[共通部   選択エリアのタイプ(見出し、本文、図)を変更するコマンド]
        /// <summary>
        /// 選択アイテムのエリアの種類を変更するコマンド実行条件(図Area右クリック時)
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanSetAreaTypeFromImage(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 選択アイテムのエリアの種類を変更するコマンド実行条件(リストArea右クリック時)
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanSetAreaTypeFromList(object parameter)
        {
            if (WindowStateManager.ImportAreaListWindowViewModel == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 選択アイテムのエリアの種類を変更するコマンド
        /// </summary>
        /// <param name="type">テキスト/見出し/図・・・等</param>
        private static void OnSetAreaType(string type)
        {
            PdfViewerViewModel viewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel fileWindowVM = WindowStateManager.FileViewWindowViewModel;

            if (viewModel.PdfManager.SelectedAreaInfoRightButton != null)
            {
                PdfAreaTypeEnum selectedType;
                // Maps the menu parameter to the area type. Unknown strings, including null,
                // become Text.
                switch (type)
                {
                    case "text":
                        selectedType = PdfAreaTypeEnum.Text;
                        break;
                    case "heading":
                        selectedType = PdfAreaTypeEnum.Heading;
                        break;
                    case "image":
                        selectedType = PdfAreaTypeEnum.Image;
                        break;
                    default:
                        selectedType = PdfAreaTypeEnum.Text;
                        break;
                }

                // The change is applied to the right-clicked area, identified by its guide area
                // ID.
                fileWindowVM.ChangeArea(selectedType, viewModel.PdfManager.SelectedAreaInfoRightButton.GuideAreaID);

                ImportAreaListWindowViewModel listVM = WindowStateManager.ImportAreaListWindowViewModel;
                // The selected row index is saved before the current page's items are rebuilt and
                // restored afterwards, so the same row position stays selected.
                int index = listVM.AreaListView.importAreaList.SelectedIndex;
                listVM.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(viewModel.PdfManager.GetAreaListInPage(viewModel.PdfManager.PageNumber)));
                listVM.AreaListView.importAreaList.SelectedIndex = index;
            }
        }
        #endregion

        #region[共通部   AreaとPointの当たり判定チェック用（インポート用ではない）]
        /// <summary>
        ///  AreaとPointの当たり判定チェックのコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanCheckPointInArea(object parameter)
        {
            return true;
        }
        #endregion

        #region[共通部   PDF取込み]
        /// <summary>
        /// PDFの指定されたエリアからデータを文発へインポート
        /// 注）インポートに関する値の初期化はPdfPageViewCtrl_ImportedCompleteedで実施
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanImportPdfData(object parameter)
        {
            return IsPdfOpened();
        }

        /// <summary>
        /// Shared by the steps of one import. CopyHtmlFiles fills it, the background conversion
        /// reads it, a failed conversion deletes its files, and the undo record lists them. It is
        /// cleared before each copy.
        /// </summary>
        private static List<string> importHtmlPaths = new List<string>();
        /// <summary>
        /// PDFの指定されたエリアからデータを文発へインポート
        /// 注）インポートに関する値の初期化はPdfPageViewCtrl_ImportedCompleteeで実施
        /// </summary>
        private static void OnImportPdfData()
        {
            // Import needs a single insertion point. More than one selected phrase, more than one
            // browser selection, or a range string containing a comma is rejected before any state
            // changes.
            if (WindowStateManager.PhraseViewModel.ListViewControl.SelectedItems.Count > 1)
            {
                MessageManager.Error(Properties.Resources.PdfViewerMessageErrorMultiPhraseSelected);
                return;
            }

            if (WindowStateManager.SentenceEditViewModel.BrowserControl.GetSelection().Length > 1)
            {
                MessageManager.Error(Resources.PdfViewerMessageErrorMultiPhraseSelected);
                return;
            }

            string currentRange = WindowStateManager.SentenceEditViewModel.BrowserControl.CurrentRangeIDAndFigure;

            if (!string.IsNullOrEmpty(currentRange))
            {
                // A range string such as "a,b" names several ranges and is refused. A single ID
                // without a comma passes.
                if (currentRange.Contains(",") && currentRange.Length > 1)
                {
                    // 単一のみは有効
                    MessageManager.Error(Resources.PdfViewerMessageErrorMultiPhraseSelected);
                    return;
                }
            }

            // Extraction output goes to a fixed folder under the temp path. The folder is
            // recreated before each import and deleted at the end unless a settings flag keeps it.
            DirectoryInfo dir = new DirectoryInfo(Path.Combine(CommonFunctions.GetTempPath(), Resources.PdfViewerTmpFolderName));
            // isSuccess and isException decide in the finally block whether the success steps run.
            // The commit lock taken next is released in that same finally.
            bool isSuccess = false;
            bool isException = false;
            //レイアウトロック
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;

            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<string> imageList = new List<string>();
            List<string> imageBackupList = new List<string>();

            string typeOfOperation = string.Empty;

            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            // The section and phrase IDs are captured up front. The finally block returns to them
            // when no text element was inserted.
            string currentSectionId = sectionViewModel.SelectedSectionID;
            string currentPrevSectionId = sectionViewModel.SelectedPrevSectionID;

            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            string currentPhraseId = phraseViewModel.SelectedPhraseID;

            // topFigure is "t" followed by MaxTextID + 1, zero-padded to seven digits; for example
            // MaxTextID 41 gives "t0000042". The finally block selects the text element with that
            // ID if one exists.
            string topFigure = string.Format("t{0,7:D7}", (WindowStateManager.SentenceEditViewModel.MaxTextID + 1));

            try
            {
                // Deleting any leftover folder first makes sure the HTML enumeration below sees
                // only this run's output.
                if (Microsoft.VisualBasic.FileIO.FileSystem.DirectoryExists(dir.FullName))
                {
                    CommonFunctions.DeleteDirectory(dir);
                }
                Microsoft.VisualBasic.FileIO.FileSystem.CreateDirectory(dir.FullName);

                bool isTopHeading = false;

                int areaNum = 0;     // 取込み対象のエリア数

                // エディットブラウザにフォーカスがあれば、挿入位置はフレーズ内
                // ただし、タイトル選択時は、分割ではなく、分割前に取込み
                bool isSelectedPhlaseImported = true;
                // isSelectedPhlaseImported says whether HTML goes into the selected phrase. With
                // no phrase selected, a browser selection or no selected section means insertion
                // at the document top, and a selected section without a phrase is refused. A
                // selected section-type phrase also means insertion outside the phrase.
                if (phraseViewModel.SelectedItem == null)
                {
                    if (WindowStateManager.SentenceEditViewModel.BrowserControl.GetSelection().Length != 0)
                    {
                        isSelectedPhlaseImported = false;
                    }
                    else
                    {
                        if (sectionViewModel.ListViewControl.SelectedItem == null)
                        {
                            isSelectedPhlaseImported = false;
                        }
                        else
                        {
                            MessageManager.Error(Resources.PdfViewerMessageErrorNotSelectPhrase);
                            return;
                        }
                    }
                }
                else
                {
                    if (phraseViewModel.SelectedItem.Type == PhraseTypes.Section)
                    {
                        isSelectedPhlaseImported = false;
                    }
                }
                // 先頭挿入が見出しの場合ｈｔｍｌ取込み
                bool isSelectedPhlaseImportedHeading = true;
                // GetHtmlFromPdf applies the heading rules and runs the extraction. Its ref
                // outputs tell which failure happened: areaNum 0 means nothing to import, a false
                // top-heading flag without in-phrase insertion means the top cannot be filled, and
                // a false heading flag means headings cannot go at the selected phrase.
                isSuccess = GetHtmlFromPdf(isSelectedPhlaseImported, ref isTopHeading, ref isSelectedPhlaseImportedHeading, ref areaNum);  // html取り出し

                if (!isSuccess)
                {
                    if (areaNum == 0)
                    {
                        MessageManager.Error(Resources.PdfViewerMessageErrorNotImportArea);
                        return;
                    }
                    if (isTopHeading == false && !isSelectedPhlaseImported)
                    {
                        if (phraseViewModel.SelectedItem == null)
                        {
                            MessageManager.Error(Resources.PdfViewerMessageErrorNotSelectPhrase);
                        }
                        else
                        {
                            MessageManager.Error(Resources.PdfViewerMessageErrorNotPasetingBeforTitlePhrase);
                        }
                        return;
                    }
                    if(isSelectedPhlaseImportedHeading==false)
                    {

                        MessageManager.Error(Resources.PdfViewerSelectedPhlaseCanNotImportHeading);
                        return;
                    }
                }

                // Only top-level files with a ".html" extension are used, compared
                // case-insensitively. The first file in the sequence is the one pasted into a
                // phrase below.
                var htmlFiles = Directory.GetFiles(dir.FullName, "*.*", SearchOption.TopDirectoryOnly)
                        .Where(file => Path.GetExtension(file).Equals(".html", StringComparison.OrdinalIgnoreCase))
                        .Select(file => file);
                if (htmlFiles.Count() < 1)
                {
                    MessageManager.Error(Resources.PdfViewerMessageErrorImport);
                    return;
                }

                if (Microsoft.VisualBasic.FileIO.FileSystem.DirectoryExists(Path.Combine(dir.FullName, "image")))
                {
                    List<string> imageTrueList = new List<string>();

                    // Extracted images are copied into the project's image folder. Each copied
                    // path is then paired with a fresh backup name for the undo record.
                    isSuccess = CopyImageFile(
                        Path.Combine(dir.FullName, "image"),
                        Path.Combine(WindowStateManager.ProjectViewModel.SelectedItem.Workspace, "image"),
                        imageTrueList) ;

                    foreach (var imageName in imageTrueList)
                    {
                        string backupImageName = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));

                        imageList.Add(imageName);
                        imageBackupList.Add(backupImageName);
                    }

                    typeOfOperation = "imagesInserted";
                }

                // When the first area is not a heading, the first HTML file is pasted into the
                // current phrase as text. With exactly one file that completes the import after
                // the browser images are refreshed, and the finally block still runs the success
                // steps.
                if (!isTopHeading)
                {
                    // id付テキストに直接挿入
                    isSuccess = PasteHtml(htmlFiles.First());

                    if (!isSuccess)
                    {
                        return;
                    }

                    if (isSuccess && htmlFiles.Count() == 1)
                    {
                        // 成功時は選択フレーズの更新しだけで終了
                        WindowStateManager.SentenceEditViewModel.BrowserControl.UpdateImage();
                        return;
                    }
                }

                // 見出しの場合はセクション処理。見出し配下への取り込みはPDFViewコマンドでセクション挿入になっているため
                if (isSelectedPhlaseImported)
                {
                    // The phrase is selected again by ID after the paste. A text phrase is split
                    // with the section separate command, and the current section ID is read again
                    // afterwards.
                    phraseViewModel.SelectByPhraseID(currentPhraseId);
                    if (phraseViewModel.SelectedItem.Type == PhraseTypes.Text)
                    {
                        SectionCommands.SeparateCommand.Execute(null);
                    }
                    currentSectionId = sectionViewModel.SelectedSectionID;
                }

                importHtmlPaths.Clear();
                // Files are copied into the workspace under new generated names. With a top
                // heading every file is copied; otherwise copying starts at index 1, because the
                // first file was already pasted.
                isSuccess = CopyHtmlFiles(htmlFiles.ToList(), importHtmlPaths, isTopHeading ? 0 : 1);
                if (isSuccess)
                {
                    // The conversion is anchored at the current section. An empty result counts as
                    // failure, so no undo record is pushed and the success steps are skipped.
                    List<string> insertedSections = ImportHtmlFiles(currentSectionId);
                    if (insertedSections.Count() > 0)
                    {
                        SetUndoBuferPdfImport(typeOfOperation, insertedSections, imageList, imageBackupList);
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }
            }
            catch (CommandExecuteException e)
            {
                // A CommandExecuteException from a cancelled or failed conversion is rethrown to
                // the command layer. isException is set first, so the finally block skips the
                // success steps.
                isException = true;
                throw e;
            }
            catch (OutOfMemoryException)
            {
                MessageManager.Error(Resources.PdfViewerOutOfMemoryErrorMessage);
                isException = true;
            }
            catch (System.Exception e)
            {
                MessageManager.Error(Resources.PdfViewerImportErrorMessage + e.Message);
                isException = true;
            }
            finally
            {
                // The success steps mark the imported areas in the manager, refresh the list, warn
                // when the manager reports an invalid buffer, and tell the import dialog the run
                // succeeded.
                if (isSuccess && !isException)
                {
                    // Undobufferの取り込み済みフラグの設定
                    bool isBufferValid = WindowStateManager.PdfViewerViewModel.PdfManager.SetImoprtedFlag();

                    // イメージリストの表示を更新
                    ImportAreaListWindowViewModel listVM = WindowStateManager.ImportAreaListWindowViewModel;
                    listVM.UpdateAreaItems(listVM.AreaItems);

                    if (!isBufferValid)
                    {
                        MessageManager.Warning(Resources.PdfViewerErrorMessageNotImportItem);
                    }

                    WindowStateManager.ImportManageDialogViewModel.IsImportOK = true;
                }

                // After every attempt that reaches the try block, the selection moves to the
                // element with topFigure's ID if it exists. Otherwise it goes back to the starting
                // phrase, or to the section ID read after a split.
                TextElement content = (TextElement)DaisyAuthoringSingleton.Instance.GetTextElement(null, topFigure);
                if (content != null)
                {
                    ProjectCommands.SelectPhraseCommand.Execute(new string[] { content.NaviID, content.SyncID });
                }
                else
                {
                    ProjectCommands.SelectPhraseCommand.Execute(new string[] { currentSectionId, currentPhraseId });
                }

                // A test settings flag keeps the temp folder; otherwise it is deleted.
                if(!Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerTestFlg_ImageFld)
                {
                    if(Microsoft.VisualBasic.FileIO.FileSystem.DirectoryExists(dir.FullName))
                    {
                        Velvevio.Renlevan.Authoring.Commons.CommonFunctions.DeleteDirectory(dir);
                    }
                }

                // The commit lock is released at the end of the finally, so early returns and
                // rethrown exceptions from the try also unlock.
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;

                sw.Stop();
            }
        }

        /// <summary>
        /// PDF取り込み前アンドゥバッファセット
        /// </summary>
        /// <param name="operationType">操作名</param>
        /// <param name="insertedSections">挿入したセクションid</param>
        /// <param name="textPaths">挿入対象ｈｔｍｌパス</param>
        /// <param name="backupTextPaths">バックアップ先ｈｔｍｌパス</param>
        private static void SetUndoBuferPdfImport(string operationType, List<string> insertedSections, List<string> textPaths, List<string> backupTextPaths)
        {
            if (insertedSections.Count() > 0)
            {
                // Each copied HTML path gets a new backup name in the workspace and is appended to
                // the same lists as the image paths, so a single file operation covers both.
                foreach (var path in importHtmlPaths)
                {
                    string   backupPath  = CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
                    textPaths.Add(path);
                    backupTextPaths.Add(backupPath);
                }

                // インポート時はセクション挿入で　文（画像ファイル)は上書きにする
                operationType = "InsertSection";

                // Two undo entries are pushed in order. The section insert comes first with the
                // inserted section IDs and the sync IDs of every phrase in them, followed by the
                // file operation with the paths and their backup names.
                OperationItemFile pdfFileSetOperation               = new OperationItemFile();
                pdfFileSetOperation.SetData("sectionIDs", insertedSections);
                OperationItemSection pdfSectionInsertOperation      = new OperationItemSection();

                pdfSectionInsertOperation.SectionOperation          = OperationItemSection.SectionOperationEnum.Insert;
                pdfSectionInsertOperation.IsIncludeSkippable        = true;
                pdfSectionInsertOperation.SectionIdList             = insertedSections;
                pdfSectionInsertOperation.PhraseIdList.AddRange(Array.ConvertAll(DaisyAuthoringSingleton.Instance.GetPhraseElements(insertedSections.ToArray()).ToArray(), new Converter<BaseElement, string>(delegate (BaseElement element)
                                                                                                                                                                                                          {
                                                                                                                                                                                                              return element.SyncID;
                                                                                                                                                                                                          }
                                                                                                                          )));

                DaisyAuthoringSingleton.Instance.AddUndoStack(pdfSectionInsertOperation);

                pdfFileSetOperation.OperationType = operationType;

                if (operationType == "InsertSection")
                {
                    pdfFileSetOperation.SetData("TextPaths", textPaths);
                    pdfFileSetOperation.SetData("backupTextPaths", backupTextPaths);

                    pdfFileSetOperation.SetData("HilitePrevSection", null);

                }
                else
                {
                    pdfFileSetOperation.SetData("imagePaths", textPaths);
                    pdfFileSetOperation.SetData("backupImagePaths", backupTextPaths);
                }
                DaisyAuthoringSingleton.Instance.AddUndoStack(pdfFileSetOperation);
            }
        }
        #endregion

        #region [共通部   別枠表示コマンド（ラジオボタン）]
        /// <summary>
        /// 別枠表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanMovePdfPage(object parameter)
        {
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 別枠表示コマンド実行条件(リボン出力)
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanCoverAnother(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 別枠表示コマンド(リボン出力)
        /// </summary>
        private static void OnCoverAnother(string isCheck)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            // 紐づく操作かのチェック
            bool judge = true;
            // An empty parameter counts as true. Otherwise it must parse as a bool; for example
            // "False" skips the link check below.
            if (!String.IsNullOrEmpty(isCheck))
            {
                judge = Boolean.Parse(isCheck);
            }

            // Links are checked only in the two-column-left layout. If links exist and the user
            // cancels, the checkbox is flipped back to undo the click and nothing else changes. On
            // OK, the links on every page from 1 to PageCount are released.
            if (judge && viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.av_page_layout_two_column_left)
            {
                if (pdfViewerViewModel.FileViewWiondowViewModel.CheckLinkRelease())
                {
                    if (MessageManager.QuestionOKCancel(Resources.PdfViewerMessageRotationCheck) == MessageBoxResult.Cancel)
                    {
                        pdfVR.RibbonView.ChkCoverAnother.IsChecked = !pdfVR.RibbonView.ChkCoverAnother.IsChecked;
                        return;
                    }
                    else
                    {
                        for (int i = 1; i < viewWindowViewModel.FileView.PdfPageViewCtrl.PageCount + 1; i++)
                        {
                            pdfViewerViewModel.FileViewWiondowViewModel.LinkReleaseInPage(i);
                        }
                    }
                }
            }

            // The checkbox is set from the old value before the control flag is inverted, so both
            // end up holding the new state.
            pdfVR.RibbonView.ChkCoverAnother.IsChecked = !viewWindowViewModel.FileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp;
            viewWindowViewModel.FileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp = !viewWindowViewModel.FileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp;
            viewWindowViewModel.ChangePreviewNumber();

            // The refresh sequence saves the page's area info, reapplies highlighting, clears the
            // selection frame, takes over the control's current page, reloads that page's areas
            // and reselects the import list.
            viewWindowViewModel.SaveAreaInfoInPage();                                                   // エリア情報の保存
            pdfViewerViewModel.PdfManager.HilightSetting();                                           // 黄色蛍光の再設定
            viewWindowViewModel.ClearSelectFrame();
            pdfViewerViewModel.PdfManager.PageNumber = viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber;
            pdfViewerViewModel.PdfManager.UpdateAreaListOfNowPage();                                  // 最新の表示エリア情報取得
            pdfViewerViewModel.PdfManager.SelectImportAreaList();
        }
        #endregion

        #region [共通部   ２ページ見開き表示コマンド（ラジオボタン）]
        /// <summary>
        /// ２ページ見開き表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanDoublePage(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ２ページ見開き表示コマンド
        /// </summary>
        private static void OnDoublePage()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            // Single and continuous layouts switch to their two-page counterparts by adding 2 to
            // the layout enum value, and back by subtracting 2. The enum must keep each two-page
            // value exactly two above its one-page value.
            if (viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.av_page_layout_single ||
                viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.av_page_layout_continuous)
            {
                pdfVR.RibbonView.ChkDoublePage.IsChecked = true;
                viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout = (AvsPageLayout)((int)(viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout) + 2);


                // 別枠表示中は別枠は別枠のまま
                if (pdfVR.IsCoverAnother)
                {
                    viewWindowViewModel.FileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp = true;
                }

                viewWindowViewModel.ChangePreviewNumber();

                // リンク番号枠再設定
                for (int i = 0; i < pdfViewerViewModel.PdfManager.AreaList.Count; i++)
                {
                    // Linked areas (LinkAreaID > 0) get a new link number frame at the coordinates
                    // of their frame object. The frame is kept within the area, and UpdateArea
                    // stores the new frame ID.
                    if (pdfViewerViewModel.PdfManager.AreaList[i].LinkAreaID > 0)
                    {
                        AvsObject avsObj_mov1_new = viewWindowViewModel.FileView.PdfPageViewCtrl.GetObjectInfo(pdfViewerViewModel.PdfManager.AreaList[i].FrameAreaID, -1);
                        pdfViewerViewModel.PdfManager.AreaList[i].LinknumAreaID = viewWindowViewModel.AddLinkNumArea(pdfViewerViewModel.PdfManager.AreaList[i], avsObj_mov1_new.Coordinates);
                        viewWindowViewModel.LinkNumFixToWithinArea(pdfViewerViewModel.PdfManager.AreaList[i]);
                        pdfViewerViewModel.PdfManager.UpdateArea(pdfViewerViewModel.PdfManager.AreaList[i], false);
                    }
                }
            }
            else
            {
                // Leaving two-page mode asks about releasing links only when no manage dialog is
                // open. Cancelling flips the checkbox back and returns without a layout change.
                if (WindowStateManager.PdfManageDialog == null)        // D&Dでカレントフォルダに入っているかのチェック
                {
                    if (pdfViewerViewModel.FileViewWiondowViewModel.CheckLinkRelease())
                    {
                        if (MessageManager.QuestionOKCancel(Resources.PdfViewerMessageRotationCheck) == MessageBoxResult.Cancel)
                        {
                            pdfVR.RibbonView.ChkDoublePage.IsChecked = !pdfVR.RibbonView.ChkDoublePage.IsChecked;
                            return;
                        }
                        else
                        {
                            for (int i = 1; i < viewWindowViewModel.FileView.PdfPageViewCtrl.PageCount + 1; i++)
                            {
                                pdfViewerViewModel.FileViewWiondowViewModel.LinkReleaseInPage(i);
                            }
                        }
                    }
                }
                pdfVR.RibbonView.ChkDoublePage.IsChecked = false;
                viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout = (AvsPageLayout)((int)(viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout) - 2);

                // リンク番号枠除去
                for (int i = 0; i < pdfViewerViewModel.PdfManager.AreaList.Count; i++)
                {
                    if (pdfViewerViewModel.PdfManager.AreaList[i].LinkAreaID > 0)
                    {
                        // Returning to one page removes every linked area's link number frame and
                        // clears its ID.
                        viewWindowViewModel.DeleteLinkNumArea(pdfViewerViewModel.PdfManager.AreaList[i]);
                        pdfViewerViewModel.PdfManager.AreaList[i].LinknumAreaID = string.Empty;
                        pdfViewerViewModel.PdfManager.UpdateArea(pdfViewerViewModel.PdfManager.AreaList[i], false);
                    }
                }
                viewWindowViewModel.ChangePreviewNumber();

            }

            // Common refresh for both directions: the selection frame is cleared, guide frames are
            // brought to the front, page areas are saved and reloaded into the list, highlighting
            // is reapplied and the control's page is taken over.
            viewWindowViewModel.ClearSelectFrame();
            viewWindowViewModel.AllGuideFrameMoveForeground();

            viewWindowViewModel.SaveAreaInfoInPage();                                                                 // エリア情報の保存
            listViewModel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(pdfViewerViewModel.PdfManager.GetAreaListInPage(pdfViewerViewModel.PdfManager.PageNumber))); // エリアに関する初期化
            pdfViewerViewModel.PdfManager.HilightSetting();                                                           // 黄色蛍光の再設定
            pdfViewerViewModel.PdfManager.PageNumber = viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber;
            pdfViewerViewModel.PdfManager.UpdateAreaListOfNowPage();                                                  // 最新の表示エリア情報取得
            pdfViewerViewModel.PdfManager.SelectImportAreaList();
        }
        #endregion

        #region [共通部   右開き表示コマンド（ラジオボタン）]
        /// <summary>
        /// 右開き表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanRightView(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 右開き表示コマンド(リボン出力)
        /// </summary>
        private static void OnRightView(string isCheck)
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            // Does nothing when no document is open in the page control.
            if (viewWindowViewModel.FileView.PdfPageViewCtrl.IsOpen)
            {
                if (viewWindowViewModel.FileView.IsLinkMode)
                {
                    viewWindowViewModel.CancelLinkSetting();
                }

                bool judge = true;
                if (!String.IsNullOrEmpty(isCheck))
                {
                    judge = Boolean.Parse(isCheck);
                }

                if (judge && viewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.av_page_layout_two_column_left)
                {
                    if (pdfViewerViewModel.FileViewWiondowViewModel.CheckLinkRelease())
                    {
                        if (MessageManager.QuestionOKCancel(Resources.PdfViewerMessageRotationCheck) == MessageBoxResult.Cancel)
                        {
                            pdfVR.RibbonView.ChkRightView.IsChecked = !pdfVR.RibbonView.ChkRightView.IsChecked;
                            return;
                        }
                        else
                        {
                            for (int i = 1; i < viewWindowViewModel.FileView.PdfPageViewCtrl.PageCount + 1; i++)
                            {
                                pdfViewerViewModel.FileViewWiondowViewModel.LinkReleaseInPage(i);
                            }
                        }
                    }
                }

                // Toggles between right-to-left and left-to-right and mirrors the new direction
                // into the ribbon checkbox.
                if (viewWindowViewModel.FileView.PdfPageViewCtrl.Direction == AvsDirectionType.av_direction_r2l)
                {
                    viewWindowViewModel.FileView.PdfPageViewCtrl.Direction = AvsDirectionType.av_direction_l2r;
                    pdfVR.RibbonView.ChkRightView.IsChecked = false;
                }
                else
                {
                    viewWindowViewModel.FileView.PdfPageViewCtrl.Direction = AvsDirectionType.av_direction_r2l;
                    pdfVR.RibbonView.ChkRightView.IsChecked = true;
                }

                viewWindowViewModel.SaveAreaInfoInPage();                                               // エリア情報の保存
                pdfViewerViewModel.PdfManager.HilightSetting();                                         // 黄色蛍光の再設定
            }
        }
        #endregion

        #region [共通部   ページ前頁表示コマンド（リボン出力）]
        /// <summary>
        /// ページ前頁表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanMovePdfPrevPage(object parameter)
        {
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                // Disabled on page 1, where there is no previous page.
                if (pdfViewerViewModel.PdfManager.PageNumber == 1)
                {
                    return false; 
                }
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ページ前頁表示コマンド(リボン出力)
        /// </summary>
        private static void OnMovePdfPrevPage()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            // The current page's areas and highlighting are saved before navigating. The manager's
            // page then follows the control's reported current page.
            viewWindowViewModel.SaveAreaInfoInPage();                   // エリア情報の保存
            pdfViewerViewModel.PdfManager.HilightSetting();             // 黄色蛍光の再設定
            viewWindowViewModel.FileView.PdfPageViewCtrl.GotoPreviousPage();
            pdfViewerViewModel.PdfManager.PageNumber = viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber;
            pdfViewerViewModel.PdfManager.UpdateAreaListOfNowPage();    // 最新の表示エリア情報取得
            pdfViewerViewModel.PdfManager.SelectImportAreaList();
        }
        #endregion

        #region [共通部   ページ次頁表示コマンド（リボン出力）]
        /// <summary>
        /// ページ次頁表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanMovePdfNextPage(object parameter)
        {
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            if (WindowStateManager.PdfViewerDialog == null || !WindowStateManager.PdfViewerDialog.IsLoaded)
            {
                return false;
            }

            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView != null)
            {
                if (!pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.IsOpen)
                {
                    return false;
                }
                // Disabled when the manager's page equals the control's page count, which is the
                // last page. Without a file view, the checks in this block are skipped and the
                // command stays enabled.
                if (pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.PageCount == pdfViewerViewModel.PdfManager.PageNumber)
                {
                    return false;
                }
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ページ次頁表示コマンド(リボン出力)
        /// </summary>
        private static void OnMovePdfNextPage()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            // Same sequence as the previous-page command, moving forward instead.
            viewWindowViewModel.SaveAreaInfoInPage();                   // エリア情報の保存
            pdfViewerViewModel.PdfManager.HilightSetting();             // 黄色蛍光の再設定
            viewWindowViewModel.FileView.PdfPageViewCtrl.GotoNextPage();
            pdfViewerViewModel.PdfManager.PageNumber = viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber;
            pdfViewerViewModel.PdfManager.UpdateAreaListOfNowPage();    // 最新の表示エリア情報取得
            pdfViewerViewModel.PdfManager.SelectImportAreaList();
        }
        #endregion

        #region [共通部   拡大表示コマンド（リボン出力）]
        /// <summary>
        /// 拡大表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanExpandImage(object parameter)
        {
            if (WindowStateManager.FileViewWindowViewModel == null)
            {
                return false;
            }
            if (!WindowStateManager.FileViewWindowViewModel.CanExpandImage())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 拡大表示コマンド(リボン出力)
        /// </summary>
        private static void OnExpandImage()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            // Zoom grows by zoomValue (10) and is capped at 500; for example 495 becomes 500. The
            // status bar shows the result truncated to an integer.
            if ((viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio + zoomValue) <= 500)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio = viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio + zoomValue;
            }
            else
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio = 500;
            }

            WindowStateManager.PdfViewerViewModel.StatusBarZoomRation = (int)viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio;

        }
        #endregion

        #region [共通部   縮小表示コマンド（リボン出力）]
        /// <summary>
        /// 縮小表示コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanReduceImage(object parameter)
        {
            if (WindowStateManager.FileViewWindowViewModel == null)
            {
                return false;
            }
            if (!WindowStateManager.FileViewWindowViewModel.CanReduceImage())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 縮小表示コマンド(リボン出力)
        /// </summary>
        private static void OnReduceImage()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            // Zoom shrinks by 10 with a floor of 10; for example 15 becomes 10.
            if ((viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio - zoomValue) >= 10)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio = viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio - zoomValue;
            }
            else
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio = 10;
            }

            WindowStateManager.PdfViewerViewModel.StatusBarZoomRation = (int)viewWindowViewModel.FileView.PdfPageViewCtrl.ZoomRatio;
        }
        #endregion

        #region [領域Rectタイプ変更切り替え]
        /// <summary>
        /// 領域Rectタイプ変更切り替えコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanChangeAreaType(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 領域Rectタイプ変更切り替えコマンド
        /// </summary>
        private static void OnChangeAreaType(object parameter)
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;

            // A null parameter keeps the ribbon's current area type. OnChangeAreaShape and
            // OnAreaSelect call it this way after switching modes.
            if (parameter != null)
            {
                pdfVR.ChangeAreaType((string)parameter);
            }

            // 表示枠設定をタイプに合わせて色を変更
            ObjectProperty tempObjectProperty = viewWindowViewModel.FileView.PdfPageViewCtrl.GetDefaultObjectProperty(viewWindowViewModel.FileView.PdfPageViewCtrl.SelectMode);
            // The default drawing property for the current selection mode gets a fixed colour per
            // area type, so new frames take the type's colour. Any other type keeps the property's
            // default colour.
            if (pdfVR.SelectAreaType == PdfAreaTypeEnum.Text)
            {
                tempObjectProperty.Color = 5275888;
            }
            else if (pdfVR.SelectAreaType == PdfAreaTypeEnum.Heading)
            {
                tempObjectProperty.Color = 255;
            }
            else if (pdfVR.SelectAreaType == PdfAreaTypeEnum.Image)
            {
                tempObjectProperty.Color = 15749168;
            }

            // In input-rectangle mode, the property is stored for the text-link mode, which is the
            // mode OnChangeAreaShape uses for rectangles.
            if (viewWindowViewModel.FileView.PdfPageViewCtrl.SelectMode == AvsSelectMode.av_select_input_rect)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.SetDefaultObjectProperty(AvsSelectMode.av_select_text_link, tempObjectProperty);
            }
            else
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.SetDefaultObjectProperty(viewWindowViewModel.FileView.PdfPageViewCtrl.SelectMode, tempObjectProperty);
            }
        }
        #endregion

        #region [領域Rect形状変更切り替え]
        /// <summary>
        /// 領域Rect形状変更切り替えコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanChangeAreaShape(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 領域Rect形状変更切り替えコマンド
        /// </summary>
        private static void OnChangeAreaShape(object parameter)
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            if (parameter != null)
            {
                pdfVR.ChangeAreaShape((string)parameter);
            }

            // Each drawing shape maps to its selection mode. Select and any other shape leave the
            // mode unchanged here, since OnAreaSelect handles Select.
            if (pdfVR.SelectAreaShape == PdfAreaShapeEnum.Rect)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.SelectMode = AvsSelectMode.av_select_text_link;
            }
            if (pdfVR.SelectAreaShape == PdfAreaShapeEnum.Circle)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.SelectMode = AvsSelectMode.av_select_text_circle;
            }
            if (pdfVR.SelectAreaShape == PdfAreaShapeEnum.Polygon)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.SelectMode = AvsSelectMode.av_select_text_polygon;
            }

            // Colours are reapplied because the default property is kept per selection mode.
            OnChangeAreaType(null);
        }
        #endregion

        #region [領域選択コマンド]
        /// <summary>
        /// 領域選択コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanAreaSelect(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 領域選択コマンド
        /// </summary>
        private static void OnAreaSelect(object parameter)
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;

            if (parameter != null)
            {
                pdfVR.ChangeAreaShape((string)parameter);
            }

            if (pdfVR.SelectAreaShape == PdfAreaShapeEnum.Select)
            {
                // Only the Select shape switches the control into input-rectangle mode, with the
                // flag value 0x20 passed as given.
                viewWindowViewModel.FileView.PdfPageViewCtrl.SetSelectModeEx(AvsSelectMode.av_select_input_rect, 0x20);
            }

            OnChangeAreaType(null);
        }
        #endregion


        #region [共通部   図調整枠ＯＮ/ＯＦＦ]
        /// <summary>
        /// 図調整枠ＯＮ/ＯＦＦコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanDispFrame(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel != null)
            {
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 図調整枠ＯＮ/ＯＦＦコマンド(リボン出力)
        /// </summary>
        private static void OnDispFrame()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;

            if (viewWindowViewModel.FileView.IsLinkMode)
            {
                viewWindowViewModel.CancelLinkSetting();
            }

            // Bit 1 of CtrlStyle decides the toggle. When set, the style becomes 256 (bit clear)
            // and the checkbox is checked; when clear, the style becomes 257 (bit set) and the
            // checkbox is unchecked. Other style bits are replaced by these fixed values.
            if ((viewWindowViewModel.FileView.PdfPageViewCtrl.CtrlStyle & 1) != 0)
            {
                pdfVR.RibbonView.ChkDispFrame.IsChecked = true;
                viewWindowViewModel.FileView.PdfPageViewCtrl.CtrlStyle = 256;
            }
            else
            {
                pdfVR.RibbonView.ChkDispFrame.IsChecked = false;
                viewWindowViewModel.FileView.PdfPageViewCtrl.CtrlStyle = 257;
            }
            return;
        }
        #endregion

        #region [共通部   黄色蛍光コマンド（リボン出力）]

        #region [黄色蛍光コマンド]
        /// <summary>
        /// 黄色蛍光コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanHilight(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 黄色蛍光表示切り替えコマンド
        /// </summary>
        private static void OnHilight()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            // The ribbon flag is read after it has changed. When on, yellow highlighting is set on
            // the current page, and in two-page view also on the facing page from
            // GetOpenPagenumber when that number is positive. When off, all highlighting is
            // cleared.
            if(pdfVR.IsHilight)
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.HilightTextColor = System.Drawing.Color.Yellow;
                viewWindowViewModel.FileView.PdfPageViewCtrl.SetHilightText(viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber, -1, -1);

                // 見開き表示の場合は対向ページも蛍光表示
                if (pdfVR.IsDoublePage)
                {
                    int pageNum = pdfViewerViewModel.PdfManager.GetOpenPagenumber(viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber);
                    if (pageNum > 0)
                    {
                        viewWindowViewModel.FileView.PdfPageViewCtrl.SetHilightText(pageNum, -1, -1);
                    }
                }
            }
            else
            {
                viewWindowViewModel.FileView.PdfPageViewCtrl.ClearHilightText();
            }
               
        }
        #endregion
        #endregion
        #region [共通部   選択中のエリア削除コマンド]
        /// <summary>
        /// 選択中のエリア削除コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanSelectAreaRemoveCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;

            if (pdfViewerViewModel == null)
            {
                return false;
            }
            if (pdfViewerViewModel.PdfManager == null)
            {
                return false;
            }
            if (viewWindowViewModel == null)
            {
                return false;
            }
            if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }
            // Enabled only when the control's active object matches one of the manager's areas by
            // guide area ID, and no link or order mode is active.
            AvsObject avsObj = viewWindowViewModel.GetActiveObject();
            if (avsObj == null)
            {
                return false;
            }
            if ((viewWindowViewModel != null))
            {
                if (viewWindowViewModel.FileView.IsLinkMode)
                {
                    return false;
                }
            }

            if (pdfViewerViewModel.PdfManager.AreaList.Find(x => x.GuideAreaID == avsObj.Id) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 選択中のエリア削除コマンド
        /// </summary>
        private static void OnSelectAreaRemoveCommand()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            if (MessageManager.QuestionOKCancel(Properties.Resources.PdfViewerQuestionMessageAreaRemove) == MessageBoxResult.Cancel)
            {
                return;
            }

            try
            {
                // 画像上のエリアから図を削除
                AvsObject avsObj = viewWindowViewModel.GetActiveObject();
                // The active object is resolved to its area by guide ID. The area is dropped from
                // the manager only if the page control removed its frame.
                PdfEditInfo info = pdfViewerViewModel.PdfManager.AreaList.Find(x => x.GuideAreaID == avsObj.Id);
                if (info != null)
                {
                    // 画像から枠を削除
                    if (pdfViewerViewModel.FileViewWiondowViewModel.RemoveAreaObject(info, true))
                    {
                        // エリアリストから削除
                        pdfViewerViewModel.PdfManager.RemoveArea(info);
                        pdfViewerViewModel.PdfManager.SelectedAreaInfo = null;
                    }
                    viewWindowViewModel.ChangePreviewNumber();

                    // インポートリストの更新
                    listViewModel.ListViewControl.SelectedIndex = -1;
                    pdfViewerViewModel.PdfManager.SelectedAreaInfo = null;
                    pdfViewerViewModel.PdfManager.UpdateStatusBarPageNum();
                    // Makes WPF re-run the can-execute checks now that the active object has gone.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorPdfOpen);
            }
        }
        #endregion

        #region [共通部   リンク設定コマンド]
        /// <summary>
        /// リンク設定コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanLinkSettingCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            // Reports true while no viewer or file view exists. Otherwise the file view's
            // CanLinkMenu decides.
            if (pdfViewerViewModel == null)
            {
                return true;
            }
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView == null)
            {
                return true;
            }
            return pdfViewerViewModel.FileViewWiondowViewModel.FileView.CanLinkMenu();
        }

        /// <summary>
        /// リンク設定コマンド
        /// </summary>
        private static void OnLinkSettingCommand()
        {
            WindowStateManager.FileViewWindowViewModel.LinkSetting();
        }
        #endregion

        #region [共通部   リンク解除コマンド]
        /// <summary>
        /// リンク解除コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanLinkReleaseCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel == null)
            {
                return true;
            }
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView == null)
            {
                return true;
            }
            return pdfViewerViewModel.FileViewWiondowViewModel.FileView.CanRemoveLinkMenu();
        }

        /// <summary>
        /// リンク解除コマンド
        /// </summary>
        private static void OnLinkReleaseCommand()
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            // After the release, list and manager selection are cleared and the status bar page
            // display is refreshed.
            viewWindowViewModel.LinkRelease();
            listViewModel.ListViewControl.SelectedIndex = -1;
            pdfViewerViewModel.PdfManager.SelectedAreaInfo = null;
            pdfViewerViewModel.PdfManager.UpdateStatusBarPageNum();
        }
        #endregion

        #region [共通部   文字部分黄色蛍光コマンド（リボン出力）]
        /// <summary>
        /// 文字部分黄色蛍光コマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanTextHilight(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 文字部分黄色蛍光コマンド
        /// </summary>
        private static void OnTextHilight()
        {
            PdfViewerRibbonViewModel pdfViewerRibbonViewModel = WindowStateManager.PdfViewerRibbonViewModel;
            pdfViewerRibbonViewModel.RibbonView.ChkHightLight.IsChecked = !pdfViewerRibbonViewModel.RibbonView.ChkHightLight.IsChecked;
            HilightCommand.ExecuteWithCan(null);
        }
        #endregion

        #region [共通部   倍率変更]
        /// <summary>
        /// 倍率変更実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanChangeZoomRation(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 倍率変更処理
        /// </summary>
        private static void OnChangeZoomRation()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;

            // Applies the zoom typed into the status bar. No range is enforced here, unlike the 10
            // to 500 limits of the expand and reduce commands.
            pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.ZoomRatio = (float)(pdfViewerViewModel.StatusBarZoomRation);
        }
        #endregion

        #region [共通部   方向変更]
        /// <summary>
        /// 方向変更実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanChangeRotate(object parameter)
        {
            if (WindowStateManager.PdfViewerViewModel == null)
            {
                return false;
            }
            if (WindowStateManager.PdfViewerDialog == null || !WindowStateManager.PdfViewerDialog.IsLoaded)
            {
                return false;
            }
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView != null)
            {
                if (!pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.IsOpen)
                {
                    return false;
                }
                if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 方向変更処理
        /// </summary>
        private static void OnChangeRotate(Object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            int pageNumber = pdfViewerViewModel.PdfManager.PageNumber;

            // Only the current page is rotated. If it has links, the user confirms first; the
            // page's links are then released and its order numbers turned to match.
            if (pdfViewerViewModel.FileViewWiondowViewModel.CheckLinkReleaseInPage(pageNumber))
            {
                if (MessageManager.QuestionOKCancel(Resources.PdfViewerMessageRotationCheck) == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // "Right" rotates by 90 degrees. Any other value, including null, rotates by 270.
            if ((string)parameter == "Right")
            {
                pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.RotatePages(pageNumber, 90);
            }
            else
            {
                pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.RotatePages(pageNumber, 270);
            }

            // リンク解除
            pdfViewerViewModel.FileViewWiondowViewModel.LinkReleaseInPage(pageNumber);
            // 登録順番号表示の向き変更
            pdfViewerViewModel.FileViewWiondowViewModel.RotateOrderNumber(pageNumber);
            listViewModel.AreaListView.importAreaList.SelectedIndex = -1;   // 見開きの場合左側を方向転換したらリンク先を表示したままにするため
            // The page number is written back so the manager and status bar refer to the rotated
            // page.
            pdfViewerViewModel.PdfManager.PageNumber = pageNumber;
            pdfViewerViewModel.PdfManager.UpdateStatusBarPageNum();

        }
        #endregion

        #region [共通部   領域Rectタイプ変更ラジオボタン]
        /// <summary>
        /// 領域Rectタイプ変更ラジオボタンコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanChangeArea(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 領域Rectタイプ変更ラジオボタンコマンド
        /// </summary>
        private static void OnChangeArea(object parameter)
        {
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            // The parameter must be a boxed PdfAreaTypeEnum. The change targets the file view's
            // active object.
            viewWindowViewModel.ChangeArea((PdfAreaTypeEnum)parameter, viewWindowViewModel.FileView.ActiveObjectID);
        }

        #endregion

        #region [共通部   文起こし]
        /// <summary>
        /// 文起こし実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanTextConfirmCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;

            if (viewWindowViewModel == null || viewWindowViewModel.FileView == null || pdfViewerViewModel == null)
            {
                return false;
            }

            if (!viewWindowViewModel.FileView.PdfPageViewCtrl.IsOpen)
            {
                return false;
            }

            AvsObject avsObj = viewWindowViewModel.GetActiveObject();
            if (avsObj == null)
            {
                return false;
            }

            PdfEditInfo info = pdfViewerViewModel.PdfManager.AreaList.Find(x => x.GuideAreaID == avsObj.Id);
            if (info == null)
            {
                return false;
            }

            // Text confirmation is only for heading and text areas. Image areas are excluded.
            if (info.AreaType != PdfAreaTypeEnum.Heading && info.AreaType != PdfAreaTypeEnum.Text)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文起こしコマンド
        /// </summary>
        private static void OnTextConfirmCommand()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel viewWindowViewModel = WindowStateManager.FileViewWindowViewModel;
            PdfDocAccess docAccess = new PdfDocAccess();
            PdfViewerRibbonViewModel pdfVR = WindowStateManager.PdfViewerRibbonViewModel;
            try
            {
                if(viewWindowViewModel.FileView.IsLinkMode)
                {
                    viewWindowViewModel.CancelLinkSetting();
                }
                // Area info for the page is saved first so the manager's list holds the current
                // frames before the lookup.
                viewWindowViewModel.SaveAreaInfoInPage();
                AvsObject avsObj = viewWindowViewModel.GetActiveObject();
                PdfEditInfo data = pdfViewerViewModel.PdfManager.AreaList.Find(x => x.GuideAreaID == avsObj.Id);

                if (data != null)
                {
                    List<PdfEditInfo> textList = new List<PdfEditInfo>();
                    PdfEditInfo linkData = null;
                    // A linked area is confirmed together with its partner, ordered by page. For
                    // example, an area on page 4 linked to page 5 gives [data, linkData], and
                    // equal pages put the partner first.
                    if (data.LinkAreaID > 0)
                    {
                        linkData = pdfViewerViewModel.PdfManager.AreaList.Find(x => x.AreaID == data.LinkAreaID);
                        if (data.PageNumber < linkData.PageNumber)
                        {
                            textList.Add(data);
                            textList.Add(linkData);
                        }
                        else
                        {
                            textList.Add(linkData);
                            textList.Add(data);
                        }
                    }
                    else
                    {
                        textList.Add(data);
                    }

                    docAccess.TextConfirm(textList);
                }
                // Afterwards the manager follows the control's page and reloads that page's areas,
                // whether or not an area was found.
                pdfViewerViewModel.PdfManager.PageNumber = viewWindowViewModel.FileView.PdfPageViewCtrl.CurrentPageNumber;
                pdfViewerViewModel.PdfManager.UpdateAreaListOfNowPage();
                pdfViewerViewModel.PdfManager.SelectImportAreaList();
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown with the image-to-text warning message.
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageWarningImage2TextChange);
            }
        }
        #endregion

        #region [共通部   全てのエリアにチェック状態にする]
        /// <summary>
        /// 全てのエリアにチェック状態にするのコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanAllAreaCheckONCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel == null)
            {
                return false;
            }
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView == null)
            {
                return false;
            }
            if (!pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.IsOpen)
            {
                return false;
            }
            if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// エリアをインポート対象にする
        /// </summary>
        private static void OnAllAreaCheckONCommand()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            // Only the manager's current page is affected. Each area is marked for import and
            // stored through UpdateArea.
            List<PdfEditInfo> list = pdfViewerViewModel.PdfManager.GetAreaListInPage(pdfViewerViewModel.PdfManager.PageNumber);
            foreach (PdfEditInfo area in list)
            {
                area.IsImport = true;
                pdfViewerViewModel.PdfManager.UpdateArea(area, false);
            }

            // チェックボックスで更新後、選択行を再び設定することで見開きの場合左側を選択状態にする）
            int selectListLine  = listViewModel.AreaListView.importAreaList.SelectedIndex;
            listViewModel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(list));
            listViewModel.AreaListView.importAreaList.SelectedIndex = selectListLine;
        }
        #endregion

        #region [共通部   全てのエリアにチェック解除]
        /// <summary>
        /// 全てのエリアにチェック解除のコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanAllAreaCheckOFFCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel == null)
            {
                return false;
            }
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView == null)
            {
                return false;
            }
            if (!pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.IsOpen)
            {
                return false;
            }
            if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// エリアをインポート対象外にする
        /// </summary>
        private static void OnAllAreaCheckOFFCommand()
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            // Mirror of the check-on command: every area of the current page gets IsImport false.
            List<PdfEditInfo> list = pdfViewerViewModel.PdfManager.GetAreaListInPage(pdfViewerViewModel.PdfManager.PageNumber);
            foreach (PdfEditInfo area in list)
            {
                area.IsImport = false;
                pdfViewerViewModel.PdfManager.UpdateArea(area, false);
            }

            // チェックボックスで更新後、選択行を再び設定することで見開きの場合左側を選択状態にする）
            int selectListLine  = listViewModel.AreaListView.importAreaList.SelectedIndex;
            listViewModel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(list));
            listViewModel.AreaListView.importAreaList.SelectedIndex = selectListLine;
        }
        #endregion

        #region [共通部   全てのエリアを削除する]
        /// <summary>
        /// 全てのエリアを削除するのコマンド実行条件
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>使用可／使用不可</returns>
        private static bool CanAllAreaDeleteCommand(object parameter)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            if (pdfViewerViewModel == null)
            {
                return false;
            }
            if (pdfViewerViewModel.FileViewWiondowViewModel.FileView == null)
            {
                return false;
            }
            if (!pdfViewerViewModel.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.IsOpen)
            {
                return false;
            }
            if (pdfViewerViewModel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 全てのエリアを削除するのコマンド
        /// </summary>
        private static void OnAllAreaDeleteCommand()
        {
            if (MessageManager.QuestionOKCancel(Resources.PdfViewerDeleteAllAreaMessage) == MessageBoxResult.Cancel)
            {
                return;
            }

            // After confirmation, the file view model removes every area and the status bar is
            // refreshed.
            WindowStateManager.FileViewWindowViewModel.AllAreaDelete();
            WindowStateManager.PdfViewerViewModel.PdfManager.UpdateStatusBarPageNum();
        }
        #endregion

        #region [インポート用部品]
        /// <summary>
        /// 画像ファイルコピー
        /// </summary>
        /// <param name="source">コピー元</param>
        /// <param name="dest">コピー先</param>
        /// <param name="imageList">コピーしたファイルのリスト</param>
        /// <returns></returns>
        private static bool CopyImageFile(string source, string dest, List<string> imageList)
        {
            bool result = true;
            try
            {
                // Only ".png" and ".jpg" entries are copied, with a case-sensitive extension
                // comparison, and each destination path is recorded. VB CopyFile does not
                // overwrite, so an image whose name already exists in the destination throws.
                foreach (var file in Directory.EnumerateFileSystemEntries(source))
                {
                    if (Path.GetExtension(file).Equals(".png") || Path.GetExtension(file).Equals(".jpg"))
                    {
                        Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(file, Path.Combine(dest, Path.GetFileName(file)));
                        imageList.Add(Path.Combine(dest, Path.GetFileName(file)));
                    }
                }
            }
            catch
            {
                // 失敗した場合はファイルを削除
                foreach (var image in imageList)
                {
                    // On failure, for each recorded name the same-named file in the source folder
                    // is deleted and false is returned. imageList keeps the entries added before
                    // the failure.
                    if (File.Exists(Path.Combine(source, Path.GetFileName(image))))
                    {
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(Path.Combine(source, Path.GetFileName(image)));
                    }
                }
                result = false;
            }

            return result;
        }

        /// <summary>
        /// ｈｔｍｌのコピー
        /// </summary>
        /// <param name="srcList">コピー元パス(src)のリスト</param>
        /// <param name="destList">コピー先パス(dest)のリスト</param>
        /// <param name="startIndex">コピー開始番号</param>
        /// <returns></returns>
        private static bool CopyHtmlFiles(List<string> srcList, List<string> destList, int startIndex)
        {
            bool result = true;
            try
            {
                string currentFldProjectFldFileName = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
                // Copying starts at startIndex, which is 0 or 1, so one source file with
                // startIndex 1 copies nothing and returns true. Each copy gets a new workspace
                // name from the HTML template. An exception stops the loop, keeps the earlier
                // destList entries and returns false.
                for (int i = startIndex; i < srcList.Count(); i++)
                {
                    string tmpHtml = string.Empty;

                    tmpHtml = Path.Combine(currentFldProjectFldFileName, CommonFunctions.GetNewFileName(currentFldProjectFldFileName, Resources.HtmlFileNameTemplate, 99999));
                    Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(srcList.ElementAt(i), tmpHtml);
                    destList.Add(tmpHtml);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// PDFから取出し
        /// </summary>
        /// <param name="isTopHeading">ドキュメント先頭見出しフラグ</param>
        /// <returns>ｈｔｍｌ作成成功/失敗</returns>
        private static bool GetHtmlFromPdf(bool canPhraseStart, ref bool isTopHeading, ref bool isSelectedPhlaseImported , ref int areaNum)
        {
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            SentenceEditViewModel  sentenceViewModel   = WindowStateManager.SentenceEditViewModel;
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;


            bool result = false;
            bool isImage = false;

            // 取込対象エリアリストの抜き出し
            pdfViewerViewModel.PdfManager.PrepareImportList();
            // PrepareImportList builds the manager's ImportList. Its count goes back through
            // areaNum so the caller can tell "nothing to import" apart from other failures.
            areaNum = pdfViewerViewModel.PdfManager.ImportList.Count;

            if (areaNum != 0)
            {
                // 先頭挿入が見出しでの取込みが可能かチェック
                PdfEditInfo topInfo = pdfViewerViewModel.PdfManager.GetFirstImportArea();

                // A null first area is reported to the caller as zero areas.
                if (topInfo == null)
                {
                    areaNum = 0;
                    // エラーメッセージの出力は呼び出し側
                    return false;
                }

                if (topInfo.AreaType == PdfAreaTypeEnum.Heading)
                {
                    isTopHeading = true;
                }
                if (topInfo.AreaType == PdfAreaTypeEnum.Image)
                {
                    isImage = true;
                }


                // 見出し有りの場合の処理
                var headingTemp = (from a in pdfViewerViewModel.PdfManager.ImportList orderby a.PageNumber, a.OrderManagedNumber where (a.IsImport == true && a.AreaType == PdfAreaTypeEnum.Heading) select a);
                ObservableCollection<PdfEditInfo> headingList = new ObservableCollection<PdfEditInfo>(headingTemp);
                if (headingList.Count > 0)
                {
                    // When headings exist and a phrase is selected, a non-text phrase is allowed
                    // only if it is a section and the first area is a heading. An itemized list at
                    // the insertion point is refused. Each refusal clears the heading flag so the
                    // caller shows the heading message.
                    if (phraseViewModel.SelectedItem != null)
                    {
                        // 挿入位置が見出し以外の場合は見出しを挿入できない
                        if (phraseViewModel.SelectedItem.Type != PhraseTypes.Text)
                        {
                            if (!isTopHeading || phraseViewModel.SelectedItem.Type != PhraseTypes.Section)
                            {
                                // エラーメッセージは上位
                                isSelectedPhlaseImported = false;
                                return false;
                            }
                        }

                        // 挿入位置の前がリスト文は挿入できない
                        string phraeID = phraseViewModel.SelectedItem.TextID;
                        if (sentenceViewModel.BrowserControl.IsItemization)
                        {
                            isSelectedPhlaseImported = false;
                            return false;
                        }
                    }

                    // Once the browser document has loaded, a figure in the selection also
                    // prevents importing headings.
                    if (sentenceViewModel.BrowserControl.IsDocumentCompleated)
                    {
                        if (sentenceViewModel.BrowserControl.IsFigureInSelection)
                        {
                            isSelectedPhlaseImported = false ;
                            return false;
                        }
                    }
                }


                // For insertion at the document top, a top image area or a top non-heading area is
                // accepted only without a browser selection, and the import dialog is told a
                // heading must be inserted or converted. isTopHeading then becomes true, so the
                // caller imports every file as sections.
                if (!canPhraseStart)
                {
                    // 図文書先頭挿入における文起こしされていない場合、警告を出す
                    if (isImage)
                    {
                        if (sentenceViewModel.BrowserControl.GetSelection().Length != 0)
                        {
                            return false;
                        }
                        WindowStateManager.ImportManageDialogViewModel.IsTopAreaInsertHeading = true; 
                    }
                    else if (!isTopHeading)
                    {
                        // 先頭が見出し文書でないなら挿入不可
                        if (sentenceViewModel.BrowserControl.GetSelection().Length != 0)
                        {
                            return false;
                        }
                        WindowStateManager.ImportManageDialogViewModel.IsTopAreaChangeHeading = true; 
                    }

                    isTopHeading = true;
                }

                // Only after every rule check passes does the manager extract the HTML into the
                // temp folder. Its result becomes this method's result.
                result = pdfViewerViewModel.PdfManager.ImportPdfData();
            }


            return result;
        }
        /// <summary>
        /// ｈｔｍｌファイルのペースト
        /// </summary>
        /// <param name="htmlPath">取出しファイルフルパス</param>
        /// <returns>ペースト成功/失敗</returns>
        private static bool PasteHtml(string htmlPath)
        {
            List<string> idList = new List<string>();
            string html = string.Empty;
            // The HTML is read and its span IDs collected. Content longer than the configured
            // paste limit is refused with its own message, other failures show the general import
            // error, and empty content is treated as success without a paste.
            bool result = ReadHtmlData(htmlPath, out html, idList);

            if (result)
            {
                // ペーストしても文字数制限を超える場合は処理しない
                if (html.Length > Properties.Settings.Default.MaxPasteTextLen)
                {
                    MessageManager.Error(Resources.MessageErrorPastePDFTextLength);
                    return false;
                }

                if (!string.IsNullOrEmpty(html))
                {
                    result = ImportHtmlText(html, idList);
                }
            }

            if (!result)
            {
                MessageManager.Error(Resources.PdfViewerMessageErrorImport);
            }


            return result;
        }
        /// <summary>
        /// ｈｔｍｌ読み込み
        /// </summary>
        /// <param name="htmlPath">対象ｈｔｍｌパス</param>
        /// <param name="html">パースされたｈｔｍｌ文字列</param>
        /// <param name="idList">テキストスパンのｉｄリスト</param>
        /// <returns>読み込み成功/失敗</returns>
        private static bool ReadHtmlData(string htmlPath, out string html, List<string> idList)
        {
            bool result = false;
            html = string.Empty;

            try
            {
                StreamReader objReader = new StreamReader(htmlPath, new System.Text.UTF8Encoding(false));
                // The file content is wrapped in a <pdf> root so that a fragment with several
                // top-level elements parses as one XML element. Any read or parse error is logged
                // and false is returned.
                string fileInput = "<" + "pdf" + ">" + objReader.ReadToEnd() + "</" + "pdf" + ">";
                objReader.Close();

                XElement element = XElement.Parse(fileInput, LoadOptions.PreserveWhitespace);
                if (element != null)
                {
                    // id属性を持つspanのidを収集する
                    var textElements = element.Descendants()
                                        .Where(el => el.Name.LocalName.ToLower().Equals("span") && (el.FirstAttribute.Name.ToString().ToLower().Equals("id")))
                                        .Select(el => el.FirstAttribute.Value.ToString());
                    // Span IDs are collected, in document order, from spans whose first attribute
                    // is id. Spans that carry id in another position are not collected.
                    if (textElements != null && textElements.Count() > 0)
                    {
                        idList.AddRange(textElements);
                    }


                    // htmlの中身だけ残す
                    html = element.ToString(SaveOptions.DisableFormatting).Replace("<" + "pdf" + ">", string.Empty).Replace("</" + "pdf" + ">", string.Empty);
                    // The wrapper tags are removed by string replacement after serializing without
                    // formatting, so the whitespace preserved at load is kept.
                    result = true;
                }
            }
            catch (Exception e)
            {
                CommonFunctions.WriteLog(e);
            }


            return result;
        }

        /// <summary>
        /// DBへのインポートを行う
        /// </summary>
        /// <param name="sectionID">現在のセクションID</param>
        /// <returns>挿入したセクションidリストを返す</returns>
        private static List<string> ImportHtmlFiles(string sectionID)
        {
            // importの実行
            ContentConverter.ContentConverterArgs args = new ContentConverter.ContentConverterArgs();
            // Converter arguments are the destination project ID, the database path, the current
            // section as the single anchor, and the content info.
            args.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
            args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
            args.Sections = new string[] { sectionID };

            //CntInfo情報格納
            args.Info.CntInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();

            // IsVertical is set only for the "ar" language code and cleared for any other.
            if (args.Info.CntInfo.Language == LanguageTyps.ar.ToString())
            {
                args.Info.CntInfo.IsVertical = true;
            }
            else
            {
                args.Info.CntInfo.IsVertical = false;
            }


            ProgressDialog progressDialog = new ProgressDialog();

            // ImportProducerHtml runs as the dialog's work handler with args as its argument. A
            // false return from ShowDialog means cancel, a database error or an exception.
            progressDialog.DoWork += ImportProducerHtml;

            if (!progressDialog.ShowDialog(false, Properties.Resources.ProgressDialogImportTitle, Properties.Resources.PdfViewerSectionImport, 100, args))
            {
                // On failure, project elements are refreshed, the copied workspace HTML files are
                // deleted, and the result becomes an exception. Cancel and Ignore map to
                // CommandExecuteException, and anything else rethrows the worker's exception.
                DaisyAuthoringSingleton.Instance.RefreshProjectElements();

                foreach(string path in importHtmlPaths)
                {
                    if (File.Exists(path))
                    {
                        // コピーしたいhtmlファイルも削除
                        File.Delete(path);
                    }
                }

                switch (progressDialog.Result)
                {
                    case WindowsForms.DialogResult.Cancel:
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    case WindowsForms.DialogResult.Ignore:
                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "Import");
                    default:
                        throw (Exception)progressDialog.ResultArgument;
                }
            }

            // On success, the project is refreshed and reopened, and the section IDs collected by
            // the worker are returned.
            DaisyAuthoringSingleton.Instance.RefreshProjectElements();
            ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);

            return new List<string>(args.InsertedSections);
        }

        /// <summary>
        /// Production本体部分
        /// </summary>
        /// <param name="sender" ></param>
        /// <param name="args"></param>
        private static void ImportProducerHtml(Object sender, DoWorkEventArgs args)
        {
            ContentConverter converter = new ContentConverter(Velvevio.Renlevan.Authoring.Properties.Settings.Default.AppDataPath);
            ContentConverter.ContentConverterArgs arguments = (ContentConverter.ContentConverterArgs)args.Argument;

            List<string> importSections = new List<string>();
            List<string> importHtmls = new List<string>();
            for (int i = 0; i < importHtmlPaths.Count(); i++)
            {
                // Progress is split evenly: file i of n starts at i*100/n percent, so three files
                // start at 0, 33 and 66.
                converter.BasePercentProgress = i * 100 / importHtmlPaths.Count();
                converter.Denominator = importHtmlPaths.Count();

                arguments.SrcPath = importHtmlPaths.ElementAt(i);
                converter.Html2DBConverter(sender, args);
                // Stops at the first file whose conversion reports false or when cancellation is
                // pending. Sections from files converted before that one are kept.
                if (!(bool)args.Result || ((BackgroundWorker)sender).CancellationPending)
                {
                    break;
                }
                importSections.AddRange(arguments.InsertedSections);
            }


            // The progress base is reset, and the collected IDs replace the per-file
            // InsertedSections, which ImportHtmlFiles returns.
            converter.BasePercentProgress = 0;
            converter.Denominator = 1;
            arguments.InsertedSections = importSections.ToArray();
        }
        /// <summary>
        /// text文字列挿入
        /// </summary>
        /// <param name="htmlText">挿入文字列</param>
        /// <param name="idList">挿入文字列ｉｄリスト</param>
        /// <returns>挿入成功/失敗</returns>
        private static bool ImportHtmlText(string htmlText, List<string> idList)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(htmlText))
            {
                UndoRedoDaisyEditBrowser browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();

                try
                {
                    // 挿入後のための調整
                    long maxTextID = WindowStateManager.SentenceEditViewModel.MaxTextID;
                    WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextID + idList.Count;

                    result = browser.TextPaste(htmlText, idList, string.Empty, true);
                }
                finally
                {
                    sw.Stop();

                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Viewerを最前面に出す
        /// </summary>
        private static void ActivateViewerWindow()
        {
            Window mainWindow = WindowStateManager.MainWindow;
            // Restores and activates each viewer among the main window's owned dialogs. Unlike
            // OnStartPdfViewer, it never creates a viewer.
            foreach (Window o in mainWindow.OwnedWindows)
            {
                if (o is BaseDialog)
                {
                    if (((BaseDialog)o).Name.Equals("PDFViewer"))
                    {
                        if (((BaseDialog)o).WindowState == WindowState.Minimized)
                        {
                            ((BaseDialog)o).WindowState = WindowState.Normal;
                        }

                        ((BaseDialog)o).Activate();
                    }
                }
            }
        }

        #region 各種メンバ定義
        // Window切替コマンド
        private static BaseCommand windowSwitchCommand = null;
        // PDF Viewer表示用コマンド
        private static BaseCommand startPdfViewerCommand = null;
        // PDF管理ダイアログ表示コマンド
        private static BaseCommand openPdfManageDialogCommand = null;
        // 新規PDF取込みダイアログ表示コマンド
        private static BaseCommand openNewPdfDialogCommand = null;
        // 新規PDF取込みコマンド
        private static BaseCommand openNewPdfCommand = null;
        // PDF表示コマンド
        private static BaseCommandGenericArg<string> openPdfCommand = null;
        // PDF編集情報保存用コマンド
        private static BaseCommand savePdfEditInfoCommand = null;
        // PDF編集完了用コマンド
        private static BaseCommand finishPdfEditCommand = null;
        // PDF Viewer終了用コマンド
        private static BaseCommand closeViewerDialogCommand = null;
        // PDF削除コマンド
        private static BaseCommandGenericArg<string> removePdfCommand = null;
        // 順序設定ダイアログ表示コマンド
        private static BaseCommand openOrderSettingDialogCommand = null;
        // インポート管理ダイアログ表示コマンド
        private static BaseCommand openImportManageDialogCommand = null;
        // 順序設定し直しコマンド
        private static BaseCommand cancelOrderSettingCommand = null;
        // 順序決定コマンド
        private static BaseCommand setOrderSettingCommand = null;
        // エリアの削除コマンド(図Area右クリックメニュー)
        private static BaseCommand removeSelectAreaFromImageCommand = null;
        // エリアの削除コマンド(リストArea右クリックメニュー)
        private static BaseCommand removeSelectAreaFromListCommand = null;
        // 選択エリアのタイプ(見出し、本文、図)を変更するコマンド（図Rect右クリック）
        private static BaseCommandGenericArg<string> setAreaTypeFromImageCommand = null;
        // 選択エリアのタイプ(見出し、本文、図)を変更するコマンド（リストArea右クリック）
        private static BaseCommandGenericArg<string> setAreaTypeFromListCommand = null;
        // AreaとPointの当たり判定チェック用（インポート用ではない）
        private static BaseCommand checkPointInAreaCommand = null;
        // PDF取込み
        private static BaseCommand importPdfDataCommand = null;
        // 別枠表示コマンド（ラジオボタン）
        private static BaseCommandGenericArg<string> coverAnotherCommand = null;
        // ２ページ見開き表示コマンド（ラジオボタン）
        private static BaseCommand doublePageCommand = null;
        // 右開き表示コマンド（ラジオボタン）
        private static BaseCommandGenericArg<string> rightViewCommand = null;
        // ページ前頁表示コマンド（リボン出力）
        private static BaseCommand movePdfPrevPageCommand = null;
        // ページ次頁表示コマンド（リボン出力）
        private static BaseCommand movePdfNextPageCommand = null;
        // 拡大表示コマンド（リボン出力）
        private static BaseCommand expandImageCommand = null;
        // 縮小表示コマンド（リボン出力）
        private static BaseCommand reduceImageCommand = null;
        // 表示領域Typeを変えるコマンド
        private static BaseCommandGenericArg<object> changeAreaTypeCommand = null;
        // 表示領域Shapeを変えるコマンド
        private static BaseCommandGenericArg<object> changeAreaShapeCommand = null;
        // 表示領域の選択コマンド
        private static BaseCommandGenericArg<object> changeAreaSelectCommand = null;
        // 図調整枠ＯＮ/ＯＦＦ表示切替
        private static BaseCommand dispFrameCommand = null;
        // Window位置を初日期値に戻すコマンド
        private static BaseCommand windowDefaultCommand = null;
        // 拡縮率
        private static float zoomValue = 10;
        // 黄色蛍光コマンド
        private static BaseCommand hilightCommand = null;
        // 選択エリア削除コマンド
        private static BaseCommand selectAreaRemoveCommand = null;
        // リンク設定
        private static BaseCommand linkSettingCommand = null;
        // リンク解除
        private static BaseCommand linkReleaseCommand = null;
        // 選択種別変更
        private static BaseCommandGenericArg<object> changeAreaCommand = null;
        // 文字部分黄色蛍光コマンド（リボン出力）
        private static BaseCommand textHilightCommand = null;
        // 倍率変更コマンド
        private static BaseCommand changeZoomRationCommand = null;
        // 方向変更コマンド
        private static BaseCommandGenericArg<object> changeRotateCommand = null;

        // 文起こし
        private static BaseCommand textConfirmCommand = null;
        // 全てのエリアにチェック状態にする
        private static BaseCommand allAreaCheckONCommand = null;
        // 全てのエリアにチェック解除
        private static BaseCommand allAreaCheckOFFCommand = null;
        // 全てのエリアを削除する
        private static BaseCommand allAreaDeleteCommand = null;

        #endregion

    }
}
