/*
 * LD_PRELOAD library (stubs/native/bin/libptyserial.so). Stands in for the modem-control lines
 * of a real serial port when the port is a pseudo-terminal: Mono 6.8 fails to open a pty as a
 * serial port because ioctl TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC give ENOTTY there. On a
 * pty these calls succeed, and the line states are kept.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

static int lines = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;
    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL)) {
        int saved = errno;
        char *name = ttyname(fd);
        errno = saved;
        if (name && strncmp(name, "/dev/pts/", 9) == 0) switch (request) {
        case TIOCMGET: *(int *)arg = lines; return 0;
        case TIOCMSET: lines = *(int *)arg; return 0;
        case TIOCMBIS: lines |= *(int *)arg; return 0;
        case TIOCMBIC: lines &= ~*(int *)arg; return 0;
        }
    }
    return result;
}
