// Stand-in for the DiskAccessLibrary disk library, which no registry here serves: a disk whose
// byte N is byte N of a plain file.
using System;
using System.IO;

namespace DiskAccessLibrary
{
    public class RawDiskImage : DiskImage
    {
        private int m_bytesPerSector;
        private bool m_isExclusiveLock;

        public RawDiskImage(string path, int bytesPerSector) : base(path, false)
        {
            m_bytesPerSector = bytesPerSector;
        }

        /// <summary>
        /// Only a flag is set here, and no file handle is opened or held. The library's
        /// RawDiskImage opens the file when taking this lock, and this stub does not.
        /// </summary>
        public override bool ExclusiveLock()
        {
            if (m_isExclusiveLock)
                return false;
            m_isExclusiveLock = true;
            return true;
        }

        public override bool ReleaseLock()
        {
            bool wasLocked = m_isExclusiveLock;
            m_isExclusiveLock = false;
            return wasLocked;
        }

        public override byte[] ReadSectors(long sectorIndex, int sectorCount)
        {
            CheckBoundaries(sectorIndex, sectorCount);
            byte[] buffer = new byte[sectorCount * m_bytesPerSector];
            using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(sectorIndex * m_bytesPerSector, SeekOrigin.Begin);
                int offset = 0;
                int read;
                while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    offset += read;
            }
            return buffer;
        }

        public override void WriteSectors(long sectorIndex, byte[] data)
        {
            CheckBoundaries(sectorIndex, data.Length / m_bytesPerSector);
            using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                stream.Seek(sectorIndex * m_bytesPerSector, SeekOrigin.Begin);
                stream.Write(data, 0, data.Length);
            }
        }

        public override void Extend(long numberOfAdditionalBytes)
        {
            using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                stream.SetLength(stream.Length + numberOfAdditionalBytes);
        }

        public override int BytesPerSector
        {
            get { return m_bytesPerSector; }
        }

        public override long Size
        {
            get { return new FileInfo(Path).Length; }
        }

        public override ulong SerialNumber
        {
            get { return 0; }
        }
    }
}
