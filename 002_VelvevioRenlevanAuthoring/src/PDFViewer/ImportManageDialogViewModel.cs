/*
 * Backs the PDF import settings dialog. Most options read and write Settings.Default directly; the
 * four area options instead push an import mode into the PDF manager reached through
 * WindowStateManager. ImportPdfCommand is enabled only while a PDF page view is open. Running it
 * checks the page range, saves the current page's areas, runs the shared import command, leaves
 * import mode and closes the dialog, and also closes its owner when IsImportOK is set. A failed
 * import is logged and reported, and a CommandExecuteException also brings the manager's page and
 * area lists back in line with the viewer.
 */
using Microsoft.VisualBasic;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// マニュアルモード[PDF取得ダイアログ]画面用のViewModel
    /// </summary>
    public class ImportManageDialogViewModel : DialogViewModelBase
    {
        //===============================================================================================
        // メンバ変数

        #region メンバ変数

        protected   BaseCommand     importPdfCommand;

        private bool isAllFrame;            // 文書全体枠のデータのみ取得する場合

        private bool isSelectedFrame;                       // 選択された枠のみ取得する場合
        
        private bool isSpecifiedFrame;      //指定したページの文書全体枠のデータのみ取得する場合

        /// <summary>
        /// isDispFrame starts true while the other three flags start false, but nothing sets
        /// ImportMode until one of the option setters runs.
        /// </summary>
        private bool isDispFrame = true;    //表示ページの枠取得する場合

        private bool isImportOK;            //終了ボタン押下時のデータ取得OK

        /// <summary>
        /// Initial range text; InputCheck reads it only when isSpecifiedFrame is true.
        /// </summary>
        private string specifiedPage = "1-2";        //指定したページ範囲

        private bool isTopAreaChangeHeading;//見出しレベルを変更する
        private bool isTopAreaInsertHeading;//見出しレベルを挿入する


        #endregion

        //===============================================================================================
        // コンストラクタ

        /// <summary>
        /// デフォルト コンストラクタ
        /// </summary>
        public ImportManageDialogViewModel()
        {
            //PDFビューワの取り込み方法設定ダイアログのビューモデルクラスをWindowStateManagerに登録
            WindowStateManager.ImportManageDialogViewModel = this;
        }

        //===============================================================================================
        //　プロパティ

        #region プロパティ

        /// <summary>
        /// 画像を取得する時の解像度
        /// </summary>
        public int ImageDpi
        {
            get { return Settings.Default.PdfViewerImageDpi; }

            set
            {
                // Out-of-range values are clamped rather than rejected: 400 is stored as 300 and
                // 30 as 60, and the notification is raised after the clamped value is in Settings.
                if (value < 60)
                {
                    value = 60;
                }
                else if (value > 300)
                {
                    value = 300;
                }

                Settings.Default.PdfViewerImageDpi = value;
                this.OnPropertyChanged("ImageDpi");
            }
        }

        /// <summary>
        /// 表示ページの枠データのみ取る場合
        /// </summary>
        public bool IsDispFrame
        {
            set
            {
                // Only a true value changes ImportMode; false just clears the flag, so whichever
                // of the four area options was last set to true decides the mode the PDF manager
                // uses.
                if (value)
                {
                    WindowStateManager.PdfViewerViewModel.PdfManager.ImportMode = PdfImportAreaModeEnum.FrameOfDisplayedPage;
                    isDispFrame = true;
                }
                else
                {
                    isDispFrame = false;
                }
            }
            get
            {
                return isDispFrame;
            }
        }

        /// <summary>
        /// 文書全体枠のデータのみ取る場合
        /// </summary>
        public bool IsAllFrame
        {
            set
            {
                if (value)
                {
                    // Same pattern as IsDispFrame: true selects FrameOfAllPage, false leaves
                    // ImportMode as it is.
                    WindowStateManager.PdfViewerViewModel.PdfManager.ImportMode = PdfImportAreaModeEnum.FrameOfAllPage;
                    isAllFrame = true;
                }
                else
                {
                    isAllFrame = false;
                }
            }
            get
            {
                return isAllFrame;
            }
        }

        /// <summary>
        /// 選択された枠のみ取得する場合
        /// </summary>
        public bool IsSelectedFrame
        {
            set
            {
                if (value)
                {
                    WindowStateManager.PdfViewerViewModel.PdfManager.ImportMode = PdfImportAreaModeEnum.SelectingFrame;
                    isSelectedFrame = true;
                }
                else
                {
                    isSelectedFrame = false;
                }
            }
            get
            {
                return isSelectedFrame;
            }
        }
        
        /// <summary>
        /// 指定したページの文書全体枠のデータのみ取る場合
        /// </summary>
        public bool IsSpecifiedFrame
        {
            set
            {
                if (value)
                {
                    WindowStateManager.PdfViewerViewModel.PdfManager.ImportMode = PdfImportAreaModeEnum.FrameOfSpecifiedPage;
                    isSpecifiedFrame = true;
                }
                else
                {
                    isSpecifiedFrame = false;
                }
            }
            get
            {
                return isSpecifiedFrame;
            }
        }

        /// <summary>
        /// 指定ページ
        /// </summary>
        public string SpecifiedPage
        {
            // Kept exactly as typed, full-width digits included; validation is left to InputCheck
            // when the import runs.
            set { specifiedPage = value; }
            get { return specifiedPage; }
        }

        /// <summary>
        /// ルビのみをモノルビに変換する場合
        /// </summary>
        public bool IsRubyMono
        {
            // Read and written straight through Settings.Default, so the value outlives this view
            // model instance.
            set { Settings.Default.PdfImportMonoRuby = value; }
            get { return Settings.Default.PdfImportMonoRuby; }
        }

        /// <summary>
        /// 終了ボタン押下時にデータ取得OKかどうか
        /// </summary>
        public bool IsImportOK
        {   
            // OnImportPdfCommand reads this to decide whether the owner window closes along with
            // this dialog.
            set { isImportOK = value; }
            
            get { return isImportOK; }
        }

        /// <summary>
        /// OCRで文字認識する場合
        /// </summary>
        public bool IsRecognizeOCRCheck
        {
            set
            {
                // Each input language keeps its own OCR flag: Arabic uses the _Ar setting, English
                // the _En one, and every other language shares PdfViewerIsRecognizeOCR. With
                // English input, for example, setting true leaves the Arabic and shared flags
                // unchanged.
                if(Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Arabic)
                {
                    Settings.Default.PdfViewerIsRecognizeOCR_Ar = value;
                }
                else if(Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.English)
                {
                    Settings.Default.PdfViewerIsRecognizeOCR_En = value;
                }
                else
                {
                    Settings.Default.PdfViewerIsRecognizeOCR = value;
                }

                this.OnPropertyChanged("IsRecognizeOCR");
            }

            get
            {
                // Mirrors the setter's branching, so the value returned depends on the
                // InputLanguage in effect at the time of reading.
                if(Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Arabic)
                {
                    return Settings.Default.PdfViewerIsRecognizeOCR_Ar;
                }
                else if(Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.English)
                {
                    return Settings.Default.PdfViewerIsRecognizeOCR_En;
                }
                else
                {
                    return Settings.Default.PdfViewerIsRecognizeOCR;
                } 
            }
        }

        /// <summary>
        /// PDF取得時に頭一文字分の行頭字下げを挿入するかどうか
        /// </summary>
        public bool IsConvertIndent
        {
            set
            {
                Settings.Default.IsImportConvertIndent = value;
                this.OnPropertyChanged("IsConvertIndent");
            }

            get { return Settings.Default.IsImportConvertIndent; }
        }

        /// <summary>
        /// 見出しレベルを変更する
        /// </summary>
        public bool IsTopAreaChangeHeading
        {
            // Unlike IsRubyMono or IsConvertIndent, the two heading options live only in this
            // instance's fields and are not written to Settings.Default.
            get { return isTopAreaChangeHeading; }
            set { isTopAreaChangeHeading = value; }
        }

        /// <summary>
        ///見出しレベルを挿入する
        /// </summary>
        public bool IsTopAreaInsertHeading
        {
            get { return isTopAreaInsertHeading; }
            set { isTopAreaInsertHeading = value; }
        }

        #endregion

        //===============================================================================================
        // コマンド

        #region コマンド

        /// <summary>
        /// PDF取得コマンド
        /// </summary>
        public BaseCommand ImportPdfCommand
        {
            get
            {
                // Created on first access and then cached, so every caller gets the same command
                // object.
                if (importPdfCommand == null)
                {
                    importPdfCommand = new BaseCommand(new SimpleAction(OnImportPdfCommand),
                        new Predicate<object>(CanImportPdfCommand));
                }

                return importPdfCommand;
            }
        }

        #endregion

        //===============================================================================================

        #region

        /// <summary>
        /// 文字列が半角数字かどうかを取得する。
        /// </summary>
        /// <param name="target">対象文字列。</param>
        /// <returns><c>true</c> ならば、文字列が半角数字。</returns>
        public static bool IsNumeric(string target)
        {
            double result;

            // Accepts anything double.TryParse accepts with NumberStyles.Any and the current
            // culture (null provider). Besides plain digits this admits signs, decimal points,
            // exponents and surrounding white space: "12" and "-3" pass, while "a" and an empty
            // string do not.
            return double.TryParse(
                target,
                System.Globalization.NumberStyles.Any,
                null,
                out result);
        } 

        #endregion

        //===============================================================================================
        // コマンド実体

        /// <summary>
        /// 取込みを実行できるかどうか
        /// </summary>
        protected virtual bool CanImportPdfCommand(object parameter)
        {
            // The parameter is ignored; the only condition is whether the file view's PDF page
            // control reports an open document.
            if (!WindowStateManager.FileViewWindowViewModel.FileView.PdfPageViewCtrl.IsOpen)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取込み処理を実行する
        /// </summary>
        protected virtual void OnImportPdfCommand()
        {
            try
            {
                // When the check fails, the method returns without touching the PDF manager, and
                // the dialog stays open so the range can be corrected.
                if (this.InputCheck())
                {
                    // The page's area information is saved first and the shared import command
                    // runs next; import mode is switched off only after that command returns
                    // without throwing.
                    WindowStateManager.FileViewWindowViewModel.SaveAreaInfoInPage();
                    PDFViewerCommands.ImportPdfDataCommand.ExecuteWithCan(null);
                    WindowStateManager.PdfViewerViewModel.PdfManager.IsImportMode = false;
                    // When isImportOK is set, the owner window closes as well; otherwise only this
                    // dialog closes.
                    if (isImportOK == true)
                    {
                        targetWindow.Close();
                        targetWindow.Owner.Close();
                    }
                    else
                    {
                        targetWindow.Close();
                    }   
                }
            }
            catch (CommandExecuteException ex)
            {
                // ユーザ操作による執行中止以外は、ログ出力する
                if (ex.ErrorType != ExecuteErrorType.Cancel)
                {
                    // Cancel marks a stop chosen by the user, so it is neither logged nor shown.
                    CommonFunctions.WriteLog(ex);
                    MessageManager.Error(Resources.PdfViewerImportErrorMessage + ex.Message);
                }

                // ビューモデルクラスのプロパティに値をセットする
                PdfViewerViewModel pdfViewm = WindowStateManager.PdfViewerViewModel;
                FileViewWindowViewModel fileViewm = WindowStateManager.FileViewWindowViewModel;
                // For every error type, Cancel included, the manager's page number is reset to the
                // page shown in the viewer, and its area list and import selection are rebuilt.
                // IsImportMode is not cleared on this path.
                pdfViewm.PdfManager.PageNumber = fileViewm.FileView.PdfPageViewCtrl.CurrentPageNumber;
                pdfViewm.PdfManager.UpdateAreaListOfNowPage();
                pdfViewm.PdfManager.SelectImportAreaList();
            }
            catch (Exception ex)
            {
                // Other exceptions get the same logging and message but skip the page and area
                // resynchronisation.
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.PdfViewerImportErrorMessage + ex.Message);
            }
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        private bool InputCheck()
        {
            if (isSpecifiedFrame)
            {
                // StrConv with VbStrConv.Narrow under the Japanese locale turns full-width
                // characters into half-width ones, so "１－３" becomes "1-3" before it is split on
                // the hyphen.
                int DefaultLocale = new CultureInfo("ja-JP", true).LCID;
                string[] values = Strings.StrConv(this.SpecifiedPage,
                                    VbStrConv.Narrow, DefaultLocale).Split('-');

                // Text without a hyphen, such as "5", splits into one piece and is rejected. Every
                // rejection shows the same error and returns false.
                if (values.Length == 0 || values.Length == 1)
                {
                    MessageManager.Show(Resources.PdfViewerMessageErrorSpcifiedPage, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }   

                // Only the first two pieces are examined, so in "1-3-9" the trailing "9" is not
                // checked.
                if (IsNumeric(values[0]) == false)
                {
                    MessageManager.Show(Resources.PdfViewerMessageErrorSpcifiedPage, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                if (IsNumeric(values[1]) == false)
                {
                    MessageManager.Show(Resources.PdfViewerMessageErrorSpcifiedPage, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                // The start must not exceed the end: "3-1" is rejected, while "2-2" passes as a
                // one-page range.
                if (int.Parse(values[0]) > int.Parse(values[1]))
                {
                    MessageManager.Show(Resources.PdfViewerMessageErrorSpcifiedPage, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

            }

            // Without the specified-page option no check is made and the import proceeds.
            return true;
        }
    }
}
