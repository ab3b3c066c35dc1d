using System;
using System.IO;
using RingTonEditor.Library.MusicClass.MusicFile;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        /// <summary>
        /// Set while threadStartCutMusic runs for a delete: it then removes the range instead of
        /// keeping it.
        /// </summary>
        private bool boolDeleteMusic = false;

        #region threadStartDeleteMusic()
        /// <summary>
        /// Removes the range between the start and stop cut through the cut's own steps, writing
        /// TTTT.mp3, TTTT.wav or TTTT.mid and reopening it.
        /// </summary>
        private void threadStartDeleteMusic()
        {
            if (boolStartDeleteMusicThread)
            {
                boolDeleteMusic = true;
                try
                {
                    threadStartCutMusic();
                }
                finally
                {
                    boolDeleteMusic = false;
                }
            }
        }
        #endregion

        #region textToSeconds()
        /// <summary>
        /// Reads "m : ss.ss" as displayTime writes it.
        /// </summary>
        private double textToSeconds(string strTime)
        {
            string[] arrTime = strTime.Trim().Split(':');
            return int.Parse(arrTime[0]) * 60 + double.Parse(arrTime[1]);
        }
        #endregion

        #region deleteWaveFile()
        /// <summary>
        /// Writes a WAV from the header of objWaveFile and the samples before the start and after
        /// the stop cut.
        /// </summary>
        private void deleteWaveFile(string strOutputFile)
        {
            try
            {
                int intChannels = Math.Max(1, (int)objWaveFile.Format.Channels);
                double samplesPerSecond = objWaveFile.Format.AverageBytesPerSec * 8.0 / objWaveFile.Format.BitsPerSample;
                // Whole sample frames, so the channels stay in order.
                int intStartPos = (int)(textToSeconds(txtBoxStartCut.Text) * samplesPerSecond) / intChannels * intChannels;
                int intStopPos = (int)(textToSeconds(txtBoxStopCut.Text) * samplesPerSecond) / intChannels * intChannels;
                if (txtBoxStopCut.Text == txtBoxDuration.Text)
                    intStopPos = objWaveFile.Data.NumSamples;
                intStopPos = Math.Min(intStopPos, objWaveFile.Data.NumSamples);
                int intDataSize = (objWaveFile.Data.NumSamples - (intStopPos - intStartPos)) * 2;

                using (BinaryWriter bWriter = new BinaryWriter(new FileStream(strOutputFile, FileMode.Create)))
                {
                    bWriter.Write(objWaveFile.Riff.RiffID);
                    bWriter.Write(4 + 8 + objWaveFile.Format.FmtSize + 8 + intDataSize + objWaveFile.RemainData.Size);
                    bWriter.Write(objWaveFile.Riff.RiffFormat);
                    bWriter.Write(objWaveFile.Format.FmtID);
                    bWriter.Write(objWaveFile.Format.FmtSize);
                    bWriter.Write(objWaveFile.Format.FmtTag);
                    bWriter.Write(objWaveFile.Format.Channels);
                    bWriter.Write(objWaveFile.Format.SamplesPerSec);
                    bWriter.Write(objWaveFile.Format.AverageBytesPerSec);
                    bWriter.Write(objWaveFile.Format.BlockAlign);
                    bWriter.Write(objWaveFile.Format.BitsPerSample);
                    bWriter.Write(new byte[objWaveFile.Format.FmtSize - 16]);
                    bWriter.Write(objWaveFile.Data.DataID);
                    bWriter.Write(intDataSize);
                    for (int i = 0; i < objWaveFile.Data.NumSamples; i++)
                        if (i < intStartPos || i >= intStopPos)
                            bWriter.Write(objWaveFile.Data[i]);
                    for (int i = 0; i < objWaveFile.RemainData.Size; i++)
                        bWriter.Write(objWaveFile.RemainData[i]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("56 =" + ex.ToString());
                Global.writeLog("deleteWaveFile(string strOutputFile) : " + ex.ToString());
            }
        }
        #endregion

        #region deleteMP3File()
        /// <summary>
        /// Copies the frames before the start cut and from the stop cut on, by the cut's frame
        /// index of about 0.026 s a frame; like the cut, it leaves out frame 0.
        /// </summary>
        private void deleteMP3File(string strInputFile, string strOutputFile)
        {
            try
            {
                int startPos = (int)(textToSeconds(txtBoxStartCut.Text) / 0.026);
                int stopPos = (int)(textToSeconds(txtBoxStopCut.Text) / 0.026);

                using (FileStream inputFile = objMP3File.getMP3FileStream(strInputFile))
                using (FileStream outFile = new FileStream(strOutputFile, FileMode.Create))
                {
                    if (startPos > 1)
                        copyBytes(inputFile, outFile, objMP3File.Position(1), objMP3File.Position(startPos));
                    if (txtBoxStopCut.Text != txtBoxDuration.Text && stopPos < objMP3File.Length)
                        copyBytes(inputFile, outFile, objMP3File.Position(stopPos), inputFile.Length);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("57 =" + ex.ToString());
                Global.writeLog("deleteMP3File(string strInputFile, string strOutputFile) : " + ex.ToString());
            }
        }

        private void copyBytes(FileStream inputFile, FileStream outFile, long longFrom, long longTo)
        {
            byte[] buffer = new byte[(int)Math.Max(0, longTo - longFrom)];
            inputFile.Position = longFrom;
            int intRead = inputFile.Read(buffer, 0, buffer.Length);
            outFile.Write(buffer, 0, intRead);
        }
        #endregion

        #region deleteMidiFile()
        /// <summary>
        /// Deletes the messages inside the range through the Midifile control and moves the later
        /// ones earlier by the range's length, then saves to strOutputFile.
        /// </summary>
        private void deleteMidiFile(string strOutputFile)
        {
            try
            {
                double startCut = textToSeconds(txtBoxStartCut.Text);
                double stopCut = textToSeconds(txtBoxStopCut.Text);
                double rangeTicks = (stopCut - startCut) / this.unitTime;

                // Tracks and messages are counted from 1, as readMidiInfo fills midiTrack.
                for (int trackNo = 1; trackNo < midiTrack.Length; trackNo++)
                {
                    int msgCounter = 0;
                    double ticks = 0, keptTicks = 0;
                    for (int noteNo = 1; noteNo < midiTrack[trackNo].mMidiNote.Length; noteNo++)
                    {
                        MidiNote note = midiTrack[trackNo].mMidiNote[noteNo];
                        ticks += Math.Max(0, note.deltaTime);
                        objAxMidifile.TrackNumber = (short)trackNo;
                        objAxMidifile.MessageNumber = noteNo - msgCounter;

                        // End of Track stays, whatever its time.
                        bool endOfTrack = note.byteMessage == 0xFF && note.byteData1 == 0x2F;
                        if (note.actualTime >= startCut && note.actualTime < stopCut && !endOfTrack)
                        {
                            objAxMidifile.Action = 8;
                            msgCounter++;
                            continue;
                        }

                        double newTicks = note.actualTime >= stopCut ? ticks - rangeTicks : ticks;
                        int intTime = (int)Math.Round(Math.Max(0, newTicks - keptTicks));
                        if (intTime != objAxMidifile.Time)
                        {
                            objAxMidifile.Time = intTime;
                            objAxMidifile.Action = 7;
                        }
                        keptTicks += intTime;
                    }
                }

                objAxMidifile.Action = 2;
                if (File.Exists(strOutputFile))
                    File.Delete(strOutputFile);
                objAxMidifile.Filename = strOutputFile;
                objAxMidifile.Action = 11;
                objAxMidifile.Action = 2;
            }
            catch (Exception ex)
            {
                Console.WriteLine("58 =" + ex.ToString());
                Global.writeLog("deleteMidiFile(string strOutputFile) : " + ex.ToString());
            }
        }
        #endregion
    }
}
