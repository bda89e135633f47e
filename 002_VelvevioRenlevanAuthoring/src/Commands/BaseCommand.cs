using Velvevio.Renlevan.Authoring.Utility;
using System;
using System.Windows;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.Commands {
	/// <summary>
	/// ベースとなるカスタムコマンドクラス
	/// </summary>
	public class BaseCommand : ICommand {
		/// <summary>
		/// 実行する関数
		/// </summary>
		protected SimpleAction baseExecute;

		/// <summary>
		/// 実行可能かどうか判定する関数
		/// </summary>
		protected Predicate<object> canExecute;

		/// <summary>
		/// 実行可能かどうかのフラグが変更したときのイベントハンドラ
		/// </summary>
		public event EventHandler CanExecuteChanged {
			// Handlers go straight to WPF's requery event, so CanExecute is re-checked whenever
			// WPF requeries; this class never raises the event itself.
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
		public event SimpleAction DoAction;

		/// <summary>
		/// Undo/Redo対象の時にtrueとするプロパティ
		/// </summary>
		public bool IsUndoRedoMode { get; set; }

		#region constructors

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public BaseCommand() : this(null, null) {
		}

		/// <summary>
		/// コンストラクタ（常に実行可能）
		/// </summary>
		/// <param name="execute">実行する関数</param>
		public BaseCommand(SimpleAction execute) : this(execute, null) {
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="execute">実行する関数</param>
		/// <param name="can">実行可能かどうか判定する関数</param>
		public BaseCommand(SimpleAction execute, Predicate<object> can) {
			if (execute != null) {
				baseExecute = execute;
			}
			canExecute = can;
		}
		#endregion

		/// <summary>
		/// 実行可能かを返すメソッド
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public virtual bool CanExecute(object parameter) {
			// With no predicate, the command is always executable.
			if (canExecute == null) return true;
			return canExecute(parameter);
		}

		/// <summary>
		/// 実行用メソッド
		/// </summary>
		/// <param name="parameter"></param>
		public virtual void Execute(object parameter) {
			// Order matters: the constructor action runs first, then DoAction subscribers, and
			// Commit comes last so the saved undo state includes both. If either throws, Commit is
			// skipped.
			if (baseExecute != null) {
				baseExecute();
			}

			if (DoAction != null) {
				DoAction();
			}

			if (IsUndoRedoMode) {
				DaisyAuthoringSingleton.Instance.Commit();
			}
		}

		/// <summary>
		/// パラメータなし実行用メソッド
		/// </summary>
		public virtual void Execute() {
			Execute(null);
		}

		/// <summary>
		/// CanExcuteチェック付き実行用メソッド
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		public virtual void ExecuteWithCan(object parameter) {
			// Execute does not check CanExecute; callers outside WPF binding must use this to
			// honour the predicate.
			if (!CanExecute(parameter)) return;
			Execute(parameter);
		}

		/// <summary>
		/// パラメータなしCanExcuteチェック付き実行用メソッド
		/// </summary>
		public virtual void ExecuteWithCan() {
			ExecuteWithCan(null);
		}
	}
}
