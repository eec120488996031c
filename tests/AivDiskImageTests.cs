using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            new Random(nLength).NextBytes(data);
            File.WriteAllBytes(ImagePath, data);
            return data;
        }

        private AivDiskInitiation Mount(int nFuncNum, ref string strAixFile)
        {
            AivDiskInitiation aivDiskInit = new AivDiskInitiation();
            aivDiskInit.m_nFuncNum = nFuncNum;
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

            Assert.Equal(data.Skip(512).ToArray(), disk.ReadSectors(1, data.Length / 512 - 1));
        }

        [Fact]
        public void WriteReadsBackUnlessTheDiskIsReadOnly()
        {
            MakeImage(1048576);
            AivDiskInitiation aivDiskInit = Mount();
            byte[] written = Enumerable.Repeat((byte)0xA5, 1024).ToArray();
            new AivDiskImage(aivDiskInit, 1, 0).WriteSectors(2, written);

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

            Assert.Equal(new byte[1024], disk.ReadSectors(0, 2));
        }

        [Fact]
        public void BytesPerSectorConstructorReadsTheGivenDisk()
        {
            byte[] data = MakeImage(1048576);
            AivDiskImage disk = new AivDiskImage(Mount(), 1, 0, 512);

            Assert.Equal(1048576, disk.Size);
            Assert.Equal(data.Skip(512).Take(512).ToArray(), disk.ReadSectors(1, 1));
        }

        [Fact]
        public void ImageThatDoesNotOpenFailsAndCreatesNothing()
        {
            string strAixFile = "";
            Assert.False(new AivDiskInitiation().InitAivImage(Parameters(ImagePath, m_folder, false), ref strAixFile));
            Assert.Empty(Directory.GetFiles(m_folder));
        }

        [Fact]
        public void ReadPastTheEndThrows()
        {
            MakeImage(1048576);
            AivDiskImage disk = new AivDiskImage(Mount(), 1, 0);

            Assert.Throws<ArgumentOutOfRangeException>(() => disk.ReadSectors(2047, 2));
        }
    }
}
