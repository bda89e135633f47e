/*
PDF管理ダイアログのビューモデル（C#版）
*/
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
  /// <summary>
  /// PDF管理ダイアログのビューモデルクラス
  /// </summary>
  public class PdfManageDialogViewModel : DialogViewModelBase
  {
    /// <summary>
    /// PDFファイル格納フォルダに入れる拡張子を取得
    /// </summary>
    private string[] extensions = Properties.Resources.PDFViewerHistoryExtensions.Split(Convert.ToChar(";"));

    /// <summary>
    /// リストビューコントロールフィールド
    /// </summary>
    protected ListView listViewControl;

    /// <summary>
    /// 選択PDFクラスへの参照フィールド
    /// </summary>
    protected PdfElement selectedPdf = null;

    /// <summary>
    /// リフレッシュボタンに割り当てるコマンド
    /// </summary>
    protected BaseCommand refleshCommand;

    /// <summary>
    /// PDF選択ボタンに割り当てるコマンド
    /// </summary>
    protected BaseCommand selectPdfCommand;

    /// <summary>
    /// PDF削除ボタンに割り当てるコマンド
    /// </summary>
    protected BaseCommand removePdfCommand;

    /// <summary>
    /// 起動直後にダイアログを表示するか？フィールド
    /// </summary>
    private bool isInitDisp = Properties.Settings.Default.PdfManageDialogIsInitDialogOpen;

    /// <summary>
    /// 起動直後にファイルを開くか？フィールド
    /// </summary>
    private bool isInitOpenfile = Properties.Settings.Default.PdfManageDialogIsInitOpenfile;

    /// <summary>
    /// PDF一時ファイル格納フォルダ内のPDFファイル
    /// </summary>
    protected ObservableCollection<PdfElement> pdfCollection = new ObservableCollection<PdfElement>();

    /// <summary>
    /// "コンストラクタ"
    /// </summary>
    public PdfManageDialogViewModel()
    {
      // Registers this instance in WindowStateManager so other parts of the program can reach the
      // dialog's view model.
      WindowStateManager.PdfManageDialogViewModel = this;

      // Fills Items during construction. OnRefleshList reads
      // WindowStateManager.ProjectViewModel.SelectedItem. If that fails, the exception is
      // swallowed and the list stays empty.
      this.RefleshListCommand.Execute(null);
    }

    /// <summary>
    /// リストビューコントロールプロパティ
    /// </summary>
    public ListView ListViewControl
    {
      get { return this.listViewControl; }
      set { this.listViewControl = value; }
    }

    /// <summary>
    /// リストボックスのソース
    /// </summary>
    public ObservableCollection<PdfElement> Items
    {
      get { return this.pdfCollection; }
    }

    /// <summary>
    /// 選択PDFクラスへの参照プロパティ
    /// </summary>
    public PdfElement SelectedPdf
    {
      get { return this.selectedPdf; }
      set
      {
        this.selectedPdf = value;
        this.OnPropertyChanged("selectedPdf");
      }
    }

    /// <summary>
    /// 起動直後にダイアログを表示するか？プロパティ
    /// </summary>
    public bool IsInitDisp
    {
      get { return this.isInitDisp; }
      set
      {
        this.isInitDisp = value;
        // The two startup options exclude each other. For example, setting IsInitDisp to true
        // calls the IsInitOpenfile setter with false. That inner setter does not recurse, because
        // its value is false, and it notifies "IsInitDisp"; the outer setter then notifies
        // "IsInitOpenfile".
        if (value == true) { this.IsInitOpenfile = false; }
        this.OnPropertyChanged("IsInitOpenfile");
      }
    }

    /// <summary>
    /// 起動直後にファイルを開くか？プロパティ
    /// </summary>
    public bool IsInitOpenfile
    {
      get { return this.isInitOpenfile; }
      set
      {
        this.isInitOpenfile = value;
        if (value == true) { this.IsInitDisp = false; }
        this.OnPropertyChanged("IsInitDisp");
      }
    }


    /// <summary>
    /// PDF選択ボタンに割り当てたコマンドのプロパティ
    /// </summary>
    public BaseCommand SelectPdfCommand
    {
      get
      {
        if (this.selectPdfCommand == null)
        {
          this.selectPdfCommand = new BaseCommand(new SimpleAction(this.OnSelectPdfCommand), this.CanSelectPdfCommand);
        }

        return this.selectPdfCommand;
      }
    }

    /// <summary>
    /// リフレッシュボタンに割り当てたコマンドのプロパティ
    /// </summary>
    public BaseCommand RefleshListCommand
    {
      get
      {
        if (this.refleshCommand == null)
        {
          // No can-execute predicate is passed, unlike the select and remove commands.
          this.refleshCommand = new BaseCommand(new SimpleAction(this.OnRefleshList), null);
        }

        return this.refleshCommand;
      }
    }

    /// <summary>
    /// PDF削除ボタンに割り当てたコマンドのプロパティ
    /// </summary>
    public BaseCommand RemovePdfCommand
    {
      get
      {
        if (this.removePdfCommand == null)
        {
          this.removePdfCommand = new BaseCommand(new SimpleAction(this.OnRemovePdfCommand), this.CanRemovePdfCommand);
        }

        return this.removePdfCommand;
      }
    }

    /// <summary>
    /// CloseDialog メソッド
    /// </summary>
    public void CloseDialog()
    {
      //  ダイアログ表示設定記憶
      this.SaveDefaultSetting();

      // ダイアログを閉じる
      if (WindowStateManager.PdfManageDialog != null)
      {
          // 開くのダイアログを先に閉じることなるエラーが発生することがあるので、その対策
          WindowStateManager.OpenNewPDFDialog.Close();

          // Runs only while the dialog is registered. Window_Closed in the code-behind resets that
          // registration to null.
          WindowStateManager.PdfManageDialog.Close();
      }
    }

    /// <summary>
    /// PDFファイル一覧取得
    /// </summary>
    protected virtual void OnRefleshList()
    {
      System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

      stopwatch.Start();

      // If any step fails, for example the folder is missing, the bare catch swallows it. Items
      // then keeps whatever was added before the failure.
      try
      {
        // リスト表示をクリア
        this.Items.Clear();

        // PDF格納フォルダ 内容を検索
        DirectoryInfo directoryInfo = new DirectoryInfo(CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
        // Takes every file directly inside the PDF folder, with no subfolders. The extension
        // filter is applied in the loop below.
        FileInfo[] files = directoryInfo.GetFiles("*.*", SearchOption.TopDirectoryOnly);

        // Sorts with the most recently accessed file first, so Items is shown newest first.
        Array.Sort(files, CompareLastAccessTime);

        string lastAccessTime = string.Empty;
        string createTime = string.Empty;

        // PDFだけを展開
        foreach (FileInfo file in files)
        {
          // Array.IndexOf uses ordinal, case-sensitive string equality. The extension, including
          // its dot, must match an entry from PDFViewerHistoryExtensions exactly.
          if (Array.IndexOf(extensions, file.Extension) > -1)  // リストのどれかと一致したら-1より大きい値を返す
          {
            // Both times are turned into strings here using the current culture's default format.
            // PdfElement keeps only these strings.
            lastAccessTime = file.LastAccessTime.ToString();
            createTime = file.CreationTime.ToString();

            this.Items.Add(new PdfElement(file.Name, lastAccessTime, createTime));
          }
        }

        // A selection is supplied only when none exists, picking the most recently accessed file.
        // It is assigned to the field directly, so no change notification is raised. An earlier
        // selection is kept as the old PdfElement object, which is not among the rebuilt Items.
        if (this.selectedPdf == null && this.Items.Count > 0)
        {
          this.selectedPdf = this.Items[0];
        }

      }
      catch
      {

      }
      finally
      {
        stopwatch.Stop();
      }
    }

    /// <summary>
    /// PDF選択ボタンに割り当てたコマンドのメソッド
    /// </summary>
    protected virtual bool CanSelectPdfCommand(object parameter)
    {
      // Selection is allowed only when a PdfElement is selected and it has a non-empty file name.
      if (selectedPdf == null)
      {
        return false;
      }

      if (string.IsNullOrEmpty(this.selectedPdf.PdfName))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// PDF選択ボタンに割り当てたコマンド発行時のメソッド
    /// </summary>
    protected virtual void OnSelectPdfCommand()
    {
      try
      {
        // The file name alone is passed. The display settings are saved only after the open
        // command returns without throwing.
        PDFViewerCommands.OpenPdfCommand.ExecuteWithCan(this.selectedPdf.PdfName);

        //  ダイアログ表示設定記憶
        this.SaveDefaultSetting();

        try
        {
          // Wrapped separately so that a failure here is ignored. It is not reported as a PDF open
          // error by the outer catch.
          this.DialogResult = true;
        }
        catch { }
      }
      catch (Exception ex)
      {
        // Any exception from opening is logged, then shown to the user as a generic open-failure
        // message.
        CommonFunctions.WriteLog(ex);

        MessageManager.Error(Properties.Resources.MessageErrorPdfOpen);
      }
    }

    /// <summary>
    /// PDF削除ボタンに割り当てたコマンドのメソッド
    /// </summary>
    protected virtual bool CanRemovePdfCommand(object parameter)
    {
      if (selectedPdf == null)
      {
        return false;
      }

      // PDF名無しは不許可
      if (string.IsNullOrEmpty(this.selectedPdf.PdfName))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// PDF削除ボタンに割り当てたコマンド発行時のメソッド
    /// </summary>
    protected virtual void OnRemovePdfCommand()
    {
      // Read before the try block. The comparison below reads its PdfManager's current file path.
      PdfViewerViewModel viewModel = WindowStateManager.PdfViewerViewModel;

      try
      {
        // 警告メッセージ
        if (MessageManager.QuestionOKCancel(Properties.Resources.PdfViewerQuestionMessageHistoryRemove) == System.Windows.MessageBoxResult.Cancel)
        {
          // Cancel leaves the file and the list untouched.
          return;
        }

        // 現在開いているファイルが削除ファイルならばPDFを閉じる
        if (this.selectedPdf.PdfName.Equals(Path.GetFileName(viewModel.PdfManager.PdfFilePath)))
        {
          // Only file names are compared, so the currently open PDF is finished before its file is
          // removed and the list is refreshed.
          PDFViewerCommands.FinishPdfEditCommand.ExecuteWithCan(null);
        }

        // PDFを削除
        PDFViewerCommands.RemovePdfCommand.ExecuteWithCan(this.selectedPdf.PdfName);

        // リスト再取得
        this.RefleshListCommand.Execute(null);
      }
      catch (Exception ex)
      {
        CommonFunctions.WriteLog(ex);

        // Removal failures show the same resource message used for open failures.
        MessageManager.Error(Properties.Resources.MessageErrorPdfOpen);
      }
    }

    #region PdfElementクラス

    /// <summary>
    /// PDFエレメントクラス
    /// </summary>
    public class PdfElement
    {
      /// <summary>
      /// "コンストラクタ"
      /// </summary>
      public PdfElement(string pdfName, string accessTime, string createTime)
      {
        this.PdfName = pdfName;
        this.AccessTime = accessTime;
        this.CreateTime = createTime;
      }

      /// <summary>
      /// PDFファイル名プロパティ
      /// </summary>
      public string PdfName { get; set; }

      /// <summary>
      /// PDFファイルアクセス日時プロパティ
      /// </summary>
      public string AccessTime { get; set; }

      /// <summary>
      /// PDFファイル作成日プロパティ
      /// </summary>
      public string CreateTime { get; set; }
    }

    #endregion

    #region 内部処理

    /// <summary>
    /// 最終アクセス日時の新しい順に並べるための比較
    /// </summary>
    private static int CompareLastAccessTime(FileInfo fileX, FileInfo fileY)
    {
      // The arguments are passed as (Y, X), which reverses the order. For example, if X was last
      // accessed Monday and Y Tuesday, the result is positive, so Y sorts before X.
      return DateTime.Compare(fileY.LastAccessTime, fileX.LastAccessTime);
    }

    /// <summary>
    /// デフォルト設定を格納
    /// </summary>
    private void SaveDefaultSetting()
    {
      // ダイアログ表示設定記憶
      Properties.Settings.Default.PdfManageDialogIsInitDialogOpen = this.IsInitDisp;
      // Called from CloseDialog and OnSelectPdfCommand. It copies the two mutually exclusive
      // startup flags into the settings.
      Properties.Settings.Default.PdfManageDialogIsInitOpenfile = this.IsInitOpenfile;
    }

    #endregion
  }
}
