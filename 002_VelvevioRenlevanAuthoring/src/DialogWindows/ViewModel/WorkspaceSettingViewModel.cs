/*
 * Edits where the user's working folder lives, either the default location or a user-defined path.
 * It starts from the saved settings and writes both values back when OK succeeds. IsDefaultChecked
 * and IsDefaultCheckedUser are two views of one field, so the pair of radio buttons always reads
 * as opposites. The path checks run only for the user-defined choice.
 */
using System.IO;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{

    /// <summary>
    /// ユーザーが作業するフォルダを設定するDialog用のViewModelクラス
    /// </summary>
    public class WorkspaceSettingViewModel : DialogViewModelBase
    {

        /// <summary>
        /// [既定の%MyDocuments%配下]が選択されているかどうか
        /// True: [既定の%MyDocuments%配下]が選択されている
        /// false: [ユーザー定義]が選択されている
        /// </summary>
        protected bool isDefaultChecked;

        /// <summary>
        /// ユーザー定義のフォルダパス
        /// </summary>
        protected string workspace;

        /// <summary>
        /// OKボタンでDialogを閉じる。
        /// </summary>
        protected BaseCommand setPathCommand;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WorkspaceSettingViewModel()
        {
            this.IsDefaultChecked = Settings.Default.DefaultWorkSpaceType;
            // The saved user path is loaded even when the default is selected, so switching to
            // user-defined shows it again.
            this.Workspace = Settings.Default.UserWorkSpace;
        }


        /// <summary>
        /// [既定の%MyDocuments%配下]が選択されているかどうか
        /// </summary>
        public bool IsDefaultChecked
        {
            get
            {
                return this.isDefaultChecked;
            }
            set
            {
                this.isDefaultChecked = value;
                this.OnPropertyChanged("IsDefaultChecked");
            }
        }

        /// <summary>
        /// [ユーザー定義]が選択されているかどうか
        /// </summary>
        public bool IsDefaultCheckedUser
        {
            get
            {
                return !this.isDefaultChecked;
            }
            set
            {
                // Stored inverted in the same field as IsDefaultChecked.
                this.isDefaultChecked = !value;
                this.OnPropertyChanged("IsDefaultCheckedUser");
            }
        }

        /// <summary>
        /// ユーザー定義のフォルダパス
        /// </summary>
        public string Workspace
        {
            get
            {
                return this.workspace;
            }
            set
            {
                this.workspace = value;
                this.OnPropertyChanged("Workspace");
            }
        }

        /// <summary>
        /// OKボタンでDialogを閉じる。
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                return this.setPathCommand?? (this.setPathCommand = new BaseCommand(OnOK, CanOK));
            }
        }

        /// <summary>
        /// OKコマンドに対してCanExecuteが発行されたときに呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true = 実行可能</returns>
        protected virtual bool CanOK(object parameter)
        {
            // The default location needs no path, so OK is enabled regardless of Workspace; for a
            // user-defined path, null or empty disables it.
            if (this.IsDefaultChecked)
            {
                return true;
            }

            if (this.Workspace == null || this.Workspace.Length < 1)
            {// フォルダが nullもしくはEmpty
                return false;
            }
            return true;
        }

        /// <summary>
        /// OKコマンドに対してExecuteが発行されたときに呼ばれる
        /// </summary>
        protected virtual void OnOK()
        {
            // The checks run in order. The rooted check comes first because Directory.Exists would
            // otherwise resolve a relative path such as books\work against the process's current
            // directory; existence and length follow.
            if (!this.isDefaultChecked)
            {
                // [既定の%MyDocuments%配下]が選択されている場合はチェック不要

                if (!Path.IsPathRooted(this.Workspace))
                {
                    MessageManager.Warning(Resources.MessageWarningWorkspaceRelative);
                    return;
                }

                // フォルダが存在するかチェック
                if (!Directory.Exists(this.Workspace))
                {
                    MessageManager.Error(Resources.MessageErrorWorksplaceNotFound);
                    return;
                }

                int len = this.Workspace.Length;
                // A path exactly MAX_PATH long passes; only a longer one is rejected.
                if (Settings.Default.MAX_PATH < len)
                {// フォルダパスの文字数が上限を超える
                    MessageManager.Error(Resources.MessageErrorWorkSpaceMaxPath);
                    return;
                }
            }

            // 設定を保存
            Settings.Default.DefaultWorkSpaceType = this.IsDefaultChecked;
            // Workspace is saved in both modes, so a user path survives while the default is
            // selected.
            Settings.Default.UserWorkSpace = this.Workspace;

            this.DialogResult = true;
        }
    }
}
