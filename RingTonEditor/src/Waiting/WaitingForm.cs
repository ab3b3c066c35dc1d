using System.Windows.Forms;

namespace RingTonEditor.Waiting
{
	/// <summary>
	/// The small modal "please wait" dialog that a worker thread hides with Visible = false when
	/// its work is done.
	/// </summary>
	public class WaitingForm : Form
	{
		private Label label1;

		private readonly System.Threading.Thread ownerThread = System.Threading.Thread.CurrentThread;

		public WaitingForm()
		{
			InitializeComponent();
		}
		#region VisualStudio

		private void InitializeComponent()
		{
			label1 = new System.Windows.Forms.Label();
			SuspendLayout();
			label1.Dock = System.Windows.Forms.DockStyle.Fill;
			label1.Name = "label1";
			label1.Text = "Please wait...";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			ClientSize = new System.Drawing.Size(220, 70);
			ControlBox = false;
			Controls.Add(label1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			Name = "WaitingForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "RingtonEditor";
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// A worker thread's hide runs on the dialog's own thread; hiding the open modal dialog
		/// ends its ShowDialog through DialogResult, which Mono needs.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			if (System.Threading.Thread.CurrentThread != ownerThread)
			{
				// Visible may turn true before the window exists.
				while (!IsHandleCreated)
					System.Threading.Thread.Sleep(10);
				BeginInvoke(new MethodInvoker(delegate { SetVisibleCore(value); }));
				return;
			}
			if (!value && Modal && DialogResult == DialogResult.None)
			{
				DialogResult = DialogResult.OK;
				return;
			}
			base.SetVisibleCore(value);
		}
	}
}
