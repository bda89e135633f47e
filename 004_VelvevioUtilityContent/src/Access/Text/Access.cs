/*
 * Splits text into a flat, numbered list of sentence elements and serves them through the same
 * navigation calls the HTML reader offers. TextAccess.Load treats its argument as the text itself.
 * LoadCore joins the separator list into one regex, cuts each line into pieces ending at a
 * separator, and numbers the pieces. Index always equals list position, so moving next or previous
 * is index arithmetic, and there are no children or parents. TextFileAccess reads a file in a
 * chosen encoding, collapses line breaks and passes the content to LoadCore. Separator changes
 * only take effect on the next LoadCore run.
 */
namespace Velvevio.Utility.Content.Access.Text {
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Read-only calls share the read lock, while Load and Close take the write lock.
    /// </summary>
    public class TextAccess : IVelvevioAccess {
        public TextAccess() {
            this.textlist = new List<TextAccessElement>();

            this.SetDefaultSentenceSeparate();
        }

        public string Path { get; protected set; }

        /// <summary>
        /// The argument is the text to split, not a file name. Afterwards Path holds that text, so
        /// passing the same text again skips the split.
        /// </summary>
        public virtual bool Load(string path) {
            this.rwlock.EnterWriteLock();
            try {
                return this.LoadCore(path);
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public virtual bool Load(string path, System.IO.FileMode mode) {
            if (mode == System.IO.FileMode.Open)
                return this.Load(path);

            throw new System.NotSupportedException();
        }

        public virtual void Close(bool save) {
            this.rwlock.EnterWriteLock();
            try {
                this.textlist.Clear();
                this.Path = string.Empty;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The id is the decimal Index. A non-number throws FormatException, and an index outside
        /// the list throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual object GetElement(string id) {
            this.rwlock.EnterReadLock();
            try {
                int index = int.Parse(id);

                return this.textlist[index];
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// An empty name returns every element. Any other name returns only the first element,
        /// which throws when the list is empty.
        /// </summary>
        public virtual object[] GetElements(string name) {
            this.rwlock.EnterReadLock();
            try {
                if (string.IsNullOrEmpty(name))
                    return this.textlist.ToArray();

                return new object[] { this.textlist[0] };
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        public virtual object[] GetElements(string name, string id) {
            throw new System.NotSupportedException();
        }

        public virtual object[] GetElements(System.Text.RegularExpressions.Regex regex) {
            this.rwlock.EnterReadLock();
            try {
                return new object[] { this.textlist[0] };
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Works because LoadCore numbers only the elements it actually adds, keeping Index equal
        /// to list position.
        /// </summary>
        public virtual object GetNextElement(object obj) {
            this.rwlock.EnterReadLock();
            try {
                if (obj is TextAccessElement) {
                    int index = ((TextAccessElement)obj).Index + 1;
                    if (0 <= index && index < this.textlist.Count)
                        return this.textlist[index];
                }

                return null;
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        public virtual object GetPrevElement(object obj) {
            this.rwlock.EnterReadLock();
            try {
                if (obj is TextAccessElement) {
                    int index = ((TextAccessElement)obj).Index - 1;
                    if (0 <= index && index < this.textlist.Count)
                        return this.textlist[index];
                }

                return null;
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        public virtual object[] GetChildElements(object obj, string name) {
            return null;
        }

        public virtual object GetFirstChildElement(object obj) {
            return null;
        }

        public virtual object GetLastChildElement(object obj) {
            return null;
        }

        public virtual object GetParentElement(object obj) {
            return null;
        }

        /// <summary>
        /// Names compare case-sensitively. Unknown names and non-element input give an empty
        /// string.
        /// </summary>
        public virtual string GetAttribute(object obj, string name) {
            this.rwlock.EnterReadLock();
            try {
                if (obj is TextAccessElement) {
                    var element = obj as TextAccessElement;
                    switch (name) {
                        case "id"   : return element.Index.ToString();
                        case "value": return element.Text;
                        case "type" : return element.Type;
                    }
                }
                return string.Empty;
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Returns {name, value} pairs for the three names GetAttribute knows. Input that is not a
        /// TextAccessElement fails the cast.
        /// </summary>
        public virtual object[] GetAttributes(object obj) {
            this.rwlock.EnterReadLock();
            try {
                var element    = (TextAccessElement)obj;
                var attributes = new List<string[]>();
                attributes.Add(new string[] { "id", element.Index.ToString() });
                attributes.Add(new string[] { "value", element.Text });
                attributes.Add(new string[] { "type", element.Type });

                return attributes.ToArray();
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        public virtual string GetName(object obj) {
            this.rwlock.EnterReadLock();
            try {
                if (obj is TextAccessElement)
                    return ((TextAccessElement)obj).Type;

                return string.Empty;
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        public virtual string GetValue(object obj) {
            this.rwlock.EnterReadLock();
            try {
                if (obj is TextAccessElement)
                    return ((TextAccessElement)obj).Text;

                return string.Empty;
            }
            finally {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// A separator already in the list is not added a second time.
        /// </summary>
        public void AddSentenceSeparate(string separateChar) {
            foreach (string exist in this.sentenceSeparateList) {
                if (separateChar.Equals(exist))
                    return;
            }
            this.sentenceSeparateList.Add(separateChar);
        }

        public void RemoveSentenceSeparate(string separateChar) {
            this.sentenceSeparateList.Remove(separateChar);
        }

        public void ClearSentenceSeparate() {
            this.sentenceSeparateList.Clear();
        }

        /// <summary>
        /// Restores six defaults: the ideographic full stop and comma, their halfwidth forms, the
        /// fullwidth comma and the ASCII comma.
        /// </summary>
        public void SetDefaultSentenceSeparate() {
            this.sentenceSeparateList.Clear();
            this.sentenceSeparateList.Add("。");
            this.sentenceSeparateList.Add("｡");
            this.sentenceSeparateList.Add("、");
            this.sentenceSeparateList.Add("､");
            this.sentenceSeparateList.Add("，");
            this.sentenceSeparateList.Add(",");
        }

        protected List<TextAccessElement>       textlist;
        protected ReaderWriterLockSlim          rwlock = new ReaderWriterLockSlim();
        protected List<string>                  sentenceSeparateList = new List<string>();

        /// <summary>
        /// Callers must hold the write lock, and both Load overrides take it first. Returns false
        /// only for null or empty text.
        /// </summary>
        protected bool LoadCore(string path) {
            if (string.IsNullOrEmpty(path))
                return false;

            if (!path.Equals(this.Path)) {
                bool    hasNewLine  = false;
                // A separator containing a regex metacharacter gets one backslash in front, so "."
                // becomes "\." and matches a literal dot.
                var     escapeRegex = new Regex(@"[\.\|\^\$\[\]\*\+\?\|\(\)\\]");
                var     separate    = "(";
                for (int loop = 0; loop < this.sentenceSeparateList.Count; loop++) {
                    if (loop != 0)
                        separate += "|";
                    if (escapeRegex.IsMatch(this.sentenceSeparateList[loop]))
                        separate += @"\" + this.sentenceSeparateList[loop];
                    else
                        separate += this.sentenceSeparateList[loop];
                    // "\r\n" as a separator turns on line splitting below. Otherwise line breaks
                    // are deleted and the whole text is treated as one line.
                    if ("\r\n".Equals(this.sentenceSeparateList[loop]))
                        hasNewLine = true;
                }
                separate += ")";
                // The three alternatives take text up to the first separator, then text up to each
                // following separator, then any tail without one. With the defaults, "AB。CD、EF"
                // gives "AB。", "CD、" and "EF".
                var sentenceRegex = new Regex(string.Format(@"^(.|\n)*?{0}|(.|\n)*?{0}|(.|\n)+$", separate));

                path = path.Replace("\xA0", " ");   // 改行コード以外の不正文字の除去
                var textlines = new List<string>();
                if (hasNewLine)
                    textlines.AddRange(path.Split(new string[] { "\r\n" }, System.StringSplitOptions.None));
                else
                    textlines.Add(path.Replace("\r\n", string.Empty));

                int index = 0;
                this.textlist.Clear();
                foreach (string textline in textlines) {
                    if (string.IsNullOrEmpty(textline))
                        continue;

                    var sentences = sentenceRegex.Matches(textline);
                    if (sentences != null) {
                        for (int loop = 0; loop < sentences.Count; loop++) {
                            var type = "text";
                            // Only the very first element of the load is a "section". The first
                            // piece of every later line is a "paragraph", and the rest are "text".
                            if (loop == 0)
                                type = (index <= 0) ? "section" : "paragraph";

                            if (type.Equals("text")) {
                                // A piece that is only a separator, like the second "。" in "AB。。",
                                // is appended to the previous element's text instead of becoming
                                // an element of its own.
                                if (this.sentenceSeparateList.Exists(find => find.Equals(sentences[loop].Value))) {
                                    this.textlist.Last().Text += sentences[loop].Value.Replace("\t", string.Empty);
                                    continue;
                                }
                            }
                            var text = sentences[loop].Value.Replace("\t", string.Empty);
                            // Tabs are removed, and a piece that becomes empty is dropped without
                            // using up an index.
                            if (!string.IsNullOrEmpty(text))
                                this.textlist.Add(new TextAccessElement(index++, text, type));
                        }
                    }
                }
                this.Path = path;
            }

            return true;
        }

        /// <summary>
        /// Type is "section", "paragraph" or "text" as set by LoadCore. IsParagraph is false for
        /// the leading section.
        /// </summary>
        public class TextAccessElement {
            public TextAccessElement(int index, string text, string type) {
                this.Index = index;
                this.Text = text;
                this.Type = type;
            }

            public int      Index   { get; set; }
            public string   Text    { get; set; }
            public string   Type    { get; set; }
            public bool     IsParagraph {
                get { return this.Type.Equals("paragraph"); }
            }

            public override string ToString() {
                return this.Text;
            }
        }
    }

    /// <summary>
    /// Load takes a real file path, and after a successful load Path holds that file path.
    /// </summary>
    public class TextFileAccess : TextAccess {
        public TextFileAccess() {
            this.TextEncoding = System.Text.Encoding.GetEncoding("Shift_JIS");
            this.LimitCount = 0;
            this.IsLimit = false;
        }

        public System.Text.Encoding TextEncoding { get; set; }

        /// <summary>
        /// Length in characters of the normalized text. It is set only on a successful load.
        /// </summary>
        public long TextLength { get; set; }

        /// <summary>
        /// Zero means no limit. When positive, a split that yields at least this many elements
        /// makes Load return false and sets IsLimit.
        /// </summary>
        public int LimitCount { get; set; }

        public bool IsLimit { get; set; }

        /// <summary>
        /// Every exception, such as a missing file, becomes a false return.
        /// </summary>
        public override bool Load(string path) {
            try {
                using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                using (var reader = new System.IO.StreamReader(stream, this.TextEncoding)) {
                    string text = reader.ReadToEnd();
                    IncompatibleCode.RemoveCode(ref text);
                    // Any run of CR and LF characters becomes one "\r\n", so "a\r\n\r\nb" turns
                    // into "a\r\nb" and blank lines disappear.
                    text = Regex.Replace(text, @"([\r]|[\n])+", "\r\n");
                    // The file is read outside the lock, and only the split and the state updates
                    // run under it.
                    this.rwlock.EnterWriteLock();
                    try {
                        if (this.LoadCore(text)) {
                            // For LimitCount 100, a split into 100 or more elements returns false,
                            // and those elements remain in textlist.
                            if (0 < this.LimitCount && this.LimitCount <= this.textlist.Count) {
                                this.IsLimit = true;
                                return false;
                            }
                            this.Path = path;
                            this.TextLength = text.Length;
                            return true;
                        }
                        return false;
                    }
                    finally {
                        this.rwlock.ExitWriteLock();
                    }
                }
            }
            catch (System.Exception) {
                return false;
            }
        }
    }
}
