/*
 * Section, file and skippable records of the current project are edited here, all through one
 * read/write lock, a TransactionScope and a fresh ProjectDataContext per call. Each section, its
 * file record and a skippable are keyed by the id of the t_phrase row they belong to, so
 * sectionid, fileid and skippableid equal that phrase's phraseid. A section spans the phrases from
 * its own phraseorder up to the order just before the next section's; moving and removing work on
 * those ranges with raw SQL. Mutators take the write lock and commit only when every step
 * succeeds; readers take the read lock. Any exception becomes a false or null result, and the
 * scope is then disposed uncompleted, so nothing is committed.
 */
using Velvevio.Utility.Content.DB.SqlServer.Express;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    public partial class DBAccessEX : DBAccess, IDBAccessEx, IVelvevioAccess
    {
        #region SectionElement

        /// <summary>
        /// Applies attribute pairs to several sections in one transaction. attrList[i] holds the
        /// pairs for ids[i], so attrList needs at least ids.Count entries. Each pair is passed as
        /// name attr[0] and value attr[1]. A bad id, a short list or a failing attribute throws,
        /// and false is returned with nothing committed.
        /// </summary>
        public virtual bool SetSectionElement(List<String> ids, List<List<string[]>> attrList)
        {
            // The write lock is released in the finally only after the using blocks have disposed
            // the scope, so the transaction has already ended before another caller can get in.
            rwlock.EnterWriteLock();
           
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            // Eager-loads each section's phrase and that phrase's file along with
                            // the section.
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_section>(section => section.t_phrase);
                            opt.LoadWith<t_phrase>(phrase => phrase.t_file);
                            db.LoadOptions = opt;
                            try
                            {
                                // All sections are changed in memory first and then written by one
                                // SubmitChanges, so either all of them are saved or none are.
                                for (int i = 0; i < ids.Count; i++)
                                {
                                    t_section section = GetSectionElementBySectionID(db, long.Parse(ids[i]));
                                    foreach (string[] attr in attrList[i])
                                    {
                                        SetSectionAttribute(section, attr[0], attr[1]);
                                    }
                                }
                                db.SubmitChanges();
                                // The scope is marked complete only after SubmitChanges succeeds;
                                // if it throws, the scope is disposed uncompleted and the
                                // transaction rolls back.
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Creates a new section next to the phrase baseID: InsertPhrase gets the next flag, which
        /// picks the side. A t_section and a t_file are added with the new phrase's id as their
        /// key. Returns the new t_section, or null on any failure.
        /// </summary>
        public virtual object InsertSectionElement(String baseID, Boolean next, List<String[]> attrs)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            try
                            {
                                // The new phrase's id becomes the key of both the section and the
                                // file below, which keeps the shared-id rule that the other
                                // methods depend on.
                                t_phrase phrase = InsertPhrase(db, long.Parse(baseID), next);
                                phrase.type = TypeSection;
                                t_section section = new t_section();
                                section.projectid = Project.projectid;
                                section.sectionid = phrase.phraseid;
                                // These defaults are set before the caller's attributes, so any
                                // attribute pair given for the same field replaces them.
                                section.level = 1;
                                section.enable = true;
                                section.audiolength = 0;
                                section.lastupdate = phrase.lastupdate;
                                phrase.t_section = section;
                                db.t_section.InsertOnSubmit(section);

                                // Every section gets its own t_file row; DivideSectionElement and
                                // the file methods below read a section's file through its phrase.
                                t_file file = new t_file();
                                file.projectid = Project.projectid;
                                file.fileid = phrase.phraseid;
                                file.verticalwrite = false;
                                file.enable = true;
                                file.lastupdate = phrase.lastupdate;
                                phrase.t_file = file;
                                db.t_file.InsertOnSubmit(file);

                                // attrs may be null, in which case the section keeps the defaults
                                // set above.
                                if (attrs != null)
                                {
                                    foreach (String[] attr in attrs)
                                    {
                                        SetSectionAttribute(section, attr[0], attr[1]);
                                    }
                                }

                                // RenewProject runs on the same context before SubmitChanges, so
                                // whatever it changes is saved in the same transaction as the new
                                // rows.
                                RenewProject(db);
                                db.SubmitChanges();
                                scope.Complete();
                                return section;
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Same as InsertSectionElement, but the phrase comes from AddPhrase, which takes no
        /// position. Fewer fields are set here: level, audiolength and verticalwrite are not
        /// assigned, so they keep whatever the new objects start with unless an attribute pair sets
        /// them.
        /// </summary>
        public virtual object AddSectionElement(List<String[]> attrs)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            try
                            {
                                // No base id or direction is passed to AddPhrase here, so where
                                // the new phrase lands in the order is decided by AddPhrase.
                                t_phrase phrase = AddPhrase(db);
                                phrase.type = TypeSection;
                                t_section section = new t_section();
                                section.projectid = Project.projectid;
                                section.sectionid = phrase.phraseid;
                                section.enable = true;
                                section.lastupdate = phrase.lastupdate;
                                phrase.t_section = section;
                                db.t_section.InsertOnSubmit(section);

                                t_file file = new t_file();
                                file.projectid = Project.projectid;
                                file.fileid = phrase.phraseid;
                                file.enable = true;
                                file.lastupdate = phrase.lastupdate;
                                phrase.t_file = file;
                                db.t_file.InsertOnSubmit(file);

                                if (attrs != null)
                                {
                                    foreach (String[] attr in attrs)
                                    {
                                        SetSectionAttribute(section, attr[0], attr[1]);
                                    }
                                }

                                RenewProject(db);
                                db.SubmitChanges();
                                scope.Complete();
                                return section;
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Merges sections that are next to each other into the first one. ids must list section
        /// ids in the same order as the project's section list, starting from the section that will
        /// be kept. Example: for sections A,B,C,D and ids [B,C,D], B keeps its place and takes
        /// B+C+D's audio length. C and D are disabled and their phrases become plain sentences.
        /// </summary>
        public virtual Boolean JoinSectionElement(String[] ids)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_section>(section => section.t_phrase);
                            opt.LoadWith<t_phrase>(phrase => phrase.t_file);
                            db.LoadOptions = opt;
                            try
                            {
                                // Collects every section except the first one in ids; with three
                                // ids it has two slots.
                                t_section[] sections = new t_section[ids.Length - 1];
                                t_section[] secels = GetSectionElementsInProject(db);
                                for (int i = 0; i < secels.Length; i++)
                                {
                                    long sectionId = secels[i].sectionid;
                                    // Scans for the first id, then checks that the next ids.Length
                                    // sections match ids one by one. Any gap or wrong order
                                    // returns false. Reading past the end of secels throws, and
                                    // the catch returns false.
                                    if (sectionId.Equals(long.Parse(ids[0])))
                                    {
                                        for (int j = 0; j < ids.Length; j++)
                                        {
                                            sectionId = secels[i + j].sectionid;
                                            if (!sectionId.Equals(long.Parse(ids[j])))
                                            {
                                                return false;
                                            }

                                            // Index j = 0 is the section that is kept, so only j ≥
                                            // 1 goes into the array, at slot j - 1.
                                            if (0 < j)
                                            {
                                                sections[j - 1] = secels[i + j];
                                            }
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // This stops early once too few sections remain to hold
                                        // the whole run. Example: with 5 sections and 3 ids, at i
                                        // = 3 only 2 remain, so the method returns false.
                                        if (secels.Length - i < ids.Length)
                                        {
                                            return false;
                                        }
                                    }
                                }
                                // The kept section is fetched again by id through the helper on
                                // the same context.
                                t_section survivor = GetSectionElementBySectionID(db, long.Parse(ids[0]));
                                foreach (t_section section in sections)
                                {
                                    // This only marks the rows as disabled. The phrases stay in
                                    // place and become sentences of the section that is kept, so
                                    // its audio length has to include theirs.
                                    survivor.audiolength += section.audiolength;
                                    section.enable = false;
                                    section.t_phrase.type = TypeSentence;
                                    section.t_phrase.t_file.enable = false;
                                }
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Turns the sentence or audio phrase phrid, inside section secid, into the start of a new
        /// section. The new section takes its level from secid. Its file takes secid's file name
        /// and vertical-write flag. Its audio length is then moved out of the parent section's
        /// total.
        /// </summary>
        public virtual Boolean DivideSectionElement(String secid, String phrid, String caption)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            try
                            {
                                t_phrase phrase = GetPhraseElementByPhraseID(db, long.Parse(phrid));
                                t_section section = GetSectionElementBySectionID(db, long.Parse(secid));
                                t_file file = GetFileElementByFileID(db, long.Parse(secid));
                                // Only sentence and audio phrases can become a section heading;
                                // any other type returns false before anything is changed.
                                if (!phrase.type.Equals(TypeSentence) && !phrase.type.Equals(TypeAudio))
                                {
                                    return false;
                                }

                                phrase.type = TypeSection;
                                // The phrase may already have section and file rows, for example
                                // ones that JoinSectionElement disabled. In that case they are
                                // reused and enabled again instead of inserting a second row with
                                // the same key.
                                t_section sec = phrase.t_section;
                                if (sec == null)
                                {
                                    sec = new t_section();
                                    phrase.t_section = sec;
                                    db.t_section.InsertOnSubmit(sec);
                                }
                                sec.projectid = Project.projectid;
                                sec.sectionid = phrase.phraseid;
                                // The parent section and its file are looked up by the same id,
                                // secid, because sections and files share their phrase's id.
                                sec.level = section.level;
                                sec.caption = caption;
                                sec.enable = true;
                                sec.lastupdate = DateTime.Now;
                                t_file fil = phrase.t_file;
                                if (fil == null)
                                {
                                    fil = new t_file();
                                    phrase.t_file = fil;
                                    db.t_file.InsertOnSubmit(fil);
                                }
                                
                                fil.projectid = Project.projectid;
                                fil.fileid = phrase.phraseid;
                                fil.name = file.name;
                                fil.verticalwrite = file.verticalwrite;
                                fil.enable = true;
                                fil.lastupdate = sec.lastupdate;
                                // The new section and file are submitted before the length is
                                // computed, so they are already in the database for that query.
                                // The second SubmitChanges then writes the adjusted lengths, all
                                // in the same transaction.
                                db.SubmitChanges();

                                // The new section's id is phrid, so the total covers the audio
                                // phrases that now belong to the new section.
                                sec.audiolength = GetAudioPhraseElementsTotalLengthBySectionID(db, long.Parse(phrid));
                                // Keeps the sum the same across the split. Example: a parent with
                                // 120 whose new sub-section totals 45 is left with 75.
                                section.audiolength -= sec.audiolength;
                                section.lastupdate = DateTime.Now;
                                db.SubmitChanges();

                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Moves a section by one position.
        /// </summary>
        public virtual Boolean MoveSectionElement(String id, Boolean up)
        {
            return MoveSectionElement(id, up, 1);
        }

        /// <summary>
        /// Moves section id up or down past count neighbouring sections. It does this by swapping
        /// two adjacent ranges of phraseorder in one UPDATE, so every phrase of a section moves
        /// together with it. Returns false if id is not found or the move would go past either end.
        /// </summary>
        public virtual Boolean MoveSectionElement(String id, Boolean up, Int32 count)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            try
                            {
                                // The position i in this array is the section's index in the order
                                // used for all range arithmetic below.
                                t_section[] sections = GetSectionElementsInProject(db);
                                Int32 i = 0;
                                long target = long.Parse(id);
                                for (i = 0; i < sections.Length; i++)
                                {
                                    if (sections[i].sectionid == target)
                                    {
                                        break;
                                    }
                                }

                                // Not found leaves i equal to sections.Length. Moving up needs at
                                // least count sections before i. Moving down needs at least count
                                // sections after it. Example: with 4 sections, index 1 can move up
                                // by 1 but not by 2.
                                if (sections.Length <= i || (up && i < count) || (!up && sections.Length <= i + count))
                                {
                                    return false;
                                }

                                // max is the highest phraseorder of any t_phrase row in the
                                // project. It closes a range when no section follows.
                                long max = db.t_phrase.Where(el => el.projectid == Project.projectid).Select(el => el.phraseorder).Max();
                                long oldStart, oldEnd, newStart, newEnd;
                                // Moving up, the old range is the count sections before the target
                                // and the new range is the target section itself. Example:
                                // sections at orders 1, 5, 9 with max 12, moving index 2 up by 1,
                                // gives old 5..8 and new 9..12.
                                if (up)
                                {
                                    oldStart = sections[i - count].t_phrase.phraseorder;
                                    oldEnd = sections[i].t_phrase.phraseorder - 1;
                                    newStart = sections[i].t_phrase.phraseorder;
                                    newEnd = (i + 1 < sections.Length) ? sections[i + 1].t_phrase.phraseorder - 1 : max;
                                }
                                else
                                {
                                    // Moving down, the old range is the target section and the new
                                    // range is the count sections after it. Example: orders 1, 5,
                                    // 9, moving index 0 down by 1, gives old 1..4 and new 5..8.
                                    oldStart = sections[i].t_phrase.phraseorder;
                                    oldEnd = sections[i + 1].t_phrase.phraseorder - 1;
                                    newStart = sections[i + 1].t_phrase.phraseorder;
                                    // This holds when a section exists at i + count + 1; without
                                    // one, the new range runs to max.
                                    newEnd = (i < sections.Length - count - 1) ? sections[i + count + 1].t_phrase.phraseorder - 1 : max;
                                }

                                // The CASE moves the old range forward by the new range's length
                                // and the new range back by the old range's length, so the two
                                // trade places without a gap. Example: old 5..8 and new 9..12
                                // (lengths 4 and 4) become 9..12 and 5..8. Only rows in either
                                // range match the WHERE.
                                StringBuilder sb = new StringBuilder();
                                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase SET phraseorder = ");
                                sb.Append("CASE ");
                                sb.Append("WHEN projectid = {0} AND {3} <= phraseorder AND phraseorder <= {4} ");
                                sb.Append("THEN phraseorder + {1} ");
                                sb.Append("WHEN projectid = {0} AND {5} <= phraseorder AND phraseorder <= {6} ");
                                sb.Append("THEN phraseorder - {2} ");
                                sb.Append("END ");
                                sb.Append("WHERE ");
                                sb.Append("(projectid = {0} AND {3} <= phraseorder AND phraseorder <= {4}) OR ");
                                sb.Append("(projectid = {0} AND {5} <= phraseorder AND phraseorder <= {6});");
                                // The arguments go in as command parameters {0}..{6}: project id,
                                // new range length, old range length, oldStart, oldEnd, newStart, newEnd.
                                db.ExecuteCommand(sb.ToString(), Project.projectid, newEnd - newStart + 1, oldEnd - oldStart + 1, oldStart, oldEnd, newStart, newEnd);
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Disables several sections together with their files, their phrase ranges and the
        /// skippables inside those ranges, in one SQL batch. Every id must be a section in the
        /// project, or false is returned before any SQL runs.
        /// </summary>
        public virtual Boolean RemoveSectionElements(String[] ids)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_section>(section => section.t_phrase);
                            db.LoadOptions = opt;
                            try
                            {
                                // Each id is located in the section order, and its phrase range is
                                // stored as [start, end]. The end is the order just before the
                                // next section. An end of 0 marks the last section, whose range
                                // has no upper bound.
                                t_section[] sections = GetSectionElementsInProject(db);
                                List<long[]> orders = new List<long[]>();
                                foreach (string id in ids)
                                {
                                    Int32 i = 0;
                                    long target = long.Parse(id);
                                    for (i = 0; i < sections.Length; i++)
                                    {
                                        if (sections[i].sectionid == target)
                                        {
                                            break;
                                        }
                                    }

                                    if (sections.Length <= i)
                                    {
                                        return false;
                                    }

                                    long[] order = new long[2];
                                    order[0] = sections[i].t_phrase.phraseorder;
                                    // Example: sections at orders 1, 5, 9 give [1, 4] for index 0,
                                    // [5, 8] for index 1 and [9, 0] for the last one.
                                    order[1] = (i < sections.Length - 1) ? sections[i + 1].t_phrase.phraseorder - 1 : 0;
                                    orders.Add(order);
                                }

                                // The batch has four UPDATE statements; {0} is the only parameter
                                // and is the project id. The ids and order bounds are written into
                                // the text as the numbers long.Parse returned.
                                StringBuilder sb = new StringBuilder();
                                sb.Append("UPDATE ProjectDatabase2.dbo.t_section ");
                                sb.Append("SET enable = 0 ");
                                sb.Append("WHERE projectid = {0} AND (");
                                for (int i = 0; i < ids.Length; i++)
                                {
                                    if (0 < i)
                                    {
                                        sb.Append(" OR");
                                    }
                                    // Any id that is not a valid number has already thrown in the
                                    // loop above, before this point.
                                    sb.Append(" sectionid = ").Append(long.Parse(ids[i]));
                                }
                                sb.Append(");");

                                sb.Append("UPDATE ProjectDatabase2.dbo.t_file ");
                                sb.Append("SET enable = 0 ");
                                sb.Append("WHERE projectid = {0} AND (");
                                for (int i = 0; i < ids.Length; i++)
                                {
                                    if (0 < i)
                                    {
                                        sb.Append(" OR");
                                    }
                                    sb.Append(" fileid = ").Append(long.Parse(ids[i]));
                                }
                                sb.Append(");");

                                // Skippables are chosen through their phrase rows, because
                                // skippableid equals phraseid. The subquery picks phrases by
                                // phraseorder range only, so any skippable inside a removed
                                // section is disabled.
                                sb.Append("UPDATE ProjectDatabase2.dbo.t_skippable ");
                                sb.Append("SET enable = 0 ");
                                sb.Append("WHERE projectid = {0} AND skippableid in ( ");
                                sb.Append("SELECT phraseid from ProjectDatabase2.dbo.t_phrase WHERE ");
                                for (int i = 0; i < orders.Count; i++)
                                {
                                    long start = orders.ElementAt(i)[0];
                                    long end = orders.ElementAt(i)[1];
                                    if (0 < i)
                                    {
                                        sb.Append("OR ");
                                    }

                                    // An end of 0 or less marks the last section, so only the
                                    // lower bound is written.
                                    if (end <= 0)
                                    {
                                        sb.Append("( projectid = {0} AND ").Append(start).Append(" <= phraseorder ) ");
                                    }
                                    else
                                    {
                                        sb.Append("( projectid = {0} AND ").Append(start).Append(" <= phraseorder AND phraseorder <= ").Append(end).Append(" ) ");
                                    }
                                }
                                sb.Append(");");

                                // Uses the same ranges as the skippable subquery, so every phrase
                                // from the section heading to the end of the section is disabled.
                                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                                sb.Append("SET enable = 0 ");
                                for (int i = 0; i < orders.Count; i++)
                                {
                                    long start = orders.ElementAt(i)[0];
                                    long end = orders.ElementAt(i)[1];
                                    if (i <= 0)
                                    {
                                        sb.Append("WHERE ");
                                    }
                                    else
                                    {
                                        sb.Append("OR ");
                                    }

                                    if (end <= 0)
                                    {
                                        sb.Append("( projectid = {0} AND ").Append(start).Append(" <= phraseorder )");
                                    }
                                    else
                                    {
                                        sb.Append("( projectid = {0} AND ").Append(start).Append(" <= phraseorder AND phraseorder <= ").Append(end).Append(" )");
                                    }
                                }
                                sb.Append(";");

                                // The batch runs directly on the database through the context;
                                // SubmitChanges afterwards sends any pending tracked changes, all
                                // inside the same transaction.
                                db.ExecuteCommand(sb.ToString(), Project.projectid);
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Single-id form of RemoveSectionElements. It disables the section, its file and its
        /// phrase range, but it sends no update to t_skippable.
        /// </summary>
        public virtual Boolean RemoveSectionElement(String id)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_section>(section => section.t_phrase);
                            db.LoadOptions = opt;
                            try
                            {
                                t_section[] sections = GetSectionElementsInProject(db);
                                Int32 i = 0;
                                long target = long.Parse(id);
                                for (i = 0; i < sections.Length; i++)
                                {
                                    if (sections[i].sectionid == target)
                                    {
                                        break;
                                    }
                                }

                                if (sections.Length <= i)
                                {
                                    return false;
                                }

                                long start = sections[i].t_phrase.phraseorder;
                                // As in the multi-id version, 0 marks the last section, and then
                                // no upper bound is written.
                                long end = (i < sections.Length - 1) ? sections[i + 1].t_phrase.phraseorder - 1 : 0;

                                StringBuilder sb = new StringBuilder();
                                sb.Append("UPDATE ProjectDatabase2.dbo.t_section ");
                                sb.Append("SET enable = 0 ");
                                sb.Append("WHERE projectid = {0} AND sectionid = {1};");

                                sb.Append("UPDATE ProjectDatabase2.dbo.t_file ");
                                sb.Append("SET enable = 0 ");
                                sb.Append("WHERE projectid = {0} AND fileid = {1};");

                                sb.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                                sb.Append("SET enable = 0 ");
                                // The open-ended form disables every phrase from start to the end
                                // of the project.
                                if (end <= 0)
                                {
                                    sb.Append("WHERE projectid = {0} AND {2} <= phraseorder;");
                                }
                                else
                                {
                                    sb.Append("WHERE projectid = {0} AND {2} <= phraseorder AND phraseorder <= {3};");
                                }

                                // Parameters {0} to {3} are the project id, the id string as
                                // passed, start and end; {3} is only referenced in the bounded
                                // form.
                                db.ExecuteCommand(sb.ToString(), Project.projectid, id, start, end);
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        #endregion SectionElement

        #region File

        /// <summary>
        /// Gives a run of adjacent sections the file name and vertical-write flag of the first
        /// section in the run. ids must list at least two consecutive sections in section order.
        /// Returns false if they are not consecutive, or if every file in the run already has the
        /// first one's name.
        /// </summary>
        public virtual Boolean JoinFiles(String[] ids, String[] files, Boolean[] isVerticalWrites)
        {
            // A join needs at least two sections; this is checked before the lock is taken.
            if (ids.Length < 2)
            {
                return false;
            }

            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_section>(section => section.t_phrase);
                            opt.LoadWith<t_phrase>(phrase => phrase.t_file);
                            db.LoadOptions = opt;
                            try
                            {
                                t_section[] sections = new t_section[ids.Length - 1];
                                t_section[] secels = GetSectionElementsInProject(db);
                                // pos is set to the index of ids[0] in secels, which is where the
                                // name and flag are copied from.
                                int pos = 0;
                                bool isSameName = true;
                                for (int i = 0; i < secels.Length; i++)
                                {
                                    long sectionId = secels[i].sectionid;
                                    if (sectionId.Equals(long.Parse(ids[0])))
                                    {
                                        for (int j = 0; j < ids.Length; j++)
                                        {
                                            sectionId = secels[i + j].sectionid;
                                            if (!sectionId.Equals(long.Parse(ids[j])))
                                            {
                                                return false;
                                            }

                                            if (0 < j)
                                            {
                                                sections[j - 1] = secels[i + j];
                                                // Names are compared as string values, with null
                                                // equal only to null. One different name is enough
                                                // for the join to go ahead.
                                                if (secels[i + j].t_phrase.t_file.name != secels[pos].t_phrase.t_file.name)
                                                {
                                                    isSameName = false;
                                                }
                                            }
                                            else
                                            {
                                                pos = i + j;
                                            }
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        if (secels.Length - i < ids.Length)
                                        {
                                            return false;
                                        }
                                    }
                                }

                                // When isSameName is still true, every file in the run already has
                                // the first file's name, so nothing is written and false is
                                // returned.
                                if (isSameName)
                                {
                                    return false;
                                }

                                // The vertical-write flag is copied along with the name, so all
                                // joined files share the first file's layout setting.
                                foreach (t_section section in sections)
                                {
                                    section.t_phrase.t_file.name = secels[pos].t_phrase.t_file.name;
                                    section.t_phrase.t_file.verticalwrite = secels[pos].t_phrase.t_file.verticalwrite;
                                }
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Sets a file name and vertical-write flag on each listed section's file. files[i] and
        /// isVerticalWrites[i] belong to ids[i], and fewer than two ids returns false. Matching is
        /// by string, so an id is only found when it is written exactly as sectionid.ToString()
        /// would write it.
        /// </summary>
        public virtual Boolean SpilitFiles(String[] ids, String[] files, Boolean[] isVerticalWrites)
        {
            if (ids.Length < 2)
            {
                return false;
            }

            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_section>(section => section.t_phrase);
                            opt.LoadWith<t_phrase>(phrase => phrase.t_file);
                            db.LoadOptions = opt;
                            try
                            {
                                t_section[] secels = GetSectionElementsInProject(db);
                                foreach (t_section section in secels)
                                {
                                    // Every id is checked against every section. If an id appears
                                    // twice, the later index's values are the ones that stay.
                                    for (int i = 0; i < ids.Count(); i++)
                                    {
                                        if (section.sectionid.ToString().Equals(ids[i]))
                                        {
                                            section.t_phrase.t_file.name = files[i];
                                            section.t_phrase.t_file.verticalwrite = isVerticalWrites[i];
                                        }
                                    }
                                }
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        #endregion File

        #region SkippableElement

        /// <summary>
        /// Returns all skippables of the project from the helper, read under the shared read lock
        /// and without a transaction.
        /// </summary>
        public virtual Object[] GetSkippableElements()
        {
            rwlock.EnterReadLock();
                try
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        DataLoadOptions opt = new DataLoadOptions();
                        // The phrase is loaded together with each skippable, so it can still be
                        // read after the context is disposed when this method returns.
                        opt.LoadWith<t_skippable>(skippable => skippable.t_phrase);
                        db.LoadOptions = opt;
                        return GetSkippableElementsInProject(db);
                    }
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
        }

        /// <summary>
        /// Returns the skippable whose id is id, with its phrase eager-loaded; a non-numeric id
        /// throws out of this method, because there is no catch here.
        /// </summary>
        public virtual Object GetSkippableElement(String id)
        {
            rwlock.EnterReadLock();
                try
                {
                    using (ProjectDataContext db = new ProjectDataContext(databasePath))
                    {
                        DataLoadOptions opt = new DataLoadOptions();
                        opt.LoadWith<t_skippable>(skippable => skippable.t_phrase);
                        db.LoadOptions = opt;
                        return GetSkippableElementBySkippableID(db, long.Parse(id));
                    }
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
        }

        /// <summary>
        /// Applies attribute pairs to one skippable through SetSkipAttribute. Changes are committed
        /// only when that helper returns true; otherwise the scope is left uncompleted and false is
        /// returned.
        /// </summary>
        public virtual Boolean SetSkippableElement(String id, List<String[]> attrs)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_skippable>(skippable => skippable.t_phrase);
                            db.LoadOptions = opt;
                            try
                            {
                                Boolean ret = SetSkipAttribute(db, long.Parse(id), attrs);

                                // A false result from the helper skips SubmitChanges and Complete,
                                // so whatever it changed in memory is thrown away with the
                                // context.
                                if (ret)
                                {
                                    db.SubmitChanges();
                                    scope.Complete();
                                }

                                return ret;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Applies attributes to several skippables in one transaction. Each entry is an object[]
        /// of { id string, List&lt;string[]&gt; attrs }. Returns true only if every entry succeeds;
        /// otherwise nothing is committed.
        /// </summary>
        public virtual Boolean SetSkippableElements(List<object[]> skipList)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            DataLoadOptions opt = new DataLoadOptions();
                            opt.LoadWith<t_skippable>(skippable => skippable.t_phrase);
                            db.LoadOptions = opt;

                            // ret starts as false, so an empty skipList commits nothing and
                            // returns false.
                            Boolean ret = false;
                            try
                            {
                                foreach (object[] skp in skipList)
                                {
                                    // An entry with the wrong types makes a cast throw, and the
                                    // catch returns false.
                                    string id = (string)skp[0];
                                    List<string[]> attrs = (List<string[]>)skp[1];
                                    ret = SetSkipAttribute(db, long.Parse(id), attrs);
                                    if (!ret)
                                    {
                                        break;
                                    }
                                }

                                // After the loop, ret is true only if the last entry, and so every
                                // entry, succeeded, because the loop stops at the first false.
                                if (ret)
                                {
                                    db.SubmitChanges();
                                    scope.Complete();
                                }

                                return ret;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Adds a skippable element on a new phrase from AddPhrase, keyed by that phrase's id, then
        /// applies the optional attribute pairs. Returns the new t_skippable, or null on failure.
        /// </summary>
        public virtual Object AddSkippableElement(List<String[]> attrs)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            try
                            {
                                t_phrase phrase = AddPhrase(db);
                                phrase.type = TypeSkippable;
                                t_skippable skippable = new t_skippable();
                                skippable.projectid = Project.projectid;
                                skippable.skippableid = phrase.phraseid;
                                // New skippables start with auto set to true; an attribute pair
                                // passed in attrs can change it.
                                skippable.auto = true;
                                skippable.enable = true;
                                skippable.lastupdate = phrase.lastupdate;
                                phrase.t_skippable = skippable;
                                db.t_skippable.InsertOnSubmit(skippable);

                                if (attrs != null)
                                {
                                    foreach (String[] attr in attrs)
                                    {
                                        SetSkippableAttribute(skippable, attr[0], attr[1]);
                                    }
                                }
                                RenewProject(db);
                                
                                db.SubmitChanges();
                                scope.Complete();
                                return skippable;
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        /// <summary>
        /// Soft-deletes a skippable: the row stays but is disabled, and its phrase goes back to
        /// being a plain sentence. Both rows get the same timestamp.
        /// </summary>
        public virtual Boolean RemoveSkippableElement(String id)
        {
            rwlock.EnterWriteLock();
                try
                {
                    using (TransactionScope scope = new TransactionScope())
                    {
                        using (ProjectDataContext db = new ProjectDataContext(databasePath))
                        {
                            try
                            {
                                t_skippable skippable = GetSkippableElementBySkippableID(db, long.Parse(id));
                                // The row is not deleted, so the phrase keeps its id and order and
                                // can become another type later.
                                skippable.enable = false;
                                skippable.lastupdate = DateTime.Now;
                                skippable.t_phrase.type = TypeSentence;
                                skippable.t_phrase.lastupdate = skippable.lastupdate;
                                db.SubmitChanges();
                                scope.Complete();
                                return true;
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }//using
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
        }

        #endregion SkippableElement
    }
}
