/*
 * Groups the OPF, navigation-document and container creators behind INaviConverter. CreateNaviFile
 * derives all three paths from the OPF path, and SetNaviStructure lays out each file and lists all
 * three in the OPF. Section and skippable entries go to the navigation document only. Content
 * files collected by the converter are listed in the OPF through SetContentFile, and SetOpfFile
 * hands the OPF path to the container.
 */
namespace Velvevio.Utility.Content.Single.Convert.EPUB3
{
    using System;
    using System.IO;

    using Velvevio.Utility.Content.Element;
    using Velvevio.Utility.Content.Single.Convert.Core;

    public class EPUB3NaviConverter : INaviConverter
    {
        protected string ncxPath;

        /// <summary>OpfCreatorオブジェクト</summary>
        protected OpfCreator opfCreator;

        /// <summary>NcxCreatorオブジェクト</summary>
        protected NcxCreator ncxCreator;

        /// <summary>ContainerCreatorオブジェクト</summary>
        protected ContainerCreator containerCreator;

        public EPUB3NaviConverter()
        {
            this.opfCreator = new OpfCreator();
            this.ncxCreator = new NcxCreator();
            this.containerCreator = new ContainerCreator();
        }

        public string NcxName { get; protected set; }

        public OpfCreator OpfCreator
        {
            get { return this.opfCreator; }
        }

        public NcxCreator NcxCreator
        {
            get { return this.ncxCreator; }
        }

        public ContainerCreator ContainerCreator
        {
            get { return this.containerCreator; }
        }

        public virtual bool CreateNaviFile(string naviPath)
        {
            // NCXファイルのパスを予め生成しておく
            this.ncxPath = Path.GetDirectoryName(naviPath).TrimEnd(new char[] { Path.DirectorySeparatorChar }) + 
                Path.DirectorySeparatorChar + 
                "OEBPS" +
                Path.DirectorySeparatorChar + "text" + Path.DirectorySeparatorChar + "navigation.xhtml";

            // NcxName holds the file name alone, navigation.xhtml.
            this.NcxName = Path.GetFileName(this.ncxPath);

            // e.g. C:\out\book\content.opf gives C:\out\book\OEBPS\text\navigation.xhtml and
            // C:\out\book\container.xml; TrimEnd keeps a trailing separator from being doubled.
            string cont = Path.GetDirectoryName(naviPath).TrimEnd(new char[]{ Path.DirectorySeparatorChar }) + Path.DirectorySeparatorChar + "container.xml";

            // The && chain stops at the first failure, so once one file fails the later ones are
            // not created.
            if (this.opfCreator.CreateFile(naviPath) &&
                this.ncxCreator.CreateFile(this.ncxPath) &&
                this.containerCreator.CreateFile(cont))
            {
                return true;
            }

            return false;
        }

        public virtual bool CloseNaviFile(bool save)
        {
            // The save flag and the close results are not used: all three creators are closed and
            // true is returned.
            this.opfCreator.CloseFile();
            this.ncxCreator.CloseFile();
            this.containerCreator.CloseFile();

            return true;
        }

        /// <summary>
        /// ナビゲーションファイルの構造を設定します。
        /// </summary>
        /// <returns>ナビゲーションファイルの構造設定に成功すれば true、そうでなければ false</returns>
        public virtual bool SetNaviStructure()
        {
            // Every structure must exist before the OPF lists files. The navigation document, the
            // OPF itself and container.xml are entered with a play time of 0.
            if (this.opfCreator.SetStructure() &&
                this.ncxCreator.SetStructure() &&
                this.containerCreator.SetStructure() &&
                this.opfCreator.SetContentFile(this.ncxCreator.Path, 0) &&
                this.opfCreator.SetContentFile(this.opfCreator.Path, 0) &&
                this.opfCreator.SetContentFile(this.containerCreator.Path, 0))
            {
                return true;
            }

            return false;
        }

        public virtual bool SetNaviInfo(ContentInfo contentInfo)
        {
            if (this.opfCreator.SetContentInfo(contentInfo) &&
                this.ncxCreator.SetContentInfo(contentInfo) &&
                this.containerCreator.SetContentInfo(contentInfo))
            {
                return true;
            }

            return false;
        }

        public virtual bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // Sections and skippable items go to the navigation document only; the OPF and the
            // container are untouched.
            return this.ncxCreator.AddSectionElement(section, phrase, naviID, syncName, syncID);
        }

        public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            return this.ncxCreator.AddSkippableElement(skippable, phrase, naviID, syncName, syncID);
        }

        public virtual bool AddBlockElement(BlockElement block, BaseElement phrase, string naviID, string syncName, string syncID)
        {
            // Block elements add nothing to navigation.
            return true;
        }

        public virtual bool SetContentFile(string path)
        {
            // Files without a play time are listed with 0.
            return this.opfCreator.SetContentFile(path, 0);
        }

        public virtual bool SetContentFile(string path, long playTime)
        {
            return this.opfCreator.SetContentFile(path, playTime);
        }

        public virtual bool SetOpfFile(string path)
        {
            return this.containerCreator.SetContentFile(path);
        }
    }
}
