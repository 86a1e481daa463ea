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
    /// Answers the UI thread's modal dialogs in order, as a user would: file and folder dialogs
    /// (mono's CommonDialog+DialogForm), MessageBox, any form shown by ShowDialog (AntdUI Modal).
    /// A timer polls, so nested modal loops work. A dialog with no answer queued, or not fitting
    /// it, is cancelled and noted in Errors. Seen: the texts of each dialog met.
    /// </summary>
    public sealed class UserAnswers : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
        private readonly Queue<(string what, Func<Form, bool> act)> answers = new Queue<(string, Func<Form, bool>)>();
        private readonly HashSet<Form> busy = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
        public readonly List<string> Seen = new List<string>(), Errors = new List<string>();

        public UserAnswers() => timer.Tick += (s, e) => Answer();

        /// <summary>Open/Save: types path as the file name, clicks Open/Save; folder dialog: selects path, clicks OK.</summary>
        public UserAnswers File(string path) => Add("file " + path, f =>
        {
            var dialog = f.GetType().GetField("owner", Any)?.GetValue(f) as CommonDialog;
            if (dialog is FolderBrowserDialog folder) folder.SelectedPath = path;
            else if (dialog != null) All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType().Name != "DirComboBox").Text = path;
            return dialog != null && (Click(f, "Open") || Click(f, "Save") || Click(f, "OK"));
        });

        /// <summary>Clicks the control whose text is text: "Yes", "OK", "确定"...</summary>
        public UserAnswers Button(string text) => Add("button " + text, f => Click(f, text));

        /// <summary>Closes the dialog with result (Cancel: by its Cancel button when it has one).</summary>
        public UserAnswers Close(DialogResult result = DialogResult.Cancel) => Add("close " + result, f =>
            result == DialogResult.Cancel && Click(f, "Cancel") || (f.DialogResult = result) == result);

        /// <summary>Every answer was used, every dialog fitted its answer.</summary>
        public void AssertDone()
        {
            Assert.Empty(Errors);
            Assert.Empty(answers);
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
            string seen = Describe(dialog), error = "unexpected: " + seen;
            Seen.Add(seen);
            // Acts from the message queue: a click opening a further dialog within the tick would
            // hold the timer. A dialog still open after its answer (a name refused) is met again.
            dialog.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (answers.Count > 0)
                    {
                        var (what, act) = answers.Dequeue();
                        error = $"{what} does not fit: {seen}";
                        if (act(dialog)) return;
                    }
                    Errors.Add(error);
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

        /// <summary>Title, own string fields (MessageBox text, toast text), labels, AccessibleDescription, Tag.</summary>
        public static string Describe(Form f) => string.Join(" | ", new[] { f.Text, f.AccessibleDescription, f.Tag as string }
            .Concat(f.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)))
            .Concat(f.GetType().Name == "DialogForm" ? new string[0] : All(f).OfType<Label>().Select(c => c.Text))
            .Where(t => !string.IsNullOrEmpty(t)));

        public static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Clicks the visible, enabled control under root whose text is text; false when none.</summary>
        public static bool Click(Control root, string text)
        {
            Control c = All(root).FirstOrDefault(x => x.Text == text && x.Visible && x.Enabled);
            if (c is IButtonControl b) b.PerformClick();
            else if (c != null) typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
            return c != null;
        }

        public void Dispose() => timer.Dispose();

        private static Control ui;

        /// <summary>
        /// Runs body in the message loop of the run's one STA UI thread (mono's context posts to one
        /// thread only), so awaits come back to it; rethrows its exception; fails after
        /// timeoutSeconds; disposes the forms left open.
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
                    // mono's context posts to a static control, made on whichever thread came first.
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
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
                done.Set();
            }));
            if (!done.Wait(TimeSpan.FromSeconds(timeoutSeconds))) throw new TimeoutException($"UI test running after {timeoutSeconds} s");
            error?.Throw();
        }

        /// <summary>Pumps the UI thread's messages until done() holds; fails after timeoutSeconds.</summary>
        public static void PumpUntil(Func<bool> done, int timeoutSeconds = 20)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds); !done(); Thread.Sleep(10))
            {
                if (DateTime.UtcNow > end) throw new TimeoutException($"condition not met in {timeoutSeconds} s");
                Application.DoEvents();
            }
        }
    }
}
