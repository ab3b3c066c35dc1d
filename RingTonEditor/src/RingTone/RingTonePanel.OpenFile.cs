/*
 * Loads the file named by pathSoundFile on a worker thread while the waiting dialog is shown. It
 * clears the player and temporary files and parses a "_TempFile" copy through readMusicFileFormat.
 * On success it opens the music in objMusicPlayer, resets the edited flags and shows the path. A
 * VBR MP3 is played from TEMP.mp3, converted from TTTT.wav in ringtoneStoreMusicDir; for other
 * MP3s a leftover TEMP.mp3 is deleted. A failed parse or any exception shows the
 * unsupported-format warning and clears Global.boolCanShowRingTonePanel. Playback starts only
 * after the finally block hides the dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AxWMPLib;
using AxMidifileLib;
using RingTonEditor.Library.MusicClass.MusicFile;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        #region threadStartOpenFile()
        /// <summary>
        /// Does nothing when boolStartOpenFileThread is false.
        /// </summary>
        private void threadStartOpenFile()
        {            
            if ( boolStartOpenFileThread )
            {
                bool ringtonePlay = false;
                try
                {
                    resetMusicPlayerObj();
                    deleteTempFiles();
                    terminatePlayMusicThread();  
                
                    // An unknown type returns before any copy is made. The finally block still
                    // hides the dialog, but playback and GC.Collect are skipped.
                    string strFile = pathSoundFile;
                    //File existed, check file format
                    FileType eType = checkMusicFileType(strFile);

                    //File format not support will terminate
                    if ( eType == FileType.UNKNOWN )
                        return;

                    // The previous file's parsed WAV data is released before the new file is read.
                    if ( objWaveFile != null )
                    {
                        objWaveFile.Dispose();
                        objWaveFile = null;
                    }

				    // For example, song.wav becomes song_TempFile.wav in ringtoneStoreMusicDir.
				    // The source is parsed from this copy, which is deleted afterwards on both the
				    // success and the failure path.
				    string strTmp = ringtoneStoreMusicDir + Path.GetFileNameWithoutExtension(pathSoundFile) + "_TempFile" + Path.GetExtension(pathSoundFile);
				    try
				    {
					    if ( File.Exists(strTmp) )
						    File.Delete(strTmp);
				    }
				    catch (Exception ex)
				    {
					    Console.WriteLine("32.0 = " + ex.ToString());
				    }
				    
				    File.Copy(pathSoundFile, strTmp, true);
                    bool isOK = readMusicFileFormat(eType, strTmp);
                    if( isOK )
                    {
                        string strTempMusicPath = pathSoundFile;
                        if( eType == FileType.MP3 )
                        {
                            if( objMP3File == null )
                                objMP3File = new MP3File();

                            if( objMP3File.isVBR() )
                            {
                                strTempMusicPath = ringtoneStoreMusicDir + "TEMP.mp3";
                                convertWAVToMP3(ringtoneStoreMusicDir + "TTTT.wav", strTempMusicPath);
                            }
                            else if ( File.Exists(ringtoneStoreMusicDir + "TEMP.mp3") )
                                    File.Delete(ringtoneStoreMusicDir + "TEMP.mp3");
                        }

                        // The player gets the original path, or TEMP.mp3 for a VBR MP3.
                        objMusicPlayer.openMusicFile(strTempMusicPath);
                        
                        openNewMusicFileProcedure();

                        //Set flag that music has not edited yet
                        boolMusicHasEdited = false;

                        //Update form text
                        txtBoxOriginalFile.Text = pathSoundFile;
                        originalFilePath = txtBoxOriginalFile.Text;

                        boolCanDisposeRingTone  = false;
                        boolSaveRingTone        = false;

                        // Playback waits until the finally block below has hidden the waiting
                        // dialog.
                        ringtonePlay = true;
                    }
                    else
                    {
                        // A modal loop disables the forms already open: the warning waits for the
                        // waiting dialog's, or no click or key would reach it.
                        while( !objWaiting.Visible )
                            System.Threading.Thread.Sleep(Global.WAITINGSLEEP);
                        MessageBox.Show(Global.Text_FormatNotSupported, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Global.boolCanShowRingTonePanel = false;
                    }

                    try
                    {
                        if ( File.Exists(strTmp) )
                            File.Delete(strTmp);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("32.1 = " + ex.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in opening, copying or parsing is reported to the user as an
                    // unsupported format; the warning too waits for the waiting dialog's modal loop.
                    while( !objWaiting.Visible )
                        System.Threading.Thread.Sleep(Global.WAITINGSLEEP);
                    MessageBox.Show(Global.Text_FormatNotSupported, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Global.boolCanShowRingTonePanel = false;

                    Console.WriteLine("32 =" + ex.ToString());
                    Global.writeLog("threadStartOpenFile() : " + ex.ToString() );
                }
                finally
                {
                    while( !objWaiting.Visible )
                        System.Threading.Thread.Sleep(Global.WAITINGSLEEP);
                    objWaiting.Visible = false;
                }                

                // btnPlayMusic_Click runs here on this worker thread, with a null sender and null
                // arguments.
                if( ringtonePlay )
                    btnPlayMusic_Click(null, null);
            
                GC.Collect();
            }
        }
        #endregion

    }
}
