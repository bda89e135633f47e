using System;
using System.IO;
using System.Reflection;

namespace VSDictionary
{
  /// <summary>
  /// 設定ファイル. Keeps the folder last used for dictionaries between runs, in VSDictionary.ini
  /// beside the program.
  /// </summary>
  internal static class VSDicIniFile
  {
    private const string SectionName = "[VSDictionary]";
    private const string DicDataPathKey = "DicDataPath=";

    private static string IniFilePath
    {
      get { return Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".ini"); }
    }

    /// <summary>
    /// 前回使用した辞書フォルダを返す (未設定なら空文字列)
    /// </summary>
    public static string DicDataPath()
    {
      if (File.Exists(IniFilePath))
      {
        foreach (string line in File.ReadAllLines(IniFilePath))
        {
          if (line.StartsWith(DicDataPathKey))
          {
            return line.Substring(DicDataPathKey.Length);
          }
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// 使用した辞書フォルダを保存する
    /// </summary>
    public static void SetDicDataPath(string path)
    {
      try
      {
        File.WriteAllLines(IniFilePath, new string[] { SectionName, DicDataPathKey + path });
      }
      catch (Exception)
      {
        // A folder the user cannot write to only loses the remembered folder, not the dictionary job.
      }
    }
  }
}
