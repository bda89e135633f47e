/*
 * Base DAISY 2.02 converter that sets up per-run state and the content's multimedia type, then
 * hands the work to the AbstractConverter pipeline. It creates the Daisy2 navigation and sync
 * converters and passes its FileEncoding to them. It raises two events for text elements:
 * ConvertText2Audio returns an AudioElement for speech, and ConvertText receives a dictionary that
 * describes a renumbered text id. GerenateTextName chooses the file that text references point to:
 * the same HTML file is reused until the source path changes, and the ncc file is used when there
 * is no text output. The HashSets hold the sync and audio file paths for one ConvertContent run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy2
{

    /// <summary>
    /// コンテンツ変換クラス
    /// </summary>
    public class Daisy2Converter : AbstractConverter
    {

        #region field

        /// <summary>出力ファイル一覧</summary>
        protected HashSet<string> syncFileList;

        /// <summary>出力ファイル一覧</summary>
        protected HashSet<string> audioFileList;

        /// <summary>dtb作成数</summary>
        protected int dtbCount;

        /// <summary>直前のパス</summary>
        protected string prevHtmlPath;

        /// <summary>直前の名称</summary>
        protected string prevXmlName;

        /// <summary>対象ファイルパス</summary>
        protected string convertPath;

        /// <summary>出力対象除外フラグ</summary>
        protected ElementType skippableType;
        #endregion

        #region constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Daisy2Converter()
        {
            // The lists and counters are reset again at the start of every ConvertContent call;
            // here they only get initial values.
            syncFileList = new HashSet<string>();
            audioFileList = new HashSet<string>();
            dtbCount = 0;
            // Empty strings let the first real path in GerenateTextName count as a change.
            prevHtmlPath = string.Empty;
            prevXmlName = string.Empty;
        }
        #endregion

        #region event handring

        /// <summary>
        /// 文章⇒音声イベントハンドラ
        /// </summary>
        public virtual event ReturnObjectEventHandler<SimpleEventArgs<TextElement>> ConvertText2Audio;

        /// <summary>
        ///文章⇒文章イベントハンドラ
        /// </summary>
        public virtual event EventHandler<SimpleEventArgs<Dictionary<string, string>>> ConvertText;

        /// <summary>
        /// 読み上げ中Textエレメント
        /// </summary>
        public TextElement TTSTextElement { get; private set; }

        /// <summary>
        /// 変換先のファイル文字コード
        /// </summary>
        public Encoding FileEncoding { get; set; }
        #endregion

        #region method

        /// <summary>
        /// コンテンツ変換
        /// </summary>
        /// <param name="analyzer">解析クラス</param>
        /// <param name="path">出力先パス</param>
        /// <param name="info">変換情報</param>
        /// <returns>true:成功/false:失敗</returns>
        public override bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
        {
            // All run state is reset so that one instance can convert several contents one after
            // another.
            convertPath = path;
            dtbCount = 0;
            skippableType = ElementType.None;
            syncFileList.Clear();
            audioFileList.Clear();

            // Text-output together with part-audio gives textPartAudio, text-output alone gives
            // audioFullText, and everything else gives audioNCX; the navigation converter later
            // writes this as ncc:multimediaType.
            analyzer.ContentInfo.ContentID = info.ContentID;
            if (info.IsTextOutput)
            {
                if (info.IsPartAudioOutput)
                {
                    analyzer.ContentInfo.MultimediaType = MultimediaType.textPartAudio;
                }
                else
                {
                    analyzer.ContentInfo.MultimediaType = MultimediaType.audioFullText;
                }
            }
            else
            {
                analyzer.ContentInfo.MultimediaType = MultimediaType.audioNCX;
            }

            // The rest of the conversion, including the calls to the Add* hooks, happens in the
            // base class.
            return base.ConvertContent(analyzer, path, info);
        }

        /// <summary>
        /// NAVI変換クラス生成
        /// </summary>
        /// <returns></returns>
        protected override INaviConverter CreateNaviConverter()
        {
            // The navigation converter's constructor sets UTF-8, but this initializer runs
            // afterwards and replaces it with this converter's FileEncoding.
            return new Daisy2NaviConverter() { FileEncoding = this.FileEncoding };
        }

        /// <summary>
        /// synchronize変換クラス生成
        /// </summary>
        /// <returns></returns>
        protected override ISyncConverter CreateSyncConverter()
        {
            // Daisy2AudioConverter overrides this method to create its own sync converter.
            return new Daisy2SyncConverter() { FileEncoding = this.FileEncoding };
        }

        /// <summary>
        /// 文章⇒音声イベント
        /// </summary>
        /// <param name="text">文章要素</param>
        /// <returns>音声要素</returns>
        protected virtual AudioElement ConvertText2AudioImpl(TextElement text)
        {
            // The element is stored before the event is raised, so a handler can read it through
            // TTSTextElement; it remains stored after the call.
            this.TTSTextElement = text;
            
            // A negative TtsType skips speech even when a handler is attached.
            if (0 <= text.TtsType && ConvertText2Audio != null)
            {
                // The handler's return value is cast directly to AudioElement.
                return (AudioElement)ConvertText2Audio(this, new SimpleEventArgs<TextElement>(text));
            }

            // A null result tells the caller that there is no audio to add for this text.
            return null;
        }

        /// <summary>
        /// 文章⇒文章イベント
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="text">文章要素</param>
        protected virtual void ConvertTextImpl(object parent, TextElement text)
        {
            // The event is raised only when the parent is a par XElement; any other parent leaves
            // TextID unchanged.
            if (this.ConvertText != null &&
                parent is System.Xml.Linq.XElement &&
                ((System.Xml.Linq.XElement)parent).Name.LocalName.Equals("par"))
            {
                SimpleEventArgs<Dictionary<string, string>> args = new SimpleEventArgs<Dictionary<string, string>>();
                args.Value = new Dictionary<string, string>();
                // Casts analyzer.Section to SectionElement to read the HTML path of the current
                // section.
                args.Value["HtmlPath"] = ((SectionElement)analyzer.Section).TextPath;
                args.Value["OldTextID"] = text.TextID;
                // The new id is numbered from the sync converter's TextCount plus one, so it
                // matches the position the text will take in the sync file.
                args.Value["NewTextID"] = string.Format(converterInfo.FormatTextID, ((Daisy2SyncConverter)syncConverter).TextCount + 1);
                // Builds the back-reference as sync file name + "#" + current sync id, for example
                // "s0001.smil#p5".
                args.Value["SmilRef"] = string.Format("{0}#{1}", Path.GetFileName(((Daisy2SyncConverter)syncConverter).Path), curSyncID);
                args.Value["XmlName"] = text.Url;

                // TextID is replaced before the event is raised, so the sync text element added
                // afterwards uses the new id.
                text.TextID = args.Value["NewTextID"];
                this.ConvertText(this, args);
            }
        }

        /// <summary>
        /// Text要素出力ファイル名の生成
        /// </summary>
        /// <param name="textPath">文章要素のパス</param>
        /// <returns>出力ファイル名</returns>
        protected virtual string GerenateTextName(string textPath)
        {
            // A path that is empty or unchanged returns the previous name, so consecutive text
            // elements from one source share one output file.
            string textName = prevXmlName;
            if (converterInfo.IsTextOutput)
            {
                // A new output name is created only when the source path changes.
                if (!string.IsNullOrEmpty(textPath) && !textPath.Equals(prevHtmlPath))
                {
                    if (!string.IsNullOrEmpty(converterInfo.FormatTextName))
                    {
                        // GerenateTextFileName changes textName and dtbCount through ref, using
                        // the name format and the current section level.
                        GerenateTextFileName(
                            ref textName,
                            ref dtbCount,
                            converterInfo.FormatTextName,
                            ((SectionElement)analyzer.Section).Level);
                    }
                    else
                    {
                        // With no format, the source name keeps its base and gets an .html
                        // extension; for example, "chap1.xml" becomes "chap1.html".
                        textName = Path.ChangeExtension(Path.GetFileName(textPath), ".html");
                    }
                    // Both values are remembered so that later calls with the same source path get
                    // the same name.
                    prevHtmlPath = textPath;
                    prevXmlName = textName;
                }
            }
            else
            {
                // Without text output, text references point to the navigation file's name.
                textName = ((Daisy2NaviConverter)naviConverter).NccName;
            }

            return textName;
        }
        #endregion

    }
}
