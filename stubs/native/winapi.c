/*
 * Stand-in for the Windows API calls the connector app makes (built on Linux only, loaded by Mono
 * under the DLL names the app imports: Gdi32.dll, user32.dll, setupapi.dll).
 *  - Gdi32 CreateRoundRectRgn: a rounded region made by libgdiplus, which Mono's Region.FromHrgn takes.
 *  - user32 SendMessage(WM_NCLBUTTONDOWN, HTCAPTION) moves the window with the mouse until the left
 *    button is released (the title-bar drag), through X11; ReleaseCapture accepts the call.
 *  - setupapi SetupDi*: the device list of the serial devices present here, read from the working
 *    folder: a link COMn (to the device) and beside it COMn.device with Key=Value lines
 *    (PNPDeviceID, BusReportedDeviceDesc), as the panel stand-in (stubs/panel.py) writes them.
 */
#include <X11/Xlib.h>
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

/* ---- Gdi32 ---- */
typedef struct GpPath GpPath;
typedef struct GpRegion GpRegion;
typedef struct { float X, Y, Width, Height; } GpRectF;
extern int GdipCreatePath(int fillMode, GpPath **path);
extern int GdipAddPathArc(GpPath *path, float x, float y, float w, float h, float start, float sweep);
extern int GdipClosePathFigure(GpPath *path);
extern int GdipDeletePath(GpPath *path);
extern int GdipCreateRegionPath(GpPath *path, GpRegion **region);
extern int GdipCreateRegionRect(const GpRectF *rect, GpRegion **region);

void *CreateRoundRectRgn(int left, int top, int right, int bottom, int ellipseW, int ellipseH)
{
    float x = left, y = top, w = right - left, h = bottom - top;
    float ew = ellipseW > w ? w : ellipseW, eh = ellipseH > h ? h : ellipseH;
    GpRegion *region = NULL;
    if (w <= 0 || h <= 0 || ew < 2 || eh < 2) {
        GpRectF r = { x, y, w > 0 ? w : 0, h > 0 ? h : 0 };
        return GdipCreateRegionRect(&r, &region) == 0 ? region : NULL;
    }
    GpPath *path = NULL;
    if (GdipCreatePath(0, &path) != 0) return NULL;
    GdipAddPathArc(path, x, y, ew, eh, 180, 90);
    GdipAddPathArc(path, x + w - ew, y, ew, eh, 270, 90);
    GdipAddPathArc(path, x + w - ew, y + h - eh, ew, eh, 0, 90);
    GdipAddPathArc(path, x, y + h - eh, ew, eh, 90, 90);
    GdipClosePathFigure(path);
    if (GdipCreateRegionPath(path, &region) != 0) region = NULL;
    GdipDeletePath(path);
    return region;
}

/* ---- user32 ---- */
#define WM_NCLBUTTONDOWN 0xA1
#define HTCAPTION 2

static int ignore_x_error(Display *d, XErrorEvent *e) { (void)d; (void)e; return 0; }

int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    (void)lParam;
    if (msg != WM_NCLBUTTONDOWN || wParam != HTCAPTION) return 0;
    Display *d = XOpenDisplay(NULL);
    if (!d) return 0;
    int (*old)(Display *, XErrorEvent *) = XSetErrorHandler(ignore_x_error);
    Window w = (Window)(uintptr_t)hWnd, root = 0, parent = 0, *kids, child;
    unsigned n, mask;
    int px, py, x, y, wx, wy;
    XWindowAttributes a;
    for (;;) { /* climb to the top-level window (the child of the root) */
        if (!XQueryTree(d, w, &root, &parent, &kids, &n)) { parent = 0; break; }
        if (kids) XFree(kids);
        if (parent == root) break;
        w = parent;
    }
    if (parent && XGetWindowAttributes(d, w, &a)
        && XQueryPointer(d, root, &root, &child, &px, &py, &wx, &wy, &mask)) {
        while (mask & Button1Mask) {
            usleep(10000);
            if (!XQueryPointer(d, root, &root, &child, &x, &y, &wx, &wy, &mask)) break;
            XMoveWindow(d, w, a.x + x - px, a.y + y - py);
            XFlush(d);
        }
    }
    XSync(d, False);
    XSetErrorHandler(old);
    XCloseDisplay(d);
    return 0;
}

int ReleaseCapture(void) { return 1; }

/* ---- setupapi ---- */
#define ERROR_INVALID_HANDLE 6
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NOT_FOUND 1168
#define ERROR_INVALID_USER_BUFFER 1784
#define ERROR_NO_SUCH_DEVINST 0xE000020B
#define DEVPROP_TYPE_STRING 0x12

typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;
typedef struct { uint32_t cbSize; GUID ClassGuid; uint32_t DevInst; uintptr_t Reserved; } SP_DEVINFO_DATA;
typedef struct { GUID fmtid; uint32_t pid; } DEVPROPKEY;

static const GUID PortsClass = { 0x4D36E978, 0xE325, 0x11CE, { 0xBF, 0xC1, 0x08, 0x00, 0x2B, 0xE1, 0x03, 0x18 } };
static const DEVPROPKEY BusReportedDeviceDesc = { { 0x540b947e, 0x8b40, 0x45bc, { 0xa8, 0xa2, 0x6a, 0x0b, 0x89, 0x4c, 0xbd, 0xa2 } }, 4 };

typedef struct { char id[256]; char desc[256]; } Device;
typedef struct { uint32_t magic; int count; Device dev[64]; } DeviceList;
#define LIST_MAGIC 0x53455455u

/* Reads "Key=Value" from the sidecar file of a device; empty when the key is absent. */
static void read_key(const char *file, const char *key, char *out, size_t size)
{
    char line[512];
    size_t k = strlen(key);
    FILE *f = fopen(file, "r");
    out[0] = 0;
    if (!f) return;
    while (fgets(line, sizeof line, f))
        if (strncmp(line, key, k) == 0 && line[k] == '=') {
            line[strcspn(line, "\r\n")] = 0;
            snprintf(out, size, "%s", line + k + 1);
            break;
        }
    fclose(f);
}

void *SetupDiGetClassDevs(const GUID *classGuid, const char *enumerator, void *hwnd, uint32_t flags)
{
    (void)classGuid; (void)enumerator; (void)hwnd; (void)flags;
    DeviceList *list = calloc(1, sizeof *list);
    DIR *dir = opendir(".");
    struct dirent *e;
    struct stat st;
    char file[300];
    if (!list) return (void *)(intptr_t)-1;
    list->magic = LIST_MAGIC;
    while (dir && (e = readdir(dir)) && list->count < 64) {
        if (strncasecmp(e->d_name, "COM", 3) != 0 || strspn(e->d_name + 3, "0123456789") != strlen(e->d_name + 3)
            || !e->d_name[3] || stat(e->d_name, &st) != 0)
            continue; /* a dangling link is a device no longer present */
        Device *d = &list->dev[list->count];
        snprintf(file, sizeof file, "%s.device", e->d_name);
        read_key(file, "PNPDeviceID", d->id, sizeof d->id);
        read_key(file, "BusReportedDeviceDesc", d->desc, sizeof d->desc);
        if (d->id[0]) list->count++;
    }
    if (dir) closedir(dir);
    return list;
}

static DeviceList *as_list(void *h)
{
    DeviceList *list = h;
    if (!list || (intptr_t)h == -1 || list->magic != LIST_MAGIC) { errno = ERROR_INVALID_HANDLE; return NULL; }
    return list;
}

int SetupDiOpenDeviceInfo(void *h, const char *instanceId, void *hwnd, uint32_t flags, SP_DEVINFO_DATA *data)
{
    (void)hwnd; (void)flags;
    DeviceList *list = as_list(h);
    if (!list) return 0;
    if (!data || data->cbSize != sizeof *data) { errno = ERROR_INVALID_USER_BUFFER; return 0; }
    for (int i = 0; i < list->count; i++)
        if (instanceId && strcasecmp(list->dev[i].id, instanceId) == 0) {
            data->ClassGuid = PortsClass;
            data->DevInst = i + 1;
            return 1;
        }
    errno = ERROR_NO_SUCH_DEVINST;
    return 0;
}

int SetupDiGetDeviceProperty(void *h, SP_DEVINFO_DATA *data, const DEVPROPKEY *key, uint32_t *type,
                             uint8_t *buffer, uint32_t size, uint32_t *required, uint32_t flags)
{
    (void)flags;
    DeviceList *list = as_list(h);
    if (required) *required = 0;
    if (!list) return 0;
    if (!data || data->DevInst < 1 || (int)data->DevInst > list->count) { errno = ERROR_NO_SUCH_DEVINST; return 0; }
    const char *s = list->dev[data->DevInst - 1].desc;
    if (!key || memcmp(key, &BusReportedDeviceDesc, sizeof *key) != 0 || !*s) { errno = ERROR_NOT_FOUND; return 0; }
    uint16_t text[256];
    uint32_t n = 0;
    while (*s && n < 255) { /* UTF-8 to UTF-16 (basic plane) */
        unsigned char c = *s++;
        if (c < 0x80) text[n++] = c;
        else if ((c & 0xE0) == 0xC0 && *s) text[n++] = ((c & 0x1F) << 6) | (*s++ & 0x3F);
        else if ((c & 0xF0) == 0xE0 && s[0] && s[1]) { text[n++] = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F); s += 2; }
    }
    text[n++] = 0;
    if (type) *type = DEVPROP_TYPE_STRING;
    if (required) *required = n * 2;
    if (!buffer || size < n * 2) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    memcpy(buffer, text, n * 2);
    return 1;
}

int SetupDiDestroyDeviceInfoList(void *h)
{
    DeviceList *list = as_list(h);
    if (!list) return 0;
    list->magic = 0;
    free(list);
    return 1;
}
