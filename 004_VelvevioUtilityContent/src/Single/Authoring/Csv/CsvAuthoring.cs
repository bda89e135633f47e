/*
 * Writes a project as seven UTF-8 CSV files in one folder: head, meta, phrase, section, skippable,
 * audio and file. OpenProject creates or overwrites all seven and wraps each stream in a
 * comma-separated writer; most Set and Add overrides then append rows to them, and CloseProject
 * disposes the streams. The writer fields are set only by OpenProject, so the other members throw
 * on a null field if it has not succeeded first. Every member that writes holds one shared write
 * lock, so concurrent calls run one at a time.
 */
using System;
using System.Data.Linq;
using System.Text;
using System.IO;
using System.Threading;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring.Core;
using Velvevio.Utility.FileFormat.Csv;

namespace Velvevio.Utility.Content.Single.Authoring.Csv
{
    /// <summary>
    /// csv形式のデータファイルを編集するクラスです。
    /// </summary>
    public class CsvAuthoring : BaseAuthoring
    {
        #region メンバー変数

        /// <summary>encodingの名前</summary>
        protected const string Encoding = "utf-8";

        /// <summary>TTSタイプ：SAPI</summary>
        protected const Int16 TtsSapi = 8;

        /// <summary>SAPI音声の分割子</summary>
        protected const string SapiVoiceSplit = "<sapivoice>";

        /// <summary>書き込み中を示すReaderWriterLockSlim</summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>head.csv用のStreamWriter</summary>
        protected StreamWriter headWriter;

        /// <summary>head.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter headSvw;

        /// <summary>meta.csv用のStreamWriter</summary>
        protected StreamWriter metaWriter;

        /// <summary>meta.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter metaSvw;

        /// <summary>phrase.csv用のStreamWriter</summary>
        protected StreamWriter phraseWriter;

        /// <summary>phrase.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter phraseSvw;

        /// <summary>section.csv用のStreamWriter</summary>
        protected StreamWriter sectionWriter;

        /// <summary>section.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter sectionSvw;

        /// <summary>skippable.csv用のStreamWriter</summary>
        protected StreamWriter skippableWriter;

        /// <summary>skippable.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter skippableSvw;

        /// <summary>audio.csv用のStreamWriter</summary>
        protected StreamWriter audioWriter;

        /// <summary>audio.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter audioSvw;

        /// <summary>file.csv用のStreamWriter</summary>
        protected StreamWriter fileWriter;

        /// <summary>file.csv用のSeparatedValueWriter</summary>
        protected SeparatedValueWriter fileSvw;

        #endregion

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CsvAuthoring()
        {
            // Only write locks are ever taken on this lock. It uses the default no-recursion
            // policy, so an override that calls another locking member of this class while holding
            // it throws LockRecursionException.
            this.rwlock = new ReaderWriterLockSlim();
        }

        /// <summary>
        /// プロジェクトフォルダを開きます。
        /// </summary>
        /// <param name="id">IDとなるプロジェクトフォルダの名称</param>
        /// <returns>成否</returns>
        public override bool OpenProject(string id)
        {
            // The lock covers all seven file creations, so no writing member can run against a
            // partly opened set of writers.
            rwlock.EnterWriteLock();
            try
            {
                // The id is used as the folder path itself; Path.Combine("proj", "head.csv") gives
                // "proj\head.csv" on Windows. The folder must already exist, because StreamWriter
                // does not create directories.
                string headpath = Path.Combine(id, "head.csv");
                // The false argument turns off appending, so a file left by an earlier project is
                // truncated and rewritten from its first row.
                this.headWriter = new StreamWriter(headpath, false, System.Text.Encoding.GetEncoding(Encoding));
                // Each SeparatedValueWriter is built on its StreamWriter; CloseProject disposes
                // only the StreamWriters.
                this.headSvw = new SeparatedValueWriter(headWriter, FieldSeparator.CSV);

                string metapath = Path.Combine(id, "meta.csv");
                this.metaWriter = new StreamWriter(metapath, false, System.Text.Encoding.GetEncoding(Encoding));
                this.metaSvw = new SeparatedValueWriter(metaWriter, FieldSeparator.CSV);

                string phrasepath = Path.Combine(id, "phrase.csv");
                this.phraseWriter = new StreamWriter(phrasepath, false, System.Text.Encoding.GetEncoding(Encoding));
                this.phraseSvw = new SeparatedValueWriter(phraseWriter, FieldSeparator.CSV);

                string sectionpath = Path.Combine(id, "section.csv");
                this.sectionWriter = new StreamWriter(sectionpath, false, System.Text.Encoding.GetEncoding(Encoding));
                this.sectionSvw = new SeparatedValueWriter(sectionWriter, FieldSeparator.CSV);

                string skippablepath = Path.Combine(id, "skippable.csv");
                this.skippableWriter = new StreamWriter(skippablepath, false, System.Text.Encoding.GetEncoding(Encoding));
                this.skippableSvw = new SeparatedValueWriter(skippableWriter, FieldSeparator.CSV);

                string audiopath = Path.Combine(id, "audio.csv");
                this.audioWriter = new StreamWriter(audiopath, false, System.Text.Encoding.GetEncoding(Encoding));
                this.audioSvw = new SeparatedValueWriter(audioWriter, FieldSeparator.CSV);

                string filepath = Path.Combine(id, "file.csv");
                this.fileWriter = new StreamWriter(filepath, false, System.Text.Encoding.GetEncoding(Encoding));
                this.fileSvw = new SeparatedValueWriter(fileWriter, FieldSeparator.CSV);

                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a missing folder or a file held by another process, is
                // reported as false rather than thrown; writer fields assigned before the failing
                // step keep their values.
                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクトフォルダを閉じます。
        /// </summary>
        /// <returns>成否</returns>
        public override bool CloseProject()
        {
            // Called without a successful OpenProject, the first Dispose hits a null field and
            // throws NullReferenceException, and the finally block still releases the lock. Unlike
            // in OpenProject, exceptions here are not caught.
            rwlock.EnterWriteLock();
            try
            {
                // Disposing each StreamWriter flushes its buffered rows and closes the file, so
                // rows written since OpenProject may not be in the files until this runs.
                this.headWriter.Dispose();
                this.metaWriter.Dispose();
                this.phraseWriter.Dispose();
                this.sectionWriter.Dispose();
                this.skippableWriter.Dispose();
                this.audioWriter.Dispose();
                this.fileWriter.Dispose();

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// エクスポート情報をセットします。
        /// </summary>
        /// <param name="info">コンテンツ情報</param>
        /// <returns>成否</returns>
        public override bool SetExportInfo(ContentInfo info)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Writes one head row: the Head type name, the generator, the format version and
                // the local time of this call, not any time carried in info. The '/' in the format
                // is the current culture's date separator, so the written date can differ between
                // cultures.
                this.headSvw.WriteLine(ElementType.Head.ToString(),
                                              info.Generator,
                                              info.FormatVersion.ToString(),
                                              DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// コンテンツ情報をセットします。
        /// </summary>
        /// <param name="info">コンテンツ情報</param>
        /// <returns>成否</returns>
        public override bool SetContentInfo(ContentInfo info)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Each meta row has the None type name, a fixed key and its value, written in this
                // fixed key order.
                this.metaSvw.WriteLine(ElementType.None.ToString(), "Title", info.Title);
                // Creators gives one row per entry, so two creators produce two Creators rows and
                // an empty list produces none. A null list throws before the remaining rows are
                // written, leaving the Title row already written.
                foreach (string creator in info.Creators)
                {
                    this.metaSvw.WriteLine(ElementType.None.ToString(), "Creators", creator);
                }
                this.metaSvw.WriteLine(ElementType.None.ToString(), "Publisher", info.Publisher);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "Date", info.Date);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "SourcePublisher", info.SourcePublisher);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "SourceDate", info.SourceDate);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "Isbn", info.Isbn);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "Language", info.Language);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "ContentIDTextuallyRuby", info.ContentIDTextuallyRuby);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "ContentIDAllRuby", info.ContentIDAllRuby);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "ContentID", info.ContentID);
                this.metaSvw.WriteLine(ElementType.None.ToString(), "EditLanguage", info.EditLanguage);
                // Narrators follows the same one-row-per-entry rule as Creators and forms the last
                // rows of the block.
                foreach (string narrator in info.Narrators)
                {
                    this.metaSvw.WriteLine(ElementType.None.ToString(), "Narrators", narrator);
                }
                

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// セクションエレメントを追加します。
        /// </summary>
        /// <param name="element">セクションエレメント</param>
        /// <param name="textpath">テキストのファイル名</param>
        /// <param name="textid">ファイル名に対するID</param>
        /// <returns>成否</returns>
        public override bool AddSectionElement(SectionElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Writes the section row to section.csv and, under the same lock, its file row to
                // file.csv, so the two files receive their rows for a section together.
                this.sectionSvw.WriteLine(ElementType.Section.ToString(),
                                                 element.SyncID,
                                                 element.Level.ToString(),
                                                 element.Value,
                                                 element.Comment,
                                                 element.VoiceLength.ToString());

                // Only the file name part of element.TextPath is kept: a path such as
                // C:\book\text01.xml is written as text01.xml, and the row links it to the
                // section's SyncID.
                this.fileSvw.WriteLine(ElementType.File.ToString(),
                                              Path.GetFileName(element.TextPath),
                                              element.SyncID,
                                              element.VerticalWrite.ToString());

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// スキッパブルエレメントを追加します。
        /// </summary>
        /// <param name="element">スキッパブルエレメント</param>
        /// <param name="textpath">テキストのファイル名</param>
        /// <param name="textid">ファイル名に対するID</param>
        /// <returns>成否</returns>
        public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Writes one row to skippable.csv holding the sync ID, the skippable type name,
                // the value and the auto-page flag as True or False.
                this.skippableSvw.WriteLine(ElementType.Skippable.ToString(),
                                                   element.SyncID,
                                                   element.Type.ToString(),
                                                   element.Value,
                                                   element.IsAutoPage.ToString());

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ブロック要素を追加します。
        /// </summary>
        /// <param name="element">ブロック要素</param>
        /// <param name="textpath">テキストのファイル名</param>
        /// <param name="textid">ファイル名に対するID</param>
        /// <returns>成否</returns>
        public override bool AddBlockElement(BlockElement element, string textpath, string textid)
        {
            // Reports success without taking the lock or writing any row, so block elements
            // produce nothing in the CSV files.
            return true;
        }

        /// <summary>
        /// テキスト要素を追加します。
        /// </summary>
        /// <param name="element">テキスト要素</param>
        /// <returns>成否</returns>
        public override bool AddTextElement(TextElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                string comment = element.Comment;
                // For TTS type 8 with no Voice set, the SAPI voice is appended to the comment
                // after the <sapivoice> separator. A comment of "memo" with SapiVoice "V1" becomes
                // "memo<sapivoice>V1", and an empty or null comment becomes "<sapivoice>V1";
                // otherwise the comment is written unchanged.
                if(element.TtsType == TtsSapi && string.IsNullOrEmpty(element.Voice))
                {
                    if (string.IsNullOrEmpty(comment))
                    {
                        comment = string.Empty + SapiVoiceSplit + element.SapiVoice;
                    }
                    else
                    {
                        comment = comment + SapiVoiceSplit + element.SapiVoice;
                    }
                }

                // The phrase row holds the sync ID, text type, the possibly extended comment,
                // mark, TTS type and TextID; the element's text itself is not part of this row.
                this.phraseSvw.WriteLine(ElementType.Text.ToString(),
                                                element.SyncID,
                                                element.TextType.ToString(),
                                                comment,
                                                element.Mark.ToString(),
                                                element.TtsType.ToString(),
                                                element.TextID);

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを設定します。
        /// </summary>
        /// <param name="element">オーディオエレメント</param>
        /// <returns>成否</returns>
        public override bool AddAudioElement(AudioElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Writes one audio row with the sync ID, audio path, begin position and length as
                // their ToString text, and the sync type; a null AudioPath throws because ToString
                // is called on it.
                this.audioSvw.WriteLine(ElementType.Audio.ToString(),
                                               element.SyncID,
                                               element.AudioPath.ToString(),
                                               element.MillsBegin.ToString(),
                                               element.Length.ToString(),
                                               element.SyncType.ToString());

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
    }
}
