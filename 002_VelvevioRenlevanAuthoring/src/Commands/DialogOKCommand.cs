/*
 * WPF command for a dialog's OK button. Execute takes the dialog as its parameter, sets its
 * DialogResult to true and then passes it to the subscribed DoAction handlers. CanExecute defers
 * to the optional predicate and is true when none is given.
 */
using Velvevio.Renlevan.Authoring.Commons;
using System;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.Commands {
    public class DialogOKCommand : ICommand {
    protected Predicate<object> canExecute;

    public event EventHandler CanExecuteChanged {
      add {
        CommandManager.RequerySuggested += value;
      }

      remove {
        CommandManager.RequerySuggested -= value;
      }
    }

    /// <summary>
    /// 外部から追加する実行関数イベントデリゲート
    /// </summary>
    public event Action<BaseDialog> DoAction;

    /// <summary>
    /// デフォルトコンストラクタ
    /// </summary>
    public DialogOKCommand() : this(null, null) {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="execute">実行する関数</param>
    /// <param name="can">実行可能かどうか判定する関数</param>
    public DialogOKCommand(Action<BaseDialog> execute, Predicate<object> can) {
      // The constructor's action is added as the first DoAction subscriber, so it runs before any
      // handlers added later.
      if (execute != null) {
        DoAction += execute;
      }
      canExecute = can;
    }

    public bool CanExecute(object parameter) {
      if (canExecute == null) return true;
      return canExecute(parameter);
    }

    public void Execute(object parameter) {

      var dialog = parameter as BaseDialog;
      // Any parameter that is not a BaseDialog, including null, makes the command do nothing.
      if (dialog == null) return;

      dialog.DialogResult = true;

      if (DoAction != null) {
        DoAction(dialog);
      }
    }

    }
}
