using System;
using System.Globalization;

namespace RingTonEditor.Library
{
    /// <summary>
    /// The trial's first day, the product ID and the two licence key slots, kept with the settings.
    /// </summary>
    public class Library
    {
        public const string DayFormat = "yyyy-MM-dd";

        private const string Section = "License";

        public void writeKey(int slot, string key)
        {
            Global.ini.IniWriteValue(Section, "Key" + slot, key);
        }

        public string readKey(int slot)
        {
            return Global.ini.IniReadValue(Section, "Key" + slot);
        }

        /// <summary>
        /// The day of the first start, recorded then.
        /// </summary>
        public string readFirstDay()
        {
            if (Global.ini.IniReadValue(Section, "FirstDay") == string.Empty)
                Global.ini.IniWriteValue(Section, "FirstDay", DateTime.Today.ToString(DayFormat, CultureInfo.InvariantCulture));
            return Global.ini.IniReadValue(Section, "FirstDay");
        }

        /// <summary>
        /// The product ID, made at the first start.
        /// </summary>
        public string readProductId()
        {
            if (Global.ini.IniReadValue(Section, "ProductID") == string.Empty)
                Global.ini.IniWriteValue(Section, "ProductID", Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant());
            return Global.ini.IniReadValue(Section, "ProductID");
        }

        /// <summary>
        /// Licensed when both slots hold the key BuyForm writes: first day, product ID and the
        /// licence server's 16 characters.
        /// </summary>
        public bool isLicensed(string firstDay, string pid)
        {
            string key = readKey(1);
            return key == readKey(2) && key.Length == firstDay.Length + pid.Length + 16 && key.StartsWith(firstDay + pid);
        }
    }
}
