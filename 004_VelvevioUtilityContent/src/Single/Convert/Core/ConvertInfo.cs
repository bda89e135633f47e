using System.Collections.Generic;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// 変換情報クラス
    /// </summary>
    public class ConvertInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertInfo()
        {
            // Common IDs are on by default. Until they are switched off, every ID comes from
            // FormatCommonID through one counter. If that format is empty, no IDs are generated
            // even when the per-type formats are set.
            this.IsCommonID = true;
            this.IsRenameTextID = false;
            this.SkippableDataList = new List<ContentInfo.SkippableData>();
            this.CopyFiles = new List<string>();

            // With the Section default, every call to GerenateTextFileName starts a new text file.
            this.DivisionUnit = DivTextFile.Section;

            this.IsTextOutput = true;
            this.IsAudioOutput = true;
            this.IsPartAudioOutput = false;
            this.IsOldFormat = false;
            this.IsXHTML11 = true;
            // By default all three ruby variants are requested. The values are bit flags and
            // combine with |.
            this.RubyOutputs = RubyOutput.AllRuby | RubyOutput.OriginalRuby | RubyOutput.NoRuby;

            // This value is copied into the output ContentInfo.FormatVersion.
            this.FormatVersion = 2;
            this.CntInfo = null;
            this.IsConvertIndent = false;

            this.ImageRate = 0;
        }

        /// <summary>
        /// Naviファイル名のフォーマット
        /// </summary>
        public string FormatNaviName
        {
            get;
            set;
        }

        /// <summary>
        /// Syncファイル名のフォーマット
        /// </summary>
        public string FormatSyncName
        {
            // This is a composite format string. {0} receives the sync file number, starting at 1.
            get;
            set;
        }

        /// <summary>
        /// Textファイル名のフォーマット
        /// </summary>
        public string FormatTextName
        {
            get;
            set;
        }

        /// <summary>
        /// Audioファイル名のフォーマット
        /// </summary>
        public string FormatAudioName
        {
            get;
            set;
        }

        /// <summary>
        /// ナビエレメントのIDフォーマット
        /// </summary>
        public string FormatNaviID
        {
            get;
            // This is used only when IsCommonID is false.
            set;
        }

        /// <summary>
        /// シンクエレメントのIDフォーマット
        /// </summary>
        public string FormatSyncID
        {
            get;
            set;
        }

        /// <summary>
        /// テクストエレメントのIDフォーマット
        /// </summary>
        public string FormatTextID
        {
            get;
            set;
        }

        /// <summary>
        /// オーディオエレメントのIDフォーマット
        /// </summary>
        public string FormatAudioID
        {
            get;
            set;
        }

        /// <summary>
        /// テーブルエレメントのIDフォーマット
        /// </summary>
        public string FormatTableID
        {
            get;
            set;
        }

        /// <summary>
        /// 共通エレメントのIDフォーマット
        /// </summary>
        public string FormatCommonID
        {
            get;
            // In common mode this format is used for every kind of ID, so it must contain {0} to
            // keep IDs distinct.
            set;
        }

        /// <summary>
        /// 共通設定
        /// </summary>
        public bool IsCommonID
        {
            get;
            set;
        }

        /// <summary>
        /// テキストファイルの分割設定
        /// </summary>
        public DivTextFile DivisionUnit
        {
            get;
            set;
        }

        /// <summary>
        /// コンテンツID
        /// </summary>
        public string ContentID
        {
            get;
            set;
        }

        /// <summary>
        /// コンテンツタイトル
        /// </summary>
        public string ContentTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 生成ソフト
        /// </summary>
        public string Generator
        {
            get;
            set;
        }

        /// <summary>
        /// スキッパブルデータのリスト
        /// </summary>
        public List<ContentInfo.SkippableData> SkippableDataList
        {
            get;
            // The setter is protected, so callers fill the list created in the constructor rather
            // than replace it. The converter copies its entries into the output content info.
            protected set;
        }

        /// <summary>
        /// ファイルのコピーリスト
        /// </summary>
        public List<string> CopyFiles
        {
            // Paths missing at conversion time are skipped. Each copy is deleted again if the
            // conversion throws.
            get;
            protected set;
        }

        /// <summary>
        /// テキストID繰り上げ
        /// </summary>
        public bool IsRenameTextID
        {
            get;
            set;
        }

        #region 変換の建設

        /// <summary>
        /// バージョン設定
        /// </summary>
        public DaisyVersion ConvertDaisy
        {
            get;
            set;
        }

        /// <summary>
        /// テキストを公開するか
        /// </summary>
        public bool IsTextOutput
        {
            get;
            set;
        }

        /// <summary>
        /// オーディオを公開するか
        /// </summary>
        public bool IsAudioOutput
        {
            get;
            set;
        }

        /// <summary>
        /// 部分音声を公開するか
        /// </summary>
        public bool IsPartAudioOutput
        {
            get;
            set;
        }

        /// <summary>
        /// 旧形式を生成するか
        /// </summary>
        public bool IsOldFormat
        {
            get;
            set;
        }

        /// <summary>
        /// XHTML1.1を生成するか
        /// </summary>
        public bool IsXHTML11
        {
            get;
            set;
        }

        /// <summary>
        /// 振り仮名設定
        /// </summary>
        public RubyOutput RubyOutputs
        {
            get;
            set;
        }

        /// <summary>
        /// フォーマットバージョン
        /// </summary>
        public int FormatVersion
        {
            get;
            set;
        }

        #endregion 変換の建設

        /// <summary>
        /// デイジーファイルのバージョン
        /// </summary>
        public enum DaisyVersion
        {
            /// <summary>
            /// 2形式
            /// </summary>
            Daisy2 = 0,
            /// <summary>
            /// 3形式
            /// </summary>
            Daisy3 = 1,
            /// <summary>
            /// EPUB3形式
            /// </summary>
            EPUB3 = 2,
        }

        /// <summary>
        /// テキストファイル分割単位
        /// </summary>
        public enum DivTextFile
        {
            /// <summary>
            /// コンテンツ単位
            /// </summary>
            Project = 0x0,
            /// <summary>
            /// クリップ単位
            /// </summary>
            Level1 = 0x1,
            /// <summary>
            /// セクション単位
            /// </summary>
            Section = 0x2
        }

        /// <summary>
        /// 振り仮名設定
        /// </summary>
        public enum RubyOutput : int
        {
            /// <summary>
            /// ALLRUBY出力
            /// </summary>
            AllRuby = 0x1,
            /// <summary>
            /// 原文のみ出力
            /// </summary>
            OriginalRuby = 0x2,
            /// <summary>
            /// 振り仮名なし出力
            /// </summary>
            NoRuby = 0x4,
            /// <summary>
            /// 混在文出力
            /// </summary>
            MixText = 0x8,
            /// <summary>
            /// 記号付き出力
            /// </summary>
            MarkOutput = 0x10,
            /// <summary>
            /// 括弧書きルビ出力
            /// </summary>
            Bracket = 0x20,
            /// <summary>
            /// ルビタグ出力
            /// </summary>
            Ruby = 0x40,
        }

        /// <summary>
        /// 変換中にエラーが発生したアイテムのID格納
        /// </summary>
        /// <remarks>一度エラーが発生したら以降の変換を停止させるのに使用する</remarks>
        public string ErrorNaviID
        {
            get;
            set;
        }

        /// <summary>
        /// 変換中にエラーが発生したアイテムのID格納
        /// </summary>
        /// <remarks>一度エラーが発生したら以降の変換を停止させるのに使用する</remarks>
        public string ErrorSyncID
        {
            get;
            set;
        }

        /// <summary>
        /// コンテンツ情報
        /// 指定があればコンテンツ情報を差し替える
        /// </summary>
        public ContentInfo CntInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 全角スペースをインデントへ変換
        /// </summary>
        public bool IsConvertIndent
        {
            get;
            set;
        }

        /// <summary>
        /// 生成ファイルを指定した画像に縮小する
        /// </summary>
        public int ImageRate
        {
            get;
            set;
        }
    }
}
