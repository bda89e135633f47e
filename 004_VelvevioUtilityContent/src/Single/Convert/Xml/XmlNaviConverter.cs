using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Single.Authoring.Xml;

namespace Velvevio.Utility.Content.Single.Convert.Xml
{	/// <summary>
	/// Xmlナビゲーションコンバータ
	/// </summary>
	public class XmlNaviConverter : AbstractNaviConverter
	{
		#region コンストラクタ

		/// <summary>
		/// Xmlナビゲーションコンバータを構築します
		/// </summary>
		public XmlNaviConverter(VelvevioXmlAuthoring authoring)
		{
			// プロパティ初期化
			this.authoring = authoring;
		}

		#endregion
	}
}
