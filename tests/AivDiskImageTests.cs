/*
 * Tests AivDiskInitiation and AivDiskImage together against real image files. Each test writes a
 * random image into its own temp folder, which also serves as the aix folder, opens the image with
 * InitAivImage and reads or writes through AivDiskImage. Each AivDiskInitiation that opened is
 * kept in m_opened, so Dispose can call CloseImageFile on it before deleting the folder. Two tests
 * replace the instance's read or write delegate with a wrapper, to control timing or to inject
 * failures; they expect AivDiskImage to call whatever delegate is current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DiskAccessLibrary;
using Xunit;

namespace AivDisk.Tests
{
    /// <summary>
    /// Mounts image files that each test makes, through AivDiskInitiation and then AivDiskImage,
    /// as the disk server does.
    /// </summary>
    public class AivDiskImageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly List<AivDiskInitiation> m_opened = new List<AivDiskInitiation>();

        public AivDiskImageTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            foreach (AivDiskInitiation aivDiskInit in m_opened)
                aivDiskInit.CloseImageFile();
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// This helper is internal and static so that FileSizeMonitorTests can build the same
        /// one-disk parameters: disk 0 of type 0.
        /// </summary>
        internal static AIVDISKINITPARAM Parameters(string strImagePath, string strAixPath, bool bReadOnly)
        {
            return new AIVDISKINITPARAM
            {
                strTargetName = "AivDiskTests",
                strImagePath = strImagePath,
                strAixPath = strAixPath,
                nNumDisk = 1,
                nDiskListAry = new int[] { 0 },
                nAryDiskListType = new int[] { 0 },
                bReadOnly = bReadOnly
            };
        }

        private string ImagePath
        {
            get { return Path.Combine(m_folder, "disk.img"); }
        }

        private byte[] MakeImage(int nLength)
        {
            byte[] data = new byte[nLength];
            // The generator is seeded with the length, so equal lengths give equal bytes. Random
            // content also keeps zeros or a wrong offset from matching by chance.
            new Random(nLength).NextBytes(data);
            File.WriteAllBytes(ImagePath, data);
            return data;
        }

        private AivDiskInitiation Mount(int nFuncNum, ref string strAixFile)
        {
            AivDiskInitiation aivDiskInit = new AivDiskInitiation();
            aivDiskInit.m_nFuncNum = nFuncNum;
            // A mount joins m_opened only after InitAivImage succeeds, so Dispose closes only
            // images that opened.
            Assert.True(aivDiskInit.InitAivImage(Parameters(ImagePath, m_folder, false), ref strAixFile));
            m_opened.Add(aivDiskInit);
            return aivDiskInit;
        }

        private AivDiskInitiation Mount()
        {
            string strAixFile = "";
            return Mount(0, ref strAixFile);
        }

        [Fact]
        public void OpeningAnImageGivesItsAixFileAndGeometry()
        {
            MakeImage(1048576);
            string strAixFile = "";
            AivDiskImage disk = new AivDiskImage(Mount(0, ref strAixFile), 1, 0);

            Assert.True(File.Exists(strAixFile));
            Assert.Equal(Path.GetFullPath(m_folder), Path.GetDirectoryName(strAixFile));
            // 1048576 bytes at 512 bytes a sector is 2048 sectors.
            Assert.Equal(1048576, disk.Size);
            Assert.Equal(512, disk.BytesPerSector);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(47)]
        public void ReadReturnsTheImageBytesAcrossChunks(int nFuncNum)
        {
            byte[] data = MakeImage(3 * 1048576);
            string strAixFile = "";
            AivDiskImage disk = new AivDiskImage(Mount(nFuncNum, ref strAixFile), 1, 0);

            // 3 MiB is 6144 sectors. Reading from sector 1 asks for 6143 sectors, which is 3145216
            // bytes, and Skip(512) gives the same count. The read runs once with m_nFuncNum 0 and
            // once with 47.
            Assert.Equal(data.Skip(512).ToArray(), disk.ReadSectors(1, data.Length / 512 - 1));
        }

        [Fact]
        public void WriteReadsBackUnlessTheDiskIsReadOnly()
        {
            MakeImage(1048576);
            AivDiskInitiation aivDiskInit = Mount();
            byte[] written = Enumerable.Repeat((byte)0xA5, 1024).ToArray();
            // Writes two sectors of 0xA5 at sector 2, which is bytes 1024 to 2047.
            new AivDiskImage(aivDiskInit, 1, 0).WriteSectors(2, written);

            // The fourth argument true marks the disk read-only. This write of zeros is not
            // expected to throw, but it must leave the 0xA5 bytes in place, both through a read
            // and in the file itself.
            new AivDiskImage(aivDiskInit, 1, 0, true).WriteSectors(2, new byte[1024]);

            Assert.Equal(written, new AivDiskImage(aivDiskInit, 1, 0).ReadSectors(2, 2));
            Assert.Equal(written, File.ReadAllBytes(ImagePath).Skip(1024).Take(1024).ToArray());
        }

        [Fact]
        public void ReadAfterReleaseLockReturnsZeros()
        {
            MakeImage(1048576);
            AivDiskImage disk = new AivDiskImage(Mount(), 1, 0);
            disk.ExclusiveLock();
            disk.ReleaseLock();

            // The image is random, so all zeros show that reads after ReleaseLock do not return
            // image data.
            Assert.Equal(new byte[1024], disk.ReadSectors(0, 2));
        }

        [Fact]
        public void BytesPerSectorConstructorReadsTheGivenDisk()
        {
            byte[] data = MakeImage(1048576);
            // This overload takes 512 as the bytes per sector and must give the same size and data
            // as the default.
            AivDiskImage disk = new AivDiskImage(Mount(), 1, 0, 512);

            Assert.Equal(1048576, disk.Size);
            Assert.Equal(data.Skip(512).Take(512).ToArray(), disk.ReadSectors(1, 1));
        }

        [Fact]
        public void ImageThatDoesNotOpenFailsAndCreatesNothing()
        {
            string strAixFile = "";
            // No image was made, so the open must fail and leave no aix file in the folder.
            Assert.False(new AivDiskInitiation().InitAivImage(Parameters(ImagePath, m_folder, false), ref strAixFile));
            Assert.Empty(Directory.GetFiles(m_folder));
        }

        [Fact]
        public void LongTargetNameOpens()
        {
            MakeImage(1048576);
            AIVDISKINITPARAM initAivParams = Parameters(ImagePath, m_folder, true);
            // A 300-character target name on a read-only mount must still open.
            initAivParams.strTargetName = new string('T', 300);
            AivDiskInitiation aivDiskInit = new AivDiskInitiation();
            string strAixFile = "";

            Assert.True(aivDiskInit.InitAivImage(initAivParams, ref strAixFile));
            m_opened.Add(aivDiskInit);
        }

        [Fact]
        public async Task ReadPastTheEndThrowsAndLeavesLaterReadsFree()
        {
            MakeImage(1048576);
            AivDiskImage disk = new AivDiskImage(Mount(), 1, 0);

            // Sectors 2047 and 2048 end past the 2048-sector disk. The read on another thread must
            // then finish within 2 s, so the failed read must leave nothing held that blocks later
            // reads.
            Assert.Throws<ArgumentOutOfRangeException>(() => disk.ReadSectors(2047, 2));
            Task<byte[]> read = Task.Run(() => disk.ReadSectors(0, 1));
            Assert.Same(read, await Task.WhenAny(read, Task.Delay(2000)));
        }

        [Fact]
        public async Task ConcurrentReadsEachGetTheirOwnSectors()
        {
            byte[] data = MakeImage(1048576);
            AivDiskInitiation aivDiskInit = Mount();
            AivDiskImage disk = new AivDiskImage(aivDiskInit, 1, 0);
            // The original delegate is kept so the wrapper can still do the real read.
            AivDiskInitiation.NJReadOneDiskAbsoluteInImage read = aivDiskInit.refReadSecImageBytsLocal;
            ManualResetEvent firstRead = new ManualResetEvent(false);
            ManualResetEvent secondRead = new ManualResetEvent(false);
            // The read of sector 0 holds on to the buffer until sector 1 has been read, or 7 s pass.
            aivDiskInit.refReadSecImageBytsLocal = (strGuid, bIsDiskOrVolume, iDiskIndex, u64Offset, pBuffer, u32Size, pSize) =>
            {
                uint uiRet = read(strGuid, bIsDiskOrVolume, iDiskIndex, u64Offset, pBuffer, u32Size, pSize);
                // Offset 0 is the read of sector 0. It signals that it has its data, then waits
                // for the read of sector 1, so that read completes while this one is still inside
                // the delegate.
                if (u64Offset == 0)
                {
                    firstRead.Set();
                    secondRead.WaitOne(7000);
                }
                else
                    secondRead.Set();
                return uiRet;
            };

            Task<byte[]> first = Task.Run(() => disk.ReadSectors(0, 1));
            // Sector 1 is read only once the first read is inside the delegate; first returns
            // sector 0's bytes only if the two reads do not share a buffer.
            firstRead.WaitOne();
            Task<byte[]> second = Task.Run(() => disk.ReadSectors(1, 1));

            Assert.Equal(data.Take(512).ToArray(), await first);
            Assert.Equal(data.Skip(512).Take(512).ToArray(), await second);
        }

        [Fact]
        public async Task NativeReadOrWriteFailureReachesTheCaller()
        {
            MakeImage(1048576);
            AivDiskInitiation aivDiskInit = Mount();
            AivDiskImage disk = new AivDiskImage(aivDiskInit, 1, 0);
            AivDiskInitiation.NJWriteOneDiskAbsoluteInImage write = aivDiskInit.reWriteImageBytesLocal;
            int nReads = 0;
            aivDiskInit.refReadSecImageBytsLocal = (strGuid, bIsDiskOrVolume, iDiskIndex, u64Offset, pBuffer, u32Size, pSize) =>
            {
                nReads++;
                throw new IOException("read failed");
            };
            aivDiskInit.reWriteImageBytesLocal = (strGuid, bIsDiskOrVolume, iDiskIndex, u64Offset, pBuffer, u32Size, pSize) =>
            {
                throw new IOException("write failed");
            };

            Assert.Throws<IOException>(() => disk.ReadSectors(0, 1));
            // A failing native read is expected to be tried six times before its IOException
            // reaches the caller.
            Assert.Equal(6, nReads);
            Assert.Throws<IOException>(() => disk.WriteSectors(0, new byte[512]));
            // After the write failure the real delegate is restored, and a write must then finish
            // within 2 s.
            aivDiskInit.reWriteImageBytesLocal = write;
            Task written = Task.Run(() => disk.WriteSectors(0, new byte[512]));
            Assert.Same(written, await Task.WhenAny(written, Task.Delay(2000)));
        }
    }
}
