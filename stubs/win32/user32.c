/*
 * Stand-in for user32's ExitWindowsEx, for running under Mono off Windows: a plain stand-in for the
 * system's power control. It reports what it was asked (log off, shut down or restart) and succeeds.
 */
#include "standin_log.h"

int ExitWindowsEx(int flags, int reason)
{
    const char *what = (flags & 0x2) ? "restart" : (flags & 0x9) ? "shut down" : "log off";
    standin_log("ExitWindowsEx: %s (flags 0x%x, reason 0x%x)", what, flags, reason);
    return 1;
}
