/* Stand-in for the Windows desktop (user32.dll, kernel32's GetCurrentThreadId and winmm's
   wave-out volume), used to run mid off Windows. It exports the functions that DllImporter
   declares and keeps a small desktop, read once from the file that USER32_DESKTOP names:
   one window a line, "handle parent class [foreground] [focus] [hidden]" (parent 0 for a
   top-level window), "volume N" for the wave-out dword, and '#' starting a comment line.
   A window's thread is its top-level window's handle. Every call that changes the desktop,
   or is refused, prints one line on standard error. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <sys/syscall.h>

#define WM_CLOSE 0x10
#define WM_HSCROLL 276
#define WM_VSCROLL 277
#define SWP_SHOWWINDOW 0x40

struct window
{
    long handle, parent;
    char className[64];
    const char *show;
    int closed, hpos, vpos;
};

static struct window desktop[256];
static int windowCnt = -1;
static long foreground, focus;
static unsigned volume, attachFrom, attachTo;

/* Reads the desktop at the first call; no file gives an empty desktop. */
static void load(void)
{
    if (windowCnt >= 0) return;
    const char *path = getenv("USER32_DESKTOP");
    FILE *file = path ? fopen(path, "r") : NULL;
    char line[256];
    int used = 0;

    windowCnt = 0;
    while (file && fgets(line, sizeof line, file) && windowCnt < 256)
    {
        struct window *w = &desktop[windowCnt];
        if (strncmp(line, "volume", 6) == 0)
            volume = strtoul(line + 6, NULL, 0);
        if (sscanf(line, "%ld %ld %63s %n", &w->handle, &w->parent, w->className, &used) < 3)
            continue;
        if (strstr(line + used, "foreground")) foreground = w->handle;
        if (strstr(line + used, "focus")) focus = w->handle;
        w->show = strstr(line + used, "hidden") ? "hidden" : "shown";
        windowCnt++;
    }
    if (file) fclose(file);
}

/* The window with this handle while it and its parents are open; else NULL, and a caller
   named in call is told "no such window". */
static struct window *find(const char *call, long handle)
{
    load();
    for (int i = 0; i < windowCnt && handle != 0; i++)
    {
        struct window *w = &desktop[i];
        if (w->handle == handle && !w->closed && (w->parent == 0 || find(NULL, w->parent)))
            return w;
    }
    if (call) fprintf(stderr, "user32: %s %ld: no such window\n", call, handle);
    return NULL;
}

static void say(const char *call, struct window *w, const char *outcome, ...)
{
    va_list args;
    va_start(args, outcome);
    fprintf(stderr, "user32: %s %ld %s: ", call, w->handle, w->className);
    vfprintf(stderr, outcome, args);
    fputc('\n', stderr);
    va_end(args);
}

static unsigned threadOf(struct window *w)
{
    while (w->parent != 0) w = find(NULL, w->parent);
    return (unsigned)w->handle;
}

unsigned GetCurrentThreadId(void)
{
    return (unsigned)syscall(SYS_gettid);
}

long GetForegroundWindow(void)
{
    load();
    return find(NULL, foreground) ? foreground : 0;
}

long GetParent(long hwnd)
{
    struct window *w = find("GetParent", hwnd);
    return w ? w->parent : 0;
}

/* mid passes no process id pointer, so only the thread is given. */
unsigned GetWindowThreadProcessId(long hwnd, unsigned *processId)
{
    struct window *w = find("GetWindowThreadProcessId", hwnd);
    return w ? threadOf(w) : 0;
}

int AttachThreadInput(unsigned from, unsigned to, int attach)
{
    if (to == 0)
    {
        fprintf(stderr, "user32: AttachThreadInput 0: no such thread\n");
        return 0;
    }
    if (attach)
    {
        attachFrom = from;
        attachTo = to;
    }
    else if (attachFrom == from && attachTo == to)
        attachFrom = attachTo = 0;
    return 1;
}

/* The focus window belongs to another thread's input: it is seen only while attached to it. */
long GetFocus(void)
{
    load();
    struct window *w = find(NULL, focus);
    return w && attachFrom == GetCurrentThreadId() && attachTo == threadOf(w) ? focus : 0;
}

int PostMessage(int hwnd, int msg, int wParam, int lParam)
{
    struct window *w = find("PostMessage", hwnd);
    if (!w) return 0;
    if (msg == WM_CLOSE)
    {
        w->closed = 1;
        say("PostMessage", w, "closed");
    }
    return 1;
}

int SendMessage(int hwnd, int msg, int wParam, int lParam)
{
    struct window *w = find("SendMessage", hwnd);
    int step = wParam == 0 ? -1 : wParam == 1 ? 1 : 0;
    if (!w || step == 0) return 0;
    if (msg == WM_HSCROLL) say("SendMessage", w, "horizontal %d", w->hpos += step);
    if (msg == WM_VSCROLL) say("SendMessage", w, "vertical %d", w->vpos += step);
    return 0;
}

int ShowWindowAsync(long hwnd, int cmdShow)
{
    struct window *w = find("ShowWindowAsync", hwnd);
    if (!w) return 0;
    if (cmdShow != 2 && cmdShow != 3)
    {
        say("ShowWindowAsync", w, "command %d not kept", cmdShow);
        return 0;
    }
    w->show = cmdShow == 2 ? "minimised" : "maximised";
    say("ShowWindowAsync", w, "%s", w->show);
    return 1;
}

/* Class names are compared without regard to case, as Windows does; mid looks the taskbar up
   by its class alone. */
int FindWindowA(const char *className, const char *windowName)
{
    load();
    for (int i = 0; i < windowCnt; i++)
        if (strcasecmp(desktop[i].className, className) == 0 && find(NULL, desktop[i].handle))
            return (int)desktop[i].handle;
    return 0;
}

int SetWindowPos(long hwnd, long insertAfter, int x, int y, int cx, int cy, unsigned flags)
{
    struct window *w = find("SetWindowPos", hwnd);
    if (!w) return 0;
    if (flags & SWP_SHOWWINDOW)
    {
        w->show = "shown";
        say("SetWindowPos", w, "%s", w->show);
    }
    return 1;
}

int SetForegroundWindow(long hwnd)
{
    struct window *w = find("SetForegroundWindow", hwnd);
    if (!w) return 0;
    foreground = hwnd;
    say("SetForegroundWindow", w, "foreground");
    return 1;
}

unsigned waveOutGetVolume(long device, unsigned *value)
{
    load();
    *value = volume;
    return 0;
}

unsigned waveOutSetVolume(long device, unsigned value)
{
    load();
    volume = value;
    fprintf(stderr, "winmm: waveOutSetVolume 0x%08x\n", value);
    return 0;
}
