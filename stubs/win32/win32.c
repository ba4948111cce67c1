/*
 * Stand-in for the parts of Windows' own API (user32, gdi32, kernel32) that NauPlaying and its
 * Winamp plug-in call, built with gcc into libwin32stub.so and mapped for user32.dll, gdi32.dll and
 * kernel32.dll by the assemblies' dllmap config files.
 *
 * Winamp's window: FindWindowA("Winamp v1.x") is non-NULL while a process named `winamp` runs, and
 * SendMessageA answers Winamp's WM_USER IPC codes and WM_COMMAND ids from the state folder of the
 * stand-in player (stubs/player, format at its top) in Winamp's own units (ms, volume 0..255).
 * The process-memory calls are plain copies within this process: the "Winamp process" is this one.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>
#include <unistd.h>

typedef void *HWND;
typedef void *HANDLE;
typedef intptr_t LRESULT;

#define WM_COMMAND 0x0111
#define WM_USER 0x0400
#define IPC_ISPLAYING 104
#define IPC_GETOUTPUTTIME 105
#define IPC_JUMPTOTIME 106
#define IPC_SETVOLUME 122
#define IPC_GETLISTPOS 125
#define IPC_GETPLAYLISTFILE 211
#define IPC_GET_EXTENDED_FILE_INFO 290
#define WINAMP_PREVIOUS 40044
#define WINAMP_PLAY 40045
#define WINAMP_PAUSE 40046
#define WINAMP_STOP 40047
#define WINAMP_NEXT 40048
#define WINAMP_FADEOUT_STOP 40147

#define WINAMP_HWND ((HWND)0x57a)
#define MAX_TRACKS 256
#define LINE_MAX_LEN 4096

/* Winamp's struct for IPC_GET_EXTENDED_FILE_INFO */
typedef struct {
    const char *filename;
    const char *metadata;
    char *ret;
    size_t retlen;
} extendedFileInfoStruct;

typedef struct {
    int index;
    char status[16];
    int volume;       /* 0..100 */
    long long position; /* ms now */
} player_state;

static char playlist[MAX_TRACKS][LINE_MAX_LEN];
static int track_count;
static char playlist_file[LINE_MAX_LEN];

static long long now_ms(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return (long long)tv.tv_sec * 1000 + tv.tv_usec / 1000;
}

static void state_dir(char *buf, size_t size)
{
    const char *base = getenv("STUB_PLAYER_DIR");
    snprintf(buf, size, "%s/winamp", base ? base : "/tmp/stub-player");
}

/* field n (0-based) of a tab-separated playlist line, into out */
static void field(const char *line, int n, char *out, size_t size)
{
    const char *p = line;
    for (int i = 0; i < n && p; i++) {
        p = strchr(p, '\t');
        if (p) p++;
    }
    size_t len = 0;
    if (p) {
        const char *end = strchr(p, '\t');
        len = end ? (size_t)(end - p) : strlen(p);
    }
    if (len >= size) len = size - 1;
    if (p) memcpy(out, p, len);
    out[len] = 0;
}

static int read_playlist(void)
{
    char path[LINE_MAX_LEN];
    state_dir(path, sizeof path);
    strncat(path, "/playlist", sizeof path - strlen(path) - 1);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    track_count = 0;
    while (track_count < MAX_TRACKS && fgets(playlist[track_count], LINE_MAX_LEN, f)) {
        playlist[track_count][strcspn(playlist[track_count], "\r\n")] = 0;
        if (playlist[track_count][0]) track_count++;
    }
    fclose(f);
    return track_count > 0;
}

static long long track_length_ms(int index)
{
    char buf[64];
    field(playlist[index], 5, buf, sizeof buf);
    return atoll(buf) * 1000;
}

static int read_state(player_state *s)
{
    char path[LINE_MAX_LEN];
    long long position, since;
    if (!read_playlist()) return 0;
    state_dir(path, sizeof path);
    strncat(path, "/state", sizeof path - strlen(path) - 1);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    int n = fscanf(f, "%d %15s %d %lld %lld", &s->index, s->status, &s->volume, &position, &since);
    fclose(f);
    if (n != 5 || s->index < 0 || s->index >= track_count) return 0;
    s->position = position;
    if (strcmp(s->status, "playing") == 0) {
        s->position += now_ms() - since;
        if (s->position > track_length_ms(s->index)) s->position = track_length_ms(s->index);
    }
    return 1;
}

static void write_state(const player_state *s)
{
    char dir[LINE_MAX_LEN], path[LINE_MAX_LEN + 16], tmp[LINE_MAX_LEN + 32];
    state_dir(dir, sizeof dir);
    snprintf(path, sizeof path, "%s/state", dir);
    snprintf(tmp, sizeof tmp, "%s/state.tmp.%d", dir, (int)getpid());
    FILE *f = fopen(tmp, "w");
    if (!f) return;
    fprintf(f, "%d %s %d %lld %lld\n", s->index, s->status, s->volume, s->position, now_ms());
    fclose(f);
    rename(tmp, path);
}

/* is a process of this name running? */
static int process_running(const char *name)
{
    DIR *proc = opendir("/proc");
    struct dirent *e;
    int found = 0;
    if (!proc) return 0;
    while (!found && (e = readdir(proc))) {
        char path[300], comm[64] = "";
        if (!isdigit((unsigned char)e->d_name[0])) continue;
        snprintf(path, sizeof path, "/proc/%s/comm", e->d_name);
        FILE *f = fopen(path, "r");
        if (!f) continue;
        if (fgets(comm, sizeof comm, f)) {
            comm[strcspn(comm, "\n")] = 0;
            found = strcmp(comm, name) == 0;
        }
        fclose(f);
    }
    closedir(proc);
    return found;
}

HWND FindWindowA(const char *className, const char *windowName)
{
    (void)windowName;
    if (className && strcmp(className, "Winamp v1.x") == 0 && process_running("winamp"))
        return WINAMP_HWND;
    return NULL;
}

static LRESULT winamp_command(int id)
{
    player_state s;
    if (!read_state(&s)) return 0;
    switch (id) {
    case WINAMP_PLAY:
        if (strcmp(s.status, "playing") != 0) {
            if (strcmp(s.status, "stopped") == 0) s.position = 0;
            strcpy(s.status, "playing");
        }
        break;
    case WINAMP_PAUSE: /* Winamp's pause button toggles */
        if (strcmp(s.status, "playing") == 0) strcpy(s.status, "paused");
        else if (strcmp(s.status, "paused") == 0) strcpy(s.status, "playing");
        break;
    case WINAMP_STOP:
    case WINAMP_FADEOUT_STOP:
        strcpy(s.status, "stopped");
        s.position = 0;
        break;
    case WINAMP_NEXT:
        s.index = (s.index + 1) % track_count;
        s.position = 0;
        break;
    case WINAMP_PREVIOUS:
        s.index = (s.index + track_count - 1) % track_count;
        s.position = 0;
        break;
    default:
        return 0;
    }
    write_state(&s);
    return 0;
}

static LRESULT extended_file_info(extendedFileInfoStruct *info)
{
    static const char *keys[] = { "title", "artist", "album", "track", "length" };
    char path[LINE_MAX_LEN], value[LINE_MAX_LEN];
    if (!info || !info->filename || !info->metadata || !info->ret || !read_playlist()) return 0;
    for (int i = 0; i < track_count; i++) {
        field(playlist[i], 0, path, sizeof path);
        if (strcmp(path, info->filename) != 0) continue;
        value[0] = 0;
        for (int k = 0; k < 5; k++) {
            if (strcmp(info->metadata, keys[k]) == 0) field(playlist[i], k + 1, value, sizeof value);
        }
        if (strcmp(info->metadata, "length") == 0) /* Winamp gives ms */
            snprintf(value, sizeof value, "%lld", track_length_ms(i));
        snprintf(info->ret, info->retlen, "%s", value);
        return 1;
    }
    return 0;
}

LRESULT SendMessageA(HWND hwnd, unsigned int msg, uintptr_t wParam, intptr_t lParam)
{
    player_state s;
    if (hwnd != WINAMP_HWND) return 0;
    if (msg == WM_COMMAND) return winamp_command((int)(wParam & 0xffff));
    if (msg != WM_USER) return 0;
    switch (lParam) {
    case IPC_ISPLAYING:
        if (!read_state(&s)) return 0;
        return strcmp(s.status, "playing") == 0 ? 1 : strcmp(s.status, "paused") == 0 ? 3 : 0;
    case IPC_GETOUTPUTTIME:
        if (!read_state(&s)) return -1;
        if (wParam == 0) return strcmp(s.status, "stopped") == 0 ? 0 : (LRESULT)s.position;
        if (wParam == 1) return (LRESULT)(track_length_ms(s.index) / 1000);
        if (wParam == 2) return (LRESULT)track_length_ms(s.index);
        return -1;
    case IPC_JUMPTOTIME:
        if (!read_state(&s) || strcmp(s.status, "stopped") == 0) return -1;
        s.position = (long long)(intptr_t)wParam;
        if (s.position > track_length_ms(s.index)) return 1;
        write_state(&s);
        return 0;
    case IPC_SETVOLUME:
        if (!read_state(&s)) return 0;
        if ((intptr_t)wParam == -666) return (s.volume * 255 + 50) / 100;
        s.volume = ((int)wParam * 100 + 127) / 255;
        write_state(&s);
        return 0;
    case IPC_GETLISTPOS:
        return read_state(&s) ? s.index : -1;
    case IPC_GETPLAYLISTFILE:
        if (!read_playlist() || (int)wParam < 0 || (int)wParam >= track_count) return 0;
        field(playlist[wParam], 0, playlist_file, sizeof playlist_file);
        return (LRESULT)playlist_file;
    case IPC_GET_EXTENDED_FILE_INFO:
        return extended_file_info((extendedFileInfoStruct *)wParam);
    }
    return 0;
}

/* ---- process memory: Winamp's process is this one ---- */

unsigned int GetWindowThreadProcessId(HWND hwnd, unsigned int *processId)
{
    if (processId) *processId = (unsigned int)getpid();
    return hwnd ? (unsigned int)getpid() : 0;
}

HANDLE OpenProcess(unsigned int access, int inherit, unsigned int processId)
{
    (void)access; (void)inherit;
    return processId == (unsigned int)getpid() ? (HANDLE)0x1 : NULL;
}

int CloseHandle(HANDLE handle)
{
    return handle != NULL;
}

int ReadProcessMemory(HANDLE process, const void *address, void *buffer, size_t size, size_t *read)
{
    (void)process;
    memcpy(buffer, address, size);
    if (read) *read = size;
    return 1;
}

int WriteProcessMemory(HANDLE process, void *address, const void *buffer, size_t size, size_t *written)
{
    (void)process;
    memcpy(address, buffer, size);
    if (written) *written = size;
    return 1;
}

void *VirtualAllocEx(HANDLE process, void *address, size_t size, unsigned int type, unsigned int protect)
{
    (void)process; (void)address; (void)type; (void)protect;
    return calloc(1, size);
}

int VirtualFreeEx(HANDLE process, void *address, size_t size, unsigned int type)
{
    (void)process; (void)size; (void)type;
    free(address);
    return 1;
}
