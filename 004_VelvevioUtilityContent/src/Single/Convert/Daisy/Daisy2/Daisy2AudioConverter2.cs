/*
 * Builds DAISY 2.02 SMIL sync files for audio content. Navigation elements are not added through
 * AddNaviElement, and each text element is replaced by the audio clip that ConvertText2AudioImpl
 * produces for it. For section and block texts, a new par with a text reference into the NCC file
 * is opened, and the section, page or block is registered with the navigation converter before the
 * audio is added under that par. Daisy2AudioSyncConverter2 collects consecutive clips into one seq
 * and starts a new seq after every text element. Every clip added is recorded in audioFileList,
 * and its length is added to contentInfo.TotalTime.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy2
{
    public class Daisy2AudioConverter2 : Daisy2Converter
    {
        #region "Override Method"

        /// <summary>
        /// The object initializer runs after the constructor, so this value replaces the UTF-8
        /// default that the sync converter sets for itself.
        /// </summary>
        protected override ISyncConverter CreateSyncConverter()
        {
            return new Daisy2AudioSyncConverter2() { FileEncoding = this.FileEncoding };
        }

        /// <summary>
        /// Returns true without adding anything. Section, page and block navigation entries are
        /// created from AddSyncElement below.
        /// </summary>
        protected override bool AddNaviElement(BaseElement element)
        {
            return true;
        }

        protected override bool AddSyncElement(object parent, BaseElement element)
        {
            // Seq elements are forwarded without names or IDs. Daisy2AudioSyncConverter2 adds a
            // plain seq only when the element has no Class.
            if (element is SeqElement)
            {
                this.syncConverter.AddSeqElement(parent, (SeqElement)element,
                    null, null, null);
            }
            else if (element is TextElement)
            {
                var text = element as TextElement;

                AudioElement audio = null;
                // Skippable texts named pagebreak or linenumber get no audio and produce no output
                // at all. Every other text is converted, including other skippable types: a
                // skippable with SkipName "note" is converted, while one with "linenumber" is not.
                if (text.TextType != ElementType.Skippable ||
                    (!text.SkipName.Equals("pagebreak") && !text.SkipName.Equals("linenumber")))
                {
                    audio = ConvertText2AudioImpl((TextElement)element);
                }

                // A null conversion result means nothing is written for this text, not even
                // navigation entries.
                if (audio != null)
                {
                    // For structural texts a new par is opened before the audio. After
                    // AddParTextElement the current node is the new text element, so its Parent is
                    // the par that was just created.
                    if (text.TextType == ElementType.Section || 
                        (text.TextType == ElementType.Skippable && text.SkipName.Equals("pagebreak")) ||
                        text.TextType == ElementType.Block)
                    {
                        XElement par = null;

                        // A par and a section navigation entry are created only when the analyzer
                        // is inside a section that is not lastSection. The section's Value becomes
                        // the Caption, which CloseSyncFile later writes into the title meta.
                        if (0 < (this.analyzer.Section.Type & ElementType.SectionBit) &&
                            this.lastSection != this.analyzer.Section)
                        {
                            AddParTextElement(parent, par);
                            par = ((XElement)this.syncConverter.GetCurrent()).Parent;

                            this.lastSection = (SectionElement)this.analyzer.Section;
                            // A failed navigation entry makes the whole element fail with false,
                            // and its audio is then not added.
                            if (!this.naviConverter.AddSectionElement(this.lastSection, null, this.curNaviID, this.syncFilePath, this.curSyncID))
                                return false;

                            ((Daisy2SyncConverter)this.syncConverter).Caption = lastSection.Value;
                        }

                        // Pages follow the same rule: one par and one skippable navigation entry
                        // when the analyzer's page has the skippable bit set and is not lastPage.
                        if (0 < (this.analyzer.Page.Type & ElementType.SkippableBit) &&
                            this.lastPage != this.analyzer.Page)
                        {
                            AddParTextElement(parent, par);
                            par = ((XElement)this.syncConverter.GetCurrent()).Parent;

                            this.lastPage = (SkippableElement)this.analyzer.Page;
                            if (!this.naviConverter.AddSkippableElement(this.lastPage, null, this.curNaviID, this.syncFilePath, this.curSyncID))
                                return false;
                        }

                        // Blocks have no last-seen check. Each qualifying text while a block is
                        // active gets its own par and block entry, with the element itself passed
                        // as the phrase.
                        if (0 < (this.analyzer.Block.Type & ElementType.BlockBit))
                        {
                            AddParTextElement(parent, par);
                            par = ((XElement)this.syncConverter.GetCurrent()).Parent;

                            if (!this.naviConverter.AddBlockElement((BlockElement)this.analyzer.Block, element, this.curNaviID, this.syncFilePath, this.curSyncID))
                                return false;
                        }

                        // When more than one of the cases above applied, par holds the par created
                        // last, and the audio goes under it. When none applied, the audio goes
                        // under the caller's parent.
                        if (par != null)
                            parent = par;
                    }
                    
                    // The clip length MillsEnd minus MillsBegin is added to TotalTime. For
                    // example, a clip from 1500 to 4200 adds 2700.
                    this.syncConverter.AddAudioElement(parent, audio, null);
                    this.audioFileList.Add(audio.AudioPath);

                    this.contentInfo.TotalTime += audio.MillsEnd - audio.MillsBegin;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a par under the caller's parent using IDs from MakeNaviID and MakeSyncID, then a
        /// text child pointing into the NCC file at curNaviID and curSyncID. Both Make calls run
        /// before the text is added. Callers find the new par through GetCurrent.
        /// </summary>
        private void AddParTextElement(object parent, object par)
        {
            var nccName = ((Daisy2NaviConverter)this.naviConverter).NccName;
            this.syncConverter.AddParElement(parent, null, null, MakeNaviID(), MakeSyncID());
            
            par = this.syncConverter.GetCurrent();
            this.syncConverter.AddTextElement(par, null, nccName, this.curNaviID, this.curSyncID);
        }

        /// <summary>
        /// Formats naviIndex + 1 with FormatCommonID when IsCommonID is set, and with FormatNaviID
        /// otherwise, storing the result in curNaviID. For example, the format "nav{0}" with
        /// naviIndex 4 gives "nav5". Returns an empty string and leaves curNaviID unchanged when
        /// there is no converterInfo or the chosen format is empty.
        /// </summary>
        private string NextNaviID()
        {
            if (this.converterInfo != null)
            {
                if (converterInfo.IsCommonID)
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatCommonID))
                    {
                        this.curNaviID = string.Format(this.converterInfo.FormatCommonID, this.naviIndex + 1);
                        return this.curNaviID;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatNaviID))
                    {
                        this.curNaviID = string.Format(this.converterInfo.FormatNaviID, this.naviIndex + 1);
                        return this.curNaviID;
                    }
                }
            }
            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// Sync converter for audio SMIL. Text elements point into the NCC file by naviName and naviID
    /// rather than by the text's own URL. Audio clips are collected into a seq that is created on
    /// demand and reused until the next text element.
    /// </summary>
    public class Daisy2AudioSyncConverter2 : Daisy2SyncConverter
    {
        protected bool isAddAudioSeq;
        protected XElement seqAudio;

        protected bool isAddPar;
        protected XElement parText;

        public Daisy2AudioSyncConverter2()
            : base()
        {
        }


        public override bool CreateSyncFile(string syncPath)
        {
            if (base.CreateSyncFile(syncPath))
            {
                // The grouping state is reset for each new file, so the first audio in that file
                // opens a new seq.
                this.isAddAudioSeq = this.isAddPar = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An audio element sits inside its grouping seq, so the parent reported is one level
        /// higher: the element that holds the seq. The body element has no parent.
        /// </summary>
        public override object GetParent(object obj)
        {
            if (obj is XElement)
            {
                var el = (XElement)obj;

                if (el.Name.LocalName.Equals("body"))
                    return null;

                if (el.Name.LocalName.Equals("audio"))
                    return el.Parent.Parent;

                return el.Parent;
            }

            return null;
        }

        public override bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID)
        {
            // Seqs that have a Class are skipped, and last keeps its previous value. Unlike the
            // base version, this one sets no id attribute.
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

        public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
        {
            if (this.xdoc != null)
            {
                // Clearing the flag makes the next audio open a new seq, so clips that follow
                // different texts are never merged.
                this.isAddAudioSeq = false;
                XElement xParent = this.body;
                if (parent is XElement)
                    xParent = (XElement)parent;

                var el = new XElement(this.root.Name.Namespace + "text");
                #region
                // src is the NCC file name without its directory, then '#', then naviID. For
                // example, naviName out/ncc.html with naviID nav5 gives ncc.html#nav5.
                string filename = System.IO.Path.GetFileName(naviName);
                el.SetAttributeValue("src", filename + "#" + naviID);
                #endregion
                #region
                // An explicit syncID takes precedence over text.SyncID. Without either, the id is
                // "par" plus textCount read before the increment, so the first fallback id in a
                // fresh converter is par0. textCount is incremented for every text, not only for
                // those that use the fallback.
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
            // The first audio after a text, or at the start of a file, creates a seq under parent
            // and stores it in seqAudio. Later clips are appended to that same seq whatever parent
            // is passed, and the base method adds each clip's length to timeInThisSmil.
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
