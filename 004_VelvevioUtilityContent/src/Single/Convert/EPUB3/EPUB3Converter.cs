/*
 * Drives an EPUB3 conversion on top of AbstractConverter and supplies EPUB3 navigation and SMIL
 * converters. For each text passed to AddSyncElement, AddTextElement asks event handlers for an
 * audio clip and renames the source to its output XHTML name. It then lets ConvertText handlers
 * rewrite the text with a new ID and writes the text and its clip to the current SMIL. Along the
 * way it collects text, SMIL and audio file names and the play time of each SMIL, and
 * CloseNaviFile lists them in the OPF before the navigation files close. ConvertContent resets
 * these collections for each run.
 */
namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;

    using Velvevio.Utility.Content.Element;
    using Velvevio.Utility.Content.Single.Analyze.Core;
    using Velvevio.Utility.Content.Single.Convert.Core;
    using Velvevio.Utility.Event;

    public class EPUB3Converter : AbstractConverter
    {
        /// <summary>
        /// File names gathered during a run. The sets drop repeats, and CloseNaviFile turns each
        /// name into an OPF entry, except text files ending in .dtd or .ent.
        /// </summary>
        protected HashSet<string> textFileList;
        protected HashSet<string> syncFileList;
        protected HashSet<string> audioFileList;

        /// <summary>
        /// Counter and cache used by GerenateDtbookName: the last source path seen and the output
        /// name given to it.
        /// </summary>
        protected int dtbCount;
        protected string prevHtmlPath;
        protected string prevXmlName;

        /// <summary>変換先のパスを保持します</summary>
        protected string convertPath;

        /// <summary>検索したskippableTypeの値を保持する変数</summary>
        protected ElementType skippableType;

        /// <summary>
        /// 初期化
        /// </summary>
        public EPUB3Converter()
        {
            this.textFileList = new HashSet<string>();
            this.syncFileList = new HashSet<string>();
            this.audioFileList = new HashSet<string>();

            this.dtbCount = 0;
            this.prevHtmlPath = string.Empty;
            this.prevXmlName = string.Empty;
        }

        public virtual event ReturnObjectEventHandler<SimpleEventArgs<TextElement>> ConvertText2Audio;
        public virtual event System.EventHandler<SimpleEventArgs<Dictionary<string, string>>> ConvertText;
        public override event ReturnObjectEventHandler<SimpleEventArgs<string[]>> ConvertCopyFile;

        public TextElement TTSTextElement { get; private set; }

        public override bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
        {
            // input情報をフィールド変数として取り出す
            this.convertPath = path;

            // 初期化
            this.dtbCount = 0;
            // ElementType.None clears any skippable type left over from an earlier run.
            this.skippableType = ElementType.None;

            this.textFileList.Clear();
            this.syncFileList.Clear();
            this.audioFileList.Clear();

            // The analyzer's content info takes the ID and the writing direction from the
            // conversion settings before the base conversion runs.
            analyzer.ContentInfo.ContentID = info.ContentID;
            analyzer.ContentInfo.IsVertical = info.CntInfo.IsVertical;

            return base.ConvertContent(analyzer, path, info);
        }

        protected override INaviConverter CreateNaviConverter()
        {
            var converter = new EPUB3NaviConverter();
            // Unlike the audio-only converter, this declares both audio and text to the OPF.
            converter.OpfCreator.ExistAudio = true;
            converter.OpfCreator.ExistText = true;

            return converter;
        }

        protected override ISyncConverter CreateSyncConverter()
        {
            return new EPUB3SyncConverter();
        }

        /// <summary>
        /// ナビゲーションファイルを閉じます。
        /// </summary>
        /// <returns>ナビゲーションファイルを閉じるのに成功すれば true、そうでなければ false</returns>
        protected override bool CloseNaviFile()
        {
            var converter = (EPUB3NaviConverter)this.naviConverter;

            foreach (string textFile in this.textFileList)
            {
                // Text files ending in .dtd or .ent are left out of the OPF; any other
                // registration that fails stops the close with false.
                if (!Path.GetExtension(textFile).Equals(".dtd", System.StringComparison.OrdinalIgnoreCase) &&
                    !Path.GetExtension(textFile).Equals(".ent", System.StringComparison.OrdinalIgnoreCase) &&
                    !converter.SetContentFile(textFile))
                {
                    return false;
                }
            }

            int count = 0;
            foreach (string syncFile in this.syncFileList)
            {
                // The count-th SMIL gets playTimePerSmil[count], the clip time summed for it while
                // texts were added; an empty list gives 0 for every file.
                if (!converter.SetContentFile(syncFile, this.playTimePerSmil.Count == 0 ? 0 : this.playTimePerSmil[count]))
                {
                    return false;
                }

                count++;
            }

            foreach (string audioFile in this.audioFileList)
            {
                // A null entry ends the audio registration, so no file after it is listed.
                if (null == audioFile)
                {
                    break;
                }

                if (!converter.SetContentFile(audioFile))
                {
                    return false;
                }
            }

            // The OPF's own path goes to container.xml before the base close runs.
            if (!converter.SetOpfFile(this.convertPath))
            {
                return false;
            }

            return base.CloseNaviFile();
        }

        /// <summary>
        /// SMILファイルを作成します。
        /// </summary>
        /// <param name="name">SMILファイルのパス</param>
        /// <returns>SMILファイルの作成に成功すれば true、そうでなければ false</returns>
        protected override bool CreateSyncFile(string name)
        {
            // Adds a zero time slot for this SMIL, and AddTextElement then adds clip durations to
            // it.
            this.syncFileList.Add(name);
            this.playTimePerSmil.Add(0); // 要素をセットしておかないと３番目以降の smil のインデックスにアクセスできなくて落ちる

            return base.CreateSyncFile(name);
        }

        /// <summary>
        /// 同期要素を追加します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="element">追加する要素（SeqElement,ParElement,TextElement）</param>
        /// <returns>同期要素の追加に成功すれば true、そうでなければ false</returns>
        protected override bool AddSyncElement(object parent, BaseElement element)
        {
            if (element is SeqElement)
            {
                string id = null;
                // Only a seq whose class is "table" gets a generated ID; other seqs pass null.
                // Every par gets a new sync ID.
                if ("table".Equals(element.Class))
                {
                    id = this.MakeTableID();
                }

                this.syncConverter.AddSeqElement(parent, (SeqElement)element, null, null, id);
            }
            else if (element is ParElement)
            {
                this.syncConverter.AddParElement(parent, (ParElement)element, null, null, this.MakeSyncID());
            }
            else if (element is TextElement)
            {
                // Other element types are ignored, and the result is true whatever the sync
                // converter returns.
                this.AddTextElement(parent, (TextElement)element);
            }

            return true;
        }

        /// <summary>
        /// テキスト要素を追加します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="text">追加するテキスト要素</param>
        protected virtual void AddTextElement(object parent, TextElement text)
        {
            // テキスト要素を音声要素に変換
            AudioElement audio = this.ConvertText2AudioImpl(text);

            // The clip is requested before this rename, so handlers see the original source Url.
            // Afterwards Url holds the output XHTML name, which is used for the OPF list and as
            // XmlName for ConvertText.
            text.Url = this.GerenateDtbookName(text.Url);

            this.textFileList.Add(text.Url);
            // ConvertTextImpl may replace TextID, so it runs before the sync converter writes the
            // text, and the sync converter receives the rewritten ID.
            this.ConvertTextImpl(parent, text);
            this.syncConverter.AddTextElement(parent, text, null, null, null);

            // 音声要素をsmilファイルに書き込む
            if (audio != null)
            {
                this.syncConverter.AddAudioElement(parent, audio, null);
                // Every clip adds to the current SMIL's time. Clips 0–1500 and then 1500–4000
                // from one file give 1500 + 2500 = 4000.
                this.audioFileList.Add(audio.AudioPath);
                this.playTimePerSmil[this.syncFileList.Count - 1] += audio.MillsEnd - audio.MillsBegin;

                // TotalTime sums clip durations across all SMIL files of the run.
                this.contentInfo.TotalTime += (audio.MillsEnd - audio.MillsBegin);
            }
        }

        /// <summary>
        /// テキスト要素を音声要素に変換します。
        /// </summary>
        /// <param name="text">テキスト要素</param>
        /// <returns>変換した音声要素</returns>
        protected virtual AudioElement ConvertText2AudioImpl(TextElement text)
        {
            // Stored first, so handlers can read the element from the converter as well as from
            // the event args.
            this.TTSTextElement = text;

            // A negative TtsType or a missing handler gives no clip. A handler's result is cast to
            // AudioElement, so it must return one or null.
            if (0 <= text.TtsType && this.ConvertText2Audio != null)
            {
                return (AudioElement)this.ConvertText2Audio.Invoke(this, new SimpleEventArgs<TextElement>(text));
            }

            return null;
        }

        /// <summary>
        /// テキスト要素を変換します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="text">テキスト要素</param>
        protected virtual void ConvertTextImpl(object parent, TextElement text)
        {
            if (this.ConvertText != null && parent is XElement)
            {
                var p = (XElement)parent;

                // Only texts placed directly under a par are rewritten. p.Attribute("id") is
                // dereferenced, so that par must carry an id.
                if (p.Name.LocalName.Equals("par"))
                {
                    var arg = new SimpleEventArgs<Dictionary<string, string>>();
                    arg.Value = new Dictionary<string, string>();
                    arg.Value["HtmlPath"] = ((SectionElement)this.analyzer.Section).TextPath;
                    arg.Value["OldTextID"] = text.TextID;
                    // The new ID formats TextCount + 1 with FormatTextID, so with a count of 4 the
                    // placeholder gets 5; the count itself is not changed here.
                    arg.Value["NewTextID"] = string.Format(this.converterInfo.FormatTextID, ((EPUB3SyncConverter)this.syncConverter).TextCount + 1);
                    // SmilRef pairs the current SMIL file name with the par's id, e.g.
                    // a.smil#par0003.
                    arg.Value["SmilRef"] = string.Format("{0}#{1}", Path.GetFileName(((EPUB3SyncConverter)this.syncConverter).Path), p.Attribute("id").Value);
                    arg.Value["XmlName"] = text.Url;

                    // The text object takes the new ID before handlers run and keeps it for the
                    // sync write that follows.
                    text.TextID = arg.Value["NewTextID"];

                    this.ConvertText(this, arg);
                }
            }
        }

        protected override bool CopyFiles(string output)
        {
            foreach (string name in this.converterInfo.CopyFiles)
            {
                // Source files that do not exist are skipped silently.
                if (File.Exists(name))
                {
                    string newPath = string.Empty;
                    if (this.ConvertCopyFile != null)
                    {
                        // A handler receives { output, source } and returns the target path.
                        // Without a handler the file goes next to output under its own name.
                        newPath = (string)this.ConvertCopyFile.Invoke(this, new SimpleEventArgs<string[]>(new string[] { output, name }));
                    }
                    else
                    {
                        newPath = Path.Combine(Path.GetDirectoryName(output), Path.GetFileName(name));
                    }

                    File.Copy(name, newPath, true);
                    // Attributes are reset to Normal, which clears flags such as read-only that
                    // the copy keeps, and all three timestamps are set to the same moment.
                    File.SetAttributes(newPath, FileAttributes.Normal);

                    var dt = System.DateTime.Now;
                    File.SetCreationTime(newPath, dt);
                    File.SetLastAccessTime(newPath, dt);
                    File.SetLastWriteTime(newPath, dt);

                    // Copies are listed as text files, so CloseNaviFile puts them in the OPF.
                    this.textFileList.Add(newPath);
                    this.copyFiles.Add(newPath);
                }
            }

            return true;
        }

        protected virtual string GerenateDtbookName(string textPath)
        {
            // Defaults to the cached name, so an empty path, or the same source as last time,
            // reuses the previous output name.
            string xmlPath = this.prevXmlName;

            if (!string.IsNullOrEmpty(textPath))
            {
                if (!textPath.Equals(this.prevHtmlPath))
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatTextName))
                    {
                        // With a name format, the base GerenateTextFileName updates xmlPath and
                        // dtbCount. When it reports true, the sync converter's text counter
                        // restarts, so new text IDs count from 1 again.
                        if (this.GerenateTextFileName(ref xmlPath, ref this.dtbCount, this.converterInfo.FormatTextName, ((SectionElement)this.analyzer.Section).Level))
                        {
                            ((EPUB3SyncConverter)this.syncConverter).TextCount = 0;
                        }
                    }
                    else
                    {
                        // Without a format, the source name is kept with an .xhtml extension:
                        // C:\src\ch01.html gives ch01.xhtml.
                        xmlPath = Path.ChangeExtension(Path.GetFileName(textPath), ".xhtml");
                    }

                    // Caching both names lets every following text from the same source skip the
                    // renaming.
                    prevHtmlPath = textPath;
                    prevXmlName = xmlPath;
                }
            }

            return xmlPath;
        }
    }
}
