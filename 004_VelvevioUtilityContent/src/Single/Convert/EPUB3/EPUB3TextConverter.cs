/*
 * EPUB3 converter for text-only books: its navigation converter's OPF creator is told that text
 * exists and audio does not.
 */
using System;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.EPUB3 {
  /// <summary>
  /// EPUB3のテキストのみからデータを出力するコンバータ.
  /// </summary>
  public class EPUB3TextConverter : EPUB3Converter {
    #region メソッド
    /// <summary>
    /// ナビゲーションコンバータの生成ファクトリメソッド.
    /// </summary>
    protected override INaviConverter CreateNaviConverter() {
      return new EPUB3NaviConverter() {
        OpfCreator = { 
          ExistAudio=false,
          ExistText=true
        }
      };
    }

    /// <summary>
    /// Returns null for every text element.
    /// </summary>
    protected override AudioElement ConvertText2AudioImpl(TextElement text) {
      return null;
    }
    #endregion
  }
}
