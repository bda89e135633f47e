/*
 * Describes one common-dialog request as a set of WPF dependency properties, so each value can be
 * set or bound from XAML. DialogType picks a file, save-file or folder dialog and defaults to
 * File. The three string properties and the view model property default to null until they are
 * set. DialogTitleOrMessage holds a title or message, DialogFileFilter holds a filter string, and
 * BindInitDirectoryName holds a directory name. BindViewModel and BindPropertyName hold a view
 * model and a property name. Deriving from Freezable requires the CreateInstanceCore override at
 * the end of the class.
 */
using Velvevio.Renlevan.Player.ViewModels;
using System.Windows;

namespace Velvevio.Renlevan.Player.Commands
{
    public class CommonDialogCommandParameter : Freezable
    {
        public enum DialogTypes
        {
            File,
            SaveFile,
            Folder,
        }

        public CommonDialogCommandParameter() { }

        /// <summary>
        /// Default is DialogTypes.File, so a parameter that never sets DialogType reports File.
        /// </summary>
        public static readonly DependencyProperty DialogTypeProperty =
            DependencyProperty.Register(
            "DialogType",
            typeof(DialogTypes),
            typeof(CommonDialogCommandParameter),
            new PropertyMetadata(DialogTypes.File));

        public DialogTypes DialogType
        {
            get { return (DialogTypes)GetValue(DialogTypeProperty); }
            set { SetValue(DialogTypeProperty, value); }
        }

        /// <summary>
        /// The field's name differs from its registered name, DialogTitleOrMessage, which matches
        /// the wrapper property below.
        /// </summary>
        public static readonly DependencyProperty DialogFileTitleProperty =
        DependencyProperty.Register(
            "DialogTitleOrMessage",
            typeof(string),
            typeof(CommonDialogCommandParameter),
            new PropertyMetadata(null));

        public string DialogTitleOrMessage
        {
            get { return (string)GetValue(DialogFileTitleProperty); }
            set { SetValue(DialogFileTitleProperty, value); }
        }

        /// <summary>
        /// Defaults to null like the other string properties, so a caller reading it must allow for
        /// an unset filter.
        /// </summary>
        public static readonly DependencyProperty DialogFileFilterProperty =
        DependencyProperty.Register(
            "DialogFileFilter",
            typeof(string),
            typeof(CommonDialogCommandParameter),
            new PropertyMetadata(null));

        public string DialogFileFilter
        {
            get { return (string)GetValue(DialogFileFilterProperty); }
            set { SetValue(DialogFileFilterProperty, value); }
        }

        public static readonly DependencyProperty BindInitDirectoryNameProperty =
                DependencyProperty.Register(
                "BindInitDirectoryName",
                typeof(string),
                typeof(CommonDialogCommandParameter),
                new PropertyMetadata(null));

        public string BindInitDirectoryName
        {
            get { return (string)GetValue(BindInitDirectoryNameProperty); }
            set { SetValue(BindInitDirectoryNameProperty, value); }
        }

        /// <summary>
        /// Typed as ViewModelBase, so any view model deriving from it can be assigned.
        /// </summary>
        public static readonly DependencyProperty BindViewModelProperty =
                DependencyProperty.Register(
                "BindViewModel",
                typeof(ViewModelBase),
                typeof(CommonDialogCommandParameter),
                new PropertyMetadata(null));

        public ViewModelBase BindViewModel
        {
            get { return (ViewModelBase)GetValue(BindViewModelProperty); }
            set { SetValue(BindViewModelProperty, value); }
        }

        public static readonly DependencyProperty BindViewModelPropertyNameProperty =
                DependencyProperty.Register(
                "BindViewModelPropertyName",
                typeof(string),
                typeof(CommonDialogCommandParameter),
                new PropertyMetadata(null));

        /// <summary>
        /// This wrapper's name differs from the registered name BindViewModelPropertyName, but both
        /// reach the same value through BindViewModelPropertyNameProperty.
        /// </summary>
        public string BindPropertyName
        {
            get { return (string)GetValue(BindViewModelPropertyNameProperty); }
            set { SetValue(BindViewModelPropertyNameProperty, value); }
        }

        /// <summary>
        /// Freezable declares this method abstract; copies such as Clone start from the empty
        /// instance returned here, and the property values are then copied onto it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new CommonDialogCommandParameter();
        }
    }
}
