namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// コンテンツブロックオペレーション情報
    /// </summary>
    public class OperationItemBlock : OperationItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OperationItemBlock()
        {

        }


    }
}
