/*
 * Covers how the program starts: new tender and open from FirstWindow, Program.Main with and
 * without a path, the single-instance mutex, and UploadForm. The internal Program type and its
 * private members are reached by reflection. Dialog answers are queued on a UserAnswers in the
 * order the dialogs appear. Each entry in Seen is checked either as a whole or by its title, the
 * part before the first '|'. Tests often create project work folders under workDir and delete them
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    /// <summary>
    /// Start jobs (DESIGN §5): new tender and open from the start window, start with and without a
    /// path, single instance, the UploadForm dialog.
    /// </summary>
    public class StartJobTests
    {
        /// <summary>
        /// Program is looked up by name because the test assembly cannot name the type directly.
        /// </summary>
        private static readonly Type Program = typeof(MainWindow).Assembly.GetType("ZennoZa.Program");

        /// <summary>
        /// The work folder under workDir that a project with this id unpacks into.
        /// </summary>
        private static string Work(string id) => Path.Combine(SettingsHelper.workDir, id);

        /// <summary>Texts the form shows: its controls, toolbar and menu items.</summary>
        private static List<string> Shown(Form form) => new[] { form.Text }.Concat(UserAnswers.All(form).SelectMany(c =>
            c is AntdUI.Segmented s ? s.Items.Select(i => i.Text) : c is AntdUI.Menu m ? m.Items.Select(i => i.Text) : new[] { c.Text })).ToList();

        /// <summary>
        /// Single throws unless exactly one MainWindow is open.
        /// </summary>
        private static MainWindow Main() => Application.OpenForms.OfType<MainWindow>().Single();

        /// <summary>
        /// Program.Main as the system starts it; once a window shows, records its type and what it
        /// shows and closes it as the user would. Returns them, null when no window showed.
        /// </summary>
        private static List<string> Start(params string[] args)
        {
            // Stays null until the first window shows; the tick sets it at most once.
            List<string> shown = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true })
            {
                timer.Tick += (s, e) =>
                {
                    // Only a visible form that is not modal counts here; modal dialogs are
                    // answered by UserAnswers.
                    var window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !f.Modal);
                    // The check on shown keeps later ticks, which go on until Main returns, from
                    // recording a second window.
                    if (window == null || shown != null) return;
                    shown = new[] { window.GetType().Name }.Concat(Shown(window)).ToList();
                    // Closing the window ends Application.Run, so Main returns and Invoke below
                    // comes back.
                    window.Close();
                };
                // Main's handler that only logs UI thread exceptions would hide them from later tests.
                FieldInfo handler = typeof(Application).GetField("ThreadException", BindingFlags.NonPublic | BindingFlags.Static);
                // The handler field is read before Main adds its own and written back afterwards.
                // If the runtime has no such field, handler is null and both steps are skipped.
                object before = handler?.GetValue(null);
                // Main is private and static; Invoke blocks on this thread until its message loop
                // ends.
                Program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
                handler?.SetValue(null, before);
            }
            return shown;
        }

        [Fact]
        public void NewTenderFromTheStartWindowSavesTheProjectAndOpensIt() => UserAnswers.RunSta(() =>
        {
            // The CA key folder is set up with its certificates, so reading the key succeeds.
            CaKey.Folder(Path.Combine(Samples.Dir, "key"));
            string target = Path.Combine(Samples.Dir, "new", "投标");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // The file the user picks is a copy, under another name, of a .zs package whose exe
            // version is 5.3. The project saved later must match these bytes.
            string picked = Samples.Save(Path.Combine(Samples.Dir, "JS-NEW", "招标%41.zs"), File.ReadAllBytes(Samples.BiddingPackage("JS-NEW", ".zs", exeVersion: "5.3")));
            using (var window = new FirstWindow())
            using (var user = new UserAnswers().File(picked).File(target))
            {
                window.Show();
                // Click returns false when no button has that text; the button's text is passed as
                // the failure message.
                foreach (string button in new[] { "新建...", "选择招标文件", "读取投标锁信息", "确定" })
                    Assert.True(UserAnswers.Click(window, button), button);
                user.AssertDone();
                // Only two file dialogs, in order: choosing the bidding file, then the place to
                // save the project.
                Assert.Equal(new[] { "选择招标文件", "选择投标工程文件保存位置" }, user.Seen.Select(t => t.Split('|')[0].Trim()));
                // A .zs package is saved as a .zsp project at the chosen path.
                Assert.Equal(target + ".zsp", GlobalSettings.zbFilePath);
                Assert.Equal(File.ReadAllBytes(Path.Combine(Samples.Dir, "JS-NEW", "招标.zs")), File.ReadAllBytes(target + ".zsp"));
                Assert.True(UserAnswers.All(window).Any(c => c.Text == "签名公司"));
                Assert.False(window.Visible);
                Assert.True(Main().Visible);
                Assert.Contains("水泵采购", Shown(Main()));
                // Creating the project also saved its settings in its work folder.
                Assert.True(File.Exists(Path.Combine(Work("JS-NEW"), "settings.json")));
            }
            Directory.Delete(Work("JS-NEW"), true);
        });

        [Fact]
        public void NewTenderRefusesNoFileNoCertificateWrongExtensionAndANonInitialFile() => UserAnswers.RunSta(() =>
        {
            // This key folder has no certificates, which makes the key read fail further down.
            string key = CaKey.Folder(Path.Combine(Samples.Dir, "nokey"), withCerts: false), target = Path.Combine(Samples.Dir, "new2", "投标");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            string gone = Samples.BiddingPackage("JS-GONE");
            using (var window = new FirstWindow())
            // Answers in order: nothing chosen; wrong extension; chosen; no certificate (read, then 确定);
            // not an initial file (after the key is plugged in); moved away after it was chosen; accepted, saved as .egpp.
            using (var user = new UserAnswers().Button("确定").File(Samples.BiddingPackage("JS-REF", ".egpp")).Button("确定")
                .File(Samples.BiddingPackage("JS-REF")).Button("确定").Button("确定")
                .File(Samples.BiddingPackage("JS-OLD", extra: ("settings.json", "{}"))).Button("确定")
                .File(gone).Button("确定").File(Samples.BiddingPackage("JS-REF")).File(target))
            {
                window.Show();
                UserAnswers.Click(window, "新建...");
                foreach (string button in new[] { "确定", "选择招标文件", "选择招标文件", "读取投标锁信息", "确定" })
                    Assert.True(UserAnswers.Click(window, button), button);
                // A second key folder, with certificates, stands for the key being plugged in.
                CaKey.Folder(key + "2");
                foreach (string button in new[] { "读取投标锁信息", "选择招标文件", "确定", "选择招标文件" })
                    Assert.True(UserAnswers.Click(window, button), button);
                // The file is moved after it was chosen and before 确定, so the check at 确定 no
                // longer finds it.
                File.Move(gone, gone + ".moved");
                foreach (string button in new[] { "确定", "选择招标文件", "确定" })
                    Assert.True(UserAnswers.Click(window, button), button);
                user.AssertDone();
                var seen = user.Seen;
                Assert.Contains("请选择有效招标文件或投标文件", seen[0]);
                Assert.Contains("请选择有效的招标文件（.egp 或 .zs）", seen[2]);
                Assert.Contains("CA组件初始化失败", seen[4]);
                Assert.Contains("请插入CA锁并点击读取信息。", seen[5]);
                Assert.Contains("当前招标文件不是初始招标文件", seen[7]);
                Assert.Contains("请选择有效招标文件或投标文件", seen[9]);
                // Twelve answers were queued, and Seen holds exactly that many.
                Assert.Equal(12, seen.Count);
                Assert.Equal(target + ".egpp", GlobalSettings.zbFilePath);
                Assert.True(File.Exists(target + ".egpp") && Main().Visible && !window.Visible);
            }
            Directory.Delete(Work("JS-REF"), true);
            Directory.Delete(Work("JS-OLD"), true);
        });

        [Fact]
        public void OpenATenderProjectFromTheStartWindowWithItsRefusals() => UserAnswers.RunSta(() =>
        {
            // A project saved earlier (its settings name where), then copied by the user to another folder.
            string saved = Samples.BiddingPackage("JS-OPEN", ".egpp", exeVersion: "5.3"), bad = Samples.Save(Path.Combine(Samples.Dir, "bad.zsp"), new byte[] { 1, 2 });
            Assert.True(XmlFileDeal.ZBFileZip(saved).result);
            GlobalSettings.zbFilePath = saved;
            SettingsHelper.SaveGlobalSettings();
            Assert.True(XmlFileDeal.PackageProject(saved).result);
            byte[] original = File.ReadAllBytes(saved);
            string project = Samples.Save(Path.Combine(Samples.Dir, "moved", "moved.egpp"), original);
            using (var window = new FirstWindow())
            using (var user = new UserAnswers().Cancel().File(Samples.BiddingPackage("JS-OPEN", ".egp")).Button("确定").File(bad).Button("确定")
                .File(Samples.BiddingPackage("JS-LOW", ".zsp", exeVersion: "5.2.0.0")).Button("确定").File(project).Button("确定"))
            {
                window.Show();
                // Clicks again while the start window is visible. The fifth attempt opens the
                // copied project and hides the window, which ends the loop.
                for (int i = 0; i < 5 && window.Visible; i++) Assert.True(UserAnswers.Click(window, "打开..."));
                Assert.Equal(project, GlobalSettings.zbFilePath);
                // Edits the open project and saves it through the toolbar, so the save must go to
                // the copied file that zbFilePath now names.
                Assert.True(XmlFileDeal.EditTBFileXML("45天", "合格", "1,2"));
                ProjectStart.Toolbar(Main(), "se_save");
                user.AssertDone();
                Assert.Equal(new[] { "选择投标文件", "选择投标文件", "错误提示", "选择投标文件", "温馨提示", "选择投标文件", "温馨提示", "选择投标文件", "保存提示" },
                    user.Seen.Select(t => t.Split('|')[0].Trim()));
                Assert.Contains("请选择有效的投标文件（.egpp 或 .zsp）", user.Seen[2]);
                Assert.Contains("当前招标文件版本太低", user.Seen[6]);
                Assert.False(window.Visible);
                Assert.Contains("水泵采购", Shown(Main()));
                // The first saved file is untouched: the save went only to the copy in the other
                // folder.
                Assert.Equal(original, File.ReadAllBytes(saved));
                // Opening the copy again and reading its info shows that the edit was written into
                // it.
                Assert.True(XmlFileDeal.ZBFileZip(project).result);
                Assert.Equal("45天", XmlFileDeal.getProjectInfo().JHGHQ);
            }
            Directory.Delete(Work("JS-OPEN"), true);
            Directory.Delete(Work("JS-LOW"), true);
        });

        [Fact]
        public void StartWithAPathOpensMainWindowOnTheProjectAndWithoutOneTheStartWindow()
        {
            // Two runs: the window's close ends the loop (Application.Exit), the next run starts a new one.
            // No dialog is expected: one left by the first start (mutex kept) is cancelled and fails the test.
            List<string> main = null, first = null;
            // Each run gets its own STA thread and its own UserAnswers with nothing queued. The
            // first run passes the project path to Main.
            UserAnswers.RunSta(() => { using (var user = new UserAnswers()) { main = Start(Samples.BiddingPackage("JS-ARG", ".egpp")); user.AssertDone(); } });
            UserAnswers.RunSta(() => { using (var user = new UserAnswers()) { first = Start(); user.AssertDone(); } });
            Assert.Equal(nameof(MainWindow), main[0]);
            foreach (string text in new[] { "水泵采购", "ZB-7", "泵业公司", "基本信息", "加密导出" }) Assert.Contains(text, main);
            // Closing MainWindow removed the project's work folder.
            Assert.False(Directory.Exists(Work("JS-ARG")));
            Assert.Equal(nameof(FirstWindow), first[0]);
            Assert.Contains("新建...", first);
            Assert.Contains("打开...", first);
        }

        [Fact]
        public void ASecondStartWhileTheFirstRunsShowsTheMessageAndReturns() => UserAnswers.RunSta(() =>
        {
            // Holding a mutex with the name Program uses makes Main see another instance already
            // running.
            string name = (string)Program.GetField("MUTEX_GUID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using (new Mutex(true, name))
            using (var user = new UserAnswers().Button("OK"))
            {
                // Main returns without showing any window, so Start returns null; the one OK
                // answers the message box.
                Assert.Null(Start());
                user.AssertDone();
                Assert.Contains("应用程序已在运行中", Assert.Single(user.Seen));
            }
        });

        [Fact]
        public void UploadFormOpensABiddingPackageAsANewProjectAndATenderProjectInPlace() => UserAnswers.RunSta(() =>
        {
            string target = Path.Combine(Samples.Dir, "upload", "投标"), project = Samples.BiddingPackage("JS-UP2", ".zsp", exeVersion: "5.3");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (var owner = new Form())
            using (var user = new UserAnswers().Button("选择招标文件").File(project).Button("确定")
                .Button("选择招标文件").File(Samples.BiddingPackage("JS-UP1")).Button("确定").File(target)
                .Button("选择投标文件").File(project).Button("确定"))
            {
                owner.Show();
                // The bidding round: a .zsp is picked first and refused (Seen[2]), then a bidding
                // package is accepted and saved as .egpp at the target.
                using (var bidding = new UploadForm("新建", 1)) Assert.Equal(DialogResult.OK, bidding.ShowDialog(owner));
                Assert.Equal((target + ".egpp", "JS-UP1"), (GlobalSettings.zbFilePath, GlobalSettings.projectDir));
                Assert.True(File.Exists(target + ".egpp") && File.Exists(Path.Combine(Work("JS-UP1"), "settings.json")));
                // The tender round opens the existing .zsp in place, using it as the project path.
                // Because it is a .zsp, isPhaseOne is set.
                using (var tender = new UploadForm("打开", 0)) Assert.Equal(DialogResult.OK, tender.ShowDialog(owner));
                Assert.Equal((project, "JS-UP2", true), (GlobalSettings.zbFilePath, GlobalSettings.projectDir, GlobalSettings.isPhaseOne));
                user.AssertDone();
                Assert.Contains("请选择有效的招标文件(.egp 或 .zs)", user.Seen[2]);
                Assert.Equal(new[] { "选择招标文件", "选择招标文件", "选择投标工程文件保存位置", "选择投标文件" },
                    user.Seen.Select(t => t.Split('|')[0].Trim()).Where(t => t.StartsWith("选择")));
                // All ten queued answers were used, and each shows up once in Seen.
                Assert.Equal(10, user.Seen.Count);
            }
            Directory.Delete(Work("JS-UP1"), true);
            Directory.Delete(Work("JS-UP2"), true);
        });
    }
}
