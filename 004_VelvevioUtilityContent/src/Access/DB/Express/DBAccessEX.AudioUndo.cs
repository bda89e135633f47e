/*
 * Splits, soft-deletes and restores project content rows (phrases, audio, sections, files and
 * skippable parts) in a SQL Server Express database through LINQ to SQL, and converts SAPI-read
 * phrases back to untagged text. Every writing method follows one shape: take the write side of
 * the shared lock, open a TransactionScope and a fresh ProjectDataContext on databasePath, change
 * rows, SubmitChanges, then Complete; an exception caught inside returns false and leaves the
 * scope incomplete, so its work is rolled back. Removal and undo mostly flip enable flags rather
 * than deleting rows. Related rows share ids: an audio row's audioid, a skippable row's
 * skippableid and a file row's fileid equal the id of the phrase or section they belong to. When
 * audio is enabled or disabled, the flag change is submitted first and the owning section's
 * audiolength is then recomputed, and every query is limited to the current Project.projectid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvevio.Utility.Content.DB.SqlServer.Express;
using System.Transactions;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    /// <summary>
    /// Enhanced SQL Server Expressデータベースへアクセスするクラス.
    /// </summary>
    public partial class DBAccessEX : DBAccess , IDBAccessEx , IVelvevioAccess
    {
        // SQL SERVER Expressバージョンにのみ実装
        #region Audio

        /// <summary>
        /// 指定した時間の長さに音声データを分割する。
        /// </summary>
        /// <param name="id">対象コンテンツのID.</param>
        /// <param name="length">一つ目の要素の長さ.</param>
        /// <return>分割が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool DivideAudioPhraseElement( string id , long length)
        {
            // The write lock covers the whole call, database round trips included, and the finally
            // below releases it, so an early return or an escaping exception still frees it.
            this.rwlock.EnterWriteLock();
            try
            {
                // Nothing is made permanent unless Complete is reached. Every false return leaves
                // the scope incomplete, so disposing it rolls back what was submitted inside it.
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    // A new context per call, so no tracked entities carry over from one method to
                    // the next.
                    using (ProjectDataContext dbAccess = new ProjectDataContext(this.databasePath))
                    {
                        try
                        {
                            // 分割元の要素を取得
                            t_phrase elm1 = this.GetPhraseElementByPhraseID( dbAccess , long.Parse( id ) );
                            // The split point must lie within the clip. A length equal to the
                            // clip's length is accepted and leaves the new piece with length 0. A
                            // non-numeric id throws inside the try and comes back as false.
                            if (elm1 == null || elm1.t_audio.length < length)
                            {
                                return false;
                            }

                            // 同じ親要素をもつフレーズをひとつ挿入する
                            // 挿入箇所は指定したidの次(phraseorderをそろえているので特にここは変えない)
                            // 挿入のときにphraseesに作られる要素は、コメントだけ要素1と同じになるが音声・読み上げ方法は違う
                            t_phrase elm2 = this.InsertPhrase( dbAccess , elm1.phraseid , true);

                            // 音声要素を作る
                            t_audio newAddElmentAudio = new t_audio();
                            {
                                newAddElmentAudio.projectid = Project.projectid;
                                // The new audio row takes the new phrase's id as its audioid,
                                // which is how audio rows are tied to phrases here.
                                newAddElmentAudio.audioid = elm2.phraseid;
                                newAddElmentAudio.name = elm1.t_audio.name;
                                // Worked example: a clip with offset 1000 and length 5000 split at
                                // length 2000 gives a new row with offset 3000 and length 3000,
                                // and the original is cut to length 2000 below. Both rows keep the
                                // same name, so they cover consecutive parts of one source.
                                newAddElmentAudio.offset = elm1.t_audio.offset + length;
                                // The two lengths add up to the original length. This method does
                                // not touch the section's audiolength.
                                newAddElmentAudio.length = elm1.t_audio.length - length;
                                newAddElmentAudio.enable = true;
                                // The new audio row carries the same timestamp as the phrase
                                // created for it.
                                newAddElmentAudio.lastupdate = elm2.lastupdate;
                            }
                            // 挿入
                            dbAccess.t_audio.InsertOnSubmit(newAddElmentAudio);
                            // 文レベルの要素から音声情報への参照を生み出してあげる
                            elm2.t_audio = newAddElmentAudio;

                            // 元のほうの要素の音声の長さは削る
                            elm1.t_audio.length = length;

                            // データベースに書き込んでコミット
                            dbAccess.SubmitChanges();
                            // The new phrase, the new audio row and the shortened original are
                            // committed together.
                            transactionScope.Complete();

                            return true;
                        }
                        catch (System.Exception)
                        {
                            // Any failure, including a parse error or a missing related row, ends
                            // here. The incomplete scope discards whatever this call wrote.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// 音声を削除する。
        /// </summary>
        /// <param name="id">対象コンテンツのID.</param>
        /// <return>削除が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool RemoveAudioPhraseElement( string id )
        {
            // Same locking, transaction and context pattern as the split above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext(this.databasePath))
                    {
                        try
                        {
                            // 対象の音声を取得し、フラグを更新
                            t_audio phrase = this.GetAudioPhraseElementByPhraseID( dbAccess , long.Parse( id ) );
                            // A phrase with no audio row counts as already removed, so true is
                            // returned without any write.
                            if (phrase == null)
                            {
                                return true;
                            }
                            // Soft delete: the row stays and only its enable flag is cleared.
                            phrase.enable = false;

                            // データベースに書き込んでコミット
                            dbAccess.SubmitChanges();

                            // 要素の属しているセクション情報を更新
                            t_section section = this.GetSectionElementByPhraseID( dbAccess , phrase.audioid );
                            // The audio id doubles as the phrase id for the section lookup. The
                            // flag was submitted first, so a recount that queries the database
                            // inside the same transaction sees the row as disabled.
                            section.audiolength = this.GetAudioPhraseElementsTotalLengthBySectionID( dbAccess , section.sectionid );
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();

                            return true;
                        }
                        catch (System.Exception)
                        {
                            // A null section from the lookup would throw on the dereference above
                            // and also end here as false.
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// 複数の音声を削除する。
        /// 指定したidを持つオブジェクトのenableフラグがfalseになる。
        /// </summary>
        /// <param name="ids">削除する音声要素のIDの配列.</param>
        /// <return>削除が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool RemoveAudioPhraseElements( string[] ids )
        {
            // Same locking, transaction and context pattern as the single-element removal above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        try
                        {
                            // Raw SQL fetches all targets in one query. Only enabled rows of the
                            // current project come back, so ids that are already disabled or
                            // belong to another project are ignored.
                            System.Text.StringBuilder query = new System.Text.StringBuilder();
                            query.Append( "SELECT * " );
                            query.Append( "FROM ProjectDatabase2.dbo.t_audio " );
                            query.Append( "WHERE projectid = {0} AND enable = 1 AND audioid IN ({1});" );
                            // Each id passes through long.Parse before being joined, so
                            // {"12","15"} becomes "12,15". An empty array produces "IN ()", which
                            // SQL Server rejects, and the catch returns false.
                            string audioIds = string.Join( "," , ids.Select( el => long.Parse( el ) ) );
                            // string.Format fills both placeholders before the call, so
                            // ExecuteQuery receives finished text with no parameters. Because
                            // t_audio is a mapped entity, the returned rows are tracked, and the
                            // flag changes below are written by SubmitChanges.
                            t_audio[] audios = dbAccess.ExecuteQuery<t_audio>( string.Format( query.ToString() , Project.projectid , audioIds ) ).ToArray();

                            if (audios.Length == 0)
                            {
                                // 何もしなくとも目的の状態なので成功とする
                                return true;
                            }

                            for (int i = 0; i < audios.Length; i++)
                            {
                                // Each fetched row is soft-deleted by clearing its flag.
                                audios[i].enable = false;
                            }

                            // データベースに書き込んでコミット
                            dbAccess.SubmitChanges();

                            // 要素の属しているセクション情報を更新
                            t_section section = this.GetSectionElementByPhraseID( dbAccess , audios[0].audioid );
                            // Only the section of the first returned row is recounted, so the ids
                            // are expected to belong to a single section.
                            section.audiolength = this.GetAudioPhraseElementsTotalLengthBySectionID( dbAccess , section.sectionid );
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();
                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }

                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }


        #endregion Method

        #region ConvertTextToSpeechSapi

        /// <summary>
        /// コンテンツで利用されているSAPIの音声一覧を返却する。
        /// </summary>
        /// <return>SAPI音声の配列.</return>
        public virtual string[] GetSapiVoices()
        {
            // This method only reads, so it takes the read side of the shared lock and opens no
            // transaction.
            this.rwlock.EnterReadLock();
            try
            {
                using (ProjectDataContext dbAccess = new ProjectDataContext(this.databasePath))
                {
                    try
                    {
                        // For SAPI phrases the comment holds text, the TypeSapiVoiceSplit
                        // separator, then the voice name. The query keeps what follows the first
                        // separator and drops duplicates, so "Hello" + separator + "VoiceA"
                        // contributes "VoiceA" once, however many phrases use it. LINQ to SQL
                        // translates the substring work into SQL.
                        return dbAccess.t_phrase
                                        .Where( el =>
                                                 el.projectid == this.Project.projectid  &&
                                                 el.enable == true  &&
                                                 el.tts == (int)TtsType.SAPI
                                        )
                                        .Select( el => el.comment.Substring( el.comment.IndexOf( TypeSapiVoiceSplit ) + TypeSapiVoiceSplit.Length ) )
                                        .Distinct()
                                        .ToArray();
                    }
                    catch (NullReferenceException)
                    {
                        // Only a NullReferenceException is mapped to null. Other exceptions reach
                        // the caller, and the finally still releases the lock.
                        return null;
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }


        /// <summary>
        /// 指定したSAPIを利用するように読み上げ方法を復元する。
        /// </summary>
        /// <return>処理の成否.</return>
        public virtual bool RecoveryUnsupportSapiVoice( string[] voices )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        try
                        {
                            // The section, file, skippable and audio rows are loaded in the same
                            // query as each phrase. The options are set before the first query, as
                            // a DataContext requires.
                            System.Data.Linq.DataLoadOptions loadOptions = new System.Data.Linq.DataLoadOptions();
                            loadOptions.LoadWith<t_phrase>( phrase => phrase.t_section );
                            loadOptions.LoadWith<t_phrase>( phrase => phrase.t_file );
                            loadOptions.LoadWith<t_phrase>( phrase => phrase.t_skippable );
                            loadOptions.LoadWith<t_phrase>( phrase => phrase.t_audio );
                            dbAccess.LoadOptions = loadOptions;

                            // Selects the project's enabled SAPI phrases whose voice name, cut
                            // after the separator as in GetSapiVoices, is one of the given voices,
                            // ordered by phraseorder.
                            t_phrase[] data = dbAccess.t_phrase
                                                      .Where( el =>
                                                                 el.projectid == this.Project.projectid &&
                                                                 el.enable == true &&
                                                                 el.tts.Value == (int)TtsType.SAPI &&
                                                                 voices.Contains<string>( el.comment.Substring( el.comment.IndexOf( TypeSapiVoiceSplit ) + TypeSapiVoiceSplit.Length ) )
                                                            )
                                                      .OrderBy( el => el.phraseorder )
                                                      .ToArray();

                            foreach (var elm in data)
                            {
                                // comment保存フォーマット： "（読み上げ文字列のサブストリング）音声データ名"
                                string[] commentSplitted = elm.comment.Split( new string[] { TypeSapiVoiceSplit } , StringSplitOptions.None );
                                // A comment that does not split into exactly two parts, for
                                // example one with no separator or with two, is left unchanged.
                                if (commentSplitted.Length == 2)
                                {
                                    // 音声データ名からコメント&読み上げ文字列を復元、同時に読み上げ設定も更新
                                    elm.comment = $"({commentSplitted[1]}){commentSplitted[0]}";
                                    elm.mark = true;
                                    // Setting tts to NONE means the phrase no longer matches the
                                    // SAPI filter, either here or in GetSapiVoices.
                                    elm.tts = (int)TtsType.NONE;
                                }
                            }
                            // All rewritten phrases are committed together. When nothing matched,
                            // the call still commits and returns true.
                            dbAccess.SubmitChanges();
                            transactionScope.Complete();

                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }


        #endregion


        #region Undo

        /// <summary>
        /// Blockへの設定を取り消した要素の種類をBlockに設定し直す。
        /// Sectionや読み飛ばし設定のものには利用できない。
        /// </summary>
        /// <param name="id">対象コンテンツのID.</param>
        /// <return>設定が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoSetBlockElement( string id )
        {
            // Same write lock and transaction pattern, but the lookup and type checks sit outside
            // the inner try.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        // 対象の要素を取得
                        // 無効な要素も含めて対象の要素を取得
                        t_phrase phrase = this.GetPhraseElementByPhraseIdExceptEnableFlag( dbAccess , long.Parse( id ) );

                        // Section、読み飛ばし設定されている要素には利用できない
                        if (phrase.type.Equals( TypeSection ) || phrase.type.Equals( TypeAudio ) || phrase.type.Equals( TypeSkippable ))
                        {
                            // Section, audio and skippable phrases are refused. Because the lookup
                            // is outside the try, a non-numeric id throws a FormatException to the
                            // caller instead of returning false. The finally still releases the
                            // lock.
                            return false;
                        }

                        // もともとBlockでなければ更新して再登録
                        if (! phrase.type.Equals( TypeBlock ))
                        {
                            try
                            {
                                // Only a type other than Block is rewritten. A phrase that is
                                // already Block skips this branch.
                                phrase.type = TypeBlock;
                                phrase.lastupdate = DateTime.Now;

                                dbAccess.SubmitChanges();
                                transactionScope.Complete();
                            }
                            catch (System.Exception)
                            {
                                return false;
                            }
                        }
                    }
                }
                // Reached both after an update and when the phrase was already Block. In the
                // second case the scope is disposed without Complete, which discards nothing
                // because nothing changed.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// Blockへの設定を取り消し要素をsentenceに設定する。
        /// Sectionにはつかえない。
        /// </summary>
        /// <param name="id">対象コンテンツのID.</param>
        /// <return>成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoRemoveBlockElement( string id )
        {
            // Same write lock and transaction pattern as UndoSetBlockElement.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        // 対象の要素を取得
                        // 読み飛ばしの抱合が有効なフラグを持っているわけでもないので
                        // 無効な要素もすべて取得
                        t_phrase phrase = this.GetPhraseElementByPhraseIdExceptEnableFlag( dbAccess , long.Parse( id ) );

                        // もともとBlockであれば再登録
                        if (phrase.type.Equals( TypeBlock ))
                        {
                            try
                            {
                                // Only a Block phrase is turned back into a sentence; any other
                                // type, Section included, returns false below. As in
                                // UndoSetBlockElement, the lookup is outside the try, so a parse
                                // error reaches the caller.
                                phrase.type = TypeSentence;
                                phrase.lastupdate = DateTime.Now;

                                dbAccess.SubmitChanges();
                                transactionScope.Complete();

                                return true;
                            }
                            catch (System.Exception)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 削除したテキスト情報(文、読み飛ばし部分)を元に戻す。
        /// フラグの操作のみを行う。
        /// </summary>
        /// <param name="ids">対象コンテンツのIDの配列.</param>
        /// <return>復元に成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoRemoveTextPhraseElements( string[] ids )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        try
                        {
                            // Parsed and comma-joined, so {"5","9"} gives "5,9". An empty array
                            // yields "IN ()", the batch fails, and the catch returns false.
                            string phraseIds = string.Join( "," , ids.Select( el => long.Parse( el ) ) );

                            // 要素の有効無効を表すフラグの操作のみを行う
                            System.Text.StringBuilder query = new System.Text.StringBuilder();
                            // フレーズ要素のフラグを書き換える
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_phrase " );
                            query.Append( "SET enable = 1 " );
                            query.Append( "WHERE projectid = {0} AND phraseid IN ({1});" );
                            // 読み飛ばし部分のフラグを書き換える
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_skippable " );
                            query.Append( "SET enable = 1 " );
                            query.Append( "WHERE projectid = {0} AND skippableid IN (" );
                            // Skippable rows share their phrase's id. The subquery turns the given
                            // phrase ids into skippableids, keeping only phrases whose type is
                            // 'skippable'.
                            query.Append( "SELECT phraseid FROM ProjectDatabase2.dbo.t_phrase WHERE projectid = {0} AND type = 'skippable' AND phraseid IN ({1})" );
                            query.Append( ");" );

                            // Both statements run as one batch with their placeholders already
                            // filled by string.Format. Only enable flags change; lastupdate keeps
                            // its old value, unlike in the single-element undo below.
                            dbAccess.ExecuteCommand( string.Format( query.ToString() , Project.projectid , phraseIds ) );
                            // No entity was modified on this context, so this submit has no
                            // tracked changes to write.
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();

                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 削除した対象のテキスト情報を元に戻す。
        /// 読み飛ばし要素の場合は、読み飛ばし部分も元に戻す。
        /// </summary>
        /// <param name="id">対象コンテンツのID.</param>
        /// <return>復元に成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoRemoveTextPhraseElement( string id )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        // The skippable row has to arrive with the phrase because it is changed
                        // below. The options are set before the first query.
                        System.Data.Linq.DataLoadOptions loadOptions = new System.Data.Linq.DataLoadOptions();
                        loadOptions.LoadWith<t_phrase>( phrase => phrase.t_skippable );
                        loadOptions.LoadWith<t_phrase>( phrase => phrase.t_audio );
                        dbAccess.LoadOptions = loadOptions;

                        try
                        {
                            // 要素を取得
                            t_phrase phrase = this.GetPhraseElementByPhraseIdExceptEnableFlag( dbAccess , long.Parse( id ) );

                            // 有効フラグをtrueに
                            phrase.enable = true;
                            // The phrase's enable flag and lastupdate are set regardless of their
                            // current values.
                            phrase.lastupdate = DateTime.Now;

                            // 読み飛ばし要素だったら、読み飛ばしの方も
                            if (phrase.type == TypeSkippable)
                            {
                                // Only skippable phrases touch their skippable row, which is given
                                // the phrase's timestamp.
                                phrase.t_skippable.enable = true;
                                phrase.t_skippable.lastupdate = phrase.lastupdate;
                            }

                            dbAccess.SubmitChanges();

                            transactionScope.Complete();

                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 読み飛ばし設定要素を削除した場合、元に戻す。
        /// </summary>
        /// <param name="id">対象の読み飛ばし要素のID.</param>
        /// <return>操作が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoRemoveSkippableElement( string id )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        System.Data.Linq.DataLoadOptions loadOptions = new System.Data.Linq.DataLoadOptions();
                        loadOptions.LoadWith<t_phrase>( phrase => phrase.t_skippable );
                        dbAccess.LoadOptions = loadOptions;

                        try
                        {
                            // 要素を取得
                            t_phrase phrase = this.GetPhraseElementByPhraseIdExceptEnableFlag( dbAccess , long.Parse( id ) );

                            // 有効フラグとか書き換え
                            phrase.type = TypeSkippable;
                            // Turns the phrase back into a skippable one. The phrase's own enable
                            // flag is not changed here, unlike in UndoRemoveTextPhraseElement.
                            phrase.lastupdate = DateTime.Now;
                            // If the phrase has no skippable row, this dereference throws and the
                            // catch returns false.
                            phrase.t_skippable.enable = true;
                            phrase.t_skippable.lastupdate = phrase.lastupdate;

                            dbAccess.SubmitChanges();

                            transactionScope.Complete();
                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 音声要素を削除した場合、もとに戻す。
        /// </summary>
        /// <param name="ids">音声要素のIDが最低一つ以上格納された配列.</param>
        /// <return>処理の成否.</return>
        public virtual bool UndoRemoveAudioElements( string[] ids )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        try
                        {
                            // Parsed and joined as in RemoveAudioPhraseElements. The ids[0] lookup
                            // below relies on at least one id, and an empty array already fails at
                            // "IN ()".
                            string audioIds = string.Join( "," , ids.Select( el => long.Parse( el ) ) );
                            // 要素の有効無効を表すフラグの操作のみを行う
                            System.Text.StringBuilder query = new System.Text.StringBuilder();
                            // 音声要素のフラグを書き換える
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_audio " );
                            query.Append( "SET enable = 1 " );
                            query.Append( "WHERE projectid = {0} AND audioid IN ({1});" );

                            // Only t_audio.enable changes, then the section audiolength is
                            // recomputed. Phrase rows and lastupdate are left as they are.
                            dbAccess.ExecuteCommand( string.Format( query.ToString() , Project.projectid , audioIds ) );
                            // No entity was modified before this point, so this submit only
                            // finishes the step. The recount below runs after the raw update.
                            dbAccess.SubmitChanges();

                            // 要素の属しているセクション情報を更新
                            t_section section = this.GetSectionElementByPhraseID( dbAccess , long.Parse( ids[0] ) );
                            // The section comes from the first id only, so all ids are expected to
                            // sit in one section.
                            section.audiolength = this.GetAudioPhraseElementsTotalLengthBySectionID( dbAccess , section.sectionid );
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();

                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 音声要素を削除した場合、もとに戻す。
        /// </summary>
        /// <param name="id">音声要素のID.</param>
        /// <return>処理の成否.</return>
        public virtual bool UndoRemoveAudioElement( string id )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        System.Data.Linq.DataLoadOptions loadOptions = new System.Data.Linq.DataLoadOptions();
                        // The audio row is needed below, so it is loaded with the phrase.
                        loadOptions.LoadWith<t_phrase>( phrase => phrase.t_audio );
                        dbAccess.LoadOptions = loadOptions;
                        try
                        {
                            // 要素を取得
                            t_phrase phrase = this.GetPhraseElementByPhraseIdExceptEnableFlag( dbAccess , long.Parse( id ) );

                            // 有効フラグとか書き換え
                            phrase.enable = true;
                            phrase.lastupdate = DateTime.Now;
                            // The phrase and its audio row are both enabled and stamped with the
                            // same time.
                            phrase.t_audio.enable = true;
                            phrase.t_audio.lastupdate = phrase.lastupdate;

                            dbAccess.SubmitChanges();

                            // Recounted after the submit, keyed by the audio id, as in
                            // RemoveAudioPhraseElement.
                            t_section section = this.GetSectionElementByPhraseID( dbAccess , phrase.t_audio.audioid );
                            section.audiolength = this.GetAudioPhraseElementsTotalLengthBySectionID( dbAccess , section.sectionid );
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();
                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 文sectionのjoinを取り消し。つまり、対象の要素をSectionに戻していくこと
        /// </summary>
        /// <param name="ids">対象コンテンツのIDの配列.</param>
        /// <return>取消が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoJoinSectionElement( string[] ids )
        {
            // Undoing a join needs the surviving section and at least one section merged into it,
            // so fewer than two ids return false before the lock is taken.
            if (ids.Length < 2)
            {
                return false;
            }
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        System.Data.Linq.DataLoadOptions loadOptions = new System.Data.Linq.DataLoadOptions();
                        // The section and file rows are changed for every phrase below, so they
                        // are loaded with it.
                        loadOptions.LoadWith<t_phrase>( phrase => phrase.t_section );
                        loadOptions.LoadWith<t_phrase>( phrase => phrase.t_file );
                        dbAccess.LoadOptions = loadOptions;

                        try
                        {
                            // 対象の要素をすべてSectionへと無加工で戻す
                            t_section survivor = null;
                            foreach (string id in ids)
                            {
                                // This loop uses GetPhraseElementByPhraseID, as the split does,
                                // not the ExceptEnableFlag variant used by the other undo methods.
                                t_phrase phrase = this.GetPhraseElementByPhraseID( dbAccess , long.Parse( id ) );

                                // The join added each section's audio length to the first one;
                                // the first one gives them back here.
                                if (survivor == null)
                                {
                                    survivor = phrase.t_section;
                                }
                                else
                                {
                                    // Worked example: after sections of 5000, 3000 and 1000 were
                                    // joined, the first holds 9000. With ids in that order the
                                    // loop subtracts 3000 and 1000 and leaves 5000, so the first
                                    // id must be the section that survived the join.
                                    survivor.audiolength -= phrase.t_section.audiolength;
                                }

                                // Every listed phrase, the first included, is set back to Section,
                                // and its section and file rows are enabled with that phrase's
                                // timestamp.
                                phrase.type = TypeSection;
                                phrase.lastupdate = DateTime.Now;
                                phrase.t_section.enable = true;
                                phrase.t_section.lastupdate = phrase.lastupdate;
                                phrase.t_file.enable = true;
                                phrase.t_file.lastupdate = phrase.lastupdate;

                            }

                            // One submit writes all phrases, sections and files together with the
                            // survivor's reduced length.
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();
                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 文NかつSectionである要素を削除した場合、削除を取り消す。
        /// </summary>
        /// <param name="ids">文NかつSectionに該当するidの配列.</param>
        /// <return>操作が成功した場合はtrue,失敗した場合はfalse.</return>
        public virtual bool UndoRemoveSectionElements( string[] ids )
        {
            // Same write lock and transaction pattern as the audio methods above.
            this.rwlock.EnterWriteLock();
            try
            {
                using (TransactionScope transactionScope = new TransactionScope())
                {
                    using (ProjectDataContext dbAccess = new ProjectDataContext( this.databasePath ))
                    {
                        System.Data.Linq.DataLoadOptions loadOptions = new System.Data.Linq.DataLoadOptions();
                        loadOptions.LoadWith<t_section>( section => section.t_phrase );
                        dbAccess.LoadOptions = loadOptions;

                        try
                        {

                            // 削除順に整列
                            t_section[] sections = dbAccess.t_section
                                                            .Where( el =>
                                                                     el.projectid == this.Project.projectid &&
                                                                     el.t_phrase.type.Equals( TypeSection ) == true )
                                                            .OrderBy( el => el.t_phrase.phraseorder )
                                                            .ToArray();

                            // The section list has no enable filter, so sections flagged disabled
                            // are still listed and can be found by id. Ordered by phraseorder,
                            // each section spans the phrases up to the next one. rangeList
                            // collects one [start, end] pair per id, in the order of ids.
                            List<long[]> rangeList = new List<long[]>();

                            // 取り消し対象のデータ確定
                            foreach (string id in ids)
                            {
                                // 削除完了したときは要素数が一つ少ないので、毎回もとめる
                                int index = 0;
                                long sectionID = long.Parse( id );

                                // Linear search. If no section matches, index ends equal to
                                // sections.Length.
                                for (index = 0; index < sections.Length; index++)
                                {
                                    if (sections[index].sectionid == sectionID)
                                    {
                                        break;
                                    }
                                }

                                // 対象のインデックスが要素数以上だったら失敗とする
                                if (sections.Length <= index)
                                {
                                    // An unknown id stops the call before any SQL runs, so nothing
                                    // has changed and false is returned.
                                    return false;
                                }

                                // 対象の要素、範囲情報を決定
                                long[] range = new long[2];// 中身は、順に範囲の開始位置と終了位置
                                range[0] = sections[index].t_phrase.phraseorder;
                                // Worked example: sections whose phrases sit at phraseorder 10, 25
                                // and 40 give [25, 39] for the middle one and [40, 0] for the
                                // last, where 0 means no upper bound.
                                range[1] = (index < sections.Length - 1 ? sections[index + 1].t_phrase.phraseorder - 1 : 0);// 終端チェック

                                rangeList.Add( range );
                            }

                            System.Text.StringBuilder query = new System.Text.StringBuilder();

                            // sectionの要素の無効フラグを書き換え
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_section " );
                            query.Append( "SET enable = 1 " );
                            query.Append( "WHERE projectid = {0} AND (" );
                            for (int i = 0; i < ids.Length; i++)
                            {
                                if (0 < i)
                                {
                                    query.Append( " OR" );
                                }
                                // One "sectionid = …" term per id, joined by OR. Each id already
                                // went through long.Parse in the loop above.
                                query.Append( " sectionid = " + ids[i] );
                            }
                            query.Append( ");" );
                            // 対応するファイルを操作
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_file " );
                            query.Append( "SET enable = 1 " );
                            query.Append( "WHERE projectid = {0} AND (" );
                            for (int i = 0; i < ids.Length; i++)
                            {
                                if (0 < i)
                                {
                                    query.Append( " OR" );
                                }
                                // File rows are matched with the same ids, since a file row shares
                                // its section's id.
                                query.Append(" fileid = " + ids[i]);
                            }
                            query.Append( ");" );

                            // それらに属している読み飛ばし要素を有効にする
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_skippable " );
                            query.Append( "SET enable = 1 " );
                            query.Append( "WHERE projectid = {0} AND skippableid in ( " );
                            query.Append( "SELECT phraseid from ProjectDatabase2.dbo.t_phrase WHERE " );
                            // One bracketed condition per range, joined by OR, selects the
                            // skippable phrases in that range. Their phraseids are the
                            // skippableids to enable.
                            for (int i = 0; i < rangeList.Count; i++)
                            {
                                long start = rangeList.ElementAt<long[]>( i )[0];
                                long end = rangeList.ElementAt<long[]>( i )[1];
                                if (0 < i)
                                {
                                    query.Append( "OR " );
                                }
                                // An end of 0 or less means the range runs to the end of the project.
                                if (end <= 0)
                                {
                                    query.Append( "( projectid = {0} AND " ).Append( start ).Append( " <= phraseorder AND type = 'skippable' ) " );
                                }
                                else
                                {
                                    // start and end are appended as numeric literals, while
                                    // projectid stays as the {0} placeholder.
                                    query.Append( "( projectid = {0} AND " ).Append( start ).Append( " <= phraseorder AND phraseorder <= " ).Append( end ).Append( " AND type = 'skippable' ) " );
                                }
                            }
                            query.Append( ");" );
                            // Select文すべてをまたいで同じ変数に値を詰めることがおそらくできないので UPDATEだけ、行を分離した
                            query.Append( "UPDATE ProjectDatabase2.dbo.t_phrase " );
                            query.Append( "SET enable = 1 " );
                            // ここから、phraseの有効無効フラグを操作する文
                            for (int i = 0; i < rangeList.Count; i++)
                            {
                                long start = rangeList.ElementAt<long[]>( i )[0];
                                long end = rangeList.ElementAt<long[]>( i )[1];
                                if (i <= 0)
                                {
                                    query.Append( "WHERE " );
                                }
                                else
                                {
                                    query.Append( "OR " );
                                }
                                if (end <= 0)
                                {
                                    query.Append( "( projectid = {0} AND " ).Append( start ).Append( " <= phraseorder )" );
                                }
                                else
                                {
                                    query.Append( "( projectid = {0} AND " ).Append( start ).Append( " <= phraseorder AND phraseorder <= " ).Append( end ).Append( " )" );
                                }
                            }
                            query.Append( ";" );


                            // データベースに書き込んでコミット
                            dbAccess.ExecuteCommand( query.ToString() , this.Project.projectid );
                            // Only raw commands ran on this context, so there are no tracked
                            // changes to write here.
                            dbAccess.SubmitChanges();

                            transactionScope.Complete();
                            return true;
                        }
                        catch (System.Exception)
                        {
                            return false;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion Method
    }

}
