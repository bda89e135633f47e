using System;
using System.Windows.Input;

namespace Velvevio.Renlevan.Player.Commands
{
	/// <summary>
	/// パラメータなしコマンド
	/// </summary>
	public class BaseCommand : ICommand
	{
        /// <summary>
        /// BaseCommand コンストラクター
        /// </summary>
        public BaseCommand() : this(null, null)
        {
        }

        /// <summary>
        /// BaseCommandコンストラクター
        /// </summary>
        /// <param name="execute">実行アクション</param>
        /// <param name="can">実行可否</param>
        public BaseCommand(SimpleAction execute, Predicate<object> can = null)
		{
			// A null action leaves baseExecute unset; Execute then only raises DoAction.
			if (execute != null)
			{
				baseExecute = execute;
			}
			canExecute = can;
		}

        /// <summary>
        /// コマンド実行
        /// </summary>
        public event SimpleAction DoAction;

		/// <summary>
		/// Forwards to CommandManager.RequerySuggested, so WPF decides when CanExecute is asked
		/// again; this class never raises the event itself.
		/// </summary>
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

        #region //Override
        /// <summary>
        /// コマンド実行可否
        /// </summary>
        /// <param name="parameter">無し</param>
        /// <returns>true:可 false:不可</returns>
        public virtual bool CanExecute(object parameter)
		{
			// With no predicate the command can always run.
			if (canExecute == null)
			{
				return true;
			}
			else
			{
				return canExecute(parameter);
			}
		}

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="parameter">無し</param>
        public virtual void Execute(object parameter)
		{
			// Runs the constructor action first, then DoAction subscribers. CanExecute is not
			// checked here; ExecuteWithCan does that.
			if (baseExecute != null)
			{
				baseExecute();
			}

			if (DoAction != null)
			{
				DoAction();
			}
		}

        /// <summary>
        /// コマンド実行
        /// </summary>
        public void Execute()
        {
            Execute(null);
        }

		/// <summary>
		/// 実行可否チェック後コマンド実行
		/// </summary>
		public virtual void ExecuteWithCan(object parameter)
		{
			if (!CanExecute(parameter))
			{
				return;
			}

			Execute(parameter);
		}
		#endregion

		/// <summary>
		/// 実行コマンド
		/// </summary>
		protected SimpleAction baseExecute;

		/// <summary>
		/// 実行可否デリゲート
		/// </summary>
		protected Predicate<object> canExecute;
	}
}
