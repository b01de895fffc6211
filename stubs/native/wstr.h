/* Shared by the native stand-ins in this folder (not a stand-in itself): Mono passes the strings
   of the Windows "W" functions as UTF-16; these turn them into UTF-8 and back. */
#include <stdint.h>
#include <stdlib.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;

#define TRUE 1
#define FALSE 0

static inline size_t wlen(const WCHAR *w)
{
	size_t n = 0;
	while (w && w[n])
		n++;
	return n;
}

/* UTF-16 to a new UTF-8 string; NULL stays NULL. */
static inline char *u8(const WCHAR *w)
{
	if (!w)
		return NULL;
	char *s = malloc(wlen(w) * 3 + 1), *p = s;
	for (; *w; w++) {
		uint32_t c = *w;
		if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
		if (c < 0x80)
			*p++ = c;
		else if (c < 0x800) {
			*p++ = 0xC0 | c >> 6;
			*p++ = 0x80 | (c & 0x3F);
		} else if (c < 0x10000) {
			*p++ = 0xE0 | c >> 12;
			*p++ = 0x80 | (c >> 6 & 0x3F);
			*p++ = 0x80 | (c & 0x3F);
		} else {
			*p++ = 0xF0 | c >> 18;
			*p++ = 0x80 | (c >> 12 & 0x3F);
			*p++ = 0x80 | (c >> 6 & 0x3F);
			*p++ = 0x80 | (c & 0x3F);
		}
	}
	*p = 0;
	return s;
}

/* UTF-8 to UTF-16 into out (cap units, zero-terminated when cap > 0); gives the length the
   whole string needs, without the terminator. */
static inline size_t w16(const char *s, WCHAR *out, size_t cap)
{
	size_t n = 0, done = 0;
	const unsigned char *p = (const unsigned char *)s;
	while (p && *p) {
		uint32_t c = *p++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
		while (more-- && (*p & 0xC0) == 0x80)
			c = c << 6 | (*p++ & 0x3F);
		WCHAR u[2] = { c, 0 };
		int k = 1;
		if (c >= 0x10000) {
			u[0] = 0xD800 + ((c - 0x10000) >> 10);
			u[1] = 0xDC00 + ((c - 0x10000) & 0x3FF);
			k = 2;
		}
		if (done == n && n + k < cap) {
			out[n] = u[0];
			out[n + k - 1] = u[k - 1];
			done += k;
		}
		n += k;
	}
	if (cap)
		out[done] = 0;
	return n;
}
