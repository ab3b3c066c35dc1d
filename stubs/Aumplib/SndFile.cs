// Part of the stand-ins in stubs/: the calls into Debian's libsndfile1 that do their real work.
namespace Arbingersys.Audio.Aumplib
{
    using System;
    using System.Runtime.InteropServices;

    internal static class SndFile
    {
        public const int SFM_READ = 0x10, SFM_WRITE = 0x20;
        public const int SFC_SET_COMPRESSION_LEVEL = 0x1301, SFC_SET_BITRATE_MODE = 0x1305;

        [StructLayout(LayoutKind.Sequential)]
        public struct SF_INFO
        {
            public long frames;
            public int samplerate;
            public int channels;
            public int format;
            public int sections;
            public int seekable;
        }

        [DllImport("libsndfile.so.1")]
        public static extern IntPtr sf_open(string path, int mode, ref SF_INFO info);

        [DllImport("libsndfile.so.1")]
        public static extern long sf_readf_short(IntPtr file, short[] data, long frames);

        [DllImport("libsndfile.so.1")]
        public static extern long sf_writef_short(IntPtr file, short[] data, long frames);

        [DllImport("libsndfile.so.1")]
        public static extern int sf_command(IntPtr file, int command, ref double data, int size);

        [DllImport("libsndfile.so.1")]
        public static extern int sf_command(IntPtr file, int command, ref int data, int size);

        [DllImport("libsndfile.so.1")]
        public static extern int sf_close(IntPtr file);

        [DllImport("libsndfile.so.1")]
        private static extern IntPtr sf_strerror(IntPtr file);

        /// <summary>
        /// Opens a file for reading or writing, or throws with libsndfile's reason.
        /// </summary>
        public static IntPtr Open(string path, int mode, ref SF_INFO info)
        {
            IntPtr file = sf_open(path, mode, ref info);
            if (file == IntPtr.Zero)
                throw new Exception(path + ": " + Marshal.PtrToStringAnsi(sf_strerror(IntPtr.Zero)));
            return file;
        }

        /// <summary>
        /// The length of a sound file in seconds.
        /// </summary>
        public static double Duration(string path)
        {
            SF_INFO info = new SF_INFO();
            IntPtr file = Open(path, SFM_READ, ref info);
            sf_close(file);
            return info.samplerate > 0 ? (double)info.frames / info.samplerate : 0;
        }
    }
}
