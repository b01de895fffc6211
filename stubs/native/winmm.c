/* Stand-in for winmm.dll PlaySoundW, built as libwinmm.so and reached through the dllmap in
   001_LORVITRA/LORVITRA.dll.config. There is no sound device here: playing and stopping (a
   NULL sound with SND_PURGE) succeed without a sound being heard. */
#include "wstr.h"

BOOL PlaySoundW(const WCHAR *sound, void *module, DWORD flags)
{
	return TRUE;
}
