using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Single.Authoring.Xml;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Convert.Xml
{	/// <summary>
	/// Xml同期コンバータです
	/// </summary>
	public class XmlSyncConverter : AbstractSyncConverter
	{
		#region コンストラクタ

		/// <summary>
		/// XMLコンバータを作成します
		/// </summary>
		/// <param name="authoring">オーサリング部</param>
		public XmlSyncConverter(VelvevioXmlAuthoring authoring)
		{
			// プロパティ初期化
			this.authoring = authoring;
		}

		#endregion

		#region "AbstractSyncConverter メンバによる実装"

		/// <summary>
		/// 文字列要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// The authoring object keeps the parent as state, so every add sets it first. The
			// parent must be an XElement, or the cast throws. naviName, naviID and syncID are not
			// used in this converter.
			return authoring.AddTextElement(text);
		}

		/// <summary>
		/// 画像要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddImageElement(object parent, ImageElement image)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the image is added under it.
			return authoring.AddImageElement(image);
		}

		/// <summary>
		/// 表要素を追加します
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功したかどうか</returns>
		public override bool AddTableElement(object parent, TableElement table)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the table is added under it.
			return authoring.AddTableElement(table);
		}

		/// <summary>
		/// 囲み情報要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddFrameElement(object parent, FrameElement frame)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the frame is added under it.
			return authoring.AddFrameElement(frame);
		}

		/// <summary>
		/// 横罫要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddBoundaryElement(object parent, BoundaryElement boundary)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the boundary is added under it.
			return authoring.AddBoundaryElement(boundary);
		}

		/// <summary>
		/// リスト要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddListElement(object parent, ListElement list)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the list is added under it.
			return authoring.AddListElement(list);
		}

		/// <summary>
		/// br要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddBrElement(object parent, BrElement br)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the line break is added under it.
			return authoring.AddBrElement(br);
		}

		/// <summary>
		/// p要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddPElement(object parent, PtagElement p)
		{	((VelvevioXmlAuthoring)authoring).SetParent((XElement)parent);
			// As with text, the parent is set first so the paragraph is added under it. GetParent
			// below ignores its argument and returns the authoring object's last parent.
			return authoring.AddPElement(p);
		}

		/// <summary>
		/// 最後の親要素を取得
		/// </summary>
		public override object GetParent(object obj)
		{	return ((VelvevioXmlAuthoring)authoring).GetLastParent();
		}

		/// <summary>
		/// 最後の要素を取得
		/// </summary>
		public override object GetCurrent()
		{	return ((VelvevioXmlAuthoring)authoring).GetLastNavi();
		}


		#endregion
	}
}
