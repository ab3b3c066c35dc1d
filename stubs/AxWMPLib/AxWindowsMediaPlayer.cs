// Stand-in for the Windows Media Player control (AxWMPLib), which can't be had here. A renderer
// makes no sound here: opening a file reads its real length (WAV and MP3 through libsndfile, MIDI
// through the MidifileLib stand-in), and while playing the position runs with the clock.
namespace AxWMPLib
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Arbingersys.Audio.Aumplib;
    using MidifileLib;

    public class AxWindowsMediaPlayer
    {
        private string url = string.Empty;
        private double duration;

        public readonly WMPControls Ctlcontrols;

        public readonly WMPSettings settings = new WMPSettings();

        public AxWindowsMediaPlayer()
        {
            Ctlcontrols = new WMPControls(this);
        }

        /// <summary>
        /// Opening a file stops playback; an empty URL releases the file.
        /// </summary>
        public string URL
        {
            get { return url; }
            set
            {
                Ctlcontrols.stop();
                url = value ?? string.Empty;
                duration = 0;
                try
                {
                    string extension = Path.GetExtension(url).ToLowerInvariant();
                    if (url.Length > 0)
                        duration = extension == ".mid" || extension == ".midi" ? MidiDuration(url) : SndFile.Duration(url);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 1 stopped, 2 paused, 3 playing, 8 ended (the file played to its end).
        /// </summary>
        public int playState
        {
            get { return Ctlcontrols.state; }
        }

        public WMPMedia currentMedia
        {
            get { return url.Length == 0 ? null : new WMPMedia(duration); }
        }

        private static double MidiDuration(string path)
        {
            MidifileClass midi = new MidifileClass();
            midi.Filename = path;
            midi.Open();
            long ticks = 0;
            for (short track = 1; track <= midi.NumberOfTracks; track++)
            {
                midi.TrackNumber = track;
                long trackTicks = 0;
                for (int i = 1; i <= midi.MessageCount; i++)
                {
                    midi.MessageNumber = i;
                    trackTicks += midi.Time;
                }
                ticks = Math.Max(ticks, trackTicks);
            }
            midi.MessageNumber = 0;
            if (midi.TimeFormat == TimeFormatConstants.TICKS_PER_QUARTER_NOTE)
                return ticks * (midi.Tempo / 1000000.0) / midi.TicksPerQuarterNote;
            return ticks / (double)((256 + midi.FrameRate) * midi.TicksPerFrame);
        }

        public class WMPMedia
        {
            public readonly double duration;

            public WMPMedia(double duration)
            {
                this.duration = duration;
            }
        }

        public class WMPSettings
        {
            public int volume = 50;
        }

        public class WMPControls
        {
            private readonly AxWindowsMediaPlayer player;
            private readonly Stopwatch clock = new Stopwatch();
            private double startPosition;
            internal int state = 1;

            public WMPControls(AxWindowsMediaPlayer player)
            {
                this.player = player;
            }

            public void play()
            {
                if (player.duration > 0)
                {
                    clock.Start();
                    state = 3;
                }
            }

            public void pause()
            {
                startPosition = currentPosition;
                clock.Reset();
                state = 2;
            }

            public void stop()
            {
                clock.Reset();
                startPosition = 0;
                state = 1;
            }

            /// <summary>
            /// At the end of the file playback stops and the position goes back to 0.
            /// </summary>
            public double currentPosition
            {
                get
                {
                    double position = startPosition + clock.Elapsed.TotalSeconds;
                    if (position < player.duration)
                        return position;
                    stop();
                    state = 8;
                    return 0;
                }
                set
                {
                    startPosition = Math.Max(0, value);
                    if (clock.IsRunning)
                        clock.Restart();
                }
            }
        }
    }
}
