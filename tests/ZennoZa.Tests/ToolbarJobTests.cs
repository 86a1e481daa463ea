/*
 * Tests MainWindow's toolbar jobs end to end on the UI thread. Each test builds a saved project
 * package with Project and opens it through ProjectStart. It then queues UserAnswers in the order
 * the dialogs will appear, triggers toolbar items or window methods, and checks the recorded
 * dialog texts, the files written and GlobalSettings. Project removes its work folder, so each
 * open unpacks the package afresh. Seen counts every dialog met, file dialogs included, which
 * fixes the indexes the tests check.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZennoZa.Utils;
using ZennoZa.Views;

namespace ZennoZa.Tests
{
    /// <summary>
    /// MainWindow's toolbar jobs (save, save as, new, open, encrypted export, bill export, list tool)
    /// and closing the window, on a tender project opened as Program's path start opens it.
    /// </summary>
    public class ToolbarJobTests : IDisposable
    {
        /// <summary>
        /// Reaches members that are not public, such as BaseInfo's txt_ghDate field.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public void Dispose()
        {
            // xUnit disposes the class after each test, so every TB- work folder a test unpacked
            // is deleted, even after a failed assertion.
            foreach (string dir in Directory.GetDirectories(SettingsHelper.workDir, "TB-*")) Directory.Delete(dir, true);
        }

        /// <summary>
        /// The folder a project with this id is unpacked into, under the program's work folder.
        /// </summary>
        private static string Work(string id) => Path.Combine(SettingsHelper.workDir, id);

        /// <summary>
        /// A tender project saved earlier by the program (bid PDF as LX 4, bill .GWTB and PDF as LX 98, 99, JHGHQ jhghq,
        /// the flags HomePage's open derives in its settings), with the CA key folder; returns its path.
        /// </summary>
        private static string Project(string id, bool bill = true, string jhghq = "30天", string ext = ".egpp", string exeVersion = "5.3.0.0")
        {
            // GlobalSettings is static, so the previous test's session is cleared first.
            GlobalSettings.ClearAllSettings();
            // Set before the package is built, so CA_KEY_DIR names this project's own
            // certificates.
            CaKey.Folder(Path.Combine(Samples.Dir, id, "key"));
            string path = Samples.BiddingPackage(id, ext, bill, exeVersion);
            Assert.True(XmlFileDeal.ZBFileZip(path).result);
            // Adds the bid PDF as LX 4, then the bill package and bill PDF as LX 98 and 99, into
            // the unpacked work folder.
            Assert.True(XmlFileDeal.UpOrDeleteFile(Samples.Save(Path.Combine(Samples.Dir, id, "投标文件.pdf"), Samples.Pdf("Bid " + id)), "4", 1));
            Assert.True(XmlFileDeal.UpOrDeleteFile(Samples.Save(Path.Combine(Samples.Dir, id, "清单.GWTB"), Samples.Gwtb()), "98", 1));
            Assert.True(XmlFileDeal.UpOrDeleteFile(Samples.Save(Path.Combine(Samples.Dir, id, "清单.pdf"), Samples.Pdf("Bill " + id)), "99", 1));
            Assert.True(XmlFileDeal.EditTBFileXML(jhghq, "合格", "100.5,20"));
            // Sets the flags that an open from the home page would derive and saves them into the
            // settings that get packaged.
            GlobalSettings.isSave = GlobalSettings.haveTBFile = GlobalSettings.haveTBGCList = true;
            GlobalSettings.haveZBGCList = bill;
            SettingsHelper.SaveGlobalSettings();
            // Packs the work folder back into path, then deletes the folder and clears the
            // session, so the test's Open starts from the package alone.
            Assert.True(XmlFileDeal.PackageProject(path).result);
            Directory.Delete(Work(id), true);
            GlobalSettings.ClearAllSettings();
            return path;
        }

        /// <summary>Unpacks the tender project and shows MainWindow on it, as Program does with a path.</summary>
        private static MainWindow Open(string path)
        {
            var window = ProjectStart.Open(path);
            // Runs the window's queued messages so its pages exist before the test uses them.
            Application.DoEvents();
            return window;
        }

        /// <summary>
        /// SingleOrDefault gives null when the toolbar lacks the item; the refusal test checks this
        /// for the list tool.
        /// </summary>
        private static AntdUI.SegmentedItem Item(MainWindow window, string id) =>
            UserAnswers.All(window).OfType<AntdUI.Segmented>().Single().Items.SingleOrDefault(i => i.ID == id);

        private static string Entry(string zip, string name)
        {
            using (var archive = ZipFile.OpenRead(zip))
            using (var reader = new StreamReader(archive.GetEntry(name).Open()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void SaveAndSaveAsPackageTheProject() => UserAnswers.RunSta(() =>
        {
            // Answers in order: the save message, the save-as file dialog, then the save-as
            // success message.
            using (var window = Open(Project("TB-SAVE")))
            using (var user = new UserAnswers().Button("确定").File(Path.Combine(Samples.Dir, "TB-SAVE", "另存")).Button("确定"))
            {
                string package = GlobalSettings.zbFilePath;
                // The edit changes only the work folder; the next assert shows that se_save packed
                // it into the package.
                Assert.True(XmlFileDeal.EditTBFileXML("45天", "优良", "1,2"));
                ProjectStart.Toolbar(window, "se_save");
                Assert.Contains("<JHGHQ>45天</JHGHQ>", Entry(package, "project.xml"));

                ProjectStart.Toolbar(window, "se_saveAs");
                user.AssertDone();
                // Seen[1] is the file dialog, so the two messages sit at 0 and 2.
                Assert.Equal(new[] { "保存提示 | 保存成功！", "成功提示 | 另存为成功！" }, new[] { user.Seen[0], user.Seen[2] });
                string copy = Path.Combine(Samples.Dir, "TB-SAVE", "另存.egpp");
                // The copy gets .egpp appended to 另存; unpacking it reloads its project info, which
                // must carry the saved edit.
                Assert.True(XmlFileDeal.ZBFileZip(copy).result);
                Assert.Equal("45天", XmlFileDeal.getProjectInfo().JHGHQ);
                // Save as writes a copy but keeps the session on the original package.
                Assert.Equal(package, GlobalSettings.zbFilePath);
            }
        });

        [Fact]
        public void ClosingTheWindowPackagesTheProjectAndRemovesTheWorkFolder() => UserAnswers.RunSta(() =>
        {
            // A message box (the list tool's install question) owned by the first window, a second window from
            // toolbar 新建 and the file dialog of its open (mono leaves the forms of both dialogs to the finalizer),
            // then the bid document's preview in the window that opens.
            string package = Project("TB-CLOSE", ext: ".zsp"), installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "材料清单投标版.exe");
            // TB-CLOSE, packed as .zsp, is the project under test; TB-CLOSE0 only provides the
            // first window, from which 新建 starts.
            var first = Open(Project("TB-CLOSE0"));
            // Program runs it by Application.Run(mainWindow): its thread's context has it as the main form, which
            // mono's MessageBox takes as its owner.
            var thread = typeof(Application).GetNestedType("MWFThread", BindingFlags.NonPublic);
            ((ApplicationContext)thread.GetProperty("Context", Any).GetValue(thread.GetProperty("Current", BindingFlags.Static | BindingFlags.Public).GetValue(null))).MainForm = first;
            // No declines the install question; the file dialog opened from the start window
            // receives the TB-CLOSE package.
            using (var user = new UserAnswers().Button("No").File(package))
            {
                // A one-byte installer makes the list tool ask about installing; finally deletes
                // it so later tests find it missing, as the bill export test expects.
                Samples.Save(installer, new byte[1]);
                try { ProjectStart.Toolbar(first, "se_openListTool"); }
                finally { File.Delete(installer); }
                ProjectStart.Toolbar(first, "se_new");
                // The start window's 打开... button opens the file dialog answered above.
                Assert.True(UserAnswers.Click(Application.OpenForms.OfType<FirstWindow>().Single(), "打开..."));
                user.AssertDone();
            }
            // The window opened on TB-CLOSE is the only visible MainWindow.
            var window = Application.OpenForms.OfType<MainWindow>().Single(w => w.Visible);
            var page = ProjectStart.Menu<TBFilePage>(window, "TBFiles");
            // Waits until the preview has asked its viewer to open a file, so the close below
            // happens with the preview running.
            UserAnswers.PumpUntil(() => UserAnswers.All(page).OfType<PdfPreview>().SingleOrDefault()?.qzApi?.Calls.Any(c => c.StartsWith("openFile(")) == true);
            // An unsaved edit that closing must pack into the package.
            Assert.True(XmlFileDeal.EditTBFileXML("60天", "合格", "1,2"));
            // A close that deadlocks with the finalizer holds the whole process: it is ended, failing the run.
            using (new System.Threading.Timer(_ => Environment.FailFast("ToolbarJobTests: closing the main window did not finish in 60 s"), null, 60000, -1))
                window.Close();
            // After Close, the window is expected disposed, the work folder removed, the edit
            // packed and the session's package path cleared.
            Assert.True(window.IsDisposed);
            Assert.False(Directory.Exists(Work("TB-CLOSE")));
            Assert.Contains("<JHGHQ>60天</JHGHQ>", Entry(package, "project.xml"));
            Assert.Null(GlobalSettings.zbFilePath);
        });

        [Fact]
        public void OpenShowsAnotherProjectAndNewShowsTheStartWindow() => UserAnswers.RunSta(() =>
        {
            // Built first, because Project clears the session, which would undo an already opened
            // TB-NEW.
            string other = Project("TB-OTHER", jhghq: "90天", exeVersion: "5.3"); // a version of major and minor only
            // Answers in order: the first open's file dialog, the save failure message, then the
            // second open's file dialog.
            using (var window = Open(Project("TB-NEW")))
            using (var user = new UserAnswers().File(other).Button("确定").File(other))
            {
                string first = GlobalSettings.zbFilePath, folder = Path.GetDirectoryName(first);
                Assert.True(XmlFileDeal.EditTBFileXML("15天", "合格", "1,2"));
                // The project's folder is away (a removed drive): its save fails, so it stays open with its edits.
                Directory.Move(folder, folder + "-away");
                ProjectStart.Toolbar(window, "se_open");
                // Moved back so the second open can save TB-NEW.
                Directory.Move(folder + "-away", folder);
                // The failed save leaves TB-NEW loaded on the same package.
                Assert.Equal(("TB-NEW", first), (GlobalSettings.projectDir, GlobalSettings.zbFilePath));
                // Seen[0] is the first file dialog, and the failure message follows it.
                Assert.Contains("保存项目文件失败", user.Seen[1]);
                ProjectStart.Toolbar(window, "se_open");
                Assert.Equal(("TB-OTHER", other), (GlobalSettings.projectDir, GlobalSettings.zbFilePath));
                var page = UserAnswers.All(window).OfType<BaseInfo>().Single();
                // The base info page shows TB-OTHER's JHGHQ, read through its private field.
                Assert.Equal("90天", ((AntdUI.Input)typeof(BaseInfo).GetField("txt_ghDate", Any).GetValue(page)).Text);
                Assert.True(Item(window, "se_sign").Enabled);
                // Opening TB-OTHER removed TB-NEW's work folder and packed its 15天 edit.
                Assert.False(Directory.Exists(Work("TB-NEW")));
                Assert.Contains("<JHGHQ>15天</JHGHQ>", Entry(first, "project.xml"));

                // No dialog is expected for 新建; AssertDone then checks that all three answers were
                // used.
                ProjectStart.Toolbar(window, "se_new");
                user.AssertDone();
                Assert.True(Application.OpenForms.OfType<FirstWindow>().Single().Visible);
                Assert.False(window.Visible);
                Assert.False(Directory.Exists(Work("TB-OTHER")));
                Assert.Contains("<JHGHQ>90天</JHGHQ>", Entry(other, "project.xml"));
            }
        });

        [Fact]
        public void EncryptedExportAfterSigningWritesAVerifiedTender() => UserAnswers.RunSta(() =>
        {
            // The folder dialog is given an existing folder; the export is expected to write
            // exactly one subfolder into it.
            string output = Directory.CreateDirectory(Path.Combine(Samples.Dir, "TB-ENC", "out")).FullName;
            using (var window = Open(Project("TB-ENC")))
            using (var user = new UserAnswers().File(output).Button("确定"))
            {
                // Before the signing flags are set, the encrypted export item is disabled.
                Assert.False(Item(window, "se_encry").Enabled);
                // Signing ends in QzEvent.afterSignPDF (behind the SDK's licence check): its flags, menu refresh, save.
                GlobalSettings.tbIsQz = GlobalSettings.tbListIsQz = GlobalSettings.isQz = true;
                // Rebuilds the toolbar from the new flags so se_encry becomes enabled, then saves
                // the flags.
                window.LoadMenu();
                SettingsHelper.SaveGlobalSettings();
                ProjectStart.Toolbar(window, "se_encry");
                user.AssertDone();
                Assert.Equal("加密导出提示 | 加密导出成功!", user.Seen.Last());
                // The one export folder's name starts with the project name from XMMC.
                string export = Directory.GetDirectories(output).Single();
                Assert.StartsWith("水泵采购", Path.GetFileName(export));
                // The .etnd name combines GYSMC and ZBBH from project.xml, and the file must pass
                // EncPack's verification.
                Assert.True(new EncPack().VerifyEncryptedFile(Path.Combine(export, "泵业公司_ZB-7.etnd")));
                // The print copies must match, byte for byte, the PDFs added as LX 4 and LX 99.
                Assert.Equal(Samples.Pdf("Bid TB-ENC"), File.ReadAllBytes(Path.Combine(export, "投标文件（供打印）.pdf")));
                Assert.Equal(Samples.Pdf("Bill TB-ENC"), File.ReadAllBytes(Path.Combine(export, "投标工程量清单（供打印）.pdf")));
                Assert.True(GlobalSettings.isJmSave);
            }
        });

        [Fact]
        public void BillFilesAreExportedAndTheListToolIsNotInstalled() => UserAnswers.RunSta(() =>
        {
            // Both exports use one zip path, so the second one meets an existing file.
            string zip = Path.Combine(Samples.Dir, "TB-LIST", "导出.zip");
            // Answers: file dialog and success for the first export; file dialog, the replace
            // question (OK) and success for the second; then the list tool's error.
            using (var window = Open(Project("TB-LIST")))
            using (var user = new UserAnswers().File(zip).Button("确定").File(zip).Button("OK").Button("确定").Button("确定"))
            {
                ProjectStart.Toolbar(window, "se_exportList");
                ProjectStart.Toolbar(window, "se_exportList"); // onto the zip of the first, replaced when the user says so
                ProjectStart.Toolbar(window, "se_openListTool");
                user.AssertDone();
                // Seen 0, 2 and 3 are the two file dialogs and the replace question; 1, 4 and 5
                // are the messages.
                Assert.Equal(new[] { "成功提示 | 导出成功！", "成功提示 | 导出成功！", "错误提示 | 材料清单计价软件安装程序不存在，无法安装！" }, new[] { user.Seen[1], user.Seen[4], user.Seen[5] });
                // The zip holds the two NRLB 2 bill files under their file names only.
                using (var archive = ZipFile.OpenRead(zip))
                    Assert.Equal(new[] { "工程量清单.xlsx", "清单.gwzb" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
        });

        [Fact]
        public void ExportsAreRefusedWithoutSigningKeyOrBillFiles() => UserAnswers.RunSta(() =>
        {
            // Without bill files, the package has no NRLB 2 entries and haveZBGCList is false.
            string package = Project("TB-REFUSE", bill: false);
            using (var window = Open(package))
            using (var user = new UserAnswers().Button("确定").Button("确定").Button("确定"))
            {
                // The list tool item is absent from the toolbar without bill files.
                Assert.Null(Item(window, "se_openListTool"));
                ProjectStart.Toolbar(window, "se_exportList");
                Assert.False(Item(window, "se_encry").Enabled);
                // Called directly, because Toolbar asserts that an item is enabled and se_encry is
                // not.
                window.EncrySave();
                window.openGCListTool();
                user.AssertDone();
                // Three messages, each answered, and no other dialog seen.
                Assert.Equal(new[] { "错误提示 | 没有可导出的文件", "加密导出提示 | 请先完成签章操作", "错误提示 | 投标工程量清单文件不存在" }, user.Seen);
            }
            // Signed, but no CA key plugged in.
            CaKey.Folder(Path.Combine(Samples.Dir, "TB-REFUSE", "nokey"), false);
            // Reopens the same package with CA_KEY_DIR now naming an empty folder.
            using (var window = Open(package))
            using (var user = new UserAnswers().Button("确定"))
            {
                // Marked signed, so the export gets past the signing check to the CA key step.
                GlobalSettings.isQz = true;
                window.EncrySave();
                user.AssertDone();
                Assert.Equal("加密导出提示 | CA组件初始化失败，请插入CA证书", user.Seen.Single());
            }
        });
    }
}
