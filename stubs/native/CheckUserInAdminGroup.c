/* Stands in for CheckUserInAdminGroup.dll (CheckUserInAdminGroup.Checker): TRUE when the user of
   this process is root or a member of an administrators' group (sudo, wheel or admin). */
#include <grp.h>
#include <string.h>
#include <unistd.h>

int CheckUserInAdminGroup(void)
{
    gid_t groups[256];
    int n;
    if (geteuid() == 0) return 1;
    n = getgroups(255, groups);
    if (n < 0) n = 0;
    groups[n++] = getegid();
    for (int i = 0; i < n; i++) {
        struct group *g = getgrgid(groups[i]);
        if (g && (!strcmp(g->gr_name, "sudo") || !strcmp(g->gr_name, "wheel") || !strcmp(g->gr_name, "admin")))
            return 1;
    }
    return 0;
}
