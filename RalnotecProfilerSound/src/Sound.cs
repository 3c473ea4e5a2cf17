/*
 * Plays short feedback tones through the native SoundPlay export of mzapi.dll. Each named sound is
 * a fixed sequence of Beep calls, and every Beep overload ends in one SoundPlay call. That call
 * gets a frequency taken from an eSoundPitch value, a volume and a length in milliseconds. The
 * two-argument Beep fills in volume 64, and no state is kept between calls.
 */
using System.Runtime.InteropServices;

namespace Ralnotec.Profiler.Sound
{
    public static class Sound
    {
        /// <summary>
        /// Bound to the native library by entry-point name; the three arguments are passed as
        /// 16-bit unsigned values in frequency, amplitude, duration order.
        /// </summary>
        [DllImport("mzapi.dll", EntryPoint = "SoundPlay")]
        static extern bool SoundPlay(ushort frequency, ushort amplitude, ushort duration);

        /// <summary>
        /// Delegates to the three-argument overload with volume 64, so Beep(NOTE_C2, 80) calls
        /// SoundPlay(65, 64, 80).
        /// </summary>
        public static void Beep(eSoundPitch pitch, ushort durationMsec)
        {
            const ushort DefaultVolume = 64;

            Beep(pitch, DefaultVolume, durationMsec);
        }

        public static void Beep(eSoundPitch pitch, ushort volume, ushort durationMsec)
        {
            // The enum's numeric value is used as the frequency itself; every defined member lies
            // between 31 and 4978, so the cast keeps it unchanged.
            ushort frequency = (ushort)pitch;
            SoundPlay(frequency, volume, durationMsec);
        }

        public static void ShortBeep()
        {
            // ShortBeep and LongBeep differ only in length: 200 ms versus 8000 ms on NOTE_C1 (33)
            // at volume 64.
            Beep(eSoundPitch.NOTE_C1, 64, 200);
        }

        public static void LongBeep()
        {
            Beep(eSoundPitch.NOTE_C1, 64, 8000);
        }

        public static void PlayOKSound()
        {
            // Three 50 ms tones called in falling order of value: 131, then 65, then 33.
            const ushort c_StdSoundLength = 50;
            Beep(eSoundPitch.NOTE_C3, c_StdSoundLength);
            Beep(eSoundPitch.NOTE_C2, c_StdSoundLength);
            Beep(eSoundPitch.NOTE_C1, c_StdSoundLength);

        }

        public static void PlayBackSound()
        {
            // Two tones called in rising order: 33 for 30 ms, then 65 for 80 ms.
            Beep(eSoundPitch.NOTE_C1, 30);
            Beep(eSoundPitch.NOTE_C2, 80);
        }

        public static void PlayTapSound()
        {
            const ushort c_StdSoundLength = 50;
            Beep(eSoundPitch.NOTE_C1, c_StdSoundLength);
        }

        public static void PlayErrorSound()
        {
            // Alternates 33 and 131 twice at 30 ms each, giving four calls and 120 ms of tone in
            // all.
            const ushort c_StdSoundLength = 30;
            Beep(eSoundPitch.NOTE_C1, c_StdSoundLength);
            Beep(eSoundPitch.NOTE_C3, c_StdSoundLength);
            Beep(eSoundPitch.NOTE_C1, c_StdSoundLength);
            Beep(eSoundPitch.NOTE_C3, c_StdSoundLength);
        }
    }

    /// <summary>
    /// Values go straight to SoundPlay as the frequency, so any added member needs a value no
    /// greater than 65535 to pass through the ushort cast unchanged.
    /// </summary>
    public enum eSoundPitch
    {
        NOTE_B0 = 31,
        NOTE_C1 = 33,
        NOTE_CS1 = 35,
        NOTE_D1 = 37,
        NOTE_DS1 = 39,
        NOTE_E1 = 41,
        NOTE_F1 = 44,
        NOTE_FS1 = 46,
        NOTE_G1 = 49,
        NOTE_GS1 = 52,
        NOTE_A1 = 55,
        NOTE_AS1 = 58,
        NOTE_B1 = 62,
        NOTE_C2 = 65,
        NOTE_CS2 = 69,
        NOTE_D2 = 73,
        NOTE_DS2 = 78,
        NOTE_E2 = 82,
        NOTE_F2 = 87,
        NOTE_FS2 = 93,
        NOTE_G2 = 98,
        NOTE_GS2 = 104,
        NOTE_A2 = 110,
        NOTE_AS2 = 117,
        NOTE_B2 = 123,
        NOTE_C3 = 131,
        NOTE_CS3 = 139,
        NOTE_D3 = 147,
        NOTE_DS3 = 156,
        NOTE_E3 = 165,
        NOTE_F3 = 175,
        NOTE_FS3 = 185,
        NOTE_G3 = 196,
        NOTE_GS3 = 208,
        NOTE_A3 = 220,
        NOTE_AS3 = 233,
        NOTE_B3 = 247,
        NOTE_C4 = 262,
        NOTE_CS4 = 277,
        NOTE_D4 = 294,
        NOTE_DS4 = 311,
        NOTE_E4 = 330,
        NOTE_F4 = 349,
        NOTE_FS4 = 370,
        NOTE_G4 = 392,
        NOTE_GS4 = 415,
        NOTE_A4 = 440,
        NOTE_AS4 = 466,
        NOTE_B4 = 494,
        NOTE_C5 = 523,
        NOTE_CS5 = 554,
        NOTE_D5 = 587,
        NOTE_DS5 = 622,
        NOTE_E5 = 659,
        NOTE_F5 = 698,
        NOTE_FS5 = 740,
        NOTE_G5 = 784,
        NOTE_GS5 = 831,
        NOTE_A5 = 880,
        NOTE_AS5 = 932,
        NOTE_B5 = 988,
        NOTE_C6 = 1047,
        NOTE_CS6 = 1109,
        NOTE_D6 = 1175,
        NOTE_DS6 = 1245,
        NOTE_E6 = 1319,
        NOTE_F6 = 1397,
        NOTE_FS6 = 1480,
        NOTE_G6 = 1568,
        NOTE_GS6 = 1661,
        NOTE_A6 = 1760,
        NOTE_AS6 = 1865,
        NOTE_B6 = 1976,
        NOTE_C7 = 2093,
        NOTE_CS7 = 2217,
        NOTE_D7 = 2349,
        NOTE_DS7 = 2489,
        NOTE_E7 = 2637,
        NOTE_F7 = 2794,
        NOTE_FS7 = 2960,
        NOTE_G7 = 3136,
        NOTE_GS7 = 3322,
        NOTE_A7 = 3520,
        NOTE_AS7 = 3729,
        NOTE_B7 = 3951,
        NOTE_C8 = 4186,
        NOTE_CS8 = 4435,
        NOTE_D8 = 4699,
        NOTE_DS8 = 4978,
    }
}
