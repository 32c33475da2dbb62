/*
 * Stand-in for simulib.h, the header of the simulator's runtime (the simulator DLL), which can't be had.
 * It declares what the C that InstHelper.InstToSimuCode writes uses:
 * the soft-element memory, the runtime's hooks and the helpers of the plain C instructions.
 * Declarations only: the generated C is checked with gcc -fsyntax-only, or run beside a test's definitions.
 */
#ifndef SIMULIB_H
#define SIMULIB_H
#include <stdint.h>

/* A double word of the runtime; it also carries the address of an instruction's state. */
typedef uintptr_t D_WORD;

#include "instlib.h"

/* The simulator's own hooks. */
void callinto(void);
void callleave(void);
void WDTEnable(int time);
void SetTOFEnable(int timer, int enable);
void _bpcheck(int index);  /* the ladder instruction about to run, for breakpoints */

#endif
