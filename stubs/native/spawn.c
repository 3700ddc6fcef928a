/* Stand-in helper, shared by the native stand-ins of Windows and of the Obsalin driver: starts a
   program with its arguments split at spaces, in a folder, as Windows would start it. */
#define _GNU_SOURCE
#include <spawn.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

extern char **environ;

/* A path with no folder is looked up on PATH when bSearchPath is set; any other relative path is
   taken from the current folder, before the program moves to dir. Gives posix_spawn's result. */
int stubSpawn(const char *path, const char *args, const char *dir, int bSearchPath, pid_t *pid)
{
    char strPath[4096], strArgs[4096];
    char *argv[64];
    int nArgs = 0;
    posix_spawn_file_actions_t actions;
    int retVal;

    if (path[0] != '/' && !(bSearchPath && NULL == strchr(path, '/')))
    {
        char strCwd[2048];
        snprintf(strPath, sizeof(strPath), "%s/%s", getcwd(strCwd, sizeof(strCwd)), path);
    }
    else
    {
        snprintf(strPath, sizeof(strPath), "%s", path);
    }

    argv[nArgs++] = strPath;
    snprintf(strArgs, sizeof(strArgs), "%s", args ? args : "");
    for (char *arg = strtok(strArgs, " "); arg && nArgs < 63; arg = strtok(NULL, " "))
        argv[nArgs++] = arg;
    argv[nArgs] = NULL;

    posix_spawn_file_actions_init(&actions);
    if (dir && dir[0])
        posix_spawn_file_actions_addchdir_np(&actions, dir);
    retVal = posix_spawnp(pid, strPath, &actions, NULL, argv, environ);
    posix_spawn_file_actions_destroy(&actions);
    return (retVal);
}
