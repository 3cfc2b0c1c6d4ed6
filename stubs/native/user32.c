/* Stand-in for the two Windows functions that InstallerHandler calls through ConsoleWindowHider:
   GetConsoleWindow (kernel32.dll) and ShowWindow (user32.dll). Built as libuser32.so; Mono finds
   user32.dll on LD_LIBRARY_PATH, and kernel32.dll, which Mono maps to itself, through LD_PRELOAD.
   The console window is the terminal on standard error, when there is one; showing or hiding it
   only records the state, since a terminal cannot be hidden. */
#include <stdint.h>
#include <unistd.h>

static int visible = 1;

void *GetConsoleWindow(void)
{
    return isatty(2) ? (void *)(intptr_t)2 : 0;
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    int wasVisible = visible;
    visible = nCmdShow != 0;
    return wasVisible;
}
