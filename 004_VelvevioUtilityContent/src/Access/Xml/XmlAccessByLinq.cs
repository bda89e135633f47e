/*
 * Wraps one XDocument loaded from a file and gives read-only navigation over it, handing XElement
 * and XAttribute instances out as plain objects that callers pass back in. Load must have
 * succeeded before the element queries run, because they read xdoc directly. Close can save the
 * document and then clears it. A ReaderWriterLockSlim guards the shared xdoc and Path: Load and
 * Close take the write lock, and each public query takes the read lock for its whole body. Most
 * lookups that find nothing return null, and text getters return string.Empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Access.Xml
{
    public class XmlAccessByLinq : IVelvevioAccess
    {
        #region Constructor
        /// <summary>
        /// xdoc stays null and Path unset until the first successful Load.
        /// </summary>
        public XmlAccessByLinq()
        {
            this.rwlock = new ReaderWriterLockSlim();
        }
        #endregion

        #region Property
        public string Path { get; protected set; }
        #endregion

        #region FileAccess (IVelvevioAccess)
        /// <summary>
        /// Returns false for a missing file and leaves the current document alone. If
        /// XDocument.Load throws, the exception propagates after the lock is released, and Path
        /// keeps its old value. PreserveWhitespace keeps whitespace text nodes, so values and saved
        /// output keep the file's original spacing.
        /// </summary>
        public virtual bool Load(string path)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (File.Exists(path))
                {
                    // Having loaded C:\a.xml, a call with c:\A.XML returns true and keeps the
                    // in-memory document instead of rereading the file.
                    if (!path.Equals(this.Path, StringComparison.OrdinalIgnoreCase))
                    {
                        this.xdoc = XDocument.Load(path, LoadOptions.PreserveWhitespace);
                        this.Path = path;
                    }
                    return true;
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
            return false;
        }

        /// <summary>
        /// Only FileMode.Open is supported; every other mode throws.
        /// </summary>
        public virtual bool Load(string path, FileMode mode)
        {
            if (mode == FileMode.Open)
            {
                return this.Load(path);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does nothing when no document is loaded. Resetting Path means a later Load of the same
        /// path reads the file again.
        /// </summary>
        public virtual void Close(bool save)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (this.xdoc != null)
                {
                    if (save)
                    {
                        this.xdoc.Save(this.Path, SaveOptions.None);
                    }
                    this.xdoc = null;
                    this.Path = string.Empty;
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region Element (IVelvevioAccess)
        public virtual object GetElement(string id)
        {
            this.rwlock.EnterReadLock();
            try
            {
                // Attribute("id") matches the attribute name exactly, and the value comparison is
                // ordinal and case-sensitive. This differs from the protected GetAttribute helper,
                // which ignores case. The first match is taken in document order.
                var matches = this.xdoc.Descendants().Where(el => null != el.Attribute("id") && (string)el.Attribute("id") == id);
                if(0 < matches.Count())
                {
                    return matches.First();
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        public virtual object[] GetElements(string name)
        {
            this.rwlock.EnterReadLock();
            try
            {
                // The query is lazy, so Count and ToArray run it inside the lock. Matching uses
                // the local name and ignores case and namespace: "Para" matches both <para> and
                // <x:PARA>.
                var matches = this.xdoc.Descendants().Where(el => el.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (0 < matches.Count())
                {
                    return matches.ToArray();
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Always throws.
        /// </summary>
        public virtual object[] GetElements(string name, string id)
        {
            throw new NotSupportedException();
        }

        public virtual object[] GetElements(Regex regex)
        {
            this.rwlock.EnterReadLock();
            try
            {
                // IsMatch looks for a match anywhere in the name unless the pattern is anchored.
                // For example, "h" matches "html" and "head", but "^h[1-6]$" matches only heading
                // names.
                var matches = this.xdoc.Descendants().Where(el => regex.IsMatch(el.Name.LocalName));
                if (0 < matches.Count())
                {
                    return matches.ToArray();
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Skips text, comment and other non-element siblings, which is needed because preserved
        /// whitespace puts text nodes between elements. Returns null at the last sibling or when
        /// obj is not an XElement.
        /// </summary>
        public virtual object GetNextElement(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    XNode xnode = (XNode)obj;
                    while (null != xnode.NextNode)
                    {
                        xnode = xnode.NextNode;
                        if (xnode.NodeType == XmlNodeType.Element)
                        {
                            return xnode;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetNextElement, walking toward earlier siblings.
        /// </summary>
        public virtual object GetPrevElement(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    XNode xnode = (XNode)obj;
                    while (null != xnode.PreviousNode)
                    {
                        xnode = xnode.PreviousNode;
                        if (xnode.NodeType == XmlNodeType.Element)
                        {
                            return xnode;
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        public virtual object[] GetChildElements(object obj, string name)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    XElement element = (XElement)obj;
                    // With a null or empty name, all direct children are returned. Otherwise the
                    // local name must match exactly and case-sensitively, unlike GetElements.
                    // Elements() is never null, so an element with no matching children yields an
                    // empty array; null comes only from a non-element obj.
                    if (string.IsNullOrEmpty(name))
                    {
                        var children = element.Elements().Select(el => el);
                        if (null != children)
                        {
                            return children.ToArray();
                        }
                    }
                    else
                    {
                        var children = element.Elements().Where(el => el.Name.LocalName == name);
                        if (null != children)
                        {
                            return children.ToArray();
                        }
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Returns the first direct child element, or null.
        /// </summary>
        public virtual object GetFirstChildElement(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    var children = ((XElement)obj).Elements();
                    if (0 < children.Count())
                    {
                        return children.First();
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Returns the last direct child element, or null.
        /// </summary>
        public virtual object GetLastChildElement(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    var children = ((XElement)obj).Elements();
                    if (0 < children.Count())
                    {
                        return children.Last();
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        public virtual object GetParentElement(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    // For the root element the parent is the document, not an element, so this
                    // returns null.
                    return ((XElement)obj).Parent;
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Returns string.Empty both when the attribute is missing and when its value is empty, so
        /// callers cannot tell the two cases apart.
        /// </summary>
        public virtual String GetAttribute(object obj, string name)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    XAttribute attribute = this.GetAttribute((XElement)obj, name);
                    if (attribute != null)
                    {
                        return attribute.Value;
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return string.Empty;
        }

        public virtual object[] GetAttributes(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    // Namespace declarations are XAttribute objects too, so they appear in the
                    // result.
                    var attributes = ((XElement)obj).Attributes();
                    if (0 < attributes.Count())
                    {
                        return attributes.ToArray();
                    }
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return null;
        }

        /// <summary>
        /// Returns the local name without its prefix, and string.Empty for any other type.
        /// </summary>
        public virtual string GetName(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    return ((XElement)obj).Name.LocalName;
                }
                if (obj is XAttribute)
                {
                    return ((XAttribute)obj).Name.LocalName;
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return string.Empty;
        }

        public virtual string GetValue(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    // For an element, this is the concatenated text of all its descendants.
                    return ((XElement)obj).Value;
                }
                if (obj is XAttribute)
                {
                    return ((XAttribute)obj).Value;
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return string.Empty;
        }

        public virtual string GetHtmlValue(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    // Returns the element's own markup, including its tags and attributes.
                    return ((XElement)obj).ToString();
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return string.Empty;
        }

        public virtual string GetRubyValue(object obj)
        {
            this.rwlock.EnterReadLock();
            try
            {
                if (obj is XElement)
                {
                    // Works on a deep copy, so clearing rt elements never changes the shared
                    // document while only the read lock is held. For example,
                    // <ruby>X<rt>y</rt></ruby> yields "X".
                    XElement xde = new XElement((XElement)obj);
                    var rubyTexts = xde.Descendants().Where(el => el.Name.LocalName == "rt");
                    if (null != rubyTexts)
                    {
                        // Taking a snapshot before the loop avoids enumerating Descendants while
                        // setting Value replaces the rt children.
                        XElement[] xea = rubyTexts.ToArray();
                        for (int ii = 0; ii < xea.Count(); ii++)
                        {
                            xea[ii].Value = string.Empty;
                        }
                    }
                    return xde.Value;
                }
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
            return string.Empty;
        }

        /// <summary>
        /// Takes no lock, so the public GetAttribute can call it while already holding the read
        /// lock; re-entering the lock would throw under its default no-recursion policy. Returns
        /// null for a null element or when no attribute name matches, ignoring case.
        /// </summary>
        protected XAttribute GetAttribute(XElement element, String name)
        {
            if (null != element)
            {
                foreach (XAttribute attribute in element.Attributes())
                {
                    if (attribute.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return attribute;
                    }
                }
            }
            return null;
        }
        #endregion

        #region field
        /// <summary>
        /// Guards xdoc and Path across threads. It is created once in the constructor.
        /// </summary>
        protected ReaderWriterLockSlim rwlock;
        /// <summary>
        /// Null before Load and after Close.
        /// </summary>
        protected XDocument xdoc;
        #endregion

    }
}
