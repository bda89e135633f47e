/*
 * Modal progress dialog that runs a caller-supplied DoWork handler on a BackgroundWorker once the
 * window has loaded. The caller must open it through the parameterised ShowDialog. That call sets
 * the title, message mode, bar range and worker argument. Progress reports update the message box
 * and bar on the UI thread. On completion, the outcome is mapped to a WinForms DialogResult.
 * Setting Result also sets the WPF DialogResult, which closes the window. While the worker is
 * busy, a close request is turned into a cancellation request, and the window stays open until the
 * worker finishes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commons;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ProgressDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressDialog : BaseDialog
    {
        #region 定義

        /// <summary>
        /// バックグラウンド処理
        /// </summary>
        protected BackgroundWorker worker = new BackgroundWorker();

        /// <summary>
        /// 終了状態
        /// </summary>
        protected DialogResult progressResult = System.Windows.Forms.DialogResult.OK;

        /// <summary>
        /// リスト状態
        /// </summary>
        protected bool isListMessage;

        /// <summary>
        /// 処理引数
        /// </summary>
        protected Object arguments;

        #endregion

        #region プロパティー

        /// <summary>
        /// 終了状態
        /// </summary>
        public DialogResult Result
        {
            get
            {
                return progressResult;
            }

            // Only OK yields DialogResult true, so ShowDialog returns true only on success.
            // Assigning DialogResult on a modally shown window closes it.
            protected set
            {
                progressResult = value;
                if (progressResult == System.Windows.Forms.DialogResult.OK)
                {
                    this.DialogResult = true;
                }
                else
                {
                    this.DialogResult = false;
                }
            }
        }

        /// <summary>
        /// バックグラウンド処理の結果
        /// </summary>
        public object ResultArgument
        {
            // When the work failed, this holds the worker's exception; otherwise it is not set.
            get;
            protected set;
        }

        #endregion

        #region イベント
        /// <summary>
        /// バックグラウンド処理を外部から登録してもらうイベント
        /// </summary>
        public event DoWorkEventHandler DoWork;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgressDialog()
        {
            InitializeComponent();

            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ダイアログの表示
        /// </summary>
        public new void ShowDialog()
        {
            throw new Exception("Illegal Operation.");
        }

        /// <summary>
        /// ダイアログの表示
        /// </summary>
        /// <param name="isListState">リスト状態フラグ</param>
        /// <param name="title">プログレスダイアログのタイトル</param>
        /// <param name="startState">プログレス処理開始時の状態文字列</param>
        /// <param name="maxValue">プログレスバーの最大値</param>
        /// <param name="arg">プログレスに渡す引数</param>
        /// <returns>true/false</returns>
        public Boolean ShowDialog(bool isListState, string title,
                                string startState, int maxValue, Object arg)
        {
            this.Title = title;

            isListMessage = isListState;

            // List mode makes the dialog 120 taller and shows a scrollbar for the growing log.
            // Single-message mode centres one line and hides the scrollbar.
            if (isListMessage)
            {
                this.Height += 120;
                this.txtMessage.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                this.txtMessage.VerticalAlignment = VerticalAlignment.Center;
                this.txtMessage.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

            txtMessage.Text = startState + Environment.NewLine;

            progBar.Minimum = 0;
            // maxValue is the bar's upper bound, not 100. Reported values are therefore absolute
            // counts: with maxValue 200, a report of 50 fills a quarter of the bar.
            progBar.Maximum = (double)maxValue;
            progBar.Value = 0;

            // The argument is stored rather than passed on now, because the worker only starts in
            // the Loaded handler.
            arguments = arg;

            return base.ShowDialog();
        }

        /// <summary>
        /// バックグラウンド操作で状態報告を受信
        /// </summary>
        /// <param name="sender">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        protected virtual void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // メッセージダイアログ
            if ((e.UserState != null) && (e.UserState is string))
            {
                // In list mode, each string report is appended and the box scrolls to the newest
                // line. Otherwise the text is replaced only when it differs, which avoids needless
                // redraws.
                if (isListMessage)
                {
                    txtMessage.Text += e.UserState.ToString() + Environment.NewLine;
                    txtMessage.ScrollToEnd();
                }
                else
                {
                    if (!this.txtMessage.Text.Equals(e.UserState.ToString()))
                    {
                        txtMessage.Text = e.UserState.ToString();
                    }
                }
            }

            int newValue = e.ProgressPercentage;

            // ProgressPercentage is compared after truncating the bar's current value. Equal
            // values skip the assignment.
            if ((int)progBar.Value != newValue)
            {
                progBar.Value = (double)newValue;
            }
        }

        /// <summary>
        /// バックグラウンド操作が完了 
        /// </summary>
        /// <param name="sender">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        protected virtual void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Outcomes are checked in priority order. An exception gives Abort, with the exception
            // kept in ResultArgument. Cancellation gives Cancel. A null or false result gives
            // Ignore. Only a true result gives OK.
            if (e.Error != null)
            {
                Result = System.Windows.Forms.DialogResult.Abort;
                ResultArgument = e.Error;
            }
            else if (e.Cancelled)
            {
                Result = System.Windows.Forms.DialogResult.Cancel;
            }
            else if ((e.Result == null) || (!(bool)(e.Result)))
            {
                Result = System.Windows.Forms.DialogResult.Ignore;
            }
            else
            {
                Result = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// 指定しているイベントが発議されたとき
        /// </summary>
        /// <param name="sender">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        protected void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            //バックグラウンド操作を開始

            worker.DoWork -= DoWork;
            // The handler is removed first so that a repeated Loaded event does not subscribe
            // DoWork twice.
            worker.DoWork += DoWork;
            // The worker is started from the UI thread, so its ProgressChanged and
            // RunWorkerCompleted events come back on that thread.
            worker.RunWorkerAsync(arguments);
        }

        /// <summary>
        /// ダイアログを閉じる操作が発生すると発生
        /// </summary>
        /// <param name="sender">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        protected virtual void BaseDialog_Closing(object sender, CancelEventArgs e)
        {
            // The first close request while the worker runs disables the cancel button and asks
            // the worker to stop. The request takes effect only if the DoWork handler checks
            // CancellationPending.
            if (!worker.CancellationPending && worker.IsBusy)
            {
                //ダイアログの閉じるｰﾎﾞﾀﾝを使用不可に
                btnCancel.IsEnabled = false;

                //キャンセル操作を開始
                worker.CancelAsync();
            }

            //処理が終わっていない場合は、とりあえずダイアログを閉じる操作をキャンセル
            if (worker.IsBusy)
            {
                // The window stays open until the worker completes. Completion then sets Result,
                // which closes it.
                e.Cancel = true;
            }
        }

        #endregion
    }
}
