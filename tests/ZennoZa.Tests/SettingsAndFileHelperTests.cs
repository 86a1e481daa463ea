/*
 * Checks two static helpers. SettingsHelper saves GlobalSettings to a settings file in the
 * project's folder under workDir and loads them back, keeping the current values when that file
 * cannot be read. FileHelper.CreateBinFile zips a folder's contents with paths relative to it,
 * replacing whatever file was already at the target.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    public class SettingsAndFileHelperTests
    {
        [Fact]
        public void SettingsAreSavedPerProjectAndLoadedBack()
        {
            // A unique projectDir gives a fresh folder for the settings file, and that folder has
            // to exist before the save.
            GlobalSettings.projectDir = "settings-" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir);
            Directory.CreateDirectory(folder);
            GlobalSettings.zbFilePath = "/tmp/a.egpp";
            GlobalSettings.GYSBH = "G-1";
            GlobalSettings.tbIsQz = true;
            GlobalSettings.haveTBGCList = true;
            SettingsHelper.SaveGlobalSettings();

            // The values are cleared so that only the load can bring them back.
            GlobalSettings.zbFilePath = null;
            GlobalSettings.GYSBH = null;
            GlobalSettings.tbIsQz = false;
            GlobalSettings.haveTBGCList = false;
            SettingsHelper.LoadGlobalSettings();

            Assert.Equal("/tmp/a.egpp", GlobalSettings.zbFilePath);
            Assert.Equal("G-1", GlobalSettings.GYSBH);
            Assert.True(GlobalSettings.tbIsQz);
            Assert.True(GlobalSettings.haveTBGCList);

            // A file that is not Base64 JSON leaves every setting as it was.
            File.WriteAllText(Path.Combine(folder, "settings.json"), "not base64 !");
            GlobalSettings.GYSBH = "kept";
            // Loading the corrupt file must throw nothing and change nothing: the value set just
            // before is still there.
            SettingsHelper.LoadGlobalSettings();
            Assert.Equal("kept", GlobalSettings.GYSBH);
            Assert.True(GlobalSettings.tbIsQz);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CreateBinFileZipsFolderRelativeAndReplacesOlderFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "A");
            File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "B");
            string bin = Path.Combine(dir, "out.bin");
            // A text file already sits at the target. Opening it as a zip would fail, so the check
            // below also shows that it was replaced.
            File.WriteAllText(bin, "older");

            Assert.True(FileHelper.CreateBinFile(Path.Combine(dir, "src"), bin));

            using (var zip = ZipFile.OpenRead(bin))
            {
                // Backslashes are turned into '/' so the entry names compare the same whichever
                // separator the zip used.
                var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "a.txt", "sub/b.txt" }, names);
            }
            Directory.Delete(dir, true);
        }
    }
}
