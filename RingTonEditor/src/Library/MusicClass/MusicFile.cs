/*
 * Reads the layout of two audio formats into memory. WaveFile parses a RIFF WAV into its header,
 * format, 16-bit samples and trailing bytes. MP3File walks MPEG audio frame headers to record each
 * frame's byte offset and whether the bitrate varies. The panel's delete code copies the samples
 * or frames outside a range from these tables, so Read or readMP3HeaderBytes must run before they
 * are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RingTonEditor.Library.MusicClass.MusicFile
{
    public enum FileType
    {
        UNKNOWN,
        NONE,
        MP3,
        WAV,
        MIDI
    }

    public struct MidiFileHeader
    {
        public char[] HeaderType;
        public byte[] DataLength;
    }

    public struct MidiNote
    {
        public int deltaTime;
        public byte byteMessage;
        public byte byteData1;
        public byte byteData2;
        public double actualTime;
    }

    public struct MidiTrack
    {
        public MidiNote[] mMidiNote;
        public long longNoteNo;
    }

    /// <summary>
    /// A RIFF WAV file of 16-bit samples, read whole into memory.
    /// </summary>
    public class WaveFile : IDisposable
    {
        public class RiffChunk
        {
            public byte[] RiffID;
            public int RiffSize;
            public byte[] RiffFormat;
        }

        public class FormatChunk
        {
            public byte[] FmtID;
            public int FmtSize;
            public short FmtTag;
            public short Channels;
            public int SamplesPerSec;
            public int AverageBytesPerSec;
            public short BlockAlign;
            public short BitsPerSample;
        }

        /// <summary>
        /// Samples holds every channel interleaved, so NumSamples counts 16-bit values, not frames;
        /// deleteWaveFile rounds its positions down to whole frames for that reason.
        /// </summary>
        public class DataChunk
        {
            public byte[] DataID;
            public int NumSamples;
            public short[] Samples = new short[0];

            public short this[int index]
            {
                get { return Samples[index]; }
            }
        }

        public class RemainChunk
        {
            public byte[] Bytes = new byte[0];

            public int Size
            {
                get { return Bytes.Length; }
            }

            public byte this[int index]
            {
                get { return Bytes[index]; }
            }
        }

        private readonly string strFileName;

        public RiffChunk Riff = new RiffChunk();
        public FormatChunk Format = new FormatChunk();
        public DataChunk Data = new DataChunk();
        public RemainChunk RemainData = new RemainChunk();

        public WaveFile(string strFileName)
        {
            this.strFileName = strFileName;
        }

        /// <summary>
        /// Reads the RIFF header, the fmt chunk, the samples of the data chunk and the bytes after
        /// it; other chunks before the data are skipped.
        /// </summary>
        public void Read()
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(strFileName)))
            {
                Riff.RiffID = reader.ReadBytes(4);
                Riff.RiffSize = reader.ReadInt32();
                Riff.RiffFormat = reader.ReadBytes(4);
                if (Encoding.ASCII.GetString(Riff.RiffID) != "RIFF" || Encoding.ASCII.GetString(Riff.RiffFormat) != "WAVE")
                    throw new InvalidDataException(strFileName + " is not a WAV file");
                // The loop ends only at the data chunk; for a file without one, ReadInt32 runs
                // past the end and throws EndOfStreamException.
                while (true)
                {
                    byte[] id = reader.ReadBytes(4);
                    int size = reader.ReadInt32();
                    string name = Encoding.ASCII.GetString(id);
                    if (name == "fmt ")
                    {
                        Format.FmtID = id;
                        Format.FmtSize = size;
                        Format.FmtTag = reader.ReadInt16();
                        Format.Channels = reader.ReadInt16();
                        Format.SamplesPerSec = reader.ReadInt32();
                        Format.AverageBytesPerSec = reader.ReadInt32();
                        Format.BlockAlign = reader.ReadInt16();
                        Format.BitsPerSample = reader.ReadInt16();
                        // Skips any format bytes beyond the 16 read above, so an 18- or 40-byte
                        // fmt chunk leaves the reader at the next chunk.
                        reader.ReadBytes(size - 16);
                    }
                    else if (name == "data")
                    {
                        Data.DataID = id;
                        long available = reader.BaseStream.Length - reader.BaseStream.Position;
                        // size is taken as an unsigned 32-bit value, capped at the bytes left and
                        // halved into whole samples: size 1001 with 1001 bytes left gives 500
                        // samples, and the odd byte is dropped.
                        Data.NumSamples = (int)(Math.Min(size & 0xFFFFFFFFL, available) / 2);
                        byte[] bytes = reader.ReadBytes(Data.NumSamples * 2);
                        Data.Samples = new short[Data.NumSamples];
                        System.Buffer.BlockCopy(bytes, 0, Data.Samples, 0, bytes.Length);
                        // RIFF pads odd-sized chunks to an even length; skipping the pad byte
                        // makes RemainData start at the next chunk.
                        if ((size & 1) != 0 && reader.BaseStream.Position < reader.BaseStream.Length)
                            reader.ReadByte();
                        RemainData.Bytes = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
                        return;
                    }
                    else
                        reader.ReadBytes(size + (size & 1));
                }
            }
        }

        /// <summary>
        /// Frees the sample and trailing arrays by swapping in empty ones; the header fields stay
        /// set, and Read can fill the object again.
        /// </summary>
        public void Dispose()
        {
            Data.Samples = new short[0];
            Data.NumSamples = 0;
            RemainData.Bytes = new byte[0];
        }
    }

    /// <summary>
    /// The frames of an MPEG audio file: where each starts, and whether the bitrate varies.
    /// </summary>
    public class MP3File
    {
        /// <summary>
        /// Kilobits per second by the header's 4-bit bitrate index, one row for each table chosen
        /// in frameLength: MPEG-1 Layer I, II and III, then MPEG-2/2.5 Layer I, then MPEG-2/2.5
        /// Layers II and III.
        /// </summary>
        private static readonly int[,] bitrates = {
            { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },
            { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },
            { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
            { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },
            { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 } };
        private static readonly int[] sampleRates = { 44100, 48000, 32000 };

        private List<long> positions = new List<long>();
        private bool boolVBR;

        /// <summary>
        /// The number of frames read by readMP3HeaderBytes.
        /// </summary>
        public int Length
        {
            get { return positions.Count; }
        }

        /// <summary>
        /// Where frame index starts; an index past the last frame gives the last frame's start.
        /// </summary>
        public long Position(int index)
        {
            // No frames gives offset 0; other indexes are clamped, so with 3 frames index 10 gives
            // positions[2] and -1 gives positions[0].
            if (positions.Count == 0)
                return 0;
            return positions[Math.Max(0, Math.Min(index, positions.Count - 1))];
        }

        public bool isVBR()
        {
            return boolVBR;
        }

        public FileStream getMP3FileStream(string strFileName)
        {
            return new FileStream(strFileName, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// True when a valid MPEG audio frame header follows any ID3v2 tag.
        /// </summary>
        public bool verifyMP3HeaderBytes(string strFileName)
        {
            byte[] bytes = File.ReadAllBytes(strFileName);
            return frameLength(bytes, skipID3(bytes)) > 0;
        }

        /// <summary>
        /// Builds the table of frame start offsets.
        /// </summary>
        public void readMP3HeaderBytes(string strFileName)
        {
            byte[] bytes = File.ReadAllBytes(strFileName);
            positions = new List<long>();
            boolVBR = false;
            int firstBitrate = -1, length;
            // Walks from header to header by each frame's computed length and stops at the first
            // offset with no valid header, such as a trailing tag or the file's end.
            for (int p = skipID3(bytes); (length = frameLength(bytes, p)) > 0; p += length)
            {
                int bitrate = bytes[p + 2] >> 4;
                // Encoders put a Xing or VBRI marker inside the first frame of a VBR file, so that
                // frame is searched for them and is not used as the bitrate reference.
                if (positions.Count == 0)
                {
                    string frame = Encoding.ASCII.GetString(bytes, p, Math.Min(length, bytes.Length - p));
                    boolVBR = frame.Contains("Xing") || frame.Contains("VBRI");
                }
                else if (firstBitrate < 0)
                    firstBitrate = bitrate;
                else if (bitrate != firstBitrate)
                    boolVBR = true;
                positions.Add(p);
            }
        }

        private static int skipID3(byte[] b)
        {
            if (b.Length < 10 || b[0] != 'I' || b[1] != 'D' || b[2] != '3')
                return 0;
            // ID3v2 stores its size as four 7-bit bytes: 0, 0, 2, 1 give 2 << 7 | 1 = 257, so
            // audio starts at 267, or at 277 when flag 0x10 adds a 10-byte footer.
            int size = (b[6] & 0x7F) << 21 | (b[7] & 0x7F) << 14 | (b[8] & 0x7F) << 7 | (b[9] & 0x7F);
            return 10 + size + ((b[5] & 0x10) != 0 ? 10 : 0);
        }

        /// <summary>
        /// The length in bytes of the frame whose header starts at p, or 0 where there is none.
        /// </summary>
        private static int frameLength(byte[] b, int p)
        {
            // Frame sync is the 11 set bits formed by 0xFF and the top three bits of the next
            // byte.
            if (p + 4 > b.Length || b[p] != 0xFF || (b[p + 1] & 0xE0) != 0xE0)
                return 0;
            int version = (b[p + 1] >> 3) & 3, layer = (b[p + 1] >> 1) & 3;
            int bitrateIndex = b[p + 2] >> 4, rateIndex = (b[p + 2] >> 2) & 3, padding = (b[p + 2] >> 1) & 1;
            // Version 1, layer 0 and rate index 3 are reserved; bitrate index 0 has no fixed
            // length and 15 is past the table. Each of these ends the frame walk.
            if (version == 1 || layer == 0 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
                return 0;
            bool mpeg1 = version == 3;
            int table = mpeg1 ? 3 - layer : (layer == 3 ? 3 : 4);
            int bitrate = bitrates[table, bitrateIndex] * 1000;
            int sampleRate = sampleRates[rateIndex] >> (mpeg1 ? 0 : (version == 2 ? 1 : 2));
            if (layer == 3)
                return (12 * bitrate / sampleRate + padding) * 4;
            // MPEG-2/2.5 Layer III uses 72 and all other layers use 144: MPEG-1 Layer III at 128
            // kbit/s and 44100 Hz gives 144 * 128000 / 44100 = 417 bytes, or 418 with padding.
            return (layer == 1 && !mpeg1 ? 72 : 144) * bitrate / sampleRate + padding;
        }
    }
}
