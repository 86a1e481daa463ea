using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AntdUI;
using Xunit;
using ZennoZa.Utils;
using ZennoZa.Views;

namespace ZennoZa.Tests
{
    /// <summary>Bill of quantities (GCList, GCList1) and signing (SignPage), from MainWindow's menu and toolbar.</summary>
    public class BillAndSignJobTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Opens tender project id as Program's path start does; the project carries settings (JSON of
        /// settings.settings); prepare runs on the unpacked project first (files attached earlier).
        /// </summary>
        private static MainWindow Open(string id, bool gwzb, string settings, Action prepare = null)
        {
            string package = Samples.BiddingPackage(id, ".egpp", gwzb, "5.3.0.0", ("settings.settings", Convert.ToBase64String(Encoding.UTF8.GetBytes(settings))));
            Assert.True(XmlFileDeal.ZBFileZip(package).result);
            prepare?.Invoke();
            SettingsHelper.LoadGlobalSettings();
            GlobalSettings.zbFilePath = package;
            typeof(MainWindow).Assembly.GetType("ZennoZa.Program").GetMethod("SetupProjectListFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            SettingsHelper.SaveGlobalSettings();
            var window = new MainWindow();
            window.Show();
            return window;
        }

        private static void Raise(Control c, string on, EventArgs e) => typeof(Control).GetMethod(on, Any).Invoke(c, new object[] { e });

        private static Control Named(Control root, string name) => UserAnswers.All(root).First(c => c.Name == name);

        /// <summary>Clicks the left menu's item id; returns the page it opened.</summary>
        private static T Menu<T>(MainWindow window, string id) where T : Control
        {
            var menu = UserAnswers.All(window).OfType<AntdUI.Menu>().Single();
            int i = menu.Items.ToList().FindIndex(m => m.ID == id), row = menu.Font.Height * 3;
            Assert.True(i >= 0, id + " not in the menu");
            Raise(menu, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 20, i * row + row / 2, 0));
            return UserAnswers.All(window).OfType<T>().Single();
        }

        /// <summary>Clicks the toolbar's item id where it is drawn.</summary>
        private static void Toolbar(MainWindow window, string id)
        {
            var bar = UserAnswers.All(window).OfType<Segmented>().Single();
            var r = (RectangleF)typeof(Segmented).GetMethod("ItemRect", Any).Invoke(bar, new object[] { bar.Items.ToList().FindIndex(s => s.ID == id) });
            Raise(bar, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, (int)(r.X + r.Width / 2), (int)(r.Y + r.Height / 2), 0));
        }

        private static void Drop(Control target, params string[] files) =>
            Raise(target, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

        private static string Tb(string name) => Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir, "resources", "tb", name);

        /// <summary>Waits until the preview has opened file in the signing SDK stand-in.</summary>
        private static void AssertPreviews(PdfPreview preview, string file) =>
            UserAnswers.PumpUntil(() => preview.qzApi.Calls.Contains("openFile(" + file + ")"));

        [Fact]
        public void GCListUploadConvertsPreviewsSavesTotalsAndRemoves() => UserAnswers.RunSta(() =>
        {
            string gwtb = Samples.Save(Path.Combine(Samples.Dir, "bill", "清单.GWTB"), Samples.Gwtb());
            using (var window = Open("BILL-1", true, "{\"haveZBGCList\":true}"))
            using (var user = new UserAnswers().File(gwtb))
            {
                var page = Menu<GCListPage>(window, "GCList");
                Assert.True(UserAnswers.Click(page, "文件上传"));
                user.AssertDone();
                Assert.Equal(Tb("清单.GWTB"), XmlFileDeal.getFileFromXML("98").xmlFilePath);
                Assert.Equal(Tb("清单.pdf"), XmlFileDeal.getFileFromXML("99").xmlFilePath);
                Assert.StartsWith("%PDF-", File.ReadAllText(Tb("清单.pdf")));
                Assert.Equal("100.50,20,", XmlFileDeal.getProjectInfo().TBBJ);
                AssertPreviews(UserAnswers.All(page).OfType<PdfPreview>().Single(), Tb("清单.pdf"));
                Assert.Equal("清单.GWTB", Named(page, "lb_FileName").Text);

                Raise(Named(page, "btn_Remove"), "OnClick", EventArgs.Empty);
                Assert.Equal(("", ""), (XmlFileDeal.getFileFromXML("98").xmlFilePath, XmlFileDeal.getFileFromXML("99").xmlFilePath));
                Assert.False(File.Exists(Tb("清单.GWTB")) || File.Exists(Tb("清单.pdf")));
                Assert.Equal("", XmlFileDeal.getProjectInfo().TBBJ);
                Assert.True(Named(page, "panel_FileUpBox").Visible);
                Assert.Empty(UserAnswers.All(page).OfType<PdfPreview>());
            }
        });

        [Fact]
        public void GCList1PdfAndExcelUploadsPreviewAndRemove() => UserAnswers.RunSta(() =>
        {
            string pdf = Samples.Save(Path.Combine(Samples.Dir, "bill", "报价清单.pdf"), Samples.Pdf("Bill"));
            string xlsx = Samples.Save(Path.Combine(Samples.Dir, "bill", "报价清单.xlsx"), Samples.Xlsx());
            using (var window = Open("BILL-2", false, "{\"haveZBGCList\":false}"))
            using (var user = new UserAnswers().File(pdf).File(xlsx))
            {
                Assert.DoesNotContain(UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items, m => m.ID == "GCList");
                var page = Menu<GCListPage1>(window, "GCList1");
                Assert.True(UserAnswers.Click(page, "文件上传"));
                ((TabControl)Named(page, "FilesTabs")).SelectedIndex = 1;
                Assert.True(UserAnswers.Click(page, "文件上传"));
                user.AssertDone();
                Assert.Equal((Tb("报价清单.pdf"), Tb("报价清单.xlsx")), (XmlFileDeal.getFileFromXML("99").xmlFilePath, XmlFileDeal.getFileFromXML("98").xmlFilePath));
                Assert.Equal(Samples.Pdf("Bill"), File.ReadAllBytes(Tb("报价清单.pdf")));
                Assert.True(File.Exists(Tb("报价清单.xlsx")));
                AssertPreviews(UserAnswers.All(page).OfType<PdfPreview>().Single(), Tb("报价清单.pdf"));
                Assert.Equal(("报价清单.pdf", "报价清单.xlsx"), (Named(page, "lb_FileName").Text, Named(page, "lb_FileName1").Text));
                Assert.True(GlobalSettings.haveTBGCList);
                Assert.Null(UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Single(m => m.ID == "GCList1").Badge);

                Raise(Named(page, "btn_Remove1"), "OnClick", EventArgs.Empty);
                Assert.True(Named(page, "panel_FileUp1").Visible);
                ((TabControl)Named(page, "FilesTabs")).SelectedIndex = 0;
                Raise(Named(page, "btn_Remove"), "OnClick", EventArgs.Empty);
                Assert.True(Named(page, "panel_FileUp").Visible);
                Assert.Equal(("", ""), (XmlFileDeal.getFileFromXML("99").xmlFilePath, XmlFileDeal.getFileFromXML("98").xmlFilePath));
                Assert.False(File.Exists(Tb("报价清单.pdf")) || File.Exists(Tb("报价清单.xlsx")));
                Assert.Empty(UserAnswers.All(page).OfType<PdfPreview>());
                Assert.Equal("2", UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Single(m => m.ID == "GCList1").Badge);
            }
        });
    }
}
