// Plain stand-in for Awesomium.Core (the Awesomium browser engine's core types). Only the members
// that the browser controls and their hosts call. There is no engine behind it: no page is
// rendered and no script runs, so every script result is the undefined value.
using System;
using System.Dynamic;

namespace Awesomium.Core
{
    public enum LogLevel
    {
        None
    }

    public class WebConfig
    {
        public LogLevel LogLevel { get; set; }
    }

    public class WebPreferences
    {
        public bool FileAccessFromFileURL { get; set; }
    }

    public class WebSession
    {
        internal WebSession()
        {
        }
    }

    /// <summary>There is no engine: initializing it starts nothing, and a session holds nothing.</summary>
    public static class WebCore
    {
        public static void Initialize(WebConfig configuration)
        {
        }

        public static WebSession CreateWebSession(WebPreferences preferences)
        {
            return new WebSession();
        }
    }

    /// <summary>A script value: undefined, a string, a bool, a number, an array or an object.</summary>
    public struct JSValue
    {
        readonly object value;

        JSValue(object value, bool unused)
        {
            this.value = value;
        }

        public JSValue(string value) : this(value, false) { }
        public JSValue(bool value) : this(value, false) { }
        public JSValue(int value) : this(value, false) { }

        public static JSValue Undefined
        {
            get { return default(JSValue); }
        }

        public static implicit operator JSValue(string value) { return new JSValue(value); }

        public static explicit operator JSObject(JSValue v) { return v.value as JSObject; }
        public static explicit operator string(JSValue v) { return v.value == null ? null : Convert.ToString(v.value); }
        public static explicit operator int(JSValue v) { return Convert.ToInt32(v.value); }
        public static explicit operator JSValue[](JSValue v) { return v.value as JSValue[]; }

        public override string ToString()
        {
            return value == null ? "undefined" : Convert.ToString(value);
        }
    }

    public delegate void JavascriptMethodEventHandler(object sender, JavascriptMethodEventArgs e);

    public class JavascriptMethodEventArgs : EventArgs
    {
        internal JavascriptMethodEventArgs(JSValue[] arguments)
        {
            Arguments = arguments;
        }

        public JSValue[] Arguments { get; private set; }
    }

    /// <summary>A script object. The engine makes these; without an engine none is made.</summary>
    public class JSObject : DynamicObject, IDisposable
    {
        internal JSObject() { }

        /// <summary>Binds a .NET handler to a method of this object. No script runs, so none calls it.</summary>
        public void Bind(string name, bool hasReturnValue, JavascriptMethodEventHandler handler)
        {
        }

        public void Dispose()
        {
        }
    }

    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; private set; }
    }

    public delegate void UrlEventHandler(object sender, UrlEventArgs e);

    public class CursorChangedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void CursorChangedEventHandler(object sender, CursorChangedEventArgs e);

    public class CrashedEventArgs : EventArgs
    {
    }

    public class ContextMenuEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void ContextMenuEventHandler(object sender, ContextMenuEventArgs e);

    public class PopupMenuEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void PopupMenuEventHandler(object sender, PopupMenuEventArgs e);
}
