using System.Runtime.InteropServices;

namespace DiskAccessLibrary
{
    /// <summary>
    /// Where the image and its aix folder are, with their credentials. Handed to the imaging
    /// library by pointer, as one sequential block of pointers to NUL-terminated UTF-16 strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class NJACCESSIMAGEINFO
    {
        public string wszBaseImageFolder;
        public string wszImageFileFullPath;
        public string wszImagePassword;
        public string wszNetWorkUserName;
        public string wszNetWorkPassword;
        public string wszAIXFolderFullPath;
        public string wszAixNetWorkUserName;
        public string wszAixNetWorkPassword;
    }

    /// <summary>
    /// The block that opens an image: the fields of NJACCESSIMAGEINFO first, then what to mount
    /// and how.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class NJAIPIMAGEINFO : NJACCESSIMAGEINFO
    {
        public int iProductType;
        public int MountDiskCount;
        public int[] MountDiskIndexList;
        public int[] bMountVolumeIndexList;
        public bool iIsReadOnlyMount;
        public uint uOptions;
    }

    /// <summary>
    /// What a caller passes to AivDiskInitiation.InitAivImage.
    /// </summary>
    public class AIVDISKINITPARAM
    {
        public string strTargetName;
        public string strBaseFolder;
        public string strImagePath;
        public string strImagePassword;
        public string strNetworkUser;
        public string strNetworkPassword;
        public string strAixPath;
        public string strNetworkUserAix;
        public string strNetworkAuthAix;
        public int nProdType;
        public int nNumDisk;
        public int[] nDiskListAry;
        public int[] nAryDiskListType;
        public bool bReadOnly;
        public uint uOptions;
    }
}
