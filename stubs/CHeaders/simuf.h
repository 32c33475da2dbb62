/*
 * Stand-in for simuf.h, the header of the simulator's instruction library, which can't be had.
 * It declares the calls the generated C makes for the instructions that are no plain C: each
 * takes the condition, then a pointer to each operand. Declarations only.
 */
#ifndef SIMUF_H
#define SIMUF_H
#include "simulib.h"
#include "instf.h"

#endif
