/*
 * Drives the editor's cut controls through the Ui helpers: a range is selected in pixels on a
 * 608-pixel strip that spans the whole duration, a button is clicked, and the panel's text boxes
 * and private fields are checked. A cut replaces the loaded file with one named TTTT plus the
 * type's extension, and shows the original's path with a star appended. A second cut then works on
 * that result. File and Notes are also used by DeleteTests, to pick the input file and to read
 * back the note numbers of a MIDI result.
 */
using System.IO;
using RingTonEditor.Library.MusicClass.MusicFile;
using RingTonEditor.Main;
using RingTonEditor.RingTone;
using Xunit;

namespace RingTonEditor.Tests
{
    public class CutTests
    {
        /// <summary>
        /// Any type other than "wav" or "mp3" falls through to the MIDI file, so "mid" and unknown
        /// strings alike give Media.Midi().
        /// </summary>
        public static string File(string type)
        {
            return type == "wav" ? Media.Wav() : type == "mp3" ? Media.Mp3() : Media.Midi();
        }

        /// <summary>
        /// The notes of the MIDI file's second track, read back through the MIDI stand-in.
        /// </summary>
        public static string Notes(string path)
        {
            MidifileLib.MidifileClass midi = new MidifileLib.MidifileClass { Filename = path };
            midi.Open();
            midi.TrackNumber = 2;
            string notes = string.Empty;
            // Messages are numbered from 1 up to MessageCount once a track is chosen. On the
            // five-note file this gives "60 61 62 63 64".
            for (int i = 1; i <= midi.MessageCount; i++)
            {
                midi.MessageNumber = i;
                // A note-on status (0x90) with zero velocity is a note off, so only velocities
                // above zero count as notes.
                if (midi.Message == 0x90 && midi.Data2 > 0)
                    notes += midi.Data1 + " ";
            }
            return notes.Trim();
        }

        [Theory]
        [InlineData("wav")]
        [InlineData("mp3")]
        [InlineData("mid")]
        public void Cut_keeps_the_selected_range_and_can_cut_again(string type)
        {
            MainForm form = Ui.Open(File(type));
            RingTonePanel panel = OpenTests.Opened(form);
            // 608 pixels for 5 seconds: 1 s to 3 s.
            Ui.Select(panel, 122, 365);
            // 122 pixels at 121.6 pixels a second is 1.003 s, shown to hundredths as 01.00; 365
            // pixels is 3.0016 s.
            Assert.Equal("0 : 01.00", Ui.Text(panel, "txtBoxStartCut"));
            Ui.Click(panel, "btnCutMusic");
            // The cut result replaces the loaded file, while the original's path stays on show
            // with a star appended.
            string cut = Ui.Text(panel, "txtBoxFile");
            Assert.Equal("TTTT." + type, Path.GetFileName(cut));
            Assert.Equal(File(type) + "*", Ui.Text(panel, "txtBoxOriginalFile"));
            Assert.InRange(Ui.Seconds(Ui.Text(panel, "txtBoxDuration")), 1.9, 2.1);
            // The note starting exactly at 3 s is kept, because the stop at 3.0016 s lies just
            // past it.
            if (type == "mid")
                Assert.Equal("61 62 63", Notes(cut));
            if (type == "mp3")
            {
                // Whole frames of about 0.026 s: from frame 38 (1 s) through frame 115 (3 s).
                MP3File frames = new MP3File();
                // Position(n) gives the byte offset of frame n in the original, so the difference
                // is the size of frames 38 to 115 inclusive, which the cut file must match
                // exactly.
                frames.readMP3HeaderBytes(File(type));
                Assert.Equal(frames.Position(116) - frames.Position(38), new FileInfo(cut).Length);
            }

            Ui.Click(panel, "btnStopMusic");
            // To 1.31 s: an odd sample index in the stereo WAV.
            Ui.Select(panel, 0, 399);
            // This cut works on the two-second result, where 608 pixels are 304 a second, so the
            // range 0 to 399 pixels ends at 1.3125 s.
            Ui.Click(panel, "btnCutMusic");
            if (type == "wav")
            {
                // The header gives the new file's sizes, in whole stereo frames.
                byte[] wav = System.IO.File.ReadAllBytes(Ui.Text(panel, "txtBoxFile"));
                // Offset 4 holds the RIFF size (file length minus 8) and offset 40 the data size,
                // which with a 44-byte header is the rest of the file; a length divisible by 4
                // means the data ends on a whole 16-bit stereo frame of 4 bytes.
                Assert.Equal(wav.Length - 8, System.BitConverter.ToInt32(wav, 4));
                Assert.Equal(wav.Length - 44, System.BitConverter.ToInt32(wav, 40));
                Assert.Equal(0, wav.Length % 4);
            }
            // A MIDI cut ends at its last message: the note off at 1 s.
            Assert.InRange(Ui.Seconds(Ui.Text(panel, "txtBoxDuration")), type == "mid" ? 1.0 : 1.25, 1.4);
            // The original path stays the first file, not the first cut, and the panel flags the
            // ringtone as needing a save.
            Assert.Equal(File(type) + "*", Ui.Text(panel, "txtBoxOriginalFile"));
            Assert.True((bool)Ui.Field(panel, "boolSaveRingTone"));
            Ui.Close(form);
        }

        [Fact]
        public void A_short_range_is_refused_and_clear_range_resets_it()
        {
            MainForm form = Ui.Open(Media.Wav());
            RingTonePanel panel = OpenTests.Opened(form);
            Ui.Select(panel, 122, 200);
            // Ui.Answer is set up before the click so it catches the dialog titled
            // Global.Text_Warning, records its text in seen and closes it. The range 122 to 200
            // pixels is only about 1.00 s to 1.64 s.
            var seen = Ui.Answer(Global.Text_Warning, f => f.Close());
            Ui.Click(panel, "btnCutMusic");
            Assert.True(Ui.WaitFor(() => seen.Count == 1));
            Assert.Equal(Global.Text_MP3MinCut, seen[0]);
            // A refused cut leaves the loaded file as it was.
            Assert.Equal(Media.Wav(), Ui.Text(panel, "txtBoxFile"));

            // Clearing the range puts the start back at zero and the stop at the full duration,
            // and sets intEndX to 0.
            Ui.Click(panel, "btnInitialStartPos");
            Assert.Equal("0 : 00.00", Ui.Text(panel, "txtBoxStartCut"));
            Assert.Equal(Ui.Text(panel, "txtBoxDuration"), Ui.Text(panel, "txtBoxStopCut"));
            Assert.Equal(0, (int)Ui.Field(panel, "intEndX"));
            Ui.Close(form);
        }

        [Fact]
        public void Cut_point_buttons_move_the_range_and_keep_it_in_order()
        {
            MainForm form = Ui.Open(Media.Wav());
            RingTonePanel panel = OpenTests.Opened(form);
            // Shifting at the ends is clamped: the start cannot go below 0 and the stop cannot go
            // past 608, the full width.
            Ui.Click(panel, "btnStartCutShiftDown");
            Assert.Equal(0.0, (double)Ui.Field(panel, "doubleInitPos"));
            Ui.Click(panel, "btnStopCutShiftUp");
            Assert.Equal(608.0, (double)Ui.Field(panel, "doubleStopPos"));

            Ui.Click(panel, "btnStartCutShiftUp");
            Ui.Click(panel, "btnStopCutShiftDown");
            // One step moves a marker one pixel; 607 pixels at 121.6 a second is 4.9918 s, shown
            // as 04.99.
            Assert.Equal(1, (int)Ui.Field(panel, "intStartX"));
            Assert.Equal(607, (int)Ui.Field(panel, "intEndX"));
            Assert.Equal("0 : 04.99", Ui.Text(panel, "txtBoxStopCut"));

            // The stop at the play position, and a start past it is refused.
            Ui.Run(() => panel.GetType().GetField("doubleCurrentPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, 243.2));
            // doubleCurrentPos is private, so it is set by reflection on the UI thread; 243.2
            // pixels is exactly 2 s at 121.6 pixels a second.
            Ui.Click(panel, "btnStopCut");
            Assert.Equal("0 : 02.00", Ui.Text(panel, "txtBoxStopCut"));
            Ui.Run(() => panel.GetType().GetField("doubleCurrentPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, 300.0));
            // 300 pixels, about 2.47 s, lies past the 2 s stop, so the start stays at 1 pixel.
            Ui.Click(panel, "btnStartCut");
            Assert.Equal(1, (int)Ui.Field(panel, "intStartX"));
            Ui.Close(form);
        }
    }
}
