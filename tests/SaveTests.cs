/*
 * Drives the ringtone panel through the Ui helpers to cut a two-second piece from an MP3, then
 * checks two ways of saving it: a direct save through the file dialog, and the save prompt shown
 * when another file is opened over the unsaved cut. CutMp3 leaves the panel marked unsaved, and
 * both tests rely on that.
 */
using System.IO;
using RingTonEditor.Main;
using RingTonEditor.RingTone;
using Xunit;

namespace RingTonEditor.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Opens the MP3 and keeps 1 s to 3 s of it, unsaved.
        /// </summary>
        private static RingTonePanel CutMp3(out MainForm form)
        {
            form = Ui.Open(Media.Mp3());
            RingTonePanel panel = OpenTests.Opened(form);
            // Dragging from pixel 122 to pixel 365 over the wave selects the span that the cut
            // keeps.
            Ui.Select(panel, 122, 365);
            Ui.Click(panel, "btnCutMusic");
            Ui.Click(panel, "btnStopMusic");
            Assert.True(panel.IsSaveRingTone);
            return panel;
        }

        [Fact]
        public void Save_writes_the_cut_mp3_at_64_kbps_and_clears_the_mark()
        {
            MainForm form;
            RingTonePanel panel = CutMp3(out form);
            string target = Path.Combine(Ui.Dir, "ringtone.mp3");
            // The old file is deleted so that the size check reads only what this save wrote.
            File.Delete(target);
            // Answer is registered before the click because Click blocks until the save handler,
            // and with it the modal dialog, returns.
            Ui.Answer("DialogForm", f => Ui.ChooseFile(f, target));
            Ui.Click(panel, "btnSaveMusic");

            byte[] bytes = File.ReadAllBytes(target);
            // Two seconds at 64000 bit/s come to 8000 bytes per second, about 16000 bytes in all;
            // the range of 15200 to 18400 allows some slack.
            Assert.InRange(bytes.Length, 64000 / 8 * 1.9, 64000 / 8 * 2.3);
            Assert.Equal(Ui.Dir, Global.ini.IniReadValue("LastOpenDir", "DIYRingToneSaveLastOpenDir"));
            Assert.Equal(Media.Mp3(), Ui.Text(panel, "txtBoxOriginalFile"));
            Assert.False(panel.IsSaveRingTone);
            Ui.Close(form);
        }

        [Fact]
        public void Opening_after_an_unsaved_edit_asks_and_does_what_is_answered()
        {
            MainForm form;
            RingTonePanel panel = CutMp3(out form);
            string target = Path.Combine(Ui.Dir, "asked.mp3");
            File.Delete(target);

            Ui.Answer("SaveWarningForm", f => ((System.Windows.Forms.Button)f.Controls["btnCancel"]).PerformClick());
            Ui.Run(() => panel.openFile(Media.Wav()));
            // Cancel leaves the cut in place, so the file box still names TTTT.mp3.
            Assert.Equal("TTTT.mp3", Path.GetFileName(Ui.Text(panel, "txtBoxFile")));

            // Save, then the new file opens.
            Ui.Answer("SaveWarningForm", f => ((System.Windows.Forms.Button)f.Controls["btnSave"]).PerformClick());
            Ui.Answer("DialogForm", f => Ui.ChooseFile(f, target));
            Ui.Run(() => panel.openFile(Media.Wav()));
            Assert.True(File.Exists(target));
            Assert.Equal(Media.Wav(), Ui.Text(panel, "txtBoxFile"));

            // Don't save: the edit is dropped and the new file opens.
            Ui.Select(panel, 122, 365);
            Ui.Click(panel, "btnCutMusic");
            Ui.Answer("SaveWarningForm", f => ((System.Windows.Forms.Button)f.Controls["btnNotSave"]).PerformClick());
            Ui.Run(() => panel.openFile(Media.Midi()));
            Assert.Equal(Media.Midi(), Ui.Text(panel, "txtBoxFile"));
            Ui.Close(form);
        }
    }
}
