using System.Windows.Forms;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// The panel's picture box. The panel's worker threads refresh it; under Mono that would race
    /// the UI thread's drawing, so from another thread the refresh is handed to the UI thread.
    /// </summary>
    public class RingTonePictureBox : PictureBox
    {
        public override void Refresh()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(base.Refresh));
            else
                base.Refresh();
        }
    }
}
