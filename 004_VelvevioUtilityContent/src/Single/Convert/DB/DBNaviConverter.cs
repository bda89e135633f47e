using System;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.DB
{
	/// <summary>
	/// Skip Creator の DB 用ナビゲーション コンバータクラス。
	/// </summary>

	public class DBNaviConverter : Core.AbstractNaviConverter
	{
		/// <summary>
		/// Creates an instance of the Velvevio.Utility.Content.Single.Convert.DB.DBNaviConverter class.
		/// </summary>
		/// <param name="authoring">データベースオーサリングクラス。</param>
		public DBNaviConverter(Authoring.DB.DBAuthoring authoring)
		{
			this.authoring = authoring;
		}


		/// <summary>
		/// タグ要素を登録します。
		/// </summary>
		/// <param name="section">セクション。</param>
		/// <param name="phrase">要素。</param>
		/// <param name="naviID">再生用ID。</param>
		/// <param name="syncName">メディアオーバレイファイル名。</param>
		/// <param name="syncID">タグID。</param>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		public override bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			// The element is stored in the project first. Only when that succeeds and the phrase
			// is text does the text get stored as well.
			var f = authoring.AddSectionElement(section, syncName, syncID);
			if (f && (phrase is TextElement)) {
				return SetTextElement((TextElement)phrase, section.NaviID, section.SyncID);
			}
			return f;
		}

		/// <summary>
		/// スキップ可能要素を登録します。
		/// </summary>
		/// <param name="skippable">その他。</param>
		/// <param name="phrase">要素。</param>
		/// <param name="naviID">再生用ID。</param>
		/// <param name="syncName">メディアオーバレイファイル名。</param>
		/// <param name="syncID">タグID。</param>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		public override bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			var f = authoring.AddSkippableElement(skippable, syncName, syncID);
			if (f && (phrase is TextElement)) {
				return SetTextElement((TextElement)phrase, skippable.NaviID, skippable.SyncID);
			}
			return f;
		}

		/// <summary>
		/// ブロック要素を登録します。
		/// </summary>
		/// <param name="block">ブロック要素。</param>
		/// <param name="phrase">要素。</param>
		/// <param name="naviID">再生用ID。</param>
		/// <param name="syncName">メディアオーバレイファイル名。</param>
		/// <param name="syncID">タグID。</param>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		public override bool AddBlockElement(BlockElement block, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			var f = authoring.AddBlockElement(block, syncName, syncID);
			if (f && (phrase is TextElement)) {
				return SetTextElement((TextElement)phrase, block.NaviID, block.SyncID);
			}
			return f;
		}


		/// <summary>
		/// Copies the owning element's navigation and sync ids onto the text before storing it, so
		/// the stored text points at its section, skippable or block. The naviID and syncID
		/// parameters of the callers are not used here.
		/// </summary>
		private bool SetTextElement(TextElement phrase, string naviID, string syncID)
		{
			phrase.NaviID = naviID;
			phrase.SyncID = syncID;
			return authoring.SetTextElement(phrase);
		}
	}
}
