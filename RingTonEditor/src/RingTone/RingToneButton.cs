using System.Drawing;
using System.Windows.Forms;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// The panel's button: enabled or disabled through EnableBtn, with a picture from setImage.
    /// </summary>
    public class RingToneButton : Button
    {
        /// <summary>
        /// Set from the panel's worker threads too; under Mono the change is handed to the UI
        /// thread, whose drawing it would race.
        /// </summary>
        public bool EnableBtn
        {
            get { return Enabled; }
            set
            {
                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(delegate { Enabled = value; }));
                else
                    Enabled = value;
            }
        }

        public void setImage(Bitmap image)
        {
            Image = image;
        }
    }
}
