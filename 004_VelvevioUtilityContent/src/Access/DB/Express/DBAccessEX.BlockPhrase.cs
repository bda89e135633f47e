/*
 * Reads and updates phrase, block, skippable-page, mark and text-number data for the current
 * project. Each call opens its own LINQ to SQL ProjectDataContext on databasePath. Every public
 * method works under the shared rwlock and releases it in a finally block. Read-only lookups
 * mostly take the read lock, while methods that change rows, and two lookups, take the exclusive
 * write lock. Writes go through SubmitChanges or raw batched UPDATEs inside a TransactionScope
 * that is completed only on success, so a failure leaves the scope uncompleted and its work rolled
 * back. Large id sets are split into batches of 1000 and turned into SQL or Dynamic LINQ
 * predicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;using System.Data.Linq;
using System.Dynamic;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Transactions;using System.Threading;
using Velvevio.Utility.Content.DB.SqlServer.Express;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    #region データベースアクセスクラス
    /// <summary>
    /// データベースアクセスクラス。
    /// </summary>
    public partial class DBAccessEX : DBAccess, IDBAccessEx, IVelvevioAccess
    {
        #region 自動ページ処理
        /// <summary>
        /// 自動ページ処理を再生成する。
        /// </summary>
        /// <returns>更新件数</returns>
        public virtual int RenewAutoPage()
        {
            // The write lock spans the whole read, renumber and update cycle, so no other locked
            // caller on this instance can change skippable rows between reading the current values
            // and writing the new ones.
            rwlock.EnterWriteLock();
            try
            {
                // Completion is reached only on the success path below. If there is nothing to
                // change, or an exception occurs, disposing the scope rolls back whatever was
                // executed inside it.
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            // フレーズ群を取得する。
                            var skippables = db.t_skippable.Where
                                (el => el.projectid == Project.projectid && el.enable == true && el.type == TypePageNormal).OrderBy(el => el.t_phrase.phraseorder);

                            // データベースを更新する。
                            #region データベースを更新する。
                            {
                                // Each entry is { skippableid, new value as string }. Only rows
                                // whose stored value differs from the computed number are
                                // collected, so the return value counts rows that changed, not all
                                // pages.
                                List<object[]> phrases = new List<object[]>();
                                // count is the next automatic page number. Example over rows in
                                // phrase order: an auto row holding "1" keeps 1 and moves count to
                                // 2; a manual row holding "5" raises count to 6; an auto row
                                // holding "3" is queued as "6" and count becomes 7; an auto row
                                // holding "7" is unchanged. The method returns 1.
                                long count = 1;
                                foreach (var el in skippables)
                                {
                                    // 自動設定である場合
                                    if (el.auto)
                                    {
                                        // The comparison is between strings, so a stored "01"
                                        // differs from "1" and is rewritten.
                                        if (!count.ToString().Equals(el.value))
                                        {
                                            phrases.Add(new object[] { el.skippableid, count.ToString() });
                                        }

                                        // 加算
                                        count++;
                                    }

                                    // こちらは定義なのでスキップ数増やさない
                                    else
                                    {
                                        int manualValue;
                                        // Manual rows do not use up a number but can push the
                                        // sequence forward: a numeric value at or above count
                                        // makes the next automatic page follow it. Empty,
                                        // non-numeric or lower manual values leave count as it is,
                                        // so numbering never goes backwards.
                                        if (!string.IsNullOrEmpty(el.value) && int.TryParse(el.value, out manualValue) && count <= manualValue)
                                        {
                                            count = manualValue + 1;
                                        }
                                    }
                                }

                                // 更新がある場合
                                if (0 < phrases.Count)
                                {
                                    // Pending updates are sent in chunks of at most 1000 rows,
                                    // each as one UPDATE with a CASE expression. For 2500 changes,
                                    // j runs 0, 1000, 2000 and cnt is 1000, 1000, then 2500 % 1000
                                    // = 500.
                                    int LEN = 1000;
                                    for (int j = 0; j < phrases.Count; j += LEN)
                                    {
                                        int cnt = phrases.Count < j + LEN ? phrases.Count % LEN : LEN;
                                        var batch = phrases.GetRange(j, cnt);

                                        StringBuilder sql = new StringBuilder();
                                        sql.Append(string.Format("UPDATE ProjectDatabase2.dbo.t_skippable "));
                                        sql.Append(string.Format("SET value = "));
                                        sql.Append(string.Format("CASE "));
                                        foreach (var ele in batch)
                                        {
                                            // Ids and values are written straight into the SQL
                                            // text. The values are unquoted, since each is a
                                            // decimal count produced by the loop above.
                                            sql.Append(string.Format("WHEN skippableid = {0} THEN {1} ", ele[0], ele[1]));
                                        }
                                        sql.Append(string.Format("END "));
                                        sql.Append(string.Format("WHERE "));
                                        // This fragment is appended without string.Format so that
                                        // the literal {0} reaches the command text, where
                                        // ExecuteCommand binds Project.projectid to it as a
                                        // parameter. Passing it through string.Format with no
                                        // arguments would throw FormatException.
                                        sql.Append("projectid = {0} AND skippableid IN(");
                                        for (int i = 0; i < batch.Count; i++)
                                        {
                                            if (i != 0)
                                            {
                                                sql.Append(",");
                                            }
                                            // The IN list limits the update to exactly the rows
                                            // named in the CASE. The CASE has no ELSE, so any
                                            // other row it touched would be set to NULL.
                                            sql.Append(string.Format("{0}", batch[i][0]));
                                        }
                                        sql.Append(string.Format(");"));

                                        // Each chunk runs inside the ambient transaction, so a
                                        // failure in a later chunk also undoes the chunks already
                                        // sent.
                                        db.ExecuteCommand(sql.ToString(), Project.projectid);
                                    }

                                    db.SubmitChanges();
                                    // This is reached only when at least one update was queued.
                                    // With nothing to change, the scope is disposed uncompleted,
                                    // which has no effect because nothing was written.
                                    transctionScope.Complete();
                                }

                                return phrases.Count;
                            }
                            #endregion
                        }
                        catch (Exception)
                        {
                            // Any failure, including one in an UPDATE batch, reports 0 changes and
                            // leaves the scope uncompleted.
                            return 0;
                        }
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// セクションにスキップ属性が含まれているか
        /// </summary>
        /// <param name="ids">フレーズID</param>
        /// <returns></returns>
        public virtual bool IsIncludeSkippable(string[] ids)
        {
            // This takes the exclusive write lock even though it only reads, so it waits for, and
            // blocks, every other locked operation on this instance.
            rwlock.EnterWriteLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // Every id must parse as a long. A bad id throws out of the method, and the
                    // finally block still releases the lock.
                    long[] targets = Array.ConvertAll(ids, value => long.Parse(value));
                    // This loads all enabled skippable ids of the project, of any page type, and
                    // the intersection tests whether any requested id is among them. An empty ids
                    // array gives false.
                    long[] skippables = db.t_skippable.Where(el => el.projectid == Project.projectid && el.enable == true).Select(el => el.skippableid).ToArray();
                    return targets.Intersect(skippables).Any();
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region ブロック要素操作メソッド
        /// <summary>
        /// フレーズ要素のフレーズタイプをブロックタイプに設定する。
        /// </summary>
        /// <param name="id">フレーズID</param>
        /// <returns>成功（true）、失敗（false）</returns>
        public virtual bool SetBlockElement(string id)
        {
            // Parsing and lookup run outside the inner try, so their exceptions reach the caller
            // instead of producing false. The lock is still released by the finally block.
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        // フレーズ要素を取得する.。
                        t_phrase phrase = GetPhraseElementByPhraseID(db, long.Parse(id));

                        // セクションタイプである場合はエラーで返す。
                        if (phrase.type.Equals(TypeSection) || phrase.type.Equals(TypeAudio)) return false;

                        // ブロックタイプではない場合のみ実行する。
                        if (!phrase.type.Equals(TypeBlock))
                        {
                            // Reached only for a phrase that is neither a section nor audio, which
                            // return false, nor already a block, which skips to returning true
                            // without writing or completing the scope.
                            try
                            {
                                // ブロックタイプに更新して再設定する。
                                phrase.type = TypeBlock;
                                // lastupdate is stamped with local time and saved in the same
                                // submit as the type change.
                                phrase.lastupdate = DateTime.Now;
                                db.SubmitChanges();
                                transctionScope.Complete();
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
            // Returned both after a successful update and when the phrase was already a block.
            return true;
        }

        /// <summary>
        /// フレーズ要素のフレーズタイプをブロックタイプに設定する。
        /// </summary>
        /// <param name="ids">フレーズID群</param>
        /// <returns>成功（true）、失敗（false）</returns>
        public virtual bool SetBlockElements(List<string> ids)
        {
            rwlock.EnterWriteLock();
            try
            {
                // result becomes true only if at least one phrase actually changed. An empty list,
                // or a list of only section, audio or block phrases, returns false and writes
                // nothing.
                bool result = false;
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            // All ids are handled in one context, so every change goes out in a
                            // single SubmitChanges.
                            for (int index = 0; index < ids.Count; index++)
                            {
                                // フレーズ要素を取得する。
                                t_phrase phrase = GetPhraseElementByPhraseID(db, long.Parse(ids[index]));

                                // セクション・オーディオ・ブロックタイプ以外の場合のみ実行する。
                                if (!phrase.type.Equals(TypeSection) && !phrase.type.Equals(TypeAudio) && !phrase.type.Equals(TypeBlock))
                                {
                                    // ブロックタイプに更新して再設定する。
                                    phrase.type = TypeBlock;
                                    phrase.lastupdate = DateTime.Now;
                                    result = true;
                                }
                            }

                            // 更新があれば、ブロックタイプに更新して再設定する。
                            if (result)
                            {
                                db.SubmitChanges();
                                transctionScope.Complete();
                            }
                        }
                        catch (Exception)
                        {
                            // A failure on any id, including an unparsable one, returns false with
                            // the scope uncompleted, so no phrase from this call is changed.
                            return false;
                        }
                    }
                }
                return result;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ブロック要素を追加する。
        /// </summary>
        /// <param name="attrs">属性</param>
        /// <returns>追加したフレーズ要素</returns>
        public virtual object AddBlockElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            // フレーズテーブルに新しいレコードを作成する。
                            t_phrase phrase = this.AddPhrase(db);
                            // The new phrase row from AddPhrase is marked as a block before any
                            // attribute is applied. Nothing reaches the database until
                            // SubmitChanges.
                            phrase.type = DBAccess.TypeBlock;

                            // 属性があれば、属性を設定する。
                            if (attrs != null)
                            {
                                foreach (var attr in attrs)
                                {
                                    // Each attr is a name/value pair read from indexes 0 and 1. A
                                    // shorter array throws, which is caught and returns null with
                                    // the scope uncompleted. A null list adds a block with no
                                    // attributes.
                                    SetBlockAttribute(phrase, attr[0], attr[1]);
                                }
                            }

                            // データベースを更新する。
                            db.SubmitChanges();
                            transctionScope.Complete();

                            // The entity is returned after its context is disposed when the using
                            // block exits.
                            return phrase;
                        }
                        catch (Exception)
                        {
                            return null;
                        }
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ブロック要素を削除する。
        /// </summary>
        /// <param name="id">フレーズ要素ID</param>
        /// <returns>成功(true)、失敗(false)</returns>
        public virtual bool RemoveBlockElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        // フレーズ要素を取得する.。
                        t_phrase phrase = GetPhraseElementByPhraseID(db, long.Parse(id));

                        // ブロックタイプのみ実行する。
                        if (phrase.type.Equals(TypeBlock))
                        {
                            // Only a block phrase is reverted, and always to sentence type
                            // whatever it was before. Any other type falls through to false
                            // without writing.
                            try
                            {
                                // 削除によるフレーズタイプの再指定
                                // ブロックフレーズタイプからフレーズタイプへ再設定する。
                                {
                                    // センテンスタイプに更新して再設定する。
                                    phrase.type = TypeSentence;
                                    phrase.lastupdate = DateTime.Now;
                                    db.SubmitChanges();
                                    transctionScope.Complete();

                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }
                }
                // Reached when the phrase is not a block; the scope is disposed without
                // completion.
                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region マーク語句要素操作メソッド
        /// <summary>
        /// 指定されたフレーズ要素から逆順にマーク語句要素を検索する。
        /// </summary>
        /// <param name="id">フレーズID</param>
        /// <returns>マーク語句要素</returns>
        public object GetPrevMarkElement(string id)
        {
            // The read lock lets several lookups run at once, but never while a write method holds
            // the lock. The search itself is done by GetPhraseElementOfPrevMark with the parsed
            // id.
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    return GetPhraseElementOfPrevMark(db, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 指定されたフレーズ要素から順にマーク語句要素を検索する。
        /// </summary>
        /// <param name="id">フレーズID</param>
        /// <returns>マーク語句要素</returns>
        public object GetNextMarkElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // Forward counterpart of GetPrevMarkElement, with the same lock and context
                    // handling.
                    return GetPhraseElementOfNextMark(db, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// マーク語句要素が存在するかどうか。
        /// </summary>
        /// <returns>存在する（true）、存在しない（false）</returns>
        public virtual bool ExistsMark()
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // Only enabled phrases of the current project count. Any is translated into an
                    // existence test, so no rows are loaded.
                    return db.t_phrase.Where(el => el.projectid == Project.projectid && el.enable == true && el.mark == true).Any();
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }
        #endregion

        #region フレーズ要素取得メソッド
        /// <summary>
        /// 指定されたフレーズ要素群を取得する。
        /// </summary>
        /// <param name="ids">フレーズ要素ID群</param>
        /// <returns>フレーズ要素群</returns>
        public virtual object[] GetPhraseElementsByPhraseId(string[] ids)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    try
                    {
                        // string.Format fills {0} with the project id and {1} with the id list, so
                        // these values become part of the SQL text rather than parameters.
                        var query = "SELECT * FROM ProjectDatabase2.dbo.t_phrase "
                            + "WHERE projectid = {0} AND enable = 1 AND phraseid IN ({1}) "
                            + "ORDER BY phraseorder;";

                        // Each id is parsed to long before joining, so the IN list holds only
                        // numbers; ids "3" and "8" give "3,8". A non-numeric id throws
                        // FormatException, which the catch below does not handle.
                        var str = string.Join(",", ids.Select(value => long.Parse(value)));
                        // ExecuteQuery maps each row to t_phrase. Results come back sorted by
                        // phraseorder, not in the order of ids.
                        return db.ExecuteQuery(typeof(t_phrase), string.Format(query, Project.projectid, str)).OfType<t_phrase>().ToArray();
                    }
                    catch (NullReferenceException)
                    {
                        // データベースが空の場合は、NullReferenceExceptionが発生する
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
        /// 全てフレーズ要素群を取得する。
        /// </summary>
        /// <param name="ids">フレーズ要素ID群</param>
        /// <returns>フレーズ要素群</returns>
        public virtual object[] GetPhraseElements(string[] ids)
        {
            // This runs under the write lock and a TransactionScope though it only reads. The
            // scope is completed at the end of the success path.
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        // その他要素テーブルを制限付きで読み込みを行う設定
                        DataLoadOptions dlo = new DataLoadOptions();
                        // Eager loading of each section's phrase lets the range code below read
                        // sections[index].t_phrase.phraseorder from data already loaded with the
                        // sections.
                        dlo.LoadWith<t_section>(section => section.t_phrase);
                        dlo.LoadWith<t_phrase>(phrase => phrase.t_audio);
                        dlo.LoadWith<t_phrase>(phrase => phrase.t_skippable);
                        db.LoadOptions = dlo;

                        try
                        {
                            // Here ids are section ids: each is matched against sectionid. Its
                            // phrase range starts at its own phrase's phraseorder and ends just
                            // before the next section's.
                            var sections = GetSectionElementsInProject(db);
                            List<long[]> ranges = new List<long[]>();
                            foreach (var id in ids)
                            {
                                int index = 0;
                                var no = long.Parse(id);
                                for (index = 0; index < sections.Length; index++)
                                {
                                    if (sections[index].sectionid == no)
                                    {
                                        break;
                                    }
                                }

                                // If any id is not found among the project's sections, the whole
                                // call returns null rather than a partial list.
                                if (sections.Length <= index)
                                {
                                    return null;
                                }

                                long[] range = new long[2];
                                range[0] = sections[index].t_phrase.phraseorder;
                                // Example with section phrase orders 10, 25, 40. The second
                                // section gives [25, 39]. The last section has no successor and
                                // gets 0, which below means no upper bound, so it gives [40, 0].
                                // This depends on sections being in phrase order.
                                range[1] = (index < sections.Length - 1) ? sections[index + 1].t_phrase.phraseorder - 1 : 0;
                                ranges.Add(range);
                            }

                            int LEN = 1000;
                            List<t_phrase> list = new List<t_phrase>();
                            for (int i = 0; i < ranges.Count; i += LEN)
                            {
                                // Same batching as the other loops over 1000 items: 2300 ranges
                                // give chunks of 1000, 1000 and 300.
                                int cnt = ranges.Count < i + LEN ? ranges.Count % LEN : LEN;
                                var batch = ranges.GetRange(i, cnt);

                                StringBuilder andsb = new StringBuilder();
                                // This builds a Dynamic LINQ predicate. @0 is bound to
                                // Project.projectid, and the range bounds are written in as
                                // literal numbers.
                                andsb.Append("projectid == @0 AND enable == true AND (");
                                for (int j = 0; j < batch.Count; j++)
                                {
                                    var firstOrder = batch.ElementAt(j)[0];
                                    var lastOrder = batch.ElementAt(j)[1];
                                    if (0 < j) andsb = andsb.Append(" OR ");

                                    // For the example above, the batch predicate becomes projectid
                                    // == @0 AND enable == true AND (( 25 <= phraseorder AND
                                    // phraseorder <= 39 ) OR ( 40 <= phraseorder )).
                                    if (lastOrder <= 0)
                                    {
                                        andsb = andsb
                                            .Append("( ")
                                            .Append(firstOrder)
                                            .Append(" <= phraseorder").Append(" )");
                                    }
                                    else
                                    {
                                        andsb = andsb
                                            .Append("( ")
                                            .Append(firstOrder)
                                            .Append(" <= phraseorder AND phraseorder <= ")
                                            .Append(lastOrder)
                                            .Append(" )");
                                    }
                                }
                                andsb.Append(")");

                                // Each batch is ordered by phraseorder on its own. Later batches
                                // are appended rather than merged, and a phrase matching ranges in
                                // several batches appears once per batch.
                                list.AddRange(
                                    db.t_phrase
                                        .Where(andsb.ToString(), Project.projectid)
                                        .OrderBy("phraseorder")
                                        .ToArray());
                            }

                            transctionScope.Complete();

                            return list.ToArray();
                        }
                        catch (Exception)
                        {
                            // Any failure, such as an unparsable id, returns null.
                            return null;
                        }
                    }
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 全てフレーズ要素群を取得する。
        /// </summary>
        /// <param name="id">フレーズ要素ID</param>
        /// <returns>フレーズ要素群</returns>
        public virtual object[] GetPhraseElements(string id)
        {
            // Here id is a section id passed to GetPhraseElementsBySectionID. The load options
            // fetch section, file, skippable and audio together with each phrase.
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // その他要素テーブルを制限付きで読み込みを行う設定
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_section);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_file);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_skippable);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_audio);
                    db.LoadOptions = dlo;
                    return GetPhraseElementsBySectionID(db, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 全てのフレーズ要素を取得する。
        /// </summary>
        /// <param name="id">フレーズ要素ID</param>
        /// <returns>フレーズ要素</returns>
        public virtual object GetPhraseElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // その他要素テーブルを制限付きで読み込みを行う設定
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_section);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_file);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_skippable);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_audio);
                    db.LoadOptions = dlo;
                    // Same eager loading as the section overload, applied to a single phrase
                    // looked up by phrase id.
                    return GetPhraseElementByPhraseID(db, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }
        #endregion

        #region テキスト番号とフレーズ要素操作メソッド

        /// <summary>
        /// 指定された「ファイル名・テキスト番号」から建っているフレーズ要素を取得する。
        /// </summary>
        /// <param name="id">テキスト番号(free_numberのID番号)</param>
        /// <returns>フレーズ要素</returns>
        public virtual object GetTextPhraseElement(string name, string id)
        {
            // This finds phrases by text number and prefers the one whose enclosing section's
            // phrase is linked to a file named name. Otherwise it returns the first match by
            // phraseorder, or null when there is no match.
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // その他要素テーブルを制限付きで読み込みを行う設定
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_skippable);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_audio);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_file);
                    db.LoadOptions = dlo;

                    try
                    {
                        // textid is compared as a string. Ordering by phraseorder lets the section
                        // walk below move only forward.
                        var targets = db.t_phrase.Where(el => el.projectid == Project.projectid && el.enable == true && el.textid == id)
                            .OrderBy(el => el.phraseorder).ToArray();
                        // FreeNumber の ファイル名が指定したファイル名と同一である時
                        //   => そのフレーズ要素を返す
                        if (targets.Length != 0)
                        {
                            t_section[] sections = GetSectionElementsInProject(db);

                            // index is kept across targets. Because targets ascend by phraseorder,
                            // each target's section is at or after the previous one's, so the
                            // sections are walked once in total.
                            int index = 0;
                            foreach (var el in targets)
                            {
                                // index advances while the next section starts at or before this
                                // phrase, leaving it on the section that contains the phrase. With
                                // section phrase orders 1, 50, 100 and a target at 60, the test 60
                                // < 50 fails, so index becomes 1; then 60 < 100 holds, so section
                                // 1 is chosen.
                                for (; index + 1 < sections.Length; index++)
                                {
                                    if (el.phraseorder < sections[index + 1].t_phrase.phraseorder) break;
                                }

                                // Only the file link of the section's own phrase is checked, so a
                                // section whose phrase has no file never matches. string.Equals
                                // here is ordinal and case-sensitive.
                                if (sections[index].t_phrase.t_file != null && sections[index].t_phrase.t_file.name.Equals(name))
                                {
                                    return el;
                                }
                            }
                            // No enclosing section matched the file name, so the earliest phrase
                            // with this text number is returned instead.
                            return targets[0];
                        }
                        else return null;
                    }
                    catch (NullReferenceException)
                    {
                        // データベースが空の場合は、NullReferenceExceptionが発生する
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
        /// 指定された「ファイル名・テキスト番号」から建っているフレーズ要素群を取得する。
        /// </summary>
        /// <param name="ids">テキスト番号群(free_numberのID番号)</param>
        /// <returns>フレーズ要素群</returns>
        public virtual object[] GetTextPhraseElements(string name, string[] ids)
        {
            rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext db = new ProjectDataContext(databasePath))
                {
                    // その他要素テーブルを制限付きで読み込みを行う設定
                    DataLoadOptions dlo = new DataLoadOptions();
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_skippable);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_audio);
                    dlo.LoadWith<t_phrase>(phrase => phrase.t_file);
                    db.LoadOptions = dlo;

                    try
                    {
                        List<t_phrase> list = new List<t_phrase>();
                        int LEN = 1000;
                        // ids are split into batches of up to 1000, and each batch becomes one OR
                        // chain, which keeps each query bounded in size.
                        for (int i = 0; i < ids.Count(); i += LEN)
                        {
                            int cnt = ids.Count() < i + LEN ? ids.Count() % LEN : LEN;
                            var batch = ids.Skip(i).Take(cnt).ToArray();

                            StringBuilder andsb = new StringBuilder();
                            andsb.Append("projectid == @0 AND enable == true AND (");
                            for (int j = 0; j < batch.Length; j++)
                            {
                                if (0 < j) andsb = andsb.Append(" OR ");

                                // Each id gets its own placeholder @1, @2 and so on, matching the
                                // values array, whose index 0 is the project id. For the batch
                                // "7", "9" the predicate is projectid == @0 AND enable == true AND
                                // ((textid==@1) OR (textid==@2)) with values projectid, "7", "9".
                                andsb.Append("(textid==@").Append(j + 1).Append(")");
                            }
                            andsb.Append(")");

                            List<object> values = new List<object> { Project.projectid };
                            values.AddRange(batch);

                            list.AddRange(db.t_phrase.Where(andsb.ToString(), values.ToArray())
                                .OrderBy("phraseorder")
                                .ToArray());
                        }

                        // Each batch was ordered separately, so this final sort by phraseorder
                        // puts the combined results into one order.
                        list.Sort(delegate (t_phrase x, t_phrase y) { return (int)(x.phraseorder - y.phraseorder); });
                        return list.ToArray();
                    }
                    catch (NullReferenceException)
                    {
                        // データベースが空の場合は、NullReferenceExceptionが発生する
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
        /// 指定されたフレーズ要素に「ファイル名・テキスト番号」から建て直す。
        /// </summary>
        /// <param name="ids">フレーズ要素群</param>
        /// <returns>成功（true）、失敗（false）</returns>
        public virtual bool UndoSetTextPhraseElements(List<string> ids, List<List<string[]>> attrslist)
        {
            // ids and attrslist are parallel: attrslist[i] holds the name/value pairs for ids[i].
            // A shorter attrslist throws, which is caught and returns false with nothing written.
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                // Unlike SetTextPhraseElements, the phrase is found here by
                                // project and id alone, with no filter on enable, so disabled
                                // phrases are updated as well.
                                var phrase = db.t_phrase.Where(el => el.projectid == Project.projectid && el.phraseid == long.Parse(ids[i])).FirstOrDefault();
                                // An id with no matching phrase is skipped, and the call can still
                                // succeed.
                                if (phrase != null)
                                {
                                    foreach (var attrs in attrslist[i])
                                    {
                                        SetTextPhraseAttribute(phrase, attrs[0], attrs[1]);
                                    }
                                }
                            }
                            // All attribute changes go out in one submit, so either every listed
                            // phrase changes or, on failure, none does.
                            db.SubmitChanges();
                            transctionScope.Complete();
                            return true;
                        }
                        catch (Exception)
                        {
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

        /// <summary>
        /// 指定されたフレーズ要素に「ファイル名・テキスト番号」から建てる。
        /// </summary>
        /// <param name="ids">フレーズ要素群</param>
        /// <returns>成功（true）、失敗（false）</returns>
        public virtual bool SetTextPhraseElements(List<string> ids, List<List<string[]>> attrslist)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            for (int i = 0; i < ids.Count; i++)
                            {
                                // The lookup goes through GetPhraseElementByPhraseID, and a null
                                // result skips that id without failing the call.
                                var phrase = GetPhraseElementByPhraseID(db, long.Parse(ids[i]));
                                if (phrase != null)
                                {
                                    foreach (var attrs in attrslist[i])
                                    {
                                        SetTextPhraseAttribute(phrase, attrs[0], attrs[1]);
                                    }
                                }
                            }
                            db.SubmitChanges();
                            transctionScope.Complete();
                            return true;
                        }
                        catch (Exception)
                        {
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

        /// <summary>
        /// 指定されたフレーズ要素に「ファイル名・テキスト番号」から建てる。
        /// </summary>
        /// <param name="id">フレーズ要素ID</param>
        /// <param name="attrs">属性</param>
        /// <returns>成功（true）、失敗（false）</returns>
        public virtual bool SetTextPhraseElement(string id, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transctionScope = new TransactionScope())
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        try
                        {
                            var phrase = GetPhraseElementByPhraseID(db, long.Parse(id));
                            // Unlike the list form, a missing phrase here makes the call return
                            // false instead of being skipped.
                            if (phrase != null)
                            {
                                foreach (var el in attrs)
                                {
                                    SetTextPhraseAttribute(phrase, el[0], el[1]);
                                }

                                // Submit and completion happen only after every pair in attrs has
                                // been applied. An empty attrs list still submits and returns
                                // true.
                                db.SubmitChanges();
                                transctionScope.Complete();

                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        catch (Exception)
                        {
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
    }
    #endregion
}
