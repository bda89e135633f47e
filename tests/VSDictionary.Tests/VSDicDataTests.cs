/*
 * Checks that the word and reading setters reject text with no usable characters, and that a
 * reading keeps one accent mark.
 */
using System;
using VSDictionary;
using Xunit;

public class VSDicDataTests
{
  [Fact]
  public void EmptyWordOrReadingIsRefused()
  {
    VSDicData data = new VSDicData();
    Assert.Throws<ArgumentException>(() => data.Word = "。、 ");
    Assert.Throws<ArgumentException>(() => data.Pron = "abc");
  }

  [Fact]
  public void ReadingKeepsOneAccentMark()
  {
    VSDicData data = new VSDicData();
    // キャ counts as one unit, so the mark sits at 2.
    data.Pron = "きゃ'く";
    Assert.Equal("キャ’ク", data.Pron);
    Assert.Equal(2, data.PronAccentPos);
    Assert.Throws<ArgumentException>(() => data.Pron = "カ'ナ'カ");
  }
}
