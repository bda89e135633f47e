/*
 * Extends the CSV reader with file.csv and audio.csv tables, which are loaded after the base
 * tables. Audio rows are interleaved into section phrase lists, each attached to the phrase whose
 * id equals its column 1. A file row supplies the text path and vertical-write flag for the
 * section whose id matches its column 2. In section rows, column 5 becomes the audio length.
 */
using Microsoft.VisualBasic.FileIO;
using Velvevio.Utility.Content.Access.Csv;
using Velvevio.Utility.Content.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Velvevio.Utility;

namespace Velvevio.Utility.Content.Access.Csv2
{
	public class CsvAccess2 : CsvAccess
	{
		// ファイル属性
		public const string TypeFile = "file";
		public const string AttrOffset = "offset";
		public const string AttrSyncType = "synctype";
		public const string AttrStartId = "StartId";
		public const string AttrVerticalWrite = "VerticalWrite";

		// オーバレイデータ属性
		public const string AttrAudioLength = "audiolength";
		public const string AttrAudioId = "audioId";
		public const string AttrTts = "0";

		/// <summary>
		/// Unkeyed. Lookups scan them in file order and take the first match.
		/// </summary>
		private List<string[]> fileList = new List<string[]>();
		private List<string[]> audioList = new List<string[]>();

		public void SetPath(string strVal)
		{
			Path = strVal;
		}

		/// <summary>
		/// Base tables load under one write lock, then these two under a second. A missing file
		/// throws, so true is the only return value.
		/// </summary>
		public override bool Load(string path, System.IO.FileMode mode)
		{
			if (mode != System.IO.FileMode.Open)
				throw new NotSupportedException();

			base.Load(path, mode);

			this.rwlock.EnterWriteLock();
			try
			{
				SetCsvData(System.IO.Path.Combine(path, FileName), fileList);
				SetCsvData(System.IO.Path.Combine(path, AudioName), audioList);
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// file and audio take no lock, which lets GetAudio call this while the secphrase walk
		/// holds the read lock.
		/// </summary>
		public override object[] GetElements(string name)
		{
			switch (name)
			{
				case TypeFile:
					return fileList.ToArray();
				case TypeAudio:
					return audioList.ToArray();
				default:
					return base.GetElements(name);
			}
		}

		/// <summary>
		/// Same section walk as the base, but each phrase is followed by its audio row if one
		/// exists. Example: 10 Section, 11 Text with audio 11 gives 10, 11, then audio 11.
		/// </summary>
		public override object[] GetElements(string name, string id)
		{
			this.rwlock.EnterReadLock();
			try
			{
				if (name == TypeSecPhrase)
				{
					var list = new List<string[]>();
					for (int i = phraseList.IndexOfKey(long.Parse(id)); i < phraseList.Count; i++)
					{
						var phrase = phraseList.Values[i];
						if (0 < list.Count && phrase[2].Equals(ElementType.Section.ToString()))
							break;

						list.Add(phrase);
						var audio = GetAudio(phrase[1]);
						if (audio != null)
							list.Add(audio);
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
		/// File and Audio rows are read without the lock. Other kinds use the base dispatch, which
		/// takes it.
		/// </summary>
		public override string GetAttribute(object obj, string name)
		{
			if (obj is string[])
			{
				var elem = (string[])obj;
				if (elem[0].Equals(ElementType.File.ToString()))
					return GetFileAttribute(elem, name);
				else
				if (elem[0].Equals(ElementType.Audio.ToString()))
					return GetAudioAttribute(elem, name);
				return base.GetAttribute(obj, name);
			}
			return string.Empty;
		}

		public override string GetName(object obj)
		{
			if (obj is string[])
			{
				var e = (string[])obj;
				if (e[0].Equals(ElementType.Audio.ToString()))
					return TypeAudio;
				else
				if (e[0].Equals(ElementType.File.ToString()))
					return TypeFile;
				return base.GetName(obj);
			}
			return string.Empty;
		}

		public override void Close(bool save)
		{
			fileList.Clear();
			audioList.Clear();
			base.Close(save);
		}

		/// <summary>
		/// Matches by exact string, so "10" does not match "010". No match gives an empty string.
		/// </summary>
		protected virtual string GetFileAttribute(string phraseID, string name)
		{
			foreach (var file in fileList)
			{
				if (file[2] == phraseID)
					return GetFileAttribute(file, name);
			}
			return string.Empty;
		}

		protected virtual string GetFileAttribute(string[] file, string name)
		{
			switch (name)
			{
				case AttrTextPath:
				case AttrName:
					return file[1];
				case AttrStartId:
					return file[2];
				case AttrVerticalWrite:
					return file[3];
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Audio layout: column 1 is the id, 2 the name, 3 the offset, 4 the length, with an
		/// optional 5 for the sync type. A row of five or fewer fields reports AttrTts, "0", as its
		/// sync type.
		/// </summary>
		protected virtual string GetAudioAttribute(string[] audio, string name)
		{
			switch (name)
			{
				case AttrAudioId:
					return audio[1];
				case AttrName:
					return audio[2];
				case AttrOffset:
					return audio[3];
				case AttrLength:
					return audio[4];
				case AttrSyncType:
					if (5 < audio.Length)
						return audio[5];
					break;
				default:
					return string.Empty;
			}
			return CsvAccess2.AttrTts;
		}

		protected override string GetPhraseAttribute(string[] phrase, string name)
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
				// AttrTts is "0", so the attribute named "0" reads phrase column 5.
				case AttrTts:
					return phrase[5];
				default:
					if (phrase[2].Equals(ElementType.Section.ToString()))
						return GetSectionAttribute(sectionList[long.Parse(phrase[1])], name);
					if (phrase[2].Equals(ElementType.Skippable.ToString()))
						return GetSkippableAttribute(skippableList[long.Parse(phrase[1])], name);
					return string.Empty;
			}
		}

		/// <summary>
		/// Text path and vertical-write come from the file row whose start id equals this section's
		/// id.
		/// </summary>
		protected override string GetSectionAttribute(string[] section, string name)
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
					return GetFileAttribute(section[1], name);
				case AttrAudioLength:
					return section[5];
				case AttrVerticalWrite:
					return GetFileAttribute(section[1], name);
				default:
					return string.Empty;
			}
		}

		private string[] GetAudio(string id)
		{
			foreach (string[] audio in GetElements(TypeAudio))
			{
				if (audio[1] == id)
					return audio;
			}
			return null;
		}
	}
}
