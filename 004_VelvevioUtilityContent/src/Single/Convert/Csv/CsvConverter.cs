/*
 * Converts analyzed content into CSV output through a CsvAuthoring project. ConvertContent opens
 * the project, runs the base conversion pass, writes the content and export info, and closes the
 * project. The converter creates a CsvNaviConverter and a CsvSyncConverter that share its
 * authoring object, and each exposes an IsConvert switch. When a text element arrives under a
 * section that differs from lastSection, both switches are set by whether that section's NaviID is
 * listed in Sections, so only listed sections reach the CSV.
 */
using System;
using System.Linq;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Authoring.Csv;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Csv
{
    public class CsvConverter : AbstractSimpleConverter
    {
        protected bool isAddSkippable;

        public CsvConverter(CsvAuthoring csvAuthoring)
            : base()
        {
            this.authoring = csvAuthoring;
            this.isAddSkippable = false; // スキッパブルであるフレーズ直前から再生開始の際用（テスト用）
        }

        /// <summary>
        /// Navigation IDs of the sections to write. While this is null the IsConvert switches are
        /// never changed here, so they keep their initial value of true. Matching uses string
        /// Equals, so it is exact and case-sensitive.
        /// </summary>
        public string[] Sections { get; set; }

        /// <summary>
        /// Returns false without touching the project when OpenProject fails. Otherwise each later
        /// step runs only if the earlier ones succeeded, and CloseProject runs whether or not they
        /// did, so the project is not left open on a failed step.
        /// </summary>
        public override bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
        {
            // Stored before the conversion pass because SetContentInfo and SetExportInfo below
            // read this field after that pass has run.
            this.contentInfo = info.CntInfo;

            if (this.authoring.OpenProject(path))
            {
                bool ret = ConvertContentCore(analyzer, path, info);

                if (ret)
                    ret = this.authoring.SetContentInfo(this.contentInfo);

                if (ret)
                    ret = this.authoring.SetExportInfo(this.contentInfo);

                this.authoring.CloseProject();
                return ret;
            }
            return false;
        }

        protected override bool AddSyncElement(object parent, BaseElement element)
        {
            if (element is TextElement)
            {
                var text = (TextElement)element;
                // The filter is evaluated only when the analyzer's current section has the section
                // bit set and is a different object from lastSection. Example: Sections = {"n1"}
                // and a text arrives under a section with NaviID n2: both switches become false,
                // and that section's navi and sync output is skipped until a section with NaviID
                // n1 sets them back to true.
                if (0 < (this.analyzer.Section.Type & ElementType.SectionBit) && this.lastSection != this.analyzer.Section &&
                    this.Sections != null)
                {
                    var naviID = this.analyzer.Section.NaviID;
                    // One exact match is enough to keep the section; duplicate entries in Sections
                    // change nothing.
                    var match = this.Sections.Where(el => el.Equals(naviID)).Any();

                    ((CsvNaviConverter)this.naviConverter).IsConvert = match;
                    ((CsvSyncConverter)this.syncConverter).IsConvert = match;
                }
            }
            // The switches are set before delegating, so any navi or sync calls the base makes for
            // this element already see the new filter state.
            return base.AddSyncElement(parent, element);
        }

        /// <summary>
        /// The cast relies on the constructor having stored a CsvAuthoring. The sync converter
        /// below shares that same authoring object.
        /// </summary>
        protected override Core.INaviConverter CreateNaviConverter()
        {
            return new CsvNaviConverter((CsvAuthoring)this.authoring);
        }

        protected override Core.ISyncConverter CreateSyncConverter()
        {
            return new CsvSyncConverter((CsvAuthoring)this.authoring);
        }
    }

    /// <summary>
    /// Writes navigation entries to the CSV authoring object. While IsConvert is true, each Add
    /// method writes the section, skippable or block entry, and then, if that succeeded and the
    /// phrase is a TextElement, the phrase's text as well. While IsConvert is false it writes
    /// nothing and returns true, so a filtered-out section does not stop the conversion. The naviID
    /// argument is not used.
    /// </summary>
    public class CsvNaviConverter : AbstractNaviConverter
    {
        public CsvNaviConverter(CsvAuthoring csvAuthoring)
            : base()
        {
            this.authoring = csvAuthoring;
            this.IsConvert = true;
        }

        public bool IsConvert { get; set; }

        public override bool AddSectionElement(Element.SectionElement section, Element.BaseElement phrase, string naviID, string syncName, string syncID)
        {
            if (this.IsConvert)
            {
                var ret = ((CsvAuthoring)this.authoring).AddSectionElement(section, syncName, syncID);
                if (ret && phrase is TextElement)
                {
                    return ((CsvAuthoring)this.authoring).AddTextElement((TextElement)phrase);
                }
                return ret;
            }
            return true;
        }

        public override bool AddSkippableElement(Element.SkippableElement skippable, Element.BaseElement phrase, string naviID, string syncName, string syncID)
        {
            if (this.IsConvert)
            {
                var ret = ((CsvAuthoring)this.authoring).AddSkippableElement(skippable, syncName, syncID);
                if (ret && phrase is TextElement)
                {
                    return ((CsvAuthoring)this.authoring).AddTextElement((TextElement)phrase);
                }
                return ret;
            }
            return true;
        }

        public override bool AddBlockElement(Element.BlockElement block, Element.BaseElement phrase, string naviID, string syncName, string syncID)
        {
            if (this.IsConvert)
            {
                var ret = ((CsvAuthoring)this.authoring).AddBlockElement(block, syncName, syncID);
                if (ret && phrase is TextElement)
                {
                    return ((CsvAuthoring)this.authoring).AddTextElement((TextElement)phrase);
                }
                return ret;
            }
            return true;
        }
    }

    /// <summary>
    /// Sync counterpart of CsvNaviConverter: text and audio are passed to the authoring object only
    /// while IsConvert is true. Otherwise the short-circuit returns true without writing anything.
    /// </summary>
    public class CsvSyncConverter : AbstractSyncConverter
    {
        public CsvSyncConverter(CsvAuthoring csvAuthoring)
            : base()
        {
            this.authoring = csvAuthoring;
            this.IsConvert = true;
        }

        public bool IsConvert { get; set; }

        public override bool AddTextElement(object parent, Element.TextElement text, string naviName, string naviID, string syncID)
        {
            return !this.IsConvert || ((CsvAuthoring)this.authoring).AddTextElement(text);
        }

        public override bool AddAudioElement(object parent, Element.AudioElement audio, string syncID)
        {
            return !this.IsConvert || ((CsvAuthoring)this.authoring).AddAudioElement(audio);
        }
    }
}
