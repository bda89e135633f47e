/*
 * Drives DaisyPlayer through the sample books from Books. Each test checks the order of audio clip
 * ids or text that the player reports through its events. Other tests cover bookmarks, the
 * factory's choice of analyzer and the refusal of bad input. Handlers lock their lists because a
 * player from Books.NewPlayer reports on the thread pool, and every test works in its own fresh
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2;
using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3;
using Velvevio.Utility.Content.Single.Analyze.Epub3;
using Velvevio.Utility.Factory;
using Xunit;

namespace VelvevioUtilityContent.Tests
{
    /// <summary>DaisyPlayer on the three kinds of book, and how it picks and refuses books.</summary>
    public class PlayerTests
    {
        /// <summary>
        /// Casts each element to BlockElement and joins their Values with commas, so an element of
        /// any other type makes the cast throw.
        /// </summary>
        static string Names(IEnumerable<BaseElement> list)
        {
            return string.Join(",", list.Select(x => ((BlockElement)x).Value));
        }

        [Fact]
        public void Daisy202_WalksByPhraseSectionAndPage_JumpsAndKeepsItsBookmark()
        {
            string dir = Books.NewFolder();
            string ncc = Books.Daisy202(dir);
            var heard = new List<string>();
            using (var player = Books.NewPlayer())
            {
                player.PlayAudio += (s, e) => { lock (heard) heard.Add(e.Value.AudioElement.SyncID); };
                Assert.True(player.Open(ncc, dir, false));
                Assert.Equal("Chapter 1,Chapter 2", Names(player.GetSections()));
                Assert.Equal("1,2", Names(player.GetPages()));
                player.NextPhrase(false);       // the page number between is skipped
                player.NextSection(false);
                player.PrevSection(false);
                player.NextPage(false);
                player.JumpSection((SectionElement)player.GetSections()[1], false);
                player.NextPhrase(false);
                // The expected order is one clip per step. Open plays a1, NextPhrase passes the
                // page par a2 to reach a3, and NextSection gives a4. PrevSection returns to a1,
                // NextPage reaches the page par a2, the jump lands on a4, and the last NextPhrase
                // passes a5 to reach a6.
                Assert.Equal("a1,a3,a4,a1,a2,a4,a6", string.Join(",", heard));
                player.Close();
            }
            // Close leaves a bookmark named title, identifier and ncc size in bytes, joined by
            // underscores, with a .bmk extension, in a Bookmarks folder under dir.
            Assert.True(File.Exists(Path.Combine(dir, "Bookmarks", "Two Chapters_d202-1_" + new FileInfo(ncc).Length + ".bmk")));

            heard.Clear();
            // A second player, not made through NewPlayer, reopens the book and resumes at the
            // bookmark: the last phrase t6 in s2.smil, whose clip a6 is the first one heard.
            using (var player = new DaisyPlayerCacheText())
            {
                player.PlayAudio += (s, e) => { lock (heard) heard.Add(e.Value.AudioElement.SyncID); };
                Assert.True(player.Open(ncc, dir, false));
                Assert.Equal("s2.smil", player.BookmarkInfo.SmilFileName);
                Assert.Equal("t6", player.BookmarkInfo.PhraseID);
                Assert.Equal("a6", heard.First());
            }
        }

        [Fact]
        public void Daisy3_TextBook_WalksByPhraseSectionAndPage()
        {
            string dir = Books.NewFolder();
            var read = new List<string>();
            var pages = new List<string>();
            using (var player = Books.NewPlayer())
            {
                player.PlayText += (s, e) => { lock (read) read.Add(e.Value.TextValue); };
                // Normal pages are recorded by their number, and any other kind by its type name.
                player.ChangePage += (s, e) => { lock (pages) pages.Add(e.Value.Type == ElementType.PageNormal ? ((BlockElement)e.Value).Value : e.Value.Type.ToString()); };
                Assert.True(player.Open(Books.Daisy3(dir), dir, true));
                Assert.Equal("Chapter 1,Chapter 2", Names(player.GetSections()));
                Assert.Equal("1,2", Names(player.GetPages()));
                Assert.Equal("PageNormal", player.GetPages()[0].Type.ToString());     // the player's page list names the type by it
                player.NextPhrase(false);
                player.NextSection(false);
                player.PrevSection(false);
                player.NextPage(false);
                // The page's own text 1 is never among the texts read, while the last page change
                // reported is page 1.
                Assert.Equal(new[] { "Chapter 1", "First text.", "Chapter 2", "Chapter 1", "First text." }, read);
                Assert.Equal("1", pages.Last());
            }
        }

        [Fact]
        public void Epub3_OpensItsListsAndWalksByPhrase()
        {
            string dir = Books.NewFolder();
            var heard = new List<string>();
            using (var player = Books.NewPlayer())
            {
                player.PlayAudio += (s, e) => { lock (heard) heard.Add(e.Value.AudioElement.SyncID); };
                Assert.True(player.Open(Books.Epub3(dir), dir, true));
                Assert.Equal("Chapter 1,Chapter 2", Names(player.GetSections()));
                Assert.Equal("1,2", Names(player.GetPages()));
                player.NextPhrase(false);
                player.JumpPage((SkippableElement)player.GetPages()[1], false);     // its page number is skipped
                // Open plays h1a, and NextPhrase passes over pg1a to reach t1a.
                Assert.Equal("h1a,t1a,t2a", string.Join(",", heard));
            }
        }

        [Fact]
        public void OnAUiThread_StepsWaitWithoutHangingAndAReopenAfterCloseStillWalks()
        {
            string dir = Books.NewFolder();
            string book = Books.Daisy3(dir);
            var read = new List<string>();
            Exception error = null;
            // The player is created and driven on a separate STA thread whose synchronization
            // context is a WindowsFormsSynchronizationContext, and no message loop is run.
            // Exceptions are stored in error and asserted on the test thread.
            var ui = new Thread(() =>
            {
                try
                {
                    // The worker reports text progress to this thread, as to a window's thread.
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    using (var player = new DaisyPlayer())
                    {
                        player.PlayText += (s, e) => { lock (read) read.Add(e.Value.TextValue); };
                        player.Open(book, dir, true);
                        player.NextPhrase(false);
                        player.Close();
                        player.Open(book, dir, true);
                        player.NextPhrase(false);
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            // As a background thread it does not keep the process alive if the player hangs, and
            // the 30 s Join turns a hang into a failure.
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(30000), "the player hung");
            Assert.Null(error);
            // Each Open and NextPhrase pair reads the heading and then the first text, so the
            // reopen after Close must give the same two entries again.
            Assert.Equal(new[] { "Chapter 1", "First text.", "Chapter 1", "First text." }, read);
        }

        [Fact]
        public void Bookmark_OfATitleWithASlash_IsSavedInTheBookmarksFolderAndReadBack()
        {
            string dir = Books.NewFolder();
            // The title holds a slash, which is also a path separator, yet the saved bookmark must
            // still come back.
            var saved = new BookmarkInfo { Title = "Either/Or", ContentID = "b-1", OpfByteSize = 10, PhraseID = "t4" };
            new BookmarkCreator(saved).Load(dir);       // makes the Bookmarks folder
            new BookmarkCreator(saved).Save(dir);
            // Only the fields shared with the saved bookmark are set; PhraseID is left for Load to
            // fill from the file.
            var read = new BookmarkInfo { Title = "Either/Or", ContentID = "b-1", OpfByteSize = 10 };
            new BookmarkCreator(read).Load(dir);
            Assert.Equal("t4", read.PhraseID);
        }

        [Fact]
        public void SimpleFactory_PicksTheAnalyzerByFileName()
        {
            var factory = new SimpleFactory();
            // The upper-case names show the match ignores case. .EPUB gives the EPUB3 analyzer,
            // .opf gives DAISY 3, NCC.HTM gives DAISY 2.02, and an unknown extension gives null.
            Assert.IsType<Epub3Analyzer>(factory.CreateAnalyzer("a/B.EPUB"));
            Assert.IsType<Daisy3Analyzer>(factory.CreateAnalyzer("a/book.opf"));
            Assert.IsType<Daisy2Analyzer>(factory.CreateAnalyzer("a/NCC.HTM"));
            Assert.Null(factory.CreateAnalyzer("a/book.txt"));
        }

        [Fact]
        public void MissingOrMalformedBook_IsRefused()
        {
            string dir = Books.NewFolder();
            File.WriteAllText(Path.Combine(dir, "ncc.html"), "<html><body><h1>");
            using (var player = Books.NewPlayer())
            {
                // The three refusals cover a path in a folder that doesn't exist, an ncc cut off
                // mid-document and an extension no analyzer takes. After them IsAnalyze stays
                // false.
                Assert.False(player.Open(Path.Combine(dir, "none", "ncc.html"), dir, true));
                Assert.False(player.Open(Path.Combine(dir, "ncc.html"), dir, true));
                Assert.False(player.Open(Path.Combine(dir, "book.txt"), dir, true));
                Assert.False(player.IsAnalyze);
            }
        }
    }
}
