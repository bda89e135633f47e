/*
 * Loads a project's meta, section, skippable and phrase CSV tables from one directory and answers
 * element, name, attribute and value queries over them. Each element is the raw string array of
 * one CSV line. Column 0 holds an ElementType name that selects the attribute reader, and column 1
 * holds the row's numeric id. A phrase row whose column 2 names Section or Skippable points to the
 * section or skippable row with the same id. Load must run before any query, and Close empties the
 * tables. One reader-writer lock guards them: Load and Close write, and queries read.
 */
using Microsoft.VisualBasic.FileIO;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections;
using System.IO;

namespace Velvevio.Utility.Content.Access.Csv
{
	public class CsvAccess : IVelvevioAccess
	{
		/////////////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		///	clsプロパティ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////////////////////
		public string Path { get; protected set; }

		// メタデータ属性
		public const string TypeInfo = "meta";
		public const string MetaTitle = "Title";
		public const string MetaCreator = "Creators";
		public const string MetaPublisher = "Publisher";
		public const string MetaDate = "Date";
		public const string MetaSourcePublisher = "SourcePublisher";
		public const string MetaSourceDate = "SourceDate";
		public const string MetaIsbn = "Isbn";
		public const string MetaLanguage = "Language";
		public const string MetaContentID = "ContentID";
		public const string MetaContentIDTextRuby = "ContentIDTextuallyRuby";
		public const string MetaContentIDAllRuby = "ContentIDAllRuby";
		public const string MetaEditLanguage = "EditLanguage";
		public const string MetaNarrators = "Narrators";

		public const string ProjectName = "project.csv";
		public const string PhraseName = "phrase.csv";
		public const string SectionName = "section.csv";
		public const string SkippableName = "skippable.csv";
		public const string AudioName = "audio.csv";
		public const string MetaName = "meta.csv";
		public const string HeadName = "head.csv";
		public const string FileName = "file.csv";

		// 主要属性
		public const string TypeProject = "project";
		public const string TypeSection = "section";
		public const string TypeSkippable = "skippable";
		public const string TypeBlock = "group";
		public const string TypeSentence = "sentence";
		public const string TypeAudio = "audio";
		public const string TypeNavigation = "navigation";
		public const string TypePhrase = "phrase";
		public const string TypeSecPhrase = "secphrase";
		public const string TypePageNormal = "page-normal";
		public const string TypePageFront = "page-front";
		public const string TypePageSpecial = "page-special";
		public const string TypeAnnotation = "annotation";
		public const string TypeLinenumber = "linenumber";
		public const string TypeNote = "note";
		public const string TypeNoteref = "noteref";
		public const string TypeProdnote = "prodnote";
		public const string TypeSidebar = "sidebar";
		public const short TypeTtsSapi = 8;

		// 情報属性
		public const string AttrPhrid = "phraseid";
		public const string AttrSecid = "sectionid";
		public const string AttrMark = "mark";
		public const string AttrSecComment = "sectioncomment";
		public const string AttrComment = "comment";
		public const string AttrTextPath = "textpath"; //Skippable	テキストファイルパス
		public const string AttrTextid = "textid";
		public const string AttrValue = "value";
		public const string AttrType = "type";
		public const string AttrSkippableType = "skippabletype";
		public const string AttrAutoPage = "autopage";
		public const string AttrName = "name";
		public const string AttrContent = "content";
		public const string AttrScheme = "scheme";
		public const string AttrLevel = "level";
		public const string AttrCaption = "caption";
		public const string AttrAudiopath = "audiopath";
		public const string AttrTimeoffset = "timeoffset";
		public const string AttrLength = "length";

		public const string AttrProjectid = "projectid";
		public const string AttrProjectPath = "rootpath";
		public const string AttrSyncHeading = "syncheading";
		public const string AttrDocTitle = "doctitle";
		public const string AttrDocAuthor = "docauthor";
		public const string AttrMaxTextid = "maxtextid";

		public const string AttrSamplingRate = "samplingrate";
		public const string AttrChannels = "channels";
		public const string AttrBps = "bitspersample";

		public const string AttrPoseLength = "poselength";
		public const string AttrNoiseLevel = "noiselevel";

		public const string AttrBackup = "backup";
		public const string AttrLastAccessDate = "lastaccessdate";
		public const string AttrCreationDate = "creationdate";

		/// <summary>
		/// Every table in both SetCsvData overloads is decoded with this encoding.
		/// </summary>
		protected const string Encoding = "utf-8";

		/// <summary>
		/// A default ReaderWriterLockSlim does not allow recursion. A method holding this lock must
		/// not call a public method here that takes it again, so the protected attribute readers
		/// run under their caller's lock and take none themselves.
		/// </summary>
		protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();
		/// <summary>
		/// Keyed by the long in column 1. Values keeps file order, which the secphrase walk relies
		/// on.
		/// </summary>
		protected SortedListEx<long, string[]> sectionList = new SortedListEx<long, string[]>();
		protected SortedListEx<long, string[]> skippableList = new SortedListEx<long, string[]>();
		protected SortedListEx<long, string[]> phraseList = new SortedListEx<long, string[]>();
		protected List<string[]> metaList = new List<string[]>();

		public virtual bool Load(string path)
		{
			return Load(path, System.IO.FileMode.Open);
		}

		/// <summary>
		/// Only FileMode.Open is accepted. All four files must exist, and every row needs a unique
		/// numeric column 1, except in meta.csv. A missing file, a bad id or a duplicate id throws
		/// and stops the load, so the method returns true or throws. Tables read before the failure
		/// keep their new rows.
		/// </summary>
		public virtual bool Load(string path, System.IO.FileMode mode)
		{
			if (mode != System.IO.FileMode.Open)
				throw new NotSupportedException();

			this.rwlock.EnterWriteLock();
			try
			{
				SetCsvData(System.IO.Path.Combine(path, MetaName), metaList);
				SetCsvData(System.IO.Path.Combine(path, SectionName), sectionList);
				SetCsvData(System.IO.Path.Combine(path, SkippableName), skippableList);
				SetCsvData(System.IO.Path.Combine(path, PhraseName), phraseList);
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The save flag is not used; nothing is written, and the four tables are only emptied.
		/// </summary>
		public virtual void Close(bool save)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				sectionList.Clear();
				skippableList.Clear();
				phraseList.Clear();
				metaList.Clear();
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The id is parsed as a long, so a non-numeric id throws FormatException and an unknown
		/// one throws KeyNotFoundException.
		/// </summary>
		public virtual object GetElement(string id)
		{
			this.rwlock.EnterReadLock();
			try
			{
				return phraseList[long.Parse(id)];
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		/// <summary>
		/// Returns rows in file order for the known type names, and null for any other name.
		/// navigation keeps phrase rows whose column 2 is anything but Text.
		/// </summary>
		public virtual object[] GetElements(string name)
		{
			this.rwlock.EnterReadLock();
			try
			{
				switch (name)
				{
					case TypeInfo:
						return metaList.ToArray();
					case TypeSection:
						return sectionList.Values.ToArray();
					case TypeSkippable:
						return skippableList.Values.ToArray();
					case TypeNavigation:
						{
							var list = new List<string[]>();
							foreach (var e in phraseList.Values)
							{
								if (!e[2].Equals(ElementType.Text.ToString()))
									list.Add(e);
							}
							return list.ToArray();
						}
					case TypePhrase:
						return phraseList.Values.ToArray();
				}
				return null;
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		/// <summary>
		/// Only secphrase is answered. Starting at the given phrase, rows are taken in file order
		/// until the next row whose column 2 is Section. The start row is always kept, because the
		/// break needs a non-empty list. Example: in the order 10 Section, 11 Text, 12 Text, 13
		/// Section, id "10" gives rows 10, 11 and 12. An unknown id throws from IndexOfKey.
		/// </summary>
		public virtual object[] GetElements(string name, string id)
		{
			this.rwlock.EnterReadLock();
			try
			{
				if (name == TypeSecPhrase)
				{
					var list = new List<string[]>();
					for (int i = phraseList.IndexOfKey(long.Parse(id)); i < phraseList.Count; i++)
					{
						var item = phraseList.Values[i];
						if (0 < list.Count && item[2].Equals(ElementType.Section.ToString()))
							break;

						list.Add(item);
					}
					return list.ToArray();
				}
				return null;
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		/// <summary>
		/// This and the navigation methods below always throw, so rows are reached only through the
		/// id and type-name lookups.
		/// </summary>
		public virtual object[] GetElements(Regex regex)
		{
			throw new NotSupportedException();
		}

		public virtual object GetNextElement(object obj)
		{
			throw new NotSupportedException();
		}

		public virtual object GetPrevElement(object obj)
		{
			throw new NotSupportedException();
		}

		public virtual object[] GetChildElements(object obj, string name)
		{
			throw new NotSupportedException();
		}

		public virtual object GetFirstChildElement(object obj)
		{
			throw new NotSupportedException();
		}

		public virtual object GetLastChildElement(object obj)
		{
			throw new NotSupportedException();
		}

		public virtual object GetParentElement(object obj)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Dispatches on column 0: None for meta, then Section, Skippable, and Text for phrase
		/// rows. Any other kind, or a non-array object, gives an empty string.
		/// </summary>
		public virtual string GetAttribute(object obj, string name)
		{
			this.rwlock.EnterReadLock();
			try
			{
				if (obj is string[])// Csv属性アクセス
				{
					var e = (string[])obj;
					if (e[0].Equals(ElementType.None.ToString()))
						return GetMetaAttribute(e, name);
					else
					if (e[0].Equals(ElementType.Section.ToString()))
						return GetSectionAttribute(e, name);
					else
					if (e[0].Equals(ElementType.Skippable.ToString()))
						return GetSkippableAttribute(e, name);
					else
					if (e[0].Equals(ElementType.Text.ToString()))
						return GetPhraseAttribute(e, name);
				}
				return string.Empty;
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		public virtual object[] GetAttributes(object obj)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A phrase row is named by its column 2, and every value other than Section, Skippable or
		/// Block counts as a sentence. Meta rows give an empty string.
		/// </summary>
		public virtual string GetName(object obj)
		{
			this.rwlock.EnterReadLock();
			try
			{
				if (obj is string[])
				{
					var e = (string[])obj;
					if (e[0].Equals(ElementType.Section.ToString()))
						return TypeSection;
					else
					if (e[0].Equals(ElementType.Skippable.ToString()))
						return TypeSkippable;
					else
					if (e[0].Equals(ElementType.Text.ToString()))
					{
						if (e[2].Equals(ElementType.Section.ToString()))
							return TypeSection;
						else
						if (e[2].Equals(ElementType.Skippable.ToString()))
							return TypeSkippable;
						else
						if (e[2].Equals(ElementType.Block.ToString()))
							return TypeBlock;
						else
							return TypeSentence;
					}
				}
				return string.Empty;
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		/// <summary>
		/// Section and skippable rows return their own column 3. A phrase pointing to one returns
		/// column 3 of that table's row with the same id, e.g. [Text, 5, Section, …] returns
		/// sectionList[5][3].
		/// </summary>
		public virtual string GetValue(object obj)
		{
			this.rwlock.EnterReadLock();
			try
			{
				if (obj is string[])
				{
					var e = (string[])obj;
					if (e[0].Equals(ElementType.Section.ToString()))
						return e[3];
					else
					if (e[0].Equals(ElementType.Skippable.ToString()))
						return e[3];
					else
					if (e[0].Equals(ElementType.Text.ToString()))
					{
						if (e[2].Equals(ElementType.Section.ToString()))
							return sectionList[long.Parse(e[1])][3];
						else
						if (e[2].Equals(ElementType.Skippable.ToString()))
							return skippableList[long.Parse(e[1])][3];
					}
				}
				return string.Empty;
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		/// <summary>
		/// No header is skipped, so the first line too must carry a numeric column 1. Fields are
		/// comma-delimited and kept untrimmed.
		/// </summary>
		protected void SetCsvData(string path, SortedListEx<long, string[]> dictionary)
		{
			dictionary.Clear();
			using (var parser = new TextFieldParser(path, System.Text.Encoding.GetEncoding(CsvAccess.Encoding)))
			{
				parser.TextFieldType = FieldType.Delimited;
				parser.SetDelimiters(",");
				parser.TrimWhiteSpace = false;
				while (!parser.EndOfData)
				{
					var fields = parser.ReadFields();
					dictionary.Add(long.Parse(fields[1]), fields);
				}
			}
		}

		/// <summary>
		/// Rows are only appended, so meta rows need no id and may repeat.
		/// </summary>
		protected void SetCsvData(string path, List<string[]> list)
		{
			list.Clear();
			using (var parser = new TextFieldParser(path, System.Text.Encoding.GetEncoding(CsvAccess.Encoding)))
			{
				parser.TextFieldType = FieldType.Delimited;
				parser.SetDelimiters(",");
				parser.TrimWhiteSpace = false;
				while (!parser.EndOfData)
				{
					list.Add(parser.ReadFields());
				}
			}
		}

		/// <summary>
		/// Phrase layout: column 1 is the id, 2 the kind, 3 the comment, 4 the mark and 6 the text
		/// id. phraseid and sectionid both read column 1 because a section phrase shares its
		/// section's id. Other names are answered by the linked section or skippable row, or are
		/// empty.
		/// </summary>
		protected virtual string GetPhraseAttribute(string[] phrase, string name)
		{
			switch (name)
			{
				case AttrType:
					return phrase[2];
				case AttrPhrid:
					return phrase[1];
				case AttrSecid:
					return phrase[1];
				case AttrMark:
					return phrase[4];
				case AttrComment:
					return phrase[3];
				case AttrTextid:
					return phrase[6];
				default:
					if (phrase[2].Equals(ElementType.Section.ToString()))
						return GetSectionAttribute(sectionList[long.Parse(phrase[1])], name);
					if (phrase[2].Equals(ElementType.Skippable.ToString()))
						return GetSkippableAttribute(skippableList[long.Parse(phrase[1])], name);
					return string.Empty;
			}
		}

		/// <summary>
		/// Skippable layout: column 1 is the id, 2 an ElementType name, 3 the value, 4 autopage and
		/// 6 the text id. type and skippabletype map column 2 to the matching type string, or to
		/// empty when none matches.
		/// </summary>
		protected virtual string GetSkippableAttribute(string[] skippable, string name)
		{
			switch (name)
			{
				case AttrPhrid:
					return skippable[1];
				case AttrValue:
					return skippable[3];
				case AttrType:
				case AttrSkippableType:
					if (skippable[2].Equals(ElementType.PageNormal.ToString()))
						return TypePageNormal;
					if (skippable[2].Equals(ElementType.PageFront.ToString()))
						return TypePageFront;
					if (skippable[2].Equals(ElementType.PageSpecial.ToString()))
						return TypePageSpecial;
					if (skippable[2].Equals(ElementType.Note.ToString()))
						return TypeNote;
					if (skippable[2].Equals(ElementType.Noteref.ToString()))
						return TypeNoteref;
					if (skippable[2].Equals(ElementType.Prodnote.ToString()))
						return TypeProdnote;
					if (skippable[2].Equals(ElementType.Sidebar.ToString()))
						return TypeSidebar;
					if (skippable[2].Equals(ElementType.LineNumber.ToString()))
						return TypeLinenumber;
					if (skippable[2].Equals(ElementType.Annotation.ToString()))
						return TypeAnnotation;
					return string.Empty;
				// Reads column 6 of the stored row with this id rather than of the array passed
				// in. An id missing from the table throws KeyNotFoundException.
				case AttrTextid:
					return skippableList[long.Parse(skippable[1])][6];
				case AttrAutoPage:
					return skippable[4];
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Section layout: column 1 is the id, 2 the level, 3 the caption, 4 the comment, 5 the
		/// text path and 6 the text id. textid goes through the stored row with the same id.
		/// </summary>
		protected virtual string GetSectionAttribute(string[] section, string name)
		{
			switch (name)
			{
				case AttrSecid:
					return section[1];
				case AttrLevel:
					return section[2];
				case AttrCaption:
					return section[3];
				case AttrSecComment:
				case AttrComment:
					return section[4];
				case AttrPhrid:
					return section[1];
				case AttrTextid:
					return sectionList[long.Parse(section[1])][6];
				case AttrTextPath:
					return section[5];
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Column 1 holds the meta name and column 2 its content.
		/// </summary>
		protected virtual string GetMetaAttribute(string[] meta, string name)
		{
			switch (name)
			{
				case AttrName:
					return meta[1];
				case AttrContent:
					return meta[2];
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// A SortedList that also keeps each added value in a side list in insertion order. Key
		/// lookups use the sorted base, while Values, enumeration, IndexOfKey and IndexOfValue use
		/// the side list, so positions are file positions, not key ranks. Only Add, Clear, Remove
		/// and RemoveAt update both lists.
		/// </summary>
		protected class SortedListEx<TKey, TValue> : SortedList<TKey, TValue>
		{
			private List<TValue> list = new List<TValue>();

			public new int Capacity
			{
				get { return base.Capacity; }
				set { base.Capacity = value; }
			}

			public new IComparer<TKey> Comparer
			{
				get { return base.Comparer; }
			}

			public new int Count
			{
				get { return base.Count; }
			}

			public new IList<TKey> Keys
			{
				get { return base.Keys; }
			}

			public new IList<TValue> Values
			{
				get { return list; }
			}

			public new TValue this[TKey key]
			{
				get { return base[key]; }
				set { base[key] = value; }
			}

			public SortedListEx()
				: base()
			{
			}

			public SortedListEx(IComparer<TKey> comparer)
				: base(comparer)
			{
			}

			public SortedListEx(IDictionary<TKey, TValue> dictionary)
				: base(dictionary)
			{
			}

			public SortedListEx(int capacity)
				: base(capacity)
			{
			}

			public SortedListEx(IDictionary<TKey, TValue> dictionary, IComparer<TKey> comparer)
				: base(dictionary, comparer)
			{
			}

			public SortedListEx(int capacity, IComparer<TKey> comparer)
				: base(capacity, comparer)
			{
			}

			public new void Add(TKey key, TValue value)
			{
				list.Add(value);
				base.Add(key, value);
			}

			public new void Clear()
			{
				list.Clear();
				base.Clear();
			}

			public new bool ContainsKey(TKey key)
			{
				return base.ContainsKey(key);
			}

			public new bool ContainsValue(TValue value)
			{
				return base.ContainsValue(value);
			}

			public new List<TValue>.Enumerator GetEnumerator()
			{
				return list.GetEnumerator();
			}

			/// <summary>
			/// Gets the value by key, then finds its side-list position. Arrays compare by
			/// reference, so a row is found by identity. A missing key throws KeyNotFoundException.
			/// </summary>
			public new int IndexOfKey(TKey key)
			{
				var value = base[key];
				return list.IndexOf(value);
			}

			public new int IndexOfValue(TValue value)
			{
				return list.IndexOf(value);
			}

			public new bool Remove(TKey key)
			{
				var value = base[key];
				list.Remove(value);
				return base.Remove(key);
			}

			/// <summary>
			/// index counts in the side list. The sorted entry is located by value before either
			/// list changes.
			/// </summary>
			public new void RemoveAt(int index)
			{
				var value = list[index];
				base.RemoveAt(base.IndexOfValue(value));
				list.RemoveAt(index);
			}

			public new void TrimExcess()
			{
				base.TrimExcess();
			}

			public new bool TryGetValue(TKey key, out TValue value)
			{
				return base.TryGetValue(key, out value);
			}
		}
	}
}
