/*
 * Declares a COM interop view of the MSHTML element properties className, id and tagName.
 * ComImport with the Guid binds it to the COM interface of that ID, and TypeIdentifier marks it as
 * an embedded type that the runtime treats as equivalent to the same interface elsewhere. Strings
 * cross as BSTRs, and the accessors have no bodies because the runtime supplies the COM call.
 */
using mshtml;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier]
    public interface IHTMLElement
    {
        [DispId(-2147417111)]
        string className
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147417111)][return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147417111)][param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(-2147417110)]
        string id
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147417110)][return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147417110)][param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// tagName has only a getter, so it is read-only from managed code.
        /// </summary>
        [DispId(-2147417108)]
        string tagName
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147417108)][return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
