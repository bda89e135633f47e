/*
 * Opens a dialog as a WPF ICommand. Execute builds the dialog type by its full name from the
 * executing assembly and sets its DataContext to a DialogViewModelBase passed as the parameter, or
 * else to a newly created view model. It then points that view model's TargetWindow back at the
 * dialog and shows the dialog modal or modeless. CanExecute defers to an optional predicate, and
 * CanExecuteChanged rides on CommandManager.RequerySuggested. DialogAfter is raised once the
 * dialog has been shown, with the dialog as sender.
 */
using System;
using System.Reflection;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.Commands {
    /// <summary>
    /// ダイアログを開くコマンド
    /// </summary>
    public class DialogOpenCommand : System.Windows.Input.ICommand {
        /// <summary>
        /// Resolved by FullName through the executing assembly and cast to BaseDialog, so the type
        /// must live in that assembly and derive from BaseDialog.
        /// </summary>
        protected Type dialogClass;                 // ダイアログクラスのType
        protected Type viewModelClass;              // ダイアログのViewModelクラスのType
        protected Predicate<Object> canExecute;     // COMMANDの実行制御
        /// <summary>
        /// Defaults to false, so the two- and three-argument constructors always open the dialog
        /// modally.
        /// </summary>
        protected Boolean isModeless = false;     // モードレスダイアログで起動するか

        // モーダルダイアログとして起動される場合のコンストラクタ
        public DialogOpenCommand(Type dialog, Type vm)
            : this(dialog, vm, null) {
        }

        // モーダルダイアログとして起動される場合のコンストラクタ
        public DialogOpenCommand(Type dialog, Type vm, Predicate<Object> can) {
            this.dialogClass = dialog;
            this.viewModelClass = vm;
            this.canExecute = can;
        }

        // モーダルダイアログもしくはモードレスダイアログとして起動される場合のコンストラクタ
        public DialogOpenCommand(Type dialog, Type vm, Predicate<Object> can, Boolean modeless) {
            this.dialogClass = dialog;
            this.viewModelClass = vm;
            this.canExecute = can;
            this.isModeless = modeless;
        }

        /// <summary>
        /// Sender is the dialog instance, so handlers can read its DataContext or result.
        /// </summary>
        public event EventHandler DialogAfter;

        #region ICommand Members

        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so CanExecute is re-queried
        /// whenever WPF suggests it, not when this object signals.
        /// </summary>
        public virtual event EventHandler CanExecuteChanged {
            add {
                System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove {
                System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// With no predicate supplied, the command is always enabled.
        /// </summary>
        public virtual Boolean CanExecute(object parameter) {
            if (this.canExecute == null) {
                return true;
            }

            return this.canExecute(parameter);
        }

        public virtual void Execute(object parameter) {
            // ダイアログのインスタンスを作る
            BaseDialog dialog = Assembly.GetExecutingAssembly().CreateInstance(this.dialogClass.FullName) as BaseDialog;

            // 引数でVMが渡されていなかったらVMを作りなおしてあげる
            if (parameter is DialogViewModelBase) {
                // A view model passed as the parameter takes priority. Otherwise the dialog keeps
                // any DataContext it already has, and a fresh viewModelClass instance is created
                // only when that is still null.
                dialog.DataContext = parameter;
            }
            if (dialog.DataContext == null) {
                dialog.DataContext = Assembly.GetExecutingAssembly().CreateInstance(this.viewModelClass.FullName) as DialogViewModelBase;
            }
            (dialog.DataContext as DialogViewModelBase).TargetWindow = dialog;

            // ダイアログを表示する
            dialog.IsModal = !this.isModeless;
            // ShowDialog blocks until the dialog closes, so for modal dialogs DialogAfter fires
            // after closing. Show returns at once, so for modeless dialogs it fires while the
            // dialog is open.
            if (!this.isModeless) {
                // モーダルとして起動
                dialog.ShowDialog();
            }
            else {
                // モードレスとして起動
                dialog.Show();
            }

            // ダイアログを表示したあとの処理を実行
            if (this.DialogAfter != null) {
                this.DialogAfter(dialog, new EventArgs());
            }
        }
        /// <summary>
        /// For callers that invoke the command directly rather than through binding, this keeps the
        /// CanExecute check that binding would otherwise apply.
        /// </summary>
        public virtual void ExecuteWithCan(object parameter) {
            if (!CanExecute(parameter)) return;
            Execute(parameter);
        }
        #endregion
    }
}
