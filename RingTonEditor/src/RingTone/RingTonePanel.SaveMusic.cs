/*
 * Saves the edited ringtone. saveRingTone asks for a target on the UI thread, stores it in
 * strSaveFile and starts a worker thread, then blocks in the modal waiting dialog until the worker
 * hides it. The worker copies the working file, or for an MP3 decodes it and encodes it again at
 * intMP3Bitrate, and clears the edited state once the target exists. The save-button, tool-tip and
 * dispose helpers of the panel are here too.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RingTonEditor.Library.MusicClass.MusicFile;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        /// <summary>
        /// The bitrate of saved MP3 ringtones in kbps, chosen with btn64kbps.
        /// </summary>
        private int intMP3Bitrate = 0;

        /// <summary>
        /// The target from the save dialog; it is set on the UI thread before the worker starts and
        /// read by the worker.
        /// </summary>
        private string strSaveFile = string.Empty;

        private SaveFileDialog saveFileDialog1 = new SaveFileDialog();

        #region btnSaveMusic_Click()
        private void btnSaveMusic_Click(object sender, System.EventArgs e)
        {
            saveRingTone();
        }
        #endregion

        #region saveRingTone()
        /// <summary>
        /// Asks where to save the ringtone, then writes it on a worker thread while the modal
        /// waiting dialog blocks the UI. Cancelling leaves it unsaved.
        /// </summary>
        private void saveRingTone()
        {
            try
            {
                // The type check uses the working file in txtBoxFile, not the original; a missing
                // or unsupported one ends the save without a message.
                FileType eType = checkMusicFileType(txtBoxFile.Text);
                if (eType == FileType.UNKNOWN || eType == FileType.NONE)
                    return;

                saveFileDialog1.InitialDirectory = (saveFilePath == string.Empty) ? defaultSoundPath : saveFilePath;
                // The filter follows the working file's type, so the saved file keeps its format;
                // any type besides MP3 and WAV gets the MIDI filter.
                saveFileDialog1.Filter = (eType == FileType.MP3) ? "MP3 files (*.mp3)|*.mp3" : (eType == FileType.WAV) ? "WAV files (*.wav)|*.wav" : "MIDI files (*.mid)|*.mid";
                // The suggested name is the original file's, without its extension or a trailing
                // '*', which the worker also strips from originalFilePath after a save.
                saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(originalFilePath.TrimEnd('*'));
                saveFileDialog1.AddExtension = true;
                saveFileDialog1.OverwritePrompt = true;

                if (saveFileDialog1.ShowDialog(this) != DialogResult.OK)
                    return;

                strSaveFile = saveFileDialog1.FileName;
                saveFilePath = Path.GetDirectoryName(strSaveFile);
                Global.ini.IniWriteValue("LastOpenDir", "DIYRingToneSaveLastOpenDir", saveFilePath);

                objWaiting = new RingTonEditor.Waiting.WaitingForm();
                Thread saveMusic = new Thread(new ThreadStart(threadStartSaveMusic));
                saveMusic.Name = "SaveMusic_Thread";
                saveMusic.Start();

                // The worker can't end until the waiting dialog is visible, so IsAlive is false
                // here only when the worker skipped its work; otherwise ShowDialog blocks until
                // the worker hides the dialog.
                if (saveMusic.IsAlive)
                    objWaiting.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine("59 =" + ex.ToString());
                Global.writeLog("saveRingTone() : " + ex.ToString());
            }
        }
        #endregion

        #region threadStartSaveMusic()
        /// <summary>
        /// Writes the working file to strSaveFile; an MP3 is encoded again at the chosen bitrate.
        /// </summary>
        private void threadStartSaveMusic()
        {
            if (boolStartSaveMusicThread)
            {
                try
                {
                    // An existing target is removed first; OverwritePrompt has already asked the
                    // user to confirm replacing it.
                    if (File.Exists(strSaveFile))
                        File.Delete(strSaveFile);

                    if (checkMusicFileType(txtBoxFile.Text) == FileType.MP3)
                    {
                        convertMP3ToWAV(txtBoxFile.Text, ringtoneStoreMusicDir + "TTTT_Save.wav");
                        // The shared converter takes the chosen bitrate only for this encode and
                        // is set back to 0 afterwards, so later conversions don't inherit it.
                        audioConverter.Bitrate = intMP3Bitrate;
                        convertWAVToMP3(ringtoneStoreMusicDir + "TTTT_Save.wav", strSaveFile);
                        audioConverter.Bitrate = 0;
                        File.Delete(ringtoneStoreMusicDir + "TTTT_Save.wav");
                    }
                    else
                        File.Copy(txtBoxFile.Text, strSaveFile, true);

                    // The edited state is cleared only when the target file now exists.
                    if (File.Exists(strSaveFile))
                    {
                        boolSaveRingTone = false;
                        boolMusicHasEdited = false;
                        originalFilePath = originalFilePath.TrimEnd('*');
                        txtBoxOriginalFile.Text = originalFilePath;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("60 =" + ex.ToString());
                    Global.writeLog("threadStartSaveMusic() : " + ex.ToString());
                }
                finally
                {
                    // Polls, sleeping Global.WAITINGSLEEP between checks, until ShowDialog has
                    // made the waiting dialog visible, then hides it so saveRingTone can go on;
                    // this runs whether or not the save succeeded.
                    while (!objWaiting.Visible)
                        System.Threading.Thread.Sleep(Global.WAITINGSLEEP);
                    objWaiting.Visible = false;
                }
            }
        }
        #endregion

        #region btn64kbps_Click()
        /// <summary>
        /// Saved MP3 ringtones are written at 64 kbps. Load calls it with null arguments.
        /// </summary>
        private void btn64kbps_Click(object sender, System.EventArgs e)
        {
            intMP3Bitrate = 64;
        }
        #endregion

        #region enableConfirmSendBtn()
        /// <summary>
        /// The save button is enabled only while a ringtone is loaded.
        /// </summary>
        private void enableConfirmSendBtn()
        {
            // The button follows whether the working file exists, so it turns off when no file is
            // open or the file is gone.
            btnSaveMusic.EnableBtn = File.Exists(txtBoxFile.Text);
        }
        #endregion

        #region addToolTips()
        private void addToolTips()
        {
            // Every button gets a tip; the text boxes, pictures and volume bar get none.
            toolTip1.SetToolTip(btnOpenFile, "Open an MP3, WAV or MIDI file");
            toolTip1.SetToolTip(btnPlayMusic, "Play");
            toolTip1.SetToolTip(btnPauseMusic, "Pause");
            toolTip1.SetToolTip(btnStopMusic, "Stop");
            toolTip1.SetToolTip(btnReplayMusic, "Play the range again and again");
            toolTip1.SetToolTip(btnStartCut, "Start the range at the play position");
            toolTip1.SetToolTip(btnStopCut, "Stop the range at the play position");
            toolTip1.SetToolTip(btnStartCutShiftDown, "Move the start earlier");
            toolTip1.SetToolTip(btnStartCutShiftUp, "Move the start later");
            toolTip1.SetToolTip(btnStopCutShiftDown, "Move the stop earlier");
            toolTip1.SetToolTip(btnStopCutShiftUp, "Move the stop later");
            toolTip1.SetToolTip(btnInitialStartPos, "Clear the range");
            toolTip1.SetToolTip(btnCutMusic, "Keep only the range");
            toolTip1.SetToolTip(btnDeleteMusic, "Delete the range");
            toolTip1.SetToolTip(btnSaveMusic, "Save the ringtone");
            toolTip1.SetToolTip(btn64kbps, "Save MP3 ringtones at 64 kbps");
        }
        #endregion

        #region RingTonePanel_Disposed()
        /// <summary>
        /// Keeps the volume for the next start and ends the work in progress.
        /// </summary>
        private void RingTonePanel_Disposed(object sender, EventArgs e)
        {
            // The volume is written before terminateAll, so it is kept even if stopping the work
            // throws.
            Global.ini.IniWriteValue("DIYRingTone", "scrollBarValue", objVolumeScrollBar.Value.ToString());
            terminateAll();
        }
        #endregion
    }
}
