namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// ローカルバッファ保持用データクラス
    /// </summary>
    public class ConvertRtf2TextData
    {
        /// <summary>
        /// 文字サイズ
        /// </summary>
        public double FontSize;

        /// <summary>
        /// CRLF文字
        /// </summary>
        public bool CrlfType;

        /// <summary>
        /// 段落区切り
        /// </summary>
        public bool SplitParagraph;

        /// <summary>
        /// 文字列
        /// </summary>
        public string  WordData;

        /// <summary>
        /// テーブル単体のみの変換
        /// </summary>
        public bool TblRowGroupData;

        /// <summary>
        /// テーブル単体クローズのみの変換
        /// </summary>
        public bool TblRowGroupCloseData;

        /// <summary>
        /// テーブル行開始
        /// </summary>
        public bool TblRowData;

        /// <summary>
        /// テーブル行終了
        /// </summary>
        public bool TblRowCloseData;

        /// <summary>
        /// テーブルセル開始
        /// </summary>
        public bool TblCellData;

        /// <summary>
        /// テーブルセル終了
        /// </summary>
        public bool TblCellCloseData;

        /// <summary>
        /// テーブルセル数
        /// </summary>
        public int TblCellCount;

        /// <summary>
        /// テーブルセルクローズ数
        /// </summary>
        public int TblCellCloseCount;

        /// <summary>
        /// テーブルセル結合数
        /// </summary>
        public int TblCellColumnSpan;

        /// <summary>
        /// テーブルセル行数
        /// </summary>
        public int TblCellRowSpan;

        /// <summary>
        /// 太字区切りフラグ
        /// </summary>
        private bool boldType;

        /// <summary>
        /// イタリック区切りフラグ
        /// </summary>
        private bool italicType;

        /// <summary>
        /// 下線区切りフラグ
        /// </summary>
        private bool undlerLineType;

        /// <summary>
        /// 強制区切り文字フラグ
        /// </summary>
        private bool delimiterWordType;

        /// <summary>
        /// ルビ変換対象文字区切りフラグ
        /// </summary>
        private bool tergetRubyInfo;

        /// <summary>
        /// ルビ文字区切りフラグ
        /// </summary>
        private bool rubyInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertRtf2TextData()
        {
            // Every field is reset so a new instance carries no formatting, table or ruby state.
            // Counts and spans start at 0, and WordData starts as an empty string rather than
            // null.
            this.FontSize = 0;
            this.CrlfType = false;
            this.SplitParagraph = false;
            this.boldType = false;
            this.italicType = false;
            this.undlerLineType = false;
            this.delimiterWordType = false;
            this.WordData = string.Empty;
            this.tergetRubyInfo = false;
            this.rubyInfo = false;
            this.TblRowGroupData = false;
            this.TblRowGroupCloseData = false;
            this.TblRowData = false;
            this.TblRowCloseData = false;
            this.TblCellData = false;
            this.TblCellCloseData = false;
            this.TblCellCount = 0;
            this.TblCellCloseCount = 0;
            this.TblCellColumnSpan = 0;
            this.TblCellRowSpan = 0;
        }

        /// <summary>
        /// 太字区切りフラグ
        /// </summary>
        public bool BoldType { get { return this.boldType; } set { this.boldType = value; } }

        /// <summary>
        /// イタリック区切りフラグ
        /// </summary>
        public bool ItalicType { get { return this.italicType; } set { this.italicType = value; } }     
    
        /// <summary>
        /// 下線区切りフラグ
        /// </summary>
        public bool UndlerLineType { get { return this.undlerLineType; } set { this.undlerLineType = value; } }

        /// <summary>
        /// 強制区切り文字フラグ
        /// </summary>
        public bool DelimiterWordType { get { return this.delimiterWordType; } set { this.delimiterWordType = value; } }

        /// <summary>
        /// ルビ変換対象文字区切りフラグ
        /// </summary>
        public bool TergetRubyInfo { get { return this.tergetRubyInfo; } set { this.tergetRubyInfo = value; } }

        /// <summary>
        /// ルビ文字区切りフラグ
        /// </summary>
        public bool RubyInfo { get { return this.rubyInfo; } set { this.rubyInfo = value; } }
        
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>クローン</returns>
        public ConvertRtf2TextData Clone()
        {
            // A shallow copy is enough here because every field is a value type or an immutable
            // string, so changing the clone never changes the original. Adding a field of a
            // mutable reference type would make that field shared between the copies.
            return (ConvertRtf2TextData)this.MemberwiseClone();
        }

        /// <summary>
        /// Has the same effect as the TergetRubyInfo setter, since both write the same backing
        /// field.
        /// </summary>
        public void SetTergetRubyInfo(bool setData)
        {
            this.tergetRubyInfo = setData;
        }

        /// <summary>
        /// Has the same effect as the RubyInfo setter.
        /// </summary>
        public void SetRubyInfo(bool setData)
        {
            this.rubyInfo = setData;
        }
    }
}
