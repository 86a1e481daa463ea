using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using ZennoZa.Utils;
using ZennoZa.Views;

namespace ZennoZa.Tests
{
    /// <summary>
    /// MainWindow's toolbar jobs (save, save as, new, open, encrypted export, bill export, list tool)
    /// and closing the window, on a tender project opened as Program's path start opens it.
    /// </summary>
    public class ToolbarJobTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private static string Work(string id) => Path.Combine(SettingsHelper.workDir, id);

        /// <summary>
        /// A tender project saved earlier by the program (bid PDF as LX 4, bill PDF as LX 99, JHGHQ jhghq,
        /// the flags HomePage's open derives in its settings), unpacked and shown as Program does with a path.
        /// </summary>
        private static MainWindow Open(string id, bool bill = true, string jhghq = "30天")
        {
            GlobalSettings.ClearAllSettings();
            CaKey.Folder(Path.Combine(Samples.Dir, id, "key"));
            string path = Samples.BiddingPackage(id, ".egpp", bill);
            Assert.True(XmlFileDeal.ZBFileZip(path).result);
            Assert.True(XmlFileDeal.UpOrDeleteFile(Samples.Save(Path.Combine(Samples.Dir, id, "投标文件.pdf"), Samples.Pdf("Bid " + id)), "4", 1));
            Assert.True(XmlFileDeal.UpOrDeleteFile(Samples.Save(Path.Combine(Samples.Dir, id, "清单.pdf"), Samples.Pdf("Bill " + id)), "99", 1));
            Assert.True(XmlFileDeal.EditTBFileXML(jhghq, "合格", "100.5,20"));
            GlobalSettings.isSave = GlobalSettings.haveTBFile = GlobalSettings.haveTBGCList = true;
            GlobalSettings.haveZBGCList = bill;
            SettingsHelper.SaveGlobalSettings();
            Assert.True(XmlFileDeal.PackageProject(path).result);
            GlobalSettings.ClearAllSettings();

            Assert.True(XmlFileDeal.ZBFileZip(path).result);
            SettingsHelper.LoadGlobalSettings();
            GlobalSettings.zbFilePath = path;
            SettingsHelper.SaveGlobalSettings();
            var window = new MainWindow();
            window.Show();
            Application.DoEvents();
            return window;
        }

        private static AntdUI.Segmented Toolbar(MainWindow window) => UserAnswers.All(window).OfType<AntdUI.Segmented>().Single();

        /// <summary>Clicks the toolbar item id: the Segmented raises ItemClick with it (an enabled item only).</summary>
        private static void Click(MainWindow window, string id)
        {
            var bar = Toolbar(window);
            var item = bar.Items.Single(i => i.ID == id);
            Assert.True(item.Enabled, id + " disabled");
            var click = (EventHandler<AntdUI.SegmentedItemEventArgs>)typeof(AntdUI.Segmented).GetField("ItemClick", Any).GetValue(bar);
            click(bar, new AntdUI.SegmentedItemEventArgs(item));
            Application.DoEvents();
        }

        private static string Entry(string zip, string name)
        {
            using (var archive = ZipFile.OpenRead(zip))
            using (var reader = new StreamReader(archive.GetEntry(name).Open()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void SaveAndSaveAsPackageTheProject() => UserAnswers.RunSta(() =>
        {
            using (var window = Open("TB-SAVE"))
            using (var user = new UserAnswers().Button("确定").File(Path.Combine(Samples.Dir, "TB-SAVE", "另存")).Button("确定"))
            {
                string package = GlobalSettings.zbFilePath;
                Assert.True(XmlFileDeal.EditTBFileXML("45天", "优良", "1,2"));
                Click(window, "se_save");
                Assert.Contains("<JHGHQ>45天</JHGHQ>", Entry(package, "project.xml"));

                Click(window, "se_saveAs");
                user.AssertDone();
                Assert.Equal(new[] { "保存提示 | 保存成功！", "成功提示 | 另存为成功！" }, new[] { user.Seen[0], user.Seen[2] });
                string copy = Path.Combine(Samples.Dir, "TB-SAVE", "另存.egpp");
                Assert.True(XmlFileDeal.ZBFileZip(copy).result);
                Assert.Equal("45天", XmlFileDeal.getProjectInfo().JHGHQ);
                Assert.Equal(package, GlobalSettings.zbFilePath);
            }
        });

        [Fact]
        public void ClosingTheWindowPackagesTheProjectAndRemovesTheWorkFolder() => UserAnswers.RunSta(() =>
        {
            var window = Open("TB-CLOSE");
            string package = GlobalSettings.zbFilePath;
            Assert.True(XmlFileDeal.EditTBFileXML("60天", "合格", "1,2"));
            window.Close();
            Assert.True(window.IsDisposed);
            Assert.False(Directory.Exists(Work("TB-CLOSE")));
            Assert.Contains("<JHGHQ>60天</JHGHQ>", Entry(package, "project.xml"));
            Assert.Null(GlobalSettings.zbFilePath);
        });
    }
}
