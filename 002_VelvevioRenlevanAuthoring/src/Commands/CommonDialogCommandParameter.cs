/*
 * Carries the settings for a common file or folder dialog command as a WPF Freezable: which dialog
 * to show, its title or message, file-type filter and starting directory, plus the view model and
 * the name of its property that should receive the chosen string. Every setting except OverWrite
 * lives in a registered dependency property, so it can be set or bound in XAML, and the CLR
 * accessors only call GetValue and SetValue.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;


namespace Velvevio.Renlevan.Authoring.Commands
{
	/// <summary>共通ダイアログ表示コマンドのパラメータクラス</summary>
	public class CommonDialogCommandParameter : Freezable
	{
		/// <summary>ダイアログ種別</summary>
		public enum DialogTypes
		{
			/// <summary>ファイルを開く</summary>
			File,
			/// <summary>ファイルを保存する</summary>
			SaveFile,
			/// <summary>フォルダを選択する</summary>
			Folder
		}

		// ==========================================================================
		#region コンストラクタ

		/// <summary>コンストラクタ</summary>
		public CommonDialogCommandParameter()
		{
		}

		#endregion

		// ==========================================================================
		#region 依存関係プロパティ

		/// <summary>ダイアログ種別プロパティ</summary>
		public static readonly DependencyProperty DialogTypeProperty =
		  DependencyProperty.Register("DialogType", typeof(DialogTypes), typeof(CommonDialogCommandParameter), new PropertyMetadata(DialogTypes.File));

		/// <summary>ダイアログのタイトルやメッセージプロパティ</summary>
		public static readonly DependencyProperty DialogFileTitleProperty =
		  DependencyProperty.Register("DialogTitleOrMessage", typeof(string), typeof(CommonDialogCommandParameter), new PropertyMetadata(null));

		/// <summary>ダイアログのファイル種別フィルタプロパティ</summary>
		public static readonly DependencyProperty DialogFileFilterProperty =
		  DependencyProperty.Register("DialogFileFilter", typeof(string), typeof(CommonDialogCommandParameter), new PropertyMetadata(null));

		/// <summary>ダイアログの初期ディレクトリ名プロパティ</summary>
		public static readonly DependencyProperty BindInitDirectoryNameProperty =
		  DependencyProperty.Register("BindInitDirectoryName", typeof(string), typeof(CommonDialogCommandParameter), new PropertyMetadata(null));

		/// <summary>ダイアログで取得した文字列のバインド先の ViewModel プロパティ</summary>
		public static readonly DependencyProperty BindViewModelProperty =
		  DependencyProperty.Register("BindViewModel", typeof(ViewModelBase), typeof(CommonDialogCommandParameter), new PropertyMetadata(null));

		/// <summary>ダイアログで取得した文字列のバインド先の ViewModel が持つ依存関係プロパティの名前プロパティ</summary>
		public static readonly DependencyProperty BindViewModelPropertyNameProperty =
		  DependencyProperty.Register("BindViewModelPropertyName", typeof(string), typeof(CommonDialogCommandParameter), new PropertyMetadata(null));

		#endregion

		#region 依存関係プロパティアクセサー

		/// <summary>
		/// When nothing sets it, DialogType is File, the default given in its registered metadata.
		/// </summary>
		public DialogTypes DialogType
		{
			get { return (DialogTypes)GetValue(DialogTypeProperty); }
			set { SetValue(DialogTypeProperty, value); }
		}

		/// <summary>
		/// This accessor is backed by DialogFileTitleProperty, which is registered under the name
		/// DialogTitleOrMessage and defaults to null.
		/// </summary>
		public string DialogTitleOrMessage
		{
			get { return (string)GetValue(DialogFileTitleProperty); }
			set { SetValue(DialogFileTitleProperty, value); }
		}

		public string DialogFileFilter
		{
			get { return (string)GetValue(DialogFileFilterProperty); }
			set { SetValue(DialogFileFilterProperty, value); }
		}

		public string BindInitDirectoryName
		{
			get { return (string)GetValue(BindInitDirectoryNameProperty); }
			set { SetValue(BindInitDirectoryNameProperty, value); }
		}

		public ViewModelBase BindViewModel
		{
			get { return (ViewModelBase)GetValue(BindViewModelProperty); }
			set { SetValue(BindViewModelProperty, value); }
		}

		/// <summary>
		/// The accessor is named BindPropertyName but reads and writes the dependency property
		/// registered as BindViewModelPropertyName, which holds the name of the BindViewModel
		/// property that receives the string from the dialog.
		/// </summary>
		public string BindPropertyName
		{
			get { return (string)GetValue(BindViewModelPropertyNameProperty); }
			set { SetValue(BindViewModelPropertyNameProperty, value); }
		}

		/// <summary>
		/// ファイル名を入力されたファイル上書きを許可する
		/// </summary>
		public bool OverWrite
		{
			// OverWrite is a plain auto-property, not a dependency property, so it starts false,
			// cannot be a binding target, and is not copied when Freezable clones the object.
			get;
			set;
		}

		#endregion

		// ==========================================================================
		#region protected メソッドのオーバーライド

		/// <summary>Freezable クラスのインスタンスを生成する</summary>
		/// <returns>生成したインスタンスの参照を返す</returns>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable calls this to get a blank instance when cloning or making a frozen copy,
			// and the base cloning logic then copies the dependency property values onto it.
			return new CommonDialogCommandParameter();
		}

		#endregion
	}
}
