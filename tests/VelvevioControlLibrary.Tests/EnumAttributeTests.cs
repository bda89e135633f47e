using System;
using Velvevio.Controls.Browser;
using Xunit;

public class EnumAttributeTests
{
  [Fact]
  public void DecorationGivesTagClassStyleAndPriority()
  {
    var d = DecorationEnum.UnderLineSolid;
    Assert.Equal("span", d.GetName());
    Assert.Equal("underline-solid", d.GetClazz());
    Assert.Equal("border-bottom-color: {0}; border-right-color: {0};", d.GetStyle());
    Assert.Equal(2, d.GetPriority());
  }

  [Fact]
  public void FontSizeGivesItsCssKeyword()
  {
    Assert.Equal("x-small", FontSizeAttribute.GetFontSize(FontSizeEnum.XSmall));
  }

  [Fact]
  public void UndeclaredValueThrows()
  {
    Assert.ThrowsAny<ArgumentException>(() => NameAttribute.GetName((DecorationEnum)999));
  }
}
