// Stand-in for Velvevio.Utility.Device, the MTP (portable device) access library that the authoring
// tool uses to copy an exported EPUB onto a connected player (002 Commands/ProjectCommands.Backup,
// FileTransferring). A player is a device, and none is connected here: GetDevices lists none, so the
// code reports that no device was found.
using System.Collections.Generic;

namespace Velvevio.Utility.Device
{
    /// <summary>A connected portable device.</summary>
    public class Device
    {
        public string DeviceID { get; set; }

        public string Description { get; set; }
    }

    /// <summary>A folder or file on a device.</summary>
    public class DeviceObject
    {
        public string ObjectID { get; set; }

        public string ObjectName { get; set; }
    }

    public class MtpDevice
    {
        /// <summary>The connected devices: none.</summary>
        public List<Device> GetDevices()
        {
            return new List<Device>();
        }

        /// <summary>The top-level objects of a device; with no device connected there are none.</summary>
        public List<DeviceObject> GetContents(string deviceID)
        {
            return new List<DeviceObject>();
        }

        /// <summary>Copies a file into a folder of a device; with no device connected nothing is copied.</summary>
        public bool TransferFile(string deviceID, string parentObjectID, string filePath)
        {
            return false;
        }
    }
}
