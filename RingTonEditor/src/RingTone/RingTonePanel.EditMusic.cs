/*
 * Cuts or deletes a time range of the loaded MP3, WAV or MIDI music. The start and stop times come
 * from txtBoxStartCut and txtBoxStopCut as "minutes:seconds" text, and musicTimeLeft turns them
 * into the selected length. Both button handlers check that length before each starts a worker
 * thread and shows a modal waiting dialog. The cut worker stops playback and writes the result to
 * a TTTT file in ringtoneStoreMusicDir through the cut or delete routine for the format. It then
 * parses and reopens that file and marks the music as edited. The worker's finally block hides the
 * waiting dialog, which is what returns control to the UI thread.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using RingTonEditor.Library.MusicClass.MusicFile;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        #region musicTimeLeft()
        /// <summary>
        /// This function will calc the time left while user cutron or deleteRon
        /// Returned in seconds.hundredth (that is what the pictureBox used)
        /// </summary>
        private double musicTimeLeft()
        {
            // Stays 0 when the range is collapsed, when paused, when a field is empty or when
            // parsing throws, so callers that compare against one second refuse the edit.
            double dblRetValue = 0;
            try
            {
                //In case user cut back to original length
                if( intStartX == intEndX )
                    dblRetValue = 0;
                else
                    //This part of the code to verify the Start and Stop time are not set to default.
                if ( !boolIsPause && (txtBoxDuration.Text != string.Empty && txtBoxStartCut.Text != string.Empty && txtBoxStopCut.Text != string.Empty) )
                {
                    string[] arrTime = txtBoxStartCut.Text.Trim().Split(':');
                    // Text such as "1 : 30.50" splits at the colon into minutes and seconds, and
                    // the parse calls accept the surrounding spaces, giving 1*60 + 30.5 = 90.5
                    // seconds.
                    double startCut  = int.Parse(arrTime[0])*60 + double.Parse(arrTime[1]);

                    string [] arrTime1 = txtBoxStopCut.Text.Trim().Split(':');
                    double stopCut   = int.Parse(arrTime1[0])*60 + double.Parse(arrTime1[1]);

                    // For example, start 0:10.00 and stop 0:25.50 give 15.5 seconds. A stop before
                    // the start gives a negative value, which the callers' < 1 check also rejects.
                    dblRetValue = stopCut - startCut;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("39 =" + ex.ToString());
                Global.writeLog("musicTimeLeft() : " + ex.ToString() );
			}
            return dblRetValue;
        }
        #endregion

        #region btnCutMusic_Click()
        /// <summary>
        /// Refuses a selection under one second with a warning. Otherwise it runs
        /// threadStartCutMusic on its own thread and blocks the UI in the waiting dialog until that
        /// thread hides it.
        /// </summary>
        private void btnCutMusic_Click(object sender, System.EventArgs e)
        {
            try
            {
                if( txtBoxStartCut.Text == string.Empty || txtBoxStopCut.Text == string.Empty )
                    return;

                //Set Cut range one seconds
                if( musicTimeLeft() < 1 )
                {
                    MessageBox.Show(Global.Text_MP3MinCut, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The dialog object must exist before the thread starts, because the thread's
                // finally block polls objWaiting.Visible and then hides the dialog to end
                // ShowDialog.
                objWaiting = new RingTonEditor.Waiting.WaitingForm();
                Thread cutMusic = new Thread( new ThreadStart(threadStartCutMusic));
                cutMusic.Name = "CutMusic_Thread";
                cutMusic.Start();   
                
                // If the worker has already returned, which it does at once when
                // boolStartCutMusicThread is false, the dialog is not shown, since nothing would
                // be left to hide it.
                if( cutMusic.IsAlive )
                    objWaiting.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine("40 =" + ex.ToString());
                Global.writeLog("btnCutMusic_Click(object sender, System.EventArgs e) : " + ex.ToString() );
			}
        }
        #endregion

        #region threadStartCutMusic()
        /// <summary>
        /// Keeps only the range between the start and stop cut and writes it to TTTT.mp3, TTTT.wav
        /// or TTTT.mid in ringtoneStoreMusicDir, then reopens that file. For a delete
        /// (boolDeleteMusic) it removes the range instead.
        /// </summary>
        private void threadStartCutMusic()
        {
            // When the flag is false the method does nothing, and this thread never hides the
            // waiting dialog.
            if ( boolStartCutMusicThread )
            {
                try
                {
                    // Playback and the player are reset before any file is replaced. The edited
                    // file is reopened in objMusicPlayer at the end.
                    terminatePlayMusicThread();
                    resetMusicPlayerObj();

                    // An unknown type returns here. The finally block still runs and hides the
                    // waiting dialog.
                    FileType eType = checkMusicFileType(txtBoxFile.Text);
                    if( eType == FileType.UNKNOWN )
                        return;

                    string strTmpFileName = string.Empty;
				    switch ( eType )
				    {
					    case FileType.MP3:
						    strTmpFileName = "TTTT.mp3";
						    try
						    {
#region Bypass the current deleted/cut music for RingTonePanel backup mechanism 
							    // The current file is copied before TTTT.mp3 is deleted below. So
							    // if the current file is that earlier output, its content survives
							    // in both backups.
							    File.Copy(txtBoxFile.Text, ringtoneStoreMusicDir + "TTTT_Bak.mp3", true);
							    File.Copy(ringtoneStoreMusicDir + "TTTT_Bak.mp3", ringtoneStoreMusicDir + "TTTT_Bak0.mp3", true);
			
							    //Clear the previous TTTT.mp3 & TTTT.wav files
							    try
							    {
								    if ( File.Exists( ringtoneStoreMusicDir + "TTTT.mp3") )
								    {
									    //To prevent the file to be removed accidentially.
									    TouchFile( ringtoneStoreMusicDir + "TTTT.mp3", ringtoneStoreMusicDir + "XXXX" );
									    File.Delete( ringtoneStoreMusicDir + "TTTT.mp3");
									    File.Delete( ringtoneStoreMusicDir + "TTTT.wav");
								    }
							    }
							    catch (Exception ex)
							    {
								    Console.WriteLine("Cut 3 = " + ex.ToString());
								    Global.writeLog("threadStartCutMusic() | 0 : " + ex.ToString() );
							    }
#endregion

							    //The music file has cut
							    readMP3File( ringtoneStoreMusicDir +
								    "TTTT_Bak.mp3");
							    // readMP3File is given the first backup, and the cut or delete
							    // reads the second, a byte-for-byte copy of the same file.
							    if ( boolDeleteMusic )
								    deleteMP3File( ringtoneStoreMusicDir + "TTTT_Bak0.mp3", ringtoneStoreMusicDir + strTmpFileName);
							    else
							    cutMP3File( ringtoneStoreMusicDir + "TTTT_Bak0.mp3", ringtoneStoreMusicDir + strTmpFileName);

							    //Clean up the backup file.
							    if ( File.Exists( ringtoneStoreMusicDir + "TTTT_Bak.mp3"))
								    File.Delete( ringtoneStoreMusicDir + "TTTT_Bak.mp3");

							    //Clean up the backup file.
							    if ( File.Exists( ringtoneStoreMusicDir + "TTTT_Bak0.mp3"))
								    File.Delete( ringtoneStoreMusicDir + "TTTT_Bak0.mp3");
						    }
						    catch (Exception ex)
						    {
							    // Any failure in the MP3 branch is only logged. If no TTTT.mp3 was
							    // written, the reload below is skipped.
							    Console.WriteLine("41 =threadStartCutMusic ERROR, MP3 = " + ex.ToString());
							    Global.writeLog("threadStartCutMusic() | 1 : " + ex.ToString() );
						    }
						    break;
                        
					    case FileType.WAV:
						    strTmpFileName = "TTTT.wav";
						    // The WAV cut reads from objWaveFile, already parsed when the file was
						    // opened or last cut, so no backup copy is needed. An earlier output is
						    // cleared, so a cut that writes nothing doesn't reload it.
						    if ( File.Exists( ringtoneStoreMusicDir + strTmpFileName ) )
							    File.Delete( ringtoneStoreMusicDir + strTmpFileName );
						    if ( boolDeleteMusic )
							    deleteWaveFile(ringtoneStoreMusicDir + strTmpFileName );
						    else
						    cutWaveFile(ringtoneStoreMusicDir + strTmpFileName );
						    break;

					    case FileType.MIDI:
						    strTmpFileName = "TTTT.mid";
						    try
						    {
							    // Copying first keeps the MIDI branch working if the current file
							    // is TTTT.mid itself, which is deleted next.
							    File.Copy(txtBoxFile.Text, ringtoneStoreMusicDir + "TTTT_Bak.mid", true);
            
			                    //Clear the previous TTTT.mid file
			                    if ( File.Exists( ringtoneStoreMusicDir + "TTTT.mid") )
				                    File.Delete( ringtoneStoreMusicDir + "TTTT.mid");
			                    
							    // The cut and delete routines get only the output path, so they
							    // work from what readMidiFile loaded here.
							    readMidiFile( ringtoneStoreMusicDir + "TTTT_Bak.mid" );
							    if ( boolDeleteMusic )
								    deleteMidiFile( ringtoneStoreMusicDir + strTmpFileName );
							    else
							    cutMidiFile( ringtoneStoreMusicDir + strTmpFileName );

							    //Clean up the backup file.
							    if ( File.Exists( ringtoneStoreMusicDir + "TTTT_Bak.mid"))
								    File.Delete( ringtoneStoreMusicDir + "TTTT_Bak.mid");

						    }
						    catch (Exception ex)
						    {
							    Console.WriteLine("42 =" + ex.ToString());
							    Global.writeLog("threadStartCutMusic() | 2 : " + ex.ToString() );
						    }
						    break;
				    }

                    // The editor reloads only when the chosen branch produced its TTTT output. A
                    // range that yields nothing leaves the current music loaded, and only the
                    // dialog is hidden.
                    if( File.Exists( ringtoneStoreMusicDir + strTmpFileName ) )
                    {
                        setButtonsDisable();

					    // For TTTT.mp3 this is ringtoneStoreMusicDir + "TTTT_TempFile.mp3". The
					    // format is parsed from this copy while the player opens the TTTT file
					    // itself, and the copy is deleted afterwards.
					    string strTmp = ringtoneStoreMusicDir + Path.GetFileNameWithoutExtension(strTmpFileName) + "_TempFile" + Path.GetExtension(strTmpFileName);
					    try
					    {
						    if ( File.Exists(strTmp) )
							    File.Delete(strTmp);
					    }
					    catch (Exception ex)
					    {
						    Console.WriteLine("43.0 = " + ex.ToString());
					    }

					    File.Copy( ringtoneStoreMusicDir + strTmpFileName, strTmp, true);
                        
                        readMusicFileFormat(eType, strTmp);

                        objMusicPlayer.openMusicFile(ringtoneStoreMusicDir + strTmpFileName);

                        openNewMusicFileProcedure();

                        // The "*" is appended once. The first edit stores for example "song.mp3*"
                        // back into originalFilePath, and later edits only redisplay it.
                        if( !boolMusicHasEdited )
                        {
                            //After editing, add (*) to remind the user wait to save the music file
                            boolMusicHasEdited = true;

                            txtBoxOriginalFile.Text = originalFilePath + "*";
                            originalFilePath = txtBoxOriginalFile.Text;
                        }
                        else
                            txtBoxOriginalFile.Text = originalFilePath;
                                                    
                        // These are the same two flags that threadStartOpenFile clears for a
                        // freshly opened file. Here the save flag is raised.
                        boolCanDisposeRingTone   = false;
                        boolSaveRingTone   = true;
                        
                        try
                        {
                            if ( File.Exists(strTmp) )
                                File.Delete(strTmp);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("43.1 = " + ex.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("43 =" + ex.ToString());
                    Global.writeLog("threadStartCutMusic() | 3 : " + ex.ToString() );
				}
                finally
                {
                    // The UI thread shows the dialog after Start, so the worker waits until it is
                    // visible. Hiding it ends ShowDialog and returns control to the UI.
                    while( !objWaiting.Visible )
                        System.Threading.Thread.Sleep(Global.WAITINGSLEEP);
                    objWaiting.Visible = false;
                }                
            }
        }
        #endregion

        #region cutWaveFile()
        /// <summary>
        /// Writes a new WAV file holding the samples between the two cut times. The header fields,
        /// the samples and the trailing data are taken from objWaveFile as already parsed.
        /// </summary>
        private void cutWaveFile(string strOutputFile)
        {
            try
            {
                if( strOutputFile == string.Empty || txtBoxStartCut.Text == string.Empty || txtBoxStopCut.Text == string.Empty )
                    return;

                string[] arrTime = txtBoxStartCut.Text.Trim().Split(':');
                double startCut  = int.Parse(arrTime[0])*60 + double.Parse(arrTime[1]);

                string [] arrTime1 = txtBoxStopCut.Text.Trim().Split(':');
                double stopCut   = int.Parse(arrTime1[0])*60 + double.Parse(arrTime1[1]);

                //Set start & stop position, on whole sample frames so the channels stay in order
                int intStartPos = (int)(startCut * objWaveFile.Format.AverageBytesPerSec * 8 / objWaveFile.Format.BitsPerSample ) / objWaveFile.Format.Channels * objWaveFile.Format.Channels;
                // Seconds times bytes per second times 8, over bits per sample, gives a count of
                // sample values. Dividing and multiplying by Channels rounds it down to a whole
                // frame: 1.00002 s of 16-bit stereo at 176400 bytes per second gives 88201, stored
                // as 88200.
                int intStopPos  = (int)(stopCut * objWaveFile.Format.AverageBytesPerSec * 8 / objWaveFile.Format.BitsPerSample ) / objWaveFile.Format.Channels * objWaveFile.Format.Channels;

                //Set pointer at begining to skip 16-bit problem at first WAV.
                intStartPos = (txtBoxStartCut.Text == "0 : 00.00") ? 0 : intStartPos;
                // A stop at the full duration uses NumSamples itself rather than the value
                // computed from the parsed time.
                if( txtBoxStopCut.Text == txtBoxDuration.Text )
                	intStopPos  = objWaveFile.Data.NumSamples;
				
				//Prevent intStopPos - intStartPos = 0, as the music file will be damaged.
				if( intStopPos > intStartPos )
				{
	                //Create new Stream file        
	                FileStream wavFile = new FileStream(strOutputFile, FileMode.Create);
	                
	                try
	                {
		                BinaryWriter bWriter = new BinaryWriter(wavFile);
		                bWriter.Write(objWaveFile.Riff.RiffID);
		                // The RIFF size counts what follows it in the new file.
		                bWriter.Write(4 + 8 + objWaveFile.Format.FmtSize + 8 + (intStopPos - intStartPos) * 2 + objWaveFile.RemainData.Size);
		                // For example, FmtSize 16, 1000 samples and no remaining data give 4 + 8 +
		                // 16 + 8 + 2000 + 0 = 2036 for the RIFF size written just above.
		                bWriter.Write(objWaveFile.Riff.RiffFormat);
		                                    
		                bWriter.Write(objWaveFile.Format.FmtID);
		                bWriter.Write(objWaveFile.Format.FmtSize);
		                bWriter.Write(objWaveFile.Format.FmtTag);
		                bWriter.Write(objWaveFile.Format.Channels);
		                bWriter.Write(objWaveFile.Format.SamplesPerSec);
		                bWriter.Write(objWaveFile.Format.AverageBytesPerSec);
		                bWriter.Write(objWaveFile.Format.BlockAlign);
		                bWriter.Write(objWaveFile.Format.BitsPerSample);
		                    
		                //Fill spare if any
		                byte[] btSpare = new byte[objWaveFile.Format.FmtSize - 16];
		                // The fields written above make up the 16-byte PCM fmt body. An FmtSize of
		                // 18 adds two zero bytes, so the data chunk starts where the fmt size
		                // says.
		                bWriter.Write(btSpare);
		
		                // The data size is two bytes for each sample written.
		                uint dataSize = (uint)((intStopPos - intStartPos) * 2);
		                bWriter.Write(objWaveFile.Data.DataID);
		                bWriter.Write(dataSize);
		
		                // Copies indices from intStartPos up to, but not including, intStopPos.
		                // For example, 88200 to 176400 writes 88200 values, one second of 44.1 kHz
		                // stereo.
		                for (int i = intStartPos; i < intStopPos; i++)
			                bWriter.Write(objWaveFile.Data[i]);
		
		                // Whatever objWaveFile holds as RemainData follows the data chunk
		                // unchanged, and its size is already counted in the RIFF size.
		                for (int i = 0;i < objWaveFile.RemainData.Size; i++)
			                bWriter.Write(objWaveFile.RemainData[i]);
	                }
	                finally
	                {
		                if( wavFile != null )
			                wavFile.Dispose();
	                }
				}
            }
            catch (Exception ex)
            {
                Console.WriteLine("44 =" + ex.ToString());
                Global.writeLog("cutWaveFile(string strOutputFile) : " + ex.ToString() );
			}

        }
        #endregion

        #region cutMP3File()
        /// <summary>
        /// Copies the bytes of strInputFile from the frame at the start time through the whole
        /// frame at the stop time into strOutputFile. objMP3File supplies the frame count and the
        /// byte offsets.
        /// </summary>
        private void cutMP3File(string strInputFile, string strOutputFile)
        {
            FileStream inputFile = null;
            try
            {
                if( strInputFile == string.Empty || strOutputFile == string.Empty || txtBoxStartCut.Text == string.Empty || txtBoxStopCut.Text == string.Empty )
                    return;
            
                if( !File.Exists( strInputFile ) )
                    return;

                string[] arrTime = txtBoxStartCut.Text.Trim().Split(':');
                double startCut  = int.Parse(arrTime[0])*60 + double.Parse(arrTime[1]);

                string [] arrTime1 = txtBoxStopCut.Text.Trim().Split(':');
                double stopCut   = int.Parse(arrTime1[0])*60 + double.Parse(arrTime1[1]);

				// Seconds divided by 0.026 give the index passed to objMP3File.Position. For
				// example, 10 s gives 384, since 10 / 0.026 = 384.6 is truncated.
				int startPos = (int)(startCut/0.026);
				int stopPos  = (int)(stopCut/0.026);
				
				//Set pointer at begining to skip 16-bit problem at first MP3.
				startPos = (txtBoxStartCut.Text == "0 : 00.00") ? 1 : startPos;
				// A stop equal to the displayed duration takes the last index, Length - 1, so the
				// copy below runs to the end of the input stream.
				if( txtBoxStopCut.Text == txtBoxDuration.Text )
				    stopPos  = objMP3File.Length - 1;

                // The stream is closed in the outer finally, also when the range check below
                // writes nothing.
                inputFile = objMP3File.getMP3FileStream(strInputFile); 
                // When the stop offset is not past the start offset, no output file is created,
                // and threadStartCutMusic then skips its reload.
                if( objMP3File.Position(stopPos) > objMP3File.Position(startPos) )
                {
	                FileStream outFile = new FileStream(strOutputFile, FileMode.Create);
	                
	                try
	                {
		                inputFile.Position = objMP3File.Position(startPos);
		                // The stop frame is copied whole, up to the next frame or the end of the file.
		                long endPosition = stopPos + 1 < objMP3File.Length ? objMP3File.Position(stopPos + 1) : inputFile.Length;
		                while (inputFile.Position < endPosition)
			                outFile.WriteByte((byte)inputFile.ReadByte());
	                }
	                finally
	                {
		                if( outFile != null )
			                outFile.Dispose();
	                }
		        }
            }
            catch (Exception ex)
            {
                Console.WriteLine("45 =cutMP3File = " + ex.ToString());
                Global.writeLog("cutMP3File(string strInputFile, string strOutputFile) : " + ex.ToString() );
			}
            finally
            {
                if (inputFile != null) 
					inputFile.Close();
            }
        }
        #endregion

        #region cutMidiFile()
        /// <summary>
        /// Edits the loaded MIDI in place through objAxMidifile, one message at a time, then saves
        /// it as strOutputFile. Messages inside the range stay, non-note messages before the start
        /// are kept at time 0, and the rest are removed.
        /// </summary>
        private void cutMidiFile(string strOutputFile)
        {
            try
            {
                if( strOutputFile == string.Empty || txtBoxStartCut.Text == string.Empty || txtBoxStopCut.Text == string.Empty )
                    return;

                string[] arrTime = txtBoxStartCut.Text.Trim().Split(':');
                double startCut  = int.Parse(arrTime[0])*60 + double.Parse(arrTime[1]);

                string [] arrTime1 = txtBoxStopCut.Text.Trim().Split(':');
                double stopCut   = int.Parse(arrTime1[0])*60 + double.Parse(arrTime1[1]);

                // Both loops start at 1, so track 0 and note 0 are never touched. msgCounter
                // restarts for each track.
                for (int trackNo = 1; trackNo < midiTrack.Length; trackNo++)
                {
                    int msgCounter = 0;
                    if (midiTrack[trackNo].longNoteNo > 0)
                    {
                        for (int noteNo = 1; noteNo < midiTrack[trackNo].mMidiNote.Length; noteNo++)
                        {
                            // Stepping back one delta from the message's own time gives the time
                            // of the message before it.
                            double bkTime = midiTrack[trackNo].mMidiNote[noteNo].actualTime - midiTrack[trackNo].mMidiNote[noteNo].deltaTime * this.unitTime;
                            if ( midiTrack[trackNo].mMidiNote[noteNo].actualTime >= startCut && midiTrack[trackNo].mMidiNote[noteNo].actualTime <= stopCut && stopCut > 0)
                            {
                                objAxMidifile.TrackNumber = (short) trackNo;
                                // Each removal shifts later messages down in the control, so
                                // noteNo - msgCounter is the message's current number. After two
                                // removals, note 5 is message 3.
                                objAxMidifile.MessageNumber = noteNo - msgCounter;
                                // The test reduces to bkTime < startCut, so only a kept message
                                // whose predecessor lies before the cut gets a new delta. For
                                // example, actualTime 12 s, startCut 10 s and unitTime 0.5 give
                                // Time 4.
                                if (midiTrack[trackNo].mMidiNote[noteNo].actualTime - bkTime > midiTrack[trackNo].mMidiNote[noteNo].actualTime - startCut)
                                {
                                    objAxMidifile.Message = midiTrack[trackNo].mMidiNote[noteNo].byteMessage;
                                    objAxMidifile.Data1 = midiTrack[trackNo].mMidiNote[noteNo].byteData1;
                                    objAxMidifile.Data2 = midiTrack[trackNo].mMidiNote[noteNo].byteData2;
                                    if (bkTime == midiTrack[trackNo].mMidiNote[noteNo].actualTime)
                                    {
                                        objAxMidifile.Time = 0;
                                    }
                                    else
                                    {
                                        objAxMidifile.Time = (int) ((midiTrack[trackNo].mMidiNote[noteNo].actualTime - startCut) / this.unitTime);
                                    }
                                    objAxMidifile.Action = 7;
                                }
                                continue;
                            }
                            objAxMidifile.TrackNumber = (short) trackNo;
                            objAxMidifile.MessageNumber = noteNo - msgCounter;
                            // Status bytes 0x80 to 0x9F are MIDI note-off and note-on. Any other
                            // message before the cut is kept and, when objAxMidifile.Time is not
                            // already 0, moved to time 0 so it still applies from the new start.
                            if ((midiTrack[trackNo].mMidiNote[noteNo].byteMessage < 0x80 || midiTrack[trackNo].mMidiNote[noteNo].byteMessage > 0x9f) && (midiTrack[trackNo].mMidiNote[noteNo].actualTime < startCut))
                            {
                                if (objAxMidifile.Time != 0)
                                {
                                    objAxMidifile.Message = midiTrack[trackNo].mMidiNote[noteNo].byteMessage;
                                    objAxMidifile.Data1 = midiTrack[trackNo].mMidiNote[noteNo].byteData1;
                                    objAxMidifile.Data2 = midiTrack[trackNo].mMidiNote[noteNo].byteData2;
                                    objAxMidifile.Time = 0;
                                    objAxMidifile.Action = 7;
                                }
                                continue;
                            }
                            // && binds tighter than ||, so stopCut > 0 qualifies only the
                            // after-stop test. These messages are removed and counted in
                            // msgCounter.
                            if (midiTrack[trackNo].mMidiNote[noteNo].actualTime < startCut || midiTrack[trackNo].mMidiNote[noteNo].actualTime > stopCut && stopCut > 0)
                            {
                                objAxMidifile.Message = 0;
                                objAxMidifile.Data1 = 0;
                                objAxMidifile.Data2 = 0;
                                objAxMidifile.Time = 0;
                                objAxMidifile.Action = 8;
                                msgCounter++;
                            }
                        }
                    }
                }

                objAxMidifile.Action = 2;
			    try
			    {
				    if ( File.Exists( strOutputFile) )
					    File.Delete( strOutputFile);

				    // Any existing output was deleted just above, before the control is pointed at
				    // strOutputFile.
				    objAxMidifile.Filename = strOutputFile;
				    objAxMidifile.Action = 11;
				    objAxMidifile.Action = 2;
			    }
			    catch (Exception ex)
			    {
				    Console.WriteLine("46 =" + ex.ToString());
				    // If saving throws, the unedited source is copied to strOutputFile.
				    // threadStartCutMusic then still finds an output and reloads the unchanged
				    // music.
				    File.Copy( txtBoxFile.Text, strOutputFile, true);
				    Global.writeLog("cutMidiFile(string strOutputFile) | 0 : " + ex.ToString() );
			    }
            }
            catch (Exception ex)
            {
                Console.WriteLine("47 =" + ex.ToString());
                Global.writeLog("cutMidiFile(string strOutputFile) | 1 : " + ex.ToString() );
			}
        }
        #endregion
    
        #region btnDeleteMusic_Click()
        /// <summary>
        /// Checks two limits, then starts threadStartDeleteMusic behind the waiting dialog in the
        /// same way as btnCutMusic_Click.
        /// </summary>
        private void btnDeleteMusic_Click(object sender, System.EventArgs e)
        {
            try
            {
                if( txtBoxStartCut.Text == string.Empty || txtBoxStopCut.Text == string.Empty || txtBoxDuration.Text == string.Empty )
                    return;

                string[] arrTime = txtBoxDuration.Text.Trim().Split(':');
                // Duration text is parsed like the cut times, so "0 : 30.00" gives 30 seconds.
                double durationTime = int.Parse(arrTime[0])*60 + double.Parse(arrTime[1]);
                
                double musicTimeLeftVal = musicTimeLeft();
                if( musicTimeLeftVal < 1 )
                {
                    MessageBox.Show(Global.Text_MP3MinDel, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                
                //At least one second of music must be left after deleting
                if( (durationTime - musicTimeLeftVal) < 1 )
                {
                    // For example, a 30 s piece with 29.5 s selected would leave 0.5 s, so the
                    // delete is refused.
                    MessageBox.Show(Global.Text_MP3MinDelLeft, Global.Text_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                            
                objWaiting = new RingTonEditor.Waiting.WaitingForm();
                Thread delMusic = new Thread( new ThreadStart(threadStartDeleteMusic));
                delMusic.Name = "DeleteMusic_Thread";
                delMusic.Start();   
                
                if( delMusic.IsAlive )
                    objWaiting.ShowDialog(this);
            }
            catch (Exception ex)
            {
                Console.WriteLine("48 =" + ex.ToString());
                Global.writeLog("btnDeleteMusic_Click(object sender, System.EventArgs e) : " + ex.ToString() );
			}
        }
        #endregion

    }
}
