/*
 * A navigation analyzer with no behaviour of its own; both constructors defer to the XHTML
 * navigation analyzer, and the second passes the converter name through.
 */
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
  /// <summary>
  /// PJT用のナビゲーション解析機
  /// </summary>
  public class PjtNaviAnalyzer : XhtmlNaviAnalyzer {
    public PjtNaviAnalyzer() { }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="typeName">変換機の名前</param>
    public PjtNaviAnalyzer(string typeName)
      : base (typeName) {
    }
  }
}
