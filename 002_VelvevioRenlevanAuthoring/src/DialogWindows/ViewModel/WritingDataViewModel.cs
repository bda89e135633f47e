/*
 * Drives the disc writing dialog. It finds the last built book in the export folder, detects the
 * drives, checks the inserted media and burns the book image on a background worker behind a
 * progress dialog. The file extension sets the data type and the selected drive index sets the
 * device; both setters recompute IsStartEnable, so start is enabled only with a known type and a
 * drive index of zero or more. OnStart runs the media checks, wires up the progress callback and
 * the cancel button, then maps the worker's final state to a message. writeStateIndex is shared by
 * the worker, the cancel handler and OnStart, and writeWorker must be set by Writing_DoWork before
 * UpdateWriting runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// CD-R書き込みダイアログ用ビューモデルクラスです。
    /// </summary>
    public class WritingDataViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Writing Data Type
        /// </summary>
        public enum WriteDataType
        {
            /// <summary>
            /// Unknown Type
            /// </summary>
            UnknownType = 0,
            /// <summary>
            /// DAISY2 CD image
            /// </summary>
            Daisy2 = 1,
            /// <summary>
            /// DAISY3 CD image
            /// </summary>
            Daisy3 = 2,
            /// <summary>
            /// EPUB3 CD image
            /// </summary>
            Epub = 3
        }

        /// <summary>
        /// Writing Work state
        /// </summary>
        public enum WriteState
        {
            /// <summary>
            /// 一時作業状態
            /// </summary>
            None = 0,
            /// <summary>
            /// メディアイメージ生成開始
            /// </summary>
            CreateImage = 1,
            /// <summary>
            /// メディアイメージ書き込み開始
            /// </summary>
            Writing = 2,
            /// <summary>
            /// メディアイメージ書き込み完了
            /// </summary>
            WriteOK = 3,
            /// <summary>
            /// メディアイメージ生成処理エラー
            /// </summary>
            WriteNG = 4,
            /// <summary>
            /// メディアイメージサイズ異常
            /// </summary>
            WriteImageNG = 5,
            /// <summary>
            /// メディアイメージ書き込みキャンセル
            /// </summary>
            WriteCancel = 6
        }

        /// <summary>
        /// [c:]ドライブコンボボックスの表示アイテム
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboboxItemUseDriveCollection = null;

        /// <summary>
        /// [Write velocity]コンボボックスの表示アイテム
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboboxItemWriteSpeedCollection = null;

        /// <summary>
        /// 使用装置番号
        /// </summary>
        protected int deviceNum = 0;

        /// <summary>
        /// [c:]ドライブコンボボックス選択インデックス
        /// </summary>
        protected int useDriveIndex = -1;

        /// <summary>
        /// [Write velocity]コンボボックス選択インデックス
        /// </summary>
        protected int writeSpeedIndex = 0;

        /// <summary>
        /// Writingコマンド
        /// </summary>
        protected BaseCommand startCommand = null;

        /// <summary>
        /// Write Data file path
        /// </summary>
        protected string writeFilePath;

        /// <summary>
        /// CDR management object
        /// </summary>
        private CDWriteIMAPI2 imapi2 = null;

        /// <summary>
        /// Write Data Type
        /// </summary>
        private int writeDataType = (int)WriteDataType.UnknownType;

        /// <summary>
        /// Writin Data Execution buttun
        /// </summary>
        private bool isStartEnable = false;

        /// <summary>
        /// Background processing(for discription of writing process)
        /// </summary>
        private BackgroundWorker writeWorker;

        /// <summary>
        /// Writing State
        /// </summary>
        private int writeStateIndex = (int)WriteState.None;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public WritingDataViewModel()
        {
            // 書き込みインスタンス作成
            imapi2 = new CDWriteIMAPI2();
            // 書き込みファイル名取得
            WriteFilePath = GetLastBuildBookFilePath();
        }

        public string WriteFileFilter
        {
            get { return Resources.FileDialogFilterWriteDaisy; }
        }

        /// <summary>
        /// The same export path that GetLastBuildBookFilePath searches for the initial file.
        /// </summary>
        public string WritingDirectory
        {
            get { return Settings.Default.UserBuildBookExportPath; }
        }

        /// <summary>
        /// [c:]ドライブコンボボックス選択インデックスを設定、または取得します。
        /// </summary>
        public int UseDriveIndex
        {
            get { return this.useDriveIndex; }
            set
            {
                this.useDriveIndex = value;
                this.OnPropertyChanged("UseDriveIndex");
                // The device is selected before the enable check, including for -1, which
                // UpdateDevice sets while the list is rebuilt.
                imapi2.SelectDevice(this.useDriveIndex);
                // This mirrors the check in the WriteFilePath setter, so start ends up enabled
                // only when both a drive and a known data type are present, whichever of the two
                // is set last.
                if (this.useDriveIndex >= 0)
                {
                    if (writeDataType > (int)WriteDataType.UnknownType)
                    {
                        IsStartEnable = true;
                    }
                    else
                    {
                        IsStartEnable = false;
                    }
                }
                else
                {
                    IsStartEnable = false;
                }
            }
        }

        /// <summary>
        /// [Write velocity]コンボボックス選択インデックスを設定、または取得します。
        /// </summary>
        public int WriteSpeedIndex
        {
            get { return this.writeSpeedIndex; }
            set
            {
                this.writeSpeedIndex = value;
                this.OnPropertyChanged("WriteSpeedIndex");
            }
        }

        /// <summary>
        /// [c:]ドライブコンボボックスの表示アイテムを取得、または設定します。
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboBoxItemUseDrive
        {
            get
            {
                // Built on first read. The drive list is searched without forcing detection and
                // the first item is selected, which in turn selects that device and updates
                // IsStartEnable.
                if (this.comboboxItemUseDriveCollection == null)
                {
                    // ボリュームリストを取得
                    SearchComboBoxItemUseDrive(false);
                    if (this.comboboxItemUseDriveCollection.Count > 0)
                    {
                        this.UseDriveIndex = this.comboboxItemUseDriveCollection[0].Value;
                    }
                }
                return this.comboboxItemUseDriveCollection;
            }
            set
            {
                // The assigned value is ignored; the setter only raises the notification so
                // bindings re-read the field that UpdateDevice has already replaced.
                this.OnPropertyChanged("ComboBoxItemUseDrive");
            }
        }

        /// <summary>
        /// 書き込みデータのパス名を設定または取得します
        /// </summary>
        public string WriteFilePath
        {
            get { return this.writeFilePath; }
            set
            {
                writeFilePath = value;
                OnPropertyChanged("WriteFilePath");
                // A null or empty path, which GetLastBuildBookFilePath can return, disables start
                // and leaves writeDataType unchanged.
                if ((writeFilePath != null) && (writeFilePath.Length > 0))
                {
                    // 拡張子取得
                    string ext = Path.GetExtension(writeFilePath).ToLower();
                    if (ext.Equals(".epub"))
                    {
                        writeDataType = (int)WriteDataType.Epub;
                    }
                    else if (ext.Equals(".opf"))
                    {
                        writeDataType = (int)WriteDataType.Daisy3;
                    }
                    else if (ext.Equals(".html"))
                    {
                        writeDataType = (int)WriteDataType.Daisy2;
                    }
                    else
                    {
                        writeDataType = (int)WriteDataType.UnknownType;
                    }
                    if (writeDataType > (int)WriteDataType.UnknownType)
                    {
                        if (this.useDriveIndex >= 0)
                        {
                            IsStartEnable = true;
                        }
                        else
                        {
                            IsStartEnable = false;
                        }
                    }
                    else
                    {
                        IsStartEnable = false;
                    }
                }
                else
                {
                    IsStartEnable = false;
                }
            }
        }

        /// <summary>
        /// Write Execution buttun
        /// </summary>
        public bool IsStartEnable
        {
            get { return this.isStartEnable; }
            set
            {
                this.isStartEnable = value;
                this.OnPropertyChanged("IsStartEnable");
            }
        }
        /// <summary>
        /// Writingコマンドを取得します。
        /// </summary>
        public BaseCommand StartCommand
        {
            get
            {
                if (startCommand == null)
                {
                    startCommand = new BaseCommand(OnStart, CanStart);
                }
                return startCommand;
            }
        }

        /// <summary>
        /// CDメディアの種類チェック処理
        /// </summary>
        /// <returns></returns>
        public bool CheckMediaInDevice()
        {
            // Cドライブ挿入状態チェック
            // retCheckに入る値は以下の通り
            // 　CDデバイスなし = -1
            // 　Cドライブなし  = 0
            // 　Cドライブあり  = 1
            int retCheck = imapi2.CheckInsertMedia();
            // Besides the codes listed above, 2 is handled below as media that needs CD-RW
            // support. 1 and any other value go straight to the blank check.
            if (retCheck == -1)
            {
                #region CDデバイスなし
                MessageManager.Error(Properties.Resources.MessageErrorNoCD);
                return false;

                #endregion
            }
            else if (retCheck == 0)
            {
                #region メディア挿入なし
                MessageManager.Error(Properties.Resources.MessageErrorUnsupportedDisc);
                return false;

                #endregion
            }
            else if (retCheck == 2)
            {
                // CD-RW Support Check
                if (imapi2.CheckSupportCDRW() == false)
                {
                    MessageManager.Error(Properties.Resources.MessageErrorUnsupportedDisc);
                    return false;
                }
            }

            // BlankMedia Check
            if (imapi2.IsBlankMedia() == false)
            {
                // Every accepted media type must still be blank, so a disc that already holds data
                // is rejected here.
                MessageManager.Error(Properties.Resources.MessageErrorNotBlank);
                return false;
            }

            return true;
        }

        /// <summary>
        /// CD-Rライタ更新処理
        /// </summary>
        public void UpdateDevice()
        {
            // Reset first so start is disabled and no earlier drive stays selected while detection
            // reruns.
            this.UseDriveIndex = -1;

            // ボリュームリストを取得
            SearchComboBoxItemUseDrive(true);
            // The setter ignores its value and only raises the change notification for the
            // collection rebuilt just above.
            this.ComboBoxItemUseDrive = comboboxItemUseDriveCollection;
            if (this.comboboxItemUseDriveCollection.Count > 0)
            {
                // Item values are device indexes, so this selects device 0 whenever at least one
                // drive was found.
                this.UseDriveIndex = this.comboboxItemUseDriveCollection[0].Value;
            }
        }

        /// <summary>
        /// 書き込みの進捗を通知します。
        /// </summary>
        public void UpdateWriting()
        {
            // Called through the callback handed to imapi2 during the burn. It reads
            // WritingProgress and relies on writeWorker, which Writing_DoWork sets before writing
            // starts.
            writeWorker.ReportProgress(imapi2.WritingProgress, Resources.MessageInformationWritingData);
        }

        /// <summary>
        /// Writingを行う処理のときに呼び出されます。
        /// </summary>
        /// <param name="parameter">メッセージパラメータです。</param>
        /// <returns>Writingを行う処理のときはtrue、それ以外の場合はfalse。</returns>
        protected virtual bool CanStart(object parameter)
        {
            // Creates the writer and detects devices on demand, so the command can be queried even
            // if the drive list was never read.
            if (imapi2 == null)
            {
                imapi2 = new CDWriteIMAPI2();
            }
            if (imapi2.Devices == null)
            {
                deviceNum = imapi2.PrepareDevice();
                imapi2.SelectDevice(this.useDriveIndex);
            }

            // deviceNum stays 0 until PrepareDevice reports devices, which keeps the command
            // disabled. IsStartEnable plays no part in this check.
            if (deviceNum == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writingを行う処理のときの処理を行います。
        /// </summary>
        protected virtual void OnStart()
        {
            try
            {
                // 書き込み状態リセット
                writeStateIndex = (int)WriteState.None;

                // Drive Insert State Check
                if (CheckMediaInDevice() == false)
                {
                    // A failed media check has already shown its own error message, so OnStart
                    // just stops.
                    return;
                }

                // 書き込みファーストスピード設定
                imapi2.SetMaxWriteSpeed();

                // コールバック定義
                Callback callback = new Callback(UpdateWriting);
                // Registered before the progress dialog opens, so UpdateWriting is in place when
                // the writer reports progress.
                imapi2.SetCallbackUpdateWriting(callback);

                // Create progress dialog with
                ProgressDialog diag = new ProgressDialog();
                // A new progress dialog is created for each start, so the handlers are attached to
                // that instance only.
                diag.DoWork += Writing_DoWork;
                diag.btnCancel.Click += BtnCancel_Click;

                // On a true return the completion message is shown and this dialog closes with
                // true. Any other return is sorted by diag.Result below.
                if (diag.ShowDialog(false, Resources.WritingDataDialogTitle, Resources.MessageInformationWritingData, 100, null))
                {
                    MessageManager.Information(Resources.MessageInformationWriteCompleted);
                    this.DialogResult = true;
                }
                else
                {
                    switch (diag.Result)
                    {
                        case System.Windows.Forms.DialogResult.Cancel:
                            break;

                        // Reads the state left by Writing_DoWork or the cancel button. Too little
                        // space and write failures get their own messages, a cancel shows nothing,
                        // and other states such as CreateImage end with no message.
                        case System.Windows.Forms.DialogResult.Ignore:

                            // 書き込み状態判断
                            if (writeStateIndex == (int)WriteState.WriteImageNG)
                            {
                                // メディアイメージファイルの容量不足
                                MessageManager.Error(Resources.MessageErrorCDSpace);
                            }
                            else if (writeStateIndex == (int)WriteState.WriteNG)
                            {
                                // 書き込み失敗
                                MessageManager.Error(Resources.MessageErrorCDWrite);
                            }
                            else if (writeStateIndex == (int)WriteState.WriteCancel)
                            {
                                // キャンセル
                            }
                            break;

                        // なんかエラー発生
                        default:
                            // Whatever is thrown here is absorbed by the empty catch below,
                            // including the NullReferenceException raised when ResultArgument is
                            // not an Exception. The dialog then stays open without a message.
                            throw diag.ResultArgument as Exception;
                    }
                }
            }
            catch
            { }
        }

        private void BtnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // CancelWrite is called only during the burn itself. Before that, setting the state is
            // enough, because Writing_DoWork checks for WriteCancel just before calling WriteData.
            if (writeStateIndex == (int)WriteState.Writing)
            {
                imapi2.CancelWrite();

            }
            // Set even during a burn. Writing_DoWork overwrites only Writing, so a burn stopped this
            // way shows no error.
            writeStateIndex = (int)WriteState.WriteCancel;

        }

        private void Writing_DoWork(object sender, DoWorkEventArgs args)
        {
            try
            {
                // Kept in a field so that UpdateWriting, called from the writer's callback, can
                // report progress through this worker.
                writeWorker = sender as BackgroundWorker;
                // 書き込み中表示
                writeWorker.ReportProgress(5, Resources.MessageInformationWritingData);

                // Set before image creation, so a cancel pressed now only records WriteCancel
                // instead of calling CancelWrite.
                writeStateIndex = (int)WriteState.CreateImage;
                // メディアイメージ作成(DiscInfo.xml)
                if (writeDataType == (int)WriteDataType.Epub)
                {
                    // EPUB passes only the file path. Both DAISY types pass the folder that
                    // contains the chosen file, together with a generated info file.
                    imapi2.CreateWriteImageDataOnlyFile(this.writeFilePath);
                }
                else if (writeDataType == (int)WriteDataType.Daisy3)
                {
                    // 書き込み元ディレクトリ取得
                    int idx = this.writeFilePath.LastIndexOf("\\");
                    // Example: for C:\out\Book1\book.opf, baseDir is C:\out\Book1 and the volume
                    // label is Book1. A path with no backslash makes Remove throw, and the catch
                    // turns that into Result false.
                    string baseDir = this.writeFilePath.Remove(idx);
                    // ボリュームラベル取得
                    int idx2 = baseDir.LastIndexOf("\\");
                    string volumeLabel = baseDir.Substring(idx2 + 1);
                    // DISC_INFO.xml作成
                    imapi2.CreateDistInfoFile(this.writeFilePath, volumeLabel);
                    imapi2.CreateWriteImageDataForDaisy3(imapi2.DistInfoPath, baseDir);
                }
                else if (writeDataType == (int)WriteDataType.Daisy2)
                {
                    // 書き込み元ディレクトリ取得
                    int idx = this.writeFilePath.LastIndexOf("\\");
                    string baseDir = this.writeFilePath.Remove(idx);
                    // ボリュームラベル取得
                    int idx2 = baseDir.LastIndexOf("\\");
                    // Same folder and label split as the DAISY 3 branch, applied to the ncc.html
                    // path.
                    string volumeLabel = baseDir.Substring(idx2 + 1);
                    // DISC_INFO.xml作成
                    imapi2.CreateDiscInfoFile(this.writeFilePath, volumeLabel);
                    imapi2.CreateWriteImageDataForDaisy2(imapi2.DiscInfoPath, baseDir);

                }

                // 書き込みデータサイズ確認
                if (imapi2.WriteImageBlocks == 0)
                {
                    // An empty image counts as a write failure and is reported as WriteNG.
                    args.Result = false;
                    writeStateIndex = (int)WriteState.WriteNG;
                    return;
                }

                // CD残容量確認
                if (imapi2.CheckFreeMediaBlocks(imapi2.WriteImageBlocks) != 0)
                {
                    // メディアに書き込むとあふれる
                    args.Result = false;
                    // A non-zero result from the free-space check means the image would not fit on
                    // the disc.
                    writeStateIndex = (int)WriteState.WriteImageNG;
                    return;
                }

                // Cancelボタンが押されている場合
                if (writeStateIndex == (int)WriteState.WriteCancel)
                {
                    // A cancel pressed during image creation ends the work here, before the burn.
                    // The state stays WriteCancel, so OnStart shows no error.
                    args.Result = false;
                    return;
                }

                // Switched to Writing right before the burn, so from here on the cancel button
                // calls CancelWrite.
                writeStateIndex = (int)WriteState.Writing;
                // 書き込み実行
                if (imapi2.WriteData() == false)
                {
                    // Only Writing is replaced, so a WriteCancel set by the Cancel button during the
                    // burn is kept.
                    if (writeStateIndex == (int)WriteState.Writing)
                    {
                        writeStateIndex = (int)WriteState.WriteNG;
                    }
                    args.Result = false;
                    return;
                }
                // Full progress is reported only after WriteData succeeds.
                writeWorker.ReportProgress(100, Resources.MessageInformationWritingData);
                args.Result = true;
            }
            catch
            {
                // Any exception only sets Result false. writeStateIndex keeps its last value,
                // which decides whether OnStart shows a message.
                args.Result = false;
            }
        }

        /// <summary>
        /// [c:]ドライブコンボボックス項目検索
        /// </summary>
        /// <param name="isUpdateFlag"></param>
        private void SearchComboBoxItemUseDrive(bool isUpdateFlag)
        {
            // CDR設定
            if (this.imapi2 == null)
            {
                imapi2 = new CDWriteIMAPI2();
            }
            // 記録装置検出 装置未検出の場合は、検出を行う
            if (isUpdateFlag == true)
            {
                // With isUpdateFlag true, detection always reruns; otherwise it runs only when no
                // device list exists yet.
                deviceNum = imapi2.PrepareDevice();
                imapi2.SelectDevice(this.useDriveIndex);
            }
            else
            {
                if (imapi2.Devices == null)
                {
                    deviceNum = imapi2.PrepareDevice();
                    imapi2.SelectDevice(this.useDriveIndex);
                }
            }

            // A new collection is built on every call, so bindings see it only after
            // ComboBoxItemUseDrive raises its notification.
            comboboxItemUseDriveCollection = new ObservableCollection<ComboBoxItem>();
            if (imapi2.Devices != null)
            {
                for (int index = 0; index < imapi2.Devices.Count; index++)
                {
                    DeviceInfo deInfo = (DeviceInfo)imapi2.Devices[index];
                    // Each item's value is its index in Devices, and both text arguments are the
                    // vendor and product IDs joined with no separator.
                    ComboBoxItem selectItem = new ComboBoxItem(index, deInfo.VenderId + deInfo.ProductId, deInfo.VenderId + deInfo.ProductId);
                    comboboxItemUseDriveCollection.Add(selectItem);
                }
            }
        }

        /// <summary>
        /// 直近の作成済み書籍のファイルパスを取得
        /// </summary>
        /// <returns></returns>
        private string GetLastBuildBookFilePath()
        {
            string fileName = string.Empty;
            string buildBookPath = Settings.Default.UserBuildBookExportPath;
            try
            {
                if (Directory.Exists(buildBookPath) == false)
                {
                    // A missing export folder gives null, as does any exception below. Either way
                    // the WriteFilePath setter leaves start disabled.
                    fileName = null;
                    return fileName;
                }

                if (buildBookPath.Length > 0)
                {
                    // Epub3か
                    string[] files = Directory.GetFiles(buildBookPath, "*.epub");
                    if (files.Length > 0)
                    {
                        fileName = files[0];
                        return fileName;
                    }
                    // Daisy3か
                    files = Directory.GetFiles(buildBookPath, "*.opf");
                    if (files.Length > 0)
                    {
                        fileName = files[0];
                        return fileName;
                    }
                    // Daisy2か
                    files = Directory.GetFiles(buildBookPath, "ncc.html");
                    if (files.Length > 0)
                    {
                        fileName = files[0];
                        return fileName;
                    }

                }
            }
            catch
            {
                fileName = null;
            }
            // Reached with an empty string when the folder exists but holds none of the three
            // kinds of file.
            return fileName;
        }
    }
}
