/*
 * Stand-in for simuc.h, the header the IDE writes with the prototypes of the project's C
 * function blocks (the functions CALLM and LDCALLM call). The stand-in declares none.
 */
#ifndef SIMUC_H
#define SIMUC_H
#include "simulib.h"

#endif
