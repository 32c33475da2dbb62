/*
 * Stand-in for downc.h, the header the IDE writes with the prototypes of the project's C
 * function blocks (the functions CALLM and LDCALLM call). The stand-in declares none.
 */
#ifndef DOWNC_H
#define DOWNC_H
#include "downlib.h"

#endif
