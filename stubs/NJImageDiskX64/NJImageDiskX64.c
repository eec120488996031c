/*
 * Stand-in for NJImageDiskX64.dll, the vendor's native imaging library that opens protected
 * backup images; it cannot be had here. It takes a raw disk image file instead, where disk byte
 * N is file byte N, holding one disk (index 0) of 512-byte sectors. Each task keeps the image
 * open and appends every write to its aix file as a change record: the offset (8 bytes), the
 * length (4 bytes), then the bytes. Only the entry points that AivDiskInitiation declares.
 */
#include <fcntl.h>
#include <iconv.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define SECTOR_SIZE 512
#define GUID_LENGTH 36

/* The leading fields of NJACCESSIMAGEINFO and NJAIPIMAGEINFO: pointers to UTF-16 strings. */
typedef struct {
    const uint16_t *wszBaseImageFolder;
    const uint16_t *wszImageFileFullPath;
    const uint16_t *wszImagePassword;
    const uint16_t *wszNetWorkUserName;
    const uint16_t *wszNetWorkPassword;
    const uint16_t *wszAIXFolderFullPath;
    const uint16_t *wszAixNetWorkUserName;
    const uint16_t *wszAixNetWorkPassword;
} NJIMAGEINFO;

typedef void (*SetFunctionPointerCallBack)(void *, void *);

typedef struct Task {
    char guid[GUID_LENGTH + 1];
    int imageFd;
    int aixFd;
    struct Task *next;
} Task;

static Task *g_tasks = NULL;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;

/* Converts between UTF-16LE and UTF-8; returns 0 on success. */
static int ConvertText(const char *to, const char *from, const void *in, size_t inBytes, void *out, size_t outBytes)
{
    iconv_t cd = iconv_open(to, from);
    char *inPtr = (char *)in, *outPtr = out;
    if (cd == (iconv_t)-1)
        return -1;
    size_t result = iconv(cd, &inPtr, &inBytes, &outPtr, &outBytes);
    iconv_close(cd);
    return result == (size_t)-1 ? -1 : 0;
}

/* The UTF-8 form of a NUL-terminated UTF-16 string; returns 0 on success. */
static int WideToPath(const uint16_t *wide, char *path, size_t size)
{
    size_t length = 0;
    memset(path, 0, size);
    if (wide == NULL)
        return -1;
    while (wide[length] != 0)
        length++;
    return ConvertText("UTF-8", "UTF-16LE", wide, length * 2, path, size - 1);
}

static int OpenImage(const NJIMAGEINFO *info)
{
    char path[4096];
    if (info == NULL || WideToPath(info->wszImageFileFullPath, path, sizeof(path)) != 0)
        return -1;
    return open(path, O_RDWR);
}

static Task *FindTask(const char *guid)
{
    Task *task;
    for (task = g_tasks; task != NULL; task = task->next)
        if (guid != NULL && strcmp(task->guid, guid) == 0)
            return task;
    return NULL;
}

static uint32_t ReadTask(const char *guid, uint64_t offset, void *buffer, uint32_t size, uint32_t *sizeRead)
{
    uint32_t done = 0;
    ssize_t count = 1;
    pthread_mutex_lock(&g_lock);
    Task *task = FindTask(guid);
    if (task != NULL)
    {
        while (done < size && (count = pread(task->imageFd, (char *)buffer + done, size - done, offset + done)) > 0)
            done += count;
        memset((char *)buffer + done, 0, size - done);
        *sizeRead = done;
    }
    pthread_mutex_unlock(&g_lock);
    return task == NULL || count < 0;
}

static uint32_t WriteTask(const char *guid, uint64_t offset, const void *buffer, uint32_t size, uint32_t *sizeWrite)
{
    uint32_t done = 0;
    ssize_t count = 1;
    pthread_mutex_lock(&g_lock);
    Task *task = FindTask(guid);
    if (task != NULL)
    {
        while (done < size && (count = pwrite(task->imageFd, (const char *)buffer + done, size - done, offset + done)) > 0)
            done += count;
        *sizeWrite = done;
        if (write(task->aixFd, &offset, sizeof(offset)) != sizeof(offset) || write(task->aixFd, &done, sizeof(done)) != sizeof(done) ||
            write(task->aixFd, buffer, done) != (ssize_t)done)
            count = -1;
    }
    pthread_mutex_unlock(&g_lock);
    return task == NULL || count < 0;
}

/* The 48 read/write pairs, one for each task slot, all behind the same two functions. */
#define SLOT(n) \
    uint32_t NJReadOneDiskAbsoluteInImage##n(const char *strGuid, uint16_t bIsDiskOrVolume, int32_t iDiskIndexInImage, \
        uint64_t u64Offset, void *pBuffer, uint32_t u32Size, uint32_t *pSizeRead) \
    { return ReadTask(strGuid, u64Offset, pBuffer, u32Size, pSizeRead); } \
    uint32_t NJWriteOneDiskAbsoluteInImage##n(const char *strGuid, uint16_t bIsDiskOrVolume, int32_t iDiskIndexInImage, \
        uint64_t u64Offset, const void *pBuffer, uint32_t u32Size, uint32_t *pSizeWrite) \
    { return WriteTask(strGuid, u64Offset, pBuffer, u32Size, pSizeWrite); }

SLOT(0) SLOT(1) SLOT(2) SLOT(3) SLOT(4) SLOT(5) SLOT(6) SLOT(7) SLOT(8) SLOT(9) SLOT(10) SLOT(11)
SLOT(12) SLOT(13) SLOT(14) SLOT(15) SLOT(16) SLOT(17) SLOT(18) SLOT(19) SLOT(20) SLOT(21) SLOT(22) SLOT(23)
SLOT(24) SLOT(25) SLOT(26) SLOT(27) SLOT(28) SLOT(29) SLOT(30) SLOT(31) SLOT(32) SLOT(33) SLOT(34) SLOT(35)
SLOT(36) SLOT(37) SLOT(38) SLOT(39) SLOT(40) SLOT(41) SLOT(42) SLOT(43) SLOT(44) SLOT(45) SLOT(46) SLOT(47)

uint32_t NJInitializeImageParameter(const NJIMAGEINFO *info, char *lpRunTaskGUID, uint16_t *lpAixFile, void *lpCBFunction, void *lpReserve)
{
    unsigned char random[16];
    char aixPath[4096 + 64];
    int imageFd = OpenImage(info);
    int randomFd = open("/dev/urandom", O_RDONLY);
    Task *task = calloc(1, sizeof(Task));
    size_t length;

    if (imageFd < 0 || randomFd < 0 || task == NULL || read(randomFd, random, sizeof(random)) != sizeof(random) ||
        WideToPath(info->wszAIXFolderFullPath, aixPath, 4096) != 0)
        goto failed;
    random[6] = (random[6] & 0x0F) | 0x40;
    random[8] = (random[8] & 0x3F) | 0x80;
    snprintf(task->guid, sizeof(task->guid), "%02x%02x%02x%02x-%02x%02x-%02x%02x-%02x%02x-%02x%02x%02x%02x%02x%02x",
        random[0], random[1], random[2], random[3], random[4], random[5], random[6], random[7],
        random[8], random[9], random[10], random[11], random[12], random[13], random[14], random[15]);
    length = strlen(aixPath);
    snprintf(aixPath + length, sizeof(aixPath) - length, "%s%s.aix", length > 0 && aixPath[length - 1] != '/' ? "/" : "", task->guid);
    length = strlen(aixPath);
    task->aixFd = open(aixPath, O_WRONLY | O_CREAT | O_TRUNC | O_APPEND, 0644);
    if (task->aixFd < 0)
        goto failed;
    memset(lpAixFile, 0, 4096);
    if (ConvertText("UTF-16LE", "UTF-8", aixPath, length, lpAixFile, 4096 - 2) != 0)
    {
        close(task->aixFd);
        unlink(aixPath);
        goto failed;
    }
    close(randomFd);
    memcpy(lpRunTaskGUID, task->guid, GUID_LENGTH + 1);
    task->imageFd = imageFd;
    pthread_mutex_lock(&g_lock);
    task->next = g_tasks;
    g_tasks = task;
    pthread_mutex_unlock(&g_lock);
    ((SetFunctionPointerCallBack)lpCBFunction)((void *)NJReadOneDiskAbsoluteInImage0, (void *)NJWriteOneDiskAbsoluteInImage0);
    return 0;

failed:
    if (imageFd >= 0)
        close(imageFd);
    if (randomFd >= 0)
        close(randomFd);
    free(task);
    return 1;
}

uint32_t NJGetImageDiskInfo(const NJIMAGEINFO *info, uint16_t bIsDiskOrVolume, uint16_t iDiskIndexInImage, uint64_t *u64DiskTotalSectorSize, uint32_t *u32SectorSize)
{
    struct stat status;
    int imageFd = iDiskIndexInImage == 0 ? OpenImage(info) : -1;
    int failed = imageFd < 0 || fstat(imageFd, &status) != 0;
    *u64DiskTotalSectorSize = failed ? 0 : (uint64_t)status.st_size / SECTOR_SIZE;
    *u32SectorSize = failed ? 0 : SECTOR_SIZE;
    if (imageFd >= 0)
        close(imageFd);
    return failed;
}

uint32_t NJCloseImageParameter(const char *strGuid)
{
    Task **link;
    pthread_mutex_lock(&g_lock);
    for (link = &g_tasks; *link != NULL && strcmp((*link)->guid, strGuid) != 0; link = &(*link)->next)
        ;
    Task *task = *link;
    if (task != NULL)
    {
        *link = task->next;
        close(task->imageFd);
        close(task->aixFd);
        free(task);
    }
    pthread_mutex_unlock(&g_lock);
    return task == NULL;
}
