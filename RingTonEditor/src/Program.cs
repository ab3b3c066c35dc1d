using System;
using System.Globalization;
using System.Windows.Forms;
using RingTonEditor.Main;

namespace RingTonEditor
{
    public static class Program
    {
        /// <summary>
        /// RingTonEditor.exe [music file]
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            if (!checkTrial())
                return;
            Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
        }

        /// <summary>
        /// The free trial lasts ten days from the first start; after it, the program runs only when
        /// licensed, or when BuyForm gets the licence now.
        /// </summary>
        public static bool checkTrial()
        {
            Library.Library library = new Library.Library();
            string firstDay = library.readFirstDay();
            string pid = library.readProductId();
            if (library.isLicensed(firstDay, pid))
                return true;
            DateTime first;
            if (DateTime.TryParseExact(firstDay, Library.Library.DayFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out first) && (DateTime.Today - first).TotalDays < 10)
                return true;
            Application.Run(new BuyForm(firstDay, pid));
            return MainForm.licenseCompleted;
        }
    }
}
