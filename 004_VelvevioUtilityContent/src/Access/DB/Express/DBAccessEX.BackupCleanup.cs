/*
 * Restores disabled sections, copies a project's rows under a new project id, and tidies a project
 * by deleting disabled rows and closing gaps in phrase order so that phraseid equals phraseorder.
 * Rows carry an enable flag: UndoRemoveSectionElements sets it back to 1 and CleanupProject
 * deletes rows where it is 0. The backup and cleanup helpers work on a ProjectDataContext supplied
 * by the caller. Inserts, deletes and entity edits queued there take effect only when the caller
 * calls SubmitChanges, while ExecuteCommand statements run at once. The remaining helpers clear
 * comments and bookmarks, recompute section audio lengths, and write named attribute values onto
 * project, meta, section, file, block and skippable rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Text;
using System.Transactions;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.DB.SqlServer.Express;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    public partial class DBAccessEX : DBAccess, IDBAccessEx, IVelvevioAccess
    {
        /// <summary>
        /// 指定セクションIDを復活させます。
        /// </summary>
        public virtual bool UndoRemoveSectionElements(string[] secids, string[] phrids)
        {
            // The write lock is taken before the try, so the finally only releases a lock that is
            // actually held. It spans the whole transaction, so no other holder of rwlock sees a
            // half-finished restore.
            rwlock.EnterWriteLock();
            try {
                // The SQL batch and SubmitChanges commit together only when Complete is reached.
                // Every return false leaves the scope uncompleted, so its changes roll back when
                // it is disposed.
                using (TransactionScope scope = new TransactionScope()) {
                    using (ProjectDataContext database = new ProjectDataContext(databasePath)) {
                        // LoadWith makes each section's t_phrase load together with it, so the
                        // ordering and the range code below can read phraseorder from the loaded
                        // rows.
                        DataLoadOptions dlo = new DataLoadOptions();
                        dlo.LoadWith<t_section>(section => section.t_phrase);
                        database.LoadOptions = dlo;

                        try {
                            // Only this project's sections whose phrase has type TypeSection are
                            // taken, sorted by phrase order, so sections[idx + 1] is the next
                            // section in the document.
                            t_section[] sections = database.t_section.Where(
                                el => el.projectid == Project.projectid &&
                                el.t_phrase.type.Equals(TypeSection) == true
                            ).OrderBy(el => el.t_phrase.phraseorder).ToArray();

                            List<long[]> phraseRangeList = new List<long[]>();

                            foreach (string item in secids) {
                                int idx = 0;
                                // long.Parse throws on a non-numeric id, and the catch turns that
                                // into false. Every secids entry is therefore parsed here before
                                // it is appended verbatim to the SQL below.
                                long id = long.Parse(item);
                                for (idx = 0; idx < sections.Length; idx++) {
                                    if (sections[idx].sectionid == id) {
                                        break;
                                    }
                                }
                                // idx equals sections.Length only when the inner loop found no
                                // match. One unknown id aborts the whole restore before any SQL
                                // runs.
                                if (sections.Length <= idx) {
                                    // 指定セクションIDが見つからない。
                                    return false;
                                }
                                // Example: a section at phraseorder 10, followed by a section at
                                // 25, gives [10, 24]. The last section has no successor, so its
                                // max is 0.
                                long[] range = new long[2];
                                range[0] = sections[idx].t_phrase.phraseorder;  // min
                                range[1] = idx < sections.Length - 1 ? sections[idx + 1].t_phrase.phraseorder - 1 : 0;  // max
                                phraseRangeList.Add(range);
                            }

                            StringBuilder cmd = new StringBuilder();
                            // Four UPDATE statements are joined into one command. The literal {0}
                            // stays in the text, and ExecuteCommand fills it with
                            // Project.projectid as a parameter.
                            cmd.Append("UPDATE ProjectDatabase2.dbo.t_section ");
                            cmd.Append("SET enable = 1 ");
                            cmd.Append("WHERE projectid = {0} AND sectionid IN (");
                            for (int idx = 0; idx < secids.Length; idx++) {
                                if (0 < idx) {
                                    cmd.Append(",");
                                }
                                cmd.Append(secids[idx]);
                            }
                            cmd.Append(");");

                            // File rows carry the same id as their section, because
                            // BackupPhraseTable assigns both from the phrase id. That is why the
                            // section ids also select the files.
                            cmd.Append("UPDATE ProjectDatabase2.dbo.t_file ");
                            cmd.Append("SET enable = 1 ");
                            cmd.Append("WHERE projectid = {0} AND fileid IN (");
                            for (int idx = 0; idx < secids.Length; idx++) {
                                if (0 < idx) {
                                    cmd.Append(",");
                                }
                                cmd.Append(secids[idx]);
                            }
                            cmd.Append(");");

                            // A skippable row is restored only when its id is in phrids and that
                            // phrase has type 'skippable'. The subquery over t_phrase applies both
                            // tests.
                            cmd.Append("UPDATE ProjectDatabase2.dbo.t_skippable ");
                            cmd.Append("SET enable = 1 ");
                            cmd.Append("WHERE projectid = {0} AND skippableid IN ( ");
                            cmd.Append("SELECT phraseid FROM ProjectDatabase2.dbo.t_phrase ");
                            cmd.Append("WHERE projectid = {0} AND type = 'skippable' AND phraseid IN ( ");
                            for (int idx = 0; idx < phrids.Length; idx++) {
                                if (idx != 0) {
                                    cmd.Append(",");
                                }
                                cmd.Append(long.Parse(phrids[idx]));
                            }
                            cmd.Append("));");

                            cmd.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                            cmd.Append("SET enable = 1 WHERE projectid = {0} AND phraseid IN ( ");
                            for (int idx = 0; idx < phrids.Length; idx++) {
                                if (idx != 0) {
                                    cmd.Append(",");
                                }
                                cmd.Append(long.Parse(phrids[idx]));
                            }
                            cmd.Append(");");

                            // All four updates run in one round trip, inside the transaction.
                            database.ExecuteCommand(cmd.ToString(), Project.projectid);

                            // SubmitChanges flushes any entity changes tracked by the context. The
                            // raw statements above have already run.
                            database.SubmitChanges();

                            scope.Complete();
                            return true;
                        } catch (Exception) {
                            // Any failure, such as a parse error or an SQL error, yields false.
                            // The transaction is not completed, and the finally still releases the
                            // lock.
                            return false;
                        }
                    }
                }
            }
            finally {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクトテーブルをバックアップします。
        /// </summary>
        /// <param name="database">データベース</param>
        /// <param name="backupid">プロジェクトID</param>
        /// <param name="path">プロジェクトのパス</param>
        /// <param name="comment">プロジェクトのコメント</param>
        /// <param name="baseID">バックアップ元のプロジェクトID</param>
        /// <param name="maxphraseid">バックアップ元の最大フレーズID</param>
        /// <returns>バックアップの成否</returns>
        protected virtual bool BackupProjectTable(ProjectDataContext database, long backupid, string path, string comment, long baseID, long maxphraseid)
        {
            // With no current Project nothing is queued and false is returned.
            if (Project != null) {
                // The new row copies its settings from the current Project under backupid.
                // maxphraseid comes from the caller because the copied phrases are renumbered.
                t_project project = new t_project();
                project.projectid = backupid;
                project.name = Project.name;
                project.rootpath = path;
                project.maxphraseid = maxphraseid;
                project.samplingrate = Project.samplingrate;
                project.channel = Project.channel;
                project.maxtextid = Project.maxtextid;
                project.doctitle = Project.doctitle;
                project.docauthor = Project.docauthor;
                project.syncheading = Project.syncheading;
                project.sourceid = baseID;
                project.comment = comment;
                // One timestamp is shared by the update, access and creation dates.
                project.lastupdate = DateTime.Now;
                project.lastaccessdate = project.lastupdate;
                project.creationdate = project.lastupdate;

                // The insert is only queued. The caller's SubmitChanges writes it.
                database.t_project.InsertOnSubmit(project);

                return true;
            }
            return false;
        }

        /// <summary>
        /// メタ情報テーブルをバックアップします。
        /// </summary>
        /// <param name="database">データベース</param>
        /// <param name="backupid">プロジェクトID</param>
        /// <returns>バックアップの成否</returns>
        protected virtual bool BackupMetaTable(ProjectDataContext database, long backupid)
        {
            // A null result copies nothing, but the method still reports success.
            t_meta[] metas = GetMetaElementsInProject(database);
            if (metas != null) {
                foreach (t_meta meta in metas) {
                    t_meta new_meta = new t_meta();
                    new_meta.projectid = backupid;
                    new_meta.name = meta.name;
                    new_meta.content = meta.content;
                    new_meta.scheme = meta.scheme;
                    // lastupdate is the time of the copy, not the source row's value.
                    new_meta.lastupdate = DateTime.Now;

                    database.t_meta.InsertOnSubmit(new_meta);
                }
            }
            return true;
        }

        /// <summary>
        /// フレーズテーブルをバックアップします。
        /// </summary>
        /// <param name="database">データベース</param>
        /// <param name="backupid">プロジェクトID</param>
        /// <param name="phrasecount">バックアップ元のフレーズの総数</param>
        /// <returns>バックアップの成否</returns>
        protected virtual bool BackupPhraseTable(ProjectDataContext database, long backupid, ref long phrasecount)
        {
            // The order of this array sets the new numbering of the copy.
            t_phrase[] phrases = GetPhraseElementsInProject(database);
            if (phrases != null) {
                // フレーズテーブルの作成
                for (int cnt = 0; cnt < phrases.Count(); cnt++) {
                    // フレーズ属性情報
                    t_phrase phrase = phrases[cnt];
                    // バックアップ先フレーズ情報
                    t_phrase newphrase = new t_phrase();
                    // Both phraseid and phraseorder become the position plus one. Source phrases
                    // at orders 3, 8 and 9 become 1, 2 and 3, so the copy has no gaps and id
                    // equals order.
                    newphrase.projectid = backupid;
                    newphrase.phraseid = (cnt + 1);
                    newphrase.type = phrase.type;
                    newphrase.comment = phrase.comment;
                    newphrase.mark = phrase.mark;
                    newphrase.tts = phrase.tts;
                    newphrase.textid = phrase.textid;
                    newphrase.phraseorder = (cnt + 1);
                    // enable is copied as-is, so phrases disabled in the source stay flagged in
                    // the copy until CleanupProject removes them.
                    newphrase.enable = phrase.enable;
                    newphrase.lastupdate = DateTime.Now;

                    database.t_phrase.InsertOnSubmit(newphrase);

                    // A section row, and inside it an optional file row, is created only for a
                    // section-type phrase. Both reuse the new phrase id as their own id.
                    if (phrase.type.Equals(TypeSection) && phrase.t_section != null) {
                        // セクションテーブルの作成
                        t_section newsection = new t_section();
                        newsection.projectid = newphrase.projectid;
                        newsection.sectionid = newphrase.phraseid;
                        newsection.level = phrase.t_section.level;
                        newsection.caption = phrase.t_section.caption;
                        newsection.comment = phrase.t_section.comment;
                        newsection.audiolength = phrase.t_section.audiolength;
                        newsection.enable = phrase.t_section.enable;
                        newsection.lastupdate = newphrase.lastupdate;

                        database.t_section.InsertOnSubmit(newsection);
                        // Setting the navigation property links the new section to the new phrase
                        // before submission.
                        newphrase.t_section = newsection;

                        if (phrase.t_file != null) {
                            // ファイルテーブルの作成
                            t_file newfile = new t_file();
                            newfile.projectid = newphrase.projectid;
                            newfile.fileid = newphrase.phraseid;
                            newfile.name = phrase.t_file.name;
                            newfile.verticalwrite = phrase.t_file.verticalwrite;
                            newfile.enable = phrase.t_file.enable;
                            newfile.lastupdate = newphrase.lastupdate;

                            database.t_file.InsertOnSubmit(newfile);
                            newphrase.t_file = newfile;
                        }
                    }

                    // A skippable row is copied only for a skippable-type phrase, again keyed by
                    // the new phrase id.
                    if (phrase.type.Equals(TypeSkippable) && phrase.t_skippable != null) {
                        // スキッパブルテーブルの作成
                        t_skippable newskippable = new t_skippable();
                        newskippable.projectid = newphrase.projectid;
                        newskippable.skippableid = newphrase.phraseid;
                        newskippable.type = phrase.t_skippable.type;
                        newskippable.value = phrase.t_skippable.value;
                        newskippable.auto = phrase.t_skippable.auto;
                        newskippable.enable = phrase.t_skippable.enable;
                        newskippable.lastupdate = newphrase.lastupdate;

                        database.t_skippable.InsertOnSubmit(newskippable);
                        newphrase.t_skippable = newskippable;
                    }

                    // オーディオテーブルのコピー（データが存在しない場合はなにもしない。enable が true のレコードのみコピーする）
                    if (phrase.t_audio != null && phrase.t_audio.enable == true) {
                        // オーディオテーブルの作成
                        t_audio newaudio = new t_audio();
                        // The audio id also takes the new phrase id, so the copied audio stays
                        // keyed to its phrase.
                        newaudio.projectid = newphrase.projectid;
                        newaudio.audioid = newphrase.phraseid;
                        newaudio.name = phrase.t_audio.name;
                        newaudio.offset = phrase.t_audio.offset;
                        newaudio.length = phrase.t_audio.length;
                        newaudio.enable = phrase.t_audio.enable;

                        database.t_audio.InsertOnSubmit(newaudio);
                        newphrase.t_audio = newaudio;
                    }
                }
                // phrasecount is written only when phrases were returned. Otherwise the caller's
                // value is left unchanged.
                phrasecount = phrases.Count();
            }
            return true;
        }

        /// <summary>
        /// バッククアップ転送処理で不要とマークされた領域を削除し、フレーズ順序つめを行います。
        /// </summary>
        protected bool CleanupProject(ProjectDataContext database, long id, string[] sectionIDs)
        {
            // remove all enable = false data.
            StringBuilder sb = new StringBuilder();
            // These DELETEs run immediately through ExecuteCommand, not at SubmitChanges. They
            // remove every disabled row of project id across five tables.
            sb.Append("DELETE FROM ProjectDatabase2.dbo.t_phrase ");
            sb.Append("WHERE projectid = {0} AND enable = 0;");
            sb.Append("DELETE FROM ProjectDatabase2.dbo.t_section ");
            sb.Append("WHERE projectid = {0} AND enable = 0;");
            sb.Append("DELETE FROM ProjectDatabase2.dbo.t_file ");
            sb.Append("WHERE projectid = {0} AND enable = 0;");
            sb.Append("DELETE FROM ProjectDatabase2.dbo.t_skippable ");
            sb.Append("WHERE projectid = {0} AND enable = 0;");
            sb.Append("DELETE FROM ProjectDatabase2.dbo.t_audio ");
            sb.Append("WHERE projectid = {0} AND enable = 0;");
            database.ExecuteCommand(sb.ToString(), id);

            // 飛んでいるフレーズ順序番号を取得する。
            long[] val = GetMissingPhraseOrder(database, id);
            // Nothing is shifted when there are no values. phraseid is still re-synced with
            // phraseorder below.
            if (val != null && 0 < val.Count()) {
                // id_ary collects runs of consecutive values from val as [first, last] pairs.
                List<long[]> id_ary = new List<long[]>();

                // 順序が飛んでいる最初と最後の番号を配列に入れて保存する。
                for (int cur = 0; cur < val.Count(); cur++) {
                    // Example: val {3, 4, 7} gives the runs [3, 4] and [7, 7].
                    long first_id = val[cur];
                    long last_id = first_id;
                    for (int idx = cur + 1; idx < val.Count(); idx++) {
                        // The next value continues the run only if it is exactly one greater than
                        // the previous one.
                        if (val[idx - 1] == val[idx] - 1) {
                            last_id = val[idx];
                            // When the run reaches the end of val, cur jumps to the end so the
                            // outer loop stops after adding this run.
                            if (val.Count() - 1 <= idx) {
                                // last
                                cur = idx;
                                break;
                            }
                        }
                        else {
                            // Setting cur to idx - 1 makes the outer cur++ start the next run at
                            // idx.
                            cur = idx - 1;
                            break;
                        }
                    }
                    id_ary.Add(new long[] { first_id, last_id });
                }
                // This is the highest phrase order left after the deletes.
                long max = database.t_phrase.Where(el => el.projectid == id).Select(el => el.phraseorder).Max();
                // The sentinel [max, max] gives the last gap run an upper block to shift. Its own
                // size is never added to the distance, because the update loop stops one entry
                // short.
                if (id_ary.Last()[1] != max) {
                    id_ary.Add(new long[] { max, max });
                }

                // Only one entry means no block lies above a run, so nothing needs shifting.
                if (1 < id_ary.Count()) {
                    #region 更迭処理
                    int startarrayindex = 0;
                    // Range pairs are sent at most 1000 per command. opetimes is the ceiling of
                    // ranges (entries minus one) / 1000, e.g. 2500 ranges give 3 commands.
                    int executePerTimes = 1000; // 一度のExecuteCommandで更新する件数
                    int[] opetimes = new int[]{
                        ((id_ary.Count() - 1) % executePerTimes) == 0 ? 
                        (id_ary.Count() - 1) / executePerTimes : 
                        (id_ary.Count() - 1) / executePerTimes + 1,
                    }; // ExecuteCommandをこの回数繰り返す
                    long idxStackedDistance = 0;    // これまでの乖離のスタック値
                    // Example with runs [3, 4] and [7, 7] and max 10: orders 5..7 move down by 2
                    // and 8..10 move down by 3. So 1, 2, 5, 6, 8, 9, 10 become 1 to 7.
                    for (int opecount = 0; opecount < opetimes[0]; opecount++) {
                        sb = new StringBuilder();
                        sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase SET phraseorder = ");
                        sb.Append("CASE ");
                        // Each batch takes at most executePerTimes ranges. Fewer are taken only
                        // for the last batch.
                        int realCount = ((id_ary.Count() - 1) - startarrayindex) > executePerTimes ?
                            executePerTimes : (id_ary.Count() - 1) - startarrayindex;
                        for (int curarrayindex = startarrayindex; curarrayindex < startarrayindex + realCount; curarrayindex++) {
                            // 更迭処理を行うための除外処理されている開始/終了ID
                            // ここを元に、id_aryのl+1の要素から matching toして更迭処理していく。
                            long noready_startid = id_ary.ElementAt(curarrayindex)[1] + 1;
                            // The block to shift ends at the start of the next run, or at max for
                            // the sentinel. That start is itself a gap, so no row matches it.
                            long noready_endid = id_ary.ElementAt(curarrayindex + 1)[0];
                            // The distance accumulates the sizes of all runs so far and carries
                            // over between batches. A block therefore drops by every gap below it.
                            idxStackedDistance += id_ary.ElementAt(curarrayindex)[1] - id_ary.ElementAt(curarrayindex)[0] + 1;
                            // The literal {0} is left for ExecuteCommand. string.Format only fills
                            // in the numbers for the range and the distance.
                            sb.Append("WHEN projectid = {0} AND ");
                            sb.Append(string.Format("{0} <= phraseorder AND phraseorder <= {1} THEN phraseorder - {2} ", noready_startid, noready_endid, idxStackedDistance));
                        }
                        // The CASE has no ELSE. The WHERE below limits the rows to exactly the
                        // same ranges, so every updated row matches a WHEN.
                        sb.Append("END ");
                        sb.Append("WHERE projectid = {0} AND ( ");
                        // 更迭処理を行うためのfrom/to条件式
                        for (int curarrayindex = startarrayindex; curarrayindex < startarrayindex + realCount; curarrayindex++) {
                            long noready_startid = id_ary.ElementAt(curarrayindex)[1] + 1;
                            long noready_endid = id_ary.ElementAt(curarrayindex + 1)[0];
                            if (curarrayindex != startarrayindex) {
                                sb.Append("OR ");
                            }
                            sb.Append(string.Format("({0} <= phraseorder AND phraseorder <= {1}) ", noready_startid, noready_endid));
                        }
                        sb.Append(");");
                        // Rows only move down, and later batches cover higher original ranges.
                        // With ascending val, a row moved by an earlier batch therefore cannot
                        // fall into a later batch's range.
                        database.ExecuteCommand(sb.ToString(), id);
                        startarrayindex += realCount;
                    }
                    #endregion
                }
            }

            // phraseidをphraseorderと合わせる。
            sb = new StringBuilder();
            // After compaction the orders are 1 to n, and copying them into phraseid gives ids
            // without gaps.
            sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase SET phraseid = phraseorder ");
            sb.Append("WHERE projectid = {0};");
            database.ExecuteCommand(sb.ToString(), id);

            var maxrecord = database.t_phrase.Where(el => el.projectid == id).Select(el => el.phraseid);
            // The query is never null. An empty project gives a count of 0, which resets both
            // maxima to 0.
            if (maxrecord == null || maxrecord.Count() == 0) {
                Project.maxphraseid = 0L;
                Project.maxtextid = 0L;
            } else {
                // Only the in-memory Project is updated here. RenewProject copies it into the
                // database row.
                Project.maxphraseid = maxrecord.Max();
            }

            return true;
        }

        /// <summary>
        /// IDPF分割情報をクリアします。
        /// </summary>
        protected void ClearComment(ProjectDataContext database, long id, string[] sectionIDs)
        {
            StringBuilder sb = new StringBuilder();
            // A null sectionIDs clears comments across the whole project.
            if (sectionIDs == null) {
                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                // charindex gives the 1-based position p of the TypeSapiVoiceSplit marker.
                // right(len - p + 1) keeps the text from the marker onward, so the text before it
                // is dropped.
                sb.Append("SET comment = right(comment, len(comment) - charindex({1},comment) + 1) ");
                sb.Append("WHERE projectid = {0} and 0 < charindex({1},comment);");
                // This runs after the first update, so rows that had the marker still contain it
                // and are not blanked. Only comments without the marker become empty.
                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                sb.Append("SET comment = '' ");
                sb.Append("WHERE projectid = {0} and 0 = charindex({1},comment);");
                // Every section comment in the project is cleared.
                sb.Append("UPDATE ProjectDatabase2.dbo.t_section ");
                sb.Append("SET comment = '' ");
                sb.Append("WHERE projectid = {0};");
                // The marker is passed as parameter {1}, not pasted into the SQL.
                database.ExecuteCommand(sb.ToString(), id, TypeSapiVoiceSplit);
            } else {
                List<t_phrase> phrase_sapi = new List<t_phrase>();
                List<t_phrase> phrase_commentonly = new List<t_phrase>();
                foreach (string str in sectionIDs) {
                    foreach (t_phrase phrase in GetPhraseElementsBySectionID(database, long.Parse(str))) {
                        // Phrases with empty comments are skipped. So are phrases whose GetComment
                        // part is empty, even if they hold a SAPI voice.
                        if (0 < phrase.comment.Length) {
                            bool hasSapiVoice = false;
                            if (0 < GetSapiVoice(phrase.comment).Length) {
                                hasSapiVoice = true;
                            }
                            if (0 < GetComment(phrase.comment).Length) {
                                if (hasSapiVoice) {
                                    phrase_sapi.Add(phrase);
                                }
                                else {
                                    phrase_commentonly.Add(phrase);
                                }
                            }
                        }
                    }
                }
                int cnt = 0;
                // Phrases with a SAPI voice get the same trim-to-marker update as above, limited
                // to their phraseids.
                if (0 < phrase_sapi.Count) {
                    sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                    sb.Append("SET comment = right(comment, len(comment) - charindex({1},comment) + 1) ");
                    sb.Append("WHERE projectid = {0} and 0 < charindex({1},comment)");
                    cnt = 0;
                    foreach (t_phrase phrase in phrase_sapi) {
                        if (cnt == 0) {
                            // The first id opens a parenthesised OR list, and later ids extend it.
                            // The closing parenthesis is appended after the loop.
                            sb.Append(" AND (phraseid = " + phrase.phraseid.ToString());
                        }
                        else {
                            sb.Append(" OR phraseid = " + phrase.phraseid.ToString());
                        }
                        cnt++;
                    }
                    sb.Append(");");
                }
                // Phrases with only a comment are blanked, but still only when they lack the
                // marker.
                if (0 < phrase_commentonly.Count) {
                    sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                    sb.Append("SET comment = '' ");
                    sb.Append("WHERE projectid = {0} and 0 = charindex({1},comment)");
                    cnt = 0;
                    foreach (t_phrase phrase in phrase_commentonly) {
                        if (cnt == 0) {
                            sb.Append(" AND (phraseid = " + phrase.phraseid.ToString());
                        }
                        else {
                            sb.Append(" OR phraseid = " + phrase.phraseid.ToString());
                        }
                        cnt++;
                    }
                    sb.Append(");");
                }
                // Section comments are cleared only for the given sectionIDs.
                sb.Append("UPDATE ProjectDatabase2.dbo.t_section ");
                sb.Append("SET comment = '' ");
                sb.Append("WHERE projectid = {0}");
                cnt = 0;
                for (int idx = 0; idx < sectionIDs.Length; idx++) {
                    if (cnt == 0) {
                        sb.Append(" AND (sectionid = " + sectionIDs[idx]);
                    }
                    else {
                        sb.Append(" OR sectionid = " + sectionIDs[idx]);
                    }
                    cnt++;
                }
                // An empty array leaves cnt at 0, so no filter is added and every section comment
                // in the project is cleared.
                sb.Append(0 < cnt ? ");" : ";");
                database.ExecuteCommand(sb.ToString(), id, TypeSapiVoiceSplit);
            }
        }

        /// <summary>
        /// 本文テキストブロックのブックマークをクリアします。
        /// </summary>
        protected void ClearMark(ProjectDataContext database, long id, string[] sectionIDs)
        {
            StringBuilder sb = new StringBuilder();
            // A null sectionIDs clears every bookmark in the project.
            if (sectionIDs == null) {
                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                sb.Append("SET mark = 0 ");
                sb.Append("WHERE projectid = {0};");
                database.ExecuteCommand(sb.ToString(), id);
            } else {
                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                sb.Append("SET mark = 0 ");
                sb.Append("WHERE projectid = {0}");
                int cnt = 0;
                for (int idx = 0; idx < sectionIDs.Length; idx++) {
                    string str = sectionIDs[idx];
                    // The phrases of each listed section are collected into one OR list of
                    // phraseids.
                    foreach (t_phrase phrase in GetPhraseElementsBySectionID(database, long.Parse(str))) {
                        if (cnt == 0) {
                            sb.Append(" AND (phraseid = " + phrase.phraseid.ToString());
                        }
                        else {
                            sb.Append(" OR phraseid = " + phrase.phraseid.ToString());
                        }
                        cnt++;
                    }
                }
                // When no phrase was found, cnt stays 0 and the statement has no phrase filter, so
                // all marks in the project are reset.
                sb.Append(0 < cnt ? ");" : ";");
                database.ExecuteCommand(sb.ToString(), id);
            }
        }

        /// <summary>
        /// セクションの録音時間を再計算します。
        /// </summary>
        protected void RecalculateSectionAudioLength(ProjectDataContext database, long id, string[] sectionIDs)
        {
            // Only enabled sections of the current Project are visited, in phrase order. ToArray
            // loads them before any lengths change.
            foreach (t_phrase phrase in database.t_phrase.Where(el => el.projectid == Project.projectid 
                                                                        && el.t_section != null 
                                                                        && el.t_section.enable == true
                                                                     ).OrderBy(el => el.phraseorder).ToArray()) {
                if (sectionIDs != null) {
                    for (int idx = 0; idx < sectionIDs.Length; idx++) {
                        // The id strings are parsed again on each comparison. A null sectionIDs
                        // recomputes every visited section.
                        if (phrase.t_section.sectionid == long.Parse(sectionIDs[idx])) {
                            // The phrase's phraseid, not t_section.sectionid, is what gets passed
                            // to the length lookup.
                            phrase.t_section.audiolength = GetAudioPhraseElementsTotalLengthBySectionID(database, phrase.phraseid);
                            break;
                        }
                    }
                }
                else {
                    // Only the tracked entity changes. The new length is written at the caller's
                    // SubmitChanges.
                    phrase.t_section.audiolength = GetAudioPhraseElementsTotalLengthBySectionID(database, phrase.phraseid);
                }
            }
        }

        /// <summary>
        /// プロジェクトテーブルの内容を更新します。
        /// </summary>
        /// <param name="database">データベース</param>
        /// <returns>プロジェクトテーブル情報</returns>
        protected t_project RenewProject(ProjectDataContext database)
        {
            // First throws when the project row is missing.
            t_project project = database.t_project.Where(el => el.projectid == Project.projectid).First();
            // The stamp is set on Project first and then copied, so the in-memory and database
            // values agree.
            Project.lastupdate = DateTime.Now;
            project.maxphraseid = Project.maxphraseid;
            project.maxtextid = Project.maxtextid;
            project.doctitle = Project.doctitle;
            project.docauthor = Project.docauthor;
            project.syncheading = Project.syncheading;
            project.lastupdate = Project.lastupdate;
            return project;
        }

        /// <summary>
        /// プロジェクトファイルからメタ情報レコードの削除を行います。
        /// </summary>
        protected void RemoveMeta(ProjectDataContext database)
        {
            var delmetas = database.t_meta.Where(el => el.projectid == Project.projectid);
            // Count() runs a query. The deletes are only queued for the caller's SubmitChanges.
            if (delmetas != null && delmetas.Count() > 0) {
                database.t_meta.DeleteAllOnSubmit(delmetas);
            }
        }

        /// <summary>
        /// DBテーブルにプロジェクトの属性に値を設定します。
        /// </summary>
        protected void SetProjectAttribute(t_project project, string name, string value)
        {
            // Unknown names change nothing. A value that cannot be parsed throws out to the
            // caller.
            switch (name) {
                case AttrName:
                    project.name = value;
                    break;
                case AttrProjectPath:
                    project.rootpath = value;
                    break;
                case AttrSamplingRate:
                    project.samplingrate = int.Parse(value);
                    break;
                case AttrChannels:
                    project.channel = int.Parse(value);
                    break;
                case AttrSyncHeading:
                    project.syncheading = bool.Parse(value);
                    break;
                case AttrDocTitle:
                    project.doctitle = long.Parse(value);
                    break;
                case AttrDocAuthor:
                    project.docauthor = long.Parse(value);
                    break;
                case AttrMaxTextid:
                    project.maxtextid = long.Parse(value);
                    break;
                case AttrComment:
                    // The comment, resume id and last resume phrase id all live in
                    // project.comment. Each Replace helper merges one value into the existing
                    // text.
                    project.comment = ReplaceProjectComment(project.comment, value);
                    break;
                case AttrResumeID:  // 再開用IDかどうか
                    project.comment = ReplaceProjectResumeID(project.comment, value);
                    break;
                case AttrResumeLastPhraseID:  // 再開用最終読み込みフレーズID 
                    project.comment = ReplaceProjectResumeLastPhraseID(project.comment, value);
                    break;
            }
        }

        /// <summary>
        /// DBテーブルにメタ情報の属性に値を設定します。
        /// </summary>
        protected void SetMetaAttribute(t_meta meta, string nameValue, string contentValue, string schemeValue)
        {
            // Meta rows are always bound to the current Project's id, and the timestamp is
            // refreshed.
            meta.projectid = Project.projectid;
            meta.name = nameValue;
            meta.content = contentValue;
            meta.scheme = schemeValue;

            meta.lastupdate = DateTime.Now;
        }

        /// <summary>
        /// DBテーブルにセクション情報の属性に値を設定します。
        /// </summary>
        /// <param name="section">セクション情報のDBテーブルレコード</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        protected virtual void SetSectionAttribute(t_section section, string name, string value)
        {
            switch (name) {
                case AttrLevel:
                    // An empty or null level defaults to 1.
                    section.level = (Int16)(string.IsNullOrEmpty(value) ? 1 : Int16.Parse(value));
                    break;
                case AttrCaption:
                    section.caption = value;
                    break;
                case AttrComment:
                    section.comment = value;
                    break;
                case AttrTextid:
                    {
                        // The text id is stored on the section's phrase, not on the section row.
                        this.SetTextPhraseAttribute(section.t_phrase, name, value);
                        break;
                    }
                case AttrAudioLength:
                    section.audiolength = long.Parse(value);
                    break;
                case AttrTextPath:
                case AttrVerticalWrite:
                    // The text path and vertical writing belong to the file row reached through
                    // the section's phrase.
                    SetFileAttribute(section.t_phrase.t_file, name, value);
                    break;
            }
            // lastupdate is refreshed even when the name matched no case.
            section.lastupdate = DateTime.Now;
        }

        /// <summary>
        /// DBテーブルに本文ファイル情報の属性に値を設定します。
        /// </summary>
        /// <param name="file">本文ファイル情報のDBテーブルレコード</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        protected virtual void SetFileAttribute(t_file file, string name, string value)
        {
            switch (name) {
                case AttrTextPath:
                    file.name = value;
                    break;
                case AttrVerticalWrite:
                    file.verticalwrite = bool.Parse(value);
                    break;
            }
            // The timestamp is updated for any name, including names that change nothing.
            file.lastupdate = DateTime.Now;
        }

        /// <summary>
        /// DBテーブルに本文ブロック情報の属性に値を設定します。
        /// </summary>
        /// <remarks>
        /// tts属性は本文ブロックの属性にはありませんので、本文ブロックは"false"になります。
        /// </remarks>
        /// <param name="block">本文ブロック情報のDBテーブルレコード</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        protected virtual void SetBlockAttribute(t_phrase block, string name, string value)
        {
            // A null or non-block phrase is left untouched, including its timestamp.
            if (block != null && block.type.Equals(TypeBlock)) {
                switch (name) {
                    case AttrTextid:
                        block.textid = value;
                        break;
                    case AttrMark:
                        block.mark = bool.Parse(value);
                        break;
                    case AttrComment:
                        // The new value is merged into the existing comment by ReplaceComment
                        // rather than replacing it.
                        block.comment = ReplaceComment(block.comment, value);
                        break;
                }
                block.lastupdate = DateTime.Now;
            }
        }

        /// <summary>
        /// DBテーブルにスキッパブル情報の属性に値を設定します。
        /// </summary>
        /// <param name="skippable">スキッパブル情報のDBテーブルレコード</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        protected virtual void SetSkippableAttribute(t_skippable skippable, string name, string value)
        {
            switch (name) {
                case AttrType:
                    skippable.type = value;
                    break;
                case AttrAutoPage:
                    skippable.auto = bool.Parse(value);
                    break;
                case AttrValue:
                    skippable.value = value;
                    break;
                case AttrTextid:
                case AttrTextPath:
                case AttrMark:
                case AttrComment:
                    // Text-related attributes are forwarded to the skippable's owning phrase.
                    SetTextPhraseAttribute(skippable.t_phrase, name, value);
                    break;
            }
            // The skippable's own timestamp changes even when the value went to its phrase.
            skippable.lastupdate = DateTime.Now;
        }
    }
}
