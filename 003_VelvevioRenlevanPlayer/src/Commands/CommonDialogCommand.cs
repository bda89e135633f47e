/*
 * Shows a file-open, file-save or folder dialog chosen by the parameter, then writes the chosen
 * path into a named public instance property of the bound view model by reflection. CanExecute
 * always returns true. CanExecuteChanged forwards to CommandManager.RequerySuggested, so WPF
 * decides when to query it again.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Velvevio.Renlevan.Player.Commons;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>
    /// 共通ダイアログ呼び出し用コマンドクラス。選んだパスを BindViewModel の BindPropertyName に書き込む。
    /// </summary>
    public class CommonDialogCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 共通ダイアログ表示コマンドハンドラ
        /// </summary>
        /// <param name="parameter">CommonDialogCommandParameter</param>
        public void Execute(object parameter)
        {
            // The parameter must be a CommonDialogCommandParameter; any other type throws
            // InvalidCastException here, and a null parameter throws when DialogType is read.
            var param = (CommonDialogCommandParameter)parameter;
            string fileOrFolderName = null;

            // A DialogType outside the three cases leaves fileOrFolderName null, so nothing is
            // written.
            switch (param.DialogType)
            {
                case CommonDialogCommandParameter.DialogTypes.File:
                    // Only the file dialogs receive the filter and initial directory; the folder
                    // dialog receives just the title or message.
                    fileOrFolderName = CommonDialogUtils.OpenFileDialog(param.DialogTitleOrMessage, param.DialogFileFilter, param.BindInitDirectoryName);
                    break;
                case CommonDialogCommandParameter.DialogTypes.SaveFile:
                    fileOrFolderName = CommonDialogUtils.SaveFileDialog(param.DialogTitleOrMessage, param.DialogFileFilter, param.BindInitDirectoryName);
                    break;
                case CommonDialogCommandParameter.DialogTypes.Folder:
                    fileOrFolderName = CommonDialogUtils.OpenFolderDialog(param.DialogTitleOrMessage);
                    break;
            }

            // キャンセル時は何も書き込まない
            if (fileOrFolderName != null)
            {
                // The property must be public, non-static and able to take a string. If no
                // property has that name, GetProperty returns null and the SetValue call throws.
                param.BindViewModel.GetType().GetProperty(param.BindPropertyName, BindingFlags.Public | BindingFlags.Instance).SetValue(param.BindViewModel, fileOrFolderName, null);
            }
        }
    }
}
