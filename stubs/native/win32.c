/* Stand-in for Windows (kernel32, user32, gdi32, shell32), which this machine lacks: the calls that
   CUtils imports, mapped here by DranoRex.dll.config. The desktop window is the X display's root
   window; a bitmap is a libgdiplus bitmap, so that Mono's Image.FromHbitmap accepts its handle. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define PIXEL_FORMAT_32BPP_ARGB 0x0026200A
#define SRCCOPY 0x00CC0020

int stubSpawn(const char *path, const char *args, const char *dir, int bSearchPath, int *pid);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipBitmapSetPixel(void *bitmap, int x, int y, unsigned int argb);
int GdipDisposeImage(void *image);

/* A window DC has a window; a memory DC has none, and holds the object selected into it. */
typedef struct { Window window; void *selected; } STUB_DC;

static char s_strDllDirectory[4096];
static intptr_t s_hCursor = 0;
static int s_nCursorCount = 0;
static Display *s_display = NULL;

int SetDllDirectory(const char *strPath)
{
    strncpy(s_strDllDirectory, strPath ? strPath : "", sizeof(s_strDllDirectory) - 1);
    return (1);
}

intptr_t LoadCursor(intptr_t hInstance, int nCursorName)
{
    return (nCursorName);
}

intptr_t SetCursor(intptr_t hCursor)
{
    intptr_t hPrevious = s_hCursor;
    s_hCursor = hCursor;
    return (hPrevious);
}

int ShowCursor(int bShow)
{
    s_nCursorCount += bShow ? 1 : -1;
    return (s_nCursorCount);
}

/* Starts the file without waiting: more than 32 on success, 2 when it is not found. */
intptr_t ShellExecute(intptr_t hwnd, const char *strOperation, const char *strFile, const char *strParameters, const char *strDirectory, int nShowCmd)
{
    int pid;
    return (0 == stubSpawn(strFile, strParameters, strDirectory, 1, &pid) ? 42 : 2);
}

intptr_t GetDesktopWindow(void)
{
    if (NULL == s_display)
        s_display = XOpenDisplay(NULL);
    return (s_display ? (intptr_t)DefaultRootWindow(s_display) : 0);
}

static STUB_DC *newDC(Window window)
{
    STUB_DC *dc = calloc(1, sizeof(STUB_DC));
    dc->window = window;
    return (dc);
}

STUB_DC *GetWindowDC(intptr_t hWnd)
{
    return (hWnd && s_display ? newDC((Window)hWnd) : NULL);
}

STUB_DC *CreateCompatibleDC(STUB_DC *hdc)
{
    return (newDC(0));
}

void *CreateCompatibleBitmap(STUB_DC *hdc, int nWidth, int nHeight)
{
    void *bitmap = NULL;
    GdipCreateBitmapFromScan0(nWidth, nHeight, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap);
    return (bitmap);
}

void *SelectObject(STUB_DC *hdc, void *object)
{
    void *previous = hdc->selected;
    hdc->selected = object;
    return (previous);
}

/* Copies an area of a window into the bitmap selected in a memory DC. */
int BitBlt(STUB_DC *hdc, int x, int y, int cx, int cy, STUB_DC *hdcSrc, int x1, int y1, unsigned int rop)
{
    XImage *image;
    if (SRCCOPY != rop || !hdc->selected || !hdcSrc || !hdcSrc->window)
        return (0);
    image = XGetImage(s_display, hdcSrc->window, x1, y1, cx, cy, AllPlanes, ZPixmap);
    if (NULL == image)
        return (0);
    for (int j = 0; j < cy; j++)
        for (int i = 0; i < cx; i++)
            GdipBitmapSetPixel(hdc->selected, x + i, y + j, 0xFF000000 | (unsigned int)XGetPixel(image, i, j));
    XDestroyImage(image);
    return (1);
}

int DeleteDC(STUB_DC *hdc)
{
    free(hdc);
    return (1);
}

int ReleaseDC(intptr_t hWnd, STUB_DC *hdc)
{
    return (DeleteDC(hdc));
}

int DeleteObject(void *object)
{
    return (0 == GdipDisposeImage(object));
}
