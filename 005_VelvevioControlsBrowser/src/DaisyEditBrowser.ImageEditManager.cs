using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected partial class ImageEditManager : FigureManager,IVisibleManager
        {
            /// <summary>
            /// The view manager is built on the same outer browser and is refreshed after the image
            /// in Update.
            /// </summary>
            protected ImageViewManager imageViewManager;

            public ImageEditManager(DaisyEditBrowser outer)
            :base(outer)
            {
                imageViewManager = new ImageViewManager(outer);
                // Alternative text display starts switched off.
                this.IsShowAltText = false;
            }

            public bool IsVisible { get; set; }

            public bool IsShowAltText { get; set; }

            /// <summary>
            /// Refreshes the image first, then forwards immed to the view manager.
            /// </summary>
            public void Update(bool immed)
            {
                this.UpdateImage();
                this.imageViewManager.Update(immed);
            }
        }
    }
}
