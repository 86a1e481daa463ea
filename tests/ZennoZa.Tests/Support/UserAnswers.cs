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
    /// Answers the UI thread's modal dialogs in order as a user would: file/folder dialogs (mono's
    /// CommonDialog+DialogForm), MessageBox, other ShowDialog forms (AntdUI Modal), polled by a
    /// timer (works in nested loops; make it on the UI thread). Unqueued or unfitting: cancelled, its text in Errors.
    /// A dialog without buttons (a progress window) is left to close itself.
    /// </summary>
    public sealed class UserAnswers : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
        private readonly Queue<Func<Form, bool>> answers = new Queue<Func<Form, bool>>();
        private readonly HashSet<Form> busy = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
        public readonly List<string> Seen = new List<string>(), Errors = new List<string>();

        public UserAnswers()
        {
            timer.Tick += (s, e) => Answer();
            // mono's file dialog opens in its last folder, else the Desktop, and refuses a missing one.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        /// <summary>Open/Save: types path as the file name, clicks Open/Save; folder dialog: selects path, clicks OK.</summary>
        public UserAnswers File(string path) => Add(f =>
        {
            var dialog = f.GetType().GetField("owner", Any)?.GetValue(f) as CommonDialog;
            if (dialog is FolderBrowserDialog folder) folder.SelectedPath = path;
            else if (dialog != null) All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType().Name != "DirComboBox").Text = path;
            return dialog != null && (Click(f, "Open") || Click(f, "Save") || Click(f, "OK"));
        });

        /// <summary>Clicks the control whose text is text: "Yes", "OK", "确定"...</summary>
        public UserAnswers Button(string text) => Add(f => Click(f, text));

        /// <summary>Cancels the dialog: its Cancel button, else as its close box does.</summary>
        public UserAnswers Cancel() => Add(f => Click(f, "Cancel") || (f.DialogResult = DialogResult.Cancel) > 0);

        /// <summary>Every answer was used, every dialog fitted its answer.</summary>
        public void AssertDone() => Assert.Equal((0, ""), (answers.Count, string.Join("\n", Errors)));

        private UserAnswers Add(Func<Form, bool> act) { answers.Enqueue(act); return this; }

        private void Answer()
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f.IsHandleCreated && f.DialogResult == DialogResult.None && !busy.Contains(f)
                && All(f).Any(c => c is IButtonControl || c is AntdUI.Button));
            if (dialog == null) return;
            busy.Add(dialog);
            string seen = Describe(dialog);
            Seen.Add(seen);
            // Not in the tick: a dialog opened by the click would hold the timer. Open after its answer: met again.
            dialog.BeginInvoke(new Action(() =>
            {
                bool fits = false;
                try { fits = answers.Count > 0 && answers.Dequeue()(dialog); }
                catch (Exception ex) { seen += " | " + ex.Message; }
                if (!fits && !Click(dialog, "Cancel")) dialog.DialogResult = DialogResult.Cancel;
                if (!fits) Errors.Add(seen);
                busy.Remove(dialog);
            }));
        }

        /// <summary>Title, own string fields (MessageBox text, toast text), labels, AccessibleDescription.</summary>
        public static string Describe(Form f) => string.Join(" | ", new[] { f.Text, f.AccessibleDescription }.Concat(All(f).OfType<Label>().Select(c => c.Text))
            .Concat(f.GetType().GetFields(Any).Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f))).Where(t => !string.IsNullOrEmpty(t)));

        public static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Clicks the visible, enabled control under root whose text is text; false when none.</summary>
        public static bool Click(Control root, string text)
        {
            Control c = All(root).FirstOrDefault(x => x.Text == text && x.Visible && x.Enabled);
            if (c is IButtonControl b) b.PerformClick();
            else if (c != null) typeof(Control).GetMethod("OnClick", Any & ~BindingFlags.DeclaredOnly).Invoke(c, new object[] { EventArgs.Empty });
            return c != null;
        }

        public void Dispose() => timer.Dispose();

        private static Control ui;

        /// <summary>
        /// Runs body in the loop of the one STA UI thread (mono's context posts to one thread only), so
        /// awaits come back to it; rethrows its exception; fails after timeoutSeconds; disposes forms left.
        /// </summary>
        public static void RunSta(Action body, int timeoutSeconds = 120)
        {
            var done = new ManualResetEventSlim();
            ExceptionDispatchInfo error = null;
            if (ui == null)
            {
                var thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    ui = new Control();
                    ui.CreateControl();
                    // mono's context posts to a static control made on the first thread using it.
                    typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, ui);
                    done.Set();
                    for (;;) Application.Run(); // again after the program calls Application.Exit
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                done.Wait();
                done.Reset();
            }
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
