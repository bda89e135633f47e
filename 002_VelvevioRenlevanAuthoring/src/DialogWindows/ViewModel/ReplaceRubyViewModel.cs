/*
 * Backs the ruby replace dialog, holding the base text and ruby to apply, where '/' marks segment
 * boundaries in both. Search, set, remove and apply-to-all commands act on the sentence editor's
 * browser control through WindowStateManager.SentenceEditViewModel. Set and remove first check,
 * through IsMatchReplaceText, that the current selection matches the base text. Set removes any
 * existing ruby in the selection before applying the new one. The isReplaceBusy flag disables
 * every command while a search runs. The static prevText carries the last searched text into the
 * next dialog instance.
 */
using System;
using System.Globalization;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// ルビ置換ダイアログのビューモデルです。
    /// </summary>
    public class ReplaceRubyViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 前回の置換テキスト
        /// </summary>
        protected static string prevText;

        /// <summary>
        /// 前回のルビ
        /// </summary>
        protected static string prevRuby;

        /// <summary>
        /// 置換テキスト
        /// </summary>
        protected string replaceText;

        /// <summary>
        /// 置換ルビテキスト
        /// </summary>
        protected string replaceRuby;

        /// <summary>
        /// 置換中かどうかのフラグ
        /// </summary>
        protected bool isReplaceBusy;

        /// <summary>
        /// 文字種ルビかどうかのフラグ
        /// </summary>
        protected bool isTextuallyRuby;

        #region コマンド

        /// <summary>
        /// 前検索コマンド
        /// </summary>
        protected BaseCommand prevSearchCommand;

        /// <summary>
        /// 次検索コマンド
        /// </summary>
        protected BaseCommand nextSearchCommand;

        /// <summary>
        /// 選択部すべてにルビを設定コマンド
        /// </summary>
        protected BaseCommand replaceSetRubyCommand;

        /// <summary>
        /// 選択部すべてのルビを削除コマンド
        /// </summary>
        protected BaseCommand replaceRemoveRubyCommand;

        /// <summary>
        /// 対象テキストにすべてルビを設定するコマンド
        /// </summary>
        protected BaseCommand replaceAllSettingRubyCommand;

        #endregion

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ReplaceRubyViewModel()
        {
            // The mode comes from application settings, and the IsTextuallyRuby setter writes it
            // back there, so a later instance starts in the last mode chosen.
            isTextuallyRuby = Settings.Default.IsTextuallyRubyMode;

            IsCaseSensitive = false;
            IsCharaWidth = false;

            replaceText = string.Empty;
            replaceRuby = string.Empty;

            // ReplaceText must be restored before ReplaceRuby, because the ReplaceRuby setter
            // reads ReplaceText and rewrites its '/' separators.
            if(!String.IsNullOrEmpty(prevText))
            {
                ReplaceText = prevText;
            }
            if (!String.IsNullOrEmpty(prevRuby))
            {
                ReplaceRuby = prevRuby;
            }
        }

        #region プロパティ

        /// <summary>
        /// 置換テキストを取得、設定します。
        /// </summary>
        public string ReplaceText
        {
            get
            {
                return replaceText;
            }
            set
            {
                replaceText = value;
                OnPropertyChanged("ReplaceText");
            }
        }

        /// <summary>
        /// 置換ルビを取得、設定します。
        /// </summary>
        public string ReplaceRuby
        {
            get
            {
                return replaceRuby;
            }
            set
            {
                // Assigning the ruby also normalises the base text, so setting ReplaceRuby can
                // change ReplaceText and raise its change notification as well.
                replaceRuby = value;

                //置換ルビと置換テキストの「/」の数が異なる場合、
                //置換テキストから「/」を除去する
                int rubyWordCount = ConutChar(replaceRuby, '/');
                // ConutChar returns 0 for null or empty text, so an unset base text counts as
                // having no separators.
                int replaceCount = ConutChar(ReplaceText, '/');
                if (rubyWordCount != replaceCount)
                {
                    // Example: text "明/日" with ruby "あした" gives counts 1 and 0, so the text
                    // becomes "明日".
                    ReplaceText = ReplaceText.Replace("/", "");
                }

                // Length is measured in text elements rather than UTF-16 units, so a surrogate
                // pair or combining sequence counts as one base character.
                StringInfo si = new StringInfo(ReplaceText);

                //モノルビ状態の場合「/」を挿入する
                if(si.LengthInTextElements == rubyWordCount + 1)
                {
                    // This runs when the base has exactly one character per ruby segment: text
                    // "明日" (2 elements) with ruby "あ/した" (1 slash) gives 2 == 1 + 1, so the pieces
                    // from DivideKanji are rejoined with '/'.
                    string[] wordArray = StyleCommands.DivideKanji(ReplaceText);

                    string replaceText = String.Empty;

                    foreach (string word in wordArray)
                    {
                        replaceText += word;

                        replaceText += "/";
                    }

                    // Every piece gets a trailing '/', so the final one is cut off to leave
                    // separators only between pieces.
                    ReplaceText = replaceText.Substring(0, replaceText.Length - 1);
                }

                OnPropertyChanged("ReplaceRuby");
            }
        }

        /// <summary>
        /// 文字種ルビか否かを取得、設定します。
        /// </summary>
        public bool IsTextuallyRuby
        {
            get
            {
                return isTextuallyRuby;
            }
            set
            {
                isTextuallyRuby = value;

                // Only the in-memory settings object is updated here.
                Settings.Default.IsTextuallyRubyMode = isTextuallyRuby;

                OnPropertyChanged("IsTextuallyRuby");
            }
        }

        /// <summary>
        /// 大文字小文字を区別するかを取得、設定します。
        /// </summary>
        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// 半角全角を区別するかを取得、設定します。
        /// </summary>
        public bool IsCharaWidth { get; set; }

        #endregion

        #region コマンド

        /// <summary>
        /// 前検索コマンドを取得します。
        /// </summary>
        public BaseCommand PrevSearchCommand
        {
            get
            {
                if (prevSearchCommand == null)
                {
                    // All command properties create their command on first access and return the
                    // same instance afterwards.
                    prevSearchCommand = new BaseCommand(OnPrevSearch, CanSearch);
                }

                return prevSearchCommand;
            }
        }

        /// <summary>
        /// 次検索コマンドを取得します。
        /// </summary>
        public BaseCommand NextSearchCommand
        {
            get
            {
                if (nextSearchCommand == null)
                {
                    nextSearchCommand = new BaseCommand(OnNextSearch, CanSearch);
                }

                return nextSearchCommand;
            }
        }

        /// <summary>
        /// 選択部すべてにルビを設定コマンドを取得します。
        /// </summary>
        public BaseCommand ReplaceSetRubyCommand
        {
            get
            {
                if (replaceSetRubyCommand == null)
                {
                    replaceSetRubyCommand = new BaseCommand(OnReplaceSetRuby, CanReplaceSetRuby);
                    // Only this command is created in undo/redo mode; the other commands in this
                    // class leave that flag unset.
                    replaceSetRubyCommand.IsUndoRedoMode = true;
                }

                return replaceSetRubyCommand;
            }
        }

        /// <summary>
        /// 選択部すべてのルビを削除コマンドを取得します。
        /// </summary>
        public BaseCommand ReplaceRemoveRubyCommand
        {
            get
            {
                if (replaceRemoveRubyCommand == null)
                {
                    replaceRemoveRubyCommand = new BaseCommand(OnReplaceRemoveRuby, CanReplaceDeleteRuby);
                }

                return replaceRemoveRubyCommand;
            }
        }

        /// <summary>
        /// 対象テキストにすべてルビを設定するコマンドを取得します。
        /// </summary>
        public BaseCommand ReplaceAllSettingRubyCommand
        {
            get
            {
                if (replaceAllSettingRubyCommand == null)
                {
                    replaceAllSettingRubyCommand = new BaseCommand(OnReplaceAllRuby, CanReplaceAllRuby);
                }

                return replaceAllSettingRubyCommand;
            }
        }
        
        #endregion

        #region 前検索

        /// <summary>
        /// 検索コマンドの実行可否
        /// </summary>
        protected virtual bool CanSearch(object parametet)
        {
            // A search needs base text to look for and is refused while another search is still
            // running.
            if (string.IsNullOrEmpty(ReplaceText))
            {
                return false;
            }

            return !isReplaceBusy;
        }

        /// <summary>
        /// 前検索コマンド
        /// </summary>
        protected virtual void OnPrevSearch()
        {
            OnSearch(false);
        }

        #endregion

        #region 次検索

        /// <summary>
        /// 次検索コマンド
        /// </summary>
        protected virtual void OnNextSearch()
        {
            OnSearch(true);
        }

        #endregion

        #region すべてにルビを設定

        /// <summary>
        /// すべてにルビを設定コマンドの実行可否
        /// </summary>
        protected virtual bool CanReplaceSetRuby(object parametet)
        {
            // Setting ruby needs both a ruby text and a base text, unlike removal, which needs
            // only the base text.
            if (string.IsNullOrEmpty(ReplaceRuby))
            {
                return false;
            }

            if (string.IsNullOrEmpty(ReplaceText))
            {
                return false;
            }

            return !isReplaceBusy;
        }

        /// <summary>
        /// すべてにルビを設定コマンド
        /// </summary>
        protected virtual void OnReplaceSetRuby()
        {
            // The finally block clears the commit lock on every exit path, including the two early
            // returns below.
            try
            {
                //プラグイン実行からのコール禁止
                DaisyAuthoringSingleton.Instance.IsCommitLock = true;

                SentenceEditViewModel model = WindowStateManager.SentenceEditViewModel;
                // Ruby is not applied over a selection that contains emphasis; the user gets a
                // warning and nothing is changed.
                if (model.BrowserControl.IsEmphasisInSelection)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }

                //選択部にあるテキストと、置換テキストが一致しているか
                if (!IsMatchReplaceText())
                {
                    return;
                }

                int offset = default(int);
                int length = default(int);

                //オフセットの取得
                model.BrowserControl.GetSelectOfset(out offset, out length);

                //選択部すべてのルビ削除コマンドを実行
                OnReplaceRemoveRuby();

                //オフセットの再取得
                model.BrowserControl.GetSelectOfset(out offset, out length);

                //ルビ情報クリア
                model.BrowserControl.ClearRubyInfo();

                //ルビ設定用のクラス
                DaisyEditBrowser.Ruby ruby = new DaisyEditBrowser.Ruby();

                ruby.BaseText = ReplaceText;
                ruby.RubyText = ReplaceRuby;
                ruby.IsTextuallyRuby = IsTextuallyRuby;
                ruby.Offset = offset;
                // The ruby covers the base characters only, so separators are excluded from the
                // length: "明/日" gives 2.
                ruby.Length = ruby.BaseText.Replace("/", "").Length;

                //ルビ設定
                model.BrowserControl.EditRubyText(ruby);

                //選択状態を作る
                int selOffset = ReplaceText.Replace("/", "").Length;
                //置換テキストに「/」が含まれる場合
                if (ReplaceText.IndexOf("/") > 0)
                {
                    // lastIndex minus cnt is the number of non-separator ruby characters before
                    // the last '/': ruby "a/b/c" gives lastIndex 3 and cnt 1, adding 2; ruby
                    // "あ/した" gives 1 − 0, so "明/日" selects 2 + 1 = 3.
                    int lastIndex = ReplaceRuby.LastIndexOf('/');
                    int cnt = ReplaceRuby.Split('/').Length - 2;
                    selOffset += lastIndex - cnt;
                }

                //オフセットの再再取得
                offset = model.BrowserControl.GetRubyTextOffset();

                //選択部情報取得
                string[] sel = model.BrowserControl.GetSelection();

                //選択状態
                WindowStateManager.SentenceEditViewModel.BrowserControl.SelectFoundTextRange(sel[0], offset, selOffset, true);
            }
            finally
            {
                //プラグイン実行からのコール禁止解除
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }
        #endregion

        #region 選択部すべてのルビを削除

        /// <summary>
        /// 選択部すべてのルビを削除コマンドの実行可否
        /// </summary>
        protected virtual bool CanReplaceDeleteRuby(object parametet)
        {
            // Removal needs only the base text, because the ruby text is not used when deleting.
            if (string.IsNullOrEmpty(ReplaceText))
            {
                return false;
            }

            return !isReplaceBusy;
        }

        /// <summary>
        /// 選択部すべてのルビを削除コマンド
        /// </summary>
        protected virtual void OnReplaceRemoveRuby()
        {
            //選択部にあるテキストと、置換テキストが一致しているか
            if (!IsMatchReplaceText())
            {
                return;
            }

            //ブラウザーのコントロールを取得
            SentenceEditViewModel model = WindowStateManager.SentenceEditViewModel;
            // If the selection holds no ruby, nothing is removed and the selection is left
            // unchanged.
            if (model.BrowserControl.IsRubyInSelection)
            {
                int offset = default(int);
                int length = default(int);
                
                //オフセットの取得
                model.BrowserControl.GetSelectOfset(out offset, out length);

                //選択部情報取得
                string[] list = model.BrowserControl.GetSelection();

                //選択部のテキスト取得
                string text = model.BrowserControl.GetInnerText(list[0]);
                // Newlines are stripped from both the before and after texts so their characters
                // can be compared position by position with the selection offset.
                text = text.Replace("\n", "");
                
                //ルビ削除
                model.BrowserControl.RemoveRubyText();

                //ルビ削除後、もう一度テキスト取得
                string oldText = model.BrowserControl.GetInnerText(list[0]);
                oldText = oldText.Replace("\n", "");


                int subOffset = 0;
                int oldTextIndex = 0;

                //ブラウザー上のオフセットの取得
                for (int i = 0; i <= offset; i++)
                {
                    string oldChar = text.Substring(i, 1);
                    string newChar = oldText.Substring(oldTextIndex, 1);

                    if (oldChar.Equals(newChar))
                    {
                        oldTextIndex++;
                    }
                    else
                    {
                        subOffset++;
                    }
                }

                offset = offset - subOffset;

                //選択部の文字数分だけ選択状態にします
                int subLength = ReplaceText.Replace("/", "").Length;
                // The base text is reselected without its separators, so a later set-ruby call
                // finds the same characters selected.
                WindowStateManager.SentenceEditViewModel.BrowserControl.SelectFoundTextRange(list[0], offset, subLength, false);
            }
        }

        #endregion

        #region 対象テキストにすべてルビを設定

        /// <summary>
        /// 対象テキストにすべてルビを設定するコマンドの実行可否
        /// </summary>
        protected virtual bool CanReplaceAllRuby(object parametet)
        {
            if (string.IsNullOrEmpty(ReplaceRuby))
            {
                return false;
            }

            // Like CanReplaceSetRuby, both texts must be present; the selection is not checked
            // because the command works on every occurrence.
            if (string.IsNullOrEmpty(ReplaceText))
            {
                return false;
            }

            return !isReplaceBusy;
        }

        /// <summary>
        /// 対象テキストにすべてルビを設定コマンド
        /// </summary>
        protected virtual void OnReplaceAllRuby()
        {
            // The booleans are passed as their ToString forms ("True" or "False"), and the fields
            // are used directly, with their '/' separators kept.
            string[] param = new string[]
                {
                    replaceText,
                    replaceRuby,
                    IsTextuallyRuby.ToString(),
                    IsCaseSensitive.ToString(),
                    IsCharaWidth.ToString()
                };
            StyleCommands.ReplaceAllSettingRubyCommand.ExecuteWithCan(param);
            // Success is reported through DialogResult after the command runs.
            DialogResult = true;
        }

        #endregion

        #region 共通メソッド

        /// <summary>
        /// 検索処理
        /// </summary>
        /// <param name="isNext">True:次、False：前</param>
        protected virtual void OnSearch(bool isNext)
        {
              
            // The busy flag makes a re-entrant call a no-op and disables every command's
            // CanExecute until the search finishes.
            if (!isReplaceBusy)
            {
                //「/」は除去して比較
                //ex) 明日/あした/を/晴れ/とする

                //本来の置換文字　→　明日を晴れとする
                //「/」を含む文字　→　明日/あ/した/を/晴/れとする

                isReplaceBusy = true;
                try
                {
                    string isNextParam;
                    if (isNext)
                    {
                        // The direction travels as the name of the search direction enum value.
                        isNextParam = HtmlSearch.SearchDirection.Next.ToString();
                    }
                    else
                    {
                        isNextParam = HtmlSearch.SearchDirection.Previous.ToString();
                    }

                    // The case and width flags are negated, so the search command receives true
                    // when differences are to be ignored.
                    object[] param = new object[]
                        {
                            ReplaceText.Replace("/", string.Empty),
                            isNextParam,
                            !IsCaseSensitive,
                            !IsCharaWidth
                        };

                    TextEditCommands.SearchCommand.Execute(param);
                }
                finally
                {
                    // Kept in finally so the text is remembered for the next dialog even if the
                    // search throws.
                    prevText = ReplaceText;

                    isReplaceBusy = false;
                }
            }
        }

        /// <summary>
        /// 選択部にあるテキストと、置換テキストが一致しているか判定する
        /// </summary>
        protected bool IsMatchReplaceText()
        {
            // Returns false when there is no selection or when the selected characters differ from
            // the base text, ignoring separators and using the dialog's case and width options.
            bool result = false;

            //ブラウザーのコントロールを取得
            SentenceEditViewModel model = WindowStateManager.SentenceEditViewModel;

            //選択部情報取得
            string[] list = model.BrowserControl.GetSelection();

            //選択中ならば文字列取得
            if (list.Length > 0)
            {
                //選択部のテキスト取得
                string text = model.BrowserControl.GetInnerText(list[0]);

                //選択部のオフセット
                int offset = -1;

                //選択部の文字数
                int length = -1;

                model.BrowserControl.GetSelectOfset(out offset, out length);

                string selText = String.Empty;

                //段落テキストに改行を含まない場合は選択部のテキスト取得
                if (text.IndexOf("\n") < 0)
                {
                    selText = text.Substring(offset, length);
                }
                //選択部の文字数が置換テキストと同じ場合は改行を除いた段落テキストから取得
                else if (length == ReplaceText.Replace("/", string.Empty).Length)
                {
                    // When the selection length equals the separator-free base length, the offset
                    // is taken to index the text with its newlines removed.
                    selText = text.Replace("\n", string.Empty).Substring(offset, length);
                }
                //それ以外は選択範囲から置換テキストと一致する文字を集める
                else
                {
                    // Otherwise the selected range is scanned for the base characters in order,
                    // skipping anything between them. Example: range "明X日" with base "明日" collects
                    // "明日".
                    string rangeText = text.Replace("\n", string.Empty).Substring(offset, length);

                    //比較対象の置換テキスト（「/」を除去）
                    string matchText = replaceText.Replace("/", string.Empty);

                    //一致している要素数
                    int cnt = 0;

                    string matchedText = String.Empty;

                    //大文字小文字の区別
                    CompareOptions option = CompareOptions.None;
                    if (!IsCaseSensitive)
                    {
                        option |= CompareOptions.IgnoreCase;
                    }

                    //半角全角の区別
                    if (!IsCharaWidth)
                    {
                        option |= CompareOptions.IgnoreWidth;
                    }

                    // The scan stops early once every base character has been matched, so trailing
                    // selected characters are not inspected.
                    for (int i = 0; i < rangeText.Length && cnt < matchText.Length; i++)
                    {
                        string tmpSelChar = rangeText.Substring(i, 1);
                        string tmpMatchChar = matchText.Substring(cnt, 1);

                        //比較対象が一致していれば追加する
                        if (String.Compare(tmpSelChar, tmpMatchChar, new CultureInfo("ja-JP"), option) == 0)
                        {
                            matchedText += tmpSelChar;
                            cnt++;
                        }
                    }

                    selText = matchedText;
                }

                //大文字小文字の区別
                CompareOptions opt = CompareOptions.None;
                if (!IsCaseSensitive)
                {
                    opt |= CompareOptions.IgnoreCase;
                }

                //半角全角の区別
                if (!IsCharaWidth)
                {
                    opt |= CompareOptions.IgnoreWidth;
                }

                //選択部のテキストと、置換テキストが一致しているか
                if (selText != null)
                {
                    //「/」は除去して比較
                    string tmpSelText = selText.Replace("/", string.Empty);
                    string tmpReplaceText = ReplaceText.Replace("/", string.Empty);
                    // Separators are removed from both sides before comparing, so "明/日" matches a
                    // selection of "明日".
                    if (String.Compare(tmpSelText, tmpReplaceText, new CultureInfo("ja-JP"), opt) == 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 文字列に含まれる指定文字の数を数えます。
        /// </summary>
        protected int ConutChar(string str, char c)
        {
            if (String.IsNullOrEmpty(str))
            {
                 return 0;
	        }

            // Counts occurrences by measuring how much shorter the string gets once they are
            // removed: "a/b/c" gives 5 − 3 = 2.
            return str.Length - str.Replace(c.ToString(), "").Length; 
        }

        #endregion

    }
}
