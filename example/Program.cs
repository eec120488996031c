/*
 * Runs one mount from the command line: it names a registry key and a value number for the aix
 * file's size, opens the image with InitAivImage for disk 0, and wraps the result in an
 * AivDiskImage. It then dumps sector 0, writes a text tag into sector 1 and dumps that sector
 * again. After two seconds it prints FileSize0 from the registry and releases the lock. The
 * AivDiskInitiation object carries the registry fields, the slot and the opened image into the
 * AivDiskImage built from it, and every one of those fields is set before InitAivImage is called.
 */
using System;
using System.Text;
using System.Threading;
using DiskAccessLibrary;
using Microsoft.Win32;
using Utilities;

namespace AivDiskExample
{
    /// <summary>
    /// Plays the disk server's part: opens an image, mounts its disk 0, reads a sector, writes
    /// one and reads it back, then closes the image.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            // Both the image and the aix folder are required; a usage error exits with 2, and a
            // failed open exits with 1.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: mono AivDiskExample.exe IMAGE AIXFOLDER [SLOT]");
                return 2;
            }
            AivDiskInitiation aivDiskInit = new AivDiskInitiation();
            // int.Parse throws a FormatException on text that is not a number, so a bad slot ends
            // the program instead of falling back to the default.
            if (args.Length > 2)
                aivDiskInit.m_nFuncNum = int.Parse(args[2]);

            // The aix file's size goes to FileSize0 under this key, which must exist.
            string strSubKey = "SOFTWARE\\AivDiskExample";
            aivDiskInit.m_targetRegLocation = "HKEY_LOCAL_MACHINE\\" + strSubKey;
            // The number 0 becomes part of the value name FileSize0, which the read at the end
            // looks up; the tests use 7 and read FileSize7.
            aivDiskInit.m_FileNuminReg = 0;
            // CreateSubKey creates the key or opens the existing one. It is closed at once because
            // only its existence matters here.
            Registry.LocalMachine.CreateSubKey(strSubKey).Close();

            AIVDISKINITPARAM initAivParams = new AIVDISKINITPARAM();
            initAivParams.strTargetName = "AivDiskExample";
            initAivParams.strImagePath = args[0];
            initAivParams.strAixPath = args[1];
            // Mounts one disk, index 0 of type 0; nNumDisk matches the length of both arrays.
            initAivParams.nNumDisk = 1;
            initAivParams.nDiskListAry = new int[] { 0 };
            initAivParams.nAryDiskListType = new int[] { 0 };
            string strAixFile = "";
            // strAixFile is passed by ref and is printed only after a successful open.
            if (!aivDiskInit.InitAivImage(initAivParams, ref strAixFile))
            {
                Console.WriteLine("InitAivImage failed: the image {0} did not open", args[0]);
                return 1;
            }
            Console.WriteLine("Aix file: {0}", strAixFile);

            AivDiskImage disk = new AivDiskImage(aivDiskInit, 1, 0);
            Console.WriteLine("Size: {0}, BytesPerSector: {1}, SerialNumber: {2}", disk.Size, disk.BytesPerSector, disk.SerialNumber);
            disk.ExclusiveLock();
            Console.WriteLine("Sector 0:");
            // Level 0 always prints, because Logger writes only the lines whose level is at most
            // m_nLogLevel, which starts at 0. At 16 bytes a line, a 512-byte sector gives 32
            // lines.
            Logger.HexDumpLog(disk.ReadSectors(0, 1), 0, 16);

            // The buffer is exactly one sector: 25 ASCII bytes followed by zeros. As a result,
            // WriteSectors covers sector 1 only.
            byte[] sector = new byte[disk.BytesPerSector];
            Encoding.ASCII.GetBytes("Written by AivDiskExample").CopyTo(sector, 0);
            disk.WriteSectors(1, sector);
            Console.WriteLine("Sector 1 after the write:");
            Logger.HexDumpLog(disk.ReadSectors(1, 1), 0, 16);

            // The monitor writes the size once a second.
            Thread.Sleep(2000);
            // GetValue gives null when FileSize0 has not been written yet, and WriteLine then
            // prints nothing after the colon.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strSubKey))
                Console.WriteLine("FileSize0 in the registry: {0}", key.GetValue("FileSize0"));

            // The tests expect ReleaseLock also to end the size-monitor thread.
            disk.ReleaseLock();
            return 0;
        }
    }
}
