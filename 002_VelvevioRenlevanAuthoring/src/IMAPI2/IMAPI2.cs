/*
 * Declares interop types for disc-writing progress: the event-args interface adds elapsed and
 * total time counters to IWriteEngine2EventArgs, and the delegate receives the sender and progress
 * objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IMAPI2
{
    [ComImport]
    [Guid("2735413D-7F64-5B0F-8F00-5D77AFBE261E")]
    [TypeIdentifier]
    public interface IDiscFormat2DataEventArgs : IWriteEngine2EventArgs
    {
            [DispId(768)] 
            int ElapsedTime{[DispId(768)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
            [DispId(770)] 
            int TotalTime{[DispId(770)] [MethodImpl(MethodImplOptions.InternalCall)] get;}
    }
    
    /// <summary>
    /// Both arguments are marshaled as IDispatch and typed as object, so a handler must cast them
    /// before using any members.
    /// </summary>
    [TypeIdentifier("2735412f-7f64-5b0f-8f00-5d77afbe261e", "IMAPI2.DDiscFormat2DataEvents_UpdateEventHandler")]
    public delegate void DDiscFormat2DataEvents_UpdateEventHandler(
        [In] [MarshalAs(UnmanagedType.IDispatch)] object @object,
        [In] [MarshalAs(UnmanagedType.IDispatch)] object progress);
}
