/* Stands in for the Windows Kernel32 performance counter that Win32.HiPerfTimer imports:
   the monotonic clock in nanoseconds. Built by src/Game.csproj as Kernel32.dll.so, the first
   name .NET tries on Linux for DllImport("Kernel32.dll"). */
#include <time.h>

int QueryPerformanceCounter(long long *count) {
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *count = (long long)t.tv_sec * 1000000000LL + t.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(long long *freq) {
    *freq = 1000000000LL;
    return 1;
}
