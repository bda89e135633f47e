/*
 * Gives each text phrase a time span in recorded audio by lining the text phrases up with the
 * phrases a recognizer returned, using the PhonemeTotal of both sides. PhraseTextSyncSearch pairs
 * each text phrase with a recognized phrase by a forward scan of totals. PhraseTextCompare turns
 * those pairs into AudioPosition and AudioDuration values and writes them back into the text
 * items. PhraseTextCompareOld does the same in a single pass. Callers fill both lists through the
 * properties first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velvevio.Utility.Sapi
{
	public class VoiceTextCompare
	{
		protected BackgroundWorker outerWorker;
		protected DoWorkEventArgs outerEventArgs;

		protected List<SapiPhraseInfo> textPhraseItem = new List<SapiPhraseInfo>();
		protected List<SapiPhraseInfo> sapiPhraseItem = new List<SapiPhraseInfo>();

		/// <summary>
		/// Used for both lists. The comparison reads PhonemeTotal and PhonemeRatio and writes
		/// AudioPosition and AudioDuration, in the same units as the recognized items' values.
		/// </summary>
		public class SapiPhraseInfo
		{
			public SapiPhraseInfo(string id)
			{
				PhraseID = id;
			}
			public SapiPhraseInfo(string id, string rtext)
			{
				PhraseID = id;
				RecogText = rtext;
			}
			public SapiPhraseInfo(string rtext, int position, int duration)
			{
				RecogText = rtext;
				AudioPosition = position;
				AudioDuration = duration;
			}
			public string PhraseID { get; set; }
			public string RecogText { get; set; }
			public string PhonemeText { get; set; }
			public int VoiceLength { get; set; }
			public int PhonemeRatio { get; set; }
			public int PhonemeTotal { get; set; }
			public int AudioPosition { get; set; }
			public int AudioDuration { get; set; }
		}

		/// <summary>
		/// One entry per text phrase. Index points into sapiPhraseItem, and Deviation is the
		/// absolute gap between the two totals.
		/// </summary>
		private class SapiSyncInfo
		{
			public SapiSyncInfo(int index, int deviation)
			{
				Index = index;
				Deviation = deviation;
			}
			public int Index { get; set; }
			public int Deviation { get; set; }
		}

		public VoiceTextCompare()
		{
		}
		public List<SapiPhraseInfo> TextPhraseItems
		{
			get
			{
				return textPhraseItem;
			}

			set
			{
				textPhraseItem = value;
			}
		}

		public List<SapiPhraseInfo> SapiPhraseItems
		{
			get
			{
				return sapiPhraseItem;
			}

			set
			{
				sapiPhraseItem = value;
			}
		}

		#region -------- private function ----------
		/// <summary>
		/// Walks the recognized items once. The current text phrase is closed at the first item
		/// whose total is at least as near to the phrase's total as the next, different total, or
		/// at the last item. The next phrase starts at the following item. Returns how many text
		/// phrases got a span.
		/// </summary>
		protected int PhraseTextCompareOld()
		{
			int totalPhonemeTotal = -1;

			int sapiElementTotal = 0;
			int sapiElementNowTotal = 0;

			int textPruaseCnt = 0;

			for (int sapiPhraseCnt = 0; sapiPhraseCnt < sapiPhraseItem.Count && textPruaseCnt < textPhraseItem.Count; sapiPhraseCnt++)
			{
				if (totalPhonemeTotal == -1)
				{
					totalPhonemeTotal = textPhraseItem[textPruaseCnt].PhonemeTotal;
					textPhraseItem[textPruaseCnt].AudioPosition = sapiPhraseItem[sapiPhraseCnt].AudioPosition;
				}

				if (sapiPhraseCnt == sapiPhraseItem.Count - 1)
				{
					//最終音声要素
					textPhraseItem[textPruaseCnt].AudioDuration =
						sapiPhraseItem[sapiPhraseCnt].AudioPosition + sapiPhraseItem[sapiPhraseCnt].AudioDuration -
						textPhraseItem[textPruaseCnt].AudioPosition;

					textPruaseCnt++;
				}
				else
				{
					sapiElementTotal = sapiPhraseItem[sapiPhraseCnt].PhonemeTotal;
					sapiElementNowTotal = sapiPhraseItem[sapiPhraseCnt + 1].PhonemeTotal;

					if (sapiElementTotal != sapiElementNowTotal)
					{
						if (Math.Abs(sapiElementTotal - totalPhonemeTotal) <= Math.Abs(sapiElementNowTotal - totalPhonemeTotal))
						{
							textPhraseItem[textPruaseCnt].AudioDuration =
								sapiPhraseItem[sapiPhraseCnt].AudioPosition + sapiPhraseItem[sapiPhraseCnt].AudioDuration -
								textPhraseItem[textPruaseCnt].AudioPosition;

							totalPhonemeTotal = -1;
							textPruaseCnt++;
						}
					}
				}
			}
			return textPruaseCnt;
		}

		/// <summary>
		/// Needs at least one recognized item, because the first one's position seeds the running
		/// time; an empty list throws ArgumentOutOfRangeException. Sync entries are handled in runs
		/// tied to the same recognized item, and timeAudioPosition carries the end of the last
		/// placed phrase so spans stay contiguous.
		/// </summary>
		protected int PhraseTextCompare()
		{

			int runStart = 0;
			int bestIndex = 0;
			int timeAudioPosition = 0;

			List<SapiSyncInfo> sapiSyncList = PhraseTextSyncSearch();

			int textPruaseCnt = 0;
			timeAudioPosition = sapiPhraseItem[0].AudioPosition;
			for (int textCnt = 0; textCnt < sapiSyncList.Count; textCnt++)
			{
				runStart = textCnt;
				bestIndex = runStart;
				// Extends textCnt over the run with the same Index. bestIndex becomes
				// the entry with the lowest deviation, or the run's last entry when the run
				// reaches the end of the list.
				for (int incCnt = textCnt; incCnt < sapiSyncList.Count; incCnt++)
				{
					if (sapiSyncList[incCnt].Index != sapiSyncList[textCnt].Index)
					{
						break;
					}
					// Each entry is compared with the one before it, because textCnt trails incCnt
					// by one here. Forcing the last list entry to be best means that a run ending
					// after bestIndex always has a following entry, which the code below reads at
					// textCnt + 1.
					if (sapiSyncList[incCnt].Deviation < sapiSyncList[textCnt].Deviation
						|| (incCnt == sapiSyncList.Count - 1))
					{
						bestIndex = incCnt;
					}
					textCnt = incCnt;
				}
				if (runStart == textCnt)
				{
					// A run of one takes everything from the running time to the end of its
					// recognized item.
					textPhraseItem[textCnt].AudioPosition = timeAudioPosition;
					textPhraseItem[textCnt].AudioDuration = sapiPhraseItem[sapiSyncList[textCnt].Index].AudioPosition + sapiPhraseItem[sapiSyncList[textCnt].Index].AudioDuration - timeAudioPosition;
					textPruaseCnt++;
					timeAudioPosition = textPhraseItem[textCnt].AudioPosition + textPhraseItem[textCnt].AudioDuration;
				}
				else
				{
					int separateLength = sapiPhraseItem[sapiSyncList[textCnt].Index].AudioPosition + sapiPhraseItem[sapiSyncList[textCnt].Index].AudioDuration - timeAudioPosition;
					int textTotal = 0;
					double textRatio = 0.0;
					for (int wTextCnt = runStart; wTextCnt <= bestIndex; wTextCnt++)
					{
						textTotal += textPhraseItem[wTextCnt].PhonemeRatio;
					}
					for (int sTextCnt = runStart; sTextCnt < bestIndex; sTextCnt++)
					{
						textRatio = (double)textPhraseItem[sTextCnt].PhonemeRatio / textTotal;
						textPhraseItem[sTextCnt].AudioPosition = timeAudioPosition;
						// Phrases before bestIndex split the span up to the item's end by
						// PhonemeRatio. With 1000 remaining and ratios 2 and 3, where bestIndex is
						// second, the first gets 1000 * 2 / 5 = 400 and bestIndex takes the
						// remaining 600, which also absorbs truncation.
						textPhraseItem[sTextCnt].AudioDuration = (int)(separateLength * textRatio);
						timeAudioPosition += textPhraseItem[sTextCnt].AudioDuration;
						textPruaseCnt++;
					}

					textPhraseItem[bestIndex].AudioPosition = timeAudioPosition;
					textPhraseItem[bestIndex].AudioDuration =
						sapiPhraseItem[sapiSyncList[textCnt].Index].AudioPosition + sapiPhraseItem[sapiSyncList[textCnt].Index].AudioDuration - timeAudioPosition;
					timeAudioPosition += textPhraseItem[bestIndex].AudioDuration;
					textPruaseCnt++;

					// Phrases after bestIndex in the run go into the next recognized item. They
					// share it with the next run's phrases up to that run's lowest-deviation
					// entry, so their ratio total includes those phrases too.
					if (bestIndex != textCnt)
					{
						int sapiIndex = sapiSyncList[textCnt + 1].Index;
						int nowTextTotal = 0;
						int nextSeparateLength = 0;
						int nextBestIndex = textCnt + 1;
						int nowDeviation = sapiSyncList[textCnt + 1].Deviation;
						for (int wTextCnt = bestIndex + 1; wTextCnt <= textCnt; wTextCnt++)
						{
							nowTextTotal += textPhraseItem[wTextCnt].PhonemeRatio;
						}
						for (int incCnt = textCnt + 1; incCnt < sapiSyncList.Count; incCnt++)
						{
							if (sapiSyncList[incCnt].Index != sapiIndex)
							{
								break;
							}
							if (sapiSyncList[incCnt].Deviation < nowDeviation)
							{
								nextBestIndex = incCnt;
								nowDeviation = sapiSyncList[incCnt].Deviation;
							}
						}
						for (int wTextCnt = textCnt + 1; wTextCnt <= nextBestIndex; wTextCnt++)
						{
							nowTextTotal += textPhraseItem[wTextCnt].PhonemeRatio;
						}
						nextSeparateLength = sapiPhraseItem[sapiIndex].AudioPosition + sapiPhraseItem[sapiIndex].AudioDuration - timeAudioPosition;
						for (int sTextCnt = bestIndex + 1; sTextCnt <= textCnt; sTextCnt++)
						{
							textRatio = (double)textPhraseItem[sTextCnt].PhonemeRatio / nowTextTotal;
							textPhraseItem[sTextCnt].AudioPosition = timeAudioPosition;
							textPhraseItem[sTextCnt].AudioDuration = (int)(nextSeparateLength * textRatio);
							timeAudioPosition += textPhraseItem[sTextCnt].AudioDuration;
							textPruaseCnt++;
						}
					}
				}
			}
			return textPruaseCnt;
		}
		private List<SapiSyncInfo> PhraseTextSyncSearch()
		{
			int textTotal = -1;
			int sapiTotalOld = 0;
			int SapiTotalNow = 0;

			int textPruaseCnt = 0;

			List<SapiSyncInfo> retSyncList = new List<SapiSyncInfo>();
			for (int textCnt = 0; textCnt < textPhraseItem.Count; textCnt++)
			{
				textTotal = textPhraseItem[textCnt].PhonemeTotal;
				// Each scan starts where the previous phrase's scan stopped, so several text
				// phrases can land on the same recognized item. The last item always takes a
				// phrase, so a non-empty recognized list gives exactly one entry per text phrase.
				// For example, text totals 3 and 7 against recognized totals 2, 4 and 8 give
				// entries (0, 1) and (2, 1).
				for (int sapiCnt = textPruaseCnt; sapiCnt < sapiPhraseItem.Count; sapiCnt++)
				{
					sapiTotalOld = sapiPhraseItem[sapiCnt].PhonemeTotal;
					if (sapiCnt == sapiPhraseItem.Count - 1)
					{
						retSyncList.Add(new SapiSyncInfo(sapiCnt, Math.Abs(sapiTotalOld - textTotal)));
					}
					else
					{
						SapiTotalNow = sapiPhraseItem[sapiCnt + 1].PhonemeTotal;
						if (sapiTotalOld != SapiTotalNow)
						{
							if (Math.Abs(sapiTotalOld - textTotal) <= Math.Abs(SapiTotalNow - textTotal))
							{
								retSyncList.Add(new SapiSyncInfo(sapiCnt, Math.Abs(sapiTotalOld - textTotal)));
								break;
							}
						}
						textPruaseCnt = sapiCnt + 1;
					}
				}
			}
			return retSyncList;
		}
		#endregion
	}
}
