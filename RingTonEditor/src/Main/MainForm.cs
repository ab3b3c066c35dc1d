/*
 * Main window that fills itself with one RingTonePanel and, once shown, opens the file given at
 * start.
 */
using System.Windows.Forms;
using RingTonEditor.RingTone;

namespace RingTonEditor.Main
{
	/// <summary>
	/// The main window: the ringtone panel, docked.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Set by BuyForm once the licence is stored.
		/// </summary>
		public static bool licenseCompleted = false;

		private RingTonePanel ringTonePanel1;

		private string strStartFile;

		public MainForm(string strStartFile)
		{
			InitializeComponent();
			this.strStartFile = strStartFile;
		}
		#region VisualStudio

		private void InitializeComponent()
		{
			ringTonePanel1 = new RingTonEditor.RingTone.RingTonePanel();
			SuspendLayout();
			ringTonePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			ringTonePanel1.Name = "ringTonePanel1";
			ClientSize = new System.Drawing.Size(ringTonePanel1.Width, ringTonePanel1.Height);
			Controls.Add(ringTonePanel1);
			Name = "MainForm";
			Text = "RingtonEditor";
			Shown += new System.EventHandler(MainForm_Shown);
			ResumeLayout(false);
		}
		#endregion
		private void MainForm_Shown(object sender, System.EventArgs e)
		{
			// strStartFile is null when no argument was given; the path is made absolute against
			// the current directory before the panel opens it.
			if (strStartFile != null)
				ringTonePanel1.openFile(System.IO.Path.GetFullPath(strStartFile));
		}
	}
}
