/*
 * Collects new sections, files, skippables, phrases and audio in memory lists and later writes
 * them to the project database in one transaction. Load clears the lists and seeds phraseOrder
 * from InsertID, so InsertID and TextFormat must be set before Load. Each Add method takes rwlock,
 * builds linked rows with ids and consecutive orders, applies the attribute pairs and appends the
 * rows to the lists. SyncAddElement then updates the project's text id counter, shifts existing
 * phrase orders when InsertID is set, binds audio to phrases by id, inserts everything and
 * recomputes section audio lengths. Close is overridden with an empty body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.DB.SqlServer.Express;
using System.IO;
using System.Transactions;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    public class DBAccessExCache : DBAccessEX
    {
        #region プロパティと初期化
        protected List<t_section> sectionlist;
        protected List<t_skippable> skippablelist;
        protected List<t_phrase> phraselist;
        protected List<t_audio> audiolist;
        protected List<t_file> filelist;
        /// <summary>
        /// Phrase id parsed from InsertID at load; 0 means new phrases are appended rather than
        /// inserted.
        /// </summary>
        protected long insertID;
        /// <summary>
        /// The next phraseorder to hand out; GetPhraseOrder() returns it and then increments it.
        /// </summary>
        protected long phraseOrder;
        /// <summary>
        /// The last numeric value seen on a normal page skippable, used to detect breaks in page
        /// numbering; reset to 0 on each load.
        /// </summary>
        protected int normalPageValue;

        /// <summary>
        /// Read by InitParam and SyncAddElement; a non-empty value must parse as a long.
        /// </summary>
        public string InsertID { get; set; }
        /// <summary>
        /// When set, a format string with one placeholder, used to build each text phrase's textid
        /// from a running counter.
        /// </summary>
        public string TextFormat { get; set; }
        /// <summary>
        /// The running textid counter; 0 means it has not yet been seeded from Project.maxtextid.
        /// </summary>
        public long TextID { get; set; }
        /// <summary>
        /// Ids of the sections collected since the last load, as strings, in the order they were
        /// added.
        /// </summary>
        public string[] InsertedSections
        {
            get
            {
                return Array.ConvertAll(sectionlist.ToArray(), section => { return section.sectionid.ToString(); });
            }
        }

        public DBAccessExCache(string path)
            : base(path)
        {
            sectionlist = new List<t_section>();
            skippablelist = new List<t_skippable>();
            phraselist = new List<t_phrase>();
            audiolist = new List<t_audio>();
            filelist = new List<t_file>();
        }

        /// <summary>
        /// Both Load overloads clear the lists after the base load, so a reload discards anything
        /// not yet synced.
        /// </summary>
        public override bool Load(string path)
        {
            bool result = base.Load(path);
            InitParam();
            return result;
        }

        public override bool Load(string path, System.IO.FileMode mode)
        {
            bool result = base.Load(path, mode);
            InitParam();
            return result;
        }

        /// <summary>
        /// Empty body: the base Close is not called.
        /// </summary>
        public override void Close(bool save)
        {
        }

        private void InitParam()
        {
            phraselist.Clear();
            audiolist.Clear();
            sectionlist.Clear();
            skippablelist.Clear();
            filelist.Clear();
            normalPageValue = 0;
            // Example: InsertID "42" starts numbering at the order of phrase 42, which
            // SyncAddElement later frees by shifting. With no InsertID the id is 0 and numbering
            // starts one past GetPhraseOrder(database, 0).
            if (!string.IsNullOrEmpty(InsertID))
            {
                insertID = long.Parse(InsertID);
            }
            else
            {
                insertID = 0;
            }
            TextID = 0;
            using (ProjectDataContext database = new ProjectDataContext(databasePath))
            {
                phraseOrder = GetPhraseOrder(database, insertID);
                if (insertID == 0)
                {
                    phraseOrder++;
                }
            }
        }
        #endregion

        #region Add element
        public override object AddSectionElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The section, file and phrase rows share one id, and the phrase links to both, so
                // SyncAddElement inserts them together.
                long id = GetMaxPhraseID();

                // セクション要素に対応した各テーブルの行
                var section = new t_section();
                section.projectid = Project.projectid;
                section.sectionid = id;
                section.enable = true;
                section.lastupdate = DateTime.Now;
                var file = new t_file();
                file.projectid = Project.projectid;
                file.fileid = id;
                file.enable = true;
                file.lastupdate = section.lastupdate;
                var phrase = new t_phrase();
                phrase.projectid = Project.projectid;
                phrase.phraseid = id;
                phrase.type = TypeSection;
                phrase.comment = string.Empty;
                phrase.tts = 0;
                phrase.phraseorder = GetPhraseOrder();
                phrase.enable = true;
                phrase.lastupdate = section.lastupdate;
                phrase.t_section = section;
                phrase.t_file = file;

                // Attributes are applied after linking because textid, textpath and verticalwrite
                // are written through section.t_phrase and its t_file.
                if (attrs != null)
                {
                    // 変更すべき属性を適用
                    foreach (var attr in attrs)
                    {
                        SetSectionAttribute(section, attr[0], attr[1]);
                    }
                }
                sectionlist.Add(section);
                filelist.Add(file);
                phraselist.Add(phrase);
                return section;
            }
            catch (Exception)
            {
                // Returns null on any failure and leaves the lists unchanged, because the rows are
                // added only after every attribute has been applied.
                return null;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public override object GetSectionElementConteinPhrase(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Ignores id and returns the most recently added section; Last throws if none has
                // been added.
                return sectionlist.Last<t_section>();      // 新規に追加した要素は常に末尾
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public override object AddSkippableElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The skippable and its phrase share one id. auto starts true and may be cleared
                // by the page check below.
                long maxid = GetMaxPhraseID();
                var skippable = new t_skippable();
                skippable.projectid = Project.projectid;
                skippable.skippableid = maxid;
                skippable.auto = true;
                skippable.enable = true;
                skippable.lastupdate = DateTime.Now;
                var phrase = new t_phrase();
                phrase.projectid = Project.projectid;
                phrase.phraseid = maxid;
                phrase.type = TypeSkippable;
                phrase.comment = string.Empty;
                phrase.tts = 0;
                phrase.phraseorder = GetPhraseOrder();
                phrase.enable = true;
                phrase.lastupdate = skippable.lastupdate;
                phrase.t_skippable = skippable;

                if (attrs != null)
                {
                    // 変更すべき属性を適用
                    foreach (var attr in attrs)
                    {
                        SetSkippableAttribute(skippable, attr[0], attr[1]);
                    }
                }

                // Numeric normal-page values are expected to run consecutively. After page 4, page
                // 5 keeps auto, while page 7 sets auto to false. normalPageValue becomes 7 in
                // either case, so the next check compares against it.
                if (skippable.type.Equals(DBAccess.TypePageNormal) && Regex.IsMatch(skippable.value, "^[0-9]+$"))
                {
                    int pageValue = int.Parse(skippable.value);
                    if (pageValue != normalPageValue + 1)
                    {
                        skippable.auto = false;
                    }
                    normalPageValue = pageValue;
                }

                skippablelist.Add(skippable);
                phraselist.Add(phrase);
                return skippable;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public override object AddBlockElement(List<string[]> attrs)
        {
            // Block phrases have no side table. This method has no catch, so a failing attribute
            // propagates the exception after the lock is released.
            rwlock.EnterWriteLock();
            try
            {
                long id = GetMaxPhraseID();
                var phrase = new t_phrase();
                phrase.projectid = Project.projectid;
                phrase.phraseid = id;
                phrase.type = TypeBlock;
                phrase.comment = string.Empty;
                phrase.tts = 0;
                phrase.phraseorder = GetPhraseOrder();
                phrase.enable = true;
                phrase.lastupdate = DateTime.Now;

                if (attrs != null)
                {
                    // 変更すべき属性を適用
                    foreach (var attr in attrs)
                    {
                        SetBlockAttribute(phrase, attr[0], attr[1]);
                    }
                }

                phraselist.Add(phrase);
                return phrase;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        
        public override object AddTextPhraseElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                long id = GetMaxPhraseID();
                var phrase = new t_phrase();
                phrase.projectid = Project.projectid;
                phrase.phraseid = id;
                phrase.type = TypeSentence;
                phrase.tts = 0;
                phrase.phraseorder = GetPhraseOrder();
                phrase.enable = true;
                phrase.lastupdate = DateTime.Now;

                if (attrs != null)
                {
                    // 変更すべき属性を適用
                    foreach (var attr in attrs)
                    {
                        // With TextFormat set, a textid attribute is replaced by a generated one
                        // in the override below.
                        SetTextPhraseAttribute(phrase, attr[0], attr[1]);
                    }
                }

                phraselist.Add(phrase);
                return phrase;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public override bool SetTextPhraseElement(string id, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                t_phrase phrase = null;
                long phraseid = long.Parse(id);
                // Searches from the end, so the latest collected phrase with that id is the one
                // changed. Returns false when no collected phrase matches, without touching the
                // database.
                for (int i = phraselist.Count - 1; 0 <= i; i--)
                {
                    if (phraselist[i].phraseid == phraseid)
                    {
                        phrase = phraselist[i];
                        break;
                    }
                }

                if (phrase != null)
                {
                    foreach (var attr in attrs)
                    {
                        SetTextPhraseAttribute(phrase, attr[0], attr[1]);
                    }
                    return true;
                }
                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public override object GetPhraseElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Ignores id and returns the last collected phrase; throws if the list is empty.
                return phraselist.Last<t_phrase>();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public override object AddAudioPhraseElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Uses Project.maxphraseid as it stands instead of calling GetMaxPhraseID.
                // SyncAddElement attaches this audio to the collected phrase with the same id.
                long id = Project.maxphraseid;
                var audio = new t_audio();
                audio.projectid = Project.projectid;
                audio.audioid = id;
                audio.enable = true;
                audio.lastupdate = DateTime.Now;

                // 変更すべき属性を適用
                if (attrs != null)
                {
                    foreach (var attr in attrs)
                    {
                        SetAudioPhraseAttribute(audio, attr[0], attr[1]);
                    }
                }
                audiolist.Add(audio);

                return audio;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public virtual bool SyncAddElement(bool cancel)
        {
            // When cancel is true, returns true without writing anything and without clearing the
            // lists.
            if (cancel) return true;

            rwlock.EnterWriteLock();
            try
            {
                // The TransactionScope has a ten-minute timeout. If Complete is not reached,
                // disposing the scope rolls back the shift and all inserts together.
                using (var transaction =
                       new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 10, 0)))
                {
                    using (var database = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            // Update Project Information, ex) PhraseID, textid
                            long maxid = Project.maxtextid + phraselist.Count();
                            // maxtextid becomes the larger of two values: the old value plus the
                            // number of collected phrases, and the number after the first
                            // character of the last phrase's textid. Example: old 100 with 5
                            // phrases gives 105, but if the last textid reads as 120 after its
                            // first character, 120 is stored. An empty list or a null textid
                            // throws here, and the method returns false.
                            long maxtextid;
                            if (long.TryParse(phraselist.Last().textid.Substring(1), out maxtextid))
                                Project.maxtextid = maxid >= maxtextid ? maxid : maxtextid;
                            else
                                Project.maxtextid = maxid;
                            // RenewProject runs before the inserts, inside the same transaction.
                            RenewProject(database);

                            // Shift PhraseOrder
                            if (!string.IsNullOrEmpty(InsertID))
                            {
                                // Existing phrases at or after the insert point move back by the
                                // number of collected phrases, which were numbered from that
                                // point. Example: an insert point at order 10 with 3 collected
                                // phrases numbered 10 to 12 moves the old rows from order 10
                                // onward to 13 onward.
                                ShiftPhraseOrder(database, long.Parse(InsertID), phraselist.Count);
                            }

                            // Bind audio and phrase
                            if (audiolist.Count() > 0)
                            {
                                // Two-pointer walk: phrases are scanned in order, and the current
                                // audio is attached when the ids match, after which the next audio
                                // is awaited. Audio must therefore be collected in the same
                                // relative order as its phrases. An audio with no matching phrase
                                // leaves it and all later audio unbound.
                                for (int i = 0, a = 0; i < phraselist.Count() && a < audiolist.Count(); i++ )
                                {
                                    if (phraselist[i].phraseid == audiolist[a].audioid)
                                    {
                                        phraselist[i].t_audio = audiolist[a++];
                                    }
                                }
                            }

                            // Insert new element
                            database.t_phrase.InsertAllOnSubmit(phraselist);
                            if (audiolist.Count() > 0)
                            {
                                database.t_audio.InsertAllOnSubmit(audiolist);
                            }
                            database.t_section.InsertAllOnSubmit(sectionlist);
                            database.t_file.InsertAllOnSubmit(filelist);
                            database.t_skippable.InsertAllOnSubmit(skippablelist);
                            // One SubmitChanges writes every queued table within the transaction.
                            database.SubmitChanges();

                            if (audiolist.Count() > 0 && sectionlist.Count() > 0)
                            {
                                foreach (var section in sectionlist)
                                {
                                    // Section audio lengths come from querying the rows just
                                    // submitted, so this needs the first SubmitChanges; the second
                                    // submit saves the lengths.
                                    section.audiolength = GetAudioPhraseElementsTotalLengthBySectionID(database, section.sectionid);
                                }
                                database.SubmitChanges();
                            }

                            transaction.Complete();
                            return true;
                        }
                        catch (Exception)
                        {
                            // Any failure returns false. The scope is disposed without Complete,
                            // so nothing from this call is committed, and the lists keep their
                            // contents.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region Set attribute
        protected override void SetSectionAttribute(t_section section, string name, string value)
        {
            switch (name)
            {
                case AttrLevel:
                    // An empty level defaults to 1.
                    section.level = string.IsNullOrEmpty(value) ? short.Parse("1") : short.Parse(value);
                    break;
                case AttrCaption:
                    section.caption = value;
                    break;
                case AttrComment:
                    section.comment = value;
                    break;
                case AttrTextid:
                    // The textid goes on the section's phrase row and is not rewritten from
                    // TextFormat.
                    section.t_phrase.textid = value;
                    break;
                case AttrAudioLength:
                    section.audiolength = long.Parse(value);
                    break;
                case AttrTextPath:
                case AttrVerticalWrite:
                    // file element
                    SetFileAttribute(section.t_phrase.t_file, name, value);
                    break;
            }
            section.lastupdate = DateTime.Now;
        }

        protected override void SetFileAttribute(t_file file, string name, string value)
        {
            switch (name)
            {
                case DBAccess.AttrTextPath:
                    file.name = value;
                    break;
                case DBAccess.AttrVerticalWrite:
                    file.verticalwrite = bool.Parse(value);
                    break;
            }
            file.lastupdate = DateTime.Now;
        }

        protected override void SetSkippableAttribute(t_skippable skippable, string name, string value)
        {
            switch (name)
            {
                case DBAccess.AttrType:
                    skippable.type = value;
                    break;
                case DBAccess.AttrAutoPage:
                    skippable.auto = bool.Parse(value);
                    break;
                case DBAccess.AttrValue:
                    skippable.value = value;
                    break;
                case DBAccess.AttrTextid:
                    // As with sections, a skippable's textid is written directly and is not
                    // rewritten from TextFormat.
                    skippable.t_phrase.textid = value;
                    break;
                case DBAccess.AttrTextPath:
                case DBAccess.AttrMark:
                case DBAccess.AttrComment:
                    // text phrase element
                    SetTextPhraseAttribute(skippable.t_phrase, name, value);
                    break;
            }
            skippable.lastupdate = DateTime.Now;
        }

        protected override void SetTextPhraseAttribute(t_phrase text, string name, string value)
        {
            // With TextFormat set, any supplied textid is discarded and replaced by the format
            // applied to the next counter value. Example: Project.maxtextid 100 and the format
            // "{0}" give "101", then "102".
            if (name.Equals(DBAccess.AttrTextid) && !string.IsNullOrEmpty(TextFormat))
            {
                value = string.Format(TextFormat, GetMaxTextID());
            }
            base.SetTextPhraseAttribute(text, name, value);
        }
        #endregion

        protected long GetMaxTextID()
        {
            // Seeded lazily from Project.maxtextid because InitParam resets TextID to 0 on each
            // load. Every call pre-increments, so the first id is one past the seed.
            if( TextID == 0 )
            {
                TextID = Project.maxtextid;
            }
            return ++TextID;
        }

        protected long GetPhraseOrder()
        {
            // Post-increment: the first collected element gets the order InitParam computed, and
            // each later one gets the next integer.
            return phraseOrder++;
        }
    }
}
