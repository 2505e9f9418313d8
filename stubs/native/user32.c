/* Stands in for user32.dll calls that the suite makes (Win32API.Win32 and others).
   Windows here are X11 windows (Mono's Control.Handle is the X window id). The X server is
   reached through libxcb, loaded at run time, so building needs no X headers. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/uio.h>

/* The few libxcb declarations used (from xcb.h and xcbext.h). */
typedef struct { unsigned int sequence; } xcb_cookie_t;
typedef struct {
    uint8_t response_type, pad0; uint16_t sequence; uint32_t length;
    uint8_t present, major_opcode, first_event, first_error;
} xcb_query_extension_reply_t;
typedef struct { size_t count; void *ext; uint8_t opcode, isvoid; } xcb_protocol_request_t;

static struct {
    void *(*connect)(const char *, int *);
    int (*has_error)(void *);
    void (*disconnect)(void *);
    xcb_cookie_t (*query_extension)(void *, uint16_t, const char *);
    xcb_query_extension_reply_t *(*query_extension_reply)(void *, xcb_cookie_t, void **);
    unsigned int (*send_request)(void *, int, struct iovec *, const xcb_protocol_request_t *);
    void *(*wait_for_reply)(void *, unsigned int, void **);
} xcb;

static void *xcb_open(void)
{
    static void *lib;
    if (!lib && (lib = dlopen("libxcb.so.1", RTLD_NOW))) {
        *(void **)&xcb.connect = dlsym(lib, "xcb_connect");
        *(void **)&xcb.has_error = dlsym(lib, "xcb_connection_has_error");
        *(void **)&xcb.disconnect = dlsym(lib, "xcb_disconnect");
        *(void **)&xcb.query_extension = dlsym(lib, "xcb_query_extension");
        *(void **)&xcb.query_extension_reply = dlsym(lib, "xcb_query_extension_reply");
        *(void **)&xcb.send_request = dlsym(lib, "xcb_send_request");
        *(void **)&xcb.wait_for_reply = dlsym(lib, "xcb_wait_for_reply");
    }
    void *c = lib ? xcb.connect(NULL, NULL) : NULL;
    if (c && xcb.has_error(c)) { xcb.disconnect(c); c = NULL; }
    return c;
}

/* The process of the X client that owns the window, asked of the X server's X-Resource
   extension (XResQueryClientIds); the thread is that process's main thread (same id).
   0 when there is no such window or the server cannot tell. */
uint32_t GetWindowThreadProcessId(uint32_t hWnd, uint32_t *lpdwProcessId)
{
    uint32_t pid = 0;
    void *c = xcb_open();
    if (c && hWnd) {
        xcb_cookie_t ck = xcb.query_extension(c, 10, "X-Resource");
        xcb_query_extension_reply_t *ext = xcb.query_extension_reply(c, ck, NULL);
        /* GetWindowAttributes (opcode 3) fails when hWnd is no window */
        uint32_t get_attributes[2] = {0, hWnd};
        struct iovec attr_vec[3] = {{0}, {0}, {get_attributes, sizeof get_attributes}};
        xcb_protocol_request_t attr = {1, NULL, 3, 0};
        void *window = xcb.wait_for_reply(c, xcb.send_request(c, 1, attr_vec + 2, &attr), NULL);
        if (window && ext && ext->present) {
            /* header (major, minor 4, length), one spec: the window as client, mask LocalClientPIDMask (2) */
            uint32_t req[4] = {0, 1, hWnd, 2};
            struct iovec vec[3] = {{0}, {0}, {req, sizeof req}};
            xcb_protocol_request_t r = {1, NULL, ext->major_opcode, 0};
            ((uint8_t *)req)[1] = 4;
            uint32_t *reply = xcb.wait_for_reply(c, xcb.send_request(c, 1, vec + 2, &r), NULL);
            /* reply: 32-byte header (ids count at [2]), then client, mask, length, value */
            if (reply && reply[2] > 0 && reply[8 + 1] == 2 && reply[8 + 2] == 4) pid = reply[8 + 3];
            free(reply);
        }
        free(window);
        free(ext);
        xcb.disconnect(c);
    }
    if (lpdwProcessId) *lpdwProcessId = pid;
    return pid;
}

/* Messages for the control center. Its own windows get theirs through WinForms, never here; to any
   other window a message is not delivered (0), as to one that is gone. */
int PostMessageW(uintptr_t hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam) { return 0; }

intptr_t SendMessageW(uintptr_t hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam) { return 0; }

/* Focus is the window manager's: accepted for any window. */
int SetForegroundWindow(uintptr_t hWnd) { return hWnd != 0; }

/* Whether the X server knows the window (it answers GetWindowAttributes). */
int IsWindow(uint32_t hWnd)
{
    int exists = 0;
    void *c = xcb_open();
    if (c) {
        uint32_t req[2] = {0, hWnd};
        struct iovec vec[3] = {{0}, {0}, {req, sizeof req}};
        xcb_protocol_request_t r = {1, NULL, 3, 0};
        void *reply = hWnd ? xcb.wait_for_reply(c, xcb.send_request(c, 1, vec + 2, &r), NULL) : NULL;
        exists = reply != NULL;
        free(reply);
        xcb.disconnect(c);
    }
    return exists;
}
