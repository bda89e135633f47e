// Stand-in for the IMAPI2FS interop (Windows' file system image COM API) that the authoring tool's CD
// writer (002 Utility/CDWriteIMAPI2) builds its disc image with, with the members it calls. As in
// IMAPI2.cs, the class id names no registered COM class, so no image is built here.
namespace IMAPI2FS
{
    public static class GuidList
    {
        public const string CLSID_MsftFileSystemImage = "5c1c5f0a-5c2e-4a51-8e3c-2d3f4e0b7a21";
    }

    /// <summary>Same names and values as IMAPI2.IMAPI_MEDIA_PHYSICAL_TYPE.</summary>
    public enum IMAPI_MEDIA_PHYSICAL_TYPE
    {
        IMAPI_MEDIA_TYPE_CDR = 1,
        IMAPI_MEDIA_TYPE_CDRW = 2,
    }

    [System.Flags]
    public enum FsiFileSystems
    {
        FsiFileSystemISO9660 = 0x1,
        FsiFileSystemJoliet = 0x2,
    }

    /// <summary>The recorder as the image sees it.</summary>
    public interface IDiscRecorder2
    {
    }

    /// <summary>A file's content stream added to the image.</summary>
    public interface FsiStream
    {
    }

    /// <summary>A folder of the image.</summary>
    public interface IFsiDirectoryItem
    {
        void AddTree(string sourceDirectory, bool includeBaseDirectory);

        void AddFile(string path, FsiStream fileData);
    }

    /// <summary>The built image.</summary>
    public interface IFileSystemImageResult
    {
        int TotalBlocks { get; }

        /// <summary>The image's data, for IMAPI2 MsftDiscFormat2Data.Write.</summary>
        FsiStream ImageStream { get; }
    }

    /// <summary>A disc image being built.</summary>
    public interface IFileSystemImage
    {
        void ChooseImageDefaults(IDiscRecorder2 discRecorder);

        void ChooseImageDefaultsForMediaType(IMAPI_MEDIA_PHYSICAL_TYPE value);

        FsiFileSystems FileSystemsToCreate { get; set; }

        string VolumeName { get; set; }

        IFsiDirectoryItem Root { get; }

        int FreeMediaBlocks { get; }

        IFileSystemImageResult CreateResultImage();
    }

    public interface MsftFileSystemImage : IFileSystemImage
    {
    }
}
