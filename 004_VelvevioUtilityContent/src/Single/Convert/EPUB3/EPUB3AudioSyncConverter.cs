/*
 * SMIL writer for audio-only output that narrows what the base sync converter writes. Flags reset
 * by CreateSyncFile make each SMIL file hold a single reused par for non-skippable content, while
 * each skippable par is added on its own. Texts whose types fall outside a bitmask are dropped.
 * Each accepted text closes the current audio seq so that the next clip opens a new one, and the
 * clips in between are grouped into that seq.
 */
namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
    using System.Xml.Linq;
    using Velvevio.Utility.Content.Element;

    /// <summary>
    /// EPUB3音声同期要素変換クラス
    /// </summary>
    public class EPUB3AudioSyncConverter : EPUB3SyncConverter
    {
        /// <summary>同期ファイルに追加するテキスト種別のビットマスク</summary>
        protected const int SyncTextTypeMask = 0xBFC80;

        /// <summary>オーディオSEQ要素を追加したかどうかを示す値</summary>
        protected bool isAddAudioSeq;

        /// <summary>オーディオSEQ要素</summary>
        protected XElement seqElement;

        /// <summary>par要素を追加したかどうかを示す値</summary>
        protected bool isAddPar;

        /// <summary>par要素</summary>
        protected XElement parElement;

        /// <summary>
        /// SMILファイルを作成します。
        /// </summary>
        /// <param name="syncPath">SMILファイルのパス</param>
        /// <returns>SMILファイルの作成に成功すれば true、そうでなければ false</returns>
        public override bool CreateSyncFile(string syncPath)
        {
            // Both flags restart per SMIL file, so the first par and the first clip of a new file
            // create fresh elements.
            this.isAddAudioSeq = false;
            this.isAddPar = false;

            return base.CreateSyncFile(syncPath);
        }

        /// <summary>
        /// 親要素を取得します。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>親要素オブジェクト</returns>
        public override object GetParent(object obj)
        {
            // body is the top and has no parent. An audio element returns its grandparent, one
            // step above the element that holds it; any other element returns its direct parent.
            if (obj is XElement)
            {
                var elem = (XElement)obj;
                if (elem.Name.LocalName.Equals("body"))
                {
                    return null;
                }
                else if (elem.Name.LocalName.Equals("audio"))
                {
                    return elem.Parent.Parent;
                }
                else
                {
                    return elem.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// par要素を追加します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="par">追加するpar要素</param>
        /// <param name="naviName">ナビゲーションファイルのファイル名</param>
        /// <param name="naviID">ナビゲーションファイルのポイントID</param>
        /// <param name="syncID">同期ファイルのポイントID</param>
        /// <returns>par要素の追加に成功すれば true、そうでなければ false</returns>
        public override bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID)
        {
            // The first par of a file and every skippable par go to the base. Later non-skippable
            // pars are not added; instead last is set back to the stored par. A skippable par also
            // replaces the stored par.
            if (!this.isAddPar || par.IsSkippable)
            {
                if (base.AddParElement(parent, par, naviName, naviID, syncID))
                {
                    this.isAddPar = true;
                    parElement = last;
                }
            }
            else
            {
                last = parElement;
            }

            return true;
        }

        /// <summary>
        /// テキスト要素を追加します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="text">追加するテキスト要素</param>
        /// <param name="naviName">ナビゲーションファイルのファイル名</param>
        /// <param name="naviID">ナビゲーションファイルのポイントID</param>
        /// <param name="syncID">同期ファイルのポイントID</param>
        /// <returns>テキスト要素の追加に成功すれば true、そうでなければ false</returns>
        public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
        {
            // Only types that share a bit with SyncTextTypeMask are written. Clearing
            // isAddAudioSeq makes the next AddAudioElement open a fresh seq.
            if (0 < ((int)text.TextType & SyncTextTypeMask))
            {
                this.isAddAudioSeq = false;
                return base.AddTextElement(parent, text, naviName, naviID, syncID);
            }

            return true;
        }

        /// <summary>
        /// 音声要素を追加します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="audio">追加する音声要素</param>
        /// <param name="syncID">同期ファイルのポイントID</param>
        /// <returns>音声要素の追加に成功すれば true、そうでなければ false</returns>
        public override bool AddAudioElement(object parent, AudioElement audio, string syncID)
        {
            // The seq is opened under the parent given with the first clip after a reset. Later
            // clips ignore parent and go to the stored seq.
            if (!this.isAddAudioSeq)
            {
                if (this.AddSeqElement(parent, new SeqElement(), string.Empty, string.Empty, string.Empty))
                {
                    this.isAddAudioSeq = true;
                    this.seqElement = this.last;
                }
            }

            return base.AddAudioElement(this.seqElement, audio, syncID);
        }
    }
}
