/* Stand-in for _wcslwr from the Windows C runtime (msvcrt.dll), for machines without it.
   Lower-cases A-Z of a NUL-terminated string of 16-bit characters in place, as the C runtime
   does in its default locale, and returns the same pointer. */
#include <stdint.h>

uint16_t *_wcslwr(uint16_t *text)
{
	for (uint16_t *c = text; *c; c++)
		if (*c >= 'A' && *c <= 'Z')
			*c += 'a' - 'A';
	return text;
}
