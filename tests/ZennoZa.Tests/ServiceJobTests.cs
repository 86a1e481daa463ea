/*
 * Drives the MainWindow jobs that call an HTTP service (update check and install, addenda
 * download, manual download) and the version-history viewer, each started by clicking a toolbar
 * item through reflection. Each test instance gets its own data folder, and Server.Program is
 * started on it at the port taken from updateApiUrl, so the files a test writes there with Data
 * are what the service offers. Tests run on an STA thread through UserAnswers.RunSta. They queue
 * the answers to dialogs in the order the dialogs will appear, and pump messages until a visible
 * result holds. They then check the dialogs seen, the files written and the folders removed.
 * Within a test the order matters: files are added between clicks to change what the next call
 * finds.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows.Forms;
using AntdUI;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    /// <summary>
    /// The jobs that call the platform's service (update check, addenda, manual) against the stand-in
    /// stubs/Server started on a data folder, and the version history; all through MainWindow's toolbar.
    /// </summary>
    public class ServiceJobTests : IDisposable
    {
        // The port of the address MainWindow reads (this test assembly's App.config).
        private static readonly int Port = new Uri(ConfigurationManager.AppSettings["updateApiUrl"]).Port;
        /// <summary>
        /// A GUID-named folder for each instance, and xUnit builds a new instance for every test,
        /// so a test sees only the files it has written itself.
        /// </summary>
        private readonly string _data = Path.Combine(Samples.Dir, "server-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener _server;

        public ServiceJobTests()
        {
            Directory.CreateDirectory(_data);
            // The server has to be listening before Window is called, because opening a project
            // already checks for updates; CheckAtStartDownloadsAndStartsANewerPackage depends on
            // that.
            _server = Server.Program.Start(_data, Port);
        }

        public void Dispose() => _server.Close();

        private string Data(string path, byte[] bytes) => Samples.Save(Path.Combine(_data, path), bytes);

        /// <summary>A tender project opened in MainWindow as Program does with a path argument.</summary>
        private static MainWindow Window(string id, string ext = ".egpp") => ProjectStart.Open(Samples.BiddingPackage(id, ext));

        /// <summary>
        /// Simulates a click on a toolbar item: it reads the private Segmented field segmented1,
        /// picks the one item whose ID matches, and calls the private segmented1_ItemClick with a
        /// null sender. Single throws when no item, or more than one, has that ID.
        /// </summary>
        private static void Toolbar(MainWindow window, string id)
        {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            var items = ((Segmented)typeof(MainWindow).GetField("segmented1", Private).GetValue(window)).Items;
            typeof(MainWindow).GetMethod("segmented1_ItemClick", Private).Invoke(window, new object[] { null, new SegmentedItemEventArgs(items.Single(i => i.ID == id)) });
        }

        /// <summary>
        /// Joins the descriptions of every open form whose type name is Toast, one per line, so
        /// tests can look for a notification's text.
        /// </summary>
        private static string Toasts() => string.Join("\n", Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "Toast").Select(UserAnswers.Describe));

        /// <summary>An "installer": a managed exe (mono starts it) that writes marker.</summary>
        private static byte[] Installer(string marker)
        {
            // Builds a tiny executable on disk in a fresh folder. Running it proves that the
            // update job really started the downloaded package, because the marker file then
            // appears.
            string dir = Path.Combine(Samples.Dir, "setup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("setup"), AssemblyBuilderAccess.Save, dir);
            var type = assembly.DefineDynamicModule("setup", "setup.exe").DefineType("Setup");
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            var il = main.GetILGenerator();
            // Arguments go onto the stack in call order: the marker path first, then the text
            // written into it, for the static File.WriteAllText(string, string).
            il.Emit(OpCodes.Ldstr, marker);
            il.Emit(OpCodes.Ldstr, "installed");
            il.Emit(OpCodes.Call, typeof(File).GetMethod("WriteAllText", new[] { typeof(string), typeof(string) }));
            il.Emit(OpCodes.Ret);
            type.CreateType();
            // Setting Main as the entry point is what lets the saved assembly run as an exe rather
            // than only being loaded as a library.
            assembly.SetEntryPoint(main);
            assembly.Save("setup.exe");
            return File.ReadAllBytes(Path.Combine(dir, "setup.exe"));
        }

        [Fact]
        public void CheckVersionAsyncFindsOnlyANewerPackageAndGoesOnWithoutTheServer() => UserAnswers.RunSta(() =>
        {
            using (var user = new UserAnswers())
            {
                MainWindow window = Window("SVC-1");
                (bool, string) Check()
                {
                    // Pumping messages instead of blocking on Result lets any continuation posted
                    // back to this STA thread run, so the task can finish.
                    Task<ResultInfo> task = window.CheckVersionAsync();
                    UserAnswers.PumpUntil(() => task.IsCompleted);
                    return (task.Result.result, task.Result.message);
                }
                // With nothing under updates the check fails, but it still returns true, so the
                // program goes on.
                Assert.Equal((true, "获取更新信息失败: no update package"), Check());
                Data("updates/ZennoZa_5.3.6.1.exe", new byte[16]);
                Assert.Equal((true, "当前已是最新版本"), Check());
                Data("updates/ZennoZa_5.10.0.0.exe", new byte[16]);
                Assert.Equal((false, "发现新版本 5.10.0.0"), Check());
                // The check still returns true (go on) once the server is gone; only the message
                // is left unchecked.
                _server.Close();
                Assert.True(Check().Item1);
                window.Close();
                user.AssertDone(); // the check at start (no package then) showed nothing
            }
        });

        [Fact]
        public void UpdateFromToolbarSaysLatestElseDownloadsAndStartsThePackage() => UserAnswers.RunSta(() =>
        {
            // A file dialog earlier in the run (the addenda's): mono leaves its form to the finalizer.
            Data("omit/SVC-2/1/答疑一.pdf", new byte[] { 1 });
            // Answers in order: the save dialog of the addenda gets the zip path, the first 确定
            // closes the addenda success message, and the second closes the update check's
            // message.
            using (var user = new UserAnswers().File(Path.Combine(Samples.Dir, "SVC-2", "补遗.zip")).Button("确定").Button("确定"))
            {
                MainWindow window = Window("SVC-2");
                Toolbar(window, "se_hqby");
                // Two seen so far: the addenda save dialog and its success message.
                UserAnswers.PumpUntil(() => user.Seen.Count == 2);
                Data("updates/ZennoZa_1.0.0.0.exe", new byte[16]);
                Toolbar(window, "se_update");
                UserAnswers.PumpUntil(() => user.Seen.Count == 3);
                Assert.Contains("当前已是最新版本", user.Seen[2]);

                // The download is expected in the system temp folder under the package's own file
                // name.
                string marker = Path.Combine(Samples.Dir, "installed-2"), temp = Path.Combine(Path.GetTempPath(), "ZennoZa_9.0.0.0.exe");
                byte[] package = Installer(marker);
                Data("updates/ZennoZa_9.0.0.0.exe", package);
                // An exit that deadlocks with the finalizer holds the whole process: it is ended, failing the run.
                using (new System.Threading.Timer(_ => Environment.FailFast("ServiceJobTests: the update did not end the program in 60 s"), null, 60000, -1))
                {
                    Toolbar(window, "se_update");
                    UserAnswers.PumpUntil(() => File.Exists(marker), 30);
                    // The window hides when the program ends for the installer.
                    UserAnswers.PumpUntil(() => !window.Visible);
                }
                // The bytes served and the bytes saved to temp must match exactly.
                Assert.Equal(package, File.ReadAllBytes(temp));
                // Before the installer starts the project is packaged back and its work folder removed; the program ends.
                Assert.False(Directory.Exists(Path.Combine(SettingsHelper.workDir, "SVC-2")));
                user.AssertDone();
                File.Delete(temp);
            }
        });

        /// <summary>
        /// No toolbar click here: opening the project alone finds the newer package, downloads it
        /// and runs it.
        /// </summary>
        [Fact]
        public void CheckAtStartDownloadsAndStartsANewerPackage() => UserAnswers.RunSta(() =>
        {
            using (var user = new UserAnswers())
            {
                string marker = Path.Combine(Samples.Dir, "installed-3"), temp = Path.Combine(Path.GetTempPath(), "ZennoZa_6.0.0.0.exe");
                byte[] package = Installer(marker);
                Data("updates/ZennoZa_6.0.0.0.exe", package);
                MainWindow window = Window("SVC-3");
                UserAnswers.PumpUntil(() => File.Exists(marker), 30);
                Assert.Equal(package, File.ReadAllBytes(temp));
                Assert.False(Directory.Exists(Path.Combine(SettingsHelper.workDir, "SVC-3")));
                user.AssertDone();
                File.Delete(temp);
            }
        });

        /// <summary>
        /// Files are placed for both phases: folder 1 holds two files and folder 0 holds one. An
        /// .egpp project is in the bid phase, so only the two files in folder 1 may end up in the
        /// zip.
        /// </summary>
        [Fact]
        public void AddendaOfTheBidPhaseAreZippedWhereTheUserSaves() => UserAnswers.RunSta(() =>
        {
            string zip = Path.Combine(Samples.Dir, "addenda", "补遗.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            byte[] answer = Samples.Pdf("Answer 1");
            Data("omit/SVC-4/1/答疑一.pdf", answer);
            Data("omit/SVC-4/1/补遗.docx", new byte[] { 1, 2, 3 });
            Data("omit/SVC-4/0/资格预审补遗.pdf", new byte[] { 4 });
            // The save dialog gets the zip path, and 确定 closes the success message, which is
            // Seen[1] after the dialog at Seen[0].
            using (var user = new UserAnswers().File(zip).Button("确定"))
            {
                MainWindow window = Window("SVC-4");
                Toolbar(window, "se_hqby");
                UserAnswers.PumpUntil(() => user.Seen.Count == 2);
                user.AssertDone();
                Assert.Contains("补遗或答疑文件下载成功！", user.Seen[1]);
                // Entry names are sorted before they are compared, so their order inside the
                // archive does not matter.
                using (var archive = ZipFile.OpenRead(zip))
                {
                    Assert.Equal(new[] { "答疑一.pdf", "补遗.docx" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
                    var saved = new MemoryStream();
                    archive.GetEntry("答疑一.pdf").Open().CopyTo(saved);
                    Assert.Equal(answer, saved.ToArray());
                }
                window.Close();
            }
        });

        [Fact]
        public void AddendaOfThePrequalificationPhaseNoneOrCancelled() => UserAnswers.RunSta(() =>
        {
            Data("omit/SVC-5/1/答疑一.pdf", new byte[] { 1 });
            // 确定 closes the message saying nothing was found. Cancel then answers the save dialog
            // of the second click, which shows the cancellation toast.
            using (var user = new UserAnswers().Button("确定").Cancel())
            {
                // A .zsp project is in prequalification, so only folder 0 counts and the file in
                // folder 1 is ignored.
                MainWindow window = Window("SVC-5", ".zsp");
                Toolbar(window, "se_hqby");
                UserAnswers.PumpUntil(() => user.Seen.Count == 1);
                Assert.Contains("未找到补遗或答疑文件!", user.Seen[0]);
                Data("omit/SVC-5/0/资格预审补遗.pdf", new byte[] { 2 });
                Toolbar(window, "se_hqby");
                UserAnswers.PumpUntil(() => Toasts().Contains("下载已取消。"));
                user.AssertDone();
                window.Close();
            }
        });

        [Fact]
        public void ManualIsSavedWhereTheUserSaysAndItsAbsenceIsShown() => UserAnswers.RunSta(() =>
        {
            string target = Path.Combine(Samples.Dir, "manual", "操作手册.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Answers: 确定 for the failure message when no manual is served, then the save path and
            // 确定 for the success message once it is served.
            using (var user = new UserAnswers().Button("确定").File(target).Button("确定"))
            {
                MainWindow window = Window("SVC-6");
                Toolbar(window, "se_czsc");
                UserAnswers.PumpUntil(() => user.Seen.Count == 1);
                Assert.Contains("下载失败：请检查网络或联系系统管理员。", user.Seen[0]);
                byte[] manual = Samples.Pdf("Manual");
                Data("manual/操作手册.pdf", manual);
                Toolbar(window, "se_czsc");
                UserAnswers.PumpUntil(() => user.Seen.Count == 3);
                user.AssertDone();
                Assert.Contains("文件下载成功！", user.Seen[2]);
                Assert.Equal(manual, File.ReadAllBytes(target));
                window.Close();
            }
        });
    
        /// <summary>The id of a running process started as notepad.exe on file, else 0.</summary>
        private static int Notepad(string file) => Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(n => n.All(char.IsDigit)).Select(int.Parse)
            .FirstOrDefault(id => { try { var args = File.ReadAllText($"/proc/{id}/cmdline").Split('\0'); return args.Contains("notepad.exe") && args.Contains(file); } catch (IOException) { return false; } });

        /// <summary>
        /// Finds the viewer by reading each process's /proc/&lt;id&gt;/cmdline, whose arguments are
        /// separated by NUL, and kills it. Then it hides the record file to get the missing-file
        /// toast.
        /// </summary>
        [Fact]
        public void VersionHistoryOpensInNotepadOrTellsItIsMissing() => UserAnswers.RunSta(() =>
        {
            MainWindow window = Window("SVC-7");
            string dir = AppDomain.CurrentDomain.BaseDirectory, record = Path.Combine(dir, "软件版本更新记录.txt"), cwd = Environment.CurrentDirectory;
            // The program started from its folder, where mono finds notepad.exe (the stand-in).
            Environment.CurrentDirectory = dir;
            try { Toolbar(window, "se_versionRecord"); }
            finally { Environment.CurrentDirectory = cwd; }
            int notepad = 0;
            // The assignment inside the lambda keeps the process id found on the last poll.
            UserAnswers.PumpUntil(() => (notepad = Notepad(record)) > 0);
            // The viewer is killed so that no process started by the test outlives it.
            Process.GetProcessById(notepad).Kill();
            Assert.DoesNotContain("版本更新记录", Toasts());

            File.Move(record, record + ".moved");
            // The finally block puts the record file back even if the click throws, so later runs
            // still find it.
            try { Toolbar(window, "se_versionRecord"); }
            finally { File.Move(record + ".moved", record); }
            Assert.Contains("版本更新记录文件不存在", Toasts());
            window.Close();
        });
    }
}
