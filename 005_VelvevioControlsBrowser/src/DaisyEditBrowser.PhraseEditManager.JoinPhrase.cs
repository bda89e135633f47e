/*
 * Merges several phrase spans on the page shown in the Awesomium view into the first of them.
 * JoinPhrase checks that every id exists in the document. It reads each phrase as a list of
 * characters tagged with their nested element markup, removes the other phrases from the page, and
 * rewrites the first phrase's inner HTML from the gathered characters. Each step runs as a
 * JavaScript function built from source and called through a dynamic JSObject, all under the write
 * side of slimLock.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Velvevio.Controls.Browser
{
  public partial class DaisyEditBrowser : DaisyViewBrowser
  {
    protected partial class PhraseEditManager
    {
      /// <summary>
      /// Returns false when the ids are null or empty, when any id is missing from the page, or
      /// when an exception is thrown. On success it returns true and deleteids holds the ids taken
      /// out of the page.
      /// </summary>
      public bool JoinPhrase(string[] joinIds, ref string[] deleteids)
      {
        slimLock.EnterWriteLock();

        try
        {
          if(joinIds == null || joinIds.Length == 0)
            return false;

          // The ids are wrapped as JSValue so the same array can be passed to each script.
          var ids = Array.ConvertAll(joinIds, (value) => { return new JSValue(value); });

          // Every id is checked before anything changes, so a missing phrase leaves the page
          // untouched.
          dynamic jso = (JSObject)outer.ExecuteJavascriptWithResult("new Function('ids','for(var i=0; i<ids.length; i++){var elem = document.getElementById(ids[i]);if(elem == null){return false;}}return true;')");

          using(jso)
          {
            var result = jso(ids);

            if(result == false)
              return false;
          }

          var name = GetType().Name;
          // For each phrase, parceDecoration yields one string per character: the character
          // followed by a bracket for every element between the phrase and the text. Each bracket
          // holds the tag name, the class, and either the quoted style or, for ruby, the shared
          // node counter. The phrase's own element is left out, so a phrase containing <b
          // class="x">a</b> yields "a[b,x,]".
          dynamic collect = (JSObject)outer.ExecuteJavascriptWithResult("new Function('ids','var nodeindex = new Array(1);nodeindex[0] = 0;var result = new Array();for(var i=0; i<ids.length; i++){var phrase = document.getElementById(ids[i]);if(phrase != null){result.push(parceDecoration(phrase, \"\", false, nodeindex));}}return result;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";if(node.className != null){decoration += node.className;}decoration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){decoration += nodeindex;}else if(node.hasAttribute(\"style\") == true){decoration += \"\\'\";decoration += node.getAttribute(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{decoration += \"[\" + node.localName + \",,]\";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')");

          using(collect)
          {
            // The script replaces the phrase's inner HTML. When the phrase lies inside an h1 to h6
            // heading and the callback object exists on window, it reports the new text, with rt
            // readings blanked, through editCaption. The class name read above is passed with the
            // script to Func.SetCallbackObject.
            dynamic write = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('id','text', 'var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){phrase.innerHTML = text;if(window.{0} && isHeadingPhrase(phrase) == true){{0}.editCaption(phrase.id, getNonRubyText(phrase));}}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function getNonRubyText(node){if(node.nodeType == Node.ELEMENT_NODE){var ruby = document.createElement(\"span\");ruby.innerHTML = node.innerHTML;var rts = ruby.getElementsByTagName(\"rt\");for(var i = 0; i < rts.length; i++){rts[i].textContent = \"\";}return ruby.textContent;}else{return null;}}')", name));

            using(write)
            {
              // Removes each given phrase unless its direct parent is a heading. It then prunes
              // ancestors left empty, except td, div and figure, and returns the ids it removed.
              dynamic delete = (JSObject)outer.ExecuteJavascriptWithResult("new Function('ids','var array = new Array();var bak = null;for(var i=0; i<ids.length; i++){var elem = document.getElementById(ids[i]);if(elem != null){var parent = elem.parentNode;if(parent.tagName.match(/^(h|H)[1-6]$/) != null){continue;}else{parent.removeChild(elem);if(bak != parent){if(bak != null){deleteEmptyElement(bak);}bak = parent;}array.push(ids[i]);}}}if(bak != null){deleteEmptyElement(bak);}return array;function deleteEmptyElement(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}if(node != null){deleteEmptyChildren(node);while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var parent = node.parentNode;if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){parent.removeChild(node);if(parent.hasChildNodes() == true){break;}else{node = parent;}}else{break;}}else{node = node.parentNode;}}}}function deleteEmptyChildren(node){if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){var nodes = node.childNodes;for(var i=0; i<nodes.length; i++){if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\")){continue;}if(nodes[i].hasChildNodes() == true){deleteEmptyChildren(nodes[i]);}if(nodes[i].nodeType == Node.ELEMENT_NODE){if(nodes[i].textContent.length == 0){node.removeChild(nodes[i]);}}}}}')");

              using(delete)
              {
                var text = new List<DecorationCharacter>();

                // Characters must be read before the delete script runs, because that script removes
                // the other phrases and they could no longer be found by id.
                var jsvalues = collect(ids);

                // The first id is the phrase that receives the joined text, so it is never passed
                // to the delete script.
                var remains = new List<JSValue>(ids);
                remains.RemoveAt(0);

                var removed = new List<string>();

                foreach(var value in delete(remains.ToArray()))
                  removed.Add((string)value);

                // jsvalues has one entry per id, in the same order, because the existence check
                // above ensured every phrase was found.
                for(int index = 0; index < jsvalues.Length; index++)
                {
                  // The first phrase always contributes; another phrase contributes only if it was
                  // removed. For ids a, b, c with b directly inside an h2, removed is [c], so the
                  // text of a then c is written into a, and b stays where it was.
                  if(index != 0 && !removed.Contains((string)ids[index]))
                    continue;

                  for(int offset = 0; offset < jsvalues[index].Length; offset++)
                  {
                    text.Add(new DecorationCharacter(jsvalues[index][offset]));
                  }
                }

                // Only the ids the delete script actually removed are reported as deleted.
                deleteids = removed.ToArray();

                // joinIds[0] is the same id as ids[0]; ConvertTagString turns the tagged
                // characters back into markup for that phrase.
                write(joinIds[0], DecorationCharacter.ConvertTagString(text));
              }
            }
          }

          return true;
        }
        catch
        {
          // Any exception from the scripts or the conversions ends in false.
          return false;
        }
        finally
        {
          // Released here so every return above, including the early ones, gives the lock back.
          slimLock.ExitWriteLock();
        }
      }
    }
  }
}
