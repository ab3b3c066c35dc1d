using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RingTonEditor.Main;
using RingTonEditor.RingTone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RingTonEditor.Tests
{
    /// <summary>
    /// One UI thread for all tests, settings in a folder of their own, and ways to reach the
    /// panel's controls and to answer its dialogs.
    /// </summary>
    public static class Ui
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "rte-tests-" + Process.GetCurrentProcess().Id);
        private static Form host;

        static Ui()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Dir, "config"));
            Directory.CreateDirectory(Dir);
            // The UI thread may not touch Ui's statics while this constructor runs.
            ManualResetEvent ready = new ManualResetEvent(false);
            Form form = null;
            Thread thread = new Thread(delegate ()
            {
                form = new Form { Text = "test host", ShowInTaskbar = false };
                form.Shown += delegate { ready.Set(); };
                Application.ThreadException += (sender, e) => Console.WriteLine("UI thread: " + e.Exception);
                Application.Run(form);
            });
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            host = form;
        }

        public static void Run(Action action)
        {
            Get<object>(delegate () { action(); return null; });
        }

        /// <summary>
        /// Runs func on the UI thread; a dialog left unanswered fails the test after a minute.
        /// </summary>
        public static T Get<T>(Func<T> func)
        {
            IAsyncResult result = host.BeginInvoke(func);
            if (!result.AsyncWaitHandle.WaitOne(60000))
                throw new TimeoutException("The UI thread did not return: an unanswered dialog?");
            return (T)host.EndInvoke(result);
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Opens the main window as the program does, with a file on the command line.
        /// </summary>
        public static MainForm Open(string file)
        {
            MainForm form = Get(() => new MainForm(file));
            Run(() => form.Show());
            return form;
        }

        public static RingTonePanel Panel(MainForm form)
        {
            return (RingTonePanel)Field(form, "ringTonePanel1");
        }

        public static string Text(RingTonePanel panel, string name)
        {
            return Get(() => panel.Controls[name].Text);
        }

        public static void Click(RingTonePanel panel, string name)
        {
            Run(() => ((Button)panel.Controls[name]).PerformClick());
        }

        public static void Close(Form form)
        {
            Run(() => form.Close());
        }

        /// <summary>
        /// Drags the mouse over the wave from pixel x1 to x2.
        /// </summary>
        public static void Select(RingTonePanel panel, int x1, int x2)
        {
            Run(delegate ()
            {
                Control wave = panel.Controls["picBoxWave"];
                MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
                down.Invoke(wave, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x1, 10, 0) });
                move.Invoke(wave, new object[] { new MouseEventArgs(MouseButtons.Left, 0, x2, 10, 0) });
                up.Invoke(wave, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x2, 10, 0) });
            });
        }

        /// <summary>
        /// Answers, on its own thread, the dialogs whose title is caption, one action each; the
        /// texts of answered message boxes are listed.
        /// </summary>
        public static List<string> Answer(string caption, params Action<Form>[] actions)
        {
            List<string> seen = new List<string>();
            Thread thread = new Thread(delegate ()
            {
                HashSet<Form> done = new HashSet<Form>();
                Stopwatch clock = Stopwatch.StartNew();
                int next = 0;
                while (next < actions.Length && clock.Elapsed.TotalSeconds < 60)
                {
                    Thread.Sleep(100);
                    Form[] forms = new Form[Application.OpenForms.Count];
                    try { ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0); } catch (Exception) { continue; }
                    foreach (Form form in forms)
                    {
                        if (form == null || done.Contains(form) || (form.Text != caption && form.GetType().Name != caption) || !form.Visible || next >= actions.Length)
                            continue;
                        done.Add(form);
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        lock (seen)
                            seen.Add(text == null ? form.GetType().Name : (string)text.GetValue(form));
                        Action<Form> action = actions[next++];
                        form.BeginInvoke(new MethodInvoker(delegate
                        {
                            // No click or key reaches a disabled window: it is listed as such, then
                            // closed so that the later tests can run.
                            if (!TakesInput(form))
                                lock (seen)
                                    seen.Add("disabled " + form.Text);
                            action(form);
                        }));
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return seen;
        }

        /// <summary>
        /// Whether a window takes clicks and keys: Mono's modal loop disables the windows open
        /// before it in their Hwnd, not in Form.Enabled.
        /// </summary>
        private static bool TakesInput(Form form)
        {
            Type hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
            object window = hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { form.Handle });
            return (bool)hwnd.GetProperty("Enabled").GetValue(window);
        }

        /// <summary>
        /// Answers a file dialog's form with path.
        /// </summary>
        public static void ChooseFile(Form form, string path)
        {
            object dialog = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic).GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            FieldInfo name = typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo ok = typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance);
            ((Control)name.GetValue(dialog)).Text = path;
            ((Button)ok.GetValue(dialog)).PerformClick();
        }

        public static double Seconds(string time)
        {
            string[] parts = time.Split(':');
            return int.Parse(parts[0]) * 60 + double.Parse(parts[1]);
        }

        /// <summary>
        /// Waits until condition holds, at most seconds long.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, double seconds = 20)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
