/*
 * Checks file-format rules directly against the library classes, without the form. It covers MP3
 * frame scanning past an ID3v2 tag and WAV parsing with extra chunks before and after the data. It
 * also covers reading and writing settings in an INI file.
 */
using System.IO;
using System.Linq;
using System.Text;
using RingTonEditor.Library.MusicClass.MusicFile;
using Xunit;

namespace RingTonEditor.Tests
{
    public class RulesTests
    {
        [Fact]
        public void Mp3_frames_are_found_after_an_id3_tag_and_positions_past_the_end_give_the_last_frame()
        {
            // An ID3v2 header is 10 bytes and its last four give a sync-safe size, here 20, so the
            // tag adds 30 bytes before the first frame.
            byte[] tag = new byte[] { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, 0, 0, 0, 20 }.Concat(new byte[20]).ToArray();
            string tagged = Path.Combine(Ui.Dir, "tagged.mp3");
            File.WriteAllBytes(tagged, tag.Concat(File.ReadAllBytes(Media.Mp3())).ToArray());

            MP3File plain = new MP3File();
            plain.readMP3HeaderBytes(Media.Mp3());
            MP3File file = new MP3File();
            Assert.True(file.verifyMP3HeaderBytes(tagged));
            file.readMP3HeaderBytes(tagged);
            Assert.Equal(plain.Length, file.Length);
            // The same frames are found, each shifted by the tag's 30 bytes.
            Assert.Equal(plain.Position(3) + 30, file.Position(3));
            // A frame number past the end gives the offset of the last frame rather than failing.
            Assert.Equal(file.Position(file.Length - 1), file.Position(file.Length + 5));
            Assert.False(file.isVBR());
            Assert.False(file.verifyMP3HeaderBytes(Media.Wav()));
        }

        [Fact]
        public void A_wav_is_read_past_other_chunks_and_keeps_what_follows_its_data()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts "WAVE" (4), the fmt chunk with its header (8 + 18), the LIST
            // chunk (8 + 2), the data chunk (8 + 8) and the 4 trailing bytes.
            writer.Write(4 + 26 + 10 + 16 + 4);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(18);
            // An 18-byte fmt chunk: PCM, mono, 8000 Hz, 16000 bytes a second, 2-byte blocks, 16
            // bits, and a zero extra-size field.
            writer.Write(new short[] { 1, 1 }.SelectMany(v => System.BitConverter.GetBytes(v)).ToArray());
            writer.Write(8000);
            writer.Write(16000);
            writer.Write(new short[] { 2, 16, 0 }.SelectMany(v => System.BitConverter.GetBytes(v)).ToArray());
            // The LIST chunk sits between fmt and data, so the reader must skip it.
            writer.Write(Encoding.ASCII.GetBytes("LIST"));
            writer.Write(2);
            writer.Write(new byte[] { 9, 9 });
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(8);
            writer.Write(new short[] { 1, -2, 3, -4 }.SelectMany(v => System.BitConverter.GetBytes(v)).ToArray());
            // These bytes follow the data chunk and must be kept as RemainData.
            writer.Write(new byte[] { 7, 7, 7, 7 });
            string path = Path.Combine(Ui.Dir, "chunks.wav");
            File.WriteAllBytes(path, stream.ToArray());

            WaveFile wave = new WaveFile(path);
            wave.Read();
            Assert.Equal(18, wave.Format.FmtSize);
            Assert.Equal(16000, wave.Format.AverageBytesPerSec);
            // 8 data bytes at 16 bits are 4 samples.
            Assert.Equal(4, wave.Data.NumSamples);
            Assert.Equal(-4, wave.Data[3]);
            Assert.Equal(4, wave.RemainData.Size);
        }

        [Fact]
        public void Settings_give_empty_for_what_is_absent_and_keep_the_last_value_by_section()
        {
            IniFile ini = new IniFile(Path.Combine(Ui.Dir, "rules.ini"));
            // An absent section or key reads as empty. Writing a key again in the same section
            // replaces its value, and other sections keep their own. A shorter key name does not
            // match by prefix.
            Assert.Equal(string.Empty, ini.IniReadValue("A", "key"));
            ini.IniWriteValue("A", "key", "1");
            ini.IniWriteValue("B", "key", "2");
            ini.IniWriteValue("A", "key", "3");
            Assert.Equal("3", ini.IniReadValue("A", "key"));
            Assert.Equal("2", ini.IniReadValue("B", "key"));
            Assert.Equal(string.Empty, ini.IniReadValue("A", "ke"));
        }
    }
}
