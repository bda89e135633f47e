/*
 * Builds the synchronization tree for XML content. It collects elements whose names match a fixed
 * list and converts each to a typed content element. It then nests them under section, table,
 * frame, group and list nodes according to element type and DOM parent. ConvertElement maps names
 * to element objects, using the Set helpers to read sizes, alignment, captions and borders from
 * attributes and neighbouring elements. Text elements placed directly under the root are indexed
 * in syncHashtable by navigation ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Xml {
  public class XmlSyncAnalyzer : AbstractSyncAnalyzerOfTree {
    #region 外殻タグ
    /// <summary>
    /// Strips an element's leading opening tag and trailing closing tag. SetSyncInfo creates it
    /// before its first ConvertElement call, and the text branch of ConvertElement depends on it.
    /// </summary>
    protected Regex outerTagRegex;

    #endregion

    #region コンストラクタ

    public XmlSyncAnalyzer() {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="typeName">変換機の名前</param>
    public XmlSyncAnalyzer(string typeName)
      : base(typeName) {
    }

    #endregion

    #region 操作メソッド
    /// <summary>
    /// コンテンツ内部モデルのインスタンスを生成する
    /// </summary>
    /// <returns></returns>
    protected override IVelvevioAccess CreateVelvevioDom() {
      return new XmlAccessByLinq();
    }

    /// <summary>
    /// 構造解析した結果からシンクモデルを作成する
    /// </summary>
    protected override void SetSyncInfo() {
      // Starts a new root and clears the ID index, so a rebuild keeps no nodes from an earlier
      // one.
      syncTreeNode = new TreeNode();
      syncTreeNode.Tag = new SeqElement();
      syncHashtable.Clear();

      // Names must match exactly, ignoring case. level1 to level6 are the section wrappers.
      Regex pattern = new Regex(@"^(sent|pagenum|note|noteref|prodnote|sidebar|annotation|linenum|group|img|table|tr|td|div|list|li|p|br|level[1-6])$",
        RegexOptions.IgnoreCase);
      object[] objs = dom.GetElements(pattern);
      if (objs.Length > 0) {
        object obj;
        int n = 0;
        object current = objs[n];
        // Example: "<sent id=\"s1\">Hello</sent>" becomes "Hello". The closing-tag part only
        // matches tag names made of letters.
        outerTagRegex = new Regex(@"(^<.*?>|</([a-z]|[A-Z])*?>$)");
        BaseElement be = ConvertElement(current);

        // If the first element converts to null, for example a div without a border class, no tree
        // is built at all.
        if (be != null) {
          // These hold the most recent node of each kind and persist across iterations, acting as
          // parents for the elements that follow.
          TreeNode sectionN = null;	//h要素ノード
          TreeNode in_secN = null;	//ネストされたh要素ノード
          TreeNode tableN = null;	//table要素ノード
          TreeNode divN = null; //div要素ノード
          TreeNode list_groupN = null;  //group要素ノード入れ子用
          TreeNode citationN = null; //citation要素ノード
          int sectionLevel = 0;//h要素のレベルを保存しておく

          while (n < objs.Length) {
            if (be != null) {
              //見出し
              if ((be.Type & ElementType.Header) > 0) {
                // The heading level is remembered so the next top-level section content element
                // can take it.
                sectionLevel = (be as SectionElement).Level;
              }
              //見出しを構成する要素
              else if ((be.Type & ElementType.HeaderConstractor) > 0) {
                //見出し
                if ((be.Type & ElementType.SectionHeader) > 0) {
                  sectionN = new TreeNode();
                  sectionN.Tag = be;
                  syncTreeNode.Nodes.Add(sectionN);
                } else if ((be.Type & ElementType.SectionInHeader) > 0) {
                  in_secN = new TreeNode();
                  in_secN.Tag = be;
                  // These attach to the most recent section node, and the next kind down attaches
                  // to the most recent in-section node. Such nodes are stored in tableN, which
                  // later also parents elements inside td.
                  sectionN.Nodes.Add(in_secN);
                } else if ((be.Type & ElementType.InInHeader) > 0) {
                  tableN = new TreeNode();
                  tableN.Tag = be;
                  in_secN.Nodes.Add(tableN);
                }
                if (n >= objs.Length - 1) break;
              }
              //imgによるフレーム（段落相当）
              else if ((be.Type & ElementType.Frame) > 0) {
                divN = new TreeNode();
                divN.Tag = be;
                syncTreeNode.Nodes.Add(divN);
                if (n >= objs.Length - 1) break;
              }
              //groupによるリスト
              else if ((be.Type & ElementType.GroupConstractor) > 0) {
                //groupによるリスト
                if ((be.Type & ElementType.Group) > 0) {
                  // The enclosing group is kept so that a group whose parent is a list nests under
                  // it.
                  TreeNode parent_groupN = list_groupN; //入れ子用のノードを保管

                  list_groupN = new TreeNode();
                  list_groupN.Tag = be;
                  var parent = dom.GetParentElement(current);
                  var parentName = dom.GetName(parent);
                  // The DOM parent decides placement: td attaches under the current table node,
                  // div under the current frame node, list under the enclosing group, and anything
                  // else under the root.
                  if (parentName.Equals("td")) {
                    be.OuterElement = ElementType.Table;
                    tableN.Nodes.Add(list_groupN);
                  } else if (parentName.Equals("div")) {
                    be.OuterElement = ElementType.Frame;
                    divN.Nodes.Add(list_groupN);
                  } else if (parentName.Equals("list")) {
                    parent_groupN.Nodes.Add(list_groupN);
                  } else {
                    syncTreeNode.Nodes.Add(list_groupN);
                  }
                  //groupリストの入れ子
                } else if ((be.Type & ElementType.InGroup) > 0) {
                  citationN = new TreeNode();
                  citationN.Tag = be;
                  list_groupN.Nodes.Add(citationN);
                }
                if (n >= objs.Length - 1) break;
              }
              //その他（文、画像、数式等）
              else {
                var parent = dom.GetParentElement(current); //外殻の名前
                var parentName = dom.GetName(parent); //外殻の名前
                TreeNode otherN = new TreeNode();
                //もし、BodyやDIVに直下に子要素が続いている場合は、親の外殻を書き換える。
                if (parentName.Equals("div") || parentName.Equals("line")) {
                  parent = dom.GetParentElement(parent);
                  parentName = dom.GetName(parent);

                }
                TreeNode m_parent;
                if (parentName.Equals("td")) {
                  otherN.Tag = be;
                  be.OuterElement = ElementType.Table;
                  m_parent = tableN;
                } else if (parentName.Equals("div")) {
                  otherN.Tag = be;
                  be.OuterElement = ElementType.Frame;
                  m_parent = divN;
                } else if (parentName.Equals("li")) {
                  otherN.Tag = be;
                  be.OuterElement = ElementType.List;
                  m_parent = citationN;
                } else {
                  // Only top-level elements reach this branch. Section content right after a
                  // heading receives its level, and the level is then cleared.
                  if ((be.Type & ElementType.SectionContents) > 0 && sectionLevel > 0) {
                    (be as ImageElement).Level = sectionLevel;
                  }
                  sectionLevel = 0;	//後続の処理に影響しないようにクリアしておく
                  otherN.Tag = be;
                  m_parent = syncTreeNode;
                  // Only top-level elements with a navigation ID are indexed.
                  if(! string.IsNullOrEmpty(be.NaviID))
                    syncHashtable.Add(be.NaviID, otherN);
                }
                m_parent.Nodes.Add(otherN);

                if (n >= objs.Length - 1) break;
              }
            }

            if (++n >= objs.Length) break;
            current = objs[n];
            be = ConvertElement(current);
            // For each list that ended just before the new element, one group level is closed. The
            // walk first checks the previous sibling, then follows a chain of last children.
            obj = dom.GetPrevElement(current);
            while (obj != null) {
              if (dom.GetName(obj).Equals("list")) {
                list_groupN = list_groupN.Parent;
                obj = dom.GetLastChildElement(obj);
              } else {
                break;
              }
            }
          }
        }
      }

    }

    protected override BaseElement ConvertElement(object obj) {
      if (obj != null) {
        // A TreeNode passes through as its stored element, so already-built nodes can be converted
        // again.
        if (obj is TreeNode) {
          return (BaseElement)((TreeNode)obj).Tag;
        } else {
          var element = dom.GetName(obj);
          if (!string.IsNullOrEmpty(element)) {
            switch (element) {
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
              case "list":
                // Lists always start with a disc bullet.
                return new ListElement("UL") { Mark = "list-style-type: disc;" };
              case "li":
                return new ListElement("LI");
              case "br":
                var bre = new BrElement();
                // A br with any class value clears floats on both sides.
                if (! string.IsNullOrEmpty(dom.GetAttribute(obj, "class"))) {
                  bre.Clear = "clear:both;";
                }
                return bre;
              case "p":
                var pe = dom.GetParentElement(obj);
                var attr = dom.GetAttribute(obj, "class");
                // A p with class "hr" becomes a boundary aligned by its parent's class. Inside
                // div, note or annotation, a p is treated as a phrase. Elsewhere its class is used
                // as the arrangement.
                if (attr.Equals("hr")) {
                  return new BoundaryElement() { Align = dom.GetAttribute(pe, "class") };
                } else {
                  var name = dom.GetName(pe);
                  var ptag = new PtagElement();
                  if (name.Equals("div") || name.Equals("note")
                    || name.Equals("annotation")) {
                      ptag.IsPhrase = true;
                    } else {
                      ptag.Arrange = attr;
                    }
                  return ptag;
                }
              case "level1":
              case "level2":
              case "level3":
              case "level4":
              case "level5":
              case "level6":
                // The level is parsed from the name, e.g. "level3" gives 3. The switch is
                // case-sensitive, so "LEVEL3" falls through to the text branch.
                return new SectionElement() { Level = int.Parse(element.Replace("level", string.Empty)) };
              default:
                // Every other matched name becomes text. Its id serves as navigation, sync and
                // text ID, and the value is its inner markup with line breaks and the indentation
                // after them removed.
                var id = dom.GetAttribute(obj, "id");
                var textEx = new TextEXElement() {
                  NaviID = id,
                  SyncID = id,
                  TextID = id,
                  Url = dom.Path
                };
                var outerTag = obj.ToString();
                var onlyValue = outerTagRegex.Replace(outerTag, string.Empty);
                onlyValue = Regex.Replace(onlyValue, @"\r*\n[ ]*", string.Empty);
                textEx.Value = onlyValue;
                return textEx;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// 画像要素のオブジェクトを生成する
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    protected ImageElement SetImage(object obj) {
      var image = new ImageElement();
      image.Width = dom.GetAttribute(obj, "width");
      image.Height = dom.GetAttribute(obj, "height");
      // The height takes the width's unit. Example: width "200" and height "100" give "width:
      // 200px; height: 100px;", while "50%" keeps percent units. The combined text is stored in
      // Width, and Height keeps the raw value.
      if (image.Width.Contains("%")) {
        image.Width = "width: " + image.Width + "; height: " + image.Height + ";";
      } else {
        image.Width = "width: " + image.Width + "px; height: " + image.Height + "px;";
      }
      image.Uri = dom.GetAttribute(obj, "src");
      image.Alt = dom.GetAttribute(obj, "alt");
      image.AltID = dom.GetAttribute(obj, "id");
      var imageClass = dom.GetAttribute(obj, "class");
      var parentObj = dom.GetParentElement(obj);
      var PE = dom.GetName(parentObj);
      // Inside a div, the div's class gives the alignment. A preceding p becomes a caption above
      // the image, and a following p a caption below. If both exist, the following one wins.
      if (PE.Equals("div")) {
        image.Align = GetClassAttribute(parentObj);
        parentObj = dom.GetPrevElement(obj);
        if (dom.GetName(parentObj).Equals("p")) {
          image.Caption = dom.GetValue(parentObj);
          image.CaptionID = dom.GetAttribute(parentObj, "id");
          image.IsCaptionUpper = true;
        }
        parentObj = dom.GetNextElement(obj);
        if (dom.GetName(parentObj).Equals("p")) {
          image.Caption = dom.GetValue(parentObj);
          image.CaptionID = dom.GetAttribute(parentObj, "id");
          image.IsCaptionUpper = false;
        }
      } else {
        // Outside a div there is no margin, and the image floats by its class unless the class is
        // empty or "none".
        image.Align = "margin: 0px;";
        if (!string.IsNullOrEmpty(imageClass) && !imageClass.Equals("none")) {
          image.Align += " float: " + imageClass + ";";
        }
      }
      // A document path is set only when an id gives something to navigate to.
      if (!string.IsNullOrEmpty(image.AltID) || !string.IsNullOrEmpty(image.CaptionID)) {
        image.Url = dom.Path;
      }
      return image;
    }

    /// <summary>
    /// table要素のオブジェクトを生成する
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    protected TableElement SetTable(object obj) {
      var table = new TableElement("TABLE");
      table.Border = "table-layout: auto; border-collapse: collapse;";
      var parentObj = dom.GetParentElement(obj);
      if (dom.GetName(parentObj).Equals("div")) {
        table.Align = GetClassAttribute(parentObj);
        parentObj = dom.GetPrevElement(obj);
        // With no previous sibling, a following p becomes the caption below the table. A previous
        // p becomes the caption above. If the previous sibling is something else, no caption is
        // taken.
        if (parentObj == null) {
          parentObj = dom.GetNextElement(obj);
          if (dom.GetName(parentObj).Equals("p")) {
            table.Caption = dom.GetValue(parentObj);
            table.CaptionID = dom.GetAttribute(parentObj, "id");
          }
        } else if (dom.GetName(parentObj).Equals("p")) {
          table.IsCaptionUpper = true;
          table.Caption = dom.GetValue(parentObj);
          table.CaptionID = dom.GetAttribute(parentObj, "id");
        }
        if (!string.IsNullOrEmpty(table.CaptionID)) {
          table.Url = dom.Path;
        }
      } else {
        table.Align = "margin: 0px;";
      }
      return table;
    }

    /// <summary>
    /// td要素のオブジェクトを生成する
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    protected TableElement SetTd(object obj) {
      var borderWidth = string.Empty;
      var padding = string.Empty;
      var table = new TableElement("TD");
      table.Colspan = dom.GetAttribute(obj, "colspan");
      table.Rowspan = dom.GetAttribute(obj, "rowspan");
      var parentObj = dom.GetParentElement(obj);
      // Walks up to the nearest table ancestor to read its border and cellpadding attributes.
      while (parentObj != null) {
        if (dom.GetName(parentObj).Equals("table")){
          borderWidth = dom.GetAttribute(parentObj, "border");
          padding = dom.GetAttribute(parentObj, "cellpadding");
          break;
        }
        parentObj = dom.GetParentElement(parentObj);
      }
      if (!string.IsNullOrEmpty(borderWidth)) {
        table.Border = "border-width: " + borderWidth + "px;";
      }
      table.Border += " border-style: solid; border-color: initial; border-image: initial;";
      // Padding is added only when it is non-zero. Convert.ToInt32 throws FormatException when the
      // value is not an integer. Example: border "1" and cellpadding "3" give "border-width: 1px;
      // border-style: solid; border-color: initial; border-image: initial; padding: 3px;".
      if (!string.IsNullOrEmpty(padding) && System.Convert.ToInt32(padding) != 0) {
        table.Border += " padding: " + padding + "px;";
      }
      borderWidth = GetClassAttribute(obj);
      if (!string.IsNullOrEmpty(borderWidth)) {
        // The td's class value is appended as raw style text.
        table.Border += " " + borderWidth + ";";
      }
      return table;
    }

    /// <summary>
    /// div要素のオブジェクトを生成する
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    protected FrameElement SetFrame(object obj) {
      var frame = new FrameElement();
      // A frame is produced only for a div whose class contains "border-" and whose parent is also
      // a div. Otherwise null is returned, and SetSyncInfo then adds no node.
      if (GetClassAttribute(obj).Contains("border-")) {
        var parentObj = dom.GetParentElement(obj);
        if (dom.GetName(parentObj).Equals("div")) {
          frame.Align = GetClassAttribute(parentObj);
          frame.Border = GetClassAttribute(obj);
          return frame;
        }
      }
      return null;
    }

    /// <summary>
    /// オブジェクト配列を処理し、段落幅記号を削除した配列に入れ替える
    /// </summary>
    /// <param name="objs"></param>
    /// <returns></returns>
    protected object[] SortBRPosition(object[] objs) {
      // Non-p items keep their order. A non-empty p is held back until its last child element
      // appears, then inserted right after that child. An empty p stays in place. Example: [p,
      // sent, br], where br is p's last child, becomes [sent, br, p].
      var result = new List<object>();
      object tempBR = null;
      for (int i = 0; i < objs.Count(); i++) {
        if (!dom.GetName(objs[i]).Equals("p")) {
          result.Add(objs[i]);
          if (tempBR != null) {
            if (objs[i].Equals(tempBR)) {
              result.Add(dom.GetParentElement(tempBR));
              tempBR = null;
            }
          }
        } else {
          var childElement = dom.GetLastChildElement(objs[i]);
          var value = dom.GetValue(objs[i]);
          if (childElement == null && value.Equals(string.Empty)) {
            result.Add(objs[i]);
          } else {
            tempBR = childElement;
          }
        }
      }
      return result.ToArray();
    }

    /// <summary>
    /// class属性値を取得する
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    protected virtual string GetClassAttribute(object element) {
      // This is a virtual hook so subclasses can change where alignment and border text is read
      // from.
      return dom.GetAttribute(element, "class");
    }
    #endregion
  }
}
