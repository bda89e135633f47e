/*
 * Lets a WPF control open a file-open, file-save or folder dialog and write the chosen path into a
 * view-model property that is found by name through reflection. Execute takes everything from a
 * CommonDialogCommandParameter: the dialog kind, the title, the filter, the view model, and the
 * names of properties on that view model. CanExecute defers to an optional predicate.
 * CanExecuteChanged is tied to CommandManager.RequerySuggested, so WPF re-queries the command on
 * its own schedule.
 */
using System.Reflection;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// 共通ダイアログ呼び出し用コマンドクラス
    /// </summary>
    public class CommonDialogCommand : ICommand
    {
        /// <summary>
        /// CanExecuteメソッド可否判定メソッドのデリゲート
        /// </summary>
        protected System.Predicate<CommonDialogCommandParameter> canExecute;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonDialogCommand()
        {
            // With no predicate, CanExecute returns true for any parameter; derived classes can
            // assign the protected field.
            this.canExecute = null;
        }

        /// <summary>
        /// CanExecuteChanged
        /// </summary>
        public event System.EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers are attached to CommandManager's static event, so they fire on WPF's
                // requery suggestions rather than on anything this instance raises.
                System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove
            {
                System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// コマンドの実行可否を判定するメソッド
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            if (this.canExecute == null)
            {
                return true;
            }

            // A parameter of any other type reaches the predicate as null because of the as cast.
            var p = parameter as CommonDialogCommandParameter;
            return this.canExecute(p);
        }

        /// <summary>
        /// 共通ダイアログ表示コマンドハンドラ
        /// </summary>
        /// <param name="parameter">パラメーター</param>
        public void Execute(object parameter)
        {
            var param = parameter as CommonDialogCommandParameter;
            string fileOrFolderName = null;

            switch (param.DialogType)
            {
                case (CommonDialogCommandParameter.DialogTypes.File):
                    // Open-file passes BindInitDirectoryName itself as the start folder, while the
                    // save case treats the same value as a property name to read.
                    fileOrFolderName = CommonDialogUtils.OpenFileDialog(param.DialogTitleOrMessage, param.DialogFileFilter, param.BindInitDirectoryName);
                    break;
                case (CommonDialogCommandParameter.DialogTypes.SaveFile):
                    // 値取得
                    string initDir = string.Empty;

                    // フォルダの参照されても大丈夫な様にnullで判定している
                    if (param.BindInitDirectoryName != null)
                    {
                        // BindInitDirectoryName names a public instance property of the view
                        // model, and its current value, cast to string, becomes the save dialog's
                        // start folder.
                        initDir = (string)param.BindViewModel.GetType().GetProperty(param.BindInitDirectoryName, BindingFlags.Public | BindingFlags.Instance).GetValue(param.BindViewModel, null);
                    }

                    fileOrFolderName = CommonDialogUtils.SaveFileDialog(param.DialogTitleOrMessage, param.DialogFileFilter, initDir, param.OverWrite);

                    break;
                case (CommonDialogCommandParameter.DialogTypes.Folder):
                    // The folder dialog receives only the title or message; the filter and start
                    // folder are not passed.
                    fileOrFolderName = CommonDialogUtils.OpenFolderDialog(param.DialogTitleOrMessage);
                    break;
                default:
                    break;
            }

            // ダイアログから文字列生成時
            if (fileOrFolderName != null)
            {
                // A null result leaves the bound property as it was, for example when no case
                // matched; otherwise the path is set on the public instance property named by
                // BindPropertyName.
                param.BindViewModel.GetType().GetProperty(param.BindPropertyName, BindingFlags.Public | BindingFlags.Instance).SetValue(param.BindViewModel, fileOrFolderName, null);
            }
        }
    }
}
