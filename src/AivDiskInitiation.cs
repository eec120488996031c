/*
 * Wraps a native disk-image library through P/Invoke. InitAivImage opens an image task: it copies
 * the caller's parameters into two image-info fields and passes one of them, with unmanaged
 * buffers, to the library's initialize call. It then reads a task id string and a file path back
 * from those buffers. Next it binds the read and write delegates chosen by m_nFuncNum to one of 48
 * import slots that share one signature. For a writable mount it also starts a thread that writes
 * the returned file's size into the registry once per second. GetTotalSector uses the second
 * image-info field, so it must follow a successful InitAivImage, and CloseImageFile uses the saved
 * task id and ends the monitor loop.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Utilities;
using Microsoft.Win32;



namespace DiskAccessLibrary
{

    /// <summary>
    /// Each instance tracks one image task: its task id, whether it is open, the file being
    /// monitored and the delegates bound to its slot. Set m_nFuncNum before InitAivImage, since
    /// that call reads it once. The monitor thread rereads m_targetRegLocation and m_FileNuminReg
    /// on every pass, so changes to them take effect on the next pass.
    /// </summary>
    public class AivDiskInitiation
    {
        /// <summary>
        /// Every DllImport in this class names this file, so every entry point resolves from one
        /// library, including all 48 read and write pairs.
        /// </summary>
        public const string DLL_FILE_NAME = "NJImageDiskX64.dll";
        public const int DefaultBytesPerSector = 512;
        public const int m_databuffSize = 1048576;
        private Stream m_stream;
        /// <summary>
        /// Holds the delegate whose function pointer InitAivImage hands to the native library.
        /// Keeping it in a field keeps the delegate reachable for as long as this object is. A
        /// delegate reachable from nowhere could be collected while native code still holds its
        /// pointer.
        /// </summary>
        private SetFunctionPointerCallBack refCallBack;

        /// <summary>
        /// Starts an image task from the settings in lpNJImageInfo and the zero-padded ASCII target
        /// name in lpRunTaskGUID. InitAivImage treats any nonzero return as failure and reads
        /// lpRunTaskGUID and lpAixFile back only after a 0.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJInitializeImageParameter(NJAIPIMAGEINFO lpNJImageInfo, IntPtr lpRunTaskGUID, IntPtr lpAixFile, IntPtr lpCBFunction, IntPtr lpReserve);
        /// <summary>
        /// Target of the callback passed to NJInitializeImageParameter. It only logs the two
        /// pointers it receives, and nothing in this class stores or calls them.
        /// </summary>
        public void SetFunctionPointer(IntPtr lpReadFunction, IntPtr lpWriteFunction)
        {
            Logger.WriteLogLine(String.Format("SetFunctionPointer parameters: IntPtr [lpReadFunction:{0}] -- IntPtr [lpWriteFunction:{1}]",
                            lpReadFunction, lpWriteFunction), LoggingLevel.Verbose, true);
        }
        /// <summary>
        /// Signature of that callback. Its two IntPtr parameters match SetFunctionPointer, so
        /// InitAivImage can build the delegate directly from that method.
        /// </summary>
        public delegate void SetFunctionPointerCallBack(IntPtr lpReadFunction, IntPtr lpWriteFunction);

        /// <summary>
        /// Runs on m_fileMonThread, which InitAivImage starts for writable mounts. Each pass reads
        /// the length of m_fileToMonitor, writes it as a decimal string under HKEY_LOCAL_MACHINE
        /// and sleeps one second. The loop ends at the first check after CloseImageFile clears
        /// m_bMonitorFile, so stopping can take up to about one second plus one pass.
        /// </summary>
        public void ThreadGetFileSize()
        {
            Logger.WriteLogLine("Start monitoring the file size", LoggingLevel.Verbose, true);

            // m_bMonitorFile starts true and is set true again by InitAivImage. Only
            // CloseImageFile clears it.
            while (m_bMonitorFile)
            {
                // An empty path skips the pass and goes straight to the one-second sleep.
                if (m_fileToMonitor != "")
                {
                    FileInfo fi = new FileInfo(m_fileToMonitor);
                    if (fi != null)
                    {
                        long fsize = 0;
                        try
                        {
                            // FileInfo.Length throws FileNotFoundException while the file does not
                            // exist. The catch below turns that into a one-second wait and another
                            // try.
                            fsize = fi.Length;
                            // Drops the first 19 characters of m_targetRegLocation and uses the
                            // rest as the subkey path. With the default empty location, or any
                            // string shorter than 19 characters, Substring throws
                            // ArgumentOutOfRangeException, and the catch retries every second
                            // until a longer value is set.
                            string subKey = m_targetRegLocation.Substring(19);
                            // Opened writable because SetValue needs write access. After a
                            // successful write the key is closed, so no handle is held across the
                            // sleep.
                            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(subKey, true);
                            // Returns null when the key does not exist. The pass is skipped, after
                            // the same one-second wait, rather than creating the key.
                            if (regKey == null)
                            {
                                System.Threading.Thread.Sleep(1000);
                                continue;
                            }
                            // The size is stored as a decimal string, not as a registry number; a
                            // 1,048,576-byte file gives the text "1048576".
                            string strFileSize = string.Format("{0}", fsize);
                            // The value name ends with m_FileNuminReg, so instances with different
                            // numbers write separate values in one key. For example,
                            // m_FileNuminReg 3 writes FileSize3, and the default -1 writes
                            // FileSize-1.
                            regKey.SetValue(string.Format("FileSize{0}", m_FileNuminReg), strFileSize);
                            regKey.Close();

                        }
                        catch (Exception)
                        {
                            // Any exception from the pass is swallowed, whether from the file, the
                            // substring or the registry. Its only effect is a one-second delay
                            // before the next attempt.
                            System.Threading.Thread.Sleep(1000);
                            continue;
                        }
                    }

                }
                System.Threading.Thread.Sleep(1000); //every second 

            }

            Logger.WriteLogLine("Stop monitoring the file size", LoggingLevel.Verbose, true);
        }

        /// <summary>
        /// Reports one disk's geometry. After a 0 return, GetTotalSector reads an 8-byte sector
        /// count from u64DiskTotalSectorSize and a 4-byte sector size from u32SectorSize. The disk
        /// index arrives cast to ushort, so in an unchecked context an index of 65,536 becomes 0.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJGetImageDiskInfo(NJACCESSIMAGEINFO strNJImageInfo, ushort
            bIsDiskOrVolume, ushort iDiskIndexInImage, IntPtr u64DiskTotalSectorSize, IntPtr u32SectorSize);

        /// <summary>
        /// Ends the task named by the task id that InitAivImage saved. The explicit MarshalAs takes
        /// precedence over the Unicode CharSet, so the id is passed as an ANSI string pointer.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJCloseImageParameter([MarshalAs(UnmanagedType.LPStr)] string strGuid);


        /// <summary>
        /// Opens the image described by initAivParams. On success it returns true and sets
        /// strAixFile to the file path the library reports. The order matters: the library call
        /// must succeed before the task id and path are read back, the read and write delegates are
        /// bound and the monitor thread starts. On a nonzero return or an exception, the three
        /// unmanaged buffers are freed, m_IsImageOpen stays false and strAixFile is left unchanged.
        /// </summary>
        public bool InitAivImage(AIVDISKINITPARAM initAivParams, ref String strAixFile)
        {
            // Size of the buffer holding the target name, which the library also uses to return
            // the task id. It is 50 bytes by default. A name of 50 characters or more gets its
            // length plus 2, so the NUL after it fits; for example, a 120-character name gives
            // 122 bytes.
            int nGuidBufferSize = 50;  
            // A null strTargetName throws NullReferenceException here, before any unmanaged memory
            // is allocated.
            if (initAivParams.strTargetName.Length >= 50)
            {
                // For example, a 49-character name keeps the 50-byte buffer with one zero byte
                // after it, while a 50-character name gets 52 bytes.
                nGuidBufferSize = initAivParams.strTargetName.Length + 2;
            }
            // 8 bytes for the reserved pointer. 4096 bytes for the returned file
            // name, which holds up to 2048 UTF-16 characters.
            IntPtr unmanagedReservePointer = Marshal.AllocHGlobal(8);
            // nGuidBufferSize bytes, never fewer than 50, to match the managed target array copied
            // into it.
            IntPtr unmanagedTaskGuidPointer = Marshal.AllocHGlobal(nGuidBufferSize );
            IntPtr unmanagedFileNamePointer = Marshal.AllocHGlobal(4096);
            
            // m_imgInfo is what NJInitializeImageParameter receives. It carries every field from
            // initAivParams, including the disk list, the mount options and both sets of
            // credentials.
            m_imgInfo.wszBaseImageFolder = initAivParams.strBaseFolder;
            m_imgInfo.wszImageFileFullPath = initAivParams.strImagePath;
            m_imgInfo.wszImagePassword = initAivParams.strImagePassword;
            m_imgInfo.wszNetWorkUserName = initAivParams.strNetworkUser ;
            m_imgInfo.wszNetWorkPassword = initAivParams.strNetworkPassword;
            // The chained assignment also sets m_fileToMonitor to the path from the parameters.
            // The path the library returns replaces it further down, before the monitor thread
            // starts.
            m_imgInfo.wszAIXFolderFullPath = m_PathToMonitor = m_fileToMonitor = initAivParams.strAixPath;
            m_imgInfo.wszAixNetWorkUserName = initAivParams.strNetworkUserAix;
            m_imgInfo.wszAixNetWorkPassword = initAivParams.strNetworkAuthAix;
            m_imgInfo.iProductType = initAivParams.nProdType;
            m_imgInfo.MountDiskCount = initAivParams.nNumDisk;
            m_imgInfo.MountDiskIndexList = initAivParams.nDiskListAry;
            m_imgInfo.bMountVolumeIndexList = initAivParams.nAryDiskListType;
            // Copied here but set to false before the library call, so this value never reaches
            // the library.
            m_imgInfo.iIsReadOnlyMount = initAivParams.bReadOnly;
            m_imgInfo.uOptions = initAivParams.uOptions;

            // m_obNewImageInfo gets only the location and credential fields and is not passed to
            // the initialize call. GetTotalSector hands it to NJGetImageDiskInfo, which is why
            // that method depends on these assignments having run.
            m_obNewImageInfo.wszBaseImageFolder = initAivParams.strBaseFolder;
            m_obNewImageInfo.wszImageFileFullPath = initAivParams.strImagePath;
            m_obNewImageInfo.wszImagePassword = initAivParams.strImagePassword;
            m_obNewImageInfo.wszNetWorkPassword = initAivParams.strNetworkPassword;
            m_obNewImageInfo.wszNetWorkUserName = initAivParams.strNetworkUser ;
            m_obNewImageInfo.wszAIXFolderFullPath = initAivParams.strAixPath;
            m_obNewImageInfo.wszAixNetWorkUserName = initAivParams.strNetworkUserAix;
            m_obNewImageInfo.wszAixNetWorkPassword = initAivParams.strNetworkAuthAix;

            // Created on each call and stored in refCallBack before its function pointer is taken
            // for the library call.
            refCallBack = new SetFunctionPointerCallBack(SetFunctionPointer);
            // Same length as the unmanaged buffer, so the Marshal.Copy below copies the name
            // together with all of its zero padding.
            byte[] target = new byte[nGuidBufferSize];
            // 4096 bytes, the size of the unmanaged file-name buffer, so the whole returned path
            // area is copied out in one call.
            byte[] stringbuffer = new byte[4096];
            Array.Clear(target, 0, target.Length);
            try
            {
                // The password position in the message is filled with a fixed mask, not a
                // credential value.
                Logger.WriteLogLine(String.Format("NJInitializeImageParameter {0}, {1}, {2}, {3}, {4}, {5}, ReadOnly{6}",
                    m_imgInfo.wszAIXFolderFullPath, m_imgInfo.wszImageFileFullPath,
                    m_imgInfo.wszAIXFolderFullPath, m_imgInfo.wszNetWorkUserName, "********",
                    m_imgInfo.iProductType, m_imgInfo.iIsReadOnlyMount), LoggingLevel.Verbose, true);
                // ASCII gives one byte per character. The name goes into the cleared buffer, so the
                // bytes after it end it with a NUL.
                System.Text.Encoding.ASCII.GetBytes(initAivParams.strTargetName, 0, initAivParams.strTargetName.Length, target, 0);
                // The ASCII encoder has already replaced each non-ASCII character of the name with
                // a '?' byte. A name with one accented letter therefore reaches the library with
                // '?' in that place.
                Marshal.Copy(target, 0, unmanagedTaskGuidPointer, nGuidBufferSize);
                // The library therefore always receives a read-only flag of false.
                // initAivParams.bReadOnly still decides below whether the monitor thread starts.
                m_imgInfo.iIsReadOnlyMount = false; //need to do this because of an issue with aimage sdk
                // Blocks until the library returns. The callback pointer comes from the delegate
                // held in refCallBack, so that delegate stays reachable after this method returns.
                uint uiLoadRet = NJInitializeImageParameter(m_imgInfo, unmanagedTaskGuidPointer,
                    unmanagedFileNamePointer, Marshal.GetFunctionPointerForDelegate(refCallBack),
                    unmanagedReservePointer);
                // Any nonzero code counts as failure, and its value is not logged. The buffers are
                // freed before returning false.
                if (uiLoadRet != 0)
                {
                    Marshal.FreeHGlobal(unmanagedTaskGuidPointer);
                    Marshal.FreeHGlobal(unmanagedReservePointer);
                    Marshal.FreeHGlobal(unmanagedFileNamePointer);
                    return false;
                }
            }
            catch (System.Exception e)
            {
                // Reached for any exception raised inside the try. Examples are
                // DllNotFoundException or EntryPointNotFoundException when the library or its
                // entry point cannot be loaded. Cleanup and the false result match the
                // failure-code path.
                Logger.WriteLogLine("**EXCEPTION FATAL ERROR** thrown at NJInitializeImageParameter", LoggingLevel.Verbose, true);
                Logger.WriteLogLine("**" + e.ToString(), LoggingLevel.Verbose, true);
                Marshal.FreeHGlobal(unmanagedTaskGuidPointer);
                Marshal.FreeHGlobal(unmanagedReservePointer);
                Marshal.FreeHGlobal(unmanagedFileNamePointer);
                return false;
            }

            // Set only after the library accepted the parameters, so CloseImageFile calls
            // NJCloseImageParameter only for a task that was started.
            m_IsImageOpen = true;

            Array.Clear(stringbuffer, 0, stringbuffer.Length);

            // A fresh zeroed array replaces the one sent. Only its first 50 bytes are filled from
            // the buffer, which always has at least that many.
            target = new byte[nGuidBufferSize];
            Marshal.Copy(unmanagedTaskGuidPointer, target, 0, 50);
            Marshal.Copy(unmanagedFileNamePointer, stringbuffer, 0, 4096);
            // The task id is the first 36 bytes read as ASCII, kept exactly as the library left
            // them. CloseImageFile passes this string back to end the task.
            m_strThreadGUID = System.Text.Encoding.ASCII.GetString(target, 0, 36);
            // The whole buffer is decoded, zero padding included, so the path has to be cut at its
            // first NUL character next.
            m_fileToMonitor = System.Text.Encoding.Unicode.GetString(stringbuffer, 0, 4096);
            // If the library wrote a 20-character path, IndexOf returns 20 and Substring keeps
            // characters 0 through 19. This copy is logged and finally returned through
            // strAixFile.
            string strAixFileName = m_fileToMonitor.Substring(0, m_fileToMonitor.IndexOf('\0'));//get rid of the 0 char
            Logger.WriteLogLine(String.Format("Aix file information :{0}", strAixFileName), LoggingLevel.Verbose, true);
            // The same cut is stored in m_fileToMonitor, the file whose length ThreadGetFileSize
            // reports.
            m_fileToMonitor = m_fileToMonitor.Substring(0, m_fileToMonitor.IndexOf('\0'));//get rid of the 0 char
            Logger.WriteLogLine(String.Format("Monitor file information :{0}", m_fileToMonitor), LoggingLevel.Verbose, true);
            // Binds the read and write delegates to the import pair numbered m_nFuncNum, from 0 to
            // 47. Each pair is a different entry point in the library with the same signature, so
            // instances on different slots call separate functions. For any other value no case
            // matches, and both delegates keep their current targets, which start as slot 0.
            switch (m_nFuncNum)
            {
                case 0:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage0;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage0;
                    break;
                case 1:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage1;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage1;
                    break;
                case 2:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage2;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage2;
                    break;
                case 3:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage3;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage3;
                    break;
                case 4:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage4;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage4;
                    break;
                case 5:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage5;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage5;
                    break;
                case 6:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage6;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage6;
                    break;
                case 7:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage7;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage7;
                    break;
                case 8:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage8;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage8;
                    break;
                case 9:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage9;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage9;
                    break;
                case 10:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage10;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage10;
                    break;
                case 11:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage11;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage11;
                    break;
                case 12:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage12;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage12;
                    break;
                case 13:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage13;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage13;
                    break;
                case 14:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage14;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage14;
                    break;
                case 15:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage15;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage15;
                    break;
                case 16:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage16;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage16;
                    break;
                case 17:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage17;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage17;
                    break;
                case 18:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage18;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage18;
                    break;
                case 19:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage19;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage19;
                    break;
                case 20:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage20;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage20;
                    break;
                case 21:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage21;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage21;
                    break;
                case 22:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage22;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage22;
                    break;
                case 23:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage23;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage23;
                    break;
                case 24:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage24;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage24;
                    break;
                case 25:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage25;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage25;
                    break;
                case 26:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage26;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage26;
                    break;
                case 27:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage27;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage27;
                    break;
                case 28:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage28;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage28;
                    break;
                case 29:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage29;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage29;
                    break;
                case 30:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage30;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage30;
                    break;
                case 31:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage31;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage31;
                    break;
                case 32:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage32;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage32;
                    break;
                case 33:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage33;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage33;
                    break;
                case 34:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage34;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage34;
                    break;
                case 35:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage35;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage35;
                    break;
                case 36:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage36;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage36;
                    break;
                case 37:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage37;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage37;
                    break;
                case 38:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage38;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage38;
                    break;
                case 39:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage39;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage39;
                    break;
                case 40:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage40;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage40;
                    break;
                case 41:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage41;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage41;
                    break;
                case 42:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage42;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage42;
                    break;
                case 43:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage43;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage43;
                    break;
                case 44:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage44;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage44;
                    break;
                case 45:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage45;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage45;
                    break;
                case 46:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage46;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage46;
                    break;
                case 47:
                    refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage47;
                    reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage47;
                    break;
            }

            // The thread starts only for writable mounts, and only after m_fileToMonitor holds the
            // returned path, so its first pass already checks that file.
            if (!initAivParams.bReadOnly)
            {
                Logger.WriteLogLine(" Setting up file monitor ThreadGetFileSize", LoggingLevel.Verbose, true); 
                // Set again here because CloseImageFile may have cleared it for an earlier image
                // opened on this instance.
                m_bMonitorFile = true;
                // The started thread is kept in m_fileMonThread. It stops on its own once
                // m_bMonitorFile is false.
                m_fileMonThread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadGetFileSize));
                m_fileMonThread.Start();
            }

            // All three buffers are released after their contents have been copied into managed
            // strings above.
            Marshal.FreeHGlobal(unmanagedTaskGuidPointer);
            Marshal.FreeHGlobal(unmanagedReservePointer);
            Marshal.FreeHGlobal(unmanagedFileNamePointer);
            // strAixFile is written only on this success path.
            strAixFile = strAixFileName;
            return true;
        }

        public static System.Threading.Thread m_FileSizeThread = null;
        /// <summary>
        /// Guards CloseImageFile, so nothing reaches the library when InitAivImage failed or never
        /// ran, or on a second close.
        /// </summary>
        private bool m_IsImageOpen = false;
        /// <summary>
        /// Read once per InitAivImage call to pick the import slot. Values outside 0 to 47 leave
        /// the delegates as they were.
        /// </summary>
        public int m_nFuncNum = 0;
        /// <summary>
        /// Suffix of the registry value name written by ThreadGetFileSize. The default -1 gives
        /// FileSize-1.
        /// </summary>
        public int m_FileNuminReg= -1;
        /// <summary>
        /// Passed to NJInitializeImageParameter, and filled from the parameters on each
        /// InitAivImage call.
        /// </summary>
        public NJAIPIMAGEINFO m_imgInfo = new NJAIPIMAGEINFO();
        /// <summary>
        /// Passed to NJGetImageDiskInfo by GetTotalSector. Only the location and credential fields
        /// are filled.
        /// </summary>
        public NJACCESSIMAGEINFO m_obNewImageInfo = new NJACCESSIMAGEINFO();
        public int m_logLevel = 0;

        /// <summary>
        /// Empty until InitAivImage sets it, and ThreadGetFileSize skips its passes while it is
        /// empty.
        /// </summary>
        private String m_fileToMonitor = "";
        private String m_PathToMonitor = "";
        /// <summary>
        /// Read by the monitor thread on each pass and written from the caller's thread by
        /// InitAivImage and CloseImageFile.
        /// </summary>
        private bool m_bMonitorFile = true;
        /// <summary>
        /// Set from the library's output in InitAivImage and null before that. It is the id passed
        /// to NJCloseImageParameter.
        /// </summary>
        public string m_strThreadGUID;
        /// <summary>
        /// Only the part after its first 19 characters is used, as a subkey path under
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        public string m_targetRegLocation = "";
        
        public System.Threading.Thread m_fileMonThread = null;

        /// <summary>
        /// Must run after InitAivImage has succeeded. On an exception or a failure code the ref
        /// arguments are left unchanged.
        /// </summary>
        public void GetTotalSector(int nIndexDisk, ushort iDiskOrVol, ref Int64 pnTotalSectors, ref Int64 pnSectorSize)//this needs to occur after the file is ready
        {   
            // One-element arrays let Marshal.Copy read the 8-byte count and the 4-byte size out of
            // unmanaged memory.
            Int64[] qwDiskTotalSectorSize = new Int64[1];
            int[] nSectorSize = new int[1];
            // Both outputs get 8 bytes. The sector size is read back as a 4-byte int from the
            // first four of them.
            IntPtr unmanagedTotalSectorsPointer = Marshal.AllocHGlobal(8);
            IntPtr unmanagedSectorSizePointer = Marshal.AllocHGlobal(8);
            try
            {
                // After a failure code the two buffers hold nothing to read, so it takes the
                // exception path.
                if (NJGetImageDiskInfo(m_obNewImageInfo, iDiskOrVol, (ushort)nIndexDisk,
                    unmanagedTotalSectorsPointer, unmanagedSectorSizePointer) != 0)
                    throw new IOException("NJGetImageDiskInfo returned a failure code");

            }
            catch (System.Exception e)
            {
                Logger.WriteLogLine("**EXCEPTION FATAL ERROR** thrown at NJGetImageDiskInfo", LoggingLevel.Verbose, true);
                Logger.WriteLogLine("**" + e.ToString(), LoggingLevel.Verbose, true);
                // Logs the location and user-name fields of m_obNewImageInfo and leaves out both
                // passwords.
                Logger.WriteLogLine(String.Format("Paramters passes: wszBaseImageFolder:[{0}], wszImageFileFullPath:[{1}],  wszNetWorkUserName:[{2}],wszAIXFolderFullPath:[{3}], wszAixNetWorkUserName:[{4}]",
                    m_obNewImageInfo.wszBaseImageFolder, m_obNewImageInfo.wszImageFileFullPath, m_obNewImageInfo.wszNetWorkUserName,
                   m_obNewImageInfo.wszAIXFolderFullPath, m_obNewImageInfo.wszAixNetWorkUserName), LoggingLevel.Verbose, true);

                // Both buffers are freed on this path as well before the early return.
                Marshal.FreeHGlobal(unmanagedTotalSectorsPointer);
                Marshal.FreeHGlobal(unmanagedSectorSizePointer);
                return;
            }
            // The values are copied out before the free, since the buffers are no longer valid
            // afterwards.
            Marshal.Copy(unmanagedTotalSectorsPointer, qwDiskTotalSectorSize, 0, 1);
            Marshal.Copy(unmanagedSectorSizePointer, nSectorSize, 0, 1);
            Marshal.FreeHGlobal(unmanagedTotalSectorsPointer);
            Marshal.FreeHGlobal(unmanagedSectorSizePointer);
            pnTotalSectors = qwDiskTotalSectorSize[0];
            // The int sector size widens to Int64 without loss.
            pnSectorSize = nSectorSize[0];
            // Values are logged in hex, so a 512-byte sector shows as 200.
            Logger.WriteLogLine(String.Format("NJGetImageDiskInfo (Disk Index[{3}])returns u64DiskTotalSectorSize[{0:X}], u32SectorSize[{1:X}] totalSize[{2:X}]",
                    pnTotalSectors, pnSectorSize, pnTotalSectors * pnSectorSize, nIndexDisk), LoggingLevel.Verbose, true);
            // Integer division by 1024 three times truncates. 41,943,040 sectors of 512 bytes are
            // 21,474,836,480 bytes and log as 20. 2,000,000 sectors of 512 bytes are 1,024,000,000
            // bytes and log as 0.
            Logger.WriteLogLine(String.Format("Total Disk Size in GB : [{0}]", (pnTotalSectors * pnSectorSize) / 1024L / 1024L / 1024L), LoggingLevel.Verbose, true);

        }
        /// <summary>
        /// Ends the image task if one is open and stops the monitor loop. A second call, or a call
        /// without a successful InitAivImage, does nothing.
        /// </summary>
        public void CloseImageFile()
        {
            if(m_IsImageOpen)
            {
                // Cleared before the library call, so the monitor thread ends at its next check
                // even if NJCloseImageParameter throws.
                m_bMonitorFile = false;
                Logger.WriteLogLine("Closing AIP image file.", LoggingLevel.Verbose, true);
                NJCloseImageParameter(m_strThreadGUID);
                // Skipped if NJCloseImageParameter throws, in which case the flag stays true.
                m_IsImageOpen = false;
            }
        }
        /// <summary>
        /// Does no work: neither the image task nor the monitor thread is touched, so only
        /// CloseImageFile ends them.
        /// </summary>
        ~AivDiskInitiation()
        {

        }

        #region "AImage calling dll"
        /* Read and write entry points of the imaging library, one pair for each of the 48 task slots. */
        public delegate uint NJReadOneDiskAbsoluteInImage([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        /// <summary>
        /// Same parameter list as the read delegate except for the name of the last pointer.
        /// InitAivImage assigns both delegates together, so they stay on the same slot number.
        /// </summary>
        public delegate uint NJWriteOneDiskAbsoluteInImage([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        /// <summary>
        /// Slot 0 read import, also the target of refReadSecImageBytsLocal until InitAivImage binds
        /// a slot. The entry point name is taken from the method name, since no EntryPoint is
        /// given.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage0([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        /// <summary>
        /// Slot 0 write import, the starting target of reWriteImageBytesLocal.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage0([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        /// <summary>
        /// Slots 1 to 47 repeat this pair, and only the method names, which are also the entry
        /// point names, differ.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage1([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage1([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage2([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage2([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage3([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage3([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage4([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage4([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage5([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage5([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage6([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage6([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage7([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage7([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage8([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage8([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage9([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage9([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage10([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage10([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage11([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage11([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage12([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage12([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage13([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage13([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage14([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage14([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage15([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage15([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage16([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage16([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage17([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage17([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage18([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage18([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage19([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage19([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage20([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage20([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage21([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage21([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage22([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage22([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage23([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage23([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage24([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage24([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage25([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage25([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage26([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage26([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage27([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage27([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage28([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage28([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage29([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage29([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage30([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage30([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage31([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage31([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage32([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage32([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage33([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage33([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage34([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage34([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage35([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage35([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage36([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage36([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage37([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage37([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage38([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage38([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage39([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage39([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage40([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage40([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage41([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage41([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage42([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage42([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage43([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage43([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage44([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage44([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage45([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage45([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage46([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage46([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJReadOneDiskAbsoluteInImage47([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeRead);

        /// <summary>
        /// Slot 47, the last one. An m_nFuncNum of 47 is the highest value the switch in
        /// InitAivImage binds.
        /// </summary>
        [DllImport(DLL_FILE_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NJWriteOneDiskAbsoluteInImage47([MarshalAs(UnmanagedType.LPStr)] string strGuid,
            ushort bIsDiskOrVolume, Int32 iDiskIndexInImage, UInt64 u64Offset, IntPtr pBuffer, uint u32Size, IntPtr pSizeWrite);

        /// <summary>
        /// Read delegate of this instance. It starts at slot 0, and InitAivImage rebinds it from
        /// m_nFuncNum.
        /// </summary>
        public NJReadOneDiskAbsoluteInImage refReadSecImageBytsLocal = NJReadOneDiskAbsoluteInImage0;
        /// <summary>
        /// Write delegate. It is initialized and rebound together with the read delegate, so both
        /// always point at the same slot.
        /// </summary>
        public NJWriteOneDiskAbsoluteInImage reWriteImageBytesLocal = NJWriteOneDiskAbsoluteInImage0;

        #endregion
    }
}
