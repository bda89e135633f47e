/*
 * Audio-only variant of the EPUB3 conversion. It tells the OPF creator that audio exists and text
 * does not, writes SMIL through the audio sync converter, and runs text conversion only for text
 * types that match a bitmask.
 */
namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
    using Velvevio.Utility.Content.Element;
    using Velvevio.Utility.Content.Single.Convert.Core;

    /// <summary>
    /// EPUB3音声変換クラス
    /// </summary>
    public class EPUB3AudioConverter : EPUB3Converter
    {
        /// <summary>テキスト変換の対象となるテキスト種別のビットマスク</summary>
        protected const int ConvertTextTypeMask = 0xBFD80;

        /// <summary>
        /// ナビゲーション変換オブジェクトを生成します。
        /// </summary>
        /// <returns>生成したナビゲーション変換オブジェクト</returns>
        protected override INaviConverter CreateNaviConverter()
        {
            var converter = new EPUB3NaviConverter();
            converter.OpfCreator.ExistAudio = true;
            converter.OpfCreator.ExistText = false;

            return converter;
        }

        /// <summary>
        /// 同期変換オブジェクトを生成します。
        /// </summary>
        /// <returns>生成した同期変換オブジェクト</returns>
        protected override ISyncConverter CreateSyncConverter()
        {
            return new EPUB3AudioSyncConverter();
        }

        /// <summary>
        /// テキスト要素を変換します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="text">テキスト要素</param>
        protected override void ConvertTextImpl(object parent, TextElement text)
        {
            // A type passes when it shares any bit with ConvertTextTypeMask. Other types are
            // dropped here but still reach the sync converter, which filters with its own mask.
            if (0 < ((int)text.TextType & ConvertTextTypeMask))
            {
                base.ConvertTextImpl(parent, text);
            }
        }
    }
}
