/*
 * Navigation converter for XHTML output that only stores the given VelvevioXhtmlAuthoring in the
 * authoring field, so its behaviour comes from AbstractNaviConverter.
 */
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Single.Authoring.Xhtml;

namespace Velvevio.Utility.Content.Single.Convert.Xhtml
{	/// <summary>
	/// Xhtmlナビゲーションコンバータ
	/// </summary>
	public class XhtmlNaviConverter : AbstractNaviConverter
	{
		#region コンストラクタ

		/// <summary>
		/// Xhtmlナビゲーションコンバータを構築します
		/// </summary>
		public XhtmlNaviConverter(VelvevioXhtmlAuthoring authoring)
		{	// プロパティ初期化
			this.authoring = authoring;
		}

		#endregion
	}
}
