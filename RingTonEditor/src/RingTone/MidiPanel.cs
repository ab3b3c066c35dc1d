using System.Windows.Forms;
using AxMidifileLib;

namespace RingTonEditor.RingTone
{
    /// <summary>
    /// Holds the MIDI file control. Under Mono it must stay hidden, so the control never gets a
    /// window handle.
    /// </summary>
    public class MidiPanel : UserControl
    {
        private AxMidifile axMidifile1;

        public MidiPanel()
        {
            axMidifile1 = new AxMidifile();
            axMidifile1.Name = "axMidifile1";
            Controls.Add(axMidifile1);
        }

        public AxMidifile getAxMidifile()
        {
            return axMidifile1;
        }
    }
}
