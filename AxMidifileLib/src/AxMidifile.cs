/*
 * Hosts a MIDI-file control in Windows Forms through AxHost and exposes its properties, methods
 * and Error event as managed members. Apart from Enabled, each property and public method checks
 * the ocx field and throws InvalidActiveXStateException when it is null; otherwise it forwards the
 * call unchanged. Outside Mono, AxHost's lifecycle fills ocx in AttachInterfaces and connects
 * eventMulticaster to the control's event interface in CreateSink. DetachSink later drops that
 * link through cookie. Under Mono the constructor sets up ocx and eventMulticaster itself. Error
 * handlers are kept in a private delegate field, and RaiseOnError invokes them.
 */
namespace AxMidifileLib {
    using System;
    using System.Windows.Forms;
    using Microsoft.CSharp;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// DefaultEvent makes Error the event the designer offers first. ClsidAttribute carries the
    /// same class id that the constructor passes to the base class. DesignTimeVisible lets the
    /// control appear in the designer.
    /// </summary>
    [DefaultEvent("Error")]
    [AxHost.ClsidAttribute("{291f0440-8437-11cf-840f-444553540000}")]
    [DesignTimeVisible(true)]
    public class AxMidifile : AxHost {
        
        /// <summary>
        /// Assigned in AttachInterfaces (under Mono, in the constructor). If the object from GetOcx
        /// does not implement _DMidifile, the cast exception is swallowed and this stays null. The form still loads,
        /// but every guarded member then throws.
        /// </summary>
        private MidifileLib._DMidifile ocx;
        
        /// <summary>
        /// Created in CreateSink (under Mono, in the constructor) and handed to the connection point
        /// as the sink for _DMidifileEvents. It is kept here for as long as that connection exists.
        /// </summary>
        private AxMidifileEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Set only in CreateSink and read only in DetachSink. It stays unset when the
        /// ConnectionPointCookie constructor throws or when CreateSink never runs. DetachSink then
        /// gets a NullReferenceException on Disconnect, which its catch discards.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Backing field for the Error event, null while no handler is attached. Delegate.Remove
        /// returns null once the last handler is taken off, which is why RaiseOnError checks for
        /// null before invoking.
        /// </summary>
        private _DMidifileEvents_ErrorEventHandler _DMidifileEvents_ErrorEvent;

        /// <summary>
        /// The base constructor receives the class id that AxHost uses to create the COM object,
        /// matching the class's ClsidAttribute.
        /// </summary>
        public AxMidifile() : 
                base("291f0440-8437-11cf-840f-444553540000") {

            // AxHost uses this delegate to show the control's about box. It points at AboutBox
            // below, so the request still passes through the null guard on ocx.
            SetAboutBoxDelegate(new AxHost.AboutBoxDelegate(AboutBox));
            // Mono's AxHost creates no ActiveX control: the managed MidifileClass takes its place,
            // raising its events straight on eventMulticaster instead of through a connection point.
            if (Type.GetType("Mono.Runtime") != null) {
                MidifileLib.MidifileClass control = new MidifileLib.MidifileClass();
                // The multicaster is built here with this control as its owner. No
                // ConnectionPointCookie is made on this path, so the constructor leaves cookie
                // unset.
                this.eventMulticaster = new AxMidifileEventMulticaster(this);
                // The handler is attached before ocx is assigned, so the subscription is already
                // in place by the time any forwarded call can reach the control.
                control.Error += new MidifileLib._DMidifileEvents_ErrorEventHandler(this.eventMulticaster.Error);
                // MidifileClass is assigned to the _DMidifile-typed field, so the forwarding
                // members below call it exactly as they would call the COM object.
                this.ocx = control;
            }
        }
        
        /// <summary>
        /// Hidden stops the Windows Forms designer from writing this value into generated code, and
        /// the same holds for every property here that carries the attribute. DispId gives the
        /// dispatch id of the matching member on the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1)]
        public virtual short Action {
            // The guard turns a missing ocx into InvalidActiveXStateException instead of a
            // NullReferenceException. That covers both AttachInterfaces not having run yet and its
            // cast having failed. The exception carries the member name and the access kind, here
            // PropertyGet.
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Action", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // Each get reads the live value from ocx; the wrapper keeps no copy of any
                // property value.
                return this.ocx.Action;
            }
            set {
                if ((this.ocx == null)) {
                    // The set path reports PropertySet, so a handler can tell a failed write from
                    // a failed read of the same property.
                    throw new AxHost.InvalidActiveXStateException("Action", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // No range check is made on the short value. It goes to ocx as given, and any
                // exception ocx throws reaches the caller uncaught.
                this.ocx.Action = value;
            }
        }
        
        /// <summary>
        /// Same guarded forwarding as Action: the short is passed through with no conversion in
        /// either direction.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(2)]
        public virtual short Format {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Format", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Format;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Format", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Format = value;
            }
        }
        
        /// <summary>
        /// Typed as the MidifileLib enum, but C# accepts any value of the enum's underlying type
        /// cast to it. A value outside the named constants therefore reaches ocx unchanged.
        /// </summary>
        [DispId(3)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual MidifileLib.TimeFormatConstants TimeFormat {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TimeFormat", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TimeFormat;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TimeFormat", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TimeFormat = value;
            }
        }
        
        /// <summary>
        /// FrameRate, TicksPerFrame and TicksPerQuarterNote are separate pass-throughs. Setting one
        /// does not touch the others here; the wrapper keeps no link between them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(4)]
        public virtual short FrameRate {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("FrameRate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FrameRate;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("FrameRate", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FrameRate = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(5)]
        public virtual short TicksPerFrame {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TicksPerFrame", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TicksPerFrame;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TicksPerFrame", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TicksPerFrame = value;
            }
        }
        
        [DispId(6)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short TicksPerQuarterNote {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TicksPerQuarterNote", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TicksPerQuarterNote;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TicksPerQuarterNote", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TicksPerQuarterNote = value;
            }
        }
        
        /// <summary>
        /// The wrapper does not block a set of NumberOfTracks, so whether the value is accepted is
        /// decided inside ocx.
        /// </summary>
        [DispId(7)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short NumberOfTracks {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("NumberOfTracks", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.NumberOfTracks;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("NumberOfTracks", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.NumberOfTracks = value;
            }
        }
        
        /// <summary>
        /// TrackNumber is forwarded as given; the wrapper does not compare it against
        /// NumberOfTracks.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(8)]
        public virtual short TrackNumber {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TrackNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TrackNumber;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("TrackNumber", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TrackNumber = value;
            }
        }
        
        /// <summary>
        /// A null or empty string is forwarded as is, with no path checking before ocx receives it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(9)]
        public virtual string Filename {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Filename", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Filename;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Filename", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Filename = value;
            }
        }
        
        /// <summary>
        /// Message, Data1 and Data2 are three independent short pass-throughs, each accessor
        /// carrying its own null guard.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(10)]
        public virtual short Message {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Message", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Message;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Message", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Message = value;
            }
        }
        
        [DispId(11)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Data1 {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Data1", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Data1;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Data1", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Data1 = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(12)]
        public virtual short Data2 {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Data2", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Data2;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Data2", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Data2 = value;
            }
        }
        
        /// <summary>
        /// Time, Sequence, Tempo, MessageCount and MessageNumber are int, while most numeric
        /// properties are short. Each takes the type of the matching _DMidifile member, since the
        /// accessors return and assign it with no cast.
        /// </summary>
        [DispId(13)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int Time {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Time", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Time;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Time", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Time = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(14)]
        public virtual int Sequence {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Sequence", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Sequence;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Sequence", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Sequence = value;
            }
        }
        
        /// <summary>
        /// MsgText, like Filename, Buffer and Version, passes strings through untouched, null
        /// included.
        /// </summary>
        [DispId(15)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MsgText {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("MsgText", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MsgText;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("MsgText", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MsgText = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(16)]
        public virtual int Tempo {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Tempo", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Tempo;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Tempo", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Tempo = value;
            }
        }
        
        /// <summary>
        /// Hour, Minute, Second, Frame and FractionalFrames are each forwarded separately. The
        /// wrapper does not combine them or check their ranges.
        /// </summary>
        [DispId(17)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Hour {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Hour", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Hour;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Hour", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Hour = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(18)]
        public virtual short Minute {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Minute", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Minute;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Minute", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Minute = value;
            }
        }
        
        [DispId(19)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Second {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Second", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Second;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Second", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Second = value;
            }
        }
        
        [DispId(20)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Frame {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Frame", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Frame;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Frame", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Frame = value;
            }
        }
        
        [DispId(21)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short FractionalFrames {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("FractionalFrames", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FractionalFrames;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("FractionalFrames", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FractionalFrames = value;
            }
        }
        
        /// <summary>
        /// Numerator, Denominator, Clocks and Notated32nds are independent pass-throughs. A zero
        /// Denominator, for example, is forwarded without any check.
        /// </summary>
        [DispId(22)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Numerator {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Numerator", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Numerator;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Numerator", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Numerator = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(23)]
        public virtual short Denominator {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Denominator", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Denominator;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Denominator", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Denominator = value;
            }
        }
        
        [DispId(24)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Clocks {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Clocks", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Clocks;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Clocks", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Clocks = value;
            }
        }
        
        /// <summary>
        /// Sf here and Mi below follow the same guarded short forwarding as the properties above.
        /// </summary>
        [DispId(25)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Sf {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Sf", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Sf;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Sf", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Sf = value;
            }
        }
        
        [DispId(26)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Mi {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Mi", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Mi;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Mi", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Mi = value;
            }
        }
        
        /// <summary>
        /// Overrides Control.Enabled and, unlike the other properties, never throws when ocx is
        /// null. Browsable(true) keeps it in the property grid even though its value is hidden from
        /// designer serialization.
        /// </summary>
        [Browsable(true)]
        [DispId(-514)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Enabled {
            get {
                // The control's value is read only when ocx exists and is either the managed
                // MidifileClass or AxHost reports valid properties through PropsValid. Otherwise
                // the base Control value is returned. Under Mono, for example, ocx is a
                // MidifileClass, so ocx.Enabled is read without consulting PropsValid.
                if (((this.ocx != null) 
                            && (this.ocx is MidifileLib.MidifileClass || this.PropsValid()))) {
                    return this.ocx.Enabled;
                }
                return base.Enabled;
            }
            set {
                // The base value is set first, so base.Enabled follows the request even when ocx
                // is null and the forward below is skipped.
                base.Enabled = value;
                if ((this.ocx != null)) {
                    // When ocx exists both sides receive the same value, which keeps the getter's
                    // two possible sources in step.
                    this.ocx.Enabled = value;
                }
            }
        }
        
        [DispId(27)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MessageCount {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("MessageCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MessageCount;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("MessageCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MessageCount = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(28)]
        public virtual string Buffer {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Buffer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Buffer;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Buffer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Buffer = value;
            }
        }
        
        [DispId(29)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Notated32nds {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Notated32nds", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Notated32nds;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Notated32nds", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Notated32nds = value;
            }
        }
        
        /// <summary>
        /// The wrapper only forwards this flag; none of its own setters consult it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(30)]
        public virtual bool ReadOnly {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("ReadOnly", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ReadOnly;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("ReadOnly", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ReadOnly = value;
            }
        }
        
        [DispId(31)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MessageNumber {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("MessageNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MessageNumber;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("MessageNumber", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MessageNumber = value;
            }
        }
        
        /// <summary>
        /// Writable like every other property here; the value is handed to ocx as is.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(32)]
        public virtual string Version {
            get {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Version", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Version;
            }
            set {
                if ((this.ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("Version", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Version = value;
            }
        }

        /// <summary>
        /// The accessors store handlers in the private delegate field rather than a
        /// compiler-generated one. MethodImplOptions.Synchronized locks on this instance, so
        /// concurrent add and remove calls cannot lose a handler.
        /// </summary>
        public event _DMidifileEvents_ErrorEventHandler Error
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine with a null field returns value itself, so the first handler
                // needs no special case. Adding the same handler twice makes it run twice.
                _DMidifileEvents_ErrorEvent = (_DMidifileEvents_ErrorEventHandler) Delegate.Combine(_DMidifileEvents_ErrorEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removing a handler that was never added leaves the field unchanged. If a handler
                // was added twice, only its last occurrence is removed.
                _DMidifileEvents_ErrorEvent = (_DMidifileEvents_ErrorEventHandler) Delegate.Remove(_DMidifileEvents_ErrorEvent, value);
            }
        }

        /// <summary>
        /// Reached both directly and through the about-box delegate registered in the constructor.
        /// </summary>
        public virtual void AboutBox() {
            if ((this.ocx == null)) {
                // Methods report MethodInvoke in the exception, which separates them from property
                // gets and sets.
                throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AboutBox();
        }
        
        /// <summary>
        /// The call goes to ocx immediately with no arguments. Exceptions thrown by ocx reach the
        /// caller uncaught, since nothing here catches them.
        /// </summary>
        public virtual void SaveAs() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("SaveAs", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SaveAs();
        }
        
        /// <summary>
        /// DeleteTrack and InsertTrack, like the message methods after them, are single forwards.
        /// The wrapper does not refresh NumberOfTracks or MessageCount afterwards; the next get
        /// simply reads ocx again.
        /// </summary>
        public virtual void DeleteTrack() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("DeleteTrack", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteTrack();
        }
        
        public virtual void InsertTrack() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("InsertTrack", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.InsertTrack();
        }
        
        public virtual void ModifyMessage() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("ModifyMessage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ModifyMessage();
        }
        
        public virtual void DeleteMessage() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("DeleteMessage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DeleteMessage();
        }
        
        public virtual void InsertMessage() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("InsertMessage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.InsertMessage();
        }
        
        /// <summary>
        /// Clear, Save, New, Close and Open follow the same pattern. The wrapper keeps no file
        /// state of its own, so calls in any order are passed to ocx without checks.
        /// </summary>
        public virtual void Clear() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("Clear", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Clear();
        }
        
        public virtual void Save() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("Save", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Save();
        }
        
        public virtual void New() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("New", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.New();
        }
        
        public virtual void Close() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("Close", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Close();
        }
        
        public virtual void Open() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("Open", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Open();
        }
        
        /// <summary>
        /// AxHost calls this to subscribe to the control's events. ConnectionPointCookie connects
        /// eventMulticaster to ocx as a sink for _DMidifileEvents. Any failure is swallowed,
        /// leaving cookie unset so that no events arrive by that route.
        /// </summary>
        protected override void CreateSink() {
            try {
                // A new multicaster replaces any earlier one each time this runs, before the
                // connection is attempted.
                this.eventMulticaster = new AxMidifileEventMulticaster(this);
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(MidifileLib._DMidifileEvents));
            }
            catch (System.Exception) {
            }
        }
        
        protected override void DetachSink() {
            try {
                // Disconnect ends the link made in CreateSink. A null cookie or a failing
                // disconnect raises an exception that the empty catch discards, so teardown goes
                // on.
                this.cookie.Disconnect();
            }
            catch (System.Exception) {
            }
        }
        
        /// <summary>
        /// AxHost calls this once the COM object exists. It is where ocx is assigned outside Mono, and
        /// a failed cast leaves ocx null.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                // GetOcx returns the object AxHost created from the class id. The cast to
                // _DMidifile is what lets the members above call it directly.
                this.ocx = ((MidifileLib._DMidifile)(this.GetOcx()));
            }
            catch (System.Exception) {
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly can raise Error. With no handler attached it
        /// does nothing. Otherwise handlers run synchronously on the calling thread in the order
        /// added, and an exception from one stops the rest from running.
        /// </summary>
        internal void RaiseOnError(object sender, _DMidifileEvents_ErrorEvent e) {
            if (_DMidifileEvents_ErrorEvent != null)
                _DMidifileEvents_ErrorEvent(sender, e);
        }
    }
}
