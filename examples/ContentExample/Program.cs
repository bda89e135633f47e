/*
 * Opens the book named by the only argument with DaisyPlayer, using the system temp folder as its
 * working folder. It prints the title, then each section indented two spaces per level, then all
 * page values on one line. Exit code 2 means a wrong argument count, 1 means the open failed, and
 * 0 means success.
 */
using System;
using System.IO;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace ContentExample
{
    /// <summary>
    /// Opens the book given on the command line (ncc.html, .opf or .epub) with DaisyPlayer and
    /// prints its title, sections and pages.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ContentExample.exe BOOK (ncc.html, .opf or .epub)");
                return 2;
            }
            // The player is disposed when this block ends, including on the early return of 1.
            using (var player = new DaisyPlayer())
            {
                // A relative argument is resolved against the current directory before the path
                // reaches Open.
                if (!player.Open(Path.GetFullPath(args[0]), Path.GetTempPath(), true))
                {
                    Console.Error.WriteLine("cannot open " + args[0]);
                    return 1;
                }
                Console.WriteLine(player.ContentInfo.Title);
                foreach (SectionElement section in player.GetSections())
                    Console.WriteLine(new string(' ', 2 * section.Level) + section.Value);
                // Each page is cast to BlockElement to read its Value, and the values are joined
                // with single spaces.
                Console.WriteLine("pages: " + string.Join(" ", Array.ConvertAll(player.GetPages(), p => ((BlockElement)p).Value)));
            }
            return 0;
        }
    }
}
