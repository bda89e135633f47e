// Stand-in for the IMAPI2 interop (Windows' disc recording COM API) that the authoring tool's CD
// writer (002 Utility/CDWriteIMAPI2) drives, with the members it calls and those of the burn that its
// Update_Write handler serves (Write, the Update event). The progress arguments and the Update
// delegate are 002's own IMAPI2/IMAPI2.cs, built into this project (see IMAPI2.csproj). A recorder is
// a device, and none is here: the class ids below name no registered COM class, so creating a disc
// master, recorder or format object fails and CDWriteIMAPI2 finds no recorder (PrepareDevice returns
// 0, the checks return false).
using System;

namespace IMAPI2
{
    /// <summary>Class ids that CDWriteIMAPI2 creates its objects by.</summary>
    public static class GuidList
    {
        public const string CLSID_MsftDiscMaster2 = "5c1c5f0a-5c2e-4a51-8e3c-2d3f4e0b7a11";
        public const string CLSID_MsftDiscRecorder2 = "5c1c5f0a-5c2e-4a51-8e3c-2d3f4e0b7a12";
        public const string CLSID_MsftDiscFormat2Data = "5c1c5f0a-5c2e-4a51-8e3c-2d3f4e0b7a13";
    }

    /// <summary>Disc profiles a recorder supports (IDiscRecorder2.SupportedProfiles).</summary>
    public enum IMAPI_PROFILE_TYPE
    {
        IMAPI_PROFILE_TYPE_CD_RECORDABLE = 1,
        IMAPI_PROFILE_TYPE_CD_REWRITABLE = 2,
    }

    /// <summary>The kind of disc in the recorder. IMAPI2FS has the same enum, and CDWriteIMAPI2 casts by number.</summary>
    public enum IMAPI_MEDIA_PHYSICAL_TYPE
    {
        IMAPI_MEDIA_TYPE_CDR = 1,
        IMAPI_MEDIA_TYPE_CDRW = 2,
    }

    /// <summary>The recorders of the machine, by unique id.</summary>
    public interface IDiscMaster2
    {
        int Count { get; }

        string this[int index] { get; }
    }

    public interface MsftDiscMaster2 : IDiscMaster2
    {
    }

    /// <summary>One recorder.</summary>
    public interface IDiscRecorder2
    {
        void InitializeDiscRecorder(string recorderUniqueId);

        string VendorId { get; }

        string ProductId { get; }

        /// <summary>The IMAPI_PROFILE_TYPE values the recorder supports.</summary>
        Array SupportedProfiles { get; }
    }

    public interface MsftDiscRecorder2 : IDiscRecorder2
    {
    }

    /// <summary>Writes a data disc on a recorder.</summary>
    public interface MsftDiscFormat2Data
    {
        IDiscRecorder2 Recorder { get; set; }

        bool IsRecorderSupported(IDiscRecorder2 recorder);

        IMAPI_MEDIA_PHYSICAL_TYPE CurrentPhysicalMediaType { get; }

        bool MediaPhysicallyBlank { get; }

        Array SupportedWriteSpeeds { get; }

        void SetWriteSpeed(int requestedSectorsPerSecond, bool rotationTypeIsPureCAV);

        /// <summary>Burns an image (IMAPI2FS IFileSystemImageResult.ImageStream), raising Update as it goes.</summary>
        void Write(IMAPI2FS.FsiStream data);

        /// <summary>Write progress: the format object and an IDiscFormat2DataEventArgs.</summary>
        event DDiscFormat2DataEvents_UpdateEventHandler Update;

        void CancelWrite();
    }

    /// <summary>Base of the write progress arguments (002's IDiscFormat2DataEventArgs).</summary>
    public interface IWriteEngine2EventArgs
    {
    }

    /// <summary>
    /// IMAPI2/IMAPI2.cs marks its types [TypeIdentifier], as the compiler does for interop types it
    /// embeds in the assembly that uses them. Built into this assembly they would be taken for such
    /// embedded copies and be invisible to 002 (CS1748), so inside namespace IMAPI2 the attribute
    /// binds to this one, which means nothing; the file itself is left as it is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
        }
    }
}
