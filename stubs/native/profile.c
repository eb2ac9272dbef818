/* Stand-in for the private-profile (ini file) functions of kernel32.dll, which Mono lacks:
   GetPrivateProfileInt, GetPrivateProfileString (ANSI and UTF-16 "W"), WritePrivateProfileString
   and WritePrivateProfileSection, with Windows semantics: sections and keys matched without case,
   defaults, counts of characters copied, a NULL key or value deleting, a NULL section body
   clearing the section; backslashes in paths are taken as '/'. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } Ini;

static char *fix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* the first character that is not white space; lookups read lines without changing them */
static char first_char(const char *s)
{
    while (isspace((unsigned char)*s)) s++;
    return *s;
}

static void add_line(Ini *ini, int at, const char *text)
{
    ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
    memmove(ini->lines + at + 1, ini->lines + at, sizeof(char *) * (ini->count - at));
    ini->lines[at] = strdup(text);
    ini->count++;
}

static void remove_line(Ini *ini, int at)
{
    free(ini->lines[at]);
    memmove(ini->lines + at, ini->lines + at + 1, sizeof(char *) * (ini->count - at - 1));
    ini->count--;
}

static int load(Ini *ini, const char *file)
{
    char *path = fix_path(file), buf[8192];
    FILE *f = fopen(path, "r");
    free(path);
    ini->lines = NULL;
    ini->count = 0;
    if (!f) return 0;
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        add_line(ini, ini->count, buf);
    }
    fclose(f);
    return 1;
}

static int save(Ini *ini, const char *file)
{
    char *path = fix_path(file);
    FILE *f = fopen(path, "w");
    int i;
    free(path);
    if (!f) return 0;
    for (i = 0; i < ini->count; i++)
        fprintf(f, "%s\r\n", ini->lines[i]);
    fclose(f);
    return 1;
}

static void release(Ini *ini)
{
    while (ini->count) remove_line(ini, ini->count - 1);
    free(ini->lines);
}

/* index of the section's header line, or -1 */
static int find_section(Ini *ini, const char *section)
{
    int i;
    for (i = 0; i < ini->count; i++) {
        char line[8192], *l, *e;
        l = trim(strcpy(line, ini->lines[i]));
        if (*l == '[' && (e = strchr(l, ']')) != NULL && (size_t)(e - l - 1) == strlen(section)
            && strncasecmp(l + 1, section, e - l - 1) == 0)
            return i;
    }
    return -1;
}

/* index of the section's header line, added at the end of the file when missing */
static int add_section(Ini *ini, const char *section)
{
    char text[8192];
    int header = find_section(ini, section);
    if (header < 0) {
        snprintf(text, sizeof text, "[%s]", section);
        add_line(ini, ini->count, text);
        header = ini->count - 1;
    }
    return header;
}

/* end of the section's body: the next header or the end of the file */
static int section_end(Ini *ini, int header)
{
    int i = header + 1;
    while (i < ini->count && first_char(ini->lines[i]) != '[') i++;
    return i;
}

/* index of the key's line within the section, or -1; value (8192 chars) receives its value */
static int find_key(Ini *ini, int header, const char *key, char *value)
{
    int i, end = section_end(ini, header);
    for (i = header + 1; i < end; i++) {
        char *l = ini->lines[i], *eq = strchr(l, '=');
        char name[1024];
        size_t n;
        if (!eq || first_char(l) == ';') continue;
        n = eq - l < (long)sizeof name ? (size_t)(eq - l) : sizeof name - 1;
        memcpy(name, l, n);
        name[n] = 0;
        if (strcasecmp(trim(name), key) == 0) {
            if (value) {
                char *v = trim(strcpy(value, eq + 1));
                memmove(value, v, strlen(v) + 1);
            }
            return i;
        }
    }
    return -1;
}

static unsigned copy_out(char *dest, unsigned size, const char *value)
{
    size_t n = strlen(value);
    if (size == 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(dest, value, n);
    dest[n] = 0;
    return (unsigned)n;
}

unsigned GetPrivateProfileString(const char *section, const char *key, const char *def,
                                 char *dest, unsigned size, const char *file)
{
    Ini ini;
    int header;
    char found[8192], *value = found, quoted[8192];
    unsigned result;
    load(&ini, file);
    header = section ? find_section(&ini, section) : -1;
    if (header >= 0 && key && find_key(&ini, header, key, found) >= 0) {
        size_t n = strlen(value);
        if (n >= 2 && (value[0] == '"' || value[0] == '\'') && value[n - 1] == value[0]) {
            snprintf(quoted, sizeof quoted, "%.*s", (int)(n - 2), value + 1);
            value = quoted;
        }
        result = copy_out(dest, size, value);
    } else if (header >= 0 && !key) {
        /* the section's key names, each ended by a NUL, the list by a second NUL */
        int i, end = section_end(&ini, header);
        unsigned used = 0;
        for (i = header + 1; i < end && size > 1; i++) {
            char *eq = strchr(ini.lines[i], '=');
            char name[1024];
            unsigned n;
            if (!eq) continue;
            snprintf(name, sizeof name, "%.*s", (int)(eq - ini.lines[i]), ini.lines[i]);
            n = copy_out(dest + used, size - 1 - used, trim(name));
            used += n + 1;
            if (used >= size - 1) { used = size - 2; break; }
        }
        if (size > 0) dest[used] = 0;
        result = used;
    } else
        result = copy_out(dest, size, trim(strcpy(quoted, def ? def : "")));
    release(&ini);
    return result;
}

unsigned GetPrivateProfileInt(const char *section, const char *key, int def, const char *file)
{
    char buf[64];
    if (GetPrivateProfileString(section, key, "", buf, sizeof buf, file) == 0)
        return (unsigned)def;
    return (unsigned)strtol(buf, NULL, 10);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    Ini ini;
    int header, line, ok;
    char text[8192];
    if (!section) return 0;
    load(&ini, file);
    header = find_section(&ini, section);
    if (!key) {
        /* a NULL key deletes the whole section */
        if (header >= 0) {
            int end = section_end(&ini, header);
            while (end-- > header) remove_line(&ini, header);
        }
    } else {
        line = header >= 0 ? find_key(&ini, header, key, NULL) : -1;
        if (!value) {
            if (line >= 0) remove_line(&ini, line);
        } else {
            snprintf(text, sizeof text, "%s=%s", key, value);
            header = add_section(&ini, section);
            if (line >= 0) {
                free(ini.lines[line]);
                ini.lines[line] = strdup(text);
            } else {
                int end = section_end(&ini, header);
                while (end > header + 1 && first_char(ini.lines[end - 1]) == 0) end--;
                add_line(&ini, end, text);
            }
        }
    }
    ok = save(&ini, file);
    release(&ini);
    return ok;
}

int WritePrivateProfileSection(const char *section, const char *body, const char *file)
{
    Ini ini;
    int header, end, ok;
    if (!section) return 0;
    load(&ini, file);
    header = add_section(&ini, section);
    /* the body (key=value strings, each ended by a NUL, the list by a second NUL) replaces the
       section's lines; a NULL body leaves the section empty */
    end = section_end(&ini, header);
    while (--end > header) remove_line(&ini, end);
    for (end = header + 1; body && *body; body += strlen(body) + 1)
        add_line(&ini, end++, body);
    ok = save(&ini, file);
    release(&ini);
    return ok;
}

/* UTF-16 <-> UTF-8 for the wide entry point */
static char *narrow(const uint16_t *w)
{
    size_t n = 0, i = 0;
    char *s;
    if (!w) return NULL;
    while (w[n]) n++;
    s = malloc(n * 3 + 1);
    for (; *w; w++) {
        unsigned c = *w;
        if (c < 0x80) s[i++] = (char)c;
        else if (c < 0x800) { s[i++] = (char)(0xC0 | c >> 6); s[i++] = (char)(0x80 | (c & 0x3F)); }
        else { s[i++] = (char)(0xE0 | c >> 12); s[i++] = (char)(0x80 | ((c >> 6) & 0x3F)); s[i++] = (char)(0x80 | (c & 0x3F)); }
    }
    s[i] = 0;
    return s;
}

unsigned GetPrivateProfileStringW(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                                  uint16_t *dest, unsigned size, const uint16_t *file)
{
    char *s = narrow(section), *k = narrow(key), *d = narrow(def), *f = narrow(file);
    char *buf = malloc(size * 3 + 1);
    unsigned count = 0, i = 0;
    GetPrivateProfileString(s, k, d, buf, size * 3 + 1, f);
    while (buf[i] && count + 1 < size) {
        unsigned char c = (unsigned char)buf[i];
        if (c < 0x80) { dest[count++] = c; i++; }
        else if (c < 0xE0) { dest[count++] = (uint16_t)((c & 0x1F) << 6 | (buf[i + 1] & 0x3F)); i += 2; }
        else { dest[count++] = (uint16_t)((c & 0x0F) << 12 | (buf[i + 1] & 0x3F) << 6 | (buf[i + 2] & 0x3F)); i += 3; }
    }
    if (size > 0) dest[count] = 0;
    free(s); free(k); free(d); free(f); free(buf);
    return count;
}
