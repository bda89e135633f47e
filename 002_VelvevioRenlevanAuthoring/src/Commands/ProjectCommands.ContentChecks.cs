namespace Velvevio.Renlevan.Authoring.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;
    using Ionic.Zip;
    using Velvevio.Renlevan.Authoring.Commons;
    using Velvevio.Renlevan.Authoring.Properties;
    using Velvevio.Renlevan.Authoring.Utility;
    using Velvevio.Utility.Content.Element;
    using Velvevio.Utility.Event;

    /// <summary>
    /// Project Commands class.
    /// </summary>
    public static partial class ProjectCommands
    {
        #region <Methods>

        /// <summary>
        /// Perform easy text phrase checking.
        /// In the future, did change functionalization to perform all the check.
        /// </summary>
        /// <param name="phraselist">XML text phrase list.</param>
        /// <param name="parser">HTML document parser.</param>
        /// <param name="sender">BackgroundWorker that starting this method.</param>
        /// <param name="isSave">The flag that if rough html need to save.</param>
        /// <returns>
        /// True -> No falut at checking.
        /// You must assign target phrase to "checkBookEditErrorTextID" if not found it.
        /// False -> Not missing phrase text.
        /// </returns>
        private static bool CheckTextDBMismatch(List<BaseElement> phraselist, XhtmlParser parser, BackgroundWorker sender, bool isSave)
        {
            // Only span, img and figcaption elements with a non-empty id are phrases; all others
            // are skipped.
            foreach (XElement element in parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("span") || el.Name.LocalName.Equals("img") || el.Name.LocalName.Equals("figcaption")))
            {
                XAttribute idAttr = element.Attribute("id");
                if (idAttr == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(idAttr.Value))
                {
                    continue;
                }

                string htmlText = string.Empty;   // To evaluate empty phrase.
                if (element.Name.LocalName.Equals("img"))   // HTML "<img>" tag.
                {
                    // For an img, the phrase text is its alt attribute.
                    htmlText = (string)element.Attribute("alt") ?? string.Empty;
                }
                else if (element.Name.LocalName.Equals("figcaption"))   // HTML "<figcaption>" tag.
                {
                    htmlText = element.Value;
                }
                else                       // HTML "<span>" tag.
                {
                    htmlText = element.Value;
                }

                // Confirmation message that for output or return when HTML document containing blank phrase.
                if (!emptyPhraseOutput && string.IsNullOrWhiteSpace(htmlText))
                {
                    // Message that containing empty phrase in HTML.
                    emptyPhraseEvent.Reset();
                    // ReportProgress with 0 asks for the empty-phrase question. This worker then
                    // blocks until emptyPhraseEvent is set again.
                    sender.ReportProgress(0);
                    emptyPhraseEvent.Wait();
                    // The flag is read again after the wait to get the answer. Once it is true, no
                    // later empty phrase asks again or stops the check.
                    if (!emptyPhraseOutput)
                    {
                        checkBookEditErrorTextID = idAttr.Value;
                        checkBookEditErrorResult = "emptyPhraseInvalid";
                        return false;
                    }
                }

                bool validElement = false;
                for (int j = 0; j < phraselist.Count; j++)
                {
                    // Compare TextID from HTML and XML list
                    if (((TextElement)phraselist[j]).TextID.Equals(idAttr.Value))
                    {
                        // A page-number phrase keeps no class value in the HTML.
                        if (((TextElement)phraselist[j]).TextType == ElementType.Page && element.Attribute("class") != null)
                        {
                            element.Attribute("class").Value = string.Empty;
                            isSave = true;
                        }

                        validElement = true;
                        // Each matched phrase is taken off the list, so a TextID is consumed once
                        // and the caller's list shrinks too. A second HTML element with the same
                        // id then finds no match and fails as htmlInvalid.
                        phraselist.RemoveAt(j);
                        break;
                    }
                }

                if (!validElement)
                {
                    checkBookEditErrorTextID = idAttr.Value;
                    checkBookEditErrorResult = "htmlInvalid";
                    return false;
                }
            }

            // Every phrase in the list must appear in the HTML; the first one left over is
            // reported.
            if (0 < phraselist.Count())
            {
                checkBookEditErrorTextID = ((TextElement)phraselist[0]).TextID;
                checkBookEditErrorResult = "DBInvalid";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Perform table phrase check in the text phrase list.
        /// In this function, described string that is table number at capture table synchronize with SMIL.
        /// </summary>
        /// <param name="phraselist">XML phrase list.</param>
        /// <param name="parser">HTML xml parser.</param>
        /// <param name="sectionid">Target html section file id.</param>
        /// <returns>
        /// True -> No fault at checking text list.
        /// False -> Fault or empty data at checking text list.
        /// </returns>
        private static bool CheckTableContinuity(List<BaseElement> phraselist, XhtmlParser parser, string sectionid)
        {
            int stIndex, edIndex;

            foreach (XElement tableElement in parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("table")))
            {
                bool isImage = false;
                List<XElement> elementlist = new List<XElement>();

                // CheckContainPhrase fills elementlist with the table's id-bearing span, img and
                // figcaption elements in document order.
                if (!CheckContainPhrase(tableElement, elementlist, isImage))
                {
                    checkBookEditErrorResult = "TableEmpty";
                    return false;
                }

                // To check between phrases
                stIndex = 0;
                // The search starts over the whole list for each table.
                edIndex = phraselist.Count;
                SortedSet<int> indexSet = new SortedSet<int>();

                foreach (XElement xel in elementlist)
                {
                    bool validData = false;
                    for (int j = stIndex; j < edIndex; j++)
                    {
                        TextElement elem = phraselist[j] as TextElement;
                        if (elem == null)
                        {
                            continue;
                        }

                        if (!elem.TextID.Equals(xel.Attribute("id").Value))
                        {
                            continue;
                        }

                        validData = true;
                        indexSet.Add(j);
                        if (xel.Attribute("class") != null && xel.Attribute("class").Value.Equals("noteref"))
                        {
                            // The phrase right after a noteref cell is counted as part of the
                            // table's run as well.
                            indexSet.Add(j + 1);
                        }

                        if (stIndex == 0)
                        {
                            // The first matched cell narrows the search to twice the cell count on
                            // each side of it. Example: 3 cells with the first match at index 20
                            // give stIndex 14 and edIndex 26, and a match at index 5 gives stIndex
                            // 1. Once set, stIndex is at least 1, so this runs once per table.
                            stIndex = (elementlist.Count * 2) < j ? j - (elementlist.Count * 2) : 1;
                            edIndex = (elementlist.Count * 2) + j < edIndex ? j + (elementlist.Count * 2) : edIndex;
                        }

                        break;
                    }

                    if (!validData)
                    {
                        // The error always names the table's first phrase, whichever cell failed.
                        checkBookEditErrorTextID = elementlist[0].Attribute("id").Value;
                        checkBookEditErrorResult = "TableInvalid";
                        return false;
                    }
                }

                // To check continuous phrase in table tag
                if (0 < indexSet.Count)
                {
                    // The set holds distinct indexes in ascending order, so they form one unbroken
                    // run only when first plus count equals last plus one. Example: {4, 5, 6}
                    // gives 4 + 3 = 6 + 1, while {4, 5, 7} gives 7 against 8 and fails.
                    if (indexSet.First() + indexSet.Count != indexSet.Last() + 1)
                    {
                        checkBookEditErrorTextID = elementlist[0].Attribute("id").Value;
                        checkBookEditErrorResult = "TableInvalid";
                        return false;
                    }

                    // SyncIDs are stored in phrase order, one array per table, grouped by section
                    // id.
                    string[] tableArray = Array.ConvertAll(indexSet.ToArray(), index => phraselist[index].SyncID);
                    if (!tableDictionary.ContainsKey(sectionid))
                    {
                        tableDictionary.Add(sectionid, new List<string[]>());
                    }

                    tableDictionary[sectionid].Add(tableArray);
                }
            }

            return true;
        }

        /// <summary>
        /// Perform caption and image check in the text phrase list.
        /// </summary>
        /// <param name="phraselist">XML phrase list.</param>
        /// <param name="parser">HTML xml parser.</param>
        /// <returns>
        /// True -> No fault at checking text list.
        /// False -> Fault or empty data at checking text list.
        /// </returns>
        private static bool CheckFramePhrase(List<BaseElement> phraselist, XhtmlParser parser)
        {
            foreach (XElement figureElement in parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("div") && el.Parent.Name.LocalName.Equals("figure")))
            {
                bool isImage = false;
                List<XElement> elementlist = new List<XElement>();
                if (!CheckContainPhrase(figureElement, elementlist, isImage))
                {
                    checkBookEditErrorResult = "FrameEmpty";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check if an audio file is associated with phrases in the list of phrase elements.
        /// (Confirm the showing dialog so "sender" is BackgroundWorker.)
        /// </summary>
        /// <param name="phraselist">Phrase element list.</param>
        /// <param name="sender">Background worker wanting to run the method.</param>
        /// <returns>
        /// True -> Phrase elements that are not unaudio or contain an audio file.
        /// Pass other check.
        /// </returns>
        private static bool CheckAttachedAudio(List<BaseElement> phraselist, BackgroundWorker sender)
        {
            string elementID = string.Empty;
            string resColumn = string.Empty;
            bool isProblem = false;
            // Stops at the first phrase with audio or a TTS setting. Audio is tested first, so a
            // phrase with both is reported as audioAttchaced.
            foreach (TextElement element in phraselist)
            {   // Target element :text
                if (element.Voice != string.Empty)
                {   // Check whether it has audio file
                    elementID = element.TextID;
                    resColumn = "audioAttchaced";
                    isProblem = true;
                    break;
                }

                if (element.TtsType > 0)
                {
                    elementID = element.TextID;
                    resColumn = "TTSset";
                    isProblem = true;
                    break;
                }
            }

            if (isProblem && !ignoreAudioAttached)
            {
                emptyPhraseEvent.Reset();
                // This uses the same wait as for empty phrases, then reads ignoreAudioAttached
                // again to get the answer.
                sender.ReportProgress(0, Properties.Resources.BuildBookDialogAudioAttachedPhraseWargning);
                emptyPhraseEvent.Wait();

                // End the check if you do not check "unavailable for audio insertion".
                // The checkBookEditErrorTextID is the first check content as it is topmost.
                if (!ignoreAudioAttached)
                {
                    checkBookEditErrorTextID = elementID;
                    checkBookEditErrorResult = resColumn;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Correct incorrect html tag, caption in image block, inline style and empty phrase.
        /// </summary>
        /// <param name="parser">HTML XML parser.</param>
        /// <returns>
        /// True -> Save when html file need fixed.
        /// False -> Not save when html no fixed.
        /// </returns>
        private static bool FixTagUncorrect(XhtmlParser parser)
        {
            bool isFixed = false;

            // Remove figure tag that holds an empty table
            XElement[] tables = parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("table")).ToArray();
            // The tables are copied to an array first, so removing a figure does not disturb the
            // enumeration.
            for (int i = tables.Length - 1; i >= 0; i--)
            {
                if (tables[i].HasElements)
                {
                    var tdTags = tables[i].Descendants().Where(el => el.Name.LocalName.Equals("td"));

                    // A table whose descendants hold no td loses its enclosing figure, but only
                    // when its direct parent is a figure.
                    if (tdTags.Count() == 0)
                    {
                        XElement figure = tables[i].Parent;
                        if (figure.Name.LocalName.Equals("figure"))
                        {
                            figure.Remove();
                            isFixed = true;
                        }
                    }
                    else
                    {
                        // Only the first cell is examined, because every path ends the loop on its
                        // first pass. The figure is removed only when that cell has all four
                        // borders at 0px and no cell in the table holds any node.
                        foreach (XElement tdElement in tdTags)
                        {
                            if (tdElement.Attribute("style") == null)
                            {
                                break;
                            }

                            // Verify that the border property is 0 pixels
                            string orgAttr = tdElement.Attribute("style").Value;
                            string roughAttr = "border-width";
                            // Needs four border-*-width declarations, each written as "name: Npx;"
                            // with one space after the colon and at least one character between
                            // them.
                            string regexText = @"(?<a1>border-(top|right|bottom|left)-width): (?<v1>\d+px);.+(?<a2>border-(top|right|bottom|left)-width): (?<v2>\d+px);.+(?<a3>border-(top|right|bottom|left)-width): (?<v3>\d+px);.+(?<a4>border-(top|right|bottom|left)-width): (?<v4>\d+px);?";
                            if (!MatchStyleText(orgAttr, roughAttr, regexText, "0px"))
                            {
                                break;
                            }

                            // Does it have an element that can be moved?
                            bool isChild = false;
                            // Any node counts, whitespace text included.
                            foreach (XElement td in tdTags)
                            {
                                if (td.FirstNode != null)
                                {
                                    isChild = true;
                                    break;
                                }
                            }

                            if (isChild)
                            {
                                break;
                            }

                            XElement figure = tables[i].Parent;
                            if (!figure.Name.LocalName.Equals("figure"))
                            {
                                break;
                            }

                            figure.Remove();
                            isFixed = true;
                            break;
                        }
                    }
                }
                else
                {
                    // A table with no child elements loses its figure under the same parent rule.
                    XElement figure = tables[i].Parent;
                    if (figure.Name.LocalName.Equals("figure"))
                    {
                        figure.Remove();
                        isFixed = true;
                    }
                }
            }

            foreach (XElement figureElement in parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("div") && el.Parent.Name.LocalName.Equals("figure")))
            {
                if (FixFigurePosition(figureElement.Descendants().Where(el => el.Name.LocalName.Equals("img"))))
                {
                    isFixed = true;
                }
            }

            foreach (XElement tableElement in parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("table") && el.Parent.Name.LocalName.Equals("figure")))
            {
                if (FixFigurePosition(tableElement.Descendants().Where(el => el.Name.LocalName.Equals("img"))))
                {
                    isFixed = true;
                }
            }

            // Remove incorrect tag
            if (RemoveIncorrectTag(parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("span"))))
            {   
                // Save if incorrect tag fix.
                isFixed = true;
            }

            // Corrections of font tag, line feed and tab.
            XNode currentNode = parser.Document.FirstNode;
            // Walks only the document's top-level nodes, and an element among them is reparsed
            // whole from its string form. The document must have a first node.
            do
            {
                   if (currentNode.NodeType == XmlNodeType.Element)
                {
                    string orgElement = currentNode.ToString();
                    string roughElement = Regex.Replace(orgElement, @"<font.*?>", string.Empty).Replace(@"</font>", string.Empty);
                    XElement element = ReplaceENSpace(roughElement);
                    // Only font removal decides the replacement. orgElement is compared with the
                    // string before ReplaceENSpace, so line-break cleanup reaches only elements
                    // that also held a font tag.
                    if (0 != orgElement.CompareTo(roughElement))
                    {
                        ((XElement)currentNode).ReplaceWith(element);
                        isFixed = true;
                    }
                }

                currentNode = currentNode.NextNode;
            }
            while (currentNode != null);

            // To detect empty "<p>" tag
            IEnumerable<XElement> emptyItems = parser.Document.Descendants().Where(el => el.Name.LocalName.Equals("p") && el.Value.Equals(string.Empty));
            // The query is lazy, so each First() sees the tree after the previous removal. The
            // null test never ends the loop: First() throws on an empty sequence, and the catch
            // below is what stops it. A p whose descendants hold no text, such as one holding only
            // an img, also has an empty Value and is removed.
            try
            {
                XElement target = emptyItems.First();
                while (target != null)
                {
                    target.Remove();
                    target = emptyItems.First();
                    isFixed = true;
                }
            }
            catch
            {
                // Do nothing.
            }

            return isFixed;
        }

        /// <summary>
        /// Match style by regular expression.
        /// </summary>
        /// <param name="orgAttr">Original attribute value.</param>
        /// <param name="roughAttr">Estimate attribute.</param>
        /// <param name="regexText">Verification content.</param>
        /// <param name="attrValue">Style verification value.</param>
        /// <returns>True -> Match</returns>
        private static bool MatchStyleText(string orgAttr, string roughAttr, string regexText, string attrValue)
        {
            bool isMatch = false;

            // attr.Value returns "border-top-width:0px; border-right-width:0px; border-bottom-width:0px; border-left-width:0px;".
            // Refactoring may not cover it.
            MatchCollection borderSet = Regex.Matches(orgAttr, regexText, RegexOptions.IgnoreCase);
            if (borderSet.Count != 0)
            {
                foreach (Match m in borderSet)
                {
                    // Only the first match is examined. It passes only when all four widths equal
                    // attrValue.
                    if (m.Groups["v1"].Value != attrValue || m.Groups["v1"].Value != m.Groups["v2"].Value
                        || m.Groups["v1"].Value != m.Groups["v3"].Value || m.Groups["v1"].Value != m.Groups["v4"].Value)
                    {
                        break;
                    }

                    isMatch = true;
                    break;
                }
            }
            else
            {
                // For Borderless format
                if (orgAttr.IndexOf(string.Format("{0}: {1};", roughAttr, attrValue)) > -1)
                {
                    isMatch = true;
                }
            }

            return isMatch;
        }

        /// <summary>
        /// Convert Half-width space at element.<br/>
        /// First, change element into string variable and parse half-width space.<br/>
        /// The parsing variable changes to XML at set.
        /// </summary>
        /// <remarks>
        /// If set to LINQ2XML where not take XML element, Half-width space + tab is remained.
        /// </remarks>
        /// <param name="element">HTML/XML Element.</param>
        /// <returns>Fixed element.</returns>
        private static XElement ReplaceENSpace(string element)
        {
            // Removes each line break together with the spaces after it, while tabs stay. Example:
            // "a\r\n    b" becomes "ab". PreserveWhitespace keeps the remaining spaces when
            // reparsing.
            return XElement.Parse(Regex.Replace(element.ToString(), "\r*\n[ ]*", string.Empty), LoadOptions.PreserveWhitespace);
        }

        /// <summary>
        /// Fix image position from caption phrase.
        /// </summary>
        /// The case occurs where image is not the first element line of caption at figure.
        /// <param name="imgs">Image tag element in a figure tag.</param>
        /// <returns>True -> Position moved. False -> No problem position.</returns>
        private static bool FixFigurePosition(IEnumerable<XElement> imgs)
        {
            XElement baseElement = null;
            List<XElement[]> remElements = new List<XElement[]>();

            // Fix image phrase position from caption <span>/<td> phrase.
            foreach (XElement img in imgs)
            {
                // Assume that there is no any case where the image tag is listed.
                XElement parent = img.Parent;
                string nodeName = parent.Name.LocalName.ToString().ToLower();
                // Walks up from the image until a td or div. A figure met on the way becomes the
                // block to move and is kept across images. The first span with an id is where it
                // goes.
                while (nodeName != "td" && nodeName != "div")
                {
                    if (nodeName == "figure")
                    {
                        baseElement = parent;
                    }

                    parent.Attribute("id");
                    if (nodeName == "span" && parent.Attribute("id") != null)
                    {
                        XElement[] moveHighElement = new XElement[] { parent, baseElement };
                        if (baseElement != null)
                        {
                            remElements.Add(moveHighElement);
                        }

                        break;
                    }

                    parent = parent.Parent;
                    nodeName = parent.Name.LocalName.ToString().ToLower();
                }
            }

            for (int i = 0; i < remElements.Count; i++)
            {
                // Move img position.
                remElements[i][0].AddBeforeSelf(remElements[i][1]);
                remElements[i][1].Remove();
            }

            if (remElements.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove Incorrect tags.<br/>
        /// Incorrect tag pattern:
        /// Pattern ... style: line-height
        /// Pattern ... <br/>
        /// </summary>
        /// <param name="spans">Tag list of span element.</param>
        /// <returns>True -> Tag removed.</returns>
        private static bool RemoveIncorrectTag(IEnumerable<XElement> spans)
        {
            bool isRemoved = false;

            if (spans != null)
            {
                XElement prevElement = null;
                foreach (XElement span in spans)
                {
                    // Unnecessary substitution of style tag
                    // Don't remove by "style: line-height:" that changed at authoring tool.
                    if (RemoveTag(span, "br"))
                    {
                        isRemoved = true;
                    }

                    if (span.Attribute("style") != null && span.Attribute("style").Value.IndexOf("line-height") >= 0)
                    {
                        if (span.Attribute("id") != null)   // Element has an anchor.
                        {
                            // In the former span element, remove the style attribute containing the line-height property.
                            span.SetAttributeValue("style", null);
                        }
                        else
                        {
                            span.SetAttributeValue("style", null);
                            if (prevElement != null)
                            {
                                // To remove the "<span>..</span>" and "<span>ab</span>cd" according to this process
                                // It is divided like "abcd" can not join phrase TextID at check.
                                string joinedPhrase = prevElement.Value;
                                // Replaces the previous span's children with their joined text.
                                // Example: <span><b>ab</b>cd</span> becomes <span>abcd</span>.
                                prevElement.RemoveNodes();
                                prevElement.SetValue(joinedPhrase);
                            }
                        }

                        isRemoved = true;
                        // Only the first span carrying line-height is handled per call. The loop
                        // stops here, right after the tree has changed.
                        break;
                    }

                    prevElement = span;
                }
            }

            return isRemoved;
        }

        /// <summary>
        /// Remove tag.<br/>
        /// Move after removing.
        /// </summary>
        /// <param name="elemnt">Element tag to check.</param>
        /// <param name="tagName">Target tag name.</param>
        /// <returns>True -> Tag Removed</returns>
        private static bool RemoveTag(XElement elemnt, string tagName)
        {
            bool isRemoved = false;
            // A deep copy is taken before removal. The comparer checks the whole subtree, so br
            // tags removed by the recursive calls below are caught too, and their return values
            // are not needed.
            XElement cloneEl = new XElement(elemnt);

            // Remove all tagName tag.
            elemnt.Elements().Where(el => el.Name.LocalName.Equals(tagName)).Remove();
            foreach (XElement el in elemnt.Elements())
            {
                RemoveTag(el, tagName);
            }

            // Compare element node and clone node to judge remove tag.
            // In this topic, "overwritten" object is a previous XML node.
            XNodeEqualityComparer compare = new XNodeEqualityComparer();
            if (!compare.Equals(elemnt, cloneEl))
            {
                isRemoved = true;
            }

            return isRemoved;
        }

        /// <summary>
        /// Check the phrase that a table and a image block contain. <br/>
        /// "elementlist" has a element tag holding TextID included "span", "img" or "figcaption" tag element.
        /// </summary>
        /// <param name="element">Target element that is a table or a image block tag.</param>
        /// <param name="elementlist">Phrase TextID order by table or image block.</param>
        /// <param name="isImage">Focusing at image block.</param>
        /// <returns>
        /// True -> Target element contain phrase element or previous sibling node phrase element.
        /// False -> Not found "id" attribute at a table or a image block and previous sibling node.
        /// </returns>
        private static bool CheckContainPhrase(XElement element, List<XElement> elementlist, bool isImage)
        {
            // "span" element at a table and a image block.
            foreach (XElement tableChildSpanElement in element.Descendants().Where(el => el.Name.LocalName.Equals("span") || el.Name.LocalName.Equals("img") || el.Name.LocalName.Equals("figcaption")))
            {
                if (tableChildSpanElement.Name.LocalName.Equals("img"))
                {
                    isImage = true;
                }

                XAttribute idAttr = tableChildSpanElement.Attribute("id");
                if (idAttr != null && !string.IsNullOrEmpty(idAttr.Value))
                {
                    elementlist.Add(tableChildSpanElement);
                }
            }

            // isImage is a copy passed by value, so setting it above affects only this call. An
            // image block with no id phrase passes here.
            if (elementlist.Count <= 0 && !isImage)                         // No image & no id in a table and a image block.
            {
                // To check p element and toranslated space phrase.
                for (XNode previous = element.Parent.PreviousNode; previous != null && previous is XElement; previous = previous.PreviousNode)
                {
                    // Among Descendants, "id" attribute elements are stored in a list.
                    IEnumerable<XElement> selectedElements = ((XElement)previous).Descendants().Where(el => el.Attribute("id") != null);
                    if (selectedElements.Count() > 0)
                    {
                        // Tag ids are reversely entered and the last val is use when check previous phrase id.
                        checkBookEditErrorTextID = selectedElements.Last().Attribute("id").Value;
                        break;
                    }
                }

                if (element.Name.LocalName.Equals("table"))
                {
                    // Does it exist or not when tr tag isn't written in table tag? If yes, contain phrase.
                    if (element.Descendants().Where(el => el.Name.LocalName.Equals("tr")).Count() == 0)
                    {
                        // A table without rows passes.
                        return true;
                    }

                    // If there is no td tag in table tag, it is permitted for checking phrase grammar.
                    IEnumerable<XElement> tableCellTags = element.Descendants().Where(el => el.Name.LocalName.Equals("td"));
                    if (tableCellTags.Count() == 0)
                    {
                        // A table without cells passes.
                        return true;
                    }

                    // Judge border setting.
                    foreach (XElement tableCellElement in tableCellTags)
                    {
                        if (tableCellElement.Attribute("style") == null)
                        {
                            break;  // For modify, old tolk can pass check.
                        }

                        // Verify that the border property is 0 pixels.
                        string orgAttr = tableCellElement.Attribute("style").Value;
                        string roughAttr = "border-width";
                        string regexText = @"(?<a1>border-(top|right|bottom|left)-width): (?<v1>\d+px);.+(?<a2>border-(top|right|bottom|left)-width): (?<v2>\d+px);.+(?<a3>border-(top|right|bottom|left)-width): (?<v3>\d+px);.+(?<a4>border-(top|right|bottom|left)-width): (?<v4>\d+px);?";
                        if (!MatchStyleText(orgAttr, roughAttr, regexText, "0px"))
                        {
                            break;
                        }

                        return true;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Check files that exist in reference to audio files from the list TextElement.
        /// </summary>
        /// <param name="phraselist">List of BaseElement.</param>
        /// <returns>
        /// True -> without fault.
        /// False -> non existent referenced audio file.
        /// </returns>
        private static bool CheckAudioLength(List<BaseElement> phraselist)
        {
            // Every entry must be a TextElement, because the typed foreach cast throws otherwise.
            foreach (TextElement phrase in phraselist)
            {
                if (phrase.Voice != string.Empty)
                {
                    int playTime = RecordSoundSingleton.Instance.GetPlayTime(phrase.Voice, 0, 0);
                    if (playTime < 1)       // Changed according to the fact that ".unf" is a fast file.
                    {
                        // Faulty reference to audio files.
                        checkBookEditErrorTextID = phrase.TextID;
                        checkBookEditErrorResult = "Audiofileunjust";
                        return false;
                    }

                    // The voice offset may not exceed the play time reported for the file.
                    if (playTime < phrase.VoiceOffset)
                    {
                        // Audio file reference too long
                        checkBookEditErrorTextID = phrase.TextID;
                        checkBookEditErrorResult = "Audiofileunjust";
                        return false;
                    }
                }
            }

            return true;
        }

        private static void CheckDirection()
        {
        }

        /// <summary>
        /// Event handler that converts an HTML file by specifying an export directory.
        /// </summary>
        /// <param name="sender">Converter.</param>
        /// <param name="args">Copy source and copy destination.</param>
        /// <returns>Event handling result information.</returns>
        private static string Converter_ConvertCopyFile(object sender, SimpleEventArgs<string[]> args)
        {
            string imagesPath = CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
            string from = args.Value[0];
            string to = args.Value[1];
            string copyToPath = string.Empty;

            // Order matters here. An ebook_ file goes to Styles even when it is a css file, and
            // the DAISY css names are tested before the general css rule.
            if (Path.GetFileName(to).StartsWith("ebook_", StringComparison.OrdinalIgnoreCase))
            {
                // ebook_ Copy css which is starting with it to Styles in OEBPS
                string stylesPath = CommonFunctions.GetStylesPath(Path.GetDirectoryName(from));
                if (!Directory.Exists(stylesPath))
                {
                    Directory.CreateDirectory(stylesPath);
                }

                copyToPath = Path.Combine(stylesPath, Path.GetFileName(to));
            }
            else if (Path.GetFileName(to).Equals(Resources.ExportDAISY202CssFileName) || Path.GetFileName(to).Equals(Resources.ExportDAISY202CssFileNameVertical) || Path.GetFileName(to).Equals(Resources.ExportDAISY202PageHiddenCssFileName) || Path.GetFileName(to).Equals(Resources.ExportDAISY202PageHiddenCssFileNameVertical))
            {
                copyToPath = Path.Combine(Path.GetDirectoryName(from), Path.GetFileName(to));
            }
            else if (0 <= to.IndexOf(".css", StringComparison.OrdinalIgnoreCase) ||
                     0 <= to.IndexOf(".xsl", StringComparison.OrdinalIgnoreCase) ||
                     0 <= to.IndexOf(".res", StringComparison.OrdinalIgnoreCase))
            {
                // Keeps the source's base name with the target's extension. Example: from
                // "out\book.html" and to "x\style.css" gives "out\book.css". The tests find
                // ".css", ".xsl" or ".res" anywhere in the path, not only at the end.
                copyToPath = Path.Combine(Path.GetDirectoryName(from), Path.GetFileNameWithoutExtension(from) + Path.GetExtension(to));
            }
            else if (0 <= to.IndexOf(imagesPath))       // Image file.
            {
                // Copy image to Images
                string imageFullPath = string.Empty;
                // Path.Combine of one part returns it unchanged. An OEBPS folder beside the source
                // selects the EPUB images folder.
                if (Directory.Exists(Path.Combine(new string[] { Path.GetDirectoryName(from) + "\\OEBPS" })))
                {
                    imageFullPath = CommonFunctions.GetImagesPath(Path.GetDirectoryName(from));
                }
                else
                {
                    imageFullPath = CommonFunctions.GetImagePath(Path.GetDirectoryName(from));
                }

                if (!Directory.Exists(imageFullPath))
                {
                    Directory.CreateDirectory(imageFullPath);
                }

                copyToPath = Path.Combine(imageFullPath, Path.GetFileName(to));
            }
            else
            {
                copyToPath = Path.Combine(Path.GetDirectoryName(from), Path.GetFileName(to));
            }

            // As page hidden is the same as the normal image if referencing image.
            return copyToPath.Replace(Properties.Resources.ExportPageHiddenString, string.Empty);
        }

        /// <summary>
        /// Event handler for voice synthesis.
        /// </summary>
        /// <param name="sender">Converter.</param>
        /// <param name="args">text phrase.</param>
        /// <returns>Voice synthesis audio.</returns>
        private static object Converter_ConvertText2Audio(object sender, SimpleEventArgs<TextElement> args)
        {
            int ttsType = args.Value.TtsType;  // To record TTS sound settings before synthesis.

            // Make synthetic TTS audio.
            AudioElement element = text2audio.Convert(args.Value);
            // Convert may change TtsType on the phrase, and comparing with the earlier value shows
            // whether synthesis changed the setting.
            if (args.Value.TtsType != ttsType)
            {
                // A first synthesis is recorded only when it differs from the default, while a
                // change to an existing setting is always recorded.
                if (ttsType == 0)           // TTS has not been synthesized until now.
                {
                    int defaultSoundType = 0;
                    // TextType is a flag set, and any navigation bit selects the skip voice
                    // default.
                    if (0 < (args.Value.TextType & ElementType.Skippable))   // It is skip sound phrase.
                    {
                        defaultSoundType = Settings.Default.SkipVoiceType;
                    }
                    else
                    {
                        defaultSoundType = Settings.Default.NormalVoiceType;
                    }

                    if (args.Value.TtsType != defaultSoundType)  // When TTS is synthesized against the default setting;
                    {
                        // TTSset color changes
                        ttsChangedElementList.Add(new string[] { args.Value.Url, args.Value.TextID });
                    }
                }
                else                        // If TTS was composed until now.
                {
                    // TTSset color changes
                    ttsChangedElementList.Add(new string[] { args.Value.Url, args.Value.TextID });
                }
            }

            return element;
        }

        /// <summary>
        /// Event handler for obtain XML export property.
        /// </summary>
        /// <param name="sender">Converter.</param>
        /// <param name="args">Target html path and text phrase ID.</param>
        /// <returns>Property for export xml.</returns>
        private static object Converter_Html2XmlGetXmlConvertInfo(object sender, SimpleEventArgs<string[]> args)
        {
            string htmlLocation = args.Value[0];

            if (orderdHtmlXmlMap.Contains(htmlLocation))
            {
                Dictionary<string, string[]> exportCovertInfo = GetXmlExportData(htmlLocation).GetMap();
                if (exportCovertInfo != null)
                {
                    // Returns the array stored by Converter_ConvertText: the new TextID, the SMIL
                    // reference and a null third slot.
                    if (args.Value[1] != null && exportCovertInfo.ContainsKey(args.Value[1]))
                    {
                        return exportCovertInfo[args.Value[1]];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Event handler for obtain table number at DIASY SMIL export.
        /// </summary>
        /// <param name="sender">Converter.</param>
        /// <param name="args">Html path and target element id.</param>
        /// <returns>Table id if content is table phrase.</returns>
        private static object Converter_Html2XmlRequestTableID(object sender, SimpleEventArgs<string[]> args)
        {
            // The file is reloaded on each call. First() throws when no element has the requested
            // id.
            XElement tableChildSpanElement = XDocument.Load(args.Value[0]).Descendants().Where(
                el => el.Attribute("id") != null && (string)el.Attribute("id") == args.Value[1]).First();
            // Only a parent whose class is exactly "table" counts.
            if ("table".Equals((string)tableChildSpanElement.Parent.Attribute("class")))
            {
                return (string)tableChildSpanElement.Parent.Attribute("id");
            }

            return string.Empty;
        }

        /// <summary>
        /// Event handler that generates another order of SMIL for TOC item at export
        /// </summary>
        /// <param name="sender">Converter.</param>
        /// <param name="args">Name of html file including target element id.</param>
        /// <returns>
        /// True is the end of the final smil file near the internal processing flag.
        /// </returns>
        private static object Converter_Html2XmlIsLastHtml(object sender, SimpleEventArgs<string> args)
        {
            return IsLastHtml;
        }

        /// <summary>
        /// Get XMLExport data along the key.
        /// </summary>
        /// <param name="key">Key of dictionary.</param>
        /// <returns>XmlExportData class.</returns>
        private static XmlExportData GetXmlExportData(string key)
        {
            object[] keys = new object[orderdHtmlXmlMap.Keys.Count];
            XmlExportData xmlExportData = null;

            orderdHtmlXmlMap.Keys.CopyTo(keys, 0);
            for (int index = 0; index < orderdHtmlXmlMap.Keys.Count; index++)
            {
                if (((string)keys[index]).Equals(key))
                {
                    // The integer indexer of OrderedDictionary returns the value at that position,
                    // so it pairs with keys[index]. The result is null when the key is absent.
                    xmlExportData = (XmlExportData)orderdHtmlXmlMap[index];
                    break;
                }
            }

            return xmlExportData;
        }

        /// <summary>
        /// Get key name accroding to conversion number.
        /// </summary>
        /// <param name="num">Conversion number.</param>
        /// <returns>Key name in orderdHtmlXmlMap.</returns>
        private static string GetKeyName(int num)
        {
            if (orderdHtmlXmlMap.Keys.Count > num)
            {
                object[] keys = new object[orderdHtmlXmlMap.Keys.Count];
                orderdHtmlXmlMap.Keys.CopyTo(keys, 0);
                // num must not be negative, and a value past the end gives an empty string.
                return (string)keys[num];
            }

            return string.Empty;
        }

        /// <summary>
        /// Event handler for change table number changes at DIASY SMIL export.
        /// </summary>
        /// <param name="sender">Converter.</param>
        /// <param name="e">Conversion information.</param>
        private static void Converter_ConvertText(object sender, SimpleEventArgs<Dictionary<string, string>> e)
        {
            XmlExportData xmlExportData = null;

            // The map is created on the first call. Each HtmlPath gets one entry, kept in the
            // order first seen.
            if (orderdHtmlXmlMap == null)
            {
                orderdHtmlXmlMap = new OrderedDictionary();
            }
            else
            {
                xmlExportData = GetXmlExportData(e.Value["HtmlPath"]);
            }

            if (xmlExportData == null)
            {
                xmlExportData = new XmlExportData(e.Value["XmlName"], new Dictionary<string, string[]>());
                orderdHtmlXmlMap.Add(e.Value["HtmlPath"], xmlExportData);
            }

            // If not translated, add to mapping.
            if (!xmlExportData.GetMap().ContainsKey(e.Value["OldTextID"]))
            {
                xmlExportData.GetMap().Add(e.Value["OldTextID"], new string[] { e.Value["NewTextID"], e.Value["SmilRef"], null });
            }
        }

        /// <summary>
        /// Archive the book
        /// </summary>
        /// <param name="epubPath">EPUB3 path for archive.</param>
        private static void ArchiveEpub3(string epubPath)
        {
            // Archive epub3 data.
            string excludeFileType = "*.*";
            string directoryPath = Path.GetDirectoryName(epubPath);
            string directoryPathInArchive = string.Empty;
            bool recurseDirectories = true;

            // The template archive is only read, and the result is saved under epubPath, so the
            // template file stays as it was.
            using (ZipFile epub3 = ZipFile.Read(Path.Combine(Path.Combine(Settings.Default.AppDataPath, Resources.ApplicationDataEpub3FolderName), "mimetype.epub")))
            {
                // AsNecessary uses Shift_JIS only for entry names the default encoding cannot
                // hold.
                epub3.AlternateEncoding = Encoding.GetEncoding("shift_jis");
                epub3.AlternateEncodingUsage = ZipOption.AsNecessary;
                // Adds every file under the EPUB file's folder, subfolders included, with paths
                // relative to that folder.
                epub3.AddSelectedFiles(excludeFileType, directoryPath, directoryPathInArchive, recurseDirectories);
                epub3.Save(epubPath);
            }
        }
        #endregion <Methods>
    }
}
