/* Stand-in, off Windows, for user32.dll, kernel32.dll and the native drawing-viewer library with
   its window: only the calls the control makes. Mono reaches it through the dllmap in
   DWGViewerControl.dll.config. Each viewer window keeps the open drawing's bytes, its mode, scale
   and toolbar flags, and answers the MH_* messages as the control reads them (0 means done).
   It draws nothing: each handled call writes one line to stderr saying what the viewer did.
   VIEWER_PICK_FILE names the file a person would pick in the viewer's own open dialog. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define VIEWER_LIBRARY "drawingviewer.dll" /* NativeMethods.VIEWER_LIBRARY */
#define VIEWER_CLASS "DrawingViewerWindow" /* NativeMethods.VIEWER_CLASS */

typedef struct {
    char file[4096];
    char *data;
    long size;
    intptr_t status;
    int toolbarVisible, openEnabled;
    double scale;
} Viewer;

static Viewer windows[256];
static int windowCount, libraryLoaded;

static Viewer *viewer(void *hWnd)
{
    Viewer *w = hWnd;
    return w >= windows && w < windows + windowCount ? w : NULL;
}

void *LoadLibraryA(const char *name)
{
    if (!name || strcmp(name, VIEWER_LIBRARY)) return NULL;
    libraryLoaded = 1;
    return &libraryLoaded;
}

void *CreateWindowExA(uint32_t exStyle, const char *cls, const char *title, uint32_t style, int x,
                      int y, int cx, int cy, void *parent, void *menu, void *instance, void *param)
{
    if (!libraryLoaded || !cls || strcmp(cls, VIEWER_CLASS) || windowCount == 256) return NULL;
    Viewer *w = &windows[windowCount++];
    w->status = -1;
    w->toolbarVisible = w->openEnabled = 1;
    w->scale = 1;
    fprintf(stderr, "viewer: window %dx%d created\n", cx, cy);
    return w;
}

int IsWindow(void *hWnd) { return viewer(hWnd) != NULL; }

int SetWindowPos(void *hWnd, void *after, int x, int y, int cx, int cy, uint32_t flags)
{
    if (!viewer(hWnd)) return 0;
    fprintf(stderr, "viewer: window resized to %dx%d\n", cx, cy);
    return 1;
}

static intptr_t openFile(Viewer *w, const char *name, const char *password)
{
    FILE *f = name ? fopen(name, "rb") : NULL;
    if (!f) {
        fprintf(stderr, "viewer: can't read %s\n", name ? name : "(no name)");
        return 1;
    }
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    char *data = malloc(size + 1);
    rewind(f);
    long read = fread(data, 1, size, f);
    fclose(f);
    if (read != size) {
        free(data);
        fprintf(stderr, "viewer: can't read %s\n", name);
        return 1;
    }
    free(w->data);
    w->data = data;
    w->size = size;
    snprintf(w->file, sizeof w->file, "%s", name);
    w->scale = 1;
    fprintf(stderr, "viewer: read %s, %ld bytes, %s\n", name, size,
            password ? "password given" : "no password");
    return 0;
}

static intptr_t saveFile(Viewer *w, const char *name, intptr_t version)
{
    FILE *f = w->data && name ? fopen(name, "wb") : NULL;
    int ok = f && fwrite(w->data, 1, w->size, f) == (size_t)w->size;
    if (f) ok = fclose(f) == 0 && ok;
    if (!ok) {
        fprintf(stderr, "viewer: can't save %s\n", name ? name : "(no name)");
        return 1;
    }
    fprintf(stderr, "viewer: saved %s as %s, version %ld\n", w->file, name, (long)version);
    return 0;
}

static intptr_t setScale(Viewer *w, double scale)
{
    if (!w->data) return 1;
    w->scale = scale;
    fprintf(stderr, "viewer: %s at scale %g\n", w->file, scale);
    return 0;
}

static intptr_t report(Viewer *w, const char *what)
{
    fprintf(stderr, "viewer: %s for %s\n", what, w->data ? w->file : "no drawing");
    return w->data ? 0 : 1;
}

intptr_t SendMessageA(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    Viewer *w = viewer(hWnd);
    if (!w) return 0;
    switch (msg) {
    case 1123: /* MH_STATUS_CHANGE */
        return w->status;
    case 1124: /* MH_STATUS_NORMAL */
    case 1129: /* MH_STATUS_ZOOMWINDOW */
    case 1130: /* MH_STATUS_PAN */
        w->status = msg == 1124 ? -1 : msg == 1129 ? 0 : 1;
        fprintf(stderr, "viewer: mode %ld\n", (long)w->status);
        return 0;
    case 1125: /* MH_OPENFILE */
        return openFile(w, (const char *)wParam, (const char *)lParam);
    case 1126: /* MH_STATUS_ZOOMIN */
        return setScale(w, w->scale * 2);
    case 1127: /* MH_STATUS_ZOOMOUT */
        return setScale(w, w->scale / 2);
    case 1128: /* MH_STATUS_ZOOMEXTENT */
        return setScale(w, 1);
    case 1135: /* MH_TOOLBAR_INTERNALOPENFILE */
        if (!w->openEnabled) {
            fprintf(stderr, "viewer: toolbar open refused\n");
            return 1;
        }
        if (!getenv("VIEWER_PICK_FILE")) {
            fprintf(stderr, "viewer: open dialog cancelled\n");
            return 1;
        }
        return openFile(w, getenv("VIEWER_PICK_FILE"), NULL);
    case 1136: /* MH_TOOLBAR_GETFILENAME */
        return (intptr_t)w->file;
    case 1137: /* MH_LAYERCONTROL */
        return report(w, "layer dialog");
    case 1138: /* MH_LAYOUTCONTROL */
        return report(w, "layout dialog");
    case 1144: /* MH_REFRESHDWGSHOW */
        return report(w, "refreshed");
    case 1145: /* MH_USERREGEN */
        return report(w, "regenerated");
    case 1154: /* MH_SAVEFILE */
        return saveFile(w, (const char *)wParam, lParam);
    case 1164: /* MH_TOOLBAR_SETVISIBLE */
        w->toolbarVisible = wParam != 0;
        fprintf(stderr, "viewer: toolbar %s\n", wParam ? "shown" : "hidden");
        return 0;
    case 1165: /* MH_TOOLBAR_ENABLEOPEN */
        w->openEnabled = wParam != 0;
        fprintf(stderr, "viewer: toolbar open %s\n", wParam ? "enabled" : "disabled");
        return 0;
    case 1166: /* MH_TOOLBAR_GETVISIBLE */
        return !w->toolbarVisible;
    }
    return 0;
}
