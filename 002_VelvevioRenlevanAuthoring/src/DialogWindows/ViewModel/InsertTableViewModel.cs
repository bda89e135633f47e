/*
 * View model for the insert-table dialog. It validates the row and column counts by reading the
 * text of the dialog's masked editors, found by name, through the IDataErrorInfo indexer. CanOK
 * enables the OK button only when neither editor reports an error, and OnOK closes the dialog with
 * a true result.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Infragistics.Windows.Editors;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class InsertTableViewModel : DialogViewModelBase, IDataErrorInfo
    {
        #region command
        protected BaseCommand okCommand;
        #endregion command

        #region public property

        /// <summary>
        /// OKボタンが押されたときのCommand
        /// </summary>
        public BaseCommand OKCommand 
        { 
            get 
            { 
                if (this.okCommand == null)
                {
                    this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), new Predicate<object>(this.CanOK));
                }

                return this.okCommand;
            }
        }
        #endregion public property

        #region implement interface

        /// <summary>
        /// エラーメッセージを返却
        /// </summary>
        public string Error
        {
            // Always null. Errors are reported per field through the indexer instead.
            get { return null; }
        }

        /// <summary>
        /// Row and column counts bound from the dialog. Their validity is checked against the
        /// editors' text, not these values.
        /// </summary>
        public int Row { get; set; }

        public int Column { get; set; }

        /// <summary>
        /// 各プロパティにエラーがないか確認
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        /// <returns>エラーメッセージ　エラーが無い場合はnullを返す</returns>
        public string this[string columnName]
        {
            get
            {
                // The key is treated as a control name in TargetWindow. A key that names no
                // XamMaskedEditor returns null, which counts as valid.
                XamMaskedEditor editor = TargetWindow.FindName(columnName) as XamMaskedEditor;
                if (editor != null)
                {
                    // Validation向けに文字列を格納
                    string strValidate = editor.Text;

                    // 各項目の入力値チェック実施
                    ValidationResult validationResult = new Velvevio.Renlevan.Authoring.ValidationRule.InsertTableRowColumnValidationRules().Validate(strValidate, null);

                    // エラーありの場合メッセージ返却
                    if (validationResult != null)
                    {
                        // A result with no error content, such as a valid result, also returns
                        // null here.
                        return (string)validationResult.ErrorContent;
                    }

                }
                // Null means no error for that key.
                return null;
            }
        }

        #endregion

        #region protected method
        /// <summary>
        /// OKボタンを有効にするかどうかを判定します。

        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>有効フラグ</returns>
        protected virtual bool CanOK(object parameter)
        {
            // Asks the indexer directly with the two editor names, so the button follows the text
            // typed into the editors.
            if (this["maskedTableRow"] != null)
            {
                return false;
            }

            if (this["maskedTableCol"] != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OKボタンが押されたときの処理
        /// </summary>
        protected virtual void OnOK()
        {
            // Validation has already passed in CanOK, so this only closes the dialog.
            this.DialogResult = true;
        }
        #endregion protected method

        #region constructor
        #endregion constructor
    }
}
