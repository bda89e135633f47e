/*
 * Boundary element carrying only an alignment string for its contents. The constructor sets the
 * type to Boundary and the alignment to empty, and no alignment value is checked.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// Boundary要素
    /// </summary>
    public class BoundaryElement : BaseElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public BoundaryElement() : base()
        {
            this.Type = ElementType.Boundary;
            this.Align = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// Boundary要素の中の内容の配置方向
        /// </summary>
        public string Align
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
