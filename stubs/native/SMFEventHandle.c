/* Stands in for SMFEventHandle.dll, the maker's event recorder (EventHandle.SMFEventLog).
   SaveEventLogToDatabase adds a row to table EventLog of the SmartFace database, the SQLite file
   SmartFace.db in the install folder (HKLM\SOFTWARE\EntranceGuard\AppDirectory, read from Mono's
   registry files as Mono does, MONO_REGISTRY_PATH included), and saves the event's picture as
   <AppDirectory>\ErrorImage\<user>\<time>.bmp, spelt as the suite spells it. SaveImageToDirFile
   writes a picture to the named file.
   Pictures are 24-bit BGR, bottom-up, as the camera gives them. */
#include <pwd.h>
#include <stdio.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>
#include <ctype.h>
#include <sqlite3.h>
#include "common.h"

static int write_bmp(const char *path, const unsigned char *src, int width, int height)
{
    int row = width * 3, pad = (4 - row % 4) % 4;
    uint32_t size = 54 + (uint32_t)(row + pad) * height;
    unsigned char h[54] = {'B', 'M'}, zero[3] = {0, 0, 0};
    uint32_t v[] = {size, 0, 54, 40, (uint32_t)width, (uint32_t)height};
    if (!src || width <= 0 || height <= 0) return 0;
    for (int i = 0; i < 6; i++) for (int b = 0; b < 4; b++) h[2 + i * 4 + b] = v[i] >> (8 * b);
    h[26] = 1; h[28] = 24;   /* one plane, 24 bits a pixel, no compression */
    make_parent_dirs(path);
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    fwrite(h, 1, 54, f);
    for (int y = 0; y < height; y++) {   /* BMP rows are bottom-up too */
        fwrite(src + (size_t)y * row, 1, row, f);
        fwrite(zero, 1, pad, f);
    }
    return fclose(f) == 0;
}

/* AppDirectory from <registry>/LocalMachine/software/entranceguard/values.xml. */
static int app_directory(char *out, size_t n)
{
    const char *base = getenv("MONO_REGISTRY_PATH");
    char path[1024], xml[8192];
    snprintf(path, sizeof path, "%s/LocalMachine/software/entranceguard/values.xml", base ? base : "/etc/mono/registry");
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    xml[fread(xml, 1, sizeof xml - 1, f)] = 0;
    fclose(f);
    char *s = strstr(xml, "name=\"AppDirectory\"");
    char *e = s ? strstr(s, "</value>") : NULL;
    if (!s || !e || !(s = strchr(s, '>')) || s > e) return 0;
    size_t o = 0;
    for (s++; s < e && o + 1 < n; o++) {
        static const char *ent[] = {"&amp;", "&", "&lt;", "<", "&gt;", ">", "&quot;", "\"", "&apos;", "'"};
        int k = 0;
        while (k < 10 && strncmp(s, ent[k], strlen(ent[k]))) k += 2;
        out[o] = k < 10 ? ent[k + 1][0] : *s;
        s += k < 10 ? strlen(ent[k]) : 1;
    }
    out[o] = 0;
    return o > 0;
}

int SaveEventLogToDatabase(int eventStatusNum, const uint16_t *verificationStatus, const unsigned char *img,
                           int width, int height, int bSetSecurity)
{
    char dir[1024], db_path[1100], image[1300] = "", when[32], stamp[32], user[256] = "";
    struct passwd *pw = getpwuid(geteuid());
    struct timeval tv;
    sqlite3 *db = NULL;
    sqlite3_stmt *st = NULL;
    int ok = 0;
    if (!app_directory(dir, sizeof dir)) return 0;
    for (int i = 0; pw && pw->pw_name[i] && i < 255; i++) user[i] = tolower((unsigned char)pw->pw_name[i]);
    gettimeofday(&tv, NULL);
    strftime(when, sizeof when, "%Y-%m-%d %H:%M:%S", localtime(&tv.tv_sec));
    strftime(stamp, sizeof stamp, "%Y%m%d%H%M%S", localtime(&tv.tv_sec));
    if (img && width > 0 && height > 0) {
        snprintf(image, sizeof image, "%s\\ErrorImage\\%s\\%s%03d.bmp", dir, user, stamp, (int)(tv.tv_usec / 1000));
        if (!write_bmp(image, img, width, height)) return 0;
        if (bSetSecurity) chmod(image, 0600);   /* only the owner may read it */
    }
    snprintf(db_path, sizeof db_path, "%s/SmartFace.db", dir);
    char *status = utf16_to_utf8(verificationStatus);
    if (sqlite3_open_v2(db_path, &db, SQLITE_OPEN_READWRITE, NULL) == SQLITE_OK
        && sqlite3_busy_timeout(db, 5000) == SQLITE_OK
        && sqlite3_prepare_v2(db, "INSERT INTO EventLog (EventTime, EventStatus, VerificationStatus, UserName, ImageFile)"
                                  " VALUES (?, ?, ?, ?, ?)", -1, &st, NULL) == SQLITE_OK) {
        sqlite3_bind_text(st, 1, when, -1, SQLITE_TRANSIENT);
        sqlite3_bind_int(st, 2, eventStatusNum);
        if (status) sqlite3_bind_text(st, 3, status, -1, SQLITE_TRANSIENT);
        sqlite3_bind_text(st, 4, user, -1, SQLITE_TRANSIENT);
        if (image[0]) sqlite3_bind_text(st, 5, image, -1, SQLITE_TRANSIENT);
        ok = sqlite3_step(st) == SQLITE_DONE;
    }
    sqlite3_finalize(st);
    sqlite3_close(db);
    free(status);
    return ok;
}

/* The picture's file is given to the named local user when there is one. */
int SaveImageToDirFile(const uint16_t *fileName, const unsigned char *src, int width, int height, const uint16_t *user)
{
    char *name = utf16_to_utf8(fileName), *owner = utf16_to_utf8(user);
    int ok = name && write_bmp(name, src, width, height);
    struct passwd *pw = ok && owner ? getpwnam(owner) : NULL;
    if (pw && chown(name, pw->pw_uid, pw->pw_gid) != 0) ok = 0;
    free(name);
    free(owner);
    return ok;
}
