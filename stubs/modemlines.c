/*
 * Stand-in for the modem-control lines of a real serial port, for pseudo-terminals (socat pairs).
 * Loaded with LD_PRELOAD: Mono's System.IO.Ports.SerialPort sets DTR and RTS with TIOCMGET/TIOCMSET
 * (and TIOCMBIS/TIOCMBIC), which a pty refuses with ENOTTY. Where the real ioctl refuses one of
 * these four, this answers it as a modem would: DTR and RTS keep what was set, CTS, DSR and CD are
 * on. Every other call goes to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o stubs/modemlines.so stubs/modemlines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_FD 4096

static int lines[MAX_FD];

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	void *arg;
	int *bits;
	int rc;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

	rc = real_ioctl(fd, request, arg);
	if (rc == 0 || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAX_FD)
		return rc;

	bits = (int *)arg;
	switch (request) {
	case TIOCMGET:
		*bits = (lines[fd] & (TIOCM_DTR | TIOCM_RTS)) | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
		return 0;
	case TIOCMSET:
		lines[fd] = *bits;
		return 0;
	case TIOCMBIS:
		lines[fd] |= *bits;
		return 0;
	case TIOCMBIC:
		lines[fd] &= ~*bits;
		return 0;
	}
	return rc;
}
