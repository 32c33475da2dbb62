/*
 * Part of the stand-ins for simulib.h and downlib.h: what the simulator's and the PLC firmware's
 * runtimes have alike (the soft-element memory, the runtime's hooks and the helpers of the plain C
 * instructions). Declarations only; D_WORD comes from the runtime header that includes it.
 */
#ifndef INSTLIB_H
#define INSTLIB_H

/* Pointer types of the wider reads and of function block arguments: *((DWORD)(DWord+10)) is the
 * double word at D10. */
typedef int8_t* BIT;
typedef int16_t* WORD;
typedef uint16_t* UWORD;
typedef int32_t* DWORD;
typedef uint32_t* UDWORD;
typedef float* FLOAT;

/* Soft elements: X, Y, M, S, C, T bits; D, TV, CV (16-bit), AI, AO, V, Z words; CV200 on. */
extern int8_t XBit[], YBit[], MBit[], SBit[], CBit[], TBit[];
extern int16_t DWord[], TVWord[], CVWord[], AIWord[], AOWord[], VWord[], ZWord[];
extern int32_t CVDoubleWord[];

/* Real-time clock constants (TCMP, TZCP, WKCMP, ...). */
typedef struct { int16_t year, month, day, hour, minute, second, millisecond, week; } RTC_Info;
typedef struct { int16_t hour, minute, second, millisecond, week; } RTC_WeekInfo;
typedef struct { int16_t hour, minute, second; } RTC_ClockInfo;
typedef struct { int16_t year, month, day; } RTC_CalendarInfo;

/* Runtime state and hooks. */
extern char rtmode;
extern int32_t _stl_flag;
extern int8_t _callret;  /* a routine called as a contact left through RET */
void InitStackStart(void);
void SetStackLimit(int size);
void _crst(int16_t start, int16_t count);

/* Helpers of the plain C instructions. */
#define _wbit(w, b) ((((w) >> (b)) & 1))
#define _setwbit(w, b, v) ((w) = (v) ? ((w) | (1 << (b))) : ((w) & ~(1 << (b))))
int32_t _kbits(int8_t* bits, int count);
void _setkbits(int8_t* bits, int count, int32_t value);
int32_t _bin(int32_t bcd);
int32_t _bcd(int32_t value);
/* Rising and falling edge of v; its last value is kept in the slot st. */
#define _mep(st, v) ({ int8_t _v = (v); int8_t _r = _v && !(st); (st) = _v; _r; })
#define _mef(st, v) ({ int8_t _v = (v); int8_t _r = !_v && (st); (st) = _v; _r; })

#endif
