/* STAND-IN for the Windows service control manager (advapi32.dll), not the real one: just the
 * functions WindowsServiceUtils calls. A created service is recorded as <name>.service (its program)
 * in $ADVAPI32_STAND_IN_DIR (default /tmp/advapi32-stand-in); StartService runs the program under
 * mono-service from the caller's working folder, with its pid in <name>.lock; a stop control and
 * DeleteService end it, and DeleteService removes the record.
 *   gcc -shared -fPIC -o libadvapi32.so stubs/advapi32/advapi32.c */
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <unistd.h>

static char manager[] = "manager";

static void record_path(char *buffer, const char *service, const char *suffix)
{
    const char *dir = getenv("ADVAPI32_STAND_IN_DIR");
    dir = dir ? dir : "/tmp/advapi32-stand-in";
    mkdir(dir, 0755);
    snprintf(buffer, 4096, "%s/%s%s", dir, service, suffix);
}

void *OpenSCManagerA(const char *machine, const char *database, unsigned access)
{
    return manager;
}

void *CreateServiceA(void *scm, const char *name, const char *display, unsigned access, unsigned type,
                     unsigned start, unsigned error, const char *binary, const char *group, void *tag,
                     const char *dependencies, const char *account, const char *password)
{
    char path[4096];
    record_path(path, name, ".service");
    FILE *file = fopen(path, "wx");
    if (!file)
        return NULL;
    fprintf(file, "%s\n%s\n", binary, display ? display : name);
    fclose(file);
    return strdup(name);
}

void *OpenServiceA(void *scm, const char *name, unsigned desired)
{
    char path[4096];
    record_path(path, name, ".service");
    return access(path, F_OK) == 0 ? strdup(name) : NULL;
}

int StartServiceA(void *service, int argc, const char **argv)
{
    char path[4096], binary[4096], lock[4096 + 3] = "-l:";
    record_path(path, service, ".service");
    FILE *file = fopen(path, "r");
    if (!file || !fgets(binary, sizeof binary, file))
        return 0;
    fclose(file);
    binary[strcspn(binary, "\n")] = 0;
    record_path(lock + 3, service, ".lock");
    pid_t child = fork();
    if (child == 0) {
        execlp("mono-service", "mono-service", lock, binary, (char *)NULL);
        _exit(127);
    }
    int status = 0;
    waitpid(child, &status, 0);
    return WIFEXITED(status) && WEXITSTATUS(status) == 0;
}

static int stop(const char *service, int tries)
{
    char lock[4096];
    record_path(lock, service, ".lock");
    FILE *file = fopen(lock, "r");
    for (int i = 0; !file && i < tries; i++) {   /* mono-service writes it just after starting */
        usleep(100000);
        file = fopen(lock, "r");
    }
    int pid = 0;
    if (!file || fscanf(file, "%d", &pid) != 1 || pid <= 0) {
        if (file)
            fclose(file);
        return 0;
    }
    fclose(file);
    kill(pid, SIGTERM);
    for (int i = 0; i < 100 && kill(pid, 0) == 0; i++)
        usleep(100000);
    unlink(lock);
    return 1;
}

int ControlService(void *service, unsigned control, void *status)
{
    return control == 1 ? stop(service, 50) : 0;
}

int DeleteService(void *service)
{
    char path[4096];
    stop(service, 0);
    record_path(path, service, ".service");
    return unlink(path) == 0;
}

int CloseServiceHandle(void *handle)
{
    if (handle != manager)
        free(handle);
    return 1;
}
