/*
 * Stand-in for the kernel32 calls the program makes, for running under Mono off Windows:
 * GetCurrentProcess, and the profile (INI file) calls
 * GetPrivateProfileStringA / WritePrivateProfileStringA as Windows does them for an ANSI program:
 * section and key matched without regard to case, values trimmed, the default when the file,
 * section or key is missing, the copy cut to the size given; a write creates the file, the
 * section and the key as needed and replaces a key's value in place, lines ending CRLF.
 * Mono hands strings over as UTF-8; the file is kept in GB2312 (GBK), as the project's own
 * text reads and writes of the same file are.
 */
#include <ctype.h>
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Converts len bytes of in between encodings; returns a new NUL-ended buffer, or a copy on failure. */
static char *convert(const char *to, const char *from, const char *in, size_t len, size_t *outlen)
{
    size_t cap = len * 2 + 4, left = cap;
    char *out = malloc(cap), *dst = out;
    char *src = (char *)in;
    size_t inleft = len;
    iconv_t cd = iconv_open(to, from);
    if (cd == (iconv_t)-1 || iconv(cd, &src, &inleft, &dst, &left) == (size_t)-1)
    {
        memcpy(out, in, len);
        dst = out + len;
    }
    if (cd != (iconv_t)-1)
        iconv_close(cd);
    *dst = 0;
    *outlen = (size_t)(dst - out);
    return out;
}

/* The code's paths use '\'; the file system here wants '/'. */
static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* Reads the file as UTF-8 text, or NULL when it can't be opened. */
static char *read_file(const char *path)
{
    char *file = unix_path(path), *raw, *text;
    FILE *f = fopen(file, "rb");
    long size;
    size_t len;
    free(file);
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fseek(f, 0, SEEK_SET);
    raw = malloc((size_t)size + 1);
    len = fread(raw, 1, (size_t)size, f);
    fclose(f);
    text = convert("UTF-8", "GBK", raw, len, &len);
    free(raw);
    return text;
}

/* Trims white space in place and returns the start. */
static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* Splits text into lines (CR and LF dropped); returns the count. */
static int split_lines(char *text, char ***lines)
{
    int n = 0, cap = 16;
    char *p = text;
    *lines = malloc(sizeof(char *) * cap);
    while (*p)
    {
        char *nl = strchr(p, '\n');
        if (n == cap)
            *lines = realloc(*lines, sizeof(char *) * (cap *= 2));
        (*lines)[n++] = p;
        if (!nl)
            break;
        *nl = 0;
        if (nl > p && nl[-1] == '\r')
            nl[-1] = 0;
        p = nl + 1;
    }
    return n;
}

/* Whether the line is the header of the named section (name NULL: of any section). */
static int is_section(const char *line, const char *name)
{
    char buf[1024], *s, *close;
    snprintf(buf, sizeof buf, "%s", line);
    s = trim(buf);
    if (*s != '[' || !(close = strchr(s, ']')))
        return 0;
    *close = 0;
    return name == NULL || strcasecmp(trim(s + 1), name) == 0;
}

/* Whether the line is key=value for the named key; *value is set to the trimmed value. */
static int is_key(char *line, const char *key, char **value)
{
    char buf[1024], *eq;
    snprintf(buf, sizeof buf, "%s", line);
    if (!(eq = strchr(buf, '=')))
        return 0;
    *eq = 0;
    if (strcasecmp(trim(buf), key) != 0)
        return 0;
    *value = trim(strchr(line, '=') + 1);
    return 1;
}

/* Index of the section's header line, or -1. */
static int find_section(char **lines, int n, const char *section)
{
    int i;
    for (i = 0; i < n; i++)
        if (is_section(lines[i], section))
            return i;
    return -1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *text = read_file(path), **lines = NULL, *value = NULL;
    const char *found = def ? def : "";
    int n = 0, i, len;
    if (text)
    {
        n = split_lines(text, &lines);
        i = find_section(lines, n, section);
        for (i = i < 0 ? n : i + 1; i < n && !is_section(lines[i], NULL); i++)
        {
            if (is_key(lines[i], key, &value))
            {
                found = value;
                break;
            }
        }
    }
    len = (int)strlen(found);
    if (len > size - 1)
    {
        len = size - 1;
        while (len > 0 && ((unsigned char)found[len] & 0xC0) == 0x80)
            len--; /* 不截断多字节字符 */
    }
    if (size > 0)
    {
        memcpy(ret, found, (size_t)len);
        ret[len] = 0;
    }
    free(lines);
    free(text);
    return len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *text = read_file(path), **lines = NULL, *value, *file, *out, *gbk;
    size_t outlen = 0, len;
    int n = 0, i, at, last, done = 0;
    FILE *f;
    if (!text)
        text = strdup("");
    out = malloc(strlen(text) * 2 + strlen(section) + strlen(key) + strlen(val) + 16);
    n = split_lines(text, &lines);
    while (n > 0 && *trim(lines[n - 1]) == 0)
        n--;
    at = find_section(lines, n, section);
    last = at;
    if (at >= 0)
    {
        for (i = at + 1; i < n && !is_section(lines[i], NULL); i++)
        {
            if (*trim(lines[i]))
                last = i;
            if (is_key(lines[i], key, &value))
            {
                last = i;
                done = 1;
                break;
            }
        }
    }
    for (i = 0; i < n; i++)
    {
        if (!(done && i == last))
            outlen += (size_t)sprintf(out + outlen, "%s\r\n", lines[i]);
        if (i == last)
            outlen += (size_t)sprintf(out + outlen, "%s=%s\r\n", key, val);
    }
    if (at < 0)
        outlen += (size_t)sprintf(out + outlen, "[%s]\r\n%s=%s\r\n", section, key, val);
    gbk = convert("GBK", "UTF-8", out, outlen, &len);
    file = unix_path(path);
    f = fopen(file, "wb");
    if (f)
    {
        fwrite(gbk, 1, len, f);
        fclose(f);
    }
    free(file);
    free(gbk);
    free(out);
    free(lines);
    free(text);
    return f != NULL;
}

/* The current process's pseudo handle, as Windows gives it. */
void *GetCurrentProcess(void)
{
    return (void *)-1;
}
