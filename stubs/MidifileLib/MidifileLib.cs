// Stand-in for the MIDI file ActiveX control's interop (MidifileLib), which can't be had here:
// the interfaces AxMidifile forwards to, and MidifileClass, a small managed replacement of the
// control that reads and writes Standard MIDI Files (format 0 and 1), in memory between Open and Save.
namespace MidifileLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public enum TimeFormatConstants
    {
        TICKS_PER_QUARTER_NOTE = 0,
        SMPTE = 1,
    }

    public interface _DMidifile
    {
        short Action { get; set; }
        short Format { get; set; }
        TimeFormatConstants TimeFormat { get; set; }
        short FrameRate { get; set; }
        short TicksPerFrame { get; set; }
        short TicksPerQuarterNote { get; set; }
        short NumberOfTracks { get; set; }
        short TrackNumber { get; set; }
        string Filename { get; set; }
        short Message { get; set; }
        short Data1 { get; set; }
        short Data2 { get; set; }
        int Time { get; set; }
        int Sequence { get; set; }
        string MsgText { get; set; }
        int Tempo { get; set; }
        short Hour { get; set; }
        short Minute { get; set; }
        short Second { get; set; }
        short Frame { get; set; }
        short FractionalFrames { get; set; }
        short Numerator { get; set; }
        short Denominator { get; set; }
        short Clocks { get; set; }
        short Sf { get; set; }
        short Mi { get; set; }
        bool Enabled { get; set; }
        int MessageCount { get; set; }
        string Buffer { get; set; }
        short Notated32nds { get; set; }
        bool ReadOnly { get; set; }
        int MessageNumber { get; set; }
        string Version { get; set; }
        void AboutBox();
        void SaveAs();
        void DeleteTrack();
        void InsertTrack();
        void ModifyMessage();
        void DeleteMessage();
        void InsertMessage();
        void Clear();
        void Save();
        void New();
        void Close();
        void Open();
    }

    public interface _DMidifileEvents
    {
        void Error(ref short errorCode, ref string errorMessage);
    }

    public delegate void _DMidifileEvents_ErrorEventHandler(ref short errorCode, ref string errorMessage);

    public class MidifileClass : _DMidifile
    {
        private class MidiMessage
        {
            public int Time;
            public int Status;
            public int Data1;
            public int Data2;
            public byte[] Payload = new byte[0];
        }

        public const short ErrorFileNotFound = 1, ErrorNotMidi = 2, ErrorTrackRange = 3, ErrorMessageRange = 4, ErrorReadOnly = 5, ErrorAction = 6;

        public event _DMidifileEvents_ErrorEventHandler Error;

        private static readonly Encoding latin1 = Encoding.GetEncoding(28591);
        private List<List<MidiMessage>> tracks = new List<List<MidiMessage>>();
        private int division = 96;
        private short trackNumber = 1;
        private int messageNumber;

        public short Format { get; set; }
        public string Filename { get; set; }
        public short Message { get; set; }
        public short Data1 { get; set; }
        public short Data2 { get; set; }
        public int Time { get; set; }
        public int Sequence { get; set; }
        public string MsgText { get; set; }
        public short Hour { get; set; }
        public short Minute { get; set; }
        public short Second { get; set; }
        public short Frame { get; set; }
        public short FractionalFrames { get; set; }
        public short Numerator { get; set; }
        public short Denominator { get; set; }
        public short Clocks { get; set; }
        public short Sf { get; set; }
        public short Mi { get; set; }
        public bool Enabled { get; set; } = true;
        public string Buffer { get; set; }
        public short Notated32nds { get; set; }
        public bool ReadOnly { get; set; }

        public MidifileClass()
        {
            New();
        }

        public short Action
        {
            get { return 0; }
            set
            {
                switch (value)
                {
                    case 1: Open(); break;
                    case 2: Close(); break;
                    case 7: ModifyMessage(); break;
                    case 8: DeleteMessage(); break;
                    case 11: Save(); break;
                    default: RaiseError(ErrorAction, "Unknown action " + value); break;
                }
            }
        }

        public TimeFormatConstants TimeFormat
        {
            get { return (division & 0x8000) != 0 ? TimeFormatConstants.SMPTE : TimeFormatConstants.TICKS_PER_QUARTER_NOTE; }
            set
            {
                if (value != TimeFormat)
                    division = value == TimeFormatConstants.SMPTE ? 0xE728 : 96;
            }
        }

        // The high byte of an SMPTE division is the negative frame rate in two's complement; the
        // control reports that byte read unsigned and negated (-232 for 24 fps).
        public short FrameRate
        {
            get { return (short)(TimeFormat == TimeFormatConstants.SMPTE ? -(division >> 8) : 0); }
            set { division = ((-value) & 0xFF) << 8 | (division & 0xFF); }
        }

        public short TicksPerFrame
        {
            get { return (short)(TimeFormat == TimeFormatConstants.SMPTE ? division & 0xFF : 0); }
            set { division = (division & 0xFF00) | (value & 0xFF); }
        }

        public short TicksPerQuarterNote
        {
            get { return (short)(TimeFormat == TimeFormatConstants.TICKS_PER_QUARTER_NOTE ? division : 0); }
            set { division = value & 0x7FFF; }
        }

        public short NumberOfTracks
        {
            get { return (short)tracks.Count; }
            set
            {
                while (tracks.Count < value) tracks.Add(new List<MidiMessage>());
                if (value >= 0 && tracks.Count > value) tracks.RemoveRange(value, tracks.Count - value);
            }
        }

        public short TrackNumber
        {
            get { return trackNumber; }
            set
            {
                if (value < 1 || value > tracks.Count)
                {
                    RaiseError(ErrorTrackRange, "Track number " + value + " is out of range");
                    return;
                }
                trackNumber = value;
                messageNumber = 0;
            }
        }

        public int MessageCount
        {
            get { return CurrentTrack == null ? 0 : CurrentTrack.Count; }
            set { }
        }

        public int MessageNumber
        {
            get { return messageNumber; }
            set
            {
                if (CurrentTrack == null || value < 1 || value > CurrentTrack.Count)
                {
                    RaiseError(ErrorMessageRange, "Message number " + value + " is out of range");
                    return;
                }
                messageNumber = value;
                LoadFields(CurrentTrack[value - 1]);
            }
        }

        private int tempo = 500000;

        // With no message chosen, Tempo is the file's first tempo.
        public int Tempo
        {
            get
            {
                if (messageNumber > 0)
                    return tempo;
                foreach (List<MidiMessage> track in tracks)
                    foreach (MidiMessage m in track)
                        if (m.Status == 0xFF && m.Data1 == 0x51 && m.Payload.Length == 3)
                            return m.Payload[0] << 16 | m.Payload[1] << 8 | m.Payload[2];
                return 500000;
            }
            set { tempo = value; }
        }

        public string Version
        {
            get { return "MidifileLib managed stand-in 1.0"; }
            set { }
        }

        private List<MidiMessage> CurrentTrack
        {
            get { return trackNumber >= 1 && trackNumber <= tracks.Count ? tracks[trackNumber - 1] : null; }
        }

        private void RaiseError(short code, string text)
        {
            if (Error != null)
                Error(ref code, ref text);
        }

        public void AboutBox()
        {
            MessageBox.Show("A managed stand-in for the MIDI file control.\n" + Version, "About Midifile");
        }

        public void New()
        {
            tracks = new List<List<MidiMessage>> { new List<MidiMessage>() };
            division = 96;
            Format = 0;
            trackNumber = 1;
            messageNumber = 0;
        }

        public void Clear()
        {
            if (CurrentTrack != null)
                CurrentTrack.Clear();
            messageNumber = 0;
        }

        // The messages read stay in memory, so a closed file can still be edited and saved.
        public void Close()
        {
            messageNumber = 0;
        }

        public void Open()
        {
            if (Filename == null || !File.Exists(Filename))
            {
                RaiseError(ErrorFileNotFound, "File not found: " + Filename);
                return;
            }
            try
            {
                Read(File.ReadAllBytes(Filename));
            }
            catch (Exception)
            {
                RaiseError(ErrorNotMidi, "Not a MIDI file: " + Filename);
            }
        }

        private void Read(byte[] b)
        {
            int p = 0;
            if (latin1.GetString(b, 0, 4) != "MThd")
                throw new InvalidDataException();
            int headerLength = ReadInt(b, 4, 4);
            List<List<MidiMessage>> newTracks = new List<List<MidiMessage>>();
            short format = (short)ReadInt(b, 8, 2);
            int trackCount = ReadInt(b, 10, 2);
            int newDivision = ReadInt(b, 12, 2);
            p = 8 + headerLength;
            while (newTracks.Count < trackCount && p + 8 <= b.Length)
            {
                string id = latin1.GetString(b, p, 4);
                int length = ReadInt(b, p + 4, 4);
                p += 8;
                if (id == "MTrk")
                    newTracks.Add(ReadTrack(b, p, p + length));
                p += length;
            }
            if (newTracks.Count != trackCount)
                throw new InvalidDataException();
            tracks = newTracks;
            Format = format;
            division = newDivision;
            trackNumber = 1;
            messageNumber = 0;
        }

        private static List<MidiMessage> ReadTrack(byte[] b, int p, int end)
        {
            List<MidiMessage> track = new List<MidiMessage>();
            int status = 0;
            while (p < end)
            {
                MidiMessage m = new MidiMessage();
                m.Time = ReadVarLen(b, ref p);
                if ((b[p] & 0x80) != 0)
                    status = b[p++];
                m.Status = status;
                if (status == 0xFF)
                {
                    m.Data1 = b[p++];
                    m.Payload = new byte[ReadVarLen(b, ref p)];
                }
                else if (status == 0xF0 || status == 0xF7)
                    m.Payload = new byte[ReadVarLen(b, ref p)];
                else
                {
                    m.Data1 = b[p++];
                    if (DataBytes(status) == 2)
                        m.Data2 = b[p++];
                }
                Array.Copy(b, p, m.Payload, 0, m.Payload.Length);
                p += m.Payload.Length;
                track.Add(m);
            }
            return track;
        }

        private static int DataBytes(int status)
        {
            return (status & 0xF0) == 0xC0 || (status & 0xF0) == 0xD0 ? 1 : 2;
        }

        private static int ReadInt(byte[] b, int p, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = v << 8 | b[p + i];
            return v;
        }

        private static int ReadVarLen(byte[] b, ref int p)
        {
            int v = 0;
            byte c;
            do
            {
                c = b[p++];
                v = v << 7 | (c & 0x7F);
            } while ((c & 0x80) != 0);
            return v;
        }

        private void LoadFields(MidiMessage m)
        {
            Time = m.Time;
            Message = (short)m.Status;
            Data1 = (short)m.Data1;
            Data2 = (short)m.Data2;
            byte[] d = m.Payload;
            Buffer = latin1.GetString(d);
            if (m.Status != 0xFF)
                return;
            if (m.Data1 >= 0x01 && m.Data1 <= 0x0F)
                MsgText = latin1.GetString(d);
            else if (m.Data1 == 0x51 && d.Length == 3)
                tempo = d[0] << 16 | d[1] << 8 | d[2];
            else if (m.Data1 == 0x58 && d.Length == 4)
            {
                Numerator = d[0];
                Denominator = (short)(1 << d[1]);
                Clocks = d[2];
                Notated32nds = d[3];
            }
            else if (m.Data1 == 0x59 && d.Length == 2)
            {
                Sf = (sbyte)d[0];
                Mi = d[1];
            }
            else if (m.Data1 == 0x54 && d.Length == 5)
            {
                Hour = d[0];
                Minute = d[1];
                Second = d[2];
                Frame = d[3];
                FractionalFrames = d[4];
            }
            else if (m.Data1 == 0x00 && d.Length == 2)
                Sequence = d[0] << 8 | d[1];
        }

        // Builds a meta or sysex payload from the message properties.
        private byte[] BuildPayload()
        {
            if (Message != 0xFF)
                return latin1.GetBytes(Buffer ?? string.Empty);
            switch (Data1)
            {
                case 0x00: return new byte[] { (byte)(Sequence >> 8), (byte)Sequence };
                case 0x2F: return new byte[0];
                case 0x51: return new byte[] { (byte)(tempo >> 16), (byte)(tempo >> 8), (byte)tempo };
                case 0x54: return new byte[] { (byte)Hour, (byte)Minute, (byte)Second, (byte)Frame, (byte)FractionalFrames };
                case 0x58:
                    int power = 0;
                    while ((1 << power) < Denominator) power++;
                    return new byte[] { (byte)Numerator, (byte)power, (byte)Clocks, (byte)Notated32nds };
                case 0x59: return new byte[] { (byte)Sf, (byte)Mi };
            }
            return latin1.GetBytes((Data1 >= 0x01 && Data1 <= 0x0F ? MsgText : Buffer) ?? string.Empty);
        }

        private void StoreFields(MidiMessage m)
        {
            bool sameKind = m.Status == Message && (Message < 0xF0 || m.Data1 == Data1);
            m.Payload = sameKind && Message >= 0xF0 ? m.Payload : (Message >= 0xF0 ? BuildPayload() : new byte[0]);
            m.Time = Time;
            m.Status = Message;
            m.Data1 = Data1;
            m.Data2 = Data2;
        }

        private bool CheckMessage()
        {
            if (CurrentTrack != null && messageNumber >= 1 && messageNumber <= CurrentTrack.Count)
                return true;
            RaiseError(ErrorMessageRange, "Message number " + messageNumber + " is out of range");
            return false;
        }

        public void ModifyMessage()
        {
            if (CheckMessage())
                StoreFields(CurrentTrack[messageNumber - 1]);
        }

        public void DeleteMessage()
        {
            if (!CheckMessage())
                return;
            CurrentTrack.RemoveAt(messageNumber - 1);
            messageNumber = Math.Min(messageNumber, CurrentTrack.Count);
            if (messageNumber > 0)
                LoadFields(CurrentTrack[messageNumber - 1]);
        }

        // Inserts a message made of the properties before the current one, or at the end when
        // no message is chosen; the new message becomes the current one.
        public void InsertMessage()
        {
            if (CurrentTrack == null)
            {
                RaiseError(ErrorTrackRange, "Track number " + trackNumber + " is out of range");
                return;
            }
            MidiMessage m = new MidiMessage { Status = -1 };
            StoreFields(m);
            int index = messageNumber > 0 ? messageNumber - 1 : CurrentTrack.Count;
            CurrentTrack.Insert(index, m);
            messageNumber = index + 1;
        }

        public void InsertTrack()
        {
            int index = Math.Min(Math.Max(trackNumber - 1, 0), tracks.Count);
            tracks.Insert(index, new List<MidiMessage>());
            trackNumber = (short)(index + 1);
            messageNumber = 0;
        }

        public void DeleteTrack()
        {
            if (CurrentTrack == null)
            {
                RaiseError(ErrorTrackRange, "Track number " + trackNumber + " is out of range");
                return;
            }
            tracks.RemoveAt(trackNumber - 1);
            trackNumber = (short)Math.Max(1, Math.Min(trackNumber, tracks.Count));
            messageNumber = 0;
        }

        public void SaveAs()
        {
            Save();
        }

        public void Save()
        {
            if (ReadOnly)
            {
                RaiseError(ErrorReadOnly, "The file is read only");
                return;
            }
            MemoryStream s = new MemoryStream();
            WriteBytes(s, latin1.GetBytes("MThd"));
            WriteInt(s, 6, 4);
            WriteInt(s, Format, 2);
            WriteInt(s, tracks.Count, 2);
            WriteInt(s, division, 2);
            foreach (List<MidiMessage> track in tracks)
            {
                MemoryStream t = new MemoryStream();
                int endTime = 0;
                foreach (MidiMessage m in track)
                {
                    // End of Track is written once, after every other message.
                    if (m.Status == 0xFF && m.Data1 == 0x2F)
                    {
                        endTime += m.Time;
                        continue;
                    }
                    WriteVarLen(t, m.Time + endTime);
                    endTime = 0;
                    t.WriteByte((byte)m.Status);
                    if (m.Status == 0xFF)
                        t.WriteByte((byte)m.Data1);
                    if (m.Status >= 0xF0)
                    {
                        WriteVarLen(t, m.Payload.Length);
                        WriteBytes(t, m.Payload);
                        continue;
                    }
                    t.WriteByte((byte)m.Data1);
                    if (DataBytes(m.Status) == 2)
                        t.WriteByte((byte)m.Data2);
                }
                WriteVarLen(t, endTime);
                WriteBytes(t, new byte[] { 0xFF, 0x2F, 0x00 });
                WriteBytes(s, latin1.GetBytes("MTrk"));
                WriteInt(s, (int)t.Length, 4);
                WriteBytes(s, t.ToArray());
            }
            File.WriteAllBytes(Filename, s.ToArray());
        }

        private static void WriteBytes(Stream s, byte[] b)
        {
            s.Write(b, 0, b.Length);
        }

        private static void WriteInt(Stream s, int v, int count)
        {
            for (int i = count - 1; i >= 0; i--)
                s.WriteByte((byte)(v >> (8 * i)));
        }

        private static void WriteVarLen(Stream s, int v)
        {
            int shift = 28;
            while (shift > 0 && (v >> shift) == 0)
                shift -= 7;
            for (; shift > 0; shift -= 7)
                s.WriteByte((byte)(0x80 | (v >> shift) & 0x7F));
            s.WriteByte((byte)(v & 0x7F));
        }
    }
}
