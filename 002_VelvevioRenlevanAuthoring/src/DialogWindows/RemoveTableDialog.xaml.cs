using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class RemoveTableDialog
    {
        /// <summary>
        /// Initializes a new instance of the RemoveTableDialog class.
        /// </summary>
        public RemoveTableDialog()
        {
            // This file only loads the XAML layout.
            InitializeComponent();
        }
    }
}
