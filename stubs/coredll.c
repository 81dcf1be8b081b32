/* Stand-in for Windows CE's coredll.dll (build as libcoredll.so): the calls MilliK.exe and MilliKLoader.exe import from it.
 * Env: MILLIK_CLOCK (clock offset file, default "/SD Card/coredll-clock.offset"), MILLIK_REGISTRY (registry file,
 * default "/SD Card/coredll-registry.txt"), MILLIK_POWER_LOG (SetSystemPowerState record, default "/SD Card/coredll-power.log"). */
/*
 * Build: gcc -shared -fPIC -O2 -o libcoredll.so coredll.c -lpthread
 *
 * Clock: the host clock plus an offset in seconds kept in MILLIK_CLOCK; SetLocalTime changes only the offset.
 * Registry file, one value a line: <key>\t<value name>\t<type>\t<data as hex>, keys like
 * "HKEY_LOCAL_MACHINE\Comm\FEC1\Parms\TcpIp" (matched without regard to case).
 * ShellExecuteEx starts "mono <file> [parameters]" detached; SetSystemPowerState appends a line to MILLIK_POWER_LOG.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_OUTOFMEMORY 14
#define ERROR_MORE_DATA 234
#define MAX_VALUES 128
#define MAX_KEYS 32

typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;
typedef struct { int32_t x, y; } POINT;

/* InstrumentPanel.cs SHELLEXECUTEEX: string members are IntPtr to UTF-16 text. */
typedef struct {
    uint32_t cbSize, fMask;
    void *hwnd;
    const uint16_t *lpVerb, *lpFile, *lpParameters, *lpDirectory;
    int32_t nShow;
    void *hInstApp, *lpIDList, *lpClass, *hkeyClass;
    uint32_t dwHotKey;
    void *hIcon, *hProcess;
} SHELLEXECUTEINFO;

typedef struct {
    char key[256], name[128];
    int32_t type, size;
    unsigned char *data;
} Value;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static POINT cursor;
static Value values[MAX_VALUES];
static int value_count, registry_loaded;
static char open_keys[MAX_KEYS][256]; /* handle n is open_keys[n - 1]; "" is free */
static const char *root_names[] = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" };

static const char *path(const char *variable, const char *fallback)
{
    const char *p = getenv(variable);
    return p ? p : fallback;
}

/* UTF-16 (as C# CharSet.Unicode and Encoding.Unicode pass it) to UTF-8. */
static void utf8(char *out, size_t size, const uint16_t *s)
{
    size_t i = 0;

    for (; s && *s && i + 3 < size; s++) {
        if (*s < 0x80) {
            out[i++] = *s;
        } else if (*s < 0x800) {
            out[i++] = 0xC0 | *s >> 6;
            out[i++] = 0x80 | (*s & 0x3F);
        } else {
            out[i++] = 0xE0 | *s >> 12;
            out[i++] = 0x80 | (*s >> 6 & 0x3F);
            out[i++] = 0x80 | (*s & 0x3F);
        }
    }
    out[i] = 0;
}

/* ---- libraries ---- */

void *LoadLibrary(const char *fileName) { (void)fileName; return (void *)1; }
int FreeLibrary(void *module) { (void)module; return 1; }

/* ---- clock ---- */

static long clock_offset(void)
{
    FILE *f = fopen(path("MILLIK_CLOCK", "/SD Card/coredll-clock.offset"), "r");
    long offset = 0;

    if (f) {
        if (fscanf(f, "%ld", &offset) != 1)
            offset = 0;
        fclose(f);
    }
    return offset;
}

void GetLocalTime(SYSTEMTIME *st)
{
    struct timespec now;
    struct tm tm;
    time_t t;

    pthread_mutex_lock(&lock);
    clock_gettime(CLOCK_REALTIME, &now);
    t = now.tv_sec + clock_offset();
    pthread_mutex_unlock(&lock);
    localtime_r(&t, &tm);
    st->wYear = tm.tm_year + 1900;
    st->wMonth = tm.tm_mon + 1;
    st->wDayOfWeek = tm.tm_wday;
    st->wDay = tm.tm_mday;
    st->wHour = tm.tm_hour;
    st->wMinute = tm.tm_min;
    st->wSecond = tm.tm_sec;
    st->wMilliseconds = now.tv_nsec / 1000000;
}

/* Keeps the difference to the host clock; returns non-zero on success as Win32 does. */
uint32_t SetLocalTime(const SYSTEMTIME *st)
{
    struct tm tm;
    time_t t;
    FILE *f;
    int saved = 0;

    memset(&tm, 0, sizeof tm);
    tm.tm_year = st->wYear - 1900;
    tm.tm_mon = st->wMonth - 1;
    tm.tm_mday = st->wDay;
    tm.tm_hour = st->wHour;
    tm.tm_min = st->wMinute;
    tm.tm_sec = st->wSecond;
    tm.tm_isdst = -1;
    if ((t = mktime(&tm)) == -1)
        return 0;
    pthread_mutex_lock(&lock);
    f = fopen(path("MILLIK_CLOCK", "/SD Card/coredll-clock.offset"), "w");
    if (f) {
        fprintf(f, "%ld\n", (long)(t - time(NULL)));
        saved = fclose(f) == 0;
    }
    pthread_mutex_unlock(&lock);
    return saved;
}

/* ---- keyboard, cursor, windows ---- */

short GetKeyState(int keyCode) { (void)keyCode; return 0; }

int SetCursorPos(int x, int y)
{
    pthread_mutex_lock(&lock);
    cursor.x = x;
    cursor.y = y;
    pthread_mutex_unlock(&lock);
    return 1;
}

int GetCursorPos(POINT *point)
{
    pthread_mutex_lock(&lock);
    *point = cursor;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* The program's windows fill the screen, so client and screen coordinates are the same. */
int SetWindowPos(void *window, int insertAfter, int x, int y, int cx, int cy, int flags)
{
    (void)window; (void)insertAfter; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return 1;
}

/* ---- registry ---- */

static void registry_load(void)
{
    char line[4096], *field[4];
    FILE *f;
    Value *v;
    int i;
    unsigned byte;

    registry_loaded = 1;
    if (!(f = fopen(path("MILLIK_REGISTRY", "/SD Card/coredll-registry.txt"), "r")))
        return;
    while (value_count < MAX_VALUES && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        field[0] = line;
        for (i = 1; i < 4 && (field[i] = strchr(field[i - 1], '\t')); i++)
            *field[i]++ = 0;
        if (i < 4)
            continue;
        v = &values[value_count++];
        snprintf(v->key, sizeof v->key, "%.255s", field[0]);
        snprintf(v->name, sizeof v->name, "%.127s", field[1]);
        v->type = atoi(field[2]);
        v->size = strlen(field[3]) / 2;
        v->data = malloc(v->size + 1);
        for (i = 0; i < v->size && sscanf(field[3] + 2 * i, "%2x", &byte) == 1; i++)
            v->data[i] = byte;
    }
    fclose(f);
}

static void registry_save(void)
{
    FILE *f = fopen(path("MILLIK_REGISTRY", "/SD Card/coredll-registry.txt"), "w");
    int i, j;

    if (!f)
        return;
    for (i = 0; i < value_count; i++) {
        fprintf(f, "%s\t%s\t%d\t", values[i].key, values[i].name, values[i].type);
        for (j = 0; j < values[i].size; j++)
            fprintf(f, "%02x", values[i].data[j]);
        fprintf(f, "\n");
    }
    fclose(f);
}

/* The key path of a handle: a predefined root or one opened here; NULL for an unknown handle. */
static const char *key_of(uint32_t handle)
{
    if (handle >= 0x80000000u && handle <= 0x80000003u)
        return root_names[handle - 0x80000000u];
    if (handle >= 1 && handle <= MAX_KEYS && open_keys[handle - 1][0])
        return open_keys[handle - 1];
    return NULL;
}

static Value *find_value(const char *key, const char *name)
{
    int i;

    for (i = 0; i < value_count; i++)
        if (!strcasecmp(values[i].key, key) && !strcasecmp(values[i].name, name))
            return &values[i];
    return NULL;
}

/* Any key opens (a missing one reads as having no values). */
uint32_t RegOpenKeyExW(uint32_t root, const uint16_t *subKey, int32_t options, uint32_t access, uint32_t *result)
{
    char sub[200];
    const char *base;
    int i;
    uint32_t error = ERROR_SUCCESS;

    (void)options;
    (void)access;
    utf8(sub, sizeof sub, subKey);
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_KEYS && open_keys[i][0]; i++)
        ;
    *result = 0;
    if (!(base = key_of(root))) {
        error = ERROR_INVALID_HANDLE;
    } else if (i == MAX_KEYS) {
        error = ERROR_OUTOFMEMORY;
    } else {
        snprintf(open_keys[i], sizeof open_keys[i], "%s%s%s", base, sub[0] ? "\\" : "", sub);
        *result = i + 1;
    }
    pthread_mutex_unlock(&lock);
    return error;
}

uint32_t RegQueryValueExW(uint32_t handle, const uint16_t *valueName, int32_t reserved, int32_t *type,
                          unsigned char *data, int32_t *size)
{
    char name[128];
    const char *key;
    Value *v;
    uint32_t error = ERROR_SUCCESS;

    (void)reserved;
    utf8(name, sizeof name, valueName);
    pthread_mutex_lock(&lock);
    if (!registry_loaded)
        registry_load();
    if (!(key = key_of(handle))) {
        error = ERROR_INVALID_HANDLE;
    } else if (!(v = find_value(key, name))) {
        error = ERROR_FILE_NOT_FOUND;
    } else {
        if (type)
            *type = v->type;
        if (data && *size < v->size)
            error = ERROR_MORE_DATA;
        else if (data)
            memcpy(data, v->data, v->size);
        *size = v->size;
    }
    pthread_mutex_unlock(&lock);
    return error;
}

uint32_t RegSetValueExW(uint32_t handle, const uint16_t *valueName, int32_t reserved, int32_t type,
                        const unsigned char *data, int32_t size)
{
    char name[128];
    const char *key;
    Value *v = NULL;
    uint32_t error = ERROR_SUCCESS;

    (void)reserved;
    utf8(name, sizeof name, valueName);
    pthread_mutex_lock(&lock);
    if (!registry_loaded)
        registry_load();
    if (!(key = key_of(handle))) {
        error = ERROR_INVALID_HANDLE;
    } else if (!(v = find_value(key, name)) && value_count == MAX_VALUES) {
        error = ERROR_OUTOFMEMORY;
    } else {
        if (!v) {
            v = &values[value_count++];
            snprintf(v->key, sizeof v->key, "%s", key);
            snprintf(v->name, sizeof v->name, "%s", name);
        }
        v->type = type;
        v->size = size;
        v->data = realloc(v->data, size + 1);
        memcpy(v->data, data, size);
        registry_save();
    }
    pthread_mutex_unlock(&lock);
    return error;
}

int32_t RegCloseKey(uint32_t handle)
{
    int32_t error = ERROR_SUCCESS;

    pthread_mutex_lock(&lock);
    if (!key_of(handle))
        error = ERROR_INVALID_HANDLE;
    else if (handle <= MAX_KEYS)
        open_keys[handle - 1][0] = 0;
    pthread_mutex_unlock(&lock);
    return error;
}

/* Every change is written to the file when it is made. */
int32_t RegFlushKey(uint32_t handle)
{
    const char *key;

    pthread_mutex_lock(&lock);
    key = key_of(handle);
    pthread_mutex_unlock(&lock);
    return key ? ERROR_SUCCESS : ERROR_INVALID_HANDLE;
}

/* ---- memory ---- */

void *LocalAlloc(int flags, int size) { (void)flags; return calloc(1, size); }
void *LocalFree(void *memory) { free(memory); return NULL; }

/* ---- processes and power ---- */

/* Starts "mono <lpFile> [lpParameters split at spaces]" in a new session; '\' in the file name becomes '/'. */
int ShellExecuteEx(SHELLEXECUTEINFO *info)
{
    char file[1024], parameters[1024], *argv[64], *p, *save;
    int argc = 0, fd;
    pid_t pid;

    utf8(file, sizeof file, info->lpFile);
    utf8(parameters, sizeof parameters, info->lpParameters);
    for (p = file; *p; p++)
        if (*p == '\\')
            *p = '/';
    argv[argc++] = "mono";
    argv[argc++] = file;
    for (p = strtok_r(parameters, " ", &save); p && argc < 63; p = strtok_r(NULL, " ", &save))
        argv[argc++] = p;
    argv[argc] = NULL;

    if ((pid = fork()) < 0)
        return 0;
    if (pid == 0) {
        setsid();
        if (fork() == 0) {
            for (fd = 3; fd < 1024; fd++)
                close(fd);
            execvp("mono", argv);
            _exit(127);
        }
        _exit(0);
    }
    waitpid(pid, NULL, 0);
    return 1;
}

/* The reboot: recorded, with the host time, in MILLIK_POWER_LOG; 0 (ERROR_SUCCESS) as CE returns it. */
int SetSystemPowerState(const char *state, int stateFlags, int options)
{
    char stamp[32];
    time_t t = time(NULL);
    struct tm tm;
    FILE *f;

    localtime_r(&t, &tm);
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", &tm);
    pthread_mutex_lock(&lock);
    if ((f = fopen(path("MILLIK_POWER_LOG", "/SD Card/coredll-power.log"), "a"))) {
        fprintf(f, "%s SetSystemPowerState state=%s flags=0x%08X options=0x%08X\n",
                stamp, state ? state : "(null)", stateFlags, options);
        fclose(f);
    }
    pthread_mutex_unlock(&lock);
    return 0;
}
