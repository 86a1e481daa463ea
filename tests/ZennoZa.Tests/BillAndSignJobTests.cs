/*
 * Exercises the bill-of-quantities pages and the signing page end to end by driving a shown
 * MainWindow the way a user would. Open unpacks a generated tender package, loads and saves its
 * settings, and shows the window. Menu and Toolbar find where an item is drawn and raise a mouse
 * click there, and Drop raises a file drop. Each test then checks the project's file records,
 * project info, the files under resources/tb and the PDF preview. Every test runs on the UI thread
 * through UserAnswers.RunSta, with a UserAnswers queue answering the modal dialogs in order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AntdUI;
using CefSharp.WinForms;
using EpQzDocShowAPI;
using Xunit;
using ZennoZa.UIControls;
using ZennoZa.Utils;
using ZennoZa.Views;

namespace ZennoZa.Tests
{
    /// <summary>Bill of quantities (GCList, GCList1) and signing (SignPage), from MainWindow's menu and toolbar.</summary>
    public class BillAndSignJobTests
    {
        /// <summary>
        /// Reaches the protected and private members used below, such as OnMouseClick, ItemRect and
        /// the FrameLoadEnd field, as well as public ones.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Opens tender project id as Program's path start does; the project carries settings (JSON of
        /// settings.json); prepare runs on the unpacked project first (files attached earlier).
        /// </summary>
        private static MainWindow Open(string id, bool gwzb, string settings, Action prepare = null)
        {
            // The settings text goes into the package base64-encoded, as an entry named
            // settings.json.
            string package = Samples.BiddingPackage(id, ".egpp", gwzb, "5.3.0.0", ("settings.json", Convert.ToBase64String(Encoding.UTF8.GetBytes(settings))));
            // Unpacking must succeed before prepare runs, because prepare edits the unpacked
            // project's files.
            Assert.True(XmlFileDeal.ZBFileZip(package).result);
            prepare?.Invoke();
            // Load, then set zbFilePath, run Program's private static SetupProjectListFile, then
            // save, so the settings file the new MainWindow reads carries this package's path.
            SettingsHelper.LoadGlobalSettings();
            GlobalSettings.zbFilePath = package;
            typeof(MainWindow).Assembly.GetType("ZennoZa.Program").GetMethod("SetupProjectListFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            SettingsHelper.SaveGlobalSettings();
            var window = new MainWindow();
            window.Show();
            Wait(1); // the user looks at it
            return window;
        }

        private static void Wait(double seconds)
        {
            // Keeps pumping messages every 10 ms until the deadline; a plain Sleep would freeze
            // the UI thread these tests run on.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; System.Threading.Thread.Sleep(10)) Application.DoEvents();
        }

        /// <summary>
        /// Calls Control's protected On… method by name, e.g. "OnMouseClick"; reflection invokes it
        /// virtually, so an override in AntdUI runs as for a real event.
        /// </summary>
        private static void Raise(Control c, string on, EventArgs e) => typeof(Control).GetMethod(on, Any).Invoke(c, new object[] { e });

        /// <summary>
        /// Depth-first search under root; First throws when no control has that name.
        /// </summary>
        private static Control Named(Control root, string name) => UserAnswers.All(root).First(c => c.Name == name);

        /// <summary>Clicks the left menu's item id; returns the page it opened.</summary>
        private static T Menu<T>(MainWindow window, string id) where T : Control
        {
            var menu = UserAnswers.All(window).OfType<AntdUI.Menu>().Single();
            // Takes each menu row to be three font heights tall and clicks the middle of row i.
            // For example, a font height of 16 gives a row of 48, so item 2 is clicked at y = 2·48
            // + 24 = 120, with x = 20.
            int i = menu.Items.ToList().FindIndex(m => m.ID == id), row = menu.Font.Height * 3;
            Assert.True(i >= 0, id + " not in the menu");
            Raise(menu, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 20, i * row + row / 2, 0));
            // Single throws unless the click left exactly one page of type T under the window.
            return UserAnswers.All(window).OfType<T>().Single();
        }

        /// <summary>Clicks the toolbar's item id where it is drawn.</summary>
        private static void Toolbar(MainWindow window, string id)
        {
            var bar = UserAnswers.All(window).OfType<Segmented>().Single();
            // The Segmented's private ItemRect gives where item i is drawn.
            var r = (RectangleF)typeof(Segmented).GetMethod("ItemRect", Any).Invoke(bar, new object[] { bar.Items.ToList().FindIndex(s => s.ID == id) });
            // Clicks the centre of that rectangle: r = (100, 0, 80, 40) gives (140, 20).
            Raise(bar, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, (int)(r.X + r.Width / 2), (int)(r.Y + r.Height / 2), 0));
        }

        /// <summary>
        /// Raises only OnDragDrop, with the paths in the FileDrop format, so no DragEnter handling
        /// runs first.
        /// </summary>
        private static void Drop(Control target, params string[] files) =>
            Raise(target, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

        /// <summary>
        /// The project's tb folder under the work directory, where uploaded and generated files are
        /// expected.
        /// </summary>
        private static string Tb(string name) => Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir, "resources", "tb", name);

        /// <summary>Waits until the preview under page has opened file in the signing SDK stand-in; returns it.</summary>
        private static PdfPreview Previewed(Control page, string file)
        {
            PdfPreview preview = null;
            UserAnswers.PumpUntil(() => (preview = UserAnswers.All(page).OfType<PdfPreview>().SingleOrDefault())?.qzApi?.Calls.Contains("openFile(" + file + ")") == true);
            return preview;
        }

        [Fact]
        public void GCListUploadConvertsPreviewsSavesTotalsAndRemoves() => UserAnswers.RunSta(() =>
        {
            string gwtb = Samples.Save(Path.Combine(Samples.Dir, "bill", "清单.GWTB"), Samples.Gwtb());
            // With haveZBGCList true, the menu offers GCList.
            using (var window = Open("BILL-1", true, "{\"haveZBGCList\":true}"))
            using (var user = new UserAnswers().File(gwtb))
            {
                var page = Menu<GCListPage>(window, "GCList");
                // The file dialog this click opens takes the path queued in user.
                Assert.True(UserAnswers.Click(page, "文件上传"));
                user.AssertDone();
                // Record "98" holds the copied .GWTB and "99" the PDF made from it, both with the
                // same base name in tb.
                Assert.Equal(Tb("清单.GWTB"), XmlFileDeal.getFileFromXML("98").xmlFilePath);
                Assert.Equal(Tb("清单.pdf"), XmlFileDeal.getFileFromXML("99").xmlFilePath);
                Assert.StartsWith("%PDF-", File.ReadAllText(Tb("清单.pdf")));
                // The amounts come from the default Gwtb sample, each followed by a comma.
                Assert.Equal("100.50,20,", XmlFileDeal.getProjectInfo().TBBJ);
                Previewed(page, Tb("清单.pdf"));
                Assert.Equal("清单.GWTB", Named(page, "lb_FileName").Text);

                // Removing clears both records, both files and TBBJ, shows the upload box again
                // and drops the preview.
                Raise(Named(page, "btn_Remove"), "OnClick", EventArgs.Empty);
                Assert.Equal(("", ""), (XmlFileDeal.getFileFromXML("98").xmlFilePath, XmlFileDeal.getFileFromXML("99").xmlFilePath));
                Assert.False(File.Exists(Tb("清单.GWTB")) || File.Exists(Tb("清单.pdf")));
                Assert.Equal("", XmlFileDeal.getProjectInfo().TBBJ);
                Assert.True(Named(page, "panel_FileUpBox").Visible);
                Assert.Empty(UserAnswers.All(page).OfType<PdfPreview>());
            }
        });

        [Fact]
        public void GCListDropTakesOneGwtbAndRollsBackOneWithoutWorkbook() => UserAnswers.RunSta(() =>
        {
            string dir = Path.Combine(Samples.Dir, "drop");
            string gwtb = Samples.Save(Path.Combine(dir, "报价.GWTB"), Samples.Gwtb("[{\"xh\":\"1\",\"je\":\"88\"},{\"xh\":\"2\"}]"));
            string noBook = Samples.Save(Path.Combine(dir, "空.GWTB"), Samples.Zip(("data/清单.xml", "<Root/>")));
            string pdf = Samples.Save(Path.Combine(dir, "清单.pdf"), Samples.Pdf());
            // prepare edits the tender file XML after unpacking and before the settings are
            // loaded.
            using (var window = Open("BILL-3", true, "{\"haveZBGCList\":true}", () => Assert.True(XmlFileDeal.EditTBFileXML("30天", "合格", ""))))
            using (var user = new UserAnswers().Button("确定").Button("确定"))
            {
                var page = Menu<GCListPage>(window, "GCList");
                Control target = Named(page, "panel_FileUp");
                Drop(target, gwtb, pdf);
                Assert.Contains(window.OwnedForms, f => UserAnswers.Describe(f).Contains("只能上传一份文件"));
                Drop(target, pdf);
                // A PDF alone creates no "98" record.
                Assert.Equal("", XmlFileDeal.getFileFromXML("98").xmlFilePath);

                Drop(target, gwtb);
                // Only rows with "je" count: row 1 gives "88," and row 2 adds nothing.
                Assert.Equal("88,", XmlFileDeal.getProjectInfo().TBBJ);
                Assert.True(UserAnswers.All(window).OfType<Segmented>().Single().Items.Single(s => s.ID == "se_saveAs").Enabled); // as after a dialog upload
                // Clearing isSave and loading the settings again proves the drop saved it.
                GlobalSettings.isSave = false;
                SettingsHelper.LoadGlobalSettings();
                Assert.True(GlobalSettings.isSave);
                Previewed(page, Tb("报价.pdf"));
                Assert.True(GlobalSettings.haveTBGCList);

                // A .GWTB without a workbook: refused, the earlier list and the new one dropped.
                Drop(target, noBook);
                // Both records are cleared, both files deleted, and no folder named after the
                // refused file is left.
                Assert.Equal(("", ""), (XmlFileDeal.getFileFromXML("98").xmlFilePath, XmlFileDeal.getFileFromXML("99").xmlFilePath));
                Assert.False(File.Exists(Tb("空.GWTB")) || File.Exists(Tb("报价.pdf")) || Directory.Exists(Tb("空")));
                Assert.False(GlobalSettings.haveTBGCList);
                user.AssertDone();
                Assert.All(user.Seen, t => Assert.Contains("请选择有效的投标投标工程量清单（.GWTB）", t));
            }
        });

        [Fact]
        public void GCList1NeedsBothFilesAndReopensWithThem() => UserAnswers.RunSta(() =>
        {
            string dir = Path.Combine(Samples.Dir, "drop1");
            string pdf = Samples.Save(Path.Combine(dir, "清单.pdf"), Samples.Pdf()), xlsx = Samples.Save(Path.Combine(dir, "清单.xls"), Samples.Xlsx());
            // Without haveZBGCList the menu offers GCList1, which takes a PDF and a separate Excel
            // file.
            using (var window = Open("BILL-4", false, "{\"haveZBGCList\":false,\"haveTBFile\":true}"))
            using (var user = new UserAnswers().Button("确定"))
            {
                var page = Menu<GCListPage1>(window, "GCList1");
                // A PDF on the first panel alone leaves the bill incomplete, and the badge counts
                // one file missing.
                Drop(Named(page, "panel_FileUp"), pdf);
                Assert.False(GlobalSettings.haveTBGCList);
                Assert.Equal("1", UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Single(m => m.ID == "GCList1").Badge);
                // A PDF on the Excel panel is refused with the single queued message; the .xls
                // then completes the bill.
                Drop(Named(page, "panel_FileUp1"), pdf);
                Drop(Named(page, "panel_FileUp1"), xlsx);
                Assert.True(GlobalSettings.haveTBGCList);
                Assert.True(UserAnswers.All(window).OfType<Segmented>().Single().Items.Single(s => s.ID == "se_sign").Enabled); // the menu reload saw both files
                user.AssertDone();
                Assert.Contains("请选择有效的投标投标工程量清单（.xlsx或.xls）", user.Seen.Single());

                // Selecting the menu item again builds a fresh page that shows both stored files.
                page = Menu<GCListPage1>(window, "GCList1");
                Previewed(page, Tb("清单.pdf"));
                Assert.Equal("清单.pdf", Named(page, "lb_FileName").Text);
                ((TabControl)Named(page, "FilesTabs")).SelectedIndex = 1;
                Assert.Equal("清单.xls", Named(page, "lb_FileName1").Text);
                Assert.True(Named(page, "panel_FileBox1").Visible);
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
                // With haveZBGCList false, the GCList item is absent.
                Assert.DoesNotContain(UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items, m => m.ID == "GCList");
                var page = Menu<GCListPage1>(window, "GCList1");
                Assert.True(UserAnswers.Click(page, "文件上传"));
                ((TabControl)Named(page, "FilesTabs")).SelectedIndex = 1;
                Assert.True(UserAnswers.Click(page, "文件上传"));
                user.AssertDone();
                // Here "99" holds the PDF and "98" the Excel file.
                Assert.Equal((Tb("报价清单.pdf"), Tb("报价清单.xlsx")), (XmlFileDeal.getFileFromXML("99").xmlFilePath, XmlFileDeal.getFileFromXML("98").xmlFilePath));
                Assert.Equal(Samples.Pdf("Bill"), File.ReadAllBytes(Tb("报价清单.pdf")));
                Assert.True(File.Exists(Tb("报价清单.xlsx")));
                Previewed(page, Tb("报价清单.pdf"));
                Assert.Equal(("报价清单.pdf", "报价清单.xlsx"), (Named(page, "lb_FileName").Text, Named(page, "lb_FileName1").Text));
                Assert.True(GlobalSettings.haveTBGCList);
                Assert.Null(UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Single(m => m.ID == "GCList1").Badge);

                Raise(Named(page, "btn_Remove1"), "OnClick", EventArgs.Empty);
                Assert.True(Named(page, "panel_FileUp1").Visible);
                var tabs = (CustomTabs)Named(page, "FilesTabs");
                tabs.SelectedIndex = 0;
                // Gives the tab strip time to repaint before the screen is read.
                Wait(0.5);
                using (var seen = new Bitmap(1, 1))
                {
                    // Reads a real screen pixel, so the window must be visible and uncovered.
                    using (var g = Graphics.FromImage(seen)) g.CopyFromScreen(tabs.PointToScreen(new Point(25, 14)), Point.Empty, seen.Size);
                    Assert.Equal(tabs.SelectedTabBackgroundColor.ToArgb(), seen.GetPixel(0, 0).ToArgb()); // the PDF caption is seen: no page over it
                }
                var shown = Previewed(page, Tb("报价清单.pdf"));
                Raise(Named(page, "btn_Remove"), "OnClick", EventArgs.Empty);
                // The preview captured before the removal is disposed.
                Assert.True(Named(page, "panel_FileUp").Visible && shown.IsDisposed);
                Assert.Equal(("", ""), (XmlFileDeal.getFileFromXML("99").xmlFilePath, XmlFileDeal.getFileFromXML("98").xmlFilePath));
                Assert.False(File.Exists(Tb("报价清单.pdf")) || File.Exists(Tb("报价清单.xlsx")));
                Assert.Empty(UserAnswers.All(page).OfType<PdfPreview>());
                // With both files gone, the badge counts two.
                Assert.Equal("2", UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Single(m => m.ID == "GCList1").Badge);
            }
        });

        /// <summary>The signing service's side: serves Samples.Pdf("Signed " + path) on the loopback.</summary>
        private sealed class SignedFiles : IDisposable
        {
            private readonly HttpListener _server = new HttpListener();
            public readonly string Url;

            public SignedFiles()
            {
                // Binding to port 0 lets the system pick a free port; the listener is stopped so
                // the HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                _server.Prefixes.Add(Url);
                _server.Start();
                // Each request gets Samples.Pdf("Signed " + path): GET /bid returns
                // Samples.Pdf("Signed /bid"), which the test compares with the saved file.
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        for (;;)
                        {
                            // Throws once Dispose closes the listener; the catch below then ends
                            // the thread.
                            var ctx = _server.GetContext();
                            byte[] pdf = Samples.Pdf("Signed " + ctx.Request.Url.AbsolutePath);
                            ctx.Response.OutputStream.Write(pdf, 0, pdf.Length);
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() => _server.Close();
        }

        /// <summary>
        /// The SDK stand-in never signs: raises afterSignPDF on the IQzEvent the preview handed to it
        /// (behind its licence check), with the address of the signed file; waits until saved() (set once the file is written).
        /// </summary>
        private static void Sign(PdfPreview preview, string url, Func<bool> saved)
        {
            // Reads the private delegate behind the browser's FrameLoadEnd event.
            var loaded = (Delegate)typeof(ChromiumWebBrowser).GetField("FrameLoadEnd", Any).GetValue(preview.wb);
            // Picks the single subscriber whose object has a field of type IQzEvent.
            object target = loaded.GetInvocationList().Select(d => d.Target).Single(t => t.GetType().GetFields(Any).Any(f => f.FieldType == typeof(IQzEvent)));
            var qzEvent = (IQzEvent)target.GetType().GetFields(Any).Single(f => f.FieldType == typeof(IQzEvent)).GetValue(target);
            qzEvent.afterSignPDF(url);
            // Pumps messages so the download and save can run on the UI thread until saved()
            // holds.
            UserAnswers.PumpUntil(saved);
        }

        [Fact]
        public void SignPagePreviewsBidDocumentAndBillAndSavesTheSignedFiles() => UserAnswers.RunSta(() =>
        {
            string dir = Path.Combine(Samples.Dir, "sign");
            string bid = Samples.Save(Path.Combine(dir, "投标文件.pdf"), Samples.Pdf("Bid")), bill = Samples.Save(Path.Combine(dir, "报价清单.pdf"), Samples.Pdf("Bill"));
            string xlsx = Samples.Save(Path.Combine(dir, "报价清单.xlsx"), Samples.Xlsx());
            using (var server = new SignedFiles())
            using (var window = Open("SIGN-1", false, "{\"haveTBFile\":true,\"isSave\":true}", () =>
                Assert.True(XmlFileDeal.UpOrDeleteFile(bid, "4", 1) && XmlFileDeal.UpOrDeleteFile(bill, "99", 1) && XmlFileDeal.UpOrDeleteFile(xlsx, "98", 1))))
            {
                var bar = UserAnswers.All(window).OfType<Segmented>().Single();
                // Encryption stays off until both files are signed.
                Assert.False(bar.Items.Single(s => s.ID == "se_encry").Enabled);
                Toolbar(window, "se_sign");
                var page = UserAnswers.All(window).OfType<SignPage>().Single();
                var preview = Previewed(page, Tb("投标文件.pdf"));
                // The served address ends in /bid, so the file must come back as
                // Samples.Pdf("Signed /bid").
                Sign(preview, server.Url + "bid", () => GlobalSettings.tbIsQz);
                Assert.Equal(Samples.Pdf("Signed /bid"), File.ReadAllBytes(Tb("投标文件.pdf")));

                // Selecting tab 1 replaces the bid preview with the bill's.
                UserAnswers.All(page).OfType<CustomTabs>().Single().SelectedIndex = 1;
                Assert.Null(preview.qzApi); // the replaced preview released its signing API
                preview = Previewed(page, Tb("报价清单.pdf"));
                window.Width -= 20; // resizing reloads the selected tab's file
                Assert.Null(preview.qzApi);
                preview = Previewed(page, Tb("报价清单.pdf"));
                Sign(preview, server.Url + "bill", () => GlobalSettings.tbListIsQz);
                Assert.Equal(Samples.Pdf("Signed /bill"), File.ReadAllBytes(Tb("报价清单.pdf")));

                // Once both are signed, isQz holds, encryption is enabled and the sign item leaves
                // the toolbar.
                Assert.True(GlobalSettings.isQz);
                Assert.True(bar.Items.Single(s => s.ID == "se_encry").Enabled);
                Assert.DoesNotContain(bar.Items, s => s.ID == "se_sign");
            }
        });
    }
}
