using System.Windows.Forms;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// The panel's read-only text box. The panel's worker threads set its Text and refresh it;
    /// under Mono that would race the UI thread's layout and drawing, so from another thread both
    /// are handed to the UI thread, and Text reads back the last value set at once.
    /// </summary>
    public class RingToneTextBox : TextBox
    {
        private string strText = string.Empty;

        public override string Text
        {
            get { return InvokeRequired ? strText : base.Text; }
            set
            {
                strText = value ?? string.Empty;
                if (InvokeRequired)
                    BeginInvoke(new MethodInvoker(delegate { base.Text = strText; }));
                else
                    base.Text = value;
            }
        }

        public override void Refresh()
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(base.Refresh));
            else
                base.Refresh();
        }
    }
}
