/*
 * Holds the project list and its selection, which is kept as IsSelected flags on the items rather
 * than in a field. Setting SelectedItem first checks that the project's workspace folder exists
 * and copies its sampling rate and channel to the waveform display. It then reloads the section
 * and skippable lists through their commands, refreshes the main window title and hands the
 * project to SectionHeaderModel. SectionHeader exposes the project's sync-heading flag and writes
 * changes back to the stored project element.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using Velvevio.Renlevan.Authoring.Commands;
using static Velvevio.Renlevan.Authoring.Commands.PageSkippableCommands;
using static Velvevio.Renlevan.Authoring.Commands.SectionCommands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;

using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    public class ProjectViewModel : SubWindowViewModelBase
    {
        #region Constructor

        public ProjectViewModel()
        {
            // Registered so that PageSkippableViewModel.ReadOnly can read IsBackup through
            // WindowStateManager.
            WindowStateManager.ProjectViewModel = this;

            this.projectCollection.CollectionChanged += ProjectCollection_CollectionChanged;
        }

        #endregion

        #region UI Controls properties

        public System.Windows.Controls.TreeView TreeViewControl { get; set; }

        #endregion

        #region ViewModel Propety

        #region Command

        protected BaseCommand renameCommand;
        public BaseCommand RenameCommand
        {
            // Created on first read and then reused; it is enabled only while a project is
            // selected.
            get { return this.renameCommand = renameCommand ?? new BaseCommand(OnProjectRename, CanProjectRename); }
        }

        #endregion

        #region Event

        protected virtual bool CanProjectRename(object parameter)
        {
            if (SelectedItem == null)
            {
                return false;
            }

            return true;
        }

        protected virtual void OnProjectRename()
        {
            var vm = new ProjectRenameViewModel();
            vm.Item = SelectedItem;
            CallWindowCommands.CallProjectRenameCommand.Execute(vm);
        }

        #endregion

        #endregion

        public override string WindowTitle
        {
            get { return Resources.SubWindowProjectTitle; }
        }

        protected ObservableCollection<ProjectItemViewModel> projectCollection = new ObservableCollection<ProjectItemViewModel>();
        public ObservableCollection<ProjectItemViewModel> Items
        {
            get { return this.projectCollection; }
        }

        public ProjectItemViewModel SelectedItem
        {
            // Returns the first item flagged IsSelected, or null when no item is flagged.
            get
            {
                foreach (var item in this.Items)
                {
                    if (item.IsSelected)
                    {
                        return item;
                    }
                }
                return null;
            }
            set
            {
                // Sets the flag on the matching item and clears it on all others; a null value
                // clears every item.
                foreach (var item in this.Items)
                {
                    item.IsSelected = (item == value);
                }

                if (SelectedItem != null)
                {
                    // A missing workspace folder closes the project, clears the singleton and
                    // throws, so the loads and notification below do not run.
                    if (Directory.Exists(SelectedItem.Workspace) == false)
                    {
                        ProjectCommands.CloseCommand.Execute();
                        DaisyAuthoringSingleton.Instance.Clear();
                        throw new CommandExecuteException(ExecuteErrorType.ParameterError, "OpenProject");
                    }

                    var wfDisplayVM = WindowStateManager.WaveformDisplayViewModel;
                    wfDisplayVM.SamplingRate = SelectedItem.Model.SamplingRate;
                    wfDisplayVM.Channel = SelectedItem.Model.Channel;
                }
                // These reloads and the title refresh also run when the selection is null.
                SectionCommands.LoadItemsCommand.Execute(null);
                PageSkippableCommands.LoadItemsCommand.Execute(null);

                (WindowStateManager.MainWindow.DataContext as MainWindowVewModel).RefleshWindowTitle();
                SectionHeaderModel.Item = SelectedItem;
                OnPropertyChanged("SelectedItem");
            }
        }

        public bool IsBackup
        {
            get
            {
                // False when nothing is selected or the selection has no model.
                return (SelectedItem != null) && SelectedItem.Model != null && SelectedItem.Model.IsBackup;
            }
        }

        public ProjectItemViewModel OriginalProject { get; set; }

        /// <summary>
        /// Any add, remove or reset of the project list refreshes the main window title.
        /// </summary>
        protected virtual void ProjectCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            (WindowStateManager.MainWindow.DataContext as MainWindowVewModel).RefleshWindowTitle();
        }

        protected SectionHeader sectionHeaderModel;
        public SectionHeader SectionHeaderModel
        {
            // Created on first read, so SelectedItem can assign Item without a null check.
            get { return this.sectionHeaderModel = sectionHeaderModel ?? new SectionHeader(); }
        }

        public class SectionHeader : ViewModelBase
        {
            public event EventHandler SectionHeaderChanged;

            protected ProjectItemViewModel item;
            public ProjectItemViewModel Item
            {
                // Falls back to a new empty ProjectItemViewModel, which is kept and returned from
                // then on.
                get { return this.item = item ?? new ProjectItemViewModel(); }
                set
                {
                    // Replacing the project raises IsSyncHeader and SectionHeaderChanged because
                    // the flag is read from Item.
                    this.item = value;
                    OnPropertyChanged("IsSyncHeader");
                    RiseSectionHeaderChanged();
                }
            }

            public bool IsSyncHeader
            {
                get
                {
                    return Item.Model.IsSyncHeading;
                }

                set
                {
                    // Writes the flag to the item's model and notifies. It then copies the flag
                    // into the project element from DaisyAuthoringSingleton and stores that
                    // element back when one exists.
                    Item.Model.IsSyncHeading = value;
                    OnPropertyChanged("IsSyncHeader");
                    RiseSectionHeaderChanged();

                    var pElement = DaisyAuthoringSingleton.Instance.GetProjectElement();
                    if (pElement != null)
                    {
                        pElement.IsSyncHeading = value;
                        DaisyAuthoringSingleton.Instance.SetProjectElement(pElement);
                    }
                }
            }

            protected void RiseSectionHeaderChanged()
            {
                // Copies the handler to a local first, so a subscriber removed between the check
                // and the call cannot cause a null invocation.
                var eventHandler = SectionHeaderChanged;
                if (eventHandler != null)
                {
                    eventHandler(this, System.EventArgs.Empty);
                }
            }
        }
    }
}
