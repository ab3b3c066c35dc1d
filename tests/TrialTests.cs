/*
 * Exercises the start-up trial check against the settings file and a local licence server. A first
 * start records today's date and a twelve-character product ID, while a start more than ten days
 * later shows the buy dialog, whose licence request the server refuses.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using RingTonEditor.Library;
using RingTonEditor.Main;
using Xunit;

namespace RingTonEditor.Tests
{
    public class TrialTests
    {
        [Fact]
        public void The_first_start_records_the_day_and_opens_the_editor()
        {
            Assert.True(Program.checkTrial());
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), Global.ini.IniReadValue("License", "FirstDay"));
            Assert.Equal(12, Global.ini.IniReadValue("License", "ProductID").Length);
        }

        [Fact]
        public void After_ten_days_the_buy_dialog_asks_and_the_refused_licence_leaves_it_unlicensed()
        {
            string pid = new Library.Library().readProductId();
            // Setting the first day eleven days back puts it past the trial, so Main is expected
            // to show the buy dialog.
            Global.ini.IniWriteValue("License", "FirstDay", DateTime.Today.AddDays(-11).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            System.Net.HttpListener server = LicenseServer.Program.Start("http://127.0.0.1:18731/");
            // The Server entry points licence requests at the listener that was just started.
            Global.ini.IniWriteValue("License", "Server", "http://127.0.0.1:18731/license.php");
            try
            {
                Assert.Null(new Http(pid).getLicenseKey());

                string text = null;
                // The answer is registered before Main starts, since the dialog appears while Main
                // is running.
                Ui.Answer("BuyForm", delegate (Form buy)
                {
                    text = buy.Controls["richTextBox1"].Text;
                    // The private http field is replaced by a client built from the same product
                    // ID before the licence button is clicked.
                    buy.GetType().GetField("http", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(buy, new Http(pid));
                    Button getLicense = (Button)buy.Controls["button1"];
                    getLicense.Text = "Get License";
                    getLicense.PerformClick();
                    ((Button)buy.Controls["button2"]).PerformClick();
                });
                Thread start = new Thread(() => Program.Main(new string[0]));
                // Windows Forms needs a single-threaded apartment for its forms and dialogs.
                start.SetApartmentState(ApartmentState.STA);
                start.Start();
                Assert.True(start.Join(30000));
                Assert.Contains("Product ID: " + pid, text);
                Assert.False(MainForm.licenseCompleted);
                Assert.False(new Library.Library().isLicensed(Global.ini.IniReadValue("License", "FirstDay"), pid));
            }
            finally
            {
                server.Stop();
                // FirstDay is set back to today so that later tests start inside the trial.
                Global.ini.IniWriteValue("License", "FirstDay", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
        }
    }
}
