using System.Drawing;
using System.Windows.Forms;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// The panel's button: enabled or disabled through EnableBtn, with a picture from setImage.
    /// </summary>
    public class RingToneButton : Button
    {
        public bool EnableBtn
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public void setImage(Bitmap image)
        {
            Image = image;
        }
    }
}
