/* Stand-in for the parts of Windows' user32.dll and shell32.dll that the panel calls, so that it
 * runs under Mono. Built as libuser32.so and libshell32.so beside QStarter.exe; strings arrive as
 * UTF-8. Icons are libgdiplus images, which is what Mono's System.Drawing takes as an icon handle. */
#include <dlfcn.h>
#include <spawn.h>
#include <stdio.h>
#include <sys/stat.h>

extern char **environ;

typedef int (*CreateBitmapFromScan0)(int, int, int, int, void *, void **);
typedef int (*GetImageGraphicsContext)(void *, void **);
typedef int (*GraphicsClear)(void *, unsigned int);
typedef int (*Dispose)(void *);

#define PixelFormat32bppARGB 0x26200A
#define LightGrey 0xFFD3D3D3u

static void *gdiplus(const char *name)
{
	static void *lib;
	if (!lib)
		lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
	return lib ? dlsym(lib, name) : NULL;
}

int SetForegroundWindow(void *hwnd)
{
	return 1;
}

int RegisterHotKey(void *hwnd, int id, int modifiers, int key)
{
	fprintf(stderr, "RegisterHotKey id=%d modifiers=%d key=%d\n", id, modifiers, key);
	return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
	fprintf(stderr, "UnregisterHotKey id=%d\n", id);
	return 1;
}

/* One flat light-grey icon of the asked size for a file that exists, none for a missing one. */
int PrivateExtractIcons(const char *file, int index, int cx, int cy, void **icons, int *ids, int count, int flags)
{
	struct stat st;
	void *bitmap = NULL, *graphics = NULL;
	CreateBitmapFromScan0 create = (CreateBitmapFromScan0)gdiplus("GdipCreateBitmapFromScan0");
	GetImageGraphicsContext context = (GetImageGraphicsContext)gdiplus("GdipGetImageGraphicsContext");
	GraphicsClear clear = (GraphicsClear)gdiplus("GdipGraphicsClear");
	Dispose deleteGraphics = (Dispose)gdiplus("GdipDeleteGraphics");

	if (stat(file, &st) != 0 || count < 1 || !create || !context || !clear || !deleteGraphics)
		return 0;
	if (create(cx, cy, 0, PixelFormat32bppARGB, NULL, &bitmap) != 0)
		return 0;
	if (context(bitmap, &graphics) == 0) {
		clear(graphics, LightGrey);
		deleteGraphics(graphics);
	}
	icons[0] = bitmap;
	if (ids)
		ids[0] = 0;
	return 1;
}

int DestroyIcon(void *icon)
{
	Dispose dispose = (Dispose)gdiplus("GdipDisposeImage");
	return dispose && dispose(icon) == 0;
}

/* Prints the call, starts an executable regular file, and answers as Windows does: above 32 is
 * success, 2 is file not found. */
void *ShellExecute(void *hwnd, const char *verb, const char *file, const char *parameters, const char *directory, int show)
{
	struct stat st;
	pid_t pid;
	char *argv[] = { (char *)file, NULL };

	fprintf(stderr, "ShellExecute %s %s\n", verb ? verb : "", file ? file : "");
	if (!file || stat(file, &st) != 0)
		return (void *)2;
	if (S_ISREG(st.st_mode) && (st.st_mode & 0111))
		posix_spawn(&pid, file, NULL, NULL, argv, environ);
	return (void *)42;
}
