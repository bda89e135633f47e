/*
 * Produces DAISY3 content without audio by reusing Daisy3Converter, except that the package is
 * marked as text only and no speech conversion is ever requested, so no audio entries or durations
 * are added.
 */
namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	using System;
	using Velvevio.Utility.Content.Element;

	/// <summary>
	/// 音声を含まないDAISY3のコンバーター
	/// </summary>
	public class Daisy3TextConverter : Daisy3Converter
	{
		/// <summary>
		/// ナビゲーションクラスのインスタンスを取得する。
		/// </summary>
		/// <returns>ナビゲーションクラスのインスタンス</returns>
		protected override Core.INaviConverter CreateNaviConverter()
		{
			return new Daisy3NaviConverter()
			{ 
				OpfCreator =
				{ 
					ExistAudio = false, 
					ExistText = true,
				}
			};
		}

		/// <summary>
		/// TTSのテキストを音声に変換する
		/// </summary>
		/// <param name="text">テキスト情報</param>
		/// <returns>音声情報</returns>
		protected override AudioElement ConvertText2AudioImpl(TextElement text)
		{
			return null;
		}
	}
}
