/*
 * View model for a dialog that imports a .txt file into the section list. On construction it loads
 * the charset, ruby-reading, mono-ruby, original-ruby and indent choices from user settings,
 * picking the charset setting by input language; the combo-box lists are built lazily from enums.
 * StartCommand checks the path, copies the ruby options into static fields on RubyExtensions and
 * saves the current choices back to settings. It then runs ImportTextFileCommand with the path,
 * charset, target section NaviID and separator strings. SetSeparateCommand opens the separator
 * dialog and keeps a clone of its result only when the user confirms.
 */
using System;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using System.IO;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Content.Single.Authoring.Html;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Commands;
using System.Windows;
using Infragistics.Windows.Ribbon;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	public class ImportFileViewModel : DialogViewModelBase
	{
		/// <summary>
		/// 文字セット
		/// </summary>
		protected int charSet;

		/// <summary>
		/// ファイルパス
		/// </summary>
		protected string filePath;


		/// <summary>
		/// 取得した文字セット
		/// </summary>
		protected ObservableCollection<ComboBoxItem> comboboxItemCharSetCollection;
		

		/// <summary>
		/// 取得したインデント設定
		/// </summary>
		protected Velvevio.Renlevan.Authoring.Commons.Types.IndentSettingTypes selectedIndentSetting;

		/// <summary>
		/// テキスト内ルビ読み取り
		/// </summary>
		protected Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.ImportRubyTextTypeEnum selectedRubyTextType = Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.ImportRubyTextTypeEnum.None;

		/// <summary>
		/// 取得したルビ読み取り設定
		/// </summary>
		protected ObservableCollection<ComboBoxItem> comboItemRubyTextTypeCollection;

		/// <summary>
		/// 取得したインデント設定
		/// </summary>
		protected ObservableCollection<ComboBoxItem> comboItemIndentSettingCollection;

		/// <summary>
		/// 句読点位置での分割設定情報
		/// </summary>
		protected PhraseSeparateViewModel separateViewModel;



		/// <summary>
		/// 漢字・記号ルビ他すべての単文節ルビ化
		/// </summary>
		protected bool isMonoRuby;

		/// <summary>
		/// テキストファイルにある既存ルビ読み「すべて」
		/// </summary>
		protected bool isOiginalRuby;

		/// <summary>
		/// ダイアログ操作可否
		/// </summary>
		protected bool isDialogEnable = true;

		/// <summary>
		/// インポートコマンドバインド
		/// </summary>
		protected BaseCommand startCommand;
		

		/// <summary>
		/// 句読点位置での分割設定呼出コマンドバインド
		/// </summary>
		protected BaseCommand setSeparateCommand;


		/// <summary>
		/// [RFIVP003-1316]振り仮名確認コマンドバインド
		/// </summary>
		protected BaseCommand setMarkupCommand;

		#region プロパティ

		public BaseCommand StartCommand
		{
			// Created on first access and reused; CanStart decides whether the bound button is
			// enabled.
			get { return startCommand ?? (startCommand = new BaseCommand(this.OnStart, this.CanStart)); }
		}
		public BaseCommand SetSeparateCommand
		{
			get
			{
				// CanSeparate returns IsTextFile, so the separator button is enabled only while
				// the path is empty or ends in .txt.
				return setSeparateCommand ?? (setSeparateCommand = new BaseCommand(this.OnSetSeparate, this.CanSeparate));
			}
		}

		/// <summary>
		/// 文字セット
		/// </summary>
		public int CharSet
		{
			get
			{
				return charSet;
			}
			set
			{
				charSet = value;
				OnPropertyChanged("CharSet");
			}
		}

		/// <summary>
		/// ファイルパス
		/// </summary>
		public string FilePath
		{
			get
			{
				return filePath;
			}
			set
			{
				filePath = value;
				OnPropertyChanged("FilePath");
				// IsTextFile is derived from the path, so it is raised here too, which lets
				// CanSeparate and its bindings re-evaluate.
				OnPropertyChanged("IsTextFile");
			}
		}

		/// <summary>
		/// コンボーボックスの文字セットリスト設定用コレクション
		/// </summary>
		public ObservableCollection<ComboBoxItem> ComboBoxItemCharSet
		{
			get
			{
				// コレクションを生成する
				if (comboboxItemCharSetCollection == null)
				{
					comboboxItemCharSetCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(CharSetTypes), false);

					// 日本語UIじゃない場合はリストから(自動選択)を外す
					if(Settings.Default.InputLanguage != 0)
					{
						// Drops the first enum-generated entry, the auto-select item, for every
						// non-Japanese input language, which relies on that item coming first.
						comboboxItemCharSetCollection.RemoveAt(0);
					}
				}

				// UIバインド用のコレクションを返す
				return comboboxItemCharSetCollection;

			}
		}

		public bool IsTextFile
		{
			get
			{
				// A null or empty path counts as a text file, so the separator settings are usable
				// before a file is chosen; "a.TXT" gives true, "a.csv" gives false.
				if(string.IsNullOrEmpty(FilePath) || System.IO.Path.GetExtension(filePath).Equals(".txt", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public bool IsDialogEnable
		{
			get { return isDialogEnable; }
			set
			{
				isDialogEnable = value;
				OnPropertyChanged("IsDialogEnable");
			}
		}

		public int RubyTextType
		{
			get
			{
				return (int)selectedRubyTextType;

			}
			set
			{
				// Equal values are ignored. An undefined int leaves the selection unchanged but
				// still raises both notifications; for example, 99 keeps the current value, and a
				// bound combo box reads it back.
				if((int)selectedRubyTextType != value)
				{
					if(Enum.IsDefined(typeof(RubyExtensions.ImportRubyTextTypeEnum), value))
					{
						selectedRubyTextType = (RubyExtensions.ImportRubyTextTypeEnum)value;
					}

					OnPropertyChanged("RubyTextType");
					OnPropertyChanged("IsRubyAdoption");
				}
				
			}
		}
		/// <summary>
		/// Writes the field directly, without the range check or notifications of RubyTextType.
		/// </summary>
		public RubyExtensions.ImportRubyTextTypeEnum SelectedRubyTextType
		{
			get
			{
				return selectedRubyTextType;
			}
			set
			{
				selectedRubyTextType = value;
			}
		}

		public ObservableCollection<ComboBoxItem> ComboItemRubyTextType
		{
			get
			{
				// コレクションを生成する
				if(comboItemRubyTextTypeCollection == null)
				{
					comboItemRubyTextTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(RubyExtensions.ImportRubyTextTypeEnum), false);
				}

				// UIバインド用のコレクションを返す
				return comboItemRubyTextTypeCollection;
			}
		}
		public int IndentSetting
		{
			get
			{
				return (int)selectedIndentSetting;
			}
			set
			{
				// Same rule as RubyTextType: equal values are skipped, and undefined ints keep the
				// old selection but still notify.
				if((int)selectedIndentSetting != value)
				{
					if(Enum.IsDefined(typeof(IndentSettingTypes), value))
					{	
						selectedIndentSetting = (IndentSettingTypes)value;
					}

					OnPropertyChanged("IndentSetting");
				}
			}
		}
		public ObservableCollection<ComboBoxItem> ComboItemIndentSetting
		{
			get
			{
				// コレクションを生成する
				if(comboItemIndentSettingCollection == null)
				{
					comboItemIndentSettingCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(IndentSettingTypes), true);
				}

				// UIバインド用のコレクションを返す
				return comboItemIndentSettingCollection;
			}
		}
		public bool IsRubyAdoption
		{
			get
			{
				// 当該プロパティ使わず、ルビ読み取り＝しない（RT要素作らない）の場合は
				// 単文節化や、元ルビを残す　は無関係
				if (selectedRubyTextType == RubyExtensions.ImportRubyTextTypeEnum.None)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}
		/// <summary>
		/// ルビ読み取り時、漢字・記号ルビ他　 すべての単文節ルビ化を行うかどうか
		/// </summary>
		public bool IsMonoRuby
		{
			get
			{
				return isMonoRuby;
			}
			set
			{
				isMonoRuby = value;
				this.OnPropertyChanged("IsMonoRuby");
			}
		}

		/// <summary>
		/// ルビ読み取り時、テキスト元ルビ　とるならすべて　を行うかどうか
		/// </summary>
		public bool IsOriginalRuby
		{
			get
			{
				return isOiginalRuby;
			}
			set
			{
				isOiginalRuby = value;
				this.OnPropertyChanged("IsOriginalRuby");
			}
		}

		/// <summary>
		/// 句読点位置での区切り情報
		/// </summary>
		protected PhraseSeparateViewModel SeparateViewModel
		{
			// Created on demand, so OnStart can read SeparateStrings even when the separator
			// dialog was never opened.
			get { return this.separateViewModel ?? (this.separateViewModel = new PhraseSeparateViewModel()); }
			set
			{
				this.separateViewModel = value;
			}
		}


		#endregion

		/// <summary>
		/// Defaults go through the property setters, so the range checks in RubyTextType and
		/// IndentSetting apply to stored settings.
		/// </summary>
		public ImportFileViewModel()
		{
			// 初期設定ロード
			LoadDefaultSetting();
		}

		/// <summary>
		/// インポート開始ボタン押下時処理
		/// </summary>
		/// <param name="parameter">引数</param>
		/// <returns>有効・無効／（true:有効 / false:無効）</returns>
		protected virtual bool CanStart(Object parameter)
		{
			// Only checks that the path is non-empty; the root, extension, existence and size
			// checks run in OnStart.
			if(this.FilePath == null || this.FilePath.Length < 1) return false;

			return true;
		}


        /// <summary>
        /// インポート開始ボタン押下時処理
        /// </summary>
        protected virtual void OnStart()
        {
            // Guards against re-entry: IsDialogEnable stays false while an import runs, and only
            // the finally block sets it back.
            if (!IsDialogEnable)
            {
                return;
            }

            try
            {
                IsDialogEnable = false;

                string fileName = this.FilePath;

                SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
                SectionViewModel.ViewModelItem selectedViewModelItem = null;

                // Target section: the first row selected in the list control, otherwise
                // SelectedItem. With neither, the NaviID passed on is empty.
                if (WindowStateManager.SectionViewModel.SelectedItem != null)
                {
                    // 追加テキストのセクション要素
                    if (sectionViewModel.ListViewControl.SelectedItems.Count > 0)
                    {
                        selectedViewModelItem = (SectionViewModel.ViewModelItem)sectionViewModel.ListViewControl.SelectedItems[0];
                    }
                    else
                    {
                        selectedViewModelItem = WindowStateManager.SectionViewModel.SelectedItem;
                    }
                }


                int selectedIndex = sectionViewModel.ListViewControl.SelectedIndex;

                // Element order is what ImportTextFileCommand receives: path, charset, NaviID,
                // then separator strings.
                object[] param = { this.FilePath, this.CharSet, selectedViewModelItem != null ? selectedViewModelItem.Model.NaviID : string.Empty, this.SeparateViewModel.SeparateStrings };
                // Checks run in order: rooted path, .txt extension, existing file, size above
                // zero. For example, "docs\a.txt" only warns, and a zero-byte file fails the size
                // check. Each failure returns with the dialog still open.
                if (!Path.IsPathRooted(this.FilePath))
                {
                    MessageManager.Warning(Resources.MessageWarningImportFileRelative);
                    return;
                }

                string ext = Path.GetExtension(this.FilePath);
                if (string.IsNullOrEmpty(ext) || !ext.Equals(".txt", StringComparison.OrdinalIgnoreCase))
                {
                    MessageManager.Error(Resources.MessageErrorImportFileType);
                    return;
                }
                if (!File.Exists(this.FilePath))
                {
                    MessageManager.Error(Resources.MessageErrorImportText);
                    return;
                }
                if (CommonFunctions.GetFileSize(this.FilePath) <= 0)
                {
                    MessageManager.Error(Resources.MessageErrorImportFileEmpty);
                    return;
                }

                // RubyExtensions holds these as static state for the import. The finally resets
                // RubyTextType to None after every attempt. IsOriginalRuby, IsMonoRuby and
                // GetMonoRuby stay as set here.
                RubyExtensions.RubyTextType = this.SelectedRubyTextType;
                RubyExtensions.IsOriginalRuby = this.IsOriginalRuby;
                RubyExtensions.IsMonoRuby = this.IsMonoRuby;

                RubyExtensions.GetMonoRuby = StyleCommands.GetMonoRubySet;

                // Choices are written to Settings.Default before the import runs, so they are kept
                // even if the import then fails.
                SetDefaultSetting();

                ApplicationCommands.ImportTextFileCommand.Execute(param);


                // Makes the section window visible in case the import started while it was hidden.
                WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;


                MessageManager.Information(Resources.MessageInformationImportComplete);
            }
            catch (CommandExecuteException error)
            {
                Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.RubyTextType = Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.ImportRubyTextTypeEnum.None;

                // NoError shows nothing, but the return still skips DialogResult = true, so the
                // dialog stays open.
                if (error.ErrorType == ExecuteErrorType.NoError)
                {
                    // メッセージなし
                }
                else if (error.ErrorType == ExecuteErrorType.DBAccess)
                {
                    // A DetailInfo of "ImportTextFile" is treated as an import failure. Any other
                    // database error shows the project-database message and closes the dialog with
                    // false.
                    if (error.DetailInfo.Equals("ImportTextFile"))
                    {
                        MessageManager.Error(Resources.MessageErrorImportFile);
                    }
                    else
                    {
                        MessageManager.Error(Resources.MessageErrorProjectOpenDB);
                        this.DialogResult = false;                  // 文章ウィンドウはクローズ
                    }
                }
                else if (error.ErrorType == ExecuteErrorType.LimitError)
                {
                    MessageManager.Error(Resources.MessageErrorImportFileLimit);
                }
                else
                {
                    MessageManager.Error(Resources.MessageErrorImportFile);
                }

                return;
            }
            catch (Exception exc)
            {
                // Unexpected exceptions are logged and reported with the generic import message;
                // the dialog stays open.
                Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.RubyTextType = Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.ImportRubyTextTypeEnum.None;
                CommonFunctions.WriteLog(exc);
                MessageManager.Error(Resources.MessageErrorImportFile);
                return;
            }
            finally
            {
                Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.RubyTextType = Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.ImportRubyTextTypeEnum.None;
                // Runs on every path. Only a run that finishes the try with no early return
                // reaches the DialogResult = true below.
                IsDialogEnable = true;
            }

            // ウィンドウクローズ
            this.DialogResult = true;
        }


		protected virtual bool CanSeparate(Object parameter)
		{
			return IsTextFile;
		}

		protected virtual void OnSetSeparate()
		{
			// A fresh instance is edited, so cancelling leaves the current separator settings
			// untouched.
			var separateViewModel = new PhraseSeparateViewModel();

			CallWindowCommands.CallSeparateSettingCommand.Execute(separateViewModel);

			// A null or false result keeps the previous settings; only true replaces them, with a
			// clone.
			if(separateViewModel.DialogResult.HasValue)
			{
				if(separateViewModel.DialogResult.Value == true)
				{
					this.SeparateViewModel = (PhraseSeparateViewModel)separateViewModel.Clone();
				}
			}
		}



		/************************
		* メソッド名  ：LoadDefaultSetting
		* 処理概要    ：インポートの初期設定をロード
		* 作成日      ：2015/02/23
		************************/
		private void LoadDefaultSetting()
		{
			// 文字コード
			if(Properties.Settings.Default.InputLanguage == 0)		// 日本語 
			{
				// Input languages 0, 1 and 2 each read their own charset setting; any other value
				// leaves CharSet at the field's default of 0.
				CharSet = Settings.Default.UserTextImportCharset;
			}
			else if(Properties.Settings.Default.InputLanguage == 1)// 英語
			{
				CharSet = Settings.Default.UserTextImportCharset_En;
			}
			else if(Properties.Settings.Default.InputLanguage == 2)// アラビア語
			{
				CharSet = Settings.Default.UserTextImportCharset_Ar;
			}

			// ルビ読み取り
			RubyTextType = Settings.Default.UserTextImportRuby;

			// 漢字・記法ルビ他すべて単文節ルビ化
			IsMonoRuby = Settings.Default.UserTextImportMonoRuby;

			// 元ルビをとる
			IsOriginalRuby = Settings.Default.UserTextImportOriginalRuby;

			// インデント設定
			if(Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsConvertIndent)
			{
				// このタイミングでCnnvertBySettingに指定セットするなら
				// isConvertIndent変数だけ外から持ってくればよい

				this.IndentSetting = 0;
			}
			else
			{
				// IsConvertIndent true maps to IndentSetting 0 and false to 1; SetDefaultSetting
				// writes the reverse mapping.
				this.IndentSetting = 1;
			}
		}

		/************************
		* メソッド名  ：SetDefaultSetting
		* 処理概要    ：現在設定をデフォルトへ保存
		* 作成日      ：2015/02/25
		************************/
		private void SetDefaultSetting()
		{
			// 文字コード
			if(Settings.Default.InputLanguage == 0)		// 日本語 
			{
				// Mirrors LoadDefaultSetting: the charset is saved to the current language's
				// setting, and other languages save no charset.
				Settings.Default.UserTextImportCharset = CharSet;
			}
			else if(Settings.Default.InputLanguage == 1)// 英語
			{
				Settings.Default.UserTextImportCharset_En = CharSet;
			}
			else if(Settings.Default.InputLanguage == 2)// アラビア語
			{
				Settings.Default.UserTextImportCharset_Ar = CharSet;
			}

			// ボタンに応じて保存する（デフォルトで漢字ルビ他とかどうか↑と同じ）
			Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserTextImportRuby = RubyTextType;


			// 漢字・記法ルビ他すべて単文節ルビ化
			Settings.Default.UserTextImportMonoRuby = IsMonoRuby;

			// 元ルビをとる
			Settings.Default.UserTextImportOriginalRuby = IsOriginalRuby;


			// インデント設定
			if(this.IndentSetting == 0)
			{
				// このタイミングでCnnvertBySettingに指定セットするなら
				// isConvertIndent変数だけ外から持ってくればよい
				Settings.Default.IsConvertIndent = true;
			}
			else
			{
				// Only IndentSetting 0 stores true; every other value stores false.
				Settings.Default.IsConvertIndent = false;
			}
		}
	}
}
