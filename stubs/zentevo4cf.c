/*
 * Stand-in for zentevo4cf.dll, the library's native helper on the Windows CE device. Not
 * rebuilt: message boxes and the shell are written as "[device]" lines, the clipboard is the one
 * coredll's stand-in keeps, windows are found and raised on the X display, and the icon loaders
 * hand out icons of coredll's renderer.
 */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include "device.h"

/* ---- Message box ---- */

int ZentevoDisplayLastError(int hresult, const wchar16 *caption, int type, int showCode)
{
    static const int buttons[6][3] = {{1, 0, 0}, {1, 2, 0}, {3, 4, 5}, {6, 7, 2}, {6, 7, 0}, {4, 2, 0}};
    int set = type & 0xf, index = (type >> 8) & 0xf;
    if (set > 5) set = 0;
    if (index > 2 || !buttons[set][index]) index = 0;
    char *text = u16_to_utf8(caption);
    if (showCode)
        device_log("message %s: 0x%08x", text, (unsigned)hresult);
    else
        device_log("message %s", text);
    free(text);
    return buttons[set][index];
}

/* ---- Clipboard ---- */

int ZentevoCopyStringToClipboard(int owner, const wchar16 *text)
{
    clipboard_set(text);
    return 0;
}

int ZentevoIsStringOnClipboard(int owner)
{
    wchar16 *text = clipboard_get();
    free(text);
    return text != NULL;
}

/* Writes the text to \Windows\Zentevo4cf.clp in the encoding Mono's Encoding.Default reads. */
int ZentevoGetStringFromClipboard(int owner)
{
    wchar16 *text = clipboard_get();
    if (!text) return 1;
    char *utf8 = u16_to_utf8(text);
    free(text);
    device_mkdirs("/Windows");
    FILE *f = fopen("/Windows/Zentevo4cf.clp", "wb");
    if (f) { fputs(utf8, f); fclose(f); }
    free(utf8);
    return f ? 0 : 2;
}

/* ---- Shell ---- */

int OpenFileItem(const wchar16 *fileName)
{
    char *path = device_path(fileName), *name = u16_to_utf8(fileName);
    struct stat st;
    int found = stat(path, &st) == 0;
    if (found) device_log("open %s", name);
    free(path);
    free(name);
    return found;
}

int OpenApplication(const wchar16 *executable, const wchar16 *parameter)
{
    char *name = u16_to_utf8(executable), *args = u16_to_utf8(parameter);
    device_log("start %s %s", name, args);
    free(name);
    free(args);
    return 1;
}

/* ---- Windows on the X display ---- */

static int x_failed;
static int x_error(Display *display, XErrorEvent *event) { x_failed = 1; return 0; }

static int window_has_name(Display *display, Window window, const char *name)
{
    char *title = NULL;
    int same = 0;
    if (XFetchName(display, window, &title) && title) {
        same = strcmp(title, name) == 0;
        XFree(title);
    }
    if (same) return 1;
    Atom type, netName = XInternAtom(display, "_NET_WM_NAME", False);
    int format;
    unsigned long count, after;
    unsigned char *data = NULL;
    if (XGetWindowProperty(display, window, netName, 0, 1024, False, AnyPropertyType, &type,
                           &format, &count, &after, &data) == Success && data) {
        same = format == 8 && strlen(name) == count && memcmp(data, name, count) == 0;
        XFree(data);
    }
    return same;
}

static Window find_window(Display *display, Window parent, const char *name, int depth)
{
    Window root, up, *children = NULL, found = 0;
    unsigned int count = 0;
    if (!XQueryTree(display, parent, &root, &up, &children, &count)) return 0;
    for (unsigned int i = 0; i < count && !found; i++)
        if (window_has_name(display, children[i], name)) found = children[i];
    for (unsigned int i = 0; i < count && !found && depth > 0; i++)
        found = find_window(display, children[i], name, depth - 1);
    if (children) XFree(children);
    return found;
}

int ZentevoFindWindow(const wchar16 *windowName, int mode)
{
    Display *display = XOpenDisplay(NULL);
    if (!display) return 0;
    char *name = u16_to_utf8(windowName);
    Window found = find_window(display, DefaultRootWindow(display), name, 2);
    free(name);
    XCloseDisplay(display);
    return (int)found;
}

int ZentevoSetForegroundWindow(int windowHandle)
{
    Display *display = XOpenDisplay(NULL);
    if (!display || !windowHandle) { if (display) XCloseDisplay(display); return 0; }
    XErrorHandler old = XSetErrorHandler(x_error);
    x_failed = 0;
    XWindowAttributes attributes;
    if (XGetWindowAttributes(display, (Window)windowHandle, &attributes)) {
        XMapRaised(display, (Window)windowHandle);
        XSync(display, False);
        if (attributes.map_state == IsViewable)
            XSetInputFocus(display, (Window)windowHandle, RevertToParent, CurrentTime);
    } else x_failed = 1;
    XSync(display, False);
    XSetErrorHandler(old);
    XCloseDisplay(display);
    return !x_failed;
}

/* ---- Icons: one colour of coredll's renderer per kind ---- */

intptr_t LoadIndicatorIconCCrryyppttoo(int large) { return ICON_HANDLE(5, large); }
intptr_t LoadIndicatorIconStorageCard(int large) { return ICON_HANDLE(10, large); }
intptr_t LoadIndicatorIconShortcut(int large) { return ICON_HANDLE(15, large); }
intptr_t LoadStandardIconEmpty(int large) { return ICON_HANDLE(215, large); }
intptr_t LoadStandardIconFolder(int large) { return ICON_HANDLE(ICON_COLOUR_FOLDER, large); }
intptr_t LoadStandardIconRAM(int large) { return ICON_HANDLE(20, large); }
intptr_t LoadStandardIconUnknown(int large) { return ICON_HANDLE(230, large); }
