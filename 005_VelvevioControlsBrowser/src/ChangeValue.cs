/*
 * Records one edit as a before/after pair of Value holders, each with a diff string, a start index
 * and a length. It also keeps the changed text fragments, a path string and a reflected method.
 * When UndoMethod or RedoMethod is called, it replays the edit by raising UndoMethodEvent or
 * RedoMethodEvent.
 */
using System;

namespace Velvevio.Controls.Browser
{
	/// <summary>編集情報を保持するためのクラス</summary>
	public class ChangeValue
	{
		#region Member variable
		protected Value beforeValue;
		protected Value afterValue;
		#endregion
		public ChangeValue()
		{
			// Both holders exist from construction and have no public setters, so callers fill
			// them in place without null checks, e.g. BeforeValue.StartIndex = 5.
			this.beforeValue = new Value();
			this.afterValue = new Value();
		}

		#region Property
		/// <summary>修正前の値持つ</summary>
		public Value BeforeValue { get { return this.beforeValue; } }

		/// <summary>修正後の値を持つ</summary>
		public Value AfterValue { get { return this.afterValue; } }

		/// <summary>Undo実行イベント</summary>
		public event EventHandler UndoMethodEvent;

		/// <summary>Redo実行イベント</summary>
		public event EventHandler RedoMethodEvent;

		/// <summary>修正実行前の文字列、修正した部分のみ持つ文字列である</summary>
		public string StartString { get; set; }

		/// <summary>修正実行後の文字列、修正した部分のみの文字列を持つ</summary>
		public string EndString { get; set; }
		
		/// <summary>パスの編集情報を持つ</summary>
		public string Path { get; set; }
		
		/// <summary>実行メソッドの情報を持つ</summary>
		public System.Reflection.MethodBase Method { get; set; }
		#endregion
	
		#region Method
		/// <summary>Undo実行、<see cref="UndoMethodEvent"/>を実行する。</summary>
		public void UndoMethod()
		{
			// With no subscriber the call does nothing, and RedoMethod behaves the same way.
			// Handlers receive this instance as sender, so they can read its before and after
			// values.
			if (this.UndoMethodEvent != null)
			{
				this.UndoMethodEvent(this, EventArgs.Empty);
			}
		}
		
		/// <summary>Redo実行、<see cref="RedoMethodEvent"/>を実行する。</summary>
		public void RedoMethod()
		{
			if (this.RedoMethodEvent != null)
			{
                this.RedoMethodEvent(this, EventArgs.Empty);
			}
		}
		#endregion
	
		/// <summary>ChangeValueクラスの子クラスであり値を保持する</summary>
		public class Value
		{
			public Value() 
			{
			}
			/// <summary>選択部分の差分を保持するための文字列である<see cref="System.String"/></summary>
			public string DiffString { get; set; }
			
			/// <summary>選択領域の始点を保持するためのInt32型である<see cref="System.Int32"/></summary>
			public int StartIndex { get; set; }
			
			/// <summary>選択領域の長さを保持するためのInt32型である<see cref="System.Int32"/></summary>
			public int Length { get; set; }
		}
	}


}
