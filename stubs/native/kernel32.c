/* Stand-in for kernel32.dll GetTempFileNameW, built as libkernel32.so and reached through the
   dllmap in 001_LORVITRA/LORVITRA.dll.config. It names <dir>/<up to three characters of the
   prefix><hex number>.tmp. With unique 0 it picks a number whose file does not exist yet and
   creates that empty file, as Windows does; otherwise it only forms the name. Failures set
   errno, which Mono hands on as the last Win32 error. */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>
#include "wstr.h"

#define MAX_PATH 260
#define ERROR_ACCESS_DENIED 5
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BUFFER_OVERFLOW 111
#define ERROR_DIRECTORY 267

unsigned GetTempFileNameW(const WCHAR *dir, const WCHAR *prefix, unsigned unique, WCHAR *out)
{
	struct stat st;
	WCHAR three[4] = { 0 };
	for (int i = 0; prefix && i < 3 && prefix[i]; i++)
		three[i] = prefix[i];
	char *d = u8(dir), *pre = u8(three), path[4096];
	int error = 0;
	unsigned number = unique & 0xFFFF, tries = 0;
	if (!d || !out)
		error = ERROR_INVALID_PARAMETER;
	else if (stat(d, &st) || !S_ISDIR(st.st_mode))
		error = ERROR_DIRECTORY;
	size_t l = d ? strlen(d) : 0;
	const char *sep = l && (d[l - 1] == '/' || d[l - 1] == '\\') ? "" : "/";
	if (!unique)
		number = (unsigned)(time(NULL) ^ getpid()) & 0xFFFF;
	while (!error) {
		snprintf(path, sizeof(path), "%s%s%s%X.tmp", d, sep, pre, number ? number : 1);
		if (unique)
			break;
		int fd = open(path, O_CREAT | O_EXCL | O_WRONLY, 0644);
		if (fd >= 0) {
			close(fd);
			break;
		}
		if (errno != EEXIST)
			error = errno == EACCES ? ERROR_ACCESS_DENIED : ERROR_DIRECTORY;
		else if (++tries > 0xFFFF)
			error = ERROR_FILE_EXISTS;
		number = (number + 1) & 0xFFFF;
	}
	if (!error && w16(path, NULL, 0) >= MAX_PATH) {
		if (!unique)
			unlink(path);
		error = ERROR_BUFFER_OVERFLOW;
	}
	free(d);
	free(pre);
	if (error) {
		errno = error;
		return 0;
	}
	w16(path, out, MAX_PATH);
	return unique ? unique : (number ? number : 1);
}
