/*
 * Checks the editor's delete button on each test file. The selected range is removed and the two
 * remaining pieces are joined into a TTTT file. Ranges that are too short, or that would leave too
 * little, are refused with a warning. The WAV case compares samples against the original to check
 * where the join lands.
 */
using System.IO;
using RingTonEditor.Library.MusicClass.MusicFile;
using RingTonEditor.Main;
using RingTonEditor.RingTone;
using Xunit;

namespace RingTonEditor.Tests
{
    public class DeleteTests
    {
        [Theory]
        [InlineData("wav")]
        [InlineData("mp3")]
        [InlineData("mid")]
        public void Delete_removes_the_range_and_keeps_the_rest_in_order(string type)
        {
            MainForm form = Ui.Open(CutTests.File(type));
            RingTonePanel panel = OpenTests.Opened(form);
            // 608 pixels for 5 seconds: 1 s to 2 s.
            Ui.Select(panel, 122, 243);
            // 243 pixels at 121.6 a second is 1.998 s, shown as 02.00, so about one second is
            // removed and about four remain.
            Assert.Equal("0 : 02.00", Ui.Text(panel, "txtBoxStopCut"));
            Ui.Click(panel, "btnDeleteMusic");
            string result = Ui.Text(panel, "txtBoxFile");
            Assert.Equal("TTTT." + type, Path.GetFileName(result));
            Assert.Equal(CutTests.File(type) + "*", Ui.Text(panel, "txtBoxOriginalFile"));
            Assert.InRange(Ui.Seconds(Ui.Text(panel, "txtBoxDuration")), 3.9, 4.1);
            // Only the note starting at 1 s, 61, falls in the removed range.
            if (type == "mid")
                Assert.Equal("60 62 63 64", CutTests.Notes(result));
            if (type == "wav")
            {
                // The wave fades in over five seconds: what follows the first second is as loud
                // as the third second of the original.
                WaveFile wave = new WaveFile(result);
                wave.Read();
                WaveFile original = new WaveFile(CutTests.File(type));
                original.Read();
                // The data counts 16-bit values across both channels, so one second of 22050 Hz
                // stereo is 22050 * 2 values. Index 44100 is 1 s into the result and 44100 * 2 is
                // 2 s into the original; exact equality shows the join falls on the right sample.
                Assert.Equal(original.Data.NumSamples - 22050 * 2, wave.Data.NumSamples);
                for (int i = 0; i < 200; i++)
                    Assert.Equal(original.Data[44100 * 2 + i], wave.Data[44100 + i]);
            }
            Ui.Close(form);
        }

        [Fact]
        public void Short_ranges_and_ranges_that_leave_too_little_are_refused()
        {
            MainForm form = Ui.Open(Media.Wav());
            RingTonePanel panel = OpenTests.Opened(form);
            // Two answers are queued, one for each refused click, and the texts are recorded in
            // the order the dialogs appear.
            var seen = Ui.Answer(Global.Text_Warning, f => f.Close(), f => f.Close());
            Ui.Select(panel, 122, 200);
            Ui.Click(panel, "btnDeleteMusic");
            // 0 to 550 pixels is about 4.52 s, which would leave under half a second of the five.
            Ui.Select(panel, 0, 550);
            Ui.Click(panel, "btnDeleteMusic");
            Assert.True(Ui.WaitFor(() => seen.Count == 2));
            Assert.Equal(new[] { Global.Text_MP3MinDel, Global.Text_MP3MinDelLeft }, seen);
            Assert.Equal(Media.Wav(), Ui.Text(panel, "txtBoxFile"));
            Ui.Close(form);
        }
    }
}
