/*
 * Has a single handler: whenever a non-null data context is set, it stores the TreeView
 * projectTree in that ProjectViewModel's TreeViewControl property.
 */
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
	/// <summary>
	/// ProjectManageWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class ProjectManageWindow : ContentControl
	{
		public ProjectManageWindow()
		{
			InitializeComponent();
		}

		private void ContentControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.DataContext != null)
			{
				(this.DataContext as ProjectViewModel).TreeViewControl = this.projectTree;
			}
		}
	}
}
