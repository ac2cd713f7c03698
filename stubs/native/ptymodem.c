/*
 * Stand-in for the modem lines (DTR/RTS, CTS/DSR/CD) of a USB serial driver, on pseudo-terminals.
 * Preloaded (LD_PRELOAD) into the app: a pty has no modem lines, so TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC
 * fail there and Mono's SerialPort.Open gives up. On a pty these calls keep the lines per descriptor
 * instead (the inputs always up); on any other device they go to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

static int lines[4096];

static int is_pty(int fd)
{
    struct stat st;
    /* Unix98 pty slaves have majors 136-143 */
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == 0 || errno != ENOTTY || fd < 0 || fd >= 4096 || !arg || !is_pty(fd)) return r;
    int *bits = arg, in = TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
    switch (request) {
    case TIOCMGET: *bits = lines[fd] | in; return 0;
    case TIOCMSET: lines[fd] = *bits & ~in; return 0;
    case TIOCMBIS: lines[fd] |= *bits & ~in; return 0;
    case TIOCMBIC: lines[fd] &= ~*bits; return 0;
    }
    errno = ENOTTY;
    return r;
}
