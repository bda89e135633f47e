using System;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.Commands
{
	/// <summary>
	/// Both the predicate and the actions cast the parameter to T, so a parameter of another type
	/// throws instead of being ignored.
	/// </summary>
	public class BaseCommandGenericArg<T> : ICommand
	{
		protected Action<T> baseExecute;
		protected Predicate<T> canExecute;

		public BaseCommandGenericArg() : this(null, null) { }

		public BaseCommandGenericArg(Action<T> execute) : this(execute, null) { }

		public BaseCommandGenericArg(Action<T> execute, Predicate<T> can)
		{
			if (execute != null)
			{
				this.baseExecute = execute;
			}
			this.canExecute = can;
		}

		public event Action<T> DoAction;

		public virtual event EventHandler CanExecuteChanged
		{
			// No own notification: WPF requeries CanExecute whenever CommandManager raises
			// RequerySuggested.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// グループ内の要素に対して個別に処理を行うユニット単位ではなく、グループ単位で Undo/Redo したい
		/// 際に true をセットします。その場合、コマンド中で DaisyAuthoringSingleton.Instance.Commit() を呼び出す必要はなくなります。
		/// <para>個別処理ではないもの（Open、Save、Import など）の Undo/Redo は技術的に不可能か、または仕様的にありえないので、
		/// それらのコマンドでは設定しても効果はありません。その場合はなにも処理を行わず return します。</para>
		/// <para>UndoSendStatus.Processing が投げられている最中は IsUndoRedoMode は機能しません。
		/// Undo への Push 以外の副作用を起こさないよう注意してください。</para>
		/// </summary>
		public bool IsUndoRedoMode { get; set; }

		/// <summary>
		/// サウンドを結合するコマンドなどの場合のように、一つのコマンドで 2 度処理を行いたい場合にそれを Undo/Redo に反映させたい
		/// 際に true をセットします。 SimpleEvents の AfterStatus イベントを捕捉するのみでは、そのようなコマンドが 2 つ実行された場合に、
		/// Undo/Redo は 1 つしか処理されないという問題が起きます。
		/// コマンドの Undo/Redo はコマンドの実行直前の状態を記録するという前提があるため、実行直後を記録するしかないこのケースは特別対応が必要です。
		/// IsUndoRedoMode は true
		/// </summary>
		public bool IsBeforeStatus { get; set; }

		/// <summary>
		/// 実行の事前条件を判定するメソッド
		/// </summary>
		public virtual bool CanExecute(object parameter)
		{
			if (canExecute == null)
			{
				return true;
			}

			return canExecute((T)parameter);
		}

		/// <summary>
		/// コマンドを実行する必要があるときに呼ばれる
		/// </summary>
		public virtual void Execute(object parameter)
		{
			// The before-state is recorded ahead of the actions only when both flags are set.
			if (IsUndoRedoMode && IsBeforeStatus)
			{
				DaisyAuthoringSingleton.Instance.SetBeforeIds();
			}

			if (baseExecute != null)
			{
				baseExecute((T)parameter);
			}
			if (DoAction != null)
			{
				DoAction((T)parameter);
			}
			// Commit runs once after baseExecute and every DoAction handler, so the whole command
			// becomes one undo step; an exception in an action skips it.
			if (IsUndoRedoMode)
			{
				DaisyAuthoringSingleton.Instance.Commit();
			}
		}

		/// <summary>
		/// CanExecuteをチェックしてExecuteに伝播する
		/// </summary>
		public virtual void ExecuteWithCan(object parameter)
		{
			if (!CanExecute(parameter))
			{
				return;
			}

			this.Execute(parameter);
		}

		/// <summary>
		/// パラメータなしで実行する（パラメータは既定値）
		/// </summary>
		public virtual void Execute()
		{
			this.Execute(null);
		}

		/// <summary>
		/// パラメータなしでCanExecuteをチェックしてExecuteに伝播する
		/// </summary>
		public virtual void ExecuteWithCan()
		{
			this.ExecuteWithCan(null);
		}
	}
}
