/*
 * Drives the main window's pages the way a user would, but through reflection. Open unpacks a
 * sample tender package once to produce settings.json. It then repackages the sample with that
 * file and opens the result through ProjectStart, as a start with a path does. Field reads private
 * controls, On raises protected On* handlers, and Project reads values back from the project.xml
 * recorded as LX 1. UserAnswers supplies scripted dialog answers, pumps messages and runs each
 * test on an STA thread. GlobalSettings is static and shared, so Open clears it first, and each
 * BaseInfo test calls Settle so that no pending auto-save writes into the next test's project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using ZennoZa.Models;
using ZennoZa.Utils;
using ZennoZa.Views;

namespace ZennoZa.Tests
{
    /// <summary>
    /// The main window's pages (basic information, bidding documents, bid document), reached as a
    /// user does: a tender project opened as Program's path start opens it, then the left menu.
    /// </summary>
    public class PagesJobTests
    {
        /// <summary>
        /// NonPublic reaches both private control fields and the protected On* methods of Control.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Unpacks a tender project (saved earlier with its settings) and shows MainWindow on it, as Program does with a path.</summary>
        private static MainWindow Open(string id, bool bill = false, string ext = ".egpp")
        {
            GlobalSettings.ClearAllSettings();
            // This first unpack creates the work folder and the settings.json that the second
            // package embeds.
            Assert.True(XmlFileDeal.ZBFileZip(Samples.BiddingPackage(id, ext, bill)).result);
            // haveZBGCList is set before saving, so the embedded settings record whether a bill of
            // quantities is expected.
            GlobalSettings.haveZBGCList = bill;
            SettingsHelper.SaveGlobalSettings();
            // The package is rebuilt with a version string and the saved settings.json added as an
            // extra entry.
            string path = Samples.BiddingPackage(id, ext, bill, "5.3.0.0", ("settings.json", File.ReadAllText(Path.Combine(SettingsHelper.workDir, id, "settings.json"))));
            // Clearing again means the window sees only what ProjectStart restores from the
            // package.
            GlobalSettings.ClearAllSettings();
            var window = ProjectStart.Open(path);
            // Messages are pumped for 0.3 seconds so the window can finish showing before the test
            // touches it.
            var shown = DateTime.UtcNow.AddSeconds(0.3);
            UserAnswers.PumpUntil(() => DateTime.UtcNow > shown);
            return window;
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a wrong name fails the test with a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        /// <summary>Raises the control's On{name} as the user's click, drop... would.</summary>
        private static void On(Control c, string name, EventArgs e) =>
            typeof(Control).GetMethod("On" + name, Any).Invoke(c, new object[] { e });

        /// <summary>
        /// Project returns null when project.xml has no such element, rather than throwing.
        /// </summary>
        private static string Project(string name) =>
            XDocument.Load(XmlFileDeal.getFileFromXML("1").xmlFilePath).Root.Element(name)?.Value;

        /// <summary>Lets the page's pending auto-save run now, not in a later test's project.</summary>
        private static void Settle(BaseInfo page) => UserAnswers.PumpUntil(() => !Field<Timer>(page, "timerAutoSave").Enabled);

        /// <summary>
        /// Toasts show up as forms owned by the window; Describe turns each into text for
        /// comparison.
        /// </summary>
        private static string[] Toasts(Form window) => window.OwnedForms.Select(UserAnswers.Describe).ToArray();

        /// <summary>Waits until the page's PdfPreview has opened path in the viewer; returns what the browser shows.</summary>
        private static string Previewed(Control page, string path)
        {
            PdfPreview preview = null;
            // The preview exists only after the page loads it, so the loop keeps looking it up
            // until its qzApi has logged an openFile call for this exact path.
            UserAnswers.PumpUntil(() => (preview = UserAnswers.All(page).OfType<PdfPreview>().FirstOrDefault()) != null
                && preview.qzApi.Calls.Contains("openFile(" + path + ")"));
            // The viewer's document text is set some time after openFile, hence the second wait.
            UserAnswers.PumpUntil(() => Field<string>(preview.wb, "_document") != null);
            return Field<string>(preview.wb, "_document");
        }

        /// <summary>
        /// Three "确定" answers cover two validation dialogs and the success dialog; the auto-save in
        /// between shows none.
        /// </summary>
        [Fact]
        public void BasicInformationIsShownAndSavedByHandAndAutomatically() => UserAnswers.RunSta(() =>
        {
            using (var window = Open("PG-BASE"))
            using (var user = new UserAnswers().Button("确定").Button("确定").Button("确定"))
            {
                var page = ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                Assert.Equal(("ZB-7", "水泵采购", "泵业公司"), (Field<AntdUI.Input>(page, "txt_projectNum").Text,
                    Field<AntdUI.Label>(page, "label_title").Text, Field<AntdUI.Input>(page, "txt_tbCompany").Text));
                var prices = UserAnswers.All(page).OfType<AntdUI.Input>().Where(c => c.Name.StartsWith("txt_price")).OrderBy(c => c.Name).ToArray();
                Assert.Equal(2, prices.Length);
                AntdUI.Input ghDate = Field<AntdUI.Input>(page, "txt_ghDate"), quality = Field<AntdUI.Input>(page, "txt_quality");
                var save = Field<AntdUI.Button>(page, "btn_save");

                // First save: the delivery period is empty, so the first message seen is its
                // required-field warning.
                On(save, "Click", EventArgs.Empty);
                ghDate.Text = "30天";
                // Setting the text starts the auto-save timer; the wait ends once it has written
                // JHGHQ.
                UserAnswers.PumpUntil(() => Project("JHGHQ") == "30天"); // the auto-save, quietly
                // Second save: the delivery period is filled but quality is empty, giving the
                // second warning.
                On(save, "Click", EventArgs.Empty);
                quality.Text = "合格";
                prices[0].Text = "100.5";
                prices[1].Text = "200";
                // With both fields and prices filled the save succeeds; TBBJ stores the price
                // boxes joined by commas, here "100.5,200".
                On(save, "Click", EventArgs.Empty);
                Assert.Equal(("30天", "合格", "100.5,200"), (Project("JHGHQ"), Project("ZLBZ"), Project("TBBJ")));
                Assert.True(GlobalSettings.isSave);
                user.AssertDone();
                // Each seen entry holds a '|' separator, and the message is the part after it.
                Assert.Equal(new[] { "请输入计划供货期（必填项）", "请输入质量标准（必填项）", "保存成功！" },
                    user.Seen.Select(s => s.Split('|')[1].Trim()));
                Settle(page);
            }
        });
        [Fact]
        public void BidTotalsComeFromTheBillAndOverlongTextIsRefused() => UserAnswers.RunSta(() =>
        {
            using (var window = Open("PG-BASE2", bill: true))
            using (var user = new UserAnswers().Button("确定").Button("确定").Button("确定"))
            {
                var page = ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                // With a bill expected but none imported, the save warns that the bid total is
                // required.
                On(Field<AntdUI.Button>(page, "btn_save"), "Click", EventArgs.Empty); // no bill of quantities yet: no totals

                // Importing the bill and opening the menu item again rebuilds the page so it reads
                // totals from the bill.
                Assert.True(XmlFileDeal.GCListFileZip(Samples.Save(Path.Combine(Samples.Dir, "in", "清单.GWTB"), Samples.Gwtb())).result);
                page = ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                Field<AntdUI.Input>(page, "txt_ghDate").Text = "30天";
                Field<AntdUI.Input>(page, "txt_quality").Text = "合格";
                var prices = UserAnswers.All(page).OfType<AntdUI.Input>().Where(c => c.Name.StartsWith("txt_price")).OrderBy(c => c.Name);
                // The totals are filled from the bill as "100.50" and "20", and the boxes are
                // disabled so they cannot be edited.
                Assert.Equal(new[] { "100.50 False", "20 False" }, prices.Select(c => c.Text + " " + c.Enabled));
                On(Field<AntdUI.Button>(page, "btn_save"), "Click", EventArgs.Empty);
                Assert.Equal(("30天", "合格", "100.50,20"), (Project("JHGHQ"), Project("ZLBZ"), Project("TBBJ")));

                // 501 characters is one over the 500 allowed; the auto-save refuses it with the
                // third message and keeps the saved "30天".
                Field<AntdUI.Input>(page, "txt_ghDate").Text = new string('天', 501); // refused by the auto-save too
                // The wait ends only when the third dialog has been answered and no modal form is
                // still open.
                UserAnswers.PumpUntil(() => user.Seen.Count == 3 && !Application.OpenForms.Cast<Form>().Any(f => f.Modal));
                Assert.Equal("30天", Project("JHGHQ"));
                user.AssertDone();
                Assert.Equal(new[] { "请输入投标总价（必填项）", "保存成功！", "计划供货期字段超长，最多可输入500个字符！" },
                    user.Seen.Select(s => s.Split('|')[1].Trim()));
                Settle(page);
            }
        });

        [Fact]
        public void BidTotalBoxesTakeAmountsWithTwoDecimalsAtMost() => UserAnswers.RunSta(() =>
        {
            using (var window = Open("PG-BASE3"))
            {
                var page = ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                var prices = UserAnswers.All(page).OfType<AntdUI.Input>().Where(c => c.Name.StartsWith("txt_price")).OrderBy(c => c.Name).ToArray();
                // Tracing the keys: '-' and 'a' are refused; "12" is taken; the full-width stop
                // ends up as the decimal point; "34" fills two decimals; '5', the second '.' and
                // '6' are refused, giving "12.34".
                Type(prices[0], "-1a2。345.6");
                // A leading '.' is refused, so ".5" becomes "5".
                Type(prices[1], ".5");
                Assert.Equal(new[] { "12.34", "5" }, prices.Select(c => c.Text));
                UserAnswers.PumpUntil(() => Project("TBBJ") == "12.34,5");
                prices[0].Text = "";
                // Clearing the first box stores an empty slot, ",5", so each amount stays in its
                // box's position.
                UserAnswers.PumpUntil(() => Project("TBBJ") == ",5"); // a blank box keeps its place
                Settle(page);
                // Opening the page again shows that the blank and the 5 are read back into the
                // right boxes.
                page = ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                Assert.Equal(new[] { "", "5" }, UserAnswers.All(page).OfType<AntdUI.Input>().Where(c => c.Name.StartsWith("txt_price")).OrderBy(c => c.Name).Select(c => c.Text));
            }
        });

        /// <summary>Types keys as the box gets them: each goes through its key check, then into the text.</summary>
        private static void Type(AntdUI.Input box, string keys)
        {
            foreach (char c in keys)
            {
                var e = new KeyPressEventArgs(c);
                // The caret is moved to the end first, so the key check judges each key as typed
                // after the current text.
                box.Select(box.TextLength, 0);
                On(box, "KeyPress", e);
                // Only keys the handler leaves unhandled are appended, as a real text box would
                // insert them.
                if (!e.Handled) box.AppendText(c.ToString());
            }
        }

        [Fact]
        public void PrequalificationAsksNoBidTotals() => UserAnswers.RunSta(() =>
        {
            // A .zsp package opens as prequalification, where the bid-total panel is hidden and
            // the label reads "质量要求".
            using (var window = Open("PG-ZS", ext: ".zsp"))
            using (var user = new UserAnswers().Button("确定"))
            {
                var page = ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                Assert.Equal((false, "质量要求"), (Field<Panel>(page, "panel_kbBox1").Visible, Field<Label>(page, "label10").Text));
                Field<AntdUI.Input>(page, "txt_ghDate").Text = "30天";
                Field<AntdUI.Input>(page, "txt_quality").Text = "合格";
                On(Field<AntdUI.Button>(page, "btn_save"), "Click", EventArgs.Empty);
                // TBBJ stays empty because no bid totals are asked; the save still sets isSave.
                Assert.Equal(("30天", "合格", "", true), (Project("JHGHQ"), Project("ZLBZ"), Project("TBBJ"), GlobalSettings.isSave));
                Assert.Equal(new[] { "BaseInfo", "ZBFiles", "TBFiles" }, UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Select(i => i.ID));
                user.AssertDone();
                Settle(page);
            }
        });

        [Fact]
        public void BiddingDocumentsArePreviewedTabledAndDownloaded() => UserAnswers.RunSta(() =>
        {
            // The two file answers are used in order: the attachment download takes the first path
            // and the bidding-document download the second.
            string attachment = Path.Combine(Samples.Dir, "dl", "附件一.docx"), document = Path.Combine(Samples.Dir, "dl", "招标文件.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(attachment));
            using (var window = Open("PG-ZB"))
            using (var user = new UserAnswers().File(attachment).File(document))
            {
                var page = ProjectStart.Menu<ZBFiles>(window, "ZBFiles");
                // LX 0 is the bidding document PDF that the page previews on opening.
                string pdf = XmlFileDeal.getFileFromXML("0").xmlFilePath;
                Assert.Equal("招标文件.pdf（共1页）", Previewed(page, pdf));
                Assert.Single(UserAnswers.All(page).OfType<PdfPreview>());

                var methods = Field<AntdUI.Tabs>(page, "PBBF_Tab").Pages;
                Assert.Equal(new[] { "初步评审", "详细评审" }, methods.Select(p => p.Text));
                var tables = methods.Select(p => p.Controls.OfType<AntdUI.Table>().Single()).ToArray();
                Assert.Equal(new[] { "序号", "评审项", "评审标准" }, tables[0].Columns.Select(c => c.Title));
                var scored = tables[1].Columns;
                Assert.Equal(new[] { "序号", "评审项", "评审标准", "最低分", "最高分" }, scored.Select(c => c.Title));
                // The first record is skipped; each remaining record's cells after the first
                // column are rendered with a one-based index and joined by spaces.
                Assert.Equal(new[] { "报价 最低价得满分 5 30" }, ((List<PSXItem>)tables[1].DataSource).Skip(1)
                    .Select((r, i) => string.Join(" ", scored.Skip(1).Select(c => c.Render(null, r, i + 1)))));

                var tabs = Field<ZennoZa.UIControls.CustomTabs>(page, "FilesTabs");
                // Choosing the third tab and raising Click is what loads the attachment list.
                tabs.SelectedIndex = 2;
                On(tabs, "Click", EventArgs.Empty);
                var list = Field<AntdUI.Table>(page, "GCList_table");
                var row = ((List<FileListItem>)list.DataSource).Single();
                Assert.Equal("附件一.docx", row.NRMC);
                // The row's cell button saves the attachment to the first answered path; the
                // sample file's content is "doc".
                ClickCell(list, row);
                Assert.Equal("doc", File.ReadAllText(attachment));

                tabs.SelectedIndex = 0;
                On(Field<AntdUI.Button>(page, "zbFileDownLoad"), "Click", EventArgs.Empty);
                Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(document));
                user.AssertDone();
                // Both downloads, the attachment and the PDF, each raise a success toast.
                Assert.Equal(2, Toasts(window).Count(t => t.Contains("文件下载成功")));
            }
        });

        [Fact]
        public void MissingBiddingFilesAreToldAndNotSaved() => UserAnswers.RunSta(() =>
        {
            using (var window = Open("PG-ZB2"))
            using (var user = new UserAnswers())
            {
                // Deleting the LX 60 file before the page opens leaves the evaluation-method tabs
                // empty and raises a single "not found" toast.
                File.Delete(XmlFileDeal.getFileFromXML("60").xmlFilePath);
                var page = ProjectStart.Menu<ZBFiles>(window, "ZBFiles");
                Assert.Empty(Field<AntdUI.Tabs>(page, "PBBF_Tab").Pages);
                UserAnswers.PumpUntil(() => Toasts(window).SequenceEqual(new[] { "评标办法文件不存在" }));
                var list = Field<AntdUI.Table>(page, "GCList_table");
                var row = ((List<FileListItem>)list.DataSource).Single();
                // With the attachment deleted, its download button only toasts that the file is
                // missing.
                File.Delete(row.FilePath);
                ClickCell(list, row);
                string pdf = XmlFileDeal.getFileFromXML("0").xmlFilePath;
                Previewed(page, pdf);
                // The PDF is deleted after it has been previewed, so the download button finds it
                // missing and toasts as well.
                File.Delete(pdf);
                On(Field<AntdUI.Button>(page, "zbFileDownLoad"), "Click", EventArgs.Empty);
                user.AssertDone();
                // No dialog is expected at all; the missing files are reported only by toasts.
                Assert.Empty(user.Seen);
                Assert.Equal(2, Toasts(window).Count(t => t == "文件不存在"));
            }
        });

        /// <summary>Clicks the row's CellButton of the table (its CellButtonClick with the button and the record).</summary>
        private static void ClickCell(AntdUI.Table table, FileListItem row) =>
            ((EventHandler<AntdUI.TableButtonEventArgs>)typeof(AntdUI.Table).GetField("CellButtonClick", Any).GetValue(table))
                (table, new AntdUI.TableButtonEventArgs(row.CellLinks.Single(), row));

        [Fact]
        public void BidDocumentIsDroppedUploadedPreviewedAndRemoved() => UserAnswers.RunSta(() =>
        {
            string dropped = Samples.Save(Path.Combine(Samples.Dir, "in", "投标文件.pdf"), Samples.Pdf("Bid"));
            string picked = Samples.Save(Path.Combine(Samples.Dir, "in", "投标文件二.pdf"), Samples.Pdf("Bid 2"));
            using (var window = Open("PG-TB"))
            using (var user = new UserAnswers().File(picked))
            {
                var page = ProjectStart.Menu<TBFilePage>(window, "TBFiles");
                var upload = Field<AntdUI.Panel>(page, "panel_FileUpBox");
                Assert.True(upload.Visible);
                // The menu badge shows "1" while no bid document is recorded and clears once one
                // is.
                Assert.Equal("1", Badge(window, "TBFiles"));

                On(Field<AntdUI.Panel>(page, "panel_FileUp"), "DragDrop", Drop(dropped));
                string copy = AssertBidFile(page, "投标文件.pdf", dropped);
                Assert.Null(Badge(window, "TBFiles"));
                Assert.False(upload.Visible);

                // Both signature flags are set first so the removal can be seen to reset isQz.
                GlobalSettings.isQz = GlobalSettings.tbIsQz = true;
                On(Field<AntdUI.Button>(page, "btn_Remove"), "Click", EventArgs.Empty);
                // Removal clears the LX 4 name, deletes the copy, clears haveTBFile and isQz, and
                // shows the upload panel again.
                Assert.Equal(("", false, false, false, true), (XmlFileDeal.getFileFromXML("4").NRMC, File.Exists(copy), GlobalSettings.haveTBFile, GlobalSettings.isQz, upload.Visible));
                Assert.Equal("1", Badge(window, "TBFiles"));

                // The upload button takes the path from the scripted file answer, here the second
                // PDF.
                On(Field<AntdUI.Button>(page, "btn_Upload"), "Click", EventArgs.Empty);
                copy = AssertBidFile(page, "投标文件二.pdf", picked);
                ProjectStart.Menu<BaseInfo>(window, "BaseInfo");
                page = ProjectStart.Menu<TBFilePage>(window, "TBFiles"); // shown again from the record
                Assert.Equal("投标文件二.pdf（共1页）", Previewed(page, copy));
                Assert.Equal("投标文件二.pdf", Field<AntdUI.Label>(page, "lb_FileName").Text);
                user.AssertDone();
            }
        });

        private static string Badge(MainWindow window, string id) =>
            UserAnswers.All(window).OfType<AntdUI.Menu>().Single().Items.Single(i => i.ID == id).Badge;

        /// <summary>
        /// A FileDrop data object carries the paths exactly as Explorer drops them.
        /// </summary>
        private static DragEventArgs Drop(params string[] files) =>
            new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);

        /// <summary>The bid document is recorded as LX 4, copied to resources/tb, flagged, saved in the settings and previewed; returns the copy.</summary>
        private static string AssertBidFile(TBFilePage page, string name, string source)
        {
            var file = XmlFileDeal.getFileFromXML("4");
            Assert.Equal((name, Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir, "resources/tb", name)), (file.NRMC, file.xmlFilePath));
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(file.xmlFilePath));
            // The flag is cleared and the settings reloaded, so a true value shows it was saved to
            // the settings file.
            GlobalSettings.haveTBFile = false;
            SettingsHelper.LoadGlobalSettings();
            Assert.True(GlobalSettings.haveTBFile);
            Assert.Equal(name, Field<AntdUI.Label>(page, "lb_FileName").Text);
            Assert.Equal(name + "（共1页）", Previewed(page, file.xmlFilePath));
            return file.xmlFilePath;
        }

        [Fact]
        public void OnlyOnePdfIsTakenAsTheBidDocument() => UserAnswers.RunSta(() =>
        {
            // The .docx holds PDF bytes, so only its extension can cause the rejection.
            string pdf = Samples.Save(Path.Combine(Samples.Dir, "in", "a.pdf"), Samples.Pdf()), doc = Samples.Save(Path.Combine(Samples.Dir, "in", "a.docx"), Samples.Pdf());
            using (var window = Open("PG-TB2"))
            using (var user = new UserAnswers().File(doc))
            {
                var page = ProjectStart.Menu<TBFilePage>(window, "TBFiles");
                var drop = Field<AntdUI.Panel>(page, "panel_FileUp");
                DragEventArgs files = Drop(pdf), text = new DragEventArgs(new DataObject(DataFormats.Text, "a.pdf"), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
                // DragEnter allows Copy for file drops and None for plain text.
                On(drop, "DragEnter", files);
                On(drop, "DragEnter", text);
                Assert.Equal((DragDropEffects.Copy, DragDropEffects.None), (files.Effect, text.Effect));

                // In order: two files are refused as more than one, the .docx is not a PDF, text
                // holds no file, and the picked .docx is refused. These give the four toasts
                // below.
                On(drop, "DragDrop", Drop(pdf, pdf));
                On(drop, "DragDrop", Drop(doc));
                On(drop, "DragDrop", text);
                On(Field<AntdUI.Button>(page, "btn_Upload"), "Click", EventArgs.Empty);
                user.AssertDone();
                Assert.Equal(new[] { "只能上传一份文件", "请选择有效的投标文件（.pdf）", "未检测到有效的文件", "请选择有效的投标文件（.pdf）" }, Toasts(window));
                Assert.Equal(("", false), (XmlFileDeal.getFileFromXML("4").NRMC, GlobalSettings.haveTBFile));
                Assert.True(Field<AntdUI.Panel>(page, "panel_FileUpBox").Visible);
            }
        });
    }
}
