/* Stands in for winmm.dll PlaySound. There is no sound device: it returns TRUE when the sound
   file exists and FALSE otherwise. PlaySoundW takes the UTF-16 name of CharSet.Unicode callers. */
#include <unistd.h>
#include "common.h"

int PlaySound(const char *sound, void *module, unsigned int flags)
{
    return sound && access(sound, R_OK) == 0;
}

int PlaySoundW(const uint16_t *sound, void *module, unsigned int flags)
{
    char *name = utf16_to_utf8(sound);
    int ok = PlaySound(name, module, flags);
    free(name);
    return ok;
}
