namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// デバイス情報
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 番号
        /// </summary>
        private int deviceNo;

        /// <summary>
        /// ベンダID
        /// </summary>
        private string venderId;

        /// <summary>
        /// プロダクトID
        /// </summary>
        private string productId;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceInfo(int no, string vid, string pid)
        {
            // Values are stored as given, without checks, and null IDs are accepted. There are no
            // setters, so an instance is fixed after construction.
            deviceNo = no;
            venderId = vid;
            productId = pid;
        }

        /// <summary>
        /// 番号
        /// </summary>
        public int DeviceNo 
        { 
            get { return deviceNo; } 
        }

        /// <summary>
        /// ベンダID
        /// </summary>
        public string VenderId
        {
            get { return venderId; }
        }

        /// <summary>
        /// プロダクトID
        /// </summary>
        public string ProductId
        {
            get { return productId; }
        }
    }
}
