using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class ProjectRenameDialog
    {
        /// <summary>
        /// Initializes a new instance of the ProjectRenameDialog class.
        /// </summary>
        public ProjectRenameDialog()
        {
            // This file only loads the XAML layout.
            InitializeComponent();
        }
    }
}
