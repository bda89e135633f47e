// Stand-in for the Infragistics WPF controls (ribbon, dock manager, editors, colour picker,
// sliders, zoom bar, data chart) that the authoring tool (002) and the player (003) use. The
// product is not served by any registry. Each type derives from the nearest standard WPF
// control and has only the members that the XAML and C# of 002 and 003 use, written from
// those callers. It is a plain stand-in: it keeps the state the callers read back and does
// the work they rely on, but draws only with the standard WPF controls it derives from.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]
[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Charts")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]
