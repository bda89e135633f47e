/*
 * Drives HtmlUndoRedo's undo and redo handlers directly with file-operation entries that name an
 * image and its backup, then checks the files in a temporary folder. Also runs HtmlSearch over a
 * parsed XHTML document.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Event;
using Xunit;

namespace VelvevioRenlevanAuthoring.Tests
{
    /// <summary>
    /// Edit jobs: undo and redo of the sentence editor's image changes, as HtmlUndoRedo applies
    /// the file entries that the undo history hands it, and the text search in a section's XHTML.
    /// </summary>
    public class EditTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EditTests" + Guid.NewGuid().ToString("N"));

        public EditTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds the entry the handlers read: the operation type string, plus the two paths stored
        /// under imagePath and backupImagePath.
        /// </summary>
        private OperationItemFile Entry(string type, string image, string backup)
        {
            var item = new OperationItemFile();
            item.OperationType = type;
            item.SetData("imagePath", image);
            item.SetData("backupImagePath", backup);
            return item;
        }

        [Fact]
        public void UndoOfInsertedImageMovesItToBackupAndRedoBringsItBack()
        {
            string image = Path.Combine(folder, "img1.png");
            string backup = Path.Combine(folder, "img1.bak.png");
            File.WriteAllText(image, "image");
            // The same args go to undo and then to redo, so redo has to find the file at the
            // backup path the undo moved it to.
            var args = new SimpleEventArgs<OperationItemFile>(Entry("imageInserted", image, backup));
            var undoRedo = new HtmlUndoRedo();

            undoRedo.UndoFileChanged(this, args);
            Assert.False(File.Exists(image));
            Assert.Equal("image", File.ReadAllText(backup));

            undoRedo.RedoFileChanged(this, args);
            Assert.Equal("image", File.ReadAllText(image));
            Assert.False(File.Exists(backup));
        }

        [Fact]
        public void UndoOfUpdatedImageSwapsTheImageWithItsBackup()
        {
            string image = Path.Combine(folder, "img2.png");
            string backup = Path.Combine(folder, "img2.bak.png");
            File.WriteAllText(image, "new");
            File.WriteAllText(backup, "old");
            var undoRedo = new HtmlUndoRedo();

            // Undo of imageUpdate exchanges the two files' contents: the image gets "old" back and
            // the backup keeps "new".
            undoRedo.UndoFileChanged(this, new SimpleEventArgs<OperationItemFile>(Entry("imageUpdate", image, backup)));

            Assert.Equal("old", File.ReadAllText(image));
            Assert.Equal("new", File.ReadAllText(backup));
            // The swap leaves no image.bak file behind.
            Assert.False(File.Exists(image + ".bak"));
        }

        [Fact]
        public void SearchInXhtmlPassesOverASpanWithoutAttributes()
        {
            var doc = XDocument.Parse("<html><body><p><span id=\"t1\">one</span><span>plain</span><span id=\"t2\">two words</span></p></body></html>");
            string phrase;
            int index;
            int count;

            // The search starts at -1, and the match lies in span t2 at offset 4 of "two words"
            // with length 5; the span without attributes is passed over.
            Assert.True(new HtmlSearch(doc).ExecuteSearchX("words", string.Empty, -1, true, false, false, out phrase, out index, out count));
            Assert.Equal("t2", phrase);
            Assert.Equal(4, index);
            Assert.Equal(5, count);
        }
    }
}
