/*
 * Builds one DAISY 2.02 SMIL file as an in-memory XDocument and saves it to disk. The required
 * order of calls is: CreateSyncFile to start an empty document and set Path, SetSyncStructure to
 * add the doctype and the smil, head and body elements, SetSyncInfo to add the meta entries and
 * the layout, the Add methods to append seq, par, text and audio nodes, and finally CloseSyncFile
 * to fill in the duration and caption and save. Each Add method attaches its node to the XElement
 * passed as parent, or to body otherwise, and records it in last for GetCurrent and GetParent.
 * Clip lengths accumulate in timeInThisSmil. Daisy2AudioSyncConverter is an audio variant that
 * reuses one par across requests that carry no naviID and groups its clips into seqs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Threading;
using System.IO;
using Velvevio.Utility.Convert;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy2
{
    public class Daisy2SyncConverter : ISyncConverter
    {
        /// <summary>
        /// Null before CreateSyncFile and after CloseSyncFile. Each Add and info method does
        /// nothing while this is null.
        /// </summary>
        protected XDocument xdoc;
        /// <summary>
        /// Its namespace is empty (set in SetSyncStructure) and is used to build every child
        /// element name.
        /// </summary>
        protected XElement root;
        protected XElement head;
        protected XElement body;
        /// <summary>
        /// Most recently added node. GetCurrent returns it, which lets callers reach the element
        /// they have just created.
        /// </summary>
        protected XElement last;
        protected ContentInfo contentInfo;
        /// <summary>
        /// Source of fallback seq ids. SetSyncStructure resets it for each file.
        /// </summary>
        protected int seqCount;
        protected int parCount;
        /// <summary>
        /// Source of fallback text ids. SetSyncStructure does not reset it, so it keeps counting
        /// across files.
        /// </summary>
        protected int textCount;
        /// <summary>
        /// Running total of MillsEnd minus MillsBegin for the clips added to the current file.
        /// CloseSyncFile writes it as the seq dur and as the timeInThisSmil meta.
        /// </summary>
        protected long timeInThisSmil;
        /// <summary>
        /// Held in write mode only inside CreateSyncFile and CloseSyncFile. The Add methods do not
        /// take it.
        /// </summary>
        protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();

        public Daisy2SyncConverter()
        {
            //日本語を文字化けさせないため、デフォルトエンコードはUTF8。
            if (this.FileEncoding == null)
                this.FileEncoding = Encoding.UTF8;
        }

        // Path to Sync file
        public string Path
        {
            get;
            set;
        }

        public int SeqCount { get { return this.seqCount; } }
        public int ParCount { get { return this.parCount; } }
        public int TextCount { get { return this.textCount; } set { this.textCount = 0; } }

        /// <summary>
        /// Written into the title meta by CloseSyncFile when the file is saved. The audio converter
        /// sets it to the current section's text.
        /// </summary>
        public string Caption { get; set; }

        public Encoding FileEncoding { get; set; }

        /// <summary>
        /// Replaces any open document with an empty one without saving it, and records the path
        /// that CloseSyncFile will write to. SetSyncStructure must be called next. Returns true.
        /// </summary>
        public virtual bool CreateSyncFile(string syncPath)
        {
            this.rwlock.EnterWriteLock();

            try
            {
                this.xdoc = new XDocument();

                if (this.xdoc != null)
                {
                    this.Path = syncPath;
                    return true;
                }

                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        public virtual bool CloseSyncFile(bool save)
        {
            this.rwlock.EnterWriteLock();

            try
            {
                // The document is written only when save is true.
                if (this.xdoc != null && save)
                {
                    // Only the first seq directly under body receives the file's total duration,
                    // in the form produced by ConvertInteger.ToSecondString.
                    var audio = this.body.Element(this.root.Name.Namespace + "seq");
                    if (audio != null)
                        audio.SetAttributeValue("dur", ConvertInteger.ToSecondString(this.timeInThisSmil));

                    // The timeInThisSmil and title metas were created by SetSyncInfo before their
                    // final values were known, so they are updated here.
                    var time = this.head.Elements(this.root.Name.Namespace + "meta")
                        .Where(el => "ncc:timeInThisSmil" == (string)el.Attribute("name")).First();
                    if (time != null)
                        time.SetAttributeValue("content", ConvertInteger.ToTimeString(this.timeInThisSmil, true));

                    var cap = this.head.Elements(this.root.Name.Namespace + "meta")
                        .Where(el => "title" == (string)el.Attribute("name")).First();
                    if (cap != null)
                        cap.SetAttributeValue("content", this.Caption);

                    // FileEncoding determines both the XML declaration and the bytes written.
                    // Indent adds line breaks and indentation to the output.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Encoding = this.FileEncoding;
                    settings.Indent = true;

                    using (XmlWriter writer = XmlWriter.Create(this.Path, settings))
                    {
                        this.xdoc.Save(writer);
                    }
                }

                // The document is cleared whether or not it was saved, so later Add calls are
                // ignored until the next CreateSyncFile.
                this.xdoc = null;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Must run after CreateSyncFile and before SetSyncInfo and the Add methods, because those
        /// use root, head and body. It resets the seq, par and time counters for the new file and
        /// makes body the current node.
        /// </summary>
        public virtual bool SetSyncStructure()
        {
            if (this.xdoc != null)
            {
                this.xdoc.Add(new XDocumentType("smil", "-//W3C//DTD SMIL 1.0//EN", "SMIL10.dtd", null));

                // An empty namespace, so none of the elements built from root.Name.Namespace
                // belong to a namespace.
                XNamespace ns = string.Empty;
                this.root = new XElement(ns + "smil");
                this.xdoc.Add(this.root);

                this.head = new XElement(this.root.Name.Namespace + "head");
                this.body = new XElement(this.root.Name.Namespace + "body");

                this.root.Add(this.head);
                this.root.Add(this.body);

                this.last = this.body;

                this.seqCount = 0;
                this.parCount = 0;
                this.timeInThisSmil = 0;
            }
            return true;
        }

        /// <summary>
        /// Stores info, which GetSkippableGroup reads later, and appends one meta element per
        /// name/content pair in order. The title meta starts empty, and its content is filled in
        /// from Caption when CloseSyncFile saves.
        /// </summary>
        public virtual bool SetSyncInfo(ContentInfo info)
        {
            if (this.xdoc != null)
            {
                this.contentInfo = info;

                string[] metaName = new string[] {
                    "ncc:generator",
                    "dc:format",
                    "dc:identifier",
                    "dc:title",
                    "title",
                    "ncc:totalElapsedTime",
                    "ncc:timeInThisSmil"
                };
                string[] metaContent = new string[] {
                    this.contentInfo.Generator,
                    "Daisy 2.02",
                    this.contentInfo.ContentID,
                    this.contentInfo.Title,
                    string.Empty,
                    ConvertInteger.ToTimeString(this.contentInfo.TotalTime, true),
                    ConvertInteger.ToTimeString(this.timeInThisSmil, true)
                };

                // The loop stops at the shorter array, so any new meta entry must be added to both
                // arrays at the same position.
                for (int i = 0; i < metaName.Length && i < metaContent.Length; i++)
                {
                    var et = new XElement(this.root.Name.Namespace + "meta");
                    et.SetAttributeValue("name", metaName[i]);
                    et.SetAttributeValue("content", metaContent[i]);

                    this.head.Add(et);
                }

                // The layout element with its txtView region closes the head.
                this.head.Add(
                    new XElement(this.root.Name.Namespace + "layout",
                        new XElement(this.root.Name.Namespace + "region",
                            new XAttribute("id", "txtView"))));
            }
            return true;
        }

        public virtual bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID)
        {
            if (this.xdoc != null)
            {
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "seq");
                // The id comes from syncID, then seq.SyncID, then "seq" plus seqCount after
                // pre-increment, so the first generated id after SetSyncStructure is seq1.
                if (!string.IsNullOrEmpty(syncID) ||
                    !string.IsNullOrEmpty(seq.SyncID))
                    el.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : seq.SyncID);
                else
                    el.SetAttributeValue("id", "seq" + (++this.seqCount).ToString());

                xParent.Add(el);

                this.last = el;
            }
            return true;
        }

        /// <summary>
        /// Adds a par element placed according to its skippable type. Note pars go directly under
        /// parent. All other pars climb to the ancestor that sits directly under body and are added
        /// inside it, with Noteref pars wrapped in a new seq first.
        /// </summary>
        public virtual bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID)
        {
            if (this.xdoc != null)
            {
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "par");
                // endsync=last makes the par end when its last child ends.
                el.SetAttributeValue("endsync", "last");

                // Page types map to pagenumber-on, Note to footnote-on, Prodnote to prodnote-on
                // and Sidebar to sidebar-on. Other skippable types get no system-required
                // attribute.
                if (par.IsSkippable)
                {
                    string value = string.Empty;

                    switch (par.SkippableType)
                    {
                        case ElementType.PageNormal:
                        case ElementType.PageFront:
                        case ElementType.PageSpecial:
                            value = "pagenumber-on"; break;
                        case ElementType.Note:
                            value = "footnote-on"; break;
                        case ElementType.Prodnote:
                            value = "prodnote-on"; break;
                        case ElementType.Sidebar:
                            value = "sidebar-on"; break;
                        default:
                            break;
                    }

                    if (!string.IsNullOrEmpty(value))
                        el.SetAttributeValue("system-required", value);
                }

                if (par.SkippableType == ElementType.Note)
                {
                    xParent.Add(el);
                }
                else
                {
                    // Example: parent is an audio inside a seq inside a par under body. The loop
                    // moves from the audio to the seq and then to the par, stopping because the
                    // par's parent is body, so the new par is added inside that par.
                    while (!xParent.Parent.Name.LocalName.Equals("body"))
                        xParent = xParent.Parent;

                    if (par.SkippableType == ElementType.Noteref)
                    {
                        var seqel = new XElement(this.root.Name.Namespace + "seq");
                        seqel.Add(el);
                        xParent.Add(seqel);
                    }
                    else
                    {
                        xParent.Add(el);
                    }
                }

                this.last = el;
            }
            return true;
        }

        /// <summary>
        /// src is set only when the text has both a Url and a TextID: the Url's file name plus '#'
        /// plus TextID. Only in that case is textCount incremented.
        /// </summary>
        public virtual bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
        {
            if (this.xdoc != null)
            {
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "text");
                if (!string.IsNullOrEmpty(text.Url) && !string.IsNullOrEmpty(text.TextID))
                {
                    #region
                    string filename = System.IO.Path.GetFileName(text.Url);
                    el.SetAttributeValue("src", filename + "#" + text.TextID);
                    this.textCount++;
                    #endregion
                }
                #region
                // Because the increment above comes before this line, the first sourced text that
                // has no sync id is given the id par1.
                if (!string.IsNullOrEmpty(syncID) || !string.IsNullOrEmpty(text.SyncID))
                    el.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : text.SyncID);
                else
                    el.SetAttributeValue("id", "par" + this.textCount.ToString());
                #endregion

                xParent.Add(el);

                this.last = el;
            }
            return true;
        }

        /// <summary>
        /// Without an AudioPath, only an empty audio element is added (with an id if one is
        /// supplied), and no time is counted.
        /// </summary>
        public virtual bool AddAudioElement(object parent, AudioElement audio, string syncID)
        {
            if (this.xdoc != null)
            {
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "audio");
                if (!string.IsNullOrEmpty(syncID) || !string.IsNullOrEmpty(audio.SyncID))
                    el.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : audio.SyncID);

                // src is the bare file name, and clip-begin and clip-end are NPT strings. For
                // example, a clip from 1000 to 3500 adds 2500 to timeInThisSmil.
                if (!string.IsNullOrEmpty(audio.AudioPath))
                {
                    string filename = System.IO.Path.GetFileName(audio.AudioPath);
                    el.SetAttributeValue("src", filename);

                    el.SetAttributeValue("clip-begin", ConvertInteger.ToNptString(audio.MillsBegin));
                    el.SetAttributeValue("clip-end", ConvertInteger.ToNptString(audio.MillsEnd));

                    this.timeInThisSmil += audio.MillsEnd - audio.MillsBegin;
                }

                xParent.Add(el);

                this.last = el;
            }
            return true;
        }

        // image
        public virtual bool AddImageElement(object parent, ImageElement image)
        {
            // The image, table, frame, boundary, list, br and p handlers all return true without
            // changes: these elements add nothing to the SMIL file and do not stop the conversion.
            return true;
        }

        // table
        public virtual bool AddTableElement(object parent, TableElement table)
        {
            return true;
        }

        public virtual bool AddFrameElement(object parent, FrameElement frame)
        {
            return true;
        }

        // boundary
        public virtual bool AddBoundaryElement(object parent, BoundaryElement boundary)
        {
            return true;
        }

        // list
        public virtual bool AddListElement(object parent, ListElement list)
        {
            return true;
        }

        // br
        public virtual bool AddBrElement(object parent, BrElement br)
        {
            return true;
        }

        // p
        public virtual bool AddPElement(object parent, PtagElement p)
        {
            return true;
        }

        /// <summary>
        /// Returns null when asked for the parent of body, or when the argument is not an XElement.
        /// </summary>
        public virtual object GetParent(object obj)
        {
            if (obj is XElement)
            {
                var el = (XElement)obj;

                if (el.Name.LocalName.Equals("body"))
                    return null;

                return el.Parent;
            }

            return null;
        }

        public virtual object GetCurrent()
        {
            return this.last;
        }

        /// <summary>
        /// Moves the first audio child of a noteref par into a new a element whose href is "#" plus
        /// the note's id, and appends that element to the noteref. note must have an id attribute.
        /// Nothing changes when the noteref has no audio child.
        /// </summary>
        protected void RepleceNoterefAudio(XElement noteref, XElement note)
        {
            var audios = noteref.Elements(this.root.Name.Namespace + "audio");
            if (audios != null && 0 < audios.Count())
            {
                var audio = audios.First();
                audio.Remove();

                var aElement = new XElement(this.root.Name.Namespace + "a");
                aElement.SetAttributeValue("href", "#" + note.Attribute("id").Value);
                aElement.Add(audio);

                noteref.Add(aElement);
            }
        }

        /// <summary>
        /// True only for a par element whose customTest attribute equals the group registered for
        /// Noteref. Requires SetSyncInfo to have stored contentInfo first.
        /// </summary>
        protected bool IsNoterefNode(XNode node)
        {
            if (node != null && node.NodeType == XmlNodeType.Element)
            {
                var nd = (XElement)node;
                if (nd.Name.LocalName.Equals("par"))
                {
                    var custom = nd.Attribute("customTest");
                    if (custom != null && custom.Value.Equals(GetSkippableGroup(ElementType.Noteref)))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the Value of the first entry with the given type, so later duplicates are
        /// ignored. Returns string.Empty when no entry matches.
        /// </summary>
        protected string GetSkippableGroup(ElementType type)
        {
            foreach (var data in this.contentInfo.SkippableDataList)
            {
                if (data.SkippableType == type)
                    return data.Value;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Audio variant with the same seq grouping and NCC-based text references as
    /// Daisy2AudioSyncConverter2. It also reuses one par for successive par requests that carry no
    /// naviID.
    /// </summary>
    public class Daisy2AudioSyncConverter : Daisy2SyncConverter
    {
        protected bool isAddAudioSeq;
        protected XElement seqAudio;

        protected bool isAddPar;
        protected XElement parText;

        public Daisy2AudioSyncConverter()
            : base()
        {
        }


        public override bool CreateSyncFile(string syncPath)
        {
            if (base.CreateSyncFile(syncPath))
            {
                // Resetting isAddPar makes the first par request in each new file create a par.
                this.isAddAudioSeq = this.isAddPar = false;
                return true;
            }
            return false;
        }

        public override object GetParent(object obj)
        {
            if (obj is XElement)
            {
                var el = (XElement)obj;

                if (el.Name.LocalName.Equals("body"))
                    return null;

                // An audio's parent is its grouping seq, so one more step up returns the element
                // that holds that seq.
                if (el.Name.LocalName.Equals("audio"))
                    return el.Parent.Parent;

                return el.Parent;
            }

            return null;
        }

        public override bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID)
        {
            if (this.xdoc != null && string.IsNullOrEmpty(seq.Class))
            {
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "seq");
                xParent.Add(el);

                this.last = el;
            }
            return true;
        }

        /// <summary>
        /// A new par is created for the first request in a file, or whenever naviID is non-empty.
        /// Otherwise nothing is added, and last is set back to the stored par so the caller's next
        /// node lands in it. Example: requests with naviID n1, then empty, then empty produce one
        /// par, which is returned all three times.
        /// </summary>
        public override bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID)
        {
            if (!this.isAddPar || !string.IsNullOrEmpty(naviID))
            {
                if (base.AddParElement(parent, par, naviName, naviID, syncID))
                {
                    this.isAddPar = true;
                    this.parText = this.last;
                }
            }
            else
            {
                this.last = this.parText;
            }
            return true;
        }

        public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
        {
            if (this.xdoc != null)
            {
                // The next audio therefore opens a new seq. src and id follow the same rules as in
                // Daisy2AudioSyncConverter2.
                this.isAddAudioSeq = false;
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "text");
                #region
                string filename = System.IO.Path.GetFileName(naviName);
                el.SetAttributeValue("src", filename + "#" + naviID);
                #endregion
                #region
                if (!string.IsNullOrEmpty(syncID) || !string.IsNullOrEmpty(text.SyncID))
                    el.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : text.SyncID);
                else
                    el.SetAttributeValue("id", "par" + this.textCount.ToString());
                this.textCount++;
                #endregion

                xParent.Add(el);

                this.last = el;
            }
            return true;
        }

        public override bool AddAudioElement(object parent, AudioElement audio, string syncID)
        {
            // Clips are appended to the seq opened for the current run, whatever parent is passed,
            // and each clip's length is added to timeInThisSmil by the base method.
            if (!this.isAddAudioSeq && AddSeqElement(
                parent, new SeqElement(), string.Empty, string.Empty, string.Empty))
            {
                this.isAddAudioSeq = true;
                this.seqAudio = this.last;
            }
            return base.AddAudioElement(seqAudio, audio, syncID);
        }
    }
}
