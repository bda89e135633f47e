/*
 * Wraps a ProjectElement as one row of the project list. The name and workspace properties read
 * and write straight through to the element, and each setter then raises PropertyChanged for
 * bindings. Only the selection flag is held in the view model itself.
 */
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// プロジェクト一覧の1行を表すViewModel
    /// </summary>
    public class ProjectItemViewModel : ViewModelBase
    {
        #region 変数

        protected ProjectElement model;
        protected bool isSelected = false;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 空のプロジェクト要素で初期化する
        /// </summary>
        public ProjectItemViewModel()
            : this(new ProjectElement())
        {
        }

        /// <summary>
        /// プロジェクト要素で初期化する
        /// </summary>
        /// <param name="model">プロジェクト要素</param>
        public ProjectItemViewModel(ProjectElement model)
        {
            // The element passed in is the one that every getter and setter here works on.
            this.model = model;
        }

        #endregion

        #region 公開プロパティ

        /// <summary>
        /// プロジェクト要素
        /// </summary>
        public ProjectElement Model
        {
            get { return this.model; }
        }

        /// <summary>
        /// プロジェクト名。書き込みはプロジェクト要素に反映する
        /// </summary>
        public string ProjectName
        {
            get { return this.model.ProjectName; }
            set
            {
                this.model.ProjectName = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("ProjectName");
            }
        }

        /// <summary>
        /// プロジェクトのフォルダ（ワークスペース）。書き込みはプロジェクト要素のパスに反映し、
        /// パスとして不正な値は例外になる
        /// </summary>
        public string Workspace
        {
            get { return this.model.ProjectPath; }
            set
            {
                // GetFullPath makes a relative value absolute against the current directory, so
                // "book" becomes that directory plus \book. If it throws, neither the element nor
                // the notification changes.
                this.model.ProjectPath = System.IO.Path.GetFullPath(value);
                OnPropertyChanged("Workspace");
            }
        }

        /// <summary>
        /// 一覧で選択されているか
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion
    }
}
