/*
 * Connects the sentence editor's browser control to the rest of the authoring window. When a
 * browser is assigned, it subscribes to the browser's events and applies the user's font,
 * visibility and border-colour settings. Cursor moves become section and phrase selections in the
 * other view models, which it reaches through WindowStateManager. HTML edits become undo
 * operations that are committed on DaisyAuthoringSingleton, and key presses in the browser are
 * mapped to style and clipboard commands. Set BrowserControl before reading IsEditEnabled or
 * IsBrowserFocused, because both use the browser directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml.Serialization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;

using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;

using Velvevio.Controls.Browser;

using Infragistics.Windows.Ribbon;

using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Controls.Primitives;

using Velvevio.Renlevan.Authoring.Commands;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    public class SentenceEditViewModel : SubWindowViewModelBase
    {
        /// <summary>
        /// Set only through BrowserControl. Every handler and member below that uses it assumes a
        /// browser has already been assigned.
        /// </summary>
        protected UndoRedoDaisyEditBrowser editBrowser = null;
        
        private bool isEditEnabled = true;

        /// <summary>
        /// Registers this instance in WindowStateManager so that commands and other view models can
        /// reach it. When several are constructed, the last one registered is the one they find.
        /// </summary>
        public SentenceEditViewModel()
        {
            WindowStateManager.SentenceEditViewModel = this;
        }

       
        public UndoRedoDaisyEditBrowser BrowserControl
        {
            get { return editBrowser; }
            set 
            { 
                // Null is stored as given, and nothing is wired up or configured for it.
                editBrowser = value;
                if (editBrowser != null)
                {
                    // Each handler is removed before it is added, so assigning the same browser
                    // again leaves every handler attached exactly once.
                    editBrowser.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(EditBrowser_PreviewMouseRightButtonDown);
                    editBrowser.PreviewMouseRightButtonDown += new MouseButtonEventHandler(EditBrowser_PreviewMouseRightButtonDown);
                    editBrowser.PreviewMouseDoubleClick -= new MouseButtonEventHandler(EditBrowser_PreviewMouseDoubleClick);
                    editBrowser.PreviewMouseDoubleClick += new MouseButtonEventHandler(EditBrowser_PreviewMouseDoubleClick);
                    editBrowser.DocumentCompletedEvent -= new Awesomium.Core.UrlEventHandler(EditBrowser_DocumentReady);
                    editBrowser.DocumentCompletedEvent += new Awesomium.Core.UrlEventHandler(EditBrowser_DocumentReady);
                    editBrowser.CursorChanged -= new Awesomium.Core.CursorChangedEventHandler(EditBrowser_CursorChanged);
                    editBrowser.CursorChanged += new Awesomium.Core.CursorChangedEventHandler(EditBrowser_CursorChanged);
                    editBrowser.SentenceChanged -= new SentenceChangedEventHandler(EditBrowser_SentenceChanged);
                    editBrowser.SentenceChanged += new SentenceChangedEventHandler(EditBrowser_SentenceChanged);
                    editBrowser.CaptionChanged -= new SentenceChangedEventHandler(EditBrowser_CaptionChanged);
                    editBrowser.CaptionChanged += new SentenceChangedEventHandler(EditBrowser_CaptionChanged);
                    editBrowser.ChangingHtml -= new EventHandler(EditBrowser_ChangingHtml);
                    editBrowser.ChangingHtml += new EventHandler(EditBrowser_ChangingHtml);
                    editBrowser.ChangeHtml -= new EventHandler<SimpleEventArgs<ChangeValue>>(EditBrowser_ChangeHtml);
                    editBrowser.ChangeHtml += new EventHandler<SimpleEventArgs<ChangeValue>>(EditBrowser_ChangeHtml);
                    editBrowser.ChangedHtml -= new EventHandler(EditBrowser_ChangedHtml);
                    editBrowser.ChangedHtml += new EventHandler(EditBrowser_ChangedHtml);
                    editBrowser.RollbackHTML -= new EventHandler(EditBrowser_RollbackHtml);
                    editBrowser.RollbackHTML += new EventHandler(EditBrowser_RollbackHtml);
                    editBrowser.ConvertTag2Text -= new EventHandler<SimpleEventArgs<string>>(EditBrowser_ConvertTag2Text);
                    editBrowser.ConvertTag2Text += new EventHandler<SimpleEventArgs<string>>(EditBrowser_ConvertTag2Text);
                    editBrowser.PreviewKeyUp -= new KeyEventHandler(EditBrowser_PreKeyUp);
                    editBrowser.PreviewKeyUp += new KeyEventHandler(EditBrowser_PreKeyUp);
                    editBrowser.PreviewKeyDown -= new KeyEventHandler(EditBrowser_PreKeyDown);
                    editBrowser.PreviewKeyDown += new KeyEventHandler(EditBrowser_PreKeyDown);

                    // An empty user font, or one equal to the default-font resource name, falls
                    // back to the DefaultFontFamily setting. Any other value is used as stored.
                    if (string.IsNullOrEmpty(Settings.Default.UserFontFamily)
                        || Settings.Default.UserFontFamily.Equals(Resources.DefaultFontName))
                    {
                        editBrowser.FontFamily = Settings.Default.DefaultFontFamily;
                    }
                    else
                    {
                        editBrowser.FontFamily = Settings.Default.UserFontFamily;
                    }
                    // A null or empty stored size selects FontSizeEnum.Default. Any other value is
                    // parsed by member name or number, and a string that matches neither makes
                    // Enum.Parse throw.
                    if (Settings.Default.UserFontSize == null || Settings.Default.UserFontSize.Length < 1)
                    {
                        editBrowser.FontSize = FontSizeEnum.Default;
                    }
                    else
                    {
                        editBrowser.FontSize = (FontSizeEnum)Enum.Parse(typeof(FontSizeEnum), Settings.Default.UserFontSize);
                    }

                    editBrowser.IsPronTextVisible = Settings.Default.UserPronTextVisible;
                    editBrowser.IsRubyTextVisible = Settings.Default.UserRubyTextVisible;
                    editBrowser.IsTextuallyRubyVisible = Settings.Default.UserTextuallyRubyVisible;
                    editBrowser.IsPhraseBoxVisible = Settings.Default.UserBorderVisible;
                    editBrowser.HeadingBoxColor = Settings.Default.UserSectionBorderColor;
                    editBrowser.SkippableBoxColor = Settings.Default.UserSkippableBorderColor;
                    editBrowser.GroupBoxColor = Settings.Default.UserGroupBorderColor;
                    editBrowser.PhraseBoxColor = Settings.Default.UserBorderColor;
                    editBrowser.ParagraphBoxColor = Settings.Default.UserParagraphBorderColor;

                    // The browser gets and sets the highest text ID through these handlers. Both
                    // go straight to the project element, so there is no copy of the value here to
                    // keep in step.
                    editBrowser.GetMaxTextID += (sender, e) =>
                    {
                        e.Value = GetMaxTextID();
                    };
                    editBrowser.SetMaxTextID += (sender, e) =>
                    {
                        SetMaxTextID(e.Value);
                    };
                }
            }
        }

        /// <summary>
        /// Assigned by the view. The right-click handler opens this menu only once the browser
        /// reports a completed document.
        /// </summary>
        public ContextMenu ContextMenuControl { protected get; set; }

        /// <summary>
        /// Nothing is cached: each read fetches the project element again, and a write saves it
        /// back and can throw CommandExecuteException.
        /// </summary>
        public long MaxTextID
        {
            get { return GetMaxTextID(); }
            set { SetMaxTextID(value); }
        }

        public override string WindowTitle
        {
            get { return Resources.SubWindowSentenceTitle; }
        }

        public bool IsEditEnabled
        {
            get { return isEditEnabled; }
            set 
            { 
                isEditEnabled = value;
                // Also switches editing on or off in the browser. A browser must be assigned
                // before this is set.
                editBrowser.IsContentEditable = isEditEnabled;
            }
        }

        public bool IsBrowserFocused
        {
            get { return editBrowser.IsFocused; }
        }

        /// <summary>
        /// Moves the section and phrase selection to match a text ID in the editor. If either view
        /// model is missing, nothing happens. A null ID clears the phrase selection unless an image
        /// is selected. An ID that equals the selected phrase's TextID returns at once, before the
        /// try, so focus is not reapplied.
        /// </summary>
        protected virtual string CurrentPhraseID
        {
            set
            {
                var sectionVM = WindowStateManager.SectionViewModel;
                var phraseVM = WindowStateManager.PhraseViewModel;
                if (sectionVM == null || phraseVM == null)
                {
                    return;
                }

                if (value == null)
                {
                    if (editBrowser.GetImage() == null)
                    {
                        phraseVM.SelectedItem = null;
                    }
                    return;
                }
                else if (phraseVM.SelectedItem != null && phraseVM.SelectedItem.TextID.Equals(value))
                {
                    return;
                }

                try
                {
                    // The lookup uses only the file name of the loaded page, so a local path
                    // ending in chapter1.html gives "chapter1.html".
                    string htmlFileName = Path.GetFileName(editBrowser.Source.LocalPath);

                    var textElem = DaisyAuthoringSingleton.Instance.GetTextElement(htmlFileName, value);
                    // Both an unknown ID and a text element whose Url file is missing on disk fall
                    // back to the dummy phrase rather than clearing the selection.
                    if (textElem == null)
                    {
                        phraseVM.SetFocusDummyPhrase();
                        return;
                    }

                    else if (!File.Exists(((Velvevio.Utility.Content.Element.TextElement)textElem).Url))
                    {
                        phraseVM.SetFocusDummyPhrase();
                        return;
                    }

                    // The section is only reassigned when the one found by NaviID differs from the
                    // current one, so an unchanged section is not selected a second time.
                    if (sectionVM.FindItemByNaviID(textElem.NaviID) != sectionVM.SelectedItem)
                    {
                        sectionVM.SelectedItem = sectionVM.FindItemByNaviID(textElem.NaviID);
                    }
                    phraseVM.SelectedItem = phraseVM.FindItemBySyncID(textElem.SyncID);
                }
                finally
                {
                    // Runs on every path through the try, including the early returns and
                    // exceptions, so keyboard focus goes back to the editor.
                    editBrowser.Focus();
                }
            }
        }

        protected virtual void EditBrowser_DocumentReady(object sender, Awesomium.Core.UrlEventArgs e)
        {
            // Once the page has loaded, the phrase at the cursor is selected, and requerying lets
            // command buttons update their enabled state for the new document.
            TextEditCommands.SelectPhraseCommand.Execute();
            CommandManager.InvalidateRequerySuggested();
        }

        protected virtual void EditBrowser_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(ContextMenuControl != null && BrowserControl != null && BrowserControl.IsDocumentCompleated)
            {
                // The menu is opened here by hand, and only after the document has finished
                // loading.
                ContextMenuControl.IsOpen = true;
            }
        }

        protected virtual void EditBrowser_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking an image opens the image command; anywhere else, the ruby-editing
            // command is tried.
            if (editBrowser.GetImage() != null)
            {
                StyleCommands.SetImageCommand.ExecuteWithCan();
            }
            else
            {
                StyleCommands.EditRubyCommand.ExecuteWithCan();
            }
        }

        protected virtual void EditBrowser_CursorChanged(object sender, Awesomium.Core.CursorChangedEventArgs e)
        {
            // Selection tracking is skipped while CanCommand reports recording.
            if (!CanCommand.IsRecording())
            {
                var r = editBrowser.CurrentRangeID;
                // CurrentRangeID can hold several comma-separated IDs. For "t3,t5" only "t3" is
                // sent to CurrentPhraseID. The scroll lock is held during that update and released
                // in the finally block, even if the setter throws.
                if (!string.IsNullOrEmpty(r) && r.Split(',').Length > 1)
                {
                    try
                    {
                        editBrowser.SetScrollLock(true);
                        CurrentPhraseID = r.Split(',')[0];
                    }
                    finally
                    {
                        editBrowser.SetScrollLock(false);
                    }
                }
                else
                {
                    // A single ID, an empty string or null is passed through unchanged. Null
                    // clears the phrase selection in the CurrentPhraseID setter.
                    CurrentPhraseID = r;
                }
            }
        }

        protected virtual void EditBrowser_SentenceChanged(object sender, SentenceChangedEventArgs e)
        {
            PhraseCommands.TextEditChangedCommand.Execute(e);
        }
        protected virtual void EditBrowser_AttributeChanged(object sender, SimpleEventArgs<List<string[]>> e)
        {
            PhraseCommands.TextEditChangedCommand.Execute(e);
        }
        protected virtual void EditBrowser_CaptionChanged(object sender, SentenceChangedEventArgs e)
        {
            // Only the first changed entry is checked, and the caption command runs only when that
            // entry is a caption change.
            if (e.ChangedPhraseList[0].ChangeType == SentenceChangedEventArgs.ChangedTypes.CaptionChanged)
            {
                SectionCommands.ChangeCaptionCommand.Execute(e);
            }
        }
        /// <summary>
        /// Records a deletion as one undo operation holding the caption's HTML before and after,
        /// the affected ID range, the body HTML before and after, and the page path.
        /// </summary>
        protected void EditBrowser_SentenceEditDelete(object sender, SentenceEditDeleteEventArgs e)
        {

            OperationItemText ope = new OperationItemText();
            ope.OperationType = "sentenceEditDelete";
            ope.SetData("captionID", e.CaptionID);
            ope.SetData("captionBefore", e.CaptionBeforeHtml);
            ope.SetData("captionAfter", e.CaptionAfterHtml);
            ope.SetData("fromID", e.FromID);
            ope.SetData("toID", e.ToID);
            ope.SetData("before", e.BeforeHtml);
            ope.SetData("after", e.AfterHtml);
            ope.SetData("htmlPath", editBrowser.Source.LocalPath);

            DaisyAuthoringSingleton.Instance.AddUndoStack(ope);

            // Syncheadingの場合は、変更後のコンテンツにCaptionが残っていない場合にコミットする
            if (e.CaptionID == string.Empty || !WindowStateManager.ProjectViewModel.SelectedItem.Model.IsSyncHeading)
            {
                DaisyAuthoringSingleton.Instance.Commit();
            }
            else
            {
                // 見出しを変更している場合はコミットしない。PhraseCommands.TextEditChangedCommand.Execute()でコミットされるため
                if (!string.IsNullOrEmpty(e.CaptionID) && !IsChangeCaption(e.CaptionBeforeHtml, e.CaptionAfterHtml))
                {
                    DaisyAuthoringSingleton.Instance.Commit();
                }
            }
        }

        protected void OnUserInputReceived(object sender, EventArgs e)
        {
            // Lets WPF re-evaluate CanExecute for all commands after user input.
            CommandManager.InvalidateRequerySuggested();
        }

        protected void EditBrowser_KeySentenceEditDelete(object sender, SentenceEditDeleteEventArgs e)
        {

            // Stores only the HTML before and after the change. The operation is committed at once
            // and the commands are requeried.
            OperationItemText ope = new OperationItemText();
            ope.OperationType = "phraseRemove";
            ope.SetData("before", e.BeforeHtml);
            ope.SetData("after", e.AfterHtml);

            DaisyAuthoringSingleton.Instance.AddUndoStack(ope);

            DaisyAuthoringSingleton.Instance.Commit();

            CommandManager.InvalidateRequerySuggested();
        }

        protected void EditBrowser_ChangeHtml(object sender, SimpleEventArgs<ChangeValue> e)
        {
            // Each ChangeValue from the browser becomes its own undo entry and is committed
            // straight away.
            OperationItemHtml ope = new OperationItemHtml();
            ope.ChangeValue = e.Value;

            DaisyAuthoringSingleton.Instance.AddUndoStack(ope);

            DaisyAuthoringSingleton.Instance.Commit();
        }

        protected void EditBrowser_ChangingHtml(object sender, EventArgs e)
        {
            // ChangingHtml and ChangedHtml bracket an HTML change. The commit lock flag is true
            // between the two events.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
        }

        protected void EditBrowser_ChangedHtml(object sender, EventArgs e)
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = false;
        }

        protected void EditBrowser_ConvertTag2Text(object sender, SimpleEventArgs<string> e)
        {
            // Wrapping the fragment in a body element gives XElement.Parse one root, so several
            // top-level nodes or bare text can be parsed. The fragment must be well-formed XML, or
            // Parse throws.
            XElement html = XElement.Parse("<body>" + e.Value + "</body>");
            // Removes ruby reading (rt) elements of any letter case. ToArray copies the list first
            // so that removing elements does not disturb the enumeration.
            foreach (XElement el in html.Descendants().Where(el => el.Name.LocalName.Equals("rt", StringComparison.OrdinalIgnoreCase)).ToArray())
            {
                el.Remove();
            }
            // Value joins all remaining text, so "<ruby>A<rt>x</rt></ruby>B" comes back as "AB".
            e.Value = html.Value;
        }

        protected void EditBrowser_RollbackHtml(object sender, EventArgs e)
        {
            editBrowser.RollbackHtmlWithBeforeHtml();
        }

        /// <summary>
        /// Shortcuts handled on key release. Modifiers are tested with bitwise AND, so extra
        /// modifiers do not block a match. For example, Ctrl+Alt+Shift+Enter satisfies both Enter
        /// blocks.
        /// </summary>
        protected virtual void EditBrowser_PreKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // These tests are independent. If an image, a table, a box and ruby are all in the
                // selection, every matching command is tried.
                if (editBrowser.GetImage() != null)
                {
                    StyleCommands.SetImageCommand.ExecuteWithCan();
                }
                if (editBrowser.GetTable() != null)
                {
                    StyleCommands.SetTableCommand.ExecuteWithCan();
                }
                if (editBrowser.GetBox() != null)
                {
                    StyleCommands.SetFrameCommand.ExecuteWithCan();
                }                
                if (editBrowser.IsRubyInSelection)
                {
                    StyleCommands.EditRubyCommand.ExecuteWithCan();
                }
            }
            if (e.Key == Key.E && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                StyleCommands.ClearImageAlignCommand.ExecuteWithCan();
            }
            //段落内改行
            if (e.Key == Key.Return && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                    && (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
            {
                StyleCommands.BreakColumnCommand.ExecuteWithCan();
            }

            if (	e.Key == Key.Insert &&
						(Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
						(Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
			{
				if(editBrowser.GetImage() != null)StyleCommands.RemoveImageCommand.ExecuteWithCan();
			}

            // Shift is excluded here because Shift+Delete is already turned into RemoveStyle on
            // key down.
            if (	e.Key == Key.Delete &&
						(Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
			{
				if(editBrowser.GetImage() != null)StyleCommands.RemoveImageCommand.ExecuteWithCan();
			}

            if (	e.Key == Key.C &&
						(Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
						(Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt )
			{
				// Runs without the can-execute variant and marks the key handled. Ctrl+C on key
				// down excludes Alt, so this combination never reaches the copy command.
				StyleCommands.RemoveColumnCommand.Execute();
				e.Handled = true;
			}
        }

        /// <summary>
        /// Shortcuts handled before the browser sees the key. Setting Handled keeps the key from
        /// the browser.
        /// </summary>
        protected virtual void EditBrowser_PreKeyDown(object sender, KeyEventArgs e)
        {
            // Bold and italic take the key only when text is selected. Otherwise the key passes on
            // to the browser.
            if (e.Key == Key.B && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                && editBrowser.IsSelectedString)
            {
                StyleCommands.BoldCommand.ExecuteWithCan();
                e.Handled = true;
            }
            if (e.Key == Key.I && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                && editBrowser.IsSelectedString)
            {
                StyleCommands.ItalicCommand.ExecuteWithCan();
                e.Handled = true;
            }

            if (e.Key == Key.Add || e.Key == Key.OemPlus)
            {
                // Ctrl with plus is always swallowed, but superscript is applied only when Shift
                // is also held. The minus block below does the same for subscript.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        StyleCommands.SuperscriptCommand.ExecuteWithCan();
                    }
                    e.Handled = true;
                }
            }
            if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        StyleCommands.SubscriptCommand.ExecuteWithCan();
                    }
                    e.Handled = true;
                }
            }
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                && ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt) 
                && ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift))
            {
                TextEditCommands.CopyCommand.ExecuteWithCan();
                e.Handled = true;
            }

            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                && (Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
            {
                // Ctrl+Shift+V pastes as plain text, and Ctrl+V without Shift uses the normal
                // paste.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    TextEditCommands.TextPasteCommand.ExecuteWithCan();
                }
                else
                {
                    TextEditCommands.PasteCommand.ExecuteWithCan();
                }
                e.Handled = true;
            }

            if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                && editBrowser.IsSelectedString)
            {
                TextEditCommands.CutCommand.ExecuteWithCan();
                e.Handled = true;
            }

            if(e.Key == Key.Delete && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                StyleCommands.RemoveStyleCommand.ExecuteWithCan();
                e.Handled = true;
            }
            // Every Backspace key-down is swallowed, so the browser never receives Backspace
            // through this path.
            if (e.Key == Key.Back)
            {
                e.Handled = true;
            }
            // Shift with an arrow key scrolls to the focused element and is then swallowed. That
            // happens unless the focus ID is empty or "sectionstart", and in every case the
            // browser gets no Shift+arrow.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Right || e.Key == Key.Left)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    string id = BrowserControl.CurrentFocusID;
                    if (!string.IsNullOrEmpty(id) && !id.Equals("sectionstart"))
                    {
                        BrowserControl.Scroll(id);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Reads the value from the project element on every call.
        /// </summary>
        protected long GetMaxTextID()
        {
            return DaisyAuthoringSingleton.Instance.GetProjectElement().MaxTextID;
        }

        /// <summary>
        /// Reads the project element, changes one field and saves it back. A failed save throws a
        /// database-access CommandExecuteException, so callers see the failure rather than losing
        /// the ID.
        /// </summary>
        protected void SetMaxTextID(long newMaxID)
        {
            var proj = DaisyAuthoringSingleton.Instance.GetProjectElement();
            proj.MaxTextID = newMaxID;

            if (!DaisyAuthoringSingleton.Instance.SetProjectElement(proj))
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetProjectElement");
            }
        }

        /// <summary>
        /// Compares caption text only. The lazy, case-insensitive patterns first remove whole RT
        /// elements and then every tag. For example, "A&lt;rt&gt;x&lt;/rt&gt;B" and
        /// "&lt;b&gt;AB&lt;/b&gt;" both reduce to "AB", so the result is false. Because "." does
        /// not match a newline, an RT element or tag that spans a line break is not removed.
        /// </summary>
        protected bool IsChangeCaption(string before, string after)
        {
            var rtreg = new Regex("<RT>.*?</RT>", RegexOptions.IgnoreCase);
            before = rtreg.Replace(before, string.Empty);
            after = rtreg.Replace(after, string.Empty);

            var tagreg = new Regex("<.*?>", RegexOptions.IgnoreCase);

            before = tagreg.Replace(before, string.Empty);
            after = tagreg.Replace(after, string.Empty);

            return !before.Equals(after);
        }
    }
}
