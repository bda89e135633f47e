namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// HTMLオペレーション情報
    /// </summary>
    public class OperationItemHtml : OperationItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OperationItemHtml()
        {

        }

        /// <summary>
        /// 変更値 （offset情報, clipbegin情報, clipend情報）
        /// </summary>
        public object ChangeValue { get; set; }
    }
}
