/* Stands in for FaceEngine.dll, the maker's face engine (DorreTec.FaceEngine).
   Frames are 24-bit BGR, bottom-up, of the size given to Initialize (320x240 by default).
   The face is the bounding box of the pixels that differ from the frame's border colour;
   the eyes are the darkest points of the left and right halves of its upper part; the
   feature is a grey thumbnail of the face. Frames detected with bTryToFind are enrolment
   samples, which CalculateEnrollFeature averages into the current feature. Features are kept
   as files <user identity>.feature in the folder named by SMF_FEATURE_DIR
   (default ~/.smartface/FaceFeature); saving when there is no current feature removes the
   user's file. */
#include <stdio.h>
#include <unistd.h>
#include "common.h"

#define TS 16           /* thumbnail side */
#define THRESHOLD 20.0f /* mean grey difference under which two faces are the same */

static int fw = 320, fh = 240;
static char identity[512];
static int have_face, fx, fy, fwid, fhei, lx, ly, rx, ry;
static float face[TS * TS], sum[TS * TS], current[TS * TS];
static int samples, have_current;

static const unsigned char *pixel(const unsigned char *img, int x, int y)
{
    return img + ((size_t)(fh - 1 - y) * fw + x) * 3;   /* y counted from the top */
}

static int grey(const unsigned char *p) { return (p[2] * 299 + p[1] * 587 + p[0] * 114) / 1000; }

static void darkest(const unsigned char *img, int x0, int x1, int y0, int y1, int *ox, int *oy)
{
    int best = 256;
    for (int y = y0; y < y1; y++)
        for (int x = x0; x < x1; x++)
            if (grey(pixel(img, x, y)) < best) { best = grey(pixel(img, x, y)); *ox = x; *oy = y; }
}

static void feature_path(char *out, size_t n)
{
    const char *dir = getenv("SMF_FEATURE_DIR");
    char id[512];
    strcpy(id, identity);
    for (char *c = id; *c; c++) if (*c == '/') *c = '_';
    if (dir && *dir) snprintf(out, n, "%s/%s.feature", dir, id);
    else snprintf(out, n, "%s/.smartface/FaceFeature/%s.feature", getenv("HOME") ? getenv("HOME") : "", id);
}

int Initialize(int width, int height, int task)
{
    fw = width; fh = height;
    have_face = samples = have_current = 0;
    return width > 0 && height > 0;
}

int UnInitialize(int task)
{
    have_face = samples = have_current = 0;
    return 1;
}

int SetUserIdentity(const uint16_t *userIdentity)
{
    char *id = utf16_to_utf8(userIdentity);
    if (!id) return 0;
    snprintf(identity, sizeof identity, "%s", id);
    free(id);
    return 1;
}

int FaceDetection(const unsigned char *img, int bTryToFind)
{
    long border[3] = {0, 0, 0}, nb = 0, count = 0;
    int x0 = fw, y0 = fh, x1 = -1, y1 = -1;
    have_face = 0;
    if (!img) return 0;
    for (int y = 0; y < fh; y++)
        for (int x = 0; x < fw; x++)
            if (x == 0 || y == 0 || x == fw - 1 || y == fh - 1) {
                for (int c = 0; c < 3; c++) border[c] += pixel(img, x, y)[c];
                nb++;
            }
    for (int c = 0; c < 3; c++) border[c] /= nb;
    for (int y = 0; y < fh; y++)
        for (int x = 0; x < fw; x++) {
            const unsigned char *p = pixel(img, x, y);
            int d = 0;
            for (int c = 0; c < 3; c++) if (abs(p[c] - (int)border[c]) > d) d = abs(p[c] - (int)border[c]);
            if (d > 40) {   /* differs from the border colour */
                count++;
                if (x < x0) x0 = x;
                if (x > x1) x1 = x;
                if (y < y0) y0 = y;
                if (y > y1) y1 = y;
            }
        }
    if (count < (long)fw * fh / 100 || x1 - x0 < TS || y1 - y0 < TS) return 0;
    fx = x0; fy = y0; fwid = x1 - x0 + 1; fhei = y1 - y0 + 1;
    for (int ty = 0; ty < TS; ty++)
        for (int tx = 0; tx < TS; tx++) {
            long g = 0, n = 0;
            for (int y = fy + ty * fhei / TS; y < fy + (ty + 1) * fhei / TS; y++)
                for (int x = fx + tx * fwid / TS; x < fx + (tx + 1) * fwid / TS; x++) { g += grey(pixel(img, x, y)); n++; }
            face[ty * TS + tx] = (float)g / n;
        }
    darkest(img, fx + fwid / 8, fx + fwid / 2, fy + fhei / 5, fy + fhei / 2, &lx, &ly);
    darkest(img, fx + fwid / 2, fx + fwid * 7 / 8, fy + fhei / 5, fy + fhei / 2, &rx, &ry);
    have_face = 1;
    if (bTryToFind) {
        for (int i = 0; i < TS * TS; i++) sum[i] += face[i];
        samples++;
    }
    return 1;
}

int GetFaceObject(int index, int *x, int *y, int *width, int *height)
{
    if (index != 0 || !have_face) return 0;
    *x = fx; *y = fy; *width = fwid; *height = fhei;
    return 1;
}

int GetEyesObject(int index, int *leftX, int *leftY, int *rightX, int *rightY)
{
    if (index != 0 || !have_face) return 0;
    *leftX = lx; *leftY = ly; *rightX = rx; *rightY = ry;
    return 1;
}

int CalculateEnrollFeature(void)
{
    if (samples == 0) return 0;
    for (int i = 0; i < TS * TS; i++) { current[i] = sum[i] / samples; sum[i] = 0; }
    samples = 0;
    have_current = 1;
    return 1;
}

/* The feature just enrolled stays current; otherwise the user's saved feature is read. */
int LoadCurrentFeature(void)
{
    char path[1024];
    if (have_current) return 1;
    feature_path(path, sizeof path);
    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    have_current = fread(current, sizeof current, 1, f) == 1;
    fclose(f);
    return have_current;
}

int RemoveCurrentFeature(void)
{
    have_current = 0;
    return 1;
}

int SaveCurrentFeatureToDB(void)
{
    char path[1024];
    if (!identity[0]) return 0;
    feature_path(path, sizeof path);
    if (!have_current) return unlink(path) == 0;
    make_parent_dirs(path);
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    int ok = fwrite(current, sizeof current, 1, f) == 1;
    return fclose(f) == 0 && ok;
}

int FaceVerification(void)
{
    float d = 0;
    if (!have_face || !have_current) return 0;
    for (int i = 0; i < TS * TS; i++) d += face[i] > current[i] ? face[i] - current[i] : current[i] - face[i];
    return d / (TS * TS) < THRESHOLD;
}
