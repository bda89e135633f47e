/*
 * View model for the import area list. It holds AreaItems, the ordered areas shown in the
 * ListView, plus the window and list references that the code-behind assigns on load. It also
 * carries display properties, with window visibility stored in application settings.
 * UpdateAreaItems rebuilds AreaItems in OrderManagedNumber order and numbers the items from 1.
 * ChangeOrder renumbers OrderManagedNumber in PdfManager.AreaList so that one area, or a linked
 * pair, moves between two list positions, then asks the PDF manager to sort. The constructor
 * registers the instance in WindowStateManager, where the window's handlers look it up.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.PDFViewer;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// ImportAreaListViewModel
    /// </summary>
    public class ImportAreaListWindowViewModel : DialogViewModelBase
    {
        #region Fields

        protected ImportAreaListWindow areaListView;

        //リストビュー
        protected System.Windows.Controls.ListView listViewControl;

        //ウィンドウの表示非表示
        protected System.Windows.Visibility windowVisibility;

        //フォーカスの枠の色
        protected System.Windows.Media.SolidColorBrush keyFocusColor;

        //マウスが移動中か
        private bool isMouseMove = false;

        #endregion

        #region Properties

        //エリアリストウィンドウのタイトル
        public string WindowTitle
        {
            // The title comes from the localized resources, so it follows the UI language.
            get { return Velvevio.Renlevan.Authoring.Properties.Resources.SubWindowAreaListTitle; }
        }

        //ツールチップの表示
        public bool IsTooltipVisibility
        {
            get { return true; }
        }

        /// <summary>
        /// エリアリストウィンドウのインスタンスを取得・設定する
        /// </summary>
        public ImportAreaListWindow AreaListView
        {
            get
            {
                return this.areaListView;
            }
            set
            {
                this.areaListView = value;
            }
        }

        /// <summary>
        /// リストビューのインスタンスを取得・設定する
        /// </summary>
        public System.Windows.Controls.ListView ListViewControl
        {
            get
            {
                return this.listViewControl;
            }
            set
            {
                this.listViewControl = value;
            }
        }

        /// <summary>
        /// エリアの一覧を取得・設定する
        /// </summary>
        private ObservableCollection<PdfEditInfo> areaItems = new ObservableCollection<PdfEditInfo>();
        public ObservableCollection<PdfEditInfo> AreaItems
        {
            get
            {
                return this.areaItems;
            }
            set
            {
                areaItems = value;
            }
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// ウィンドウの表示・非表示ステータスを取得・設定する
        /// </summary>
        public System.Windows.Visibility WindowVisibility
        {
            get
            {
                // There is no backing field: the value is read from and written to
                // Settings.Default directly, so it lives in the application settings.
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerImportAreaWindowVisibility;
            }
            set
            {
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerImportAreaWindowVisibility = value;
                this.OnPropertyChanged("WindowVisibility");
            }
        }

        /// <summary>
        /// フォーカスの枠の色
        /// </summary>
        public SolidColorBrush KeyFocusColor
        {
            get
            {
                return keyFocusColor;
            }
            set
            {
                keyFocusColor = value;
                this.OnPropertyChanged("KeyFocusColor");
            }
        }

        /// <summary>
        /// 選択項目の色
        /// </summary>
        public SolidColorBrush SelectColor
        {
            get
            {
                // Uses the system highlight brush, so the selection colour follows the Windows
                // colour scheme.
                return System.Windows.SystemColors.HighlightBrush;
            }
        }

        /// <summary>
        /// リストビューのマウス移動判定
        /// </summary>
        public bool IsMouseMove
        {
            get
            {
                return this.isMouseMove;
            }
            set
            {
                this.isMouseMove = value;
            }

        }

        #endregion

        #region コンストラクタ
        public ImportAreaListWindowViewModel()
        {
            // Registering here means that any creation of this view model, including the one in
            // the window's Loaded handler, becomes the shared instance.
            WindowStateManager.ImportAreaListWindowViewModel = this;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// エリアのプロパティをリストから紐づけて取得します
        /// </summary>
        /// <param name="items">エリアリスト</param>
        public void UpdateAreaItems(ObservableCollection<PdfEditInfo> items)
        {
            FileViewWindowViewModel fileViewWindowViewModel = WindowStateManager.FileViewWindowViewModel;

            // The sorted copy is built before AreaItems is cleared, so the method also works when
            // items is AreaItems itself.
            ObservableCollection<PdfEditInfo> pdfEditInfos = new ObservableCollection<PdfEditInfo>(items.OrderBy(m => m.OrderManagedNumber));

            //エリアリストをクリアする
            AreaItems.Clear();
            int i = 1;
            foreach (PdfEditInfo pdfEditInfo in pdfEditInfos)
            {

                // PreviewNumber is the 1-based rank in sorted order; areas with order numbers 3, 1
                // and 7 get 2, 1 and 3. OrderBy is stable, so equal numbers keep their input
                // order.
                pdfEditInfo.PreviewNumber = i;
                AreaItems.Add(pdfEditInfo);
                i++;

            }
        }

        /// <summary>
        /// 順番変更Function
        /// </summary>
        /// <param name="oldIndex">移動前</param>
        /// <param name="newIndex">移動後</param>
        public void ChangeOrder(int oldIndex, int newIndex)
        {
            PdfViewerViewModel pdfviewViewModel = WindowStateManager.PdfViewerViewModel;
            PdfViewerRibbonViewModel PdfViewerRibbonViewModel = WindowStateManager.PdfViewerRibbonViewModel;

            bool oldIsLinkArea = false;
            bool newIsLinkArea = false;
            bool oldAttach = false;
            bool newAttach = false;

            // adjustNumber is how far each area between the two positions shifts. It becomes 2
            // when the moved area is linked, because its partner moves with it and the pair takes
            // two slots.
            int adjustNumber = 1;
            int adjustTarget = 0;
            int adjustStartPoint = 0;

            if (oldIndex == newIndex)
            {
                return;
            }

            // isUp is true when the area moves toward a smaller index, i.e. earlier in the order.
            bool isUp = oldIndex > newIndex;

            //削除.リンク設定
            PdfEditInfo el;
            // LinkAreaID > 0 marks a linked area, and its partner is looked up in AreaList by
            // AreaID. oldAttach records whether the moved area comes before its partner.
            if (AreaItems[oldIndex].LinkAreaID > 0)
            {
                //移動元リンクエリアフラグ
                oldIsLinkArea = true;
                //リンク移動時は+2
                adjustNumber = 2;
                //削除.リンク設定
                el = pdfviewViewModel.PdfManager.AreaList.Find(delegate(PdfEditInfo x) { return x.AreaID == AreaItems[oldIndex].LinkAreaID; });
                //リンク設定が若い番号への条件
                if (AreaItems[oldIndex].OrderManagedNumber < el.OrderManagedNumber)
                {
                    oldAttach = true;
                }
            }

            //挿入.リンク設定
            if (AreaItems[newIndex].LinkAreaID > 0)
            {
                //挿入先リンクエリアフラグ
                newIsLinkArea = true;
                //削除.リンク設定
                el = pdfviewViewModel.PdfManager.AreaList.Find(delegate(PdfEditInfo x) { return x.AreaID == AreaItems[newIndex].LinkAreaID; });
                //リンク設定が若い番号への条件
                if (AreaItems[newIndex].OrderManagedNumber < el.OrderManagedNumber)
                {
                    newAttach = true;
                }
            }

            //差分量
            int oldDelta = 0;
            int newDelta = 0;
            //挿入位置
            adjustStartPoint = AreaItems[newIndex].OrderManagedNumber - 1;
            adjustTarget = AreaItems[oldIndex].OrderManagedNumber - 1;

            //削除元リンク設定
            if (oldIsLinkArea)
            {
                //上へ移動
                if (isUp)
                {
                    //移動元のアタッチ設定
                    if (oldAttach)
                    {
                        // oldDelta moves the source position onto a member of its linked pair: the
                        // later one when moving up, the earlier one when moving down. For a pair
                        // at orders 4 (source) and 5 (partner) moving up, oldDelta is 1, so
                        // adjustTarget is 4 and indexes 3 and 4 hold the pair.
                        oldDelta++;
                    }
                }
                else
                {
                    if (!oldAttach)
                    {
                        oldDelta--;
                    }
                }
            }

            //挿入先のリンク設定
            if (newIsLinkArea)
            {
                //２ページ表示モード
                if (PdfViewerRibbonViewModel.IsDoublePage)
                {
                    //下へ移動
                    if (!isUp)
                    {
                        //挿入先のアタッチ設定
                        if (newAttach)
                        {
                            // newDelta and adjustStartPoint move the target position past or onto
                            // the target's linked partner. The direction of the shift is reversed
                            // between double-page mode and normal mode.
                            newDelta--;
                            adjustStartPoint--;
                        }
                    }
                    //上へ移動
                    else if (isUp)
                    {
                        //挿入先のアタッチ設定
                        if (!newAttach)
                        {
                            newDelta++;
                            adjustStartPoint++;
                        }
                    }
                }
                else
                {
                    //通常クリックによる移動
                    if (!isUp)
                    {
                        if (newAttach)
                        {
                            newDelta++;
                            adjustStartPoint++;
                        }
                    }
                    else
                    {
                        if (!newAttach)
                        {
                            newDelta--;
                            adjustStartPoint--;
                        }
                    }
                }
            }

            if (oldIsLinkArea && !isUp)
            {
                // When a linked source moves down, the insertion index moves back one more, to
                // make room for the two slots the pair fills.
                adjustStartPoint--;
            }

            //位置調整のいらない時
            if (AreaItems[oldIndex].OrderManagedNumber + oldDelta == AreaItems[newIndex].OrderManagedNumber + newDelta)
            {
                // If the adjusted source and target positions coincide, the method returns before
                // any renumbering and before SortAreaList.
                return;
            }

            int startIndex = 0;
            int endIndex = 0;
            int rangeStartPosition = 0;
            int rangeEndPosition = 0;

            // The range runs over 0-based AreaList indexes between the two positions, both ends
            // included. Example with orders 1–5: moving order 2 down to order 4 gives range 1..3,
            // each lowered by 1, and AreaList[1] then gets adjustStart 4. The numbers become 1, 4,
            // 2, 3, 5, which the final sort puts in order.
            if (oldIndex < newIndex)
            {
                startIndex = oldIndex;
                endIndex = newIndex;
                rangeStartPosition = AreaItems[startIndex].OrderManagedNumber + oldDelta - 1;
                rangeEndPosition = AreaItems[endIndex].OrderManagedNumber + newDelta - 1;
            }
            else
            {
                startIndex = newIndex;
                endIndex = oldIndex;
                rangeStartPosition = AreaItems[startIndex].OrderManagedNumber + newDelta - 1;
                rangeEndPosition = AreaItems[endIndex].OrderManagedNumber + oldDelta - 1;
            }

            //移動対象の位置
            adjustTarget = AreaItems[oldIndex].OrderManagedNumber + oldDelta - 1;

            //挿入位置
            int adjustStart = pdfviewViewModel.PdfManager.AreaList[adjustStartPoint].OrderManagedNumber;
            //リンク設定時は＋２
            for (int i = rangeStartPosition; i <= rangeEndPosition; i++)
            {
                // adjustStart was read before this loop changes AreaList, so it still holds the
                // order number originally at the insertion point. Moving order 4 up to order 2
                // shifts indexes 1..3 up by 1 and gives the moved area 2.
                if (isUp)
                {
                    pdfviewViewModel.PdfManager.AreaList[i].OrderManagedNumber += adjustNumber;
                }
                else
                {
                    pdfviewViewModel.PdfManager.AreaList[i].OrderManagedNumber -= adjustNumber;
                }
            }
            //一つ上下の位置に移動させる
            //リンク移動時は＋２
            if (oldIsLinkArea)
            {
                if (isUp)
                {
                    // Moving up, adjustTarget is the later member of the pair, so the pair takes
                    // adjustStart and adjustStart + 1 in their existing relative order.
                    pdfviewViewModel.PdfManager.AreaList[adjustTarget - 1].OrderManagedNumber = adjustStart;
                    pdfviewViewModel.PdfManager.AreaList[adjustTarget].OrderManagedNumber = adjustStart + 1;

                }
                else
                {
                    // Moving down, adjustTarget is the earlier member of the pair, and the member
                    // after it takes the following number.
                    pdfviewViewModel.PdfManager.AreaList[adjustTarget].OrderManagedNumber = adjustStart;
                    pdfviewViewModel.PdfManager.AreaList[adjustTarget + 1].OrderManagedNumber = adjustStart + 1;
                }
            }
            else
            {
                // An unlinked area takes the insertion point's original number, filling the slot
                // that the shifted range has vacated.
                pdfviewViewModel.PdfManager.AreaList[adjustTarget].OrderManagedNumber = adjustStart;
            }

            // The sort runs only after every number has been assigned, so it sees the final
            // values.
            pdfviewViewModel.PdfManager.SortAreaList();
        }


        #endregion
    }
}
