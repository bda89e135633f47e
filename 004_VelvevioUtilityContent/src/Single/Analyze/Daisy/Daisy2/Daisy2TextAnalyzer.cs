using System;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2
{
    /// <summary>
    /// TextAnalyzer for the daisy2 system.
    /// </summary>
    public class Daisy2TextAnalyzer : Daisy2Analyzer
    {
        /// <summary>
        /// Creates the instance of IVelvevioSync.
        /// </summary>
        /// <returns>IVelvevioSync.</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            // Text-only variant. Its sync analyzer ignores audio elements.
            return new Daisy2TextSyncAnalyzer();
        }
    }


    /// <summary>
    /// SyncAnalyzer for the daisy2 system.
    /// </summary>
    public class Daisy2TextSyncAnalyzer : Daisy2SyncAnalyzer
    {
        /// <summary>
        /// Converts to the element specified by type of element.
        /// </summary>
        /// <param name="obj">The object element.</param>
        /// <returns>type of element.</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            // Unlike the base version, audio becomes a plain BaseElement. An element without
            // children gets an empty SyncID instead of its own id.
            BaseElement result;
            string syncID = string.Empty;

            object syncObj = this.dom.GetFirstChildElement(obj);
            if(syncObj != null)
            {
                syncID = this.dom.GetAttribute(syncObj, "id");
            }

            string name = this.dom.GetName(obj).ToLower();
            switch(name)
            {
                case "text":
                    result = CreateTextElement(syncID, obj);
                    break;
                case "par":
                    result = CreateParElement(syncID, obj);
                    break;
                case "seq":
                    result = CreateSeqElement(syncID, obj);
                    break;
                default:
                    result = new BaseElement();
                    break;
            }
            return result;
        }
    }
}
