/*
 * Test shim, not part of the program: loaded with LD_PRELOAD into mono only, it lets Mono's
 * SerialPort open a pseudo-terminal (the EL12 stand-in's line). A pty has no modem lines, so
 * TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC fail there with ENOTTY; this wrapper makes those four
 * succeed, TIOCMGET giving 0. Build: gcc -shared -fPIC -o stubs/ptyioctl.so stubs/ptyioctl.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*prawdziwy)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (prawdziwy == 0)
        prawdziwy = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    r = prawdziwy(fd, request, arg);
    if (r < 0 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
