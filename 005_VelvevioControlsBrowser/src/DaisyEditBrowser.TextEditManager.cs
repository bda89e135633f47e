// The TextEditManager members that return the JavaScript source of a helper function. The key
// scripts of DaisyEditBrowser.TextEditManager.KeyDown.cs append them to their own text; the other pieces write the same
// functions inline, and those that stand there are taken from there word for word.
namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected partial class TextEditManager
        {
            /// <summary>addrange(node, name): adds the nearest ancestor of node named name to the selection as a range.</summary>
            protected string AddrangeNode()
            {
                // The temporary br after a figure or ul exists only while selectNode and addRange
                // run, and it is removed right after. The name is compared with lowercased tag
                // names, so it must be passed in lower case. Only the first match on the climb
                // gets a range, and node itself counts; with no match nothing is added.
                return "function addrange(node, name){var selection = window.getSelection();if(selection != null){" +
                    "while(node != null){if(node.nodeType == Node.ELEMENT_NODE && node.tagName.toLowerCase() == name){" +
                    "var range = document.createRange();if(node.tagName.toLowerCase() == \"figure\" || node.tagName.toLowerCase() == \"ul\"){" +
                    "var br = document.createElement(\"br\");node.insertAdjacentElement(\"afterend\", br);" +
                    "}range.selectNode(node);selection.addRange(range);if(node.tagName.toLowerCase() == \"figure\" || node.tagName.toLowerCase() == \"ul\"){" +
                    "br.parentNode.removeChild(br);}break;}node = node.parentElement;}}}";
            }

            /// <summary>
            /// Returns the callback that runs after a delete. It compares the id list taken before
            /// the delete (ids) with getAllId() now, so the getAllId script must be present too. It
            /// then passes the removed ids and the phrase to select to {0}.deletePhrase.
            /// </summary>
            protected string CallbackDeletePhrase()
            {
                // Nothing happens unless window.{0} exists and the id count changed. pos stays -1
                // except where the caret is put at the start (0). Trace: ids [t1,t2,t3,t4] and
                // after [t1,t4] give phrase [t2,t3] and index 2. With currentid null, t4 is
                // selected, with pos 0 if isbegin. With currentid t3, which was removed, and
                // isbegin false, t1 is selected: the id before the first removed one. With
                // currentid t4 and isbegin true, t4 stays selected with pos 0 because t2 precedes
                // it.
                return "function callbackDeletePhrase(ids, currentid, isbegin){if(window.{0}){" +
                    "var after = getAllId();if(ids.length != after.length){var phrase = new Array();" +
                    "for(var i=0; i<ids.length; i++){if(after.indexOf(ids[i]) < 0){phrase.push(ids[i]);" +
                    "}}if(0 < phrase.length){var pos = -1;var selectid = \"\";var index = ids.indexOf(phrase[phrase.length - 1]);" +
                    "if(currentid == null){if(index < ids.length - 1){selectid = ids[index + 1];" +
                    "if(isbegin == true){pos = 0;}}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];" +
                    "}}else{if(phrase.indexOf(currentid) < 0){if(isbegin == false){index = ids.indexOf(phrase[0]);" +
                    "selectid = ids[index - 1];}else{selectid = currentid;if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){" +
                    "pos = 0;}}}else{if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];" +
                    "}else{if(index < ids.length - 1){selectid = ids[index + 1];pos = 0;}else{" +
                    "index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}}}{0}.deletePhrase(phrase, selectid, pos);" +
                    "}}}}";
            }

            protected string CheckInTableOrBox()
            {
                // Walks from node itself up through parentNode and returns true at the first TD or
                // DIV. tagName is compared in upper case, as the DOM reports it for HTML elements.
                // Text nodes are passed over, since their tagName is undefined.
                return "function checkInTableOrBox(node){var parnode = node;var isInBox = false;" +
                    "while(parnode != null){if (parnode.tagName == \"TD\"){isInBox = true;break;" +
                    "}if (parnode.tagName == \"DIV\"){isInBox = true;break;}parnode = parnode.parentNode;" +
                    "}return isInBox;}";
            }

            protected string CheckParentNode()
            {
                // Each node climbs to its nearest ancestor-or-self whose lowercased tag equals
                // parent. The result is true only when both climbs find one and it is the same
                // element, so two nodes in one td give true and nodes in sibling tds give false.
                return "function checkParentNode(parent, node1, node2){var parent1 = null;do{if(node1.nodeType == Node.ELEMENT_NODE){" +
                    "if(node1.tagName.toLowerCase() == parent){parent1 = node1;break;}}node1 = node1.parentNode;" +
                    "} while(node1 != null);var parent2 = null;do{if(node2.nodeType == Node.ELEMENT_NODE){" +
                    "if(node2.tagName.toLowerCase() == parent){parent2 = node2;break;}}node2 = node2.parentNode;" +
                    "} while(node2 != null);if(parent1 == null || parent2 == null){return false;" +
                    "}else if(parent1 != parent2){return false;}return true;}";
            }

            protected string DeleteEmptyChildren()
            {
                // Recurses depth-first, then removes any element child whose text is empty. figure
                // and br children are skipped, and a figure passed in is left as it is, so images
                // and line breaks, which have no text, are kept.
                return "function deleteEmptyChildren(node){if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){" +
                    "var nodes = node.childNodes;for(var i=0; i<nodes.length; i++){if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\")){" +
                    "continue;}if(nodes[i].hasChildNodes() == true){deleteEmptyChildren(nodes[i]);" +
                    "}if(nodes[i].nodeType == Node.ELEMENT_NODE){if(nodes[i].textContent.length == 0){" +
                    "node.removeChild(nodes[i]);}}}}}";
            }

            protected string DeleteEmptyElement()
            {
                // With node null, the selection's anchor is used. After clearing empty descendants
                // it climbs: text nodes just move to their parent. An element with no text, other
                // than td, div or figure, is removed, and the climb continues to the parent only
                // when that removal left it empty. Trace: a caret in an empty b inside an
                // otherwise empty span, inside a p with other text. The b is removed, the span is
                // now empty and is removed, and the p still has children, so the loop stops.
                return "function deleteEmptyElement(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}}if(node != null){deleteEmptyChildren(node);while(node != null){if(node.nodeType == Node.ELEMENT_NODE){" +
                    "var parent = node.parentNode;if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){" +
                    "parent.removeChild(node);if(parent.hasChildNodes() == true){break;}else{" +
                    "node = parent;}}else{break;}}else{node = node.parentNode;}}}}";
            }

            /// <summary>deleteEmptyRuby(): removes each ruby of the caret's phrase whose base text is gone, which a delete can leave behind with only its rt.</summary>
            protected string DeleteEmptyRuby()
            {
                // Needs getPhraseNode, getRubyBaseLength and getRubyLength. The loop runs from the
                // end because getElementsByTagName returns a live collection that shrinks as
                // rubies are removed.
                return "function deleteEmptyRuby(){var phrase = getPhraseNode(null);if(phrase != null){" +
                    "var rubys = phrase.getElementsByTagName(\"ruby\");for(var i=rubys.length - 1;" +
                    " 0 <= i; i--){if(getRubyBaseLength(rubys[i]) == 0){rubys[i].parentNode.removeChild(rubys[i]);" +
                    "}}}}";
            }

            protected string DivedParagraph()
            {
                // Splits the p that holds phrase into two paragraphs, using isPhraseNode to find
                // the neighbouring phrase sibling. With before true, phrase starts the new
                // paragraph and the previous phrase ends the old one; with before false, phrase
                // ends the old one. Trace with p [s1, text, s2, s3]: divedParagraph(s2, true)
                // moves s2 and s3 and leaves text behind, while divedParagraph(s1, false) moves
                // text, s2 and s3. It returns false and changes nothing when there is no such
                // neighbour or the parent isn't a p.
                return "function divedParagraph(phrase, before){var endphrase = null;var startphrase = null;" +
                    "if(before == true){startphrase = phrase;while(phrase.previousSibling != null){" +
                    "if(isPhraseNode(phrase.previousSibling) == true){endphrase = phrase.previousSibling;" +
                    "break;}else{phrase = phrase.previousSibling;}}}else{endphrase = phrase;" +
                    "while(phrase.nextSibling != null){if(isPhraseNode(phrase.nextSibling) == true){" +
                    "startphrase = phrase.nextSibling;break;}else{phrase = phrase.nextSibling;" +
                    "}}}if(endphrase != null && startphrase != null){var beforeparag = endphrase.parentNode;" +
                    "if(beforeparag.nodeType == Node.ELEMENT_NODE && beforeparag.tagName.toLowerCase() == \"p\"){" +
                    "beforeparag.insertAdjacentHTML(\"afterend\", \"<p/>\");var afterparag = beforeparag.nextSibling;" +
                    "var movenode = startphrase.previousSibling;if(before == false){movenode = endphrase;" +
                    "}while(movenode.nextSibling != null){var node = movenode.nextSibling;beforeparag.removeChild(node);" +
                    "afterparag.appendChild(node);}return true;}}return false;}";
            }

            protected string GetAllId()
            {
                // Keeps, in document order, only ids that are a t followed by digits, in either
                // case. "t12" and "T12" pass; "t1a" and "tx" do not. callbackDeletePhrase compares
                // two of these lists, one taken before a delete and one after.
                return "function getAllId(){var elements = document.querySelectorAll(\"\\[id\\]\");" +
                    "var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
                    "ids.push(elements[i].id);}}return ids;}";
            }

            protected string GetAnchorPhrase()
            {
                // Returns the nearest span with a non-empty id around the selection's anchor, the
                // anchor node itself included. It returns null when there is no selection, no
                // anchor, or no such span.
                return "function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){" +
                    "var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                    "return node;}}node = node.parentNode;}while(node != null);}return null;" +
                    "}";
            }

            protected string GetCurrentBox()
            {
                // getFirstFigure is nested, so this script stands alone. It keeps climbing after a
                // match and so returns the outermost figure around the caret. The first div inside
                // that figure, in document order, is returned only when its style attribute
                // contains "border-"; otherwise, or with no figure, the result is null.
                return "function getCurrentBox(){var figure = getFirstFigure(null);if(figure == null){" +
                    "return null;}else{var elements = figure.getElementsByTagName(\"div\");if(elements[0] != null && elements[0].getAttribute(\"style\") != null && elements[0].getAttribute(\"style\").indexOf(\"border-\") >= 0){" +
                    "return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;" +
                    "if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){" +
                    "node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;" +
                    "}while(node != null);return figueNode;}}";
            }

            protected string GetCurrentFigure()
            {
                // Unlike getFirstFigure inside getCurrentBox, this stops at the nearest figure,
                // node itself included. With node null it starts from the selection's anchor.
                return "function getCurrentFigure(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){" +
                    "return node;}}node = node.parentNode;}while(node != null);return null;" +
                    "}";
            }

            protected string GetCurrentFrame()
            {
                // Returns the nearest td or div, the same pair checkInTableOrBox tests, but as the
                // element instead of a flag.
                return "function getCurrentFrame(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){" +
                    "return node;}}node = node.parentNode;}while(node != null);return null;" +
                    "}";
            }

            protected string GetCurrentHeading()
            {
                // The regex accepts h1 to h6, with either case of the h.
                return "function getCurrentHeading(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                    "return node;}}node = node.parentNode;}while(node != null);return null;" +
                    "}";
            }

            protected string GetCurrentImg()
            {
                // Looks only at direct children of the nearest figure and returns the first img
                // among them. Its own nested getCurrentFigure shadows any outer one, so the script
                // needs nothing else.
                return "function getCurrentImg(){var figure = getCurrentFigure(null);if(figure == null){" +
                    "return null;}else{var children = figure.childNodes;for (var i = 0; i < children.length;" +
                    " i++){if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){return children[i];" +
                    "}}}return null;function getCurrentFigure(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){" +
                    "return node;}}node = node.parentNode;}while(node != null);return null;" +
                    "}}";
            }

            protected string GetCurrentList()
            {
                // Returns null at once when there is no anchor. Otherwise it returns the nearest
                // ul, node itself included, so nested lists give the innermost one.
                return "function getCurrentList(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}else{return null;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ul\"){" +
                    "return node;}}node = node.parentNode;}while(node != null);return null;" +
                    "}";
            }

            protected string GetCurrentPhrase()
            {
                // Only an alias, so any script that includes it must also carry getAnchorPhrase.
                return "function getCurrentPhrase(){return getAnchorPhrase();}";
            }

            protected string GetExtractText()
            {
                // Copies, rather than moves, the first range's contents into a detached span and
                // returns its innerText, so the document is left unchanged.
                return "function getExtractText(){var selection = window.getSelection();if(selection != null){" +
                    "var range = selection.getRangeAt(0);if(range != null){var span = document.createElement(\"span\");" +
                    "var contents = range.cloneContents();span.appendChild(contents);return span.innerText;" +
                    "}}return null;}";
            }

            protected string GetFocusPhrase()
            {
                // Mirrors getAnchorPhrase from the focus end. With a selection made backwards the
                // focus comes first in the document, so anchor and focus don't map to start and
                // end.
                return "function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){" +
                    "var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                    "return node;}}node = node.parentNode;}while(node != null);}return null;" +
                    "}";
            }

            protected string GetHeadingPhrase()
            {
                // Depends on isHeadingPhrase and getCurrentPhrase. It returns the caret's phrase
                // only when that phrase sits inside an h1 to h6.
                return "function getHeadingPhrase(){if(isHeadingPhrase(null) == true){return getCurrentPhrase();" +
                    "}return null;}";
            }

            /// <summary>getNextPhrase(id): the element with an id that follows the phrase id (the current phrase when null), as getPrevPhrase does backwards.</summary>
            protected string GetNextPhrase()
            {
                // Searches every element under body in document order, not only spans. The first
                // later element with a non-empty id other than "altid" is returned. The outer loop
                // stops one short of the end, since the last element has nothing after it. The
                // result is null when the phrase isn't found.
                return "function getNextPhrase(id){var phrase = null;if(id == null){phrase = getCurrentPhrase();" +
                    "}else{phrase = document.getElementById(id);}if(phrase != null){var elements = document.body.getElementsByTagName(\"*\");" +
                    "for(var i=0; i<elements.length - 1; i++){if(elements[i].id != null && elements[i].id == phrase.id){" +
                    "for(var j=i+1; j<elements.length; j++){if(elements[j].id != null && elements[j].id.toLowerCase() != \"altid\" && 0 < elements[j].id.length){" +
                    "return elements[j];}}break;}}}return null;}";
            }

            protected string GetNodeOffset()
            {
                // Sums the text lengths of the nodes that come before anchor in a depth-first
                // walk. offset is a one-element array, so every recursion level adds to the same
                // slot. Returning false on reaching anchor unwinds every level. Trace: for a
                // phrase "ab"<b>"cd"</b>"ef" with anchor the text "ef", it adds 2, then 2, then
                // stops, giving 4; isDeletePhrase then adds anchorOffset.
                return "function getNodeOffset(offset, node, anchor){if(node == anchor){return false;" +
                    "}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){" +
                    "for(var i=0; i<node.childNodes.length; i++){if(getNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                    "return false;}}}}else{offset[0] += node.textContent.length;}}return true;" +
                    "}";
            }

            protected string GetNonRubyText()
            {
                // Works on a detached copy of innerHTML, so the page keeps its rt text. The copy's
                // rt contents are blanked and the remaining text is returned. Trace:
                // <ruby>ab<rt>xyz</rt></ruby>c gives "abc". Non-element nodes give null.
                return "function getNonRubyText(node){if(node.nodeType == Node.ELEMENT_NODE){var ruby = document.createElement(\"span\");" +
                    "ruby.innerHTML = node.innerHTML;var rts = ruby.getElementsByTagName(\"rt\");" +
                    "for(var i = 0; i < rts.length; i++){rts[i].textContent = \"\";}return ruby.textContent;" +
                    "}else{return null;}}";
            }

            protected string GetPhraseNode()
            {
                // Same climb as getAnchorPhrase, but node lets the caller start from any point.
                return "function getPhraseNode(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;" +
                    "}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                    "return node;}}node = node.parentNode;} while(node != null);return null;" +
                    "}";
            }

            protected string GetPrevPhrase()
            {
                // Mirror of getNextPhrase walking backwards. It starts at index 1, since the first
                // element has nothing before it, and returns the nearest earlier element with an
                // id other than "altid".
                return "function getPrevPhrase(id){var phrase = null;if(id == null){phrase = getCurrentPhrase();" +
                    "}else{phrase = document.getElementById(id);}if(phrase != null){var elements = document.body.getElementsByTagName(\"*\");" +
                    "for(var i=1; i<elements.length; i++){if(elements[i].id != null && elements[i].id == phrase.id){" +
                    "for(var j=i-1; 0 <= j; j--){if(elements[j].id != null && elements[j].id.toLowerCase() != \"altid\" && 0 < elements[j].id.length){" +
                    "return elements[j];}}break;}}}return null;}";
            }

            /// <summary>getRubyBaseLength(ruby): length of the base text of ruby, its text without the rt elements.</summary>
            protected string GetRubyBaseLength()
            {
                // Trace: a ruby whose textContent is "abxyz", with rt "xyz", gives 5 - 3 = 2. A
                // result of 0 means only the rt text is left.
                return "function getRubyBaseLength(ruby){return ruby.textContent.length - getRubyLength(ruby);" +
                    "}";
            }

            /// <summary>getRubyLength(ruby): length of the ruby text (the rt elements) of ruby.</summary>
            protected string GetRubyLength()
            {
                // Counts every rt inside ruby, nested ones too, since getElementsByTagName finds
                // all descendants.
                return "function getRubyLength(ruby){var length = 0;var rts = ruby.getElementsByTagName(\"rt\");" +
                    "for(var i=0; i<rts.length; i++){length += rts[i].textContent.length;}return length;" +
                    "}";
            }

            /// <summary>getRubyNode(anchor): the ruby around the anchor (true) or the focus of the selection. The scripts pass the end to the function itself.</summary>
            protected string GetRubyNode(bool anchor)
            {
                // Returns the nearest ruby ancestor-or-self of the chosen end, so a caret inside
                // the rt still finds its enclosing ruby.
                return "function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){" +
                    "var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;" +
                    "}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){" +
                    "return node;}}node = node.parentNode;} while(node != null);}return null;" +
                    "}";
            }

            protected string IsAnchorCaretInRuby2()
            {
                // True when the anchor lies in an rt or a ruby, whichever the climb meets first;
                // false when it meets neither.
                return "function isAnchorCaretInRuby2(){var selection = window.getSelection();" +
                    "if(selection != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"rt\"){return true;}if(node.tagName.toLowerCase() == \"ruby\"){" +
                    "return true;}}node = node.parentNode;} while(node != null);}return false;" +
                    "}";
            }

            /// <summary>isBoxNode(node): whether node is a div, the content element of a box.</summary>
            protected string IsBoxNode()
            {
                // Any div counts as a box here, while getCurrentBox also requires a "border-"
                // style.
                return "function isBoxNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"div\"){return true;}}return false;}";
            }

            protected string IsBreakNode()
            {
                // Like the other is...Node tests, null or non-element input gives false instead of
                // an error.
                return "function isBreakNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"br\"){return true;}}return false;}";
            }

            /// <summary>isDeletePhrase(forward): whether the delete (forward) or backspace about to run empties the anchor phrase: a selection over all its text, or a caret next to its only character.</summary>
            protected string IsDeletePhrase()
            {
                // Trace: with phrase text "a" and the caret at offset 0, delete gives 1 <= 1 && 0
                // < 1, which is true, while backspace gives 0 < 0, which is false. The offset is
                // compared with textContent, which counts rt text, while length leaves it out.
                // With a range, the result is true once the selected text is at least as long as
                // the phrase's base text.
                return "function isDeletePhrase(forward){var selection = window.getSelection();" +
                    "var phrase = getAnchorPhrase();if(selection != null && phrase != null){" +
                    "var length = getNonRubyText(phrase).length;if(selection.isCollapsed == true){" +
                    "var offset = new Array(1);offset[0] = 0;getNodeOffset(offset, phrase, selection.anchorNode);" +
                    "offset[0] += selection.anchorOffset;if(forward == true){return length <= 1 && offset[0] < phrase.textContent.length;" +
                    "}return length <= 1 && 0 < offset[0];}return length <= selection.toString().length;" +
                    "}return false;}";
            }

            protected string IsFigcaptionPhrase()
            {
                // With node null it returns false when there is no selection. Otherwise it climbs
                // from node, or from the anchor, to the first figcaption.
                return "function isFigcaptionPhrase(node){if(node == null){var selection = window.getSelection();" +
                    "if(selection == null){return false;}else{node = selection.anchorNode;}}do{" +
                    "if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figcaption\"){" +
                    "return true;}}node = node.parentNode;}while(node != null);return false;" +
                    "}";
            }

            protected string IsFigureInImg()
            {
                // Checks direct children only, so an img wrapped in another element isn't found. A
                // null figure gives false.
                return "function isFigureInImg(figure){if(figure == null){return false;}else{var children = figure.childNodes;" +
                    "for (var i = 0; i < children.length; i++){if(children[i].tagName.toLowerCase() == \"img\"){" +
                    "return true;}}}return false;}";
            }

            protected string IsFigurePhrase()
            {
                // Defaults to the caret's phrase via getCurrentPhrase. It returns true when any
                // ancestor is a figure, whatever that figure contains.
                return "function isFigurePhrase(node){if(node == null){node = getCurrentPhrase();" +
                    "}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){" +
                    "return true;}}node = node.parentNode;} while(node != null);return false;" +
                    "}";
            }

            protected string IsFocusCaretInRuby2()
            {
                // Same test as isAnchorCaretInRuby2, made from the focus end.
                return "function isFocusCaretInRuby2(){var selection = window.getSelection();if(selection != null){" +
                    "var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"rt\"){return true;}if(node.tagName.toLowerCase() == \"ruby\"){" +
                    "return true;}}node = node.parentNode;} while(node != null);}return false;" +
                    "}";
            }

            protected string IsHeadingNode()
            {
                // Tests node itself only, while isHeadingPhrase climbs through the ancestors.
                return "function isHeadingNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}return false;" +
                    "}";
            }

            protected string IsHeadingPhrase()
            {
                // Unlike isFigurePhrase and isListPhrase, this returns false when there is no
                // current phrase.
                return "function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();" +
                    "if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;" +
                    "}while(node != null);return false;}";
            }

            protected string IsListPhrase()
            {
                // True when the phrase, or node, lies anywhere inside an li.
                return "function isListPhrase(node){if(node == null){node = getCurrentPhrase();" +
                    "}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"li\"){" +
                    "return true;}}node = node.parentNode;} while(node != null);return false;" +
                    "}";
            }

            protected string IsParagraphNode()
            {
                return "function isParagraphNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"p\"){return true;}}return false;}";
            }

            protected string IsPhraseNode()
            {
                // Defines a phrase for these scripts: a span with a non-empty id, the same test
                // getAnchorPhrase and getPhraseNode use.
                return "function isPhraseNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                    "return true;}}return false;}";
            }

            protected string IsRubyTextNode()
            {
                return "function isRubyTextNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"rt\"){return true;}}return false;}";
            }

            protected string IsSectionNode()
            {
                return "function isSectionNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"section\"){return true;}}return false;" +
                    "}";
            }

            protected string IsSelectedPhrases()
            {
                // True when anchor and focus fall in different phrases, and also when only one end
                // is in a phrase. A caret, or a selection inside one phrase, gives false.
                return "function isSelectedPhrases(){var anchorphrase = getAnchorPhrase();var focusphrase = getFocusPhrase();" +
                    "return (anchorphrase != focusphrase);}";
            }

            /// <summary>isTableDataNode(node): whether node is a td.</summary>
            protected string IsTableDataNode()
            {
                return "function isTableDataNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                    "if(node.tagName.toLowerCase() == \"td\"){return true;}}return false;}";
            }

            /// <summary>isTextNode(node): whether node is a text node.</summary>
            protected string IsTextNode()
            {
                return "function isTextNode(node){if(node != null && node.nodeType == Node.TEXT_NODE){" +
                    "return true;}return false;}";
            }

            protected string JoinParagraph()
            {
                // Acts only on adjacent siblings, in either order. The pair is swapped so that
                // para1 is the earlier one. para2's children then move in order to the end of
                // para1, and para2 is removed. Non-adjacent paragraphs are left untouched.
                return "function joinParagraph(para1, para2){if(para1.nextSibling == para2 || para2.nextSibling == para1){" +
                    "if(para2.nextSibling == para1){var node = para1;para1 = para2;para2 = node;" +
                    "}while(para2.firstChild != null){var node = para2.firstChild;para2.removeChild(node);" +
                    "para1.appendChild(node);}para2.parentNode.removeChild(para2);}}";
            }

            /// <summary>moveCaretNextNodeTop(node): puts the caret at the top of the sibling after node inside its phrase, as moveCaretPrevNodeBottom does backwards; false when node ends the phrase.</summary>
            protected string MoveCaretNextNodeTop()
            {
                // Climbs while the current node is the last child; reaching a phrase span on the
                // way means node was at the phrase's end. When the next sibling has children, the
                // caret goes before the contents of its first child. Otherwise it goes at offset 0
                // of the sibling itself.
                return "function moveCaretNextNodeTop(node){var next = node;while(next.nextSibling == null){" +
                    "next = next.parentNode;if(next.nodeType == Node.ELEMENT_NODE && next.tagName.toLowerCase() == \"span\" && next.id != null && 0 < next.id.length){" +
                    "return false;}}var selection = window.getSelection();if(selection != null){" +
                    "if(next.nextSibling.hasChildNodes() == true){selection.selectAllChildren(next.nextSibling.firstChild);" +
                    "selection.collapseToStart();}else{selection.collapse(next.nextSibling, 0);" +
                    "}return true;}return false;}";
            }

            /// <summary>moveCaretNextTop(): puts the caret at the top of the node after it, or of the next phrase, as moveCaretPrevBottom does backwards.</summary>
            protected string MoveCaretNextTop()
            {
                // Descends through first children to the deepest leaf, so the caret lands inside
                // text. It needs getNextPhrase, which in turn needs getCurrentPhrase and
                // getAnchorPhrase.
                return "function moveCaretNextTop(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){" +
                    "var next = selection.anchorNode.nextSibling;if(next == null){next = getNextPhrase(null);" +
                    "}if(next != null){while(next.hasChildNodes()){next = next.firstChild;}selection.collapse(next, 0);" +
                    "return true;}}return false;}";
            }

            protected string MoveCaretNode()
            {
                // Clears any existing ranges first, then collapses to offset 0 of node, which is
                // its start. The only false case is when there is no selection.
                return "function moveCaretNode(node){var selection = window.getSelection();if(selection != null){" +
                    "selection.removeAllRanges();selection.collapse(node, 0);return true;}return false;" +
                    "}";
            }
        }
    }
}
