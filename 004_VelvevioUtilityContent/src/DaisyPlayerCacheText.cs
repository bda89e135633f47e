/*
 * Plays DAISY 3 or EPUB 3 content while keeping one loaded XmlAccessByLinq per content document,
 * keyed by file path, so the text for each phrase is read from memory. Open and Close run under
 * the write side of rwlock. Open fills the cache after a successful OpenImpl, then sets playback
 * to the bookmark or the next phrase, and Close empties the cache. GetPlayText resolves a text
 * element through the cache, loading missing documents on demand, and flattens ruby markup so the
 * reading replaces the base text. Play and navigation events are dropped whenever requestQueue has
 * pending entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3;
using Velvevio.Utility.Content.Single.Analyze.Epub3;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content.Operation;

namespace Velvevio.Utility.Content
{
    /// <summary>
    /// 文章要素のキャッシュを行うプレイヤー
    /// </summary>
    public class DaisyPlayerCacheText : DaisyPlayer
    {
        public DaisyPlayerCacheText() : this(null) { }
		public DaisyPlayerCacheText(IVelvevioAccess access) : base(access)
		{
			// Created in the constructor so Open, Close and GetPlayText can use it without a null
			// check.
			hashAccess = new Hashtable();
		}

		////////////////////////////////////////////////////////////////////////////////
		// Text要素のキャッシュ
		protected Hashtable hashAccess;  // key : xmlFile, value : velvevioAccess

		////////////////////////////////////////////////////////////////////////////////
		// DaisyPlayer.Open()の外部スレッドから呼ばれるラッパー
		public override bool Open(string daisyPath, string appPath, bool isClearBook)
		{
			// Waits for the background worker to stop before taking the write lock, so no playback
			// work runs while the book and cache are replaced.
			WaitForStoppedWorker();
			rwlock.EnterWriteLock();

			try
			{
				// The cache is rebuilt only on success; on failure this method does not touch it.
				bool isSuccess = OpenImpl(daisyPath, appPath, isClearBook);
				if (isSuccess)
				{
					#region [Text要素のキャッシュ]
					hashAccess.Clear();
					// DAISY 3 caches only .xml documents, while EPUB 3 also caches .xhtml.
					// Documents that fail to load are left out of the cache.
					if (analyzer is Daisy3Analyzer)
					{
						Daisy3Analyzer daisyAnalyzer = (Daisy3Analyzer)analyzer;

						// hashAccessの初期化
						hashAccess.Clear();
						foreach (string xmlFile in daisyAnalyzer.ContentFiles)
						{
							if (!string.IsNullOrEmpty(xmlFile) && xmlFile.EndsWith(@".xml", StringComparison.OrdinalIgnoreCase))
							{
								XmlAccessByLinq access = new XmlAccessByLinq();
								if (access.Load(xmlFile))
									hashAccess.Add(xmlFile, access);
							}
						}
					}
					else if (analyzer is Epub3Analyzer)
					{
						Epub3Analyzer epubAnalyzer = (Epub3Analyzer)analyzer;

						// hashAccessの初期化
						hashAccess.Clear();
						foreach (string xmlFile in epubAnalyzer.ContentFiles)
						{
							if (!string.IsNullOrEmpty(xmlFile) && xmlFile.EndsWith(@".xml", StringComparison.OrdinalIgnoreCase))
							{
								XmlAccessByLinq access = new XmlAccessByLinq();
								if (access.Load(xmlFile))
									hashAccess.Add(xmlFile, access);
							}
							else if (!string.IsNullOrEmpty(xmlFile) && xmlFile.EndsWith(@".xhtml", StringComparison.OrdinalIgnoreCase))
							{
								XmlAccessByLinq access = new XmlAccessByLinq();
								if (access.Load(xmlFile))
									hashAccess.Add(xmlFile, access);
							}
						}
					}
					#endregion

					#region [再生位置の設定]
					// Playback resumes at the bookmark only when both the SMIL file name and the
					// phrase ID are present; otherwise NextPhraseImpl picks the start.
					if (!string.IsNullOrEmpty(BookmarkInfo.SmilFileName) &&
						!string.IsNullOrEmpty(BookmarkInfo.PhraseID))
					{
						JumpSyncImpl(BookmarkInfo.SmilFileName, BookmarkInfo.PhraseID);
					}
					else
					{
						NextPhraseImpl(false);
					}
					// Raised inside the write lock after the position is set, so the navigation
					// event reflects the new position.
					SendChangeNaviEvent();
					#endregion
				}
				return isSuccess;
			}
			finally
			{
				// Released in finally so an exception from loading or positioning does not leave
				// the lock held.
				rwlock.ExitWriteLock();
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		public override void Close()
		{
			rwlock.EnterWriteLock();
			try
			{
				// Cleared under the same write lock as CloseImpl, so the cache is emptied together
				// with the closed book.
				CloseImpl();
				// hashAccessの初期化
				hashAccess.Clear();
			}
			finally
			{
				rwlock.ExitWriteLock();
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		protected override void SendPlayTextEvent(TextElement text, ref bool isPlayed)
		{
			// While requestQueue holds any entry, the event is dropped rather than deferred. The
			// same check guards the audio and navigation events below.
			if (0 >= requestQueue.Count)
			{
				base.SendPlayTextEvent(text, ref isPlayed);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		protected override void SendPlayAudioEvent(AudioElement audio)
		{
			if (0 >= requestQueue.Count)
			{
				base.SendPlayAudioEvent(audio);
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		protected override void SendChangeNaviEvent()
		{
			if (0 >= requestQueue.Count)
			{
				base.SendChangeNaviEvent();
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		protected override string GetPlayText(TextElement text)
		{
			Stopwatch st = new Stopwatch();
			st.Start();
			try
			{
				// An empty cache falls back to the base lookup, for example when the analyzer was
				// neither DAISY 3 nor EPUB 3.
				if (0 < hashAccess.Count)
				{
					XmlAccessByLinq velvevioXmlAccess;
					// Hashtable returns null for a missing key, which triggers an on-demand load
					// of that document. A failed load returns an empty string and caches nothing.
					velvevioXmlAccess = (XmlAccessByLinq)hashAccess[text.Url];
					if (velvevioXmlAccess == null)
					{
						velvevioXmlAccess = new XmlAccessByLinq();
						if (velvevioXmlAccess.Load(text.Url))
						{
							hashAccess.Add(text.Url, velvevioXmlAccess);
						}
						else
						{
							return string.Empty;
						}
					}
					// The element with the phrase's TextID is serialized through the player's
					// velvevioAccess and parsed again. The edits below therefore work on a
					// separate tree and leave the cached document unchanged.
					XElement content = XElement.Parse(((XmlAccessByLinq)velvevioAccess).GetHtmlValue(velvevioXmlAccess.GetElement(text.TextID)));
					if (content.Name.LocalName.Equals("img"))
					{
						string alt = velvevioAccess.GetAttribute(content, "alt");
						string id = velvevioAccess.GetAttribute(content, "id");
						// An image reads as its alt text only when both alt and id are non-empty;
						// otherwise the img's own text value is returned.
						if (!string.IsNullOrEmpty(alt) && !string.IsNullOrEmpty(id))
						{
							return alt;
						}
						return content.Value;
					}
					else
					{
						// Documents ending in .xml use DAISY markup, where ruby parts are span
						// elements marked by class. Anything else is treated as EPUB with real rp,
						// ruby and rt elements.
						if (text.Url.EndsWith(@".xml"))
						{
							// Daisy
							// ルビ / 語句読み上げ指定のルビ対応
							// <rp/> は削除
							IEnumerable<XElement> rps = content.Descendants().Where(el => el.Name.LocalName.Equals("span")
								&& !string.IsNullOrEmpty((string)el.Attribute("class"))
								&& el.Attribute("class").Value.Equals("rp"));
							// The query is lazy, so each Count and First runs it again against the
							// current tree. Removing one match per pass avoids changing the tree
							// while enumerating it.
							while (rps.Count() > 0)
							{
								rps.First().Remove();
							}

							// <ruby/> は「漢字 → ふりがな」の置き換えを行う
							foreach (XElement el in content.Descendants().Where(el => el.Name.LocalName.Equals("span")
								&& !string.IsNullOrEmpty((string)el.Attribute("class"))
								&& 0 <= (el.Attribute("class").Value.IndexOf("ruby"))))
							{
								// Only spans whose class is exactly rt are collected, whereas the
								// ruby match above accepts any class containing ruby.
								IEnumerable<string> rt = el.Descendants().Where(el2 => el2.Name.LocalName.Equals("span")
									&& !string.IsNullOrEmpty((string)el2.Attribute("class"))
									&& el2.Attribute("class").Value.Equals("rt")).Select(el2 => el2.Value);

								// Setting Value drops the base text and the rt children. A ruby
								// span holding base text AB and an rt of ab becomes plain ab, and
								// several rt values are joined with no separator.
								el.Value = string.Join(string.Empty, rt);
							}
						}
						else
						{
							// Epub
							// ルビ / 語句読み上げ指定のルビ対応
							// <rp/> は削除
							IEnumerable<XElement> rps = content.Descendants().Where(el => el.Name.LocalName.Equals("rp"));
							while (rps.Count() > 0)
							{
								rps.First().Remove();
							}

							// <ruby/> は「漢字 → ふりがな」の置き換えを行う
							foreach (XElement el in content.Descendants().Where(el => el.Name.LocalName.Equals("ruby")))
							{
								IEnumerable<string> rt = el.Descendants().Where(el2 => el2.Name.LocalName.Equals("rt")).Select(el2 => el2.Value);

								// With rp already removed, a ruby holding AB and an rt of ab
								// becomes a ruby holding only ab, so only the reading is spoken.
								el.Value = string.Join(string.Empty, rt);
							}
						}
						// Value joins all the remaining descendant text into one string.
						return content.Value;
					}
				}
				else
				{
					return base.GetPlayText(text);
				}
			}
			finally
			{
				st.Stop();
			}
		}
		////////////////////////////////////////////////////////////////////////////////

	}
}
