using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Single.Convert.EPUB3;
using Velvevio.Utility.Constant;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	/// <summary>
	/// DAISY3（DTB）音声変換クラス
	/// </summary>

	public class Daisy3AudioConverter : Daisy3Converter
	{
		/// <summary>
		/// 変換クラスを生成します。
		/// </summary>
		/// <returns>INaviConverter を実装した変換クラス。</returns>
		protected override Core.INaviConverter CreateNaviConverter()
		{
			// Audio-only package: the OPF records audio without text.
			return new Daisy3NaviConverter() { OpfCreator = { ExistAudio = true, ExistText = false } };
		}

		/// <summary>
		/// 変換クラスを生成します。
		/// </summary>
		/// <returns>ISyncConverter を実装した変換クラス。</returns>
		protected override ISyncConverter CreateSyncConverter()
		{
			return new Daisy3AudioSyncConverter();
		}

		/// <summary>
		/// テキスト要素を生成するときに使用します。
		/// オーバーライド先のメソッドでは、 TextElement の生成を行えます。
		/// </summary>
		/// <param name="parent">IEnumerable に追加される親要素。</param>
		/// <param name="text">テキスト要素。</param>
		protected override void ConvertTextImpl(object parent, TextElement text)
		{
			// Only text whose type shares a flag with ContainsAll is passed on. All other text is
			// dropped.
			if ((text.TextType & TextType.ContainsAll) > 0) {
				base.ConvertTextImpl(parent, text);
			}
		}
	}
}
