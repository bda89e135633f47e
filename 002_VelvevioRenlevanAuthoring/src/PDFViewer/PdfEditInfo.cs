/*
 * Plain data record for one area marked on a PDF page: its ID, page, type, shape and coordinate
 * points, plus reading-order and preview numbers, a linked area ID, import flags, several string
 * IDs and HTML text. It has only a parameterless constructor and public read-write properties,
 * which is the form XmlSerializer works with. The XmlArrayItem attribute on AreaCoordinates
 * declares the elements of the untyped ArrayList as System.Drawing.Point.
 */
using System.Collections;
using System.Xml.Serialization;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PDFの枠の編集情報
    /// </summary>
    public class PdfEditInfo
    {
        /// <summary>
        /// デフォルト コンストラクタ
        /// </summary>
        public PdfEditInfo()
        {
            // Numeric IDs and numbers start at -1, type and shape start at Text and Rect, and
            // every string property starts at string.Empty rather than null.
            this.AreaID = -1;
            this.PageNumber = -1;
            this.AreaType = PdfAreaTypeEnum.Text;
            this.AreaShape = PdfAreaShapeEnum.Rect;
            // Each instance gets its own empty list. An ArrayList accepts any object, so only the
            // serialization attribute states that the items are Points.
            this.AreaCoordinates = new ArrayList();
            this.OrderManagedNumber = -1;
            this.PreviewNumber = -1;
            this.LinkAreaID = -1;
            // A new area starts marked for import and not yet imported.
            this.IsImport = true;
            this.IsImported = false;
            this.FrameAreaID = string.Empty;
            this.NumberAreaID = string.Empty;
            this.BgAreaID = string.Empty;
            this.GuideAreaID = string.Empty;
            this.LinknumAreaID = string.Empty;
            this.HtmlData = string.Empty;
            this.IsCheckText = false;
        }

        /// <summary>
        /// 枠ID
        /// </summary>
        public int AreaID
        {
            get;
            set;
        }

        /// <summary>
        /// ページ番号
        /// </summary>
        public int PageNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 枠の種類
        /// </summary>
        public PdfAreaTypeEnum AreaType
        {
            get;
            set;
        }

        /// <summary>
        /// 枠の形状
        /// </summary>
        public PdfAreaShapeEnum AreaShape
        {
            get;
            set;
        }

        /// <summary>
        /// 枠の座標
        /// </summary>
        [XmlArrayItem(typeof(System.Drawing.Point))]
        public ArrayList AreaCoordinates
        {
            get;
            set;
        }

        /// <summary>
        /// 読み順の管理番号
        /// </summary>
        public int OrderManagedNumber
        {
            get;
            set;
        }

        /// <summary>
        /// プレビュー番号
        /// </summary>
        public int PreviewNumber
        {
            get;
            set;
        }

        /// <summary>
        /// リンク先の枠ID
        /// </summary>
        public int LinkAreaID
        {
            get;
            set;
        }

        /// <summary>
        /// 取込み対象かどうか
        /// </summary>
        public bool IsImport
        {
            get;
            set;
        }

        /// <summary>
        /// 取込み済みかどうか
        /// </summary>
        public bool IsImported
        {
            get;
            set;
        }

        public string FrameAreaID
        {
            get;
            set;
        }

        public string NumberAreaID
        {
            get;
            set;
        }

        public string BgAreaID
        {
            get;
            set;
        }

        public string GuideAreaID
        {
            get;
            set;
        }

        public string LinknumAreaID
        {
            get;
            set;
        }

        public string HtmlData
        {
            get;
            set;
        }

        public bool IsCheckText
        {
            get;
            set;
        }
    }
}
