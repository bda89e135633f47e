/*
 * Validates the row and column entries of the table join dialog and enables OK only while both
 * pass. Validation goes through the IDataErrorInfo indexer, which treats its argument as the name
 * of a masked editor in the target window, reads that editor's text and runs
 * JoinColumValidationRules on it. CanOK asks the indexer about the two editor names in turn, and
 * OK itself just closes the dialog with a true result.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.ValidationRule;
using Infragistics.Windows.Editors;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 表結合ダイアログ用ビューモデルクラスです。
    /// </summary>
    public class JoinColumViewModel : DialogViewModelBase, IDataErrorInfo
    {
        protected BaseCommand okCommand;

        /// <summary>
        /// OKコマンドを取得します。
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    // Created once and reused, so every binding gets the same command instance.
                    this.okCommand = new BaseCommand(this.OnOK, this.CanOK);
                }
                return this.okCommand;
            }
        }

        #region IDataErrorInfo メンバ

        /// <summary>
        /// エラーメッセージを取得します
        /// </summary>
        public string Error
        {
            // No object-level error is reported; all validation happens per element through the
            // indexer.
            get { return null; }
        }

        /// <summary>
        /// 行数の取得
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 列数の取得
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// 指定のプロパティに対するエラーメッセージを取得します。
        /// </summary>
        /// <param name="columnName">エラーメッセージを取得したいプロパティ名</param>
        /// <returns>エラーメッセージ</returns>
        public string this[string columnName]
        {
            get
            {
                // The key is looked up as an element name in the window, not as a property name. A
                // name that is not found, or that is not a XamMaskedEditor, yields null, meaning
                // no error.
                XamMaskedEditor target = this.TargetWindow.FindName(columnName) as XamMaskedEditor;
                if (null != target)
                {
                    // 入力値チェック
                    string value = target.Text;
                    JoinColumValidationRules checker = new JoinColumValidationRules();
                    // The culture argument is null. A non-null result hands back its ErrorContent
                    // as a string, so a result whose content is null also counts as no error.
                    ValidationResult result = checker.Validate(value, null);
                    if (result != null)
                    {
                        return (string)result.ErrorContent;
                    }
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// OKコマンドを実行できるかどうかを示す値を返します。
        /// </summary>
        /// <param name="parameter">メッセージパラメータ</param>
        /// <returns>OKコマンドを実行できるときはtrue、それ以外の場合はfalse。</returns>
        protected virtual bool CanOK(object parameter)
        {
            // 行数入力値チェック
            if (((IDataErrorInfo)this)["maskedTableRow"] != null)
            {
                // The row editor is checked first; a failure there returns false without checking
                // the column editor.
                return false;
            }
            // 列数入力値チェック
            if (((IDataErrorInfo)this)["maskedTableCol"] != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// OKコマンドが実行されたときの処理を行います。
        /// </summary>
        protected virtual void OnOK()
        {
            this.DialogResult = true;
        }
    }
}
