/*
 * Builds the synchronisation tree for DAISY 2 text content under a root TreeNode tagged with a
 * SeqElement. SetSyncInfo gathers layout elements in document order, skipping div elements whose
 * class is tate, rtl or ltr. It converts each element with ConvertElement and attaches it to the
 * tree. Tables, rows, cells, frames and lists become nested branches. Other elements go under the
 * enclosing cell, frame, list item or the root, and root-level elements that have a NaviID are
 * indexed in syncHashtable. The open table, row, cell, frame, list and list item are kept as local
 * state, so document order decides where each node lands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Xml
{
  public class DAISY2TextContentSyncAnalyzer : XmlSyncAnalyzer
  {
    #region コンストラクタ

    public DAISY2TextContentSyncAnalyzer(string typeName) : base(typeName)
    {
    }
    #endregion

    protected override void SetSyncInfo()
    {
      // Each call rebuilds the tree and the id index from scratch.
      syncTreeNode = new TreeNode();
      syncTreeNode.Tag = new SeqElement();
      syncHashtable.Clear();

      // Anchor elements are not matched here; they enter only through the heading step below.
      Regex rext = new Regex(@"^(span|img|table|tr|td|div|hr|ul|li|p|br|h[1-6])$", RegexOptions.IgnoreCase);
      object[] values = dom.GetElements(rext);
      // An empty match list leaves the tree with only its root.
      if (values.Length != 0)
      {
        List<object> sequence = new List<object>();
        foreach (var i in values.Select((value, index) => new { value, index }))
        {
          // Divs with class tate, rtl or ltr are left out, so they never become frames. Every
          // other div goes through SetFrame.
          if (!(dom.GetName(i.value) == "div" && (dom.GetAttribute(i.value, "class") == "tate" || dom.GetAttribute(i.value, "class") == "rtl" || dom.GetAttribute(i.value, "class") == "ltr")))
          {
            sequence.Add(i.value);
            // The heading's first anchor is inserted right after it. The "a" case of
            // ConvertElement then turns it into the heading's text element carrying the heading's
            // id. A heading without an anchor adds nothing.
            if (Regex.IsMatch(dom.GetName(i.value), "h[1-6]") == true)
            {
              object anchor = dom.GetChildElements(i.value, "a").FirstOrDefault();

              if (anchor != null)
              {
                sequence.Add(anchor);
              }
            }
          }
        }


        values = sequence.ToArray();
        int position = 0;

        // The first element is converted before the loop. Each iteration converts the next element
        // at its end.
        object current = values[position];

        // Must be set before ConvertElement is first called, because CreateTextElement uses it to
        // strip outer tags.
        outerTagRegex = new Regex(@"(^<.*?>|</([a-z]|[A-Z])*?>$)");
        BaseElement element = ConvertElement(current);

        if (element != null)
        {
          TreeNode table = null;
          TreeNode tr = null;
          TreeNode td = null;
          TreeNode frame = null;
          TreeNode list = null;
          TreeNode li = null;
          // Holds the most recent heading level until the next top-level element. An image placed
          // there takes this level, and any top-level element other than the heading's anchor
          // resets it to 0.
          int level = 0;

          while (position < values.Length)
          {
            if (element != null)
            {
              if (0 < (element.Type & ElementType.Section))
              {
                level = ((SectionElement)element).Level;
              }
              else if (0 < (element.Type & (ElementType.Table | ElementType.Tr | ElementType.Td)))
              {
                if (0 < (element.Type & ElementType.Table))
                {
                  table = new TreeNode();
                  table.Tag = element;
                  syncTreeNode.Nodes.Add(table);
                }
                else if (0 < (element.Type & ElementType.Tr))
                {
                  tr = new TreeNode();
                  tr.Tag = element;
                  // A row attaches to the most recent table and a cell to the most recent row.
                  // This depends on document order: a table first, then its rows, then their
                  // cells.
                  table.Nodes.Add(tr);
                }
                else if (0 < (element.Type & ElementType.Td))
                {
                  td = new TreeNode();
                  td.Tag = element;
                  tr.Nodes.Add(td);
                }
                // At the last element the method returns instead of advancing, because
                // values[++position] would run past the end of the array.
                if (position >= values.Length - 1)
                {
                  return;
                }
              }
              else if (0 < (element.Type & ElementType.Frame))
              {
                frame = new TreeNode();
                frame.Tag = element;
                syncTreeNode.Nodes.Add(frame);
                if (position >= values.Length - 1)
                {
                  return;
                }

              }
              else if (0 < (element.Type & (ElementType.Ul | ElementType.Li)))
              {
                if (0 < (element.Type & ElementType.Ul))
                {
                  // parentList keeps the enclosing list so that a nested ul, whose parent is a ul,
                  // can attach under it.
                  TreeNode parentList = list;
                  list = new TreeNode();
                  list.Tag = element;
                  object parentObject = dom.GetParentElement(current);
                  string parentName = dom.GetName(parentObject);
                  // A list is placed by its DOM parent. Inside a cell it joins the current cell,
                  // and inside a div whose style contains "border-" it joins the current frame.
                  // Inside another ul it nests under the enclosing list; otherwise it sits at the
                  // root.
                  if (parentName.Equals("td"))
                  {
                    element.OuterElement = ElementType.Table;
                    td.Nodes.Add(list);
                  }
                  else if (parentName.Equals("div") && GetClassAttribute(parentObject).Contains("border-"))
                  {
                    element.OuterElement = ElementType.Frame;
                    frame.Nodes.Add(list);
                  }
                  else if (parentName.Equals("ul"))
                  {
                    parentList.Nodes.Add(list);
                  }
                  else
                  {
                    syncTreeNode.Nodes.Add(list);
                  }
                }
                else if (0 < (element.Type & ElementType.Li))
                {
                  li = new TreeNode();
                  li.Tag = element;
                  list.Nodes.Add(li);
                }

                if (position >= values.Length - 1)
                {
                  return;
                }

              }
              else
              {
                // Any other element, such as text, an image, a rule, a br or a p, is placed by its
                // DOM parent. A direct div parent is first replaced by that div's own parent.
                object parent = dom.GetParentElement(current);
                string parentName = dom.GetName(parent);
                TreeNode node = new TreeNode();

                if (parentName.Equals("div"))
                {
                  parent = dom.GetParentElement(parent);
                  parentName = dom.GetName(parent);
                }

                TreeNode parentNode;

                if (parentName.Equals("td"))
                {
                  element.OuterElement = ElementType.Table;
                  node.Tag = element;
                  parentNode = td;
                }
                else if (parentName.Equals("div") && !string.IsNullOrEmpty(GetClassAttribute(parent)))
                {
                  element.OuterElement = ElementType.Frame;
                  node.Tag = element;
                  parentNode = frame;
                }
                else if (parentName.Equals("li"))
                {
                  element.OuterElement = ElementType.List;
                  node.Tag = element;
                  parentNode = li;
                }
                else
                {
                  // Only root-level elements reach this branch, so only root images take the
                  // heading level and only root nodes enter syncHashtable.
                  if ((element.Type & ElementType.Image) > 0 && level > 0)
                  {
                    ((ImageElement)element).Level = level;
                  }
                  if (!dom.GetName(current).Equals("a"))
                  {
                    level = 0;
                  }
                  node.Tag = element;
                  parentNode = syncTreeNode;
                  if (!string.IsNullOrEmpty(element.NaviID))
                  {
                    syncHashtable.Add(element.NaviID, node);
                  }
                }

                parentNode.Nodes.Add(node);

                // Ending the loop here has the same effect as the returns above: the method
                // finishes at the last element.
                if (position >= values.Length - 1)
                {
                  break;
                }

              }
            }
            current = values[++position];
            element = ConvertElement(current);

            // If the new element's previous sibling is a ul, that list has closed, so the current
            // list moves up to its parent. The walk then checks that ul's last child and repeats
            // while the child is also a ul.
            object previous = dom.GetPrevElement(current);
            while (previous != null)
            {
              if (dom.GetName(previous).Equals("ul"))
              {

                list = list.Parent;
                previous = dom.GetLastChildElement(previous);
              }
              else
              {
                break;
              }
            }
          }
        }
      }
    }

    protected override BaseElement ConvertElement(object obj)
    {
      if (obj != null)
      {
        // A TreeNode passed in is returned as the element it is tagged with.
        if (obj is TreeNode)
        {
          return (BaseElement)((TreeNode)obj).Tag;
        }

        string name = dom.GetName(obj);
        if (!string.IsNullOrEmpty(name))
        {
          switch (name)
          {
            case "img":
              return SetImage(obj);
            case "table":
              return SetTable(obj);
            case "tr":
              return new TableElement("TR");
            case "td":
              return SetTd(obj);
            case "div":
              return SetFrame(obj);
            case "hr":
              BoundaryElement boundary = new BoundaryElement();
              object hrParent = dom.GetParentElement(obj);
              // A rule inside a div takes the div's style attribute as its alignment.
              if (dom.GetName(hrParent).Equals("div"))
              {
                boundary.Align = GetClassAttribute(hrParent);
              }
              return boundary;
            case "ul":
              return new ListElement("UL") { Mark = "list-style-type: disc;" };//黒丸マークつけます

            case "li":
              return new ListElement("LI");
            case "br":
              BrElement be = new BrElement();
              // Any non-empty clear attribute maps to clearing both sides, whatever its value.
              if (!string.IsNullOrEmpty(dom.GetAttribute(obj, "clear")))
              {
                be.Clear = "clear:both;";
              }
              return be;

            case "p":
              // A paragraph is marked as a phrase when its parent directly contains an img or a
              // table. Otherwise it carries its own style attribute as its arrangement.
              object parent = dom.GetParentElement(obj);
              PtagElement pe = new PtagElement();
              object[] imgResult = dom.GetChildElements(parent, "img");
              object[] tableResult = dom.GetChildElements(parent, "table");
              if (imgResult.Length != 0 || tableResult.Length != 0)
              {
                pe.IsPhrase = true;
              }
              else
              {
                pe.Arrange = GetClassAttribute(obj);
              }

              return pe;

            case "h1":
            case "h2":
            case "h3":
            case "h4":
            case "h5":
            case "h6":
              return new SectionElement() { Level = int.Parse(string.Concat(string.Empty, name[1])) };

            case "a":
              object anchorParent = dom.GetParentElement(obj);
              // Only an anchor whose parent is a heading produces an element, and it carries the
              // heading's id. Anchors reach this case only because the sequence step adds them
              // after headings.
              if (anchorParent != null && Regex.IsMatch(dom.GetName(anchorParent), "h[1-6]"))
              {
                return CreateTextElement(obj, dom.GetAttribute(anchorParent, "id"));
              }
              return null;

            case "span":
              // The span's id is used whether the text comes from its first anchor or from the
              // span itself.
              string id = dom.GetAttribute(obj, "id");
              object[] child_a = dom.GetChildElements(obj, "a");
              if (child_a.Count() > 0)
              {
                return CreateTextElement(child_a.First(), id);
              }
              else
              {
                return CreateTextElement(obj, id);
              }


          }
        }
      }

      return null;
    }

    /// <summary>
    /// For this content, the frame and alignment decisions read the style attribute rather than
    /// class.
    /// </summary>
    protected override string GetClassAttribute(object element)
    {
      return dom.GetAttribute(element, "style");
    }

    #region private メソッド

    /// <summary>
    /// 要素を作成します
    /// </summary>
    /// <param name="obj">要素のオブジェクト</param>
    /// <param name="id">ID</param>
    /// <returns>TextEXElement</returns>
    private TextEXElement CreateTextElement(object obj, string id)
    {

      // The same id fills NaviID, SyncID and TextID, so the resulting element carries one key for
      // all three. Url is the loaded document's path.
      TextEXElement te = new TextEXElement() {
        NaviID = id,
        SyncID = id,
        TextID = id,
        Url = dom.Path,
      };

      string v = obj.ToString();
      string ss = outerTagRegex.Replace(v, string.Empty);
      // Removes each line break together with its following spaces, so "a\n  b" becomes "ab".
      ss = Regex.Replace(ss, @"\r*\n[ ]*", string.Empty);

      te.Value = ss;

      return te;
    }

    #endregion

  }
}
