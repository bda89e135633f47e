/*
 * Exercises HtmlElementOperator on short HTML strings: each test analyses one string, then reads
 * the body text, rebuilds HTML, adds or clears ruby, splits around a range or searches. In the
 * rebuilt HTML, b, ruby and rt come back in upper case, while a span with a class comes back as
 * written. Entities are decoded in the body text and encoded again on output.
 */
using System.Threading.Tasks;
using Velvevio.Controls;
using Xunit;

public class HtmlElementOperatorTests
{
  const string Phrase = "<b>漢&amp;字</b>と<ruby>本<rt>ほん</rt></ruby>です";

  static HtmlElementOperator Analysed(string html)
  {
    var op = new HtmlElementOperator();
    Assert.True(op.AnalyzeHtmlString(html));
    return op;
  }

  // Fails rather than hangs when the analysis does not end.
  static HtmlElementOperator AnalysedInTime(string html)
  {
    // The analysis runs on a pool task and is given five seconds, so an endless loop fails the
    // test instead of blocking the run.
    var op = new HtmlElementOperator();
    var run = Task.Run(() => op.AnalyzeHtmlString(html));
    Assert.True(run.Wait(5000), "the analysis did not end");
    Assert.True(run.Result);
    return op;
  }

  [Fact]
  public void AnalysedPhraseGivesItsBodyTextAndComesBackAsHtml()
  {
    var op = Analysed(Phrase);
    Assert.Equal("漢&字と本です", op.GetBodyText());
    Assert.Equal("<B>漢&amp;字</B>と<RUBY>本<RT>ほん</RT></RUBY>です", op.CreateHtml());
  }

  [Fact]
  public void AnInstanceAnalysesOneStringOnly()
  {
    var op = Analysed(Phrase);
    // A second analysis on the same instance returns false and keeps the first result.
    Assert.False(op.AnalyzeHtmlString("x"));
    Assert.Equal("漢&字と本です", op.GetBodyText());
  }

  [Fact]
  public void RubySetOverBodyTextIsWrittenAndListed()
  {
    var op = Analysed("漢字を読む");
    Assert.True(op.CreateRubyTag(0, "漢字", "かんじ", false));
    Assert.Equal("<RUBY>漢字<RT>かんじ</RT></RUBY>を読む", op.CreateHtml());
    // Only the new ruby has a non-empty reading, so Single picks it; its base starts at body
    // offset 0.
    var ruby = Assert.Single(op.SplitTextElement(), r => r.RubyText.Length > 0);
    Assert.Equal(0, ruby.Index);
    Assert.Equal("漢字", ruby.BaseText);
    Assert.Equal("かんじ", ruby.RubyText);
  }

  [Fact]
  public void SlashedRubyIsSetPieceByPiece()
  {
    var op = Analysed("漢字を読む");
    // Slashes pair base and reading pieces in order, 漢 with かん and 字 with じ, and add nothing to
    // the body text.
    Assert.True(op.CreateRubyTag(0, "漢/字", "かん/じ", false));
    Assert.Equal("漢字を読む", op.GetBodyText());
    Assert.Contains("漢<RT>かん</RT>", op.CreateHtml());
    Assert.Contains("字<RT>じ</RT>", op.CreateHtml());
  }

  [Fact]
  public void ClearedRubyLeavesItsBaseText()
  {
    var op = Analysed(Phrase);
    Assert.True(op.ClearRuby(0, op.GetBodyText().Length));
    Assert.Equal("<B>漢&amp;字</B>と本です", op.CreateHtml());
  }

  [Fact]
  public void SeparatingSplitsBeforeAndAfterTheRangeKeepingTags()
  {
    var op = Analysed(Phrase);
    // The range starts at offset 1 of 漢&字と本です and covers & and 字; each piece reopens the bold tag
    // it cuts through.
    Assert.Equal(new[] { "<B>漢</B>", "<B>&amp;字</B>", "と<RUBY>本<RT>ほん</RT></RUBY>です" }, op.SeparateHtml(1, 2));
  }

  [Fact]
  public void SearchCountsRubyReadingInTheHtmlIndex()
  {
    var op = Analysed("<ruby>本<rt>ほん</rt></ruby>です");
    int index, count;
    // 本 and its reading ほん take offsets 0 to 2, so です is found at 3 with length 2, though it is at
    // 1 in the body text.
    Assert.True(op.SearchText("です", -1, true, false, false, out index, out count));
    Assert.Equal(3, index);
    Assert.Equal(2, count);
    Assert.False(op.SearchText("ない", -1, true, false, false, out index, out count));
    Assert.Equal(-1, index);
  }

  [Fact]
  public void AnUnclosedTagEndsTheAnalysis()
  {
    // The unclosed <b keeps only the text before it.
    Assert.Equal("a", AnalysedInTime("a<b").GetBodyText());
  }

  [Fact]
  public void ABareAmpersandIsOneCharacter()
  {
    var op = AnalysedInTime("a & b");
    Assert.Equal("a & b", op.GetBodyText());
    Assert.Equal("a & b", op.CreateHtml());
  }

  [Fact]
  public void AStyledSpanComesBackWholeWithAPlainEndTag()
  {
    Assert.Equal("<span class=\"tcy\">12</span>年", Analysed("<span class=\"tcy\">12</span>年").CreateHtml());
  }
}
