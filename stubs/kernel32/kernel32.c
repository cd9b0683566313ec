/* Stands in for Windows' kernel32 profile (INI) functions GetPrivateProfileStringW and
 * WritePrivateProfileStringW, which the program's src/Tools/IniFile.cs calls through
 * DllImport("kernel32", CharSet = CharSet.Unicode). Built off Windows with
 *   gcc -shared -fPIC -O2 -o libkernel32.so kernel32.c
 * next to the test assemblies. Mono looks up the W names, .NET the plain ones: both are exported.
 * Strings arrive as UTF-16 (uint16_t; wchar_t is 4 bytes on Linux). The file is UTF-8 text of
 * "[Section]" and "key=value" lines (a UTF-8 BOM is skipped; new lines end in CR LF). Section and
 * key names compare case-insensitively (ASCII), values are trimmed, and '\' in a path becomes '/'.
 * Only what IniFile.cs calls is done: read one key; write one key (a NULL value deletes the key,
 * a NULL key the whole section, as on Windows). */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char *p; size_t n, cap; } buf;       /* growing NUL-terminated byte buffer */
typedef struct { int kind; const char *a, *e, *v, *ve; } ln; /* kind 1 "[a..e]", 2 "a..e=v..ve" */

static void put(buf *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) { b->cap = (b->n + n + 1) * 2; b->p = realloc(b->p, b->cap); }
    memcpy(b->p + b->n, s, n);
    b->n += n;
    b->p[b->n] = 0;
}

/* UTF-16 to a new UTF-8 string (NULL stays NULL); a path also gets '/' for '\'. */
static char *utf8(const uint16_t *s, int path)
{
    buf b = {0};
    if (!s) return NULL;
    for (put(&b, "", 0); *s; s++) {
        uint32_t c = *s;
        char u[4];
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (path && c == '\\') c = '/';
        if (c < 0x80) { u[0] = c; put(&b, u, 1); }
        else if (c < 0x800) { u[0] = 0xC0 | c >> 6; u[1] = 0x80 | (c & 0x3F); put(&b, u, 2); }
        else if (c < 0x10000) { u[0] = 0xE0 | c >> 12; u[1] = 0x80 | (c >> 6 & 0x3F); u[2] = 0x80 | (c & 0x3F); put(&b, u, 3); }
        else { u[0] = 0xF0 | c >> 18; u[1] = 0x80 | (c >> 12 & 0x3F); u[2] = 0x80 | (c >> 6 & 0x3F); u[3] = 0x80 | (c & 0x3F); put(&b, u, 4); }
    }
    return b.p;
}

/* UTF-8 [s, e) into out as UTF-16, at most size-1 units and a NUL; returns the units copied. */
static int utf16(const char *s, const char *e, uint16_t *out, int size)
{
    int o = 0;
    if (!out || size <= 0) return 0;
    while (s < e) {
        uint32_t c = (unsigned char)*s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0xFF >> (more + 2);
        while (more-- > 0 && s < e) c = c << 6 | (*s++ & 0x3F);
        if (c >= 0x10000) { if (o + 2 >= size) break; c -= 0x10000; out[o++] = 0xD800 | c >> 10; out[o++] = 0xDC00 | (c & 0x3FF); }
        else { if (o + 1 >= size) break; out[o++] = c; }
    }
    out[o] = 0;
    return o;
}

static char *load(const char *path) /* whole file, NUL-terminated; NULL if it cannot be read */
{
    buf b = {0};
    char tmp[4096];
    size_t n;
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return NULL;
    for (put(&b, "", 0); (n = fread(tmp, 1, sizeof tmp, f)) > 0; ) put(&b, tmp, n);
    fclose(f);
    if (b.n >= 3 && !memcmp(b.p, "\xEF\xBB\xBF", 3)) memmove(b.p, b.p + 3, b.n - 2);
    return b.p;
}

static void trim(const char **a, const char **e)
{
    while (*a < *e && isspace((unsigned char)**a)) (*a)++;
    while (*e > *a && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static const char *next_line(const char *s, ln *l) /* parses the line at s; returns the next one */
{
    const char *end = s + strcspn(s, "\n"), *c;
    l->a = s; l->e = end; l->kind = 0;
    trim(&l->a, &l->e);
    if (l->a < l->e && *l->a == '[' && (c = memchr(l->a, ']', l->e - l->a))) { l->kind = 1; l->a++; l->e = c; trim(&l->a, &l->e); }
    else if ((c = memchr(l->a, '=', l->e - l->a))) { l->kind = 2; l->v = c + 1; l->ve = l->e; l->e = c; trim(&l->a, &l->e); trim(&l->v, &l->ve); }
    return *end ? end + 1 : end;
}

static int same(const char *a, const char *e, const char *name)
{
    return name && strlen(name) == (size_t)(e - a) && !strncasecmp(a, name, e - a);
}

static void insert(buf *b, size_t at, const char *k, const char *v) /* "k=v" line at offset at */
{
    size_t old = b->n, n;
    char *t;
    if (!k || !v) return;
    put(b, k, strlen(k)); put(b, "=", 1); put(b, v, strlen(v)); put(b, "\r\n", 2);
    n = b->n - old;
    t = malloc(n);
    memcpy(t, b->p + old, n);
    memmove(b->p + at + n, b->p + at, old - at);
    memcpy(b->p + at, t, n);
    free(t);
}

int GetPrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *def, uint16_t *ret, int size, const uint16_t *file)
{
    char *sec = utf8(section, 0), *k = utf8(key, 0), *d = utf8(def, 0), *path = utf8(file, 1), *text = load(path);
    const char *s = text, *v = d ? d : "", *ve = v + strlen(v);
    int in = 0, n;
    ln l;
    while (s && *s && sec && k) {
        s = next_line(s, &l);
        if (l.kind == 1) in = same(l.a, l.e, sec);
        else if (l.kind == 2 && in && same(l.a, l.e, k)) {
            v = l.v; ve = l.ve;
            if (ve - v >= 2 && (*v == '"' || *v == '\'') && ve[-1] == *v) { v++; ve--; } /* as Windows */
            break;
        }
    }
    n = utf16(v, ve, ret, size);
    free(sec); free(k); free(d); free(path); free(text);
    return n;
}

/* Returns 1 on success, 0 on failure; 64-bit because IniFile.cs declares it long. */
int64_t WritePrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *value, const uint16_t *file)
{
    char *sec = utf8(section, 0), *k = utf8(key, 0), *val = utf8(value, 0), *path = utf8(file, 1), *text = load(path);
    const char *s = text, *start;
    buf out = {0};
    size_t at = 0; /* where a new key of the section goes: after its last non-empty line */
    int in = 0, found = 0, done = 0, ok = 1;
    FILE *f;
    ln l;
    if (!sec || !path) { free(k); free(val); free(path); free(text); free(sec); return 0; }
    put(&out, "", 0);
    while (s && *s) {
        start = s;
        s = next_line(s, &l);
        if (l.kind == 1) {
            if (in && !done) { insert(&out, at, k, val); done = 1; }
            in = same(l.a, l.e, sec);
            found |= in;
        }
        if (in && !k) continue; /* the section is being deleted */
        if (in && l.kind == 2 && same(l.a, l.e, k)) {
            if (!done) { at = out.n; insert(&out, at, k, val); done = 1; }
            continue;
        }
        put(&out, start, s - start);
        if (s[-1] != '\n') put(&out, "\r\n", 2);
        if (in && l.a < l.e) at = out.n;
    }
    if (in && !done) insert(&out, at, k, val);
    else if (!found && k && val) { put(&out, "[", 1); put(&out, sec, strlen(sec)); put(&out, "]\r\n", 3); insert(&out, out.n, k, val); }
    if (text || (k && val)) { /* nothing to delete in a missing file */
        ok = (f = fopen(path, "wb")) != NULL;
        if (ok) { ok = fwrite(out.p, 1, out.n, f) == out.n; ok = fclose(f) == 0 && ok; }
    }
    free(sec); free(k); free(val); free(path); free(text); free(out.p);
    return ok;
}

int GetPrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *def, uint16_t *ret, int size, const uint16_t *file)
{
    return GetPrivateProfileStringW(section, key, def, ret, size, file);
}

int64_t WritePrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *value, const uint16_t *file)
{
    return WritePrivateProfileStringW(section, key, value, file);
}
