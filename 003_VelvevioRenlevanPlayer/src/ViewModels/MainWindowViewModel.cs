/*
 * Main window view model. It holds the window title and a scale value, and creates one child view
 * model for each sub window on first read. The constructor builds the title once, and
 * RefleshWindowTitle is called again from outside, for example after a book is opened. The title
 * is made of the application name, then " Licenced for " and the organization name if that setting
 * is not blank, then " - " and the book title when the content info and its title are present. For
 * example, organization "X" and book "Y" give "<name> Licenced for X - Y".
 */
using System.Text;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.ViewModels
{
	public class MainWindowViewModel : ViewModelBase
	{
		#region コンストラクタ
		public MainWindowViewModel()
		{
			RefleshWindowTitle();
		}
		#endregion

		#region ビューモデル
		protected string windowTitle;
		protected SectionViewModel sectionViewModel;
		protected PageViewModel pageViewModel;
		protected SkippableViewModel skippableViewModel;
		protected TextViewModel textViewModel;
		protected LevelMeterViewModel levelMeterViewModel;
		protected double scale = 1;
		#endregion

		#region プロパティ
		/// <summary>
		/// バインドしたいメインウィンドウの公開プロパティ
		/// </summary>
		public string Title
		{
			get
			{
				return windowTitle;
			}
			protected set
			{
				windowTitle = value;
				// Title changes only through this setter, which raises the change so the bound
				// window caption updates.
				OnPropertyChanged("Title");
			}
		}

		/// <summary>
		/// 見出し一覧のビューモデルを返します。
		/// </summary>
		public SectionViewModel SectionViewModel
		{
			get
			{
				// Each child is created once, on the first read. For example, PageViewModel
				// registers itself with WindowStateManager in its constructor, so that
				// registration happens when this property is first read.
				if (sectionViewModel == null)
				{
					sectionViewModel = new SectionViewModel();
				}
				return sectionViewModel;
			}
		}

		/// <summary>
		/// ページ一覧のビューモデルを返します。
		/// </summary>
		public PageViewModel PageViewModel
		{
			get
			{
				if (pageViewModel == null)
				{
					pageViewModel = new PageViewModel();
				}
				return pageViewModel;
			}
		}

		/// <summary>
		/// スキップしない要素一覧のビューモデルを返します。
		/// </summary>
		public SkippableViewModel SkippableViewModel
		{
			get
			{
				if (skippableViewModel == null)
				{
					skippableViewModel = new SkippableViewModel();
				}
				return skippableViewModel;
			}
		}

		/// <summary>
		/// テキスト表示のビューモデルを返します。
		/// </summary>
		public TextViewModel TextViewModel
		{
			get
			{
				if (textViewModel == null)
				{
					textViewModel = new TextViewModel();
				}
				return textViewModel;
			}
		}

		/// <summary>
		/// レベルメーターのビューモデルを返します。
		/// </summary>
		public LevelMeterViewModel LevelMeterViewModel
		{
			get
			{
				return levelMeterViewModel ?? (levelMeterViewModel = new LevelMeterViewModel());
			}
		}

		/// <summary>
		/// メインウィンドウの表示倍率を取得/設定します。
		/// </summary>
		public double Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// ウィンドウタイトルを再設定します
		/// </summary>
		public void RefleshWindowTitle()
		{
			var sb = new StringBuilder();
			sb.Append( Resources.ApplicationName );
			// Trim makes an organization name of only spaces count as blank.
			if (Settings.Default.OrganizationName.Trim().Length > 0)
			{
				sb.Append(" Licenced for ");
				sb.Append(Settings.Default.OrganizationName);
			}
			// Before any book is loaded, ContentInfo is null and the title carries no book name.
			if (Models.DaisyPlayerSingleton.Instance.ContentInfo != null)
			{
				string bookName = Models.DaisyPlayerSingleton.Instance.ContentInfo.Title;
				if (bookName != null)
				{
					sb.Append(" - ");
					sb.Append(bookName);
				}
			}
			Title = sb.ToString();
		}
		#endregion
	}
}
