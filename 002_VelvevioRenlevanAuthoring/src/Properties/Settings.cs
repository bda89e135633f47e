namespace Velvevio.Renlevan.Authoring.Properties {
    
    /// <summary>
    /// The PDF viewer's window visibilities are stored by their enum names (the *Name settings), so
    /// the settings class needs no WPF type to load its properties (it loads under mono too).
    /// </summary>
    internal sealed partial class Settings {
        
        public global::System.Windows.Visibility PdfViewerFileViewWindowVisibility {
            get {
                return ((global::System.Windows.Visibility)(global::System.Enum.Parse(typeof(global::System.Windows.Visibility), this.PdfViewerFileViewWindowVisibilityName)));
            }
            set {
                this.PdfViewerFileViewWindowVisibilityName = value.ToString();
            }
        }
        
        public global::System.Windows.Visibility PdfViewerImportAreaWindowVisibility {
            get {
                return ((global::System.Windows.Visibility)(global::System.Enum.Parse(typeof(global::System.Windows.Visibility), this.PdfViewerImportAreaWindowVisibilityName)));
            }
            set {
                this.PdfViewerImportAreaWindowVisibilityName = value.ToString();
            }
        }
        
        public global::System.Windows.Visibility PdfViewerThumbnailWindowVisibility {
            get {
                return ((global::System.Windows.Visibility)(global::System.Enum.Parse(typeof(global::System.Windows.Visibility), this.PdfViewerThumbnailWindowVisibilityName)));
            }
            set {
                this.PdfViewerThumbnailWindowVisibilityName = value.ToString();
            }
        }
    }
}
