/*
 * Answers questions about the editor's selection, lists, colours and highlights, either by running
 * JavaScript in the loaded page or by handing off to the manager objects. Most members hold
 * slimLock around the work: a read lock for queries and a write lock for changes. Each list query
 * builds a JavaScript function from a string, calls it through a dynamic JSObject and disposes
 * that object. Single and multi highlighting exclude each other, and a refused request still
 * returns true. New text IDs come from MaxTextID, which asks the host through events and otherwise
 * falls back to a clock value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
  public partial class DaisyEditBrowser : DaisyViewBrowser
  {
    #region property

    /// <summary>
    /// Gathers phrase ids (spans with a non-empty id) from a copy of the selected contents, or from
    /// the nearest span above the anchor when the selection is collapsed. For each id it climbs
    /// nested ul elements to the outermost list, then scans that list's spans. It returns false as
    /// soon as one span id is not among the gathered ids. With a collapsed selection, the first
    /// id-bearing span in the list decides the answer. It returns true if no ids or no list are
    /// found.
    /// </summary>
    public bool IsAllItemization
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          dynamic func = (JSObject)ExecuteJavascriptWithResult(@"new Function('id','var ids = getSelectionPhraseId();if(ids == null || ids.length == 0){var ids = new Array();var phrase = getAnchorPhrase();if(phrase != null){ids.push(phrase.id);}}for(var i=0; i<ids.length; i++){var temp = getCurrentList(document.getElementById(ids[i]));var root = null;while(temp != null){root = temp;temp = getCurrentList(root.parentNode);}if(root != null){var elements = root.getElementsByTagName(""span"");for(var j=0; j<elements.length; j++){if(elements[j].id != null && 0 < elements[j].id.length){for(var k=0; k<ids.length; k++){if(elements[j].id == ids[k]){break;}}if(k == ids.length){return false;}if(getSelectionPhraseId() == null){return true;}}}}}return true;function getSelectionPhraseId(){var selection = window.getSelection();if(selection != null){var range = selection.getRangeAt(0);if(range != null && (range.startContainer != range.endContainer || range.startOffset != range.endOffset)){var documentFragment = range.cloneContents();var ids = new Array();getPhraseIdInTree(ids, documentFragment.childNodes);return ids;}}return null;}function getPhraseIdInTree(array, children){for (var i = 0; i < children.length; i++){if(children[i].nodeType == Node.ELEMENT_NODE){if(children[i].tagName.toLowerCase() == ""span"" && children[i].id != null && 0 < children[i].id.length){array.push(children[i].id);}if(children[i].hasChildNodes() == true){getPhraseIdInTree(array, children[i].childNodes);}}}}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getCurrentList(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}else{return null;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""ul""){return node;}}node = node.parentNode;} while(node != null);return null;}')");
          // The using block disposes the JSObject wrapper even when the return inside it is taken.
          using (func)
          {
            if (func != null)
            {
              return (bool)func();
            }
          }
          // Reached when the page gives back no function object, so the answer defaults to false.
          return false;
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
    }

    /// <summary>
    /// Counts, for each selected or anchor phrase, how many ul elements enclose it. It returns true
    /// when one more level would pass nestMax. For example, with nestMax 3, a phrase inside three
    /// nested lists gives 3 &lt; 4, which is true, while two lists give 3 &lt; 3, which is false.
    /// </summary>
    public bool IsListMaximumInSelection
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          dynamic func = (JSObject)ExecuteJavascriptWithResult(@"new Function('nestMax','var ids = getSelectionPhraseId();if(ids == null || ids.length == 0){var ids = new Array();var phrase = getAnchorPhrase();if(phrase != null){ids.push(phrase.id);}}for(var i=0; i<ids.length; i++){var pcnt = 0;var temp = getCurrentList(document.getElementById(ids[i]));while(temp != null){pcnt++;temp = getCurrentList(temp.parentNode);}if(nestMax < pcnt +1){return true;}}return false;function getSelectionPhraseId(){var selection = window.getSelection();if(selection != null){var range = selection.getRangeAt(0);if(range != null && (range.startContainer != range.endContainer || range.startOffset != range.endOffset)){var documentFragment = range.cloneContents();var ids = new Array();getPhraseIdInTree(ids, documentFragment.childNodes);return ids;}}return null;}function getPhraseIdInTree(array, children){for (var i = 0; i < children.length; i++){if(children[i].nodeType == Node.ELEMENT_NODE){if(children[i].tagName.toLowerCase() == ""span"" && children[i].id != null && 0 < children[i].id.length){array.push(children[i].id);}if(children[i].hasChildNodes() == true){getPhraseIdInTree(array, children[i].childNodes);}}}}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getCurrentList(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}else{return null;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""ul""){return node;}}node = node.parentNode;} while(node != null);return null;}')");
          using (func)
          {
            if (func != null)
            {
              // ItemizationNestMax becomes the script's nestMax argument.
              return (bool)func(ItemizationNestMax);
            }
          }
          return false;
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
    }

    #region color

    /// <summary>
    /// Each colour property passes a CSS selector, with an empty second argument, to
    /// phraseBoxManager. Getters run under the read lock and setters under the write lock. Here the
    /// selector matches spans that are direct children of h1 through h6.
    /// </summary>
    public Color HeadingBoxColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return phraseBoxManager.GetPhraseBox("h1 > span, h2 > span, h3 > span, h4 > span, h5 > span, h6 > span", string.Empty);
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          phraseBoxManager.SetPhraseBox("h1 > span, h2 > span, h3 > span, h4 > span, h5 > span, h6 > span", string.Empty, value);
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    /// <summary>
    /// The selector is a list of class names, so any element carrying one of them gets this box
    /// colour.
    /// </summary>
    public Color SkippableBoxColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return phraseBoxManager.GetPhraseBox(".normal, .front, .special, .note, .noteref, .annotation, .help, .sidebar, .index", string.Empty);
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          phraseBoxManager.SetPhraseBox(".normal, .front, .special, .note, .noteref, .annotation, .help, .sidebar, .index", string.Empty, value);
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    public Color GroupBoxColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return phraseBoxManager.GetPhraseBox(".group", string.Empty);
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          phraseBoxManager.SetPhraseBox(".group", string.Empty, value);
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    /// <summary>
    /// Matches spans directly inside p, td, div and li, plus img and figcaption elements that have
    /// an id attribute.
    /// </summary>
    public Color PhraseBoxColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return phraseBoxManager.GetPhraseBox("p > span, td > span, div > span, li > span, img[id], figcaption[id]", string.Empty);
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          phraseBoxManager.SetPhraseBox("p > span, td > span, div > span, li > span, img[id], figcaption[id]", string.Empty, value);
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    /// <summary>
    /// Targets the p element itself, unlike PhraseBoxColor, which targets the spans inside it.
    /// </summary>
    public Color ParagraphBoxColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return phraseBoxManager.GetPhraseBox("p", string.Empty);
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          phraseBoxManager.SetPhraseBox("p", string.Empty, value);
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    /// <summary>
    /// Highlight colours are stored on multiHighlightManager instead of going through a CSS
    /// selector.
    /// </summary>
    public Color MultiHighlightColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return multiHighlightManager.BackgroundColor;
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          multiHighlightManager.BackgroundColor = value;
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    public Color MultiHighlightFontColor
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          return multiHighlightManager.FontColor;
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
      set
      {
        slimLock.EnterWriteLock();
        try
        {
          multiHighlightManager.FontColor = value;
        }
        finally
        {
          slimLock.ExitWriteLock();
        }
      }
    }

    #endregion //color

    /// <summary>
    /// Composite format string that NewTextIDString fills with the new numeric ID as argument 0. It
    /// is not guarded by the lock.
    /// </summary>
    public string TextFormat
    {
      get
      {
        return textFormat;
      }
      set
      {
        textFormat = value;
      }
    }

    /// <summary>
    /// Checks the image manager first and asks tableManager only when no image is reported.
    /// </summary>
    public bool CanClearFigureFloat
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          bool ret = ((ImageEditManager)imageManager).Exist();
          if (!ret)
          {
            ret = tableManager.Exist();
          }
          return ret;
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
    }

    public bool CheckAddElement
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          // The answer comes entirely from lineManager.CheckLineAdd.
          return lineManager.CheckLineAdd();
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
    }

    /// <summary>
    /// Plain field with no lock; IsListMaximumInSelection reads it as the nesting limit.
    /// </summary>
    public int ItemizationNestMax
    {
      get
      {
        return itemizationNestMax;
      }
      set
      {
        itemizationNestMax = value;
      }
    }

    /// <summary>
    /// Inverts the page's isCollapsed, so a caret gives false and a selected range gives true. When
    /// the page has no selection, the script returns false, and the check below turns that into
    /// true.
    /// </summary>
    public bool IsSelectedString
    {
      get
      {
        slimLock.EnterReadLock();
        try
        {
          dynamic func = (JSObject)ExecuteJavascriptWithResult(@"new Function('var selection = window.getSelection();if(selection != null){return (selection.isCollapsed)}return false;')");
          using (func)
          {
            if (func != null)
            {
              if (func() == true)
              {
                return false;
              }
              return true;
            }
          }
          return false;
        }
        finally
        {
          slimLock.ExitReadLock();
        }
      }
    }

    /// <summary>
    /// A GetMaxTextID handler fills Value on the event args. Without a handler, the value is built
    /// from the clock as minute*100000 + second*1000 + millisecond. For example, 34:56.789 gives
    /// 3,456,789, and the largest possible result is 5,959,999.
    /// </summary>
    protected long MaxTextID
    {
      get
      {
        SimpleEventArgs<long> e;
        if (GetMaxTextID != null)
        {
          e = new SimpleEventArgs<long>();
          GetMaxTextID(this, e);
          return e.Value;
        }
        else
        {
          var now = DateTime.Now;
          return now.Minute * 100000 + now.Second * 1000 + now.Millisecond;
        }
      }
      // The value only reaches the host through SetMaxTextID; with no handler attached it is
      // discarded.
      set
      {
        if (SetMaxTextID != null)
        {
          var e = new SimpleEventArgs<long>(value);
          SetMaxTextID(this, e);
        }
      }
    }

    /// <summary>
    /// Reads the current maximum, stores it plus one and formats that same number. For example, a
    /// maximum of 41 stores 42 and returns textFormat filled with 42. If the host does not keep the
    /// stored value, repeated reads can return the same ID.
    /// </summary>
    protected string NewTextIDString
    {
      get
      {
        var ret = MaxTextID;
        MaxTextID = ret + 1;
        return string.Format(textFormat, ret + 1);
      }
    }

    #endregion //property

    #region method

    /// <summary>
    /// Forwards with caret position -1.
    /// </summary>
    public override bool SetSingleHighlight(string id)
    {
      return SetSingleHighlight(id, -1);
    }

    /// <summary>
    /// Does nothing while any multi highlight exists, and returns true regardless of the outcome.
    /// It highlights through the base class only when id is not already single-highlighted. On
    /// success, it moves the selection to id at caretpos unless CurrentID already equals id.
    /// </summary>
    public bool SetSingleHighlight(string id, int caretpos)
    {
      slimLock.EnterWriteLock();
      try
      {
        if (0 < multiHighlightManager.Count)
        {
          return true;
        }
        if (!singleHighlightManager.Exist(id))
        {
          if (base.SetSingleHighlight(id))
          {
            var currentId = CurrentID;
            if (string.IsNullOrEmpty(currentId) || !currentId.Equals(id))
            {
              SetSelection(id, caretpos);
            }
          }
        }
        return true;
      }
      finally
      {
        slimLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Refused, while still returning true, when a single highlight exists; otherwise it returns
    /// the result of Add.
    /// </summary>
    public virtual bool SetMultiHighlight(string id)
    {
      slimLock.EnterWriteLock();
      try
      {
        if (0 < singleHighlightManager.Count)
        {
          return true;
        }
        return multiHighlightManager.Add(id);
      }
      finally
      {
        slimLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Same exclusivity rule as the single-id overload, using AddRange for the whole array.
    /// </summary>
    public virtual bool SetMultiHighlight(string[] ids)
    {
      slimLock.EnterWriteLock();
      try
      {
        if (0 < singleHighlightManager.Count)
        {
          return true;
        }
        return multiHighlightManager.AddRange(ids);
      }
      finally
      {
        slimLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// No check on single highlighting here; removal is always passed to the manager.
    /// </summary>
    public virtual bool RemoveMultiHighlight(string id)
    {
      slimLock.EnterWriteLock();
      try
      {
        return multiHighlightManager.Delete(id);
      }
      finally
      {
        slimLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Empties the multi-highlight set under the write lock.
    /// </summary>
    public virtual void ClearMultiHighlight()
    {
      slimLock.EnterWriteLock();
      try
      {
        multiHighlightManager.Clear(true);
      }
      finally
      {
        slimLock.ExitWriteLock();
      }
    }
    #endregion //method
  }
}
