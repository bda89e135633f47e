/*
 * Holds the data for a dialog that lists validation errors: the error list supplied by the caller,
 * the filter options built from the ValidateErrorTypes enum, and the selected filter value. The
 * options are created lazily on the first read of ErrorFilterList, and that read also sets the
 * selected filter to the first option.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using System.Collections.ObjectModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// BuildBookValidaterErrorダイアログのViewModel
    /// </summary>
    public class BuildBookValidaterErrorViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Selected filter value; it stays at zero until ErrorFilterList is first read or the
        /// setter is called.
        /// </summary>
        protected int selectedErrorFilter;
        protected ObservableCollection<ComboBoxItem> comboItemErrorFilterCollection;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="list"></param>
        public BuildBookValidaterErrorViewModel(ObservableCollection<ErrorItem> list)
        {
            // The caller's collection is stored by reference, so items the caller adds later
            // appear in the dialog.
            ErrorList = list;
        }

        /// <summary>
        /// エラーフィルタ
        /// </summary>
        public int ErrorFilter
        {
            get
            {
                return selectedErrorFilter;
            }

            set
            {
                // Raises the change notification on every set, even when the value is unchanged.
                selectedErrorFilter = value;

                OnPropertyChanged("ErrorFilter");
            }
        }

        /// <summary>
        /// エラーリスト
        /// </summary>
        public ObservableCollection<ErrorItem> ErrorList { get; protected set; }


        /// <summary>
        /// エラーフィルタリスト
        /// </summary>
        public ObservableCollection<ComboBoxItem> ErrorFilterList
        {
            get
            {
                if (comboItemErrorFilterCollection == null)
                {
                    // Built only once; later reads return the same collection.
                    comboItemErrorFilterCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(ValidateErrorTypes), true);

                    if (comboItemErrorFilterCollection.Count > 0)
                    {
                        // Selecting the first option here raises ErrorFilter's change notification
                        // during the first read of the list.
                        ErrorFilter = comboItemErrorFilterCollection[0].Value;
                    }
                }

                return comboItemErrorFilterCollection;
            }
        }

        /// <summary>
        /// エラー情報
        /// </summary>
        public class ErrorItem : ViewModelBase
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="errorType">エラー種類</param>
            /// <param name="msg">エラーメッセージ</param>
            /// <param name="fileName">※ファイル</param>
            /// <param name="lineNo">※行番号</param>
            public ErrorItem(ValidateErrorTypes errorType, string msg, string fileName, string lineNo)
            {
                // Values are fixed at construction; the setters are protected, so only this class
                // or a subclass can change them.
                ErrorType = errorType;
                Message = msg;
                FileName = fileName;
                LineNo = lineNo;
            }

            /// <summary>
            /// エラー種類
            /// </summary>
            public ValidateErrorTypes ErrorType { get; protected set; }

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            public string Message { get; protected set; }

            /// <summary>
            /// ファイル
            /// </summary>
            public string FileName { get; protected set; }

            /// <summary>
            /// 行番号
            /// </summary>
            public string LineNo { get; protected set; }
        }
    }
}
