/*
 * Tests the thread that a writable mount starts to copy the aix file's size into the registry
 * value FileSize plus m_FileNuminReg, under m_targetRegLocation. Each test gets a unique key under
 * HKEY_LOCAL_MACHINE and a temp folder holding a zeroed 1 MiB image. The registry fields are set
 * in the constructor, before any Open. Dispose closes the image and removes both the key and the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DiskAccessLibrary;
using Microsoft.Win32;
using Xunit;

namespace AivDisk.Tests
{
    /// <summary>
    /// The monitor that writes the aix file's size to the registry for a writable mount.
    /// </summary>
    public class FileSizeMonitorTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string m_subKey = "SOFTWARE\\AivDiskTests-" + Guid.NewGuid().ToString();
        private readonly AivDiskInitiation m_aivDiskInit = new AivDiskInitiation();

        public FileSizeMonitorTests()
        {
            Directory.CreateDirectory(m_folder);
            File.WriteAllBytes(Path.Combine(m_folder, "disk.img"), new byte[1048576]);
            Registry.LocalMachine.CreateSubKey(m_subKey).Close();
            m_aivDiskInit.m_targetRegLocation = "HKEY_LOCAL_MACHINE\\" + m_subKey;
            // The number 7 becomes part of the value name FileSize7, which FileSizeValue reads.
            m_aivDiskInit.m_FileNuminReg = 7;
        }

        public void Dispose()
        {
            m_aivDiskInit.CloseImageFile();
            Registry.LocalMachine.DeleteSubKeyTree(m_subKey);
            Directory.Delete(m_folder, true);
        }

        private string Open(bool bReadOnly)
        {
            string strAixFile = "";
            Assert.True(m_aivDiskInit.InitAivImage(AivDiskImageTests.Parameters(Path.Combine(m_folder, "disk.img"), m_folder, bReadOnly), ref strAixFile));
            return strAixFile;
        }

        private object FileSizeValue()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(m_subKey))
                return key.GetValue("FileSize7");
        }

        [Fact]
        public void WritableMountReportsTheAixSizeUntilReleaseLock()
        {
            string strAixFile = Open(false);
            AivDiskImage disk = new AivDiskImage(m_aivDiskInit, 1, 0);
            disk.WriteSectors(0, new byte[512]);
            string expected = new FileInfo(strAixFile).Length.ToString();
            // The loop polls up to 50 times, 100 ms apart, which is 5 s. string.Equals(object) is
            // true only for a string with the same characters, so the monitor must store the size
            // as text.
            for (int i = 0; i < 50 && !expected.Equals(FileSizeValue()); i++)
                Thread.Sleep(100);

            Assert.Equal(expected, FileSizeValue());
            disk.ReleaseLock();
            // ReleaseLock must end the monitor thread within 3 s.
            Assert.True(m_aivDiskInit.m_fileMonThread.Join(3000));
        }

        [Fact]
        public void MonitorWaitsForAMissingKeyWithoutSpinning()
        {
            // The monitor is pointed at a key that is never created. Over 2 s of waiting it must
            // use under 1 s of CPU.
            m_aivDiskInit.m_targetRegLocation += "-missing";
            Open(false);
            TimeSpan cpu = Process.GetCurrentProcess().TotalProcessorTime;
            Thread.Sleep(2000);

            Assert.True(Process.GetCurrentProcess().TotalProcessorTime - cpu < TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void ReadOnlyMountStartsNoMonitor()
        {
            Open(true);

            // A read-only mount leaves m_fileMonThread null and writes no FileSize7.
            Assert.Null(m_aivDiskInit.m_fileMonThread);
            Assert.Null(FileSizeValue());
        }
    }
}
