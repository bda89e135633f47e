/*
 * Backs the settings part of the main header: the TTS engine choice, per-element skip switches,
 * text colors, the user dictionary editor and resetting skips to the book's defaults. Each skip
 * setter writes its flag into the matching entries of the player's SkippableData and then into
 * Settings.Default, so the loaded book and the stored setting change together. The color brushes
 * are built from saved settings on first read, and every color change is sent as an R,G,B array to
 * a text style command. The command fields are static, so all instances share one command of each
 * kind.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Velvevio.Renlevan.Player.Commands;
using Velvevio.Renlevan.Player.Commons;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Properties;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Player.ViewModels
{
	public class MainHeaderSettingViewModel : ViewModelBase
	{
		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MainHeaderSettingViewModel()
		{
			// This changes nothing unless the player has already analyzed content, because
			// OnDefaultSkippable checks IsAnalyze first.
			OnDefaultSkippable();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 見出し一覧のビューモデルを返します。
		/// </summary>
		public SubWindowViewModelBase SectionViewModel
		{
			get
			{
				return WindowStateManager.SectionViewModel;
			}
		}

		/// <summary>
		/// ページ一覧のビューモデルを返します。
		/// </summary>
		public SubWindowViewModelBase PageViewModel
		{
			get
			{
				return WindowStateManager.PageViewModel;
			}
		}

		/// <summary>
		/// スキップしない要素一覧のビューモデルを返します。
		/// </summary>
		public SubWindowViewModelBase SkippableViewModel
		{
			get
			{
				return WindowStateManager.SkippableViewModel;
			}
		}

		/// <summary>
		/// テキストのビューモデルを返します。
		/// </summary>
		public SubWindowViewModelBase TextViewModel
		{
			get
			{
				return WindowStateManager.TextViewModel;
			}
		}

		/// <summary>
		/// レベルメーターのビューモデルを返します。
		/// </summary>
		public SubWindowViewModelBase LevelMeterViewModel
		{
			get
			{
				return WindowStateManager.LevelViewModel;
			}
		}

		/// <summary>
		/// 通常TTS使用中かどうか取得/設定します。
		/// </summary>
		public bool IsOriginal
		{
			get
			{
				return TtsSingleton.Instance.IsUseOriginal();
			}
			// The change is raised for IsOriginal, IsSapi and TtsSettingCommand because all three
			// are computed from the TTS singleton's state.
			set
			{
				ChengeTtsCommand.Execute(value);
				OnPropertyChanged("IsOriginal");
				OnPropertyChanged("IsSapi");
				OnPropertyChanged("TtsSettingCommand");
			}
		}

		/// <summary>
		/// Sapi使用中かどうか取得/設定します。
		/// </summary>
		public bool IsSapi
		{
			get
			{
				// With RestrictedTtsFunction set, IsSapi reads true even while the original engine
				// is in use, so it is then not the inverse of IsOriginal.
				if (Settings.Default.RestrictedTtsFunction)
				{	// TTS設定制限中は常にSapi扱い
					return true;
				}
				return !TtsSingleton.Instance.IsUseOriginal();
			}
			set
			{
				// Setting IsSapi to true passes false to IsOriginal, which reaches OnChengeTts and
				// calls SetSapi.
				IsOriginal = !value;
			}
		}

		/// <summary>
		/// 通常ページスキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsNormalPageSkip
		{
			get
			{
				return Settings.Default.IsNormalPageSkip;
			}

			set
			{
				// PageNormal entries take the value directly; combined Page entries take it only
				// if their Value is "normal". For example, with true, a Page entry valued "front"
				// keeps its flag. The front and special setters follow the same pattern.
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					switch (sd.SkippableType)
					{
						case ElementType.PageNormal:
							// まず単体のスキップフラグを評価
							sd.IsSkip = value;
							break;

						case ElementType.Page:
							if (sd.Value == "normal")
								// まとめられている場合、その中も
								sd.IsSkip = value;
							break;

						default:
							// それ以外はスルー
							break;
					}
				}
				// The setting is stored after the loop, so when SkippableData is empty only the
				// saved setting changes.
				Settings.Default.IsNormalPageSkip = value;
				OnPropertyChanged("IsNormalPageSkip");
			}
		}

		/// <summary>
		/// 前付ページスキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsFrontPageSkip
		{
			get
			{
				return Settings.Default.IsFrontPageSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					switch (sd.SkippableType)
					{
						case ElementType.PageFront:
							// まず単体のスキップフラグを評価
							sd.IsSkip = value;
							break;

						case ElementType.Page:
							if (sd.Value == "front")
								// まとめられている場合、その中も
								sd.IsSkip = value;
							break;

						default:
							// それ以外はスルー
							break;
					}
				}
				Settings.Default.IsFrontPageSkip = value;
				OnPropertyChanged("IsFrontPageSkip");
			}
		}

		/// <summary>
		/// 特殊ページスキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsSpecialPageSkip
		{
			get
			{
				return Settings.Default.IsSpecialPageSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					switch (sd.SkippableType)
					{
						case ElementType.PageSpecial:
							// まず単体のスキップフラグを評価
							sd.IsSkip = value;
							break;

						case ElementType.Page:
							if (sd.Value == "special")
								// まとめられている場合、その中も
								sd.IsSkip = value;
							break;

						default:
							// それ以外はスルー
							break;
					}
				}
				Settings.Default.IsSpecialPageSkip = value;
				OnPropertyChanged("IsSpecialPageSkip");
			}
		}

		/// <summary>
		/// 脚注スキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsNoteSkip
		{
			get
			{
				return Settings.Default.IsNoteSkip;
			}

			set
			{
				// Only entries of exactly the Note type are changed; Noteref has its own switch
				// below.
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					if (sd.SkippableType == ElementType.Note)
					{
						sd.IsSkip = value;
					}
				}
				Settings.Default.IsNoteSkip = value;
				OnPropertyChanged("IsNoteSkip");
			}
		}

		/// <summary>
		/// 参照脚注スキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsReferenceNoteSkip
		{
			get
			{
				return Settings.Default.IsReferenceNoteSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					if (sd.SkippableType == ElementType.Noteref)
					{
						sd.IsSkip = value;
					}
				}
				Settings.Default.IsReferenceNoteSkip = value;
				OnPropertyChanged("IsReferenceNoteSkip");
			}
		}

		/// <summary>
		/// 制作メモスキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsProdNoteSkip
		{
			get
			{
				return Settings.Default.IsProdNoteSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					if (sd.SkippableType == ElementType.Prodnote)
					{
						sd.IsSkip = value;
					}
				}
				Settings.Default.IsProdNoteSkip = value;
				OnPropertyChanged("IsProdNoteSkip");
			}
		}

		/// <summary>
		/// サイドバースキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsSidebarSkip
		{
			get
			{
				return Settings.Default.IsSidebarSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					if (sd.SkippableType == ElementType.Sidebar)
					{
						sd.IsSkip = value;
					}
				}
				Settings.Default.IsSidebarSkip = value;
				OnPropertyChanged("IsSidebarSkip");
			}
		}

		/// <summary>
		/// 注釈スキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsAnnotationSkip
		{
			get
			{
				return Settings.Default.IsAnnotationSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					if (sd.SkippableType == ElementType.Annotation)
					{
						sd.IsSkip = value;
					}
				}
				Settings.Default.IsAnnotationSkip = value;
				OnPropertyChanged("IsAnnotationSkip");
			}
		}

		/// <summary>
		/// 改行スキップ中かどうか取得/設定します。
		/// </summary>
		public bool IsLineNoSkip
		{
			get
			{
				return Settings.Default.IsLineNoSkip;
			}

			set
			{
				foreach (var sd in DaisyPlayerSingleton.Instance.SkippableData)
				{
					if (sd.SkippableType == ElementType.LineNumber)
					{
						sd.IsSkip = value;
					}
				}
				Settings.Default.IsLineNoSkip = value;
				OnPropertyChanged("IsLineNoSkip");
			}
		}

		/// <summary>
		/// ルビ表示オンオフ
		/// </summary>
		public bool IsRubyVisible
		{
			get
			{
				// This is read-only; UpdateRubyVisible raises the change after the setting is
				// altered elsewhere.
				return Settings.Default.UserRubyVisible;
			}
		}

		/// <summary>
		/// 画像表示オンオフ
		/// </summary>
		public bool IsImageVisible
		{
			get
			{
				return Settings.Default.UserImageVisible;
			}
		}

		/// <summary>
		/// 本文表示色を取得/設定します。
		/// </summary>
		protected System.Windows.Media.SolidColorBrush textColor = null;
		public System.Windows.Media.Color TextColor
		{
			get
			{
				// The first read builds the brush from the saved ARGB and also sends R,G,B to the
				// text view, so the view receives the saved color when the binding first reads it.
				// Alpha stays in the brush but is not sent.
				if (textColor == null)
				{
					textColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(	//	設定の保存値から初期化
						Settings.Default.UserTextColor.A, Settings.Default.UserTextColor.R, Settings.Default.UserTextColor.G, Settings.Default.UserTextColor.B));
					TextStyleCommands.TextColorChangedCommand.Execute(new int[]{textColor.Color.R, textColor.Color.G, textColor.Color.B});
				}
				return textColor.Color;
			}
			set
			{
				// This writes into the brush created by the getter, so the getter must have run
				// once. For example, opaque red is sent as {255, 0, 0}.
				textColor.Color = value;
				TextStyleCommands.TextColorChangedCommand.Execute(new int[]{value.R, value.G, value.B});
				OnPropertyChanged("TextColor");
			}
		}

		/// <summary>
		/// 本文背景色を取得/設定します。
		/// </summary>
		protected System.Windows.Media.SolidColorBrush backColor = null;
		public System.Windows.Media.Color BackColor
		{
			get
			{
				// This uses the same first-read setup as TextColor, but reads UserBackColor and
				// notifies BackColorChangedCommand.
				if (backColor == null)
				{
					backColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(	//	設定の保存値から初期化
						Settings.Default.UserBackColor.A, Settings.Default.UserBackColor.R, Settings.Default.UserBackColor.G, Settings.Default.UserBackColor.B));
					TextStyleCommands.BackColorChangedCommand.Execute(new int[]{backColor.Color.R, backColor.Color.G, backColor.Color.B});
				}
				return backColor.Color;
			}
			set
			{
				backColor.Color = value;
				TextStyleCommands.BackColorChangedCommand.Execute(new int[]{value.R, value.G, value.B});
				OnPropertyChanged("BackColor");
			}
		}

		/// <summary>
		/// 選択色を取得/設定します。
		/// </summary>
		protected System.Windows.Media.SolidColorBrush selectColor = null;
		public System.Windows.Media.Color SelectColor
		{
			get
			{
				// This uses the same first-read setup as TextColor, but reads UserSelectColor and
				// notifies SelectColorChangedCommand.
				if (selectColor == null)
				{
					selectColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(	//	設定の保存値から初期化
						Settings.Default.UserSelectColor.A, Settings.Default.UserSelectColor.R, Settings.Default.UserSelectColor.G, Settings.Default.UserSelectColor.B));
					TextStyleCommands.SelectColorChangedCommand.Execute(new int[]{selectColor.Color.R, selectColor.Color.G, selectColor.Color.B});
				}
				return selectColor.Color;
			}
			set
			{
				selectColor.Color = value;
				TextStyleCommands.SelectColorChangedCommand.Execute(new int[]{value.R, value.G, value.B});
				OnPropertyChanged("SelectColor");
			}
		}

		/// <summary>
		/// TTS設定制限機能中でないかどうかを取得します。
		/// </summary>
		public bool IsRestrictedTtsFunctionVisibility
		{
			get
			{
				// This is the inverse of RestrictedTtsFunction and is true when the TTS settings
				// are not restricted.
				return !Settings.Default.RestrictedTtsFunction;
			}
		}

		/// <summary>
		/// TTS切り替えコマンドを直接返します。
		/// </summary>
		public PlayStopBaseCommandGenericArg<bool> ChengeTtsCommand
		{
			get
			{
				if (chengeTtsCommand == null)
				{
					// The field is static, so the command wraps OnChengeTts of the first instance
					// that reads it, and later instances share it.
					chengeTtsCommand = new PlayStopBaseCommandGenericArg<bool>(OnChengeTts);
				}
				return chengeTtsCommand;
			}
		}
		private static PlayStopBaseCommandGenericArg<bool> chengeTtsCommand;

		/// <summary>
		/// TTS設定コマンドを直接返します。
		/// </summary>
		public PlayStopDialogOpenCommand TtsSettingCommand
		{
			get
			{
				// The IsOriginal setter raises a change for this property, so a binding re-reads
				// it and gets the dialog command for the engine now in use.
				if (IsOriginal)
				{
					return CallWindowCommands.CallTtsSettingCommand;
				}
				else
				{
					return CallWindowCommands.CallSapiSettingCommand;
				}
			}
		}

		/// <summary>
		/// ユーザー辞書編集コマンドを直接返します。
		/// </summary>
		public PlayStopBaseCommand UserDictionaryCommand
		{
			get
			{
				return userDictionaryCommand ?? (userDictionaryCommand = new PlayStopBaseCommand(OnUserDictionary));
			}
		}
		private static PlayStopBaseCommand userDictionaryCommand;

		/// <summary>
		/// 強制スキップ解除コマンドを直接返します。
		/// </summary>
		public BaseCommand DefaultSkippableCommand
		{
			get
			{
				if (defaultSkippableCommand == null)
				{
					defaultSkippableCommand = new BaseCommand(OnQueryDefaultSkippable);
				}
				return defaultSkippableCommand;
			}
		}
		private static BaseCommand defaultSkippableCommand;
		#endregion

		#region アクション
		/// <summary>
		/// TTS切り替えボタンのオンオフによる切り替え処理を行います
		/// </summary>
		/// <param name="value"><para>true=通常TTS設定,false=SAPI設定</para></param>
		public void OnChengeTts(bool value)
		{
			// The decoder is refreshed only when SetOriginal or SetSapi returns true; a false
			// result leaves the audio player as it is.
			bool chenged = false;
			if (value)
			{
				chenged = TtsSingleton.Instance.SetOriginal();
			}
			else
			{
				chenged = TtsSingleton.Instance.SetSapi();
			}
			if (chenged)
			{
				AudioPlayerSingleton.Instance.ReflashDecorder();	//	新設定で音声をプレイヤーに取り込みます
			}
		}

		/// <summary>
		/// This stays non-null while the editor runs, so calling OnUserDictionary again during that
		/// time does nothing.
		/// </summary>
		private static Process userDicProcess = null;
		/// <summary>
		///	ユーザー辞書編集を行います
		/// </summary>
		public void OnUserDictionary()
		{
			if (userDicProcess == null)
			{
				// The editor is looked for in the application's startup folder; if it is not
				// there, the method does nothing.
				string vsdictionaryExePath = Path.Combine(Application.StartupPath, "VSDictionary.exe");
				if (File.Exists(vsdictionaryExePath))
				{
					// The CSV path is the dictionary path with its extension changed, for example
					// "user.dic" becomes "user.csv". It is quoted so a path with spaces arrives as
					// one argument.
					string csvpath = Path.ChangeExtension(Settings.Default.DicPath, "csv");
					if (File.Exists(csvpath))
					{
						userDicProcess = Process.Start(vsdictionaryExePath, "\"" + csvpath + "\"");
					}
					else
					{
						userDicProcess = Process.Start(vsdictionaryExePath);
					}
					// The call blocks until the editor exits, but DoEvents keeps the UI processing
					// messages between the 100 ms waits.
					while (!userDicProcess.WaitForExit(100))
					{	// 0.1秒ごとにメッセージを処理しながら終了を待つ
						System.Windows.Forms.Application.DoEvents();
					}
					// The dictionary is reloaded from DicPath only after the editor exits. Then
					// the process is released and the field reset so the editor can be opened
					// again.
					TtsSingleton.Instance.ChangeUserDic(Settings.Default.DicPath);
					userDicProcess.Close();
					userDicProcess.Dispose();
					userDicProcess = null;
				}
			}
		}

		/// <summary>
		///	強制スキップ解除の確認を行います
		/// </summary>
		public void OnQueryDefaultSkippable()
		{
			// Only Cancel stops the reset; any other result continues.
			if (MessageManager.QuestionOKCancel(Resources.MessageQuestionSetDefaultSkippable) == System.Windows.MessageBoxResult.Cancel)
			{// 解除しない場合は処理しない
				return;
			}
			OnDefaultSkippable();
		}

		/// <summary>
		/// スキップ設定を初期値で再設定を行います
		/// </summary>
		public void OnDefaultSkippable()
		{
			// The values come from the content's own SkippableDataList and go through the property
			// setters, so each also updates SkippableData and Settings.Default. When one switch is
			// set by several entries, the entry read last wins.
			if (DaisyPlayerSingleton.Instance.IsAnalyze)
			{
				foreach (var baseData in DaisyPlayerSingleton.Instance.ContentInfo.SkippableDataList)
				{
					switch (baseData.SkippableType)
					{
						case ElementType.PageNormal:
							IsNormalPageSkip = baseData.IsSkip;
							break;
						case ElementType.PageFront:
							IsFrontPageSkip = baseData.IsSkip;
							break;
						case ElementType.PageSpecial:
							IsSpecialPageSkip = baseData.IsSkip;
							break;
						case ElementType.Page:
							switch (baseData.Value)
							{
								case "normal":
									IsNormalPageSkip = baseData.IsSkip;
									break;
								case "front":
									IsFrontPageSkip = baseData.IsSkip;
									break;
								case "special":
									IsSpecialPageSkip = baseData.IsSkip;
									break;
								// "pagebreak" sets all three page switches at once. Page entries
								// with any other value are ignored, as are element types with no
								// case here.
								case "pagebreak":
									IsNormalPageSkip = baseData.IsSkip;
									IsFrontPageSkip = baseData.IsSkip;
									IsSpecialPageSkip = baseData.IsSkip;
									break;
							}
							break;
						case ElementType.Note:
							IsNoteSkip = baseData.IsSkip;
							break;
						case ElementType.Prodnote:
							IsProdNoteSkip = baseData.IsSkip;
							break;
						case ElementType.Sidebar:
							IsSidebarSkip = baseData.IsSkip;
							break;
						case ElementType.LineNumber:
							IsLineNoSkip = baseData.IsSkip;
							break;
						case ElementType.Noteref:
							IsReferenceNoteSkip = baseData.IsSkip;
							break;
						case ElementType.Annotation:
							IsAnnotationSkip = baseData.IsSkip;
							break;
					}
				}
			}
		}

		/// <summary>
		/// This only raises the change; the value is read from Settings.Default by the getter.
		/// </summary>
		public void UpdateRubyVisible()
		{
			OnPropertyChanged("IsRubyVisible");
		}

		/// <summary>
		/// This only raises the change so bindings re-read IsImageVisible from Settings.Default.
		/// </summary>
		public void UadateImageVisible()
		{
			OnPropertyChanged("IsImageVisible");
		}
		#endregion
	}
}
