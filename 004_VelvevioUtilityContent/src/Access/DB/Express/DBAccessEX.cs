/*
 * Implements project, backup, meta and section operations on a LINQ to SQL project database. Each
 * public method opens its own ProjectDataContext on databasePath for the length of one call.
 * Database work sits inside the shared reader/writer lock, which is entered before a try and
 * released in its finally, so reads can overlap while writes run alone. Writes run inside a
 * TransactionScope and commit only when SubmitChanges and Complete both run; most of them catch
 * any exception and return false, so the rows stay as they were. Many operations default to the
 * cached open project in Project, and the backup and recovery methods both copy rows under a fresh
 * ID from GetProjectID, using BackupMetaTable, BackupPhraseTable and BackupProjectTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.Linq;
using System.Transactions;

using VELVEVIOMediaProject = Velvevio.Utility.Content.DB.SqlServer.Express;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    /// <summary>
    /// データベースアクセスのサービス操作を実装します。
    /// </summary>
    public partial class DBAccessEX : DBAccess, IDBAccessEx, IVelvevioAccess
    {
        public DBAccessEX(string path) : base(path) { }

        /// <summary>エンティティをデータベースの現在の値で更新します。</summary>
        public virtual void Refresh() { }

        /// <summary>エンティティをデータベースの現在の値で、更新モードを指定して更新します。</summary>
        /// <param name="mode">リフレッシュモードを指定します。</param>
        public virtual void Refresh(RefreshMode mode) { }

        /// <summary>コンテンツ作成プロジェクトの全要素を取得します。</summary>
        /// <returns>正常終了時は作成プロジェクトを返却します。<br /> 
        /// その他異常は、null を返却します。</returns>
        public virtual object[] GetProjectElements()
        {
            // The lock is entered before the try, so the finally only releases a lock that was
            // actually taken.
            rwlock.EnterReadLock();
            object[] data = null;
            try
            {
                // This one-minute scope wraps a pure read. Nothing is written, so the scope is
                // disposed without Complete and there is nothing to roll back.
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 1, 0)))
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    // Nothing is caught here, so a failing query reaches the caller after the
                    // finally has released the lock.
                    data = this.GetProjectElementsInDB(d);
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
            return data;

        }

        /// <summary>コンテンツ作成プロジェクトの指定した要素を取得します。</summary>
        /// <param name="id">
        /// コンテンツ作成プロジェクト要素の ID を `projectid` を指定します。<br />
        /// 指定された ID がない場合は、ID が空文字の場合は、現在選択している \n
        /// コンテンツ作成プロジェクトを返却します。
        /// </param>
        /// <returns>正常終了時は作成プロジェクト要素の属性値を返却します。<br /> 
        /// その他異常は、null を返却します。</returns>
        public virtual object GetProjectElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // A null or empty ID returns the cached open project without opening a context.
                // That value is itself null when no project is open.
                if (string.IsNullOrEmpty(id))
                {
                    return this.Project;
                }
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    // long.Parse throws on a non-numeric ID. Nothing catches it, so the exception
                    // reaches the caller once the lock is released.
                    return this.GetProjectElementByProjectID(d, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>コンテンツ作成プロジェクトのバックアップ要素を取得します。</summary>
        /// <returns>正常終了時は作成プロジェクトのバックアップ要素を返却します。<br /> 
        /// その他異常は、null を返却します。</returns>
        public virtual object[] GetBackupProjectElements()
        {
            rwlock.EnterReadLock();
            object[] data = null;
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    // Backups are found through the open project's projectid, so Project must be
                    // set before this call.
                    data = this.GetBackupProjectElementsByProjectID(d, this.Project.projectid);
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
            return data;
        }

        /// <summary>
        /// Counts the rows whose sourceid points at the open project. This is the same link the
        /// remove and recovery methods use for backups.
        /// </summary>
        public virtual int GetBackupProjectCount()
        {
            rwlock.EnterReadLock();
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // The ordering does not change the count. A NullReferenceException, such
                        // as when Project is null, is turned into a count of zero.
                        return (from el in d.t_project where el.sourceid == this.Project.projectid orderby el.creationdate descending select el).Count();
                    }
                    catch (NullReferenceException)
                    {
                        return 0;
                    }
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Updates the project row with the given ID and carries its new name and root path over to
        /// its backups, all in one transaction.
        /// </summary>
        public virtual bool SetProjectElement(string id, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (var transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // First throws when no row has this ID, which ends in false with nothing
                        // written.
                        VELVEVIOMediaProject.t_project prj = (from el in d.t_project where el.projectid == long.Parse(id) select el).First();
                        // The old root is saved before the attributes change, so that backup paths
                        // can be rewritten from the old root to the new one.
                        var oldRootPath = prj.rootpath;

                        foreach (string[] attr in attrs)
                        {
                            // Each entry is read as a name and a value. An entry with fewer than
                            // two elements throws, and the whole update is dropped.
                            this.SetProjectAttribute(prj, attr[0], attr[1]);
                        }
                        VELVEVIOMediaProject.t_project[] backupDatas = this.GetBackupProjectElementsByProjectID(d, prj.projectid);
                        foreach (VELVEVIOMediaProject.t_project backupData in backupDatas)
                        {
                            backupData.name = prj.name;
                            // Replace swaps every occurrence of the old root in the backup path.
                            // For example, with old root C:\p and new root D:\q, the path C:\p\bk1
                            // becomes D:\q\bk1.
                            backupData.rootpath = backupData.rootpath.Replace(oldRootPath, prj.rootpath);
                        }

                        // The project row and its backup rows are submitted together. Complete
                        // commits them only if nothing above threw.
                        d.SubmitChanges();
                        transactionScope.Complete();
                        // Unlike the overload without an ID, this one does not replace the cached
                        // Project, even when the ID is the open project's.
                        return true;
                    }
                    catch (Exception)
                    {
                        // Returning from the catch disposes the scope without Complete, so the
                        // transaction rolls back.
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
        /// Applies attributes to the open project row. After committing, it replaces the cached
        /// Project with the updated entity.
        /// </summary>
        public virtual bool SetProjectElement(List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // The row is looked up in this context by the open project's ID so that
                        // SubmitChanges tracks the attribute changes. A missing row makes First
                        // throw, and the method returns false.
                        VELVEVIOMediaProject.t_project prj = (from el in d.t_project where el.projectid == this.Project.projectid select el).First();

                        foreach (string[] attr in attrs)
                        {
                            this.SetProjectAttribute(prj, attr[0], attr[1]);
                        }

                        d.SubmitChanges();
                        transactionScope.Complete();
                        // Project is replaced only after Complete, so a failed update leaves the
                        // cached project unchanged.
                        this.Project = prj;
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
        /// Deletes every project row, but only when no project is open. When one is open, it
        /// returns false without taking the lock.
        /// </summary>
        public virtual bool RemoveProjectElements()
        {
            if (this.Project != null)
            {
                return false;
            }

            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        IQueryable<VELVEVIOMediaProject.t_project> prjs = from el in d.t_project select el;
                        // With no rows, Complete is skipped, but the method still returns true
                        // because nothing was changed.
                        if (prjs != null && 0 < prjs.Count())
                        {
                            d.t_project.DeleteAllOnSubmit(prjs);
                            d.SubmitChanges();
                            transactionScope.Complete();
                        }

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

        public virtual bool RemoveProjectElement(string id, bool isRemoveBackupProject)
        {
            // An empty ID, the ID of the open project, or, when backups are removed, the open
            // project's source, is refused before the lock is taken.
            if (string.IsNullOrEmpty(id) || this.Project != null && (id.Equals(this.Project.projectid.ToString()) || (isRemoveBackupProject && this.Project.sourceid != 0 && id.Equals(this.Project.sourceid.ToString()))))
            {
                return false;
            }
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // A non-numeric ID throws here and ends in false before anything is
                        // deleted.
                        long pid = long.Parse(id);

                        IQueryable<VELVEVIOMediaProject.t_project> prj = from el in d.t_project where el.projectid == pid select el;
                        // The project row is deleted only when exactly one row has this ID. An
                        // unknown ID deletes nothing, and the method still returns true.
                        if (prj != null && prj.Count() == 1)
                        {
                            d.t_project.DeleteOnSubmit(prj.First());
                            d.SubmitChanges();
                        }

                        // Backups are the rows whose sourceid is the removed ID. Both submits
                        // belong to the same scope, so they commit or roll back together.
                        if (isRemoveBackupProject)
                        {
                            IQueryable<VELVEVIOMediaProject.t_project> bprj = from el in d.t_project where el.sourceid == pid select el;
                            if (bprj != null && 0 < bprj.Count())
                            {
                                d.t_project.DeleteAllOnSubmit(bprj);
                                d.SubmitChanges();
                            }
                        }
                        transactionScope.Complete();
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

        public virtual bool RemoveProjectElements(string[] ids, bool isRemoveBackupProject)
        {
            // Refuses the whole batch if any ID matches the open project, or, when backups are
            // removed, the open project's source, so the open project is never deleted.
            if (this.Project != null && (from el in ids where el.Equals(this.Project.projectid.ToString()) || (isRemoveBackupProject && this.Project.sourceid != 0 && el.Equals(this.Project.sourceid.ToString())) select el).Any<string>())
            {
                return false;
            }
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // Every ID is parsed before anything is deleted, so one non-numeric ID
                        // makes the whole batch return false.
                        long[] removeids = Array.ConvertAll(ids, value => long.Parse(value));

                        // Contains on the local array is translated into an IN list in the
                        // generated SQL. IDs with no matching row are simply skipped.
                        IQueryable<VELVEVIOMediaProject.t_project> prjs = from el in d.t_project where removeids.Contains(el.projectid) == true select el;
                        if (prjs != null && 0 < prjs.Count())
                        {
                            d.t_project.DeleteAllOnSubmit(prjs);
                            d.SubmitChanges();
                        }

                        if (isRemoveBackupProject)
                        {
                            // Backups of any listed project are removed too. For example, ids {4,
                            // 9} with backup 10 (source 4) and backup 11 (source 2) removes 4, 9
                            // and 10 but keeps 11.
                            IQueryable<VELVEVIOMediaProject.t_project> bprjs = from el in d.t_project where removeids.Contains(el.sourceid) == true select el;
                            if (bprjs != null && 0 < bprjs.Count())
                            {
                                d.t_project.DeleteAllOnSubmit(bprjs);
                                d.SubmitChanges();
                            }
                        }
                        transactionScope.Complete();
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
        /// Copies the open project's rows under a new ID and records the open project as the copy's
        /// source. With no open project, it returns false without locking.
        /// </summary>
        public virtual bool BackupProjectElement(string path, string comment)
        {
            if (this.Project == null)
            {
                return false;
            }
            rwlock.EnterWriteLock();
            try
            {
                // The scope is given ten minutes instead of one, because the copy covers every
                // phrase of the project in a single transaction.
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 10, 0)))
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // Section, file, skippable and audio rows are loaded together with each
                        // phrase. LoadOptions must be set before the context runs its first query,
                        // so this comes before GetProjectID.
                        DataLoadOptions options = new DataLoadOptions();
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_section);
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_skippable);
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_audio);
                        d.LoadOptions = options;

                        // The new ID is taken first because the meta, phrase and project copies
                        // are all written under it.
                        long backupProjectID = this.GetProjectID(d);
                        if (this.BackupMetaTable(d, backupProjectID) == false)
                        {
                            // A false from any step is turned into an exception, so the catch
                            // returns false and the scope rolls back the copies already staged.
                            throw new IOException();
                        }

                        long audioLength = 0;
                        // audioLength is filled by the phrase copy through ref and then stored on
                        // the new project row.
                        if (this.BackupPhraseTable(d, backupProjectID, ref audioLength) == false)
                        {
                            throw new IOException();
                        }

                        // The new row gets the caller's path and comment, with the open project's
                        // ID as its source. This makes it one of that project's backups.
                        if (this.BackupProjectTable(d, backupProjectID, path, comment, this.Project.projectid, audioLength) == false)
                        {
                            throw new IOException();
                        }
                        d.SubmitChanges();
                        transactionScope.Complete();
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

        /// <remarks>
        /// backup to restore => this.Project set this param to !sourceid!.<br />
        /// restore to backup => base project - from sourceid to trueid => create new project. <br />
        ///                    base project - from trueid to sourceid => create new project and remove old project.
        /// </remarks>
        public virtual bool RecoveryProjectElement(bool isRemoveBaseProject, string baseProjectBackupPath, string comment)
        {
            // Only a backup can be recovered. With no open project, or one whose sourceid is 0,
            // nothing is done and false is returned.
            if (this.Project == null || this.Project.sourceid == 0)
            {
                return false;
            }
            rwlock.EnterWriteLock();
            // These are declared outside the try so the finally can reload Project from
            // backupProjectID once flag shows that the commit succeeded.
            VELVEVIOMediaProject.t_project backupProject = null;
            long backupProjectID = 0;
            bool flag = false;
            try
            {
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 10, 0)))
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        DataLoadOptions options = new DataLoadOptions();
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_section);
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_skippable);
                        options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_audio);
                        d.LoadOptions = options;

                        // 現在の代表プロジェクト取得。
                        backupProject = this.GetProjectElementByProjectID(d, this.Project.sourceid);

                        // バックアッププロジェクトをバックアップ。
                        backupProjectID = this.GetProjectID(d);
                        // This is the same three-step copy as BackupProjectElement under a fresh
                        // ID, and any failed step turns into false and a rollback.
                        if (this.BackupMetaTable(d, backupProjectID) == false)
                        {
                            throw new IOException();
                        }

                        long audioLength = 0;
                        if (this.BackupPhraseTable(d, backupProjectID, ref audioLength) == false)
                        {
                            throw new IOException();
                        }

                        // Source 0 marks the copy as a base project. It takes over the old base's
                        // root path and gets an empty comment.
                        if (this.BackupProjectTable(d, backupProjectID, backupProject.rootpath, string.Empty, 0, audioLength) == false)
                        {
                            throw new IOException();
                        }

                        // 現在の代表プロジェクトをバックアップ。
                        VELVEVIOMediaProject.t_project[] childBackups = this.GetBackupProjectElementsByProjectID(d, backupProject.projectid);
                        // Backups of the old base are re-pointed to the new base, so they keep a
                        // parent even when the old base is deleted.
                        if (childBackups != null)
                        {
                            foreach (VELVEVIOMediaProject.t_project el in childBackups)
                            {
                                el.sourceid = backupProjectID;
                            }
                        }

                        // With isRemoveBaseProject set, the old base row is deleted. Otherwise it
                        // is turned into a backup of the new base.
                        if (isRemoveBaseProject)
                        {
                            d.t_project.DeleteOnSubmit(backupProject);
                        }
                        else
                        {
                            // The old base becomes a backup of the new project, with the caller's
                            // comment and path, and all three dates set to the same moment. For
                            // example, with open backup 7 whose source is 3 and a new ID of 12,
                            // backups of 3 and project 3 itself get sourceid 12, and Project
                            // becomes 12.
                            backupProject.comment = comment;
                            backupProject.sourceid = backupProjectID;
                            backupProject.rootpath = baseProjectBackupPath;
                            backupProject.creationdate = DateTime.Now;
                            backupProject.lastaccessdate = backupProject.creationdate;
                            backupProject.lastupdate = backupProject.creationdate;
                        }

                        d.SubmitChanges();
                        transactionScope.Complete();
                        // flag becomes true only after Complete, so the finally reloads Project
                        // only for a committed recovery.
                        flag = true;
                        return flag;
                    }
                    catch (Exception)
                    {
                        return flag;
                    }
                }
            }
            finally
            {
                if (flag)
                {
                    // The using blocks have already disposed the scope when this runs, so the
                    // reload reads the committed rows while the write lock is still held.
                    using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                    {
                        this.Project = this.GetProjectElementByProjectID(d, backupProjectID);
                    }
                }
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Chooses the project from id, or the open project when id is empty. It returns false when
        /// neither is available.
        /// </summary>
        public virtual bool CleanupProject(string id, bool mark, bool comment, string[] sectionIDs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 10, 0)))
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        long pid;
                        if (!string.IsNullOrEmpty(id))
                        {
                            pid = long.Parse(id);
                        }
                        else if (this.Project != null)
                        {
                            pid = this.Project.projectid;
                        }
                        else
                        {
                            return false;
                        }

                        // Marks and comments are cleared before the cleanup pass, and section
                        // audio lengths are recalculated after it. All of these steps use the same
                        // context and are submitted together.
                        if (mark)
                        {
                            this.ClearMark(d, pid, sectionIDs);
                        }
                        if (comment)
                        {
                            this.ClearComment(d, pid, sectionIDs);
                        }
                        this.CleanupProject(d, pid, sectionIDs);
                        this.RecalculateSectionAudioLength(d, pid, sectionIDs);
                        // RenewProject runs last, after every other change of this call has been
                        // staged.
                        this.RenewProject(d);

                        d.SubmitChanges();
                        transactionScope.Complete();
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
        /// Clears comments of the open project, passing null for the section IDs. When Project is
        /// null, the resulting exception ends in false.
        /// </summary>
        public virtual bool ClearComment()
        {
            rwlock.EnterReadLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        this.ClearComment(d, this.Project.projectid, null);
                        d.SubmitChanges();
                        transactionScope.Complete();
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
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Clears marks of the open project, passing null for the section IDs. When Project is
        /// null, the resulting exception ends in false.
        /// </summary>
        public virtual bool ClearMark()
        {
            rwlock.EnterReadLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        this.ClearMark(d, this.Project.projectid, null);
                        d.SubmitChanges();
                        transactionScope.Complete();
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
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns the result of ExistMissingPhraseOrder for the given project ID. Nothing is
        /// caught, so a bad ID or a query error reaches the caller.
        /// </summary>
        public virtual bool IsForcedCleanup(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope(TransactionScopeOption.Required, new TimeSpan(0, 10, 0)))
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    return this.ExistMissingPhraseOrder(d, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>コンテンツ作成プロジェクトのコンテンツ作成プロジェクト要素を取得します。</summary>
        /// <returns>正常終了時は要素情報をを返却します。<br /> 
        /// その他異常は、null を返却します。</returns>
        public virtual object[] GetMetaElements()
        {
            rwlock.EnterReadLock();
            object[] data = null;
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    // No load options are set, so related rows load as the context's defaults
                    // allow.
                    data = this.GetMetaElementsInProject(d);
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
            return data;
        }

        /// <summary>コンテンツ作成プロジェクトのコンテンツ作成プロジェクト要素を設定します。</summary>
        /// <param name="attrs">要素の設定情報（項目名、値、値の型）。</param>
        /// <returns>正常終了時は true を返却します。<br /> 
        /// その他異常は、false を返却します。</returns>
        public virtual bool SetMetaElements(List<string[]> attrs)
        {
            // Replaces the whole meta table with the given entries inside one transaction, so a
            // failure keeps the old rows.
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // DB のメタ情報を全行削除
                        this.RemoveMeta(d);

                        // Each entry's first three elements go to SetMetaAttribute in order. A
                        // shorter entry throws, and the old rows are kept. An empty list leaves
                        // the table with no meta rows.
                        List<VELVEVIOMediaProject.t_meta> metas = new List<VELVEVIOMediaProject.t_meta>();
                        foreach (string[] attr in attrs)
                        {
                            VELVEVIOMediaProject.t_meta meta = new VELVEVIOMediaProject.t_meta();
                            this.SetMetaAttribute(meta, attr[0], attr[1], attr[2]);
                            metas.Add(meta);
                        }
                        // The inserts are staged after the deletion, and a single SubmitChanges
                        // sends both.
                        d.t_meta.InsertAllOnSubmit(metas);

                        d.SubmitChanges();
                        transactionScope.Complete();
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

        /// <summary>コンテンツ作成プロジェクトのコンテンツ作成プロジェクト要素を削除します。</summary>
        /// <returns>正常終了時は true を返却します。<br /> 
        /// その他異常は、false を返却します。</returns>
        public virtual bool RemoveMetaElements()
        {
            // Deletes every meta row and commits. Any failure returns false and rolls back.
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    try
                    {
                        // DB のメタ情報を全行削除
                        this.RemoveMeta(d);

                        d.SubmitChanges();
                        transactionScope.Complete();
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

        /// <summary>コンテンツ作成プロジェクトのセクション要素を取得します。</summary>
        /// <returns>正常終了時はセクション情報を返却します。<br /> 
        /// その他異常は、null を返却します。</returns>
        public virtual object[] GetSectionElements(string id)
        {
            rwlock.EnterReadLock();
            object[] data = null;
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    // Each section is loaded with its phrase and that phrase's file. This is set
                    // before any query because the context refuses a change afterwards.
                    DataLoadOptions options = new DataLoadOptions();
                    options.LoadWith<VELVEVIOMediaProject.t_section>(section => section.t_phrase);
                    options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                    d.LoadOptions = options;

                    // Here id is a project ID. A non-numeric value throws and is not caught.
                    data = this.GetSectionElementsByProjectID(d, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
            return data;
        }

        /// <summary>
        /// Uses the same loading as the overload above, but the sections come from
        /// GetSectionElementsInProject with no ID.
        /// </summary>
        public virtual object[] GetSectionElements()
        {
            rwlock.EnterReadLock();
            object[] data = null;
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    DataLoadOptions options = new DataLoadOptions();
                    options.LoadWith<VELVEVIOMediaProject.t_section>(section => section.t_phrase);
                    options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                    d.LoadOptions = options;
                    data = this.GetSectionElementsInProject(d);
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
            return data;
        }

        /// <summary>コンテンツ作成プロジェクトの指定項目のセクション要素を取得します。</summary>
        /// <param name="id">取得するセクションの スケルトンID を指定します。</param>
        /// <returns>正常終了時はセクション情報を返却します。<br /> 
        /// その他異常は、null を返却します。</returns>
        public virtual object GetSectionElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    DataLoadOptions options = new DataLoadOptions();
                    options.LoadWith<VELVEVIOMediaProject.t_section>(section => section.t_phrase);
                    options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                    d.LoadOptions = options;

                    // Here id is a section ID. Parse or query errors reach the caller after the
                    // lock is released.
                    return this.GetSectionElementBySectionID(d, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Works only on objects that are already loaded, so it takes no lock and opens no context.
        /// </summary>
        public virtual object GetSectionElement(object secobjs, object skpobj)
        {
            // These casts throw InvalidCastException unless the arguments are a t_section array
            // and a t_skippable.
            VELVEVIOMediaProject.t_section[] secobjst = (VELVEVIOMediaProject.t_section[])secobjs;
            VELVEVIOMediaProject.t_skippable skpobjt = (VELVEVIOMediaProject.t_skippable)skpobj;
            // Scans from the end and returns the last section whose t_phrase order is at or before
            // the skippable's phrase order. With orders 1, 5 and 9, a skippable at 7 or at 5 gets
            // the section at 5, and one below 1 gets null. The result is the enclosing section
            // only when the array is sorted by that order.
            for (int i = secobjst.Count() - 1; i >= 0; i--)
            {
                if (secobjst[i].t_phrase.phraseorder <= skpobjt.t_phrase.phraseorder)
                {
                    return secobjst[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up a section by a phrase ID rather than a section ID, with the same phrase and
        /// file loading.
        /// </summary>
        public virtual object GetSectionElementConteinPhrase(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    DataLoadOptions options = new DataLoadOptions();
                    options.LoadWith<VELVEVIOMediaProject.t_section>(section => section.t_phrase);
                    options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                    d.LoadOptions = options;

                    return this.GetSectionElementByPhraseID(d, long.Parse(id));
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>コンテンツ作成プロジェクトの指定前項目のセクション要素を設定します。</summary>
        /// <param name="id">設定を変更する指定フレーズのスケルトン ID を指定します。</param>
        /// <param name="attrs">フレーズの設定情報（項目名、値、値の型）。</param>
        /// <returns>正常終了時はtrueを返却します。<br /> 
        /// その他異常の場合はfalseを返却します。 </returns>
        public virtual bool SetSectionElement(string id, List<string[]> attrs)
        {
            rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                using (VELVEVIOMediaProject.ProjectDataContext d = new VELVEVIOMediaProject.ProjectDataContext(databasePath))
                {
                    // Load options are set before the lookup because the context refuses a change
                    // after its first query.
                    DataLoadOptions options = new DataLoadOptions();
                    options.LoadWith<VELVEVIOMediaProject.t_section>(section => section.t_phrase);
                    options.LoadWith<VELVEVIOMediaProject.t_phrase>(phrase => phrase.t_file);
                    d.LoadOptions = options;
                    try
                    {
                        // Any failure here or in SetSectionAttribute, including a non-numeric ID,
                        // ends in false with nothing written.
                        VELVEVIOMediaProject.t_section section = this.GetSectionElementBySectionID(d, long.Parse(id));
                        foreach (string[] attr in attrs)
                        {
                            // Only the first two elements of each entry are read, as the name and
                            // the value.
                            this.SetSectionAttribute(section, attr[0], attr[1]);
                        }
                        d.SubmitChanges();
                        transactionScope.Complete();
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
    }
}
