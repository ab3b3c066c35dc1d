using System;
using System.Windows.Forms;
using RingTonEditor.Library.MusicClass;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// The volume bar: its value sets the music player's volume.
    /// </summary>
    public class VolumeScrollBar : HScrollBar
    {
        private MusicPlayer objMusicPlayer;

        public VolumeScrollBar()
        {
            ValueChanged += new EventHandler(VolumeScrollBar_ValueChanged);
        }

        /// <summary>
        /// One step up from intValue.
        /// </summary>
        public void scrollUp(int intValue)
        {
            Value = Math.Min(Maximum - LargeChange + 1, intValue + SmallChange);
        }

        /// <summary>
        /// One step down from intValue.
        /// </summary>
        public void scrollDown(int intValue)
        {
            Value = Math.Max(Minimum, intValue - SmallChange);
        }

        public void setMusicPlayerObj(MusicPlayer player)
        {
            objMusicPlayer = player;
            VolumeScrollBar_ValueChanged(this, EventArgs.Empty);
        }

        private void VolumeScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (objMusicPlayer != null && Maximum > Minimum)
                objMusicPlayer.Volume = (Value - Minimum) * 100 / (Maximum - Minimum);
        }
    }
}
