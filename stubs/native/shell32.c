/* Stand-in for shell32.dll Shell_NotifyIconW, built as libshell32.so and reached through the
   dllmap in 001_LORVITRA/LORVITRA.dll.config. There is no tray here: it only keeps which icons
   (window and id) are added, so that NIM_ADD, NIM_MODIFY and NIM_DELETE succeed or fail as they
   would, and no mouse or balloon message ever comes back. */
#include <errno.h>
#include "wstr.h"

#define NIM_ADD 0
#define NIM_MODIFY 1
#define NIM_DELETE 2
#define ERROR_INVALID_PARAMETER 87
#define MAX_ICONS 256

typedef struct {
	DWORD cbSize;
	void *hWnd;
	unsigned uID;
} NOTIFYICONDATAW;

static struct {
	void *hWnd;
	unsigned uID;
} icons[MAX_ICONS];
static int icon_count;

BOOL Shell_NotifyIconW(DWORD message, NOTIFYICONDATAW *data)
{
	int i = 0;
	while (data && i < icon_count && (icons[i].hWnd != data->hWnd || icons[i].uID != data->uID))
		i++;
	int known = i < icon_count;
	if (data && message == NIM_ADD && !known && icon_count < MAX_ICONS) {
		icons[icon_count].hWnd = data->hWnd;
		icons[icon_count++].uID = data->uID;
		return TRUE;
	}
	if (data && message == NIM_MODIFY && known)
		return TRUE;
	if (data && message == NIM_DELETE && known) {
		icons[i] = icons[--icon_count];
		return TRUE;
	}
	errno = ERROR_INVALID_PARAMETER;
	return FALSE;
}
