/*
 * Stand-in for advapi32's token calls (OpenProcessToken, LookupPrivilegeValueA,
 * AdjustTokenPrivileges), for running under Mono off Windows: a plain stand-in for the system's
 * process tokens. Every call succeeds; AdjustTokenPrivileges reports the privilege it enabled.
 */
#include <string.h>
#include "standin_log.h"

#pragma pack(push, 1)
typedef struct
{
    int Count;
    long long Luid;
    int Attr;
} TokenPrivileges;
#pragma pack(pop)

/* The privileges the program looks up; a privilege's LUID is its place here, from 1. */
static const char *privileges[] = { "SeShutdownPrivilege" };
#define PRIVILEGE_COUNT (sizeof privileges / sizeof privileges[0])

int OpenProcessToken(void *process, int access, void **token)
{
    (void)access;
    *token = process;
    return 1;
}

int LookupPrivilegeValueA(const char *host, const char *name, long long *luid)
{
    size_t i;
    (void)host;
    for (i = 0; i < PRIVILEGE_COUNT; i++)
    {
        if (strcmp(privileges[i], name) == 0)
        {
            *luid = (long long)i + 1;
            return 1;
        }
    }
    return 0;
}

int AdjustTokenPrivileges(void *token, int disableAll, TokenPrivileges *state, int length, void *previous, void *returnLength)
{
    long long luid = state->Luid;
    (void)token, (void)length, (void)previous, (void)returnLength;
    if (!disableAll && state->Count > 0)
    {
        standin_log("AdjustTokenPrivileges: %s %s", luid >= 1 && luid <= (long long)PRIVILEGE_COUNT ? privileges[luid - 1] : "?",
                    state->Attr & 2 ? "enabled" : "disabled");
    }
    return 1;
}
