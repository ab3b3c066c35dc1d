// Stand-in for Arbingersys.Audio.Aumplib, the audio converter the editor was built with, which
// can't be had here: the same calls, their conversions handed on to Debian's libsndfile1.
namespace Arbingersys.Audio.Aumplib
{
    using System;
    using System.IO;
    using Arbingersys.Audio.Aumplib.MadlldlibWrapper;

    public class Aumpel
    {
        /// <summary>
        /// libsndfile's own codes: a container in the high word, a sample encoding in the low one.
        /// </summary>
        public enum soundFormat
        {
            PCM_16 = 0x0002,
            MS_ADPCM = 0x0013,
            WAV = 0x010000,
            MP3 = 0x230000,
        }

        private const int MPEG_LAYER_III = 0x0082;

        public delegate void Reporter(int totalBytes, int processedBytes, Aumpel aumpelObj);

        /// <summary>
        /// The constant bitrate of MP3 output in kbps; 0 leaves libsndfile's own choice.
        /// </summary>
        public int Bitrate;

        /// <summary>
        /// Converts inputFile into outputFile, written in outputFileFormat; the input's format is
        /// read from the file itself.
        /// </summary>
        public void Convert(string inputFile, int inputFileFormat, string outputFile, int outputFileFormat, Reporter reporter)
        {
            int total = (int)new FileInfo(inputFile).Length;
            Convert(inputFile, outputFile, outputFileFormat, delegate(long frames, long done)
            {
                if (reporter != null)
                    reporter(total, (int)(frames > 0 ? total * done / frames : total), this);
                return true;
            });
        }

        /// <summary>
        /// Decodes an MP3 into outputFile; the callback returning false stops the decoding.
        /// </summary>
        public void Convert(string inputFile, string outputFile, soundFormat outputFileFormat, Callback callback)
        {
            int total = (int)new FileInfo(inputFile).Length;
            mad_header header = new mad_header();
            Convert(inputFile, outputFile, (int)outputFileFormat, delegate(long frames, long done)
            {
                return callback == null || callback((uint)done, (uint)(frames > 0 ? total * done / frames : total), ref header);
            });
        }

        private void Convert(string inputFile, string outputFile, int outputFileFormat, Func<long, long, bool> progress)
        {
            SndFile.SF_INFO inInfo = new SndFile.SF_INFO();
            IntPtr input = SndFile.Open(inputFile, SndFile.SFM_READ, ref inInfo);
            IntPtr output = IntPtr.Zero;
            try
            {
                if ((outputFileFormat & 0xFFFF) == 0)
                    outputFileFormat |= outputFileFormat == (int)soundFormat.MP3 ? MPEG_LAYER_III : (int)soundFormat.PCM_16;
                SndFile.SF_INFO outInfo = new SndFile.SF_INFO { samplerate = inInfo.samplerate, channels = inInfo.channels, format = outputFileFormat };
                output = SndFile.Open(outputFile, SndFile.SFM_WRITE, ref outInfo);
                if (Bitrate > 0 && outputFileFormat == ((int)soundFormat.MP3 | MPEG_LAYER_III))
                {
                    int mode = 0;
                    SndFile.sf_command(output, SndFile.SFC_SET_BITRATE_MODE, ref mode, sizeof(int));
                    // libsndfile maps a level from 0 to 1 onto the highest bitrate down to the
                    // lowest of the MPEG version that the sample rate takes.
                    int highest = inInfo.samplerate >= 32000 ? 320 : inInfo.samplerate >= 16000 ? 160 : 64;
                    int lowest = inInfo.samplerate >= 32000 ? 32 : 8;
                    double level = (highest - Bitrate) / (double)(highest - lowest);
                    SndFile.sf_command(output, SndFile.SFC_SET_COMPRESSION_LEVEL, ref level, sizeof(double));
                }
                short[] buffer = new short[4096 * inInfo.channels];
                long done = 0, read;
                while ((read = SndFile.sf_readf_short(input, buffer, 4096)) > 0)
                {
                    SndFile.sf_writef_short(output, buffer, read);
                    done += read;
                    if (!progress(inInfo.frames, done))
                        break;
                }
            }
            finally
            {
                if (output != IntPtr.Zero)
                    SndFile.sf_close(output);
                SndFile.sf_close(input);
            }
        }
    }
}

namespace Arbingersys.Audio.Aumplib.MadlldlibWrapper
{
    /// <summary>
    /// The decoder's frame header, handed to each progress callback.
    /// </summary>
    public struct mad_header
    {
    }

    public delegate bool Callback(uint frameCount, uint byteCount, ref mad_header mh);
}
