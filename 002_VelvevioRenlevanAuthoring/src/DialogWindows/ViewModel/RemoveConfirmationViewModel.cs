/*
 * Lists registered projects whose folder no longer exists on disk and lets the user mark some of
 * them for removal. OK then deletes the marked projects by project ID. The constructor fills the
 * list through the refresh command, and each refresh rebuilds it from the project elements. OK is
 * enabled only while at least one item is marked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class RemoveConfirmationViewModel : DialogViewModelBase
    {
        #region ViewModelItemクラス
        /// <summary>
        /// プロジェクトビューモデルの項目に対応したトラック情報クラス
        /// </summary>
        public class ViewModelItem : ViewModelBase
        {
            /// <summary>
            /// Tag carries the ProjectElement the row was made from; OnOK casts it back to read the
            /// project ID.
            /// </summary>
            public ViewModelItem(string name, string path, object tag)
            {
                this.Name = name;
                this.Path = path;
                this.Tag = tag;
            }

            public string Name { get; protected set; }

            public string Path { get; protected set; }

            /// <summary>
            /// Checkbox state; it raises no change notice, and CanOK and OnOK read it directly.
            /// </summary>
            public bool RemoveMark { get; set; }

            public object Tag { get; set; }
        }
        #endregion

        #region Property
        /// <summary>
        /// プロジェクトモデル項目を取得
        /// </summary>
        public ObservableCollection<ViewModelItem> Items
        {
            get { return this.projectCollection; }
        }

        /// <summary>
        /// 選択項目を取得・設定
        /// </summary>
        public ViewModelItem SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                this.selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// 一覧の更新コマンド処理取得
        /// </summary>
        public BaseCommand RefleshListCommand
        {
            get
            {
                if (this.refleshCommand == null)
                {
                    this.refleshCommand = new BaseCommand(new SimpleAction(this.OnRefleshList));
                }
                return this.refleshCommand;
            }
        }

        /// <summary>
        /// OKボタンクリックコマンド処理取得
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), this.CanOK);
                }
                return this.okCommand;
            }
        }
        #endregion

        #region Field
        protected ViewModelItem selectedItem;
        protected ObservableCollection<ViewModelItem> projectCollection = new ObservableCollection<ViewModelItem>();

        protected BaseCommand refleshCommand = null;
        protected BaseCommand okCommand = null;
        #endregion

        #region Constructor
        public RemoveConfirmationViewModel()
        {
            // Fills the list right away so the dialog opens already showing the missing projects.
            this.RefleshListCommand.Execute(null);
        }
        #endregion

        #region Command Action
        /// <summary>
        /// リストの更新クリック処理
        /// </summary>
        protected virtual void OnRefleshList()
        {
            // Cleared before rebuilding so that repeated refreshes do not duplicate rows.
            this.Items.Clear();

            var cmdResult = DaisyAuthoringSingleton.Instance.GetProjectElements();
            foreach (ProjectElement projectElement in cmdResult)
            {
                // Only projects whose folder is missing are offered; projects still on disk never
                // appear here.
                if (!Directory.Exists(projectElement.ProjectPath))
                {
                    this.Items.Add(new ViewModelItem(projectElement.ProjectName, projectElement.ProjectPath, projectElement));
                }
            }
        }

        /// <summary>
        /// OK可否判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanOK(object parameter)
        {
            // Returns true at the first marked item; an empty list gives false.
            foreach (ViewModelItem item in this.Items)
            {
                if (item.RemoveMark)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        protected virtual void OnOK()
        {
            List<string> deleteTargetIDList = new List<string>();
            foreach (ViewModelItem item in this.Items)
            {
                if (item.RemoveMark)
                {
                    deleteTargetIDList.Add(((ProjectElement)item.Tag).ProjectID);
                }
            }

            // The delete command runs only when something is marked, receiving the ID list and
            // true; the dialog closes with a true result either way.
            if (0 < deleteTargetIDList.Count)
            {
                ProjectCommands.DeleteCommand.Execute(new object[] { deleteTargetIDList, true });
            }

            DialogResult = true;
        }
        #endregion
    }
}
