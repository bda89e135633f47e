/*
 * Deletes phrase elements from the page's live document by their ids through JavaScript run in the
 * hosted Awesomium view, and reports which ids were actually removed. A guard script first refuses
 * the whole request if any target sits directly inside an h1–h6 heading. A second script then
 * removes the elements batch by batch and prunes the containers left empty. Both scripts run under
 * the manager's write lock, so this call is serialized against other users of that lock.
 */
#pragma warning disable 1591

namespace Velvevio.Controls.Browser {
	using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Forms;

	using Awesomium.Core;
using System.Linq;

	public partial class DaisyEditBrowser : Velvevio.Controls.Browser.DaisyViewBrowser {

        protected partial class PhraseEditManager {

            /// <summary>
            /// Returns true and sets deleteids to the removed ids, in removal order. Returns false
            /// for null or empty ids, when the heading check fails, or on any exception; in those
            /// cases deleteids is left as the caller passed it.
            /// </summary>
            public bool DeletePhrase( string[] ids, ref string[] deleteids ) {

                // The lock is released in the finally block, so the early returns inside try and
                // the exception path all leave it unlocked.
                slimLock.EnterWriteLock();

                try {

                    if( ids == null || ids.Length == 0 ) return false;

                    // The ids are wrapped as JSValue so the whole array can be passed as the
                    // single 'ids' argument of the page functions built below.
                    JSValue[] paramids = Array.ConvertAll<string, JSValue>( ids, ( value ) => { return new JSValue( value ); } );

                    // The guard only looks at ids that exist in the page and ignores the rest. It
                    // returns false if any found element's direct parent tag is h1–h6, so nothing
                    // is removed when even one target is a heading child.
                    dynamic before = (JSObject)outer.ExecuteJavascriptWithResult( "new Function('ids'," +
                                     "'for(var i=0; i<ids.length; i++){var elem = document.getElementById(ids[i]);if(elem != null){var parent = elem.parentNode;if(parent.tagName.match(/^(h|H)[1-6]$/) != null){return false;}}}return true;')" );
                    using( before ) {

                        // Each found element is removed and its id is recorded. When the parent
                        // changes from one id to the next, the previous parent is cleaned up, and
                        // the last one is cleaned after the loop. Cleanup drops empty element
                        // descendants, keeping figure and br and not entering figure. It then
                        // climbs upward removing empty elements other than td, div and figure, and
                        // stops once a parent still has children.
                        dynamic body = (JSObject)outer.ExecuteJavascriptWithResult( "new Function('ids'," +
                                                                    "'var array = new Array();" +
                                                                    "var bak = null;" +
                                                                    "for(var i=0; i<ids.length; i++){" +
                                                                    "var elem = document.getElementById(ids[i]);" +
                                                                    "if(elem != null){" +
                                                                    "var parent = elem.parentNode;" +
                                                                    "if(parent.tagName.match(/^(h|H)[1-6]$/) != null){continue;}" +
                                                                    "else{parent.removeChild(elem);" +
                                                                    "if(bak != parent){if(bak != null){deleteEmptyElement(bak);}bak = parent;}" +
                                                                    "array.push(ids[i]);" +
                                                                    "}}}" +
                                                                    "if(bak != null){deleteEmptyElement(bak);}" +
                                                                    "return array;" +

                                                                    "function deleteEmptyElement(node){" +
                                                                    "if(node == null){var selection = window.getSelection();" +
                                                                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                                                                    "if(node != null){" +
                                                                    "deleteEmptyChildren(node);" +
                                                                    "while(node != null){" +
                                                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                                    "var parent = node.parentNode;" +
                                                                        "if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){" +
                                                                        "parent.removeChild(node);" +
                                                                        "if(parent.hasChildNodes() == true){break;}else{node = parent;}}" +
                                                                        "else{break;}}else{node = node.parentNode;}}}}" +

                                                                    "function deleteEmptyChildren(node){" +
                                                                    "if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){" +
                                                                    "var nodes = node.childNodes;" +
                                                                    "for(var i=0; i<nodes.length; i++){" +
                                                                    "if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\")){continue;}" +
                                                                    "if(nodes[i].hasChildNodes() == true){deleteEmptyChildren(nodes[i]);}" +
                                                                    "if(nodes[i].nodeType == Node.ELEMENT_NODE){" +
                                                                    "if(nodes[i].textContent.length == 0){node.removeChild(nodes[i]);}" +
                                                                    "}}}}')" );
                        using( body ) {

                            dynamic result = before( paramids );
                            // The check runs once over all ids before any removal, so a refusal
                            // leaves the document unchanged.
                            if( ( result == false ) ) return false;

                            List<string> ret = new List<string>();

                            // The ids are sent to the removal script in batches of at most 100.
                            int stride = 100;
                            for( int i = 0; i < paramids.Length; i += stride ) {
                                // The take count gives a short last batch. With 250 ids, i=0 and
                                // i=100 take 100 each, and at i=200, 250<300 so 250%100=50 are
                                // taken. With exactly 200 ids, 200<200 is false at i=100, so the
                                // last batch is a full 100 rather than 0.
                                dynamic id = body( paramids.Skip( i ).Take( paramids.Length < i + stride ? paramids.Length % stride : stride ).ToArray() );
                                // Each batch's returned JS array is cast to object[] and its items
                                // to string, then appended in batch order.
                                ret.AddRange( new List<string>( Array.ConvertAll<object, string>( (object[])id, ( value ) => { return (string)value; } ) ) );
                            }

                            // This is only reached after every batch succeeded.
                            deleteids = ret.ToArray();

                            return true;
                        }
                    }
                } catch {
                    // Batches that ran before the exception have already changed the document, but
                    // deleteids is not set.
                    return false;
                } finally {
                    slimLock.ExitWriteLock();
                }
            }
        }
    }
}
