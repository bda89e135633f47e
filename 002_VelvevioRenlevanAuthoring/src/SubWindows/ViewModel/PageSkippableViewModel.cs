/*
 * Backs the skippable-element list window. Items holds one ViewModelItem per element, and numbered
 * items carry a type combo box built in the fixed skippableOrdes order. SetFilterTypes builds the
 * filter labels from an ALL entry plus the label of each type present in Items.
 * SelectedFilterIndex indexes those labels and applies SetFilter to the ListView's default
 * collection view through its dispatcher. Selecting an item moves the section and phrase selection
 * in the other windows to that element. Changing an item's type, auto-page flag or value runs a
 * command at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Velvevio.Renlevan.Authoring.Commands;
using static Velvevio.Renlevan.Authoring.Commands.PageSkippableCommands;
using static Velvevio.Renlevan.Authoring.Commands.SectionCommands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;
using Application = System.Windows.Forms.Application;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    public class PageSkippableViewModel : SubWindowViewModelBase
    {
        #region Constructor

        public PageSkippableViewModel()
        {
            // Publishes this instance so that item view models can reach it through
            // WindowStateManager; ViewModelItem.Type and IsComboType read it from there.
            WindowStateManager.PageSkippableViewModel = this;

            // Whenever a change leaves Items empty, NewItems is replaced with an empty collection
            // and a change notification is raised.
            this.pageSkippableCollection.CollectionChanged += (s, e) =>
            {
                if (this.Items.Count == 0)
                {
                    this.NewItems = new ObservableCollection<ViewModelItem>();
                }
            };
            // Runs while Items is still empty, so the filter list starts with only the ALL entry.
            SetFilterTypes();
        }

        #endregion

        #region UI Controls properties
        /// <summary>
        /// Assigned by the view. The SelectedFilterIndex setter uses its Dispatcher without a null
        /// check, so this must be set before a filter index is assigned.
        /// </summary>
        public System.Windows.Controls.ListView ListViewControl { get; set; }
        #endregion

        #region Properties
        public override string WindowTitle
        {
            get { return Resources.SubWindowSkipTitle; }
        }

        public string SelectedSkippableID
        {
            get
            {
                string id = string.Empty;
                if (SelectedItem != null && SelectedItem.Model != null)
                {
                    id = SelectedItem.Model.NaviID;
                }
                return id;
            }
        }

        public SolidColorBrush SelectColor
        {
            get { return SystemColors.HighlightBrush; }
        }

        #endregion

        #region ViewModel Propety

        protected ObservableCollection<ViewModelItem> pageSkippableCollection = new ObservableCollection<ViewModelItem>();

        public ObservableCollection<ViewModelItem> Items
        {
            get { return this.pageSkippableCollection; }
        }

        protected ObservableCollection<ViewModelItem> newItems;
        public ObservableCollection<ViewModelItem> NewItems
        {
            get { return this.newItems = newItems ?? new ObservableCollection<ViewModelItem>(); }
            protected set
            {
                this.newItems = value;
                OnPropertyChanged("NewItems");
            }
        }

        protected bool isListViewEnabled = true;
        public bool IsListViewEnabled
        {
            get { return this.isListViewEnabled; }
            set
            {
                this.isListViewEnabled = value;
                OnPropertyChanged("IsListViewEnabled");
            }
        }

        protected List<string> filterList = new List<string>();
        /// <summary>
        /// Returns a copy of the labels. After construction, index 0 is the ALL entry, and later
        /// entries follow skippableOrdes order.
        /// </summary>
        public string[] FilterTypes
        {
            get { return filterList.ToArray(); }
        }

        protected int selectedFilterIndex;
        public int SelectedFilterIndex
        {
            get { return this.selectedFilterIndex; }
            // The raw value is stored first and then clamped to the last filter entry; with labels
            // [ALL, Note], an index of 5 becomes 1. With an empty list the clamp yields -1, which
            // SetFilter treats as keeping the current filter. The filter is applied later through
            // BeginInvoke, not inline.
            set
            {
                this.selectedFilterIndex = value;
                if (selectedFilterIndex >= filterList.Count)
                {
                    selectedFilterIndex = filterList.Count - 1;
                }
                ListViewControl.Dispatcher.BeginInvoke(new Action<int>(SetFilter), this.selectedFilterIndex);
                OnPropertyChanged("SelectedFilterIndex");
            }
        }

        public string SelectedFilterString
        {
            // Maps a label back to its index; a label that is not in the list leaves i at 0, which
            // selects ALL.
            set
            {
                var i = 0;
                foreach (var item in filterList)
                {
                    if (item.Equals(value))
                    {
                        i = filterList.IndexOf(item);
                    }
                }
                SelectedFilterIndex = i;
            }
        }

        protected bool isReadOnly;
        public bool ReadOnly
        {
            // Re-read from ProjectViewModel.IsBackup whenever that view model is registered, so a
            // value written through the setter lasts only while none is registered.
            get
            {
                var pvml = WindowStateManager.ProjectViewModel;
                if (pvml != null)
                {
                    isReadOnly = pvml.IsBackup;
                }
                return isReadOnly;
            }
            set
            {
                this.isReadOnly = value;
                OnPropertyChanged("ReadOnly");
            }
        }

        protected ViewModelItem selectedItem;
        public ViewModelItem SelectedItem
        {
            get { return selectedItem; }
            // Reselecting the current item returns early, but the outer finally still runs, so a
            // non-null value still brings the window to the front.
            set
            {
                try
                {
                    if (SelectedItem == value)
                    {
                        return;
                    }

                    selectedItem = value;

                    if (selectedItem != null && selectedItem.Model == null)
                    {
                        selectedItem = null;
                    }

                    if (selectedItem != null)
                    {
                        String naviID = selectedItem.Model.NaviID;

                        // The main window cursor is saved and restored in finally, so the wait
                        // cursor is cleared even if section or phrase selection throws.
                        Cursor cursor = WindowStateManager.MainWindow.Cursor;

                        try
                        {
                            WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                            // The section is switched only when the item belongs to a different
                            // section, and is looked up by the element's SectionID only while a
                            // project is open.
                            if (WindowStateManager.SectionViewModel.SelectedItem != selectedItem.SectionItem)
                            {
                                if (Commands.CanCommand.IsProjectOpened())
                                {
                                    WindowStateManager.SectionViewModel.SelectedItem = WindowStateManager.SectionViewModel.FindItemByNaviID(selectedItem.Model.SectionID);
                                }
                                // Pumps the WinForms message loop in 50 ms steps until the
                                // sentence editor's browser reports its document ready, so the
                                // phrase lookup below runs on the loaded section. The setter
                                // blocks until then.
                                while (!WindowStateManager.SentenceEditViewModel.BrowserControl.IsDocumentReady)
                                {
                                    Application.DoEvents();
                                    System.Threading.Thread.Sleep(50);
                                }
                            }
                            // Phrases are matched by sync ID against the element's NaviID; this
                            // runs even when the section did not change.
                            WindowStateManager.PhraseViewModel.SelectedItem = WindowStateManager.PhraseViewModel.FindItemBySyncID(naviID);
                        }
                        finally
                        {
                            WindowStateManager.MainWindow.Cursor = cursor;
                        }
                    }

                    OnPropertyChanged("SelectedItem");
                    if (selectedItem != null) ListViewControl.ScrollIntoView(selectedItem);
                }
                finally
                {
                    if (value != null) SetForegroundWindow();
                }

            }
        }

        #endregion

        public void SetForegroundWindow()
        {
            if (selectedItem != null)
            {
                this.SetForegroundWindow(WindowStateManager.MainWindow.pageSkippableWindow);
            }
        }

        /// <summary>
        /// Linear search that returns the first item whose NaviID equals id; a null id returns null
        /// before any item is read.
        /// </summary>
        public virtual ViewModelItem FindItemByNaviID(string id)
        {
            if (id == null)
            {
                return null;
            }

            foreach (ViewModelItem item in this.Items)
            {
                if (item.Model.NaviID.Equals(id))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Passes a parameterless item, whose No is 0, to AddRangePlus and publishes its result as
        /// NewItems. Type filters in SetFilter reject items with No 0.
        /// </summary>
        public void AddNewItem()
        {
            this.NewItems = this.pageSkippableCollection.AddRangePlus(new ViewModelItem());
        }

        #region filter

        /// <summary>
        /// Shared by the filter list and every item's combo box. A combo SelectedIndex is a
        /// position in this array.
        /// </summary>
        static SkippableTypes[] skippableOrdes = new SkippableTypes[]
            {
                SkippableTypes.PageNormal,
                SkippableTypes.PageFront,
                SkippableTypes.PageSpecial,
                SkippableTypes.Noteref,
                SkippableTypes.Note,
                SkippableTypes.Prodnote,
                SkippableTypes.Sidebar,
                SkippableTypes.Annotation,
                SkippableTypes.Linenum
            };

        /// <summary>
        /// Rebuilds the labels: ALL first, then each type in skippableOrdes that at least one item
        /// has. With items of types Note and Sidebar only, the labels are ALL, Note, Sidebar, so
        /// filter index 2 means Sidebar. The resource key matches CreateSkippableComboBox, which
        /// lets SetFilter compare display strings.
        /// </summary>
        public void SetFilterTypes()
        {
            this.filterList.Clear();
            this.filterList.Add(Resources.SkippableFilterTypes_ALL);
            skippableOrdes.ToList().ForEach(skippabletype =>
            {
                if (Items.Where(item => (int)skippabletype == item.Type).Any())
                {
                    this.filterList.Add(Resources.ResourceManager.GetString("SkippableTypes_" + FilterStringAttribute.GetFilterString(skippabletype)));
                }
            });
            OnPropertyChanged("FilterTypes");
        }

        public void ComboTypeLock(bool isLock)
        {
            // Replaces any active filter with one that shows every item. Setting Filter refreshes
            // the view, and that refresh sets each item's IsComboType to the opposite of isLock.
            CollectionViewSource.GetDefaultView(this.ListViewControl.ItemsSource).Filter = item =>
            {
                (item as ViewModelItem).IsComboType = !isLock;
                return true;
            };
        }

        /// <summary>
        /// type is an index into filterList. 0 shows all items and re-enables their combos, -1
        /// keeps the current filter, and any other value keeps only items whose selected combo
        /// label equals filterList[type].
        /// </summary>
        protected void SetFilter(int type)
        {
            if (this.ListViewControl == null || this.ListViewControl.ItemsSource == null)
            {
                return;
            }
            var collectionView = CollectionViewSource.GetDefaultView(this.ListViewControl.ItemsSource);
            if (type == 0)
            {
                collectionView.Filter = item =>
                {
                    (item as ViewModelItem).IsComboType = true;
                    return true;
                };
            }
            else if (type == -1)
            {
                return;
            }
            else
            {
                collectionView.Filter = item =>
                {
                    var i = item as ViewModelItem;
                    // Items with No 0 come from the parameterless constructor and have no
                    // ComboBoxItems, so they are rejected before the combo lookup. Items with no
                    // combo selection are rejected as well.
                    if (i == null || i.SelectedIndex == -1 || i.No == 0)
                    {
                        return false;
                    }
                    else
                    {
                        // Type combos are disabled for each item examined while a specific type
                        // filter is active.
                        i.IsComboType = false;
                        return i.ComboBoxItems[i.SelectedIndex].DisplayString.Equals(filterList[type]);
                    }
                };
            }
        }
        #endregion


        public class ViewModelItem : ViewModelBase
        {
            #region Constructors
            /// <summary>
            /// Only this constructor builds ComboBoxItems and enables the type combo.
            /// </summary>
            public ViewModelItem(int no, SkippableElement model, SectionViewModel.ViewModelItem sectionItem)
            {
                this.No = no;
                this.Model = model;
                this.SectionItem = sectionItem;
                isComboType = true;

                CreateSkippableComboBox();
            }

            /// <summary>
            /// Placeholder item: No is 0, ComboBoxItems stays null and isComboType stays false.
            /// </summary>
            public ViewModelItem()
            {
                this.No = 0;
            }
            #endregion

            #region Properties
            protected string windowTitle;

            protected SkippableElement model;
            public SkippableElement Model
            {
                // Never returns null: a missing model is replaced with an empty ElementType.None
                // element, which is kept.
                get { return model = model ?? new SkippableElement(ElementType.None); }
                set
                {
                    this.model = value;
                    OnPropertyChanged("Model");
                }
            }

            public int No { get; protected set; }

            public int Type
            {
                get
                {
                    if (Model == null)
                    {
                        return 0;
                    }
                    return (int)Model.Type;
                }

                // Runs ChangeTypeElementCommand with this item and the new type, then reloads the
                // element from DaisyAuthoringSingleton by its old NaviID. IsAutoPage and Value are
                // also notified because they read Model. The owner's filter labels are rebuilt
                // because the set of present types may have changed.
                set
                {
                    var bkModel = Model;
                    ChangeTypeElementCommand.Execute(new object[] { this, value });
                    if (null != bkModel)
                    {
                        Model = DaisyAuthoringSingleton.Instance.GetSkippableElement(bkModel.NaviID);
                    }

                    OnPropertyChanged("Type");
                    OnPropertyChanged("IsAutoPage");
                    OnPropertyChanged("Value");

                    WindowStateManager.PageSkippableViewModel.SetFilterTypes();
                }
            }

            public bool IsAutoPage
            {
                get
                {
                    var bkModel = Model;
                    if (null != bkModel)
                    {
                        return bkModel.IsAutoPage;
                    }
                    return false;
                }

                set
                {
                    if (Model == null)
                    {
                        return;
                    }

                    // An unchanged value returns before saving, so SaveElementCommand runs only on
                    // a real change.
                    if (Model.IsAutoPage.Equals(value))
                    {
                        return;
                    }

                    Model.IsAutoPage = value;
                    PageSkippableCommands.SaveElementCommand.Execute(this);

                    OnPropertyChanged("IsAutoPage");
                }
            }


            protected bool isComboType;
            public bool IsComboType
            {
                get
                {
                    // Forced to false while the project is a backup, whatever the stored flag
                    // says.
                    if (WindowStateManager.PageSkippableViewModel.ReadOnly)
                    {
                        return false;
                    }
                    return this.isComboType;
                }
                set
                {
                    this.isComboType = value;
                    OnPropertyChanged("IsComboType");
                }
            }

            protected int selectedIndex;
            public int SelectedIndex
            {
                get { return this.selectedIndex; }
                set
                {
                    this.selectedIndex = value;
                    OnPropertyChanged("SelectedIndex");
                }
            }


            public string Value
            {
                get
                {
                    return Model.Value;
                }

                set
                {
                    // An equal value skips the save. While the stored value is null, every
                    // assignment is saved, including null.
                    if (Model.Value != null && Model.Value.Equals(value))
                    {
                        return;
                    }
                    Model.Value = value;
                    PageSkippableCommands.SaveElementCommand.Execute(this);
                    OnPropertyChanged("Value");
                }
            }

            public SectionViewModel.ViewModelItem SectionItem { get; protected set; }

            #endregion

            #region Combo

            protected ObservableCollection<ComboBoxItem> comboBoxItemCollection;
            public ObservableCollection<ComboBoxItem> ComboBoxItems
            {
                get
                {
                    return comboBoxItemCollection;
                }
            }

            /// <summary>
            /// Adds one entry per type in skippableOrdes order, holding the numeric type, its enum
            /// name and a localized label.
            /// </summary>
            protected virtual void CreateSkippableComboBox()
            {
                comboBoxItemCollection = new ObservableCollection<ComboBoxItem>();
                foreach (SkippableTypes item in skippableOrdes)
                {
                    var comboItem = new ComboBoxItem((int)item, item.ToString(), Resources.ResourceManager.GetString("SkippableTypes_" + FilterStringAttribute.GetFilterString(item)));
                    comboBoxItemCollection.Add(comboItem);
                }
            }
            #endregion
        }
    }
}
