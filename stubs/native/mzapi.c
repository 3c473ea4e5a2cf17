/*
 * Stand-in for the handheld's hardware library mzapi.dll, built as libmzapi.so: only the
 * functions the program calls.
 *  MzioCtrl/GetMzioCtrl: keep the states of the MZIO control pins.
 *  SoundPlay: the buzzer; the tone is written to standard error.
 *  TotalPowerDown: the handheld powers down; the process ends after the delay (ms).
 *  GetMez1500DllVersion: the stand-in's own version, 1.0.0.
 */
#include <stdio.h>
#include <unistd.h>

static unsigned short pins[32];

int MzioCtrl(unsigned short pin, unsigned short state)
{
    if (pin >= sizeof pins / sizeof pins[0]) return 0;
    pins[pin] = state;
    return 1;
}

int GetMzioCtrl(unsigned short pin, unsigned short *state)
{
    if (pin >= sizeof pins / sizeof pins[0]) return 0;
    *state = pins[pin];
    return 1;
}

int SoundPlay(unsigned short frequency, unsigned short amplitude, unsigned short duration)
{
    fprintf(stderr, "SoundPlay: %u Hz, amplitude %u, %u ms\n", frequency, amplitude, duration);
    return 1;
}

int TotalPowerDown(unsigned short delay)
{
    usleep(delay * 1000u);
    fprintf(stderr, "TotalPowerDown: handheld powered down\n");
    _exit(0);
}

int GetMez1500DllVersion(unsigned short *major, unsigned short *minor, unsigned short *build)
{
    *major = 1;
    *minor = 0;
    *build = 0;
    return 1;
}
