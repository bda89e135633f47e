/*
 * Wraps an Awesomium WinForms web view so that a host sees keyboard, mouse and IME window messages
 * as WPF-style preview events before the browser handles them. PreProcessMessage is the single
 * entry point. Once the page is ready and flagged complete, it turns each recognised Win32 message
 * into KeyEventArgs, MouseButtonEventArgs or TextCompositionEventArgs. It raises the matching
 * event through a virtual On* method and returns true to swallow the message when a handler marks
 * it handled or a rule blocks it. Some rules first run JavaScript in the page, either to snapshot
 * document.body.innerHTML into beforeImeEditHtml or to test whether the caret sits inside an
 * id-bearing span. A shared depth counter lets the mouse branches report only from the outermost
 * call, and any exception swallows the message.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Input;

using Awesomium.Core;
using Awesomium.Windows.Forms;



namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// WinForms web control whose message preprocessing turns input into its own preview events,
    /// with queries into the loaded page deciding some cases.
    /// </summary>
    public class VelvevioWebControl : WebControl
    {
        /// <summary>
        /// Mutable record of a phrase span id, its inner HTML and a start/end offset pair; Clear
        /// returns it to the empty state.
        /// </summary>
        private class PhraseEditInfo
        {
            #region プロパティ

            public string PhraseId
            {
                get;
                set;
            }

            public string InnerHtml
            {
                get;
                set;
            }

            /// <summary>
            /// The offsets hold -1 after Clear; nothing else in the class assigns them.
            /// </summary>
            public int StartOffset
            {
                get;
                set;
            }

            public int EndOffset
            {
                get;
                set;
            }

            #endregion

            #region メソッド

            /// <summary>
            /// Strings are reset to empty rather than null, so code reading a cleared record can
            /// call string members without a null check.
            /// </summary>
            public void Clear()
            {
                PhraseId    = string.Empty;
                InnerHtml   = string.Empty;
                StartOffset = -1;
                EndOffset   = -1;
            }

            #endregion
        }

        #region Win32API

        /// <summary>
        /// Win32 message ids matched against Message.Msg; GCS_RESULTSTR is not a message but the
        /// index passed to ImmGetCompositionString to ask for the committed result string.
        /// </summary>
        private class Win32Message
        {
            public const Int32 WM_KEYDOWN                   = 0x0100;
            public const Int32 WM_KEYUP                     = 0x0101;
            public const Int32 WM_CHAR                      = 0x0102;

            public const Int32 WM_LBUTTONDOWN               = 0x0201;
            public const Int32 WM_LBUTTONUP                 = 0x0202;
            public const Int32 WM_LBUTTONDBLCLK             = 0x0203;
            public const Int32 WM_RBUTTONDOWN               = 0x0204;
            public const Int32 WM_RBUTTONUP                 = 0x0205;
            public const Int32 WM_RBUTTONDBLCLK             = 0x0206;

            public const Int32 WM_IME_STARTCOMPOSITION      = 0x010D;
            public const Int32 WM_IME_ENDCOMPOSITION        = 0x010E;
            public const Int32 GCS_RESULTSTR                = 0x0800;
        }

        /// <summary>
        /// P/Invoke into the Windows input method manager; the input context is carried as an int,
        /// and each ImmGetContext must be paired with ImmReleaseContext on the same window handle.
        /// </summary>
        private class Ime
        {
            [DllImport("Imm32.dll")]
            public static extern int ImmGetContext(IntPtr wnd);

            [DllImport("Imm32.dll")]
            public static extern bool ImmReleaseContext(IntPtr wnd, int imc);

            /// <summary>
            /// Called with a null buffer and zero length, this returns the size in bytes of the
            /// requested string instead of copying it.
            /// </summary>
            [DllImport("Imm32.dll")]
            public static extern int ImmGetCompositionString(int imc, int index, StringBuilder buf, int length);

            [DllImport("Imm32.dll")]
            public static extern int ImmGetOpenStatus(int imc);

            [DllImport("Imm32.dll")]
            public static extern int ImmSetOpenStatus(int imc, bool open);
        }

        #endregion




        /// <summary>
        /// Body HTML captured when an IME composition starts, or before Delete, Back, Ctrl+X,
        /// Ctrl+V or Return while the IME is on. It stays empty until the first capture and is
        /// reset when Source changes. This class only writes it; derived classes can read it.
        /// </summary>
        protected string    beforeImeEditHtml;

        /// <summary>
        /// Set from outside through IsDocumentCompleated; interception stays off until both this
        /// flag and the base IsDocumentReady are true.
        /// </summary>
        protected bool      isDocumentCompleated;

        /// <summary>
        /// Nesting depth of handler calls inside PreProcessMessage. Each guarded branch increments
        /// it on entry and decrements it in finally, so it returns to its old value even when a
        /// handler throws. A value above 1 in the mouse branches means the message arrived while
        /// another branch's handler was still running.
        /// </summary>
        protected int       preProcessMessageCnt;

        /// <summary>
        /// Page zoom in percent, starting at 100; the double-click branch multiplies the page's
        /// client size by zoom/100 to compare it with mouse coordinates.
        /// </summary>
        protected int       zoom;


        public VelvevioWebControl() : base()
        {
            isDocumentCompleated    = false;
            beforeImeEditHtml       = string.Empty;
            preProcessMessageCnt    = 0;
            zoom                    = 100;
            
        }

        /// <summary>
        /// These events hide base members of the same names with new. A subscriber holding the
        /// control as WebControl attaches to the base event instead of these. They are raised only
        /// from PreProcessMessage through the virtual On* methods.
        /// </summary>
        public new event KeyEventHandler PreviewKeyDown;

        public new event KeyEventHandler PreviewKeyUp;
        
        /// <summary>
        /// Raised for both left and right button release; ChangedButton in the args tells them
        /// apart.
        /// </summary>
        public event MouseButtonEventHandler PreviewMouseUp;
        
        public new event MouseButtonEventHandler PreviewMouseRightButtonDown;

        public new event MouseButtonEventHandler PreviewMouseDoubleClick;

        /// <summary>
        /// Carries one character for WM_CHAR, or empty text when an IME composition ends with
        /// committed text.
        /// </summary>
        public event TextCompositionEventHandler PreviewTextInput;




        /// <summary>
        /// Clears the IME snapshot before navigating, so HTML from the previous page does not
        /// survive into the new one.
        /// </summary>
        public virtual new Uri Source {
            get {   return base.Source; }
            set {
                beforeImeEditHtml = string.Empty;
                base.Source = value;
            }
        }

        /// <summary>
        /// Reads true only when the page has loaded and the host has also set the flag; setting
        /// false turns interception back off without touching the base state.
        /// </summary>
        public bool IsDocumentCompleated
        {
            get { return base.IsDocumentReady && isDocumentCompleated; }
            set { isDocumentCompleated = value; }
        }

        /// <summary>
        /// Maps to the WPF input method of the current thread. On reads as true, and any other
        /// state, Off or DoNotCare, reads as false. Setting writes On or Off.
        /// </summary>
        public bool IsImeInput
        {
            get
            {
                return (System.Windows.Input.InputMethod.Current.ImeState == System.Windows.Input.InputMethodState.On);
            }

            set
            {
                System.Windows.Input.InputMethod.Current.ImeState = value ? System.Windows.Input.InputMethodState.On : System.Windows.Input.InputMethodState.Off;
            }
        }

        public bool IsFocused { get; set; }


        public FontSizeEnum FontSize { get; set; }

        public string       FontFamily { get; set; }



        /// <summary>
        /// Read-only view of zoom; only this class or a subclass can change it.
        /// </summary>
        public int CurrentZoom
        {
            get { return zoom; }
        }


        #region オーバーライド メソッド

        /// <summary>
        /// Returning true tells WinForms the message is consumed, so the browser never receives it.
        /// Branches that do not return on their own fall through to the base call at the end and
        /// the message proceeds normally.
        /// </summary>
        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            try
            {
                // Before the host marks the document complete, every message goes straight to the
                // browser and no event is raised.
                if (!IsDocumentCompleated)
                {
                    return base.PreProcessMessage(ref msg);
                }

                if (msg.Msg == Win32Message.WM_CHAR)
                {
                    #region WM_CHAR ( 大文字を入力した場合のみコールされる )

                    // WParam holds the UTF-16 code unit of the typed character, wrapped as a
                    // one-character TextComposition.
                    TextComposition textComposition = new TextComposition(InputManager.Current, null, ((char)(int)msg.WParam).ToString());
                    TextCompositionEventArgs ee = new TextCompositionEventArgs(Keyboard.PrimaryDevice, textComposition);
                    ee.RoutedEvent = UIElement.TextInputEvent;


                    // Whitespace is not raised as text input. A carriage return becomes a
                    // synthetic Enter key-down, and any other whitespace character, such as space,
                    // tab or line feed, is swallowed outright.
                    if (string.IsNullOrWhiteSpace(ee.Text))
                    {
                        try
                        {
                            ++preProcessMessageCnt;

                            //ブラウザコントロールへの最終文字列入力のための措置
                            if ("\r".Equals(ee.Text))
                            {
                                // KeyEventArgs needs a PresentationSource, so the first active one
                                // is used; if there is none, First throws and the catch below
                                // swallows the character.
                                KeyEventArgs keyEventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.CurrentSources.Cast<PresentationSource>().First(), 0, System.Windows.Input.Key.Enter);
                                keyEventArgs.RoutedEvent = UIElement.KeyDownEvent;

                                OnPreviewKeyDown(keyEventArgs);
                                // An unhandled Enter is not returned here, so it leaves both
                                // blocks and reaches the browser through the base call at the end.
                                if (keyEventArgs.Handled)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        catch (Exception err)
                        {
                            // Any failure while building or raising the event swallows the
                            // character.
                            return true;
                        }
                        finally
                        {
                            --preProcessMessageCnt;
                        }
                    }
                    else
                    {
                        // Printable characters go to PreviewTextInput; if no handler marks them
                        // handled they also reach the browser.
                        OnPreviewTextInput(ee);
                        if (ee.Handled)
                        {
                            return true;
                        }
                    }

                    #endregion
                }
                else if (msg.Msg == Win32Message.WM_IME_STARTCOMPOSITION)
                {
                    #region WM_IME_STARTCOMPOSITION ( IME 入力変換開始 )

                    string script;
                    dynamic result;

                    // The script evaluates to a function object rather than a value; invoking it
                    // through dynamic returns body.innerHTML as a string.
                    script = "new Function('return document.body.innerHTML;')";
                    result = (JSObject)ExecuteJavascriptWithResult(script);

                    // The JSObject is disposed when the block ends; a null object or null HTML
                    // leaves the previous snapshot in place.
                    using (result)
                    {
                        if (result != null)
                        {
                            dynamic html = result();

                            if (html != null)
                            {
                                beforeImeEditHtml = (string)html;
                            }
                        }
                    }

                    // Subclass hook, called after the snapshot attempt; the message itself is not
                    // consumed and still reaches the browser.
                    OnStartImeInput();

                    #endregion
                }
                else if (msg.Msg == Win32Message.WM_IME_ENDCOMPOSITION)
                {
                    #region WM_IME_ENDCOMPOSITION ( IME 入力変換完了 )

                    int imc;
                    int resultStringLength;

                    // The context is taken for this control's window handle and released with the
                    // same handle at the end of the branch.
                    imc                 = Ime.ImmGetContext(Handle);
                    // Only the size of the committed string is requested; zero means the
                    // composition ended without committed text, for example when it was cancelled.
                    resultStringLength  = Ime.ImmGetCompositionString(imc, Win32Message.GCS_RESULTSTR, null, 0);

                    
                    // 単なる未文字列の場合、最終文字列を入力後に入力終了になるので、
                    // ここで強制的に最終文字列を入力してあげます。
                    if (0 < resultStringLength)
                    {
                        // With committed text, the subclass hook runs first and PreviewTextInput
                        // is then raised with empty text as a signal. Its Handled flag is ignored,
                        // and the message still goes to the browser.
                        OnPreviewImeInput();

                        TextComposition textComposition = new TextComposition(InputManager.Current, null, string.Empty);
                        TextCompositionEventArgs ee = new TextCompositionEventArgs(Keyboard.PrimaryDevice, textComposition);
                        ee.RoutedEvent = UIElement.TextInputEvent;

                        OnPreviewTextInput(ee);
                    }
                    Ime.ImmReleaseContext(Handle, imc);

                    #endregion
                }
                else if(msg.Msg == Win32Message.WM_KEYDOWN)
                {
                    #region WM_KEYDOWN ( キーダウン )

                    string script;
                    // The virtual-key code is the low 16 bits of WParam. For keys routed to the
                    // IME it is the process key, which KeyFromVirtualKey maps to Key.ImeProcessed.
                    Key key = KeyInterop.KeyFromVirtualKey((int)msg.WParam & 0xffff);
                    // Modifier state comes from the live keyboard state reported by WinForms, not
                    // from the message.
                    System.Windows.Forms.Keys mod = System.Windows.Forms.Control.ModifierKeys;
                    bool ctrl = (mod & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;

                    // Navigation, deletion, Return, Ctrl shortcuts and any key while the IME is
                    // off are raised as PreviewKeyDown. With the IME on, other keys are left to
                    // the IME and checked below. Back counts as both a move key and a delete key.
                    if (IsMoveKey(key) || IsDeleteKey(key) || IsImeInput == false || ctrl == true || key == System.Windows.Input.Key.Return)
                    {
                        try
                        {
                            ++preProcessMessageCnt;

                            // 文節変更の場合、１つ前の文節を記憶しておく。
                            if(IsDeleteKey(key) || ((key == Key.X || key == Key.V) && ctrl == true) || key == Key.Return)
                            {
                                if(IsImeInput == true)
                                {
                                    script = "new Function('return document.body.innerHTML;')";

                                    dynamic result = (JSObject)ExecuteJavascriptWithResult(script);

                                    using (result)
                                    {
                                        if (result != null)
                                        {
                                            dynamic html = result();

                                            if (html != null)
                                            {
                                                beforeImeEditHtml = (string)html;
                                            }
                                        }
                                    }
                                }
                            }

                            // Handled consumes the key; otherwise it falls out of the branch and
                            // reaches the browser.
                            KeyEventArgs keyEventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.CurrentSources.Cast<PresentationSource>().First(), 0, key);
                            keyEventArgs.RoutedEvent = UIElement.KeyDownEvent;

                            OnPreviewKeyDown(keyEventArgs);
                            if (keyEventArgs.Handled)
                            {
                                return true;
                            }
                        }
                        catch (Exception err)
                        {
                            // A failure in the script or in a handler swallows the keystroke.
                            return true;
                        }
                        finally
                        {
                            --preProcessMessageCnt;
                        }
                    }
                    else if(key == Key.ImeProcessed)
                    {
                        // 文節が選択されている状態で、文章を長くして変換する場合

                        script = "new Function('var selection = window.getSelection();if(selection.anchorNode == selection.focusNode){if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){return false;}var phrase = getCurrentPhrase();if(phrase != null){return true;}}return false;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isRubyTextNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"rt\"){return true;}}return false;}')";

                        {
                            // The script returns true only when anchor and focus are the same
                            // node, neither it nor its parent is an rt ruby-text element, and it
                            // or an ancestor is a span with a non-empty id. For example, a caret
                            // inside span id p3 gives true and the keystroke passes on. A caret in
                            // plain body text gives false and the keystroke is swallowed; a null
                            // result also lets it pass.
                            dynamic result = (JSObject)ExecuteJavascriptWithResult(script);

                            using (result)
                            {
                                if (result != null)
                                {
                                    dynamic isPhrase = result();

                                    if (isPhrase != null)
                                    {
                                        if (isPhrase == false)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    #endregion
                }
                else if (msg.Msg ==Win32Message.WM_KEYUP)
                {
                    #region WM_KEYUP ( キーアップ )

                    // The whole key-up branch runs inside the depth guard. Unlike key-down, Delete
                    // and Return with the IME on are not raised as events; they go through the
                    // phrase check instead.
                    try
                    {
                        ++preProcessMessageCnt;

                        string script;
                        Key key = KeyInterop.KeyFromVirtualKey((int)msg.WParam & 0xffff);
                        System.Windows.Forms.Keys mod = System.Windows.Forms.Control.ModifierKeys;
                        bool ctrl = (mod & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;

                        // The context-menu key is neither raised nor checked and falls through to
                        // the browser.
                        if (key != Key.Apps)
                        {
                            // The IME state is taken before the handler runs so it can be restored
                            // right after.
                            bool isPreviousImeInput = IsImeInput;

                            if (IsMoveKey(key) || isPreviousImeInput == false || ctrl == true)
                            {
                                KeyEventArgs keyEventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.CurrentSources.Cast<PresentationSource>().First(), 0, key);
                                keyEventArgs.RoutedEvent = UIElement.KeyUpEvent;

                                OnPreviewKeyUp(keyEventArgs);
                                // Only a change from On to Off is undone; a handler that turns the
                                // IME on from Off is left as it is.
                                if (isPreviousImeInput && isPreviousImeInput != IsImeInput)
                                {
                                    IsImeInput = true;
                                }
                                if (keyEventArgs.Handled)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                // Same phrase check as on key-down: with the IME on, a key
                                // released outside an id-bearing span, or inside ruby text, is
                                // swallowed.
                                script = "new Function('var selection = window.getSelection();if(selection.anchorNode == selection.focusNode){if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){return false;}var phrase = getCurrentPhrase();if(phrase != null){return true;}}return false;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isRubyTextNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"rt\"){return true;}}return false;}')";

                                dynamic result = (JSObject)ExecuteJavascriptWithResult(script);

                                using (result)
                                {
                                    if (result != null)
                                    {
                                        dynamic isPhrase = result();

                                        if (isPhrase != null)
                                        {
                                            if (isPhrase == false)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // Failures swallow the key-up.
                        return true;
                    }
                    finally
                    {
                        --preProcessMessageCnt;
                    }

                    #endregion
                }
                else if (msg.Msg == Win32Message.WM_LBUTTONUP)
                {
                    #region WM_LBUTTONUP

                    try
                    {
                        ++preProcessMessageCnt;

                        // Only the outermost call raises the event; a release that arrives while
                        // another branch's handler is running is swallowed without an event.
                        if (preProcessMessageCnt == 1)
                        {
                            MouseButtonEventArgs mouseButtonEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                            mouseButtonEventArgs.RoutedEvent = UIElement.MouseLeftButtonUpEvent;

                            //入力完了時にIMEをOFFにしています。
                            bool isPreviousImeInput = IsImeInput;

                            OnPreviewMouseLeftButtonUp(mouseButtonEventArgs);
                            // A handler that switched the IME from On to Off has it switched back
                            // on; a release that starts with the IME off is left alone.
                            if (isPreviousImeInput && isPreviousImeInput != IsImeInput)
                            {
                                IsImeInput = true;
                            }
                            if (mouseButtonEventArgs.Handled)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    catch (Exception err)
                    {
                        return true;
                    }
                    finally
                    {
                        --preProcessMessageCnt;
                    }



                    #endregion
                }
                else if (msg.Msg == Win32Message.WM_RBUTTONDOWN)
                {
                    #region WM_RBUTTONDOWN

                    MouseButtonEventArgs mouseButtonEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Right);
                    mouseButtonEventArgs.RoutedEvent = UIElement.MouseRightButtonDownEvent;

                    OnPreviewMouseRightButtonDown(mouseButtonEventArgs);

                    // Always consumed, whatever Handled says, so the browser never receives a
                    // right-button press.
                    return true;

                    #endregion
                }
                else if (msg.Msg == Win32Message.WM_RBUTTONUP)
                {
                    #region WM_RBUTTONUP

                    MouseButtonEventArgs mouseButtonEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Right);
                    mouseButtonEventArgs.RoutedEvent = UIElement.MouseRightButtonUpEvent;

                    // This raises PreviewMouseUp, the same event as a left release, with
                    // MouseButton.Right; the release is then always consumed.
                    OnPreviewMouseRightButtonUp(mouseButtonEventArgs);

                    return true;

                    #endregion
                }
                else if (msg.Msg == Win32Message.WM_LBUTTONDBLCLK)
                {
                    #region WM_LBUTTONDBLCLK

                    try
                    {
                        ++preProcessMessageCnt;

                        // Only the outermost call raises an event, but the double-click is
                        // consumed in every path through this branch, so the browser never sees
                        // it.
                        if (preProcessMessageCnt == 1)
                        {
                            // Mouse messages carry client coordinates, with x in the low word of
                            // LParam and y in the high word.
                            int mx = (int)msg.LParam & 0xFFFF;
                            int my = (int)msg.LParam >> 16 & 0xFFFF;

                            dynamic ret = (JSObject)ExecuteJavascriptWithResult(@"new Function('return [document.documentElement.clientWidth, document.documentElement.clientHeight];')");

                            using (ret)
                            {
                                if (ret != null)
                                {
                                    dynamic dynobj = ret();

                                    // If the script or its result is null, the area check is
                                    // skipped and the event is raised anyway.
                                    if (dynobj != null)
                                    {
                                        // The client size is scaled by zoom before comparing.
                                        // Example: clientWidth 800 at zoom 150 gives dw 1200, so a
                                        // double-click at x 1250 lies outside and is swallowed
                                        // without an event.
                                        int dw = (int)dynobj[0] * zoom / 100;
                                        int dh = (int)dynobj[1] * zoom / 100;

                                        bool drawingArea = mx < dw && my < dh;

                                        if(drawingArea == false)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                            MouseButtonEventArgs mouseButtonEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                            mouseButtonEventArgs.RoutedEvent = UIElement.MouseDownEvent;

                            OnPreviewMouseDoubleClick(mouseButtonEventArgs);
                        }
                        return true;
                    }
                    catch (Exception err)
                    {
                        return true;
                    }
                    finally
                    {
                        --preProcessMessageCnt;
                    }
                    #endregion
                }
            }
            catch (Exception err)
            {
                // Any exception not caught inside a branch swallows the message instead of
                // reaching the browser or the caller.
                return true;
            }

            // Messages with no branch here, and branch results not consumed, continue to the
            // browser.
            return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// Exceptions from base disposal are swallowed, so disposing this control does not throw
        /// from here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception err)
            {
                // Do nothing.
            }
        }

        #endregion




        #region 独自 メソッド

        /// <summary>
        /// IME 入力中の移動キーであるかの判定
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected bool IsMoveKey(Key key)
        {
            if(key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down)
            {
                return true;
            }

            if(key == Key.PageDown || key == Key.Back || key == Key.PageUp || key == Key.Next)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IME 入力中の Delete・Back キーであるかの判定
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected bool IsDeleteKey(Key key)
        {
            // Used on key-down to decide when the body is snapshotted before text can be removed.
            if(key == Key.Delete || key == Key.Back)
            {
                return true;
            }

            return false;
        }

        #endregion




        #region イベントハンドラ・メソッド

        /// <summary>
        /// キー押下前のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Raised synchronously on the message thread; a handler sets Handled to keep the key
            // from the browser.
            if (PreviewKeyDown != null)
            {
                PreviewKeyDown(this, e);
            }
        }
        /// <summary>
        /// キー押上前のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (PreviewKeyUp != null)
            {
                PreviewKeyUp(this, e);
            }
        }
        /// <summary>
        /// マウスボタン押下解除前のイベントハンドラ（左）
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Raises the shared PreviewMouseUp event, which right-button release also raises.
            if (PreviewMouseUp != null)
            {
                PreviewMouseUp(this, e);
            }
        }
        /// <summary>
        /// マウスボタン押下前のイベントハンドラ（右）
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if (PreviewMouseRightButtonDown != null)
            {
                PreviewMouseRightButtonDown(this, e);
            }
        }
        /// <summary>
        /// マウスボタン押下解除前のイベントハンドラ（右）
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (PreviewMouseUp != null)
            {
                PreviewMouseUp(this, e);
            }
        }
        /// <summary>
        /// マウスダブルクリック前のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Its Handled flag is not read, because the double-click branch consumes the message
            // either way.
            if (PreviewMouseDoubleClick != null)
            {
                PreviewMouseDoubleClick(this, e);
            }
        }

        /// <summary>
        /// For WM_CHAR, Handled decides whether the character reaches the browser; for the
        /// end-of-composition signal it is ignored.
        /// </summary>
        protected virtual void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (PreviewTextInput != null)
            {
                PreviewTextInput(this, e);
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called after the body snapshot when an IME composition
        /// starts.
        /// </summary>
        protected virtual void OnStartImeInput()
        {
        }

        /// <summary>
        /// Empty hook called when a composition ends with committed text, just before the empty
        /// PreviewTextInput is raised.
        /// </summary>
        protected virtual void OnPreviewImeInput()
        {
        }

        #endregion




    }
}
