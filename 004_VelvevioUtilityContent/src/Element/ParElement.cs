/*
 * Par element carrying skip state. IsSkippable and IsGroup start false and SkippableType starts
 * None. IsSkip, IsOverride and Value keep their defaults: false, false and null.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    public class ParElement : BaseElement
    {
        public ParElement()
        {
            Type          = ElementType.Par;
            IsSkippable   = false;
            SkippableType = ElementType.None;
            IsGroup       = false;
        }

        public Boolean IsSkippable { get; set; }

        // 比較演算に使用する
        public bool IsSkip { get; set; }

        // 状態演算で使用する
        public bool IsOverride { get; set; }

        public String Value { get; set; }

        public ElementType SkippableType { get; set; }

        public Boolean IsGroup { get; set; }

        /// <summary>
        /// Appends the skip flags and Value to the base text, so NaviID and SyncID appear first.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} IsSkippable:{1} Value:{2} IsSkip:{3} IsOverride:{4}", base.ToString(), IsSkippable, Value, IsSkip, IsOverride);
            
        }
    }
}
