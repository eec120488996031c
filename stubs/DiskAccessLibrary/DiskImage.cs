// Stand-in for the DiskAccessLibrary disk library, which no registry here serves: only the
// members that AivDiskImage calls or overrides.
using System;

namespace DiskAccessLibrary
{
    /// <summary>
    /// A disk kept in an image file.
    /// </summary>
    public abstract class DiskImage
    {
        public DiskImage(string path, bool isReadOnly)
        {
            Path = path;
            IsReadOnly = isReadOnly;
        }

        public string Path { get; private set; }

        public bool IsReadOnly { get; private set; }

        public abstract bool ExclusiveLock();

        public abstract bool ReleaseLock();

        public abstract byte[] ReadSectors(long sectorIndex, int sectorCount);

        public abstract void WriteSectors(long sectorIndex, byte[] data);

        public abstract void Extend(long numberOfAdditionalBytes);

        public abstract int BytesPerSector { get; }

        public abstract long Size { get; }

        public abstract ulong SerialNumber { get; }

        /// <summary>
        /// Throws when the sectors asked for do not all lie on the disk.
        /// </summary>
        public void CheckBoundaries(long sectorIndex, int sectorCount)
        {
            if (sectorIndex < 0 || sectorCount < 0 || sectorIndex + sectorCount > Size / BytesPerSector)
            {
                throw new ArgumentOutOfRangeException("sectorIndex", "Attempted to access data outside of disk");
            }
        }
    }
}
