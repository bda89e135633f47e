/*
 * Backs the reading-order dialog and registers each instance in WindowStateManager. The window
 * hands itself in through OrderDialog when it loads, and CloseDialog needs that reference.
 * StartOrderEnabled drives the start button and is reset to true by CanccelSetting, which also
 * switches the PDF manager out of order-select mode, re-enables the thumbnail view and clears the
 * temporary order list. IsOrder is a flag kept in Settings.Default. The nested OrderSettingInfo
 * bundles one area with its selection flag, reading order, preview number and linked object ID.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System.Windows;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// マニュアルモード[読み順設定ダイアログ]画面用のViewModel
    /// </summary>
    public class OrderSettingDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 設定情報保存用のクラス
        /// </summary>
        public class OrderSettingInfo
        {
            /// <summary>
            /// デフォルト コンストラクタ
            /// </summary>
            public OrderSettingInfo()
            {
                // Unset numbers start at -1, and the object ID starts as an empty string rather
                // than null.
                this.SelectArea = null;
                this.IsSelect = false;
                this.OrderSettingNumber = -1;
                this.PreviewSettingNumber = -1;
                this.ObjectID = string.Empty;
            }

            /// <summary>
            /// 引数付コンストラクタ
            /// </summary>
            public OrderSettingInfo(PdfEditInfo sa, bool isSelect, int orderSettingNumber, int previewSettingNumber, string objID)
            {
                // Arguments are stored as given, without checks; SelectArea refers to the same
                // PdfEditInfo object the caller passed.
                this.SelectArea = sa;
                this.IsSelect = isSelect;
                this.OrderSettingNumber = orderSettingNumber;
                this.PreviewSettingNumber = previewSettingNumber;
                this.ObjectID = objID;
            }

            /// <summary>
            /// 選択枠
            /// </summary>
            public PdfEditInfo SelectArea
            {
                get;
                set;
            }

            /// <summary>
            /// SelectAreaを選択状態にするか
            /// </summary>
            public bool IsSelect
            {
                get;
                set;
            }

            /// <summary>
            /// 読み上げ用の読み順
            /// </summary>
            public int OrderSettingNumber
            {
                get;
                set;
            }

            /// <summary>
            /// 情報編集パレットの上の方の番号
            /// </summary>
            public int PreviewSettingNumber
            {
                get;
                set;
            }

            /// <summary>
            /// 関連付オブジェクトのデータID(SelectAreaが画像の時にのみ適用される)
            /// </summary>
            public string ObjectID
            {
                get;
                set;
            }
        }

        #region 変数


        // OrderSetDialogの基底クラス
        private OrderSettingDialog orderDialog;


        // 判定用のボタンの情報
        private bool startOrderEnabled = true;


        #endregion

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OrderSettingDialogViewModel()
        {
            // A later instance replaces an earlier one in WindowStateManager, and
            // OrderSettingDialog binds to whichever instance is registered when it is constructed.
            WindowStateManager.OrderSettingDialogViewModel = this;
        }
        #endregion

        #region プロパティ

        public OrderSettingDialog OrderDialog
        {
            get
            {
                return this.orderDialog;
            }

            set
            {
                this.orderDialog = value;
            }
        }

        public bool IsOrder
        {
            get
            {
                // Read and written directly in Settings.Default, and the setter raises no
                // PropertyChanged.
                return Settings.Default.PDFViewerFrameStartOrder;
            }

            set
            {
                Settings.Default.PDFViewerFrameStartOrder = value;
            }
        }

        public bool StartOrderEnabled
        {
            get { return this.startOrderEnabled; }
            set
            {
                // Notifies so the bound start button's enabled state follows; CanccelSetting sets
                // it back to true.
                this.startOrderEnabled = value;
                this.OnPropertyChanged("StartOrderEnabled");
            }
        }

        #endregion

        #region メソッド

        public void CloseDialog()
        {
            // orderDialog is assigned by the window's Loaded handler, so this may only be called
            // after the dialog has loaded. Close raises the window's Closing event, which in turn
            // runs CanccelSetting.
            this.orderDialog.Close();
        }

        /// <summary>
        /// ダイアログを閉じた時の処理まとめ
        /// テキスト枠の読み順設定モードOFF
        /// </summary>
        public void CanccelSetting()
        {
            // 読み順設定開始ボタンを有効にする
            this.StartOrderEnabled = true;

            // ビューモデルクラスを定義する
            PdfViewerViewModel pdfViewm = WindowStateManager.PdfViewerViewModel;

            // PdfManager に読み順設定モードOFFをセット
            pdfViewm.PdfManager.IsOrderSelectMode = false;

            // サムネイル表示を有効に戻す
            WindowStateManager.ThumbnailWindowViewModel.ThumbView.IsEnabled = true;

            // ListViewのリストを元に戻す（画面のみ戻す。リストは保存されたまま）
            pdfViewm.PdfManager.ClearTempOrderList();
        }
        #endregion
    }
}
