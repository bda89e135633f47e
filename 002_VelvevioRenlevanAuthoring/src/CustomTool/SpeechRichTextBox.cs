/*
 * Displays a half-width katakana pronunciation string with markup symbols in a read-only
 * RichTextBox, highlighting one unit at a time, and lets callers step between units and toggle
 * marks on the highlighted one. PronText holds the string, and every change to it re-renders the
 * FlowDocument through ChangeCharacter, which rebuilds one paragraph around the shared
 * currentCursor and selectLength fields. NextCharacter, PrevCharacter and InsertCharacter act only
 * while isInputKeybord is false. ChangeInputMode swaps into a writable mode where the user types
 * freely; on the way back it reads the document text into PronText and snaps the cursor to a unit
 * head. A unit starts at the cursor and takes every following character up to the next Sokuon,
 * Choon or large kana.
 */
namespace Velvevio.Renlevan.Authoring.CustomTool
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Text.RegularExpressions;

    public class SpeechRichTextBox : RichTextBox
    {
        public SpeechRichTextBox()
        {
            // Attaches the control's own FlowDocument, which ChangeCharacter clears and refills on
            // every render; the field initializer has already created it before this body runs.
            this.Document = flowDocument;
            this.FontSize = 40;
            // Starts in navigation mode, read-only with undo off, matching isInputKeybord false;
            // ChangeInputMode flips IsReadOnly and that flag together.
            this.IsReadOnly = true;
            this.IsUndoEnabled = false;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        #region [ DependencyProperty ]
        /// <summary>
        /// Changing PronText calls OnPronTextChanged, so any assignment, including those inside
        /// InsertCharacter, EditInsertCharcter and ChangeInputMode, re-renders the document and
        /// moves the caret. The registered default value is the literal text "PronText".
        /// </summary>
        public static readonly DependencyProperty PronTextProperty =
            DependencyProperty.Register(
            "PronText", typeof(string), typeof(SpeechRichTextBox),
            new FrameworkPropertyMetadata(
                "PronText"
                , new PropertyChangedCallback(OnPronTextChanged)));
        #endregion

        #region [ CLR Property ]
        public string PronText
        {
            get { return (string)GetValue(PronTextProperty); }
            set { SetValue(PronTextProperty, value); }
        }

        /// <summary>
        /// Setting this property changes only the flag; IsReadOnly and the display stay as they
        /// were, whereas ChangeInputMode toggles both and re-renders.
        /// </summary>
        public bool IsInputKeybord
        {
            get { return this.isInputKeybord; }
            set { this.isInputKeybord = value; }
        }
        #endregion

        #region [ Public Function]
        /// <summary>
        /// Moves the highlight forward one unit in navigation mode by adding selectLength, the
        /// length ChangeCharacter last measured, and does not move if that would reach the end.
        /// Example: in "ｷｬｸ" at cursor 0 the unit is "ｷｬ" (length 2); 0 + 2 &lt; 3, so the cursor
        /// moves to 2 and the new unit is "ｸ". In keyboard mode it only takes focus.
        /// </summary>
        public void NextCharacter()
        {
            if (!this.isInputKeybord)
            {
                this.Focus();
                if (this.currentCursor + this.selectLength < PronText.Length)
                {
                    this.currentCursor += this.selectLength;
                    this.ChangeCharacter();
                    // isNext true places the caret just past the first character of the new unit
                    // rather than before it; see GetCurrentPosition.
                    this.CaretPosition = this.GetCurrentPosition(this.currentCursor, true);
                }
            }
            else
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Moves the highlight back one unit in navigation mode, by the distance
        /// GetSelectLength(false) finds to the previous unit head. Example: in "ｷｬｸ" at cursor 2 it
        /// reads "ｬ", then "ｷ", stops on "ｷ", and the cursor drops by 2 to 0. At cursor 0 nothing
        /// moves.
        /// </summary>
        public void PrevCharacter()
        {
            if (!this.isInputKeybord)
            {
                this.Focus();
                if (this.currentCursor > 0)
                {
                    this.currentCursor -= this.GetSelectLength(false);
                    this.ChangeCharacter();
                    this.CaretPosition = this.GetCurrentPosition(this.currentCursor, true);
                }
            }
            else
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Toggles the mark of kind pte on the highlighted unit and reports whether PronText ended
        /// up different. It acts only in navigation mode with non-empty text. The unit is cut out
        /// at currentCursor with selectLength, rewritten by EditInsertCharcter, and spliced back in
        /// its place.
        /// </summary>
        public bool InsertCharacter(Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum pte)
        {
            string oldpron = PronText;
            bool isChange = false;
            string newStr = string.Empty;
            string currentText = string.Empty;

            if (!this.isInputKeybord)
            {
                if (PronText.Length > 0)
                {
                    currentText = this.Substring(PronText, this.currentCursor, this.selectLength);
                    // currentCursor is passed by ref because the Accent case first clears other
                    // accents and may shift the cursor left. That case also assigns PronText,
                    // which re-renders and recomputes selectLength, so the Remove below uses the
                    // unit length measured on the already-cleared text.
                    if (this.EditInsertCharcter(currentText, ref this.currentCursor, out newStr, pte))
                    {
                        string _pron = PronText;
                        // Example: PronText "ｶｷ/" at cursor 1 with AccentBreak. The unit "ｷ/"
                        // becomes "ｷ", so removing 2 characters and inserting "ｷ" gives "ｶｷ".
                        _pron = _pron.Remove(this.currentCursor, this.selectLength);
                        _pron = _pron.Insert(this.currentCursor, newStr);
                        PronText = _pron;
                        this.ChangeCharacter();
                    }
                }
            }
            else
            {
                this.Focus();
            }

            // Comparing with the text captured on entry makes keyboard mode, or a request that
            // leaves the unit as it was, return false. An example of the latter is Museion on a
            // kana outside its list that has no %.
            if (oldpron != PronText)
            {
                isChange = true;
            }

            return isChange;
        }

        /// <summary>
        /// Switches between navigation mode and keyboard mode. IsReadOnly and isInputKeybord are
        /// flipped together first, so the ChangeCharacter calls below already see the new mode.
        /// </summary>
        public void ChangeInputMode()
        {
            this.IsReadOnly = !this.IsReadOnly;
            this.isInputKeybord = !this.isInputKeybord;
            if (!this.IsReadOnly)
            {
                this.Focus();
                // With isInputKeybord now true, this renders PronText without the highlight Span,
                // giving the user plain text to edit.
                this.ChangeCharacter();
                // Undo is switched on only after that rebuild, so the undo history starts from the
                // rebuilt plain text.
                this.IsUndoEnabled = true;
                // The caret goes to just after the highlighted unit: one step forward, then on to
                // the next Sokuon, Choon or large kana. Example: "ｷｬｸ" at cursor 0 goes to 1,
                // skips "ｬ", and stops at 2, before "ｸ".
                this.currentCursor += 1;
                if (this.currentCursor < PronText.Length)
                {
                    this.EditCurentCursorFwd();
                }

                // isNext false puts the caret right before the character at currentCursor.
                this.CaretPosition = this.GetCurrentPosition(this.currentCursor, false);
            }
            else
            {
                this.IsUndoEnabled = false;
                int i = 1;
                // With a selection the cursor is taken from the selection start (i = 0); otherwise
                // it is taken from the character just before the caret (i = 1).
                if (Selection.Text.Length > 0)
                {
                    this.CaretPosition = Selection.Start;
                    i = 0;
                }

                // The text length from ContentStart to the caret turns the caret back into a
                // character index into the plain text. A caret at the very start gives 0, which is
                // not decremented.
                TextRange range = new TextRange(this.flowDocument.ContentStart, this.CaretPosition);
                this.currentCursor = range.Text.Length;
                if (currentCursor != 0)
                {
                    this.currentCursor -= i;
                }

                // GetInputText includes the paragraph's line break, so removing "\r\n" leaves only
                // the pronunciation characters. When the text changed, this assignment triggers a
                // render, with isInputKeybord already false.
                PronText = Regex.Replace(this.GetInputText(), LINEBREAK, string.Empty);

                // The index may land on a small kana or a symbol, so it is walked back to a unit
                // head before the final render highlights from there.
                this.EditCurentCursor();
                this.ChangeCharacter();
            }
        }

        /// <summary>
        /// Returns the whole document's plain text, which for the single paragraph built by
        /// ChangeCharacter ends with "\r\n".
        /// </summary>
        public string GetInputText()
        {
            TextRange range;
            range = new TextRange(this.flowDocument.ContentStart, this.flowDocument.ContentEnd);
            return range.Text;
        }

        /// <summary>
        /// Only zeroes the index; nothing is redrawn until ChangeCharacter runs again, for example
        /// through the next PronText change.
        /// </summary>
        public void ResetCurrentPosition()
        {
            this.currentCursor = 0;
        }

        /// <summary>
        /// Runs on each change of PronText: it rebuilds the document around the current cursor and
        /// puts the caret before the highlighted unit.
        /// </summary>
        private static void OnPronTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            SpeechRichTextBox control = obj as SpeechRichTextBox;
            if (control != null)
            {
                control.ChangeCharacter();
                control.CaretPosition = control.GetCurrentPosition(control.currentCursor, false);
            }
        }

        /// <summary>
        /// Finds the TextPointer whose preceding plain text has currentCursor characters. Symbol
        /// offsets also count the tags of the Paragraph, Span and runs that ChangeCharacter builds,
        /// so the loop steps forward one symbol at a time while the text before the pointer is
        /// shorter. With isNext false it stops at the first match; with isNext true it goes on
        /// until one more character is behind it. If the document end is passed, it returns null.
        /// </summary>
        private TextPointer GetCurrentPosition(int length, bool isNext)
        {
            TextPointer _pointer = null;
            int offsetLength = length;

            while (true)
            {
                _pointer = this.Document.ContentStart.GetPositionAtOffset(offsetLength);
                if (_pointer == null)
                {
                    break;
                }

                TextRange range = new TextRange(this.Document.ContentStart, _pointer);
                // The target is the currentCursor field; the length argument only sets the
                // starting offset.
                if (range.Text.Length < this.currentCursor)
                {
                    offsetLength++;
                }
                else
                {
                    if (!isNext || range.Text.Length != this.currentCursor)
                    {
                        break;
                    }

                    offsetLength++;
                }
            }

            return _pointer;
        }

        /// <summary>
        /// Walks currentCursor back until it sits on a Sokuon, Choon or large kana, or reaches 0.
        /// Example: in "ｷｬｸ" a cursor of 1, on "ｬ", becomes 0.
        /// </summary>
        private void EditCurentCursor()
        {
            while (!this.CheckCurrentCursor())
            {
                if (this.currentCursor == 0)
                {
                    break;
                }
                this.currentCursor--;
            }
        }

        /// <summary>
        /// Walks currentCursor forward to the next Sokuon, Choon or large kana. If none remains it
        /// stops at PronText.Length, where Substring yields an empty string.
        /// </summary>
        private void EditCurentCursorFwd()
        {
            while (!this.CheckCurrentCursor())
            {
                this.currentCursor++;
                if (this.currentCursor >= PronText.Length)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Decides whether pte may be applied to this unit. Bidakuon and Museion strip the marks
        /// and need an exact match in their lists: ga-row and ka-row forms with ﾞ or ﾟ, and the
        /// kana listed for devoicing. Accent, both breaks and the four end marks are always
        /// allowed; any other kind, such as Dakuon or Choon, is refused.
        /// </summary>
        private bool CheckInsertCharcter(string oldString, Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum pte)
        {
            bool isInsert = false;
            string currentChar = string.Empty;

            if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Bidakuon)
            {
                // The pattern removes ', %, | with an optional digit, /, ?, ., ! and _, so "ｶﾞ'"
                // compares as "ｶﾞ".
                currentChar = Regex.Replace(oldString, "'|%|\\|[0-9]?|/|\\?|\\.|!|_", string.Empty);
                if(new string[]{ "ｶﾞ", "ｷﾞ", "ｸﾞ", "ｹﾞ", "ｺﾞ",
								  "ｷﾞｬ", "ｷﾞｭ", "ｷﾞｪ", "ｷﾞｮ", "ｸﾞｧ", 
								  "ｸﾞｨ", "ｸﾞｪ", "ｸﾞｫ",
								  "ｶﾟ", "ｷﾟ", "ｸﾟ", "ｹﾟ", "ｺﾟ",
								  "ｷﾟｬ", "ｷﾟｭ", "ｷﾟｪ", "ｷﾟｮ", "ｸﾟｧ", 
								  "ｸﾟｨ", "ｸﾟｪ", "ｸﾟｫ" }.Contains(currentChar))
                {
                    isInsert = true;
                }
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Accent)
            {
                isInsert = true;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Museion)
            {
                currentChar = Regex.Replace(oldString, "'|%|\\|[0-9]?|/|\\?|\\.|!|_", string.Empty);
                if(new string[]{"ｷ", "ｸ", "ｼ", "ｽ", "ﾁ", 
								 "ﾂ", "ﾋ", "ﾌ", "ﾋﾟ", "ﾌﾟ",
								 "ｼｭ", "ｼﾞ", "ｽﾞ", "ﾁﾞ", "ﾂﾞ"}.Contains(currentChar))
                {
                    isInsert = true;
                }
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.AccentBreak)
            {
                isInsert = true;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.PhraseBreak)
            {
                isInsert = true;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndPause ||
                     pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndTermination ||
                     pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndExclamation ||
                     pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndQuestion)
            {
                isInsert = true;
            }
            return isInsert;
        }

        #region [ Private methods for NEW r203c50 ]

        /// <summary>
        /// アクセントを打ち消します。テキスト規則に記載がありませんでしたが、
        /// 英語発音記号を含む発音つづりがポップアップ編集ダイアログの「全クリア」により
        /// 消えない問題を解決するため、アクセント記号の消去を追加しました。
        /// </summary>
        string ClearAccent(string phrase, ref int currentIndex)
        {
            // Splits phrase into pieces that end at /, |, | with a digit, ? or ., keeping the
            // symbols. The running length finds the piece that holds currentIndex, and every '
            // with an optional digit is removed from that piece only; accents in other pieces
            // stay. currentIndex is expected to point inside phrase.
            int count = 0;
            string breakedStr = string.Empty;

            string[] strarray = Regex.Split(phrase, "((?<=/)|(?<=\\|[0-9]?)|(?<=\\?)|(?<=\\.))");

            int i = 0;
            for (i = 0; i < strarray.Length; i++)
            {
                count += strarray[i].Length;
                if (count > currentIndex)
                {
                    breakedStr = strarray[i];
                    break;
                }
            }

            // _currentIndex is the cursor's offset within the chosen piece. Each removed mark that
            // starts before it pulls it left by the mark's length, so the cursor keeps pointing at
            // the same kana.
            int _currentIndex = currentIndex - (count - strarray[i].Length);
            while (true)
            {
                Match m = Regex.Match(breakedStr, "'[0-9]?");
                if (0 >= m.Length)
                {
                    break;
                }

                if (m.Index < _currentIndex)
                {
                    _currentIndex -= m.Length;
                }

                breakedStr = breakedStr.Remove(m.Index, m.Length);
            }

            // Example: phrase "ｱ'ｲｳ/ｴｵ'" with currentIndex 5 picks the piece "ｴｵ'" at local index
            // 0. It removes the "'" at 2 without moving the index and returns "ｱ'ｲｳ/ｴｵ" with
            // currentIndex still 5; the accent before the / survives.
            currentIndex = count - strarray[i].Length + _currentIndex;

            strarray[i] = breakedStr;
            return string.Join(string.Empty, strarray);
        }

        /// <summary>
        /// Builds the replacement text for one unit. When CheckInsertCharcter allows pte, the mark
        /// is toggled: removed if the unit has it, otherwise inserted before the first symbol that
        /// belongs after it, or appended. The insert points keep the order kana, %, ', / or |, then
        /// end marks. When refused, Bidakuon or Museion strip ﾟ or % and other kinds leave the unit
        /// unchanged. The return value is always true.
        /// </summary>
        private bool EditInsertCharcter(string oldString, ref int currentIndex, out string newString, Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum pte)
        {
            bool isComplete = true;
            string selectedPronSymbol = string.Empty;

            selectedPronSymbol = this.GetPronSymbol(pte);
            newString = oldString;
            if (CheckInsertCharcter(oldString, pte))
            {
                if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Bidakuon)
                {
                    // ｶﾟ becomes ｶﾞ and ｶﾞ becomes ｶﾟ. A unit with neither mark cannot pass
                    // CheckInsertCharcter, because every listed form has one, so the last branch
                    // keeps it as is.
                    if (Regex.IsMatch(oldString, "ﾟ"))
                    {
                        newString = oldString.Replace(selectedPronSymbol, "ﾞ");
                    }
                    else if (oldString.IndexOf("ﾞ") > -1)
                    {
                        newString = oldString.Replace("ﾞ", selectedPronSymbol);
                    }
                    else
                    {
                        newString = oldString;
                    }

                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Accent)
                {
                    string pronStr = this.PronText;
                    // Accents in the cursor's piece of the whole text are cleared first, so
                    // applying an accent moves it rather than adding a second one there. This
                    // assignment re-renders and may shift currentIndex, which is the currentCursor
                    // field passed by ref.
                    this.PronText = ClearAccent(this.PronText, ref currentIndex);

                    // oldString was cut before the clearing, so it still shows whether this unit
                    // had the accent; if it did, the result drops it and the toggle leaves the
                    // piece without one.
                    Match m = Regex.Match(oldString, "'[0-9]?");
                    if (0 < m.Length)
                    {
                        newString = oldString.Replace(m.Value, string.Empty);
                    }
                    else
                    {
                        newString = string.Empty;
                        // Example: the unit "ｶ/" becomes "ｶ'/", while "ｶ" becomes "ｶ'".
                        // selectedPronSymbol is emptied after its first use so only one mark goes
                        // in.
                        if (Regex.IsMatch(oldString, "(/|\\||\\?|\\.|!|_)+"))
                        {
                            for (int idx = 0; idx < oldString.Length; idx++)
                            {
                                if (Regex.IsMatch(oldString.Substring(idx, 1), "(/|\\||\\?|\\.|!|_)+"))
                                {
                                    newString += selectedPronSymbol;
                                    selectedPronSymbol = string.Empty;
                                }

                                newString += oldString.Substring(idx, 1);
                            }
                        }
                        else
                        {
                            newString = oldString + selectedPronSymbol;
                        }
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Museion)
                {
                    // Example: "ｷ'" becomes "ｷ%'", putting % ahead of an accent or any other
                    // symbol, and "ｷ%" becomes "ｷ".
                    if (Regex.IsMatch(oldString, MUSEION_SYMBOL))
                    {
                        newString = oldString.Replace(selectedPronSymbol, string.Empty);
                    }
                    else
                    {
                        newString = string.Empty;
                        if (Regex.IsMatch(oldString, "('|/|\\||\\?|\\.|!|_)+"))
                        {
                            for (int idx = 0; idx < oldString.Length; idx++)
                            {
                                if (Regex.IsMatch(oldString.Substring(idx, 1), "('|/|\\||\\?|\\.|!|_)+"))
                                {
                                    newString += selectedPronSymbol;
                                    selectedPronSymbol = string.Empty;
                                }

                                newString += oldString.Substring(idx, 1);
                            }
                        }
                        else
                        {
                            newString = oldString + selectedPronSymbol;
                        }
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.AccentBreak)
                {
                    if (Regex.IsMatch(oldString, "\\/"))
                    {
                        newString = oldString.Replace(selectedPronSymbol, string.Empty);
                    }
                    else
                    {
                        // An accent break replaces any phrase break on the unit: | and its
                        // optional digit are dropped before / is placed ahead of an end mark or
                        // appended.
                        string str = Regex.Replace(oldString, "\\|[0-9]?", string.Empty);
                        newString = string.Empty;
                        if (Regex.IsMatch(str, "(\\?|\\.|!|_)+"))
                        {
                            for (int idx = 0; idx < str.Length; idx++)
                            {
                                if (Regex.IsMatch(str.Substring(idx, 1), "(\\?|\\.|!|_)+"))
                                {
                                    newString += selectedPronSymbol;
                                    selectedPronSymbol = string.Empty;
                                }

                                newString += str.Substring(idx, 1);
                            }
                        }
                        else
                        {
                            newString = str + selectedPronSymbol;
                        }
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.PhraseBreak)
                {
                    Match m = Regex.Match(oldString, "\\|[0-9]?");
                    if (0 < m.Length)
                    {
                        newString = oldString.Replace(m.Value, string.Empty);
                    }
                    else
                    {
                        // Likewise, a phrase break replaces an accent break. Removing an existing
                        // | uses the exact matched text, so a digit after it goes too.
                        string str = Regex.Replace(oldString, "/", string.Empty);
                        newString = string.Empty;
                        if (Regex.IsMatch(str, "(\\?|\\.|!|_)+"))
                        {
                            for (int idx = 0; idx < str.Length; idx++)
                            {
                                if (Regex.IsMatch(str.Substring(idx, 1), "(\\?|\\.|!|_)+"))
                                {
                                    newString += selectedPronSymbol;
                                    selectedPronSymbol = string.Empty;
                                }

                                newString += str.Substring(idx, 1);
                            }
                        }
                        else
                        {
                            newString = str + selectedPronSymbol;
                        }
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndPause)
                {
                    // End marks are toggled by presence and always appended at the end of the
                    // unit; . and ? are escaped for the regex test, while _ and ! need no escape.
                    if (Regex.IsMatch(oldString, selectedPronSymbol))
                    {
                        newString = oldString.Replace(selectedPronSymbol, string.Empty);
                    }
                    else
                    {
                        newString = oldString + selectedPronSymbol;
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndTermination)
                {
                    if (Regex.IsMatch(oldString, "\\" + selectedPronSymbol))
                    {
                        newString = oldString.Replace(selectedPronSymbol, string.Empty);
                    }
                    else
                    {
                        newString = oldString + selectedPronSymbol;
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndExclamation)
                {
                    if (Regex.IsMatch(oldString, selectedPronSymbol))
                    {
                        newString = oldString.Replace(selectedPronSymbol, string.Empty);
                    }
                    else
                    {
                        newString = oldString + selectedPronSymbol;
                    }
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndQuestion)
                {
                    if (Regex.IsMatch(oldString, "\\" + selectedPronSymbol))
                    {
                        newString = oldString.Replace(selectedPronSymbol, string.Empty);
                    }
                    else
                    {
                        newString = oldString + selectedPronSymbol;
                    }
                }
                else
                {
                    newString = string.Empty;
                }
            }
            else
            {
                // A unit outside the Bidakuon or Museion list loses any ﾟ or %, so those marks can
                // be cleared there but not added.
                if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Bidakuon)
                {
                    newString = Regex.Replace(oldString, BIDAKUON_SYMBOL, string.Empty);
                }
                else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Museion)
                {
                    newString = Regex.Replace(oldString, MUSEION_SYMBOL, string.Empty);
                }
            }

            return isComplete;
        }

        /// <summary>
        /// Measures the unit at the cursor. Forward, it takes the character at currentCursor as is,
        /// then adds characters until a Sokuon, Choon, large kana or the end; marks, ﾞ, ﾟ, small
        /// kana and digits join the unit. Example: "ｶﾞ'ｯ" at 0 gives 3. Backward, it reads from
        /// currentCursor - 1 and stops after including the first head, giving the distance to the
        /// previous unit head. At the end of the text the forward length is 0.
        /// </summary>
        private int GetSelectLength(bool isNext)
        {
            int i = 0;
            string stemp = string.Empty;
            string stemp2 = string.Empty;
            string stemp3 = string.Empty;
            while (true)
            {
                
                if (isNext)
                {
                    stemp = this.Substring(PronText, this.currentCursor + i, 1);
                    
                    // The first character is accepted unchecked, so a unit can start on a mark or
                    // a small kana if the cursor sits there.
                    if (i == 0)
                    {
                        stemp2 += stemp;
                        i++;
                        continue;
                    }
                    if (this.GetPronKind(stemp) == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Sokuon ||
                        this.GetPronKind(stemp) == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Choon ||
                        this.GetPronKind(stemp) == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.KanaBig ||
                        stemp.Length == 0)
                    {
                        break;
                    }
                    else
                    {
                        stemp2 += stemp;
                    }
                }
                else
                {
                    // Substring returns an empty string once the index drops below 0, which ends
                    // the backward walk at the start of the text.
                    stemp = this.Substring(PronText, this.currentCursor - 1 - i, 1);
                    if (this.GetPronKind(stemp) == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Sokuon ||
                        this.GetPronKind(stemp) == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Choon ||
                        this.GetPronKind(stemp) == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.KanaBig)
                    {
                        stemp2 = stemp2.Insert(0, stemp);
                        break;
                    }
                    else if (stemp.Length == 0)
                    {
                        break;
                    }
                    else
                    {
                        stemp2 = stemp2.Insert(0, stemp);
                    }
                }

                i++;
            }

            stemp3 = stemp2;

            if (stemp3.Length != stemp2.Length)
            {
                for (int j = stemp3.Length; j < stemp2.Length; j++)
                {
                    stemp = this.Substring(stemp2, j, 1);
                    Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum pte = this.GetPronKind(stemp);
                    if (pte != Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Accent &&
                        pte != Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.AccentBreak &&
                        pte != Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.PhraseBreak)
                    {
                        break;
                    }

                    if (isNext)
                    {
                        stemp3 += stemp;
                    }
                    else
                    {
                        stemp3 = stemp3.Insert(0, stemp);
                    }
                }
            }

            if (isNext)
            {
                i = stemp3.Length;
            }
            else
            {
                if (stemp2.Length > stemp3.Length)
                {
                    i = 1;
                }
                else
                {
                    i = stemp3.Length;
                }
            }

            return i;
        }

        /// <summary>
        /// Maps a kind to its markup character; kinds without a mapping here, such as KanaBig or
        /// Sokuon, give the empty string.
        /// </summary>
        private string GetPronSymbol(Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum pte)
        {
            string symbol = string.Empty;

            if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Accent)
            {
                symbol = ACCENT_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.AccentBreak)
            {
                symbol = ACCENT_BREAK_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.PhraseBreak)
            {
                symbol = PHRASE_BREAK_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Museion)
            {
                symbol = MUSEION_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Dakuon)
            {
                symbol = DAKUON_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Bidakuon)
            {
                symbol = BIDAKUON_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Choon)
            {
                symbol = CHOON_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndPause)
            {
                symbol = ENDPAUSE_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndTermination)
            {
                symbol = ENDTERMINATION_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndExclamation)
            {
                symbol = ENDEXCLAMATION_SYMBOL;
            }
            else if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndQuestion)
            {
                symbol = ENDQUESTION_SYMBOL;
            }
            else
            {
                symbol = string.Empty;
            }

            return symbol;
        }

        /// <summary>
        /// Classifies one character. The exact symbol comparisons run first, so ｯ and ｰ count as
        /// Sokuon and Choon before the kana ranges are tried. Anything unmatched, including the
        /// empty string and digits, is Other, which GetSelectLength treats as part of the current
        /// unit.
        /// </summary>
        private Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum GetPronKind(string value)
        {
            Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Other;
            if (value.Equals(ACCENT_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Accent;
            }
            else if (value.Equals(ACCENT_BREAK_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.AccentBreak;
            }
            else if (value.Equals(PHRASE_BREAK_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.PhraseBreak;
            }
            else if (value.Equals(MUSEION_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Museion;
            }
            else if (value.Equals(DAKUON_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Dakuon;
            }
            else if (value.Equals(BIDAKUON_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Bidakuon;
            }
            else if (value.Equals(CHOON_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Choon;
            }
            else if (value.Equals(SOKUON_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Sokuon;
            }
            else if (Regex.IsMatch(value, KANA_SMAL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.KanaSmall;
            }
            else if (Regex.IsMatch(value, KANA_BIG))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.KanaBig;
            }
            else if (Regex.IsMatch(value, ENDPAUSE_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndPause;
            }
            else if (Regex.IsMatch(value, "\\" + ENDTERMINATION_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndTermination;
            }
            else if (Regex.IsMatch(value, ENDEXCLAMATION_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndExclamation;
            }
            else if (Regex.IsMatch(value, "\\" + ENDQUESTION_SYMBOL))
            {
                kind = Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.EndQuestion;
            }

            return kind;
        }


        #endregion

        /// <summary>
        /// Returns the empty string instead of throwing when start is negative, at or past the end,
        /// or when start + length runs past the end. Callers rely on that empty result to detect
        /// the edges of the text.
        /// </summary>
        private string Substring(string target, int start, int length)
        {
            string result = string.Empty;
            if (start >= 0 && target.Length > 0 && target.Length > start && target.Length >= start + length)
            {
                result = target.Substring(start, length);
            }
            return result;
        }

        /// <summary>
        /// True when the character at currentCursor can begin a unit, meaning it is a Sokuon, Choon
        /// or large kana. Past the end it is false, because the empty string classifies as Other.
        /// </summary>
        private bool CheckCurrentCursor()
        {
            string targetText = string.Empty;
            targetText = this.Substring(PronText, this.currentCursor, 1);

            Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum pte = GetPronKind(targetText);
            if (pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Sokuon ||
                pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.Choon ||
                pte == Velvevio.Renlevan.Authoring.Commons.Types.PronTypeEnum.KanaBig)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the whole document as one paragraph: text before currentCursor, the current
        /// unit in a GreenYellow Span, then the rest. It first clamps the cursor and recomputes
        /// selectLength. In keyboard mode the highlight length is 0, so no Span is added. Example:
        /// "ｷｬｸ" at cursor 0 renders "ｷｬ" highlighted, then "ｸ".
        /// </summary>
        private void ChangeCharacter()
        {
            Paragraph SpeechRichTextBox = new Paragraph();
            this.flowDocument.Blocks.Clear();
            if (this.PronText.Length == 0)
            {
                this.currentCursor = 0;
            }
            else
            {
                // A cursor equal to the length is kept and yields an empty unit; only a larger one
                // is pulled back to the last character.
                if (this.currentCursor > this.PronText.Length)
                {
                    this.currentCursor = this.PronText.Length - 1;
                }
            }

            // selectLength is updated only here, so NextCharacter and InsertCharacter work with
            // the length from the latest render.
            this.selectLength = this.GetSelectLength(true);
            int _selectLength = 0;
            if (!this.isInputKeybord)
            {
                _selectLength = this.selectLength;
            }
            else
            {
                _selectLength = 0;
            }

            string prevStr = this.Substring(this.PronText, 0, this.currentCursor);
            if (prevStr.Length > 0)
            {
                SpeechRichTextBox.Inlines.Add(prevStr);
            }

            string currentStr = this.Substring(this.PronText, this.currentCursor, _selectLength);
            Span mySpan = new Span();
            mySpan.Background = Brushes.GreenYellow;
            if (currentStr.Length > 0)
            {
                mySpan.Inlines.Add(currentStr);
                SpeechRichTextBox.Inlines.Add(mySpan);
            }

            // The remainder starts after the highlighted length, which is 0 in keyboard mode, so
            // the two plain pieces then cover the whole text.
            string nextStr = this.Substring(this.PronText, this.currentCursor + _selectLength, this.PronText.Length - (this.currentCursor + _selectLength));
            if (nextStr.Length > 0)
            {
                SpeechRichTextBox.Inlines.Add(nextStr);
            }

            this.flowDocument.Blocks.Add(SpeechRichTextBox);
        }
        #endregion

        #region [ members ]
        /// <summary>
        /// Markup characters placed after kana: accent, accent break, phrase break and devoicing.
        /// GetPronKind identifies these kinds by exact comparison with these values.
        /// </summary>
        private const string ACCENT_SYMBOL = "\'";

        private const string ACCENT_BREAK_SYMBOL = "/";

        private const string PHRASE_BREAK_SYMBOL = "|";

        private const string MUSEION_SYMBOL = "%";

        /// <summary>
        /// Half-width voiced and semi-voiced marks; they follow the kana they modify inside one
        /// unit.
        /// </summary>
        private const string DAKUON_SYMBOL = "ﾞ";

        private const string BIDAKUON_SYMBOL = "ﾟ";

        /// <summary>
        /// Long vowel and small tsu each start a new unit, like a large kana.
        /// </summary>
        private const string CHOON_SYMBOL = "ｰ";

        private const string SOKUON_SYMBOL = "ｯ";

        /// <summary>
        /// End marks; GetPronKind and EditInsertCharcter use them as regex patterns, escaping . and
        /// ?.
        /// </summary>
        private const string ENDPAUSE_SYMBOL = "_";

        private const string ENDTERMINATION_SYMBOL = ".";

        private const string ENDEXCLAMATION_SYMBOL = "!";

        private const string ENDQUESTION_SYMBOL = "?";

        /// <summary>
        /// Small half-width kana in two ranges; ｯ lies outside them and is caught earlier as
        /// SOKUON_SYMBOL.
        /// </summary>
        private const string KANA_SMAL = "[ｧ-ｫｬ-ｮ]";

        /// <summary>
        /// Large half-width kana; ｦ is listed separately because it comes before the ｱ–ﾝ range.
        /// </summary>
        private const string KANA_BIG = "[ｱ-ﾝｦ]";

        /// <summary>
        /// Paragraph break that TextRange.Text appends; it is removed when typed text is read back
        /// into PronText.
        /// </summary>
        private const string LINEBREAK = "\r\n";

        /// <summary>
        /// Returns a new list on each call, holding half-width kana units grouped by row, including
        /// forms followed by % for devoicing.
        /// </summary>
        private List<string> KanaTable()
        {
            List<string> retList = new List<string>();

            retList.AddRange(new string[] { "ｱ", "ｲ", "ｳ", "ｴ", "ｵ" });
            retList.AddRange(new string[] { "ｶ", "ｷ", "ｸ", "ｹ", "ｺ" });
            retList.AddRange(new string[] { "ｷ%", "ｸ%" });
            retList.AddRange(new string[] { "ｻ", "ｼ", "ｽ", "ｾ", "ｿ" });
            retList.AddRange(new string[] { "ｼ%", "ｽ%" });
            retList.AddRange(new string[] { "ﾀ", "ﾁ", "ﾂ", "ﾃ", "ﾄ" });
            retList.AddRange(new string[] { "ﾁ%", "ﾂ%" });
            retList.AddRange(new string[] { "ﾅ", "ﾆ", "ﾇ", "ﾈ", "ﾉ" });
            retList.AddRange(new string[] { "ﾊ", "ﾋ", "ﾌ", "ﾍ", "ﾎ" });
            retList.AddRange(new string[] { "ﾋ%", "ﾌ%" });
            retList.AddRange(new string[] { "ﾏ", "ﾐ", "ﾑ", "ﾒ", "ﾓ" });
            retList.AddRange(new string[] { "ﾗ", "ﾘ", "ﾙ", "ﾚ", "ﾛ" });
            retList.AddRange(new string[] { "ｶﾞ", "ｷﾞ", "ｸﾞ", "ｹﾞ", "ｺﾞ" });
            retList.AddRange(new string[] { "ｶﾟ", "ｷﾟ", "ｸﾟ", "ｹﾟ", "ｺﾟ" });
            retList.AddRange(new string[] { "ｻﾞ", "ｼﾞ", "ｽﾞ", "ｾﾞ", "ｿﾞ" });
            retList.AddRange(new string[] { "ﾀﾞ", "ﾃﾞｨ", "ﾄﾞｩ", "ﾃﾞ", "ﾄﾞ" });
            retList.AddRange(new string[] { "ﾊﾞ", "ﾋﾞ", "ﾌﾞ", "ﾍﾞ", "ﾎﾞ" });
            retList.AddRange(new string[] { "ﾊﾟ", "ﾋﾟ", "ﾌﾟ", "ﾍﾟ", "ﾎﾟ" });
            retList.AddRange(new string[] { "ﾋﾟ%", "ﾌﾟ%" });
            retList.AddRange(new string[] { "ﾃｨ", "ﾄｩ" });
            retList.AddRange(new string[] { "ｳﾞｧ", "ｳﾞｨ", "ｳﾞ", "ｳﾞｪ", "ｳﾞｫ" });
            retList.AddRange(new string[] { "ｽｨ" });
            retList.AddRange(new string[] { "ｽﾞｨ" });
            retList.AddRange(new string[] { "ﾝ", "ｯ", "ｰ" });
            retList.AddRange(new string[] { "ﾔ", "ﾕ", "ｲｪ", "ﾖ" });
            retList.AddRange(new string[] { "ｷｬ", "ｷｭ", "ｷｪ", "ｷｮ" });
            retList.AddRange(new string[] { "ｼｬ", "ｼｭ", "ｼｪ", "ｼｮ" });
            retList.AddRange(new string[] { "ｼｭ%" });
            retList.AddRange(new string[] { "ﾁｬ", "ﾁｭ", "ﾁｪ", "ﾁｮ" });
            retList.AddRange(new string[] { "ﾆｬ", "ﾆｭ", "ﾆｪ", "ﾆｮ" });
            retList.AddRange(new string[] { "ﾋｬ", "ﾋｭ", "ﾋｪ", "ﾋｮ" });
            retList.AddRange(new string[] { "ﾐｬ", "ﾐｭ", "ﾐｪ", "ﾐｮ" });
            retList.AddRange(new string[] { "ﾘｬ", "ﾘｭ", "ﾘｪ", "ﾘｮ" });
            retList.AddRange(new string[] { "ｷﾞｬ", "ｷﾞｭ", "ｷﾞｪ", "ｷﾞｮ" });
            retList.AddRange(new string[] { "ｷﾟｬ", "ｷﾟｭ", "ｷﾟｪ", "ｷﾟｮ" });
            retList.AddRange(new string[] { "ｼﾞｬ", "ｼﾞｭ", "ｼﾞｪ", "ｼﾞｮ" });
            retList.AddRange(new string[] { "ﾃﾞｭ", "ﾃﾞｨｪ" });
            retList.AddRange(new string[] { "ﾋﾞｬ", "ﾋﾞｭ", "ﾋﾞｪ", "ﾋﾞｮ" });
            retList.AddRange(new string[] { "ﾋﾟｬ", "ﾋﾟｭ", "ﾋﾟｪ", "ﾋﾟｮ" });
            retList.AddRange(new string[] { "ﾃｭ", "ﾃｨｪ" });
            retList.AddRange(new string[] { "ｳﾞｭ", "ｳﾞｨｪ" });
            retList.AddRange(new string[] { "ﾌｭ", "ﾌｨｪ" });
            retList.AddRange(new string[] { "ﾜ", "ｳｨ", "ｳｪ", "ｳｫ" });
            retList.AddRange(new string[] { "ｸｧ", "ｸｨ", "ｸｪ", "ｸｫ" });
            retList.AddRange(new string[] { "ｽｧ", "ｽｩｨ", "ｽｪ", "ｽｫ" });
            retList.AddRange(new string[] { "ﾂｧ", "ﾂｨ", "ﾂｪ", "ﾂｫ" });
            retList.AddRange(new string[] { "ﾇｧ", "ﾇｨ", "ﾇｪ", "ﾇｫ" });
            retList.AddRange(new string[] { "ﾌｧ", "ﾌｨ", "ﾌｪ", "ﾌｫ" });
            retList.AddRange(new string[] { "ﾑｧ", "ﾑｨ", "ﾑｪ", "ﾑｫ" });
            retList.AddRange(new string[] { "ﾙｧ", "ﾙｨ", "ﾙｪ", "ﾙｫ" });
            retList.AddRange(new string[] { "ｸﾞｧ", "ｸﾞｨ", "ｸﾞｪ", "ｸﾞｫ" });
            retList.AddRange(new string[] { "ｸﾟｧ", "ｸﾟｨ", "ｸﾟｪ", "ｸﾟｫ" });
            retList.AddRange(new string[] { "ｽﾞｧ", "ｽﾞｩｨ", "ｽﾞｪ", "ｽﾞｫ" });
            retList.AddRange(new string[] { "ﾄﾞｩｧ", "ﾄﾞｩｨ", "ﾄﾞｩｪ", "ﾄﾞｩｫ" });
            retList.AddRange(new string[] { "ﾌﾞｧ", "ﾌﾞｨ", "ﾌﾞｪ", "ﾌﾞｫ" });
            retList.AddRange(new string[] { "ﾌﾟｧ", "ﾌﾟｨ", "ﾌﾟｪ", "ﾌﾟｫ" });
            retList.AddRange(new string[] { "ﾄｩｧ", "ﾄｩｨ", "ﾄｩｪ", "ﾄｩｫ" });
            retList.AddRange(new string[] { "ｳﾞｩｧ", "ｳﾞｩｨ", "ｳﾞｩｪ", "ｳﾞｩｫ" });
            
            return retList;
        }

        #endregion

        #region Private members
        /// <summary>
        /// The document the control shows; ChangeCharacter replaces all of its blocks on each
        /// render.
        /// </summary>
        private System.Windows.Documents.FlowDocument flowDocument = new System.Windows.Documents.FlowDocument();

        /// <summary>
        /// Index into PronText where the highlighted unit begins; navigation, rendering and caret
        /// placement all share it.
        /// </summary>
        private int currentCursor;

        /// <summary>
        /// Length of the highlighted unit from the latest ChangeCharacter; it is 1 before any
        /// render.
        /// </summary>
        private int selectLength = 1;

        /// <summary>
        /// True while the control is in writable keyboard mode.
        /// </summary>
        private bool isInputKeybord = false;
        #endregion

    }
}
