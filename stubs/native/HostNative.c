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
