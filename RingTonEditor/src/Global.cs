/*
 * Gives the whole program one settings file, message texts and a timestamped log, all under a
 * per-user application-data folder. IniFile is a small line-based reader and writer shared through
 * Global.ini. Each of its calls rereads the file and each write rewrites it whole, so nothing is
 * cached between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RingTonEditor
{
    /// <summary>
    /// The program's shared settings, log and message texts.
    /// </summary>
    public class Global
    {
        /// <summary>
        /// Settings and log live in the user's application-data folder.
        /// </summary>
        public static readonly string AppDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RingtonEditor");

        /// <summary>
        /// The constructor only stores the path; the folder is made on the first write, and reads
        /// of a missing file give empty values.
        /// </summary>
        public static IniFile ini = new IniFile(Path.Combine(AppDataDir, "RingtonEditor.ini"));

        /// <summary>
        /// How long a worker thread sleeps between looks at the waiting dialog, in milliseconds.
        /// </summary>
        public const int WAITINGSLEEP = 50;

        public static bool boolCanShowRingTonePanel = true;

        public const string Text_Warning = "Warning";
        public const string Text_FormatNotSupported = "The file format is not supported.";
        public const string Text_MP3MinCut = "The range to cut must be at least one second long.";
        public const string Text_MP3MinDel = "The range to delete must be at least one second long.";
        public const string Text_MP3MinDelLeft = "At least one second of music must be left after deleting.";
        public const string Text_MusicTooLong = "The music is too long: it must be shorter than 30 minutes.";
        public const string Text_Filter_All_MP3_MIDI_WAV = "Music files (*.mp3;*.mid;*.midi;*.wav)|*.mp3;*.mid;*.midi;*.wav|MP3 files (*.mp3)|*.mp3|MIDI files (*.mid;*.midi)|*.mid;*.midi|WAV files (*.wav)|*.wav";

        /// <summary>
        /// Serialises appends from several threads so that log lines don't interleave.
        /// </summary>
        private static readonly object logLock = new object();

        public static void writeLog(string text)
        {
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(AppDataDir);
                    File.AppendAllText(Path.Combine(AppDataDir, "RingtonEditor.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a locked or unwritable file, is only echoed to the console,
                // so logging never throws into the caller.
                Console.WriteLine("writeLog =" + ex.ToString());
            }
        }
    }

    /// <summary>
    /// A settings file of [section] and key=value lines, read and written in managed code.
    /// </summary>
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The value of key in section, or "" when it is absent.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            // Locking the instance serialises reads with writes on the shared Global.ini, so a
            // read in this process never sees a half-written file.
            lock (this)
            {
                string current = null;
                foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    // Lines are trimmed and section names match case-sensitively; a key matches
                    // only as key= with no space before the sign, and the first match wins.
                    string text = line.Trim();
                    if (text.StartsWith("[") && text.EndsWith("]"))
                        current = text.Substring(1, text.Length - 2);
                    else if (current == section && text.StartsWith(key + "="))
                        return text.Substring(key.Length + 1);
                }
                return string.Empty;
            }
        }

        public void IniWriteValue(string section, string key, string value)
        {
            lock (this)
            {
                List<string> lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
                // The header must match a whole line exactly, untrimmed; when none does, a new
                // section is appended at the end of the file.
                int sectionLine = lines.IndexOf("[" + section + "]");
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionLine = lines.Count - 1;
                }
                int end = sectionLine + 1;
                // The section runs to the next line starting with [ or to the file's end. Every
                // key= line in it is removed, and end is not advanced after a removal because the
                // next line has shifted into that index.
                while (end < lines.Count && !lines[end].StartsWith("["))
                {
                    if (lines[end].StartsWith(key + "="))
                    {
                        lines.RemoveAt(end);
                        continue;
                    }
                    end++;
                }
                // The value goes at the section's end, so a rewritten key moves to last place:
                // [A], x=1, y=2, [B] written with x=3 becomes [A], y=2, x=3, [B].
                lines.Insert(end, key + "=" + value);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, lines.ToArray());
            }
        }
    }
}
