/*
 * Part of the Win32 stand-ins: one line naming what the program asked for, to standard error or,
 * where WIN32_STANDIN_LOG names a file, appended to that file.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>

static void standin_log(const char *format, ...)
{
    const char *path = getenv("WIN32_STANDIN_LOG");
    FILE *out = path && *path ? fopen(path, "a") : NULL;
    va_list args;
    va_start(args, format);
    vfprintf(out ? out : stderr, format, args);
    va_end(args);
    fputc('\n', out ? out : stderr);
    if (out)
        fclose(out);
}
