/*
 * Stand-in for the Windows CE system library coredll.dll, built as libcoredll.so and
 * libCoredll.so: only the functions the program calls.
 *  CreateEvent/CloseHandle: a named event that tells a second process apart by an flock on
 *    /tmp/<name>.lock; errno (Mono's last error) is 0 for the first holder, 183 (already exists)
 *    for later ones.
 *  KernelIoControl(IOCTL_HAL_GET_DEVICEID): a DEVICE_ID block from /etc/machine-id, laid out as
 *    frmMain.GetDeviceID reads it (offset 4: ID offset, 12/16: preset ID offset and length).
 *  GetSystemPowerStatusEx: battery % from /sys/class/power_supply/<supply>/capacity, else the
 *    environment variable BATTERY_PERCENT, else it fails as a device without battery driver.
 */
#include <errno.h>
#include <fcntl.h>
#include <glob.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183
#define IOCTL_HAL_GET_DEVICEID 0x01010054

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    char path[512];
    int fd, i, n = snprintf(path, sizeof path, "/tmp/%s.lock", name ? name : "unnamed");
    for (i = 5; i < n && i < (int)sizeof path; i++)
        if (path[i] == '/') path[i] = '_';
    fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (fd < 0) return NULL;
    errno = flock(fd, LOCK_EX | LOCK_NB) == 0 ? 0 : ERROR_ALREADY_EXISTS;
    return (void *)(intptr_t)fd;
}

int CloseHandle(void *handle)
{
    return close((int)(intptr_t)handle) == 0;
}

int KernelIoControl(int code, void *in, int inSize, unsigned char *out, int outSize, int *bytesReturned)
{
    unsigned char id[16];
    char hex[33];
    uint32_t header[5] = { 36, 20, 10, 30, 6 }; /* size, ID offset, ID bytes, preset offset, preset bytes */
    int i;
    FILE *f;
    if (code != IOCTL_HAL_GET_DEVICEID || outSize < 36 || !(f = fopen("/etc/machine-id", "r"))) return 0;
    i = fscanf(f, "%32s", hex);
    fclose(f);
    if (i != 1 || strlen(hex) != 32) return 0;
    for (i = 0; i < 16; i++) sscanf(hex + 2 * i, "%2hhx", &id[i]);
    memcpy(out, header, sizeof header);
    memcpy(out + 20, id, 16);
    if (bytesReturned) *bytesReturned = 36;
    return 1;
}

typedef struct {
    unsigned char ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
    uint32_t BatteryLifeTime, BatteryFullLifeTime;
    unsigned char Reserved2, BackupBatteryFlag, BackupBatteryLifePercent, Reserved3;
    uint32_t BackupBatteryLifeTime, BackupBatteryFullLifeTime;
} SYSTEM_POWER_STATUS_EX;

uint32_t GetSystemPowerStatusEx(SYSTEM_POWER_STATUS_EX *status, int update)
{
    glob_t g;
    int percent = -1;
    size_t i;
    const char *env = getenv("BATTERY_PERCENT");
    if (glob("/sys/class/power_supply/*/capacity", 0, NULL, &g) == 0) {
        for (i = 0; i < g.gl_pathc && percent < 0; i++) {
            FILE *f = fopen(g.gl_pathv[i], "r");
            if (f) {
                if (fscanf(f, "%d", &percent) != 1) percent = -1;
                fclose(f);
            }
        }
        globfree(&g);
    }
    if (percent < 0 && env && *env) percent = atoi(env);
    if (percent < 0) return 0;
    memset(status, 0xFF, sizeof *status); /* unknown */
    status->BatteryLifePercent = (unsigned char)(percent > 100 ? 100 : percent);
    return 1;
}
