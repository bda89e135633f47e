/*
 * Base type for content elements. Subclasses set the protected Type tag, and the constructors
 * start NaviID and SyncID empty while leaving Class null. Clone is shallow, so list or object
 * members are shared between the copy and the original.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    public class BaseElement : ICloneable
    {
        public BaseElement()
        {
            Type     = ElementType.None;
            NaviID   = String.Empty;
            SyncID   = String.Empty;
            OuterElement = ElementType.None;
        }
        public BaseElement( ElementType type)
        {
            Type     = type;
            NaviID   = String.Empty;
            SyncID   = String.Empty;
            OuterElement = ElementType.None;
        }

        /// <summary>
        /// Runs once, building the two shared Begin and End markers. Since NaviID and SyncID stay
        /// settable, writing to a marker changes it for every user.
        /// </summary>
        static BaseElement()
        {
            Begin = new BaseElement(ElementType.Begin);
            End   = new BaseElement(ElementType.End);
        }

        public static BaseElement Begin { protected set; get; }
        public static BaseElement End { protected set; get; }


        // ---- Properties ---
        public ElementType Type { protected set; get; }

        public string NaviID { get; set; }

        public string SyncID { get; set; }

        public string Class { get; set; }

        public ElementType OuterElement { get; set; }


        public override string ToString()
        {
            return String.Format("＜{0}＞Type:[{1}] NaviID:[{2}] SyncID:[{3}]", GetType().Name, Type, NaviID, SyncID);
        }

        /// <summary>
        /// MemberwiseClone copies references, not the objects they point to. A cloned TextElement
        /// shares its VoiceSynthesisList with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
