/* Stands in for netapi32.dll NetUserChangePassword, the Windows password change that
   FenteLio.PwdModification makes for an account without a password. The accounts are the sign-in
   setting SMF_ACCOUNTS of this process (see advapi32.c): the user's password is replaced there
   when the old one matches. Returns 0 (NERR_Success), 86 (ERROR_INVALID_PASSWORD) or 2221
   (NERR_UserNotFound). */
#include <stdio.h>
#include <strings.h>
#include "common.h"

int NetUserChangePassword(const uint16_t *domain, const uint16_t *user16, const uint16_t *old16,
                          const uint16_t *new16)
{
    const char *accounts = getenv("SMF_ACCOUNTS");
    char *user = utf16_to_utf8(user16), *oldpw = utf16_to_utf8(old16), *newpw = utf16_to_utf8(new16);
    char *list = strdup(accounts ? accounts : ""), *save = NULL;
    char *out = calloc(strlen(list) + strlen(newpw) + 2, 1);
    int result = 2221;
    for (char *a = strtok_r(list, ",", &save); a; a = strtok_r(NULL, ",", &save)) {
        char *pw = strchr(a, ':');
        const char *keep = pw ? pw + 1 : "";
        if (pw) *pw = 0;
        if (pw && strcasecmp(a, user) == 0) {
            result = strcmp(keep, oldpw) == 0 ? 0 : 86;
            if (result == 0) keep = newpw;
        }
        sprintf(out + strlen(out), "%s%s%s%s", *out ? "," : "", a, pw ? ":" : "", keep);
    }
    if (result == 0) setenv("SMF_ACCOUNTS", out, 1);
    free(user); free(oldpw); free(newpw); free(list); free(out);
    return result;
}
