/*
 * Backs a find dialog whose previous and next commands both run OnSearch, which forwards the word,
 * a direction name and two option flags to TextEditCommands.SearchCommand. A static prevText
 * carries the last searched word to the next dialog instance. An instance busy flag, checked by
 * both CanSearch and OnSearch, prevents overlapping searches.
 */
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using static Velvevio.Renlevan.Authoring.Utility.HtmlSearch;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class SearchViewModel : DialogViewModelBase
    {

        /// <summary>
        /// 前回検索したワード
        /// </summary>
        protected static string prevText;

        /// <summary>
        /// 検索中を区別するフラグ
        /// </summary>
        protected bool isSearchBusy = false;

        /// <summary>
        /// 前を検索
        /// </summary>
        protected BaseCommand prevSearchCommand;

        /// <summary>
        /// 次を検索
        /// </summary>
        protected BaseCommand nextSearchCommand;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SearchViewModel()
        {
            // Both options start false on every new dialog; only the word is carried over.
            this.IsIgnoreCase = false;
            this.IsIgnoreWidth = false;

            // Prefills from the static last word, so a reopened dialog offers what was searched
            // before; a null or empty word leaves SearchText unset.
            if (!string.IsNullOrEmpty(prevText))
            {
                this.SearchText = prevText;
            }
        }

        /// <summary>
        /// 検索用テキスト
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// 大文字/小文字を区別するを選択 大文字/小文字を区別しないをFalse
        /// </summary>
        public bool IsIgnoreCase { get; set; }

        /// <summary>
        /// 全角/半角を区別するを選択 全角/半角を区別しないをFalse
        /// </summary>
        public bool IsIgnoreWidth { get; set; }

        /// <summary>
        /// 前を検索コマンド
        /// </summary>
        public BaseCommand PrevSearchCommand
        {
            get
            {
                if (this.prevSearchCommand == null)
                {
                    this.prevSearchCommand = new BaseCommand(OnPrevSearch, CanSearch);
                }

                return this.prevSearchCommand;
            }
        }

        /// <summary>
        /// 次を検索コマンド
        /// </summary>
        public BaseCommand NextSearchCommand
        {
            get
            {
                if (this.nextSearchCommand == null)
                {
                    this.nextSearchCommand = new BaseCommand(OnNextSearch, CanSearch);
                }

                return this.nextSearchCommand;
            }
        }

        /// <summary>
        /// 検索コマンドに対してCanExecuteが発行されたときに呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>執行可能な場合はTrue</returns>
        protected virtual bool CanSearch(object parameter)
        {
            // Disabled while the word is null or empty, or while a search is still running.
            if (string.IsNullOrEmpty(this.SearchText))
            {
                return false;
            }

            if (this.isSearchBusy)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 前を検索コマンドに対してExecuteが発行されたときに呼ばれる
        /// </summary>
        protected virtual void OnPrevSearch()
        {
            this.OnSearch(false);
        }

        /// <summary>
        /// 次を検索コマンドに対してExecuteが発行されたときに呼ばれる
        /// </summary>
        protected virtual void OnNextSearch()
        {
            this.OnSearch(true);
        }

        /// <summary>
        /// OnNextSearch OnPrevSearch
        /// </summary>
        /// <param name="isNext">進む方向を指定する True = 次を検索 False = 前を検索</param>
        protected virtual void OnSearch(bool isNext)
        {
            // The busy check is repeated here because Execute can be invoked without CanSearch
            // being consulted first.
            if (this.isSearchBusy) return;

            this.isSearchBusy = true;

            try
            {
                // Asks WPF to re-evaluate CanExecute of bound commands, such as CanSearch.
                CommandManager.InvalidateRequerySuggested();
                // The option flags are negated before being passed: IsIgnoreCase false sends true
                // as the third element, and IsIgnoreWidth false sends true as the fourth.
                TextEditCommands.SearchCommand.Execute(
                    new object[] {
						this.SearchText, 
						isNext ? SearchDirection.Next.ToString() : SearchDirection.Previous.ToString(),
						!this.IsIgnoreCase, 
						!this.IsIgnoreWidth 
					});
            }
            finally
            {
                // Runs even if the search throws, so the word is remembered and the busy flag can
                // never stay set.
                SearchViewModel.prevText = this.SearchText;
                this.isSearchBusy = false;
            }
        }
    }
}
