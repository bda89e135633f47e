/*
 * Builds the synchronisation tree for one CSV section from the access object shared with the
 * navigation analyzer. OpenSyncContent rebuilds the tree only when the requested section ID
 * differs from SectionID; reopening the same section just moves to the Begin or End sentinel and
 * recomputes ElapsedTime. SetSyncInfo reads the section's "secphrase" records in order. Each
 * text-like record opens a new par node holding that text, and the audio records after it collect
 * under one seq node inside that par. Both kinds are indexed by sync ID in syncHashtable.
 * CloseSyncContent clears SectionID, so the next open always rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Csv
{
    /// <summary>
    /// SyncAnalyzer for the csv system.
    /// </summary>
    public class CsvSyncAnalyzer : AbstractSyncAnalyzerOfTree
    {
        #region - Constructors -
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvSyncAnalyzer"/> class.
        /// </summary>
        /// <param name="access">The access.</param>
        public CsvSyncAnalyzer(IVelvevioAccess access)
            : base()
        {
            // Shares the already loaded access object; CreateVelvevioDom returns this same
            // instance.
            this.dom = access;
        }
        #endregion


        #region - Prop -
        /// <summary>
        /// Gets or sets the section identifier.
        /// </summary>
        protected string SectionID
        {
            // Holds the section ID used to build the current tree. An empty value means nothing is
            // cached, and the next OpenSyncContent rebuilds.
            get;
            set;
        }
        #endregion




        #region - Override -
        /// <summary>
        /// Close this instance.
        /// </summary>
        public override void CloseSyncContent()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Clearing the ID before the tree is discarded makes a later open of the same
                // section rebuild, instead of reusing a tree that has been removed.
                this.SectionID = string.Empty;
                this.syncHashtable.Clear();
                if(this.syncTreeNode != null)
                {
                    this.syncTreeNode.Remove();
                }

                // After a close there is no current element until the next open sets a sentinel.
                this.IsAnalyze = false;
                this.Current = null;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Open the specified contents.
        /// </summary>
        /// <param name="syncPath">The sync path.</param>
        /// <param name="begin">if set to <c>true</c> [begin].</param>
        /// <returns>True is success.</returns>
        public override bool OpenSyncContent(string syncPath, bool begin)
        {
            // The write lock keeps readers away while the tree may be rebuilt and Current is
            // reset.
            this.rwlock.EnterWriteLock();
            try
            {
                this.IsAnalyze = true;
                // The comparison is ordinal and case-sensitive. For example, opening "s2" while
                // SectionID is "s1" rebuilds the tree, while opening "s1" again keeps the existing
                // tree and only resets the position.
                if(string.IsNullOrEmpty(this.SectionID) || !this.SectionID.Equals(syncPath))
                {
                    // Assigned before SetSyncInfo runs, because SetSyncInfo reads SectionID to
                    // select the records.
                    this.SectionID = syncPath;
                    this.SetSyncInfo();
                }

                // Positions on a sentinel and clears the raw node, so the next move starts from
                // the edge of the section instead of from a stale node.
                this.Current = (begin) ? BaseElement.Begin : BaseElement.End;
                this.current = null;

                // With TotalElapsedTime at 60000 and TimeInThisFile at 15000, opening at the
                // beginning gives 60000 and opening at the end gives 75000. If either value is
                // negative, meaning unknown, ElapsedTime becomes -1.
                if(0 <= this.TotalElapsedTime && 0 <= this.TimeInThisFile)
                {
                    this.ElapsedTime = (begin) ? this.TotalElapsedTime : this.TotalElapsedTime + this.TimeInThisFile;
                }
                else
                {
                    this.ElapsedTime = -1;
                }

                return this.IsAnalyze;
            }
            catch(Exception)
            {
                // Clearing the ID after a failure makes the next open of this section try a full
                // rebuild again.
                this.SectionID = string.Empty;
                this.CloseSyncContentCore();
                return this.IsAnalyze;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        #endregion


        #region - AbstractVelvevioAnalyzer Members -
        /// <summary>
        /// Creates the instance of IVelvevioDom.
        /// </summary>
        /// <returns>Instance of IVelvevioDom.</returns>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            // Returns the shared access object stored by the constructor.
            return this.dom;
        }


        /// <summary>
        /// Sets the conttent info.
        /// </summary>
        protected override void SetSyncInfo()
        {
            // Each call starts a new root with a SeqElement tag; nothing from the previous tree is
            // reused.
            this.syncTreeNode = new TreeNode();
            this.syncTreeNode.Tag = new SeqElement();

            // parNode is the par node of the latest text record, and audioNode is the seq node
            // collecting the audio records that follow it.
            TreeNode parNode = null;
            TreeNode audioNode = null;
            this.syncHashtable.Clear();

            // Reads only the records that belong to the current section, in the order the access
            // object returns them.
            object[] arrayObj = this.dom.GetElements("secphrase", this.SectionID);
            if(arrayObj != null)
            {
                // Carries the last non-empty text path forward to the records that leave it empty.
                string url = null;

                foreach(object obj in arrayObj)
                {
                    #region - Switch -
                    BaseElement element = this.ConvertElement(obj);
                    if(element != null)
                    {
                        if(element is TextElement)
                        {
                            TextElement textElement = (TextElement)element;

                            ParElement tempParElement = new ParElement();
                            // Skippable records mark their par with the skippable type and the
                            // record's value; other text records leave the par with its defaults.
                            if(this.dom.GetName(obj).Equals("skippable"))
                            {
                                #region - skippable -
                                tempParElement.IsSkippable = true;
                                tempParElement.SkippableType = this.GetSkippableType(obj);
                                tempParElement.Value = this.dom.GetValue(obj);
                                #endregion
                            }

                            parNode = new TreeNode();
                            parNode.Tag = tempParElement;
                            this.syncTreeNode.Nodes.Add(parNode);

                            // For example, record A with textpath "a.html" and record B with an
                            // empty path both end up with "a.html", and record C with "c.html"
                            // starts a new run. Leading records with no path keep a null Url.
                            if(string.IsNullOrEmpty(textElement.Url))
                            {
                                textElement.Url = url;
                            }
                            else
                            {
                                url = textElement.Url;
                            }

                            TreeNode phraseNode = new TreeNode();
                            phraseNode.Tag = element;
                            parNode.Nodes.Add(phraseNode);

                            // Indexed by phrase ID so that a phrase node can be found without
                            // walking the tree.
                            this.syncHashtable.Add(element.SyncID, phraseNode);

                            // AudioElementを挿入するために、状態を元に戻しておく
                            audioNode = null;
                        }
                        else if(element is AudioElement)
                        {
                            // Audio rows need a text row before them. While parNode is still null,
                            // the Add below throws and OpenSyncContent fails through its catch.
                            if(audioNode == null)
                            {
                                audioNode = new TreeNode();
                                audioNode.Tag = new SeqElement();
                                parNode.Nodes.Add(audioNode);
                            }

                            // Consecutive audio records share one seq node. A new text record
                            // resets audioNode, so the next run of audio gets a fresh seq node.
                            TreeNode phraseNode = new TreeNode();
                            phraseNode.Tag = element;
                            audioNode.Nodes.Add(phraseNode);

                            this.syncHashtable.Add(element.SyncID, phraseNode);
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Converts to the element specified by type of element.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>type of element.</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            // A null input gives null, which SetSyncInfo skips.
            if(obj != null)
            {
                // A TreeNode gives back the element stored in its Tag, so nodes of the built tree
                // can go through the same converter as raw records.
                if(obj is TreeNode)
                {
                    return (BaseElement)((TreeNode)obj).Tag;
                }

                string name = this.dom.GetName(obj);
                switch(name)
                {
                    case "section":
                    case "skippable":
                    case "group":
                    case "sentence":
                        TextElement textElement = new TextElement();

                        // The record name decides TextType: section, skippable, group and sentence
                        // map to Section, Skippable, Block and Text.
                        switch(name)
                        {
                            case "section":
                                textElement.TextType = ElementType.Section;
                                break;
                            case "skippable":
                                textElement.TextType = ElementType.Skippable;
                                break;
                            case "group":
                                textElement.TextType = ElementType.Block;
                                break;
                            case "sentence":
                                textElement.TextType = ElementType.Text;
                                break;
                            default:
                                break;
                        }

                        string phraseid = this.dom.GetAttribute(obj, "phraseid");

                        #region - NaviID -
                        // Sections are navigated by their sectionid; all other text records use
                        // their phraseid for both navigation and sync.
                        if(name.Equals("section"))
                        {
                            textElement.NaviID = this.dom.GetAttribute(obj, "sectionid");
                        }
                        else
                        {
                            textElement.NaviID = phraseid;
                        }
                        #endregion

                        textElement.SyncID = phraseid;
                        textElement.TextID = this.dom.GetAttribute(obj, "textid");
                        textElement.Url = this.dom.GetAttribute(obj, "textpath");
                        // mark must read "true" or "false", ignoring case; any other value,
                        // including an empty one, throws and aborts the open.
                        textElement.Mark = bool.Parse(this.dom.GetAttribute(obj, "mark"));
                        textElement.Comment = this.dom.GetAttribute(obj, "comment");

                        return textElement;
                    case "audio":
                        AudioElement audioElement = new AudioElement();
                        audioElement.SyncID = this.dom.GetAttribute(obj, "phraseid");
                        // The audio path is resolved against the access object's Path. For
                        // example, Path "C:\book\data.csv" with audiopath "snd/001.wav" gives
                        // "C:\book\snd\001.wav".
                        audioElement.AudioPath = new System.Uri(new Uri(this.dom.Path), this.dom.GetAttribute(obj, "audiopath")).LocalPath;

                        return audioElement;
                    default:
                        break;
                }
            }
            // Names other than the five handled above give null, and SetSyncInfo skips those
            // records.
            return null;
        }
        #endregion

        /// <summary>
        /// Gets the type of the skippable.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>The type of the skippable.</returns>
        protected ElementType GetSkippableType(object obj)
        {
            // A missing or unrecognised skippabletype gives ElementType.None.
            string val = this.dom.GetAttribute(obj, "skippabletype");
            switch(val)
            {
                case "page-normal":
                    return ElementType.PageNormal;
                case "page-front":
                    return ElementType.PageFront;
                case "page-special":
                    return ElementType.PageSpecial;
                case "annotation":
                    return ElementType.Annotation;
                case "note":
                    return ElementType.Note;
                case "noteref":
                    return ElementType.Noteref;
                case "sidebar":
                    return ElementType.Sidebar;
                case "prodnote":
                    return ElementType.Prodnote;
                case "linenumber":
                    return ElementType.LineNumber;
                default:
                    break;
            }
            return ElementType.None;
        }
    }
}
