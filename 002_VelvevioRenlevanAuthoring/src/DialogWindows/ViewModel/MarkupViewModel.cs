/*
 * Fills the markup symbol list dialog with two fixed lists built from resource strings: fourteen
 * correction-unit entries wrapped in FixedMarkupViewModel and two line-insertion entries wrapped
 * in AnyMarkupViewModel. The constructor builds both lists by running RefleshListCommand, which
 * also selects the first entry of each list when nothing is selected yet. Each selection and the
 * busy flag together decide the two IsNotBusyAndSelected properties, so the selection setters and
 * the IsNotBusy setter also raise notifications for the combined properties that depend on them.
 * OK only sets DialogResult to true.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Utility.Content.Element;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// 校正記号の一覧ダイアログのビューモデルクラスです。
    /// </summary>
    public class MarkupViewModel : DialogViewModelBase
    {
        #region フィールド =====================================
        /// <summary>選択された校正記号(訂正単位)保持用フィールド</summary>
        protected FixedMarkupViewModel selectedFixedMarkupElement = null;
        /// <summary>選択された校正記号(行差込み用)保持用フィールド</summary>
        protected AnyMarkupViewModel selectedAnyMarkupElement = null;
        /// <summary>校正記号の一覧の更新▲コマンドフィールド</summary>
        protected BaseCommand refleshCommand = null;
        /// <summary>OK▲コマンド▲フィールド</summary>
        protected BaseCommand okCommand;
        /// <summary>校正記号(訂正単位)一覧保持用</summary>
        protected ObservableCollection<FixedMarkupViewModel> fixedMarkupCollection = new ObservableCollection<FixedMarkupViewModel>();
        /// <summary>校正記号(行差し込み)一覧保持用</summary>
        protected ObservableCollection<AnyMarkupViewModel> anyMarkupCollection = new ObservableCollection<AnyMarkupViewModel>();
        /// <summary>処理中か?</summary>
        protected bool isNotBusy = true;


        #endregion

        #region コンストラクタ =================================

        /// <summary>
        /// [コンストラクタ]
        /// 校正記号の一覧ダイアログのビューモデルクラスを初期化する。
        /// </summary>
        public MarkupViewModel()
        {
            // 校正記号の一覧リストを作成する
            RefleshListCommand.Execute(null);
        }
        #endregion

        #region プロパティ =====================================
        /// <summary>プロパティ▲校正記号(訂正単位)一覧</summary>
        public ObservableCollection<FixedMarkupViewModel> FixedMarkupElementItems
        {
            // The same collection instance is returned for the whole life of the view model; a
            // refresh clears and refills it instead of replacing it, so bound lists keep their
            // source.
            get { return fixedMarkupCollection; }
        }

        /// <summary>プロパティ▲校正記号(行差し込み)一覧</summary>
        public ObservableCollection<AnyMarkupViewModel> AnyMarkupElementItems
        {
            get { return anyMarkupCollection; }
        }

        /// <summary>プロパティ▲選択中の校正記号(訂正単位)</summary>
        public FixedMarkupViewModel SelectedFixedMarkupElement
        {
            get
            {
                return selectedFixedMarkupElement;
            }
            set
            {
                selectedFixedMarkupElement = value;
                // IsNotBusyAndSelectedFixedMarkup has no setter and depends on this selection, so
                // it is announced here as well.
                OnPropertyChanged("SelectedFixedMarkupElement");
                OnPropertyChanged("IsNotBusyAndSelectedFixedMarkup");
            }
        }

        /// <summary>プロパティ▲選択中の校正記号(行差し込み)</summary>
        public AnyMarkupViewModel SelectedAnyMarkupElement
        {
            get
            {
                return selectedAnyMarkupElement;
            }
            set
            {
                selectedAnyMarkupElement = value;
                // Announces the combined property for line insertion as well, for the same reason
                // as the fixed selection.
                OnPropertyChanged("SelectedAnyMarkupElement");
                OnPropertyChanged("IsNotBusyAndSelectedAnyMarkup");
            }
        }

        /// <summary>プロパティ▲処理完了?</summary>
        public bool IsNotBusy
        {
            get
            {
                return isNotBusy;
            }
            set
            {
                isNotBusy = value;
                // Both combined properties depend on the busy flag, so all three names are raised.
                OnPropertyChanged("IsNotBusy");
                OnPropertyChanged("IsNotBusyAndSelectedFixedMarkup");
                OnPropertyChanged("IsNotBusyAndSelectedAnyMarkup");
            }
        }

        /// <summary>適用ボタン押下時挙動制御用プロパティ その１ （訂正単位）</summary>
        public bool IsNotBusyAndSelectedFixedMarkup
        {
            get
            {
                // True only when an entry is selected and the view model is not busy. For example,
                // a selection with isNotBusy false gives false, and no selection gives false
                // either way.
                if (selectedFixedMarkupElement == null)
                {
                    return false;
                }
                return isNotBusy;
            }
        }

        /// <summary>適用ボタン押下時挙動制御用プロパティ その２ （行差し込み）</summary>
        public bool IsNotBusyAndSelectedAnyMarkup
        {
            // Same rule as IsNotBusyAndSelectedFixedMarkup, applied to the line-insertion
            // selection.
            get
            {
                if (selectedAnyMarkupElement == null)
                {
                    return false;
                }
                return isNotBusy;
            }
        }
        #endregion 
        
        #region コマンドプロパティ =============================
        /// <summary>校正記号の一覧の更新▲コマンドプロパティ</summary>
        public BaseCommand RefleshListCommand =>
            refleshCommand ??
            (refleshCommand = new BaseCommand(new SimpleAction(OnRefleshList), null));


        /// <summary>OK▲コマンドプロパティ</summary>
        public BaseCommand OKCommand =>
            okCommand ??
            (okCommand = new BaseCommand(new SimpleAction(OnOK), CanOK));

        #endregion

        #region メソッド =======================================
        /// <summary>
        /// [メソッド]
        /// 校正記号の一覧の更新▲コマンド実行メソッドです。
        /// </summary>
		protected virtual void OnRefleshList()
		{
			// Both lists are emptied first, so running the command again rebuilds them instead of
			// adding a second copy of every entry. The selection fields are not reset here, so the
			// first-entry selection below applies only when nothing was selected before.
			FixedMarkupElementItems.Clear();
			AnyMarkupElementItems.Clear();

			// リソースファイルから出力対象の校正記号一覧を作成
			List<FixedMarkupElement> fixedElements = new List<FixedMarkupElement>
			{
				new FixedMarkupElement
				{
					// Heading, group, list and table entries set only ColElement and ColFront.
					// ColBack is set for the three page entries, which share one back resource,
					// and for ruby and image, whose front and back come from the same resource.
					ColElement = Resources.MarkupDialogRowHeading1,
					ColFront = Resources.MarkupDialogRowHeading1Front,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowHeading2,
					ColFront = Resources.MarkupDialogRowHeading2Front,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowHeading3,
					ColFront = Resources.MarkupDialogRowHeading3Front,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowHeading4,
					ColFront = Resources.MarkupDialogRowHeading4Front,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowHeading5,
					ColFront = Resources.MarkupDialogRowHeading5Front,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowHeading6,
					ColFront = Resources.MarkupDialogRowHeading6Front,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowNormalPage,
					ColFront = Resources.MarkupDialogRowNormalPageFront,
					ColBack = Resources.MarkupDialogRowPageBack,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowFrontPage,
					ColFront = Resources.MarkupDialogRowFrontPageFront,
					ColBack = Resources.MarkupDialogRowPageBack,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowSpecialPage,
					ColFront = Resources.MarkupDialogRowSpecialPageFront,
					ColBack = Resources.MarkupDialogRowPageBack,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowGroup,
					ColFront = Resources.MarkupDialogRowGroupFront,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowRuby,
					ColFront = Resources.MarkupDialogRowRubyFrontAndBack,
					ColBack = Resources.MarkupDialogRowRubyFrontAndBack,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowList,
					ColFront = Resources.MarkupDialogRowListFront,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowTable,
					ColFront = Resources.MarkupDialogRowTableFront,
				},
				new FixedMarkupElement
				{
					ColElement = Resources.MarkupDialogRowImage,
					ColFront = Resources.MarkupDialogRowImageFrontAndBack,
					ColBack = Resources.MarkupDialogRowImageFrontAndBack,
				},
			};
			// 一覧に追加
			foreach (var element in fixedElements)
			{
				// Each element gets its own FixedMarkupViewModel, in list order.
				FixedMarkupElementItems.Add(new FixedMarkupViewModel(element));
			}

			//　何も選択されていなかったら先頭項目を選択する
			if (this.selectedFixedMarkupElement == null && FixedMarkupElementItems.Count > 0)
			{
				// Assigned through the property so that the selection and
				// IsNotBusyAndSelectedFixedMarkup notifications are raised; the list was just
				// filled with fourteen entries, so the count check passes.
				SelectedFixedMarkupElement = FixedMarkupElementItems[0];
			}

			// リソースファイルから出力対象の校正記号一覧を作成
			List<AnyMarkupElement> anyElements = new List<AnyMarkupElement>
			{
				new AnyMarkupElement
				{
					// Line-insertion entries use ColTag and ColValue instead of the column fields
					// used for the fixed entries.
					ColTag = Resources.MarkupDialogRowBr,
					ColValue = Resources.MarkupDialogRowBrValue,
				},
				new AnyMarkupElement
				{
					ColTag = Resources.MarkupDialogRowHr,
					ColValue = Resources.MarkupDialogRowHrValue
				},
			};
			// 一覧に追加
			foreach (var element in anyElements)
			{
				AnyMarkupElementItems.Add(new AnyMarkupViewModel(element));
			}

			//　何も選択されていなかったら先頭項目を選択する
			if (this.selectedAnyMarkupElement == null && AnyMarkupElementItems.Count > 0)
			{
				// Same first-entry rule as the fixed list, so a first refresh leaves both lists
				// with a selection.
				SelectedAnyMarkupElement = AnyMarkupElementItems[0];
			}
		}

		/// <summary>
		/// [メソッド]
		/// OK▲コマンド実行可能かを判定する
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns>実行可能状態：true 、実行不可状態：false</returns>
		protected virtual bool CanOK(object parameter)
        {
            // OK has no condition of its own.
            return true;
        }

        /// <summary>
        /// [メソッド]
        /// OK▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnOK()
		{
			// Setting DialogResult is the only effect of OK; the chosen entries stay in the two
			// selection properties.
			DialogResult = true;
		}
        #endregion
    }
}
