using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Arbingersys.Audio.Aumplib;
using AxMidifileLib;
using RingTonEditor.Library.MusicClass;
using RingTonEditor.Library.MusicClass.MusicFile;
using RingTonEditor.Waiting;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Summary description for RingTonePanel.
    /// </summary>
    public partial class RingTonePanel
    {
        private System.ComponentModel.IContainer components;

        private RingToneTextBox txtBoxOriginalFile;
        private RingToneTextBox txtBoxFile;
        private RingToneTextBox txtBoxDuration;
        private RingToneTextBox txtBoxTime;
        private RingToneTextBox txtBoxStartCut;
        private RingToneTextBox txtBoxStopCut;
        private RingTonePictureBox picBoxWave;
        private RingTonePictureBox picBoxTimeLine;
        private RingToneButton btnOpenFile;
        private RingToneButton btnPlayMusic;
        private RingToneButton btnPauseMusic;
        private RingToneButton btnStopMusic;
        private RingToneButton btnReplayMusic;
        private RingToneButton btnCutMusic;
        private RingToneButton btnDeleteMusic;
        private RingToneButton btnSaveMusic;
        private RingToneButton btnStartCut;
        private RingToneButton btnStopCut;
        private RingToneButton btnStartCutShiftUp;
        private RingToneButton btnStartCutShiftDown;
        private RingToneButton btnStopCutShiftUp;
        private RingToneButton btnStopCutShiftDown;
        private RingToneButton btnInitialStartPos;
        private RingToneButton btn64kbps;
        private VolumeScrollBar objVolumeScrollBar;
        private MidiPanel midiPanel1;
        private System.Windows.Forms.Timer timerCutMusic;
        private ToolTip toolTip1;

        private MusicPlayer objMusicPlayer = new MusicPlayer();
        private AxMidifile objAxMidifile;
        private WaveFile objWaveFile;
        private MP3File objMP3File;
        private WaitingForm objWaiting;
        private Aumpel audioConverter = new Aumpel();
        private Aumpel.soundFormat inputFileFormat;
        private Aumpel.soundFormat outputFileFormat;
        private MidiTrack[] midiTrack = new MidiTrack[0];
        private double unitTime;
        private Thread playMusicThread;

        private string pathSoundFile = string.Empty;
        private string saveFilePath = string.Empty;
        private string originalFilePath = string.Empty;
        private string defaultSoundPath;
        private string ringtoneStoreMusicDir;

        private bool boolIsPause = false;
        private bool boolReplay = false;
        // The thread functions do their work only while their flag is set.
        private bool boolStartPlayMusicThread = true;
        private bool boolStartOpenFileThread = true;
        private bool boolStartCutMusicThread = true;
        private bool boolStartDeleteMusicThread = true;
        private bool boolStartSaveMusicThread = true;
        private bool boolMusicHasEdited = false;
        private bool boolCanDisposeRingTone = false;
        private bool boolSaveRingTone = false;
        private bool boolChangeSoundPath = false;
        private bool boolHighLight = false;
        private bool boolDrawTimeLine = true;

        private double doubleCurrentPos;
        private double doubleInitPos;
        private double doubleStopPos;
        private double musicCurrentLocation;
        private double musicStopLocation;
        private double secondsPerPixel;
        private int intStartX;
        private int intEndX;

        private Bitmap bitmapWaveCurve;
        private Bitmap bitmapHighLight;
        private Bitmap timeLineImage;
        private Bitmap imgReplayBtn;
        private Bitmap imgNonReplayBtn;

        public RingTonePanel()
        {
            InitializeComponent();

            defaultSoundPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            if (defaultSoundPath == string.Empty || !Directory.Exists(defaultSoundPath))
                defaultSoundPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            // The working folder of the temporary and edited files; names are appended to it.
            ringtoneStoreMusicDir = Path.Combine(Global.AppDataDir, "RingTone") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(ringtoneStoreMusicDir);
        }

        public bool CanDisposeRingTone
        {
            get { return boolCanDisposeRingTone; }
            set { boolCanDisposeRingTone = value; }
        }

        public bool IsSaveRingTone
        {
            get { return boolSaveRingTone; }
            set { boolSaveRingTone = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private RingToneButton newButton(string name, string text, int x, int y, int width, EventHandler click)
        {
            RingToneButton button = new RingToneButton();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(x, y);
            button.Size = new Size(width, 26);
            button.Click += click;
            button.ImageAlign = ContentAlignment.MiddleLeft;
            Controls.Add(button);
            return button;
        }

        private RingToneTextBox newTextBox(string name, int x, int y, int width)
        {
            RingToneTextBox textBox = new RingToneTextBox();
            textBox.Name = name;
            textBox.Location = new Point(x, y);
            textBox.Size = new Size(width, 22);
            textBox.ReadOnly = true;
            Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            this.btnOpenFile = newButton("btnOpenFile", "Open...", 8, 8, 80, new EventHandler(this.btnOpenFile_Click));
            this.txtBoxOriginalFile = newTextBox("txtBoxOriginalFile", 96, 10, 536);
            this.txtBoxFile = newTextBox("txtBoxFile", 96, 38, 436);
            this.txtBoxDuration = newTextBox("txtBoxDuration", 540, 38, 92);

            this.picBoxTimeLine = new RingTonePictureBox();
            this.picBoxTimeLine.Name = "picBoxTimeLine";
            this.picBoxTimeLine.Location = new Point(16, 68);
            this.picBoxTimeLine.Size = new Size(608, 22);
            this.picBoxTimeLine.BackColor = Color.White;
            this.picBoxTimeLine.Paint += new PaintEventHandler(this.picBoxTimeLine_Paint);
            this.Controls.Add(this.picBoxTimeLine);

            this.picBoxWave = new RingTonePictureBox();
            this.picBoxWave.Name = "picBoxWave";
            this.picBoxWave.Location = new Point(16, 92);
            this.picBoxWave.Size = new Size(608, 128);
            this.picBoxWave.BackColor = Color.Black;
            this.picBoxWave.Paint += new PaintEventHandler(this.picBoxWave_Paint);
            this.picBoxWave.MouseDown += new MouseEventHandler(this.picBoxWave_MouseDown);
            this.picBoxWave.MouseMove += new MouseEventHandler(this.picBoxWave_MouseMove);
            this.picBoxWave.MouseUp += new MouseEventHandler(this.picBoxWave_MouseUp);
            this.Controls.Add(this.picBoxWave);

            this.btnPlayMusic = newButton("btnPlayMusic", "Play", 8, 230, 64, new EventHandler(this.btnPlayMusic_Click));
            this.btnPauseMusic = newButton("btnPauseMusic", "Pause", 76, 230, 64, new EventHandler(this.btnPauseMusic_Click));
            this.btnStopMusic = newButton("btnStopMusic", "Stop", 144, 230, 64, new EventHandler(this.btnStopMusic_Click));
            this.btnReplayMusic = newButton("btnReplayMusic", "Replay", 212, 230, 80, new EventHandler(this.btnReplayMusic_Click));
            this.txtBoxTime = newTextBox("txtBoxTime", 300, 232, 92);
            this.objVolumeScrollBar = new VolumeScrollBar();
            this.objVolumeScrollBar.Name = "objVolumeScrollBar";
            this.objVolumeScrollBar.Location = new Point(412, 234);
            this.objVolumeScrollBar.Size = new Size(220, 20);
            this.Controls.Add(this.objVolumeScrollBar);

            this.btnStartCut = newButton("btnStartCut", "Start cut", 8, 264, 80, new EventHandler(this.btnStartCut_Click));
            this.btnStartCutShiftDown = newButton("btnStartCutShiftDown", "<", 92, 264, 28, new EventHandler(this.btnStartCutShiftDown_Click));
            this.btnStartCutShiftUp = newButton("btnStartCutShiftUp", ">", 124, 264, 28, new EventHandler(this.btnStartCutShiftUp_Click));
            this.txtBoxStartCut = newTextBox("txtBoxStartCut", 156, 266, 92);
            this.btnStopCut = newButton("btnStopCut", "Stop cut", 256, 264, 80, new EventHandler(this.btnStopCut_Click));
            this.btnStopCutShiftDown = newButton("btnStopCutShiftDown", "<", 340, 264, 28, new EventHandler(this.btnStopCutShiftDown_Click));
            this.btnStopCutShiftUp = newButton("btnStopCutShiftUp", ">", 372, 264, 28, new EventHandler(this.btnStopCutShiftUp_Click));
            this.txtBoxStopCut = newTextBox("txtBoxStopCut", 404, 266, 92);
            this.btnInitialStartPos = newButton("btnInitialStartPos", "Clear range", 512, 264, 120, new EventHandler(this.btnInitialStartPos_Click));

            this.btnCutMusic = newButton("btnCutMusic", "Cut", 8, 298, 80, new EventHandler(this.btnCutMusic_Click));
            this.btnDeleteMusic = newButton("btnDeleteMusic", "Delete", 92, 298, 80, new EventHandler(this.btnDeleteMusic_Click));
            this.btnSaveMusic = newButton("btnSaveMusic", "Save...", 176, 298, 80, new EventHandler(this.btnSaveMusic_Click));
            this.btn64kbps = newButton("btn64kbps", "64 kbps", 260, 298, 80, new EventHandler(this.btn64kbps_Click));

            // Kept hidden: the MIDI control inside it must never get a window handle.
            this.midiPanel1 = new MidiPanel();
            this.midiPanel1.Name = "midiPanel1";
            this.midiPanel1.Visible = false;
            this.Controls.Add(this.midiPanel1);

            this.timerCutMusic = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new ToolTip(this.components);

            this.AllowDrop = true;
            this.Name = "RingTonePanel";
            this.Size = new Size(640, 334);
            this.Load += new EventHandler(this.RingTonePanel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
