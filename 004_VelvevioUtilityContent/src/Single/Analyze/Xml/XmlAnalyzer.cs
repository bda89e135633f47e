/*
 * Analyzer for XML content. It leaves opening to the base class and supplies an XmlNaviAnalyzer
 * and an XmlSyncAnalyzer.
 */
using System;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Xml
{
  public class XmlAnalyzer : AbstractAnalyzer
  {
    //*******************************************************************
    //* コンストラクタ
    //*****************************************************************

    public XmlAnalyzer()
      : base()
    {
    }

    #region パブリック メソッド

    public override bool OpenContent(string contentPath)
    {
      return base.OpenContent(contentPath);
    }
    #endregion

    #region 抽象メソッドのオーバーライド

    /// <summary>
    /// Both factories pass TypeName, so the two sub-analyzers receive the same content type name as
    /// this analyzer.
    /// </summary>
    protected override INaviAnalyzer CreateNaviAnalyzer()
    {
      return new XmlNaviAnalyzer(TypeName);
    }

    protected override ISyncAnalyzer CreateSyncAnalyzer()
    {
      return new XmlSyncAnalyzer( TypeName);
    }

    #endregion
  }
}
