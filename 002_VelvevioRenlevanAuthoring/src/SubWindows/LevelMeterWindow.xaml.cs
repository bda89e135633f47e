/*
 * Code-behind with no logic of its own; the constructor only builds the markup-defined content
 * through InitializeComponent.
 */
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
	/// <summary>
	/// LevelMeterWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class LevelMeterWindow : ContentControl
	{
		public LevelMeterWindow()
		{
			this.InitializeComponent();
		}
	}
}
