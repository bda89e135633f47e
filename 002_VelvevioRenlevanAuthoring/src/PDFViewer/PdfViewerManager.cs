//***********************************************************
// プロジェクト　　：　Renlevan PDFエディタ
// プログラム名　　：　PdfViewerManager.cs
// 概要　　　　　　：　PDF表示に伴う処理を行うクラス
//***********************************************************
#region NameSpace
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Imaging;

using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commands;
using System.Security.Cryptography;
using AvsDotNetGuiCtl;
using Ionic.Zip;

#endregion

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
  /// <summary>
  /// PDF表示に伴う処理を行うクラス
  /// </summary>
  public class PdfViewerManager
  {
    #region 変数
    /// <summary>
    /// Full path of the PDF now shown; it stays empty until a path is assigned through PdfFilePath.
    /// </summary>
    private string pdfFilePath = String.Empty;//現在表示しているPDFファイルのFullPath
    /// <summary>
    /// Starts at int.MaxValue, which UpdateStatusBarPageNum reads as "nothing loaded yet" and shows
    /// as empty status text. It is also the upper bound in the PageNumber setter, so until a real
    /// count is set any page number of 1 or more is accepted.
    /// </summary>
    private int lastPageNum = int.MaxValue;//PDFファイルの最大ページ数
    private string pdfComment=String.Empty;//PDFファイルのJobComment
    /// <summary>
    /// Master list of every area on every page. GetAreaListInPage and GetAreaListInPages return
    /// filtered copies of it, and DetermineTempOrder and SortAreaList reorder it in place by
    /// OrderManagedNumber.
    /// </summary>
    private List<PdfEditInfo> areaList = new List<PdfEditInfo>();//画面上に表示されている全エリア情報リスト
    /// <summary>
    /// Working list for the order dialog. The first SetTempOrder call fills it, and each later
    /// click moves one entry. DetermineTempOrder writes it back into areaList, and
    /// ClearTempOrderList empties it.
    /// </summary>
    private List<OrderSettingDialogViewModel.OrderSettingInfo> orderList = new List<OrderSettingDialogViewModel.OrderSettingInfo>();//仮のオーダー設定を行ったエリア情報リスト
    /// <summary>
    /// Slot in orderList where the next clicked area is inserted. It is -1 before ordering starts,
    /// set to 0 when SetTempOrder builds the list, and moved forward for each placed area.
    /// </summary>
    private int orderingIndex = -1;//仮の順番設定を行うためのindex
    private const int BASEFONT = 20;//エリア情報で表示する文字の種類
    /// <summary>
    /// Areas picked for import. PrepareImportList rebuilds it from importMode, and most branches
    /// replace the list object instead of refilling it.
    /// </summary>
    private List<PdfEditInfo> importList = new List<PdfEditInfo>();//取り込みを行うエリア情報リスト    
    private ArrayList deleteList = new ArrayList();
    private ArrayList linkAreas = new ArrayList();
    /// <summary>
    /// Current page, 1-based; it only changes through the range check in the PageNumber setter.
    /// </summary>
    private int pageNumber = 1;//現在のページ番号
    private bool isOrderSelectMode = false;//順番設定モードかどうか
    private bool isImportMode = false;//取り込みモードかどうか
    /// <summary>
    /// Chooses which branch PrepareImportList takes.
    /// </summary>
    private PdfImportAreaModeEnum importMode;//取り込みモード中の種類
    private PdfEditInfo selectedAreaInfoRightButton=null;//右クリックで選択しているエリア情報
    private PdfEditInfo selectedAreaInfo = null;//現在選択しているエリア情報
    public int PageWidth;//画面上に表示されるページの横幅
    public int PageHeight;//画面上に表示されるページの高さ
    #endregion
    #region プロパティ
    /// <summary>
    /// 表示しているPDFファイルのFullPath
    /// </summary>
    public string PdfFilePath 
    {
      get { return pdfFilePath; }
      set { pdfFilePath = value; }
    }  
    /// <summary>
    /// JobComment
    /// </summary>
    public string PdfComment
    {
      get { return pdfComment; }
      set { pdfComment = value; }
    }
    /// <summary>
    /// エリア情報リスト
    /// </summary>
    public List<PdfEditInfo> AreaList 
    {
      get { return areaList; }
      set { areaList = value; } 
    }
    /// <summary>
    /// オーダー設定を行っているエリア情報リスト 
    /// </summary>
    public List<OrderSettingDialogViewModel.OrderSettingInfo> OrderList 
    {
      get { return orderList; }
    }
    /// <summary>
    /// 仮の順番設定を行うためのindex
    /// </summary>
    public int OrderingIndex 
    {
      get { return orderingIndex; }
      set { orderingIndex = value; }
    }
    /// <summary>
    /// 取り込みを行うエリア情報リスト 
    /// </summary>
    public List<PdfEditInfo> ImportList
    {
      get { return importList; }
    }
    /// <summary>
    /// 現在表示しているページ
    /// </summary>
    public int PageNumber 
    {
      get { return pageNumber; }
      // Values outside 1..LastPageNumber are dropped without notice, and the status bar is
      // refreshed only for accepted values. For example, with LastPageNumber 10, assigning 11
      // leaves pageNumber unchanged.
      set
      {
        //値がLastPageの値と1ページ目の間にあるか
        if (value <= LastPageNumber && value >= 1)
        {
          pageNumber = value;
          UpdateStatusBarPageNum();
        }
      }
    }
    /// <summary>
    /// PDFファイルの最大ページ数
    /// </summary>
    public int LastPageNumber 
    {
      get { return lastPageNum; }
      // Each assignment refreshes the status bar, even if the value is the same. Assigning
      // int.MaxValue empties the status text again. pageNumber is not clamped when the count is
      // lowered.
      set
      {
        lastPageNum = value; 
        UpdateStatusBarPageNum();
      }
    }
    /// <summary>
    /// 順番設定モードかどうか
    /// </summary>
    public bool IsOrderSelectMode
    {
      get { return isOrderSelectMode; }
      set { isOrderSelectMode = value; }
    }
    /// <summary>
    /// 取り込みモードかどうか
    /// </summary>
    public bool IsImportMode 
    { 
      get { return isImportMode; }
      set { isImportMode = value; }
    }
    /// <summary>
    /// 取り込みモードの現在の種類
    /// </summary>
    public PdfImportAreaModeEnum ImportMode
    {
      get { return importMode; }
      set { importMode = value; }
    }
    /// <summary>
    /// 右クリックで選択しているエリア情報
    /// </summary>
    public PdfEditInfo SelectedAreaInfoRightButton
    {
      get { return selectedAreaInfoRightButton;}
      set { selectedAreaInfoRightButton = value; }
    }
    /// <summary>
    /// 削除リスト
    /// </summary>
    public ArrayList DeleteList
    {
      get { return deleteList; }
      set { deleteList = value; }
    }
    /// <summary>
    /// リンクしているエリアのリスト
    /// </summary>
    public ArrayList LinkAreas
    {
      get { return linkAreas; }
      set { linkAreas = value; }
    }
    /// <summary>
    /// 左クリックで選択しているエリア情報
    /// </summary>
    public PdfEditInfo SelectedAreaInfo
    {
        get { return selectedAreaInfo; }
        // The status bar refresh that follows does not read this value; it reads the selected row
        // of the import area list.
        set
        {
            selectedAreaInfo = value;
            UpdateStatusBarSelectArea();
        }
    }
    /// <summary>
    /// エリア情報の文字の大きさ
    /// </summary>
    public int AreaFontsize
    {
      get { return BASEFONT; }
    } 
    #endregion

    #region 処理
    #region エリア情報リスト
    /// <summary>
    /// エリア情報をAreaListに追加してauthorに書き込む
    /// </summary>
    /// <param name="pdfInfo">追加するエリア情報</param>
    public void AddArea(PdfEditInfo pdfInfo)
    {
      // After the add, the area list window is rebuilt from every area of the current page (plus
      // the facing page in two-up layout), not just from the new area.
      areaList.Add(pdfInfo);
      WindowStateManager.ImportAreaListWindowViewModel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(GetAreaListInPage(pageNumber)));
    }
    /// <summary>
    /// エリア情報をAreaListから削除してauthorから削除する
    /// </summary>
    /// <param name="pdfInfo">削除するエリア情報</param>
    public void RemoveArea(PdfEditInfo pdfInfo)
    {
      ImportAreaListWindowViewModel viewmodel = WindowStateManager.ImportAreaListWindowViewModel;
      // In two-up layout a linked partner (LinkAreaID > 0) is removed together with the given
      // area; in single-page layout the partner stays. The Count check keeps First from being
      // called when no area has that ID.
      if (WindowStateManager.FileViewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.AvsPageLayoutTwoUp
        && pdfInfo.LinkAreaID > 0 
        && areaList.Where(a => a.AreaID == pdfInfo.LinkAreaID).Count() > 0)
      {
          // Only the first area carrying the partner ID is removed.
          areaList.Remove(areaList.Where(a => a.AreaID == pdfInfo.LinkAreaID).First());
      }
      areaList.Remove(pdfInfo);
      viewmodel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(GetAreaListInPage(pageNumber)));
    }
    /// <summary>
    /// エリア情報をAreaListから探して上書きする
    /// </summary>
    /// <param name="newPdfInfo">更新する新しいエリア情報</param>
    /// <param name="isUpdateList">各種リストを更新するかどうかのフラグ</param>
    public void UpdateArea(PdfEditInfo newPdfInfo ,bool isUpdateList)
    {
        ImportAreaListWindowViewModel viewmodel = WindowStateManager.ImportAreaListWindowViewModel;
      // The entry is matched by AreaID, so the new object takes the old entry's position and the
      // list order is kept.
      int updateIndex = areaList.FindIndex(info => info.AreaID.Equals(newPdfInfo.AreaID));
      areaList[updateIndex] = newPdfInfo;
      // Passing false skips the window rebuild, so a caller can make several updates and refresh
      // once afterwards, for example with UpdateAreaListOfNowPage.
      if (isUpdateList)
      {
        viewmodel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(GetAreaListInPage(pageNumber)));
      }
    }
    /// <summary>
    /// 現在割り当てられているエリアIDの中で最大の値を割り出す
    /// </summary>
    /// <returns>最大値</returns>
    public int GetLastAreaID()
    {
      // An empty list returns 0, because Max would throw on an empty sequence.
      if (areaList.Count <= 0)
        return 0;
      return areaList.Max(area => area.AreaID);      
    }
    /// <summary>
    /// AreaListの中から指定ページのエリア情報を探す
    /// </summary>
    /// <param name="pageNum">探すページの一つの値</param>
    /// <returns>探した結果リスト</returns>
    public List<PdfEditInfo> GetAreaListInPage(int pageNum)
    {
        FileViewWindowViewModel filewindowviewmodel = WindowStateManager.FileViewWindowViewModel;
        List<PdfEditInfo> searchAreaList = new List<PdfEditInfo>();
        // GetOpenPagenumber returns 0 when there is no facing page. Pages start at 1, so the
        // second condition below then matches nothing.
        int openPageNum = GetOpenPagenumber(pageNum);

        // In two-up layout both pages of the spread are collected, in areaList order. For example,
        // with the cover page shown, page 2 pairs with 3, so the areas of pages 2 and 3 are
        // returned.
        if (filewindowviewmodel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.AvsPageLayoutTwoUp)
        {
            searchAreaList =  areaList.Where(area => area.PageNumber == pageNum || area.PageNumber == openPageNum).ToList();
        }
        else
        {
            searchAreaList = areaList.Where(area => area.PageNumber == pageNum).ToList();
        }
      return searchAreaList;
    }
    /// <summary>
    /// Gathers areas page by page in the order the pages are given. A repeated page number repeats
    /// its areas, and facing pages are not added whatever the layout.
    /// </summary>
    public List<PdfEditInfo> GetAreaListInPages(List<int> pages)
    {
      List<PdfEditInfo> searchAreaList = new List<PdfEditInfo>();
      List<PdfEditInfo> searchResultList = new List<PdfEditInfo>();
      foreach (int pageNum in pages)
      {
        searchAreaList.Clear();
        searchAreaList = areaList.Where(area => area.PageNumber == pageNum).ToList();
        // Concat followed by ToList builds a new list on each pass, so areas of earlier pages
        // always come first.
        searchResultList = searchResultList.Concat(searchAreaList).ToList();
      }
      return searchResultList;
    }
    /// <summary>
    /// エリアの種類を変更する
    /// </summary>
    /// <param name="newType">変更する種類</param>
    /// <param name="changeAreaInfo">変更するエリア情報</param>
    /// <returns>変更したエリア情報</returns>
    public PdfEditInfo SetAreaType(PdfAreaTypeEnum newType, PdfEditInfo changeAreaInfo) 
    {
      // Changes the given object in place and returns that same instance. It does not look up
      // areaList or refresh any window.
      changeAreaInfo.AreaType = newType;
      return changeAreaInfo;
    }
    #endregion
    #region 仮の順番設定
    /// <summary>
    /// 仮の順番設定を行うリストにエリア情報を追加する
    /// </summary>
    /// <param name="setArea">追加するエリア情報</param>
    public void SetTempOrder(PdfEditInfo setArea)
    {
      // orderArray and previewArray take a snapshot of the numbers held by orderList before the
      // clicked area moves. The loop at the end gives them back by position, so the numbers stay
      // tied to slots while the areas change places.
      PdfViewerViewModel viewmodel = WindowStateManager.PdfViewerViewModel;
      ArrayList orderArray = new ArrayList();
      ArrayList previewArray = new ArrayList();
      //ダイアログを出す前に、ダイアログに表示するリストアイテムを作成する
      List<PdfEditInfo> areas = new List<PdfEditInfo>();
      // The first click builds the list. It covers the areas of the current spread, then every
      // area whose OrderManagedNumber is at least that of the page's first area (areas[0] in
      // areaList order). Entries get consecutive numbers from startNumber and from 1. For example,
      // a first area numbered 5 with three areas on the page gives 5,6,7 and 1,2,3, and areas on
      // later pages continue at 8.
      if (orderList.Count == 0)
      {
          WindowStateManager.OrderSettingDialogViewModel.StartOrderEnabled = false;
          areas = GetAreaListInPage(pageNumber);
        IEnumerable<PdfEditInfo> areasAfterPage = viewmodel.PdfManager.AreaList.Where(x => x.OrderManagedNumber >= areas[0].OrderManagedNumber).OrderBy(x => x.OrderManagedNumber);
        int startNumber = areas[0].OrderManagedNumber;
        int indexPlus = 0;
        // When the PDFViewerFrameStartOrder setting is on, only page areas ordered at or after the
        // clicked one are listed, and numbering starts at the clicked area's PreviewNumber instead
        // of 1.
        if (Properties.Settings.Default.PDFViewerFrameStartOrder)//preview start column.
        {
            indexPlus = setArea.PreviewNumber - 1;
        }
        foreach (PdfEditInfo info in areas)
        {
          if (Properties.Settings.Default.PDFViewerFrameStartOrder)//preview start column.
          {
            if (setArea.OrderManagedNumber <= info.OrderManagedNumber)
            {
              orderList.Add(new OrderSettingDialogViewModel.OrderSettingInfo(info, false, startNumber + indexPlus, indexPlus + 1, string.Empty));
              indexPlus++;
            }
          }
          else
          {
            orderList.Add(new OrderSettingDialogViewModel.OrderSettingInfo(info, false, startNumber + indexPlus, indexPlus + 1, string.Empty));
            indexPlus++;
          }
        }
        // Areas already added from the page are skipped here, so no area is listed twice.
        foreach (PdfEditInfo info in areasAfterPage)
        {
          if (!areas.Contains(info))
          {
            orderList.Add(new OrderSettingDialogViewModel.OrderSettingInfo(info, false, startNumber + indexPlus, indexPlus + 1, string.Empty));
            indexPlus++;
          }
        }
        viewmodel.PdfManager.OrderingIndex = 0;
        WindowStateManager.OrderSettingDialogViewModel.OrderDialog.Activate();
      }
      foreach (OrderSettingDialogViewModel.OrderSettingInfo info in orderList)
      {
        orderArray.Add(info.OrderSettingNumber);
        previewArray.Add(info.PreviewSettingNumber);
      }
      PdfEditInfo linkInfo = null;
      if (setArea.LinkAreaID > 0)
      {
        linkInfo = viewmodel.PdfManager.AreaList.Find(x => x.AreaID == setArea.LinkAreaID);
      }
      // A linked pair is placed together: the partner with the lower OrderManagedNumber goes into
      // the current slot and the other goes right after it. Each keeps its ObjectID and gets -1
      // numbers until the renumbering loop below.
      if (setArea.LinkAreaID > 0 && linkInfo != null)
      {
        PdfEditInfo setArea1 = null;
        PdfEditInfo setArea2 = null;
        if (setArea.OrderManagedNumber < linkInfo.OrderManagedNumber)
        {
            setArea1 = setArea;
            setArea2 = linkInfo;
        }
        else
        {
            setArea1 = linkInfo;
            setArea2 = setArea;
        }
        int removeIndex = orderList.FindIndex(x => x.SelectArea == setArea1);
        string setObjID = string.Empty;
        if (removeIndex > -1)
        {
            setObjID = orderList[removeIndex].ObjectID;
            orderList.RemoveAt(removeIndex);
            // When the slot is at or past the end after the removal, the entry is appended, since
            // List.Insert accepts an index only up to Count.
            if (orderList.Count <= viewmodel.PdfManager.OrderingIndex)
            {
                orderList.Add(new OrderSettingDialogViewModel.OrderSettingInfo(setArea1 , true, -1, -1, setObjID));
            }
            else
            {
                orderList.Insert(viewmodel.PdfManager.OrderingIndex , new OrderSettingDialogViewModel.OrderSettingInfo(setArea1,  true, -1, -1, setObjID));
            }
            // This extra step makes the second partner land just after the first; the final
            // increment below then moves past both.
            viewmodel.PdfManager.OrderingIndex++;
        }

        removeIndex = orderList.FindIndex(x => x.SelectArea == setArea2);
        if (removeIndex > -1)
        {
            setObjID = orderList[removeIndex].ObjectID;
            orderList.RemoveAt(removeIndex);
            if (orderList.Count <= viewmodel.PdfManager.OrderingIndex)
            {
                orderList.Add(new OrderSettingDialogViewModel.OrderSettingInfo(setArea2, true, -1, -1, setObjID));
            }
            else
            {
                orderList.Insert(viewmodel.PdfManager.OrderingIndex , new OrderSettingDialogViewModel.OrderSettingInfo(setArea2,  true, -1, -1, setObjID));
            }
        }
      }
      else
      {
        // In this branch setArea is expected to be in orderList already.
        int removeIndex = orderList.FindIndex(x => x.SelectArea == setArea);
        string setObjID = orderList[removeIndex].ObjectID;
        orderList.RemoveAt(removeIndex);
        if (orderList.Count <= viewmodel.PdfManager.OrderingIndex)
        {
          orderList.Add(new OrderSettingDialogViewModel.OrderSettingInfo(setArea, true, -1, -1, setObjID));
        }
        else
        {
          orderList.Insert(viewmodel.PdfManager.OrderingIndex, new OrderSettingDialogViewModel.OrderSettingInfo(setArea, true, -1, -1, setObjID));
        }
      }
      // This loop replaces the -1 placeholders. For example, [A=5, B=6, C=7] with slot 0 and a
      // click on C becomes [C, A, B], then renumbered to C=5, A=6, B=7, and the slot becomes 1.
      for (int i = 0; i < orderList.Count; i++)
      {
        orderList[i].OrderSettingNumber = (int)orderArray[i];
        orderList[i].PreviewSettingNumber = (int)previewArray[i];
      }
      viewmodel.PdfManager.OrderingIndex++;
    }
    /// <summary>
    /// 仮の順番設定を行うリストを全てクリアする
    /// </summary>
    public void ClearTempOrderList()
    {
      FileViewWindowViewModel filewindowviewmodel = WindowStateManager.FileViewWindowViewModel;
      // Collects the ObjectID of every entry and has the page view control delete those objects
      // before the list is emptied, so the on-page objects of the temporary order are removed with
      // it.
      ArrayList objArray = new ArrayList();
      foreach (OrderSettingDialogViewModel.OrderSettingInfo info in orderList)
      {
        objArray.Add(info.ObjectID);
      }
      filewindowviewmodel.FileView.PdfPageViewCtrl.DeleteObjects(objArray);
      orderList.Clear();
    }
    /// <summary>
    /// 仮の順番設定のリスト内容からAreaListへ反映させる
    /// </summary>
    public void DetermineTempOrder()
    {
      ImportAreaListWindowViewModel impwindowviewmodel = WindowStateManager.ImportAreaListWindowViewModel;
      // Create list ordered by OrderSettingNumber
      orderList.Sort(delegate(OrderSettingDialogViewModel.OrderSettingInfo a, OrderSettingDialogViewModel.OrderSettingInfo b)
      {
        return a.OrderSettingNumber - b.OrderSettingNumber;
      });
      // Each area's OrderManagedNumber is set to the number its entry holds, matched by AreaID.
      // Areas that are not in orderList keep their numbers.
      foreach (OrderSettingDialogViewModel.OrderSettingInfo item in orderList)
      {
        int index = areaList.FindIndex(info => info.AreaID.Equals(item.SelectArea.AreaID));
        PdfEditInfo areaInfo = areaList[index];
        areaInfo.OrderManagedNumber = item.OrderSettingNumber;
        areaList[index] = areaInfo;
      }
      // Clearing comes after the numbers are copied, because it empties orderList.
      ClearTempOrderList();
      impwindowviewmodel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(GetAreaListInPage(pageNumber)));
      PdfViewerViewModel viewmodel = WindowStateManager.PdfViewerViewModel;
      FileViewWindowViewModel fileviewmodel = WindowStateManager.FileViewWindowViewModel;
      // The master list is sorted by the new numbers before preview numbers are recomputed and
      // guide frames are brought to the front.
      viewmodel.PdfManager.AreaList.Sort(delegate(PdfEditInfo a, PdfEditInfo b)
      {
        return a.OrderManagedNumber - b.OrderManagedNumber;
      });
      fileviewmodel.ChangePreviewNumber();
      fileviewmodel.AllGuideFrameMoveForeground();
    }
    /// <summary>
    /// 仮の順番設定でエリアが1つでも割り当てられているかどうか
    /// </summary>
    /// <returns>true:割り当てているエリアが存在する,false:割り当てているエリアがない</returns>
    public bool IsAllAreaSetTempOrder()
    {
        FileViewWindowViewModel filewindowviewmodel = WindowStateManager.FileViewWindowViewModel;
      List<PdfEditInfo> areas = GetAreaListInPage(pageNumber);
      int cnt = 0;
      // One flagged entry is enough to return true. An empty orderList returns false.
      foreach (OrderSettingDialogViewModel.OrderSettingInfo info in orderList)
      {
        if (info.IsSelect == true)
        {
          cnt++;
        }
      }
      if (cnt > 0)
      {
        return true;
      }
      else
      {
        return false;
      }
    }
    #endregion
    #region 取り込み
    /// <summary>
    /// 取り込みを行うリストの中に、既に取り込みを行ったエリア情報があればフラグを立てる
    /// 取り込み確定ボタンが押された後に使用するメソッド
    /// </summary>
    /// <returns>true:画像エリアまたはhtml以外が存在しない,false:画像エリアまたはhtml以外が存在する</returns>
    public bool SetImoprtedFlag()
    {
      PdfViewerRibbonViewModel viewmodel = WindowStateManager.PdfViewerRibbonViewModel;
      bool isImageArea = true;
      // Each entry marked IsImport is checked in order. Image areas match first, even if they
      // carry HtmlData. The matching areaList entry, found by AreaID, becomes IsImported with
      // IsImport cleared.
      foreach (PdfEditInfo info in importList)
      {
        if (info.IsImport == true && info.AreaType == PdfAreaTypeEnum.Image)
        {
          PdfEditInfo updateArea = areaList.Where(a => a.AreaID == info.AreaID).First();
          updateArea.IsImported = true;
          updateArea.IsImport = false;
        }
        else if (info.IsImport == true && info.HtmlData.Length > 0)
        {
          PdfEditInfo updateArea = areaList.Where(a => a.AreaID == info.AreaID).First();
          updateArea.IsImported = true;
          updateArea.IsImport = false;
          // In double-page mode the linked partner gets the same HtmlData, so both halves of a
          // split area keep one imported content.
          if (viewmodel.IsDoublePage == true)
          {
              int link = updateArea.LinkAreaID;
              if (link > 0)
              {
                  areaList.Where(a => a.AreaID == link).First().HtmlData = info.HtmlData;
              }
          }
        }
        else if (info.IsImport == true && info.AreaType != PdfAreaTypeEnum.Image
          && info.HtmlData.Length == 0)
        {
          // A non-image area without HtmlData makes the result false, but the loop goes on, so
          // other areas are still flagged. An empty importList returns true.
          isImageArea = false;
        }
      }
      return isImageArea;
    }
    /// <summary>
    /// 取り込みを行うリストへ要素を追加する
    /// </summary>
    public void PrepareImportList()
    {
        FileViewWindowViewModel filewindowviewmodel = WindowStateManager.FileViewWindowViewModel;
      // This Clear never empties areaList, because importList is only ever given ToList results or
      // a new List copy. Only the SelectingFrame branch keeps the cleared list.
      importList.Clear();
      switch (importMode)
      {
        case PdfImportAreaModeEnum.FrameOfDisplayedPage:
          importList = GetAreaListInPage(pageNumber);
          break;
        case PdfImportAreaModeEnum.FrameOfAllPage:
          // A separate list holding the same elements, so later sorting of areaList does not
          // reorder importList.
          importList = new List<PdfEditInfo>(areaList);
          break;
        case PdfImportAreaModeEnum.SelectingFrame:
          // With no selection, or a selection not marked IsImport, the list stays empty. In two-up
          // layout a linked partner is added after the selected area.
          if (selectedAreaInfo != null && selectedAreaInfo.IsImport == true)
          {
            importList.Add(selectedAreaInfo);
            if (filewindowviewmodel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.AvsPageLayoutTwoUp 
              && selectedAreaInfo.LinkAreaID > 0)
            {
                importList.Add(areaList.Where(a => a.AreaID == selectedAreaInfo.LinkAreaID).First());
            }
          }
          break;
        case PdfImportAreaModeEnum.FrameOfSpecifiedPage:
          importList = GetAreaListInPages(GetImportSpecifiedPage());
          break;
        default:
          importList = GetAreaListInPage(pageNumber);
          break;
      }
    }
    /// <summary>
    /// 取り込みを行う要素の中で、先頭と判断される要素を取得する
    /// </summary>
    /// <returns>該当する要素、存在しない場合はnull</returns>
    public PdfEditInfo GetFirstImportArea()
    {
      if (importList.Count == 0)
      {
        return null;
      }
      // The second OrderBy re-sorts the whole sequence; because LINQ ordering is stable,
      // PageNumber only breaks ties. For example, page 2 with order 1 comes before page 1 with
      // order 3.
      ObservableCollection<PdfEditInfo> improtSort = new ObservableCollection<PdfEditInfo>(importList.Where(
        a => a.IsImport == true).OrderBy(c => c.PageNumber).OrderBy(b => b.OrderManagedNumber));
      if (improtSort.Count == 0)
      {
        return null;
      }
      return improtSort.First();
    }
    /// <summary>
    /// 指定されたページ番号の文字列から、ページのListを作成
    /// </summary>
    /// <returns>生成したListを返す</returns>
    public List<int> GetImportSpecifiedPage()
    {
      ImportManageDialogViewModel viewmodel = WindowStateManager.ImportManageDialogViewModel;
      try
      {
        List<int> pages = new List<int>();
        // StrConv with VbStrConv.Narrow under the Japanese culture turns full-width input into
        // half-width, so "２-５" is parsed as "2-5".
        int localeID = new System.Globalization.CultureInfo("ja-JP", true).LCID;
        string specifiedPage = Strings.StrConv(viewmodel.SpecifiedPage, VbStrConv.Narrow, localeID);//半角へ変換
        // Input without a hyphen, such as a single page "3", gives an empty list.
        if (specifiedPage.IndexOf('-') < 0)
        {
          return pages;
        }
        // Only the first two parts are used. For example, "2-4" gives [2,3,4], "1-3-5" gives 1..3,
        // and a start above the end gives an empty list.
        string[] numbers = specifiedPage.Split('-');
        int sta = int.Parse(numbers[0]);
        int end = int.Parse(numbers[1]);
        for (int i = sta; i <= end; i++)
        {
          pages.Add(i);
        }
        return pages;
      }
      catch (Exception exc)
      {
        MessageManager.Error(exc.Message);
        return new List<int>();
      }
    }
    /// <summary>
    /// C#PDF取り込み処理を実行する
    /// </summary>
    public bool ImportPdfData()
    {
      // All of the import work happens in PdfDocImport.Exec; its result is returned as is.
      Utility.PdfDocImport pdfdoc = new Utility.PdfDocImport();
      return pdfdoc.Exec();
    }
    #endregion
    #region ソート
    /// <summary>
    /// エリア情報リストをソートする
    /// </summary>
    public void SortAreaList()
    {
      // List.Sort is not stable, so areas with equal OrderManagedNumber may swap places.
      areaList.Sort(delegate(PdfEditInfo a, PdfEditInfo b)
      {
        return a.OrderManagedNumber - b.OrderManagedNumber;
      }
          );
    }
    #endregion
    #region アイテム更新
    /// <summary>
    /// エリア情報リストの画面上へ反映させる
    /// </summary>
    public void UpdateAreaListOfNowPage()
    {
      ImportAreaListWindowViewModel impwindowviewmodel = WindowStateManager.ImportAreaListWindowViewModel;
      // Rebuilds the area list window from the current page, or from both pages of the spread in
      // two-up layout.
      impwindowviewmodel.UpdateAreaItems(new ObservableCollection<PdfEditInfo>(GetAreaListInPage(pageNumber)));
    }
    /// <summary>
    /// エリア情報リストの選択アイテムの連動処理
    /// </summary>
    public void SelectImportAreaList()
    {
      ImportAreaListWindowViewModel listviewmodel = WindowStateManager.ImportAreaListWindowViewModel;
      FileViewWindowViewModel filewindowviewmodel = WindowStateManager.FileViewWindowViewModel;
      AvsObject area = filewindowviewmodel.GetActiveObject();
      if (area != null)
      {
        // The active page object is mapped to an area through GuideAreaID. The list row is taken
        // as PreviewNumber - 1, so PreviewNumber 3 selects row 2. With no active object or no
        // match, the selection is left as it is.
        PdfEditInfo selectInfo = this.AreaList.Find(x => x.GuideAreaID == area.Id);
        if (selectInfo != null)
        {
          listviewmodel.ListViewControl.SelectedIndex = selectInfo.PreviewNumber - 1;
        }
      }
    }
    #endregion
    #region 合成
    /// <summary>
    /// 2つのbitmapを左右に結合する
    /// </summary>
    /// <param name="bmpL">左に結合するbitmap</param>
    /// <param name="bmpR">右に結合するbitmap</param>
    /// <param name="isOriginal">左のオリジナルの大きさで切るかどうか</param>
    /// <returns>結合したbitmap</returns>
    public Bitmap CreateCombineImage(Bitmap bmpL, Bitmap bmpR , bool isOriginal)
    {
      // point is the x position where the right image starts. With isOriginal it equals
      // bmpL.Width, placing the images side by side. Otherwise it comes from overlap detection.
      int point = 0;
      if (isOriginal == true)
      {
        point = bmpL.Width;
      }
      else
      {
        point = GetCombinePoint(bmpL , bmpR);
      }
      // The result is bmpL's height, so a taller bmpR is cut off at the bottom. Its resolution is
      // copied from bmpL. For example, a left width of 800, point 780 and a right width of 500
      // give 1280 pixels.
      Bitmap combine = CreateBitmap(point + bmpR.Width , bmpL.Height , bmpL.HorizontalResolution , bmpL.VerticalResolution);

      Graphics gr = Graphics.FromImage(combine);
      gr.DrawImage(bmpL, new System.Drawing.Point(0, 0));
      // bmpR is drawn second, so where the images overlap its pixels cover bmpL's.
      gr.DrawImage(bmpR, new System.Drawing.Point(point, 0));
      return combine;
    }
    /// <summary>
    /// bitmapを新規作成する
    /// </summary>
    /// <param name="width">作成する横幅</param>
    /// <param name="height">作成する縦幅</param>
    /// <param name="horizontalResolution">作成する横の解像度</param>
    /// <param name="verticalResolution">作成する縦の解像度</param>
    /// <returns>結果のbitmap</returns>
    public Bitmap CreateBitmap(int width, int height, float horizontalResolution, float verticalResolution)
    {
      Bitmap bmpn = new Bitmap(width, height);
      bmpn.SetResolution(horizontalResolution, verticalResolution);
      return bmpn;
    }
    public Bitmap CreateBitmap(System.Drawing.Image img)
    {
      // SetResolution copies the source DPI onto the new bitmap, which has the same pixel size as
      // the source.
      Bitmap bmpn = new Bitmap(img, img.Width, img.Height);
      bmpn.SetResolution(img.HorizontalResolution, img.VerticalResolution);
      return bmpn;
    }
    /// <summary>
    /// 文章の結合点を探す
    /// </summary>
    /// <param name="bmpL">結合する文章画像</param>
    /// <param name="bmpR">結合する文章画像</param>
    /// <returns></returns>
    public int GetCombinePoint(Bitmap bmpL, Bitmap bmpR)
    {
      List<int> listCnt = new List<int>();
      int point = -1;
      // Scans bmpL's columns from the right edge leftward to just past the middle. Each column is
      // compared row by row with bmpR's first column, only over rows both images have.
      for (int i = bmpL.Width - 1; i > bmpL.Width / 2; i--)
      {
        int cnt = 0;
        for (int j = 0; j < bmpL.Height; j++)
        {
          if (bmpR.Height - 1 < j)
          {
            break;
          }
          int r1 = bmpL.GetPixel(i, j).R;
          int g1 = bmpL.GetPixel(i, j).G;
          int b1 = bmpL.GetPixel(i, j).B;
          int r2 = bmpR.GetPixel(0, j).R;
          int g2 = bmpR.GetPixel(0, j).G;
          int b2 = bmpR.GetPixel(0, j).B;
          int subR = Math.Abs(r1 - r2);
          int subG = Math.Abs(g1 - g2);
          int subB = Math.Abs(b1 - b2);

          // Two pixels count as close when the summed channel differences are under 15. For
          // example, (200,200,200) against (205,198,203) gives 5+2+3=10.
          if (subR + subG + subB < 15)
          {
            //色が近いと数える
            cnt++;
          }
        }
        listCnt.Add(cnt);
        // A column that matches on every row of bmpL becomes the join point. When bmpR is shorter
        // than bmpL this cannot happen, so the fallback below is used.
        if (cnt == bmpL.Height)
        {
          //目的のところで止まった
          point = i;
          break;
        }
      }
      if (point == -1)
      {
        //全探索で点が見つからなかった
        //一致判定度が70％を超えていれば繋げる
        int maxValue = listCnt.Max();
        if (bmpL.Height * 0.7 < maxValue)
        {
          // Index k in listCnt stands for column Width-1-k, so Width-k is the column just right of
          // the best match. For example, with width 100 and height 50, a best count of 40 at k=2
          // is above 35 and gives point 98.
          point = bmpL.Width - listCnt.IndexOf(maxValue);
        }
        else
        {
          // Without a match above 70%, the images are simply placed side by side.
          point = bmpL.Width;
        }
      }
      return point;
    }
    #endregion

    #region エディットハイライト
    /// <summary>
    /// エディットハイライト色の設定を行う
    /// </summary>
    public void HilightSetting()
    {
        PdfViewerRibbonViewModel ribbon = WindowStateManager.PdfViewerRibbonViewModel;
        FileViewWindowViewModel filewindowviewmodel = WindowStateManager.FileViewWindowViewModel;
        PdfViewerViewModel viewmodel = WindowStateManager.PdfViewerViewModel;
        // Only when highlighting is on: the colour is set, old highlights are cleared, and the
        // current page is highlighted. Turning it off does nothing here.
        if (ribbon.IsHilight == true)
        {
            filewindowviewmodel.FileView.PdfPageViewCtrl.HilightTextColor = Color.Yellow; //色を黄色にする
            filewindowviewmodel.FileView.PdfPageViewCtrl.ClearHilightText();
            filewindowviewmodel.FileView.PdfPageViewCtrl.SetHilightText(filewindowviewmodel.FileView.PdfPageViewCtrl.CurrentPageNumber, -1, -1);
            if(ribbon.IsDoublePage == true)
            {
                // In double-page mode the facing page is highlighted too. A result of 0 means
                // there is no partner.
                int pageNum = viewmodel.PdfManager.GetOpenPagenumber(filewindowviewmodel.FileView.PdfPageViewCtrl.CurrentPageNumber);
                if(pageNum > 0)
                {
                    filewindowviewmodel.FileView.PdfPageViewCtrl.SetHilightText(pageNum, -1, -1);
                }
            }
        }
    }
    #endregion

    #region 変換
    /// <summary>
    /// PdfSharpで画像をPdfに保存
    /// </summary>
    /// <param name="readPath">読み込む画像ファイル</param>
    /// <param name="savePath">保存するPdfファイル</param>
    /// <returns></returns>
    public bool ConvertPdfSharp(string readPath ,string savePath)
    {
      using (PdfSharp.Pdf.PdfDocument pdfdoc = new PdfSharp.Pdf.PdfDocument())
      {
        // Makes a one-page PDF sized to the image's size in points, which depends on the image
        // DPI, and draws the image at the origin so it fills the page.
        PdfSharp.Pdf.PdfPage pdfpage = pdfdoc.AddPage();
        using (PdfSharp.Drawing.XImage xStyleImage = PdfSharp.Drawing.XImage.FromFile(readPath))
        {
          pdfpage.Width = xStyleImage.PointWidth;
          pdfpage.Height = xStyleImage.PointHeight;
          using (PdfSharp.Drawing.XGraphics gr = PdfSharp.Drawing.XGraphics.FromPdfPage(pdfpage))
          {
            gr.DrawImage(xStyleImage, new PdfSharp.Drawing.XPoint(0, 0));
          }
        }
        pdfdoc.Save(savePath);
      }
      // Always true; errors while loading or saving propagate as exceptions.
      return true;
    }
    #endregion
    #region ステータスバー操作
    /// <summary>
    /// ステータスバーのページ番号と選択枠の表示を更新する
    /// </summary>
    public void UpdateStatusBarPageNum()
    {
        ImportAreaListWindowViewModel impwindowviewmodel = WindowStateManager.ImportAreaListWindowViewModel;
        PdfViewerViewModel viewmodel = WindowStateManager.PdfViewerViewModel;
        string currentPreNum = string.Empty;
        // int.MaxValue means no page count has been set yet.
        if (lastPageNum == int.MaxValue)//初期表示では空を入れる。
        {
            viewmodel.StatusBarPageNum = string.Empty;
            return;
        }
        
        // The selection number shown is the PreviewNumber of the selected row in the import area
        // list, or empty when no row is selected.
        if (impwindowviewmodel.ListViewControl.SelectedIndex >= 0)
        {
            currentPreNum = impwindowviewmodel.AreaItems[impwindowviewmodel.ListViewControl.SelectedIndex].PreviewNumber.ToString();
        }
        else
        {
            currentPreNum = string.Empty;
        }
        System.Drawing.Point mp = viewmodel.FileViewWiondowViewModel.FileView.MousePoint;
        viewmodel.StatusBarPageNum = Properties.Resources.PdfViewerStatusPage 
            + pageNumber.ToString()
            + Properties.Resources.PdfViewerStatusEnd 
			+ Properties.Resources.PdfViewerStatusSelectFrame
            + currentPreNum
            + Properties.Resources.PdfViewerStatusEnd;
    }
    public void UpdateStatusBarSelectArea()
    {
      // Rebuilds the whole status text, which shows the page and the selected list row.
      this.UpdateStatusBarPageNum();
    }
    #endregion
    /// <summary>
    /// 見開きで対になるページ番号を取得する
    /// </summary>
    /// <param name="pagenum"></param>
    /// <returns></returns>
    public int GetOpenPagenumber(int pagenum)
    {
      FileViewWindowViewModel fileviewmodel = WindowStateManager.FileViewWindowViewModel;
      int pageCount = fileviewmodel.FileView.PdfPageViewCtrl.PageCount;
      int page = 0;
      // Returns 0 outside two-up layout or when the page has no partner.
      if (fileviewmodel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.AvsPageLayoutTwoUp)
      {
        if (fileviewmodel.FileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp == true)
        {
          // With the cover shown alone, pages pair as (2,3),(4,5). Page 1 and an even last page
          // stand alone. For example, with 10 pages, page 7 gives 6 and page 10 gives 0.
          if (pagenum == 1)
            return page;
          if (pagenum == (LastPageNumber) && pagenum % 2 == 0)
          {
            return page;
          }
          else if (pagenum % 2 == 0)
          {
            return pagenum + 1;
          }
          else
          {
            return pagenum - 1;
          }
        }
        else
        {
          // Without a cover, pages pair as (1,2),(3,4), and an odd last page stands alone. For
          // example, with 9 pages, page 4 gives 3 and page 9 gives 0.
          if (pagenum == (LastPageNumber) && pagenum % 2 != 0)
          {
            return page;
          }
          else if (pagenum % 2 == 0)
          {
            return pagenum - 1;
          }
          else
          {
            return pagenum + 1;
          }
        }
      }
      return page;
    }

    /// <summary>
    /// Goes to the page first, then applies the double-page, cover and right-view settings. Each
    /// checkbox is set and its command run only when the state differs, so passing the current
    /// layout changes nothing besides the page.
    /// </summary>
    public void LoadLayoutSetting(int page, bool isDoublePage, bool isCoverAnother, bool isRightView)
    {
      FileViewWindowViewModel viewmodel = WindowStateManager.FileViewWindowViewModel;
      PdfViewerRibbonViewModel ribbonviewmodel = WindowStateManager.PdfViewerRibbonViewModel;

      //FileViewに開いているページを設定
      viewmodel.GotoPage(page);

      //2画面有効無効
      if (ribbonviewmodel.RibbonView.ChkDoublePage.IsChecked != isDoublePage)
      {
        ribbonviewmodel.RibbonView.ChkDoublePage.IsChecked = isDoublePage;
        PDFViewerCommands.DoublePageCommand.Execute();
      }
      if (ribbonviewmodel.RibbonView.ChkCoverAnother.IsChecked != isCoverAnother)
      {
        ribbonviewmodel.RibbonView.ChkCoverAnother.IsChecked = isCoverAnother;
        PDFViewerCommands.CoverAnotherCommand.Execute("false");
      }
      if (ribbonviewmodel.RibbonView.ChkRightView.IsChecked != isRightView)
      {
        ribbonviewmodel.RibbonView.ChkRightView.IsChecked = isRightView;
        PDFViewerCommands.RightViewCommand.Execute("false");
      }
    }
    #endregion
  }
}
