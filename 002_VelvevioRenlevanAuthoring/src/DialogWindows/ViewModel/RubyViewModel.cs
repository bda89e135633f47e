/*
 * Backs the dialog that edits one ruby assignment. The user edits BaseText and RubyText, and each
 * '/' in the base text marks a segment that must pair with a '/' in the ruby. Setting RubyText
 * re-aligns the base text's separators. OnOK then checks that the base text, without separators,
 * still equals the text the dialog opened with, and that both sides have the same number of
 * separators. Search, exclusion, user dictionary and the hand-off to the replace-ruby dialog are
 * commands created on first use. The opening text and the last search word live in static fields
 * shared by every instance.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Input;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// ルビ振り編集Dialogクラス
    /// </summary>
    public class RubyViewModel : DialogViewModelBase
    {

        /// <summary>
        /// 置換コマンド
        /// </summary>
        protected BaseCommand replaceCommand;

        /// <summary>
        /// 次を検索コマンド
        /// </summary>
        protected BaseCommand nextSearchCommand;

        /// <summary>
        /// OKコマンド
        /// </summary>
        protected BaseCommand okCommand;

        /// <summary>
        /// 除外コマンド
        /// </summary>
        protected BaseCommand removeCommand;

        /// <summary>
        /// ユーザー辞書コマンド
        /// </summary>
        protected BaseCommand userDicCommand;

        /// <summary>
        /// 置換Dialog展開コマンド
        /// </summary>
        protected BaseCommand openReplaceRubyDlgCommand;
        
        /// <summary>
        /// 検索中を区別するフラグ
        /// </summary>
        protected bool isSearchBusy = false;

        /// <summary>
        /// ベーステキスト
        /// </summary>
        protected string baseText = string.Empty;

        /// <summary>
        /// ルビテキスト
        /// </summary>
        protected string rubyText = string.Empty;

        /// <summary>
        /// 前回検索したワード
        /// </summary>
        protected static string prevText = null;

        /// <summary>
        /// ダイアログ表示時のベーステキスト
        /// </summary>
        protected static string originalBaseText = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="orgBaseText">ベーステキスト</param>
        public RubyViewModel(string orgBaseText)
        {
            // Stored in a static field, so it is shared across instances: each newly constructed
            // dialog replaces the value that OnOK of any instance compares against.
            RubyViewModel.originalBaseText = orgBaseText;
        }

        /// <summary>
        /// 除外ボタン押下時 True
        /// </summary>
        public bool IsRemove { get; set; }
        
        /// <summary>
        /// 置換文章振りWindoで編集された場合 true
        /// </summary>
        public bool IsReplaceRuby { get; set; }

        /// <summary>
        /// 検索用テキスト
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// テキスト振りの場合のみTrue
        /// </summary>
        public bool IsTextuallyRuby { get; set; }

        /// <summary>
        /// ベーステキストプロパティ
        /// </summary>
        public string BaseText
        {
            get { return this.baseText; }
            set
            {
                this.baseText = value;
                this.OnPropertyChanged("BaseText");
            }
        }

        /// <summary>
        /// ルビテキストプロパティ
        /// </summary>
        public string RubyText
        {
            get
            {
                return this.rubyText;
            }
            set
            {
                // The separator counts below are recomputed from the new value on every set, and
                // ConutChar reads the string's Length, so the value must not be null.
                this.rubyText = value;

                // 区切り線数 = 「/」の出現回数を取得する
                int rubyCutLineCount = this.ConutChar(this.rubyText, '/');

                // ベーステキストのルビ区切りがズレてる時
                // 文章表現付けルビ振りを元に戻す
                if (rubyCutLineCount != this.ConutChar(this.BaseText, '/'))
                {
                    // When ruby and base disagree on the separator count, all separators are
                    // dropped from the base text so the split can be rebuilt; for example, base
                    // 漢/字 with ruby かんじ (1 against 0) becomes 漢字.
                    this.BaseText = this.BaseText.Replace("/", string.Empty);
                }
                // LengthInTextElements counts user-perceived characters, so a surrogate pair or
                // combining sequence counts as one, and any '/' still left in the base text counts
                // as one element too.
                var len = new StringInfo(this.BaseText);
                // ルビの数とベーステキストの数が一致した時は、
                // 「/」を連続で打ち込んだとみなして一文字毎に区切り線を入れる
                if (len.LengthInTextElements == rubyCutLineCount + 1)
                {
                    // Example: base 漢字 (2 elements) with ruby かん/じ (1 separator) gives 2 == 1 + 1,
                    // so the pieces from StyleCommands.DivideKanji are joined with '/'; if those
                    // pieces are 漢 and 字, the base becomes 漢/字. Base 漢/字 is 3 elements, so it is
                    // not split again.
                    var list = StyleCommands.DivideKanji(this.BaseText);
                    var newBaseText = string.Empty;
                    foreach (var s in list)
                    {
                        newBaseText += s + "/";
                    }
                    // Substring drops the '/' appended after the last piece.
                    this.BaseText = newBaseText.Substring(0, newBaseText.Length - 1);
                }

                // RubyText is announced last, after any BaseText change has already raised its own
                // notification.
                this.OnPropertyChanged("RubyText");
            }
        }

        /// <summary>
        /// 置換コマンド
        /// </summary>
        public BaseCommand ReplaceCommand
        {
            get
            {
                // Each command is created on first read and reused afterwards, pairing an execute
                // handler with its CanExecute check.
                return this.replaceCommand ?? (this.replaceCommand = new BaseCommand(OnReplace, CanReplace));
            }
        }

        /// <summary>
        /// 次を検索コマンド
        /// </summary>
        public BaseCommand NextSearchCommand
        {
            get
            {
                return this.nextSearchCommand ?? (this.nextSearchCommand = new BaseCommand(OnNextSearch, CanNextSearch));
            }
        }

        /// <summary>
        /// OKコマンド
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                return this.okCommand ?? (this.okCommand = new BaseCommand(OnOK, CanOK));
            }
        }


        /// <summary>
        /// 除外コマンド
        /// </summary>
        public BaseCommand RemoveCommand
        {
            get
            {
                return this.removeCommand ?? (this.removeCommand = new BaseCommand(OnRemove, CanRemove));
            }
        }

        /// <summary>
        /// ユーザー辞書コマンド
        /// </summary>
        public BaseCommand UserDicCommand
        {
            get
            {
                return this.userDicCommand?? (this.userDicCommand = new BaseCommand(OnUserDic, null));
            }
        }

        /// <summary>
        /// 置換Dialog展開コマンド
        /// </summary>
        public BaseCommand OpenReplaceRubyDlgCommand
        {
            get
            {
                return this.openReplaceRubyDlgCommand ?? (this.openReplaceRubyDlgCommand = new BaseCommand(OpenReplaceRubyDlg, null));
            }
        }

        /// <summary>
        /// 置換コマンドに対してCanExecuteが発行された時呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能な場合True</returns>
        protected virtual bool CanReplace(object parameter)
        {
            // Always false, so in this class the replace command, like the next-search command,
            // stays disabled unless a subclass overrides it.
            return false;
        }

        /// <summary>
        /// 置換コマンドに対してExecuteが発行された時呼ばれる
        /// </summary>
        protected virtual void OnReplace()
        {
            // Returns at once while the busy flag is set. Otherwise it sets the flag and reports
            // an error when ruby and base separator counts differ, for example ruby か/ん/じ (2)
            // against base 漢字 (0).
            if (this.isSearchBusy == true) return;
            this.isSearchBusy = true;
            int rubyCutLineCount = this.ConutChar(this.rubyText, '/');
            int baseTextCutLineCount = this.ConutChar(this.baseText, '/');
            if (rubyCutLineCount != baseTextCutLineCount)
            {
                MessageManager.Error(Resources.MessageErrorPhraseRubySetting);
            }
        }

        /// <summary>
        /// 次を検索コマンドに対してCanExecuteが発行された時呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能な場合True</returns>
        protected virtual bool CanNextSearch(object parameter)
        {
            return false;
        }

        /// <summary>
        /// 次を検索コマンドに対してExecuteが発行された時呼ばれる
        /// </summary>
        protected virtual void OnNextSearch()
        {
            if (this.isSearchBusy == true) return;
            this.isSearchBusy = true;

            try
            {
                CommandManager.InvalidateRequerySuggested();
                // Searches for the base text, not SearchText, in the Next direction, with both
                // trailing boolean options passed as false; the array has the same layout
                // SearchViewModel.OnSearch uses.
                TextEditCommands.SearchCommand.Execute(
                    new object[] { 
						this.baseText, 
						Utility.HtmlSearch.SearchDirection.Next.ToString(), 
						false, 
						false
					});
            }
            finally
            {
                // The finally block records the word and clears the busy flag even when the search
                // throws, so a failed search cannot leave this command blocked.
                RubyViewModel.prevText = this.SearchText;
                this.isSearchBusy = false;
            }
        }
        
        /// <summary>
        /// OKコマンドに対してCanExecuteが発行された時呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能な場合True</returns>
        protected virtual bool CanOK(object parameter)
        {
            // OK is enabled only while ruby text is entered; null and empty both disable it.
            if (string.IsNullOrEmpty(this.rubyText))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// OKコマンドに対してExecuteが発行された時呼ばれる
        /// </summary>
        protected virtual void OnOK()
        {
            // Separators are ignored on both sides, so only re-splitting is allowed: opening with
            // 漢字 and returning 漢/字 passes this check, while changing any character fails it.
            var tmpText = RubyViewModel.originalBaseText.Replace("/", string.Empty);
            if (!this.baseText.Replace("/", string.Empty).Equals(tmpText))
            {
                MessageManager.Error(Resources.MessageErrorPhraseRubyBaseSetting);

                // On failure the field is reset directly to the opening text, separators included,
                // and the change is raised by hand; the dialog stays open.
                this.baseText = RubyViewModel.originalBaseText;
                this.OnPropertyChanged("BaseText");
                return;
            }
            // A ruby ending in '/' would leave an empty last segment, so かん/ is rejected even when
            // the base has one separator; a ruby with no '/' skips this test.
            int rubyCutLineCount = this.ConutChar(this.rubyText, '/');
            if ((rubyCutLineCount > 0) && (this.rubyText.LastIndexOf('/') == this.rubyText.Length - 1))
            {
                MessageManager.Error(Resources.MessageErrorPhraseRubySetting);
                return;
            }
            // Last rule: both sides need the same number of separators. For example, base 漢/字 with
            // ruby かん/じ (1 and 1) passes and closes the dialog.
            int baseTextCutLineCount = this.ConutChar(this.baseText, '/');
            if (rubyCutLineCount != baseTextCutLineCount)
            {
                MessageManager.Error(Resources.MessageErrorPhraseRubySetting);
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// 除外コマンドに対してCanExecuteが発行された時呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能な場合True</returns>
        protected virtual bool CanRemove(object parameter)
        {
            return true;
        }

        /// <summary>
        /// 除外コマンドに対してExecuteが発行された時呼ばれる
        /// </summary>
        protected virtual void OnRemove()
        {
            // IsRemove is what tells exclusion apart from a normal OK, since both close the dialog
            // with DialogResult true.
            this.IsRemove = true;
            this.DialogResult = true;
        }

        /// <summary>
        /// ユーザー辞書コマンドに対してExecuteが発行された時呼ばれる
        /// </summary>
        protected virtual void OnUserDic()
        {
            PhraseCommands.UserDictionaryCommand.Execute();
        }

        /// <summary>
        /// 置換Dialog展開が発行された時呼ばれる
        /// </summary>
        protected virtual void OpenReplaceRubyDlg()
        {
            // This dialog closes with false before the replace dialog opens. When its owner itself
            // has an owner, that owner window is also closed with false, so the nested dialogs
            // unwind.
            this.DialogResult = false;
            if (this.TargetWindow.Owner != null && this.TargetWindow.Owner.Owner != null)
            {
                this.TargetWindow.Owner.DialogResult = false;
            }

            // The replace dialog starts from the current base text and ruby, including any
            // re-split made by the RubyText setter.
            var rvm = new ReplaceRubyViewModel();
            rvm.ReplaceText = this.BaseText;
            rvm.ReplaceRuby = this.RubyText;
            // テキスト振りの場合読み上げパーツの設定で上書きされないようにする
            rvm.IsTextuallyRuby = this.IsTextuallyRuby;
            CallWindowCommands.CallReplaceRubyCommand.ExecuteWithCan(rvm);
        }
        
        /// <summary>
        /// 文字列がひらがなカタカナの場合True
        /// </summary>
        /// <param name="str">判定する文字列</param>
        /// <returns>ひらがなカタカナ = True</returns>
        protected bool IsHiraganaKatakana(string str)
        {
            // The range U+3040 to U+30FF spans the Hiragana and Katakana blocks, and * lets the
            // empty string match. The second test removes '/' first, so かん/カナ passes while 漢/じ
            // fails.
            if (!Regex.IsMatch(str, "^[\u3040-\u30FF]*$"))
                if (!Regex.IsMatch(Regex.Replace(str, @"\/", string.Empty), "^[\u3040-\u30FF]*$"))
                    return false;
            return true;
        }

        /// <summary>
        /// 文字列中に指定された文字の出現回数を検索する
        /// </summary>
        /// <param name="str">対象の文字列</param>
        /// <param name="c">検索対象文字</param>
        /// <returns>検索対象文字の出現回数</returns>
        protected int ConutChar(string str, char c)
        {
            // Counts by removing every c and measuring how much shorter the string became: a/b/c
            // is 5 long and abc is 3, giving 2.
            return str.Length - str.Replace(c.ToString(), string.Empty).Length;
        }
    }
}
