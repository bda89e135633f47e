/*
 * Runs caller-supplied work on a BackgroundWorker while a modal window shows a message, and closes
 * with a status that depends on how the work ended. Callers subscribe to DoWork, and optionally
 * ProgressChanged, then call ShowDialog(title, message, arg). BaseDialog_Loaded attaches the
 * DoWork handlers and starts the worker with that argument. On completion, the error, cancellation
 * or bool result is mapped to Result, whose setter also sets DialogResult and so closes the
 * window. Closing is refused while the worker is busy.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ProcessingDialog.xaml の相互作用ロジック
    /// 処理中であることを示しながら、登録された処理をバックグラウンドで実行するダイアログ
    /// </summary>
    public partial class ProcessingDialog : BaseDialog
    {
        #region 定義

        /// <summary>
        /// バックグラウンド処理
        /// </summary>
        protected BackgroundWorker worker = new BackgroundWorker();

        /// <summary>
        /// 終了状態
        /// </summary>
        protected DialogResult processingResult = System.Windows.Forms.DialogResult.OK;

        /// <summary>
        /// 処理引数
        /// </summary>
        protected object arguments;

        #endregion

        #region プロパティー

        /// <summary>
        /// 終了状態: OK は処理が true を返したとき、Abort は例外、Cancel は取消、Ignore はそれ以外
        /// </summary>
        public DialogResult Result
        {
            get { return this.processingResult; }
            protected set
            {
                this.processingResult = value;
                // Setting WPF DialogResult closes a modally shown window, so assigning Result ends
                // the dialog; only OK maps to true, so Abort, Cancel and Ignore all make
                // ShowDialog return false.
                this.DialogResult = (value == System.Windows.Forms.DialogResult.OK);
            }
        }

        /// <summary>
        /// バックグラウンド処理で発生した例外
        /// </summary>
        public object ResultArgument { get; protected set; }

        #endregion

        #region イベント

        /// <summary>
        /// バックグラウンド処理を外部から登録してもらうイベント
        /// </summary>
        public event DoWorkEventHandler DoWork;

        /// <summary>
        /// バックグラウンド処理からの状態報告 (ReportProgress) を UI スレッドで受け取るイベント
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        #endregion

        #region コンストラクタ

        public ProcessingDialog()
        {
            InitializeComponent();

            // With these flags off, ReportProgress and CancelAsync called from the work would
            // throw InvalidOperationException.
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            // The worker raises progress on the context that started it, the UI thread in Loaded,
            // and it is forwarded only when this dialog's event has subscribers.
            this.worker.ProgressChanged += (sender, e) =>
            {
                if (this.ProgressChanged != null)
                {
                    this.ProgressChanged(sender, e);
                }
            };
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ダイアログを表示し、処理が終わるまで待つ
        /// </summary>
        /// <param name="title">ダイアログのタイトル</param>
        /// <param name="message">処理中メッセージ</param>
        /// <param name="arg">処理に渡す引数 (DoWorkEventArgs.Argument)</param>
        /// <returns>処理が true を返したとき true</returns>
        public bool ShowDialog(string title, string message, object arg)
        {
            this.Title = title;
            this.txtMessage.Text = message;
            this.arguments = arg;
            // Blocks until the window closes after the work completes; the result is true only
            // when Result was set to OK.
            return base.ShowDialog();
        }

        /// <summary>
        /// バックグラウンド処理の完了
        /// </summary>
        protected virtual void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first because reading e.Result after the work throws would rethrow;
            // the exception is kept in ResultArgument for the caller.
            if (e.Error != null)
            {
                this.ResultArgument = e.Error;
                this.Result = System.Windows.Forms.DialogResult.Abort;
            }
            else if (e.Cancelled)
            {
                // Cancelled is true when the work set DoWorkEventArgs.Cancel.
                this.Result = System.Windows.Forms.DialogResult.Cancel;
            }
            else if ((e.Result is bool) && (bool)e.Result)
            {
                this.Result = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                // For example, work that sets e.Result to false, null or a string, or leaves it
                // unset, ends here as Ignore.
                this.Result = System.Windows.Forms.DialogResult.Ignore;
            }
        }

        /// <summary>
        /// 表示されたらバックグラウンド処理を開始
        /// </summary>
        protected new void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps the same handlers from being attached twice if Loaded
            // runs again. Subscribers are combined at this moment, so handlers added later do not
            // run. With no subscriber, the worker completes with a null result, which ends as
            // Ignore.
            this.worker.DoWork -= this.DoWork;
            this.worker.DoWork += this.DoWork;
            // The argument reaches the work as DoWorkEventArgs.Argument; RunWorkerAsync throws if
            // the worker is already busy.
            this.worker.RunWorkerAsync(this.arguments);
        }

        /// <summary>
        /// 処理中は閉じない
        /// </summary>
        protected virtual void BaseDialog_Closing(object sender, CancelEventArgs e)
        {
            // Keeps the user from closing the window while work runs, so the dialog cannot end
            // before a Result is set.
            if (this.worker.IsBusy)
            {
                e.Cancel = true;
            }
        }

        #endregion
    }
}
