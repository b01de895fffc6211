/* Stand-in for user32.dll, built as libuser32.so and reached through the dllmap in
   001_LORVITRA/LORVITRA.dll.config. The window calls that LORVITRA.Interop.User32 and
   LORVITRA.Windows declare are answered by the X server that Mono's Windows Forms draw on (a
   Mono window handle is an X window id): window rectangle and placement, cursor position, class
   name, finding and enumerating windows. DrawAnimatedRects has nothing to animate and only
   succeeds. RegisterWindowMessageW hands out one number from 0xC000 on per name (names compared
   without case) for this process. Failures set errno, which Mono hands on as the last Win32
   error. */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <errno.h>
#include <pthread.h>
#include <string.h>
#include <strings.h>
#include "wstr.h"

#define ERROR_INVALID_WINDOW_HANDLE 1400

typedef struct {
	int x, y;
} POINT;

typedef struct {
	POINT topLeft, lowerRight;
} RECT;

typedef struct {
	unsigned length, flags, showCmd;
	POINT ptMinPosition, ptMaxPosition;
	RECT rcNormalPosition;
} WINDOWPLACEMENT;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy;
static XErrorHandler previous;

/* Errors of this connection (a window that is gone) only make the call fail. */
static int on_error(Display *d, XErrorEvent *e)
{
	return d == dpy || !previous ? 0 : previous(d, e);
}

static Display *enter(void)
{
	pthread_mutex_lock(&lock);
	if (!dpy)
		dpy = XOpenDisplay(NULL);
	if (dpy)
		previous = XSetErrorHandler(on_error);
	return dpy;
}

static long leave(long result, int error)
{
	if (dpy) {
		XSync(dpy, False);
		XSetErrorHandler(previous);
	}
	pthread_mutex_unlock(&lock);
	if (error)
		errno = error;
	return result;
}

static int window_rect(Window w, RECT *r)
{
	Window root, child;
	int x, y;
	unsigned width, height, border, depth;
	if (!XGetGeometry(dpy, w, &root, &x, &y, &width, &height, &border, &depth) || !XTranslateCoordinates(dpy, w, root, 0, 0, &x, &y, &child))
		return 0;
	r->topLeft.x = x;
	r->topLeft.y = y;
	r->lowerRight.x = x + (int)width;
	r->lowerRight.y = y + (int)height;
	return 1;
}

BOOL GetWindowRect(void *hwnd, RECT *rect)
{
	if (!enter() || !window_rect((Window)hwnd, rect))
		return leave(FALSE, ERROR_INVALID_WINDOW_HANDLE);
	return leave(TRUE, 0);
}

/* Only the normal position is filled in, the one part the library reads. X keeps no restore
   position apart, so it is where the window is now. */
BOOL GetWindowPlacement(void *hwnd, WINDOWPLACEMENT *placement)
{
	if (!enter() || !window_rect((Window)hwnd, &placement->rcNormalPosition))
		return leave(FALSE, ERROR_INVALID_WINDOW_HANDLE);
	return leave(TRUE, 0);
}

BOOL DrawAnimatedRects(void *hwnd, int animation, const RECT *from, const RECT *to)
{
	return TRUE;
}

BOOL GetCursorPos(POINT *point)
{
	Window root, child;
	int wx, wy;
	unsigned mask;
	if (!enter() || !XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &child, &point->x, &point->y, &wx, &wy, &mask))
		return leave(FALSE, ERROR_INVALID_WINDOW_HANDLE);
	return leave(TRUE, 0);
}

/* The class is the X window's WM_CLASS class; the length copied leaves out the zero. */
int GetClassNameW(void *hwnd, WCHAR *name, int max)
{
	XClassHint hint = { 0 };
	if (!enter() || !XGetClassHint(dpy, (Window)hwnd, &hint))
		return leave(0, ERROR_INVALID_WINDOW_HANDLE);
	size_t n = max > 0 ? w16(hint.res_class, name, max) : 0;
	XFree(hint.res_name);
	XFree(hint.res_class);
	return leave(max > 0 && n >= (size_t)max ? max - 1 : (long)n, 0);
}

static int has_class(Window w, const char *cls)
{
	XClassHint hint = { 0 };
	int ok = XGetClassHint(dpy, w, &hint) && hint.res_class && !strcmp(hint.res_class, cls);
	XFree(hint.res_name);
	XFree(hint.res_class);
	return ok;
}

/* All windows below w, parents before their children. */
static void collect(Window w, Window **list, unsigned *count)
{
	Window root, parent, *children = NULL;
	unsigned n = 0;
	if (!XQueryTree(dpy, w, &root, &parent, &children, &n))
		return;
	for (unsigned i = 0; i < n; i++) {
		*list = realloc(*list, (*count + 1) * sizeof(Window));
		(*list)[(*count)++] = children[i];
		collect(children[i], list, count);
	}
	if (children)
		XFree(children);
}

/* The library looks windows up by class only (windowName is NULL). */
void *FindWindowW(const WCHAR *className, const WCHAR *windowName)
{
	Window *list = NULL, found = 0;
	unsigned count = 0;
	char *cls = u8(className);
	if (enter())
		collect(DefaultRootWindow(dpy), &list, &count);
	for (unsigned i = 0; i < count && !found; i++)
		if (has_class(list[i], cls))
			found = list[i];
	free(list);
	free(cls);
	return (void *)leave((long)found, 0);
}

/* The windows are listed first, so the callback may call back into this library. */
BOOL EnumChildWindows(void *parent, BOOL (*callback)(void *, void *), void *lParam)
{
	Window *list = NULL;
	unsigned count = 0;
	if (enter())
		collect((Window)parent, &list, &count);
	leave(0, 0);
	for (unsigned i = 0; i < count && callback((void *)list[i], lParam); i++)
		;
	free(list);
	return TRUE;
}

static char **names;
static unsigned name_count;

unsigned RegisterWindowMessageW(const WCHAR *name)
{
	char *s = u8(name);
	pthread_mutex_lock(&lock);
	unsigned i = 0;
	while (i < name_count && strcasecmp(names[i], s))
		i++;
	if (i == name_count) {
		names = realloc(names, (name_count + 1) * sizeof(char *));
		names[name_count++] = strdup(s);
	}
	pthread_mutex_unlock(&lock);
	free(s);
	return 0xC000 + i;
}
