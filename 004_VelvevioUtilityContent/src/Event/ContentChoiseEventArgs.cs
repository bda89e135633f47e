using System;


namespace Velvevio.Utility.Content.Event
{
    /// <summary>
    /// コンテンツ選択イベント（コンテンツブロック取得(下位)用 イベント）
    /// </summary>
    public class ContentChoiseEventArgs : EventArgs
    {
        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public ContentChoiseEventArgs()
        {
        }
    }
}
