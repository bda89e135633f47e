/*
 * Extends the CSV navigation conversion so that section records also carry an audio length and a
 * vertical-writing flag. Every other record name falls through to CsvNaviAnalyzer.ConvertElement
 * unchanged.
 */
using System;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Csv;

namespace Velvevio.Utility.Content.Single.Analyze.Csv2
{
    /// <summary>
    /// NaviAnalyzer for the csv system.
    /// </summary>
    public class CsvNaviAnalyzer2 : CsvNaviAnalyzer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvNaviAnalyzer2"/> class.
        /// </summary>
        /// <param name="access">The access.</param>
        public CsvNaviAnalyzer2(IVelvevioAccess access)
            : base(access)
        {
        }


        /// <summary>
        /// Converts to the element specified by type of element.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>type of element.</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            string name = this.dom.GetName(obj);
            switch(name)
            {
                case "section":
                    SectionElement sectionElement = new SectionElement();
                    sectionElement.Level = 1;
                    string levelStr = this.dom.GetAttribute(obj, "level");
                    if(!string.IsNullOrEmpty(levelStr))
                    {
                        // As in the base class, a missing level keeps 1 and a non-numeric one
                        // throws.
                        sectionElement.Level = int.Parse(levelStr);
                    }

                    sectionElement.Value = this.dom.GetAttribute(obj, "caption");
                    sectionElement.NaviID = this.dom.GetAttribute(obj, "sectionid");
                    sectionElement.SyncID = this.dom.GetAttribute(obj, "phraseid");
                    sectionElement.Comment = this.dom.GetAttribute(obj, "sectioncomment");
                    sectionElement.TextID = this.dom.GetAttribute(obj, "textid");
                    sectionElement.TextPath = this.dom.GetAttribute(obj, "textpath");

                    sectionElement.VoiceLength = this.dom.GetAttribute(obj, "audiolength"); //3.0のDtbの再生時間を設定する。
                    // Unlike level, this value has no empty check. It must be "true" or "false",
                    // ignoring case; otherwise bool.Parse throws and the whole OpenNaviContent
                    // fails through its catch.
                    sectionElement.VerticalWrite = bool.Parse(this.dom.GetAttribute(obj, "VerticalWrite")); //縦書フラグ

                    return sectionElement;
                default:
                    break;
            }

            // Skippables, groups and unknown names use the base conversion.
            return base.ConvertElement(obj);
        }
    }
}
