/*
 * Builds and edits phrase rows of the current project through a LINQ to SQL ProjectDataContext.
 * The two attribute setters map name/value pairs onto t_phrase and t_audio columns, parsing
 * numeric and boolean text and stamping lastupdate. The insert and add helpers first choose an
 * order slot. ShiftPhraseOrder opens a gap in phraseorder with an SQL UPDATE that runs
 * immediately, while the new rows are only queued with InsertOnSubmit, so the caller must call
 * SubmitChanges on the same context for them to be written. SetSkipAttribute turns an existing
 * phrase into a skippable one, and GetPhraseElementByPhraseIdExceptEnableFlag looks a phrase up
 * without filtering on enable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvevio.Utility.Content.DB.SqlServer.Express;

namespace Velvevio.Utility.Content.Access.DB.Express
{
    public partial class DBAccessEX : DBAccess, IDBAccessEx, IVelvevioAccess
    {
        /// <summary>
        /// Names not in the switch still refresh lastupdate. Comment and SAPI voice are both stored
        /// in the comment column, each through its own Replace helper that receives the current
        /// comment. bool.Parse and short.Parse throw FormatException on text they cannot read.
        /// </summary>
        protected virtual void SetTextPhraseAttribute(t_phrase text, string name, string value)
        {
            switch (name)
            {
                case AttrComment:
                    text.comment = ReplaceComment(text.comment, value);
                    break;
                case AttrSapiVoice:
                    text.comment = ReplaceSapiVoice(text.comment, value);
                    break;
                case AttrMark:
                    text.mark = bool.Parse(value);
                    break;
                case AttrTextid:
                    text.textid = value;
                    break;
                case AttrTtsType:
                    text.tts = short.Parse(value);
                    break;
            }
            text.lastupdate = DateTime.Now;
        }

        /// <summary>
        /// Audio-specific names set t_audio columns. Mark and comment belong to the phrase row
        /// linked through audio.t_phrase, so they are forwarded to SetTextPhraseAttribute, which
        /// also refreshes that phrase's lastupdate. Offset and length are parsed as long, synctype
        /// as short.
        /// </summary>
        protected virtual void SetAudioPhraseAttribute(t_audio audio, string name, string value)
        {
            switch (name)
            {
                case AttrAudiopath:
                    audio.name = value;
                    break;
                case AttrTimeoffset:
                    audio.offset = long.Parse(value);
                    break;
                case AttrLength:
                    audio.length = long.Parse(value);
                    break;
                case AttrSyncType:
                    audio.synctype = short.Parse(value);
                    break;
                case AttrMark:
                case AttrComment:
                    // text phrase element
                    SetTextPhraseAttribute(audio.t_phrase, name, value);
                    break;
            }
            audio.lastupdate = DateTime.Now;
        }

        /*
         * セクション要素、ページ要素の挿入又は追加を見据え、
         * 指定されたIDの要素より大きいIDを持っている文の
         * ID移動（= ID加算）を実施する。
         */
        protected long ShiftPhraseOrder(ProjectDataContext database, long id, int shift)
        {
            // The order is read before any update, so the returned value is the slot the reference
            // phrase held. Example: a reference at order 5 with shift 3 moves rows 5, 6, 7 and
            // later to 8, 9, 10 and later, then returns 5, leaving orders 5 to 7 free for the
            // caller's new rows.
            long order = GetPhraseOrder(database, id);
            if (0 < id)
            {   // 行挿入の場合
                StringBuilder command = new StringBuilder();
                command.Append("UPDATE ProjectDatabase2.dbo.t_phrase ");
                command.Append("SET phraseorder = phraseorder + {2} ");
                command.Append("WHERE projectid = {0} AND {1} <= phraseorder;");
                // ExecuteCommand sends {0}, {1} and {2} as query parameters and runs the UPDATE at
                // once, outside the change tracker, without waiting for SubmitChanges.
                database.ExecuteCommand(command.ToString(), Project.projectid, order, shift);
                return order;
            }
            else
            {   // 行追加の場合
                // No rows move; the caller gets one past the order GetPhraseOrder reports for this
                // id.
                return order + 1;
            }
        }

        protected t_phrase InsertPhrase(ProjectDataContext database, long id, bool next)
        {
            // GetPhraseID resolves the reference phrase from id and the next flag. The new row
            // takes the order that phrase held, after the shift has pushed that phrase and
            // everything behind it back by one.
            long phraseid = GetPhraseID(database, id, next, next ? 1 : 0);
            long order = ShiftPhraseOrder(database, phraseid, 1);

            var newline = new t_phrase();
            newline.projectid = Project.projectid;
            newline.phraseid = GetMaxPhraseID();
            newline.type = TypeSentence;
            newline.tts = 0;
            newline.phraseorder = order;
            newline.enable = true;
            newline.lastupdate = DateTime.Now;

            // This insert is only queued, but the shift above is already in the database, so the
            // caller must submit this context or the gap stays empty.
            database.t_phrase.InsertOnSubmit(newline);
            return newline;
        }

        protected t_phrase[] InsertPhrases(ProjectDataContext database, long id, bool next, int count)
        {
            long phraseid = GetPhraseID(database, id, next, next ? 1 : 0);
            // A single shift by count frees orders order through order + count - 1. With count 0
            // nothing moves and an empty array is returned.
            long order = ShiftPhraseOrder(database, phraseid, count);

            // Prepare
            var list = new List<t_phrase>();
            for (int i = 0; i < count; i++)
            {
                var newline = new t_phrase();
                newline.projectid = Project.projectid;
                newline.phraseid = GetMaxPhraseID();
                newline.type = TypeSentence;
                newline.tts = 0;
                // Orders are consecutive: with order 5 and count 3 the rows get 5, 6 and 7.
                newline.phraseorder = order + i;
                newline.enable = true;
                newline.lastupdate = DateTime.Now;
                newline.t_audio = null;
                list.Add(newline);
            }

            // Insert
            database.t_phrase.InsertAllOnSubmit(list);
            return list.ToArray();
        }

        protected t_phrase AddPhrase(ProjectDataContext database, string secid)
        {
            // long.Parse throws on a non-numeric secid.
            long id = long.Parse(secid);
            var sections = this.GetSectionElementsInProject(database);
            t_section next = null;
            // セクションの前後セクション情報の取得
            for (int i = 0; i < sections.Length; ++i)
            {
                // Finds the section that follows secid. If secid is the last section or is not
                // found, next stays null, and the phrase gets one past the order GetPhraseOrder
                // reports for id 0, the same value AddPhrase(database) uses.
                if (sections[i].sectionid == id && i + 1 < sections.Length)
                {
                    next = sections[i + 1];
                    break;
                }
            }

            long order;
            if (next == null)
            {
                order = GetPhraseOrder(database, 0);
                var newline = new t_phrase();
                newline.projectid = Project.projectid;
                newline.phraseid = GetMaxPhraseID();
                newline.type = TypeSentence;
                newline.tts = 0;
                newline.phraseorder = order + 1;
                newline.enable = true;
                newline.lastupdate = DateTime.Now;

                database.t_phrase.InsertOnSubmit(newline);
                return newline;
            }

            // Insert phrase
            long phraseid = GetPhraseID(database, next.sectionid, false, 0);
            // The phrase resolved from the next section's id supplies the slot. Shifting by one
            // puts the new phrase in that slot, so it comes ahead of that phrase in order.
            order = ShiftPhraseOrder(database, phraseid, 1);

            var line = new t_phrase();
            line.projectid = Project.projectid;
            line.phraseid = GetMaxPhraseID();
            line.type = TypeSentence;
            line.tts = 0;
            line.phraseorder = order;
            line.enable = true;
            line.lastupdate = DateTime.Now;

            database.t_phrase.InsertOnSubmit(line);
            return line;
        }

        /// <summary>
        /// Uses the same section lookup as AddPhrase(database, secid), but one shift of count makes
        /// room for all new rows, which get consecutive orders starting at order.
        /// </summary>
        protected t_phrase[] AddPhrases(ProjectDataContext database, string secid, int count)
        {
            long id = long.Parse(secid);
            var sections = this.GetSectionElementsInProject(database);
            t_section next = null;
            // セクションの前後セクション情報の取得
            for (int i = 0; i < sections.Length; ++i)
            {
                if (sections[i].sectionid == id && i + 1 < sections.Length)
                {
                    next = sections[i + 1];
                    break;
                }
            }

            long order = 0;
            if (next == null)
            {
                order = GetPhraseOrder(database, 0) + 1;
            }
            else
            {
                // Prepare
                long phraseid = GetPhraseID(database, next.sectionid, false, 0);
                order = ShiftPhraseOrder(database, phraseid, count);
            }

            var list = new List<t_phrase>();
            for (int i = 0; i < count; i++ )
            {
                var newline = new t_phrase();
                newline.projectid = Project.projectid;
                newline.phraseid = GetMaxPhraseID();
                newline.type = TypeSentence;
                newline.tts = 0;
                newline.phraseorder = order + i;
                newline.enable = true;
                newline.lastupdate = DateTime.Now;
                list.Add(newline);
            }

            database.t_phrase.InsertAllOnSubmit(list);
            return list.ToArray();
        }

        /// <summary>
        /// Appends a sentence phrase at one past the order GetPhraseOrder reports for id 0, without
        /// shifting any rows.
        /// </summary>
        protected t_phrase AddPhrase(ProjectDataContext database)
        {
            // prepare
            long order = GetPhraseOrder(database, 0);

            var newline = new t_phrase();
            newline.projectid = Project.projectid;
            newline.phraseid = GetMaxPhraseID();
            newline.type = TypeSentence;
            newline.tts = 0;
            newline.phraseorder = order + 1;
            newline.enable = true;
            newline.lastupdate = DateTime.Now;

            database.t_phrase.InsertOnSubmit(newline);
            return newline;

        }

        /// <summary>
        /// Section and audio phrases are refused with false. A phrase that is already skippable
        /// keeps its skippable row and only receives attrs. Otherwise its type is switched, and a
        /// skippable row is created or reused and reset to a normal, auto, enabled page before
        /// attrs are applied, so attrs override those defaults.
        /// </summary>
        protected bool SetSkipAttribute(ProjectDataContext database, long id, List<string[]> attrs)
        {
            t_phrase phrase = GetPhraseElementByPhraseID(database, id);
            if (phrase.type.Equals(TypeSection) || phrase.type.Equals(TypeAudio))
            {
                return false;
            }

            if (!phrase.type.Equals(TypeSkippable))
            {
                phrase.type = TypeSkippable;
                var skippable = phrase.t_skippable;
                if (skippable == null)
                {
                    skippable = new t_skippable();
                    phrase.t_skippable = skippable;
                    database.t_skippable.InsertOnSubmit(skippable);
                }

                skippable.projectid = Project.projectid;
                // The skippable row shares the phrase's id. A newly created row is queued with
                // InsertOnSubmit and is written only when the caller submits.
                skippable.skippableid = phrase.phraseid;
                skippable.type = TypePageNormal;
                skippable.auto = true;
                skippable.enable = true;
                skippable.lastupdate = DateTime.Now;
            }

            foreach (var attr in attrs)
            {
                SetSkippableAttribute(phrase.t_skippable, attr[0], attr[1]);
            }

            // Copies the skippable's timestamp, which SetSkippableAttribute refreshes for each
            // attr, so both rows carry the same lastupdate.
            phrase.lastupdate = phrase.t_skippable.lastupdate;
            return true;
        }

        protected t_phrase GetPhraseElementByPhraseIdExceptEnableFlag(ProjectDataContext database, long id)
        {
            // Matches on project and phraseid only, so disabled phrases are returned too. Count()
            // and First() each run their own query, and no match gives null.
            var collection =
                from el in database.t_phrase
                where el.projectid == Project.projectid && el.phraseid == id
                select el;
            if (null != collection && 0 < collection.Count())
            {
                return collection.First();
            }
            return null;
        }
    }
}
