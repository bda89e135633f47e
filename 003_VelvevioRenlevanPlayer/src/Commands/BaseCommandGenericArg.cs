/*
 * Provides an ICommand whose action and predicate take a typed argument: Execute casts the
 * parameter to T, runs the constructor action and then any DoAction handlers, and
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace Velvevio.Renlevan.Player.Commands
{
	/// <summary>
	/// 汎用パラメータコマンド
	/// </summary>
	public class BaseCommandGenericArg<T> : ICommand
    {
        public BaseCommandGenericArg() : this(null, null)
        {
        }

        public BaseCommandGenericArg(Action<T> execute, Predicate<T> can = null)
		{
			if (execute != null)
			{
				baseExecute = execute;
			}
			canExecute = can;
		}

		/// <summary>
		/// 実行アクション
		/// </summary>
        public event Action<T> DoAction;

        #region ICommand メンバ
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

        public bool CanExecute(object parameter)
		{
			if (canExecute == null)
			{
				return true;
			}
			else
			{
				// A parameter of another type throws InvalidCastException here, and a null
				// parameter throws when T is a non-nullable value type.
				return canExecute((T)parameter);
			}
        }

        public virtual void Execute(object parameter)
		{
			if (baseExecute != null)
			{
				baseExecute((T)parameter);
			}

			if (DoAction != null)
			{
				DoAction((T)parameter);
			}
		}
        #endregion

		/// <summary>
		/// 実行可否チェック後コマンド実行
		/// </summary>
		public virtual void ExecuteWithCan(object parameter)
		{
			// Returns silently without running anything when the predicate says no.
			if (!CanExecute(parameter))
			{
				return;
			}

			Execute(parameter);
		}

		/// <summary>
		/// 実行コマンド
		/// </summary>
        protected Action<T> baseExecute;

		/// <summary>
		/// 実行可否デリゲート
		/// </summary>
        protected Predicate<T> canExecute;
	}
}
