/*
 * Relays Error callbacks from the MidifileLib event interface to the parent AxMidifile, passing
 * the arguments as an event object.
 */
namespace AxMidifileLib {
    public class AxMidifileEventMulticaster : MidifileLib._DMidifileEvents {
        private AxMidifile parent;

        public AxMidifileEventMulticaster(AxMidifile parent) {
            this.parent = parent;
        }

        // Event AxMidifile.Error
        public virtual void Error(ref short errorCode, ref string errorMessage) {
            _DMidifileEvents_ErrorEvent e = new _DMidifileEvents_ErrorEvent(errorCode, errorMessage);
            parent.RaiseOnError(parent, e);
            // Copying the fields back through the ref parameters lets the parent's handlers change
            // the error code and message the caller sees.
            errorCode = e.errorCode;
            errorMessage = e.errorMessage;
        }
   }
}
