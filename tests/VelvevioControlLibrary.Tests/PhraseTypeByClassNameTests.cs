/*
 * Builds a small MSHTML document for each case, takes the first child of its paragraph and asserts
 * the phrase type PhraseTypeByClassName gives it: an element without an id, or that is not a span,
 * is none, and a span with an id is a phrase unless its class picks another type or none.
 */
using mshtml;
using Velvevio.Controls;
using Xunit;

public class PhraseTypeByClassNameTests
{
  [Theory]
  [InlineData("<span>a</span>", PhraseTypeBase.PhraseTypes.none)]
  [InlineData("<b id='x'>a</b>", PhraseTypeBase.PhraseTypes.none)]
  [InlineData("<span id='x'>a</span>", PhraseTypeBase.PhraseTypes.phrase)]
  [InlineData("<span id='x' class='index'>a</span>", PhraseTypeBase.PhraseTypes.linenum)]
  [InlineData("<span id='x' class='page-front'>a</span>", PhraseTypeBase.PhraseTypes.page_front)]
  [InlineData("<span id='x' class='bogus'>a</span>", PhraseTypeBase.PhraseTypes.none)]
  public void ElementIsClassifiedByTagIdAndClass(string element, PhraseTypeBase.PhraseTypes expected)
  {
    var doc = new HTMLDocument();
    doc.write("<html><body><p>" + element + "</p></body></html>");
    doc.close();
    // item(null, 0) takes the first p by its index.
    var elem = (IHTMLElement)doc.getElementsByTagName("p").item(null, 0);
    var child = (IHTMLElement)((IHTMLElementCollection)elem.children).item(null, 0);
    Assert.Equal(expected, new PhraseTypeByClassName().GetPhraseType(child));
  }
}
