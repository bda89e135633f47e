using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        /// <summary>
        /// Splits the phrases the selection touches after each separator, with no cut at the
        /// selection's own ends: the selection is widened to the whole of those phrases and handed
        /// to SetPhrase. Registered for undo and redo like SetPhrase. False without a separator or
        /// a phrase in the selection.
        /// </summary>
        public bool AutoSplitPhrase(List<string> separate)
        {
            slimLock.EnterWriteLock();
            try
            {
                string[] ids = GetSelection();
                if (separate == null || separate.Count == 0 || ids == null || ids.Length == 0)
                {
                    return false;
                }
                // Selects from the start of the first phrase to the end of the last text in the
                // last one.
                using (dynamic widen = (JSObject)ExecuteJavascriptWithResult("new Function('first','last','var start = document.getElementById(first);var end = document.getElementById(last);var selection = window.getSelection();if(start != null && end != null && selection != null){var walker = document.createTreeWalker(end, NodeFilter.SHOW_TEXT, null, false);var node = null;while(walker.nextNode() != null){node = walker.currentNode;}if(node != null){selection.setBaseAndExtent(start, 0, node, node.textContent.length);return true;}}return false;')"))
                {
                    if (widen == null || widen(ids[0], ids[ids.Length - 1]) != true)
                    {
                        return false;
                    }
                }
                return SetPhrase(separate);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        protected partial class PhraseEditManager
        {
            /// <summary>
            /// Makes the selection into phrases of its own. The phrases it spans are joined into the
            /// first one (JoinPhrase), which is then divided (DividePhrase) at the selection's start
            /// and end and, with separate, after each selected character that is one of them (ruby
            /// text never is). createIds lists the new phrases in document order, each following the
            /// one before it, and deleteIds the phrases joined away; the offsets are their speech
            /// lengths, rt left out. selectIndex is 0 when the selection begins the first new phrase
            /// and 2 when it begins the first phrase itself. False when an end of the selection lies
            /// outside a phrase or a join or divide fails; the page may then be half edited.
            /// </summary>
            public bool SetPhrase(List<string> separate, out string[] createIds, out int[] createOffset, out string[] deleteIds, out int[] deleteOffset, out int selectIndex)
            {
                createIds = null;
                createOffset = null;
                deleteIds = null;
                deleteOffset = null;
                selectIndex = 0;

                string[] ids;
                int start;
                int end;
                // One entry per character of the spanned phrases, in document order: "1" and the
                // character inside rt, "0" and the character elsewhere.
                List<string> characters = new List<string>();
                List<int> lengths = new List<int>();

                slimLock.EnterReadLock();
                try
                {
                    // Returns [ids, start, end]: the phrase ids from the first to the last end of the
                    // selection and the two ends' offsets in the first and the last phrase, counted as
                    // DividePhrase counts them. Null when an end is outside a phrase.
                    using (dynamic fetch = (JSObject)outer.ExecuteJavascriptWithResult("new Function('var selection = window.getSelection();if(selection != null && selection.anchorNode != null && selection.focusNode != null){var anchor = getPhraseOffset(selection.anchorNode, selection.anchorOffset);var focus = getPhraseOffset(selection.focusNode, selection.focusOffset);if(anchor != null && focus != null){var ids = getAllPhraseId();var first = anchor;var last = focus;if(ids.indexOf(focus[0]) < ids.indexOf(anchor[0]) || (anchor[0] == focus[0] && focus[1] < anchor[1])){first = focus;last = anchor;}return [ids.slice(ids.indexOf(first[0]), ids.indexOf(last[0]) + 1), first[1], last[1]];}}return null;function getPhraseOffset(node, nodeOffset){var phrase = node;while(phrase != null && (phrase.nodeType != Node.ELEMENT_NODE || phrase.tagName.toLowerCase() != \"span\" || phrase.id == null || phrase.id.length == 0)){phrase = phrase.parentNode;}if(phrase == null){return null;}var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, phrase, node);offset[0] += nodeOffset;if (nodeOffset > 0){offset[0] += offset[1];}return [phrase.id, offset[0]];}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')"))
                    using (dynamic read = (JSObject)outer.ExecuteJavascriptWithResult("new Function('ids','var result = new Array();for(var i=0; i<ids.length; i++){var phrase = document.getElementById(ids[i]);if(phrase == null){return null;}result.push(getCharacters(phrase, false, new Array()));}return result;function getCharacters(node, rt, result){if(node.nodeType == Node.TEXT_NODE){for(var i=0; i<node.textContent.length; i++){result.push((rt == true ? \"1\" : \"0\") + node.textContent.charAt(i));}}else{if(node.nodeType == Node.ELEMENT_NODE && node.tagName.toLowerCase() == \"rt\"){rt = true;}for(var i=0; i<node.childNodes.length; i++){getCharacters(node.childNodes[i], rt, result);}}return result;}')"))
                    {
                        if (fetch == null || read == null)
                        {
                            return false;
                        }
                        dynamic selected = fetch();
                        if (selected == null || selected[0].Length == 0)
                        {
                            return false;
                        }
                        ids = Array.ConvertAll((object[])selected[0], (value) => { return (string)value; });
                        dynamic phrases = read(Array.ConvertAll(ids, (value) => { return new JSValue(value); }));
                        if (phrases == null)
                        {
                            return false;
                        }
                        // The end is counted in the last phrase; after the join it follows the
                        // characters of every phrase before it.
                        start = (int)selected[1];
                        end = (int)selected[2];
                        for (int i = 0; i < phrases.Length; i++)
                        {
                            if (i == phrases.Length - 1)
                            {
                                end += characters.Count;
                            }
                            foreach (object character in phrases[i])
                            {
                                characters.Add((string)character);
                            }
                            lengths.Add(((object[])phrases[i]).Count(value => ((string)value)[0] == '0'));
                        }
                    }
                }
                finally
                {
                    slimLock.ExitReadLock();
                }

                // The places to divide at, each before the character at that index and never inside
                // a reading: the selection's start and end, and after each selected separator.
                SortedSet<int> cuts = new SortedSet<int> { start, end };
                for (int i = start; separate != null && i < end; i++)
                {
                    if (characters[i][0] == '0' && separate.Contains(characters[i].Substring(1)))
                    {
                        int cut = i + 1;
                        while (cut < characters.Count && characters[cut][0] == '1')
                        {
                            cut++;
                        }
                        cuts.Add(cut);
                    }
                }
                cuts.RemoveWhere(cut => cut <= 0 || characters.Count <= cut);

                if (1 < ids.Length)
                {
                    string[] joined = null;
                    // A phrase the join leaves in place (one directly in a heading) still has its
                    // characters counted above, so every later cut would be off: that is a failed join.
                    if (!JoinPhrase(ids, ref joined) || joined.Length != ids.Length - 1)
                    {
                        return false;
                    }
                    deleteIds = joined;
                    deleteOffset = lengths.Skip(1).ToArray();
                }

                // Divided from the last place back, so the phrase at the caret is always the first
                // one and each new phrase goes in right after it, ahead of those made before.
                List<string> created = new List<string>();
                List<int> createdLengths = new List<int>();
                int next = characters.Count;
                foreach (int cut in cuts.Reverse())
                {
                    using (dynamic caret = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','offset','var phrase = document.getElementById(id);var selection = window.getSelection();if(phrase != null && selection != null){var walker = document.createTreeWalker(phrase, NodeFilter.SHOW_TEXT, null, false);var count = 0;while(walker.nextNode() != null){var node = walker.currentNode;if(offset < count + node.textContent.length){selection.collapse(node, offset - count);return true;}count += node.textContent.length;}}return false;')"))
                    {
                        string insertId = string.Empty;
                        if (caret == null || caret(ids[0], cut) != true || !DividePhrase(ref insertId))
                        {
                            return false;
                        }
                        created.Insert(0, insertId);
                        createdLengths.Insert(0, characters.GetRange(cut, next - cut).Count(value => value[0] == '0'));
                        next = cut;
                    }
                }
                createIds = created.ToArray();
                createOffset = createdLengths.ToArray();
                selectIndex = (0 < start) ? 0 : 2;
                return true;
            }
        }
    }
}
