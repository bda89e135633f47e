/*
 * Page list sub window. It fills a list from the player's page elements, numbered from 1, and
 * keeps the selection in step with playback. When the user selects an item, the setter makes the
 * player jump to that page. OnHighlight finds the item whose navigation id matches the playback
 * position and selects it through the field, so playback-driven highlighting does not cause a jump
 * back. The constructor registers the instance with WindowStateManager so the show and hide
 * commands can reach it.
 */
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Player.Commands;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Properties;
using Velvevio.Utility.Content.Element;
using System.Windows.Controls;
using System;

namespace Velvevio.Renlevan.Player.ViewModels
{
	public class PageViewModel : SubWindowViewModelBase
	{
		#region クラス
		public class ViewModelItem : ViewModelBase
		{
			public ViewModelItem(int no, BaseElement elem )
			{
				No = no;
				// The element is cast with "as", so only a SkippableElement gives a usable
				// Element. The type name is looked up under "TypeName" plus the element type, for
				// example "TypeNamePage".
				Element = elem as SkippableElement ;
				TypeName = Resources.ResourceManager.GetString( "TypeName" + Element.Type.ToString() );
			}

			public SkippableElement Element
			{
				get;
				protected set;
			}
			public int No
			{
				get;
				protected set;
			}
			public string TypeName
			{
				get;
				protected set;
			}
			public string Value
			{
				get
				{
					return Element.Value;
				}
			}
		}
		#endregion

		#region コンストラクタ
		public PageViewModel()
		{
			RegistWindowManager();
		}
		#endregion

		protected ObservableCollection<ViewModelItem> pageCollection = new ObservableCollection<ViewModelItem>();
		protected string saveNaviID;

		#region プロパティ
		/// <summary>
		/// リストビューコントロールを返します。ビューコードビハインドでセットされます。
		/// </summary>
		public ListView ListViewControl
		{
			get;
			set;
		}

		/// <summary>
		/// ウィンドウのタイトルを取得します。
		/// </summary>
		public override string WindowTitle
		{
			get
			{
				return Resources.SubWindowPageTitle;
			}
		}

		/// <summary>
		/// リストビューで参照するコレクションを取得します。
		/// </summary>
		public ObservableCollection<ViewModelItem> Items
		{
			get
			{
				return pageCollection;
			}
		}

		/// <summary>
		/// リストビューで選択された項目を再生プレイヤーの再生箇所に反映します。
		/// </summary>
		protected ViewModelItem selectedItem;
		public ViewModelItem SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				selectedItem = value;
				// A null selection clears the list's selection without a jump.
				if (selectedItem != null)
				{
					PlayerCommands.JumpPageCommand.Execute(selectedItem.Element);
				}
				OnPropertyChanged("SelectedItem");
			}
		}
		#endregion

		#region アクション
		/// <summary>
		/// コンテンツの解析が完了した際に通知を受けて、リストビューの項目を再構築する。
		/// </summary>
		public virtual void OnLoadData()
		{
			// Items is cleared first, so when GetPages returns null the list stays empty and the
			// selection is cleared.
			Items.Clear();
			BaseElement[] elememts = DaisyPlayerSingleton.Instance.GetPages();
			if (elememts != null)
			{
				for (int i = 0; i < elememts.Length; i++)
				{
					// Numbering starts at 1, so the third element gets No 3.
					Items.Add(new ViewModelItem(i + 1, elememts[i]));
				}
				// This re-applies the navigation id last highlighted, for example one that was not
				// found before the list was filled.
				OnHighlight(saveNaviID);
			}
			else
			{
				OnHighlight(null);
			}
		}

		/// <summary>
		/// 再生箇所の変更に伴って対応するナビポイントをハイライトできるようにメインビューを通知。
		/// </summary>
		public virtual void OnHighlight()
		{
			// With no current element, the selection is cleared.
			if (PlayerCommands.CurrentElement == null)
			{
				OnHighlight(null);
			}
			else
			{
				OnHighlight(PlayerCommands.CurrentElement.NaviID);
			}
		}

		public virtual void OnHighlight(string naviID)
		{
			if (string.IsNullOrEmpty(naviID))
			{
				// An empty id clears the selection through the property, which sends no jump for
				// null. The remembered id is kept.
				SelectedItem = null;
				return;
			}
			// The id is remembered and highlighted again on the next OnLoadData.
			saveNaviID = naviID;
			if (SelectedItem != null)
			{
				// When the current selection already has this id, the method returns without
				// raising a change.
				if (naviID.Equals(SelectedItem.Element.NaviID))
				{	// 現在選択中のNaviIDと再生位置と一致したら何もしない
					return;
				}
			}
			foreach (var item in Items)
			{
				if (item.Element.NaviID.Equals(naviID))
				{
					// This sets the field instead of the property so that no JumpPageCommand runs,
					// and the change is then raised for the view. If no item matches, the
					// selection is left as it was.
					selectedItem = item;
					OnPropertyChanged("SelectedItem");
					return;
				}
			}
		}

		/// <summary>
		/// ShowCommand/HideCommandで使用されるウィンドウマネージャーへの登録処理
		/// </summary>
		protected virtual void RegistWindowManager()
		{
			// This registration is what lets other code, such as the header settings view model,
			// reach this instance through WindowStateManager.PageViewModel.
			WindowStateManager.PageViewModel = this;
		}
		#endregion
	}
}
