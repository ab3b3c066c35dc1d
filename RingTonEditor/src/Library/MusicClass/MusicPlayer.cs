using System;
using AxWMPLib;

namespace RingTonEditor.Library.MusicClass
{
    /// <summary>
    /// Plays a music file through the Windows Media Player control; times are in seconds.
    /// </summary>
    public class MusicPlayer
    {
        private readonly AxWindowsMediaPlayer objMediaPlayer = new AxWindowsMediaPlayer();

        /// <summary>
        /// An empty path releases the file the player has open.
        /// </summary>
        public void openMusicFile(string strFileName)
        {
            objMediaPlayer.URL = strFileName;
        }

        public void playMusic()
        {
            objMediaPlayer.Ctlcontrols.play();
        }

        public void pauseMusic()
        {
            objMediaPlayer.Ctlcontrols.pause();
        }

        public void stopMusic()
        {
            objMediaPlayer.Ctlcontrols.stop();
        }

        public void setPosition(double seconds)
        {
            objMediaPlayer.Ctlcontrols.currentPosition = seconds;
        }

        /// <summary>
        /// At the end of the file the control stops and rewinds; the position is then the end.
        /// </summary>
        public double CurrentPosition
        {
            get
            {
                double position = objMediaPlayer.Ctlcontrols.currentPosition;
                return objMediaPlayer.playState == 8 ? Duration : position;
            }
        }

        public double Duration
        {
            get { return objMediaPlayer.currentMedia == null ? 0 : objMediaPlayer.currentMedia.duration; }
        }

        /// <summary>
        /// The file the player has open.
        /// </summary>
        public string FileName
        {
            get { return objMediaPlayer.URL; }
        }

        /// <summary>
        /// From 0 to 100.
        /// </summary>
        public int Volume
        {
            get { return objMediaPlayer.settings.volume; }
            set { objMediaPlayer.settings.volume = value; }
        }
    }
}
