/*
 * Backs the section list window: it holds the section rows, tracks the selected section and, when
 * the selection changes, saves and swaps the text editor's file, sets the writing direction and
 * reloads phrases and the waveform. It registers itself with WindowStateManager so other view
 * models and commands can reach it. It also runs a keyboard move mode on the ListView: holding
 * Ctrl+Alt records a start row, Ctrl+Alt+Up/Down arms the move, and releasing Alt turns the
 * focused row into a MoveUp or MoveDown command. The nested ViewModelItem wraps one
 * SectionElement, clamps or ignores some edits, and saves most of them through
 * SectionCommands.SaveElementCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;
using Vbe = Microsoft.VisualBasic.Devices;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel {

	/// <summary>セクション用ViewModelクラス</summary>
	public class SectionViewModel : SubWindowViewModelBase {

		#region "public method"

		/// <summary>コンストラクタ</summary>
		public SectionViewModel() {
			// Registers this instance globally so other code can reach the section list through
			// WindowStateManager.SectionViewModel.
			WindowStateManager.SectionViewModel = this;
			// A counter of zero makes IsSectionChange true, so SelectedItem changes are processed
			// from the start.
			this.sectionChange = 0;
			// When a change leaves Items empty, NewItems is replaced with a fresh empty
			// collection, which puts the list in the same state as a newly created project.
			this.sectionCollection.CollectionChanged += delegate(object s, NotifyCollectionChangedEventArgs e){
				//新規作成ボタンを使わない処理ではコレクションを作り直さないのでcount==0(新規プロジェクト作成時と同じ状態)になっていたらここで作る
				if(this.Items.Count == 0) {
					this.NewItems = new ObservableCollection<ViewModelItem>();
				}
			};
			this.key							= new Vbe.Keyboard();
		}

		/// <summary>親WindowのsectionWindow</summary>
		public System.Windows.Controls.ListView ListViewControl{
			get{
				return this.listViewControl;
			}
			set{
				// Each assignment stores the control and attaches the four keyboard and focus
				// handlers below, which together drive move mode.
				this.listViewControl		= value;
				//上移動・下移動用処理
				this.listViewControl.KeyDown +=	delegate(object s, KeyEventArgs e) {
					// Ctrl+Alt held, first press only: records the selected row as the move
					// origin, shows the highlight brush, suppresses phrase loading and forces
					// single selection so only one row moves. IsMoveMode is cleared here and only
					// set by PreviewKeyDown on Up or Down.
					if((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && ! (e.IsRepeat)) {
						this.StartIndex				= this.listViewControl.SelectedIndex;
						this.KeyFocusColor			= SystemColors.HighlightBrush;
						this.IsDisableLoadPhrase	= true;
						this.IsMoveMode				= false;
						this.listViewControl.SelectionMode = System.Windows.Controls.SelectionMode.Single;
					}
				};
				this.listViewControl.PreviewKeyDown +=	delegate(object s, KeyEventArgs e) {
					// Ctrl+Alt+Up or Ctrl+Alt+Down arms the move; without this MoveItem returns
					// without doing anything.
					if((e.Key == Key.Up && (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
						e.Key == Key.Down && (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					) {
						this.IsMoveMode      = true;
					}
				};
				this.listViewControl.KeyUp +=			delegate(object s, KeyEventArgs e) {
					// Releasing Alt while still in single selection, which only the Ctrl+Alt
					// KeyDown handler sets, performs the move and then restores extended
					// selection.
					if(e.Key == Key.LeftAlt || e.Key == Key.RightAlt) {
						if(e.IsUp && this.listViewControl.SelectionMode == SelectionMode.Single) {
							this.FinishMoveMode(true);
							int index = this.Items.IndexOf(this.selectedItem);
							this.SetFocusItem(index);
							this.listViewControl.SelectionMode		= System.Windows.Controls.SelectionMode.Extended;
						}
					}
					// Ctrl+Delete, checked on key release, unbinds all phrase sounds through the
					// command's own can-execute check.
					if(e.Key == Key.Delete && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) {
						PhraseCommands.UnbindAllPhraseSoundCommand.ExecuteWithCan(null);
					}
				};
				this.listViewControl.LostFocus +=		delegate(object s, RoutedEventArgs e) {
					// Losing focus while Ctrl and Alt are not both held cancels move mode without
					// moving anything.
					if(((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt || (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)) {
						// Altキー以外を押してキーダウンイベントが起こるとListView外にフォーカスが移動するのでこのメソッドが呼ばれる
						this.FinishMoveMode(false);
					}
				};
			}
		}

		/// <summary>セクションの変更からの呼び出しかどうか</summary>
		public bool IsSectionChange{
			get{
				// sectionChange is a nesting counter, not a flag: setting false decrements and
				// setting true increments. From 0, false gives -1 (false) and true brings it back
				// to 0 (true); two trues from 0 give 2, which then takes three falses to turn off.
				return 0 <= this.sectionChange;
			}
			set{
				if(value) {	++this.sectionChange;
				}else{		--this.sectionChange;
				}
			}
		}

		/// <summary>再生ボタンの活性/非活性</summary>
		public bool IsPlayEnabled {
			set{
				// Write-only; read by the SelectedItem setter to decide whether auto-play starts
				// on a selection change.
				this.isPlayEnabled = value;
			}
		}

		/// <summary>SelectedItemのSectionID</summary>
		public string SelectedSectionID {
			get{
				// Returns an empty string when nothing is selected or the selection has no Model.
				var id = "";
				if(this.SelectedItem != null && this.SelectedItem.Model != null) {
					id = this.SelectedItem.Model.SyncID;
				}
				return id;
			}
		}

		/// <summary>前に選択されているアイテムのSectionID</summary>
		public string SelectedPrevSectionID{
			get{
				var id = "";
				if(this.SelectedItem != null && this.SelectedItem.Model != null) {
					// Finds the lowest selected row index, starting from the last row, and returns
					// the SyncID of the row above it. Example: rows 3 and 5 selected gives index
					// 3, so row 2's ID; when row 0 is selected the result stays empty.
					int index = this.ListViewControl.Items.Count - 1;
					foreach(ViewModelItem item in this.ListViewControl.SelectedItems) {
						if(this.ListViewControl.Items.IndexOf(item) <= this.ListViewControl.Items.Count - 1) {
							index = Math.Min(index, this.ListViewControl.Items.IndexOf(item));
						}
					}
					if(index > 0) {
						ViewModelItem item = this.ListViewControl.Items[index - 1] as ViewModelItem;
						id	= item.Model.SyncID;
					}
				}
				return id;
			}
		}

		/// <summary>後に選択されているアイテムのSectionID</summary>
		public string SelectedNextSectionID{
			get{
				var id = string.Empty;
				if(this.SelectedItem != null && this.SelectedItem.Model != null) {
					//選択されている項目の最後のインデックスを取得
					int index = 0;
					foreach(ViewModelItem item in this.ListViewControl.SelectedItems) {
						if(this.ListViewControl.Items.IndexOf(item) <= this.ListViewControl.Items.Count - 1) {
							index = Math.Max(index, this.ListViewControl.Items.IndexOf(item));
						}
					}
					if(index < this.ListViewControl.Items.Count - 1) {
						ViewModelItem item = this.ListViewControl.Items[index + 1] as ViewModelItem;
						if(item != null && item.Model != null) {
							id = item.Model.SyncID;
						}
					}
				}
				return id;
			}
		}
		
		/// <summary>ウィンドウタイトル</summary>
		public override string WindowTitle{
			get{
				return Authoring.Properties.Resources.SubWindowSectionTitle;
			}
		}

		/// <summary>要素一覧</summary>
		public ObservableCollection<ViewModelItem> Items{
			get {
				return this.sectionCollection;
			}
		}

		/// <summary>新規作成用要素一覧</summary>
		public ObservableCollection<ViewModelItem> NewItems{
			get {
				// Created lazily so bindings never see null before AddNewItem or the Items-emptied
				// handler assigns it.
				return this.newItems ?? (this.newItems = new ObservableCollection<ViewModelItem>());
			}
			protected set {
				this.newItems = value;
				OnPropertyChanged("NewItems");
			}
		}

		/// <summary>ViewControlに対する操作の許可</summary>
		public bool IsListViewEnabled {
			get {
				return this.isListViewEnabled;
			}
			set {
				this.isListViewEnabled		= value;
				OnPropertyChanged("IsListViewEnabled");
			}
		}

		/// <summary>フレーズ再生処理を抑止するかどうか</summary>
		public bool IsDisableLoadPhrase { get; set; }

		/// <summary>編集モード</summary>
		public bool ReadOnly {
			get {
				// When a project view model exists, its IsBackup value overwrites the stored flag
				// on every read, so a value set through the setter only lasts while no project
				// view model is registered.
				var viewModel = WindowStateManager.ProjectViewModel;
				if(viewModel != null) {
					this.isReadOnly		= viewModel.IsBackup;
				}
				return this.isReadOnly;
			}
			set {
				this.isReadOnly		= value;
				OnPropertyChanged("ReadOnly");
			}
		}

		/// <summary>選択中の要素</summary>
		public ViewModelItem SelectedItem {
			get{
				return this.selectedItem;
			}
			set{
				// The finally block returns focus to the section window on every path, including
				// the early return when the same item is set again.
				try {
					//セクションのイベントからの呼び出しなら
					if(this.IsSectionChange) {
						//selectedItemが変わっていないならリターンとする
						if(this.selectedItem == value) {
							// Skips all reloading when the same item is set again. When
							// IsSectionChange is false the whole body is skipped and only the
							// focus call in finally runs.
							return;
						}
						if(this.selectedItem != null) {
							// Turns off level editing on the row being left; it is turned back on
							// for the new row at the end.
							this.selectedItem.SectionLevelEnabled		= false;
						}
						this.selectedItem	= value;
						//存在しないセクションの場合はnullにしておく
						if(this.selectedItem != null && this.selectedItem.Model == null) {
							// Rows without a Model, such as those made by the parameterless
							// ViewModelItem constructor, are stored as null.
							this.selectedItem	= null;
						}
						
						//sentenceEditのvisibilityを切り替える
						if(this.selectedItem != null) {
							//切り替え前に保存しておかないとダミー(本文が存在しない)セクションを選択すると本文が表示されてしまう
							//選択していたセクションの内容が保存されていなかったら保存しておく
							var modelSource	= WindowStateManager.SentenceEditViewModel.BrowserControl.Source;		//切り替え前のファイル
							var selectSource= new Uri(this.selectedItem.Model.TextPath);					//切り替え後のファイル
							// If the editor shows a different file than the new section's text,
							// the current text is saved and the editor source is cleared before
							// switching, so the old content is not shown under the new section.
							if(modelSource != null && ! modelSource.LocalPath.Equals(selectSource.LocalPath)) {
								TextEditCommands.SaveCommand.Execute(string.Empty);
								WindowStateManager.SentenceEditViewModel.BrowserControl.Source = null;
							}
							
							//縦書き横書き切替
							if(Settings.Default.InputLanguage == 0) {
								WindowStateManager.MainHeaderHomeViewModel.IsVerticalMode = this.selectedItem.VerticalWrite;
							} else {
								WindowStateManager.MainHeaderHomeViewModel.IsRightToLeftMode = this.selectedItem.VerticalWrite;
							}
							if(this.selectedItem.VerticalWrite) {
								if(Settings.Default.InputLanguage == 0) {
									WindowStateManager.SentenceEditViewModel.BrowserControl.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Vertical;
								} else {
									WindowStateManager.SentenceEditViewModel.BrowserControl.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Horizontal_rtl;
								}
							}else{
								WindowStateManager.SentenceEditViewModel.BrowserControl.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Horizontal_ltr;
							}
						}
						
						//フレーズ再生処理を呼出しを許可していたら
						if( ! this.IsDisableLoadPhrase) {
							//.envファイルを読込み
							WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(true);
							PhraseCommands.LoadItemsCommand.Execute(null);
							WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(false);
							//フレーズ再生で開始ポイント以降の部分を表示する処理の為にPlaySoundModelのViewTheWaveFormを実行し、chartの表示内容を設定しておくべき
							PlaySoundCommands.ViewTheWaveformCommand.Execute();
							//すでに見えてる範囲ならスクロールさせない
							if(this.selectedItem != null) {
								// Scrolls the waveform selection to the new section's SyncID.
								WindowStateManager.MainWindow.waveform.SelectRangeSetData(this.selectedItem.Model.SyncID);
							}

							//自動再生オフで全再生ボタンを押したときに最後まで再生されるように選択が変わったときには全再生ボタンを有効化する
							if(PlaySoundSingleton.Instance.IsAutoPlay && this.isPlayEnabled) {
								// Only starts phrase playback for the new selection when auto-play
								// is on and play has not been disabled through IsPlayEnabled.
								PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
							}
						}

						//プロパティを書き換える
						OnPropertyChanged("SelectedItem");
						
						// Notification above is raised even when the selection became null;
						// scrolling and level enabling only apply to a real row.
						if(this.selectedItem != null) {
							//アイテムが見えるようにスクロールさせる
							this.ListViewControl.ScrollIntoView(this.selectedItem);
							
							//PDFビューアモードのときは選択行のレベルは上げない
							if( ! CanCommand.IsPDFViewerMode()) {
								//選択行のレベルを上げる
								this.selectedItem.SectionLevelEnabled = true;
							}
						}
					}
				}finally{
					this.SetForegroundWindow();
				}
			}
		}

		/// <summary>先頭行</summary>
		public ProjectViewModel.SectionHeader HeaderViewModel{
			get{
				// Created lazily so HeaderBackColor can read IsSyncHeader before any header is
				// assigned.
				return this.headerViewModel ?? (this.headerViewModel = new ProjectViewModel.SectionHeader());
			}
			set{
				this.headerViewModel		= value;
				OnPropertyChanged("HeaderViewModel");
				OnPropertyChanged("HeaderBackColor");
				//色変更はHeaderModelをバインドすると通知がされないのでここでイベントの登録をする
				this.headerViewModel.SectionHeaderChanged -= delegate(object s, EventArgs e) { OnPropertyChanged("HeaderBackColor"); };
				// Header changes are raised as HeaderBackColor changes here, because binding to
				// the header model alone does not signal the color change.
				this.headerViewModel.SectionHeaderChanged += delegate(object s, EventArgs e) { OnPropertyChanged("HeaderBackColor"); };
			}
		}

		/// <summary>SectionHeader行の色</summary>
		public System.Windows.Media.SolidColorBrush HeaderBackColor{
			get{
				// The color is recomputed on every read and written into the same brush: light
				// gray for a backup project or a sync header, white otherwise or when no project
				// view model exists. A brush set through the setter gets its color overwritten the
				// same way.
				var viewModel = WindowStateManager.ProjectViewModel;
				if(viewModel != null) {
					if(viewModel.IsBackup) {
						this.headerBackColor.Color	= Colors.LightGray;
					}else if(this.HeaderViewModel.IsSyncHeader) {
						this.headerBackColor.Color	= Colors.LightGray;
					}else{
						this.headerBackColor.Color	= Colors.White;
					}
				}else{
					this.headerBackColor.Color		= Colors.White;
				}
				return this.headerBackColor;
			}
			set{
				this.headerBackColor	= value;
				OnPropertyChanged("HeaderBackColor");
			}
		}

		/// <summary>移動モード時の色</summary>
		public System.Windows.Media.SolidColorBrush KeyFocusColor{
			get{
				return this.keyFocusColor;
			}
			set{
				this.keyFocusColor	= value;
				OnPropertyChanged("KeyFocusColor");
			}
		}

		/// <summary>強調色</summary>
		public System.Windows.Media.SolidColorBrush SelectColor{
			get{
				return SystemColors.HighlightBrush;
			}
		}

		/// <summary>IDから要素検索</summary>
		/// <param name="id">ID</param>
		/// <returns>検索結果</returns>
		public virtual ViewModelItem FindItemByNaviID(string id) {
			// Linear search returning the first row whose Model.NaviID equals id; a null id
			// returns null without searching.
			if(id == null) {
				return null;
			}
			foreach(ViewModelItem item in this.Items) {
				if(item.Model.NaviID.Equals(id)) {
					return item;
				}
			}
			//見つからなかった場合はnullを返す
			return null;
		}

		/// <summary>位置から要素検索</summary>
		/// <param name="index">位置</param>
		/// <returns>検索結果</returns>
		public virtual ViewModelItem FindItemByIndex(int index) {
			// Matches on each row's No value, not on its position in Items; negative values return
			// null.
			if(index < 0) {
				return null;
			}
			foreach(ViewModelItem item in this.Items) {
				if(item.No.Equals(index)) {
					return item;
				}
			}
			//見つからなかった場合はnullを返す
			return null;
		}

		/// <summary>パスから要素検索</summary>
		/// <param name="path">パス</param>
		/// <returns>検索結果</returns>
		public virtual ViewModelItem FindItemByTextPath(string path) {
			// Exact, case-sensitive comparison with each row's Model.TextPath; null or empty paths
			// return null.
			if( ! string.IsNullOrEmpty(path)) {
				foreach(ViewModelItem item in this.Items) {
					if(item.Model.TextPath.Equals(path)) {
						return item;
					}
				}
				//見つからなかった場合はnullを返す
			}
			return null;
		}

		/// <summary>要素選択</summary>
		/// <param name="id">ID</param>
		public void SelectBySectionID(string id) {
			// Selects the first row whose SyncID matches, going through the SelectedItem setter so
			// the text and phrases reload. When nothing matches, select stays 0.
			int select = 0;
			foreach(ViewModelItem item in this.Items) {
				if(item.Model.SyncID.Equals(id)) {
					this.SelectedItem	= item;
					select				= this.Items.IndexOf(this.selectedItem);
					break;
				}
			}
			//選択できて無かったとしても前に選択してたのへフォーカスを戻す
			this.SetFocusItem(select);
		}

		/// <summary>新規作成用ダミーデータ作成処理</summary>
		public void AddNewItem() {
			// Appends a model-less row through AddRangePlus and stores its return value as
			// NewItems, which raises the NewItems notification.
			this.NewItems	= this.sectionCollection.AddRangePlus(new ViewModelItem());
		}

		/// <summary>DummyData選択時の処理</summary>
		public void DummySelect() {
			// Selects the last row in the ListView through the SelectedItem setter so its file is
			// loaded; if that row has no Model the setter stores null.
			ViewModelItem temp = this.ListViewControl.Items[this.ListViewControl.Items.Count - 1] as ViewModelItem;
			//SelecedItem経由でファイルを読み込む
			this.SelectedItem = temp;
		}

		/// <summary>セクション送り処理</summary>
		public ViewModelItem GetNextSection(){
			//選択している要素が無い場合は最初の要素を返す
			ViewModelItem selected = this.SelectedItem;
			if(selected == null) {
				// Returns the first row when nothing is selected or the selection is not in Items,
				// and null after the last row. First() throws InvalidOperationException if Items
				// is empty.
				return this.Items.First();
			}
			
			//選択している要素の位置を探す
			//見つからない場合は最初の要素を返す
			int index = this.Items.IndexOf(selected);
			if(index < 0) {
				return this.Items.First();
			}
			
			//もしセクションが最後の場合はnullを返す
			index ++;
			if(index >= this.Items.Count) {
				return null;
			}
			
			return this.Items[index];
		}

		/// <summary>要素レベル変更禁止設定</summary>
		public void SectionLevelLock(bool isLock) {
			// Setting Filter refreshes the view, and the filter runs for each row, setting
			// SectionLevelEnabled to the opposite of isLock while keeping every row visible. Later
			// refreshes of the view apply the same setting again.
			CollectionViewSource.GetDefaultView(this.ListViewControl.ItemsSource).Filter = delegate(object item) {
				(item as ViewModelItem).SectionLevelEnabled	= ! isLock;
				return true;
			};
		}

		/// <summary>指定したインデックスの項目へのフォーカス設定(処理なし)</summary>
		/// <param name="index">項目のインデックス</param>
		public void SetFocusItem(int index) {
		}

		#endregion

		#region "protected field"
		/// <summary>ListView</summary>
		protected ListView listViewControl;

		/// <summary>要素一覧</summary>
		protected ObservableCollection<ViewModelItem> sectionCollection	= new ObservableCollection<ViewModelItem>();

		/// <summary>キー操作有効状態の色</summary>
		protected SolidColorBrush keyFocusColor;

		/// <summary>ListViewControlに対する操作が可能かどうか</summary>
		protected bool isListViewEnabled = true;

		/// <summary>先頭行の色</summary>
		protected SolidColorBrush headerBackColor = new SolidColorBrush(Colors.White);

		/// <summary>新規作成用要素一覧</summary>
		protected ObservableCollection<ViewModelItem> newItems;

		/// <summary>選択中の要素</summary>
		protected ViewModelItem selectedItem;

		/// <summary>編集モード</summary>
		protected bool isReadOnly;

		/// <summary>ヘッダー情報</summary>
		protected ProjectViewModel.SectionHeader headerViewModel;
		#endregion

		#region "private field"
		/// <summary>セクションを変えているかどうか</summary>
		private int sectionChange;

		/// <summary>再生ボタンの活性/非活性</summary>
		private bool isPlayEnabled = true;

		///<summary>キーボード状態</summary>
		private Vbe.Keyboard key;
		#endregion

		#region "private property"
		/// <summary>移動のトリガー キー が押されたときのListViewControl.SelectedIndex</summary>
		private int StartIndex{
			get;
			set;
		}

		/// <summary>移動のトリガー キー が離されたときのSelectedItemの位置 StartIndex では無い</summary>
		private int DestIndex{
			get;
			set;
		}

		/// <summary>移動モードかどうか</summary>
		private bool IsMoveMode{
			get;
			set;
		}
		#endregion

		#region "private method"
		/// <summary>親ウィンドウにフォーカス移動</summary>
		public void SetForegroundWindow() {
			// Passes the main window's sectionWindow to the inherited overload to bring it to the
			// front.
			SetForegroundWindow(WindowStateManager.MainWindow.sectionWindow);
		}

		/// <summary>選択したアイテムの位置まで要素を上げるか下げる処理</summary>
		/// <param name="isMove">移動するかどうか(Escキーで中止したか)</param>
		protected void FinishMoveMode(bool isMove) {
			if(isMove) {
				// A CommandExecuteException from the move commands is swallowed, so a move that
				// cannot run just ends move mode.
				try{
					//それぞれ一つずつ移動させる（上げる）機能
					this.MoveItem();
				}catch(Commands.CommandExecuteException) {
					//移動ボタンが押せないorMovingExceptionExceptionが起こった場合に起こる

				}
			}
			// State is reset whether or not a move ran: highlight removed, phrase loading allowed
			// again and extended selection restored.
			this.IsMoveMode = false;
			this.KeyFocusColor = null;
			this.IsDisableLoadPhrase = false;
			this.listViewControl.SelectionMode = System.Windows.Controls.SelectionMode.Extended;
		}

		/// <summary>選択したアイテムの位置まで要素を上げるか下げる処理</summary>
		protected void MoveItem() {
			//IsMoveMode　はアイテム移動が成功したかどうかの判定にも使っているので失敗したときにはfalseにしておくフラグ
			if( ! this.IsMoveMode) {
				return;
			}
			
			//アイテムを移動させる
			int i;
			// The target is the focused row that is not the origin. A row above the origin keeps
			// its index; a row below it takes index minus one. Example: StartIndex 2 with focus on
			// row 5 gives DestIndex 4. If no other row has focus, DestIndex keeps its previous
			// value.
			for(i = 0; i < this.ListViewControl.Items.Count; i ++) {
				ListViewItem lvi = this.GetListViewItem(i);
				if(lvi != null && lvi.IsFocused && i != this.StartIndex) {
					if(i <= this.StartIndex) {
						this.DestIndex   = i;
					}else{
						this.DestIndex   = i - 1;
					}
				}
			}
			// Caps the target at Items.Count, then the sign of step picks the command and its size
			// the distance. Example: start 2, dest 4 gives MoveDown(2, 2); start 2, dest 0 gives
			// MoveUp(2, 2).
			int dest	= Math.Min(this.Items.Count, this.DestIndex);
			if(this.CanMoveItem(this.StartIndex, dest)) {
				int step	= dest - this.StartIndex;
				//下へ移動
				if(step > 0) {
					Commands.SectionCommands.MoveDownCommand.ExecuteWithCan(new object[] { this.StartIndex, Math.Abs(step) });
				//上へ移動
				}else if(step < 0) {
					Commands.SectionCommands.MoveUpCommand.ExecuteWithCan(new object[] { this.StartIndex, Math.Abs(step) });
				}
			}
		}

		/// <summary>決められた行数移動できるかどうか</summary>
		/// <param name="src">src</param>
		/// <param name="dest">dest</param>
		/// <returns>移動できるかどうか</returns>
		protected bool CanMoveItem(int src, int dest) {
			//原点・移動先が負数
			if(src < 0 || dest < 0) {
				return false;
			}
			//原点が要素数以上
			if(src >= this.Items.Count) {
				return false;
			}
			//原点と移動先が同じだったら
			if(src == dest) {
				return false;
			}
			//移動先が存在しない番号
			if(dest > this.Items.Count) {
				return false;
			}
			return true;
		}

		/// <summary>指定したインデックスの項目にフォーカスを当てる</summary>
		/// <param name="index">項目のインデックス</param>
		protected void AsyncSetFocusItem(int index) {
			// Negative indexes and rows whose container has not been generated are ignored, since
			// ContainerFromIndex then returns null.
			if(index < 0) {
				return;
			}

			ListViewItem viewItem = this.ListViewControl.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
			if(viewItem != null) {
				viewItem.Focus();
			}
		}

		/// <summary>
		/// 指定したインデックスのアイテムを取得
		/// </summary>
		/// <param name="index">アイテムのインデックス</param>
		/// <returns>指定したインデックスのアイテム</returns>
		private ListViewItem GetListViewItem(int index) {
			// Returns null until the ListView has generated its row containers, so MoveItem never
			// sees a focused row before then.
			if(this.ListViewControl.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) {
				return null;
			}
			return this.ListViewControl.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
		}
		#endregion

		#region ViewModelItemクラス
		/// <summary>アイテム用ViewModelItemクラス</summary>
		public class ViewModelItem : ViewModelBase {
			/// <summary>コンストラクタ</summary>
			/// <param name="no">番号</param>
			/// <param name="elem">アイテム</param>
			public ViewModelItem(int no, SectionElement elem) {
				// Builds the level combo box only here; rows from the parameterless constructor
				// keep Model null and ComboBoxItems null.
				this.No 	= no;
				this.Model	= elem;
				//初期化
				this.CreateLevelComboBox();
			}

			/// <summary>コンストラクタ</summary>
			public ViewModelItem() {
				this.No = 0;
			}

			/// <summary>Model</summary>
			public SectionElement Model { get; protected set; }
			/// <summary>ID</summary>
			public int No { get; protected set; }
			/// <summary>レベル</summary>
			public int Level {
				get {
					// Rows without a Model report level 0 and ignore edits.
					if(Model == null) {
						return 0;
					}
					return Model.Level;
				}
				set {
					if(Model == null) {
						return;
					}
					// A level of 0 is ignored; other values are stored, raised for re-sorting, and
					// saved right away.
					if(value == 0) {
						//レベルが０は異常として無視しておく
						return;
					}
					Model.Level = value;
					//ソート順序を更新させるためにOnPropertyChanged
					OnPropertyChanged("Level");
					Commands.SectionCommands.SaveElementCommand.Execute(this);
				}
			}
			/// <summary>見出し</summary>
			public string Header {
				get {
					if(Model == null) {
						return null;
					}
					return Model.Value;
				}
				set {
					if(Model == null) {
						return;
					}
					// Unchanged text is skipped. The new value must not be null, since Substring
					// is called on it, and it is cut to at most 255 characters before saving.
					if(Model.Value != null && Model.Value.Equals(value)) {
						return;
					}
					Model.Value = value.Substring(0, Math.Min(value.Length, 255));
					OnPropertyChanged("Header");
					Commands.SectionCommands.SaveElementCommand.Execute(this);
				}
			}
			/// <summary>音声の長さ</summary>
			public string VoiceLength {
				get {
					if(Model == null) {
						return null;
					}
					// The stored value is parsed as milliseconds (times 10000 ticks) and shown as
					// a time of day. Example: "3723000" gives 01:02:03. From 24 hours up the hours
					// wrap, and non-numeric text makes long.Parse throw.
					DateTime time = new DateTime(long.Parse(Model.VoiceLength) * 10000);
					return time.ToString("HH:mm:ss");
				}
				set {
					if(Model == null) {
						return;
					}
					if(Model.VoiceLength != null && Model.VoiceLength.Equals(value)) {
						return;
					}
					// Unlike Header, Comment and Level, this change is not saved through
					// SaveElementCommand.
					Model.VoiceLength = value;
					OnPropertyChanged("VoiceLength");
				}
			}
			/// <summary>コメント</summary>
			public string Comment {
				get {
					if(Model == null) {
						return null;
					}
					return Model.Comment;
				}
				set {
					if(Model == null) {
						return;
					}
					if(Model.Comment != null && Model.Comment.Equals(value)) {
						return;
					}
					Model.Comment = value;
					OnPropertyChanged("Comment");
					Commands.SectionCommands.SaveElementCommand.Execute(this);
				}
			}

			/// <summary>リスト表示位置</summary>
			public int SelectedIndex {
				get {
					return this.selectedIndex;
				}
				set {
					this.selectedIndex = value;
					OnPropertyChanged("SelectedIndex");
				}
			}

			/// <summary>レベル</summary>
			public int SectionLevel {
				get {
					if(Model == null) {
						return 0;
					}
					// Zero-based view of Model.Level for the combo box: Level 1 shows as 0, and
					// choosing 2 stores Level 3.
					return Model.Level - 1;
				}
				set {
					if(Model == null) {
						return;
					}
					if(Model.Comment != null && Model.Comment.Equals(value)) {
						return;
					}
					//Viewのリストのkeydownイベントの処理が必要
					Commands.SectionCommands.LevelChangeCommand.Execute();
					Model.Level = (value + 1);
					OnPropertyChanged("SectionLevel");
					//保存はLevelChangeCommandで処理済み
				}
			}

			/// <summary>level</summary>
			public bool SectionLevelEnabled {
				get {
					return this.sectionLevelEnabled;
				}
				set {
					this.sectionLevelEnabled	= value;
					OnPropertyChanged("SectionLevelEnabled");
				}
			}

			/// <summary>縦書き</summary>
			public bool VerticalWrite {
				get {
					if(Model == null) {
						return false;
					}
					return Model.VerticalWrite;
				}
				set {
					if(Model == null) {
						return;
					}
					if(Model.VerticalWrite.Equals(value)) {
						return;
					}
					// The new value is stored and raised but not saved through SaveElementCommand.
					Model.VerticalWrite = value;
					OnPropertyChanged("VerticalWrite");
				}
			}
			
			/// <summary>レベルコンボボックス</summary>
			public ObservableCollection<Commons.ComboBoxItem> ComboBoxItems {
				get {
					return this.comboBoxItemCollection;
				}
			}

			/// <summary>コンボボックスに表示する要素の作成</summary>
			protected virtual void CreateLevelComboBox() {
				this.comboBoxItemCollection = new ObservableCollection<Commons.ComboBoxItem>();
				//レベルは６以前
				for(int i = 0; i < 6; i ++) {
					this.comboBoxItemCollection.Add(new Commons.ComboBoxItem(i, i.ToString(), (i + 1).ToString()));
				}
			}

			/// <summary>リスト表示位置</summary>
			protected int selectedIndex;
			
			/// <summary>レベル変更可否</summary>
			protected bool sectionLevelEnabled;
			
			/// <summary>コンボボックスの内容</summary>
			protected ObservableCollection<Commons.ComboBoxItem> comboBoxItemCollection;
		}
		#endregion
	}
}
