/*
 * Controls playback of the loaded music and the moving position marker. Play starts objMusicPlayer
 * at musicCurrentLocation and a new background thread running updateTimeLine. That thread polls
 * the player every 100 ms, moves doubleCurrentPos across picBoxWave, and stops at
 * musicStopLocation, or loops back to musicCurrentLocation when boolReplay is set. Pause sets
 * boolIsPause and suspends the thread, and the next Play resumes both instead of starting over.
 * Stop calls terminatePlayMusicThread and puts the marker at 0.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        #region btnPlayMusic_Click()
        private void btnPlayMusic_Click(object sender, System.EventArgs e)
        {
            try
            {
                if( !File.Exists(txtBoxFile.Text) )
                    return;

                // When not paused, playback starts from musicCurrentLocation with the marker at
                // doubleInitPos and a fresh timeline thread. When paused, the player and the
                // suspended thread resume where they stopped.
                if ( !boolIsPause )
                {
                    doubleCurrentPos = doubleInitPos;
                    picBoxWave.Refresh();
                    picBoxTimeLine.Refresh();
                    txtBoxTime.Text = displayTime(musicCurrentLocation);
                    objMusicPlayer.setPosition(musicCurrentLocation);
                    objMusicPlayer.playMusic();
                
                    // The flag must be true before the thread starts, since updateTimeLine loops
                    // only while it holds.
                    boolStartPlayMusicThread = true;
                    threadStartPlayMusic();
                }
                else
                {
                    boolIsPause = false;
                    objMusicPlayer.playMusic();
                    
                    if( playMusicThread.IsAlive )
                        playMusicThread.Resume();
                }

                btnPlayMusic.EnableBtn      = false;
                btnPauseMusic.EnableBtn     = true;
                btnStopMusic.EnableBtn      = true;
                btnStartCutShiftUp.EnableBtn = true;
                btnStartCutShiftDown.EnableBtn = true;
                btnStopCutShiftUp.EnableBtn = true;
                btnStopCutShiftDown.EnableBtn = true;                
                btnCutMusic.EnableBtn       = true;
                btnDeleteMusic.EnableBtn    = true;
                btnSaveMusic.EnableBtn      = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("33 =" + ex.ToString());
                Global.writeLog("btnPlayMusic_Click(object sender, System.EventArgs e) : " + ex.ToString() );
			}
        }
        #endregion

        #region threadStartPlayMusic()
        /// <summary>
        /// A new thread is created for each start from the beginning. playMusicThread keeps the
        /// latest one for pause and resume.
        /// </summary>
        private void threadStartPlayMusic()
        {            
            try
            {
                playMusicThread = new Thread( new ThreadStart(updateTimeLine));
                playMusicThread.Priority = System.Threading.ThreadPriority.Highest;
                playMusicThread.Name = "PlayMusic_Thread";
                playMusicThread.Start();
            }
            catch ( Exception ex )
            {
                Console.WriteLine("34 =" + ex.ToString() );
                Global.writeLog("threadStartPlayMusic() : " + ex.ToString() );
            }
        }
        #endregion

        #region updateTimeLine()
        private void updateTimeLine()
        { 
            try
            {
                // previousPos advances only in steps of secondsPerPixel, so the marker and time
                // are redrawn about once per pixel of movement rather than on every poll.
                double previousPos = objMusicPlayer.CurrentPosition;
                double musicCurPos;
                
                while (boolStartPlayMusicThread)
                {
                    Application.DoEvents();
                    
                    if( objMusicPlayer.CurrentPosition > previousPos + secondsPerPixel  )
                    {
                        previousPos += secondsPerPixel;
                        // For example, 30 s into 60 s of music on a 600-pixel-wide wave gives
                        // position 300.
                        doubleCurrentPos = (objMusicPlayer.CurrentPosition * picBoxWave.Width) / objMusicPlayer.Duration;
                        
                        // Once the marker is past doubleStopPos, no redraw is done here.
                        if( doubleCurrentPos < doubleStopPos )                        
                        {
                            txtBoxTime.Text = displayTime(objMusicPlayer.CurrentPosition);
                            picBoxWave.Refresh();
                            picBoxTimeLine.Refresh();
                        }
                    }
                    
                    //To avoid floats comparison problem, just consider the 3 decimal places
                    musicCurPos = Math.Round(objMusicPlayer.CurrentPosition,3);
                    double musicStopLoc = Math.Round(musicStopLocation,3);
                    
                    if( !boolReplay )
                    {
                        //When played to the stop position
                        if( musicCurPos >= musicStopLoc )
                        {
                            // Without replay, reaching the stop location stops the player, pins
                            // the marker at doubleStopPos, re-enables Play and ends the loop, and
                            // with it the thread.
                            objMusicPlayer.stopMusic();
                            
                            doubleCurrentPos = doubleStopPos;
                            picBoxWave.Refresh();
                            picBoxTimeLine.Refresh();
                            
                            txtBoxTime.Text = displayTime(musicStopLocation);
                            
                            btnPlayMusic.EnableBtn      = true;
                            btnPauseMusic.EnableBtn     = false;
                            btnStopMusic.EnableBtn      = false;
                    
                            break;
                        }
                    }
                    //Replaying music
                    else
                    {
                        //When end of file replay the music either it has cut or not                        
                        if( musicCurPos == 0 || musicCurPos >= musicStopLoc )
                        {
                            // With replay, a position of 0 also counts as the end. Playback
                            // restarts at musicCurrentLocation, and previousPos is reset there so
                            // redrawing resumes from that point.
                            objMusicPlayer.stopMusic();
                            doubleCurrentPos = doubleInitPos;
                            picBoxWave.Refresh();
                            picBoxTimeLine.Refresh();
                            
                            //Display start cut time
                          	txtBoxTime.Text = displayTime(musicCurrentLocation);
                            
							//Reset the media player's position
                            objMusicPlayer.setPosition(musicCurrentLocation);
                            objMusicPlayer.playMusic();
                            
                            previousPos = musicCurrentLocation;
                        }
                    }
                                                        
                    // The 100 ms sleep sets the polling rate, so the stop check can pass the stop
                    // location by up to that much.
                    Thread.Sleep(100);
                }
            }
            catch ( Exception ex )
            {
                Console.WriteLine("35 =" + ex.ToString() );
                Global.writeLog("updateTimeLine() : " + ex.ToString() );
            }
        }
        #endregion

        #region btnPauseMusic_Click()
        private void btnPauseMusic_Click(object sender, System.EventArgs e)
        {
            try
            {
                if( !File.Exists(txtBoxFile.Text) )
                    return;
            
                // Cut and Delete are disabled while paused, and musicTimeLeft also returns 0 while
                // boolIsPause is set.
                boolIsPause                 = true;                
                objMusicPlayer.pauseMusic();
                
                // Suspending the timeline thread freezes the marker until btnPlayMusic_Click
                // resumes it.
                if( playMusicThread.IsAlive )
                    playMusicThread.Suspend();

                btnPlayMusic.EnableBtn      = true;
                btnPauseMusic.EnableBtn     = false;
                btnStopMusic.EnableBtn      = true;
                btnCutMusic.EnableBtn       = false;
                btnDeleteMusic.EnableBtn    = false;
                btnSaveMusic.EnableBtn      = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("36 =" + ex.ToString());
                Global.writeLog("btnPauseMusic_Click(object sender, System.EventArgs e) : " + ex.ToString() );
			}
        }
        #endregion
        
        #region btnStopMusic_Click()
        /// <summary>
        /// whenever call this function , rington obj will reset own start/stop pos
        /// </summary>
        private void btnStopMusic_Click(object sender, System.EventArgs e)
        {
            try
            {
                if( !File.Exists(txtBoxFile.Text) )
                    return;
            
                terminatePlayMusicThread();

                objMusicPlayer.stopMusic();
                
                txtBoxTime.Text = displayTime(objMusicPlayer.CurrentPosition);

                // Unlike the start of playback, stop puts the marker at 0 rather than
                // doubleInitPos, and the next Play starts a new timeline thread.
                doubleCurrentPos    = 0;
                picBoxWave.Refresh();
                picBoxTimeLine.Refresh();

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
            }
            catch (Exception ex)
            {
                Console.WriteLine("37 =" + ex.ToString());
                Global.writeLog("btnStopMusic_Click(object sender, System.EventArgs e) : " + ex.ToString() );
			}
        }
        #endregion

        #region btnReplayMusic_Click()
        private void btnReplayMusic_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Only flips boolReplay, which updateTimeLine reads on each poll, so the change
                // also applies to playback already running. Turning replay on shows
                // imgNonReplayBtn.
                if( boolReplay )
                {
                    boolReplay = false;

                    btnReplayMusic.setImage(imgReplayBtn);
                    btnReplayMusic.Refresh();
                }
                else
                {
                    boolReplay = true;

                    btnReplayMusic.setImage(imgNonReplayBtn);
                    btnReplayMusic.Refresh();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("38 =" + ex.ToString());
                Global.writeLog("btnReplayMusic_Click(object sender, System.EventArgs e) : " + ex.ToString() );
			}
        }
        #endregion
    }
}
