using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring.Core;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// ナビファイル変換
    /// </summary>
    public abstract class AbstractNaviConverter : INaviConverter
    {
        /// <summary>
        /// オーサリング
        /// </summary>
        protected IAuthoring authoring;

        /// <summary>
        /// ナビファイル生成
        /// </summary>
        /// <param name="naviPath">ファイル名</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool CreateNaviFile(string naviPath)
        {
            // The base lifecycle methods succeed without doing anything. A derived class overrides
            // only the ones its format writes.
            return true;
        }

        /// <summary>
        /// Navi保存
        /// </summary>
        /// <param name="save">保存するか</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool CloseNaviFile(bool save)
        {
            return true;
        }

        /// <summary>
        /// ナビ構造設定
        /// </summary>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool SetNaviStructure()
        {
            return true;
        }

        /// <summary>
        /// ナビ情報を設定
        /// </summary>
        /// <param name="contentInfo">コンテンツ情報</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool SetNaviInfo(ContentInfo contentInfo)
        {
            return true;
        }

        /// <summary>
        /// セクション要素を追加
        /// </summary>
        /// <param name="section">セクション</param>
        /// <param name="phrase">フレーズ</param>
        /// <param name="naviID">ナビID</param>
        /// <param name="syncName">シンク名</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // phrase and naviID are ignored here; only the sync file name and sync ID reach
            // authoring. The derived class has to assign authoring before any Add call, or these
            // methods throw.
            return this.authoring.AddSectionElement(section, syncName, syncID);
        }

        /// <summary>
        /// スキッパブル要素を追加
        /// </summary>
        /// <param name="skippable">スキッパブル</param>
        /// <param name="phrase">フレーズ</param>
        /// <param name="naviID">ナビID</param>
        /// <param name="syncName">シンク名</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            return this.authoring.AddSkippableElement(skippable, syncName, syncID);
        }

        /// <summary>
        /// ブロック要素を追加
        /// </summary>
        /// <param name="block">ブロック</param>
        /// <param name="phrase">フレーズ</param>
        /// <param name="naviID">ナビID</param>
        /// <param name="syncName">シンク名</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddBlockElement(BlockElement block, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // The core converter never calls this; only the simple converter sends blocks to navi.
            return this.authoring.AddBlockElement(block, syncName, syncID);
        }
    }
}
