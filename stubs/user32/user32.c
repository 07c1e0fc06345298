/* Stand-in of the Windows user32 calls that clicktocall.exe makes. Windows is the host here;
 * under Mono there are no Win32 windows, so FindWindow finds none and SendMessageA and
 * SetForegroundWindow do nothing. GetForegroundWindow answers, as Windows does, a window that the
 * calling program's MessageBox can own: the X window that has the input focus when it is one of
 * this program's windows, else the first of this program's top-level windows, else 0. Mono's
 * windows are X windows; whether one is this program's is asked of Mono's own Windows Forms in
 * this process (Control.FromHandle, through Mono's embedding API).
 * Built to libuser32.so in the output folder, where Mono finds it for DllImport "user32" and
 * "user32.dll". */
#include <dlfcn.h>
#include <stdint.h>

int FindWindow(const char *className, const char *windowName) { (void)className; (void)windowName; return 0; }
int SendMessageA(int hwnd, int msg, int wParam, int lParam) { (void)hwnd; (void)msg; (void)wParam; (void)lParam; return 0; }
int SetForegroundWindow(int hwnd) { (void)hwnd; return 0; }

/* Control.FromHandle(window) is not null: the window belongs to a control of this program. */
static int IsProgramWindow(unsigned long window)
{
    static void *fromHandle;
    static void *(*invoke)(void *, void *, void **, void **);
    intptr_t handle = (intptr_t)window;
    void *args[1] = { &handle }, *exception = 0, *control;
    if (!fromHandle) {
        invoke = (void *(*)(void *, void *, void **, void **))dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        void *image = ((void *(*)(const char *))dlsym(RTLD_DEFAULT, "mono_image_loaded"))("System.Windows.Forms");
        void *controlClass = image ? ((void *(*)(void *, const char *, const char *))dlsym(RTLD_DEFAULT, "mono_class_from_name"))(image, "System.Windows.Forms", "Control") : 0;
        fromHandle = controlClass ? ((void *(*)(void *, const char *, int))dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name"))(controlClass, "FromHandle", 1) : 0;
        if (!fromHandle)
            return 0;
    }
    control = invoke(fromHandle, 0, args, &exception);
    return control && !exception;
}

static void *display;
static int (*queryTree)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *);
static int (*xFree)(void *);

/* The first of this program's windows at or under window, down to depth levels (X's stacking order). */
static unsigned long FindProgramWindow(unsigned long window, int depth)
{
    unsigned long root, parent, *children = 0, found = 0;
    unsigned int count = 0, i;
    if (IsProgramWindow(window))
        return window;
    if (depth > 0 && queryTree(display, window, &root, &parent, &children, &count)) {
        for (i = 0; i < count && !found; i++)
            found = FindProgramWindow(children[i], depth - 1);
        if (children)
            xFree(children);
    }
    return found;
}

intptr_t GetForegroundWindow(void)
{
    static int (*getInputFocus)(void *, unsigned long *, int *);
    static unsigned long (*defaultRootWindow)(void *);
    unsigned long focus = 0;
    int revert;
    if (!display) {
        void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
        void *(*openDisplay)(const char *) = x11 ? (void *(*)(const char *))dlsym(x11, "XOpenDisplay") : 0;
        if (!openDisplay)
            return 0;
        getInputFocus = (int (*)(void *, unsigned long *, int *))dlsym(x11, "XGetInputFocus");
        defaultRootWindow = (unsigned long (*)(void *))dlsym(x11, "XDefaultRootWindow");
        queryTree = (int (*)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *))dlsym(x11, "XQueryTree");
        xFree = (int (*)(void *))dlsym(x11, "XFree");
        display = openDisplay(0);
        if (!display)
            return 0;
    }
    getInputFocus(display, &focus, &revert); /* focus 0 is None, 1 is PointerRoot */
    /* A top-level window of Mono's holds the control's own window (its Handle) as a child. */
    return (intptr_t)(focus > 1 && IsProgramWindow(focus) ? focus : FindProgramWindow(defaultRootWindow(display), 2));
}
