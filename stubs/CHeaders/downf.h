/*
 * Stand-in for downf.h, the header of the PLC firmware's instruction library, which can't be had.
 * It declares the calls the generated C makes for the instructions that are no plain C: each
 * takes the condition, then a pointer to each operand. Declarations only.
 */
#ifndef DOWNF_H
#define DOWNF_H
#include "downlib.h"
#include "instf.h"

#endif
