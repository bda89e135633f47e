/*
 * Rewrites inline CSS style strings for images, tables, paragraphs, table cells and frames into a
 * normalized form by overriding hooks of the XHTML sync analyzer. Most rewrites go through
 * Round4Attribute, which finds four per-side declarations of one property by regex. It collapses
 * them into a shorthand when all four values agree and otherwise lists them in a fixed order. When
 * none are found, it falls back to an existing shorthand, a default, or an empty string. The cell
 * and frame rewrites join several such results with text alignment and indentation, then squeeze
 * repeated spaces.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
  public class PjtSyncAnalyzer : XhtmlSyncAnalyzer {
    #region コンストラクタ

    public PjtSyncAnalyzer() {}

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="typeName">変換機の名前</param>
    public PjtSyncAnalyzer(string typeName)
      : base (typeName) {}

    #endregion

    #region 操作メソッド

    #region 画像

    protected override string ArrangeImageStyle(string original) {
      // Needs a width/height pair, in either order. The lookbehinds stop names such as max-width
      // or line-height from matching. The greedy ".+" makes the second group take the last such
      // declaration. Example: "height: 200px; width: 50%;" becomes "width: 50%; height: 200px;".
      var matche = Regex.Matches(original, @"(?<![\w-])(?<a1>(height|width)): *(?<v1>\d+(px|%));.+(?<![\w-])(?<a2>(height|width)): *(?<v2>\d+(px|%));?", RegexOptions.IgnoreCase);
      if (matche.Count != 0) {
        // Only the first match is used. StringDictionary keys ignore case, so "WIDTH" still
        // resolves. If both captured names are the same, Add throws for the duplicate key.
        foreach (Match match in matche) {
          var styles = new StringDictionary();
          styles.Add(match.Groups["a1"].Value, match.Groups["v1"].Value);
          styles.Add(match.Groups["a2"].Value, match.Groups["v2"].Value);
          original = string.Format("width: {0}; height: {1};", styles["width"], styles["height"]);
          break;
        }
      }

      // When no pair is found, the style is returned unchanged.
      return original;
    }

    #endregion

    #region テーブル

    protected override string ArrangeTableStyle(string original) {
      // The incoming style is discarded. Every table gets the same auto layout with collapsed
      // borders, which is the value SetTable in XmlSyncAnalyzer also assigns.
      return "table-layout: auto; border-collapse: collapse;";
    }

    #endregion

    #region 段落

    /// <summary>
    /// 余白と浮かし込み指定を加工する
    /// </summary>
    /// <param name="original">加工前の文字列</param>
    /// <returns>加工後の文字列</returns>
    protected override string RoundFigureAttribute(string original) {
      // Each value must be a plain non-negative number such as 0, 12 or 1.5, followed by px or em.
      // The four declarations must appear in one string, separated by other text.
      const string Pattern = @"(?<a1>margin-(top|right|bottom|left)): *(?<v1>([1-9]\d*|0)(\.\d+)?(px|em));.+(?<a2>margin-(top|right|bottom|left)): *(?<v2>([1-9]\d*|0)(\.\d+)?(px|em));.+(?<a3>margin-(top|right|bottom|left)): *(?<v3>([1-9]\d*|0)(\.\d+)?(px|em));.+(?<a4>margin-(top|right|bottom|left)): *(?<v4>([1-9]\d*|0)(\.\d+)?(px|em));?";
      // With abbr null, a style with no margins at all yields "margin: 0em;". Equal sides
      // collapse, e.g. four 0em values give "margin: 0em;". Unequal sides are written as top,
      // bottom, right, left.
      string mergin = Round4Attribute(original, Pattern, "margin", "margin-top", "margin-bottom", "margin-right", "margin-left", null, "0em");
      // Requires exactly one space after the colon. Only the first float found is appended after
      // the margin text.
      var matches = Regex.Matches(original, @"float: (?<float>right|left);?", RegexOptions.IgnoreCase);
      if (matches.Count == 0) {
        original = mergin;
      } else {
        foreach (Match match in matches) {
          original = string.Format("{0} float: {1};", mergin, match.Groups["float"].Value);
          break;
        }
      }
      return original;
    }

    #endregion

    #region 表tdセル

    /// <summary>
    /// テーブルのセルに関するスタイル属性を加工する
    /// </summary>
    /// <param name="original">加工前の文字列</param>
    /// <returns>加工後の文字列</returns>
    protected override string RoundTdAttribute(string original) {
      // Passing string.Empty as abbr makes Round4Attribute return empty when neither per-side
      // widths nor a "border-width:" shorthand exist. That empty result triggers the fallback
      // below.
      const string Pattern = @"(?<a1>border-(top|right|bottom|left)-width): *(?<v1>\d+px);.+(?<a2>border-(top|right|bottom|left)-width): *(?<v2>\d+px);.+(?<a3>border-(top|right|bottom|left)-width): *(?<v3>\d+px);.+(?<a4>border-(top|right|bottom|left)-width): *(?<v4>\d+px);?";
      string border_width = Round4Attribute(original, Pattern, "border-width", "border-top-width", "border-right-width", "border-bottom-width", "border-left-width", string.Empty, "0px");
      if(string.IsNullOrEmpty(border_width)){
        const string abbreviationPattern =
          @"(?<a1>border-(top|right|bottom|left)): *(?<v1>\d+px).+(?<a2>border-(top|right|bottom|left)): *(?<v2>\d+px).+(?<a3>border-(top|right|bottom|left)): *(?<v3>\d+px).+(?<a4>border-(top|right|bottom|left)): *(?<v4>\d+px);?";
        // The fallback reads the px size out of per-side shorthands such as "border-top: 1px solid
        // ...". With abbr null it ends in "border-width: 0px;" when nothing matches, so
        // border_width is never empty after this step.
        border_width = Round4Attribute(original, abbreviationPattern, "border-width", "border-top-width", "border-right-width",
                                         "border-bottom-width", "border-left-width", null, "0px");
      }

      const string StylePattern =
        @"(?<a1>border-(top|right|bottom|left)-style): *(?<v1>(solid|double|dashed|dotted));.+(?<a2>border-(top|right|bottom|left)-style): *(?<v2>(solid|double|dashed|dotted));.+(?<a3>border-(top|right|bottom|left)-style): *(?<v3>(solid|double|dashed|dotted));.+(?<a4>border-(top|right|bottom|left)-style): *(?<v4>(solid|double|dashed|dotted));?";
      // Only solid, double, dashed and dotted are recognised. A style with no border style
      // defaults to "border-style: solid;".
      string borderStyle = Round4Attribute(original, StylePattern, "border-style", "border-top-style", "border-right-style",
                                             "border-bottom-style", "border-left-style", null, "solid");

      const string PaddingPattern = @"(?<a1>padding-(top|right|bottom|left)): *(?<v1>\d+px);.+(?<a2>padding-(top|right|bottom|left)): *(?<v2>\d+px);.+(?<a3>padding-(top|right|bottom|left)): *(?<v3>\d+px);.+(?<a4>padding-(top|right|bottom|left)): *(?<v4>\d+px);?";
      // This padding pattern takes whole px values only, unlike the frame version, which also
      // allows decimals and em.
      string padding = Round4Attribute(original, PaddingPattern, "padding", "padding-top", "padding-right",
                                       "padding-bottom", "padding-left", null, "0px");
      var matches = Regex.Matches(original, @"text-align: *(?<align>left|right|center);?", RegexOptions.IgnoreCase);
      string add = string.Empty;
      if (matches.Count == 0) {
        // Example: four 1px widths, four solid styles and no padding give "border-width: 1px;
        // border-style: solid; border-color: initial; border-image: initial; padding: 0px;".
        add = string.Format("{0} {1} border-color: initial; border-image: initial; {2}", border_width, borderStyle, padding);
      } else {
        foreach (Match match in matches) {
          add = string.Format("{0} {1} border-color: initial; border-image: initial; {2} text-align: {3};", border_width, borderStyle, padding, match.Groups["align"].Value);
          break;
        }
      }
      // A case-sensitive substring test, so only the exact spelling with one space carries the
      // indent over.
      if(original.Contains("text-indent: 1em")){
        add += " text-indent: 1em;";
      }

      // Collapses runs of spaces left where joined pieces were empty or padded.
      add = Regex.Replace(add, "[ ]+", " ");

      return add;
    }

    #endregion

    #region 框idf要素

    /// <summary>
    /// 画像の枠線に関するスタイル属性を加工する
    /// </summary>
    /// <param name="original">加工前の文字列</param>
    /// <returns>加工後の文字列</returns>
    protected override string RoundFrameAttribute(string original) {
      const string ColorPattern =
        @"(?<a1>border-(top|right|bottom|left)-color): *(?<v1>[^;]+);.+(?<a2>border-(top|right|bottom|left)-color): *(?<v2>[^;]+);.+(?<a3>border-(top|right|bottom|left)-color): *(?<v3>[^;]+);.+(?<a4>border-(top|right|bottom|left)-color): *(?<v4>[^;]+);?";
      // Colour values are taken up to the next semicolon. Missing colours default to "rgb(0,0,0)",
      // missing widths to 1px, and missing styles to solid.
      string borderColor = Round4Attribute(original, ColorPattern, "border-color", "border-top-color", "border-right-color", "border-bottom-color", "border-left-color", null, "rgb(0,0,0)");
      const string WidthPattern = @"(?<a1>border-(top|right|bottom|left)-width): *(?<v1>\d+px);.+(?<a2>border-(top|right|bottom|left)-width): *(?<v2>\d+px);.+(?<a3>border-(top|right|bottom|left)-width): *(?<v3>\d+px);.+(?<a4>border-(top|right|bottom|left)-width): *(?<v4>\d+px);?";
      string borderWidth = Round4Attribute(original, WidthPattern, "border-width", "border-top-width", "border-right-width", "border-bottom-width", "border-left-width", null, "1px");
      const string StylePattern =
        @"(?<a1>border-(top|right|bottom|left)-style): *(?<v1>(solid|double|dashed|dotted));.+(?<a2>border-(top|right|bottom|left)-style): *(?<v2>(solid|double|dashed|dotted));.+(?<a3>border-(top|right|bottom|left)-style): *(?<v3>(solid|double|dashed|dotted));.+(?<a4>border-(top|right|bottom|left)-style): *(?<v4>(solid|double|dashed|dotted));?";
      string borderStyle = Round4Attribute(original, StylePattern, "border-style", "border-top-style", "border-right-style", "border-bottom-style", "border-left-style", null, "solid");

      // Looks for four per-side shorthands such as "border-top: 2px solid rgb(1, 2, 3);". Only the
      // first side's value (v1) is used, and it overrides the width, colour and style found above.
      var shorthandMatches = Regex.Matches(original, @"(?<a1>border-(top|right|bottom|left)): *(?<v1>.+)(?<a2>border-(top|right|bottom|left)): *(?<v2>.+)(?<a3>border-(top|right|bottom|left)): *(?<v3>.+)(?<a4>border-(top|right|bottom|left)): *(?<v4>.+);?", RegexOptions.IgnoreCase);
      foreach (Match match in shorthandMatches) {
        string borderDet = match.Groups["v1"].Value;
        var wMatch = Regex.Match(borderDet, @"\d+px", RegexOptions.IgnoreCase);
        if (wMatch.Success)
          borderWidth = "border-width: " + wMatch.Value + ";";
        var cMatch = Regex.Match(borderDet, @"rgb\(.+\)", RegexOptions.IgnoreCase);
        if (cMatch.Success)
          borderColor = "border-color: " + cMatch.Value + ";";
        var sMatch = Regex.Match(borderDet, @"(solid|double|dashed|dotted)", RegexOptions.IgnoreCase);
        // With no recognised style keyword, the loop stops here, but any width and colour found
        // have already been applied.
        if (!sMatch.Success)
          break;
        borderStyle = "border-style: " + sMatch.Value + ";";
        break;
      }
      // Removes the single space after each comma so colours compare and print in one form, e.g.
      // "rgb(0, 0, 0)" becomes "rgb(0,0,0)".
      borderColor = Regex.Replace(borderColor, @"rgb\((\d+), (\d+), (\d+)\)", "rgb($1,$2,$3)");
      const string PaddingPattern = @"(?<a1>padding-(top|right|bottom|left)): *(?<v1>([1-9]\d*|0)(\.\d+)?(px|em));.+(?<a2>padding-(top|right|bottom|left)): *(?<v2>([1-9]\d*|0)(\.\d+)?(px|em));.+(?<a3>padding-(top|right|bottom|left)): *(?<v3>([1-9]\d*|0)(\.\d+)?(px|em));.+(?<a4>padding-(top|right|bottom|left)): *(?<v4>([1-9]\d*|0)(\.\d+)?(px|em));?";
      string padding = Round4Attribute(original, PaddingPattern, "padding", "padding-top", "padding-right", "padding-bottom", "padding-left", null, "0px");
      var matches = Regex.Matches(original, @"text-align: *(?<align>left|right|center);?", RegexOptions.IgnoreCase);
      string add = string.Empty;
      if (matches.Count == 0) {
        // Frames are always emitted as inline blocks, with text-align inserted only when the
        // source had one.
        add = string.Format("{0} {1} {2} {3} display:inline-block;", borderColor, borderWidth, borderStyle, padding);
      } else {
        foreach (Match match in matches) {
          add = string.Format("{0} {1} {2} {3} text-align: {4}; display:inline-block;", borderColor, borderWidth, borderStyle, padding, match.Groups["align"].Value);
          break;
        }
      }

      if(original.Contains("text-indent: 1em")){
        add += " text-indent: 1em;";
      }
      // Collapses runs of spaces left by the joins, as for cells.
      add = Regex.Replace(add, "[ ]+", " ");
      return add;
    }

    #endregion

    #region スタイル属性値取得

    protected override string GetAttributeValue(object obj, string attribute) {
      // Trims surrounding whitespace from the value read through the base class's dom accessor, so
      // regex and equality checks see a clean value.
      var result = dom.GetAttribute(obj, attribute);
      return result.Trim();
    }

    #endregion

    #region その他の処理

    /// <summary>
    /// スタイル属性値にある上下左右が一致しているかを判断し、セットでの設定が可能であれば上下左右のセット指定にする関数
    /// </summary>
    /// <param name="original">テストしたい文字列</param>
    /// <param name="pattern">スタイル属性取得のための正規表現のパターン</param>
    /// <param name="roundAttrName">四辺指定に書き換えた場合の属性名</param>
    /// <param name="order1">1番目に出力する属性名</param>
    /// <param name="order2">2番目に出力する属性名</param>
    /// <param name="order3">3番目に出力する属性名</param>
    /// <param name="order4">4番目に出力する属性名</param>
    /// <param name="abbr">同じとき、廃止を意味する値</param>
    /// <param name="defaultValue">属性に値がない時のデフォルト値</param>
    /// <returns>同じときは、四辺指定の属性値、違うときは、個別の属性値、値がないときは、デフォルト値</returns>
    private string Round4Attribute(string original, string pattern, string roundAttrName, string order1, string order2, string order3, string order4, string abbr, string defaultValue) {
      // Tries, in order: the per-side regex; then a "name: value" shorthand; then a default, or
      // empty when abbr is non-null. In the per-side case, four equal values become "name:
      // value;", or empty when that value equals abbr. Otherwise the four declarations are rebuilt
      // in order1 to order4 order. Only the first regex match is ever used.
      var matches = Regex.Matches(original, pattern, RegexOptions.IgnoreCase);
      if (matches.Count == 0) {
        // The shorthand regex is built from roundAttrName and expects exactly one space after the
        // colon. Example: "padding: 3px;" yields "padding: 3px;".
        var shorthandMatches = Regex.Matches(original, string.Format("{0}: (?<v1>[^;]+);?", roundAttrName), RegexOptions.IgnoreCase);
        if (shorthandMatches.Count == 0) {
          // A null abbr means "emit the default". A non-null abbr means "report absence as an
          // empty string", which callers can test for.
          if (abbr == null)
            original = string.Format("{0}: {1};", roundAttrName, defaultValue);
          else
            original = string.Empty;
        } else {
          foreach (Match match in shorthandMatches) {
            original = string.Format("{0}: {1};", roundAttrName, match.Groups["v1"].Value);
            break;
          }
        }
      } else {
        foreach (Match match in matches) {
          if (match.Groups["v1"].Value == match.Groups["v2"].Value && match.Groups["v1"].Value == match.Groups["v3"].Value && match.Groups["v1"].Value == match.Groups["v4"].Value) {
            if (abbr != null && match.Groups["v1"].Value.Equals(abbr)) {
              original = string.Empty;
            } else {
              original = string.Format("{0}: {1};", roundAttrName, match.Groups["v1"].Value);
            }
            break;
          }
          // The dictionary is keyed by the names actually found, so the output order follows
          // order1 to order4 whatever the source order was. A side named twice makes Add throw for
          // the duplicate key.
          var dict = new StringDictionary();
          dict.Add(match.Groups["a1"].Value, match.Groups["v1"].Value);
          dict.Add(match.Groups["a2"].Value, match.Groups["v2"].Value);
          dict.Add(match.Groups["a3"].Value, match.Groups["v3"].Value);
          dict.Add(match.Groups["a4"].Value, match.Groups["v4"].Value);
          original = string.Format("{0}: {1}; {2}: {3}; {4}: {5}; {6}: {7};", order1, dict[order1], order2, dict[order2], order3, dict[order3], order4, dict[order4]);
          break;
        }
      }
      return original;
    }

    #endregion
    #endregion
  }
}
