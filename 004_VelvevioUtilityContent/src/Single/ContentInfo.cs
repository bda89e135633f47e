using System;
using System.Collections.Generic;

namespace Velvevio.Utility.Content.Single
{	/// <summary>
	/// 書籍情報を所有するクラスです
	/// </summary>
	public class ContentInfo:ICloneable
	{	/// <summary>
		/// コンストラクタです
		/// 各プロパティを初期化します
		/// </summary>
		public ContentInfo()
		{	Creators = new List<string>();
			SkippableDataList = new List<SkippableData>();

			// 書籍情報
			DocTitle = new DocData();
			DocAuthor = new DocData();
			Title = string.Empty;
			Publisher = string.Empty;
			Date = string.Empty;
			SourcePublisher = string.Empty;
			SourceDate = string.Empty;
			Isbn = string.Empty;
			Language = string.Empty;
			Generator = string.Empty;
			// Clear also resets this to 2, so keep the two defaults together.
			FormatVersion = 2; // デフォルトは2

			// DTBook情報
			ContentID = string.Empty;
			ContentIDTextuallyRuby = string.Empty;
			ContentIDAllRuby = string.Empty;
			IsVertical = false;
			EditLanguage = string.Empty;
			Narrators = new List<string>();

			SectionLastPhrase = new List<string>();
		}

		#region "パブリック メソッド"

		/// <summary>
		/// ContentInfoのプロパティを初期状態に戻します
		/// </summary>
		public void Clear()
		{	// 書籍情報
			Title = string.Empty;
			Publisher = string.Empty;
			Date = string.Empty;
			SourcePublisher = string.Empty;
			SourceDate = string.Empty;
			Isbn = string.Empty;
			Language = string.Empty;
			Generator = string.Empty;
            // Clear does not touch DocTitle, DocAuthor or MultimediaType; they keep their values.
            FormatVersion = 2;

			// 作者リストの削除
			Creators.Clear();
			// DTBook情報
			ContentID = string.Empty;
			ContentIDTextuallyRuby = string.Empty;
			ContentIDAllRuby = string.Empty;
			SkippableDataList.Clear();
			// The constructor leaves TotalTime at its default of 0, so this is the only place it
			// is set explicitly.
			TotalTime = 0;
			IsVertical = false;
			EditLanguage = string.Empty;
			Narrators.Clear();

			SectionLastPhrase.Clear();
		}

		#endregion

		#region "プロパティ"

		/// <summary>
		/// タイトル
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// 著者リスト
		/// </summary>
		public List<string> Creators { get; protected set; }

		/// <summary>
		/// コンテンツを作成した団体など
		/// </summary>
		public string Publisher { get; set; }

		/// <summary>
		/// コンテンツの作成日
		/// </summary>
		public string Date { get; set; }

		/// <summary>
		/// 源泉著作物の発行者
		/// </summary>
		public string SourcePublisher { get; set; }

		/// <summary>
		/// ソースの作成日
		/// </summary>
		public string SourceDate { get; set; }

		/// <summary>
		/// ISBN
		/// </summary>
		public string Isbn { get; set; }

		/// <summary>
		/// タイトルの言語
		/// </summary>
		public string Language { get; set; }

		/// <summary>
		/// 主書名
		/// </summary>
		public DocData DocTitle { get; set; }

		/// <summary>
		/// 著者名
		/// </summary>
		public DocData DocAuthor { get; set; }

		/// <summary>
		/// 製作者
		/// </summary>
		public string Generator { get; set; }

		/// <summary>
		/// format のバージョン
		/// </summary>
		public int FormatVersion { get; set; }

		/// <summary>
		/// コンテンツの識別子
		/// </summary>
		public string ContentID { get; set; }

		/// <summary>
		/// テキストの識別子
		/// ルビが付与されている種類によって相違がある
		/// </summary>
		public string ContentIDTextuallyRuby { get; set; }

		/// <summary>
		/// テキストの識別子
		/// ルビがすべての漢字に付与されている
		/// </summary>
		public string ContentIDAllRuby { get; set; }

		/// <summary>
		/// トータル再生時間
		/// </summary>
		public long TotalTime { get; set; }

		/// <summary>
		/// マルチメディア種別情報
		/// </summary>
		public MultimediaType MultimediaType { get; set; }

		/// <summary>
		/// 読み飛ばし情報リスト
		/// </summary>
		public List<SkippableData> SkippableDataList { get; set; }

		/// <summary>
		/// 縦書きかどうか
		/// </summary>
		public bool IsVertical { get; set; }

		/// <summary>
		/// 編集原稿等の言語情報
		/// </summary>
		public string EditLanguage { get; set; }

		/// <summary>
		/// ナレータリスト
		/// </summary>
		public List<string> Narrators { get; protected set; }

		/// <summary>
		/// 章見出しの末尾フレーズのsyncIDリスト
		/// </summary>
		public List<string> SectionLastPhrase { get; set; }

		#endregion

		#region SkippableData

		/// <summary>
		/// 読み飛ばし情報クラス
		/// </summary>
		public class SkippableData : ICloneable
		{	/// <summary>
			/// コンストラクタ
			/// </summary>
			public SkippableData()
			{
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="type">要素タイプ</param>
			/// <param name="value">属性名</param>
			/// <param name="isSkip">飛ばしかいなか</param>
			/// <param name="isOverride">データ付きで飛ばされているか</param>
			public SkippableData(Velvevio.Utility.Content.Element.ElementType type, string value, bool isSkip, bool isOverride)
			{	this.SkippableType = type;
				this.Value = value;
				this.IsSkip = isSkip;
				this.IsOverride = isOverride;
			}

			/// <summary>
			/// 読み飛ばし要素タイプ
			/// </summary>
			public Velvevio.Utility.Content.Element.ElementType SkippableType { get; set; }

			/// <summary>
			/// 属性値
			/// </summary>
			public string Value { get; set; }

			/// <summary>
			/// 飛ばし設定のオンオフ
			/// </summary>
			public bool IsSkip { get; set; }

			/// <summary>
			/// データ付きで飛ばされているか
			/// </summary>
			public bool IsOverride { get; set; }

			#region ICloneable メンバ

			/// <summary>
			/// All members are an enum, a string and bools, so this shallow copy is independent.
			/// </summary>
			public object Clone()
			{	return this.MemberwiseClone();
			}

			#endregion
		}
		#endregion

		#region DocData

		/// <summary>
		/// 主書名・著者名クラス
		/// </summary>
		public class DocData
		{
			/// <summary>
			/// タイトルテキスト
			/// </summary>
			public string Text { get; set; }
			/// <summary>
			/// 音声パス
			/// </summary>
			public string AudioPath { get; set; }
			/// <summary>
			/// 開始位置
			/// </summary>
			public long AudioBegin { get; set; }
			/// <summary>
			/// 終了位置
			/// </summary>
			public long AudioEnd { get; set; }
		}
		#endregion

		#region ICloneable メンバ

		/// <summary>
		/// クローン生成
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{	// プロパティに値型以外が含まれているので、
			// まずはすべてのプロパティの値をコピーで生成する
			object clone = this.MemberwiseClone();

			// 参照型のプロパティを値型にして再代入するため、
			// キャスト
			if(clone is ContentInfo)
			{	ContentInfo info = (ContentInfo)clone;

				// 以下、参照型のプロパティを値型にして再代入

				// 作者リスト
				info.Creators = new List<string>();
				// Each list is rebuilt, so adding to or removing from the clone's lists leaves the
				// original's lists as they were.
				info.Creators.AddRange(Creators.ToArray());
				// 読み飛ばし情報リスト
				info.SkippableDataList = new List<ContentInfo.SkippableData>();
				// Each SkippableData object is cloned too, so changing IsSkip on the clone leaves
				// the original as it was. DocTitle and DocAuthor are still shared with the original.
				foreach(SkippableData data in SkippableDataList)
					info.SkippableDataList.Add(data == null ? null : (SkippableData)data.Clone());
				// ナレータリスト
				info.Narrators = new List<string>();
				info.Narrators.AddRange(Narrators.ToArray());

				info.SectionLastPhrase = new List<string>();
				info.SectionLastPhrase.AddRange(SectionLastPhrase.ToArray());
			}

			// MemberwiseClone keeps the runtime type, so the type check above always holds, for
			// subclasses too.
			return clone;
		}

		#endregion
	}
}
