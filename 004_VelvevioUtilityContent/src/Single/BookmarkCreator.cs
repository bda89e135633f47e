/*
 * Saves and restores one book's last reading position as a DAISY bookmark-2005 XML file in a
 * Bookmarks folder under the application path. Save and Load build the same file name from the
 * Title, ContentID and OpfByteSize of the shared BookmarkInfo. Those three must therefore be set
 * before Load, which then overwrites the other fields from the file. After writing, Save trims the
 * folder to BookmarkFileMaxNum .bmk files, deleting the oldest by last write time.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single
{	/// <summary>
	/// しおり生成クラス
	/// </summary>
	public class BookmarkCreator
	{	/// <summary>
		/// しおり情報
		/// </summary>
		protected BookmarkInfo bookmarkInfo;

		/// <summary>
		/// しおり最大数
		/// </summary>
		private uint bookmarkFileMaxNum = 50;

		#region プロパティ

		/// <summary>
		/// しおりファイルの保存最大数
		/// </summary>
		public uint BookmarkFileMaxNum
		{
			get { return bookmarkFileMaxNum; }
			set { bookmarkFileMaxNum = value; }
		}

		#endregion

		#region コンストラクタ

		/// <summary>
		/// しおり情報で初期化を行うコンストラクタです
		/// </summary>
		/// <param name="param">しおり情報</param>
		public BookmarkCreator(BookmarkInfo param)
		{
			this.bookmarkInfo = param;
		}

		#endregion

		#region パブリックメソッド

		/// <summary>
		/// しおり情報を,XML形式で保存する
		/// </summary>
		public void Save(string appPath)
		{
			// With no bookmark info, nothing is written and the folder is not trimmed.
			if (bookmarkInfo == null) return;

			// ファイル名
			string fileName = string.Join("_", (bookmarkInfo.Title ?? "").Split(Path.GetInvalidFileNameChars())) + "_" + bookmarkInfo.ContentID + "_" + bookmarkInfo.OpfByteSize.ToString() + ".bmk";
			// The name is Title (with characters invalid in file names replaced by "_"), ContentID
			// and OPF byte size joined by "_" plus ".bmk". For
			// example, "Book", "X1" and 1024 give "Book_X1_1024.bmk" under appPath\Bookmarks. Load
			// builds the same name, so change both together.
			string path = Path.Combine(appPath, "Bookmarks", fileName);

			// LastmarkXMLファイルを構築
			XDocument xd = new XDocument();
			xd.Add(new XDocumentType("bookmarkSet", "-//NISO//DTD bookmark 2005-1//EN", "http://www.daisy.org/z3986/2005/bookmark-2005-1.dtd", null));
			//<bookmarkSet>要素を作成
			XElement xen_bookmarkset = new XElement(((XNamespace)"http://www.daisy.org/z3986/2005/bookmark/") + "bookmarkSet");
			xd.Add(xen_bookmarkset);
			//<title>/<text>要素を作成
			XElement xen_title = new XElement(xen_bookmarkset.Name.Namespace + "title");
			xen_bookmarkset.Add(xen_title);
			xen_title.Add(new XElement(xen_bookmarkset.Name.Namespace + "text", bookmarkInfo.Title));
			//<uid>要素を作成
			XElement xen_uid = new XElement(xen_bookmarkset.Name.Namespace + "uid", bookmarkInfo.ContentID);
			xen_bookmarkset.Add(xen_uid);
			//<lastmark>要素を作成
			XElement xen_lastmark = new XElement(xen_bookmarkset.Name.Namespace + "lastmark");
			xen_bookmarkset.Add(xen_lastmark);

			//<ncxRef>要素を作成
			xen_lastmark.Add(new XElement(xen_bookmarkset.Name.Namespace + "ncxRef", bookmarkInfo.NcxFileName + "#" + bookmarkInfo.NaviPointID));
			//<URI>要素を作成
			xen_lastmark.Add(new XElement(xen_bookmarkset.Name.Namespace + "URI", bookmarkInfo.SmilFileName + "#" + bookmarkInfo.PhraseID));
			//<timeOffset>要素を作成
			TimeSpan ts = TimeSpan.FromMilliseconds(bookmarkInfo.TimeOffset);
			// TimeOffset is in milliseconds, so 3723004 becomes 01:02:03.004, and Load parses that
			// back to 3723004.
			xen_lastmark.Add(new XElement(xen_bookmarkset.Name.Namespace + "timeOffset", ts.ToString(@"hh\:mm\:ss\.fff")));
			//<charOffset>要素を作成
			xen_lastmark.Add(new XElement(xen_bookmarkset.Name.Namespace + "charOffset", bookmarkInfo.CharOffset));

			// An existing file with the same name is overwritten, and as the newest file it sorts
			// last in the trimming below.
			xd.Save(path);

			// 最大数を超えた場合は古いファイルから削除する
			DirectoryInfo dir = new DirectoryInfo(Path.Combine(appPath,"Bookmarks"));
			var files = from file in dir.GetFiles("*.bmk")
						orderby file.LastWriteTime
						select file;
			// GetFiles runs once, so Count() keeps returning the original total while files are
			// deleted, and deleteNum tracks how many are gone. With 53 files and a maximum of 50,
			// the three oldest are deleted and then 53 - 3 = 50 stops the loop. A maximum of 0
			// deletes every .bmk file, including the one just saved.
			int deleteNum = 0;
			foreach (FileInfo file in files)
			{	if ((files.Count() - deleteNum) <= BookmarkFileMaxNum) break;
				file.Delete();
				deleteNum++;
			}
		}

		/// <summary>
		/// しおり情報をXML形式から読み込む
		/// </summary>
		public void Load(string appPath)
		{
			// bookmarkInfo must be non-null here, with Title, ContentID and OpfByteSize already
			// set, because they select the file.
			string fileName = string.Join("_", (bookmarkInfo.Title ?? "").Split(Path.GetInvalidFileNameChars())) + "_" + bookmarkInfo.ContentID + "_" + bookmarkInfo.OpfByteSize.ToString() + ".bmk";
			string path = Path.Combine(appPath, "Bookmarks", fileName);

			// A missing folder is created and the call returns with bookmarkInfo untouched, since
			// there can be no file to read.
			if (!Directory.Exists(Path.Combine(appPath, "Bookmarks")))
			{	Directory.CreateDirectory(Path.Combine(appPath, "Bookmarks"));
				return;
			}

			if (!File.Exists(path)) return;

			// Each element read below must exist: Element returns null for a missing one and the
			// next member access throws.
			XElement xe = XElement.Load(path);
			// This element is built only to get the bookmark namespace for the lookups.
			XElement parent = new XElement(((XNamespace)"http://www.daisy.org/z3986/2005/bookmark/") + "bookmarkSet");
			XElement title = xe.Element(parent.Name.Namespace + "title");
			// The raw title from the file replaces Title, and it can differ from the form used in
			// the file name, where characters invalid in file names become "_".
			bookmarkInfo.Title = title.Element(parent.Name.Namespace + "text").Value;
			bookmarkInfo.ContentID = xe.Element(parent.Name.Namespace + "uid").Value;

			XElement lastMark = xe.Element(parent.Name.Namespace + "lastmark");
			// "nav.ncx#np1" splits into "nav.ncx" and "np1", while a value without '#' leaves one
			// part and index 1 throws.
			string[] ncxRef = lastMark.Element(parent.Name.Namespace + "ncxRef").Value.Split('#');
			bookmarkInfo.NcxFileName = ncxRef[0];
			bookmarkInfo.NaviPointID = ncxRef[1];

			string[] URI = lastMark.Element(parent.Name.Namespace + "URI").Value.Split('#');
			bookmarkInfo.SmilFileName = URI[0];
			bookmarkInfo.PhraseID = URI[1];

			bookmarkInfo.TimeOffset = (long)TimeSpan.Parse(lastMark.Element(parent.Name.Namespace + "timeOffset").Value).TotalMilliseconds;
			bookmarkInfo.CharOffset = long.Parse(lastMark.Element(parent.Name.Namespace + "charOffset").Value);
		}

		#endregion
	}
}
