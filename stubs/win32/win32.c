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

/* ---- drawing: DCs, the layered window's frames (through libgdiplus) ---- */

#include <dlfcn.h>
#include <pthread.h>
#include <sys/stat.h>
#include <X11/Xlib.h>
#include <X11/XKBlib.h>
#include <X11/keysym.h>
#include <X11/extensions/record.h>

typedef struct { int x, y; } POINT;
typedef struct { int cx, cy; } SIZE;
typedef struct { unsigned char op, flags, alpha, format; } BLENDFUNCTION;
/* a DC remembers the bitmap selected into it; under Mono GetHbitmap hands a libgdiplus image */
typedef struct { void *bitmap; } stub_dc;
typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;

#define STOCK_BITMAP ((void *)0x5b)
static stub_dc screen_dc;
static int frame_number;
static pthread_mutex_t frame_lock = PTHREAD_MUTEX_INITIALIZER;

static void *gdiplus(const char *name)
{
    static void *lib;
    if (!lib) lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    return lib ? dlsym(lib, name) : NULL;
}

HANDLE GetDC(HWND hwnd)
{
    (void)hwnd;
    return &screen_dc;
}

int ReleaseDC(HWND hwnd, HANDLE dc)
{
    (void)hwnd;
    return dc == &screen_dc;
}

HANDLE CreateCompatibleDC(HANDLE dc)
{
    (void)dc;
    stub_dc *mem = calloc(1, sizeof *mem);
    if (mem) mem->bitmap = STOCK_BITMAP;
    return mem;
}

HANDLE SelectObject(HANDLE dc, HANDLE object)
{
    stub_dc *d = dc;
    if (!d || !object) return NULL;
    void *old = d->bitmap;
    d->bitmap = object;
    return old;
}

int DeleteObject(HANDLE object)
{
    int (*dispose)(void *) = (int (*)(void *))gdiplus("GdipDisposeImage");
    if (!object || object == STOCK_BITMAP) return 0;
    return dispose && dispose(object) == 0;
}

int DeleteDC(HANDLE dc)
{
    if (!dc || dc == &screen_dc) return 0;
    free(dc);
    return 1;
}

int SetWindowPos(HWND hwnd, HWND after, int x, int y, int cx, int cy, unsigned int flags)
{
    (void)hwnd; (void)after; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return 1;
}

/* writes the frame as $STUB_SCREEN_DIR/frame-NNNNNN_xX_yY.png */
int UpdateLayeredWindow(HWND hwnd, HANDLE dst, POINT *pos, SIZE *size, HANDLE src, POINT *srcPos,
                        unsigned int key, BLENDFUNCTION *blend, unsigned int flags)
{
    /* PNG encoder of GDI+ */
    static const GUID png = { 0x557cf406, 0x1a04, 0x11d3, { 0x9a, 0x73, 0x00, 0x00, 0xf8, 0x1e, 0xf3, 0x2e } };
    int (*save)(void *, const uint16_t *, const GUID *, void *) =
        (int (*)(void *, const uint16_t *, const GUID *, void *))gdiplus("GdipSaveImageToFile");
    const char *dir = getenv("STUB_SCREEN_DIR");
    char path[1024];
    uint16_t wpath[1024];
    stub_dc *s = src;
    (void)hwnd; (void)dst; (void)size; (void)srcPos; (void)key; (void)blend; (void)flags;
    if (!s || !s->bitmap || s->bitmap == STOCK_BITMAP || !save) return 0;
    if (!dir) dir = "/tmp/stub-screen";
    mkdir(dir, 0777);
    pthread_mutex_lock(&frame_lock);
    snprintf(path, sizeof path, "%s/frame-%06d_x%d_y%d.png", dir, ++frame_number, pos ? pos->x : 0, pos ? pos->y : 0);
    pthread_mutex_unlock(&frame_lock);
    size_t i;
    for (i = 0; path[i] && i < 1023; i++) wpath[i] = (unsigned char)path[i];
    wpath[i] = 0;
    return save(s->bitmap, wpath, &png, NULL) == 0;
}

/* ---- the low-level keyboard hook, on the X RECORD extension of $DISPLAY ---- */

#define WH_KEYBOARD_LL 13
#define WM_KEYDOWN 0x100
#define WM_KEYUP 0x101
#define WM_SYSKEYDOWN 0x104
#define WM_SYSKEYUP 0x105

typedef struct { uint32_t vkCode, scanCode, flags, time; intptr_t dwExtraInfo; } KBDLLHOOKSTRUCT;
typedef intptr_t (*HOOKPROC)(int code, intptr_t wParam, KBDLLHOOKSTRUCT *lParam);

typedef struct {
    HOOKPROC proc;
    Display *control, *data;
    XRecordContext context;
    pthread_t thread;
    int ctrl, alt;
} stub_hook;

static unsigned int virtual_key(KeySym sym)
{
    if (sym >= XK_a && sym <= XK_z) return 'A' + (unsigned int)(sym - XK_a);
    if (sym >= XK_A && sym <= XK_Z) return 'A' + (unsigned int)(sym - XK_A);
    if (sym >= XK_0 && sym <= XK_9) return '0' + (unsigned int)(sym - XK_0);
    if (sym >= XK_F1 && sym <= XK_F24) return 0x70 + (unsigned int)(sym - XK_F1);
    switch (sym) {
    case XK_Left: return 0x25;
    case XK_Up: return 0x26;
    case XK_Right: return 0x27;
    case XK_Down: return 0x28;
    case XK_space: return 0x20;
    case XK_Return: return 0x0D;
    case XK_Escape: return 0x1B;
    case XK_Tab: return 0x09;
    case XK_BackSpace: return 0x08;
    case XK_Shift_L: return 0xA0;
    case XK_Shift_R: return 0xA1;
    case XK_Control_L: return 0xA2;
    case XK_Control_R: return 0xA3;
    case XK_Alt_L: return 0xA4;
    case XK_Alt_R: return 0xA5;
    }
    return 0;
}

static void record_event(XPointer closure, XRecordInterceptData *data)
{
    stub_hook *hook = (stub_hook *)closure;
    if (data->category == XRecordFromServer && data->data) {
        int type = data->data[0] & 0x7f;
        if (type == KeyPress || type == KeyRelease) {
            KBDLLHOOKSTRUCT k = { 0 };
            KeySym sym = XkbKeycodeToKeysym(hook->control, data->data[1], 0, 0);
            int down = (type == KeyPress);
            k.vkCode = virtual_key(sym);
            k.scanCode = data->data[1];
            k.time = (uint32_t)data->server_time;
            if (k.vkCode == 0xA2 || k.vkCode == 0xA3) hook->ctrl = down;
            if (k.vkCode == 0xA4 || k.vkCode == 0xA5) hook->alt = down;
            if (k.vkCode) {
                /* as on Windows: a key with Alt (and without Ctrl) is a system key */
                int sys = hook->alt && !hook->ctrl;
                hook->proc(0, down ? (sys ? WM_SYSKEYDOWN : WM_KEYDOWN) : (sys ? WM_SYSKEYUP : WM_KEYUP), &k);
            }
        }
    }
    XRecordFreeData(data);
}

static void *record_thread(void *arg)
{
    stub_hook *hook = arg;
    XRecordEnableContext(hook->data, hook->context, record_event, (XPointer)hook);
    return NULL;
}

HANDLE SetWindowsHookExA(int id, HOOKPROC proc, HANDLE module, unsigned int thread)
{
    (void)module; (void)thread;
    if (id != WH_KEYBOARD_LL || !proc) return NULL;
    stub_hook *hook = calloc(1, sizeof *hook);
    int major, minor;
    XRecordClientSpec clients = XRecordAllClients;
    XRecordRange *range;
    if (!hook) return NULL;
    hook->proc = proc;
    XInitThreads();
    hook->control = XOpenDisplay(NULL);
    hook->data = XOpenDisplay(NULL);
    if (!hook->control || !hook->data || !XRecordQueryVersion(hook->control, &major, &minor)) goto fail;
    range = XRecordAllocRange();
    if (!range) goto fail;
    range->device_events.first = KeyPress;
    range->device_events.last = KeyRelease;
    hook->context = XRecordCreateContext(hook->control, 0, &clients, 1, &range, 1);
    XFree(range);
    if (!hook->context) goto fail;
    XSync(hook->control, False);
    if (pthread_create(&hook->thread, NULL, record_thread, hook) != 0) goto fail;
    return hook;
fail:
    if (hook->control) XCloseDisplay(hook->control);
    if (hook->data) XCloseDisplay(hook->data);
    free(hook);
    return NULL;
}

intptr_t CallNextHookEx(HANDLE hook, int code, intptr_t wParam, KBDLLHOOKSTRUCT *lParam)
{
    (void)hook; (void)code; (void)wParam; (void)lParam;
    return 0;
}

int UnhookWindowsHookEx(HANDLE handle)
{
    stub_hook *hook = handle;
    if (!hook) return 0;
    XRecordDisableContext(hook->control, hook->context);
    XSync(hook->control, False);
    pthread_join(hook->thread, NULL);
    XRecordFreeContext(hook->control, hook->context);
    XCloseDisplay(hook->data);
    XCloseDisplay(hook->control);
    free(hook);
    return 1;
}
