using System.IO;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    /// <summary>Opens a tender project the way Program's start with a path does.</summary>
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
    }
}
