/*
 * EventArgs subclass that carries one value of any type, set through the constructor or the Value
 * property.
 */
using System;

namespace Velvevio.Utility.Event
{
    /// <summary>
    /// Single型引数のEventArgsの実装
    /// </summary>
    public class SimpleEventArgs<T> : EventArgs
    {
        public SimpleEventArgs() : base() { }

        public SimpleEventArgs(T value)
            : base()
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }

}
