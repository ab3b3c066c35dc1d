/*
 * Asks whether to save. Each button stores its choice in WarningState and closes the form, and the
 * caller reads that field afterwards. Escape triggers btnCancel as the CancelButton, and any other
 * way of closing leaves the default "Cancel".
 */
using System.Windows.Forms;

namespace RingTonEditor.SaveWarning
{
	/// <summary>
	/// Asks whether to save the edited ringtone; WarningState is "Save", "NotSave" or "Cancel".
	/// </summary>
	public class SaveWarningForm : Form
	{
		private Label label1;

		private Button btnSave;

		private Button btnNotSave;

		private Button btnCancel;

		public string WarningState = "Cancel";

		public SaveWarningForm()
		{
			InitializeComponent();
		}
		#region VisualStudio

		private void InitializeComponent()
		{
			label1 = new System.Windows.Forms.Label();
			btnSave = new System.Windows.Forms.Button();
			btnNotSave = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			SuspendLayout();
			label1.Location = new System.Drawing.Point(12, 12);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(300, 40);
			label1.Text = "The ringtone has been edited. Do you want to save it?";
			btnSave.Location = new System.Drawing.Point(12, 60);
			btnSave.Name = "btnSave";
			btnSave.Size = new System.Drawing.Size(90, 28);
			btnSave.Text = "Save";
			btnSave.Click += new System.EventHandler(btnSave_Click);
			btnNotSave.Location = new System.Drawing.Point(112, 60);
			btnNotSave.Name = "btnNotSave";
			btnNotSave.Size = new System.Drawing.Size(90, 28);
			btnNotSave.Text = "Don't save";
			btnNotSave.Click += new System.EventHandler(btnNotSave_Click);
			btnCancel.Location = new System.Drawing.Point(212, 60);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(90, 28);
			btnCancel.Text = "Cancel";
			btnCancel.Click += new System.EventHandler(btnCancel_Click);
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(316, 100);
			Controls.Add(btnCancel);
			Controls.Add(btnNotSave);
			Controls.Add(btnSave);
			Controls.Add(label1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SaveWarningForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "RingtonEditor";
			ResumeLayout(false);
		}
		#endregion
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			WarningState = "Save";
			Close();
		}

		private void btnNotSave_Click(object sender, System.EventArgs e)
		{
			WarningState = "NotSave";
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			WarningState = "Cancel";
			Close();
		}
	}
}
