/* Stand-in for the Windows credential store (the Cred* calls of Advapi32.dll) on this machine:
   generic credentials kept in a plain text file, one a line: target, user name and secret,
   separated by tabs (UTF-8). The file is $WINDOWS_CREDENTIAL_STORE, or CredentialStore.txt beside
   this library. What is written stays there and is read back from there. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_NOT_FOUND 1168

int CredFree(void *buffer);

typedef uint16_t wchar16;

typedef struct {
    uint32_t Flags;
    uint32_t Type;
    wchar16 *TargetName;
    wchar16 *Comment;
    uint32_t LastWrittenLow, LastWrittenHigh;
    uint32_t CredentialBlobSize;
    uint8_t *CredentialBlob;
    uint32_t Persist;
    uint32_t AttributeCount;
    void *Attributes;
    wchar16 *TargetAlias;
    wchar16 *UserName;
} CREDENTIALW;

typedef struct { char *target, *user, *secret; } entry;

static const char *store_path(void)
{
    static char path[4096];
    const char *env = getenv("WINDOWS_CREDENTIAL_STORE");
    if (env && *env)
        return env;
    Dl_info info;
    if (dladdr((void *)store_path, &info) && info.dli_fname) {
        snprintf(path, sizeof path, "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "CredentialStore.txt");
        return path;
    }
    return "CredentialStore.txt";
}

/* UTF-16 (NUL-terminated or n units) to UTF-8, and back. */
static char *to_utf8(const wchar16 *s, long n)
{
    if (!s) return strdup("");
    if (n < 0) for (n = 0; s[n]; n++) ;
    char *out = malloc(4 * n + 1), *p = out;
    for (long i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

static wchar16 *to_utf16(const char *s, long *units)
{
    const unsigned char *u = (const unsigned char *)s;
    wchar16 *out = malloc(2 * (strlen(s) + 1)), *p = out;
    while (*u) {
        uint32_t c;
        if (*u < 0x80) c = *u++;
        else if (*u < 0xE0) { c = (*u++ & 0x1F) << 6; c |= *u++ & 0x3F; }
        else if (*u < 0xF0) { c = (*u++ & 0x0F) << 12; c |= (*u++ & 0x3F) << 6; c |= *u++ & 0x3F; }
        else { c = (*u++ & 0x07) << 18; c |= (*u++ & 0x3F) << 12; c |= (*u++ & 0x3F) << 6; c |= *u++ & 0x3F; }
        if (c >= 0x10000) { c -= 0x10000; *p++ = 0xD800 + (c >> 10); *p++ = 0xDC00 + (c & 0x3FF); }
        else *p++ = c;
    }
    *p = 0;
    if (units) *units = p - out;
    return out;
}

static int load(entry **entries)
{
    int n = 0, cap = 0;
    *entries = NULL;
    FILE *f = fopen(store_path(), "r");
    if (!f) return 0;
    char *line = NULL;
    size_t len = 0;
    while (getline(&line, &len, f) > 0) {
        line[strcspn(line, "\r\n")] = 0;
        char *user = strchr(line, '\t'), *secret = user ? strchr(user + 1, '\t') : NULL;
        if (!secret) continue;
        *user++ = 0;
        *secret++ = 0;
        if (n == cap) *entries = realloc(*entries, (cap = cap ? 2 * cap : 8) * sizeof(entry));
        (*entries)[n++] = (entry){ strdup(line), strdup(user), strdup(secret) };
    }
    free(line);
    fclose(f);
    return n;
}

static int save(entry *entries, int n)
{
    FILE *f = fopen(store_path(), "w");
    if (!f) return 0;
    for (int i = 0; i < n; i++)
        if (entries[i].target) fprintf(f, "%s\t%s\t%s\n", entries[i].target, entries[i].user, entries[i].secret);
    return fclose(f) == 0;
}

static void release(entry *entries, int n)
{
    for (int i = 0; i < n; i++) { free(entries[i].target); free(entries[i].user); free(entries[i].secret); }
    free(entries);
}

static int matches(const char *pattern, const char *target)
{
    size_t len = strlen(pattern);
    if (len && pattern[len - 1] == '*') return strncasecmp(pattern, target, len - 1) == 0;
    return strcasecmp(pattern, target) == 0;
}

/* What a block that the caller frees with CredFree holds: a credential or a list of them. Each
   block starts with its kind, before the address handed out. */
enum { CREDENTIAL_BLOCK = 0x43524544, LIST_BLOCK = 0x4C495354 };

static void *block(int kind, size_t size)
{
    uint64_t *b = calloc(1, sizeof(uint64_t) + size);
    *b = kind;
    return b + 1;
}

/* One block: the structure followed by its strings and secret. */
static CREDENTIALW *make(const entry *e)
{
    long nt, nu, ns;
    wchar16 *t = to_utf16(e->target, &nt), *u = to_utf16(e->user, &nu), *s = to_utf16(e->secret, &ns);
    CREDENTIALW *c = block(CREDENTIAL_BLOCK, sizeof(CREDENTIALW) + 2 * (nt + 1 + nu + 1 + ns + 1));
    char *p = (char *)(c + 1);
    c->Type = 1; /* generic */
    c->Persist = 2;
    c->TargetName = memcpy(p, t, 2 * (nt + 1)); p += 2 * (nt + 1);
    c->UserName = memcpy(p, u, 2 * (nu + 1)); p += 2 * (nu + 1);
    c->CredentialBlob = memcpy(p, s, 2 * ns);
    c->CredentialBlobSize = 2 * ns;
    free(t); free(u); free(s);
    return c;
}

int CredReadW(const wchar16 *target, uint32_t type, int flags, CREDENTIALW **credential)
{
    entry *entries;
    int n = load(&entries), found = 0;
    char *t = to_utf8(target, -1);
    *credential = NULL;
    for (int i = 0; i < n && !found; i++)
        if (strcasecmp(entries[i].target, t) == 0) { *credential = make(&entries[i]); found = 1; }
    free(t);
    release(entries, n);
    if (!found) errno = ERROR_NOT_FOUND;
    return found;
}

int CredWriteW(const CREDENTIALW *credential, uint32_t flags)
{
    entry *entries;
    int n = load(&entries), i;
    char *t = to_utf8(credential->TargetName, -1);
    for (i = 0; i < n && strcasecmp(entries[i].target, t) != 0; i++) ;
    if (i == n) { entries = realloc(entries, (n + 1) * sizeof(entry)); entries[n++] = (entry){ t, NULL, NULL }; }
    else { free(entries[i].user); free(entries[i].secret); free(t); }
    entries[i].user = to_utf8(credential->UserName, -1);
    entries[i].secret = to_utf8((const wchar16 *)credential->CredentialBlob, credential->CredentialBlobSize / 2);
    int ok = save(entries, n);
    release(entries, n);
    if (!ok) errno = EIO;
    return ok;
}

int CredDeleteW(const wchar16 *target, uint32_t type, int flags)
{
    entry *entries;
    int n = load(&entries), found = 0;
    char *t = to_utf8(target, -1);
    for (int i = 0; i < n; i++)
        if (strcasecmp(entries[i].target, t) == 0) { free(entries[i].target); entries[i].target = NULL; found = 1; }
    free(t);
    int ok = found && save(entries, n);
    release(entries, n);
    if (!found) errno = ERROR_NOT_FOUND;
    return ok;
}

int CredEnumerateW(const wchar16 *filter, uint32_t flags, uint32_t *count, CREDENTIALW ***credentials)
{
    entry *entries;
    int n = load(&entries), found = 0;
    char *pattern = filter ? to_utf8(filter, -1) : strdup("*");
    CREDENTIALW **list = block(LIST_BLOCK, (n + 1) * sizeof(CREDENTIALW *));
    for (int i = 0; i < n; i++)
        if (matches(pattern, entries[i].target)) list[found++] = make(&entries[i]);
    free(pattern);
    release(entries, n);
    *count = found;
    *credentials = found ? list : NULL;
    if (!found) { CredFree(list); errno = ERROR_NOT_FOUND; }
    return found > 0;
}

/* A block from CredReadW, or the list from CredEnumerateW (NULL-terminated) with its credentials. */
int CredFree(void *buffer)
{
    if (!buffer) return 1;
    uint64_t *b = (uint64_t *)buffer - 1;
    if (*b == LIST_BLOCK)
        for (CREDENTIALW **p = buffer; *p; p++) free((uint64_t *)*p - 1);
    free(b);
    return 1;
}
