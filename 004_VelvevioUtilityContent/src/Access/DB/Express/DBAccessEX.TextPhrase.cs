/*
 * Adds, reorders, disables and reads the current project's text phrases and the audio rows
 * attached to them, using LINQ to SQL against SQL Server. Each public method takes the shared
 * rwlock, directly or through its overload: the write lock for changes and the read lock for
 * lookups. It releases the lock in a finally block. Write paths open a TransactionScope and then a
 * fresh ProjectDataContext, change tracked entities or run raw SQL, call SubmitChanges and only
 * then Complete; if they leave early or hit an exception, the scope is disposed uncompleted and
 * the work rolls back. Write paths catch exceptions from their inner block and return null or
 * false. New phrase rows come from InsertPhrase(s) or AddPhrase(s) and are filled through
 * SetTextPhraseAttribute, while audio rows take their phrase's id as audioid and are filled
 * through SetAudioPhraseAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Data.Linq;

using Velvevio.Utility.Content.DB.SqlServer.Express;


/// <summary>
/// 名前空間
/// </summary>
namespace Velvevio.Utility.Content.Access.DB.Express
{
    /// <summary>
    /// クラス
    /// </summary>
    public partial class DBAccessEX : DBAccess,
        IDBAccessEx, IVelvevioAccess
    {
        #region TextPhrase
        /// <summary>
        /// Creates attrslist.Count phrase rows through InsertPhrases, placed relative to the phrase
        /// baseID with next passed straight through, and pairs them with attrslist by position.
        /// Returns the created t_phrase entities, or null if baseID does not parse, attrslist is
        /// null, or any step or the submit throws.
        /// </summary>
        public virtual object[] InsertTextPhraseElements(string baseID,
                bool next, List<List<string[]>> attrslist)
        {
            // The lock is entered before the try, so the finally only ever exits a lock this call
            // actually holds.
            rwlock.EnterWriteLock();
            try
            {
                // The scope is created before the data context, so the context's connection
                // enlists in the ambient transaction and everything below commits or rolls back
                // together.
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        // Passing the count lets one helper call create every row; the loop below
                        // is bounded by both lengths, so it stops at the shorter of the two.
                        t_phrase[] phrases = InsertPhrases(db,
                            long.Parse(baseID), next, attrslist.Count);

                        for (int i = 0;
                            i < phrases.Length && i < attrslist.Count;
                            i++)
                        {
                            // Rows are typed as sentences, which RemoveTextPhraseElement accepts;
                            // it refuses only rows typed as sections.
                            phrases[i].type = DBAccessEX.TypeSentence;

                            // A null inner list leaves that phrase with just its type. Each entry
                            // needs at least two elements, because attr[0] and attr[1] are read; a
                            // shorter array throws and the whole batch returns null.
                            List<string[]> attrs = attrslist.ElementAt(i);
                            if (attrs != null)
                            {
                                foreach (string[] attr in attrs)
                                {
                                    SetTextPhraseAttribute(phrases[i], attr[0], attr[1]);
                                }
                            }
                        }

                        // RenewProject uses the same context before SubmitChanges, so its changes
                        // are saved in the same submit and transaction as the new phrases.
                        RenewProject(db);

                        db.SubmitChanges();

                        // Complete is reached only after SubmitChanges succeeds; a failed submit
                        // goes to the catch, and disposing the scope undoes the batch.
                        t.Complete();

                        return phrases;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Single-row form of InsertTextPhraseElements: InsertPhrase creates one row next to
        /// baseID, the row is typed as a sentence and attrs is applied when not null. Returns the
        /// phrase, or null on any failure.
        /// </summary>
        public virtual object InsertTextPhraseElement(string baseID,
                bool next, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase phrase = InsertPhrase(db,
                            long.Parse(baseID), next);
                        phrase.type = DBAccessEX.TypeSentence;

                        if (attrs != null)
                        {
                            foreach (string[] attr in attrs)
                            {
                                SetTextPhraseAttribute(phrase, attr[0], attr[1]);
                            }
                        }

                        RenewProject(db);

                        db.SubmitChanges();

                        t.Complete();

                        return phrase;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Like InsertTextPhraseElement, but the row comes from AddPhrase, which receives baseID as
        /// the raw string rather than a parsed long.
        /// </summary>
        public virtual object AddTextPhraseElement(string baseID, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase phrase = AddPhrase(db, baseID);
                        phrase.type = DBAccessEX.TypeSentence;

                        if (attrs != null)
                        {
                            foreach (string[] attr in attrs)
                            {
                                SetTextPhraseAttribute(phrase, attr[0], attr[1]);
                            }
                        }

                        RenewProject(db);

                        db.SubmitChanges();

                        t.Complete();

                        return phrase;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Batch form built on AddPhrases with the section id string and attrslist.Count; phrase i
        /// receives attrslist[i], and a null attrslist makes Count throw, so the result is null.
        /// </summary>
        public virtual object[] AddTextPhraseElements(string sectionID,
                List<List<string[]>> attrslist)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase[] phrases = AddPhrases(db,
                            sectionID, attrslist.Count);

                        for (int i = 0;
                            i < phrases.Length && i < attrslist.Count;
                            i++)
                        {
                            phrases[i].type = DBAccessEX.TypeSentence;

                            List<string[]> attrs = attrslist.ElementAt(i);
                            if (attrs != null)
                            {
                                foreach (string[] attr in attrs)
                                {
                                    SetTextPhraseAttribute(phrases[i], attr[0], attr[1]);
                                }
                            }
                        }

                        RenewProject(db);

                        db.SubmitChanges();

                        t.Complete();

                        return phrases;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates the row with AddPhrase(db) and no position argument, then runs the same typing,
        /// attribute, RenewProject and submit steps as the other add methods.
        /// </summary>
        public virtual object AddTextPhraseElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase phrase = AddPhrase(db);
                        phrase.type = DBAccessEX.TypeSentence;

                        if (attrs != null)
                        {
                            foreach (string[] attr in attrs)
                            {
                                SetTextPhraseAttribute(phrase, attr[0], attr[1]);
                            }
                        }

                        RenewProject(db);

                        db.SubmitChanges();

                        t.Complete();

                        return phrase;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Shorthand for moving a single place.
        /// </summary>
        public virtual bool MoveTextPhraseElement(string id, bool up)
        {
            return MoveTextPhraseElement(id, up, 1);
        }

        /// <summary>
        /// Moves a phrase count places up or down within its section by rewriting phraseorder with
        /// one raw UPDATE. Returns false when the id is the section's own, is not found, would land
        /// on index 0 or past the end, or when anything throws.
        /// </summary>
        public virtual bool MoveTextPhraseElement(string id, bool up, int count)
        {
            rwlock.EnterWriteLock();
            long phraseID;
            t_section section;
            t_phrase[] phrases;
            int target;
            long startOrder;
            long endOrder;
            long targetOrder;
            long targetEndOrder;
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        // A non-numeric id throws here and is caught below, giving false.
                        phraseID = long.Parse(id);
                        section = GetSectionElementByPhraseID(db, phraseID);

                        // セクションのIDだったら中止
                        if (section.sectionid == phraseID)
                        {
                            return false;
                        }

                        // フレーズ検索
                        phrases = GetPhraseElementsBySectionID(db, section.sectionid);
                        // target stays 0 when the phrase is not in the list, so the check below
                        // rejects a missing phrase the same way it rejects index 0.
                        target = 0;
                        for (int i = 0; i < phrases.Length; i++)
                        {
                            if (phrases[i].phraseid == phraseID)
                            {
                                target = i;
                                break;
                            }
                        }
                        // Going up needs target - count >= 1; going down needs target + count <=
                        // Length - 1. Example with 5 entries: target 1 up by 1 reaches 0 and
                        // fails, while target 3 down by 1 reaches 4 and passes.
                        if (target == 0 || (up && ((target - count) <= 0))
                                || (!up && (phrases.Length <= (target + count))))
                        {
                            return false;
                        }

                        // 区間取得
                        if (up)
                        {
                            // Up: the block from the destination up to just before the moved
                            // phrase shifts down the list by the moved phrase's size, and the
                            // moved phrase jumps back by the block's size. Example: orders 10, 11,
                            // 12 at indices 1 to 3, moving index 3 up by 2 gives start 10, end 11
                            // and target 12..12; 10 and 11 become 11 and 12, and 12 becomes 12 - 2
                            // = 10.
                            startOrder = phrases[target - count].phraseorder;
                            endOrder = phrases[target].phraseorder - 1;
                            targetOrder = phrases[target].phraseorder;
                            targetEndOrder = phrases[target].phraseorder;
                        }
                        else
                        {
                            // Down: the moved phrase is the first range and the rows after it, up
                            // to the destination's order, are the second. Example: order 10 moving
                            // down by 2 past 11 and 12 gives target 11..12; 10 becomes 10 + 2 =
                            // 12, and 11 and 12 become 10 and 11.
                            startOrder = phrases[target].phraseorder;
                            endOrder = phrases[target].phraseorder;
                            targetOrder = phrases[target].phraseorder + 1;
                            targetEndOrder = phrases[target + count].phraseorder;
                        }

                        StringBuilder sql;
                        sql = new StringBuilder();
                        // The CASE sends each row to one of the two shifts, and the WHERE limits
                        // the update to rows in either range. Every project row whose order falls
                        // in a range is shifted, not just those in the phrases array.
                        sql.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                        sql.Append("SET phraseorder = ");
                        sql.Append("CASE ");
                        sql.Append("WHEN projectid = {0} AND {1} <= phraseorder AND phraseorder <= {2} ");
                        sql.Append("THEN phraseorder + {3} ");
                        sql.Append("WHEN projectid = {0} AND {4} <= phraseorder AND phraseorder <= {5} ");
                        sql.Append("THEN phraseorder - {6} ");
                        sql.Append("END ");
                        sql.Append("WHERE projectid = {0} AND ( ");
                        sql.Append("({1} <= phraseorder AND phraseorder <= {2}) ");
                        sql.Append("OR ");
                        sql.Append("({4} <= phraseorder AND phraseorder <= {5}) ");
                        sql.Append(");");

                        // ExecuteCommand turns {0} to {6} into command parameters in this order:
                        // project id, first range start and end, shift for the first range, second
                        // range start and end, and shift for the second range.
                        db.ExecuteCommand(sql.ToString(),
                            Project.projectid, startOrder, endOrder,
                            targetEndOrder - targetOrder + 1,
                            targetOrder, targetEndOrder, endOrder - startOrder + 1);

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Disables several phrases, and the skippable rows sharing their ids, with two raw UPDATE
        /// statements. Returns false if any id is an enabled section, if parsing or SQL fails, and
        /// true otherwise.
        /// </summary>
        public virtual bool RemoveTextPhraseElements(string[] ids, bool removeChildren)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        // Each id is parsed to long first, so a non-numeric id throws before any
                        // SQL runs; the joined text, for example "3,7,9", fills the IN lists. An
                        // empty ids array leaves the IN list empty, the query fails, and the
                        // result is false.
                        long[] idValues = Array.ConvertAll<string, long>(ids, (string value) => { return long.Parse(value); });
                        String idsStr = String.Join(",", idValues);

                        StringBuilder provisionSql;
                        provisionSql = new StringBuilder();
                        provisionSql.Append("SELECT COUNT(*) FROM ProjectDatabase2.dbo.t_phrase ");
                        provisionSql.Append("WHERE projectid = {0} AND phraseid IN ({1}) AND ");
                        provisionSql.Append("enable = 1 AND [type] = 'section';");

                        // The check runs before any update, so one enabled section among the ids
                        // stops the whole call with nothing changed. Here string.Format fills the
                        // placeholders as text before ExecuteQuery sees the command.
                        int rc = db.ExecuteQuery<int>(
                                string.Format(provisionSql.ToString(), Project.projectid, idsStr)).First();
                        if (0 < rc)
                        {
                            return false;
                        }

                        StringBuilder sql;
                        sql = new StringBuilder();
                        // Both statements run as one command. Ids that match no skippable row, or
                        // rows that are already disabled, just update nothing or set the same
                        // value again.
                        sql.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                        sql.Append("SET enable = 0 ");
                        sql.Append("WHERE projectid = {0} AND phraseid IN ({1});");
                        sql.Append("UPDATE ProjectDatabase2.dbo.t_skippable ");
                        sql.Append("SET enable = 0 ");
                        sql.Append("WHERE projectid = {0} AND skippableid IN ({1});");

                        // SQL実行
                        db.ExecuteCommand(string.Format(sql.ToString(),
                            Project.projectid, idsStr));

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Disables one phrase through tracked entities, together with its audio and skippable rows
        /// when they are present and enabled, all stamped with one time.
        /// </summary>
        public virtual bool RemoveTextPhraseElement(string id, bool removeChildren)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    // Load options must be set before the first query on this context; they fetch
                    // the skippable and audio rows together with the phrase.
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_skippable);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_audio);
                    db.LoadOptions = dlo;

                    try
                    {
                        t_phrase phrase = GetPhraseElementByPhraseID(db,
                            long.Parse(id));
                        // An unknown id and a section row both return false with nothing changed,
                        // so sections cannot be removed through this path.
                        if (phrase == null || phrase.type.Equals(DBAccessEX.TypeSection))
                        {
                            return false;
                        }

                        phrase.enable = false;
                        // This single timestamp is copied to the audio and skippable rows below,
                        // so all three carry the same lastupdate.
                        phrase.lastupdate = DateTime.Now;

                        if (phrase.t_audio != null && phrase.t_audio.enable)
                        {
                            phrase.t_audio.enable = false;
                            phrase.t_audio.lastupdate = phrase.lastupdate;
                        }

                        if (phrase.t_skippable != null && phrase.t_skippable.enable)
                        {
                            phrase.t_skippable.enable = false;
                            phrase.t_skippable.lastupdate = phrase.lastupdate;
                        }

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region AudioPhrase
        /// <summary>
        /// Returns the audio rows for a section id, each with its phrase loaded eagerly. There is
        /// no catch here, so a parse or database error reaches the caller after the finally
        /// releases the read lock.
        /// </summary>
        public virtual object[] GetAudioPhraseElements(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_audio>(audio => audio.t_phrase);
                    db.LoadOptions = dlo;

                    return GetAudioPhraseElementsBySectionID(db,
                        long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Finds enabled phrases whose textid is in ids and returns their enabled audio rows in
        /// phraseorder. Only NullReferenceException is caught, so a null ids array gives null,
        /// while database errors propagate.
        /// </summary>
        public virtual object[] GetAudioPhraseElementsByTextId(string[] ids)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        StringBuilder sql;
                        sql = new StringBuilder();
                        sql.Append("SELECT * FROM ProjectDatabase2.dbo.t_phrase ");
                        sql.Append("WHERE projectid = {0} AND enable = 1 AND textid IN ({1}) ");
                        sql.Append("ORDER BY phraseorder;");

                        // textid values are quoted as text, with quotes doubled and null treated
                        // as empty: for ids "a" and "b'c" the list is 'a','b''c'.
                        StringBuilder strIDs = new StringBuilder();
                        for (int i = 0; i < ids.Length; i++)
                        {
                            if (i != 0)
                            {
                                strIDs.Append(",");
                            }
                            strIDs.Append("'").Append((ids[i] ?? string.Empty).Replace("'", "''")).Append("'");
                        }

                        t_phrase[] phrases = db.ExecuteQuery<t_phrase>(
                            string.Format(sql.ToString(), Project.projectid, strIDs.ToString())).ToArray();
                        List<t_audio> audios = new List<t_audio>();
                        foreach (t_phrase phrase in phrases)
                        {
                            // t_audio is read through each phrase's association while the context
                            // is still open; phrases without audio, or with disabled audio, add
                            // nothing.
                            if (phrase.t_audio != null && phrase.t_audio.enable)
                            {
                                audios.Add(phrase.t_audio);
                            }
                        }

                        return audios.ToArray();
                    }
                    catch (NullReferenceException)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the enabled audio rows of enabled phrases with the given phrase ids, in
        /// phraseorder. The ids are queried in blocks and the results merged.
        /// </summary>
        public virtual object[] GetAudioPhraseElements(string[] ids)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    // CommandTimeout is in seconds and applies to each block query.
                    db.CommandTimeout = 150;

                    int blockSize = 500;
                    int start = 0;

                    try
                    {
                        List<t_phrase> phrases = new List<t_phrase>();
                        // Ids go in blocks of at most 500 per query, so 1,200 ids run as 500, 500
                        // and 200. blockSize shrinks only for the last block.
                        while (start < ids.Count())
                        {
                            if (ids.Count() < start + blockSize)
                            {
                                blockSize = ids.Count() - start;
                            }

                            StringBuilder sql;
                            sql = new StringBuilder();
                            sql.Append("SELECT * FROM ProjectDatabase2.dbo.t_phrase ");
                            sql.Append("WHERE projectid = {0} AND enable = 1 AND phraseid IN ({1}) ");
                            sql.Append("ORDER BY phraseorder;");

                            // Each block's ids are parsed to long before joining, so a non-numeric
                            // id throws a FormatException, which this method does not catch.
                            String strIDs = String.Join(",", ids.Skip(start).Take(blockSize).Select(value => long.Parse(value)));

                            phrases.AddRange(
                                    db.ExecuteQuery<t_phrase>(string.Format(sql.ToString(), Project.projectid, strIDs)).ToArray());
                            start += blockSize;
                        }

                        // Each query orders only its own block, so the merged list is sorted
                        // again: blocks giving 5, 9 and then 7 end up as 5, 7, 9.
                        phrases.Sort((t_phrase a, t_phrase b) => { return (int)(a.phraseorder - b.phraseorder); });

                        List<t_audio> audios = new List<t_audio>();
                        foreach (t_phrase phrase in phrases)
                        {
                            if (phrase.t_audio != null && phrase.t_audio.enable)
                            {
                                audios.Add(phrase.t_audio);
                            }
                        }

                        return audios.ToArray();
                    }
                    catch (NullReferenceException)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the audio row for one phrase id through GetAudioPhraseElementByPhraseID, with
        /// the owning phrase loaded eagerly by the load options.
        /// </summary>
        public virtual object GetAudioPhraseElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_audio>(audio => audio.t_phrase);
                    db.LoadOptions = dlo;

                    return GetAudioPhraseElementByPhraseID(db,
                        long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns each file name of the project's enabled audio rows once, however many rows share
        /// it.
        /// </summary>
        public virtual string[] GetEnableAudioFileName()
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    StringBuilder sql;
                    sql = new StringBuilder();
                    sql.Append("SELECT DISTINCT name FROM ProjectDatabase2.dbo.t_audio ");
                    sql.Append("WHERE projectid = {0} AND enable = 1");

                    return db.ExecuteQuery<string>(
                            string.Format(sql.ToString(), Project.projectid)).ToArray();
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Creates the phrase's audio row if it has none, keyed by the phrase id, applies attrs,
        /// enables the row and then recomputes the owning section's audiolength. A null attrs makes
        /// the foreach throw, so the call returns false.
        /// </summary>
        public virtual bool SetAudioPhraseElement(string id, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase phrase = GetPhraseElementByPhraseID(db,
                            long.Parse(id));
                        if (phrase == null)
                        {
                            return false;
                        }

                        // A row created here goes through InsertOnSubmit and is linked to the
                        // phrase, so phrase.t_audio below refers to it either way.
                        t_audio audio = phrase.t_audio;
                        if (audio == null)
                        {
                            audio = new t_audio();
                            audio.projectid = Project.projectid;
                            audio.audioid = phrase.phraseid;
                            phrase.t_audio = audio;
                            db.t_audio.InsertOnSubmit(audio);
                        }

                        foreach (string[] attr in attrs)
                        {
                            SetAudioPhraseAttribute(
                                phrase.t_audio, attr[0], attr[1]);
                        }

                        // The row is enabled even when it already existed in a disabled state.
                        audio.enable = true;
                        audio.lastupdate = phrase.lastupdate;
                        phrase.lastupdate = phrase.t_audio.lastupdate;

                        // This first submit writes the audio row inside the transaction, so a
                        // section total read from the database includes it; the second submit
                        // saves the new audiolength.
                        db.SubmitChanges();

                        // セクション音声長の更新
                        t_section section =
                            GetSectionElementByPhraseID(db, phrase.t_audio.audioid);
                        section.audiolength = GetAudioPhraseElementsTotalLengthBySectionID(db, section.sectionid);

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Sets audio attributes for many phrases in one transaction, querying ids in blocks of at
        /// most 500, and then updates one section's audio length. Returns true on success, false on
        /// any failure.
        /// </summary>
        public virtual bool SetAudioPhraseElements(List<string> ids,
            List<List<string[]>> attrslist)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    db.CommandTimeout = 150;

                    int blockSize = 500;
                    int start = 0;

                    try
                    {
                        List<t_phrase> phrases = new List<t_phrase>();
                        while (start < ids.Count())
                        {
                            if (ids.Count() < start + blockSize)
                            {
                                blockSize = ids.Count() - start;
                            }

                            StringBuilder sql;
                            sql = new StringBuilder();
                            sql.Append("SELECT * FROM ProjectDatabase2.dbo.t_phrase ");
                            // This query has no enable filter, so disabled phrases are returned
                            // too and take their place in the pairing below.
                            sql.Append("WHERE projectid = {0} AND phraseid IN ({1}) ");
                            sql.Append("ORDER BY phraseorder;");

                            String strIDs = String.Join(",", ids.GetRange(start, blockSize).Select(value => long.Parse(value)));

                            phrases.AddRange(
                                    db.ExecuteQuery<t_phrase>(string.Format(sql.ToString(), Project.projectid, strIDs)).ToArray());
                            start += blockSize;
                        }

                        // The pairing below uses sorted positions, so attrslist[i] goes to the
                        // i-th phrase in phraseorder, which is not necessarily ids[i].
                        phrases.Sort((t_phrase a, t_phrase b) => { return (int)(a.phraseorder - b.phraseorder); });

                        for (int i = 0; i < phrases.Count() && i < attrslist.Count; i++)
                        {
                            if (phrases[i] != null)
                            {
                                t_audio audio = phrases[i].t_audio;
                                // New rows are created enabled with the phrase's lastupdate even
                                // when that phrase's attrs entry is null.
                                if (audio == null)
                                {
                                    audio = new t_audio();
                                    audio.projectid = Project.projectid;
                                    audio.audioid = phrases[i].phraseid;
                                    audio.enable = true;
                                    audio.lastupdate = phrases[i].lastupdate;
                                    phrases[i].t_audio = audio;
                                    db.t_audio.InsertOnSubmit(audio);
                                }

                                List<string[]> attrs = attrslist.ElementAt(i);
                                // A null entry leaves an existing audio row unchanged; a non-null
                                // entry enables the row, applies its attributes and copies the
                                // audio's lastupdate onto the phrase.
                                if (attrs != null)
                                {
                                    phrases[i].t_audio.enable = true;
                                    foreach (string[] attr in attrs)
                                    {
                                        SetAudioPhraseAttribute(
                                            phrases[i].t_audio, attr[0], attr[1]);
                                    }
                                    phrases[i].lastupdate = phrases[i].t_audio.lastupdate;
                                }
                            }
                        }

                        db.SubmitChanges();

                        // セクション音声長の更新
                        t_section section =
                            GetSectionElementByPhraseID(db, phrases[0].t_audio.audioid);
                        section.audiolength = GetAudioPhraseElementsTotalLengthBySectionID(db, section.sectionid);

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Inserts a phrase next to id through InsertPhrase and attaches a new enabled audio row
        /// with the same id and timestamp, then applies attrs. Returns true on success and false on
        /// failure, not the created entity.
        /// </summary>
        public virtual object InsertAudioPhraseElement(string id,
                bool next, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase phrase = InsertPhrase(db,
                            long.Parse(id), next);

                        t_audio audio = new t_audio();
                        audio.projectid = Project.projectid;
                        audio.audioid = phrase.phraseid;
                        audio.enable = true;
                        audio.lastupdate = phrase.lastupdate;
                        phrase.t_audio = audio;
                        db.t_audio.InsertOnSubmit(audio);

                        if (attrs != null)
                        {
                            foreach (string[] attr in attrs)
                            {
                                SetAudioPhraseAttribute(audio, attr[0], attr[1]);
                            }
                        }

                        RenewProject(db);

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Appends a phrase through AddPhrase(db), gives it a new enabled audio row and applies
        /// attrs. Returns the audio entity, or null on failure.
        /// </summary>
        public virtual object AddAudioPhraseElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        t_phrase phrase = AddPhrase(db);

                        t_audio audio = new t_audio();
                        audio.projectid = Project.projectid;
                        audio.audioid = phrase.phraseid;
                        audio.enable = true;
                        audio.lastupdate = phrase.lastupdate;
                        phrase.t_audio = audio;
                        db.t_audio.InsertOnSubmit(audio);

                        if (attrs != null)
                        {
                            foreach (string[] attr in attrs)
                            {
                                SetAudioPhraseAttribute(audio, attr[0], attr[1]);
                            }
                        }

                        RenewProject(db);

                        db.SubmitChanges();

                        t.Complete();

                        return audio;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Merges the audio of the phrases in ids into the phrase id1, spanning from the first
        /// source's offset to the end of the summed lengths. Returns false if parsing or saving
        /// throws.
        /// </summary>
        public virtual bool JoinAudioPhraseElement(string id1, string[] ids)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope t = new TransactionScope())
                using (ProjectDataContext db =
                        new ProjectDataContext(databasePath))
                {
                    try
                    {
                        // An empty name means no source audio has been taken yet; the first audio
                        // with a name fixes name and offset.
                        String name = string.Empty;
                        long offset = 0;
                        long length = 0;

                        List<t_phrase> phrases = new List<t_phrase>();
                        foreach (string phraseID in ids)
                        {
                            phrases.Add(GetPhraseElementByPhraseID(db, long.Parse(phraseID)));
                        }

                        // Every listed audio is disabled. While name is still empty, the audio found
                        // sets the file name, start offset and end position (offset + length).
                        // After that, only lengths are added. Example: offset 1000 and length 500,
                        // then 300: the end is 1800.
                        for (int i = 0; i < phrases.Count; i++)
                        {
                            if (phrases[i] != null && phrases[i].t_audio != null)
                            {
                                phrases[i].t_audio.enable = false;

                                // For later audios only the length is used; their name and offset
                                // are not read.
                                if (string.IsNullOrEmpty(name))
                                {
                                    name = phrases[i].t_audio.name;
                                    offset = phrases[i].t_audio.offset;
                                    length = phrases[i].t_audio.offset + phrases[i].t_audio.length;
                                }
                                else
                                {
                                    length += phrases[i].t_audio.length;
                                }
                            }
                        }

                        // The sources are disabled before the target is examined; nothing is
                        // written until the SubmitChanges below.
                        t_phrase phrase = GetPhraseElementByPhraseID(db, long.Parse(id1));

                        // Enabled audio on id1 keeps its own offset and is stretched to the merged
                        // end. Example: offset 1000 and end 1800 give length 800.
                        if (phrase.t_audio != null && phrase.t_audio.enable)
                        {
                            phrase.t_audio.length = length - phrase.t_audio.offset;
                            phrase.t_audio.lastupdate = phrase.lastupdate;
                        }
                        else
                        {
                            // With no source audio and no enabled audio on id1 there is nothing to
                            // build. The call returns true without submitting or completing, so
                            // the disables above are discarded.
                            if (string.IsNullOrEmpty(name))
                            {
                                return true;
                            }

                            t_audio audio = new t_audio();
                            audio.projectid = Project.projectid;
                            audio.audioid = phrase.phraseid;
                            audio.lastupdate = phrase.lastupdate;
                            audio.enable = true;
                            audio.name = name;
                            audio.offset = offset;
                            // The new row covers the whole merged span: offset 1000 and end 1800
                            // store length 800.
                            audio.length = length - offset;
                            phrase.t_audio = audio;
                            db.t_audio.InsertOnSubmit(audio);
                        }

                        db.SubmitChanges();

                        t.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion
    }
}
