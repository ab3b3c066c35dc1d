/*
 * Opens the MIDI file named on the command line with the Midifile control and prints its header
 * facts, then every message of every track: time, status byte in hex and both data values, plus
 * the tempo or text for those meta events. A handler on the control's Error event prints the error
 * and sets a flag that picks the exit code: 2 for wrong arguments, 1 for a failed load, 0
 * otherwise.
 */
using System;
using AxMidifileLib;

namespace MidiExample
{
    /// <summary>
    /// Lists a MIDI file through AxMidifile: MidiExample.exe file.mid
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: MidiExample.exe file.mid");
                return 2;
            }
            bool failed = false;
            AxMidifile midi = new AxMidifile();
            midi.Error += delegate(object sender, _DMidifileEvents_ErrorEvent e)
            {
                Console.WriteLine("Error " + e.errorCode + ": " + e.errorMessage);
                failed = true;
            };
            midi.Filename = args[0];
            midi.Action = 1;
            // failed is read right after the Action assignment, so only an Error raised before
            // that assignment returns stops the listing.
            if (failed)
                return 1;
            Console.WriteLine("Format " + midi.Format + ", tracks " + midi.NumberOfTracks + ", " +
                (midi.TimeFormat == MidifileLib.TimeFormatConstants.TICKS_PER_QUARTER_NOTE
                    ? midi.TicksPerQuarterNote + " ticks per quarter note"
                    : "SMPTE " + midi.FrameRate + ", " + midi.TicksPerFrame + " ticks per frame") + ", tempo " + midi.Tempo);
            // Tracks and, below, messages are numbered from 1, so both loops run up to and
            // including the count.
            for (short track = 1; track <= midi.NumberOfTracks; track++)
            {
                midi.TrackNumber = track;
                Console.WriteLine("Track " + track + ": " + midi.MessageCount + " messages");
                for (int i = 1; i <= midi.MessageCount; i++)
                {
                    midi.MessageNumber = i;
                    string line = "  " + midi.Time + "\t" + midi.Message.ToString("X2") + " " + midi.Data1 + " " + midi.Data2;
                    // In standard MIDI files meta type 0x51 is Set Tempo, and types 0x01 to 0x0F
                    // carry text.
                    if (midi.Message == 0xFF && midi.Data1 == 0x51)
                        line += "\ttempo " + midi.Tempo;
                    else if (midi.Message == 0xFF && midi.Data1 >= 1 && midi.Data1 <= 15)
                        line += "\t\"" + midi.MsgText + "\"";
                    Console.WriteLine(line);
                }
            }
            midi.Action = 2;
            return 0;
        }
    }
}
