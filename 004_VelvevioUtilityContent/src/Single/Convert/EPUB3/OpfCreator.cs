/*
 * Builds an EPUB 3 package document (OPF) in memory with LINQ to XML and saves it on close. Calls
 * must run in order. CreateFile records the target path, and SetStructure creates the package root
 * with its metadata, manifest and spine elements. SetContentInfo can then supply book metadata,
 * and SetContentFile adds a manifest item, plus a spine entry for content pages, for each output
 * file. CloseFile fills in the language, page direction and metadata, then saves the file into an
 * OEBPS folder beside the recorded path. The elements created by SetStructure are kept in fields
 * and shared by the later calls, so those calls need it to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Win32;

using Velvevio.Utility.Convert;
using Velvevio.Utility.Event;

using System.Xml.Linq;


namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
	/// <summary>
	/// Skip Creator の EPUB3 OPF ライターイベントクラスです。
	/// </summary>
	public class OpfCreator
	{

		/// <summary>
		/// Null until CreateFile is called; while it is null, CloseFile writes nothing.
		/// </summary>
		protected XDocument xdoc;

		protected XElement root;
		protected XElement metadata;
		protected XElement manifest;
		protected XElement spine;

		/// <summary>
		/// Numbers items of unrecognized kinds as misc1, misc2 and so on; SetStructure resets it to
		/// 0.
		/// </summary>
		protected int fileCount;

		/// <summary>
		/// Stays null unless SetContentInfo is called; in that case CloseFile writes only the
		/// language and page direction defaults.
		/// </summary>
		protected ContentInfo contentInfo;


		/// <summary>
		/// オーディオの有無を取得または設定します。
		/// </summary>
		public bool ExistAudio { get; set; }

		/// <summary>
		/// テキストの有無を取得または設定します。
		/// </summary>
		public bool ExistText { get; set; }


		/// <summary>
		/// このインスタンスが使用するファイルパスを取得します。
		/// </summary>
		public string Path { get; protected set; }


		/// <summary>
		/// Creates an instance of the Velvevio.Utility.Content.Single.Convert.EPUB3.OpfCreator class.
		/// </summary>
		public OpfCreator()
		{
			// Both default to true; this class itself never reads them.
			ExistAudio = true;
			ExistText = true;
		}


		/// <summary>
		/// オーバーライド先のメソッドは、ファイルを作成するときに使用します。
		/// </summary>
		/// <param name="path">ファイルパスを表す文字列。</param>
		/// <returns>ファイルを作成し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool CreateFile(string path)
		{
			xdoc = new XDocument();
			if (xdoc != null) { 
				// The recorded path decides where CloseFile saves and which item SetContentFile
				// treats as the package itself.
				Path = path;
				return true;
			}
			return false;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルを閉じるときに使用します。
		/// </summary>
		/// <returns>ファイルを閉じ、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool CloseFile()
		{
			if (xdoc != null) {
				if (contentInfo == null) {
					// Without content info, the package language falls back to ja.
					root.SetAttributeValue(XNamespace.Xml + "lang", "ja");
				}
				else {
					root.SetAttributeValue(XNamespace.Xml + "lang", contentInfo.Language);
				}

				// Vertical content reads right to left; missing info counts as horizontal.
				if ((contentInfo == null) || (!contentInfo.IsVertical)) {
					spine.SetAttributeValue("page-progression-direction", "ltr");
				}
				else {
					spine.SetAttributeValue("page-progression-direction", "rtl");
				}


				if (contentInfo != null) {
					// Total play time of the book, written as a media:duration meta with no
					// refines attribute.
					var totalDurationMeta = new XElement(root.Name.Namespace + "meta", ConvertInteger.ToTimeString(contentInfo.TotalTime, true));
					totalDurationMeta.SetAttributeValue("property", "media:duration");
					metadata.Add(totalDurationMeta);

					var generatorMeta = new XElement(root.Name.Namespace + "meta");
					generatorMeta.SetAttributeValue("name", "generator");
					generatorMeta.SetAttributeValue("content", contentInfo.Generator);
					metadata.Add(generatorMeta);

					XNamespace xn = "http://purl.org/dc/elements/1.1/";
					// The ISBN identifier is optional; the pub-id identifier below is always
					// written because SetStructure names it as the unique identifier.
					if (!string.IsNullOrEmpty(contentInfo.Isbn)) {
						metadata.Add(new XElement(xn + "identifier", 
							new XAttribute("id", "isbn-id"), "urn:isbn:" + contentInfo.Isbn));
					}

					metadata.Add(new XElement(xn + "identifier", 
						new XAttribute("id", "pub-id"), contentInfo.ContentID));

					// Paired arrays, so dc:title and dc:language are written in that order; the
					// loop bound stops at the shorter array.
					var ai = new string[] {"title", "language"};
					var av = new string[] {contentInfo.Title, contentInfo.Language};
					for (int i = 0; (i < ai.Length) && (i < av.Length); i++) {
						metadata.Add(new XElement(xn + ai[i], av[i]));
					}

					// The u format gives a universal time of the form yyyy-MM-dd HH:mm:ssZ, and
					// replacing the space with T turns it into yyyy-MM-ddTHH:mm:ssZ.
					metadata.Add(new XElement(root.Name.Namespace + "meta", 
						new XAttribute("property", "dcterms:modified"), 
						DateTime.UtcNow.ToString("u").Replace(" ", "T")));

					// Each creator gets an id of creator0, creator1 and so on, plus a meta
					// refining that id with the role aut, so every creator is marked as an author.
					for (int i = 0; i < contentInfo.Creators.Count; i++) {
						var ns = i.ToString();
						metadata.Add(new XElement(xn + "creator",
							new XAttribute("id", "creator" + ns),
							contentInfo.Creators[i]));

						metadata.Add(new XElement(root.Name.Namespace + "meta", 
							new XAttribute("refines", "#creator" + ns), 
							new XAttribute("property", "role"), 
							new XAttribute("scheme", "marc:relators"), 
							"aut"));
					}

					if (!string.IsNullOrEmpty(contentInfo.Publisher)) {
						metadata.Add(new XElement(xn + "publisher", contentInfo.Publisher));
					}

					if (!string.IsNullOrEmpty(contentInfo.Date)) {
						metadata.Add(new XElement(xn + "date", contentInfo.Date));
					}

					// Source date and publisher are collected first so that dc:source is written
					// only when at least one of them exists.
					var dt = new Dictionary<string, string>();
					if (!string.IsNullOrEmpty(contentInfo.SourceDate)) {
						dt.Add("date", contentInfo.SourceDate);
					}
					if (!string.IsNullOrEmpty(contentInfo.SourcePublisher)) {
						dt.Add("publisher", contentInfo.SourcePublisher);
					}

					// One media:narrator meta is written per narrator, in list order.
					foreach (var n in contentInfo.Narrators) {
						metadata.Add(new XElement(root.Name.Namespace + "meta", new XAttribute("property", "media:narrator"), n));
					}

					if (0 < dt.Count) { 
						metadata.Add(new XElement(xn + "source", new XAttribute("id", "source"), "source"));

						// Each entry refines #source with dcterms:date or dcterms:publisher and
						// uses its key as its id.
						foreach (var k in dt.Keys) { 
							metadata.Add(new XElement(root.Name.Namespace + "meta", 
								new XAttribute("refines", "#source"), 
								new XAttribute("property", "dcterms:" + k), 
								new XAttribute("id", k), 
								dt[k]));
						}
					}
				}

				// Example: a Path of C:\book\package.opf is saved as C:\book\OEBPS\package.opf.
				xdoc.Save(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), "OEBPS", System.IO.Path.GetFileName(Path)));
			}
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルに構造を設定するときに使用します。
		/// </summary>
		/// <returns>ファイルに構造を設定し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool SetStructure()
		{
			// unique-identifier pub-id refers to the identifier element that CloseFile adds.
			XNamespace opfNamespace = "http://www.idpf.org/2007/opf";
			root = new XElement(opfNamespace + "package");
			root.SetAttributeValue("version", "3.0");
			root.SetAttributeValue("unique-identifier", "pub-id");
			xdoc.Add(root);

			metadata = new XElement( root.Name.Namespace + "metadata");
			// Declaring the prefixes here lets the media, dc and dcterms names added later
			// serialize with these prefixes.
			metadata.SetAttributeValue(XNamespace.Xmlns + "media", "http://www.idpf.org/epub/vocab/overlays/#");
			metadata.SetAttributeValue(XNamespace.Xmlns + "dc", "http://purl.org/dc/elements/1.1/");
			metadata.SetAttributeValue(XNamespace.Xmlns + "dcterms", "http://purl.org/dc/terms/");


			manifest = new XElement(root.Name.Namespace + "manifest");
			spine = new XElement(root.Name.Namespace + "spine");

			root.Add(metadata);
			root.Add(manifest);
			root.Add(spine);

			fileCount = 0;
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルに構造を設定するときに使用します。
		/// </summary>
		/// <param name="contentInfo">コンバートするコンテンツの情報。</param>
		/// <returns>ファイルに構造を設定し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool SetContentInfo(ContentInfo contentInfo)
		{
			this.contentInfo = contentInfo;
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルに内容を設定するときに使用します。
		/// </summary>
		/// <param name="name">名前を表す文字列。</param>
		/// <param name="playTime">再生時間。</param>
		/// <returns>ファイルに内容を設定し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool SetContentFile(string name, long playTime)
		{
			// Item ids come from substring checks in this order, so navigation.xhtml matches
			// before the general .xhtml case; names containing .opf or container.xml return true
			// without adding any item.
			var mediaType=GetMediaType(name);

			var itemPath = name;
			var itemId = string.Empty;
			if (name.IndexOf(".ncx", StringComparison.OrdinalIgnoreCase) >= 0) {
				itemId = "ncx";
			}
			else if (name.IndexOf("navigation.xhtml", StringComparison.OrdinalIgnoreCase) >= 0) {
				itemId = "nav";
			}
			else if (name.IndexOf(".opf", StringComparison.OrdinalIgnoreCase) >= 0) {
				return true;
			}
			else if (name.IndexOf("container.xml", StringComparison.OrdinalIgnoreCase) >= 0) {
				return true;
			}
			else {
				if (name.IndexOf(".res", StringComparison.OrdinalIgnoreCase) >= 0) {
					itemId = "resource";
				}
				else if (name.IndexOf(".xhtml", StringComparison.OrdinalIgnoreCase) >= 0) {
					// An xhtml page uses its base name as its id; for example, ch1.xhtml gives
					// ch1.
					itemId = System.IO.Path.GetFileNameWithoutExtension(name);
				}
				else if (name.IndexOf(".smil", StringComparison.OrdinalIgnoreCase) >= 0) {
					// Example: C:\out\ch1.smil is treated as C:\out\OEBPS\text\ch1.smil with the
					// id smil-ch1, and gets a duration meta that refines #smil-ch1.
					itemPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(name), "OEBPS", "text", System.IO.Path.GetFileName(name));
					itemId = "smil-" + System.IO.Path.GetFileNameWithoutExtension(name);

					var durationMeta = new XElement(root.Name.Namespace + "meta", ConvertInteger.ToTimeString(playTime, true));
					durationMeta.SetAttributeValue("property", "media:duration");
					durationMeta.SetAttributeValue("refines", "#" + itemId);
					metadata.Add(durationMeta);
				}
				else {
					itemId = string.Format("misc{0}", ++fileCount);
				}
			}


			var ele = new XElement(root.Name.Namespace + "item");
			ele.SetAttributeValue("id", itemId);
			// Bare file names and the package path itself get an href of text/ followed by the
			// file name; other names get an href relative to the OEBPS folder.
			if ((string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(name))) || (name.Equals(Path))) {
				ele.SetAttributeValue("href",
					System.IO.Path.Combine("text", System.IO.Path.GetFileName(name)).Replace(System.IO.Path.DirectorySeparatorChar, '/'));
			}
			else {
				var packageDir = System.IO.Path.GetDirectoryName(Path);
				// The trailing separator makes OEBPS the base directory for MakeRelativeUri; the
				// item directory has none, so its last segment stays in the result. Example: a
				// Path of C:\out\package.opf and an item directory of C:\out\OEBPS\text give text,
				// and so the href text/ch1.smil.
				var oebpsUri = new Uri(packageDir + System.IO.Path.DirectorySeparatorChar + "OEBPS" + System.IO.Path.DirectorySeparatorChar);
				var itemDirUri = new Uri(System.IO.Path.GetDirectoryName(itemPath));

				var href = System.IO.Path.Combine(
					oebpsUri.MakeRelativeUri(itemDirUri).ToString(),
					System.IO.Path.GetFileName(name)).Replace(System.IO.Path.DirectorySeparatorChar, '/');

				ele.SetAttributeValue("href", href);
			}

			// Only the navigation document gets the nav property.
			if (itemId.Equals("nav")) {
				ele.SetAttributeValue("properties", "nav");
			}
			ele.SetAttributeValue("media-type", mediaType);
			manifest.Add(ele);

			// Links each content page to the overlay item with the same base name, so ch1.xhtml
			// points to smil-ch1, the id the .smil branch gives ch1.smil.
			if ((name.IndexOf(".xhtml", StringComparison.OrdinalIgnoreCase) >= 0) && 
				(!System.IO.Path.GetFileName(name).Equals("navigation.xhtml"))) {
				ele.SetAttributeValue("media-overlay", "smil-" + itemId);
			}

			// Only names whose extension is .xhtml, other than navigation.xhtml, enter the spine,
			// in the order SetContentFile is called.
			if ((!System.IO.Path.GetFileName(name).Equals("navigation.xhtml")) && 
				System.IO.Path.GetExtension(name).Equals(".xhtml", StringComparison.OrdinalIgnoreCase)) {
				ele = new XElement(root.Name.Namespace + "itemref");
				ele.SetAttributeValue("idref", itemId);
				spine.Add(ele);
			}
			return true;
		}


		/// <summary>
		/// Known extensions are matched case-insensitively against a fixed table; any other
		/// extension is looked up under HKEY_CLASSES_ROOT in the Windows registry, and its Content
		/// Type value is returned.
		/// </summary>
		protected string GetMediaType(string name)
		{
			var ext = System.IO.Path.GetExtension(name);
			switch (ext.ToLower()) {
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
			case ".xhtml":
				return "application/xhtml+xml";
			case ".smil":
				return "application/smil+xml";
			case ".opf":
				return "text/xml";
			case ".ncx":
				return "application/x-dtbncx+xml";
			case ".xml":
				return "application/x-dtbook+xml";
			case ".res":
				return "application/x-dtbresource+xml";
			default:
				var key = Registry.ClassesRoot.OpenSubKey(ext);
				// An empty string means no media type was found, because the key or its Content
				// Type value is missing.
				if (key == null) { 
					return string.Empty;
				}

				var val = key.GetValue("Content Type");
				if (val == null) {
					return string.Empty;
				}

				return (string)val;
			}
		}

	}

}
