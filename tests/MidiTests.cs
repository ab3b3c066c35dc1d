/*
 * Exercises the MIDI support in three ways. The example console program lists a MIDI file, and the
 * AxMidifile control goes through an edit, save and reopen cycle while its Error event is watched.
 * The editor's own parse of tracks and message times is checked after opening a file. Inputs come
 * from Media.Midi, a two-track file with a tempo track and five notes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AxMidifileLib;
using RingTonEditor.Library.MusicClass.MusicFile;
using RingTonEditor.Main;
using RingTonEditor.RingTone;
using Xunit;

namespace RingTonEditor.Tests
{
    public class MidiTests
    {
        /// <summary>
        /// Console.Out is swapped for a StringWriter so the program's printed listing can be
        /// returned along with its exit code; the finally block puts the console back even if Main
        /// throws.
        /// </summary>
        private static string Run(string file, out int code)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                code = MidiExample.Program.Main(new[] { file });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void The_example_lists_a_midi_file_and_reports_a_text_file()
        {
            int code;
            string listing = Run(Media.Midi(), out code);
            Assert.Equal(0, code);
            // Tempo 500000 is the three bytes 07 A1 20 of the tempo event. Track 2 holds the name
            // event, ten note messages and the end of track, twelve in all.
            Assert.Contains("Format 1, tracks 2, 480 ticks per quarter note, tempo 500000", listing);
            Assert.Contains("Track 2: 12 messages", listing);
            Assert.Contains("\"Pino\"", listing);
            // The note off by running status comes out whole.
            Assert.Contains("960\t90 60 0", listing);

            // Media.Make writes a plain text file through the shell, which the program must reject
            // with exit code 1.
            string text = Media.Make("example.txt", "echo not midi > OUT");
            Assert.Contains("Error 2: Not a MIDI file", Run(text, out code));
            Assert.Equal(1, code);
        }

        [Fact]
        public void Edits_are_saved_and_read_back_and_errors_reach_the_event()
        {
            // The control is created on the UI thread through Ui.Get, and it is disposed there at
            // the end.
            AxMidifile midi = Ui.Get(() => new AxMidifile());
            List<short> errors = new List<short>();
            // Every raised Error is recorded, so the final check shows which errors came and that
            // none came earlier.
            midi.Error += (sender, e) => errors.Add(e.errorCode);
            midi.Filename = Media.Midi();
            midi.Action = 1;
            midi.TrackNumber = 2;
            // The text event moves to time 0 and keeps its text; the first note goes up an octave.
            midi.MessageNumber = 1;
            midi.Action = 7;
            midi.MessageNumber = 2;
            midi.Data1 = 72;
            midi.ModifyMessage();
            // Message 3 is the off of the first note, so deleting it leaves the note on of 61 as
            // the new message 3.
            midi.MessageNumber = 3;
            midi.DeleteMessage();
            midi.Action = 2;
            string saved = Path.Combine(Ui.Dir, "edited.mid");
            midi.Filename = saved;
            midi.Action = 11;

            midi.Filename = saved;
            midi.Open();
            midi.TrackNumber = 2;
            // One message deleted from twelve leaves eleven, and the last is still the
            // end-of-track meta event FF 2F.
            Assert.Equal(11, midi.MessageCount);
            midi.MessageNumber = 1;
            Assert.Equal("Pino", midi.MsgText);
            midi.MessageNumber = 2;
            Assert.Equal(72, midi.Data1);
            midi.MessageNumber = 3;
            Assert.Equal(61, midi.Data1);
            midi.MessageNumber = 11;
            Assert.Equal(0xFF, midi.Message);
            Assert.Equal(0x2F, midi.Data1);

            // SMPTE timing: the frame rate as the editor compares it.
            midi.New();
            // These values are written by Save and must come back unchanged from Open.
            midi.TimeFormat = MidifileLib.TimeFormatConstants.SMPTE;
            midi.FrameRate = -231;
            midi.TicksPerFrame = 40;
            midi.Save();
            midi.Open();
            Assert.Equal(MidifileLib.TimeFormatConstants.SMPTE, midi.TimeFormat);
            Assert.Equal(-231, midi.FrameRate);
            Assert.Equal(40, midi.TicksPerFrame);

            // The next three steps must between them raise exactly the codes 3, 5 and 1, in that
            // order.
            midi.TrackNumber = 5;
            midi.ReadOnly = true;
            midi.Save();
            midi.Filename = Path.Combine(Ui.Dir, "missing.mid");
            midi.Open();
            Assert.Equal(new short[] { 3, 5, 1 }, errors.ToArray());
            Ui.Run(() => midi.Dispose());
        }

        [Theory]
        [InlineData("five.mid", 0x01E0)]
        [InlineData("smpte.mid", 0xE828)]
        public void The_editor_reads_the_midi_messages_with_their_times(string name, int division)
        {
            MainForm form = Ui.Open(Media.Midi(name, division));
            RingTonePanel panel = OpenTests.Opened(form);
            // midiTrack is read by reflection; with two tracks in the file the array has three
            // entries, and the notes are at index 2.
            MidiTrack[] tracks = (MidiTrack[])Ui.Field(panel, "midiTrack");
            Assert.Equal(3, tracks.Length);
            Assert.Equal(12, tracks[2].longNoteNo);
            // Index 4 is the note on of 61, one second in. With 480 ticks a quarter and 500000 us
            // a quarter, or with SMPTE 0xE828 (24 frames of 40 ticks), a second is 960 ticks, so
            // both divisions must give 1.0 to six decimals.
            MidiNote note = tracks[2].mMidiNote[4];
            Assert.Equal(0x90, note.byteMessage);
            Assert.Equal(61, note.byteData1);
            Assert.Equal(960, tracks[2].mMidiNote[3].deltaTime);
            Assert.Equal(1.0, note.actualTime, 6);
            Ui.Close(form);
        }
    }
}
