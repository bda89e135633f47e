using System;
using System.Xml.Linq;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring.Xhtml;
using Velvevio.Utility.Content.Single.Convert.Xml;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Convert.Xhtml
{	/// <summary>
	/// Xhtmlコンバータです
	/// </summary>
	public class XhtmlConverter : XmlConverter
	{
		#region コンストラクタ

		/// <summary>
		/// Xhtmlコンバータオブジェクトを構築する
		/// </summary>
		public XhtmlConverter(VelvevioXhtmlAuthoring authoring) : base(null)
		{
			// プロパティ初期化
			this.authoring = authoring;
			// base(null) first sets authoring to null, and the assignment above replaces it. The
			// base constructor must therefore not use authoring.
			BaseIndex = 0;
		}

		#endregion

		#region "IConverter メンバによる実装"

		/// <summary>
		/// analyzerの情報をもとに、プロジェクトの変換を行います
		/// </summary>
		/// <param name="analyzer">解析済みのAnalyzerのインスタンス</param>
		/// <param name="path">プロジェクトのパス</param>
		/// <param name="info">コンバートの詳細情報オブジェクト</param>
		/// <returns>成功したかどうか</returns>
		public override bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
		{	((VelvevioXhtmlAuthoring)authoring).Info = info;

			// プロジェクトをオープンする
			if (authoring.OpenProject(path))
			{	// 変換
				// This override sets Info through VelvevioXhtmlAuthoring, whereas the base version
				// casts to VelvevioXmlAuthoring. The rest of the flow is the same.
				bool result = ConvertContentCore(analyzer, path, info);
				// 変換成功の場合
				if (result) CloseFile();
				return result;
			}

			// 失敗
			return false;
		}

		#endregion

		#region "AbstractConverter メンバによる実装"

		/// <summary>
		/// NaviConverterを作成します
		/// </summary>
		/// <returns>作成したコンバータ</returns>
		protected override INaviConverter CreateNaviConverter()
		{
			// The navigation and sync converters get this same authoring object, so all output
			// goes into one project.
			return new XhtmlNaviConverter((VelvevioXhtmlAuthoring)authoring);
		}

		/// <summary>
		/// SyncConverterを作成します
		/// </summary>
		/// <returns>作成したコンバータ</returns>
		protected override ISyncConverter CreateSyncConverter()
		{
			return new XhtmlSyncConverter((VelvevioXhtmlAuthoring)authoring);
		}

		/// <summary>
		/// Xhtml変換情報情報を出力して閉じる
		/// </summary>
		protected override void CloseFile()
		{
			// Unlike the XML converter, this does not set IsVertical or call SetContentInfo before
			// closing.
			authoring.CloseProject();
		}

		/// <summary>
		/// 親要素を設定します
		/// </summary>
		/// <param name="parent">親要素</param>
		protected override void SetParent(XElement parent)
		{
			((VelvevioXhtmlAuthoring)authoring).SetParent(parent);
		}

		#endregion
	}
}
