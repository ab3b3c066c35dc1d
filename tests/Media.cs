using System.Diagnostics;
using System.IO;
using System.Text;

namespace RingTonEditor.Tests
{
    /// <summary>
    /// Music files made for the tests with sox and lame, and MIDI files written here.
    /// </summary>
    public static class Media
    {
        public static string Make(string name, string command)
        {
            string path = Path.Combine(Ui.Dir, name);
            if (!File.Exists(path))
            {
                Process process = Process.Start(new ProcessStartInfo("sh", "-c \"" + command.Replace("OUT", path) + "\"") { UseShellExecute = false });
                process.WaitForExit();
            }
            return path;
        }

        /// <summary>
        /// A 5-second stereo WAV, louder each second.
        /// </summary>
        public static string Wav()
        {
            return Make("five.wav", "sox -n -r 22050 -c 2 -b 16 OUT synth 5 sine 440 fade t 5 0 0");
        }

        public static string Mp3()
        {
            return Make("five.mp3", "lame --quiet -b 128 " + Wav() + " OUT");
        }

        public static string VbrMp3()
        {
            return Make("fivevbr.mp3", "sox -n -r 44100 -c 2 -b 16 " + Path.Combine(Ui.Dir, "noise.wav") + " synth 5 pinknoise vol 0.3 && lame --quiet -V 2 " + Path.Combine(Ui.Dir, "noise.wav") + " OUT");
        }

        /// <summary>
        /// A format 1 file: a tempo track (500000 us a quarter) and a track of five notes, one a
        /// second, at 480 ticks a quarter note (or a division of 960 ticks a second, such as
        /// 0xE828: 24 frames of 40 ticks): five seconds long.
        /// </summary>
        public static string Midi(string name = "five.mid", int division = 0x01E0)
        {
            string path = Path.Combine(Ui.Dir, name);
            MemoryStream tempo = new MemoryStream(new byte[] { 0, 0xFF, 0x51, 3, 0x07, 0xA1, 0x20, 0, 0xFF, 0x2F, 0 });
            MemoryStream notes = new MemoryStream();
            notes.Write(new byte[] { 0, 0xFF, 0x03, 4, (byte)'P', (byte)'i', (byte)'n', (byte)'o' }, 0, 8);
            for (int i = 0; i < 5; i++)
                // On at the second's start, off 960 ticks (one second) later, by running status.
                notes.Write(new byte[] { 0, 0x90, (byte)(60 + i), 100, 0x87, 0x40, (byte)(60 + i), 0 }, 0, 8);
            notes.Write(new byte[] { 0, 0xFF, 0x2F, 0 }, 0, 4);
            MemoryStream file = new MemoryStream();
            file.Write(Encoding.ASCII.GetBytes("MThd"), 0, 4);
            file.Write(new byte[] { 0, 0, 0, 6, 0, 1, 0, 2, (byte)(division >> 8), (byte)division }, 0, 10);
            foreach (MemoryStream track in new[] { tempo, notes })
            {
                file.Write(Encoding.ASCII.GetBytes("MTrk"), 0, 4);
                file.Write(new byte[] { 0, 0, 0, (byte)track.Length }, 0, 4);
                track.WriteTo(file);
            }
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }
    }
}
