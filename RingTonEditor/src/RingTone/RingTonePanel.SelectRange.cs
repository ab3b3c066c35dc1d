/*
 * Lets the user choose the cut range on the wave picture, either by dragging with the left button
 * or with buttons that move one end to the playback position or by one pixel. While dragging, the
 * mouse handlers keep the pixel ends in intStartX and intEndX, and boolHighLight stays set from
 * MouseDown until setCutRange runs. setCutRange settles the range, stores it in doubleInitPos and
 * doubleStopPos, and converts it to seconds through secondsPerPixel for the two text boxes. The
 * buttons go through moveStartCut and moveStopCut, which keep the start strictly before the stop.
 */
using System;
using System.Windows.Forms;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        #region setCutRange()
        /// <summary>
        /// Puts the cut markers at the pixels intStart and intEnd, kept inside the wave with the
        /// start first, and shows the range highlighted and its times.
        /// </summary>
        private void setCutRange(int intStart, int intEnd)
        {
            try
            {
                // The end is clamped to no less than the clamped start, so reversed input gives an
                // empty range rather than swapped ends. For example, setCutRange(50, 30) gives
                // start 50 and end 50.
                intStartX = Math.Max(0, Math.Min(intStart, picBoxWave.Width));
                intEndX = Math.Max(intStartX, Math.Min(intEnd, picBoxWave.Width));

                // The flag is set only for this one repaint and cleared again right after it.
                // After that, picBoxWave_MouseMove and picBoxWave_MouseUp ignore the mouse until
                // the next MouseDown.
                boolHighLight = true;
                bitmapHighLight = null;
                picBoxWave.Refresh();
                boolHighLight = false;

                doubleInitPos = intStartX;
                doubleStopPos = intEndX;
                // Pixels become seconds by multiplying with secondsPerPixel. For example, 120 px
                // at 0.05 s per pixel gives 6 s.
                musicCurrentLocation = doubleInitPos * secondsPerPixel;
                musicStopLocation = doubleStopPos * secondsPerPixel;
                txtBoxStartCut.Text = displayTime(musicCurrentLocation);
                txtBoxStopCut.Text = displayTime(musicStopLocation);

                picBoxWave.Refresh();
                picBoxTimeLine.Refresh();
            }
            catch (Exception ex)
            {
                // A failure is written to the console and the log and is not rethrown.
                Console.WriteLine("55 =" + ex.ToString());
                Global.writeLog("setCutRange(int intStart, int intEnd) : " + ex.ToString());
            }
        }
        #endregion

        #region picBoxWave mouse selection
        private void picBoxWave_MouseDown(object sender, MouseEventArgs e)
        {
            // A selection starts only on a left-button press, and only once a wave bitmap exists.
            if (e.Button != MouseButtons.Left || bitmapWaveCurve == null)
                return;

            // Both ends collapse onto the clicked pixel, clamped to 0..Width.
            intStartX = intEndX = Math.Max(0, Math.Min(e.X, picBoxWave.Width));
            boolHighLight = true;
            bitmapHighLight = null;
            picBoxWave.Refresh();
        }

        private void picBoxWave_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !boolHighLight)
                return;

            intEndX = Math.Max(0, Math.Min(e.X, picBoxWave.Width));
            bitmapHighLight = null;
            picBoxWave.Refresh();
        }

        private void picBoxWave_MouseUp(object sender, MouseEventArgs e)
        {
            if (!boolHighLight)
                return;

            int intX = Math.Max(0, Math.Min(e.X, picBoxWave.Width));
            // The ends are ordered here, so a leftward drag works too. For example, a press at 200
            // and a release at 80 gives setCutRange(80, 200).
            setCutRange(Math.Min(intStartX, intX), Math.Max(intStartX, intX));
        }
        #endregion

        #region cut point buttons
        /// <summary>
        /// Moves the start of the range to intStart, while it stays before the stop.
        /// </summary>
        private void moveStartCut(int intStart)
        {
            // Any other value is ignored. With the stop at pixel 100, a start of 100 is refused
            // and 99 is accepted.
            if (intStart >= 0 && intStart < (int)doubleStopPos)
                setCutRange(intStart, (int)doubleStopPos);
        }

        /// <summary>
        /// Moves the stop of the range to intStop, while it stays after the start.
        /// </summary>
        private void moveStopCut(int intStop)
        {
            // The new stop must stay within the picture and lie strictly after the start; any
            // other value is ignored.
            if (intStop <= picBoxWave.Width && intStop > (int)doubleInitPos)
                setCutRange((int)doubleInitPos, intStop);
        }

        private void btnStartCut_Click(object sender, EventArgs e)
        {
            // Math.Round rounds halves to even, so a position of 10.5 gives pixel 10.
            moveStartCut((int)Math.Round(doubleCurrentPos));
        }

        private void btnStopCut_Click(object sender, EventArgs e)
        {
            moveStopCut((int)Math.Round(doubleCurrentPos));
        }

        private void btnStartCutShiftUp_Click(object sender, EventArgs e)
        {
            // This moves the start one pixel right, and it is refused once it would reach the
            // stop.
            moveStartCut((int)doubleInitPos + 1);
        }

        private void btnStartCutShiftDown_Click(object sender, EventArgs e)
        {
            moveStartCut((int)doubleInitPos - 1);
        }

        private void btnStopCutShiftUp_Click(object sender, EventArgs e)
        {
            moveStopCut((int)doubleStopPos + 1);
        }

        private void btnStopCutShiftDown_Click(object sender, EventArgs e)
        {
            moveStopCut((int)doubleStopPos - 1);
        }
        #endregion
    }
}
