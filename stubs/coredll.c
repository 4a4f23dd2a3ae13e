/*
 * Stand-in for coredll, the Windows CE system library of the device. Not rebuilt: it gives the
 * library's calls what they need on Linux. The registry, memory and the clipboard keep real
 * state (under $ZENTEVO_DEVICE_DIR); windows, cursors and drawing are a plain table and a small
 * software renderer; sounds and started programs are written as "[device]" lines.
 */
#include <ctype.h>
#include <dirent.h>
#include <fcntl.h>
#include <unistd.h>
#include "device.h"

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_MORE_DATA 234

/* ---- Registry: one folder per key under <state>/registry, one file per value ---- */

typedef struct { char *path; } RegKey;
static RegKey *reg_keys;
static int reg_count;

static void reg_escape(char *out, const char *name)
{
    for (const unsigned char *c = (const unsigned char *)name; *c; c++) {
        if (isalnum(*c) || strchr(" _-()", *c) || (*c >= 0x80))
            *out++ = tolower(*c);
        else
            out += sprintf(out, "%%%02x", *c);
    }
    *out = 0;
}

/* The folder of a root key or an open handle, or NULL. */
static const char *reg_base(uint32_t key, char *buf, size_t size)
{
    if (key >= 0x80000000u && key <= 0x80000002u) {
        snprintf(buf, size, "%s/registry/%08x", device_dir(), key);
        return buf;
    }
    if (key >= 1 && (int)key <= reg_count && reg_keys[key - 1].path)
        return reg_keys[key - 1].path;
    return NULL;
}

static char *reg_subpath(const char *base, const wchar16 *sub)
{
    char *name = u16_to_utf8(sub);
    char *path = malloc(strlen(base) + strlen(name) * 3 + 2);
    char *escaped = malloc(strlen(name) * 3 + 1);
    strcpy(path, base);
    for (char *part = strtok(name, "\\"); part; part = strtok(NULL, "\\")) {
        reg_escape(escaped, part);
        strcat(path, "/");
        strcat(path, escaped);
    }
    free(name);
    free(escaped);
    return path;
}

static int reg_handle(char *path)
{
    for (int i = 0; i < reg_count; i++)
        if (!reg_keys[i].path) { reg_keys[i].path = path; return i + 1; }
    reg_keys = realloc(reg_keys, sizeof(RegKey) * (reg_count + 1));
    reg_keys[reg_count++].path = path;
    return reg_count;
}

static char *reg_value_file(const char *keyPath, const wchar16 *valueName)
{
    char *name = u16_to_utf8(valueName);
    char *escaped = malloc(strlen(name) * 3 + 1);
    reg_escape(escaped, name);
    char *file = malloc(strlen(keyPath) + strlen(escaped) + 3);
    sprintf(file, "%s/=%s", keyPath, escaped);
    free(name);
    free(escaped);
    return file;
}

int RegOpenKeyExW(uint32_t key, const wchar16 *subKey, int options, int sam, int *result)
{
    char buf[4200];
    const char *base = reg_base(key, buf, sizeof buf);
    if (!base) return ERROR_INVALID_HANDLE;
    char *path = reg_subpath(base, subKey);
    struct stat st;
    if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) {
        int rootItself = base == buf && strcmp(path, buf) == 0;
        if (!rootItself) { free(path); return ERROR_FILE_NOT_FOUND; }
        device_mkdirs(path);
    }
    *result = reg_handle(path);
    return 0;
}

int RegCreateKeyExW(uint32_t key, const wchar16 *subKey, int reserved, const wchar16 *className,
                    int options, int sam, int *securityAttributes, int *result, int *disposition)
{
    char buf[4200];
    const char *base = reg_base(key, buf, sizeof buf);
    if (!base) return ERROR_INVALID_HANDLE;
    char *path = reg_subpath(base, subKey);
    struct stat st;
    int existed = stat(path, &st) == 0;
    device_mkdirs(path);
    *result = reg_handle(path);
    if (disposition) *disposition = existed ? 2 : 1;
    return 0;
}

int RegQueryValueExW(uint32_t key, const wchar16 *valueName, int reserved, int *type,
                     uint8_t *data, int *dataSize)
{
    char buf[4200];
    const char *base = reg_base(key, buf, sizeof buf);
    if (!base) return ERROR_INVALID_HANDLE;
    char *file = reg_value_file(base, valueName);
    FILE *f = fopen(file, "rb");
    free(file);
    if (!f) return ERROR_FILE_NOT_FOUND;
    int32_t storedType = 0;
    if (fread(&storedType, 4, 1, f) != 1) storedType = 0;
    fseek(f, 0, SEEK_END);
    int size = (int)ftell(f) - 4;
    fseek(f, 4, SEEK_SET);
    if (type) *type = storedType;
    int rc = 0;
    if (data) {
        if (*dataSize < size) rc = ERROR_MORE_DATA;
        else if (size > 0 && fread(data, 1, size, f) != (size_t)size) rc = ERROR_FILE_NOT_FOUND;
    }
    *dataSize = size;
    fclose(f);
    return rc;
}

int RegSetValueExW(uint32_t key, const wchar16 *valueName, int reserved, int type,
                   const uint8_t *data, int dataSize)
{
    char buf[4200];
    const char *base = reg_base(key, buf, sizeof buf);
    if (!base) return ERROR_INVALID_HANDLE;
    char *file = reg_value_file(base, valueName);
    FILE *f = fopen(file, "wb");
    free(file);
    if (!f) return ERROR_FILE_NOT_FOUND;
    int32_t storedType = type;
    fwrite(&storedType, 4, 1, f);
    if (dataSize > 0) fwrite(data, 1, dataSize, f);
    fclose(f);
    return 0;
}

int RegCloseKey(uint32_t key)
{
    if (key >= 0x80000000u && key <= 0x80000002u) return 0;
    if (key < 1 || (int)key > reg_count || !reg_keys[key - 1].path) return ERROR_INVALID_HANDLE;
    free(reg_keys[key - 1].path);
    reg_keys[key - 1].path = NULL;
    return 0;
}

/* ---- Memory ---- */

void *LocalAlloc(uint32_t flags, uint32_t bytes)
{
    return calloc(1, bytes ? bytes : 1);
}

/* Memory that the clipboard owns: what SetClipboardData took or GetClipboardData handed out. */
static void *clipboard_memory;

/* Freeing the clipboard's own memory destroys its text, as it does on the device. */
void *LocalFree(void *memory)
{
    if (memory && memory == clipboard_memory) {
        clipboard_memory = NULL;
        clipboard_clear();
    }
    free(memory);
    return NULL;
}

/* ---- Clipboard (Unicode text only, shared with zentevo4cf) ---- */

#define CF_UNICODETEXT 13
static int clipboard_open;

static void clipboard_own(void *memory)
{
    if (clipboard_memory != memory) free(clipboard_memory);
    clipboard_memory = memory;
}

int OpenClipboard(void *owner) { clipboard_open = 1; return 1; }

int CloseClipboard(void)
{
    int was = clipboard_open;
    clipboard_open = 0;
    return was;
}

int EmptyClipboard(void)
{
    if (!clipboard_open) return 0;
    clipboard_clear();
    clipboard_own(NULL);
    return 1;
}

int IsClipboardFormatAvailable(int format)
{
    if (format != CF_UNICODETEXT) return 0;
    wchar16 *text = clipboard_get();
    free(text);
    return text != NULL;
}

void *GetClipboardData(int format)
{
    if (format != CF_UNICODETEXT || !clipboard_open) return NULL;
    wchar16 *text = clipboard_get();
    if (!text) return NULL;
    size_t n = u16len(text);
    wchar16 *copy = LocalAlloc(0x40, (uint32_t)(n + 1) * 2);
    memcpy(copy, text, n * 2);
    free(text);
    clipboard_own(copy);
    return copy;
}

void *SetClipboardData(int format, void *memory)
{
    if (format != CF_UNICODETEXT || !clipboard_open || !memory) return NULL;
    clipboard_set(memory);
    clipboard_own(memory);
    return memory;
}

/* ---- Files, folders, system values ---- */

int GetFileAttributes(const wchar16 *fileName)
{
    char *path = device_path(fileName);
    struct stat st;
    int rc = stat(path, &st);
    const char *slash = strrchr(path, '/');
    const char *name = slash ? slash + 1 : path;
    int attributes = 0;
    if (rc == 0) {
        if (S_ISDIR(st.st_mode)) attributes |= 0x10;
        if (!(st.st_mode & S_IWUSR)) attributes |= 0x01;
        if (name[0] == '.' && strcmp(name, ".") && strcmp(name, "..")) attributes |= 0x02;
        if (!attributes) attributes = 0x80;
    }
    free(path);
    if (rc != 0) { errno = ERROR_FILE_NOT_FOUND; return -1; }
    return attributes;
}

static void put_u16(wchar16 *out, const char *text)
{
    while (*text) *out++ = (unsigned char)*text++;
    *out = 0;
}

int SystemParametersInfo(int action, int size, uint8_t *buffer, int mode)
{
    if (action != 257) return 0;
    const char *name = getenv("ZENTEVO_PLATFORM");
    if (!name || !*name) name = "SmartPhone";
    if ((int)(strlen(name) + 1) * 2 > size) return 0;
    put_u16((wchar16 *)buffer, name);
    return 1;
}

int GetSystemMetrics(int index)
{
    switch (index) {
    case 2: case 3: case 20: case 21: return 13; /* scroll bar arrows */
    default: return 0;
    }
}

int SHGetSpecialFolderPath(void *owner, wchar16 *path, int folder, int create)
{
    const char *name;
    switch (folder) {
    case 0x00: name = "\\Windows\\Desktop"; break;
    case 0x02: name = "\\Windows\\Start Menu\\Programs"; break;
    case 0x05: name = "\\My Documents"; break;
    case 0x06: name = "\\Windows\\Favorites"; break;
    case 0x07: name = "\\Windows\\StartUp"; break;
    case 0x0B: name = "\\Windows\\Start Menu"; break;
    case 0x14: name = "\\Windows\\Fonts"; break;
    case 0x24: name = "\\Windows"; break;
    case 0x26: name = "\\Program Files"; break;
    default: return 0;
    }
    put_u16(path, name);
    if (create) {
        char *local = device_path(path);
        device_mkdirs(local);
        free(local);
    }
    return 1;
}

uint32_t SHGetFileInfo(const wchar16 *pathName, uint32_t attributes, uint8_t *info, uint32_t size,
                       uint32_t flags)
{
    char *path = device_path(pathName);
    struct stat st;
    int rc = stat(path, &st);
    if (rc != 0 || !(flags & 0x100) || size < 4) { free(path); return 0; }
    int colour = ICON_COLOUR_FOLDER;
    if (!S_ISDIR(st.st_mode)) {
        const char *slash = strrchr(path, '/');
        const char *dot = strrchr(slash ? slash : path, '.');
        uint32_t hash = 5381;
        for (const char *c = dot ? dot + 1 : ""; *c; c++) hash = hash * 33 + tolower((unsigned char)*c);
        colour = 40 + hash % 200;
    }
    free(path);
    int32_t handle = (int32_t)ICON_HANDLE(colour, !(flags & 1));
    memcpy(info, &handle, 4);
    return 1;
}

/* ---- Sound ---- */

#define SND_MEMORY 0x4
#define SND_FILENAME 0x20000

static int wave_duration(const uint8_t *data, size_t size, double *seconds)
{
    if (size < 12 || memcmp(data, "RIFF", 4) || memcmp(data + 8, "WAVE", 4)) return 0;
    uint32_t byteRate = 0, dataSize = 0;
    for (size_t at = 12; at + 8 <= size;) {
        uint32_t chunk;
        memcpy(&chunk, data + at + 4, 4);
        if (!memcmp(data + at, "fmt ", 4) && at + 16 <= size) memcpy(&byteRate, data + at + 16, 4);
        if (!memcmp(data + at, "data", 4)) dataSize = chunk;
        at += 8 + chunk + (chunk & 1);
    }
    if (!byteRate) return 0;
    *seconds = (double)dataSize / byteRate;
    return 1;
}

int PlaySound(const void *sound, void *module, int flags)
{
    double seconds;
    if (flags & SND_FILENAME) {
        char *path = device_path(sound);
        FILE *f = fopen(path, "rb");
        if (!f) { free(path); errno = ERROR_FILE_NOT_FOUND; return 0; }
        fseek(f, 0, SEEK_END);
        long size = ftell(f);
        fseek(f, 0, SEEK_SET);
        uint8_t *data = malloc(size > 0 ? size : 1);
        size_t got = fread(data, 1, size, f);
        fclose(f);
        int ok = wave_duration(data, got, &seconds);
        if (ok) device_log("play %s %.2fs", path, seconds);
        free(data);
        free(path);
        if (!ok) errno = 13; /* ERROR_INVALID_DATA */
        return ok;
    }
    if ((flags & SND_MEMORY) && sound) {
        const uint8_t *data = sound;
        uint32_t riff;
        if (memcmp(data, "RIFF", 4)) { errno = 13; return 0; }
        memcpy(&riff, data + 4, 4);
        if (!wave_duration(data, (size_t)riff + 8, &seconds)) { errno = 13; return 0; }
        device_log("play memory %.2fs", seconds);
        return 1;
    }
    errno = ERROR_NOT_SUPPORTED;
    return 0;
}

/* ---- Processes ---- */

typedef struct { void *process; void *thread; int32_t processId; int32_t threadId; } ProcessInfo;
static int32_t next_process = 0x100;

int CreateProcess(const wchar16 *image, const wchar16 *commandLine, void *psaProcess,
                  void *psaThread, int inherit, int create, void *environment, void *directory,
                  void *startInfo, ProcessInfo *info)
{
    memset(info, 0, sizeof *info);
    if (!image || !image[0]) { errno = ERROR_FILE_NOT_FOUND; return 0; }
    char *name = u16_to_utf8(image), *args = u16_to_utf8(commandLine);
    device_log("start %s %s", name, args);
    free(name);
    free(args);
    next_process += 4;
    info->processId = next_process;
    info->threadId = next_process + 2;
    info->process = (void *)(intptr_t)info->processId;
    info->thread = (void *)(intptr_t)info->threadId;
    return 1;
}

/* The handles that CreateProcess hands out are its ids, so only 0 is no handle. */
int CloseHandle(void *handle)
{
    if (!handle) { errno = ERROR_INVALID_HANDLE; return 0; }
    return 1;
}

/* ---- Device id ---- */

int KernelIoControl(uint32_t code, void *in, int inSize, uint8_t *out, int outSize, int *returned)
{
    if (code != 0x01010054) { errno = ERROR_NOT_SUPPORTED; return 0; }
    const int needed = 20 + 10 + 6;
    if (!out || outSize < needed) {
        if (out && outSize >= 4) memcpy(out, &needed, 4);
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    char hex[33] = {0};
    FILE *f = fopen("/etc/machine-id", "r");
    size_t got = f ? fread(hex, 1, 32, f) : 0;
    if (f) fclose(f);
    if (got < 32) { errno = ERROR_NOT_SUPPORTED; return 0; }
    int32_t header[5] = {needed, 20, 10, 30, 6};
    memcpy(out, header, sizeof header);
    for (int i = 0; i < 16; i++) {
        unsigned value;
        sscanf(hex + 2 * i, "%2x", &value);
        out[20 + i] = (uint8_t)value;
    }
    if (returned) *returned = needed;
    return 1;
}

/* ---- Windows, focus and cursor: a table of values per window ---- */

typedef struct { intptr_t window; int index; int value; } WindowValue;
static WindowValue window_values[256];
static int window_value_count;
static intptr_t focus_window;
static int current_cursor;

static WindowValue *window_value(intptr_t window, int index)
{
    for (int i = 0; i < window_value_count; i++)
        if (window_values[i].window == window && window_values[i].index == index) return &window_values[i];
    if (window_value_count == 256) return &window_values[255];
    WindowValue *v = &window_values[window_value_count++];
    v->window = window;
    v->index = index;
    v->value = 0;
    return v;
}

void *GetCapture(void) { return NULL; }
void *GetFocus(void) { return (void *)focus_window; }

int SetForegroundWindow(void *window)
{
    focus_window = (intptr_t)window;
    return window != NULL;
}

int GetWindowLongW(void *window, int index) { return window_value((intptr_t)window, index)->value; }

int SetWindowLongW(void *window, int index, int value)
{
    WindowValue *v = window_value((intptr_t)window, index);
    int old = v->value;
    v->value = value;
    return old;
}

void *SendMessage(void *window, int message, int wParam, int lParam)
{
    switch (message) {
    case 0x1036: { /* LVM_SETEXTENDEDLISTVIEWSTYLE: returns the old style */
        WindowValue *v = window_value((intptr_t)window, message);
        int old = v->value;
        v->value = wParam ? ((old & ~wParam) | (lParam & wParam)) : lParam;
        return (void *)(intptr_t)old;
    }
    case 0x1037: return (void *)(intptr_t)window_value((intptr_t)window, 0x1036)->value;
    case 221: return (void *)(intptr_t)window_value((intptr_t)window, 222)->value; /* EM_GETINPUTMODE */
    case 222: window_value((intptr_t)window, message)->value = lParam; return NULL; /* EM_SETINPUTMODE */
    default: errno = ERROR_NOT_SUPPORTED; return NULL;
    }
}

int LoadCursor(int module, int id)
{
    if (module != 0 || !((id >= 32512 && id <= 32516) || (id >= 32640 && id <= 32651))) return 0;
    return 0x30000 | id;
}

int SetCursor(int cursor)
{
    int old = current_cursor;
    current_cursor = cursor;
    return old;
}

/* ---- Drawing: DCs, DIB sections, a default palette and icon squares ---- */

#define DC_BASE 0x40000
#define DIB_BASE 0x50000
#define STOCK_BASE 0x60000
#define MAX_OBJECTS 64

typedef struct { int used; intptr_t selected; } DeviceContext;
typedef struct { int used; int width, height, bits, stride; uint8_t *pixels; } DibSection;
static DeviceContext dcs[MAX_OBJECTS];
static DibSection dibs[MAX_OBJECTS];

static DeviceContext *dc_of(void *h)
{
    intptr_t i = (intptr_t)h - DC_BASE;
    return (i >= 0 && i < MAX_OBJECTS && dcs[i].used) ? &dcs[i] : NULL;
}

static DibSection *dib_of(intptr_t h)
{
    intptr_t i = h - DIB_BASE;
    return (i >= 0 && i < MAX_OBJECTS && dibs[i].used) ? &dibs[i] : NULL;
}

static void *new_dc(void)
{
    for (int i = 0; i < MAX_OBJECTS; i++)
        if (!dcs[i].used) {
            dcs[i].used = 1;
            dcs[i].selected = STOCK_BASE + 0x100; /* the default 1x1 bitmap */
            return (void *)(intptr_t)(DC_BASE + i);
        }
    return NULL;
}

void *GetDC(void *window) { return new_dc(); }
void *CreateCompatibleDC(void *dc) { return new_dc(); }

static int free_dc(void *h)
{
    DeviceContext *dc = dc_of(h);
    if (!dc) return 0;
    dc->used = 0;
    return 1;
}

int ReleaseDC(void *window, void *dc) { return free_dc(dc); }
int DeleteDC(void *dc) { return free_dc(dc); }

void *GetStockObject(int object)
{
    return (object == 0 || object == 15) ? (void *)(intptr_t)(STOCK_BASE + object) : NULL;
}

void *SelectObject(void *dc, void *object)
{
    DeviceContext *d = dc_of(dc);
    if (!d) return NULL;
    intptr_t old = d->selected;
    d->selected = (intptr_t)object;
    return (void *)old;
}

int DeleteObject(void *object)
{
    DibSection *dib = dib_of((intptr_t)object);
    if (!dib) return (intptr_t)object >= STOCK_BASE && (intptr_t)object < STOCK_BASE + 0x200;
    free(dib->pixels);
    dib->used = 0;
    return 1;
}

int GetDeviceCaps(void *dc, int index)
{
    if (!dc_of(dc)) { errno = ERROR_INVALID_HANDLE; return 0; }
    const char *bits = getenv("ZENTEVO_BITS_PER_PIXEL");
    return index == 12 ? (bits ? atoi(bits) : 16) : 0; /* BITSPIXEL */
}

void *CreateDIBSection(void *dc, const uint8_t *header, uint32_t usage, void **bits, void *section,
                       uint32_t offset)
{
    int32_t width, height;
    uint16_t bitCount;
    memcpy(&width, header + 4, 4);
    memcpy(&height, header + 8, 4);
    memcpy(&bitCount, header + 14, 2);
    if (height < 0) height = -height;
    if (width <= 0 || height <= 0 || !(bitCount == 1 || bitCount == 8)) { *bits = NULL; return NULL; }
    for (int i = 0; i < MAX_OBJECTS; i++)
        if (!dibs[i].used) {
            DibSection *d = &dibs[i];
            d->used = 1;
            d->width = width;
            d->height = height;
            d->bits = bitCount;
            d->stride = ((width * bitCount + 31) & ~31) >> 3;
            d->pixels = calloc(d->stride, height);
            *bits = d->pixels;
            return (void *)(intptr_t)(DIB_BASE + i);
        }
    *bits = NULL;
    return NULL;
}

/* The default palette: a 6x6x6 colour cube, then 40 greys. Entries are red, green, blue, flags. */
uint32_t GetPaletteEntries(void *palette, uint32_t start, uint32_t count, int32_t *entries)
{
    if ((intptr_t)palette != STOCK_BASE + 15) return 0;
    uint32_t n = 0;
    for (uint32_t i = start; i < 256 && n < count; i++, n++) {
        int r, g, b;
        if (i < 216) { r = (i / 36) * 51; g = ((i / 6) % 6) * 51; b = (i % 6) * 51; }
        else r = g = b = (int)(i - 216) * 255 / 39;
        if (entries) entries[n] = r | (g << 8) | (b << 16);
    }
    return n;
}

static void fill(DibSection *d, int x0, int y0, int x1, int y1, int colour)
{
    for (int y = y0; y < y1; y++)
        for (int x = x0; x < x1; x++) {
            uint8_t *row = d->pixels + (size_t)y * d->stride;
            if (d->bits == 8) row[x] = (uint8_t)colour;
            else row[x / 8] &= (uint8_t)~(0x80 >> (x % 8));
        }
}

int DrawIconEx(void *dc, int x, int y, void *icon, int width, int height, uint32_t step,
               int brush, int flags)
{
    DeviceContext *d = dc_of(dc);
    DibSection *dib = d ? dib_of(d->selected) : NULL;
    if (!dib || !ICON_VALID(icon)) return 0;
    int colour = ICON_COLOUR(icon);
    if (flags == 3) /* normal: an overlay in the lower-left quarter (rows run bottom-up) */
        fill(dib, 0, 0, dib->width / 2, dib->height / 2, colour);
    else if (flags == 2 && dib->bits == 8)
        fill(dib, 0, 0, dib->width, dib->height, colour);
    else if (flags == 1 && dib->bits == 1)
        fill(dib, 0, 0, dib->width, dib->height, colour);
    else
        return 0;
    return 1;
}

int DestroyIcon(void *icon) { return ICON_VALID(icon); }
