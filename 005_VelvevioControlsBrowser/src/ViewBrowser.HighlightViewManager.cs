/*
 * Tracks which element ids a ViewBrowser highlights, and supplies list-backed factories that build
 * decoration and highlight records from positional string parameters. HighlightViewManager guards
 * its id registry and its two colors with one reader-writer lock. When a document is loaded,
 * adding ids inserts "color" and "background-color" rules for "#id" through the outer browser's
 * cssManager and raises SetHighlightEvent. Changing a color clears its cached style text and calls
 * Update(true). The "#RRGGBB" strings are rebuilt lazily the next time they are read.
 */
using Awesomium.Core;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Microsoft.Win32;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.IO.Compression;

namespace Velvevio.Controls.Browser
{
    public partial class ViewBrowser : VelvevioWebControl
    {
        protected class DecorationFactory : AbstractFactory<Decoration>
        {
            /// <summary>
            /// Orders by ascending Priority, then by Name when priorities tie. For example,
            /// priorities 2, 1, 1 with names b, c, a sort as a(1), c(1), b(2). Does nothing unless
            /// the collection is a List, which CollectionFactory provides.
            /// </summary>
            public void Sort()
            {
                if (collection is List<Decoration>)
                {
                    ((List<Decoration>) collection).Sort((x, y) => x.Priority != y.Priority ? x.Priority - y.Priority : x.Name.CompareTo(y.Name));
                }
            }

            /// <summary>
            /// The index is not range-checked here, so an out-of-range value throws from the List;
            /// null comes back only when the collection is not a List.
            /// </summary>
            public Decoration GetAt(Int32 index)
            {
                if (collection is List<Decoration>)
                {
                    return ((List<Decoration>) collection)[index];
                }
                return null;
            }

            public void DeleteAt(Int32 index)
            {
                if (collection is List<Decoration>)
                {
                    ((List<Decoration>) collection).RemoveAt(index);
                }
            }

            /// <summary>
            /// The as-cast yields null when the lookup returns nothing or returns something other
            /// than a Decoration.
            /// </summary>
            public Decoration GetAt(params String[] param)
            {
                return GetItem(param) as Decoration;
            }

            /// <summary>
            /// For "ruby" entries the third parameter is assigned to Style on the returned item,
            /// whether or not ItemFactory has just set it; such calls need at least three
            /// parameters.
            /// </summary>
            public override IFactoryItem Factory(params String[] param)
            {
                var result = base.Factory(param) as Decoration;
                if ("ruby".Equals(param[0]))
                {
                    result.Style = param[2];
                }
                return result;
            }

            protected override ICollection<Decoration> CollectionFactory()
            {
                return new List<Decoration>();
            }

            /// <summary>
            /// Maps parameters by position: 0 to Name, 1 to Clazz and 2 to Style, so a non-empty
            /// call needs at least three values. A null or empty array yields null and adds
            /// nothing.
            /// </summary>
            protected override IFactoryItem ItemFactory(params String[] param)
            {
                if (param == null || param.Length == 0)
                {
                    return null;
                }
                var item = new Decoration
                {
                    Name = param[0],
                    Clazz = param[1],
                    Style = param[2]
                };
                collection.Add(item);
                return item;
            }
        }
        /// <summary>
        /// Record for one highlighted element id; Offset and Length stay 0 unless they are
        /// supplied.
        /// </summary>
        protected class HighlightProperty : IFactoryItem
        {
            public String ID { get; set; }
            public Int32 Offset { get; set; }
            public Int32 Length { get; set; }

            /// <summary>
            /// Matches only when the first parameter equals ID exactly, with case counting; no
            /// parameters or an unset ID never match.
            /// </summary>
            public Boolean CheckParams(params String[] param)
            {
                if (param == null || param.Length == 0)
                {
                    return false;
                }
                if (String.IsNullOrEmpty(ID))
                {
                    return false;
                }
                return ID.Equals(param[0]);
            }
        }
        protected class HighlightPropertyFactory : AbstractFactory<HighlightProperty>
        {
            protected override ICollection<HighlightProperty> CollectionFactory()
            {
                return new List<HighlightProperty>();
            }

            /// <summary>
            /// Only the ID is required, and Offset and Length are parsed when present. For example,
            /// ("h1", "10", "5") gives ID h1, Offset 10, Length 5, while ("h1") leaves both at 0.
            /// Non-numeric text makes Int32.Parse throw before anything is added.
            /// </summary>
            protected override IFactoryItem ItemFactory(params String[] param)
            {
                if (param == null || param.Length == 0)
                {
                    return null;
                }
                var item = new HighlightProperty() { ID = param[0] };
                if (1 < param.Length) {
                    item.Offset = Int32.Parse(param[1]);
                    if (2 < param.Length) {
                        item.Length = Int32.Parse(param[2]);
                    }
                }
                collection.Add(item);
                return item;
            }
        }
        protected partial class HighlightViewManager
        {
            protected ViewBrowser outer;
            protected ReaderWriterLockSlim slimLock;
            protected HighlightPropertyFactory factory;
            /// <summary>
            /// Cached "#RRGGBB" text for the two colors; the setters empty it so the style
            /// properties rebuild it on the next read.
            /// </summary>
            protected StringBuilder backgroundColorStyle;
            protected StringBuilder fontColorStyle;

            public event EventHandler<SimpleEventArgs<String[]>> SetHighlightEvent;
            public event EventHandler<SimpleEventArgs<String>> HideHighlightEvent;

            /// <summary>
            /// Highlights default to a yellow background. Color.Empty means no font color, which
            /// makes FontColorStyle an empty string.
            /// </summary>
            protected Color backgroundColor = Color.Yellow;
            protected Color fontColor  = Color.Empty;

            public HighlightViewManager(ViewBrowser outer)
            {
                this.outer = outer;
                // The recursive policy lets a thread that already holds the lock enter it again,
                // so calls made under it, such as Update inside the color setters, do not throw
                // for re-entry.
                this.slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
                this.factory = new HighlightPropertyFactory();
                this.backgroundColorStyle = new StringBuilder();
                this.fontColorStyle = new StringBuilder();
            }

            /// <summary>
            /// Read under the lock so the count never observes a half-finished Add or AddRange.
            /// </summary>
            public Int32 Count
            {
                get
                {
                    this.slimLock.EnterReadLock();
                    try
                    {
                        return this.factory.Count;
                    }
                    finally
                    {
                        this.slimLock.ExitReadLock();
                    }
                }
            }

            public Color BackgroundColor
            {
                get
                {
                    this.slimLock.EnterReadLock();
                    try
                    {
                        return this.backgroundColor;
                    }
                    finally
                    {
                        this.slimLock.ExitReadLock();
                    }
                }
                set
                {
                    this.slimLock.EnterWriteLock();
                    try
                    {
                        // Only a real change clears the cache and calls Update(true), so assigning
                        // the current color does nothing.
                        if (backgroundColor != value)
                        {
                            this.backgroundColor = value;
                            this.backgroundColorStyle.Clear();
                            Update(true);
                        }
                    }
                    finally
                    {
                        this.slimLock.ExitWriteLock();
                    }
                }
            }

            public Color FontColor
            {
                get
                {
                    this.slimLock.EnterReadLock();
                    try
                    {
                        return this.fontColor;
                    }
                    finally
                    {
                        this.slimLock.ExitReadLock();
                    }
                }
                set
                {
                    this.slimLock.EnterWriteLock();
                    try
                    {
                        if (fontColor != value)
                        {
                            this.fontColor = value;
                            this.fontColorStyle.Clear();
                            Update(true);
                        }
                    }
                    finally
                    {
                        this.slimLock.ExitWriteLock();
                    }
                }
            }

            protected String BackgroundColorStyle
            {
                get
                {
                    // Built from ToArgb as eight hex digits with the two alpha digits dropped.
                    // Yellow is 0xFFFFFF00, which gives "FFFF00" and so "#FFFF00". The getter
                    // appends to the shared builder, so callers here read it while holding the
                    // write lock.
                    if (this.backgroundColorStyle.Length == 0 && this.backgroundColor != Color.Empty)
                    {
                        this.backgroundColorStyle.Append("#");
                        this.backgroundColorStyle.Append(this.backgroundColor.ToArgb().ToString("X8").Substring(2));
                    }
                    return this.backgroundColorStyle.ToString();
                }
            }

            protected String FontColorStyle
            {
                get
                {
                    if (this.fontColorStyle.Length == 0 && this.fontColor != Color.Empty)
                    {
                        this.fontColorStyle.Append("#");
                        this.fontColorStyle.Append(this.fontColor.ToArgb().ToString("X8").Substring(2));
                    }
                    return this.fontColorStyle.ToString();
                }
            }

            /// <summary>
            /// Always returns true. An id that is already registered returns at once, without new
            /// CSS rules or an event.
            /// </summary>
            public Boolean Add(String id)
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    if (this.factory.Exist(id))
                    {
                        return true;
                    }
                    // Without a loaded document the id is only registered and no rules or event
                    // are produced; the event carries the id and the current background style.
                    if (outer.document != null)
                    {
                        this.outer.cssManager.InsertRule("#" + id, "color", this.FontColorStyle, false);
                        this.outer.cssManager.InsertRule("#" + id, "background-color", this.BackgroundColorStyle);
                        if (SetHighlightEvent != null) {
                            SetHighlightEvent(this, new SimpleEventArgs<String[]>(new String[] { id, this.BackgroundColorStyle }));
                        }
                    }
                    (this.factory.Factory(id) as HighlightProperty).ID = id;
                    return true;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Registers every id not yet known. Because each id is registered before the next one
            /// is checked, a repeat within the same array is skipped. Always returns true.
            /// </summary>
            public Boolean AddRange(String[] ids)
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    var idList = new List<JSValue>();
                    foreach (var idValue in ids)
                    {
                        if (!this.factory.Exist(idValue))
                        {
                            idList.Add(new JSValue(idValue));
                            (this.factory.Factory(idValue) as HighlightProperty).ID = idValue;
                        }
                    }
                    // CSS rules are inserted only when a document is loaded and at least one id
                    // was new; otherwise the ids are just recorded.
                    if (outer.document != null && 0 < idList.Count)
                    {
                        foreach (JSValue id in idList.ToArray()) {
                            this.outer.cssManager.InsertRule("#" + (String) id, "color", this.FontColorStyle, false);
                            this.outer.cssManager.InsertRule("#" + (String) id, "background-color", this.BackgroundColorStyle);
                        }
                        // The event fires once per call and names only the first new id, not every
                        // one that was added.
                        if (SetHighlightEvent != null)
                        {
                            SetHighlightEvent(this, new SimpleEventArgs<String[]>(new String[] { (String) idList[0], this.BackgroundColorStyle }));
                        }
                    }
                    return true;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }

            public Boolean Add(String id, Int32 offset, Int32 length)
            {
                return true;
            }
        }
    }
}
