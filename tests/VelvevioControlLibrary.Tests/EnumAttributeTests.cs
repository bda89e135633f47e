/*
 * Checks that asking NameAttribute for the name of an undeclared enum value throws an
 * ArgumentException.
 */
using System;
using Velvevio.Controls.Browser;
using Xunit;

public class EnumAttributeTests
{
  [Fact]
  public void UndeclaredValueThrows()
  {
    Assert.ThrowsAny<ArgumentException>(() => NameAttribute.GetName((DecorationEnum)999));
  }
}
