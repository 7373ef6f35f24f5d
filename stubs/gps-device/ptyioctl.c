/* Part of the GPS receiver stand-in (stubs/gps-device), not of the project: a pty has no modem
 * lines, so it refuses TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC with ENOTTY, and Mono's
 * SerialPort.Open fails on them. Preloaded (LD_PRELOAD), this answers those four requests when
 * the real ioctl fails that way, and passes everything else through. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET ||
                                            request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        return 0;
    }
    return result;
}
