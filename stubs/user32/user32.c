/*
 * Stand-in for Windows' user32.dll, which cannot be had here: the clipboard viewer chain,
 * SendMessage and FindWindow that the add-ins call, over X11 for Mono's WinForms windows.
 * A window handle is the X window id that Control.Handle answers under Mono; a message reaches
 * its window as the ClientMessage that Mono dispatches to the window's WndProc. Clipboard
 * changes are seen through XFixes. Built as libuser32.so and libUser32.so.
 */
#include <X11/Xlib.h>
#include <X11/extensions/Xfixes.h>
#include <pthread.h>
#include <string.h>

#define WM_DRAWCLIPBOARD 0x308
#define WM_CHANGECBCHAIN 0x30D

static pthread_mutex_t mLock = PTHREAD_MUTEX_INITIALIZER;
static Display *mDisplay;        /* this library's connection, used under mLock */
static int mHead;                /* the head of the clipboard viewer chain */
static int mWatching;
static int (*mPreviousErrorHandler)(Display *, XErrorEvent *);

/* A message to a window that is gone is dropped, as Windows drops it; other errors go on. */
static int OnError(Display *display, XErrorEvent *error)
{
	if (display == mDisplay || mPreviousErrorHandler == NULL)
		return 0;
	return mPreviousErrorHandler(display, error);
}

static Display *OpenDisplay(void)
{
	if (mDisplay == NULL) {
		mDisplay = XOpenDisplay(NULL);
		mPreviousErrorHandler = XSetErrorHandler(OnError);
	}
	return mDisplay;
}

/* Hands the message to the window's WndProc. Call under mLock. */
static void Post(int hWnd, int msg, int wParam, int lParam)
{
	Display *display = OpenDisplay();
	XEvent event;

	if (display == NULL || hWnd == 0)
		return;
	memset(&event, 0, sizeof event);
	event.xclient.type = ClientMessage;
	event.xclient.window = (Window)(unsigned int)hWnd;
	event.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", False);
	event.xclient.format = 32;
	event.xclient.data.l[0] = hWnd;
	event.xclient.data.l[1] = msg;
	event.xclient.data.l[2] = wParam;
	event.xclient.data.l[3] = lParam;
	XSendEvent(display, event.xclient.window, False, NoEventMask, &event);
	XSync(display, False);
}

/* On a connection and thread of its own: every clipboard change sends the head WM_DRAWCLIPBOARD. */
static void *WatchClipboard(void *unused)
{
	Display *display = XOpenDisplay(NULL);
	int eventBase, errorBase;
	XEvent event;

	if (display == NULL || !XFixesQueryExtension(display, &eventBase, &errorBase))
		return NULL;
	XFixesSelectSelectionInput(display, DefaultRootWindow(display),
		XInternAtom(display, "CLIPBOARD", False), XFixesSetSelectionOwnerNotifyMask);
	for (;;) {
		XNextEvent(display, &event);
		if (event.type == eventBase + XFixesSelectionNotify) {
			pthread_mutex_lock(&mLock);
			Post(mHead, WM_DRAWCLIPBOARD, 0, 0);
			pthread_mutex_unlock(&mLock);
		}
	}
	return NULL;
}

int SetClipboardViewer(int hWndNewViewer)
{
	pthread_t thread;
	int previous;

	pthread_mutex_lock(&mLock);
	previous = mHead;
	mHead = hWndNewViewer;
	if (!mWatching && pthread_create(&thread, NULL, WatchClipboard, NULL) == 0) {
		pthread_detach(thread);
		mWatching = 1;
	}
	pthread_mutex_unlock(&mLock);
	return previous;
}

int ChangeClipboardChain(int hWndRemove, int hWndNewNext)
{
	pthread_mutex_lock(&mLock);
	if (mHead == hWndRemove)
		mHead = hWndNewNext;
	else
		Post(mHead, WM_CHANGECBCHAIN, hWndRemove, hWndNewNext);
	pthread_mutex_unlock(&mLock);
	return 1;
}

int SendMessage(int hWnd, int msg, int wParam, int lParam)
{
	pthread_mutex_lock(&mLock);
	Post(hWnd, msg, wParam, lParam);
	pthread_mutex_unlock(&mLock);
	return 0;
}

static Window FindTitle(Display *display, Window window, const char *title)
{
	Window root, parent, *children = NULL, found = 0;
	unsigned int count, i;
	char *name = NULL;

	if (XFetchName(display, window, &name) && name != NULL) {
		if (strcmp(name, title) == 0)
			found = window;
		XFree(name);
	}
	if (!found && XQueryTree(display, window, &root, &parent, &children, &count)) {
		for (i = 0; i < count && !found; i++)
			found = FindTitle(display, children[i], title);
	}
	if (children != NULL)
		XFree(children);
	return found;
}

/* Finds a window by its title; the class name is not looked at (the add-in passes null). */
int FindWindow(const char *lpClassName, const char *lpWindowName)
{
	Display *display;
	int found = 0;

	pthread_mutex_lock(&mLock);
	display = OpenDisplay();
	if (display != NULL && lpWindowName != NULL)
		found = (int)FindTitle(display, DefaultRootWindow(display), lpWindowName);
	pthread_mutex_unlock(&mLock);
	return found;
}
