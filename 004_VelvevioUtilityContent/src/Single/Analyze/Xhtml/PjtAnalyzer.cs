/*
 * Specializes the XHTML analyzer so that its factory methods return the Pjt navigation and sync
 * analyzers. It passes on the converter name and, for navigation, the vertical-writing flag.
 */
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
  /// <summary>
  /// PDFJET用のアナライザーのクラス
  /// </summary>
  public class PjtAnalyzer : XhtmlAnalyzer {

    #region ナビゲーション解析 生成

    /// <summary>
    /// ナビゲーション解析機を生成する
    /// </summary>
    /// <returns></returns>
    protected override INaviAnalyzer CreateNaviAnalyzer() {
      var navi = new PjtNaviAnalyzer(TypeName);
      // The flag is copied once at creation, so later changes to IsVertical do not reach this
      // navigation analyzer.
      navi.IsVertical = IsVertical;
      return navi;
    }

    #endregion

    #region シンク解析 生成

    /// <summary>
    /// シンク解析機を生成する
    /// </summary>
    /// <returns></returns>
    protected override ISyncAnalyzer CreateSyncAnalyzer() {
      return new PjtSyncAnalyzer(TypeName);
    }

    #endregion
  }
}
