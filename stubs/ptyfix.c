/*
 * Part of the calibration bath stand-in (stubs/bath.py): on a real serial port the modem
 * control lines exist; on the pseudo-terminal the stand-in offers they do not, and Mono's
 * SerialPort.Open fails when its DTR/RTS ioctl is refused. Preloaded into the program, this
 * lets TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC succeed on a terminal that refuses them.
 *
 * Build: gcc -shared -fPIC -O2 -o libptyfix.so ptyfix.c -ldl
 * Use:   LD_PRELOAD=/path/to/libptyfix.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int result;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);

	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

	result = real_ioctl(fd, request, arg);
	if (result == -1 && (errno == ENOTTY || errno == EINVAL) && isatty(fd) &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
		return 0;
	}
	return result;
}
