/*
 * Opens a modal dialog of a type given at construction and pairs it with a view model. The view
 * model is the command parameter when that is a DialogViewModelBase, otherwise a new instance of
 * the stored view model type. The view model receives the dialog through TargetWindow before
 * ShowDialog blocks. CanExecute defers to an optional predicate, and every member can be
 * overridden.
 */
using System;
using System.Windows.Input;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>
    /// ダイアログを開くコマンド
    /// </summary>
    public class DialogOpenCommand : ICommand
    {
        /// <summary>
        /// dialogClass is a BaseDialog and viewModelClass a DialogViewModelBase, each with a public
        /// parameterless constructor.
        /// </summary>
        protected Type dialogClass;
        protected Type viewModelClass;
        /// <summary>
        /// When this is null, CanExecute returns true for any parameter.
        /// </summary>
        protected Predicate<object> canExecute;

        public DialogOpenCommand(Type dialog, Type vm, Predicate<object> can)
        {
            this.dialogClass = dialog;
            this.viewModelClass = vm;
            this.canExecute = can;
        }

        public virtual event EventHandler CanExecuteChanged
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

        public virtual bool CanExecute(object parameter)
        {
            if (this.canExecute == null)
            {
                return true;
            }

            return this.canExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            // ダイアログのインスタンスを作る
            BaseDialog dialog = (BaseDialog)Activator.CreateInstance(this.dialogClass);

            // 引数でVMが渡されていればそれを使い、なければ作る
            if (parameter is DialogViewModelBase)
            {
                // A parameter of any other type is ignored, and the dialog's own DataContext or a
                // new view model is used instead.
                dialog.DataContext = parameter;
            }
            // A DataContext already set by the dialog's constructor is kept when no view model
            // parameter was passed.
            if (dialog.DataContext == null)
            {
                // viewModelClass must derive from DialogViewModelBase; otherwise the as-cast below
                // yields null and setting TargetWindow throws.
                dialog.DataContext = Activator.CreateInstance(this.viewModelClass);
            }
            (dialog.DataContext as DialogViewModelBase).TargetWindow = dialog;

            // モーダルで表示する
            dialog.ShowDialog();
        }
    }
}
