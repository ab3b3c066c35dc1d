/*
 * Drives playback of the test WAV through the panel's buttons and checks the time in txtBoxTime,
 * which Time parses to seconds. Real playback runs while the test sleeps or polls with Ui.WaitFor,
 * so the time checks allow for start-up delay. The volume test opens the form twice with no file,
 * to check that the scroll bar value survives a restart.
 */
using System.Threading;
using System.Windows.Forms;
using RingTonEditor.Main;
using RingTonEditor.RingTone;
using Xunit;

namespace RingTonEditor.Tests
{
    public class PlayTests
    {
        private static double Time(RingTonePanel panel)
        {
            return Ui.Seconds(Ui.Text(panel, "txtBoxTime"));
        }

        [Fact]
        public void Play_pause_resume_and_stop_move_the_time()
        {
            MainForm form = Ui.Open(Media.Wav());
            RingTonePanel panel = OpenTests.Opened(form);
            Ui.Click(panel, "btnPlayMusic");
            Thread.Sleep(1200);
            Ui.Click(panel, "btnPauseMusic");
            double paused = Time(panel);
            // After 1.2 s of sleep the shown time may lag or lead a little, hence the 0.6 to 1.6 s
            // range; once paused it must not move.
            Assert.InRange(paused, 0.6, 1.6);
            Assert.True(Ui.Get(() => (double)Ui.Field(panel, "doubleCurrentPos")) > 0);
            Thread.Sleep(700);
            Assert.Equal(paused, Time(panel));

            Ui.Click(panel, "btnPlayMusic");
            // Resuming continues from the paused time rather than from zero.
            Assert.True(Ui.WaitFor(() => Time(panel) > paused + 0.3, 3));
            Ui.Click(panel, "btnStopMusic");
            Assert.Equal("0 : 00.00", Ui.Text(panel, "txtBoxTime"));
            // Stop resets both the shown time and the private position to zero.
            Assert.Equal(0.0, (double)Ui.Field(panel, "doubleCurrentPos"));

            // Played to the end of the file, it stops there.
            Ui.Click(panel, "btnPlayMusic");
            object player = Ui.Field(panel, "objMusicPlayer");
            // The player's setPosition is called by reflection to jump to 4.6 s. The play button
            // becoming enabled again marks the end of playback, and the time then shows the full 5
            // s.
            player.GetType().GetMethod("setPosition").Invoke(player, new object[] { 4.6 });
            Assert.True(Ui.WaitFor(() => Ui.Get(() => panel.Controls["btnPlayMusic"].Enabled), 3));
            Assert.Equal("0 : 05.00", Ui.Text(panel, "txtBoxTime"));
            Ui.Close(form);
        }

        [Fact]
        public void Playing_stops_at_the_stop_marker_and_replay_loops_to_the_start_marker()
        {
            MainForm form = Ui.Open(Media.Wav());
            RingTonePanel panel = OpenTests.Opened(form);
            // 608 pixels for 5 seconds: 1.5 s to 2.5 s.
            Ui.Select(panel, 183, 304);
            // 183 pixels is 1.505 s and 304 pixels is 2.5 s at 121.6 pixels a second; playback
            // ends at the stop marker, so the shown time equals the stop text.
            Ui.Click(panel, "btnPlayMusic");
            Assert.True(Ui.WaitFor(() => Ui.Get(() => panel.Controls["btnPlayMusic"].Enabled), 4));
            Assert.Equal(Ui.Text(panel, "txtBoxStopCut"), Ui.Text(panel, "txtBoxTime"));

            Ui.Click(panel, "btnReplayMusic");
            Ui.Click(panel, "btnPlayMusic");
            // 1.5 s is longer than the one-second range, so with replay on, playback must have
            // wrapped back to the start marker.
            Thread.Sleep(1500);
            // Past the range's length it still plays, back inside the range.
            Assert.False(Ui.Get(() => panel.Controls["btnPlayMusic"].Enabled));
            Assert.InRange(Time(panel), 1.5, 2.5);
            Ui.Click(panel, "btnStopMusic");
            Ui.Close(form);
        }

        [Fact]
        public void The_volume_is_there_after_a_restart()
        {
            MainForm form = Ui.Open(null);
            RingTonePanel panel = Ui.Panel(form);
            // The value is set on the UI thread; closing the form must store it so the next Open
            // reads it back.
            Ui.Run(() => ((ScrollBar)panel.Controls["objVolumeScrollBar"]).Value = 7);
            Ui.Close(form);

            form = Ui.Open(null);
            panel = Ui.Panel(form);
            Assert.Equal(7, Ui.Get(() => ((ScrollBar)panel.Controls["objVolumeScrollBar"]).Value));
            object player = Ui.Field(panel, "objMusicPlayer");
            // The player's volume for scroll value 7 is 35.
            Assert.Equal(35, (int)player.GetType().GetProperty("Volume").GetValue(player));
            Ui.Close(form);
        }
    }
}
