/*
 * Keeps the page's img sources in step with image files on disk, and reads the image sources in
 * the figure around the current selection. UpdateImage holds slimLock for writing. It rebuilds
 * each image path as a path relative to the document plus a stamp made from the file's last write
 * time, and pushes the list into the page only when some stamp differs. GetImageUirsInFigure holds
 * slimLock for reading while a script collects img sources. Both work on outer's loaded page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using Awesomium.Core;
using Awesomium.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class ImageEditManager : FigureManager, IVisibleManager
        {
            public void UpdateImage()
            {
                // When the document source is not an existing local file, nothing is locked and
                // nothing changes.
                if (File.Exists(outer.Source.LocalPath) == true)
                {
                    slimLock.EnterWriteLock();
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    try
                    {
                        // Base URI against which each image path is made relative.
                        var daisyBasePathUir = new Uri(outer.Source.LocalPath);
                        bool changed = false;
                        var imageSources = new List<String>();
                        var imageUirs = imageViewManager.GetImagePaths();
                        for (int i = 0; i < imageUirs.Count; i++)
                        {
                            // Text after '?' is the stamp written by an earlier update. A path
                            // without '?' gives one component, so it always counts as changed.
                            var pathComponents = imageUirs[i].Split('?');
                            var imageUir = new Uri(pathComponents[0]);
                            var relativeUir = daisyBasePathUir.MakeRelativeUri(imageUir).ToString();
                            var imageDate = File.GetLastWriteTime(imageUir.LocalPath);
                            // Spaces, slashes and colons in the culture-formatted write time
                            // become hyphens, so the stamp fits in a query string.
                            var dateString = imageDate.ToString().Replace(' ', '-').Replace('/', '-').Replace(':', '-');
                            imageSources.Add(relativeUir + "?" + dateString);
                            // A single mismatch sets the flag, but the loop keeps going because
                            // the script needs the complete list.
                            if (pathComponents.Length <= 1 || dateString.CompareTo(pathComponents[1]) != 0)
                            {
                                changed = true;
                            }
                        }
                        if (changed == true)
                        {
                            // The script pairs page images with srcs by index. It rewrites only
                            // when the page's img count equals the list length, and it sets only
                            // attributes whose raw src differs.
                            dynamic imagesResult = (JSObject)outer.ExecuteJavascriptWithResult("new Function('srcs','var images = document.getElementsByTagName(\"img\");if(images != null && srcs != null && images.length == srcs.length){for(var i = 0; i < images.length; i++){if(images[i].getAttribute(\"src\") != srcs[i]){images[i].setAttribute(\"src\", srcs[i]);}}}return srcs;')");
                            using (imagesResult)
                            {
                                // Each relative path plus stamp is wrapped as a JSValue, so the
                                // dynamic call passes one JavaScript array.
                                JSValue[] srcs = Array.ConvertAll(imageSources.ToArray(), src => new JSValue(src));
                                if (imagesResult != null)
                                {
                                    // Invoking the dynamic JSObject runs the created function with
                                    // srcs as its argument.
                                    imagesResult(srcs);
                                }
                            }
                        }
                    }
                    finally
                    {
                        stopWatch.Stop();
                        // Released in finally, so a failing script or file call does not leave the
                        // write lock held.
                        slimLock.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Returns the img src values inside the figure containing the selection anchor, or
            /// null when there is no figure or it holds no images.
            /// </summary>
            public List<String> GetImageUirsInFigure()
            {
                List<String> result = null;
                slimLock.EnterReadLock();
                try
                {
                    // getFirstFigure climbs from the anchor to the document root and overwrites
                    // figueNode at each figure, so the outermost enclosing figure wins. The script
                    // returns the src property, which is the resolved URL rather than the raw
                    // attribute.
                    dynamic jsObject = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('" +
                        "var imgs = getImagesInFigure();" +
                        "if(imgs != null){" +
                        "var srcs = new Array();" +
                        "for(var i = 0; i < imgs.length; i++){" +
                        "srcs.push(imgs[i].src);" +
                        "}" +
                        "return srcs;" +
                        "}" +
                        "return null;" +
                        "function getImagesInFigure(){" +
                        "var figure = getFirstFigure(null);" +
                        "if(figure == null){" +
                        "return null;" +
                        "}" +
                        "else{" +
                        "return getImages(figure);" +
                        "}" +
                        "return null;" +
                        "function getFirstFigure(node){" +
                        "var figueNode = null;" +
                        "if(node == null){" +
                        "var selection = window.getSelection();" +
                        "if(selection != null && selection.anchorNode != null){" +
                        "node = selection.anchorNode;" +
                        "}" +
                        "}" +
                        "do{" +
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                        "figueNode = node;" +
                        "}" +
                        "}" +
                        "node = node.parentNode;" +
                        "} while(node != null);" +
                        "return figueNode;" +
                        "}" +
                        "function getImages(figure){" +
                        "if(figure != null){" +
                        "var elements = figure.getElementsByTagName(\"img\");" +
                        "if(elements != null && elements.length > 0){" +
                        "return elements;" +
                        "}" +
                        "}" +
                        "return null;" +
                        "}" +
                        "}')");
                    using (jsObject)
                    {
                        if (jsObject != null)
                        {
                            // Calling the function yields an array of strings or null.
                            dynamic srcs = jsObject();
                            if (srcs != null && srcs.Length > 0)
                            {
                                result = new List<String>();
                                for (int i = 0; i < srcs.Length; i++)
                                {
                                    result.Add(srcs[i]);
                                }
                                return result;
                            }
                        }
                        // Reached when the script could not be created, returned null or returned
                        // an empty array.
                        return null;
                    }
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
