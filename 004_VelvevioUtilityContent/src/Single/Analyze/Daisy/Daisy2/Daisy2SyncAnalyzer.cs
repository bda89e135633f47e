/*
 * Reads one DAISY 2 synchronisation file through an XML access object of its own and walks its
 * elements one at a time. SetSyncInfo finds the single "body" root, takes the total elapsed time
 * from meta entries, and takes this file's duration from the "dur" of body's first child. Moves
 * away from the Begin or End sentinel jump to the first or last child of the root; other moves use
 * the base logic, with HasParent treating body as the top. ConvertElement maps text, audio, par
 * and seq nodes to elements. CreateParElement reads Pages and Skippables, which have to be set
 * before any par is converted.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Convert;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2
{
    /// <summary>
    /// SyncAnalyzer for daisy2 system.
    /// </summary>
    public class Daisy2SyncAnalyzer : AbstractSyncAnalyzer
    {
        /// <summary>
        /// The body element found by SetSyncInfo; null when the document has no body element or
        /// more than one.
        /// </summary>
        protected object root;

        /// <summary>
        /// Initializes a new instance of the <see cref="Daisy2SyncAnalyzer"/> class.
        /// </summary>
        public Daisy2SyncAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Daisy2SyncAnalyzer"/> class.
        /// </summary>
        /// <param name="typeName">The type name.</param>
        public Daisy2SyncAnalyzer(string typeName)
            : base(typeName)
        {
        }

        #region - Prop -
        /// <summary>
        /// Sets the page elements.
        /// </summary>
        public BaseElement[] Pages
        {
            // Set by the caller and read only in CreateParElement, where it is walked for pars
            // marked "pagenumber-on", so it has to be set before those pars are converted.
            private get;
            set;
        }

        /// <summary>
        /// Sets the skippable elements.
        /// </summary>
        public BaseElement[] Skippables
        {
            // Walked for every par without system-required, so it has to be set before any such
            // par is converted.
            private get;
            set;
        }

        #endregion

        #region - IVelvevioAnalyzer Members -
        /// <summary>
        /// Get element of Root.
        /// </summary>
        protected string RootName
        {
            get
            {
                // Used both to find the root in SetSyncInfo and to stop upward moves in HasParent.
                return "body";
            }
        }

        /// <summary>
        /// Get element of Info.
        /// </summary>
        protected string InfoName
        {
            get
            {
                return "meta";
            }
        }

        /// <summary>
        /// Sets the next element.
        /// </summary>
        protected override void SetNextElement()
        {
            // The first forward step from Begin goes to the root's first child. The raw node is
            // kept in current and its converted element in Current.
            if(this.Current.Type == ElementType.Begin)
            {
                this.current = this.dom.GetFirstChildElement(this.root);
                this.Current = this.ConvertElement(this.current);
            }
            else
            {
                base.SetNextElement();
            }
        }

        /// <summary>
        /// Sets the previous element.
        /// </summary>
        protected override void SetPrevElement()
        {
            // The first backward step from End goes to the root's last child.
            if(this.Current.Type == ElementType.End)
            {
                this.current = this.dom.GetLastChildElement(this.root);
                this.Current = this.ConvertElement(this.current);
            }
            else
            {
                base.SetPrevElement();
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
            // Unlike the CSV analyzers, this class creates its own XML access instead of sharing
            // one.
            return new Velvevio.Utility.Content.Access.Xml.XmlAccessByLinq();
        }

        /// <summary>
        /// Sets the conttent info.
        /// </summary>
        protected override void SetSyncInfo()
        {
            // The root is set only when exactly one body element exists; otherwise it stays null.
            this.root = null;
            object[] roots = this.dom.GetElements(RootName);
            if(roots.Count() == 1)
            {
                this.root = roots[0];
            }

            // -1 marks each value as unknown. They keep that value when no matching meta entry or
            // dur attribute is found.
            this.TimeInThisFile = -1L;
            this.TotalElapsedTime = -1L;

            object[] metas = this.dom.GetElements(InfoName);
            if(metas != null)
            {
                foreach(object meta in metas)
                {
                    string name = this.dom.GetAttribute(meta, "name");
                    string content = this.dom.GetAttribute(meta, "content");
                    // Both name and content must be non-empty. The trimmed name is matched in
                    // either spelling, ignoring case.
                    if(!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(content))
                    {
                        name = name.Trim();
                        if(name.Equals("ncc:totalElapsedTime", StringComparison.OrdinalIgnoreCase) || 
                            name.Equals("total-elapsed-time", StringComparison.OrdinalIgnoreCase))
                        {
                            this.TotalElapsedTime = ConvertString.TimeToMills(content);
                        }
                    }
                }
            }

            // The duration of the root's first child is taken as the time covered by this file.
            object par = this.dom.GetFirstChildElement(this.root);
            string dur = this.dom.GetAttribute(par, "dur");
            if(!string.IsNullOrEmpty(dur))
            {
                this.TimeInThisFile = ConvertString.TimeToMills(dur);
            }
        }

        /// <summary>
        /// Determines if an object exists in one level higher.
        /// </summary>
        protected override bool HasParent(object obj)
        {
            // Returns false at the top of the document and when the parent is body, so upward
            // moves never leave the body's children.
            object parent = this.dom.GetParentElement(obj);
            if(parent == null)
            {
                return false;
            }

            if(RootName.Equals(this.dom.GetName(parent), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Determines if you have a child object.
        /// </summary>
        protected override bool HasElements(object obj)
        {
            // An element counts as having children when it has at least one child element.
            if(this.dom.GetFirstChildElement(obj) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if a next object exists.
        /// </summary>
        protected override bool HasNext(object obj)
        {
            //先頭は、子要素取得
            if(this.Current.Type == ElementType.Begin)
            {
                // From the Begin sentinel the argument is ignored: a next element exists only if
                // the root has at least one child.
                return this.HasElements(this.root);
            }
            else
            {
                if(this.dom.GetNextElement(obj) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines if a previous object exists.
        /// </summary>
        protected override bool HasPrev(object obj)
        {
            //終尾は、子要素取得
            if(this.Current.Type == ElementType.End)
            {
                // From the End sentinel the argument is ignored: a previous element exists only if
                // the root has at least one child.
                return this.HasElements(this.root);
            }
            else
            {
                if(this.dom.GetPrevElement(obj) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts to the element specified by type of element.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>type of element.</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            BaseElement result;
            string syncID = string.Empty;

            // The sync ID comes from the first child element when there is one, otherwise from the
            // node itself. For example, a par whose first child is a text with id "t1" gets SyncID
            // "t1".
            object syncObj = this.dom.GetFirstChildElement(obj);
            if(syncObj != null)
            {
                syncID = this.dom.GetAttribute(syncObj, "id");
            }
            else
            {
                syncID = this.dom.GetAttribute(obj, "id");
            }

            // The name is lowercased, so "Par" and "par" are treated alike.
            string name = this.dom.GetName(obj).ToLower();
            switch(name)
            {
                case "text":
                    result = CreateTextElement(syncID, obj);
                    break;
                case "audio":
                    AudioElement audioElement = new AudioElement();
                    audioElement.SyncID = syncID;
                    SetAudioInfo(obj, audioElement);
                    result = audioElement;
                    break;
                case "par":
                    result = CreateParElement(syncID, obj);
                    break;
                case "seq":
                    result = CreateSeqElement(syncID, obj);
                    break;
                default:
                    // Any other node gives a plain BaseElement rather than null.
                    result = new BaseElement();
                    break;
            }
            return result;
        }
        #endregion

        #region - Protected Method -
        /// <summary>
        /// Creates the text element.
        /// </summary>
        /// <param name="id">The copy identifier.</param>
        /// <param name="obj">The object element.</param>
        /// <returns>Instance of TextElement.</returns>
        protected TextElement CreateTextElement(string id, object obj)
        {
            TextElement textElement = new TextElement();
            textElement.SyncID = id;

            // The src value is split at '#'. For example, "chap1.html#p12" gives a Url of
            // chap1.html resolved against Path and a TextID and NaviID of "p12". "#p12" gives an
            // empty Url, and a value without '#' sets only the Url.
            string src = this.dom.GetAttribute(obj, "src");
            if(!string.IsNullOrEmpty(src))
            {
                string[] temp = src.Split('#');
                if(!string.IsNullOrEmpty(temp[0]))
                {
                    textElement.Url = new Uri(new Uri(this.dom.Path), temp[0]).LocalPath;
                }
                else
                {
                    textElement.Url = string.Empty;
                }
                if(1 < temp.Length)
                {
                    textElement.TextID = temp[1];
                    textElement.NaviID = temp[1];
                }
            }
            return textElement;
        }

        /// <summary>
        /// Creates the seq element.
        /// </summary>
        /// <param name="id">The copy identifier.</param>
        /// <param name="obj">The object element.</param>
        /// <returns>Instance of SeqElement.</returns>
        protected SeqElement CreateSeqElement(string id, object obj)
        {
            SeqElement seqElement = new SeqElement();
            seqElement.SyncID = id;

            string src = this.dom.GetAttribute(obj, "src");
            if(!string.IsNullOrEmpty(src))
            {
                string[] temp = src.Split('#');
                if(1 < temp.Length)
                {
                    // The NaviID is the fragment after '#'; without a fragment it is left unset.
                    seqElement.NaviID = temp[1];
                }
            }
            return seqElement;
        }

        /// <summary>
        /// Creates the par element.
        /// </summary>
        /// <param name="id">The copy identifier.</param>
        /// <param name="obj">The object element.</param>
        /// <returns>Instance of ParElement.</returns>
        protected ParElement CreateParElement(string id, object obj)
        {
            ParElement parElement = new ParElement();
            parElement.SyncID = id;

            string src = this.dom.GetAttribute(obj, "src");
            if(!string.IsNullOrEmpty(src))
            {
                string[] temp = src.Split('#');
                if(1 < temp.Length)
                {
                    parElement.NaviID = temp[1];
                }
            }

            // Any system-required value makes the par skippable and overriding; the value then
            // picks the label and the skip flag.
            string systemRequired = this.dom.GetAttribute(obj, "system-required");
            if(!string.IsNullOrEmpty(systemRequired))
            {
                parElement.IsSkippable = true;
                parElement.IsOverride = true;

                // "pagenumber-on" is compared exactly, while the other values are matched after
                // lowercasing.
                if(systemRequired.Equals("pagenumber-on"))
                {
                    parElement.IsSkip = true;

                    // A page entry matches when its Url equals this file's Path and its SyncID
                    // equals the par's. The first match of a normal, front or special page type
                    // sets Value and ends the search; matches of other types keep it going.
                    foreach(SkippableElement element in this.Pages)
                    {
                        if(this.dom.Path.Equals(element.Url) &&
                            parElement.SyncID.Equals(element.SyncID))
                        {
                            if(element.Type.Equals(ElementType.PageNormal))
                            {
                                parElement.Value = "normal";
                                break;
                            }
                            else if(element.Type.Equals(ElementType.PageFront))
                            {
                                parElement.Value = "front";
                                break;
                            }
                            else if(element.Type.Equals(ElementType.PageSpecial))
                            {
                                parElement.Value = "special";
                                break;
                            }
                        }
                    }
                }
                else
                {
                    parElement.IsSkip = false;

                    // sidebar-on, prodnote-on and footnote-on give "sidebar", "help" and "note".
                    // Other values leave Value unset but keep the par skippable.
                    switch(systemRequired.ToLower())
                    {
                        case "sidebar-on":
                            parElement.Value = "sidebar";
                            break;
                        case "prodnote-on":
                            parElement.Value = "help";
                            break;
                        case "footnote-on":
                            parElement.Value = "note";
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // A par without system-required becomes a noteref skippable when an entry with the
                // same Url and SyncID exists. Every match sets the same values.
                foreach(SkippableElement element in this.Skippables)
                {
                    if(this.dom.Path.Equals(element.Url) &&
                        parElement.SyncID.Equals(element.SyncID))
                    {
                        parElement.IsSkippable = true;
                        parElement.IsOverride = true;
                        parElement.IsSkip = false;
                        parElement.Value = "noteref";
                    }
                }
            }
            return parElement;
        }

        /// <summary>
        /// Sets the audio information.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <param name="audioElement">Instance of AudioElement.</param>
        protected void SetAudioInfo(object obj, AudioElement audioElement)
        {
            // The audio source is resolved against the access object's Path.
            string src = this.dom.GetAttribute(obj, "src");
            if(!string.IsNullOrEmpty(src))
            {
                audioElement.AudioPath = new Uri(new Uri(this.dom.Path), src).LocalPath;
            }

            // The hyphenated attribute name is tried first, then the unhyphenated spelling; the
            // same applies to the end time below.
            string begin = this.dom.GetAttribute(obj, "clip-begin");
            if(string.IsNullOrEmpty(begin))
            {
                begin = this.dom.GetAttribute(obj, "clipbegin");
            }
            if(!string.IsNullOrEmpty(begin))
            {
                audioElement.MillsBegin = ConvertString.TimeToMills(begin);
            }

            string end = this.dom.GetAttribute(obj, "clip-end");
            if(string.IsNullOrEmpty(end))
            {
                end = this.dom.GetAttribute(obj, "clipend");
            }
            if(!string.IsNullOrEmpty(end))
            {
                audioElement.MillsEnd = ConvertString.TimeToMills(end);
            }

            // Every audio element built here gets AudioElement.Sync as its sync type.
            audioElement.SyncType = AudioElement.Sync;
        }
        #endregion
    }
}
