/*
 * Stand-in for the Windows CE device: the state that the device's native DLLs share.
 * Not the device's code: a small replacement so that the library runs on Linux under Mono.
 * State lives in $ZENTEVO_DEVICE_DIR, else $HOME/.zentevo-device. Actions that have no screen
 * here are written to standard error as "[device] ..." lines.
 */
#ifndef ZENTEVO_DEVICE_H
#define ZENTEVO_DEVICE_H

#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef uint16_t wchar16;

/* Icon handles: one palette colour each; bit 8 marks the large size. */
#define ICON_BASE 0x20000
#define ICON_HANDLE(colour, large) ((intptr_t)(ICON_BASE | ((large) ? 0x100 : 0) | ((colour) & 0xff)))
#define ICON_VALID(h) (((intptr_t)(h) & ~(intptr_t)0x1ff) == ICON_BASE)
#define ICON_COLOUR(h) ((int)((intptr_t)(h) & 0xff))
#define ICON_COLOUR_FOLDER 30

static inline void device_mkdirs(const char *path)
{
    char buf[4096];
    snprintf(buf, sizeof buf, "%s", path);
    for (char *p = buf + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(buf, 0755); *p = '/'; }
    mkdir(buf, 0755);
}

/* The state folder, created on first use. */
static inline const char *device_dir(void)
{
    static char dir[4096];
    const char *env = getenv("ZENTEVO_DEVICE_DIR");
    if (env && *env)
        snprintf(dir, sizeof dir, "%s", env);
    else
        snprintf(dir, sizeof dir, "%s/.zentevo-device", getenv("HOME") ? getenv("HOME") : "/tmp");
    device_mkdirs(dir);
    return dir;
}

static inline void device_log(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    fputs("[device] ", stderr);
    vfprintf(stderr, format, args);
    fputc('\n', stderr);
    fflush(stderr);
    va_end(args);
}

static inline size_t u16len(const wchar16 *s)
{
    size_t n = 0;
    while (s && s[n]) n++;
    return n;
}

/* UTF-16 to UTF-8 into a new buffer; NULL gives "". */
static inline char *u16_to_utf8(const wchar16 *s)
{
    size_t n = u16len(s);
    char *out = malloc(n * 3 + 1), *o = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xd800 && c < 0xdc00 && i + 1 < n && s[i + 1] >= 0xdc00 && s[i + 1] < 0xe000) {
            c = 0x10000 + ((c - 0xd800) << 10) + (s[++i] - 0xdc00);
            *o++ = 0xf0 | (c >> 18); *o++ = 0x80 | ((c >> 12) & 0x3f);
            *o++ = 0x80 | ((c >> 6) & 0x3f); *o++ = 0x80 | (c & 0x3f);
        } else if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xc0 | (c >> 6); *o++ = 0x80 | (c & 0x3f); }
        else { *o++ = 0xe0 | (c >> 12); *o++ = 0x80 | ((c >> 6) & 0x3f); *o++ = 0x80 | (c & 0x3f); }
    }
    *o = 0;
    return out;
}

/* A device path (backslashes) as a path of this machine, in a new buffer. */
static inline char *device_path(const wchar16 *s)
{
    char *p = u16_to_utf8(s);
    for (char *c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

/* The clipboard: UTF-16 text in <state>/clipboard, without terminator. */
static inline void clipboard_file(char *path, size_t size)
{
    snprintf(path, size, "%s/clipboard", device_dir());
}

static inline void clipboard_set(const wchar16 *text)
{
    char path[4200];
    clipboard_file(path, sizeof path);
    FILE *f = fopen(path, "wb");
    if (!f) return;
    fwrite(text, 2, u16len(text), f);
    fclose(f);
}

static inline void clipboard_clear(void)
{
    char path[4200];
    clipboard_file(path, sizeof path);
    remove(path);
}

/* The text with a terminator in a new buffer, or NULL when the clipboard holds none. */
static inline wchar16 *clipboard_get(void)
{
    char path[4200];
    clipboard_file(path, sizeof path);
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    wchar16 *text = calloc(size / 2 + 1, 2);
    size_t got = fread(text, 2, size / 2, f);
    text[got] = 0;
    fclose(f);
    return text;
}

#endif
