/* Stands in for wtsapi32.dll, the Remote Desktop Services API (WTS.TerminalService and the control
   center). This machine has one session, the console session of this process (its Linux session
   id), active, used by this process's user; its domain is the host name. Buffers are released with
   WTSFreeMemory. Session notifications are accepted and never sent. */
#include <pwd.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct { uint32_t SessionId; char *pWinStationName; int State; } WTS_SESSION_INFO;
enum { WTSActive = 0, WTSUserName = 5, WTSDomainName = 7 };

int WTSEnumerateSessions(void *server, int reserved, int version, WTS_SESSION_INFO **sessions, uint32_t *count)
{
    WTS_SESSION_INFO *s = malloc(sizeof *s + sizeof "Console");
    s->SessionId = (uint32_t)getsid(0);
    s->pWinStationName = strcpy((char *)(s + 1), "Console");
    s->State = WTSActive;
    *sessions = s;
    *count = 1;
    return 1;
}

int WTSQuerySessionInformation(void *server, uint32_t sessionId, int infoClass, char **buffer, uint32_t *bytes)
{
    char text[256] = "";
    *buffer = NULL;
    *bytes = 0;
    if (sessionId != (uint32_t)getsid(0) && sessionId != 0xFFFFFFFF) return 0;   /* WTS_CURRENT_SESSION */
    if (infoClass == WTSUserName) {
        struct passwd *pw = getpwuid(geteuid());
        if (!pw) return 0;
        strncpy(text, pw->pw_name, sizeof text - 1);
    } else if (infoClass != WTSDomainName || gethostname(text, sizeof text - 1) != 0) {
        return 0;
    }
    *buffer = strdup(text);
    *bytes = strlen(text) + 1;
    return 1;
}

void WTSFreeMemory(void *memory) { free(memory); }

int WTSRegisterSessionNotification(void *hwnd, uint32_t flags) { return 1; }

int WTSUnRegisterSessionNotification(void *hwnd) { return 1; }
