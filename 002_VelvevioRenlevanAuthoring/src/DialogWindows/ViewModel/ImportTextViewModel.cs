/*
 * View model for a dialog that imports typed or pasted text into the section list. StartCommand is
 * enabled once InputText is non-empty. OnStart passes the text, the selected section's NaviID or
 * an empty string, and the separator strings to ImportTextCommand. It then selects a section,
 * shows the section window and closes with DialogResult true. SetSeparateCommand hands the
 * dialog's own lazily created PhraseSeparateViewModel to the separator dialog, and OnStart reads
 * that same instance.
 */
using System;
using System.Linq;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Content.Single.Authoring.Html;
using System.Windows.Controls;

using Infragistics.Windows.Ribbon;



namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	public class ImportTextViewModel : DialogViewModelBase
	{
		/// <summary>
		/// 対象文字列
		/// </summary>
		protected string text;


		/// <summary>
		/// 句読点位置での分割情報
		/// </summary>
		protected PhraseSeparateViewModel separateViewModel;




		/// <summary>
		/// インポートコマンドバインド
		/// </summary>
		protected BaseCommand startCommand;


		/// <summary>
		/// 句読点位置での分割設定呼出コマンドバインド
		/// </summary>
		protected BaseCommand setSeparateCommand;

		#region プロパティ

		public BaseCommand StartCommand
		{
			get { return startCommand ?? (startCommand = new BaseCommand(OnStart, CanStart)); }
		}
		public BaseCommand SetSeparateCommand
		{
			get
			{
				// Built without a CanExecute method, so the separator button is not disabled by
				// this command.
				return setSeparateCommand ?? (setSeparateCommand = new BaseCommand(OnSetSeparate));
			}
		}

		/// <summary>
		/// テキスト
		/// </summary>
		public string InputText
		{
			get { return this.text; }
			set
			{
				this.text = value;
				this.OnPropertyChanged("InputText");
			}
		}

		/// <summary>
		/// 句読点位置での区切り情報
		/// </summary>
		protected PhraseSeparateViewModel SeparateViewModel
		{
			// Created once and never replaced, because there is no setter; edits made in the
			// separator dialog persist on it.
			get { return this.separateViewModel ?? (this.separateViewModel = new PhraseSeparateViewModel()); }
		}

		#endregion

		/// <summary>
		/// インポート開始ボタン押下時処理
		/// </summary>
		/// <param name="parameter">引数</param>
		/// <returns>有効・無効／（true:有効 / false:無効）</returns>
		protected virtual bool CanStart(Object parameter)
		{
			if(this.InputText == null || this.InputText.Length < 1) return false;

			return true;
		}

		/// <summary>
		/// インポート開始ボタン押下時処理
		/// </summary>
		protected virtual void OnStart()
		{
			try
			{
				//変数を宣言する
				SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
				SectionViewModel.ViewModelItem selectedViewModelItem = null;


				// 追加テキストのセクション要素
				if(WindowStateManager.SectionViewModel.SelectedItem != null)
				{
					// Whenever SelectedItem is set, this takes the first entry of SelectedItems,
					// with no fallback to SelectedItem itself.
					selectedViewModelItem = (SectionViewModel.ViewModelItem)sectionViewModel.ListViewControl.SelectedItems[0];
				}

				// Order expected by ImportTextCommand: text, NaviID, separator strings.
				object[] param = { this.InputText, selectedViewModelItem != null ? selectedViewModelItem.Model.NaviID : string.Empty, this.SeparateViewModel.SeparateStrings };
				ApplicationCommands.ImportTextCommand.Execute(param);

				SectionViewModel.ViewModelItem nextFocusItem = null;
				// With no target section, the last item in the list gets focus; otherwise the item
				// is looked up again by the original NaviID.
				if(selectedViewModelItem == null)
				{
					// 追加した要素のうち
					nextFocusItem = WindowStateManager.SectionViewModel.Items.Last(); // 最後の要素を取得する 
				}
				else
				{
					nextFocusItem = WindowStateManager.SectionViewModel.FindItemByNaviID(selectedViewModelItem.Model.NaviID);
				}
				WindowStateManager.SectionViewModel.SelectedItem = nextFocusItem;
				//window非表示の状態で実行したとき（編集ダイアログから開いてそのままモード変更した時など）window表示
				WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;

				MessageManager.Information(Resources.MessageInformationImportComplete);
			}
			catch(CommandExecuteException error)
			{
				if(error.ErrorType == ExecuteErrorType.NoError)
				{
					// メッセージなし
				}
				else if(error.ErrorType == ExecuteErrorType.DBAccess)
				{
					if(error.DetailInfo.Equals("Import"))
					{
						MessageManager.Error(Resources.MessageErrorImportText);
					}
					else
					{
						MessageManager.Error(Resources.MessageErrorProjectOpenDB);
						this.DialogResult = false;					// 文章ウィンドウはクローズ
					}
				}
				else 
				{
					// Rethrown out of OnStart; the catch (Exception) clause below does not handle
					// exceptions thrown from a sibling catch block.
					throw;
				}
				return;
			}
			catch(Exception exc)
			{
				CommonFunctions.WriteLog(exc);
				MessageManager.Error(Resources.MessageErrorImportText);
				return;
			}

			// ウィンドウクローズ
			this.DialogResult = true;
		}

		/// <summary>
		/// 句読点位置での分割設定呼出コマンド実行処理
		/// </summary>
		protected virtual void OnSetSeparate()
		{
			// Passes the shared instance, so whatever the separator dialog changes on it is what
			// OnStart later sends.
			CallWindowCommands.CallSeparateSettingCommand.Execute(this.SeparateViewModel);

			if(this.SeparateViewModel.DialogResult.HasValue)
			{
			}
		}
	}
}
