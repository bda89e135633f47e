/*
 * Drives CD burning through the IMAPI2 COM objects: it finds recorders, picks one, checks the
 * loaded disc, builds an ISO9660/Joliet image from a folder or a file, and writes that image with
 * progress reporting and cancel support. It also generates the small index file placed at the root
 * of a DAISY disc next to the book folder: an XHTML page or a distInfo XML file. The usual order
 * is PrepareDevice, SelectDevice, the media checks, CreateDiscInfoFile or CreateDistInfoFile, the
 * matching CreateWriteImageData method given DiscInfoPath or DistInfoPath, and then WriteData.
 * Fields carry the state between calls: the selected recorder, the last built image and its block
 * count, the temp file paths, and the progress and cancel flag shared with the write event
 * handler. Most methods catch every exception and report failure only by a return value or by
 * leaving fields unchanged.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Xml.Linq;

namespace Velvevio.Renlevan.Authoring.Utility {
    /// <summary>
    /// 書き込みの進捗を通知するコールバック（進捗率はWritingProgressで取得する）
    /// </summary>
    public delegate void Callback();

    /// <summary>
    /// CDへの書き込み機能を操作するクラス
    /// </summary>
    public class CDWriteIMAPI2 {
        /// <summary>
        /// Enumerator of the system's optical drives. It is set by PrepareDevice, and SelectDevice
        /// indexes it with the drive number kept in DeviceInfo.
        /// </summary>
        IMAPI2.IDiscMaster2 discMaster;
        /// <summary>
        /// The currently targeted drive. The PrepareDevice loop reassigns it for each drive it
        /// checks, and SelectDevice reassigns it to the chosen drive. Every media check, image
        /// build and write works on whatever recorder this holds at that moment.
        /// </summary>
        IMAPI2.MsftDiscRecorder2 discRecorder;
        /// <summary>
        /// Image built by the most recent successful CreateWriteImageData call. WriteData turns
        /// this image into the stream it burns, so one of those methods must succeed first.
        /// </summary>
        IMAPI2FS.IFileSystemImage fileSystemImage;
        /// <summary>
        /// Not long-lived: nearly every method replaces it with a fresh MsftDiscFormat2Data bound
        /// to discRecorder, so settings made on one instance don't carry over to the next.
        /// </summary>
        IMAPI2.MsftDiscFormat2Data discFormatData;
        /// <summary>
        /// TotalBlocks of the last image built. It stays 0 until an image is created, and it keeps
        /// its previous value when a build fails. Callers can compare it against
        /// CheckFreeMediaBlocks.
        /// </summary>
        int writeImageBlocks = 0;
        /// <summary>
        /// Holds DeviceInfo entries only for drives that passed both support checks. It stays null
        /// until PrepareDevice finds at least one drive.
        /// </summary>
        ArrayList devices;          //デバイス情報リスト
        Array writeSpeeds;          //デバイスがサポートしている書き込み速度

        /// <summary>
        /// Set only when CreateDiscInfoFile reaches its save step; a failed call leaves the
        /// previous value unchanged.
        /// </summary>
        string discInfoPath;    //discInfo.htmlのファイルパス
        /// <summary>
        /// Set only when CreateDistInfoFile reaches its save step; a failed call leaves the
        /// previous value unchanged.
        /// </summary>
        string distInfoPath;    //distInfo.dinfのファイルパス

        /// <summary>
        /// Percentage computed by Update_Write during a write and reset to 0 at the start of
        /// WriteData.
        /// </summary>
        int writingProgress;
        /// <summary>
        /// Set by CancelWrite and cleared by Update_Write when it acts on it. WriteData does not
        /// clear it, so a request made outside a write stays pending until the next write's first
        /// progress event.
        /// </summary>
        bool cancelRequest;

        /// <summary>
        /// Called from Update_Write on each progress event. It must be set before WriteData; if it
        /// isn't, the invoke throws inside Update_Write's catch, ahead of the cancel check.
        /// </summary>
        Callback callbackUpdateWriting;

        public ArrayList Devices {
            get => devices;
        }

        public int WriteImageBlocks {
            get => writeImageBlocks;
        }

        public string DiscInfoPath {
            get => discInfoPath;
        }

        public string DistInfoPath {
            get => distInfoPath;
        }

        public int WritingProgress {
            get => writingProgress;
        }

        /// <summary>
        /// IMAPI2による書き込み機能の利用可能性を調べる
        /// </summary>
        /// <returns>利用できない場合はfalseをリターン</returns>
        /// <remarks>OSの種類とインストールされているドライバ(IMAPI2)の有無で利用可否を判断する</remarks>
        public static bool IsPossibleIMAPI2() {
            // Returns false only when the probe below throws. A caught failure is the only thing
            // that makes this method report IMAPI2 as unusable.
            bool retBool = true;

            try {
                //WindowsXPはSP2対応時に場合のみIMAPI2を利用する
                if (Environment.OSVersion.Version.Major < 6) {
                    //IDiscMaster2の生成でドライバの有無を判断
                    IMAPI2.MsftDiscMaster2 discMaster =
                        (IMAPI2.MsftDiscMaster2)Activator.CreateInstance(
                            Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscMaster2)));

                    retBool = true;
                }
                else {
                    retBool = true;
                }
            }
            catch {
                retBool = false;
            }

            return retBool;
        }

        public void SetCallbackUpdateWriting(Callback deleg) => callbackUpdateWriting = deleg;

        /// <summary>
        /// IMAPI2準備
        /// デバイスオブジェクト取得まで
        /// </summary>
        /// <returns>失敗した場合は0が返る</returns>
        public int PrepareDevice() {
            // Any COM failure, including a failed enumerator creation, ends in the catch and
            // returns 0. This is the same value as "no drives found".
            try {
                this.discMaster =
                    (IMAPI2.MsftDiscMaster2)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscMaster2)));

                // When no drives exist, devices is not reset, so it keeps its earlier contents
                // (null on first use).
                if (this.discMaster.Count > 0) {     //デバイス有りの場合
                                                     //デバイスリストを初期化
                    this.devices = new ArrayList();
                    //レコードが可能なデバイス数分ループ
                    for (int index = 0; index < this.discMaster.Count; index++) {
                        // A new recorder object is created per drive. CheckSupportRecord and
                        // CheckSupportCDR both read this.discRecorder, so the field must point at
                        // the drive being tested.
                        this.discRecorder =
                            (IMAPI2.MsftDiscRecorder2)Activator.CreateInstance(
                                Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscRecorder2)));

                        // discMaster[index] yields the drive's unique ID string, which binds the
                        // recorder to that physical drive.
                        this.discRecorder.InitializeDiscRecorder(this.discMaster[index]);
                        //空白CD(RW含む)が記録可能かチェック
                        if (this.CheckSupportRecord() && this.CheckSupportCDR()) {
                            //デバイスにインデックス付けて、情報を保存
                            this.devices.Add(new DeviceInfo(index,
                                            this.discRecorder.VendorId,
                                            this.discRecorder.ProductId));
                        }
                    }
                }

                // Returns the total drive count, not the number of listed devices. With 3 drives
                // and none CD-R capable, this returns 3 while Devices is empty. After the loop,
                // discRecorder is left on the last drive checked.
                return this.discMaster.Count;
            }
            catch {
                return 0;
            }
        }

        /// <summary>
        /// 書き込み先デバイスを選択する
        /// </summary>
        /// <param name="index"></param>
        public void SelectDevice(int index) {
            try {
                // Invalid input leaves discRecorder as it was, usually the last drive
                // PrepareDevice enumerated, with no error signalled.
                if (this.devices == null) {     //デバイスリストが空の場合はリターン
                    return;
                }
                if (this.devices.Count <= index) {          //リストのインデックスより大きい場合はリターン
                    return;
                }
                if (index < 0) {                    //負の数の場合はリターン
                    return;
                }

                // index refers to a position in the filtered devices list. The drive number stored
                // in DeviceInfo maps it back to discMaster: in the example above, SelectDevice(1)
                // binds drive 2.
                DeviceInfo discDevice = (DeviceInfo)this.devices[index];

                //書き込み先を選択
                this.discRecorder =
                    (IMAPI2.MsftDiscRecorder2)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscRecorder2)));

                this.discRecorder.InitializeDiscRecorder(this.discMaster[discDevice.DeviceNo]);
            }
            catch { }
        }

        /// <summary>
        /// 現在選択されているデバイスが記録可能かどうかをチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckSupportRecord() {
            bool retBool = false;

            try {
                //記録可能チェック用オブジェクト作成
                this.discFormatData =
                    (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

                //記録可能チェック
                if (this.discRecorder != null) {
                    // IsRecorderSupported asks whether this data-writing format can drive the
                    // recorder. With no recorder selected, the result stays false.
                    retBool = this.discFormatData.IsRecorderSupported(this.discRecorder);
                }
            }
            catch {
                retBool = false;
            }

            return retBool;
        }

        /// <summary>
        /// 現在選択されているデバイスがCDをサポートしているかどうかをチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckSupportCDR() {
            bool retBool = false;

            try {
                //サポートプロファイルチェック
                for (int index = 0; index < this.discRecorder.SupportedProfiles.Length; index++) {
                    if (IMAPI2.IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_CD_RECORDABLE ==
                        (IMAPI2.IMAPI_PROFILE_TYPE)this.discRecorder.SupportedProfiles.GetValue(index)) {
                        retBool = true;
                        break;
                    }
                }
            }
            catch {
                retBool = false;
            }

            return retBool;
        }

        /// <summary>
        /// 現在選択されているデバイスがCDRWをサポートしているかどうかをチェック
        /// </summary>
        /// <returns></returns>
        public bool CheckSupportCDRW() {
            bool retBool = false;

            try {
                //サポートプロファイルチェック
                for (int index = 0; index < this.discRecorder.SupportedProfiles.Length; index++) {
                    if (IMAPI2.IMAPI_PROFILE_TYPE.IMAPI_PROFILE_TYPE_CD_REWRITABLE ==
                        (IMAPI2.IMAPI_PROFILE_TYPE)this.discRecorder.SupportedProfiles.GetValue(index)) {
                        retBool = true;
                        break;
                    }
                }
            }
            catch {
                retBool = false;
            }

            return retBool;
        }

        /// <summary>
        /// CD/CDRWがドライブに挿入されているかチェック
        /// </summary>
        /// <returns></returns>
        public int CheckInsertMedia() {
            // A readable disc that is neither CD-R nor CD-RW, such as a DVD, leaves 0
            // (Media_Other). A failure to query the drive, such as no recorder or no readable
            // media, returns -1 (Media_Nothing). CD-R returns 1 and CD-RW returns 2.
            int retInt = 0;

            try {
                this.discFormatData =
                    (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

                this.discFormatData.Recorder = this.discRecorder;

                //CD,CDRW,不明のいずれかをチェック
                if (IMAPI2.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDR
                    == this.discFormatData.CurrentPhysicalMediaType) {
                    retInt = (int)CheckMediaType.Media_CDR;
                }
                else if (IMAPI2.IMAPI_MEDIA_PHYSICAL_TYPE.IMAPI_MEDIA_TYPE_CDRW
                    == this.discFormatData.CurrentPhysicalMediaType) {
                    retInt = (int)CheckMediaType.Media_CDRW;
                }
            }
            catch {
                //読み込めなかった場合は-1を返す
                retInt = (int)CheckMediaType.Media_Nothing;
            }

            return retInt;
        }

        /// <summary>
        /// 情報書き込み領域としてDAISY情報とユーザーファイルの最大用途領域を越えていないかチェック
        /// </summary>
        /// <param name="chkBlocks">チェックサイズ(バイトデータサイズから作ったブロックのサイズを渡す)</param>
        /// <returns>不足する場合はNot_Enough、失敗した場合は-1</returns>
        public int CheckFreeMediaBlocks(int chkBlocks) {
            // Returns 0 (Enough), 1 (Not_Enough) or -1 when the media query fails. This method
            // does not return Not_Blank.
            int retInt = (int)CheckFreeSpaceType.Enough;

            try {
                IMAPI2FS.MsftFileSystemImage fsImage =
                    (IMAPI2FS.MsftFileSystemImage)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2FS.GuidList.CLSID_MsftFileSystemImage)));

                // A throwaway image is used only to read the free space reported for the current
                // media type. GetMediaType also replaces discFormatData as a side effect.
                fsImage.ChooseImageDefaultsForMediaType(this.GetMediaType());

                // Compared in 2048-byte sectors, not bytes. For example, 300000 free blocks
                // against a request of 350000 gives Not_Enough; an equal count is Enough.
                if (fsImage.FreeMediaBlocks < chkBlocks) {
                    retInt = (int)CheckFreeSpaceType.Not_Enough;
                }
            }
            catch {
                retInt = -1;
            }

            return retInt;
        }

        /// <summary>
        /// CDRWブランクかどうかチェック
        /// </summary>
        /// <returns></returns>
        public bool IsBlankMedia() {
            // Any failure, such as no recorder or no media, returns false. This is the same answer
            // as a disc that already holds data.
            bool retBool = true;

            try {
                //書き込みクラス用オブジェクトを作成
                this.discFormatData =
                    (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

                this.discFormatData.Recorder = this.discRecorder;

                //媒体が空かどうかチェック
                if (!this.discFormatData.MediaPhysicallyBlank) {
                    retBool = false;
                }
            }
            catch {
                retBool = false;
            }

            return retBool;
        }

        /// <summary>
        /// デバイスにセットされているメディアのサポート速度を取得する
        /// </summary>
        public void GetSupportedSpeed() {
            try {
                this.discFormatData =
                    (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

                this.discFormatData.Recorder = this.discRecorder;
                // The speed list depends on the media currently loaded, so call this after a disc
                // is inserted.
                this.writeSpeeds = this.discFormatData.SupportedWriteSpeeds;
            }
            catch { }
        }

        /// <summary>
        /// デバイスにセットされているメディアの最大速度を設定する
        /// </summary>
        public void SetMaxWriteSpeed() {
            try {
                this.discFormatData =
                    (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

                this.discFormatData.Recorder = this.discRecorder;
                // -1 asks IMAPI2 for the fastest speed the drive and media allow. The setting is
                // made on the instance created here, which later calls replace.
                this.discFormatData.SetWriteSpeed(-1, true);
            }
            catch { }
        }

        /// <summary>
        /// 書き込みイメージ作成
        /// </summary>
        /// <param name="rootDirPath">書き込むルートディレクトリのフルパス</param>
        /// <returns></returns>
        public void CreateWriteImageDataWithDirectory(string rootDirPath) {
            try {
                // The volume name is the last path segment: "C:\work\BOOK1" gives "BOOK1". Without
                // a backslash, LastIndexOf is -1 and the whole string is used.
                int index = rootDirPath.LastIndexOf("\\");
                string rootDirectory = rootDirPath.Substring(index + 1);

                //書き込み用データ作成用オブジェクト
                this.fileSystemImage =
                    (IMAPI2FS.MsftFileSystemImage)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2FS.GuidList.CLSID_MsftFileSystemImage)));

                //メディアタイプのデフォルト設定
                this.fileSystemImage.ChooseImageDefaultsForMediaType(this.GetMediaType());
                // The recorder-based defaults are applied after the media-type defaults, so they
                // take precedence where both set the same property.
                this.fileSystemImage.ChooseImageDefaults((IMAPI2FS.IDiscRecorder2)this.discRecorder);

                //ファイルシステム作成
                this.fileSystemImage.FileSystemsToCreate =
                    IMAPI2FS.FsiFileSystems.FsiFileSystemISO9660 | IMAPI2FS.FsiFileSystems.FsiFileSystemJoliet;

                //ボリュームネーム(最大16文字)
                this.fileSystemImage.VolumeName = rootDirectory;

                //書き込みデータ作成
                this.fileSystemImage.Root.AddTree(rootDirPath, true);

                //ブロック数記録
                this.writeImageBlocks = this.fileSystemImage.CreateResultImage().TotalBlocks;
            }
            catch {
            }
        }

        /// <summary>
        /// ファイルデータの書き込みイメージ作成
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns></returns>
        public void CreateWriteImageDataOnlyFile(string filePath) {
            // Any failure leaves fileSystemImage half configured or unchanged and writeImageBlocks
            // unchanged, with no result returned. Callers can compare WriteImageBlocks before and
            // after the call.
            try {
                //ボリューム名作成
                int index = filePath.LastIndexOf("\\");
                // The volume name is the file's parent folder: "C:\work\BOOK1\ncc.html" gives
                // rootPath "C:\work\BOOK1" and then "BOOK1". A path with no backslash makes
                // Remove(-1) throw, and nothing is built.
                string rootPath = filePath.Remove(index);
                index = rootPath.LastIndexOf("\\");
                string volumeName = rootPath.Substring(index + 1);

                //書き込み用データ作成用オブジェクト
                this.fileSystemImage =
                    (IMAPI2FS.MsftFileSystemImage)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2FS.GuidList.CLSID_MsftFileSystemImage)));

                //メディアタイプのデフォルト設定
                this.fileSystemImage.ChooseImageDefaultsForMediaType(this.GetMediaType());
                this.fileSystemImage.ChooseImageDefaults((IMAPI2FS.IDiscRecorder2)this.discRecorder);

                //ファイルシステム作成
                this.fileSystemImage.FileSystemsToCreate =
                    IMAPI2FS.FsiFileSystems.FsiFileSystemISO9660 | IMAPI2FS.FsiFileSystems.FsiFileSystemJoliet;

                //ボリュームネーム(最大16文字)
                this.fileSystemImage.VolumeName = volumeName;

                //ファイルストリーム作成
                IStream fileStream;
                // Mode 0 opens the file read-only. The returned IStream is passed to AddFile as an
                // FsiStream, so the file sits at the image root under its own name.
                SHCreateStreamOnFile(filePath, 0x00000, out fileStream);

                //書き込みデータ作成
                this.fileSystemImage.Root.AddFile(Path.GetFileName(filePath), (IMAPI2FS.FsiStream)fileStream);

                //ブロック数記録
                this.writeImageBlocks = this.fileSystemImage.CreateResultImage().TotalBlocks;
            }
            catch {
            }
        }

        /// <summary>
        /// Daisy2.02CD用書き込みイメージ作成
        /// </summary>
        /// <param name="discInfoPath">discInfo.htmlファイルのフルパス</param>
        /// <param name="directoryPath">CDに書き込むディレクトリのパス</param>
        public void CreateWriteImageDataForDaisy2(string discInfoPath, string directoryPath) {
            try {
                //ボリューム名作成
                int index = directoryPath.LastIndexOf("\\");
                // The book folder's name becomes the volume name, e.g. "BOOK1" for
                // "C:\work\BOOK1".
                string volumeName = directoryPath.Substring(index + 1);

                //書き込み用データ作成用オブジェクト
                this.fileSystemImage =
                    (IMAPI2FS.MsftFileSystemImage)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2FS.GuidList.CLSID_MsftFileSystemImage)));

                //メディアタイプのデフォルト設定
                this.fileSystemImage.ChooseImageDefaultsForMediaType(this.GetMediaType());
                this.fileSystemImage.ChooseImageDefaults((IMAPI2FS.IDiscRecorder2)this.discRecorder);

                //ファイルシステム作成
                this.fileSystemImage.FileSystemsToCreate =
                    IMAPI2FS.FsiFileSystems.FsiFileSystemISO9660 | IMAPI2FS.FsiFileSystems.FsiFileSystemJoliet;

                //ボリュームネーム(最大16文字)
                this.fileSystemImage.VolumeName = volumeName;

                //discInfoファイルストリーム作成
                IStream discInfoFileStream;
                // The discInfo file is normally the temp file produced by CreateDiscInfoFile (see
                // DiscInfoPath), opened read-only.
                SHCreateStreamOnFile(discInfoPath, 0x00000, out discInfoFileStream);

                //discInfo.htmlファイル書き込みデータをフォルダ作成前に登録
                this.fileSystemImage.Root.AddFile(Path.GetFileName(discInfoPath), (IMAPI2FS.FsiStream)discInfoFileStream);
                this.fileSystemImage.Root.AddTree(directoryPath, true);

                //ブロック数記録
                this.writeImageBlocks = this.fileSystemImage.CreateResultImage().TotalBlocks;
            }
            catch {
            }
        }

        /// <summary>
        /// Daisy3CD用書き込みイメージ作成
        /// </summary>
        /// <param name="distInfoPath">distInfoファイルのフルパス</param>
        /// <param name="directoryPath">CDに書き込むディレクトリのパス</param>
        public void CreateWriteImageDataForDaisy3(string distInfoPath, string directoryPath) {
            try {
                //ボリューム名作成
                int index = directoryPath.LastIndexOf("\\");
                // As with DAISY 2.02, the book folder's last path segment becomes the volume name.
                string volumeName = directoryPath.Substring(index + 1);

                //書き込み用データ作成用オブジェクト
                this.fileSystemImage =
                    (IMAPI2FS.MsftFileSystemImage)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2FS.GuidList.CLSID_MsftFileSystemImage)));

                //メディアタイプのデフォルト設定
                this.fileSystemImage.ChooseImageDefaultsForMediaType(this.GetMediaType());
                this.fileSystemImage.ChooseImageDefaults((IMAPI2FS.IDiscRecorder2)this.discRecorder);

                //ファイルシステム作成
                this.fileSystemImage.FileSystemsToCreate =
                    IMAPI2FS.FsiFileSystems.FsiFileSystemISO9660 | IMAPI2FS.FsiFileSystems.FsiFileSystemJoliet;

                //ボリュームネーム(最大16文字)
                this.fileSystemImage.VolumeName = volumeName;

                //distInfoファイルストリーム作成
                IStream discInfoFileStream;
                // The distInfo file is normally the temp file made by CreateDistInfoFile (see
                // DistInfoPath).
                SHCreateStreamOnFile(distInfoPath, 0x00000, out discInfoFileStream);

                //distInfoファイル書き込みデータをフォルダ作成前に登録
                this.fileSystemImage.Root.AddFile(Path.GetFileName(distInfoPath), (IMAPI2FS.FsiStream)discInfoFileStream);
                this.fileSystemImage.Root.AddTree(directoryPath, true);

                //ブロック数記録
                this.writeImageBlocks = this.fileSystemImage.CreateResultImage().TotalBlocks;
            }
            catch {
            }
        }

        /// <summary>
        /// 書き込み中に呼ばれるイベントで進捗率とキャンセルのチェックを行う
        /// </summary>
        /// <param name="object">IMAPI2.MsftDiscFormat2Data</param>
        /// <param name="progress">IMAPI2.IDiscFormat2DataEventArgs</param>
        public void Update_Write(object @object, object progress) {
            try {
                // Called by IMAPI2 on each write progress event, on the caller's thread of
                // WriteData for the duration of Write.
                IMAPI2.IDiscFormat2DataEventArgs recorderEventArgs = (IMAPI2.IDiscFormat2DataEventArgs)progress;

                //正しくない値が帰される場合があるので"10"引いて調整
                int totalTime = recorderEventArgs.TotalTime - 10;
                if (totalTime < 0) {
                    totalTime = recorderEventArgs.TotalTime;
                }
                // ElapsedTime can pass the adjusted total near the end, so values above 100 are
                // possible (elapsed 105 of 100 gives 105).
                this.writingProgress = (int)(((float)recorderEventArgs.ElapsedTime / (float)totalTime) * 100.0f);
                // The callback runs before the cancel check, so a cancel is acted on at the next
                // event after the callback returns.
                this.callbackUpdateWriting.Invoke();

                if (this.cancelRequest) {                       //書き込み中止リクエストに対するレスポンス
                    // The flag is cleared when acted on, so one request cancels one write.
                    // CancelWrite on the sender makes the pending Write throw, and WriteData
                    // reports that as false.
                    this.cancelRequest = false;

                    IMAPI2.MsftDiscFormat2Data discWriter = @object as IMAPI2.MsftDiscFormat2Data;
                    discWriter.CancelWrite();
                }
            }
            catch {
            }
        }

        /// <summary>
        /// 作成した書き込みイメージを選択中のデバイスのメディアに書き込む
        /// </summary>
        /// <returns>書き込めなかった場合、中止した場合はfalse</returns>
        /// <remarks>進捗はUpdate_Writeを通してSetCallbackUpdateWritingのコールバックに通知する</remarks>
        public bool WriteData() {
            bool retBool = false;
            // Progress is reset here, but cancelRequest is not, so a request left over from
            // earlier cancels this write at its first event.
            this.writingProgress = 0;

            try {
                // A fresh format object is bound to the selected recorder for this write, so speed
                // settings made on earlier instances are not carried over.
                this.discFormatData =
                    (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

                this.discFormatData.Recorder = this.discRecorder;
                // The handler is attached only for the duration of Write and detached in finally,
                // even when Write throws on cancel or on a media error.
                this.discFormatData.Update += this.Update_Write;
                try {
                    //書き込み実行(中止された場合は例外になる)
                    this.discFormatData.Write(this.fileSystemImage.CreateResultImage().ImageStream);
                    retBool = true;
                }
                finally {
                    this.discFormatData.Update -= this.Update_Write;
                }
            }
            catch {
                retBool = false;
            }

            return retBool;
        }

        /// <summary>
        /// 書き込み中止のリクエスト
        /// </summary>
        public void CancelWrite() {
            // Only sets the flag; the running write stops at its next progress event in
            // Update_Write. It can be called from another thread while WriteData blocks.
            this.cancelRequest = true;
        }

        /// <summary>
        /// CD情報確認ファイルを作成する
        /// </summary>
        /// <param name="filePath">DAISY標準ファイルのフルパス</param>
        /// <param name="dirNamne">Daisy content</param>
        public void CreateDiscInfoFile(string filePath, string dirNamne) {
            try {
                // Reads the DAISY 2.02 source file, typically its navigation control file. A load
                // failure, or any failure below, leaves no file written and DiscInfoPath
                // unchanged.
                XDocument info_document = XDocument.Load(filePath);
                // Takes the text of the first element whose local name is "title" in any case and
                // in any namespace. First throws when there is none, which aborts the method.
                string dtTitle = (from el in info_document.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("title")
                                  select el).First().Value;
                var meta_element = from el in info_document.Descendants()
                                   where el.Name.LocalName.ToLower().Equals("meta")
                                   select el;
                string http_equiv_value = null;

                // Finds the first meta element carrying an http-equiv attribute and copies its
                // value into the new page. If none has it, the value stays null, and the
                // XAttribute constructor below throws on it, so no file is written.
                foreach (XElement el in meta_element.ToList()) {
                    foreach (XAttribute att in el.Attributes()) {
                        if (att.Name.LocalName.ToLower().Equals("http-equiv")) {
                            http_equiv_value = el.Attribute("http-equiv").Value;
                            break;
                        }
                    }
                    if (http_equiv_value != null) {
                        break;
                    }
                }

                // Builds a relative link from the disc root into the book folder, e.g. dirNamne
                // "BOOK1" and "C:\x\ncc.html" give "./BOOK1/ncc.html".
                string href = "./" + dirNamne + "/" + Path.GetFileName(filePath);
                string http_equiv = http_equiv_value;
                string content = @"text/html; charset='utf-8'";
                string title = "CD Information";

                // The declaration is copied from the source. The source must have one, because the
                // XDeclaration copy constructor throws on null.
                XDocument doc = new XDocument(
                    new XDeclaration(info_document.Declaration),
                    null
                );
                doc.Add(
                    new XDocumentType(
                        "html",
                        @"-//W3C//DTD XHTML 1.0 Transitional//EN",
                        @"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd",
                        null
                    )
                );
                XNamespace xhtml_namespace = @"http://www.w3.org/1999/xhtml";
                XElement html_el = new XElement(xhtml_namespace + "html");
                XAttribute lang_att = info_document.Root.Attribute("lang");
                // A non-empty lang on the source root is copied as both xml:lang and lang, so the
                // page carries the language in XHTML and HTML form.
                if (lang_att != null && !string.IsNullOrEmpty(lang_att.Value)) {
                    html_el.SetAttributeValue(XNamespace.Xml + "lang", lang_att.Value);
                    html_el.SetAttributeValue("lang", lang_att.Value);
                }
                doc.Add(html_el);

                XElement head_el = new XElement(xhtml_namespace + "head");
                head_el.SetElementValue("title", title);
                XElement meta_el = new XElement(
                        xhtml_namespace + "meta",
                        new XAttribute("http-equiv", http_equiv),
                        new XAttribute("content", content)
                );
                head_el.Add(meta_el);
                html_el.Add(head_el);

                // The page body is a single link whose text is the book title taken from the
                // source, pointing at the source file inside the book folder.
                XElement body_el = new XElement(
                    xhtml_namespace + "body",
                    new XElement(
                        xhtml_namespace + "a",
                        new XAttribute("href", href),
                        dtTitle
                    )
                );
                html_el.Add(body_el);

                //作成したファイルを保存
                string tempDir = Path.GetTempPath();
                // The file is always written to the same name in the user's temp folder, so each
                // call overwrites the previous output.
                this.discInfoPath = tempDir + "discInfo.html";

                StreamWriter sw;
                // The second argument, false, overwrites an existing file rather than appending to
                // it.
                sw = new StreamWriter(this.discInfoPath, false, Encoding.GetEncoding("utf-8"));      //false:上書き  true:追記

                sw.Write(doc.ToString());

                sw.Close();

            }
            catch (Exception e) {
                string message = e.Message;
            }
        }

        /// <summary>
        /// distInfoファイル作成
        /// </summary>
        /// <param name="filePath">DAISY標準ファイルのフルパス</param>
        /// <param name="dirNamne">Daisy content</param>
        public void CreateDistInfoFile(string filePath, string dirNamne) {
            try {
                // Reads the DAISY 3 source, normally the package file, since both a title and an
                // identifier element are required. The first element of each local name is used,
                // in any case and namespace, and a missing one makes First throw and skips the
                // file.
                XDocument info_document = XDocument.Load(filePath);
                string docTitle = (from el in info_document.Descendants()
                                   where el.Name.LocalName.ToLower().Equals("title")
                                   select el).First().Value;
                string identifier = (from el in info_document.Descendants()
                                     where el.Name.LocalName.ToLower().Equals("identifier")
                                     select el).First().Value;

                // The pkgRef path is relative from the disc root, e.g. "./BOOK1/book.opf" for
                // dirNamne "BOOK1".
                string pkgRef = "./" + dirNamne + "/" + Path.GetFileName(filePath);

                // As in CreateDiscInfoFile, the source must carry an XML declaration for the copy
                // constructor to succeed.
                XDocument doc = new XDocument(
                    new XDeclaration(info_document.Declaration),
                    null
                );
                doc.Add(
                    new XDocumentType(
                        "distInfo",
                        "-//NISO//DTD distInfo 2005-1//EN",
                        "http://www.daisy.org/z3986/2005/distInfo-2005-1.dtd",
                        null
                    )
                );

                XNamespace distInfo_namespace = @"http://www.daisy.org/z3986/2005/distInfo/";
                // The root element uses the distInfo namespace and carries version "2005-1",
                // matching the DOCTYPE above.
                XElement distInfo_el = new XElement(distInfo_namespace + "distInfo");
                distInfo_el.SetAttributeValue("version", "2005-1");
                doc.Add(distInfo_el);

                // Each book entry ties the identifier (uid) to the package location (pkgRef).
                // docTitle below carries the title text.
                XElement book_el = new XElement(
                        distInfo_namespace + "book",
                        new XAttribute("uid", identifier),
                        new XAttribute("pkgRef", pkgRef)
                );

                XElement docTitle_el = new XElement(
                    distInfo_namespace + "docTitle",
                    new XElement(distInfo_namespace + "text", docTitle));

                book_el.Add(docTitle_el);
                distInfo_el.Add(book_el);

                //作成したファイルを保存
                string tempDir = Path.GetTempPath();
                // Like discInfo.html, this is a fixed name in the temp folder that is overwritten
                // on each call.
                this.distInfoPath = tempDir + "distInfo.dinf";
                StreamWriter sw;
                sw = new StreamWriter(this.distInfoPath, false, Encoding.GetEncoding("utf-8"));      //false:上書き  true:追記

                sw.Write(doc.ToString());

                sw.Close();

            }
            catch (Exception e) {
                string message = e.Message;
            }
        }

        /// <summary>
        /// ドライブに入っているメディアの種類を取得
        /// </summary>
        /// <returns></returns>
        IMAPI2FS.IMAPI_MEDIA_PHYSICAL_TYPE GetMediaType() {
            // Throws on failure rather than catching it, so every caller runs it inside its own
            // try. It also replaces discFormatData, binding a new instance to the current
            // recorder.
            this.discFormatData =
                (IMAPI2.MsftDiscFormat2Data)Activator.CreateInstance(
                    Marshal.GetTypeFromCLSID(new Guid(IMAPI2.GuidList.CLSID_MsftDiscFormat2Data)));

            this.discFormatData.Recorder = this.discRecorder;
            // Casts between the IMAPI2 and IMAPI2FS versions of the media type enum by numeric
            // value, so both enums must use the same numbers.
            return (IMAPI2FS.IMAPI_MEDIA_PHYSICAL_TYPE)this.discFormatData.CurrentPhysicalMediaType;
        }

        /// <summary>
        /// ディスクのフリーエリアチェック結果
        /// </summary>
        public enum CheckFreeSpaceType {
            /// <summary>
            /// Numbered 0, 1, 2. CheckFreeMediaBlocks returns these as int, plus -1 on failure.
            /// </summary>
            Enough,
            Not_Enough,
            Not_Blank
        }

        /// <summary>
        /// 書き込みメディアの種類
        /// </summary>
        public enum CheckMediaType {
            /// <summary>
            /// -1 comes from CheckInsertMedia's catch when the drive can't be queried; the others
            /// follow as 0, 1, 2.
            /// </summary>
            Media_Nothing = -1,     //このドライブでは識別不能
            Media_Other,            //不明なメディア
            Media_CDR,              //CD-R
            Media_CDRW              //CD-RW
        }

        /// <summary>
        /// ファイル情報用のストリームを作る
        /// </summary>
        /// <param name="pszFile"></param>
        /// <param name="grfMode"></param>
        /// <param name="ppstm"></param>
        /// <remarks>grfModeの0x00000は読み込み、0x00001は書き込みの指定。
        /// ※試した限りでは書き込みを指定しても書き込めなかった。</remarks>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern void SHCreateStreamOnFile(
                            string pszFile, uint grfMode, out IStream ppstm);
    }
}
