/*
 * Seq element that inherits all of ParElement's skip state and differs only by its Type tag.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    public class SeqElement : ParElement
    {
        public SeqElement()
        {
            Type = ElementType.Seq;
        }
    }
}
