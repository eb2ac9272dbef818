/* Stand-in for the CAD host's native functions that the managed interop and macro hookup parts
   call (the host is not rebuilt): plain work on the values their callers hand over. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* A string value holds a pointer to a NUL-terminated UTF-16 buffer that it owns. */
typedef struct { uint16_t *text; } AString;
/* A resource id holds, in its first 8 bytes, a pointer to what it owns. */
typedef struct { void *data; uint64_t id; } ResourceId;

/* copy: the destination gets its own buffer with the source's contents */
void adw(AString *destination, const AString *source)
{
    size_t n = 0;
    uint16_t *copy = NULL;
    if (source->text) {
        while (source->text[n]) n++;
        copy = malloc((n + 1) * sizeof(uint16_t));
        memcpy(copy, source->text, (n + 1) * sizeof(uint16_t));
    }
    destination->text = copy;
}

/* release: frees the buffer and leaves the string empty */
void ahj(AString *target)
{
    free(target->text);
    target->text = NULL;
}

void ajb(ResourceId *target)
{
    free(target->data);
    memset(target, 0, sizeof *target);
}

/* ---- macro hookup: options, documents and the hookups' data ---- */
#include <stdio.h>

/* Macro security comes from MACRO_SECURITY: Lowest (0), Low (1) or a number; unset means Low. */
typedef struct { int security; } Options;
static Options options;

Options *getOptions(void)
{
    const char *level = getenv("MACRO_SECURITY");
    options.security = !level || !*level ? 1 : strcmp(level, "Lowest") == 0 ? 0 : strcmp(level, "Low") == 0 ? 1 : atoi(level);
    return &options;
}

int GetAppSecurity(Options *o)
{
    return o->security;
}

/* A document of the host; the view document, the document and its macro element are all it. */
typedef struct { int workshared, checkedOut, modified; } HostDocument;

HostDocument *HostDocument_new(void) { return calloc(1, sizeof(HostDocument)); }
void HostDocument_set(HostDocument *d, int workshared, int checkedOut) { d->workshared = workshared; d->checkedOut = checkedOut; }
int HostDocument_isModified(HostDocument *d) { return d->modified; }

void *MFCDoc_getADocument(HostDocument *d) { return d; }
int ADocument_isWorkshared(HostDocument *d) { return d->workshared; }
void ADocument_setModified(HostDocument *d) { d->modified = 1; }
void *ADocument_getVSTAMacroElem(HostDocument *d) { return d; }
int BasicFileInfo_IsCheckedOutOrNotNeeded(HostDocument *d, void *element) { (void)element; return !d->workshared || d->checkedOut; }

/* The hookups' data as the managed side lays it out. */
typedef struct { uint16_t *name; int64_t macroCount; uint16_t **macroNames; } ModuleData;
typedef struct { int64_t moduleCount; ModuleData *modules; } VSTAHookupData;
typedef struct { int count; VSTAHookupData *items[64]; } ValueBox;

ValueBox *ValueBox_new(void) { return calloc(1, sizeof(ValueBox)); }

void ValueBox_add(ValueBox *box, VSTAHookupData *data)
{
    if (box->count < 64) box->items[box->count++] = data;
}

static int put(char *out, int size, int used, const uint16_t *text)
{
    for (; *text && used < size - 1; text++) out[used++] = *text < 0x80 ? (char)*text : '?';
    return used;
}

/* Reads the data back: one line a hookup, "Module: Macro, Macro; Module: ..." */
int ValueBox_format(ValueBox *box, char *out, int size)
{
    int used = 0, i;
    int64_t m, k;
    for (i = 0; i < box->count; i++) {
        VSTAHookupData *data = box->items[i];
        for (m = 0; m < data->moduleCount; m++) {
            ModuleData *module = &data->modules[m];
            if (m) used += snprintf(out + used, size - used, "; ");
            used = put(out, size, used, module->name);
            used += snprintf(out + used, size - used, ":");
            for (k = 0; k < module->macroCount; k++) {
                used += snprintf(out + used, size - used, k ? ", " : " ");
                used = put(out, size, used, module->macroNames[k]);
            }
        }
        used += snprintf(out + used, size - used, "\n");
    }
    out[used] = 0;
    return used;
}
