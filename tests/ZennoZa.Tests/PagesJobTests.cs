using System;
using System.IO;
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
    /// The main window's pages (basic information, bidding documents, bid document), reached as a
    /// user does: a tender project opened as Program's path start opens it, then the left menu.
    /// </summary>
    public class PagesJobTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Unpacks a tender project (saved earlier with its settings) and shows MainWindow on it, as Program does with a path.</summary>
        private static MainWindow Open(string id, bool bill = false)
        {
            GlobalSettings.ClearAllSettings();
            string path = Samples.BiddingPackage(id, ".egpp", bill);
            Assert.True(XmlFileDeal.ZBFileZip(path).result);
            GlobalSettings.haveZBGCList = bill;
            SettingsHelper.SaveGlobalSettings();
            GlobalSettings.ClearAllSettings();
            Assert.True(XmlFileDeal.ZBFileZip(path).result);
            SettingsHelper.LoadGlobalSettings();
            GlobalSettings.zbFilePath = path;
            SettingsHelper.SaveGlobalSettings();
            var window = new MainWindow();
            window.Show();
            return window;
        }

        /// <summary>Picks the left menu's item id (the Menu raises SelectChanged with it); returns the page shown.</summary>
        private static T Menu<T>(MainWindow window, string id) where T : Control
        {
            var menu = UserAnswers.All(window).OfType<AntdUI.Menu>().Single();
            var changed = (EventHandler<AntdUI.MenuSelectEventArgs>)typeof(AntdUI.Menu).GetField("SelectChanged", Any).GetValue(menu);
            changed(menu, new AntdUI.MenuSelectEventArgs(menu.Items.Single(i => i.ID == id)));
            Application.DoEvents();
            return UserAnswers.All(window).OfType<T>().Single();
        }

        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        /// <summary>Raises the control's On{name} as the user's click, drop... would.</summary>
        private static void On(Control c, string name, EventArgs e) =>
            typeof(Control).GetMethod("On" + name, Any).Invoke(c, new object[] { e });

        private static string Project(string name) =>
            XDocument.Load(XmlFileDeal.getFileFromXML("1").xmlFilePath).Root.Element(name)?.Value;

        private static string[] Toasts(Form window) => window.OwnedForms.Select(UserAnswers.Describe).ToArray();

        /// <summary>Waits until the page's PdfPreview has opened path in the viewer; returns what the browser shows.</summary>
        private static string Previewed(Control page, string path)
        {
            PdfPreview preview = null;
            UserAnswers.PumpUntil(() => (preview = UserAnswers.All(page).OfType<PdfPreview>().FirstOrDefault()) != null
                && preview.qzApi.Calls.Contains("openFile(" + path + ")"));
            UserAnswers.PumpUntil(() => Field<string>(preview.wb, "_document") != null);
            return Field<string>(preview.wb, "_document");
        }

        [Fact]
        public void BasicInformationIsShownAndSavedByHandAndAutomatically() => UserAnswers.RunSta(() =>
        {
            using (var window = Open("PG-BASE"))
            using (var user = new UserAnswers().Button("确定").Button("确定").Button("确定"))
            {
                var page = Menu<BaseInfo>(window, "BaseInfo");
                Assert.Equal(("ZB-7", "水泵采购", "泵业公司"), (Field<AntdUI.Input>(page, "txt_projectNum").Text,
                    Field<AntdUI.Label>(page, "label_title").Text, Field<AntdUI.Input>(page, "txt_tbCompany").Text));
                var prices = UserAnswers.All(page).OfType<AntdUI.Input>().Where(c => c.Name.StartsWith("txt_price")).OrderBy(c => c.Name).ToArray();
                Assert.Equal(2, prices.Length);
                AntdUI.Input ghDate = Field<AntdUI.Input>(page, "txt_ghDate"), quality = Field<AntdUI.Input>(page, "txt_quality");
                var save = Field<AntdUI.Button>(page, "btn_save");

                On(save, "Click", EventArgs.Empty);
                ghDate.Text = "30天";
                UserAnswers.PumpUntil(() => Project("JHGHQ") == "30天"); // the auto-save, quietly
                On(save, "Click", EventArgs.Empty);
                quality.Text = "合格";
                prices[0].Text = "100.5";
                prices[1].Text = "200";
                On(save, "Click", EventArgs.Empty);
                Assert.Equal(("30天", "合格", "100.5,200"), (Project("JHGHQ"), Project("ZLBZ"), Project("TBBJ")));
                Assert.True(GlobalSettings.isSave);
                user.AssertDone();
                Assert.Equal(new[] { "请输入计划供货期（必填项）", "请输入质量标准（必填项）", "保存成功！" },
                    user.Seen.Select(s => s.Split('|')[1].Trim()));
            }
        });
    }
}
