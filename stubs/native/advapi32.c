/* Stands in for advapi32.dll LogonUser, the Windows sign-in check (Win32API.Win32.LogonUser).
   Accounts and passwords come from the setting SMF_ACCOUNTS, "user:password,user2:" (an empty
   password after the colon). On failure errno carries the Win32 error that Mono hands to
   Marshal.GetLastWin32Error: 1326 (wrong name or password) or 1327 (the account's password is
   empty and none was given, as Windows refuses blank passwords). The domain is not checked. */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

int LogonUser(const char *user, const char *domain, const char *password, int logonType,
              int logonProvider, intptr_t *token)
{
    static intptr_t last_token;
    const char *accounts = getenv("SMF_ACCOUNTS");
    char *list = strdup(accounts ? accounts : ""), *save = NULL;
    int error = 1326;
    *token = 0;
    for (char *a = strtok_r(list, ",", &save); a && user; a = strtok_r(NULL, ",", &save)) {
        char *pw = strchr(a, ':');
        if (!pw) continue;
        *pw++ = 0;
        if (strcasecmp(a, user) != 0) continue;
        if (!*pw && !(password && *password)) error = 1327;
        else if (password && strcmp(pw, password) == 0) error = 0;
        break;
    }
    free(list);
    if (error) { errno = error; return 0; }
    *token = ++last_token;
    errno = 0;
    return 1;
}
