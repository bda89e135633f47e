using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.DB
{
	/// <summary>
	///  Skip Creator の DB 用シンクロナイゼーション コンバータクラス
	/// </summary>

	public class DBSyncConverter : Core.AbstractSyncConverter
	{
		/// <summary>
		/// Creates an instance of the Velvevio.Utility.Content.Single.Convert.DB.DBSyncConverter class.
		/// </summary>
		/// <param name="authoring">データベースオーサリングクラス。</param>
		public DBSyncConverter(Authoring.DB.DBAuthoring authoring)
		{
			this.authoring = authoring;
		}

		/// <summary>
		/// IEnumerable のテキスト要素を書き込みます。
		/// </summary>
		/// <param name="parent">IEnumerable に追加される親要素。</param>
		/// <param name="text">TextElement 要素。</param>
		/// <param name="naviName">ファイル名を表す文字列。</param>
		/// <param name="naviID">再生用要素のID。</param>
		/// <param name="syncID">メディアオーバレイの再生用ID。</param>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
		{
			// Parent, file name and ids are ignored, because the text element itself carries what
			// the project stores.
			return authoring.AddTextElement(text);
		}

		/// <summary>
		/// IEnumerable の音声要素を書き込みます。
		/// </summary>
		/// <param name="parent">IEnumerable に追加される親要素。</param>
		/// <param name="audio">音声要素。</param>
		/// <param name="syncID">メディアオーバレイの再生用ID。</param>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		public override bool AddAudioElement(object parent, AudioElement audio, string syncID)
		{
			// The audio element is stored as given, and parent and syncID are not used.
			return authoring.AddAudioElement(audio);
		}
	}
}
