using System.IO;
using VSDictionary;
using Xunit;

public class VSDicIniFileTests
{
  [Fact]
  public void LastFolderIsRemembered()
  {
    string folder = Path.GetTempPath();
    VSDicIniFile.SetDicDataPath(folder);
    Assert.Equal(folder, VSDicIniFile.DicDataPath());
  }
}
