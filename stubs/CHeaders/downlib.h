/*
 * Stand-in for downlib.h, the header of the PLC firmware's runtime, which can't be had.
 * It declares what the C that InstHelper.InstToDownCode (and its downc_*.c files) writes uses:
 * the soft-element memory, the runtime's hooks and the helpers of the plain C instructions.
 * Declarations only: the generated C is checked with gcc -fsyntax-only, not run.
 */
#ifndef DOWNLIB_H
#define DOWNLIB_H
#include <stdint.h>

/* A double word of the runtime; it also carries the address of an instruction's state. */
typedef uint32_t D_WORD;

#include "instlib.h"

/* The S bits 32 to a word, as RunLadder resets finished steps. */
extern uint32_t SDoubleWord[];

#endif
