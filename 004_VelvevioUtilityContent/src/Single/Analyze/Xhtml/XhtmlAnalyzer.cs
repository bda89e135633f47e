/*
 * The base XHTML analyzer. Its two factory overrides plug the XHTML navigation and sync analyzers
 * into the shared analyzer machinery. It also holds the vertical-writing flag for subclasses to
 * pass on.
 */
using System;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
  /// <summary>
  /// XHTML用のアナライザーのクラス
  /// </summary>
  public class XhtmlAnalyzer : AbstractAnalyzer {
    public XhtmlAnalyzer() { }

    #region プロパティ

    /// <summary>
    /// 縦書きか
    /// </summary>
    public bool IsVertical {
      // Only this class and its subclasses can read the flag, while outside callers can set it.
      // PjtAnalyzer copies it into the navigation analyzer it creates.
      protected get;
      set;
    }
    #endregion

    #region ナビゲーション解析 生成

    /// <summary>
    /// ナビゲーション解析機を生成する
    /// </summary>
    /// <returns></returns>
    protected override INaviAnalyzer CreateNaviAnalyzer() {
      return new XhtmlNaviAnalyzer(TypeName);
    }

    #endregion

    #region シンク解析 生成

    /// <summary>
    /// シンク解析機を生成する
    /// </summary>
    /// <returns></returns>
    protected override ISyncAnalyzer CreateSyncAnalyzer() {
      return new XhtmlSyncAnalyzer(TypeName);
    }

    #endregion
    #region 操作メソッド

    public override bool OpenContent(string contentPath) {
      return base.OpenContent(contentPath);
    }
    #endregion

  }
}
