using System;

namespace Velvevio.Utility.Content.Single
{	/// <summary>
	/// しおり情報
	/// </summary>
	public class BookmarkInfo: ICloneable
	{	/// <summary>
		/// しおり情報初期化
		/// </summary>
		public BookmarkInfo()
		{	// 各プロパティ初期化
			// Strings start empty rather than null, so Save can join them into the file name and
			// element text.
			Title = string.Empty;
			ContentID = string.Empty;
			NcxFileName = string.Empty;
			SmilFileName = string.Empty;
			PhraseID = string.Empty;
			TimeOffset = 0;
			CharOffset = 0;
			OpfByteSize = 0;
		}

		#region "プロパティ"

		/// <summary>
		/// タイトル名
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// 書籍ID
		/// </summary>
		public string ContentID { get; set; }

		/// <summary>
		/// NCXファイル名
		/// </summary>
		public string NcxFileName { get; set; }

		/// <summary>
		/// SMILファイル名
		/// </summary>
		public string SmilFileName { get; set; }

		/// <summary>
		/// NavigationPointタグのID属性値
		/// </summary>
		public string NaviPointID { get; set; }

		/// <summary>
		/// Phraseタグの付与されている要素（PタグやSpanタグ）のID属性値
		/// </summary>
		public string PhraseID { get; set; }

		/// <summary>
		/// "Phraseタグの付与されている要素”の開始時刻（ミリ秒）
		/// </summary>
		public long TimeOffset { get; set; }

		/// <summary>
		/// 「Phraseタグの付与されている要素の文字列の開始文字」からの文字数
		/// </summary>
		public long CharOffset { get; set; }

		/// <summary>
		/// OPFファイルのバイト数
		/// </summary>
		public long OpfByteSize { get; set; }

		#endregion

		#region "パブリック メソッド"

		/// <summary>
		/// 各プロパティを初期状態に戻す
		/// </summary>
		public void Clear()
		{
			// This must reset the same members as the constructor, so keep the two lists in step.
			Title = string.Empty;
			ContentID = string.Empty;
			NcxFileName = string.Empty;
			SmilFileName = string.Empty;
			PhraseID = string.Empty;
			TimeOffset = 0;
			CharOffset = 0;
			OpfByteSize = 0;
		}

		#endregion

		#region ICloneable メンバ

		/// <summary>
		/// クローン生成
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Every member is a string or a long, so this shallow copy shares nothing that can
			// change.
			return this.MemberwiseClone();
		}

		#endregion
	}
}
