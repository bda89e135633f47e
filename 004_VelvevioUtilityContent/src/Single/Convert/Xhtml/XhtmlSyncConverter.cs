using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Single.Authoring.Xhtml;
using System;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Convert.Xhtml
{	/// <summary>
	/// Xhtml同期コンバータです
	/// </summary>
	public class XhtmlSyncConverter : AbstractSyncConverter
	{
		#region コンストラクタ

		/// <summary>
		/// Xhtmlコンバータオブジェクトを構築します
		/// </summary>
		/// <param name="authoring">オーサリング部</param>
		public XhtmlSyncConverter(VelvevioXhtmlAuthoring authoring)
		{	// プロパティ初期化
			// This is the converter's own authoring object, so text and navigation land in one
			// project.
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
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// テキスト要素追加
			return authoring.AddTextElement(text);
		}

		/// <summary>
		/// 画像要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddImageElement(object parent, ImageElement image)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// The authoring object keeps the parent as state, so every add sets it first. The
			// parent must be an XElement, or the cast throws.
			return authoring.AddImageElement(image);
		}

		/// <summary>
		/// 表要素を追加します
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功したかどうか</returns>
		public override bool AddTableElement(object parent, TableElement table)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// As with images, the parent is set first so the table is added under it.
			return authoring.AddTableElement(table);
		}

		
		/// <summary>
		/// 囲み情報要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddFrameElement(object parent, FrameElement frame)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// As with images, the parent is set first so the frame is added under it.
			return authoring.AddFrameElement(frame);
		}

		/// <summary>
		/// 横罫要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddBoundaryElement(object parent, BoundaryElement boundary)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// As with images, the parent is set first so the boundary is added under it.
			return authoring.AddBoundaryElement(boundary);
		}

		/// <summary>
		/// リスト要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddListElement(object parent, ListElement list)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// As with images, the parent is set first. AddTextElement ignores naviName, naviID and
			// syncID, and GetParent ignores its argument.
			return authoring.AddListElement(list);
		}

		/// <summary>
		/// br要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddBrElement(object parent, BrElement br)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// BR要素追加
			return authoring.AddBrElement(br);
		}

		/// <summary>
		/// p要素を追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		public override bool AddPElement(object parent, PtagElement p)
		{	((VelvevioXhtmlAuthoring)authoring).SetParent((XElement)parent);
			// P要素追加
			return authoring.AddPElement(p);
		}

		/// <summary>
		/// 最後の親要素を取得
		/// </summary>
		public override object GetParent(object obj)
		{	return ((VelvevioXhtmlAuthoring)authoring).GetLastParent();
		}

		/// <summary>
		/// 最後の要素を取得
		/// </summary>
		public override object GetCurrent()
		{	return ((VelvevioXhtmlAuthoring)authoring).GetLastNavi();
		}

		#endregion
	}
}
