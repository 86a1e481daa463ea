using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;
using ZennoZa.Utils;
using ZennoZa.Views;

namespace ZennoZa.Tests
{
    /// <summary>
    /// The signing SDK stand-in never signs, so these start where a signed file comes back:
    /// QzEvent.afterSignPDF with the address of the signed PDF, here served on the loopback.
    /// </summary>
    public class PdfPreviewSignTests : IDisposable
    {
        private static readonly byte[] Signed = Encoding.ASCII.GetBytes("%PDF-1.4\n% signed\n%%EOF\n");
        private const string Original = "%PDF-1.4\n% original\n%%EOF\n";
        private readonly HttpListener _server = new HttpListener();
        private readonly string _url;
        private readonly string _folder;
        private readonly PdfPreview _preview;

        public PdfPreviewSignTests()
        {
            // PdfPreview keeps the last MainWindow in a static whose menu a signature reloads: here there is none.
            typeof(PdfPreview).GetField("mainWindow", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _url = $"http://127.0.0.1:{port}/";
            _server.Prefixes.Add(_url);
            _server.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            GlobalSettings.projectDir = "sign-" + Guid.NewGuid().ToString("N");
            _folder = Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir);
            Directory.CreateDirectory(_folder);
            _preview = new PdfPreview(null, Path.Combine(_folder, "x.pdf"), 2, false);
        }

        private void Serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _server.GetContext(); } catch (Exception) { return; }
                if (ctx.Request.Url.AbsolutePath == "/signed.pdf")
                    ctx.Response.OutputStream.Write(Signed, 0, Signed.Length);
                else
                    ctx.Response.StatusCode = 404;
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _server.Close();
            _preview.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>Counts the start and the end of the async void SaveFile that afterSignPDF starts.</summary>
        private sealed class DoneContext : SynchronizationContext
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public bool Started;
            public override void OperationStarted() => Started = true;
            public override void OperationCompleted() => Done.Set();
        }

        /// <summary>Signs a fresh copy of the original as fileType, from path; returns the file.</summary>
        private string Sign(int fileType, string path)
        {
            string file = Path.Combine(_folder, $"{fileType}.pdf");
            File.WriteAllText(file, Original);
            Raise(() => new PdfPreview.QzEvent(_preview.qzApi, file, fileType, false, _preview).afterSignPDF(_url + path));
            return file;
        }

        /// <summary>Raises an SDK callback; waits for the end of the SaveFile it started, if any.</summary>
        private static void Raise(Action callback)
        {
            var ctx = new DoneContext();
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ctx);
            try { callback(); }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
            Assert.True(!ctx.Started || ctx.Done.Wait(30000));
        }

        private static void SetFlags(bool phaseOne, bool tb, bool tbList)
        {
            GlobalSettings.isPhaseOne = phaseOne;
            GlobalSettings.tbIsQz = tb;
            GlobalSettings.tbListIsQz = tbList;
            GlobalSettings.isQz = false;
        }

        private static void AssertFlags(bool tb, bool tbList, bool qz)
        {
            Assert.Equal(tb, GlobalSettings.tbIsQz);
            Assert.Equal(tbList, GlobalSettings.tbListIsQz);
            Assert.Equal(qz, GlobalSettings.isQz);
        }

        [Fact]
        public void SignedDownloadReplacesFileAndSetsFlagsByPhase()
        {
            // Bid phase: the bid document (type 2) alone is not enough; the bill (type 3) completes it.
            SetFlags(false, false, false);
            string file = Sign(2, "signed.pdf");
            Assert.Equal(Signed, File.ReadAllBytes(file));
            AssertFlags(true, false, false);
            Assert.Equal(Signed, File.ReadAllBytes(Sign(3, "signed.pdf")));
            AssertFlags(true, true, true);

            // Saved: loading the settings back brings the flags again.
            SetFlags(false, false, false);
            SettingsHelper.LoadGlobalSettings();
            AssertFlags(true, true, true);

            // Deleting the bid document's signature marks it and the tender unsigned, saved.
            Raise(() => new PdfPreview.QzEvent(_preview.qzApi, file, 2, false, _preview).afterDelSignature());
            SetFlags(false, false, false);
            SettingsHelper.LoadGlobalSettings();
            AssertFlags(false, true, false);

            // Prequalification: the bid document alone signs the tender; the bill alone does not.
            SetFlags(true, false, false);
            Sign(2, "signed.pdf");
            AssertFlags(true, false, true);
            SetFlags(true, false, false);
            Sign(3, "signed.pdf");
            AssertFlags(false, true, false);
        }

        [Fact]
        public void FailedDownloadLeavesFileFlagsAndSettings()
        {
            SetFlags(false, false, true);
            string file = Sign(2, "missing.pdf");
            Assert.Equal(Original, File.ReadAllText(file));
            AssertFlags(false, true, false);
            Assert.False(File.Exists(Path.Combine(_folder, "settings.json")));

            SetFlags(true, true, false);
            Sign(3, "missing.pdf");
            AssertFlags(true, false, false);
        }
    }
}
