/* Stand-in of the Windows user32 calls that clicktocall.exe makes. Windows is the host here;
 * under Mono there are no Win32 windows, so FindWindow finds none and SendMessageA and
 * SetForegroundWindow do nothing. GetForegroundWindow answers the X window that has the input
 * focus (Mono's windows are X windows, so Control.FromHandle finds the form behind it), or 0.
 * Built to libuser32.so in the output folder, where Mono finds it for DllImport "user32" and
 * "user32.dll". */
#include <dlfcn.h>
#include <stdint.h>

int FindWindow(const char *className, const char *windowName) { (void)className; (void)windowName; return 0; }
int SendMessageA(int hwnd, int msg, int wParam, int lParam) { (void)hwnd; (void)msg; (void)wParam; (void)lParam; return 0; }
int SetForegroundWindow(int hwnd) { (void)hwnd; return 0; }

intptr_t GetForegroundWindow(void)
{
    static void *display;
    static int (*getInputFocus)(void *, unsigned long *, int *);
    unsigned long focus = 0;
    int revert;
    if (!display) {
        void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
        void *(*openDisplay)(const char *) = x11 ? (void *(*)(const char *))dlsym(x11, "XOpenDisplay") : 0;
        getInputFocus = x11 ? (int (*)(void *, unsigned long *, int *))dlsym(x11, "XGetInputFocus") : 0;
        display = openDisplay && getInputFocus ? openDisplay(0) : 0;
        if (!display)
            return 0;
    }
    getInputFocus(display, &focus, &revert);
    return focus > 1 ? (intptr_t)focus : 0; /* 0 is None, 1 is PointerRoot */
}
