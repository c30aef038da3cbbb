/* Stand-in for the phone's coredll.dll (Windows CE): only the functions the program calls, with
 * this machine's memory, an LED and vibrator that write their changes to standard output, the
 * motion sensor device "ACS1:" that switches on and off (writing the input byte it is handed; it
 * needs an output buffer) and reads 0 on each axis, an AlphaBlend
 * that draws nothing (no renderer here) and a waveIn device that is not there (no microphone).
 * Mono passes the program's strings as UTF-8, so the file names arrive as char*. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <unistd.h>

typedef struct {
    uint32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys,
             dwTotalPageFile, dwAvailPageFile, dwTotalVirtual, dwAvailVirtual;
} MEMORYSTATUS;

static uint32_t clamp32(unsigned long long v) { return v > 0xFFFFFFFFull ? 0xFFFFFFFFu : (uint32_t)v; }

/* Reads MemTotal or MemAvailable from /proc/meminfo, in bytes. */
static unsigned long long meminfo(const char *key)
{
    char line[256];
    unsigned long long kb = 0;
    FILE *f = fopen("/proc/meminfo", "r");
    if (!f) return 0;
    while (fgets(line, sizeof line, f))
        if (strncmp(line, key, strlen(key)) == 0) sscanf(line + strlen(key), " %llu", &kb);
    fclose(f);
    return kb * 1024;
}

void GlobalMemoryStatus(MEMORYSTATUS *m)
{
    unsigned long long total = meminfo("MemTotal:"), avail = meminfo("MemAvailable:");
    memset(m, 0, sizeof *m);
    m->dwLength = sizeof *m;
    m->dwTotalPhys = clamp32(total);
    m->dwAvailPhys = clamp32(avail);
    m->dwMemoryLoad = total ? (uint32_t)(100 - avail * 100 / total) : 0;
}

int GetSystemMemoryDivision(uint32_t *storePages, uint32_t *ramPages, uint32_t *pageSize)
{
    *pageSize = (uint32_t)sysconf(_SC_PAGESIZE);
    *ramPages = clamp32(meminfo("MemTotal:") / *pageSize);
    *storePages = 0;
    return 1;
}

void *LocalAlloc(uint32_t flags, uint32_t bytes) { return flags & 0x40 ? calloc(1, bytes) : malloc(bytes); }
void *LocalFree(void *mem) { free(mem); return NULL; }

/* NLED_SETTINGS_INFO begins with the LED number and its state (0 off, 1 on, 2 blink). */
int NLedSetDevice(int id, const int32_t *info)
{
    printf("coredll: LED %d state %d\n", info[0], info[1]);
    fflush(stdout);
    return 1;
}

#define ACS_HANDLE ((void *)0xAC51)
#define INVALID_HANDLE ((void *)-1)
static int acsOn = 0;

void *CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                 uint32_t disposition, uint32_t flags, void *templ)
{
    return strcmp(name, "ACS1:") == 0 ? ACS_HANDLE : INVALID_HANDLE;
}

void *CreateFileW(const char *name, uint32_t access, uint32_t share, void *security,
                  uint32_t disposition, uint32_t flags, void *templ)
{
    return CreateFile(name, access, share, security, disposition, flags, templ);
}

int DeviceIoControl(void *h, uint32_t code, void *in, uint32_t inSize, void *out, uint32_t outSize,
                    uint32_t *returned, void *overlapped)
{
    if (h != ACS_HANDLE) return 0;
    switch (code) {
    case 1102: /* IOCTL_ACS_ON */
    case 1103: /* IOCTL_ACS_OFF */
        if (out == NULL || outSize < 4) return 0;
        acsOn = code == 1102;
        printf("coredll: ACS1: %s, input %d\n", acsOn ? "on" : "off", in != NULL && inSize > 0 ? *(uint8_t *)in : -1);
        fflush(stdout);
        break;
    case 1011: case 1012: case 1013: /* IOCTL_ACS_GET_X, _Y, _Z: the phone lies still */
    case 1120:                       /* IOCTL_ACS_GET_STATE */
        if (out == NULL || outSize < 4) return 0;
        memset(out, 0, outSize);
        ((uint8_t *)out)[0] = code == 1120 ? (uint8_t)acsOn : 0;
        if (returned) *returned = 4;
        break;
    default:
        return 0;
    }
    return 1;
}

void CloseHandle(void *h) { }

int AlphaBlend(void *hdcDest, int xDest, int yDest, int cxDest, int cyDest, void *hdcSrc,
               int xSrc, int ySrc, int cxSrc, int cySrc, uint32_t blend)
{
    return 1;
}

/* MMSYSERR_NODRIVER: the phone has no microphone. */
int waveInOpen(void **hwi, uint32_t device, const void *format, void *callback, void *instance, uint32_t flags)
{
    *hwi = NULL;
    return 6;
}
