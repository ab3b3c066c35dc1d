using System;
using System.IO;
using System.Net;

namespace RingTonEditor.Library
{
    /// <summary>
    /// Asks the licence server for a product ID's licence.
    /// </summary>
    public class Http
    {
        public const string DefaultServer = "http://www.shop.example/license.php";

        private readonly string pid;

        public Http(string pid)
        {
            this.pid = pid;
        }

        /// <summary>
        /// The server's answer, or null when it can't be had. The server's address is the setting
        /// "License", "Server".
        /// </summary>
        public string getLicenseKey()
        {
            try
            {
                string server = Global.ini.IniReadValue("License", "Server");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create((server == string.Empty ? DefaultServer : server) + "?productid=" + Uri.EscapeDataString(pid));
                request.Timeout = 10000;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd().Trim();
            }
            catch (Exception ex)
            {
                Global.writeLog("getLicenseKey() : " + ex.Message);
                return null;
            }
        }
    }
}
