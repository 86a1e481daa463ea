using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    /// <summary>Opens a tender project the way Program's start with a path does; picks MainWindow's toolbar and menu items.</summary>
    public static class ProjectStart
    {
        /// <summary>Unpacks the package, loads and saves its settings with zbFilePath set, and shows a new MainWindow.</summary>
        public static MainWindow Open(string package)
        {
            File.SetAttributes(package, FileAttributes.Normal);
            Assert.True(XmlFileDeal.ZBFileZip(package).result);
            SettingsHelper.LoadGlobalSettings();
            GlobalSettings.zbFilePath = package;
            SettingsHelper.SaveGlobalSettings();
            var window = new MainWindow();
            window.Show();
            return window;
        }

        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Clicks the toolbar item id: the Segmented raises ItemClick with it (an enabled item only).</summary>
        public static void Toolbar(MainWindow window, string id)
        {
            var bar = UserAnswers.All(window).OfType<AntdUI.Segmented>().Single();
            var item = bar.Items.Single(i => i.ID == id);
            Assert.True(item.Enabled, id + " disabled");
            var click = (EventHandler<AntdUI.SegmentedItemEventArgs>)typeof(AntdUI.Segmented).GetField("ItemClick", Any).GetValue(bar);
            click(bar, new AntdUI.SegmentedItemEventArgs(item));
            Application.DoEvents();
        }

        /// <summary>Picks the left menu's item id (the Menu raises SelectChanged with it); returns the page shown.</summary>
        public static T Menu<T>(MainWindow window, string id) where T : Control
        {
            var menu = UserAnswers.All(window).OfType<AntdUI.Menu>().Single();
            var changed = (EventHandler<AntdUI.MenuSelectEventArgs>)typeof(AntdUI.Menu).GetField("SelectChanged", Any).GetValue(menu);
            changed(menu, new AntdUI.MenuSelectEventArgs(menu.Items.Single(i => i.ID == id)));
            var page = UserAnswers.All(window).OfType<T>().Single();
            UserAnswers.PumpUntil(() => page.IsHandleCreated);
            Application.DoEvents();
            return page;
        }
    }
}
