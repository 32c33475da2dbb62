/*
 * Part of the stand-ins for simuf.h and downf.h: the calls the generated C makes for the
 * instructions that are no plain C, the same in the simulator and in the PLC firmware. Each takes
 * the condition, then a pointer to each operand. Declarations only; D_WORD comes from the runtime
 * header included before it.
 */
#ifndef INSTF_H
#define INSTF_H

/* Timers; st is the address of the timer's state, 0 where the runtime keeps its own. */
#define _ton(en, tv, sv, st) _tonx((en), &(tv), (sv), (st))
#define _tof(en, tv, sv, st) _tofx((en), &(tv), (sv), (st))
#define _tonr(en, tv, sv, st) _tonrx((en), &(tv), (sv), (st))
void _tonx(int8_t en, int16_t* tv, int16_t sv, D_WORD st);
void _tofx(int8_t en, int16_t* tv, int16_t sv, D_WORD st);
void _tonrx(int8_t en, int16_t* tv, int16_t sv, D_WORD st);
void _stmr(int8_t en, int16_t* t, int16_t m, int8_t* d, D_WORD st);
void _ttmr(int8_t en, int16_t* d, int16_t n, int16_t* st);
void _ctud(int8_t edge, int16_t* cv, int16_t preset, int8_t* bit);

/* Interrupts. */
void _atch(int16_t id, void (*routine)(void));
void _dtch(int16_t id);
void _ei(void);
void _di(void);

/* The other instructions, by their mnemonic. */
void _wdt(int8_t en); /* Watchdog reset */
void _shlb(int8_t en, int8_t* s, int8_t* d, int16_t* n, int16_t* m); /* Shift bits left */
void _shrb(int8_t en, int8_t* s, int8_t* d, int16_t* n, int16_t* m); /* Shift bits right */
void _trd(int8_t en, int16_t* d); /* Read real-time clock */
void _twr(int8_t en, int16_t* s); /* Write real-time clock */
void _mbus(int8_t en, int16_t* s1, int16_t* s2, int16_t* d1, int16_t* d2); /* Modbus master */
void _send(int8_t en, int16_t* s1, int16_t* s2, int16_t* n); /* Send data */
void _rev(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Receive data */
void _plsf(int8_t en, int32_t* v, int8_t* y); /* Pulse frequency output */
void _pwm(int8_t en, int16_t* s1, int16_t* s2, int8_t* y); /* Pulse width modulation */
void _plsy(int8_t en, int32_t* v, int32_t* n, int8_t* y); /* Pulse output */
void _plsr(int8_t en, int16_t* s, int16_t* v, int8_t* y, int8_t* dir); /* Segmented pulse output */
void _eplsr(int8_t en, int16_t* s, int8_t* y, int8_t* dir); /* Segmented pulse output, extended */
void _plsa(int8_t en, int32_t* v, int32_t* n, int8_t* y, int8_t* dir); /* Pulse output with acceleration */
void _plsnext(int8_t en, int8_t* y); /* Next pulse segment */
void _plsstop(int8_t en, int8_t* y, int16_t* s1, int16_t* s2); /* Stop pulse output */
void _zrn(int8_t en, int32_t* s1, int32_t* s2, int8_t* s3, int8_t* b, int16_t* m, int8_t* y, int8_t* dir); /* Return to origin */
void _pto(int8_t en, int16_t* s, int8_t* y, int8_t* dir); /* Pulse train output */
void _drvi(int8_t en, int32_t* n, int32_t* v, int16_t* s1, int16_t* s2, int8_t* y, int8_t* dir); /* Relative positioning */
void _drva(int8_t en, int32_t* n, int32_t* v, int16_t* s1, int16_t* s2, int8_t* y, int8_t* dir); /* Absolute positioning */
void _tbl(int8_t en, int16_t* s, int8_t* y, int8_t* dir); /* Table positioning */
void _polylinef(int8_t en); /* Polyline interpolation (mm) */
void _polylinei(int8_t en); /* Polyline interpolation (pulses) */
void _linef(int8_t en); /* Line interpolation (mm) */
void _linei(int8_t en); /* Line interpolation (pulses) */
void _arcf(int8_t en); /* Arc interpolation (mm) */
void _arci(int8_t en); /* Arc interpolation (pulses) */
void _block(int8_t en, int16_t* s, int16_t* d); /* Motion block */
void _hmiblock(int8_t en, int16_t* s); /* Motion block from the panel */
void _pause(int8_t en, int16_t* s); /* Pause motion */
void _zrnr(int8_t en, int32_t* s1, int32_t* s2, int32_t* s3, int16_t* m, int8_t* y, int8_t* dir); /* Return to origin with signals */
void _jog(int8_t en, int32_t* s1, int32_t* s2, int8_t* y, int8_t* dir); /* Jog */
void _follow(int8_t en, int16_t* s, int8_t* y, int8_t* dir); /* Follow axis */
void _hcnt(int8_t en, int32_t* c, int32_t* k); /* High-speed counter */
void _ehcnt(int8_t en, int32_t* c, int32_t* k, int16_t* s1, int16_t* s2); /* High-speed counter, extended */
void _cam(int8_t en, int16_t* s); /* Cam */
void _fact(int8_t en, int16_t* s, int16_t* d); /* Factorial */
void _smov(int8_t en, int16_t* s, int16_t* d, int16_t* m); /* Shift move */
void _pid(int8_t en, int16_t* s1, int16_t* s2, int16_t* s3, int16_t* d); /* PID control */
void _hscs(int8_t en, int32_t* c, int32_t* k, int16_t* p); /* High-speed counter compare */
void _trds(int8_t en, int16_t* d); /* Read clock with seconds */
void _twrs(int8_t en, int16_t* s); /* Write clock with seconds */
void _tsec(int8_t en, int16_t* s, int16_t* d); /* Time to seconds */
void _rsec(int8_t en, int16_t* s, int16_t* d); /* Seconds to time */
void _tcmp(int8_t en, RTC_Info* s, int8_t* d); /* Compare real time */
void _tzcp(int8_t en, RTC_Info* l, RTC_Info* h, int8_t* d); /* Real time zone compare */
void _wkcmp(int8_t en, RTC_WeekInfo* s, int8_t* d); /* Compare week time */
void _wkzcp(int8_t en, RTC_WeekInfo* l, RTC_WeekInfo* h, int8_t* d); /* Week time zone compare */
void _ckcmp(int8_t en, RTC_ClockInfo* s, int8_t* d); /* Compare clock time */
void _ckzcp(int8_t en, RTC_ClockInfo* l, RTC_ClockInfo* h, int8_t* d); /* Clock time zone compare */
void _hmipline(int8_t en); /* Polyline from the panel */
void _ecam(int8_t en, int8_t* y, int8_t* dir); /* Electronic cam */
void _deco(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Decode */
void _enco(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Encode */
void _gbin(int8_t en, int16_t* s, int16_t* d); /* Gray code to binary */
void _gbind(int8_t en, int32_t* s, int32_t* d); /* Gray code to binary, double word */
void _sfrd(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Shift register read */
void _sfwr(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Shift register write */
void _sfrdd(int8_t en, int32_t* s, int32_t* d, int16_t* n); /* Shift register read, double word */
void _sfwrd(int8_t en, int32_t* s, int32_t* d, int16_t* n); /* Shift register write, double word */
void _sfrdf(int8_t en, float* s, float* d, int16_t* n); /* Shift register read, float */
void _sfwrf(int8_t en, float* s, float* d, int16_t* n); /* Shift register write, float */
void _ser(int8_t en, int16_t* s1, int16_t* s2, int16_t* d, int16_t* n); /* Search words */
void _serd(int8_t en, int32_t* s1, int32_t* s2, int32_t* d, int16_t* n); /* Search double words */
void _serf(int8_t en, float* s1, float* s2, float* d, int16_t* n); /* Search floats */
void _sum(int8_t en, int16_t* s, int16_t* n, int16_t* d); /* Sum of words */
void _sumd(int8_t en, int32_t* s, int16_t* n, int32_t* d); /* Sum of double words */
void _sumf(int8_t en, float* s, int16_t* n, float* d); /* Sum of floats */
void _min(int8_t en, int16_t* s, int16_t* n, int16_t* d); /* Minimum of words */
void _mind(int8_t en, int32_t* s, int16_t* n, int32_t* d); /* Minimum of double words */
void _minf(int8_t en, float* s, int16_t* n, float* d); /* Minimum of floats */
void _max(int8_t en, int16_t* s, int16_t* n, int16_t* d); /* Maximum of words */
void _maxd(int8_t en, int32_t* s, int16_t* n, int32_t* d); /* Maximum of double words */
void _maxf(int8_t en, float* s, int16_t* n, float* d); /* Maximum of floats */
void _ave(int8_t en, int16_t* s, int16_t* n, int16_t* d); /* Average of words */
void _aved(int8_t en, int32_t* s, int16_t* n, int32_t* d); /* Average of double words */
void _avef(int8_t en, float* s, int16_t* n, float* d); /* Average of floats */
void _sumb(int8_t en, int16_t* s, int16_t* d); /* Count ON bits */
void _rcl(int8_t en, int16_t* s, int16_t* n, int16_t* d); /* Rotate word left with carry */
void _rcld(int8_t en, int32_t* s, int16_t* n, int32_t* d); /* Rotate double word left with carry */
void _rcr(int8_t en, int16_t* s, int16_t* n, int16_t* d); /* Rotate word right with carry */
void _rcrd(int8_t en, int32_t* s, int16_t* n, int32_t* d); /* Rotate double word right with carry */
void _shlblk(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Shift word block left */
void _shrblk(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Shift word block right */
void _ckadd(int8_t en, int16_t* s1, int16_t* s2, int16_t* d); /* Clock add */
void _cksub(int8_t en, int16_t* s1, int16_t* s2, int16_t* d); /* Clock subtract */
void _cksec(int8_t en, int16_t* s, int16_t* d); /* Clock to seconds */
void _hour(int8_t en, int16_t* s, int16_t* d, int8_t* b); /* Hour meter */
void _scl(int8_t en, int16_t* s, int16_t* m, int16_t* d); /* Scale */
void _scld(int8_t en, int32_t* s, int16_t* m, int32_t* d); /* Scale, double word */
void _sclf(int8_t en, float* s, int16_t* m, float* d); /* Scale, float */
void _scl2(int8_t en, int16_t* s, int16_t* m, int16_t* d); /* Scale by table */
void _scl2d(int8_t en, int32_t* s, int16_t* m, int32_t* d); /* Scale by table, double word */
void _scl2f(int8_t en, float* s, int16_t* m, float* d); /* Scale by table, float */
void _istnext(int8_t en); /* Next initial state */
void _cama(int8_t en, int16_t* s, int16_t* d); /* Absolute cam */
void _camr(int8_t en, int16_t* s, int16_t* d); /* Relative cam */
void _tky(int8_t en, int8_t* s, int16_t* d, int8_t* b); /* Ten-key input */
void _tkyd(int8_t en, int8_t* s, int32_t* d, int8_t* b); /* Ten-key input, double word */
void _hky(int8_t en, int8_t* s, int8_t* d1, int16_t* d2, int8_t* b); /* Hex key input */
void _hkyd(int8_t en, int8_t* s, int8_t* d1, int32_t* d2, int8_t* b); /* Hex key input, double word */
void _ref(int8_t en, int8_t* s, int16_t* n); /* Refresh */
void _bkadd(int8_t en, int16_t* s1, int16_t* s2, int16_t* d, int16_t* n); /* Block add */
void _bksub(int8_t en, int16_t* s1, int16_t* s2, int16_t* d, int16_t* n); /* Block subtract */
void _dbkadd(int8_t en, int32_t* s1, int32_t* s2, int32_t* d, int16_t* n); /* Block add, double word */
void _dbksub(int8_t en, int32_t* s1, int32_t* s2, int32_t* d, int16_t* n); /* Block subtract, double word */
void _bke(int8_t en, int16_t* s1, int16_t* s2, int8_t* d, int16_t* n); /* Block equal */
void _bkne(int8_t en, int16_t* s1, int16_t* s2, int8_t* d, int16_t* n); /* Block not equal */
void _bkge(int8_t en, int16_t* s1, int16_t* s2, int8_t* d, int16_t* n); /* Block greater or equal */
void _bkle(int8_t en, int16_t* s1, int16_t* s2, int8_t* d, int16_t* n); /* Block less or equal */
void _bkg(int8_t en, int16_t* s1, int16_t* s2, int8_t* d, int16_t* n); /* Block greater */
void _bkl(int8_t en, int16_t* s1, int16_t* s2, int8_t* d, int16_t* n); /* Block less */
void _dbke(int8_t en, int32_t* s1, int32_t* s2, int8_t* d, int16_t* n); /* Block equal, double word */
void _dbkne(int8_t en, int32_t* s1, int32_t* s2, int8_t* d, int16_t* n); /* Block not equal, double word */
void _dbkge(int8_t en, int32_t* s1, int32_t* s2, int8_t* d, int16_t* n); /* Block greater or equal, double word */
void _dbkle(int8_t en, int32_t* s1, int32_t* s2, int8_t* d, int16_t* n); /* Block less or equal, double word */
void _dbkg(int8_t en, int32_t* s1, int32_t* s2, int8_t* d, int16_t* n); /* Block greater, double word */
void _dbkl(int8_t en, int32_t* s1, int32_t* s2, int8_t* d, int16_t* n); /* Block less, double word */
void _anr(int8_t en); /* Annunciator reset */
void _zpush(int8_t en, int16_t* d); /* Save index registers */
void _zpop(int8_t en, int16_t* d); /* Restore index registers */
void _wtob(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Word to bytes */
void _btow(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Bytes to word */
void _uni(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Unite nibbles */
void _dis(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Split nibbles */
void _sort2(int8_t en, int16_t* s, int16_t* m, int16_t* n, int16_t* d, int16_t* m2); /* Sort table */
void _dsort2(int8_t en, int32_t* s, int16_t* m, int16_t* n, int32_t* d, int16_t* m2); /* Sort table, double word */
void _str(int8_t en, int16_t* s1, int16_t* s2, int16_t* d); /* Word to string */
void _strd(int8_t en, int16_t* s1, int32_t* s2, int16_t* d); /* Double word to string */
void _val(int8_t en, int16_t* s, int16_t* d1, int16_t* d2); /* String to word */
void _vald(int8_t en, int16_t* s, int16_t* d1, int32_t* d2); /* String to double word */
void _stradd(int8_t en, int16_t* s1, int16_t* s2, int16_t* d); /* Join strings */
void _strlen(int8_t en, int16_t* s, int16_t* d); /* String length */
void _left(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Left of string */
void _right(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Right of string */
void _midr(int8_t en, int16_t* s1, int16_t* d, int16_t* s2); /* Read middle of string */
void _midw(int8_t en, int16_t* s1, int16_t* d, int16_t* s2); /* Write middle of string */
void _instr(int8_t en, int16_t* s1, int16_t* s2, int16_t* d, int16_t* n); /* Find in string */
void _strmov(int8_t en, int16_t* s, int16_t* d); /* Move string */
void _ramp(int8_t en, int16_t* s1, int16_t* s2, int16_t* d, int16_t* n); /* Ramp */
void _rampr(int8_t en, int16_t* s1, int16_t* s2, int16_t* d, int16_t* n); /* Ramp, repeated */
void _duty(int8_t en, int16_t* s1, int16_t* s2, int8_t* d); /* Timing pulse */
void _crc16(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* CRC-16 */
void _crc8(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* CRC-8 */
void _asci16(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Hex to ASCII, 16-bit */
void _asci8(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* Hex to ASCII, 8-bit */
void _hex16(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* ASCII to hex, 16-bit */
void _hex8(int8_t en, int16_t* s, int16_t* d, int16_t* n); /* ASCII to hex, 8-bit */
void _prun(int8_t en, int16_t* s, int16_t* d); /* Octal transfer */
void _prund(int8_t en, int32_t* s, int32_t* d); /* Octal transfer, double word */
void _srnd(int8_t en, int16_t* s); /* Random seed */
void _rnd(int8_t en, int16_t* d); /* Random number */
void _pwms(int8_t en, int16_t* s1, int16_t* s2, int8_t* y); /* Pulse width modulation, high speed */
void _epid(int8_t en, int16_t* n, int16_t* s, int16_t* s1, int16_t* s2, int16_t* d); /* Extended PID control */
void _s_i(int8_t en, int16_t* s, int16_t* d); /* String to integer */
void _s_di(int8_t en, int16_t* s, int32_t* d); /* String to double integer */
void _s_r(int8_t en, int16_t* s, float* d); /* String to float */
void _i_s(int8_t en, int16_t* s, int16_t* d); /* Integer to string */
void _di_s(int8_t en, int32_t* s, int16_t* d); /* Double integer to string */
void _r_s(int8_t en, float* s, int16_t* d); /* Float to string */
void _edrvi(int8_t en, int32_t* n, int32_t* v, int8_t* y, int8_t* dir); /* Relative positioning, extended */
void _edrva(int8_t en, int32_t* n, int32_t* v, int8_t* y, int8_t* dir); /* Absolute positioning, extended */
void _destip(int8_t en, int16_t* s); /* Set IP address */
void _mbustcp(int8_t en, int16_t* s1, int16_t* s2, int16_t* d1, int16_t* d2); /* Modbus TCP master */
void _tecam_dataset(int8_t en, int16_t* n, int16_t* s1, int16_t* s2, int16_t* d); /* Table cam data set */
void _tecam(int8_t en, int16_t* n, int16_t* s); /* Table cam */
void _spd(int8_t en, int8_t* s, int16_t* n, int16_t* d); /* Pulse density */
void _dvit(int8_t en, int32_t* n, int32_t* v, int8_t* y, int8_t* dir); /* Interrupt positioning */
void _ehscs(int8_t en, int32_t* c, int16_t* p); /* High-speed counter compare, extended */

#endif
