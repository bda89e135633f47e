/*
 * Lists the book's sections in a sub-window and keeps the list selection in step with playback.
 * OnLoadData rebuilds Items from DaisyPlayerSingleton, numbering entries from 1. OnHighlight
 * selects the entry whose NaviID matches the element being played. Selecting an entry through the
 * SelectedItem property asks the player to jump to that section, so highlighting writes the
 * backing field directly; this moves the selection without starting a jump. The last requested
 * NaviID is kept so a rebuilt list can show it again.
 */
namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using Velvevio.Utility.Content;
    using Velvevio.Utility.Content.Element;
    using Velvevio.Renlevan.Player.Commands;
    using Velvevio.Renlevan.Player.Models;


    #endregion

    public class SectionViewModel : SubWindowViewModelBase {

        /// <summary>
        /// Last NaviID passed to OnHighlight; OnLoadData highlights it again after
        /// rebuilding the items.
        /// </summary>
        protected string saveNaviID;

        public ListView ListViewControl { get; set; }

        /// <summary>
        /// ViewModel を初期化します。
        /// </summary>
        public SectionViewModel() {
            // Registers this instance with WindowStateManager on construction.
            WindowStateManager.SectionViewModel = this;
        }

        protected ObservableCollection<ViewModelItem> sectionCollection = new ObservableCollection<ViewModelItem>();
        /// <summary>
        /// ウィンドウのタイトルを取得します。
        /// </summary>
        public override string WindowTitle {
            get {
                return Properties.Resources.SubWindowSectionTitle;
            }
        }

        /// <summary>
        /// リストビューアイテム
        /// </summary>
        public ObservableCollection<ViewModelItem> Items {
            get {
                return this.sectionCollection;
            }
        }

        protected ViewModelItem selectedItem = null;
        /// <summary>
        /// 現在選択されている ListView 項目を取得・設定します。
        /// </summary>
        public ViewModelItem SelectedItem {
            get {
                return this.selectedItem;
            }
            set {
                this.selectedItem = value;
                if (this.selectedItem != null) {
                    // Any non-null assignment, including one from the UI, runs the jump command
                    // with the section element; null clears the selection without a jump.
                    PlayerCommands.JumpSectionCommand.Execute(this.selectedItem.Element);
                }
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// 節一覧を読み込みます。
        /// </summary>
        public virtual void OnLoadData() {
            // Clearing first means that a null result from GetSections leaves the list empty, and
            // the selection is then cleared as well.
            this.Items.Clear();
            BaseElement[] elements = DaisyPlayerSingleton.Instance.GetSections();
            if (elements != null) {
                for (int i = 0; i < elements.Length; i++) {
                    this.Items.Add(new ViewModelItem(i + 1, elements[i]));
                }

                // Highlights the section last requested again, also one requested before the list held it.
                this.OnHighlight(this.saveNaviID);
            } else {
                this.OnHighlight(null);
            }
        }

        /// <summary>
        /// Reads the element the player currently holds; if there is none, the selection is
        /// cleared.
        /// </summary>
        public virtual void OnHighlight() {
            if (PlayerCommands.CurrentElement == null) {
                this.OnHighlight(null);
            } else {
                this.OnHighlight(PlayerCommands.CurrentElement.NaviID);            
            }
        }

        /// <summary>
        /// 再生中の節が切り替わった時に呼ばれます。
        /// <param name="naviID">現在再生中のテキスト要素のID属性値</param>
        /// </summary>
        public virtual void OnHighlight(string naviID) {
            if (naviID == null) {
                this.SelectedItem = null;
                return;
            }
            // Stored before the lookup, so an ID that has no entry yet is still remembered for the
            // next OnLoadData.
            this.saveNaviID = naviID;

            //以前に選択されていない場合、処理続行
            if (SelectedItem != null && naviID.Equals(SelectedItem.Element.NaviID)) {
                return;
            }

            //検索
            foreach (ViewModelItem item in this.Items) {
                if (item.Element.NaviID.Equals(naviID)) {
                    this.selectedItem = item;
                    OnPropertyChanged("SelectedItem");
                    return;
                }
            }
        }

        /// <summary>
        /// One row of the list. No is the 1-based position given by OnLoadData, and Level and
        /// Caption read through to the section element.
        /// </summary>
        public class ViewModelItem : ViewModelBase {

            public ViewModelItem(int no, BaseElement elem) {
                this.No = no;
                // The as cast gives null for an element that is not a SectionElement.
                this.Element = elem as SectionElement;
            }

            public SectionElement Element { get; protected set; }

            public int No { get; protected set; }

            public int Level {
                get {
                    return Element.Level;
                }
            }
            public string Caption {
                get {
                    return this.Element.Value;
                }
            }
        }
    }
}
