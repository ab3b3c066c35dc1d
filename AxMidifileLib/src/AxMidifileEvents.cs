/*
 * Defines the Error event's delegate and its argument object, which carries a short error code and
 * a message string set through the constructor.
 */
namespace AxMidifileLib {
    using System;
    
    public delegate void _DMidifileEvents_ErrorEventHandler(object sender, _DMidifileEvents_ErrorEvent e);
    
    public class _DMidifileEvents_ErrorEvent {
        public short errorCode;

        public System.String errorMessage;

        public _DMidifileEvents_ErrorEvent(short errorCode, System.String errorMessage) {
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }
    }
}
