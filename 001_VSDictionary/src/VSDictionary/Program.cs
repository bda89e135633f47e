using System;
using System.Windows.Forms;

namespace VSDictionary
{
  /// <summary>
  /// アプリケーションの開始点
  /// </summary>
  static class Program
  {
    /// <summary>
    /// The first argument is the dictionary CSV that the form opens once the engine is ready
    /// (parts 002 and 003 start VSDictionary.exe "&lt;dictionary&gt;.csv"). Without it the form
    /// starts with an empty dictionary.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      string path = (args.Length > 0) ? args[0] : string.Empty;
      Application.Run(new VSDicMain(path));
    }
  }
}
