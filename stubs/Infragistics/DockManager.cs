// Stand-in for the Infragistics WPF dock manager (Infragistics.Windows.DockManager): a dock
// panel whose split panes stand at the side their InitialLocation names, around the document
// content, which fills the rest. It has no drag docking or floating windows. SaveLayout writes
// each split pane's location and size and each content pane's name and visibility; LoadLayout
// puts them back.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Xml.Linq;

namespace Infragistics.Windows.DockManager
{
    public enum PaneLocation
    {
        DockedLeft,
        DockedRight,
        Document,
        Floating
    }

    public class XamDockManager : DockPanel
    {
        /// <summary>
        /// The side a split pane stands at: right for DockedRight, left for any other value.
        /// </summary>
        public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached(
            "InitialLocation", typeof(PaneLocation), typeof(XamDockManager), new PropertyMetadata(PaneLocation.DockedLeft, OnInitialLocationChanged));

        public XamDockManager()
        {
            this.Panes = new ObservableCollection<SplitPane>();
            this.Panes.CollectionChanged += this.OnPanesChanged;
        }

        public ObservableCollection<SplitPane> Panes { get; }

        public static PaneLocation GetInitialLocation(DependencyObject element)
        {
            return (PaneLocation)element.GetValue(InitialLocationProperty);
        }

        public static void SetInitialLocation(DependencyObject element, PaneLocation value)
        {
            element.SetValue(InitialLocationProperty, value);
        }

        public void SaveLayout(Stream stream)
        {
            XElement layout = new XElement("layout");
            foreach (SplitPane split in this.Panes)
            {
                XElement splitElement = new XElement("splitPane",
                    new XAttribute("location", GetInitialLocation(split)),
                    new XAttribute("width", XmlConvert.ToString(split.Width)),
                    new XAttribute("height", XmlConvert.ToString(split.Height)));
                foreach (ContentPane pane in split.Panes.OfType<ContentPane>())
                {
                    splitElement.Add(new XElement("contentPane",
                        new XAttribute("name", pane.Name),
                        new XAttribute("visibility", pane.Visibility)));
                }
                layout.Add(splitElement);
            }
            // The stream stays open: the callers rewind and read it.
            using (XmlWriter writer = XmlWriter.Create(stream))
            {
                layout.Save(writer);
            }
        }

        /// <summary>
        /// The n-th saved split pane is given to the n-th split pane (added when missing), and each
        /// saved content pane found by name is moved into it.
        /// </summary>
        public void LoadLayout(Stream stream)
        {
            XElement layout = XElement.Load(stream);
            int index = 0;
            foreach (XElement splitElement in layout.Elements("splitPane"))
            {
                if (index == this.Panes.Count)
                {
                    this.Panes.Add(new SplitPane());
                }
                SplitPane split = this.Panes[index++];
                split.SetCurrentValue(InitialLocationProperty, Enum.Parse(typeof(PaneLocation), (string)splitElement.Attribute("location")));
                split.SetCurrentValue(WidthProperty, XmlConvert.ToDouble((string)splitElement.Attribute("width")));
                split.SetCurrentValue(HeightProperty, XmlConvert.ToDouble((string)splitElement.Attribute("height")));
                foreach (XElement paneElement in splitElement.Elements("contentPane"))
                {
                    string name = (string)paneElement.Attribute("name");
                    ContentPane pane = this.Panes.SelectMany(p => p.Panes.OfType<ContentPane>()).FirstOrDefault(p => p.Name == name);
                    if (pane == null)
                    {
                        continue;
                    }
                    if (pane.Parent != split)
                    {
                        ((SplitPane)pane.Parent).Panes.Remove(pane);
                        split.Panes.Add(pane);
                    }
                    pane.SetCurrentValue(VisibilityProperty, Enum.Parse(typeof(Visibility), (string)paneElement.Attribute("visibility")));
                }
            }
        }

        private static void OnInitialLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element != null)
            {
                SetDock(element, (PaneLocation)e.NewValue == PaneLocation.DockedRight ? Dock.Right : Dock.Left);
            }
        }

        /// <summary>
        /// The split panes go first among the children, so the document content added after them
        /// fills the rest.
        /// </summary>
        private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (SplitPane split in this.Children.OfType<SplitPane>().ToList())
            {
                this.Children.Remove(split);
            }
            for (int i = 0; i < this.Panes.Count; i++)
            {
                this.Children.Insert(i, this.Panes[i]);
            }
        }
    }

    /// <summary>
    /// A column of content panes, the XAML content, sharing its height.
    /// </summary>
    public class SplitPane : UniformGrid
    {
        public SplitPane()
        {
            this.Columns = 1;
        }

        public UIElementCollection Panes
        {
            get { return this.Children; }
        }
    }

    public class ContentPane : ContentControl
    {
        /// <summary>
        /// The location of the split pane that holds this pane, or Document when no split pane
        /// holds it.
        /// </summary>
        public PaneLocation PaneLocation
        {
            get
            {
                SplitPane split = this.Parent as SplitPane;
                return split == null ? PaneLocation.Document : XamDockManager.GetInitialLocation(split);
            }
        }
    }
}
