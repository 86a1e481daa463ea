using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZennoZa.Tests
{
    /// <summary>
    /// Answers the modal dialogs of the UI thread it is made on, in order, as a user would: file
    /// and folder dialogs (mono's CommonDialog+DialogForm), mono's MessageBox form, any other form
    /// shown with ShowDialog (AntdUI Modal). A Windows Forms timer polls, so it works inside nested
    /// modal loops. A dialog without a queued answer, or one that does not fit it, is cancelled
    /// and noted in Errors. Seen holds the texts of every dialog met (title and message).
    /// </summary>
    public sealed class UserAnswers : IDisposable
    {
        private const BindingFlags Field = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
        private readonly Queue<(string what, Func<Form, bool> act)> answers = new Queue<(string, Func<Form, bool>)>();
        private readonly HashSet<Form> busy = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        public readonly List<string> Seen = new List<string>();
        public readonly List<string> Errors = new List<string>();

        public UserAnswers()
        {
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        /// <summary>Open/Save dialog: types path as the file name and clicks Open/Save; folder dialog: selects path and clicks OK.</summary>
        public UserAnswers File(string path) => Add("file " + path, f =>
        {
            if (!(f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) is CommonDialog dialog)) return false;
            if (dialog is FolderBrowserDialog folder)
            {
                folder.SelectedPath = path;
                return Click(f, "OK");
            }
            var name = All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType().Name != "DirComboBox");
            name.Text = path;
            return Click(f, "Open") || Click(f, "Save");
        });

        /// <summary>Clicks the dialog's button (any control) whose text is text, e.g. "Yes", "OK", "确定".</summary>
        public UserAnswers Button(string text) => Add("button " + text, f => Click(f, text));

        /// <summary>Closes the dialog with result, as its close box or a button would.</summary>
        public UserAnswers Close(DialogResult result = DialogResult.Cancel) => Add("close " + result, f =>
        {
            if (result == DialogResult.Cancel && Click(f, "Cancel")) return true;
            f.DialogResult = result;
            return true;
        });

        /// <summary>Answers still queued.</summary>
        public int Pending => answers.Count;

        /// <summary>Asserts that every queued answer was used and every dialog fitted its answer.</summary>
        public void AssertDone()
        {
            Assert.Empty(Errors);
            Assert.Equal(0, Pending);
        }

        private UserAnswers Add(string what, Func<Form, bool> act)
        {
            answers.Enqueue((what, act));
            return this;
        }

        private void Answer()
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f.IsHandleCreated && f.DialogResult == DialogResult.None && !busy.Contains(f));
            if (dialog == null) return;
            busy.Add(dialog);
            Seen.Add(Describe(dialog));
            // Acts from the message queue, not in the tick: a click that opens a further dialog
            // would otherwise hold the timer, which does not tick again while its handler runs.
            // A dialog still open after its answer (e.g. a file dialog refusing a name) is met again.
            dialog.BeginInvoke(new Action(() =>
            {
                string seen = Seen.Last(), error = "unexpected: " + seen;
                try
                {
                    if (answers.Count == 0) Errors.Add(error);
                    else
                    {
                        var (what, act) = answers.Dequeue();
                        error = $"{what} does not fit: {seen}";
                        if (act(dialog)) return;
                        Errors.Add(error);
                    }
                    if (!Click(dialog, "Cancel")) dialog.DialogResult = DialogResult.Cancel;
                }
                catch (Exception ex)
                {
                    Errors.Add(error + " " + ex.Message);
                    dialog.DialogResult = DialogResult.Cancel;
                }
                finally { busy.Remove(dialog); }
            }));
        }

        /// <summary>
        /// Title, the form's own text fields (mono's MessageBox keeps its message in one, a toast
        /// its title and text), the texts of its labels, its AccessibleDescription, its Tag's text
        /// (a string, or the string properties of a Tag object such as a Modal.Config).
        /// </summary>
        public static string Describe(Form f)
        {
            var texts = new[] { f.Text }
                .Concat(f.GetType().GetFields(Field).Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)))
                .Concat(f.GetType().Name == "DialogForm" ? new string[0] : All(f).Where(c => c is Label || c is TextBoxBase).Select(c => c.Text))
                .Concat(new[] { f.AccessibleDescription, f.Tag as string })
                .Concat(f.Tag?.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)).Select(p => (string)p.GetValue(f.Tag)) ?? new string[0]);
            return string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t)));
        }

        /// <summary>Every control under root.</summary>
        public static IEnumerable<Control> All(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Clicks the visible, enabled control under root whose text is text; false when there is none.</summary>
        public static bool Click(Control root, string text)
        {
            Control c = All(root).FirstOrDefault(x => x.Text == text && x.Visible && x.Enabled);
            if (c == null) return false;
            Click(c);
            return true;
        }

        /// <summary>Clicks c as the mouse would (PerformClick, or OnClick for a control that is no button).</summary>
        public static void Click(Control c)
        {
            if (c is IButtonControl b) b.PerformClick();
            else typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }

        private static Control ui;

        /// <summary>
        /// Runs body on the one STA UI thread of the test run (mono's WindowsFormsSynchronizationContext
        /// posts to a single thread), inside its message loop, so awaits and Task continuations come
        /// back to it; rethrows body's exception; fails when body does not end within timeoutSeconds.
        /// Forms left open are disposed after it.
        /// </summary>
        public static void RunSta(Action body, int timeoutSeconds = 120)
        {
            if (ui == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    ui = new Control();
                    ui.CreateControl();
                    // mono keeps the context's target control in a static field, made on whichever thread came first.
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, ui);
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            ui.BeginInvoke(new Action(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                finally
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
                    done.Set();
                }
            }));
            if (!done.Wait(TimeSpan.FromSeconds(timeoutSeconds))) throw new TimeoutException($"UI test body still running after {timeoutSeconds} s");
            error?.Throw();
        }

        /// <summary>Pumps the UI thread's messages until done() holds; fails after timeoutSeconds.</summary>
        public static void PumpUntil(Func<bool> done, int timeoutSeconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!done())
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("condition not met within " + timeoutSeconds + " s");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
