// Plain stand-in for Awesomium.Windows.Forms.WebControl, the Awesomium browser engine's WinForms
// control. It is an empty control that renders nothing: a page set through Source or LoadHTML starts
// loading and never becomes ready (IsLoading stays true, IsDocumentReady false, OnDocumentReady is
// not raised), so the controls built on it stay in their not-loaded state. No script runs:
// ExecuteJavascriptWithResult and CreateGlobalJavascriptObject give the undefined value.
using System;
using System.Windows.Forms;
using Awesomium.Core;

namespace Awesomium.Windows.Forms
{
    public class WebControl : Control
    {
        Uri source;

        public WebControl()
        {
            Zoom = 100;
        }

        public WebSession WebSession { get; set; }

        public int Zoom { get; set; }

        public bool IsLoading { get; private set; }

        public bool IsDocumentReady { get; private set; }

        public Uri Source
        {
            get { return source; }
            set { Navigate(value); }
        }

        public new event CursorChangedEventHandler CursorChanged;

        // The engine raises the menu events; without one they are never raised.
        public event ContextMenuEventHandler ShowContextMenu;

        public event PopupMenuEventHandler ShowPopupMenu;

        public void LoadHTML(string html)
        {
            Navigate(new Uri("about:blank"));
        }

        public JSValue ExecuteJavascriptWithResult(string script)
        {
            return JSValue.Undefined;
        }

        public JSValue CreateGlobalJavascriptObject(string name)
        {
            return JSValue.Undefined;
        }

        void Navigate(Uri url)
        {
            source = url;
            IsDocumentReady = false;
            IsLoading = true;
        }

        protected virtual void OnDocumentReady(UrlEventArgs e)
        {
        }

        protected virtual void OnCrashed(CrashedEventArgs e)
        {
        }

        protected virtual void OnCursorChanged(CursorChangedEventArgs e)
        {
            if (CursorChanged != null)
            {
                CursorChanged(this, e);
            }
        }
    }
}
