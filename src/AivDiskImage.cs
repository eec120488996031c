/*
 * Presents a disk image reached through an AivDiskInitiation object as a sector-addressed
 * DiskImage. The constructors ask that object for the sector count and sector size, and allocate
 * two unmanaged buffers. ReadSectors and WriteSectors turn sector positions into byte offsets and
 * pass them to its read and write calls, and ReleaseLock closes the image. A shared
 * bDestroyingDisk flag, set by ReleaseLock and the finalizer, makes later reads return zero-filled
 * arrays and later writes do nothing. Reads share one unmanaged buffer and are serialized by an
 * interlocked flag, while writes use their own buffers and a separate busy flag.
 */
using System;
using System.IO;
using Utilities;
using System.Runtime.InteropServices;
using System.Threading;

namespace DiskAccessLibrary
{
    public class AivDiskImage : DiskImage
    {                        
        /// <summary>
        /// Runs at garbage collection: marks the disk as being destroyed and releases the two
        /// unmanaged buffers allocated by the constructor, which no other code here frees.
        /// </summary>
        ~AivDiskImage()
        {
            this.bDestroyingDisk = true;
            Marshal.FreeHGlobal(this.m_ptrBuffAryRead);
            Marshal.FreeHGlobal(this.m_ptrInt32Read);
        }
        /// <summary>
        /// Opens the image writable, using the sector size that GetTotalSector reports.
        /// </summary>
        public AivDiskImage(AivDiskInitiation aivDiskInit, ushort iDiskMntType, int nDiskIndex) : this(aivDiskInit, iDiskMntType, nDiskIndex, false)
        {
        }
        /// <summary>
        /// Once true, ReadSectors returns zero-filled arrays and WriteSectors skips the image; it
        /// is public and is set by ReleaseLock and the finalizer.
        /// </summary>
        public bool bDestroyingDisk = false;
        private bool m_isExclusiveLock;
        /// <summary>
        /// True while a write is in progress; checked and set as plain reads and writes, not
        /// atomically.
        /// </summary>
        private bool m_isBlockwrite = false;
        /// <summary>
        /// An int rather than a bool so that Interlocked.CompareExchange can use it; it is 1 while
        /// a read holds the shared buffer.
        /// </summary>
        private int m_isBlockRead = 0;
        private int m_nDiskIndex = -1;
        private ushort m_nDiskMountType = 1;
        private bool m_bIsReadOnly = false;
        private int m_bytesPerSector;
        private ulong m_lSerialNumber;
        private long m_size;
         public AivDiskInitiation m_aivDiskInit;
         private int[] m_bytesRead;
         /// <summary>
         /// Unmanaged buffer of AivDiskInitiation.m_databuffSize bytes that every read chunk lands
         /// in; the next pointer receives the byte count reported by the read call.
         /// </summary>
         private IntPtr m_ptrBuffAryRead;
         private IntPtr m_ptrInt32Read;

        public AivDiskImage(AivDiskInitiation aivDiskInit, ushort iDiskMntType, int nDiskIndex, bool isReadOnly) : base(aivDiskInit.m_imgInfo.wszImageFileFullPath, false)
        {
            Logger.WriteLogLine(string.Format("Initializing AivDiskImage with,  Disk[{0}]: MntType[{1}]: ReadOnly[{2}]", nDiskIndex, iDiskMntType, isReadOnly), 0, true);            
            
            bDestroyingDisk = false;
             m_aivDiskInit = aivDiskInit;
             m_nDiskIndex = nDiskIndex;
             m_nDiskMountType = iDiskMntType;
             m_bIsReadOnly = isReadOnly;

             m_bytesRead = new int[1];
             m_ptrBuffAryRead = Marshal.AllocHGlobal(AivDiskInitiation.m_databuffSize);              
             m_ptrInt32Read = Marshal.AllocHGlobal(sizeof(int));
              
            long u64Sector = 0;
            long u64SectorSize = 0;
            try
            {
               // GetTotalSector fills the sector count and sector size by reference; if it throws,
               // the failure is only logged and both stay 0, so Size and BytesPerSector come out
               // as 0.
               aivDiskInit.GetTotalSector(nDiskIndex, m_nDiskMountType, ref u64Sector, ref u64SectorSize);
            }
            catch (Exception)
            {
                Logger.WriteLogLine("**EXCEPTION FATAL ERROR**: thrown when getting GetTotalSector ", 0, true);
            }
            
            // Example: 2048 sectors of 512 bytes give a Size of 1,048,576 bytes.
            m_size = u64Sector * u64SectorSize;          
            m_bytesPerSector = (int)u64SectorSize;

            // The serial number is the clock reading at construction, expressed as a Windows file
            // time.
            m_lSerialNumber = (ulong)DateTime.Now.ToFileTime();
            Logger.WriteLogLine(string.Format("Setting disk serial number to [{0}]", m_lSerialNumber), 0, true);
        }

        public AivDiskImage(AivDiskInitiation aivDiskInit, ushort iDiskMntType, int nDiskIndex, int bytesPerSector) : this(aivDiskInit, iDiskMntType, nDiskIndex, bytesPerSector, false)
        {
        }
        
        /// <summary>
        /// Unlike the other constructor, this one does not catch GetTotalSector errors.
        /// BytesPerSector comes from the caller, while Size still uses the sector size that
        /// GetTotalSector reports.
        /// </summary>
        public AivDiskImage(AivDiskInitiation aivDiskInit, ushort iDiskMntType, int nDiskIndex, int bytesPerSector, bool isReadOnly) : base(aivDiskInit.m_imgInfo.wszImageFileFullPath, false)
        {
            bDestroyingDisk = false;
            m_aivDiskInit = aivDiskInit;
            m_nDiskIndex = nDiskIndex;
            m_bIsReadOnly = isReadOnly;
            m_nDiskMountType = iDiskMntType;


            m_bytesRead = new int[1];
            m_ptrBuffAryRead = Marshal.AllocHGlobal(AivDiskInitiation.m_databuffSize);
            m_ptrInt32Read = Marshal.AllocHGlobal(sizeof(int));

            long u64Sector = 0;
            long u64SectorSize = 0;
            aivDiskInit.GetTotalSector(nDiskIndex, m_nDiskMountType, ref u64Sector, ref u64SectorSize);
            m_size = u64Sector * u64SectorSize;
            m_bytesPerSector = bytesPerSector;
            m_lSerialNumber = (ulong)DateTime.Now.ToFileTime();
        }

        /// <summary>
        /// Only an in-memory flag: returns true for the first caller and false until ReleaseLock
        /// clears it; no lock is taken on the image file.
        /// </summary>
        public override bool ExclusiveLock()
        {
            if (!m_isExclusiveLock)
            {
                m_isExclusiveLock = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets bDestroyingDisk before closing the image so that reads and writes arriving
        /// afterwards skip the closed image; nothing in this class reopens it.
        /// </summary>
        public override bool ReleaseLock()
        {
            this.bDestroyingDisk = true;

            m_isExclusiveLock = false;

            m_aivDiskInit.CloseImageFile();

            return true;
        }

        public override byte[] ReadSectors(long sectorIndex, int sectorCount)
        {
            // read block until to make sure disk collision won't happen
            // Waits for another read to finish, since all reads share one unmanaged buffer; the
            // flag is taken in one step, so two reads never both see it free.
            while (Interlocked.CompareExchange(ref m_isBlockRead, 1, 0) != 0)
            {
                Logger.WriteLogLine("Read Block Collusion", 0, true);
                Thread.Sleep(10);
            }
            // Block reading until this function is done
            try
            {
                // Example: sectorIndex 10, sectorCount 8 and 512-byte sectors give a 4096-byte
                // result read from byte offset 5120.
                uint buffSize = (uint)(sectorCount * BytesPerSector);
                ulong u64Offset = ((ulong)sectorIndex * (ulong)BytesPerSector);            
                byte[] aryBuffer = new byte[buffSize];
            
                // While the disk is being destroyed, the zero-filled array of the requested size
                // is returned without touching the image.
                if (!bDestroyingDisk)
                {
                    CheckBoundaries(sectorIndex, sectorCount);

                    uint nCopied = 0;
                    do
                    {
                        ulong u64ChunkOffset = u64Offset + nCopied;
                        int nTry = 0;
                        // Up to six attempts per chunk; the loop ends after the first call that does
                        // not throw, and the sixth failure is passed on to the caller.
                        do
                        {
                            nTry++;
                            try
                            {
                                if (Logger.m_nLogLevel >= 2) 
                                    Logger.WriteLogLine(string.Format("--Read Block: DiskIndex[{5}], taskGuid[{6}],SectorIndex[0x{0:X}], SectorCount[0x{1:X}], u64OffsetBytes[0x{2:X}], SizeBytes[0x{3:X}], didReadBytes[0x{4:X}]", sectorIndex, sectorCount, u64ChunkOffset, AivDiskInitiation.m_databuffSize, m_bytesRead[0], m_nDiskIndex,m_aivDiskInit.m_strThreadGUID), 2, true);

                                // Each call asks for a full buffer of m_databuffSize bytes at the
                                // chunk offset, even when fewer bytes remain; only the needed part
                                // is copied out below.
                                m_aivDiskInit.refReadSecImageBytsLocal(m_aivDiskInit.m_strThreadGUID, m_nDiskMountType, m_nDiskIndex, u64ChunkOffset, m_ptrBuffAryRead, (uint)AivDiskInitiation.m_databuffSize, m_ptrInt32Read);

                                if (Logger.m_nLogLevel >= 2) Logger.WriteLogLine("--finish read", 2, true);                                                

                            }
                            catch (Exception)
                            {
                                Logger.WriteLogLine("Read failed, trying again.", 0, true);
                                Logger.WriteLogLine(string.Format("FUNCTIONNUM:{5}, Guid:[{0}], nDiskInDex[{1}], offset [{2:X}], ImageFile:[{3}], Read Try:[{4}]", m_aivDiskInit.m_strThreadGUID, m_nDiskIndex, u64ChunkOffset, m_aivDiskInit.m_obNewImageInfo.wszImageFileFullPath, nTry, m_aivDiskInit.m_nFuncNum), 0, true);
                                if (5 < nTry)
                                    throw;
                                continue;
                               
                            }
                            break;
                        } while (true);

                        // With a 1024-byte buffer, for instance, a 4096-byte request takes four
                        // calls at offsets +0, +1024, +2048 and +3072, and a 1500-byte request
                        // copies 1024 then 476 bytes. With sectorCount 0 the loop still makes one
                        // read call and copies nothing.
                        uint nChunk = Math.Min((uint)AivDiskInitiation.m_databuffSize, buffSize - nCopied);
                        // The reported byte count is kept only for the next log line; the copy
                        // length does not depend on it.
                        Marshal.Copy(m_ptrInt32Read, m_bytesRead, 0, 1);
                        Marshal.Copy(m_ptrBuffAryRead, aryBuffer, (int)nCopied, (int)nChunk);
                        nCopied += nChunk;
                    } while (nCopied < buffSize);
                    if (Logger.m_nLogLevel == 4) Logger.HexDumpLog(aryBuffer, 4, 16);
                }
                return aryBuffer;
            }
            finally
            {
                // This is to free up the block once out of scope, also when the read throws.
                Interlocked.Exchange(ref m_isBlockRead, 0);
            }
        }


        public override void WriteSectors(long sectorIndex, byte[] data)
        {
            // On a read-only disk the write is dropped with only a log line, and no error reaches
            // the caller.
            if (m_bIsReadOnly)
            {
                Logger.WriteLogLine("Write called on, skipping for readonly", 0, true);
                return;
            }

            // write block until to make sure disk collision won't happen
            int nCount = 0;
            // Polls the busy flag every 10 ms; after 500 polls, about five seconds, it stops
            // waiting and goes on with the write.
            while (m_isBlockwrite)
            {
                Logger.WriteLogLine("Write Block Collusion", 0, true);
                Thread.Sleep(10);
                nCount++;
                if (500 == nCount)
                    break;
            }

            // Block writing until this function is done
            m_isBlockwrite = true;


            uint buffSize              = (uint)data.Length;
            // The data length is passed through as is and is not checked to be a whole number of
            // sectors.
            ulong u64Offset             = ((ulong)sectorIndex * (ulong)BytesPerSector);
            
            
            if (!bDestroyingDisk)
            { 
                // Fresh unmanaged buffers are allocated for each write and freed on both the
                // success and the failure path.
                IntPtr ptrBuffAry           = Marshal.AllocHGlobal((int)buffSize);
                IntPtr ptrIntWritten        = Marshal.AllocHGlobal(sizeof(int));

                // Marshal.SizeOf of a byte is 1, so this equals data.Length; an empty array throws
                // at data[0].
                int sizeConvert         = Marshal.SizeOf(data[0]) * data.Length;
                Marshal.Copy(data, 0, ptrBuffAry, sizeConvert);
                
                int nTry = 0;
                // Exactly one attempt is made; a failure is logged and passed on to the caller.
                do
                {
                    nTry++;
                    try
                    {
                        if (Logger.m_nLogLevel >= 1) Logger.WriteLogLine(string.Format("----Write block, Offset [{0:X}], ByteSize:[{1}], ThreadGuid:[{2}], MountType:[{3}], DiskIndex[{4}] ", u64Offset, data.Length, m_aivDiskInit.m_strThreadGUID, m_nDiskMountType, m_nDiskIndex), 1, true);

                        m_aivDiskInit.reWriteImageBytesLocal(m_aivDiskInit.m_strThreadGUID, m_nDiskMountType, m_nDiskIndex, u64Offset, ptrBuffAry, (uint)sizeConvert, ptrIntWritten);
                        
                        if (Logger.m_nLogLevel >= 1) Logger.WriteLogLine("----finish write", 1, true);

                        if (Logger.m_nLogLevel == 3) Logger.HexDumpLog(data, 3, 16);  //will spam a lot of data if enabled

                    }
                    catch (Exception e)
                    {
                        Logger.WriteLogLine(string.Format("Write failed, Exception thrown: [{0}]", e.ToString()), 0, true);
                        Logger.WriteLogLine(string.Format("Guid:[{0}], nDiskInDex[{1}], offset [{2:X}], ImageFile:[{3}], Write Try:[{4}]", m_aivDiskInit.m_strThreadGUID, m_nDiskIndex, u64Offset, m_aivDiskInit.m_obNewImageInfo.wszImageFileFullPath, nTry), 0, true);
                        Marshal.FreeHGlobal(ptrBuffAry);
                        Marshal.FreeHGlobal(ptrIntWritten);
                        // The busy flag is cleared before rethrowing so that later writes do not
                        // wait on it.
                        m_isBlockwrite = false;
                        throw;
                    }
                    break;
                } while (true);
                Marshal.FreeHGlobal(ptrBuffAry);
                Marshal.FreeHGlobal(ptrIntWritten);
            }
            // This is to free up the block once out of scope.
            m_isBlockwrite = false;
        }

        /// <summary>
        /// Does nothing, so Size stays as set in the constructor.
        /// </summary>
        public override void Extend(long numberOfAdditionalBytes)
        {}

        public override int BytesPerSector
        {
            get
            {
                return m_bytesPerSector;
            }
        }

        public override ulong SerialNumber
        {
            get
            {
                return m_lSerialNumber;
            }
        }

        public override long Size
        {
            get
            {
                return m_size;
            }
        }

        /// <summary>
        /// Uses AivDiskInitiation.DefaultBytesPerSector; the result is a RawDiskImage over the new
        /// file, not an AivDiskImage.
        /// </summary>
        public static RawDiskImage Create(string path, long size)
        {
            return Create(path, size, AivDiskInitiation.DefaultBytesPerSector);
        }
        
        internal static RawDiskImage Create(string path, long size, int bytesPerSector)
        {
            // Example: a size of 1000 with 512-byte sectors leaves a remainder of 488 and is
            // rejected.
            if ((size % bytesPerSector) > 0)
            {
                throw new ArgumentException("size must be a multiple of bytesPerSector");
            }

            // FileMode.Create replaces any existing file at path, and FileShare.None keeps others
            // out while the length is set.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);

            try
            {
                // If SetLength throws an IOException, the file is closed and its deletion
                // attempted, ignoring a delete IOException, and the first error is rethrown.
                fs.SetLength(size);
            }
            catch (IOException)
            {
                fs.Close();
                try
                {
                    File.Delete(path);
                }
                catch (IOException)
                {
                }
                throw;
            }
            fs.Close();

            return new RawDiskImage(path, bytesPerSector);
        }
    }
}
