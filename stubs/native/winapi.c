/* Stand-in for the Windows APIs that WBSModeler calls through DllImport: kernel32's
   QueryPerformanceFrequency and QueryPerformanceCounter, and user32's SetParent.
   WBSModeler.dll.config maps Kernel32.dll and user32.dll to this library under Mono. */
#include <stdint.h>
#include <time.h>

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
        return 0;
    *count = (int64_t)now.tv_sec * 1000000000 + now.tv_nsec;
    return 1;
}

/* There is no Windows window to put the form into; the form stays a window of its own and no
   previous parent is returned. */
void *SetParent(void *child, void *newParent)
{
    (void)child;
    (void)newParent;
    return 0;
}
