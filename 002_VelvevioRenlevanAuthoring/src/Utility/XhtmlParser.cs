using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// Holds one XHTML document loaded from a file path as LINQ to XML, the counterpart of
    /// HtmlParser (MSHTML) for the project's XHTML files. Close and Dispose release it.
    /// </summary>
    public class XhtmlParser : IDisposable
    {
        protected XDocument document;

        /// <summary>
        /// XHTMLドキュメント
        /// </summary>
        public XDocument Document
        {
            get
            {
                return document;
            }
        }

        /// <summary>
        /// ドキュメント閉じる
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// XHTMLドキュメントの作成
        /// </summary>
        /// <param name="path">パス</param>
        public void Parse(string path)
        {
            // The doctype is kept but no external DTD is fetched. Whitespace is kept as it is in
            // the file, so a save changes only what the caller edited.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                document = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
            }
        }

        /// <summary>
        /// XHTMLドキュメントの保存
        /// </summary>
        /// <param name="path">保存先</param>
        public void SaveXHTMLDocument(string path)
        {
            // UTF8 で書き出す
            using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                document.Save(writer, SaveOptions.DisableFormatting);
            }
        }

        /// <summary>
        /// ドキュメント閉じる
        /// </summary>
        public void Close()
        {
            document = null;
        }
    }
}
