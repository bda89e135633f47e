/*
 * Generic event args holding one Value, with a handler delegate whose object return lets
 * subscribers hand a result back.
 */
using System;

namespace Velvevio.Controls.Browser
{
	public delegate object SimpleEventHandler<TEventArgs>(object sender, TEventArgs args) where TEventArgs : EventArgs;
	
	/// <summary>単純なイベントのイベント引数</summary>
	public class SimpleEventArgs<T> : EventArgs {

		public SimpleEventArgs() { }
		public SimpleEventArgs(T value){ this.Value = value; }
		/// <summary>値</summary>
		public T Value { get; set;}
	}
}
