/*
 * Shows a trial-expired notice and walks the user through buying a license. Buy Now opens the
 * purchase page for the product ID. After a wait it creates an Http client and starts a 5-second
 * timer that polls the client for a license key, and the first tick relabels the button Get
 * License so the user can also poll by hand. A 16-character reply is joined to the expiry text and
 * product ID, written under key slots 1 and 2, marks MainForm as licensed and closes the form.
 */
using System.Windows.Forms;
using RingTonEditor.Library;

namespace RingTonEditor.Main
{
	public class BuyForm : Form
	{
		private Button button1;

		private System.Windows.Forms.Timer timer1;

		private System.ComponentModel.IContainer components;

		private Http http;

		private RichTextBox richTextBox1;

		private Button button2;

		private string expiry;

		private string pid;

		/// <summary>
		/// Seconds of polling counted so far; each tick adds the timer interval in seconds, here 5.
		/// </summary>
		private int retryCounter = 0;

		public BuyForm(string expiry, string pid)
		{
			InitializeComponent();
			base.Icon = new System.Drawing.Icon(GetType().Assembly.GetManifestResourceStream("RingTonEditor.App.ico"));
			this.expiry = expiry;
			this.pid = pid;
			richTextBox1.Text = "Thank you for trying RingtonEditor.\n\nUnfortunately, your first day trial is " + this.expiry + " and your free 10-day trial period has expired.\n\nIf you wish to continue to use RingtonEditor, please purchase it now. You can enjoy free lifetime upgrade!\n\nProduct ID: " + this.pid;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region VisualStudio

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			button1 = new System.Windows.Forms.Button();
			timer1 = new System.Windows.Forms.Timer(components);
			richTextBox1 = new System.Windows.Forms.RichTextBox();
			button2 = new System.Windows.Forms.Button();
			SuspendLayout();
			button1.Location = new System.Drawing.Point(60, 176);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(90, 31);
			button1.TabIndex = 0;
			button1.Text = "Buy Now";
			button1.Click += new System.EventHandler(button1_Click);
			timer1.Interval = 5000;
			timer1.Tick += new System.EventHandler(timer1_Tick);
			richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			richTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			richTextBox1.Location = new System.Drawing.Point(9, 8);
			richTextBox1.Name = "richTextBox1";
			richTextBox1.ReadOnly = true;
			richTextBox1.Size = new System.Drawing.Size(324, 160);
			richTextBox1.TabIndex = 3;
			richTextBox1.Text = "";
			button2.Location = new System.Drawing.Point(188, 176);
			button2.Name = "button2";
			button2.Size = new System.Drawing.Size(90, 31);
			button2.TabIndex = 4;
			button2.Text = "Exit";
			button2.Click += new System.EventHandler(button2_Click);
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(340, 214);
			Controls.Add(button2);
			Controls.Add(richTextBox1);
			Controls.Add(button1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BuyForm";
			Text = "RingtonEditor";
			ResumeLayout(false);
		}
		#endregion
		private void button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The text reads Buy Now only until the first tick. After that this branch polls
				// by hand with the http client created in the Buy branch, so that branch must run
				// first.
				if (button1.Text == "Buy Now")
				{
					richTextBox1.Text = "Thank you. Please complete the purchase online as soon as possible.\n\nProduct ID: " + pid;
					button1.Enabled = false;
					button2.Enabled = false;
					string url = "http://www.shop.example/buy.php?productid=" + pid + "&action=Buy%20Now";
					System.Diagnostics.Process.Start(url);
					System.Threading.Thread.Sleep(30000);
					http = new Http(pid);
					timer1.Start();
				}
				else
				{
					richTextBox1.Text = "Obtaining the license from server.\n\nProduct ID: " + pid;
					updateLicenseKey(http.getLicenseKey());
				}
			}
			catch (System.Exception ex)
			{
				Global.writeLog("button1_Click: " + ex.ToString());
			}
		}

		private bool updateLicenseKey(string ret)
		{
			try
			{
				// A null reply or any length other than 16 counts as no license yet, so polling
				// goes on.
				if (ret == null || ret.Length != 16)
				{
					return false;
				}
				MainForm.licenseCompleted = true;
				timer1.Stop();
				button1.Enabled = false;
				Library.Library library = new Library.Library();
				string key = expiry + pid + ret;
				library.writeKey(1, key);
				library.writeKey(2, key);
				MessageBox.Show("RingtonEditor is now licensed. Thank you!", "RingtonEditor");
				Dispose();
				return true;
			}
			catch (System.Exception ex)
			{
				Global.writeLog("updateLicenseKey: " + ex.ToString());
				return false;
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			try
			{
				// With 5 added per tick, 36 ticks reach 180; the 37th tick stops the timer but
				// still polls once.
				if (retryCounter < 180)
				{
					retryCounter += timer1.Interval / 1000;
				}
				else
				{
					timer1.Stop();
				}
				richTextBox1.Text = "Waiting for you to complete the online purchase.\n\nProduct ID: " + pid;
				button1.Text = "Get License";
				button1.Enabled = true;
				updateLicenseKey(http.getLicenseKey());
			}
			catch (System.Exception ex)
			{
				Global.writeLog("timer1_Tick: " + ex.ToString());
			}
		}
		private void button2_Click(object sender, System.EventArgs e)
		{
			Dispose();
		}
	}
}
