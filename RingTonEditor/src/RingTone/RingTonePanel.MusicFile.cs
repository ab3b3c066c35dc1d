/*
 * Opens, checks and draws the music being edited. A file's type comes from its extension, then its
 * content is checked; an MP3 or WAV is also converted into a 16-bit PCM copy in the working
 * folder, which fills objWaveFile. openNewMusicFileProcedure then resets the cut markers and the
 * play cursor and draws both pictures. The markers and the cursor are pixel positions shared with
 * the paint handlers, and secondsPerPixel links those pixels to seconds for the time scale. The
 * wave and time-scale images are cached bitmaps, rebuilt only when a flag or a null field asks for
 * it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RingTonEditor.Library.MusicClass.MusicFile;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        #region checkMusicFileType()
        /// <summary>
        /// The type by the file's name; UNKNOWN for a path that doesn't exist.
        /// </summary>
        private FileType checkMusicFileType(string strFile)
        {
            // A missing path gives UNKNOWN before the extension is looked at; an existing file
            // with no extension, or an unlisted one, falls to NONE.
            if (!File.Exists(strFile))
                return FileType.UNKNOWN;

            // The extension is lower-cased with the invariant culture, so ".MP3" and ".Mid" match
            // too.
            switch (Path.GetExtension(strFile).ToLowerInvariant())
            {
                case ".mp3":
                    return FileType.MP3;
                case ".wav":
                    return FileType.WAV;
                case ".mid":
                case ".midi":
                    return FileType.MIDI;
                default:
                    return FileType.NONE;
            }
        }
        #endregion

        #region readMusicFileFormat()
        /// <summary>
        /// Checks that the content is of the type and reads it; a WAV or an MP3 is read as 16-bit
        /// PCM for the drawing. False when the content isn't of that type.
        /// </summary>
        private bool readMusicFileFormat(FileType eType, string strFile)
        {
            // Any exception from checking, converting or reading is logged and ends in false, the
            // same as content of the wrong type; UNKNOWN and NONE also reach the final false,
            // since the switch has no case for them.
            try
            {
                switch (eType)
                {
                    case FileType.MP3:
                        if (!checkMP3File(strFile))
                            return false;
                        readMP3File(strFile);
                        convertMP3ToWAV(strFile, ringtoneStoreMusicDir + "TTTT.wav");
                        ReadWaveFile(ringtoneStoreMusicDir + "TTTT.wav");
                        return true;

                    case FileType.WAV:
                        string strFormat = checkWAVFile(strFile);
                        // Only PCM and MS_ADPCM content is accepted; any other format string from
                        // checkWAVFile rejects the file before anything is converted.
                        if (strFormat != "PCM" && strFormat != "MS_ADPCM")
                            return false;
                        // TTTT.wav is the cut's output, so the PCM copy has a name of its own.
                        convertPCMToWAV(strFile, ringtoneStoreMusicDir + "TTTT_PCM.wav", strFormat);
                        ReadWaveFile(ringtoneStoreMusicDir + "TTTT_PCM.wav");
                        // Unlike the MP3 case, a WAV that decodes to no samples counts as
                        // unreadable.
                        return objWaveFile != null && objWaveFile.Data.NumSamples > 0;

                    case FileType.MIDI:
                        if (!checkMidiFile(strFile))
                            return false;
                        readMidiFile(strFile);
                        return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("49 =" + ex.ToString());
                Global.writeLog("readMusicFileFormat(FileType eType, string strFile) : " + ex.ToString());
            }
            return false;
        }
        #endregion

        #region openNewMusicFileProcedure()
        /// <summary>
        /// Shows the file the player has opened, with the cut markers at both ends.
        /// </summary>
        private void openNewMusicFileProcedure()
        {
            try
            {
                // Name and duration are read from objMusicPlayer, so the player must already have
                // the file open.
                txtBoxFile.Text = objMusicPlayer.FileName;
                double duration = objMusicPlayer.Duration;
                txtBoxDuration.Text = displayTime(duration);
                // For example, a 60.8 s file on the 608-pixel wave box gives 0.1 s per pixel; a
                // zero duration gives 0, and the time scale then draws no marks.
                secondsPerPixel = duration / picBoxWave.Width;

                // Markers are in pixels and locations in seconds: the start marker goes to pixel 0
                // and the stop marker to the box width, matching musicStopLocation at the full
                // duration.
                doubleInitPos = 0;
                doubleStopPos = picBoxWave.Width;
                doubleCurrentPos = 0;
                musicCurrentLocation = 0;
                musicStopLocation = duration;
                // Equal start and end pixels make the highlighted range empty.
                intStartX = intEndX = 0;

                txtBoxStartCut.Text = displayTime(0);
                txtBoxStopCut.Text = txtBoxDuration.Text;
                txtBoxTime.Text = displayTime(0);

                drawWaveCurve();
                resetTimeLinePicture();

                btnPlayMusic.EnableBtn = true;
                btnStartCut.EnableBtn = true;
                btnStopCut.EnableBtn = true;
                btnStartCutShiftUp.EnableBtn = true;
                btnStartCutShiftDown.EnableBtn = true;
                btnStopCutShiftUp.EnableBtn = true;
                btnStopCutShiftDown.EnableBtn = true;
                btnCutMusic.EnableBtn = true;
                btnDeleteMusic.EnableBtn = true;
                enableConfirmSendBtn();
            }
            catch (Exception ex)
            {
                Console.WriteLine("50 =" + ex.ToString());
                Global.writeLog("openNewMusicFileProcedure() : " + ex.ToString());
            }
        }
        #endregion

        #region displayTime()
        /// <summary>
        /// Seconds as "m : ss.ss"; 65.5 gives "1 : 05.50".
        /// </summary>
        private string displayTime(double seconds)
        {
            // Rounding comes before the split into minutes, so 59.999 gives "1 : 00.00" rather
            // than "0 : 60.00".
            double total = Math.Round(seconds, 2);
            int minutes = (int)(total / 60);
            return minutes + " : " + (total - minutes * 60).ToString("00.00");
        }
        #endregion

        #region deleteTempFiles()
        private void deleteTempFiles()
        {
            // Only files directly in the working folder are removed; each delete has its own
            // catch, so a file still in use is skipped and the rest are still deleted.
            foreach (string strFile in Directory.GetFiles(ringtoneStoreMusicDir))
            {
                try
                {
                    File.Delete(strFile);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("51 =" + ex.ToString());
                }
            }
        }
        #endregion

        #region TouchFile()
        /// <summary>
        /// Copies strSource over strTarget.
        /// </summary>
        private void TouchFile(string strSource, string strTarget)
        {
            // An existing target is overwritten instead of raising an error.
            File.Copy(strSource, strTarget, true);
        }
        #endregion

        #region drawWaveCurve()
        /// <summary>
        /// Draws bitmapWaveCurve from objWaveFile's samples, the highest and lowest of each
        /// pixel's share; a flat line where there are none (MIDI).
        /// </summary>
        private void drawWaveCurve()
        {
            Bitmap bitmap = new Bitmap(picBoxWave.Width, picBoxWave.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Black);
                int width = bitmap.Width, middle = bitmap.Height / 2;
                if (objWaveFile == null || objWaveFile.Data.NumSamples == 0)
                    g.DrawLine(Pens.Lime, 0, middle, width, middle);
                else
                {
                    // Channels is held at 1 or more, so the frame count never divides by zero.
                    int channels = Math.Max(1, (int)objWaveFile.Format.Channels);
                    long frames = objWaveFile.Data.NumSamples / channels;
                    for (int x = 0; x < width; x++)
                    {
                        // Min and max start at 0, so every column crosses the centre line even
                        // when all its samples have the same sign.
                        int min = 0, max = 0;
                        // Pixel x covers whole frames from frames*x/width to frames*(x+1)/width,
                        // times channels to index the interleaved samples; 608,000 stereo frames
                        // over 608 pixels give pixel 1 the samples 2000 to 3999. With fewer frames
                        // than pixels some ranges are empty and stay on the centre line.
                        for (long i = frames * x / width * channels; i < frames * (x + 1) / width * channels; i++)
                        {
                            min = Math.Min(min, objWaveFile.Data[(int)i]);
                            max = Math.Max(max, objWaveFile.Data[(int)i]);
                        }
                        // Samples are scaled from the 16-bit range onto half the height: on the
                        // 128-pixel box 32767 lands on y=1 and -32768 on y=129, and the +1 keeps
                        // silence one pixel tall.
                        g.DrawLine(Pens.Lime, x, middle - max * middle / 32768, x, middle - min * middle / 32768 + 1);
                    }
                }
            }
            bitmapWaveCurve = bitmap;
            // Dropping the cached highlight makes the next paint rebuild it from the new curve,
            // and clearing boolHighLight hides it until a range is chosen again.
            bitmapHighLight = null;
            boolHighLight = false;
            picBoxWave.Refresh();
        }
        #endregion

        #region picBoxWave_Paint()
        /// <summary>
        /// The wave, the selected range highlighted, the cut markers and the play cursor.
        /// </summary>
        private void picBoxWave_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The highlight image is built once per selection and cached; it is rebuilt only
                // after something sets bitmapHighLight back to null.
                if (boolHighLight && bitmapHighLight == null && bitmapWaveCurve != null)
                {
                    // It is a copy of the wave with a translucent band between intStartX and
                    // intEndX, in whichever order they lie.
                    Bitmap bitmap = new Bitmap(bitmapWaveCurve);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    using (Brush brush = new SolidBrush(Color.FromArgb(96, Color.SkyBlue)))
                        g.FillRectangle(brush, Math.Min(intStartX, intEndX), 0, Math.Abs(intEndX - intStartX), bitmap.Height);
                    bitmapHighLight = bitmap;
                }
                Bitmap image = bitmapHighLight ?? bitmapWaveCurve;
                if (image != null)
                    e.Graphics.DrawImage(image, 0, 0);

                int height = picBoxWave.Height;
                e.Graphics.DrawLine(Pens.LimeGreen, (float)doubleInitPos, 0, (float)doubleInitPos, height);
                // The stop marker is drawn one pixel to the left, because after opening,
                // doubleStopPos equals the box width, which is just past the last drawable column.
                e.Graphics.DrawLine(Pens.Red, (float)doubleStopPos - 1, 0, (float)doubleStopPos - 1, height);
                // The markers are drawn after the image, so they lie on top of the wave and the
                // highlight.
                e.Graphics.DrawLine(Pens.Yellow, (float)doubleCurrentPos, 0, (float)doubleCurrentPos, height);
            }
            catch (Exception ex)
            {
                Console.WriteLine("52 =" + ex.ToString());
                Global.writeLog("picBoxWave_Paint(object sender, PaintEventArgs e) : " + ex.ToString());
            }
        }
        #endregion

        #region picBoxTimeLine_Paint()
        /// <summary>
        /// The time scale, drawn again while boolDrawTimeLine is set, and the play cursor.
        /// </summary>
        private void picBoxTimeLine_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Clearing the flag afterwards makes later paints reuse the cached scale until
                // boolDrawTimeLine is set again.
                if (boolDrawTimeLine || timeLineImage == null)
                {
                    Bitmap bitmap = new Bitmap(picBoxTimeLine.Width, picBoxTimeLine.Height);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    using (Font font = new Font(FontFamily.GenericSansSerif, 6.5f))
                    {
                        g.Clear(Color.White);
                        if (secondsPerPixel > 0)
                        {
                            // A mark at least every 80 pixels, each a round number of seconds.
                            double step = 600;
                            // The values fall, so the last one that passes is the smallest step at
                            // least 80 pixels wide: at 0.1 s per pixel 10 s (100 px) passes and 5
                            // s (50 px) fails, giving marks at 0, 10 … 60 s. If not even 600 s
                            // passes, step stays at 600.
                            foreach (double seconds in new double[] { 600, 300, 120, 60, 30, 15, 10, 5, 2, 1, 0.5 })
                                if (seconds / secondsPerPixel >= 80)
                                    step = seconds;
                            // Marks run from 0 for as long as their pixel lies inside the box,
                            // each a 6-pixel tick at the bottom with its time label at the top.
                            for (double t = 0; t / secondsPerPixel < bitmap.Width; t += step)
                            {
                                float x = (float)(t / secondsPerPixel);
                                g.DrawLine(Pens.Gray, x, bitmap.Height - 6, x, bitmap.Height);
                                g.DrawString(displayTime(t), font, Brushes.Black, x + 1, 0);
                            }
                        }
                    }
                    timeLineImage = bitmap;
                    boolDrawTimeLine = false;
                }
                e.Graphics.DrawImage(timeLineImage, 0, 0);
                // This is the same pixel as the wave's yellow line, since both boxes are 608 wide
                // from the same left edge; the cursor is an 8-pixel-wide triangle with its tip on
                // the bottom edge.
                float cursor = (float)doubleCurrentPos;
                int bottom = picBoxTimeLine.Height;
                e.Graphics.FillPolygon(Brushes.Red, new PointF[] { new PointF(cursor - 4, bottom - 7), new PointF(cursor + 4, bottom - 7), new PointF(cursor, bottom) });
            }
            catch (Exception ex)
            {
                Console.WriteLine("53 =" + ex.ToString());
                Global.writeLog("picBoxTimeLine_Paint(object sender, PaintEventArgs e) : " + ex.ToString());
            }
        }
        #endregion

        #region Drag and drop
        private void RingTonePanel_DragEnter(object sender, DragEventArgs e)
        {
            // Only a file drop is offered the copy effect; any other data is refused.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void RingTonePanel_DragOver(object sender, DragEventArgs e)
        {
            // Repeating the DragEnter check keeps the effect set while the mouse moves.
            RingTonePanel_DragEnter(sender, e);
        }

        private void RingTonePanel_DragLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the first file dropped.
        /// </summary>
        private void RingTonePanel_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // The dropped paths come as an array; only the first is opened and the rest are
                // ignored.
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null && files.Length > 0)
                    openFile(files[0]);
            }
            catch (Exception ex)
            {
                Console.WriteLine("54 =" + ex.ToString());
                Global.writeLog("RingTonePanel_DragDrop(object sender, DragEventArgs e) : " + ex.ToString());
            }
        }
        #endregion
    }
}
