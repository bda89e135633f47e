/*
 * Exposes project, section, skippable, block, text-phrase and audio editing on top of an
 * IDBAccessEx store. Writes turn typed elements into lists of name and value string pairs, and
 * reads turn the store's opaque objects back into typed elements through the Convert methods. Most
 * methods wrap their access calls in one ReaderWriterLockSlim, using read mode for queries and
 * write mode for changes. The loaded project is cached in a field, and most edits read its
 * IsBackup flag and root path, so a project must be opened first. A flag caches the backup count
 * until an operation that may change it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.DB;
using Velvevio.Utility.Content.Access.DB.Express;
using Velvevio.Utility.Content.Element;

using System.IO;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Content.Single.Authoring.DB
{
    /// <summary>
    /// DBの読み書きをする、ルートとなるデータフォームのクラス
    /// </summary>
    public class DBAuthoring : Core.IAuthoring
    {
        #region メンバ

        /// <summary>
        /// ReaderWriterLockSlom
        /// </summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>
        /// アクセスインターフェース
        /// </summary>
        protected IDBAccessEx access;

        /// <summary>
        /// Element of the project currently loaded through access. It is null until OpenProject or
        /// either SetProjectElement succeeds, and CloseProject sets it back to null. Methods that
        /// read project.IsBackup or project.ProjectPath throw NullReferenceException while it is
        /// null, so callers must open a project before editing or reading paths. Section,
        /// skippable, audio and text paths are joined to its ProjectPath on read and made relative
        /// to it on write.
        /// </summary>
        protected ProjectElement project;

        /// <summary>
        /// 見出し文字列の正規表現(Text日本語)
        /// </summary>
        protected Regex regexCaption;

        /// <summary>
        /// True when backupCount may be stale. GetBackupProjectCount reloads the count from access
        /// only while this is true and then clears it. Methods that list, remove, load, close, back
        /// up or recover projects set it back to true in their finally blocks, so it is reset even
        /// when they return false or throw.
        /// </summary>
        private bool isCheckBackup;
        /// <summary>
        /// Last backup count read from access. GetBackupProjectCount returns it unchanged for as
        /// long as isCheckBackup stays false.
        /// </summary>
        private int backupCount;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Builds its own store from path through the virtual CreateDBAccessEx. That call happens
        /// inside this constructor, so an override runs before a derived class's constructor body
        /// and must not rely on fields that body sets. The backup flag starts true, so the first
        /// GetBackupProjectCount asks access for the count.
        /// </summary>
        public DBAuthoring(string path)
        {
            // One lock guards both access and the cached project. A ReaderWriterLockSlim created
            // this way does not allow recursion. A method that already holds it must not call
            // another public method of this class that enters it again, or LockRecursionException
            // is thrown. The protected Convert helpers take no lock and are the ones to call from
            // inside a locked section.
            rwlock = new ReaderWriterLockSlim();
            access = CreateDBAccessEx(path);

            // Matches the first line of a caption, because '.' does not match '\n'. "Chapter
            // 1\nIntro" yields "Chapter 1". In this class it is used only by AddSectionElement.
            regexCaption = new Regex(@"^.+");

            isCheckBackup = true;
            backupCount = 0;
        }

        /// <summary>
        /// Uses an access object supplied by the caller instead of one built by CreateDBAccessEx.
        /// GetSapiVoices and RecoveryUnsupportSapiVoice do real work only when this object is a
        /// DBAccessEX.
        /// </summary>
        public DBAuthoring(IDBAccessEx access)
        {
            rwlock = new ReaderWriterLockSlim();
            this.access = access;

            regexCaption = new Regex(@"^.+");
        }

        #endregion

        #region IContentEditインターフェースの実装

        // プロジェクト情報

        /// <summary>
        /// DBから最新のProjectElement情報を取得します。
        /// </summary>
        public virtual void RefreshProjectElements()
        {
            // Taken in write mode, so the refresh waits for every running reader and no query of
            // this class can run while access refreshes.
            rwlock.EnterWriteLock();
            try
            {
                access.Refresh();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクト情報群を取得する(バックアップされたプロジェクトを除く)
        /// </summary>
        /// <returns>プロジェクト情報群。該当プロジェクトがない場合はnull</returns>
        public virtual List<ProjectElement> GetProjectElements()
        {
            rwlock.EnterReadLock();

            try
            {
                // The result is never null. When access returns null, the empty list is returned.
                // Entries that fail to convert, and entries whose backup attribute marks them as
                // backups, are dropped, so backups can be listed only through
                // GetBackupProjectElements.
                List<ProjectElement> projects = new List<ProjectElement>();
                object[] objs = access.GetProjectElements();
                if (objs != null)
                {
                    foreach (object obj in objs)
                    {
                        ProjectElement info = ConvertProjectElement(obj);

                        if (info != null && info.IsBackup == false)
                        {
                            projects.Add(info);
                        }

                    }
                }
                return projects;
            }
            finally
            {
                // Marks the backup count stale after every listing, so the next
                // GetBackupProjectCount asks access again.
                isCheckBackup = true;
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// プロジェクト情報を削除する。
        /// </summary>
        /// <param name="projectid">プロジェクトID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveProject(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Removing leaves the cached project field as it is, even when id names the loaded
                // project. The boolean result comes straight from access.
                return access.RemoveProjectElement(id, true);
            }
            finally
            {
                isCheckBackup = true;
                rwlock.ExitWriteLock();
            }
        }

        public virtual bool RemoveProjects(string[] ids)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Same as RemoveProject for several ids in one access call. A single true or false
                // describes the whole batch, and the backup count is marked stale afterwards.
                return access.RemoveProjectElements(ids, true);
            }
            finally
            {
                isCheckBackup = true;
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したプロジェクト情報を設定し、DBにAttachする。
        /// </summary>
        /// <param name="id">プロジェクトID</param>
        /// <returns>操作の成否</returns>
        public virtual bool OpenProject(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // access must also implement IVelvevioAccess, or this cast throws
                // InvalidCastException.
                bool result = access.Load(id, FileMode.OpenOrCreate);
                // The project element is read back with a null id and cached only after a
                // successful Load. If Load fails, the previously cached project stays in place. If
                // the element comes back null, the old value is kept as well.
                if(result == true)
                {
                    object element = access.GetProjectElement(null);
                    if(element != null)
                    {
                        project = ConvertProjectElement(element);
                    }
                }
                return result;
            }
            finally
            {
                isCheckBackup = true;
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 現在ロード中のプロジェクトをアンロードする。
        /// </summary>
        /// <returns>操作の成否</returns>
        public virtual bool CloseProject()
        {
            rwlock.EnterWriteLock();
            try
            {
                // The cache is cleared before access closes, so no stale project remains even if
                // Close throws. Afterwards every method that reads project.IsBackup fails until
                // another OpenProject succeeds. The method returns true unless Close throws.
                project = null;
                access.Close(true);
                return true;
            }
            finally
            {
                isCheckBackup = true;
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 設定されたプロジェクト情報の取得を行う。
        /// </summary>
        /// <returns>プロジェクト情報</returns>
        public virtual ProjectElement GetProjectElement()
        {
            rwlock.EnterReadLock();

            try
            {
                // Returns the cached instance itself. Changes a caller makes to it are visible to
                // this class but are not written to access until a SetProjectElement call.
                return project;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// プロジェクト情報をid指定して、指定したプロジェクト情報を設定する。
        /// </summary>
        /// <param name="id">DB上のプロジェクトID</param>
        /// <param name="element">プロジェクト情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetProjectElement(string id, ProjectElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Numbers and flags are written with ToString, and ConvertProjectElement reads
                // them back with int, long and bool Parse. A SamplingRate of 44100 is stored as
                // "44100", and IsSyncHeading true is stored as "True". ProjectID, BaseProjectID,
                // the backup flag and both dates are not part of this write. This overload does
                // not apply the backup check that the overload below makes.
                List<string[]> attrs = new List<string[]>();
                attrs.Add(new string[] { "name", element.ProjectName });
                attrs.Add(new string[] { "rootpath", element.ProjectPath });
                attrs.Add(new string[] { "samplingrate", element.SamplingRate.ToString() });
                attrs.Add(new string[] { "channels", element.Channel.ToString() });
                attrs.Add(new string[] { "syncheading", element.IsSyncHeading.ToString() });
                attrs.Add(new string[] { "doctitle", element.DocTitleID.ToString() });
                attrs.Add(new string[] { "docauthor", element.DocAuthorID.ToString() });
                attrs.Add(new string[] { "maxtextid", element.MaxTextID.ToString() });
                attrs.Add(new string[] { "comment", element.Comment });
                attrs.Add(new string[] { "resumeid", element.ResumeID });
                attrs.Add(new string[] { "resumelastphraseid", element.ResumeLastPhraseID });
                if (access.SetProjectElement(id, attrs))
                {
                    // On success the given element replaces the cached project, whichever project
                    // id was written.
                    project = element;
                    return true;
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクト情報を設定する。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool SetProjectElement(ProjectElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Backup projects are treated as read-only. This guard runs first, so it throws
                // NullReferenceException when no project is open.
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<string[]> attrs = new List<string[]>();
                attrs.Add(new string[] { "name", element.ProjectName });
                attrs.Add(new string[] { "rootpath", element.ProjectPath });
                attrs.Add(new string[] { "samplingrate", element.SamplingRate.ToString() });
                attrs.Add(new string[] { "channels", element.Channel.ToString() });
                attrs.Add(new string[] { "syncheading", element.IsSyncHeading.ToString() });
                attrs.Add(new string[] { "doctitle", element.DocTitleID.ToString() });
                attrs.Add(new string[] { "docauthor", element.DocAuthorID.ToString() });
                attrs.Add(new string[] { "maxtextid", element.MaxTextID.ToString() });
                attrs.Add(new string[] { "comment", element.Comment });
                attrs.Add(new string[] { "resumeid", element.ResumeID });
                attrs.Add(new string[] { "resumelastphraseid", element.ResumeLastPhraseID });
                // Same eleven rows as the id overload, but no id is passed, so the target row is
                // left to access.
                if (access.SetProjectElement(attrs))
                {
                    project = element;
                    return true;
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクト情報をバックアップしたものから、ロードしたプロジェクト情報群を取得する。
        /// </summary>
        /// <returns>プロジェクト情報群。該当プロジェクトがない場合はnull</returns>
        public virtual List<ProjectElement> GetBackupProjectElements()
        {
            rwlock.EnterReadLock();

            try
            {
                List<ProjectElement> projects = new List<ProjectElement>();
                // Unlike GetProjectElements, no backup filter is applied. Every element access
                // returns that converts is kept, and an empty list, not null, is returned when
                // there are none.
                object[] objs = access.GetBackupProjectElements();
                if (objs != null)
                {
                    foreach (object obj in objs)
                    {
                        ProjectElement info = ConvertProjectElement(obj);

                        if (info != null)
                        {
                            projects.Add(info);
                        }

                    }
                }
                return projects;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        //保持するバックアップの個数を取得する。
        public virtual int GetBackupProjectCount()
        {
            rwlock.EnterReadLock();

            try
            {
                // The count is fetched from access at most once per invalidation. Later calls
                // return backupCount until some method sets isCheckBackup to true again.
                if (isCheckBackup == true)
                {
                    isCheckBackup = false;
                    backupCount = access.GetBackupProjectCount();
                }
                return backupCount;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }


        //読み込んだプロジェクトのバックアップを作成する。
        public virtual bool BackupProject(string path, string comment)
        {
            rwlock.EnterWriteLock();
            try
            {
                // A backup cannot itself be backed up. The if/else only forwards the result from
                // access. isCheckBackup is set in the finally block even when the backup was
                // refused, so the count is read again either way.
                if (project.IsBackup == true)
                {
                    return false;
                }

                if (access.BackupProjectElement(path, comment) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                isCheckBackup = true;
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクトの内容を復旧する。
        /// </summary>
        /// <param name="isRemoveBaseProject">バックアップ元のプロジェクトを削除するかどうか</param>
        /// <param name="baseProjectBackupPath">バックアップ元のプロジェクトのバックアップファイル保存パス</param>
        /// <param name="comment">バックアップ元のプロジェクトのバックアップ時のコメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool RecoveryProject(bool isRemoveBaseProject, string baseProjectBackupPath, string comment)
        {
            rwlock.EnterWriteLock();
            try
            {
                // This guard is the reverse of the one in the edit methods. Recovery runs only
                // while the loaded project is a backup, so a backup project must be opened with
                // OpenProject first.
                if (project.IsBackup == false)
                {
                    return false;
                }

                bool result = access.RecoveryProjectElement(isRemoveBaseProject, baseProjectBackupPath, comment);
                if(result == true)
                {
                    // After a successful recovery, the loaded project is read back the same way
                    // OpenProject does, so the cache reflects what access now has loaded. If
                    // nothing comes back, the old backup element stays cached.
                    object element = access.GetProjectElement(null);
                    if(element != null)
                    {
                        project = ConvertProjectElement(element);
                    }
                }
                return result;
            }
            finally
            {
                isCheckBackup = true;
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクトを整理する。
        /// </summary>
        /// <param name="isRemoveAllMark">すべてのブックマーク情報を削除する。</param>
        /// <param name="isRemoveAllComment">すべてのコメント情報を削除する。</param>
        /// <param name="sectionIDs">削除対象となるセクションID一覧。nullの場合は全て。</param>
        /// <returns>操作の成否</returns>
        public virtual bool CleanupProject(bool isRemoveAllMark, bool isRemoveAllComment, string[] sectionIDs)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // The loaded project's ProjectID is passed, not a parameter, so cleanup always
                // applies to the open project. The two flags and sectionIDs are handed to access
                // unchanged.
                return access.CleanupProject(project.ProjectID, isRemoveAllMark, isRemoveAllComment, sectionIDs);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクトを強制的に整理する余地があるかどうかを取得する。
        /// </summary>
        /// <returns>操作の成否</returns>
        public virtual bool IsForcedCleanup()
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Returns false for a backup without asking access. That is the same answer access
                // gives when there is nothing to clean, so callers cannot tell the two cases
                // apart.
                return access.IsForcedCleanup(project.ProjectID);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ブックマーク情報を削除する。
        /// </summary>
        /// <returns>操作の成否</returns>
        public virtual bool ClearMark()
        {
            rwlock.EnterWriteLock();
            try
            {
                // No backup guard and no read of project happen here, so this call does not depend
                // on an open project. The request goes straight to access under the write lock.
                return access.ClearMark();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// コメント情報を削除する。
        /// </summary>
        /// <returns>操作の成否</returns>
        public virtual bool ClearComment()
        {
            rwlock.EnterWriteLock();
            try
            {
                // As with ClearMark, nothing is checked before access is called, and the result is
                // whatever access reports.
                return access.ClearComment();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// デイジー出力情報を設定する。
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual bool SetExportInfo(ContentInfo info)
        {


            return false;
        }


        // ContentInfo 情報

        /// <summary>
        /// コンテンツ情報を取得する。
        /// </summary>
        /// <returns>コンテンツ情報</returns>
        public virtual ContentInfo GetContentInfo()
        {
            rwlock.EnterReadLock();
            try
            {
                // Starts from a new ContentInfo, so fields with no matching meta row keep the
                // defaults of that class. A null array from access returns that empty object.
                ContentInfo info = new ContentInfo();

                object[] objs = access.GetElements("meta");
                if (objs != null)
                {
                    foreach (object obj in objs)
                    {
                        // Each meta row arrives as name, content and scheme. Only name and content
                        // are used, and scheme is dropped. Names are matched exactly, including
                        // case, and rows with unknown names are skipped.
                        string[] meta = ConvertMetaDataElement(obj);
                        if (meta != null)
                        {
                            switch (meta[0])
                            {
                                case "velvevio:title":
                                    info.Title = meta[1];
                                break;

                                case "velvevio:creator":
                                    // Creators and narrators gain one entry per row, so two
                                    // creator rows give a list of two. Single-valued fields keep
                                    // the content of the last row that carries their name.
                                    info.Creators.Add(meta[1]);
                                break;

                                case "velvevio:publisher":
                                    info.Publisher = meta[1];
                                break;

                                case "velvevio:date":
                                    info.Date = meta[1];
                                break;

                                case "velvevio:sourcepublisher":
                                    info.SourcePublisher = meta[1];
                                break;

                                case "velvevio:sourcedate":
                                    info.SourceDate = meta[1];
                                break;

                                case "velvevio:isbn":
                                    info.Isbn = meta[1];
                                break;

                                case "velvevio:language":
                                    info.Language = meta[1];
                                break;

                                case "velvevio:contentid":
                                    info.ContentID = meta[1];
                                break;

                                case "velvevio:contentidtextruby":
                                    info.ContentIDTextuallyRuby = meta[1];
                                break;

                                case "velvevio:contentidallruby":
                                    info.ContentIDAllRuby = meta[1];
                                break;

                                // This name contains capital letters. It must stay exactly equal
                                // to the one SetContentInfo writes, or the value is no longer read
                                // back.
                                case "velvevio:EditLanguage":
                                    info.EditLanguage = meta[1];
                                    break;

                                case "velvevio:narrators":
                                    info.Narrators.Add(meta[1]);
                                break;
                            }
                        }
                    }
                }

                return info;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// コンテンツ情報を設定する
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual bool SetContentInfo(ContentInfo info)
        {
            rwlock.EnterWriteLock();

            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Each row is name, content and an empty scheme, mirroring what
                // ConvertMetaDataElement reads. The order is title, one row per creator, the other
                // ten single values, then one row per narrator. A book with two creators and one
                // narrator therefore produces 14 rows.
                List<string[]> attrs = new List<string[]>();

                attrs.Add(new string[] { "velvevio:title", info.Title, string.Empty });

                // Empty Creators or Narrators lists add no rows. Null single values are passed on
                // as null content. Everything reaches access in one SetMetaElements call.
                foreach (string creator in info.Creators)
                {
                    attrs.Add(new string[] { "velvevio:creator", creator, string.Empty });
                }

                attrs.Add(new string[] { "velvevio:publisher", info.Publisher, string.Empty });

                attrs.Add(new string[] { "velvevio:date", info.Date, string.Empty });

                attrs.Add(new string[] { "velvevio:sourcepublisher", info.SourcePublisher, string.Empty });

                attrs.Add(new string[] { "velvevio:sourcedate", info.SourceDate, string.Empty });

                attrs.Add(new string[] { "velvevio:isbn", info.Isbn, string.Empty });

                attrs.Add(new string[] { "velvevio:language", info.Language, string.Empty });

                attrs.Add(new string[] { "velvevio:contentid", info.ContentID, string.Empty });

                attrs.Add(new string[] { "velvevio:contentidtextruby", info.ContentIDTextuallyRuby, string.Empty });

                attrs.Add(new string[] { "velvevio:contentidallruby", info.ContentIDAllRuby, string.Empty });

                attrs.Add(new string[] { "velvevio:EditLanguage", info.EditLanguage, string.Empty });

                foreach (string narrator in info.Narrators)
                {
                    attrs.Add(new string[] { "velvevio:narrators", narrator, string.Empty });
                }

                return access.SetMetaElements(attrs);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        // ！！！注意！！！ アクセスは必ずメソッドを使用してください(プロパティは使用しないでください)
        #region SectionElement

        /// <summary>
        /// 指定したプロジェクトのセクション情報群を取得する
        /// </summary>
        /// <param name="id">プロジェクト情報</param>
        /// <returns>セクション情報群</returns>
        public virtual List<SectionElement> GetSectionElements(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                List<SectionElement> sections = new List<SectionElement>();
                // An unknown id, or an element that fails to convert, yields an empty list rather
                // than null.
                object element = access.GetProjectElement(id);
                if (element != null)
                {
                    ProjectElement projectElement = ConvertProjectElement(element);
                    if (projectElement != null)
                    {
                        object[] objs = access.GetSectionElements(id);
                        if (objs != null)
                        {
                            foreach (object obj in objs)
                            {
                                SectionElement section = ConvertSectionElement(obj);
                                // ConvertSectionElement joins each text path to the loaded
                                // project's root. Replace swaps that root for the root of project
                                // id. With loaded root C:\a and target root C:\b, C:\a\t.txt
                                // becomes C:\b\t.txt. A project must therefore be open even for
                                // this read of another project.
                                section.TextPath = section.TextPath.Replace(project.ProjectPath, projectElement.ProjectPath);
                                if (section != null)
                                {
                                    sections.Add(section);
                                }
                            }
                        }
                    }
                }
                return sections;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// プロジェクトのセクション情報群を取得する
        /// </summary>
        /// <returns>セクション情報群</returns>
        public virtual List<SectionElement> GetSectionElements()
        {
            rwlock.EnterReadLock();
            try
            {
                List<SectionElement> sections = new List<SectionElement>();
                // Sections of the loaded project in the order access returns them. A null result
                // from access yields an empty list, and sections that do not convert are skipped.
                object[] objs = access.GetSectionElements();
                if (objs != null)
                {
                    foreach (object obj in objs)
                    {
                        SectionElement section = ConvertSectionElement(obj);
                        if(section != null)
                        {
                            sections.Add(section);
                        }
                    }
                }
                return sections;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// セクション情報を取得する
        /// </summary>
        /// <param name="id">セクションID</param>
        /// <returns>セクション情報存在しない場合はnull</returns>
        public virtual SectionElement GetSectionElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // A null result from access maps to null. Otherwise the returned section's
                // TextPath is already joined to the project root.
                object obj = access.GetSectionElement(id);
                if (obj != null)
                {
                    return ConvertSectionElement(obj);
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// セクション情報を設定する
        /// </summary>
        /// <param name="info">セクション情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetSectionElement(SectionElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // set attrs
                List<string[]> attrs = new List<string[]>();
                // VerticalWrite is stored as "True" or "False", which ConvertSectionElement turns
                // back into a bool. audiolength is passed as the string held in VoiceLength.
                attrs.Add(new string[] { "level", element.Level.ToString() });
                attrs.Add(new string[] { "caption", element.Value });
                attrs.Add(new string[] { "comment", element.Comment });
                attrs.Add(new string[] { "verticalwrite", element.VerticalWrite.ToString() });
                attrs.Add(new string[] { "audiolength", element.VoiceLength });

                string path;
                // TextPath is stored relative to the project root. A file directly in the root
                // keeps only its name: root C:\proj\ and C:\proj\a.txt give "a.txt". Otherwise the
                // root Uri, forced to end in a separator so its last folder counts as a directory,
                // is made relative to the file's folder. C:\proj\sub\a.txt gives "sub/a.txt", and
                // C:\other\a.txt gives "../other/a.txt". UnescapeDataString removes the percent
                // escapes Uri adds, for example for spaces. The root comparison is a
                // case-sensitive string Equals.
                if (project.ProjectPath.TrimEnd(Path.DirectorySeparatorChar).Equals(Path.GetDirectoryName(element.TextPath)))
                {
                    path = Path.GetFileName(element.TextPath);
                }
                else
                {
                    Uri uriPath = new Uri(project.ProjectPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
                    Uri uriTextPath = new Uri(Path.GetDirectoryName(element.TextPath));
                    path = Path.Combine(Uri.UnescapeDataString(uriPath.MakeRelativeUri(uriTextPath).ToString()), Path.GetFileName(element.TextPath)).Replace(Path.DirectorySeparatorChar, '/');
                }

                attrs.Add(new string[] { "textpath", path});

                // Rows are keyed by NaviID, which holds the section id. The result is whatever
                // access reports.
                return access.SetSectionElement(element.NaviID, attrs);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 複数のセクション情報を設定する。
        /// </summary>
        /// <param name="elements">セクション情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetSectionElement(List<SectionElement> elements)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Builds the same rows as the single overload for each element, using the same
                // relative-path rule. ids and attrsList are kept at matching indexes so access can
                // pair them. An empty list still reaches access.
                List<string> ids = new List<string>();
                List<List<string[]>> attrsList = new List<List<string[]>>();
                foreach (SectionElement element in elements)
                {
                    List<string[]> attrs = new List<string[]>();
                    attrs.Add(new string[] { "level", element.Level.ToString() });
                    attrs.Add(new string[] { "caption", element.Value });
                    attrs.Add(new string[] { "comment", element.Comment });
                    attrs.Add(new string[] { "verticalwrite", element.VerticalWrite.ToString() });
                    attrs.Add(new string[] { "audiolength", element.VoiceLength });

                    string path;
                    if (project.ProjectPath.TrimEnd(Path.DirectorySeparatorChar).Equals(Path.GetDirectoryName(element.TextPath)))
                    {
                        path = Path.GetFileName(element.TextPath);
                    }
                    else
                    {
                        Uri uriPath = new Uri(project.ProjectPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
                        Uri uriTextPath = new Uri(System.IO.Path.GetDirectoryName(element.TextPath));
                        path = Path.Combine(Uri.UnescapeDataString(uriPath.MakeRelativeUri(uriTextPath).ToString()), Path.GetFileName(element.TextPath)).Replace(Path.DirectorySeparatorChar, '/');
                    }
                    attrs.Add(new string[] { "textpath", path});
                    attrsList.Add(attrs);

                    ids.Add(element.NaviID);
                }

                return access.SetSectionElement(ids, attrsList);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したSectionElement情報の前後どちらかにSectionElement要素を挿入する
        /// </summary>
        /// <param name="baseID"></param>
        /// <param name="element"></param>
        /// <param name="next"></param>
        /// <returns></returns>
        public virtual bool InsertSectionElement(string baseID, SectionElement element, bool next)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Only level, caption and comment are sent, so text path, text id and
                // vertical-write flag from the element are not stored. next is passed through to
                // choose the side of baseID. Success means access returned a non-null object, and
                // the element's ids are not updated.
                List<string[]> attrs = new List<string[]>();

                attrs.Add(new string[] { "level", element.Level.ToString() });

                attrs.Add(new string[] { "caption", element.Value });

                attrs.Add(new string[] { "comment", element.Comment });

                return access.InsertSectionElement(baseID, next, attrs) == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// セクション情報を追加する(テキストIDも含めて追加する。)
        /// </summary>
        /// <param name="element">セクション情報</param>
        /// <param name="textpath">テキストパス</param>
        /// <param name="textid">テキストID</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddSectionElement(SectionElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                string caption = element.Value;
                // Keeps only the first line of the caption. With "Chapter 1\r\nIntro" the match is
                // "Chapter 1\r", because '.' does match '\r'. An empty caption has no match and is
                // sent empty. A null caption makes Matches throw ArgumentNullException.
                MatchCollection mlist = regexCaption.Matches(caption);
                if (mlist != null && 0 < mlist.Count)
                {
                    caption = mlist[0].Value;
                }

                // insert attrs
                List<string[]> attrs = new List<string[]>();

                attrs.Add(new string[] { "level", element.Level.ToString() });

                attrs.Add(new string[] { "caption", caption });

                attrs.Add(new string[] { "comment", element.Comment });

                // Only the file name of textpath is stored, so any folder part is dropped.
                // "C:\proj\sub\a.txt" is stored as "a.txt", unlike SetSectionElement, which keeps
                // a relative folder.
                attrs.Add(new string[] { "textpath", Path.GetFileName(textpath) });

                attrs.Add(new string[] { "textid", textid });

                attrs.Add(new string[] { "verticalwrite", element.VerticalWrite.ToString() });

                object obj = access.AddSectionElement(attrs);
                if (obj != null)
                {
                    // The new row's ids are written back into the caller's element. NaviID gets
                    // the section id and SyncID gets the phrase id, so the caller can address the
                    // new section right away.
                    element.NaviID = access.GetAttribute(obj, "sectionid");
                    element.SyncID = access.GetAttribute(obj, "phraseid");
                }

                return obj == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ID設定されたセクション情報群を結合する。
        /// 結合後のセクション情報は、先頭セクション情報にセクション情報が更新される。
        /// 先頭セクション情報以外を削除する場合は、別途処理する必要がある。
        /// </summary>
        /// <param name="ids">結合するセクション情報のID</param>
        /// <returns>操作の成否</returns>
        public virtual bool JoinSectionElement(string[] ids)
        {
            // Checked before the lock. A null array or a single id cannot be joined, so false is
            // returned without touching access or reading project.
            if (ids == null || ids.Count() <= 1)
            {
                return false;
            }

            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.JoinSectionElement(ids);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// セクション内のフレーズ情報をキーとしてセクション情報の分割を行う。
        /// </summary>
        /// <param name="secid">セクションID</param>
        /// <param name="phrid">フレーズID</param>
        /// <param name="caption">キャプション</param>
        /// <returns>操作の成否</returns>
        public virtual bool DivideSectionElement(string secid, string phrid, string caption)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.DivideSectionElement(secid, phrid, caption);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }

        }

        /// <summary>
        /// 指定したセクション情報と同じキャプションを持つセクション情報を移動する。
        /// </summary>
        /// <param name="id">セクション情報のID</param>
        /// <param name="up">移動方向（前：true、後：false）</param>
        /// <returns>操作の成否</returns>
        public virtual bool MoveSectionElement(string id, bool up)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }
                // up is passed to access unchanged. The overload below adds a step count.
                return access.MoveSectionElement(id, up);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }



        /// <summary>
        /// 指定したセクション情報と同じキャプションを持つセクション情報を移動する。
        /// </summary>
        /// <param name="id">セクションID</param>
        /// <param name="up">移動方向</param>
        /// <param name="count">移動数</param>
        /// <returns>操作の成否</returns>
        public virtual bool MoveSectionElement(string id, bool up, int count)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }
                // count is forwarded without a range check, so zero or negative values reach
                // access as they are.
                return access.MoveSectionElement(id, up, count);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// ID指定でセクション情報を削除する。
        /// </summary>
        /// <param name="id">セクション情報のID </param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveSectionElements(string[] ids)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Both remove forms share the backup guard, so removing from a backup copy returns
                // false. The array form removes several sections in a single access call.
                return access.RemoveSectionElements(ids);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        public virtual bool RemoveSectionElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.RemoveSectionElement(id);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したセクション情報群のファイルを結合する。
        /// </summary>
        /// <param name="ids">結合するセクション情報のID</param>
        /// <param name="files">ファイル一覧</param>
        /// <param name="isVerticalWrites">縦書きかどうか</param>
        /// <returns>操作の成否</returns>
        public virtual bool JoinFiles(string[] ids, string[] files, bool[] isVerticalWrites)
        {
            // Same pre-lock check as JoinSectionElement. files and isVerticalWrites are forwarded
            // as given, and their lengths are not compared with ids here.
            if (ids == null || ids.Count() <= 1)
            {
                return false;
            }

            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.JoinFiles(ids, files, isVerticalWrites);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
        #endregion



        #region SkippableElement

        /// <summary>
        /// 指定したプロジェクト情報の省略要素群を取得する
        /// </summary>
        /// <returns>省略要素群</returns>
        public virtual List<SkippableElement> GetSkippableElements()
        {
            // The section list is fetched once and reused as the lookup source for every
            // skippable, instead of one section query per element.
            object sectionObjs = access.GetSectionElements();
            rwlock.EnterReadLock();

            try
            {
                List<SkippableElement> skippables = new List<SkippableElement>();
                object[] objs = access.GetSkippableElements();
                if (objs != null)
                {
                    foreach (object obj in objs)
                    {
                        SkippableElement skippable = ConvertSkippableElement(obj);
                        if (skippable != null)
                        {
                            
                            // access.GetSectionElement, given the section list and the raw
                            // skippable, finds the section that holds it. Its id and stored text
                            // path are copied. The path is joined to the loaded root, so "a.txt"
                            // under root C:\proj gives C:\proj\a.txt.
                            object sectionObj = access.GetSectionElement(sectionObjs, obj);
                            skippable.SectionID = access.GetAttribute(sectionObj, "sectionid");

                            string path = access.GetAttribute(sectionObj, "textpath");
                            skippable.TextPath = Path.Combine(project.ProjectPath, path); ;

                            skippables.Add(skippable);
                        }
                    }
                }
                return skippables;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 指定した省略要素を取得する
        /// </summary>
        /// <param name="id">省略要素のID</param>
        /// <returns>省略要素。該当IDがない場合はnull。</returns>
        public virtual SkippableElement GetSkippableElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // The containing section is found by phrase id first. A phrase that lies in no
                // section gives null, even if the skippable exists. SectionID, TextPath and Url
                // are then taken from that section, replacing the SectionID that
                // ConvertSkippableElement read.
                object sectionObj = access.GetSectionElementConteinPhrase(id);
                if (sectionObj != null)
                {
                    SectionElement section = ConvertSectionElement(sectionObj);
                    object obj = access.GetSkippableElement(id);
                    if (obj != null)
                    {
                        SkippableElement skippable = ConvertSkippableElement(obj);
                        skippable.SectionID = section.NaviID;
                        skippable.TextPath = section.TextPath;
                        skippable.Url = section.Url;
                        return skippable;
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// フレーズIDから、フレーズIDが含まれているセクションIDを取得する
        /// </summary>
        /// <param name="id">フレーズID</param>
        /// <returns>セクションID</returns>
        public virtual string GetSectionIDByPhraseID(string id)
        {

            rwlock.EnterReadLock();
            try
            {
                // Reads only the sectionid attribute of the containing section, without converting
                // the whole section. An id found in no section gives null.
                object sectionObj = access.GetSectionElementConteinPhrase(id);
                if (sectionObj != null)
                {
                    return access.GetAttribute(sectionObj, "sectionid");
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }


        /// <summary>
        /// 省略要素を新規作成する。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<string[]> attrs = new List<string[]>();

                string type = string.Empty;

                // Maps the element type to the stored type name, the reverse of the switch in
                // ConvertSkippableElement. Any other type, such as Section or None, leaves type
                // empty, and the method returns false without calling access.
                switch (element.Type)
                {
                    case ElementType.Annotation:
                        type = "annotation";
                        break;

                    case ElementType.LineNumber:
                        type = "linenumber";
                        break;

                    case ElementType.Note:
                        type = "note";
                        break;

                    case ElementType.Noteref:
                        type = "noteref";
                        break;

                    case ElementType.PageFront:
                        type = "page-front";
                        break;

                    case ElementType.PageNormal:
                        type = "page-normal";
                        break;

                    case ElementType.PageSpecial:
                        type = "page-special";
                        break;

                    case ElementType.Prodnote:
                        type = "prodnote";
                        break;

                    case ElementType.Sidebar:
                        type = "sidebar";
                        break;
                }

                if (!string.IsNullOrEmpty(type))
                {
                    attrs.Add(new string[] { "type", type });
                    attrs.Add(new string[] { "value", element.Value });
                    // A new skippable starts with an empty comment and only the file name of
                    // textpath. IsAutoPage is stored as "True" or "False", which
                    // ConvertSkippableElement parses back with bool.Parse.
                    attrs.Add(new string[] { "comment", string.Empty});
                    attrs.Add(new string[] { "textpath", Path.GetFileName(textpath) });
                    attrs.Add(new string[] { "textid", textid });
                    attrs.Add(new string[] { "autopage", element.IsAutoPage.ToString() });
                    object obj = access.AddSkippableElement(attrs);
                    if (obj != null)
                    {
                        // Skippables have no separate section id. Both NaviID and SyncID receive
                        // the new phrase id, matching what ConvertSkippableElement does when
                        // reading.
                        element.NaviID = access.GetAttribute(obj, "phraseid");
                        element.SyncID = access.GetAttribute(obj, "phraseid");
                    }

                    return obj == null ? false : true;
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        public virtual bool SetSkippableElement(SkippableElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // A null list means the element's type has no stored name, so nothing is written
                // and false is returned. The update is keyed by NaviID, which for skippables
                // equals the phrase id.
                List<string[]> attrs = SetSkippableElementAttrs(element);
                if (attrs != null && attrs.Count > 0)
                {
                    return access.SetSkippableElement(element.NaviID, attrs);
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 複数表現情報を条件にマッチする表現情報の名前の変更を行う。
        /// </summary>
        /// <param name="elements">省略要素</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetSkippableElements(List<SkippableElement> elements)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // allMapped stays true only while every element maps to a skippable type. The first
                // element that does not map stops the loop, and nothing is written for any of them. An
                // empty list also returns false because list.Count is 0.
                bool allMapped = true;
                List<object[]> list = new List<object[]>();
                foreach (SkippableElement element in elements)
                {
                    List<string[]> attrs = SetSkippableElementAttrs(element);
                    if (attrs != null && attrs.Count > 0)
                    {
                        // Each entry is a two-item object array, id first and attribute list
                        // second. This is the shape passed to access.SetSkippableElements.
                        object[] obj = new object[]{element.NaviID, attrs};
                        list.Add(obj);
                    }
                    else
                    {
                        allMapped = false;
                        break;
                    }
                }

                return allMapped && list.Count > 0 && access.SetSkippableElements(list);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 省略要素のタイプを変更する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual bool ChangeSkippableType(string id, ElementType type)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<string[]> attrs = new List<string[]>();

                // Uses the same type-name table as SetSkippableElementAttrs. Any other type
                // returns false before access is called.
                switch (type)
                {
                    case ElementType.PageNormal:
                        attrs.Add(new string[] { "type", "page-normal" });
                    break;

                    case ElementType.PageFront:
                        attrs.Add(new string[] { "type", "page-front" });
                    break;

                    case ElementType.PageSpecial:
                        attrs.Add(new string[] { "type", "page-special" });
                    break;

                    case ElementType.Annotation:
                        attrs.Add(new string[] { "type", "annotation" });
                    break;

                    case ElementType.LineNumber:
                        attrs.Add(new string[] { "type", "linenumber" });
                    break;

                    case ElementType.Note:
                        attrs.Add(new string[] { "type", "note" });
                    break;

                    case ElementType.Noteref:
                        attrs.Add(new string[] { "type", "noteref" });
                    break;

                    case ElementType.Prodnote:
                        attrs.Add(new string[] { "type", "prodnote" });
                    break;

                    case ElementType.Sidebar:
                        attrs.Add(new string[] { "type", "sidebar" });
                    break;

                    default:
                    return false;
                }

                // Changing the type also sends an empty value, so text held in value, such as a
                // page number, is cleared. autopage is not part of this write.
                attrs.Add(new string[] { "value", string.Empty });

                return access.SetSkippableElement(id, attrs);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定された省略要素情報を削除する。
        /// </summary>
        /// <param name="id">省略要素のID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveSkippableElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.RemoveSkippableElement(id);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        public virtual int RenewAutoPage()
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    // Returns 0 for a backup project. Otherwise it returns the count that access
                    // reports.
                    return 0;
                }

                return access.RenewAutoPage();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        #endregion


        #region BlockElement

        /// <summary>
        /// 指定したIDを持つテキスト情報群をブロック属性に変更する。
        /// </summary>
        /// <param name="id">テキストID</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetBlockElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // No backup guard is applied before SetBlockElement or SetBlockElements, unlike
                // AddBlockElement and RemoveBlockElement.
                return access.SetBlockElement(id);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// フレーズ情報群のES種別を変更する。
        /// </summary>
        /// <param name="ids">フレーズIDの一覧</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetBlockElements(List<string> ids)
        {
            rwlock.EnterWriteLock();
            try
            {
                return access.SetBlockElements(ids);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ブロック要素を新規作成する。
        /// </summary>
        /// <param name="element"></param>
        /// <param name="textpath"></param>
        /// <param name="textid"></param>
        /// <returns></returns>
        public virtual bool AddBlockElement(BlockElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // insert attrs
                List<string[]> attrs = new List<string[]>();
                // Only the text file name, the text id and an empty comment are sent. Nothing else
                // from element is written.
                attrs.Add(new string[] { "textpath", Path.GetFileName(textpath) });
                attrs.Add(new string[] { "textid", textid });
                attrs.Add(new string[] { "comment", string.Empty });

                object obj = access.AddBlockElement(attrs);
                if (obj != null)
                {
                    // On success the new row's section id and phrase id are copied into the
                    // caller's element. On failure the element is left unchanged.
                    element.NaviID = access.GetAttribute(obj, "sectionid");
                    element.SyncID = access.GetAttribute(obj, "phraseid");
                }

                return obj == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定されたブロック要素を削除する。
        /// </summary>
        /// <param name="id">ブロック要素のID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveBlockElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.RemoveBlockElement(id);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// 図エレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">図エレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddImageElement(ImageElement element)
        {
            return false;
        }

        /// <summary>
        /// 表エレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">表エレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddTableElement(TableElement element)
        {
            return false;
        }

        /// <summary>
        /// 枠エレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">枠エレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddFrameElement(FrameElement element)
        {
            return false;
        }

        /// <summary>
        /// 境界エレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">境界エレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddBoundaryElement(BoundaryElement element)
        {
            return false;
        }

        /// <summary>
        /// リストエレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">リストエレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddListElement(ListElement element)
        {
            return false;
        }

        /// <summary>
        /// Brエレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">Brエレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddBrElement(BrElement br)
        {
            return false;
        }

        /// <summary>
        /// Pエレメントを追加する。(未実装)
        /// </summary>
        /// <param name="element">Pエレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool AddPElement(PtagElement p)
        {
            return false;
        }

        #endregion


        #region PhraseElement

        /// <summary>
        /// 複数のフレーズ情報をテキストIDで取得する(全てのフレーズ)
        /// </summary>
        /// <returns>フレーズ情報一覧</returns>
        public virtual List<BaseElement> GetPhraseElements(string[] ids)
        {
            rwlock.EnterReadLock();

            try
            {
                // First collects, in access order, the sections whose NaviID is among ids. The
                // text phrases for those ids are then matched to these sections by position.
                List<SectionElement> secs = new List<SectionElement>();
                object[] datas = access.GetSectionElements();
                // datas has no null check, unlike the phrase array below, so access must return an
                // array here.
                foreach (object obj in datas)
                {
                    SectionElement sec = ConvertSectionElement(obj);
                    if(ids.Contains(sec.NaviID))
                    {
                        secs.Add(sec);
                    }
                }

                List<BaseElement> phrases = new List<BaseElement>();
                object[] objs = access.GetPhraseElements(ids);
                if (objs != null)
                {
                    int i = 0;
                    foreach (object obj in objs)
                    {
                        BaseElement phrase = ConvertPhraseElement(obj);
                        if (phrase != null)
                        {
                            // The index only moves forward, one step at a time, when the next
                            // collected section's NaviID equals the phrase's SyncID, so phrases
                            // must arrive in section order. With sections s1 and s2 selected,
                            // phrases before the one whose SyncID is s2 get s1, and that phrase
                            // and later ones get s2. At least one section must match, because
                            // secs[i] is read for each phrase.
                            if(i + 1 < secs.Count && secs[i + 1].NaviID.Equals(phrase.SyncID))
                            {
                                i++;
                            }

                            // Each phrase takes the matched section's id, and its Url takes that
                            // section's full TextPath. The cast that follows assumes the converted
                            // phrase is a TextElement.
                            phrase.NaviID = secs[i].NaviID;
                            ((TextElement)phrase).Url = secs[i].TextPath;

                            phrases.Add(phrase);
                        }
                    }
                }
                return phrases;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 指定したセクション要素のフレーズ情報群を取得する
        /// </summary>
        /// <param name="id">セクション要素ID</param>
        /// <returns>フレーズ情報群</returns>
        public virtual List<BaseElement> GetPhraseElements(string id)
        {
            rwlock.EnterReadLock();

            try
            {
                List<BaseElement> phrases = new List<BaseElement>();
                // An unknown section id gives an empty list. Every phrase gets the same section id
                // and text path.
                object sectionObj = access.GetSectionElement(id);
                if (sectionObj != null)
                {
                    SectionElement sec = ConvertSectionElement(sectionObj);
                    object[] objs = access.GetPhraseElements(id);
                    if (objs != null)
                    {
                        foreach (object obj in objs)
                        {
                            BaseElement phrase = ConvertPhraseElement(obj);
                            if (phrase != null)
                            {
                                phrase.NaviID = sec.NaviID;
                                ((TextElement)phrase).Url = sec.TextPath;
                                phrases.Add(phrase);
                            }
                        }
                    }
                }
                return phrases;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// フレーズID指定でフレーズエレメントの情報を取得する
        /// </summary>
        /// <param name="id">フレーズID</param>
        /// <returns>再生情報</returns>
        public virtual BaseElement GetPhraseElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // The section is looked up first, so a phrase outside any section yields null even
                // if the phrase exists.
                object sectionObj = access.GetSectionElementConteinPhrase(id);
                if (sectionObj != null)
                {
                    SectionElement sec = ConvertSectionElement(sectionObj);
                    object obj = access.GetPhraseElement(id);
                    if(obj != null)
                    {
                        BaseElement phrase = ConvertPhraseElement(obj);
                        phrase.NaviID = sec.NaviID;
                        ((TextElement)phrase).Url = sec.TextPath;

                        return phrase;
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 指定したエレメントの親エレメントを取得する
        /// </summary>
        /// <param name="id">親エレメントを取得するエレメントのID</param>
        /// <returns>親エレメント</returns>
        public virtual BaseElement GetParentElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // No section lookup is done here. The parent's NaviID comes only from its own row,
                // and Url is not filled in.
                object obj = access.GetPhraseElement(id);
                if (obj != null)
                {
                    object parentObj = access.GetParentElement(obj);
                    if(parentObj != null)
                    {
                        return ConvertPhraseElement(parentObj);
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// テキストIDで対になるフレーズ情報を取得する
        /// </summary>
        /// <param name="name">エレメント名</param>
        /// <param name="id">テキストID</param>
        /// <returns>フレーズ情報一覧</returns>
        public virtual BaseElement GetTextElement(string name, string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // Looks up the phrase by element name and text id, then finds its section through
                // the hit's phraseid attribute. A hit in no section returns null.
                object obj = access.GetTextPhraseElement(name, id);
                if (obj != null)
                {
                    string phraseID = access.GetAttribute(obj, "phraseid");
                    object sectionObj = access.GetSectionElementConteinPhrase(phraseID);
                    if (sectionObj != null)
                    {
                        SectionElement sec = ConvertSectionElement(sectionObj);
                        BaseElement text = ConvertPhraseElement(obj);
                        text.NaviID = sec.NaviID;
                        ((TextElement)text).Url = sec.TextPath;
                        return text;
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// テキストIDで対になるフレーズ情報群を取得する
        /// </summary>
        /// <param name="ids">テキストID一覧</param>
        /// <returns>フレーズ情報一覧</returns>
        public virtual List<BaseElement> GetTextElements(string name, string[] ids)
        {
            rwlock.EnterReadLock();

            try
            {
                List<BaseElement> phrases = new List<BaseElement>();
                object[] objs = access.GetTextPhraseElements(name, ids);
                if (objs != null)
                {
                    // sec is reused across the loop. It is refreshed for the first phrase and for
                    // each phrase whose Type reports Section, and later phrases inherit the last
                    // section found. If a lookup fails, sec becomes null, that phrase is dropped,
                    // and the next phrase tries the lookup again.
                    SectionElement sec = null;
                    foreach (object obj in objs)
                    {
                        BaseElement phrase = ConvertPhraseElement(obj);
                        if (sec == null || phrase.Type == ElementType.Section)
                        {
                            object sectionObj = access.GetSectionElementConteinPhrase(phrase.SyncID);
                            sec = ConvertSectionElement(sectionObj);
                        }
                        if (sec != null)
                        {
                            phrase.NaviID = sec.NaviID;
                            ((TextElement)phrase).Url = sec.TextPath;
                            phrases.Add(phrase);
                        }
                    }
                }
                return phrases;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }


        /// <summary>
        /// フレーズ情報を設定する
        /// </summary>
        /// <param name="element">フレーズ情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetTextElement(TextElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Rows are keyed by SyncID, the phrase id, not by TextID.
                List<string[]> attrs = SetTextElementAttrs(element);

                return access.SetTextPhraseElement(element.SyncID, attrs);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// 複数フレーズ情報を設定する
        /// </summary>
        /// <param name="element">フレーズ情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetTextElements(List<TextElement> elements)
        {
            rwlock.EnterWriteLock();

            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // set attrs
                List<string> ids = new List<string>();
                // ids and attrsList grow together, so index n of each describes the same phrase.
                // Each row set comes from SetTextElementAttrs, the same builder the single form
                // uses.
                List<List<string[]>> attrsList = new List<List<string[]>>();

                foreach (TextElement element in elements)
                {
                    List<string[]> attrs = SetTextElementAttrs(element);

                    attrsList.Add(attrs);
                    ids.Add(element.SyncID);
                }
                return access.SetTextPhraseElements(ids, attrsList);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したフレーズエレメントの前後にフレーズエレメントを挿入する。
        /// </summary>
        /// <param name="baseID">指定フレーズID</param>
        /// <param name="element">挿入されるフレーズ</param>
        /// <param name="next">挿入場所。true：後。false：前</param>
        /// <returns></returns>
        public virtual bool InsertTextElement(string baseID, TextElement element, bool next)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // Unlike SetTextElementAttrs, ttstype and sapivoice are not sent on insert. Only
                // the file name of Url is kept.
                List<string[]> attrs = new List<string[]>();
                attrs.Add(new string[] { "comment", element.Comment });
                attrs.Add(new string[] { "mark", element.Mark.ToString() });
                attrs.Add(new string[] { "textpath", Path.GetFileName(element.Url) });
                attrs.Add(new string[] { "textid", element.TextID });

                object obj = access.InsertTextPhraseElement(baseID, next, attrs);
                // The ids are written back only when the caller left NaviID empty. SyncID takes
                // the new phrase id, and NaviID takes the containing section's id. A caller that
                // set NaviID in advance gets neither id updated.
                if (string.IsNullOrEmpty(element.NaviID))
                {
                    element.SyncID = access.GetAttribute(obj, "phraseid");
                    object sectionObj = access.GetSectionElementConteinPhrase(element.SyncID);
                    if (sectionObj != null)
                    {
                        element.NaviID = access.GetAttribute(sectionObj, "sectionid");
                    }
                }

                return obj == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// 指定したフレーズエレメントの前後に複数のフレーズエレメントを挿入する。
        /// </summary>
        /// <param name="baseID">指定フレーズID</param>
        /// <param name="element">挿入されるフレーズ</param>
        /// <param name="next">挿入場所。true：後。false：前</param>
        /// <returns></returns>
        public virtual bool InsertTextElements(string baseID, TextElement[] elements, bool next)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<List<string[]>> attrsList = new List<List<string[]>>();
                foreach (TextElement element in elements)
                {
                    List<string[]> attrs = new List<string[]>();
                    attrs.Add(new string[] { "comment", element.Comment });
                    attrs.Add(new string[] { "mark", element.Mark.ToString() });
                    attrs.Add(new string[] { "textpath", Path.GetFileName(element.Url) });
                    attrs.Add(new string[] { "textid", element.TextID });
                    attrsList.Add(attrs);
                }
                // The returned rows are matched to elements by index, and the loop stops at the
                // shorter of the two arrays. The section is cached the same way as in
                // GetTextElements.
                object[] objs = access.InsertTextPhraseElements(baseID, next, attrsList);
                SectionElement sec = null;

                for (int i = 0; objs != null && i < objs.Length && i < elements.Length; i++)
                {
                    BaseElement phrase = ConvertPhraseElement(objs[i]);
                    if (sec == null || phrase.Type == ElementType.Section)
                    {
                        object sectionObj = access.GetSectionElementConteinPhrase(phrase.SyncID);
                        sec = ConvertSectionElement(sectionObj);
                    }
                    if (sec != null)
                    {
                        elements[i].SyncID = phrase.SyncID;
                        elements[i].NaviID = sec.NaviID;
                    }
                }
                // True only when access returned exactly one row per element, for example 3 rows
                // for 3 elements. A shorter result returns false even though the rows that came
                // back were already copied into elements.
                return objs != null && objs.Length == elements.Length;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したセクション情報の末尾に子供としてフレーズ情報を追加する。
        /// </summary>
        /// <param name="baseID">フレーズ情報のID</param>
        public virtual bool AddTextElement(string baseID, TextElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // insert attrs
                List<string[]> attrs = new List<string[]>();

                attrs.Add(new string[] { "comment", element.Comment });
                attrs.Add(new string[] { "mark", element.Mark.ToString() });
                attrs.Add(new string[] { "textid", element.TextID });
                attrs.Add(new string[] { "textpath", Path.GetFileName(element.Url) });
                attrs.Add(new string[] { "sapivoice", element.SapiVoice });

                // NaviID is set to baseID without a lookup, because the phrase is appended inside
                // that section. SyncID comes from the new row's phraseid.
                object obj = access.AddTextPhraseElement(baseID, attrs);
                element.NaviID = baseID;
                element.SyncID = access.GetAttribute(obj, "phraseid");

                return obj == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したセクション情報の末尾に子供としてフレーズ情報群を追加する。
        /// </summary>
        public virtual bool AddTextElements(string sectionID, List<TextElement> elements)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<List<string[]>> attrsList = new List<List<string[]>>();
                foreach(TextElement element in elements)
                {
                    List<string[]> attrs = new List<string[]>();
                    attrs.Add(new string[] { "comment", element.Comment });
                    attrs.Add(new string[] { "mark", element.Mark.ToString() });
                    attrs.Add(new string[] { "textid", element.TextID });
                    attrs.Add(new string[] { "textpath", Path.GetFileName(element.Url) });
                    attrs.Add(new string[] { "sapivoice", element.SapiVoice });
                    attrsList.Add(attrs);
                }
                // objs is read without a null check, so access must return an array. As with
                // InsertTextElements, success requires exactly one row per element.
                object[] objs = access.AddTextPhraseElements(sectionID, attrsList);
                for(int i = 0; i < objs.Length && i < elements.Count; i++)
                {
                    elements[i].NaviID = sectionID;
                    elements[i].SyncID = access.GetAttribute(objs[i], "phraseid");
                }

                return objs.Length == elements.Count;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テキスト情報を新規様で追加する。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool AddTextElement(TextElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // This form sends ttstype but no parent id, and it writes no ids back into
                // element.
                List<string[]> attrs = new List<string[]>();

                attrs.Add(new string[] { "comment", element.Comment });
                attrs.Add(new string[] { "mark", element.Mark.ToString() });
                attrs.Add(new string[] { "textid", element.TextID });
                attrs.Add(new string[] { "ttstype", element.TtsType.ToString() });
                attrs.Add(new string[] { "sapivoice", element.SapiVoice });
                attrs.Add(new string[] { "textpath", Path.GetFileName(element.Url) });

                return access.AddTextPhraseElement(attrs) == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ID指定でフレーズ情報を削除する。
        /// </summary>
        /// <param name="id">フレーズ情報のID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveTextElements(string[] ids, bool removeChildren)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // removeChildren is forwarded to access unchanged and applies to every id in the
                // array.
                return access.RemoveTextPhraseElements(ids, removeChildren);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ID指定でフレーズ情報を削除する。
        /// </summary>
        /// <param name="id">フレーズ情報のID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveTextElement(string id, bool removeChildren)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.RemoveTextPhraseElement(id, removeChildren);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したテキスト情報と親とする連続テキスト情報を移動する。
        /// </summary>     
        /// <param name="id">テキスト情報のID</param>
        /// <param name="up">移動方向（前：true、後：false）</param>
        /// <returns>操作の成否</returns>
        public virtual bool MoveTextElement(string id, bool up)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.MoveTextPhraseElement(id, up);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したテキスト情報と親とする連続テキスト情報を移動する。
        /// </summary>     
        /// <param name="id">テキスト情報のID</param>
        /// <param name="up">移動方向（前：true、後：false）</param>
        /// <returns>操作の成否</returns>
        public virtual bool MoveTextElement(string id, bool up, int count)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.MoveTextPhraseElement(id, up, count);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        #endregion


        #region AudioElement

        /// <summary>
        /// 指定したオーディオエレメントのマージ元となる要素以下の再生情報群を取得する
        /// </summary>
        /// <param name="id">オーディオエレメントのID</param>
        /// <returns>再生情報群</returns>
        public virtual List<BaseElement> GetAudioElements(string id)
        {
            rwlock.EnterReadLock();

            try
            {
                List<BaseElement> audios = new List<BaseElement>();
                // Each audio row gets the section's NaviID. Unlike the text readers, no Url is
                // set, and AudioPath already points into the project root.
                object sectionObj = access.GetSectionElement(id);
                if (sectionObj != null)
                {
                    SectionElement sec = ConvertSectionElement(sectionObj);
                    object[] objs = access.GetAudioPhraseElements(id);
                    if (objs != null)
                    {
                        foreach (object obj in objs)
                        {
                            BaseElement audio = ConvertAudioElement(obj);
                            if (audio != null)
                            {
                                audio.NaviID = sec.NaviID;

                                audios.Add(audio);
                            }
                        }
                    }
                }
                return audios;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// テキストIDリストで、オーディオエレメントの再生情報群を取得する
        /// </summary>
        /// <param name="ids">テキストIDリスト</param>
        /// <returns>再生情報群</returns>
        public virtual List<AudioElement> GetAudioElements(string[] ids)
        {
            rwlock.EnterReadLock();

            try
            {
                List<AudioElement> audios = new List<AudioElement>();
                // Looks up audio rows by text id. The containing section is cached and refreshed
                // for each Section-type row, as in GetTextElements.
                object[] objs = access.GetAudioPhraseElementsByTextId(ids);
                if (objs != null)
                {
                    SectionElement sec = null;
                    foreach (object obj in objs)
                    {
                        AudioElement audio = ConvertAudioElement(obj);
                        if (sec == null || audio.Type == ElementType.Section)
                        {
                            object sectionObj = access.GetSectionElementConteinPhrase(audio.SyncID);
                            sec = ConvertSectionElement(sectionObj);
                        }
                        if (sec != null)
                        {
                            audio.NaviID = sec.NaviID;

                            audios.Add(audio);
                        }
                    }
                }
                return audios;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 指定したオーディオエレメントの再生情報を取得する
        /// </summary>
        /// <param name="id">フレーズエレメントのID</param>
        /// <returns>再生情報</returns>
        public virtual BaseElement GetAudioElement(string id)
        {
            rwlock.EnterReadLock();

            try
            {
                object sectionObj = access.GetSectionElementConteinPhrase(id);
                if (sectionObj != null)
                {
                    SectionElement sec = ConvertSectionElement(sectionObj);
                    object obj = access.GetAudioPhraseElement(id);
                    if (obj != null)
                    {
                        AudioElement audio = ConvertAudioElement(obj);
                        audio.NaviID = sec.NaviID;

                        return audio;
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// プロジェクト下の使用可能音声のファイル名一覧を取得する
        /// </summary>
        /// <returns>音声出力可能の音声のファイル名リスト</returns>
        public virtual string[] GetEnableAudioFileName()
        {
            rwlock.EnterReadLock();
            try
            {
                // Returned exactly as access gives it, with no null check.
                return access.GetEnableAudioFileName();
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを設定する。
        /// </summary>
        /// <param name="element">オーディオ情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetAudioElement(AudioElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<string[]> attrs = new List<string[]>();

                // Stores the file name, the start and a length instead of the end. MillsBegin 1200
                // and MillsEnd 3500 are written as timeoffset "1200" and length "2300", and
                // ConvertAudioElement rebuilds MillsEnd as 1200 + 2300. Readers join the stored
                // file name to the project root, so C:\proj\rec\a.wav comes back as C:\proj\a.wav.
                attrs.Add(new string[] { "audiopath", Path.GetFileName(element.AudioPath) });
                attrs.Add(new string[] { "timeoffset", element.MillsBegin.ToString() });
                attrs.Add(new string[] { "length", (element.MillsEnd - element.MillsBegin).ToString() });
                attrs.Add(new string[] { "synctype", element.SyncType.ToString() });
                attrs.Add(new string[] { "mark", element.Mark.ToString() });
                attrs.Add(new string[] { "comment", element.Comment });

                return access.SetAudioPhraseElement(element.SyncID, attrs);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを設定する。
        /// </summary>
        /// <param name="element">オーディオ情報</param>
        /// <returns>操作の成否</returns>
        public virtual bool SetAudioElements(AudioElement[] elements)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }
                // Each element's id and its rows are added at the same index, using the same rows
                // as SetAudioElement.
                List<string> ids = new List<string>();
                List<List<string[]>> attrsList = new List<List<string[]>>();
                foreach (AudioElement element in elements)
                {
                    ids.Add(element.SyncID);

                    List<string[]> attrs = new List<string[]>();
                    attrs.Add(new string[] { "audiopath", Path.GetFileName(element.AudioPath) });
                    attrs.Add(new string[] { "timeoffset", element.MillsBegin.ToString() });
                    attrs.Add(new string[] { "length", (element.MillsEnd - element.MillsBegin).ToString() });
                    attrs.Add(new string[] { "synctype", element.SyncType.ToString() });
                    attrs.Add(new string[] { "mark", element.Mark.ToString() });
                    attrs.Add(new string[] { "comment", element.Comment });

                    attrsList.Add(attrs);
                }

                return access.SetAudioPhraseElements(ids, attrsList);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したオーディオエレメントの前後にオーディオエレメントを挿入する。
        /// </summary>
        /// <param name="baseID">特定オーディオエレメントのID</param>
        /// <param name="element">挿入されるオーディオエレメント</param>
        /// <returns>操作の成否</returns>
        public virtual bool InsertAudioElement(string baseID, AudioElement element, bool next)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                List<string[]> attrs = new List<string[]>();

                // Same rows as SetAudioElement. Success is a non-null row from access, and no id
                // is written back into element.
                attrs.Add(new string[] { "audiopath", Path.GetFileName(element.AudioPath) });
                attrs.Add(new string[] { "timeoffset", element.MillsBegin.ToString() });
                attrs.Add(new string[] { "length", (element.MillsEnd - element.MillsBegin).ToString() });
                attrs.Add(new string[] { "synctype", element.SyncType.ToString() });
                attrs.Add(new string[] { "mark", element.Mark.ToString() });
                attrs.Add(new string[] { "comment", element.Comment });

                return access.InsertAudioPhraseElement(baseID, next, attrs) == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを新規様で追加する。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool AddAudioElement(AudioElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }


                // Only path and timing are sent, so the mark and comment of a new audio element
                // are not stored.
                List<string[]> attrs = new List<string[]>();

                attrs.Add(new string[] { "audiopath", Path.GetFileName(element.AudioPath) });
                attrs.Add(new string[] { "timeoffset", element.MillsBegin.ToString() });
                attrs.Add(new string[] { "length", (element.MillsEnd - element.MillsBegin).ToString() });
                attrs.Add(new string[] { "synctype", element.SyncType.ToString() });

                return access.AddAudioPhraseElement(attrs) == null ? false : true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを結合する。
        /// </summary>
        /// <param name="ids">結合に使用するオーディオエレメントのID</param>
        /// <returns>操作の成否</returns>
        public virtual bool JoinAudioElement(AudioElement joinElem, AudioElement[] deleteElem)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // joinElem's phrase id is the one kept. Each element in deleteElem contributes its
                // SyncID to the list passed for joining.
                string id = joinElem.SyncID;
                List<string> ids = new List<string>();
                foreach (AudioElement deleteid in deleteElem)
                {
                    ids.Add(deleteid.SyncID);
                }
                return access.JoinAudioPhraseElement(id, ids.ToArray());
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを分割する。
        /// </summary>
        /// <param name="id">分割対象となるオーディオエレメントのID</param>
        /// <param name="length">分割区間長</param>
        /// <returns>操作の成否</returns>
        public virtual bool DivideAudioElement(string id, long length)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                // length is passed to access unchanged. The split point and its unit are
                // interpreted by access.
                return access.DivideAudioPhraseElement(id, length);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを移動する。
        /// </summary>
        /// <param name="id">移動対象となるオーディオエレメントのID</param>
        /// <param name="up">移動対象（前：true、後ろ：false）</param>
        /// <returns>操作の成否</returns>
        public virtual bool MoveAudioElement(string id, bool up)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを削除する。
        /// </summary>
        /// <param name="id">削除対象となるオーディオエレメントのID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveAudioElement(string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.RemoveAudioPhraseElement(id);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// オーディオエレメントを削除する。
        /// </summary>
        /// <param name="ids">削除対象となるオーディオエレメントのID</param>
        /// <returns>操作の成否</returns>
        public virtual bool RemoveAudioElements(string[] ids)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (project.IsBackup == true)
                {
                    return false;
                }

                return access.RemoveAudioPhraseElements(ids);
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        #endregion


        #region Mark

        /// <summary>
        /// 以前のマークエレメントを取得する
        /// </summary>
        /// <param name="id">検索の起点となるエレメントのID</param>
        /// <returns>マークエレメント。存在しない場合はnull</returns>
        public virtual BaseElement GetPrevMarkElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // The mark row found from id is returned only if its phrase lies in a section. The
                // result then carries that section's id and text path as NaviID and Url.
                object obj = access.GetPrevMarkElement(id);
                if (obj != null)
                {
                    string phraseID = access.GetAttribute(obj, "phraseid");
                    object sectionObj = access.GetSectionElementConteinPhrase(phraseID);
                    if (sectionObj != null)
                    {
                        SectionElement sec = ConvertSectionElement(sectionObj);
                        BaseElement mark = ConvertPhraseElement(obj);
                        mark.NaviID = sec.NaviID;
                        ((TextElement)mark).Url = sec.TextPath;

                        return mark;
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 以降のマークエレメントを取得する
        /// </summary>
        /// <param name="id">検索の起点となるエレメントのID</param>
        /// <returns>マークエレメント。存在しない場合はnull</returns>
        public virtual BaseElement GetNextMarkElement(string id)
        {
            rwlock.EnterReadLock();
            try
            {
                // Same as GetPrevMarkElement but in the other direction. A mark that access finds
                // outside any section is reported as null.
                object obj = access.GetNextMarkElement(id);
                if (obj != null)
                {
                    string phraseID = access.GetAttribute(obj, "phraseid");
                    object sectionObj = access.GetSectionElementConteinPhrase(phraseID);
                    if (sectionObj != null)
                    {
                        SectionElement sec = ConvertSectionElement(sectionObj);
                        BaseElement mark = ConvertPhraseElement(obj);
                        mark.NaviID = sec.NaviID;
                        ((TextElement)mark).Url = sec.TextPath;

                        return mark;
                    }
                }
                return null;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// マークが存在しているかどうかを調べる
        /// </summary>
        /// <returns>true：存在。false：存在しない</returns>
        public virtual bool ExistsMark()
        {
            rwlock.EnterReadLock();
            try
            {
                return access.ExistsMark();
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        #endregion

        #region Sapi

        //プロジェクト内で使用されているSAPI音声のリストを取得する。
        public virtual string[] GetSapiVoices()
        {
            rwlock.EnterReadLock();
            try
            {
                // These calls are made only through the DBAccessEX type. With any other
                // IDBAccessEx, such as one passed to the second constructor or built by an
                // override of CreateDBAccessEx, the result is an empty array.
                if (access is DBAccessEX)
                {
                    return ((DBAccessEX)access).GetSapiVoices();
                }

                return new string[0];

            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        // 現在使用されていないSAPI音声の元のファイルを復旧する。
        public virtual bool RecoveryUnsupportSapiVoice(string[] voices)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (access is DBAccessEX)
                {
                    // Same type test as GetSapiVoices. With other access types the method reports
                    // false without calling anything.
                    return ((DBAccessEX)access).RecoveryUnsupportSapiVoice(voices);
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        #endregion


        #endregion

        
        #region 型のコンバート

        // AccessのオブジェクトをProductのオブジェクトに変換

        /// <summary>
        /// プロジェクトエレメント情報のコンバート
        /// </summary>
        /// <param name="obj">プロジェクトエレメントオブジェクト</param>
        /// <returns>プロジェクトエレメント情報</returns>
        protected virtual ProjectElement ConvertProjectElement(object obj)
        {
            if (obj != null)
            {
                // Text fields are copied as they are. Numeric, bool and date fields are parsed
                // only when present, so a missing samplingrate leaves the ProjectElement default.
                // A present but malformed value throws: "44.1" fails int.Parse with
                // FormatException.
                ProjectElement info = new ProjectElement();

                info.ProjectID = access.GetAttribute(obj, "projectid");

                info.ProjectName = access.GetAttribute(obj, "name");

                info.ProjectPath = access.GetAttribute(obj, "rootpath");

                info.Comment = access.GetAttribute(obj, "comment");

                info.BaseProjectID = access.GetAttribute(obj, "baseprojectid");

                string obj_sampRate = access.GetAttribute(obj, "samplingrate");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.SamplingRate = int.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "channels");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.Channel = int.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "doctitle");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.DocTitleID = long.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "docauthor");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.DocAuthorID = long.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "maxtextid");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.MaxTextID = long.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "syncheading");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.IsSyncHeading = bool.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "backup");
                // Any non-empty backup value other than "0" counts as a backup, so "1" and "True"
                // both give true. An empty or missing value gives false.
                if (string.IsNullOrEmpty(obj_sampRate) || obj_sampRate.Equals("0"))
                {
                    info.IsBackup = false;
                }
                else
                {
                    info.IsBackup = true;
                }

                obj_sampRate = access.GetAttribute(obj, "creationdate");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    // DateTime.Parse uses the current culture, so stored dates must be in a form
                    // that culture can read.
                    info.CreationDate = DateTime.Parse(obj_sampRate);
                }

                obj_sampRate = access.GetAttribute(obj, "lastaccessdate");
                if (!string.IsNullOrEmpty(obj_sampRate))
                {
                    info.LastAccessDate = DateTime.Parse(obj_sampRate);
                }

                info.ResumeID = access.GetAttribute(obj, "resumeid");
                info.ResumeLastPhraseID = access.GetAttribute(obj, "resumelastphraseid");


                return info;
            }
            return null;
        }

        /// <summary>
        /// メタデータエレメント情報のコンバート
        /// </summary>
        /// <param name="obj">メタデータエレメントオブジェクト</param>
        /// <returns>メタデータエレメント情報</returns>

        protected virtual string[] ConvertMetaDataElement(object obj)
        {
            if (obj != null)
            {
                string name = access.GetAttribute(obj, "name");
                string content = access.GetAttribute(obj, "content");
                string scheme = access.GetAttribute(obj, "scheme");

                // Always a three-item array in the order name, content, scheme. GetContentInfo
                // relies on indexes 0 and 1.
                return new string[] { name, content, scheme };
            }
            return null;
        }
            
        /// <summary>
        /// セクションエレメント情報のコンバート
        /// </summary>
        /// <param name="obj">セクションエレメントオブジェクト</param>
        /// <returns>セクションエレメント情報</returns>

        protected virtual SectionElement ConvertSectionElement(object obj)
        {
            if (obj != null)
            {

                SectionElement info = new SectionElement();
                info.NaviID = access.GetAttribute(obj, "sectionid");
                info.SyncID = access.GetAttribute(obj, "phraseid");

                string level = access.GetAttribute(obj, "level");
                if (!string.IsNullOrEmpty(level))
                {
                    info.Level = int.Parse(level);
                }

                info.Value = access.GetAttribute(obj, "caption");

                info.Comment = access.GetAttribute(obj, "comment");

                info.TextID = access.GetAttribute(obj, "textid");

                string textpath = access.GetAttribute(obj, "textpath");
                // The stored relative path is joined to the loaded project's root: root C:\proj
                // and "sub/a.txt" give C:\proj\sub/a.txt. This needs an open project. A stored
                // absolute path replaces the root entirely, as Path.Combine does with a rooted
                // second argument.
                info.TextPath = Path.Combine(project.ProjectPath, textpath);

                level = access.GetAttribute(obj, "verticalwrite");
                // Only an empty value or exactly "False" reads as false. Any other text, including
                // lowercase "false", reads as true. SetSectionElement writes bool.ToString output,
                // "True" or "False", so round trips keep the value.
                if (string.IsNullOrEmpty(level) || level.Equals("False"))
                {
                    info.VerticalWrite = false;
                }
                else
                {
                    info.VerticalWrite = true;
                }

                info.VoiceLength = access.GetAttribute(obj, "audiolength");

                return info;
            }
            return null;
        }

        /// <summary>
        /// 省略要素情報のコンバート
        /// </summary>
        /// <param name="obj">省略要素オブジェクト</param>
        /// <returns>省略要素情報</returns>
        protected virtual SkippableElement ConvertSkippableElement(object obj)
        {
            if (obj != null)
            {
                string val = access.GetAttribute(obj, "type");
                // An unknown or missing type name leaves ElementType.None, and the element is
                // still built.
                ElementType type = ElementType.None;
                switch (val)
                {
                    case "page-normal":
                        type = ElementType.PageNormal;
                        break;

                    case "page-front":
                        type = ElementType.PageFront;
                        break;

                    case "page-special":
                        type = ElementType.PageSpecial;
                        break;

                    case "annotation":
                        type = ElementType.Annotation;
                        break;

                    case "note":
                        type = ElementType.Note;
                        break;

                    case "noteref":
                        type = ElementType.Noteref;
                        break;

                    case "sidebar":
                        type = ElementType.Sidebar;
                        break;

                    case "prodnote":
                        type = ElementType.Prodnote;
                        break;

                    case "linenumber":
                        type = ElementType.LineNumber;
                        break;
                }

                SkippableElement info = new SkippableElement(type);
                info.NaviID = access.GetAttribute(obj, "phraseid");
                info.SyncID = access.GetAttribute(obj, "phraseid");
                info.Value = access.GetAttribute(obj, "value");
                info.SectionID = access.GetAttribute(obj, "sectionid");
                info.TextID = access.GetAttribute(obj, "textid");
                // autopage must be present and readable as a bool, or bool.Parse throws. Rows
                // written by AddSkippableElement always carry it.
                info.IsAutoPage = bool.Parse(access.GetAttribute(obj, "autopage"));
                return info;
            }
            return null;
        }

        /// <summary>
        /// 再生情報のコンバート
        /// </summary>
        /// <param name="obj">再生要素オブジェクト</param>
        /// <returns>再生情報</returns>
        protected virtual AudioElement ConvertAudioElement(object obj)
        {
            if (obj != null)
            {
                AudioElement info = new AudioElement();

                // NaviID taken from the row is replaced by callers that copy the containing
                // section's id.
                info.NaviID = access.GetAttribute(obj, "sectionid");

                info.SyncID = access.GetAttribute(obj, "phraseid");

                string path = access.GetAttribute(obj, "audiopath");
                if (!string.IsNullOrEmpty(path))
                {
                    info.AudioPath = Path.Combine(project.ProjectPath, Path.GetFileName(path));
                }

                path = access.GetAttribute(obj, "timeoffset");
                if (!string.IsNullOrEmpty(path))
                {
                    info.MillsBegin = long.Parse(path);
                }

                path = access.GetAttribute(obj, "length");
                if (!string.IsNullOrEmpty(path))
                {
                    // Length is kept, and MillsEnd is derived from it, so timeoffset 1200 and
                    // length 2300 give MillsEnd 3500. If length is missing, MillsEnd keeps its
                    // default even when timeoffset is set.
                    info.Length = long.Parse(path);
                    info.MillsEnd = info.MillsBegin + info.Length;
                }

                path = access.GetAttribute(obj, "synctype");
                if (!string.IsNullOrEmpty(path))
                {
                    info.SyncType = short.Parse(path);
                }

                path = access.GetAttribute(obj, "mark");
                if (!string.IsNullOrEmpty(path))
                {
                    info.Mark = bool.Parse(path);
                }

                path = access.GetAttribute(obj, "comment");
                if (!string.IsNullOrEmpty(path))
                {
                    info.Comment = path;
                }

                return info;
            }
            return null;
        }


        /// <summary>
        /// フレーズエレメント情報のコンバート
        /// </summary>
        /// <param name="obj">フレーズインターフェース情報</param>
        /// <returns>フレーズエレメント情報</returns>
        protected virtual BaseElement ConvertPhraseElement(object obj)
        {
            if (obj != null)
            {
                // Chooses the element class by the row's name: "audio" builds an AudioElement, and
                // any other name builds a TextElement. A null name returns null.
                string type = access.GetName(obj);
                if (type != null)
                {
                    if (type == "audio")
                    {
                        AudioElement audio = new AudioElement();

                        audio.NaviID = access.GetAttribute(obj, "sectionid");

                        audio.SyncID = access.GetAttribute(obj, "phraseid");

                        string path = access.GetAttribute(obj, "audiopath");
                        if (!string.IsNullOrEmpty(path))
                        {
                            audio.AudioPath = Path.Combine(project.ProjectPath, Path.GetFileName(path));
                        }

                        path = access.GetAttribute(obj, "timeoffset");
                        if (!string.IsNullOrEmpty(path))
                        {
                            audio.MillsBegin = long.Parse(path);
                        }

                        path = access.GetAttribute(obj, "length");
                        if (!string.IsNullOrEmpty(path))
                        {
                            // MillsEnd is computed from timeoffset and length, but Length itself
                            // is not set here, unlike ConvertAudioElement.
                            audio.MillsEnd = audio.MillsBegin + long.Parse(path);
                        }

                        path = access.GetAttribute(obj, "synctype");
                        if (!string.IsNullOrEmpty(path))
                        {
                            audio.SyncType = short.Parse(path);
                        }

                        path = access.GetAttribute(obj, "mark");
                        if (!string.IsNullOrEmpty(path))
                        {
                            audio.Mark = bool.Parse(path);
                        }

                        path = access.GetAttribute(obj, "comment");
                        if (!string.IsNullOrEmpty(path))
                        {
                            audio.Comment = path;
                        }

                        return audio;
                    }
                    else
                    {
                        TextElement info = new TextElement();

                        // The type attribute sets TextType: section, skippable, group and sentence
                        // map to Section, Skippable, Block and Text. Other values leave the
                        // default.
                        switch (access.GetAttribute(obj, "type"))
                        {
                            case "section":
                                info.TextType = ElementType.Section;
                                info.NaviID = access.GetAttribute(obj, "sectionid");
                                break;

                            case "skippable":
                                info.TextType = ElementType.Skippable;
                                info.NaviID = access.GetAttribute(obj, "phraseid");
                                info.SkipName = access.GetAttribute(obj, "skippabletype");
                                break;

                            case "group":
                                info.TextType = ElementType.Block;
                                info.NaviID = access.GetAttribute(obj, "phraseid");
                                break;

                            case "sentence":
                                info.TextType = ElementType.Text;
                                info.NaviID = string.Empty;
                                break;
                        }

                        info.NaviID = access.GetAttribute(obj, "sectionid");

                        info.SyncID = access.GetAttribute(obj, "phraseid");

                        info.TextID = access.GetAttribute(obj, "textid");

                        access.GetAttribute(obj, "comment");
                        info.Comment = access.GetAttribute(obj, "comment");


                        // ttstype must be present and numeric, because short.Parse is called
                        // without the emptiness check used for the other numbers.
                        info.TtsType = short.Parse(access.GetAttribute(obj, "ttstype"));

                        info.SapiVoice = access.GetAttribute(obj, "sapivoice");

                        type = access.GetAttribute(obj, "mark");
                        if (!string.IsNullOrEmpty(type))
                        {
                            info.Mark = bool.Parse(type);
                        }

                        type = access.GetAttribute(obj, "audiopath");
                        if (!string.IsNullOrEmpty(type))
                        {
                            // Voice is rebuilt from the file name alone, joined to the project
                            // root, the same way AudioPath is for audio rows.
                            info.Voice = Path.Combine(project.ProjectPath, Path.GetFileName(type));
                        }

                        type = access.GetAttribute(obj, "timeoffset");
                        if (!string.IsNullOrEmpty(type))
                        {
                            info.VoiceOffset = long.Parse(type);
                        }

                        type = access.GetAttribute(obj, "length");
                        if (!string.IsNullOrEmpty(type))
                        {
                            info.VoiceLength = long.Parse(type);
                        }

                        type = access.GetAttribute(obj, "synctype");
                        if (!string.IsNullOrEmpty(type))
                        {
                            info.SyncType = short.Parse(type);
                        }

                        return info;
                    }
                }
            }
            return null;
        }

        #endregion


        #region メソッドのオーバーライド

        /// <summary>
        /// DBAccessExクラスを作成して返す
        /// </summary>
        /// <returns></returns>
        protected virtual IDBAccessEx CreateDBAccessEx(string path)
        {
            // An override can supply a different store. GetSapiVoices and
            // RecoveryUnsupportSapiVoice work only when the returned object is a DBAccessEX.
            return new DBAccessEX(path);
        }

        /// <summary>
        /// Builds the six-row update for a text phrase. Url is reduced to its file name, and Mark
        /// and TtsType become strings. SetTextElement and SetTextElements both use it, so they
        /// write identical rows.
        /// </summary>
        private List<string[]> SetTextElementAttrs(TextElement element)
        {
            List<string[]> attrs = new List<string[]>();

            attrs.Add(new string[] { "comment", element.Comment });
            attrs.Add(new string[] { "mark", element.Mark.ToString() });
            attrs.Add(new string[] { "textpath", Path.GetFileName(element.Url) });
            attrs.Add(new string[] { "textid", element.TextID });
            attrs.Add(new string[] { "ttstype", element.TtsType.ToString() });
            attrs.Add(new string[] { "sapivoice", element.SapiVoice });

            return attrs;
        }

        /// <summary>
        /// Returns null for any type outside the nine skippable kinds, which SetSkippableElement
        /// and SetSkippableElements treat as refusal.
        /// </summary>
        private List<string[]> SetSkippableElementAttrs(SkippableElement element)
        {
            List<string[]> attrs = new List<string[]>();

            switch (element.Type)
            {
                case ElementType.PageNormal:
                    attrs.Add(new string[] { "type", "page-normal" });
                    break;

                case ElementType.PageFront:
                    attrs.Add(new string[] { "type", "page-front" });
                    break;

                case ElementType.PageSpecial:
                    attrs.Add(new string[] { "type", "page-special" });
                    break;

                case ElementType.Annotation:
                    attrs.Add(new string[] { "type", "annotation" });
                    break;

                case ElementType.LineNumber:
                    attrs.Add(new string[] { "type", "linenumber" });
                    break;

                case ElementType.Note:
                    attrs.Add(new string[] { "type", "note" });
                    break;

                case ElementType.Noteref:
                    attrs.Add(new string[] { "type", "noteref" });
                    break;

                case ElementType.Prodnote:
                    attrs.Add(new string[] { "type", "prodnote" });
                    break;

                case ElementType.Sidebar:
                    attrs.Add(new string[] { "type", "sidebar" });
                    break;

                default:
                    return null;
            }

            // For a page-normal element with IsAutoPage true and value "12", the rows are type
            // page-normal, autopage True and value 12, in that order.
            attrs.Add(new string[] { "autopage", element.IsAutoPage.ToString() });
            attrs.Add(new string[] { "value", element.Value });

            return attrs;
        }



        #endregion
    }
}
