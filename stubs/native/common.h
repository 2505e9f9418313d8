/* Helpers shared by the native stand-ins of the Windows and maker DLLs (see each .c file). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* Windows passes CharSet.Unicode strings as UTF-16; the Linux calls take UTF-8. */

/* Returns a malloc'd UTF-8 copy of the UTF-16 string s (NULL for NULL). */
static inline char *utf16_to_utf8(const uint16_t *s)
{
    size_t n = 0, o = 0;
    if (!s) return NULL;
    while (s[n]) n++;
    char *r = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) r[o++] = c;
        else if (c < 0x800) { r[o++] = 0xC0 | c >> 6; r[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { r[o++] = 0xE0 | c >> 12; r[o++] = 0x80 | (c >> 6 & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
        else { r[o++] = 0xF0 | c >> 18; r[o++] = 0x80 | (c >> 12 & 0x3F); r[o++] = 0x80 | (c >> 6 & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
    }
    r[o] = 0;
    return r;
}

/* Creates the folders of path up to (not including) its last part, as mkdir -p on its parent. */
static inline void make_parent_dirs(const char *path)
{
    char *p = strdup(path);
    for (char *s = strchr(p, '/'); s; s = strchr(s + 1, '/')) {
        *s = 0;
        mkdir(p, 0777);
        *s = '/';
    }
    free(p);
}
