/*
 * Carries a list of phrase change records to SentenceChangedEventHandler subscribers, along with a
 * selected phrase ID, a selected index and a TTS copy flag. Each AddItem overload wraps its
 * arguments in a new ChangedItem and appends it without checking for duplicates. RemoveItem drops
 * the first record with a given phrase ID, and IsExistItem reports whether any record has a given
 * change type. Every ChangedItem constructor sets each flag, so unless a longer overload supplies
 * them, IsNext is true, IsAudioUpdate false, and TextLength and TtsType 0.
 */
using System;
using System.Collections.Generic;

namespace Velvevio.Controls.Browser
{
    public delegate void SentenceChangedEventHandler(object sender, SentenceChangedEventArgs e);
	/// <summary> 選択文編集イベントの引数 </summary>
	/// <remarks>
	/// 選択文修正イベントの引数
	/// 追加(AddSentence) : 挿入されたフレーズの前フレーズのHPTMLを取得
	/// 生成(CreateSentence) : 分割で作成されたフレーズの前後のフレーズのHTMLを取得
	/// 削除(DeleteSentence) : 削除したフレーズの前フレーズのHPTMLを取得
	/// 内容変更(CaptionChanged) : 取得しない
	/// </remarks>
	public class SentenceChangedEventArgs : EventArgs
	{
		public enum ChangedTypes {
			AddSentence,
			CreateSentence,
			DeleteSentence,
			CaptionChanged
		}

		public class ChangedItem{

			public ChangedItem(ChangedTypes type, string phraseID, string beforePhraseID)
			{
				this.ChangeType = type;
				this.PhraseID = phraseID;
				this.BeforePhraseID = beforePhraseID;
				this.IsNext = true;
				this.IsAudioUpdate = false;
				this.TextLength = 0;
				this.TtsType = 0;
			}

			/// <summary>
			/// Only this overload sets PhraseText; records made by the other constructors keep it
			/// null.
			/// </summary>
			public ChangedItem(ChangedTypes type, string phraseID, string beforePhraseID, string phraseText)
			{
				this.ChangeType = type;
				this.PhraseID = phraseID;
				this.BeforePhraseID = beforePhraseID;
				this.PhraseText = phraseText;
				this.IsNext = true;
				this.IsAudioUpdate = false;
				this.TextLength = 0;
				this.TtsType = 0;
			}

			public ChangedItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isNext)
			{
				this.ChangeType = type;
				this.PhraseID = phraseID;
				this.BeforePhraseID = beforePhraseID;
				this.IsNext = isNext;
				this.IsAudioUpdate = false;
				this.TextLength = 0;
				this.TtsType = 0;
			}

			/// <summary>
			/// Chains to the isNext overload and then sets the audio flag; resetting TextLength and
			/// TtsType repeats what the chained call already did.
			/// </summary>
			public ChangedItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isNext, bool isAudioUpdate)
				: this(type, phraseID, beforePhraseID, isNext) {
                this.IsAudioUpdate = isAudioUpdate;
				this.TextLength = 0;
				this.TtsType = 0;
			}

			/// <summary>
			/// This overload and the next one take the same number of arguments, so the type of the
			/// last argument decides which is used. A literal such as 3 binds here as an int,
			/// giving TextLength 3 and TtsType 0, while (short)3 binds to the next one, giving
			/// TtsType 3 and TextLength 0.
			/// </summary>
			public ChangedItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isNext, bool isAudioUpdate, int textLength)
				: this(type, phraseID, beforePhraseID, isNext, isAudioUpdate) {
				this.TextLength = textLength;
				this.TtsType = 0;
			}

			public ChangedItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isNext, bool isAudioUpdate, short ttsType)
				: this(type, phraseID, beforePhraseID, isNext, isAudioUpdate)
			{
				this.TextLength = 0;
				this.TtsType = ttsType;
			}

			/// <summary> 選択文編集の種類 </summary>
			public ChangedTypes ChangeType {get; protected set;}
			/// <summary> フレーズID </summary>
			public string PhraseID { get; protected set; }
			/// <summary> 移動元フレーズID </summary>
			public string BeforePhraseID { get; protected set; }
			/// <summary> 移動時テキスト </summary>
			public string PhraseText { get; protected set; }
			/// <summary> 移動する次のフレーズ </summary>
			public bool IsNext { get; set; }
			/// <summary> オーディオ移動 </summary>
			public bool IsAudioUpdate { get; set; }
			/// <summary> テキスト長 </summary>
			public int TextLength { get; set; }
			/// <summary> TTS種類 </summary>
			public short TtsType { get; set; }

		}

		/// <summary>
		/// The list is created here so AddItem never meets null. SelectPhraseIndex starts at -1,
		/// outside any list index, and IsTtsCopy starts false.
		/// </summary>
		public SentenceChangedEventArgs()
		{
			this.ChangedPhraseList = new List<ChangedItem>();
			this.IsTtsCopy = false;
			this.SelectPhraseIndex = -1;
		}

		/// <summary> 変更フレーズ一覧 </summary>
		public List<ChangedItem> ChangedPhraseList { get; protected set; }
        /// <summary> i-nigma乗せ替え用　移動先フレーズID </summary>
        public string SelectPhraseID { get; set; }
        /// <summary> 選択フレーズのインデックス </summary>
        public int SelectPhraseIndex { get; set; }
		/// <summary>TTSコピー機能で選択 </summary>
        public bool IsTtsCopy { get; set; }

		/// <summary> フレーズ追加 </summary>
		/// <param name="type">変更の種類</param>
		/// <param name="phraseID">対象フレーズID</param>
		/// <param name="beforePhraseID">削除と移動でのフレーズになるID、追加だが、挿入できなかった場合は無し</param>
		public virtual void AddItem(ChangedTypes type, string phraseID, string beforePhraseID ){
			var item = new ChangedItem(type,phraseID,beforePhraseID);
			this.ChangedPhraseList.Add(item);
		}

		/// <summary> フレーズ追加 </summary>
		/// <param name="type">変更の種類</param>
		/// <param name="phraseID">対象フレーズID</param>
		/// <param name="beforePhraseID">削除と移動でのフレーズになるID、追加だが、挿入できなかった場合は無し</param>
		/// <param name="isAudioUpdate">オーディオ移動か</param>
		public virtual void AddItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isAudioUpdate)
		{
			// Passes isNext as true, so the record matches one made by the five-argument overload
			// with isNext set to true.
			var item = new ChangedItem(type, phraseID, beforePhraseID, true, isAudioUpdate);
			this.ChangedPhraseList.Add(item);
		}


		/// <summary> フレーズ追加 </summary>
		/// <param name="type">変更の種類</param>
		/// <param name="phraseID">対象フレーズID</param>
		/// <param name="beforePhraseID">削除と移動でのフレーズになるID、追加だが、挿入できなかった場合は無し</param>
		/// <param name="isNext">移動する次のフレーズか</param>
		/// <param name="isAudioUpdate">オーディオ移動か</param>
		public virtual void AddItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isNext, bool isAudioUpdate ){
			var item = new ChangedItem(type,phraseID,beforePhraseID, isNext, isAudioUpdate);
			this.ChangedPhraseList.Add(item);
		}

		/// <summary> フレーズ追加 </summary>
		/// <param name="type">変更の種類</param>
		/// <param name="phraseID">対象フレーズID</param>
		/// <param name="beforePhraseID">削除と移動でのフレーズになるID、追加だが、挿入できなかった場合は無し</param>
		/// <param name="isAudioUpdate">オーディオ移動か</param>
		/// <param name="length">音声長</param>
		public virtual void AddItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isAudioUpdate, int length)
		{
			// length becomes the record's TextLength; because it is an int, it binds to the
			// textLength constructor.
			var item = new ChangedItem(type, phraseID, beforePhraseID, true, isAudioUpdate, length);
			this.ChangedPhraseList.Add(item);
		}

		/// <summary> フレーズ追加 </summary>
		/// <param name="type">変更の種類</param>
		/// <param name="phraseID">対象フレーズID</param>
		/// <param name="beforePhraseID">削除と移動でのフレーズになるID、追加だが、挿入できなかった場合は無し</param>
		/// <param name="isNext">移動する次のフレーズか</param>
		/// <param name="isAudioUpdate">オーディオ移動か</param>
		/// <param name="ttsType">TTS種類</param>
		public virtual void AddItem(ChangedTypes type, string phraseID, string beforePhraseID, bool isNext, bool isAudioUpdate, short ttsType)
		{
			// ttsType is a short, so the short constructor is chosen and TextLength stays 0.
			var item = new ChangedItem(type, phraseID, beforePhraseID, isNext, isAudioUpdate, ttsType);
			this.ChangedPhraseList.Add(item);
		}


		/// <summary> アイテムを削除する </summary>
		public virtual void RemoveItem(string phraseID)
		{
			// Returning straight after Remove limits removal to the first match. It also ends the
			// foreach before it steps over the modified list, which would throw
			// InvalidOperationException. A phrase ID with no record leaves the list unchanged.
			foreach (var item in this.ChangedPhraseList)
			{
				if (item.PhraseID.Equals(phraseID))
				{
					this.ChangedPhraseList.Remove(item);
					return;
				}
			}
		}

		public bool IsExistItem(ChangedTypes type)
		{
			// A linear scan; an empty list returns false.
			foreach (var item in this.ChangedPhraseList)
			{
				if (type == item.ChangeType)
				{
					return true;
				}
			}
			return false;
		}

	}
}
