/*
 * Handles the loading side of a ring-tone editing panel: startup, resetting the display,
 * identifying and converting audio files, and opening a file passed in or picked by the user. To
 * open a file, the code first settles unsaved work through a save prompt, then checks the format
 * and the player's Duration. It then puts the path in pathSoundFile and starts a worker thread
 * while a modal waiting form holds the UI. Header checks sort out WAV, MP3 and MIDI files, and
 * MIDI tracks are read through objAxMidifile into midiTrack. Converters store Aumpel format codes
 * in the shared fields inputFileFormat and outputFileFormat before calling audioConverter.
 * Teardown stops the player, clears the thread flags, joins the play thread and calls
 * deleteTempFiles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Arbingersys.Audio.Aumplib;
using Arbingersys.Audio.Aumplib.MadlldlibWrapper;
using System.Text;
using RingTonEditor.Waiting;
using RingTonEditor.SaveWarning;
using RingTonEditor.Library.MusicClass.MusicFile;
using System.Security;
using MidifileLib;

namespace RingTonEditor.RingTone
{
	/// <summary>
	/// Summary description for RingTonePanel.
	/// </summary>
    public partial class RingTonePanel : System.Windows.Forms.UserControl
    {
        #region RingTonePanel_Load
        /// <summary>
        /// Runs the startup steps in a fixed order. The midifile object is fetched first because
        /// readMidiFile and readMidiInfo go through it. The INI settings are read before
        /// initScrollBar, so the scroll bar is set up with the stored volume Value already in
        /// place. An exception in any step skips every later step and is only logged, so the panel
        /// can end up partly initialised.
        /// </summary>
        private void RingTonePanel_Load(object sender, System.EventArgs e)
        {
            try
            {
                // objAxMidifile comes from midiPanel1, and every MIDI read in this class goes
                // through it.
                objAxMidifile = midiPanel1.getAxMidifile();                        

                readSettingINIFile();
                
                loadImages();                
                loadEventHandlers();
                enableConfirmSendBtn();                
                initScrollBar();
                // The handler is called directly with a null sender and null EventArgs, so it must
                // not read either of them.
                btn64kbps_Click(null, null);
                addToolTips();
            }
            catch (Exception ex)
            {
                // Each catch in this class writes the exception to the console with a numbered
                // prefix and to the log with the method's signature, so either output shows which
                // catch fired.
                Console.WriteLine("0 =" + ex.ToString());
                Global.writeLog("RingTonePanel_Load(object sender, System.EventArgs e) : " + ex.ToString());
            }
        }
        #endregion

        #region loadImages
        /// <summary>
        /// Both images are embedded manifest resources looked up by their full resource name.
        /// GetManifestResourceStream returns null for a name that does not match, Image.FromStream
        /// then throws, and the catch only logs it, leaving the image field unset. If the first
        /// image fails, the second one is not loaded either.
        /// </summary>
        private void loadImages()
        {
            try
            {
                imgReplayBtn = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("RingTonEditor.CommonImages.RingTone.replayBtn.png")));
                imgNonReplayBtn = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("RingTonEditor.CommonImages.RingTone.replayMouseDownBtn.png")));
            }
            catch (Exception ex)
            {
                Console.WriteLine("1 =" + ex.ToString());
                Global.writeLog("loadImages() : " + ex.ToString());
            }
        }
        #endregion

        #region loadEventHandlers 
        /// <summary>
        /// Called once from RingTonePanel_Load. Calling it again would attach every handler a
        /// second time, so each drag event and Disposed would run its handler twice.
        /// </summary>
        private void loadEventHandlers()
        {
            try
            {
                this.DragDrop += new System.Windows.Forms.DragEventHandler(this.RingTonePanel_DragDrop);
                this.DragEnter += new System.Windows.Forms.DragEventHandler(this.RingTonePanel_DragEnter);
                this.DragLeave += new System.EventHandler(this.RingTonePanel_DragLeave);
                this.DragOver += new System.Windows.Forms.DragEventHandler(this.RingTonePanel_DragOver);
                this.Disposed += new EventHandler(RingTonePanel_Disposed);
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("2 =" + ex.ToString());
                Global.writeLog("loadEventHandlers() : " + ex.ToString());
            }
        }
        #endregion

        #region setButtonsDisable();
        /// <summary>
        /// Empties the six text boxes and disables the cut, shift, cut-music, delete and save
        /// buttons, so nothing can act on a file that is no longer loaded. The play, pause and stop
        /// buttons are not touched here.
        /// </summary>
        private void setButtonsDisable()
        {
            try
            {
                txtBoxOriginalFile.Text = string.Empty;
                // Refresh repaints each box at once instead of waiting for the next paint message.
                txtBoxOriginalFile.Refresh();

                txtBoxFile.Text = string.Empty;
                txtBoxFile.Refresh();

                txtBoxDuration.Text = string.Empty;
                txtBoxDuration.Refresh();

                txtBoxTime.Text = string.Empty;
                txtBoxTime.Refresh();

                txtBoxStopCut.Text = string.Empty;
                txtBoxStopCut.Refresh();

                txtBoxStartCut.Text = string.Empty;
                txtBoxStartCut.Refresh();
                
                btnStartCut.EnableBtn = false;                

                btnStopCut.EnableBtn = false;                

                btnStartCutShiftUp.EnableBtn = false;                

                btnStartCutShiftDown.EnableBtn = false;

                btnStopCut.EnableBtn = false;                

                btnStopCutShiftUp.EnableBtn = false;                

                btnStopCutShiftDown.EnableBtn = false;

                btnCutMusic.EnableBtn = false;
                btnDeleteMusic.EnableBtn = false;
                btnSaveMusic.EnableBtn = false;
            
            }
            catch (Exception ex)
            {
                Console.WriteLine("3 =" + ex.ToString());
                Global.writeLog("setButtonsDisable() : " + ex.ToString());
            }
        }
        #endregion

        #region initScrollBar ()
        /// <summary>
        /// Gives the volume a range of 0 to 20. Small and large changes are both 1, so every click
        /// or page move steps exactly one of the 21 positions. The player is then handed to the
        /// scroll bar through setMusicPlayerObj.
        /// </summary>
        private void initScrollBar()
        {
            try
            {               
                objVolumeScrollBar.Maximum = 20;
                objVolumeScrollBar.Minimum = 0;                
                objVolumeScrollBar.LargeChange = 1;
                objVolumeScrollBar.SmallChange = 1;
                // Both calls receive the Value that readSettingINIFile has already set.
                objVolumeScrollBar.scrollUp(objVolumeScrollBar.Value);
                objVolumeScrollBar.scrollDown(objVolumeScrollBar.Value);
                objVolumeScrollBar.setMusicPlayerObj(objMusicPlayer);

            }
            catch (Exception ex)
            {
                Console.WriteLine("4 =" + ex.ToString());
                Global.writeLog("initScrollBar() : " + ex.ToString());
            }
        }
        #endregion

        #region readSettingINIFile
        /// <summary>
        /// Reads the stored volume and the last open and save folders from the INI file. Any
        /// exception goes to the catch, which sets volume 0 and defaultSoundPath for both folders
        /// and logs the error.
        /// </summary>
        private void readSettingINIFile()
        {
            try
            {                
                string scrollBarValue = Global.ini.IniReadValue("DIYRingTone", "scrollBarValue");                              
                pathSoundFile = Global.ini.IniReadValue("LastOpenDir", "DIYRingToneOpenLastOpenDir");
                saveFilePath = Global.ini.IniReadValue("LastOpenDir", "DIYRingToneSaveLastOpenDir");
                
                // The parse runs after both paths are read. A non-numeric entry such as "abc"
                // makes int.Parse throw, and the catch then replaces the two paths that were read
                // correctly as well.
                objVolumeScrollBar.Value = int.Parse(scrollBarValue);                
            }
            catch (Exception ex)
            {
                objVolumeScrollBar.Value = 0;                
                pathSoundFile = defaultSoundPath;
                saveFilePath = defaultSoundPath;
                Global.writeLog("readSettingINIFile: " + ex.ToString());
            }
        }
        #endregion

        #region resetWaveCurvePicture()
        /// <summary>
        /// Drops the cached wave and highlight bitmaps and turns highlighting off. Refresh then
        /// makes picBoxWave repaint at once from this cleared state.
        /// </summary>
        private void resetWaveCurvePicture()
        {
            try
            {
                boolHighLight = false;
                bitmapWaveCurve = null;
                bitmapHighLight = null;                
                picBoxWave.Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine("6 =" + ex.ToString());
                Global.writeLog("resetWaveCurvePicture() : " + ex.ToString());
            }
        }
        #endregion

        #region resetTimeLinePicture()
        /// <summary>
        /// Unlike the wave reset, this sets boolDrawTimeLine to true while it clears timeLineImage,
        /// then repaints picBoxTimeLine at once.
        /// </summary>
        private void resetTimeLinePicture()
        {
            try
            {
                boolDrawTimeLine = true;
                timeLineImage = null;               
                picBoxTimeLine.Refresh();
            }
            catch (Exception ex)
            {
                Console.WriteLine("7 =" + ex.ToString());
                Global.writeLog("resetTimeLinePicture() : " + ex.ToString());
            }
        }
        #endregion

        #region resetRingToneForm
        /// <summary>
        /// Returns the panel to its empty state: text boxes and editing buttons first, then the
        /// play position back to 0.0, then both pictures, each repainted at once. It does not stop
        /// the player or any thread.
        /// </summary>
        private void resetRingToneForm()
        {
            try
            {
                
                setButtonsDisable();                
                doubleCurrentPos = 0.0;
                resetWaveCurvePicture();
                resetTimeLinePicture();
            }
            catch (Exception ex)
            {
                Console.WriteLine("8 =" + ex.ToString());
                Global.writeLog("resetRingToneForm() : " + ex.ToString());
            }
        }
        #endregion

        #region resetMusicPlayerObj();
        /// <summary>
        /// Stops playback and then opens an empty path, replacing the loaded file. terminateAll and
        /// both open paths use the same pair of calls.
        /// </summary>
        private void resetMusicPlayerObj()
        {
            try
            {
                objMusicPlayer.stopMusic();
                objMusicPlayer.openMusicFile(string.Empty);
            }
            catch (Exception ex)
            {
                Console.WriteLine("9 =" + ex.ToString());
                Global.writeLog("resetMusicPlayerObj() : " + ex.ToString());
            }
        }
        #endregion

        #region functions to terminate the threads
        #region terminatePlayMusicThread()
        /// <summary>
        /// Stops the playback thread and waits for it. A suspended thread does not run again until
        /// Resume, so a paused thread is resumed first; otherwise the Join below would block the
        /// calling thread forever. Both flags are cleared between the Resume and the Join. If no
        /// play thread is alive, the method only clears the flags.
        /// </summary>
        private void terminatePlayMusicThread()
        {
            try
            {
                if (this.boolIsPause &&
                    (playMusicThread != null) &&
                    (playMusicThread.IsAlive))
                {
                    this.playMusicThread.Resume();
                }

                this.boolIsPause = false;
                this.boolStartPlayMusicThread = false;

                if ((playMusicThread != null) &&
                    (playMusicThread.IsAlive))
                {
                    // Join has no timeout and blocks the caller until the play thread has ended.
                    this.playMusicThread.Join();
                }                
            }
            catch (Exception ex)
            {
                Console.WriteLine("10 =" + ex.ToString());
                Global.writeLog("terminatePlayMusicThread() : " + ex.ToString());
            }
        }
        #endregion

        #region terminateStartOpenFileThread()
        /// <summary>
        /// Only clears the flag. Unlike the play thread, the open-file thread is not joined, so it
        /// may still be running when this returns.
        /// </summary>
        private void terminateStartOpenFileThread()
        {
            this.boolStartOpenFileThread = false;
        }
         #endregion

         #region terminateStartCutMusicThread()
        /// <summary>
        /// As with the open-file thread, the cut thread is only signalled through its flag and not
        /// waited for.
        /// </summary>
        private void terminateStartCutMusicThread()
        {
            this.boolStartCutMusicThread = false;
        }
         #endregion

         #region terminateStartDeleteMusicThread()
        /// <summary>
        /// The delete thread is only signalled through its flag and not waited for.
        /// </summary>
        private void terminateStartDeleteMusicThread()
        {
            this.boolStartDeleteMusicThread = false;
        }
         #endregion

         #region terminateStartSaveMusicThread()
        /// <summary>
        /// The save thread is only signalled through its flag and not waited for.
        /// </summary>
        private void terminateStartSaveMusicThread()
        {
            this.boolStartSaveMusicThread = false;
        }
        #endregion

        /// <summary>
        /// Stops timerCutMusic from raising further Tick events.
        /// </summary>
        private void disableTimerCutMusic()
        {
            this.timerCutMusic.Enabled = false;
        }

           #region terminateAll()
        /// <summary>
        /// Full teardown. The player is stopped and emptied first, then the play thread is joined,
        /// the other four threads are signalled, the cut timer is stopped, and deleteTempFiles runs
        /// last. The four signalled threads are not waited for. An exception from the two player
        /// calls skips every later step.
        /// </summary>
        private void terminateAll()
        {
            try
            {
                objMusicPlayer.stopMusic();
                objMusicPlayer.openMusicFile("");
                
                terminatePlayMusicThread();
                terminateStartOpenFileThread();
                terminateStartCutMusicThread();
                terminateStartDeleteMusicThread();
                terminateStartSaveMusicThread();

                disableTimerCutMusic();
                deleteTempFiles();
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("11 =" + ex.ToString());
                Global.writeLog("terminateAll() : " + ex.ToString());
            }
        }
         #endregion
        #endregion

        #region ReadWaveFile
        /// <summary>
        /// Puts a new WaveFile in objWaveFile and calls Read on it. A missing path returns at once
        /// and keeps the previous objWaveFile. A failing Read is only logged and leaves the new,
        /// partly read object in the field.
        /// </summary>
        private void ReadWaveFile(string strFileName)
        {
            try
            {
                if (!File.Exists(strFileName))
                {
                    return;
                }

                objWaveFile = new WaveFile(strFileName);
                objWaveFile.Read();
            }
            catch (Exception ex)
            {
                Console.WriteLine("12 =" + ex.ToString());
                Global.writeLog("ReadWaveFile(string strFileName) : " + ex.ToString());
            }
        }
         #endregion

        #region checkMP3File
        /// <summary>
        /// Returns true only when the file exists and verifyMP3HeaderBytes accepts it. A missing
        /// file, a rejected header or any exception gives false. objMP3File is created on first use
        /// and kept, and readMP3File reuses the same instance.
        /// </summary>
        private bool checkMP3File(string strFileName)
        {
            bool chk = true;
            try
            {
                if (!File.Exists(strFileName))
                {
                    return false;
                }

                if (this.objMP3File == null)
                {
                    this.objMP3File = new MP3File();                    
                }

                if (this.objMP3File.verifyMP3HeaderBytes(strFileName))
                {
                    chk = true;
                }
                else
                {
                    chk = false;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("13 =" + ex.ToString());
                chk = false;
                Global.writeLog("checkMP3File(string strFileName) : " + ex.ToString());
            }

            return chk;
        }
        #endregion

        #region readMP3File
        /// <summary>
        /// Loads header data into the shared objMP3File through readMP3HeaderBytes, creating the
        /// object if no earlier check has done so. A missing file returns without touching the
        /// object.
        /// </summary>
        private void readMP3File(string strFileName)
        {
            try
            {
                if (!File.Exists(strFileName))
                {
                    return;
                }

                if (this.objMP3File == null)
                {
                    this.objMP3File = new MP3File();
                }

                this.objMP3File.readMP3HeaderBytes(strFileName);

            }
            catch (Exception ex)
            {
                Console.WriteLine("14 =" + ex.ToString());
                Global.writeLog("readMP3File(string strFileName) : " + ex.ToString());
            }
        }
        #endregion                             

        #region ReportStatus
        /// <summary>
        /// Progress callback passed to audioConverter as an Aumpel.Reporter by the WAV-input
        /// conversions. It ignores the byte counts it receives.
        /// </summary>
        private static void ReportStatus(int totalBytes,int processedBytes,Aumpel aumpelObj)
        {          
      }
        #endregion

        #region ReportStatusMad
        /// <summary>
        /// Progress callback passed as a Callback by the MP3-to-WAV conversions. It ignores the
        /// frame and byte counts and returns true on every call.
        /// </summary>
        private static bool ReportStatusMad(uint frameCount,uint byteCount,ref mad_header mh)
        {               
            return true;
        }
        #endregion

        #region convertMusicFormat
        /// <summary>
        /// Maps a FileType pair onto Aumpel formats and runs one conversion. Only WAV to MP3 and
        /// MP3 to WAV are handled; any other pair, or a missing input file, returns without calling
        /// audioConverter. The chosen formats stay in the shared inputFileFormat and
        /// outputFileFormat fields, which the other converters also overwrite.
        /// </summary>
        private void convertMusicFormat(string inputFile, string outputFile, FileType inputFormat, FileType outputFormat)
        {
            try
            {
                if (!File.Exists(inputFile))
                {
                    return;
                }

                if (inputFormat == FileType.WAV && outputFormat == FileType.MP3)
                {
                    inputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV;
                    outputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3;
                }
                else if (inputFormat == FileType.MP3 && outputFormat == FileType.WAV)
                {
                    inputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3;
                    outputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV;
                }
                else
                {
                    return;
                }

                // WAV to MP3 uses the Convert overload that takes integer format codes and a
                // Reporter. MP3 to WAV uses the overload that takes the output format and a
                // Callback, so each direction needs its own callback type.
                if (inputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV && outputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3)
                {
                    try
                    {
                        Arbingersys.Audio.Aumplib.Aumpel.Reporter aumpelReporter = new Arbingersys.Audio.Aumplib.Aumpel.Reporter(ReportStatus);
                        this.audioConverter.Convert(inputFile, (int)inputFileFormat, outputFile, (int)outputFileFormat, aumpelReporter);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("15 =" + ex.ToString());
                        // The inner catches log with "| 0" and "| 1" and the outer one with "| 2",
                        // so the log shows which branch failed.
                        Global.writeLog("convertMusicFormat(string inputFile, string outputFile, FileType inputFormat, FileType outputFormat) | 0 : " + ex.ToString());
                    }
                }
                else if (inputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3 && outputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV)
                {
                    try
                    {
                        Callback aumpelReporter = new Callback(ReportStatusMad);
                        this.audioConverter.Convert(inputFile,outputFile,outputFileFormat,aumpelReporter);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("16 =" + ex.ToString());
                        Global.writeLog("convertMusicFormat(string inputFile, string outputFile, FileType inputFormat, FileType outputFormat) | 1 : " + ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("17 =" + ex.ToString());
                Global.writeLog("convertMusicFormat(string inputFile, string outputFile, FileType inputFormat, FileType outputFormat) | 2 : " + ex.ToString());
            }
        }
        #endregion

        #region convertPCMToWAV
        /// <summary>
        /// Converts a WAV whose data checkWAVFile reported as "PCM" or "MS_ADPCM" into a WAV
        /// through Aumpel. For any other string, inputFileFormat keeps the value the previous
        /// conversion stored there. This method does not check that inputFile exists, so a missing
        /// file is left to Convert, and its error is only logged.
        /// </summary>
        private void convertPCMToWAV(string inputFile, string outputFile, string inFileFormat)
        {
            try
            {
                if (inFileFormat == "PCM")
                {
                    inputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.PCM_16;
                }
                else if (inFileFormat == "MS_ADPCM")
                {
                    inputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MS_ADPCM;
                }

                outputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV;

                try
                {
                    Arbingersys.Audio.Aumplib.Aumpel.Reporter aumpelReporter = new Arbingersys.Audio.Aumplib.Aumpel.Reporter(ReportStatus);
                    // The output code passed is the WAV code with the bit value 2 also set, so it
                    // differs from the plain WAV code the other converters pass.
                    this.audioConverter.Convert(inputFile, (int)inputFileFormat, outputFile, (int)outputFileFormat | 2, aumpelReporter);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("18 =" + ex.ToString());
                    Global.writeLog("convertPCMToWAV(string inputFile, string outputFile, string inFileFormat) | 0 : " + ex.ToString());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("19 =" + ex.ToString());
                Global.writeLog("convertPCMToWAV(string inputFile, string outputFile, string inFileFormat) | 1 : " + ex.ToString());
            }
        }
        #endregion

        #region check wave format
        /// <summary>
        /// Reads the start of a file to sort its audio data. It returns "PCM" for compression code
        /// 1, "MS_ADPCM" for code 2 and "WAV" for any other code. It returns an empty string when
        /// the leading bytes or the chunk ID do not match, or when the file cannot be read. For
        /// example, a file whose code field holds 3 returns "WAV".
        /// </summary>
        private string checkWAVFile(string inputFilePath)
        {
            string fileFormat = string.Empty;

            try
            {
                FileInfo fileWave = new FileInfo(inputFilePath);
                // The finally below closes the stream even when reading throws. A file that cannot
                // be opened is caught by the outer catch and gives an empty string.
                FileStream stream = fileWave.OpenRead();
                try
                {
                    try
                    {
                        byte[] bytHeaderType = new byte[4];
                        // The count returned by Read is not checked. A file shorter than four
                        // bytes leaves the rest of the array at zero, which cannot match the
                        // expected non-zero values.
                        stream.Read(bytHeaderType, 0, 4);
                        if (bytHeaderType[0] == 82 &&
                            bytHeaderType[1] == 73 &&
                            bytHeaderType[2] == 70 &&
                            bytHeaderType[3] == 70)
                        {
                            // The BinaryReader reads from the same stream as the direct
                            // stream.Read calls, so both continue from a shared position. These
                            // two UInt32 reads move it from byte 4 to byte 12.
                            BinaryReader filereader = new BinaryReader(stream);

                            filereader.ReadUInt32();
                            filereader.ReadUInt32();

                            byte[] bytID = new byte[4];
                            // Bytes 12 to 15 are read as the chunk ID, and the first three of them
                            // are compared.
                            stream.Read(bytID, 0, 4);
                            if (bytID[0] == 102 && bytID[1] == 109 && bytID[2] == 116)
                            {
                                // Skips bytes 16 to 19, so the UInt16 comes from bytes 20 and 21.
                                // BinaryReader reads it little-endian, so the bytes 01 00 give 1
                                // and the result "PCM".
                                filereader.ReadUInt32();
                                int intAudioCompressionCode = filereader.ReadUInt16();
                                switch (intAudioCompressionCode)
                                {
                                    case 1:
                                        fileFormat = "PCM";
                                        break;
                                    case 2:
                                        fileFormat = "MS_ADPCM";
                                        break;
                                    default:
                                        fileFormat = "WAV";
                                        break;
                                }
                            }

                            // Closing the reader also closes the stream, so the Close in the
                            // finally then runs on a stream that is already closed, which
                            // FileStream allows.
                            filereader.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("20 =" + ex.ToString());
                        Global.writeLog("checkWAVFile(string inputFilePath) | 0 : " + ex.ToString());
                    }
                }
                finally
                {
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("21 =" + ex.ToString());
                Global.writeLog("checkWAVFile(string inputFilePath) | 1 : " + ex.ToString());
            }
            return fileFormat;
        }
        #endregion

        #region convert MP3 To WAV format
        /// <summary>
        /// Converts MP3 to WAV through the Callback overload of Convert and leaves MP3 and WAV in
        /// the shared format fields afterwards. A missing input returns without converting, and
        /// conversion errors are only logged, not raised.
        /// </summary>
        private void convertMP3ToWAV (string inputFile, string outputFile)
        {
            try
            {
                if (!File.Exists(inputFile))
                {
                    return;
                }
                
                inputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3;
                outputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV;

                if (inputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3 && outputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV)
                {
                    try
                    {
                        Callback aumpelReporter = new Callback(ReportStatusMad);
                        this.audioConverter.Convert(inputFile, outputFile, outputFileFormat, aumpelReporter);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("22 =" + ex.ToString());
                        Global.writeLog("convertMP3ToWAV(string inputFile, string outputFile) | 0 : " + ex.ToString());
                    }
                }
            
            }
            catch (Exception ex)
            {
                Console.WriteLine("23 =" + ex.ToString());
                Global.writeLog("convertMP3ToWAV(string inputFile, string outputFile) | 1 : " + ex.ToString());
            }
        }
        #endregion

        #region convertWAVToMP3 
        /// <summary>
        /// Converts WAV to MP3 through the integer-code overload with ReportStatus and leaves WAV
        /// and MP3 in the shared format fields. A missing input returns without converting, and
        /// errors are only logged.
        /// </summary>
        private void convertWAVToMP3(string inputFile, string outputFile)
        {
            try
            {
                if (!File.Exists(inputFile))
                {
                    return;
                }

                inputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV;
                outputFileFormat = Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3;
                
                if (inputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.WAV && outputFileFormat == Arbingersys.Audio.Aumplib.Aumpel.soundFormat.MP3)
                {
                    try
                    {
                        Arbingersys.Audio.Aumplib.Aumpel.Reporter aumpelReporter = new Arbingersys.Audio.Aumplib.Aumpel.Reporter(ReportStatus);
                        this.audioConverter.Convert(inputFile, (int)inputFileFormat, outputFile, (int)outputFileFormat, aumpelReporter);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("24 =" + ex.ToString());
                        Global.writeLog("convertWAVToMP3(string inputFile, string outputFile) | 0 : " + ex.ToString());
                    }
                }            
            }
            catch (Exception ex)
            {
                Console.WriteLine("25 =" + ex.ToString());
                Global.writeLog("convertWAVToMP3(string inputFile, string outputFile) | 1 : " + ex.ToString());
            }
        }
        #endregion

        #region functions of midi file
        #region check Midi file
        /// <summary>
        /// Returns true when the file starts with the four characters "MThd" and the fourth of the
        /// next four length bytes is 6. For example, "MThd" followed by 00 00 00 06 passes. The
        /// stream is opened before the try, so a path that cannot be opened throws out of this
        /// method instead of returning false. A file shorter than eight bytes gives false, either
        /// through the ID test or through the DataLength index throwing.
        /// </summary>
        private bool checkMidiFile(string srcFileName)
        {
            bool chk = false;

            //創建數據流
            FileStream filestream = new FileStream(srcFileName, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(filestream);

            try
            {
                MidiFileHeader midiFileHeader;
                midiFileHeader = new MidiFileHeader();

                midiFileHeader.HeaderType = reader.ReadChars(4);
                midiFileHeader.DataLength = reader.ReadBytes(4);

                string strChunkID = new string(midiFileHeader.HeaderType);

                // Of the four length bytes, only DataLength[3] is compared.
                if (strChunkID != "MThd" || midiFileHeader.DataLength[3] != 6)
                {
                    chk = false;
                }
                else
                {
                    chk = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("26 =" + ex.ToString());
                chk = false;
                Global.writeLog("checkMidiFile(String srcFileName) : " + ex.ToString());
            }
            finally
            {
                // Closing the reader also closes filestream.
                reader.Close();
            }

            return chk;
        }
        #endregion

        #region read Midi file
        /// <summary>
        /// Loads the file into objAxMidifile by setting Action to 2, then Filename, then Action to
        /// 1. readMidiInfo then reads the tracks from that same object, so the load has to come
        /// first. A missing file returns and keeps the MIDI data that was loaded before.
        /// </summary>
        private void readMidiFile(string strInputFile)
        {
            try
            {
                if (!File.Exists(strInputFile))
                {
                    return;
                }

                objAxMidifile.Action = 2;
                objAxMidifile.Filename = strInputFile;
                objAxMidifile.Action = 1;

                readMidiInfo();
            }
            catch (Exception ex)
            {
                Console.WriteLine("27 =" + ex.ToString());
                Global.writeLog("readMidiFile(string strInputFile) : " + ex.ToString());
            }
        }
        #endregion

        #region readMidiInfo

        /// <summary>
        /// Builds midiTrack from the file loaded in objAxMidifile. It first derives unitTime, then
        /// walks every message of every track, storing the message bytes, the delta time and the
        /// running time. Tracks and messages are numbered from 1, so both arrays are one larger
        /// than the count and index 0 stays unused. An exception part way through leaves midiTrack
        /// partly filled.
        /// </summary>
        private void readMidiInfo()
        {
            try
            {
                if (objAxMidifile.TimeFormat == TimeFormatConstants.TICKS_PER_QUARTER_NOTE)
                {
                    int intTempo = objAxMidifile.Tempo;
                    short shortTicksPerQuarterNote = objAxMidifile.TicksPerQuarterNote;
                    // Tempo is divided by 1000, then by the ticks per quarter note, then by 1000
                    // again. For example, a Tempo of 500000 with 480 ticks gives 500 / 480 / 1000
                    // ≈ 0.00104.
                    this.unitTime = intTempo / 1000.0 / shortTicksPerQuarterNote / 1000.0;
                }
                else
                {                    
                    short shortFrameRate = objAxMidifile.FrameRate;
                    short shortTicksPerFrame = objAxMidifile.TicksPerFrame;
                    // SMPTE timing: a second has the frame rate times ticks per frame ticks, so
                    // unitTime is one over that. For example, 40 ticks per frame at 24 fps gives
                    // 1 / 960 ≈ 0.00104. A FrameRate matching none of the four branches leaves
                    // unitTime at its previous value.
                    if (shortFrameRate == -232)           //24 fps
                    {
                        this.unitTime = 1.0 / (shortTicksPerFrame * 24.0);
                    }
                    else if (shortFrameRate == -231)      //25 fps
                    {
                        this.unitTime = 1.0 / (shortTicksPerFrame * 25.0);
                    }
                    else if (shortFrameRate == -227)      //29.97 fps (drop frame)                    
                    {
                        this.unitTime = 1.0 / (shortTicksPerFrame *29.0);
                    }
                    else if (shortFrameRate == -226)      //30 fps (no drop frame)
                    {
                        this.unitTime = 1.0 / (shortTicksPerFrame *30.0);
                    }
                }

                short shortNumberOfTracks = objAxMidifile.NumberOfTracks;
                // dblActualTimes keeps a running tick total for each track, starting at zero.
                double[] dblActualTimes = new double[shortNumberOfTracks + 1];

                this.midiTrack = new MidiTrack[shortNumberOfTracks + 1];

                for (int tr = 1; tr <= shortNumberOfTracks; tr++)
                {
                    objAxMidifile.TrackNumber = (short)tr;

                    int intMessageCount = objAxMidifile.MessageCount;
                    this.midiTrack[tr].mMidiNote = new MidiNote[intMessageCount + 1];

                    for (int nt = 1; nt <= intMessageCount; nt++)
                    {
                        objAxMidifile.MessageNumber = nt;
                        this.midiTrack[tr].longNoteNo = this.midiTrack[tr].longNoteNo + 1;
                        int intTime = objAxMidifile.Time;
                        
                        // Only positive delta times are added to the running total, so a zero Time
                        // keeps a message at the same time as the one before it. For example,
                        // deltas 0, 120 and 240 with a unitTime of 0.001 give actual times 0, 0.12
                        // and 0.36.
                        if (intTime > 0)
                        {
                            dblActualTimes[tr] = dblActualTimes[tr] + intTime;                            
                        }

                        this.midiTrack[tr].mMidiNote[nt].deltaTime = intTime;
                        // Message, Data1 and Data2 are cast to byte, which keeps only their low
                        // eight bits.
                        this.midiTrack[tr].mMidiNote[nt].byteMessage = (byte)objAxMidifile.Message;
                        this.midiTrack[tr].mMidiNote[nt].byteData1 = (byte)objAxMidifile.Data1;
                        this.midiTrack[tr].mMidiNote[nt].byteData2 = (byte)objAxMidifile.Data2;

                        this.midiTrack[tr].mMidiNote[nt].actualTime = dblActualTimes[tr] * this.unitTime;

                    }                  
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("28 =" + ex.ToString());
                Global.writeLog("readMidiInfo() : " + ex.ToString());
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Resets the selection to the whole wave. Playback is stopped, the shift, cut, delete and
        /// save buttons are enabled, and the start and stop marks move to the left and right edges
        /// of picBoxWave.
        /// </summary>
        private void btnInitialStartPos_Click(object sender, System.EventArgs e)
        {
            try
            {
                terminatePlayMusicThread();
                
                this.objMusicPlayer.stopMusic();
                
                btnPlayMusic.EnableBtn = true;
                btnPauseMusic.EnableBtn = false;
                btnStopMusic.EnableBtn = false;

                btnStartCutShiftUp.EnableBtn = true;
                btnStartCutShiftDown.EnableBtn = true;
                
                btnStopCutShiftUp.EnableBtn = true;
                btnStopCutShiftDown.EnableBtn = true;
                btnCutMusic.EnableBtn = true;
                btnDeleteMusic.EnableBtn = true;
                btnSaveMusic.EnableBtn = true;

                // With both ends at 0 the highlight is empty. boolHighLight is true only during
                // the next Refresh, which repaints at once, so picBoxWave is painted a single time
                // with that empty highlight before the flag is cleared again.
                this.intStartX = this.intEndX = 0;

                this.boolHighLight = true;
                this.bitmapHighLight = null;
                
                this.picBoxWave.Refresh();
                
                this.boolHighLight = false;                

                // Pixel positions are multiplied by secondsPerPixel to give the music locations.
                // For example, a 600-pixel-wide picture with secondsPerPixel 0.05 gives a
                // musicStopLocation of 30 and a musicCurrentLocation of 0.
                this.doubleInitPos = this.intStartX;
                this.doubleStopPos = this.picBoxWave.Width;
                this.doubleCurrentPos = this.doubleInitPos;
                this.musicCurrentLocation = this.doubleInitPos * this.secondsPerPixel;
                this.musicStopLocation = this.doubleStopPos * this.secondsPerPixel;

                this.txtBoxStartCut.Text = displayTime(musicCurrentLocation);
                this.txtBoxStopCut.Text = displayTime(musicStopLocation);
                // The time box shows the player's own CurrentPosition, not musicCurrentLocation.
                this.txtBoxTime.Text = displayTime(objMusicPlayer.CurrentPosition);

                this.picBoxWave.Refresh();
                this.picBoxTimeLine.Refresh();


            }
            catch (Exception ex)
            {
                Console.WriteLine("29 =" + ex.ToString());
                Global.writeLog("btnInitialStartPos_Click(object sender, System.EventArgs e) : " + ex.ToString());
            }
        }        

        #region openFile 
        /// <summary>
        /// Public entry for opening a given path. Global.boolCanShowRingTonePanel is set to true
        /// first and back to false only for an unsupported format or an over-long file; a missing
        /// path returns with it still true. Unlike btnOpenFile_Click, the format is checked before
        /// the save prompt, the form is reset before the duration check, and neither the INI folder
        /// nor boolChangeSoundPath is updated.
        /// </summary>
        public void openFile(string filepath)
        {
            try
            {
                Global.boolCanShowRingTonePanel = true;                
                if (!File.Exists(filepath))
                {
                    return;
                }

                FileType fileType = checkMusicFileType(filepath);
                if (fileType == FileType.NONE)
                {
                    MessageBox.Show(Global.Text_FormatNotSupported, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);                        
                    Global.boolCanShowRingTonePanel = false;
                    return;
                }

                // CanDisposeRingTone false means the current ring tone may not be dropped yet.
                // With IsSaveRingTone true the user chooses. "Save" runs saveRingTone and allows
                // the open only if IsSaveRingTone is false afterwards, and "NotSave" allows it.
                // "Cancel", or any other state, leaves the flag false, so nothing below runs. With
                // IsSaveRingTone false the open is allowed at once.
                if (this.CanDisposeRingTone == false)
                {
                    if (IsSaveRingTone == true)
                    {
                        SaveWarningForm SWDialog = new SaveWarningForm();
                        SWDialog.ShowDialog(this);
                        if (SWDialog.WarningState == "Save")
                        {
                            saveRingTone();
                            this.CanDisposeRingTone = false;

                            if (IsSaveRingTone == false)
                            {
                                this.CanDisposeRingTone = true;
                            }
                        }
                        else if (SWDialog.WarningState == "NotSave")
                        {
                            this.CanDisposeRingTone = true;
                        }
                        else if (SWDialog.WarningState == "Cancel")
                        {
                        }
                    }
                    else
                    {
                        this.CanDisposeRingTone = true;
                    }
                }


                if (this.CanDisposeRingTone == true)
                {
                    resetRingToneForm();

                    // The file is opened in the player only to read Duration, and both branches
                    // below empty the player again before anything else happens.
                    objMusicPlayer.openMusicFile(filepath);

                    // A file whose Duration is 1800 or more is refused with the too-long warning,
                    // after the form has already been reset.
                    if (objMusicPlayer.Duration < 1800.0)
                    {

                        objMusicPlayer.openMusicFile(string.Empty);

                        // The thread gets no argument; pathSoundFile is set to the new path before
                        // the thread starts.
                        pathSoundFile = filepath;

                        objWaiting = new WaitingForm();

                        System.Threading.Thread threadOpenFile = new System.Threading.Thread(new System.Threading.ThreadStart(threadStartOpenFile));
                        threadOpenFile.Name = "OpenMusicFile_Thread";
                        threadOpenFile.Start();

                        // ShowDialog blocks here until objWaiting is closed. If the thread has
                        // already ended by the time of this check, the dialog is not shown at all.
                        if (threadOpenFile.IsAlive)
                        {
                            objWaiting.ShowDialog(this);
                        }
                    }
                    else
                    {
                        objMusicPlayer.openMusicFile(string.Empty);
                        MessageBox.Show(Global.Text_MusicTooLong, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);                        
                        Global.boolCanShowRingTonePanel = false;
                    }

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("30 =" + ex.ToString());
                Global.writeLog("openFile(string filepath) : " + ex.ToString());
            }
        }
        #endregion

        #region btnOpenFile_Click
        /// <summary>
        /// Uses the same save prompt as openFile, but the format is checked only after the file
        /// dialog. On success the chosen folder is written to the INI file, boolChangeSoundPath
        /// becomes true, and the worker thread and waiting form run as in openFile. A cancelled
        /// dialog or an over-long file sets boolChangeSoundPath to false. An unsupported format
        /// returns and leaves pathSoundFile and boolChangeSoundPath unchanged.
        /// </summary>
        private void btnOpenFile_Click(object sender, System.EventArgs e)
        {
            try
            {
                Global.boolCanShowRingTonePanel = true;                

                if (this.CanDisposeRingTone == false)
                {
                    if (IsSaveRingTone == true)
                    {
                        SaveWarningForm SWDialog = new SaveWarningForm();
                        SWDialog.ShowDialog(this);
                        if (SWDialog.WarningState == "Save")
                        {
                            saveRingTone();
                            this.CanDisposeRingTone = false;

                            if (IsSaveRingTone == false)
                            {
                                this.CanDisposeRingTone = true;
                            }
                        }
                        else if (SWDialog.WarningState == "NotSave")
                        {                            
                            this.CanDisposeRingTone = true;
                        }
                        else if (SWDialog.WarningState == "Cancel")
                        {
                        }                        
                    }
                    else
                    {
                        this.CanDisposeRingTone = true;
                    }
                }


                if (this.CanDisposeRingTone == true)
                {
                    // An empty stored path falls back to defaultSoundPath before it is used as the
                    // dialog's starting folder.
                    if (pathSoundFile == string.Empty)
                    {
                        pathSoundFile = defaultSoundPath;
                    }

                    OpenFileDialog openFileDialog1 = new OpenFileDialog();

                    // RestoreDirectory puts the process's current directory back when the dialog
                    // closes, so picking a file does not change later relative paths.
                    openFileDialog1.RestoreDirectory = true;
                    openFileDialog1.AddExtension = true;
                    openFileDialog1.CheckFileExists = true;
                    openFileDialog1.CheckPathExists = true;
                    // After an open pathSoundFile is the file; the dialog starts in its folder.
                    openFileDialog1.InitialDirectory = File.Exists(pathSoundFile) ? Path.GetDirectoryName(pathSoundFile) : pathSoundFile;
                    openFileDialog1.Filter = RingTonEditor.Global.Text_Filter_All_MP3_MIDI_WAV;
                    openFileDialog1.DefaultExt = "*.wav";

                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        FileType fileType = checkMusicFileType(openFileDialog1.FileName);
                        if (fileType == FileType.NONE)
                        {
                            MessageBox.Show(Global.Text_FormatNotSupported, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);                            
                            return;
                        }
                        
                        // As in openFile, the player opens the file only to read Duration and is
                        // emptied again in both branches.
                        this.objMusicPlayer.openMusicFile(openFileDialog1.FileName);
                        if (objMusicPlayer.Duration < 1800.0)
                        {
                            this.objMusicPlayer.openMusicFile(string.Empty);

                            boolChangeSoundPath = true;
                            pathSoundFile = openFileDialog1.FileName;
                            // Only the folder is stored, under the key that readSettingINIFile
                            // loads into pathSoundFile at startup. In the next session that folder
                            // is not an existing file, so the dialog uses it directly as its
                            // starting folder.
                            Global.ini.IniWriteValue("LastOpenDir", "DIYRingToneOpenLastOpenDir", Path.GetDirectoryName(pathSoundFile));                            
                            

                            // Here the form is reset only after the duration check, so refusing an
                            // over-long file keeps the current display and the loaded selection.
                            resetRingToneForm();

                            objWaiting = new WaitingForm();

                            System.Threading.Thread threadOpenFile = new System.Threading.Thread(new System.Threading.ThreadStart(threadStartOpenFile));
                            threadOpenFile.Name = "OpenMusicFile_Thread";
                            threadOpenFile.Start();

                            if (threadOpenFile.IsAlive)
                            {
                                this.objWaiting.ShowDialog(this);
                            }
                        }
                        else
                        {
                            this.objMusicPlayer.openMusicFile(string.Empty);
                            boolChangeSoundPath = false;
                              
                            MessageBox.Show(Global.Text_MusicTooLong, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);                                                          
                        }
                    }
                    else
                    {
                        boolChangeSoundPath = false;
                    }

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("31 =" + ex.ToString());
                Global.writeLog("btnOpenFile_Click(object sender, System.EventArgs e) : " + ex.ToString());
            }
        }
        #endregion

    }
}
