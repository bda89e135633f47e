/*
 * Lets a dialog choose which characters split text into phrases, and turns those choices into a
 * list of separator strings. The checkbox flags start from the default settings. InitialSettings
 * then overwrites them with the English or Arabic settings when InputLanguage is 1 or 2.
 * SetSeparateStrings rebuilds SeparateStrings from the flags. The OK command is enabled only while
 * IsSelectedSeparater finds some choice; running it rebuilds the list, writes the flags back to
 * the settings group of the current language and sets DialogResult to true, so SeparateStrings
 * holds the result once OK has run.
 */
using System;
using System.Collections.Generic;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Renlevan.Authoring.Commands;
using System.Windows;
using System.Windows.Threading;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	/// <summary>
	/// フレーズ区切り分離ロジック
	/// </summary>
	public class PhraseSeparateViewModel : DialogViewModelBase, ICloneable
	{

		#region フィールド

		/// <summary>OK実行コマンド</summary>
		protected BaseCommand okCommand;

		/// <summary>後ろにつける(デフォルト)</summary>
		protected bool isAfterWord = Properties.Settings.Default.SeparateCharIsAfterWord;

		/// <summary>句点(デフォルト)</summary>
		protected bool isFullStop = Properties.Settings.Default.SeparateCharIsFullStop;

		/// <summary>カンマ(デフォルト)</summary>
		protected bool isComma = Properties.Settings.Default.SeparateCharIsComma;

		/// <summary>ピリオド(デフォルト)</summary>
		protected bool isPeriod = Properties.Settings.Default.SeparateCharIsPeriod;

		/// <summary>スペース(デフォルト)</summary>
		protected bool isSpace = Properties.Settings.Default.SeparateCharIsSpace;

		/// <summary>全角スペース</summary>
		protected bool isFullSpace = Properties.Settings.Default.SeparateCharIsFullSpace;

		/// <summary>タブ(デフォルト)</summary>
		protected bool isTab = Properties.Settings.Default.SeparateCharIsTab;

		/// <summary>タブ有効(デフォルト)</summary>
		protected bool isTabEnabled = Properties.Settings.Default.SeparateCharIsTabEnabled;

		/// <summary>キャリッジリターン(デフォルト)</summary>
		protected bool isCarriageReturn = Properties.Settings.Default.SeparateCharIsCarriageReturn;

		/// <summary>自由指定(デフォルト)</summary>
		protected bool isFreeWord = Properties.Settings.Default.SeparateCharIsFreeWord;

		/// <summary>自由記述</summary>
		protected string freeWord = Properties.Settings.Default.SeparateFreeChar;

		/// <summary>区切り文字列格納リスト</summary>
		protected List<string> separateStrings = new List<string>();

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PhraseSeparateViewModel()
		{
			// Runs before SetSeparateStrings so the list is built from the language-specific flags
			// rather than the field defaults; for InputLanguage 0, or any value other than 1 and
			// 2, nothing is overwritten.
			InitialSettings();
			// Fills SeparateStrings at construction so it already matches the initial checkbox
			// state, even if OK is never pressed.
			SetSeparateStrings();
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// OK実行コマンド
		/// </summary>
		public BaseCommand OKCommand
		{
			get
			{
				// The command is created on first read and then reused; its can-execute test is
				// CanOK, so OK availability follows IsSelectedSeparater.
				if (this.okCommand == null)
					this.okCommand = new BaseCommand(OnOK, CanOK);
				return this.okCommand;
			}
		}

		/// <summary>
		/// 後ろにつける
		/// </summary>
		public bool IsAfterWord
		{
			get { return this.isAfterWord; }
			set
			{
				this.isAfterWord = value;
				OnPropertyChanged("IsAfterWord");
			}
		}

		/// <summary>
		/// 句点
		/// </summary>
		public bool IsFullStop
		{
			get { return this.isFullStop; }
			set
			{
				this.isFullStop = value;
				OnPropertyChanged("IsFullStop");
			}
		}

		/// <summary>
		/// カンマ
		/// </summary>
		public bool IsComma
		{
			get { return this.isComma; }
			set
			{
				this.isComma = value;
				OnPropertyChanged("IsComma");
			}
		}

		/// <summary>
		/// ピリオド
		/// </summary>
		public bool IsPeriod
		{
			get { return this.isPeriod; }
			set
			{
				this.isPeriod = value;
				OnPropertyChanged("IsPeriod");
			}
		}

		/// <summary>
		/// スペース
		/// </summary>
		public bool IsSpace
		{
			get { return this.isSpace; }
			set
			{
				this.isSpace = value;
				OnPropertyChanged("IsSpace");
			}
		}

		/// <summary>
		/// 全角スペース
		/// </summary>
		public bool IsFullSpace
		{
			get { return this.isFullSpace; }
			set
			{
				this.isFullSpace = value;
				OnPropertyChanged("IsFullSpace");
			}
		}

		/// <summary>
		/// タブ
		/// </summary>
		public bool IsTab
		{
			get { return this.isTab; }
			set
			{
				this.isTab = value;
				OnPropertyChanged("IsTab");
			}
		}
		
		/// <summary>
		/// タブ有効
		/// </summary>
		public bool IsTabEnabled
		{
			get { return this.isTabEnabled; }
			set
			{
				this.isTabEnabled = value;
				OnPropertyChanged("IsTabEnabled");
			}
		}
		
		/// <summary>
		/// キャリッジリターン
		/// </summary>
		public bool IsCarriageReturn
		{
			get { return this.isCarriageReturn; }
			set
			{
				this.isCarriageReturn = value;
				OnPropertyChanged("IsCarriageReturn");
			}
		}

		/// <summary>
		/// 自由指定
		/// </summary>
		public bool IsFreeWord
		{
			get { return this.isFreeWord; }
			set
			{
				this.isFreeWord = value;
				OnPropertyChanged("IsFreeWord");
			}
		}

		/// <summary>
		/// 自由記述
		/// </summary>
		public string FreeWord
		{
			get { return this.freeWord; }
			set
			{
				this.freeWord = value;
				OnPropertyChanged("FreeWord");
			}
		}
		
		/// <summary>
		/// 区切り文字列格納リスト
		/// </summary>
		public List<string> SeparateStrings
		{
			get
			{
				return this.separateStrings;
			}
			set
			{
				// A list assigned here is not copied, and SetSeparateStrings clears and refills
				// whatever list is held, so its contents are replaced on the next rebuild.
				this.separateStrings = value;
			}
		}
		#endregion

		#region メソッド

		#region public

		/// <summary>
		/// クローンを作る
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// MemberwiseClone is shallow: the copy shares the same separateStrings list, and also
			// okCommand if it was already created. Rebuilding the list through either object
			// changes it in both, and a shared okCommand still runs the original object's OnOK.
			return this.MemberwiseClone();
		}

		#endregion

		#region protected
		
		/// <summary>
		/// OKコマンド実行可能状態判定
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		protected virtual bool CanOK(object parameter)
		{
			// The test depends only on the flags and FreeWord, not on InputLanguage.
			return IsSelectedSeparater();
		}

		/// <summary>
		/// OK実行
		/// </summary>
		protected virtual void OnOK()
		{
			// 分割文字を収集
			SetSeparateStrings();

			// 設定保存
			if(Properties.Settings.Default.InputLanguage == 0)
			{
				// Japanese mode writes to the unsuffixed settings, the same ones the field
				// initializers read, so the next dialog starts from these choices.
				Properties.Settings.Default.SeparateCharIsAfterWord = IsAfterWord;
				Properties.Settings.Default.SeparateCharIsFullStop = IsFullStop;
				Properties.Settings.Default.SeparateCharIsComma = IsComma;
				Properties.Settings.Default.SeparateCharIsPeriod = IsPeriod;
				Properties.Settings.Default.SeparateCharIsSpace = IsSpace;
				Properties.Settings.Default.SeparateCharIsFullSpace = IsFullSpace;
				Properties.Settings.Default.SeparateCharIsTab = IsTab;
				Properties.Settings.Default.SeparateCharIsCarriageReturn = IsCarriageReturn;
				Properties.Settings.Default.SeparateCharIsFreeWord = IsFreeWord;
				Properties.Settings.Default.SeparateFreeChar = FreeWord;
			}
			else if(Properties.Settings.Default.InputLanguage == 1)
			{
				// English stores only the flags it reads back. IsAfterWord, IsFullStop and
				// IsFullSpace are not saved because InitialSettings always sets them to false for
				// this language.
				Properties.Settings.Default.SeparateCharIsComma_En = IsComma;
				Properties.Settings.Default.SeparateCharIsPeriod_En = IsPeriod;
				Properties.Settings.Default.SeparateCharIsSpace_En = IsSpace;
				Properties.Settings.Default.SeparateCharIsTab_En = IsTab;
				Properties.Settings.Default.SeparateCharIsCarriageReturn_En = IsCarriageReturn;
				Properties.Settings.Default.SeparateCharIsFreeWord_En = IsFreeWord;
				Properties.Settings.Default.SeparateFreeChar_En = FreeWord;
			}
			else
			{
				// Reached for any InputLanguage other than 0 and 1, not only for 2. No full-width
				// space value is written because InitialSettings always starts that option off for
				// Arabic.
				Properties.Settings.Default.SeparateCharIsAfterWord_Ar = IsAfterWord;
				Properties.Settings.Default.SeparateCharIsFullStop_Ar = IsFullStop;
				Properties.Settings.Default.SeparateCharIsComma_Ar = IsComma;
				Properties.Settings.Default.SeparateCharIsPeriod_Ar = IsPeriod;
				Properties.Settings.Default.SeparateCharIsSpace_Ar = IsSpace;
				Properties.Settings.Default.SeparateCharIsTab_Ar = IsTab;
				Properties.Settings.Default.SeparateCharIsCarriageReturn_Ar = IsCarriageReturn;
				Properties.Settings.Default.SeparateCharIsFreeWord_Ar = IsFreeWord;
				Properties.Settings.Default.SeparateFreeChar_Ar = FreeWord;
			}

			// Set last, so the list and the settings are already updated when the dialog result
			// becomes true.
			DialogResult = true;
		}

		#endregion
		#region private
		
		/// <summary>
		/// 初期設定
		/// </summary>
		private void InitialSettings()
		{
			// English mode forces the after-word, full stop and full-width space options off and
			// reads the remaining flags from the _En settings.
			if(Properties.Settings.Default.InputLanguage == 1)
			{
				// 英語設定を読み込む
				this.isAfterWord = false;
				this.isFullStop = false;
				this.isComma = Properties.Settings.Default.SeparateCharIsComma_En;
				this.isPeriod = Properties.Settings.Default.SeparateCharIsPeriod_En;
				this.isSpace = Properties.Settings.Default.SeparateCharIsSpace_En;
				this.isFullSpace = false;
				this.isTab = Properties.Settings.Default.SeparateCharIsTab_En;
				this.isCarriageReturn = Properties.Settings.Default.SeparateCharIsCarriageReturn_En;
				this.isFreeWord = Properties.Settings.Default.SeparateCharIsFreeWord_En;
				this.freeWord = Properties.Settings.Default.SeparateFreeChar_En;
			}
			else if(Properties.Settings.Default.InputLanguage == 2)
			{
				// アラビア語設定を読み込む
				this.isAfterWord = Properties.Settings.Default.SeparateCharIsAfterWord_Ar;
				this.isFullStop = Properties.Settings.Default.SeparateCharIsFullStop_Ar;
				this.isComma = Properties.Settings.Default.SeparateCharIsComma_Ar;
				this.isPeriod = Properties.Settings.Default.SeparateCharIsPeriod_Ar;
				this.isSpace = Properties.Settings.Default.SeparateCharIsSpace_Ar;
				// No Arabic full-width space setting exists here, so this option always starts
				// off.
				this.isFullSpace = false;
				this.isTab = Properties.Settings.Default.SeparateCharIsTab_Ar;
				this.isCarriageReturn = Properties.Settings.Default.SeparateCharIsCarriageReturn_Ar;
				this.isFreeWord = Properties.Settings.Default.SeparateCharIsFreeWord_Ar;
				this.freeWord = Properties.Settings.Default.SeparateFreeChar_Ar;
			}
		}

		/// <summary>
		/// 分割文字選択状況判定
		/// </summary>
		/// <returns></returns>
		private bool IsSelectedSeparater()
		{
			// Free text counts only when IsFreeWord is set and FreeWord is non-empty. If the free
			// option is ticked but the box is empty, OK stays disabled unless another flag is set.
			if(IsAfterWord || IsFullStop || IsComma || IsPeriod || IsSpace || IsFullSpace || IsTab || IsCarriageReturn || (IsFreeWord && !string.IsNullOrEmpty(FreeWord)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 区切り文字列を設定
		/// </summary>
		private void SetSeparateStrings()
		{
			// Cleared first so each call reflects only the current flags. Entries are added in a
			// fixed order, and duplicates, for example a comma also typed into FreeWord, are not
			// removed.
			this.SeparateStrings.Clear();

			if(IsAfterWord)
			{
				// Japanese mode adds the ideographic comma and its half-width form, and Arabic
				// mode adds the Arabic comma. English mode adds nothing for this flag.
				if (Properties.Settings.Default.InputLanguage == 0)
				{
					this.SeparateStrings.Add("、");
					this.SeparateStrings.Add("､");
				}
				if (Properties.Settings.Default.InputLanguage == 2)
				{
					this.SeparateStrings.Add("،");
				}
			}
			if(IsFullStop)
			{
				// Japanese mode adds the ideographic full stop and its half-width form, and Arabic
				// mode adds the Arabic semicolon. English mode adds nothing.
				if (Properties.Settings.Default.InputLanguage == 0)
				{
					this.SeparateStrings.Add("。");
					this.SeparateStrings.Add("｡");
				}
				if (Properties.Settings.Default.InputLanguage == 2)
				{
					this.SeparateStrings.Add("؛");
				}
			}
			// The full-width and ASCII forms are both added in every language. For example,
			// InputLanguage 0 with only IsComma and IsSpace set gives "，", ",", " ".
			if(IsComma)
			{
				this.SeparateStrings.Add("，");
				this.SeparateStrings.Add(",");
			}
			if(IsPeriod)
			{
				this.SeparateStrings.Add("．");
				this.SeparateStrings.Add(".");
			}
			if(IsSpace)
			{
				this.SeparateStrings.Add(" ");
			}
			// The ideographic space is added only in Japanese mode, whatever the flag says in the
			// other languages.
			if(IsFullSpace && Properties.Settings.Default.InputLanguage == 0)
			{
				this.SeparateStrings.Add("　");
			}
			if (IsTab)
			{
				this.SeparateStrings.Add("\t");
			}
			if (IsCarriageReturn)
			{
				// CR and LF are added as one two-character string, so only the pair is a separator
				// and a lone LF is not in the list.
				this.SeparateStrings.Add("\r\n");
			}
			if (IsFreeWord)
			{
				// Each character of FreeWord becomes its own one-character separator. For example,
				// FreeWord "/;" with only IsComma also set gives "，", ",", "/", ";".
				foreach (char c in FreeWord)
				{
					this.SeparateStrings.Add(c.ToString());
				}
			}
		}

		#endregion

		#endregion
	}
}
