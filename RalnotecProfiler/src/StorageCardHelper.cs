using System.IO;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Free space of the volume that holds the storage card folder, as a percentage of its size.
    /// </summary>
    public static class StorageCardHelper
    {
        public enum StorageStatus { OK = 0, Warning = 1, Alarm = 2, Unknown = 3 };

        /// <summary>
        /// Null when no volume holds the folder or its size cannot be read.
        /// </summary>
        public static int? AvailableStorageCardSpacePercent
        {
            get
            {
                try
                {
                    // The volume is the drive whose root is the longest start of the folder's
                    // full path, so a card mounted below the root is found before the root.
                    string path = Path.GetFullPath(SeperateFileDatastore.RootFolder);
                    DriveInfo volume = null;
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        if (path.StartsWith(drive.Name) && (volume == null || drive.Name.Length > volume.Name.Length))
                            volume = drive;
                    }
                    if (volume == null || volume.TotalSize <= 0) return null;

                    return (int)(volume.AvailableFreeSpace * 100 / volume.TotalSize);
                }
                catch (IOException)
                {
                    return null;
                }
            }
        }

        public static StorageStatus CurrentStorageStatus
        {
            get
            {
                int? percent = AvailableStorageCardSpacePercent;
                if (!percent.HasValue) return StorageStatus.Unknown;
                if (percent.Value < 10) return StorageStatus.Alarm;
                if (percent.Value < 20) return StorageStatus.Warning;
                return StorageStatus.OK;
            }
        }
    }
}
