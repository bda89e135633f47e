/*
 * Keeps the rows of the phrase list sub-window and links the selected row to the other windows.
 * Rows are ViewModelItem objects, each wrapping a BaseElement model. When the selection changes,
 * the section, skippable, waveform and sentence editor windows are updated. The constructor
 * registers the instance in WindowStateManager, and ViewModelItem reads the list control's
 * selection back through that registry. Assigning ListViewControl attaches the keyboard handlers:
 * Ctrl+Alt+Up/Down arms a move, and releasing Alt lets MoveItem turn the focused row into a MoveUp
 * or MoveDown command. ViewModelItem setters persist changed values through
 * PhraseCommands.SaveElementCommand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using Velvevio.Utility;
using Velvevio.Utility.Content.Element;
using Velvevio.Renlevan.Authoring.Commons;

using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Commands;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    public class PhraseViewModel : SubWindowViewModelBase
    {
        /// <summary>
        /// Holds the ListView handed over through the ListViewControl setter. Several members read
        /// this field directly rather than the lazily creating property, so they rely on the setter
        /// having run first.
        /// </summary>
        protected ListView listViewControl;

        // 選択色
        protected SolidColorBrush keyFocusColor;

        ///<summary>一覧項目配列</summary>
        protected ObservableCollection<ViewModelItem> phraseCollection = new ObservableCollection<ViewModelItem>();

        /// <summary>
        /// Backing store for NewItems. AddNewItem fills it from the result of AddRangePlus, and it
        /// is reset to an empty collection whenever the phrase list becomes empty.
        /// </summary>
        protected ObservableCollection<ViewModelItem> newItems;

        /// <summary>
        /// Registers this instance as the shared phrase view model, replacing any earlier
        /// registration. The handler below is attached to the collection created with the field, so
        /// a collection assigned later through Items does not carry it.
        /// </summary>
        public PhraseViewModel()
        {
            WindowStateManager.PhraseViewModel = this;

            // アイテムが変更された
            phraseCollection.CollectionChanged += (s, e) =>
            {
                // Items returns the same collection the handler is attached to, as long as Items
                // has not been reassigned, so emptying the list also publishes an empty NewItems.
                if (Items.Count == 0)
                {
                    NewItems = new ObservableCollection<ViewModelItem>();
                }
            };
        }

        // プレーン選択コントロールの選択項目を取得
        public string SelectedPhraseID
        {
            // Returns the SyncID of the selected row. It returns an empty string when nothing is
            // selected or when the selected row has no model, such as the blank row added by
            // AddNewItem.
            get
            {
                string currentSelectedItem = string.Empty;

                if (this.SelectedItem != null && this.SelectedItem.Model != null)
                {
                    currentSelectedItem = this.SelectedItem.Model.SyncID;
                }

                return currentSelectedItem;
            }
        }

		/// <summary>
		/// タイトル
		/// </summary>
		public override string WindowTitle
		{
			get { return Properties.Resources.SubWindowPhraseTitle; }
		}

        /// <summary>
        /// 一覧項目配列
        /// </summary>
        public ObservableCollection<ViewModelItem> Items
        {
            get { return phraseCollection; }
            set
            {
                phraseCollection = value;
                OnPropertyChanged("Items");
            }
        }
        /// <summary>
        /// 一覧項目配列
        /// アイテムが追加、変更されたときのみこの変数を利用し、イベントを発生する
        /// </summary>
        public ObservableCollection<ViewModelItem> NewItems
        {
            // Creates an empty collection on first read, so a binding never receives null, and
            // keeps it for later reads.
            get { return newItems = newItems ?? new ObservableCollection<ViewModelItem>(); }
            protected set
            {
                newItems = value;
                OnPropertyChanged("NewItems");
            }
        }

        /// <summary>
        /// フレーズセクション一覧項目有効無効状態
        /// </summary>
        protected bool isListViewEnabled = true;

        /// <summary>
        /// フレーズセクション一覧項目有効無効状態
        /// </summary>
        public bool IsListViewEnabled
        {
            get { return isListViewEnabled; }
            set
            {
                isListViewEnabled = value;
                OnPropertyChanged("IsListViewEnabled");
            }
        }

        /// <summary>
        /// フレーズ選択時のfix時発声仕様有効無効
        /// </summary>
        protected bool isPlayEnabled = true;

        /// <summary>
        /// フレーズ選択時のfix時発声仕様有効無効
        /// </summary>
        public bool IsPlayEnabled
        {
            // Write-only switch read by the SelectedItem setter. When it is false, a selection
            // change does not run PhrasePlayByPhraseSelectChangedCommand. It starts as true.
            set
            {
                isPlayEnabled = value;
            }
        }

        /// <summary>
        /// フレーズ選択時のfix時発声仕様有効フラグ
        /// </summary>
        public bool IsSelectItem
        {
            // Read by ListViewControl_SelectionChanged: only while this is true does a selection
            // change scroll and highlight the row in the sentence editor browser.
            get { return this.isSelectItem; }
            set { this.isSelectItem = value; }
        }
        /// <summary>
        /// プレーン選択時のfix時インデックス番号
        /// </summary>
        public int SelectItemIndex
        {
            // Passed as the second argument of SetSingleHighlight in
            // ListViewControl_SelectionChanged. It starts at -1.
            get { return this.selectItemIndex; }
            set { this.selectItemIndex = value; }
        }

        /// <summary>
        /// バックアップフラグ
        /// </summary>
        protected bool isReadOnly = false;

        /// <summary>
        /// バックアップフラグ
        /// </summary>
        public bool ReadOnly
        {
            // Whenever a project view model is registered, the getter overwrites the stored flag
            // with the project's IsBackup. A value assigned through the setter therefore survives
            // only while no project is registered.
            get
            {
                ProjectViewModel project = WindowStateManager.ProjectViewModel;
                if (project != null)
                {
                    // バックアップフラグの判断
                    this.isReadOnly = project.IsBackup;
                }

                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                OnPropertyChanged("ReadOnly");
            }
        }

        /// <summary>
        /// 選択項目
        /// </summary>
        protected ViewModelItem selectedItem;

        /// <summary>
        /// 選択項目
        /// </summary>
        public ViewModelItem SelectedItem
        {
            get { return this.selectedItem; }

            set
            {
                // The setter stores the value and runs the text-edit select command. It then
                // brings the matching section or skippable entry forward, raises the change and
                // scrolls the list. Finally it redraws the waveform range and cursor and may play
                // the audio. The finally block returns focus to the phrase window on every exit,
                // including each early return below.
                try
                {
                    // 二重に処理されないように..
                    if (SelectedItem == value)
                    {
                        return;
                    }
                    this.selectedItem = value;
                    // A row without a model, such as the blank row from AddNewItem, cannot be
                    // selected. The selection falls back to null and the waveform range is
                    // cleared, and SelectedItem is not raised.
                    if (selectedItem != null && selectedItem.Model == null)
                    {
                        selectedItem = null; 
                        WindowStateManager.MainWindow.waveform.ClearRangeSet();
                        return;
                    }
                    //フレーズが0個だった際おかしなデータが返されるので回避
                    if (WindowStateManager.PhraseViewModel.Items.Count != 0)
                    {
                        // This runs before the project check below, so the text-edit side is
                        // updated even when no project item is selected.
                        TextEditCommands.SelectPhraseCommand.Execute();
                    }
                    // When no project item is selected, the method stops here. The new value is
                    // already stored, but SelectedItem is not raised and the waveform and playback
                    // steps are skipped.
                    if (WindowStateManager.ProjectViewModel.SelectedItem == null)
                    {
                        return;
                    }
                    if (selectedItem != null)
                    {
                        SectionViewModel section = WindowStateManager.SectionViewModel;
                        // A section row selects the section with the same NaviID. Text and audio
                        // rows only bring the section window forward. A skippable row passes its
                        // SyncID to FindItemByNaviID of the skippable window.
                        if (selectedItem.Type == PhraseTypes.Section)
                        {
                            section.SelectedItem = section.FindItemByNaviID(selectedItem.Model.NaviID);
                            section.SetForegroundWindow();
                        }
                        else if (selectedItem.Type == PhraseTypes.Text || selectedItem.Type == PhraseTypes.Audio)
                        {
                            section.SetForegroundWindow();
                        }
                        else if (selectedItem.Type == PhraseTypes.Skippable)
                        {
                            //スキッパブル項目の候補リストで選択項目を設定する。
                            PageSkippableViewModel ss = WindowStateManager.PageSkippableViewModel;
                            ss.SelectedItem = ss.FindItemByNaviID(selectedItem.Model.SyncID);
                        }
                    }

                    OnPropertyChanged("SelectedItem");

                    //テキスト同期一覧でテキストを見失わないようにスクロールしつつフォーカスを移動させる。
                    if (selectedItem != null)
                    {
                        ListViewControl.ScrollIntoView(selectedItem);
                    }

                    WaveformDisplayViewModel waveformDisplay = WindowStateManager.WaveformDisplayViewModel;

                    //プレーズを表す四角形と、テキスト同期カーソルを移動
                    waveformDisplay.ClearRangeSetData();
                    // The range data is cleared before the cursor moves to the phrase top. When a
                    // row is selected, a new range rectangle is drawn for its SyncID; with a null
                    // selection the waveform is left cleared.
                    waveformDisplay.SetCursorPointPhraseTop();

                    //フレーズが最低でも1つは必要なのでチェック
                    if (selectedItem != null)
                    {
                        //phrase_idを表示
                        waveformDisplay.ShowingPhraseIdTextSyncCursor(selectedItem.Model.SyncID);

                        //選択フレーズを表す四角形を作成
                        WindowStateManager.MainWindow.waveform.SelectRangeSetData(selectedItem.Model.SyncID);
                    }

                    //自動再生設定がONの場合、音声を再生
                    if (isPlayEnabled)
                    {
                        PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                    }

                }
                finally
                {
                    SetForegroundWindow(WindowStateManager.MainWindow.phraseWindow);
                }
            }
        }

        /// <summary>
        /// Returns the row before the selection, for example Items[2] when the selection is at
        /// index 3. With no selection, or a selection no longer in Items, it returns the first row.
        /// At index 0 it returns null. First() throws InvalidOperationException when Items is
        /// empty.
        /// </summary>
        public ViewModelItem GetBackPhrase()
        {
            ViewModelItem selected = this.SelectedItem;
            if (selected == null)
                return this.Items.First();
            int i = this.Items.IndexOf(selected);
            if (i < 0)
                return this.Items.First();
            --i;
            if (i < 0)
                return null;
            return this.Items[i];
        }

        /// <summary>
        /// Returns the row after the selection, falling back to the first row in the same cases as
        /// GetBackPhrase. For example, with 5 rows and the selection at index 4, i becomes 5, which
        /// is not below Count, so the result is null.
        /// </summary>
        public ViewModelItem GetNextPhrase()
        {
            ViewModelItem selected = this.SelectedItem;
            if (selected == null)
                return this.Items.First();
            int i = this.Items.IndexOf(selected);
            if (i < 0)
                return this.Items.First();
            ++i;
            if (i >= this.Items.Count)
                return null;
            return this.Items[i];
        }

        /// <summary>
        /// フレーズIDを放出する
        /// </summary>
        /// <returns></returns>
        public string GetPhraseIDInViewModelItem(ViewModelItem item)
        {
            // Only a null item yields an empty string. A row whose model is not a TextElement
            // yields null, because TextID returns null for it.
            if (item == null)
            {
                return string.Empty;
            }
            return item.TextID;
        }

        /// <summary>
        /// 項目をIDから指定する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public void SelectByPhraseID(string id)
        {
            // Compares each row's SyncID and selects the first match through the SelectedItem
            // setter, so all of its cross-window steps run. When nothing matches, the selection is
            // left as it was.
            foreach (ViewModelItem item in Items)
            {
                if (item.Model.SyncID.Equals(id))
                {
                    this.SelectedItem = item;
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// 録音済をチェックし、未録音フレーズカウントを返す
        /// </summary>
        /// <param name="chkEndId">録音済以後のフレーズカウント</param>
        /// <returns></returns>
        public int GetNonAudioPhraseNum(int chkEndId)
        {
            // Counts rows whose Voice equals the empty string among the first chkEndId rows in
            // list order. For example, with chkEndId 3 and voices "a", "", "", "" the loop stops
            // after three rows and returns 2. A chkEndId of 0 or less returns 0. A null Voice is
            // not counted here, unlike GetAudioPhraseList, which uses IsNullOrEmpty.
            int nonAudioPhrase = 0;
            int phraseCount = 0;
            foreach (ViewModelItem item in Items)
            {
                //録音済のフレーズに辿りついたら終了
                if (phraseCount >= chkEndId)
                {
                    break;
                }
                if (((TextElement)item.Model).Voice == String.Empty)
                {
                    nonAudioPhrase++;
                }
                phraseCount++;
            }
            return nonAudioPhrase;
        }

        /// <summary>
        /// 音声情報から総発話時間を返す
        /// </summary>
        /// <returns></returns>
        public long GetSumPhraseListVoiceLength()
        {
            // Adds up the stored VoiceLength of every row, in the units the model keeps; the row's
            // VoiceLength property divides this value by 1000 for display. Each row's model is
            // cast to TextElement.
            long totalVoiceLength = 0;

            foreach (ViewModelItem item in Items)
            {
                totalVoiceLength += ((TextElement)item.Model).VoiceLength;
            }

            return totalVoiceLength;
        }

        /// <summary>
        /// DAISY再生音声のリストアップ
        /// </summary>
        /// <returns></returns>
        public List<TextElement> GetAudioPhraseList()
        {
            // TSの再生設定にするものを選出
            List<TextElement> audioList = new List<TextElement>();
            // Reads the Items of the registered instance rather than this one; the two are the
            // same when this object is the registered view model. Elements are collected in list
            // order.
            foreach (PhraseViewModel.ViewModelItem item in WindowStateManager.PhraseViewModel.Items)
            {
                TextElement textElement = (TextElement)item.Model;
                if (textElement != null)
                {
                    // 音声が設定してあるもののみリストアップ
                    if (!(string.IsNullOrEmpty(textElement.Voice)))
                    {
                        audioList.Add(textElement);
                    }
                }
            }

            return audioList;
        }

        /// <summary>
        /// リストに空アイテムをフォーカス
        /// </summary>
        public void SetFocusDummyPhrase()
        {
            // Selects the last entry, where AddNewItem appends the blank row. On an empty list the
            // index becomes -1, which clears the selection.
            ListViewControl.SelectedIndex = ListViewControl.Items.Count - 1;
        }

        /// <summary>
        /// リストにアイテムをフォーカス
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public void SetFocusItem(int index)
        {
        }


        /// <summary>
        /// 入力でアイテムを一つ戻る
        /// </summary>
        public void ResetFocusItem()
        {
            //アイテムの取得
            ViewModelItem beforeItem = (ViewModelItem)listViewControl.SelectedItems[0];

            // Viewで表示されている一番初めの到達順ID:101を0として検索する
            ListViewControl.SelectedIndex = beforeItem.No - 1;
        }

        /// <summary>
        /// 追加行の追加
        /// </summary>
        public void AddNewItem()
        {
            // Appends a blank ViewModelItem (No 0, no model) through AddRangePlus and publishes
            // whatever it returns as NewItems.
            NewItems = phraseCollection.AddRangePlus(new ViewModelItem());
        }

        /// <summary>
        /// The getter creates a detached ListView if none has been assigned, so calls made before
        /// the view hands over its control act on that placeholder. Each assignment adds new
        /// KeyDown, PreviewKeyDown and KeyUp lambdas without removing earlier ones.
        /// SelectionChanged, by contrast, is removed before it is added.
        /// </summary>
        public ListView ListViewControl
        {
            get { return this.listViewControl = this.listViewControl ?? new ListView(); }
            set
            {
                this.listViewControl = value;
                listViewControl.KeyDown += (s, e) =>
                {
                    // Ctrl+Alt pressed without repeat records the current index as the move source
                    // and leaves move mode off until an arrow key arms it. It also sets the
                    // highlight brush and switches to Single selection, which the KeyUp handler
                    // checks before moving.
                    if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt &&
                        (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                        e.IsRepeat == false)
                    {
                        //現在地のインデックスを取得
                        StartIndex = listViewControl.SelectedIndex;

                        // Viewで表示されている一番初めのIDを取得
                        SetFocusItem(StartIndex);
                        IsMoveMode = false;

                        KeyFocusColor = SystemColors.HighlightBrush;
                        listViewControl.SelectionMode = SelectionMode.Single;
                    }
                };

                listViewControl.PreviewKeyDown += (s, e) =>
                {
                    // Because && binds tighter than ||, this reads as (Up and Alt and Ctrl) or
                    // (Down and Alt and Ctrl). The arrow key is not marked handled, so the
                    // ListView still moves keyboard focus. Removing before adding keeps a single
                    // GotKeyboardFocus subscription however often the arrows are pressed.
                    if ((e.Key == Key.Up &&
                        (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) &&
                        (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ||
                        (e.Key == Key.Down &&
                        (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) &&
                        (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        IsMoveMode = true;
                        listViewControl.GotKeyboardFocus -= ListViewControl_GotKeyboardFocus;
                        listViewControl.GotKeyboardFocus += ListViewControl_GotKeyboardFocus;
                    }
					// Ctrl+C is not marked handled, so the key still reaches the ListView after
					// the copy command runs.
					if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						//選択フレーズをコピー
						PhraseCommands.CopyPhraseSoundCommand.ExecuteWithCan(null);
					}

					// The return below leaves the whole handler, but the checks after it concern
					// other keys, so Ctrl+Alt+V only skips the paste.
					if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						// 移動と勘違いするため、Altが押された場合は、発動しない
						if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
						{
							return;
						}

						//選択フレーズに貼り付け
						PhraseCommands.PastePhraseSoundCommand.ExecuteWithCan(null);
					}

					// Ctrl+Left and Ctrl+Right move to the previous or next mark. Marking the
					// event handled stops the ListView from also treating the arrow as navigation.
					if (e.Key == Key.Left && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						PhraseCommands.MarkMoveCommand.ExecuteWithCan("previous");
						e.Handled = true;
					}
					if (e.Key == Key.Right && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						PhraseCommands.MarkMoveCommand.ExecuteWithCan("next");
						e.Handled = true;
					}


				};

                listViewControl.KeyUp += (s, e) =>
                {
                    // Releasing either Alt key ends a move only in Single selection mode, which
                    // the Ctrl+Alt KeyDown handler set. MoveItem does nothing unless an arrow key
                    // armed move mode. Afterwards the focus handler is detached, the brush is
                    // cleared and Extended selection is restored.
                    if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
                    {
                        if (e.IsUp && listViewControl.SelectionMode == SelectionMode.Single)
                        {
                            listViewControl.GotKeyboardFocus -= ListViewControl_GotKeyboardFocus;
                            MoveItem();

                            IsMoveMode = false;
                            KeyFocusColor = null;
                            int index = Items.IndexOf(selectedItem);
                            this.SetFocusItem(index);
                            listViewControl.SelectionMode = SelectionMode.Extended;
                        }
                    }

					// Ctrl+Delete runs the unbind command on key release, not on key press.
					if (e.Key == Key.Delete && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						//音声を破棄
						PhraseCommands.UnbindPhraseSoundCommand.ExecuteWithCan(null);
					}
				};

                // Removing before adding attaches the selection handler only once, even when the
                // same control is assigned again.
                listViewControl.SelectionChanged -= ListViewControl_SelectionChanged;
                listViewControl.SelectionChanged += ListViewControl_SelectionChanged;
            }
        }

        /// <summary>
        /// 選択色
        /// </summary>
        public SolidColorBrush KeyFocusColor
        {
            // Holds the system highlight brush while a Ctrl+Alt move is under way and null after
            // Alt is released.
            get { return keyFocusColor; }
            set
            {
                keyFocusColor = value;
                OnPropertyChanged("KeyFocusColor");
            }
        }

        /// <summary>
        /// 色
        /// </summary>
        public SolidColorBrush SelectColor
        {
            get { return SystemColors.HighlightBrush; }
        }

        /// <summary>
        /// 複数選択項目
        /// </summary>
        protected ObservableCollection<ViewModelItem> multiSelectedItems = new ObservableCollection<ViewModelItem>();

        /// <summary>
        /// 複数選択項目
        /// </summary>
        public ObservableCollection<ViewModelItem> MultiSelectedItems
        {
            get { return this.multiSelectedItems; }
            set { this.multiSelectedItems = value; }
        }


        /// <summary>
        /// 複数選択インデックス
        /// </summary>
        protected int multiSelectedIndex = -1;

        /// <summary>
        /// 複数選択インデックス
        /// </summary>
        public int MultiSelectedIndex
        {
            // -1 means no multi-selection is recorded. ListViewControl_SelectionChanged resets it
            // to -1 as soon as the recorded set no longer matches the list's selection.
            get { return this.multiSelectedIndex; }
            set { this.multiSelectedIndex = value; }
        }

        /// <summary>
        /// 移動元インデックス
        /// </summary>
        private int StartIndex { get; set; }

        /// <summary>
        /// 移動先インデックス
        /// </summary>
        private int DestIndex { get; set; }

        /// <summary>
        /// フレーズ選択時のfix時発声仕様有効フラグ
        /// </summary>
        protected bool isSelectItem = true;

        /// <summary>
        /// プレーン選択時のfix時インデックス番号
        /// </summary>
        protected int selectItemIndex = -1;

		/// <summary>
		/// Set by Ctrl+Alt+Up/Down and cleared by the Ctrl+Alt key-down and after each move.
		/// MoveItem returns at once unless it is true.
		/// </summary>
		private bool IsMoveMode { get; set; }

		/// <summary>
		/// SyncIDでグラフに対応したインスタンスを取得するメソッド
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public virtual ViewModelItem FindItemBySyncID(string id)
		{
			// A null id returns null. Otherwise the first row whose model's SyncID equals id,
			// using ordinal string Equals, is returned, or null when none matches.
			if (id == null) return null;
			foreach (ViewModelItem item in Items)
			{
				if (item.Model.SyncID.Equals(id) == true) return item;
			}
			return null;
		}

		/// <summary>
		/// 同期のTextIDでグラフに対応したインスタンスを取得するメソッド
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public virtual ViewModelItem FindItemByTextID(string id)
		{
			// Matches TextID, which only rows with a TextElement model carry. The first match
			// wins.
			if (id == null) return null;
			foreach (ViewModelItem item in Items)
			{
				if (item.TextID.Equals(id) == true) return item;
			}
			return null;
		}

		/// <summary>
		/// Indexでグラフに対応したインスタンスを取得するメソッド
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public virtual ViewModelItem FindItemByIndex(int  index)
		{
			// Matches the arrival number No, not the position in the list. For example, index 0
			// returns the first row with No 0, which can be a blank row from AddNewItem. A
			// negative index returns null.
			if (index < 0) return null;
			foreach (ViewModelItem item in Items)
			{
				if (item.No.Equals(index) == true)
				{
					return item;
				}
			}
			return null;
		}

        // リストにアイテムをフォーカス
        /// <summary>
        /// リストにアイテムをフォーカス
        /// </summary>
        /// <param name="index"></param>
        private void AsyncSetFocusItem(int index)
        {
            // A negative index is ignored. ContainerFromIndex gives null when no container exists
            // for that index, and then nothing is focused.
            if (index < 0) return;
            ListViewItem item = ListViewControl.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            if (item != null)
            {
                item.Focus();
            }
        }

        /// <summary>
        /// リストビューアイテムの取得
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ListViewItem GetListViewItem(int index)
        {
            // Returns null until the generator reports ContainersGenerated, and ContainerFromIndex
            // can still return null for an index that has no container.
            if (ListViewControl.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return ListViewControl.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// フォーカスのある位置へ項目を移動する
        /// </summary>
        private void MoveItem()
        {
            // Finds the focused row other than the source and turns it into a destination. The
            // signed distance then selects MoveDown or MoveUp, passed the source row's SyncID and
            // the absolute distance. When no other row has focus, DestIndex stays equal to
            // StartIndex and CanMoveItem rejects the move.
            if (!IsMoveMode) return;

            // フォーカスのある項目から移動先を求める
            DestIndex = StartIndex;
            for (int i = 0; i < ListViewControl.Items.Count; i++)
            {
                ListViewItem listViewItem = GetListViewItem(i);
                if (listViewItem != null && listViewItem.IsFocused && i != StartIndex)
                {
                    if (i <= StartIndex)
                    {
                        DestIndex = i;
                    }
                    else
                    {
                        // A focused row below the source yields one less, so the distance counts
                        // rows skipped. For example, StartIndex 2 with focus on row 5 gives
                        // DestIndex 4 and a move down by 2, while focus on row 0 gives DestIndex 0
                        // and a move up by 2.
                        DestIndex = i - 1;
                    }
                }
            }

            // Clamps the destination to Count. A clamped value equal to Count is still rejected by
            // CanMoveItem.
            int dest = Math.Min(Items.Count, DestIndex);
            if (!CanMoveItem(StartIndex, dest)) return;

            int distance = dest - StartIndex;
            if (distance > 0)
            {
                PhraseCommands.MoveDownCommand.ExecuteWithCan(new object[] { Items[StartIndex].Model.SyncID, Math.Abs(distance) });
            }
            else if (distance < 0)
            {
                PhraseCommands.MoveUpCommand.ExecuteWithCan(new object[] { Items[StartIndex].Model.SyncID, Math.Abs(distance) });
            }
        }

        /// <summary>
        /// 項目を移動できるか判定する
        /// </summary>
        /// <param name="src">移動元インデックス</param>
        /// <param name="dest">移動先インデックス</param>
        /// <returns></returns>
        private bool CanMoveItem(int src, int dest)
        {
            // Rejects negative or out-of-range indexes and equal source and destination. It also
            // rejects a move when either row's model is not a TextElement or has TextType Head, so
            // Head rows never move and nothing moves onto a Head row.
            if (src < 0 || dest < 0) return false;
            if (src >= Items.Count) return false;
            if (src == dest) return false;
            if (dest >= Items.Count) return false;

            TextElement srcText = Items[src].Model as TextElement;
            if (srcText == null || srcText.TextType == ElementType.Head) return false;

            TextElement destText = Items[dest].Model as TextElement;
            if (destText == null || destText.TextType == ElementType.Head) return false;

            return true;
        }

        /// <summary>
        /// Listにフォーカスが移動した
        /// </summary>
        private void ListViewControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Attached only while a move is armed. It follows keyboard focus to the sentence
            // editor browser, so the target row is shown while Alt is still held.
            SentenceEditViewModel editor = WindowStateManager.SentenceEditViewModel;
            ListViewItem listViewItem = e.OriginalSource as ListViewItem;

            //nullは作動しないように
            if (listViewItem == null) return;

            // Maps the focused container back to its list index and then to the bound row, whose
            // TextID drives the highlight and the scroll.
            int focusedindex = ListViewControl.ItemContainerGenerator.IndexFromContainer(listViewItem);
            ViewModelItem item = (ViewModelItem)ListViewControl.Items.GetItemAt(focusedindex);

            // 直接ブラウザを操作
            editor.BrowserControl.SetSingleHighlight(item.TextID);
            editor.BrowserControl.Scroll(item.TextID);
        }

        public void ListViewControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SentenceEditViewModel editor = WindowStateManager.SentenceEditViewModel;

            //複数選択が可能な場合（Constを付けなければおｋ）、SelectionChangedイベントが3回も発生するため下記処理を行う
            //1回目：いままでに選択していた項目の選択を解除する
            //2回目：解除した結果、選択項目がなくなるため解除したアイテムを選択する
            //3回目：選択するとSelectedItemの中身が増えるが確定はしない
            //4回目：さらにSelectedItemの中身が増える
            //この処理を追加することで最後に増えた項目のみスクロールさせるように対処
            if (multiSelectedIndex > -1)
            {
                // When a multi-selection is recorded, a selection that differs from it clears the
                // record and skips this event. A selection with the same count containing every
                // recorded item falls through to the scrolling below.
                if (multiSelectedItems.Count == listViewControl.SelectedItems.Count)
                {
                    //複数選択した項目と現状の選択項目が同じかチェック
                    foreach (ViewModelItem item in multiSelectedItems)
                    {
                        if (!listViewControl.SelectedItems.Contains(item))
                        {
                            multiSelectedItems.Clear();
                            multiSelectedIndex = -1;
                            return;
                        }
                    }
                }
                else
                {
                    multiSelectedItems.Clear();
                    multiSelectedIndex = -1;
                    return;
                }
            }

            // Uses the last entry of SelectedItems, the one added most recently, so scrolling
            // follows the newest pick.
            if (listViewControl.SelectedItems.Count > 0)
            {
                //最も最後に選択した項目を取得
                ViewModelItem item = (ViewModelItem)listViewControl.SelectedItems[listViewControl.SelectedItems.Count - 1];

                if (IsSelectItem)
                {
                    editor.BrowserControl.Scroll(item.TextID);
                    editor.BrowserControl.SetSingleHighlight(item.TextID, this.SelectItemIndex);
                }
            }
        }

        /// <summary>
        /// 一覧項目
        /// </summary>
        public class ViewModelItem : ViewModelBase
        {
            /// <summary>
            /// Wraps one element with its arrival number No. Most properties below read through
            /// TextElement and return null, false or 0 for other models.
            /// </summary>
            public ViewModelItem(int no, BaseElement model)
            {
                this.No = no;
                this.Model = model;
            }

            /// <summary>
            /// Builds the blank row used by AddNewItem: No is 0 and Model stays null, so Type is
            /// None and SelectedItem rejects it.
            /// </summary>
            public ViewModelItem()
            {
                this.No = 0;
            }

            /// <summary>
            /// フレーズ情報
            /// </summary>
            public BaseElement Model { get; protected set; }

            /// <summary>
            /// 到達順Id
            /// </summary>
            public int No { get; protected set; }

            /// <summary>
            /// 区分
            /// </summary>
            public PhraseTypes Type
            {
                get
                {
                    // A null model gives None, and a non-text model counts as Audio.
                    if (this.Model == null)
                    {
                        return PhraseTypes.None;
                    }
                    else
                    {
                        TextElement text = this.Model as TextElement;
                        if (text != null)
                        {
                            ElementType textType = text.TextType;
                            // The skippable (beep) types count as skippable. Other
                            // text types are cast straight across, so the two enums must keep the
                            // same values for them.
                            if (textType >= ElementType.Skippable && textType <= ElementType.Skippable)
                            {
                                return PhraseTypes.Skippable;
                            }
                            return (PhraseTypes)text.TextType;
                        }
                        else
                        {
                            return PhraseTypes.Audio;
                        }
                    }
                }
            }

            /// <summary>
            /// 図
            /// </summary>
            public bool Mark
            {
                get
                {
                    // Rows without a TextElement model always report false.
                    TextElement text = (this.Model as TextElement);
                    return text != null && text.Mark;
                }
                set
                {
                    TextElement text = (this.Model as TextElement);
                    if (text != null)
                    {
                        // Saves only when the value actually differs.
                        if (value != text.Mark)
                        {
                            text.Mark = value;
                            PhraseCommands.SaveElementCommand.Execute(this);
                        }
                    }
                    //未変更でもステータスバー再描画のためにイベントを発報
                    OnPropertyChanged("Mark");
                }
            }

            // フレーズID
            /// <summary>
            /// フレーズID
            /// </summary>
            public string TextID
            {
                get
                {
                    // Null for any model that is not a TextElement, including a null model.
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        return text.TextID;
                    }
                    return null;
                }
            }

            /// <summary>
            /// コメント
            /// </summary>
            public string Comment
            {
                get
                {
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        return text.Comment;
                    }
                    return null;
                }
                set
                {
                    // Non-text rows ignore the value but still raise the change below.
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        //コメントが更新された場合、DB更新
                        if (!value.Equals(text.Comment))
                        {
                            text.Comment = value;
                            PhraseCommands.SaveElementCommand.Execute(this);
                        }
                    }
                    //未変更でもステータスバー再描画のためにイベントを発報
                    OnPropertyChanged("Comment");
                }
            }

            /// <summary>
            /// HTMLファイル名
            /// </summary>
            public string DocumentURL
            {
                get
                {
                    // A null model gives an empty string, while a non-text model gives null; code
                    // comparing with either value needs to handle both.
                    if (this.Model == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        TextElement text = this.Model as TextElement;
                        if (text != null)
                        {
                            return text.Url;
                        }
                        return null;
                    }
                }
            }

            /// <summary>
            /// 音声アイコン画像
            /// </summary>
            public BitmapImage VoiceImage
            {
                get
                {
                    if (this.Model == null)
                    {
                        return null;
                    }
                    else
                    {
                        // Builds a new BitmapImage on each read from a relative URI. The voice
                        // icon is chosen when Voice is non-empty, and the voiceless icon
                        // otherwise.
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        if (!(string.IsNullOrEmpty((this.Model as TextElement).Voice)))
                        {
                            image.UriSource = new Uri("/Images/Small/voice.png", UriKind.Relative);
                        }
                        else
                        {
                            image.UriSource = new Uri("/Images/Small/voiceless.png", UriKind.Relative);
                        }
                        image.EndInit();
                        return image;
                    }
                }
            }

            /// <summary>
            /// 発話時間
            /// </summary>
            public string VoiceLength
            {
                get
                {
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        // テキスト発話時間
                        if (!(string.IsNullOrEmpty(text.Voice)))
                        {
                            // Divides the stored length by 1000 and formats it with one decimal
                            // using the current culture; for example, 2500 becomes "2.5". Rows
                            // without a voice return null.
                            return (text.VoiceLength / 1000.0f).ToString("F1");
                        }
                    }
                    return null;
                }
            }

            /// <summary>
            /// 音声合成リスト
            /// </summary>
            public List<string> VoiceSynthesisList
            {
                get
                {
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        // The list is rebuilt on each read and stored on the model. Unrestricted
                        // mode puts eight fixed entries first and restricted mode four, and the
                        // SAPI voices follow. The first SAPI voice is therefore at position 8 or
                        // 4, which VoiceSynthesisType relies on.
                        if (!Settings.Default.RestrictedTtsFunction)
                        {
                            // メニューの列挙を追加
                            text.VoiceSynthesisList = new List<string>();
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Default));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Voice1));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Voice2));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Voice3));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Voice4));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Short));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Long));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.None));
                        }
                        else
                        {
                            // 抑制機能時はコンボを操作できず、システム要件上で固定的ではなく、常に最新の候補リストを取得する
                            // メニューの列挙を追加
                            text.VoiceSynthesisList = new List<string>();
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Default));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Short));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.Long));
                            text.VoiceSynthesisList.Add(VoiceNameAttribute.GetVoiceName(VoiceTypes.None));
                        }

                        // SAPI候補リストの追加
                        text.VoiceSynthesisList.AddRange(TtsSingleton.Instance.SapiVoices);

                        return text.VoiceSynthesisList;
                    }
                    return null;
                }
            }

            /// <summary>
            /// 音声合成フラグ
            /// </summary>
            public bool IsVoiceSynthesis
            {
                get
                {
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        // True when the element has no recorded Voice, which is the case where
                        // synthesis settings apply.
                        return string.IsNullOrEmpty(text.Voice);
                    }
                    return false;
                }
            }

            /// <summary>
            /// 音声合成種類
            /// </summary>
            public short VoiceSynthesisType
            {
                get
                {
                    TextElement text = this.Model as TextElement;
                    if (text != null && this.IsVoiceSynthesis)
                    {
                        // Maps the stored TtsType and SapiVoice back to a position in
                        // VoiceSynthesisList. Positions at or above VoiceTypes.Sapi are SAPI
                        // voices, found by looking up the stored SapiVoice name. If that name is
                        // no longer in the list, the position falls back to 0.
                        if (!Settings.Default.RestrictedTtsFunction)
                        {
                            if (VoiceTypes.Sapi <= (VoiceTypes)text.TtsType)
                            {
                                int index = this.VoiceSynthesisList.IndexOf(text.SapiVoice);
                                if (VoiceTypes.Sapi <= (VoiceTypes)index)
                                {
                                    return (short)index;
                                }
                                return 0;
                            }
                            return text.TtsType;
                        }
                        else
                        {
                            // ＳＡＰＩは読み上げ時に別名を同一設定にする
                            if (VoiceTypes.Sapi <= (VoiceTypes)text.TtsType)
                            {
                                int index = this.VoiceSynthesisList.IndexOf(text.SapiVoice);
                                // In restricted mode the list has four fewer fixed entries, so
                                // SAPI positions begin at Sapi - 4. A stored voice name that is
                                // not found gives index -1 and falls back to 0.
                                if ((VoiceTypes.Sapi - 4) <= (VoiceTypes)index)
                                {
                                    return (short)index;
                                }
                                return 0;
                            }
                            else
                            {
                                // Non-SAPI types above Sapi - 4 map back to a list position by
                                // subtracting the 4 that the setter adds. Types at or below Sapi -
                                // 4 map to 0.
                                if ((VoiceTypes)text.TtsType <= (VoiceTypes.Sapi - 4))
                                {
                                    return 0;
                                }
                                return (short)(text.TtsType - 4);
                            }
                        }
                    }
                    return 0;
                }
                set
                {
                    if (WindowStateManager.PhraseViewModel.listViewControl.SelectedItems.Count >= 0)
                    {
                        // With one selected row, the value is applied to this row only and saved
                        // through SaveElementCommand. With several, every selected row that uses
                        // synthesis is updated and saved through SaveElementsCommand.
                        if (WindowStateManager.PhraseViewModel.listViewControl.SelectedItems.Count == 1)
                        {
                            TextElement text = this.Model as TextElement;
                            if (text != null)
                            {
                                if (!Settings.Default.RestrictedTtsFunction)
                                {
                                    if (VoiceTypes.Sapi <= (VoiceTypes)value)
                                    {
                                        text.TtsType = (short)VoiceTypes.Sapi;
                                        // A SAPI position stores the fixed TtsType Sapi and keeps
                                        // the voice name taken from the list at that position. The
                                        // getter later finds the position again by looking up that
                                        // name.
                                        text.SapiVoice = this.VoiceSynthesisList[(int)((VoiceTypes)value)];
                                    }
                                    else
                                    {
                                        text.TtsType = value;
                                        text.SapiVoice = string.Empty;
                                    }
                                }
                                else
                                {
                                    // ＳＡＰＩの場合
                                    if ((VoiceTypes.Sapi - 4) <= (VoiceTypes)value)
                                    {
                                        text.TtsType = (short)VoiceTypes.Sapi;
                                        text.SapiVoice = this.VoiceSynthesisList[(int)((VoiceTypes)value)];
                                    }
                                    else
                                    {
                                        // 4(TTS内容)+(TTS範囲)
                                        if (value > 0)
                                        {
                                            // In restricted mode a position above 0 is stored as 4
                                            // plus the position, so position 2 becomes TtsType 6.
                                            // Position 0 is stored as is.
                                            text.TtsType = (short)(4 + value);
                                            text.SapiVoice = string.Empty;
                                        }
                                        // ＳＡＰＩでない場合
                                        else
                                        {
                                            text.TtsType = value;
                                            text.SapiVoice = string.Empty;
                                        }
                                    }
                                }

                                PhraseCommands.SaveElementCommand.Execute(this);
                            }
                            OnPropertyChanged("VoiceSynthesisType");
                        }
                        else
                        {
                            int changeCount = 0;
                            foreach (ViewModelItem item in WindowStateManager.PhraseViewModel.listViewControl.SelectedItems)
                            {
                                if (item != null && item.Model != null)
                                {
                                    TextElement text = item.Model as TextElement;
                                    // Rows with recorded audio are skipped. Each updated row
                                    // increments changeCount, and the save below runs once for the
                                    // whole selection.
                                    if (item.IsVoiceSynthesis)
                                    {
                                        if (!Settings.Default.RestrictedTtsFunction)
                                        {
                                            if (VoiceTypes.Sapi <= (VoiceTypes)value)
                                            {
                                                if (text.TtsType != (short)VoiceTypes.Sapi || !this.VoiceSynthesisList[(int)((VoiceTypes)value)].Equals(text.SapiVoice))
                                                {
                                                    text.TtsType = (short)VoiceTypes.Sapi;
                                                    text.SapiVoice = this.VoiceSynthesisList[(int)((VoiceTypes)value)];
                                                    changeCount++;
                                                }
                                            }
                                            else if (text.TtsType != value)
                                            {
                                                text.TtsType = value;
                                                text.SapiVoice = string.Empty;
                                                changeCount++;
                                            }
                                        }
                                        else
                                        {
                                            // ＳＡＰＩの場合
                                            if ((VoiceTypes.Sapi - 4) <= (VoiceTypes)value)
                                            {
                                                if (text.TtsType != (short)VoiceTypes.Sapi || !this.VoiceSynthesisList[(int)((VoiceTypes)value)].Equals(text.SapiVoice))
                                                {
                                                    text.TtsType = (short)VoiceTypes.Sapi;
                                                    text.SapiVoice = this.VoiceSynthesisList[(int)((VoiceTypes)value)];
                                                    changeCount++;
                                                }
                                            }
                                            else
                                            {
                                                // 4(TTS内容)+(TTS範囲)
                                                if (value > 0)
                                                {
                                                    // This branch counts a change without comparing with
                                                    // the current TtsType, so in restricted mode a
                                                    // positive non-SAPI value always leads to a save.
                                                    text.TtsType = (short)(4 + value);
                                                    text.SapiVoice = string.Empty;
                                                    changeCount++;
                                                }
                                                // ＳＡＰＩでない場合
                                                else if (text.TtsType != value)
                                                {
                                                    text.TtsType = value;
                                                    text.SapiVoice = string.Empty;
                                                    changeCount++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (changeCount > 0)
                            {
                                PhraseCommands.SaveElementsCommand.Execute(WindowStateManager.PhraseViewModel.listViewControl.SelectedItems);
                            }
                            else
                            {
                                // When no row changed, the list's SelectedIndex is set to this
                                // row's No.
                                WindowStateManager.PhraseViewModel.listViewControl.SelectedIndex = this.No;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// HTMLファイル名
            /// </summary>
            public string HtmlFileName
            {
                get
                {
                    TextElement text = this.Model as TextElement;
                    if (text != null)
                    {
                        // Path.GetFileName keeps only the last path segment of Url; a null Url
                        // gives null.
                        return Path.GetFileName(text.Url);
                    }
                    return null;
                }
            }

            /// <summary>
            /// Replaces the model and raises No, Type, Mark, TextID and Comment. Other derived
            /// properties, such as VoiceImage, VoiceLength, VoiceSynthesisType and DocumentURL, are
            /// not raised here.
            /// </summary>
            public virtual void ChangeModel(BaseElement model)
            {
                Model = model;
                OnPropertyChanged("No");
                OnPropertyChanged("Type");
                OnPropertyChanged("Mark");
                OnPropertyChanged("TextID");
                OnPropertyChanged("Comment");
            }

        }
    }
}
