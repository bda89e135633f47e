/*
 * Builds a DAISY 3 OPF package document. SetStructure creates the package element with metadata,
 * manifest and spine. SetContentFile adds one manifest item per file, plus a spine itemref for
 * SMIL files. CloseFile writes Dublin Core and x-metadata from the ContentInfo given to
 * SetContentInfo and saves to Path. The call order is CreateFile, SetStructure, then
 * SetContentInfo and SetContentFile, then CloseFile. ExistAudio, ExistText and IsPartAudio choose
 * the multimedia type metadata.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Velvevio.Utility.Convert;
using Microsoft.Win32;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	/// <summary>
	/// DAISY3のパッケージファイルを作成するためのクラス
	/// </summary>
	public class OpfCreator
	{
		#region 要素

		/// <summary>
		/// XMLドキュメント
		/// </summary>
		protected XDocument xdoc;

		/// <summary>
		/// XMLルート要素
		/// </summary>
		protected XElement root;

		/// <summary>
		/// metadata要素
		/// </summary>
		protected XElement metadata;

		/// <summary>
		/// manifest要素
		/// </summary>
		protected XElement manifest;

		/// <summary>
		/// spine要素	
		/// </summary>
		protected XElement spine;

		/// <summary>
		/// ファイル数のカウント
		/// </summary>
		protected int fileCount;

		/// <summary>
		/// コンテンツ情報
		/// </summary>
		protected ContentInfo contentInfo;

		#endregion

		#region プロパティー

		/// <summary>
		/// ファイルのパス
		/// </summary>
		public string Path { get; protected set; }

		/// <summary>
		/// 音声ファイルの有無
		/// </summary>
		public bool ExistAudio { get; set; }

		/// <summary>
		/// テキストファイルの有無
		/// </summary>
		public bool ExistText { get; set; }

		/// <summary>
		/// 部分DAISYに対応など
		/// </summary>
		public bool IsPartAudio { get; set; }

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OpfCreator()
		{
			// The defaults describe full audio with full text, giving "audioFullText" in
			// CloseFile.
			ExistAudio = true;
			ExistText = true;
			IsPartAudio = false;
		}

		/// <summary>
		/// ファイルの生成
		/// </summary>
		/// <param name="path">生成するファイルのパス</param>
		/// <returns>成功一覧</returns>
		public virtual bool CreateFile(string path)
		{
			xdoc = new XDocument();
			if (xdoc != null)
			{
				Path = path;
				return true;
			}
			return false;
		}

		/// <summary>
		/// ファイルのクローズ
		/// </summary>
		/// <returns>成功一覧</returns>
		public virtual bool CloseFile()
		{
			if (xdoc != null)
			{
				// Declaring the dc prefix here makes the dcnamespace elements below serialize with
				// the dc: prefix.
				XElement xdc = new XElement(
					root.Name.Namespace + "dc-metadata",
					new XAttribute(XNamespace.Xmlns + "dc", "http://purl.org/dc/elements/1.1/"));

				XNamespace dcnamespace = "http://purl.org/dc/elements/1.1/";

				string[] names = { "Title", "Publisher", "Date", "Format", "Language" };
				// These pairs are written even when a value is empty, unlike the x-metadata
				// entries below.
				string[] values = { contentInfo.Title, contentInfo.Publisher, contentInfo.Date, "ANSI/NISO Z39.86-2005", contentInfo.Language };
				for (int i = 0; i < names.Length && i < values.Length; i++)
				{
					xdc.Add(new XElement(dcnamespace + names[i], values[i]));
				}
				// The id "uid" matches the unique-identifier attribute set on the package element
				// in SetStructure.
				xdc.Add(new XElement(dcnamespace + "Identifier", new XAttribute("id", "uid"), contentInfo.ContentID));

				if (!string.IsNullOrEmpty(contentInfo.Isbn))
				{
					xdc.Add(new XElement(dcnamespace + "Identifier", new XAttribute("scheme", "ISBN"), contentInfo.Isbn));
				}

				foreach (string c in contentInfo.Creators)
				{
					xdc.Add(new XElement(dcnamespace + "Creator", new XAttribute("role", "author"), c));
				}

				metadata.Add(xdc);

				XElement xxc = new XElement(root.Name.Namespace + "x-metadata");

				// multimediaType depends on the flags. Audio with text gives textPartAudio when
				// IsPartAudio is set and audioFullText otherwise. Audio alone gives audioNCX, and
				// no audio gives textNCX. multimediaContent is "text" whenever ExistText is set,
				// else "audio".
				string[] xMetaNames = { "dtb:sourceDate", "dtb:sourcePublisher", "dtb:multimediaType", "dtb:multimediaContent", "dtb:totalTime" };
				string[] xMetaValues = {
									contentInfo.SourceDate,
									contentInfo.SourcePublisher,
									ExistAudio && ExistText ? (IsPartAudio == true ? "textPartAudio" : "audioFullText") :ExistAudio ? "audioNCX": "textNCX",
									ExistText ? "text" : "audio",
									ConvertInteger.ToTimeString(contentInfo.TotalTime, true),
								   };
				// Each name is paired with the value at the same index; for example, a blank
				// SourceDate produces no dtb:sourceDate meta.
				for (int i = 0; i < xMetaNames.Length && i < xMetaValues.Length; i++)
				{
					// 値が空の場合はメタデータを作らない
					if (!string.IsNullOrEmpty(xMetaValues[i]))
					{
						xxc.Add(new XElement(
							root.Name.Namespace + "meta",
							new XAttribute("name", xMetaNames[i]),
							new XAttribute("content", xMetaValues[i])));
					}
				}
				// Each narrator becomes its own dtb:narrator meta, after the fixed entries.
				foreach (string narrator in contentInfo.Narrators)
				{
					xxc.Add(new XElement(
						root.Name.Namespace + "meta",
						new XAttribute("name", "dtb:narrator"),
						new XAttribute("content", narrator)));
				}

				metadata.Add(xxc);
				// xdoc is not cleared, so a repeated call appends the metadata again before
				// saving.
				xdoc.Save(Path);
			}
			return true;
		}

		/// <summary>
		/// 初期構造、ヘッダ設定
		/// 初期化を兼ねる
		/// </summary>
		/// <returns>成功一覧</returns>
		public virtual bool SetStructure()
		{
			xdoc.Add(new XDocumentType(
				"package",
				"+//ISBN 0-9673008-1-9//DTD OEB 1.2 Package//EN",
				"oebpkg12.dtd", null));

			XNamespace opfnamespace = "http://openebook.org/namespaces/oeb-package/1.0/";
			root = new XElement(opfnamespace + "package");
			root.SetAttributeValue("unique-identifier", "uid");
			xdoc.Add(root);

			metadata = new XElement(root.Name.Namespace + "metadata");
			manifest = new XElement(root.Name.Namespace + "manifest");
			spine = new XElement(root.Name.Namespace + "spine");
			root.Add(metadata);
			root.Add(manifest);
			root.Add(spine);

			// Resetting the counter makes misc ids restart at misc1 for each new structure.
			fileCount = 0;

			return true;
		}

		/// <summary>
		/// ファイルにコンテンツの情報を設定
		/// </summary>
		/// <param name="contentInfo">コンテンツ情報</param>
		/// <returns>成功一覧</returns>
		public virtual bool SetContentInfo(ContentInfo contentInfo)
		{
			this.contentInfo = contentInfo;
			return true;
		}

		/// <summary>
		/// ファイルにコンテンツファイルを設定
		/// </summary>
		/// <param name="name">コンテンツのファイルパス</param>
		/// <returns>成功一覧</returns>
		public virtual bool SetContentFile(string name)
		{
			string mediatype = GetMediaType(name);
			string id = string.Empty;

			// The match is on ".ncx" anywhere in the name, not just the extension. The ncx, opf
			// and resource ids are fixed, so a second such file would get the same id.
			if (0 <= name.IndexOf(".ncx", StringComparison.OrdinalIgnoreCase))
			{
				id = "ncx";
			}
			else if (0 <= name.IndexOf(".opf", StringComparison.OrdinalIgnoreCase))
			{
				id = "opf";
			}
			else if (0 <= name.IndexOf(".res", StringComparison.OrdinalIgnoreCase))
			{
				id = "resource";
			}
			else
			{
				// Other files get misc1, misc2 and so on in call order; SMIL files use this id in
				// their spine itemref.
				id = string.Format("misc{0}", ++fileCount);
			}

			XElement xitem = new XElement(root.Name.Namespace + "item");
			xitem.SetAttributeValue("id", id);
			string href = string.Empty;

			// 名前にディレクトリが含まれているかどうか
			if (string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(name)) || name.Equals(this.Path))
			{
				href = System.IO.Path.GetFileName(name);
			}
			else
			{
				// Opfファイルとhref先のディレクトリが同じ
				if (System.IO.Path.GetDirectoryName(Path).Equals(System.IO.Path.GetDirectoryName(name)))
				{
					href = System.IO.Path.GetFileName(name);
				}
				else
				{
					// The trailing separator makes the base a directory URI, so MakeRelativeUri
					// works from the package's folder. Both paths must be absolute for Uri to
					// parse them.
					var from = new Uri(System.IO.Path.GetDirectoryName(Path) + System.IO.Path.DirectorySeparatorChar);

					var to = new Uri(System.IO.Path.GetDirectoryName(name));

					// Example: package in C:\book and file C:\book\audio\a.mp3 give the relative
					// "audio", so href becomes "audio/a.mp3"; Uri may percent-escape characters
					// such as spaces.
					href = System.IO.Path.Combine(from.MakeRelativeUri(to).ToString(), System.IO.Path.GetFileName(name)).Replace(System.IO.Path.DirectorySeparatorChar, '/');

				}
			}

			xitem.SetAttributeValue("href", href);


			xitem.SetAttributeValue("media-type", mediatype);
			manifest.Add(xitem);

			// smilならspineに追加
			if (System.IO.Path.GetExtension(name).Equals(".smil", StringComparison.OrdinalIgnoreCase))
			{
				// Only the .smil extension enters the spine, so the reading order follows the
				// order of SetContentFile calls.
				XElement xspine = new XElement(root.Name.Namespace + "itemref");
				xspine.SetAttributeValue("idref", id);
				spine.Add(xspine);
			}

			return true;
		}

		/// <summary>
		/// ファイルの拡張子に対応したメタタイプ取得
		/// </summary>
		/// <param name="name">ファイルのパス</param>
		/// <returns>メタタイプ</returns>
		protected string GetMediaType(string name)
		{
			string ext = System.IO.Path.GetExtension(name);

			// ToLower makes the match case-insensitive, so ".MP3" maps like ".mp3".
			switch (ext.ToLower())
			{
				case ".mp4":
					return "audio/mpeg4-generic";
				case ".mp3":
					return "audio/mpeg";
				case ".wav":
					return "audio/x-wav";
				case ".jpg":
					return "image/jpeg";
				case ".png":
					return "image/png";
				case ".svg":
					return "image/svg+xml";
				case ".xsl":
					return "application/xslt+xml";
				case ".css":
					return "text/css";
				case ".smil":
					return "application/smil";
				case ".opf":
					return "text/xml";
				case ".ncx":
					return "application/x-dtbncx+xml";
				case ".xml":
					return "application/x-dtbook+xml";
				case ".res":
					return "application/x-dtbresource+xml";
			}

			// Unknown extensions fall back to the "Content Type" value under the extension's key
			// in the Windows registry's classes root; a missing key or value gives an empty
			// media-type.
			RegistryKey regkey = Registry.ClassesRoot.OpenSubKey(ext);
			if (regkey == null)
			{
				return string.Empty;
			}

			object value = regkey.GetValue("Content Type");
			if (value == null)
			{
				return string.Empty;
			}
			return (string)value;
		}

		#endregion
	}
}
