using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring.Core;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// シンクファイル変換
    /// </summary>
    public abstract class AbstractSyncConverter : ISyncConverter
    {
        /// <summary>
        /// オーサリング
        /// </summary>
        protected IAuthoring authoring;

        /// <summary>
        /// シンクファイル生成
        /// </summary>
        /// <param name="syncPath">ファイル名</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool CreateSyncFile(string syncPath)
        {
            // Every member here does nothing and reports success. A derived converter overrides
            // what its format needs, and other elements are dropped silently.
            return true;
        }

        /// <summary>
        /// シンクファイル保存
        /// </summary>
        /// <param name="save">保存するか</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool CloseSyncFile(bool save)
        {
            return true;
        }

        /// <summary>
        /// シンク構造設定
        /// </summary>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool SetSyncStructure()
        {
            return true;
        }

        /// <summary>
        /// シンク情報を設定
        /// </summary>
        /// <param name="info">コンテンツ情報</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool SetSyncInfo(ContentInfo info)
        {
            return true;
        }

        /// <summary>
        /// Seqエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="seq">Seq</param>
        /// <param name="naviName">ナビ名</param>
        /// <param name="naviID">ナビID</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID)
        {
            // The core passes null for the names and IDs here. A par's generated sync ID arrives
            // as the last argument.
            return true;
        }

        /// <summary>
        /// Parエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="par">Par</param>
        /// <param name="naviName">ナビ名</param>
        /// <param name="naviID">ナビID</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID)
        {
            return true;
        }

        /// <summary>
        /// Textエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="text">テキスト</param>
        /// <param name="naviName">ナビ名</param>
        /// <param name="naviID">ナビID</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
        {
            return true;
        }

        /// <summary>
        /// Audioエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="audio">オーディオ</param>
        /// <param name="syncID">シンクID</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddAudioElement(object parent, AudioElement audio, string syncID)
        {
            // Both converters pass null for syncID. The simple converter puts the ID on the
            // element itself first.
            return true;
        }

        /// <summary>
        /// Imageエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="image">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddImageElement(object parent, ImageElement image)
        {
            // The simple converter calls the element methods below only when text output is
            // enabled.
            return true;
        }

        /// <summary>
        /// Tableエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="table">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddTableElement(object parent, TableElement table)
        {
            return true;
        }

        /// <summary>
        /// Frameエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="frame">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddFrameElement(object parent, FrameElement frame)
        {
            return true;
        }

        /// <summary>
        /// Boundaryエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="boundary">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddBoundaryElement(object parent, BoundaryElement boundary)
        {
            return true;
        }

        /// <summary>
        /// Listエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="list">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddListElement(object parent, ListElement list)
        {
            return true;
        }

        /// <summary>
        /// Brエレメント追加
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="br">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddBrElement(object parent, BrElement br)
        {
            return true;
        }

        /// <summary>
        /// Pタグ追加(テキスト出力用)
        /// </summary>
        /// <param name="parent">親となるオブジェクト</param>
        /// <param name="p">Pタグ</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool AddPElement(object parent, PtagElement p)
        {
            // This is called only when IsTextOutput is true.
            return true;
        }

        /// <summary>
        /// 親を生成
        /// </summary>
        public virtual object GetParent(object obj)
        {
            // GetParent and GetCurrent work as a pair. The core uses GetCurrent as the parent of
            // each child and GetParent when a level ends. Returning null puts everything at the
            // root, so override both or neither.
            return null;
        }

        /// <summary>
        /// 現在の親を取得
        /// </summary>
        public virtual object GetCurrent()
        {
            return null;
        }
    }
}
