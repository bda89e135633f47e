/*
 * Event data carrying the identifiers of a reached element: navigation ID, sync ID, class, name,
 * default-skip and override flags, and the element type. The parameterless constructor empties
 * NaviID, SyncID and Name, and the second constructor stores its three arguments as given, null
 * included. In both, Class stays null, the two flags stay false and Type stays at
 * default(ElementType).
 */
using System;

using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Event
{
    /// <summary>
    /// 到達IDイベント（コンテンツブロック取得(下位)用 イベント）
    /// </summary>
    public class ReachedIDEventArgs : EventArgs
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public ReachedIDEventArgs()
        {
            // Class is not set in either constructor, so handlers have to allow for a null value
            // there.
            this.NaviID = string.Empty;
            this.SyncID = string.Empty;
            this.Name = string.Empty;
        }

        /// <summary>
        /// 名前ID属性を指定して初期化を行うコンストラクタ
        /// </summary>
        /// <param name="naviID">NAVIID</param>
        /// <param name="syncID">SyncID</param>
        /// <param name="name">名前属性</param>
        public ReachedIDEventArgs(string naviID, string syncID, string name)
        {
            // IsDefaultSkip, IsOverride, Class and Type can only be filled through their
            // properties after construction.
            this.NaviID = naviID;
            this.SyncID = syncID;
            this.Name = name;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 要素NAVIID属性
        /// </summary>
        public string NaviID
        {
            get;
            set;
        }

        /// <summary>
        /// 要素SyncID属性
        /// </summary>
        public string SyncID
        {
            get;
            set;
        }

        /// <summary>
        /// 要素ClassOriginal属性
        /// </summary>
        public string Class
        {
            get;
            set;
        }

        /// <summary>
        /// 要素Name属性
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 要素本文のdefault_skip属性
        /// </summary>
        public bool IsDefaultSkip
        {
            get;
            set;
        }

        /// <summary>
        /// SMILヘッダ情報のoverride属性
        /// </summary>
        public bool IsOverride
        {
            get;
            set;
        }

        /// <summary>
        /// 要素タイプ
        /// </summary>
        public ElementType Type
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
