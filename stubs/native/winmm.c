/* Stands in for winmm.dll PlaySound. There is no sound device: it returns TRUE when the sound
   file exists and FALSE otherwise. */
#include <unistd.h>

int PlaySound(const char *sound, void *module, unsigned int flags)
{
    return sound && access(sound, R_OK) == 0;
}
