/*
 * Checks that Create sizes a file made empty by GetTempFileName to 1048576 bytes, that Create
 * rejects 1000 bytes on the same path, and that the file is deleted even when an assertion fails.
 */
using System;
using System.IO;
using DiskAccessLibrary;
using Xunit;

namespace AivDisk.Tests
{
    public class AivDiskImageCreateTests
    {
        [Fact]
        public void CreateMakesBlankImageOfRequestedLength()
        {
            string path = Path.GetTempFileName();
            try
            {
                Assert.NotNull(AivDiskImage.Create(path, 1048576));
                Assert.Equal(1048576, new FileInfo(path).Length);
                Assert.Throws<ArgumentException>(() => AivDiskImage.Create(path, 1000));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
