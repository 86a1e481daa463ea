/*
 * Tests the bid encryption path end to end. EncPack.EncryptFile packs a file for a signing and an
 * encryption certificate, and VerifyEncryptedFile checks the result. The first test reads the
 * packed layout back by hand and shows that only the encryption certificate's private key recovers
 * the AES key and IV. The second builds a project folder and points GlobalSettings at it, then
 * runs EncryptExportLib.EncryptFile and checks the export folder, the backup zip, TBWorkList.xml,
 * the emptied temp path and the flags. Both tests share static GlobalSettings and the key folder
 * set up by LoadKey.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    /// <summary>
    /// Each test makes its own temporary folder with NewDir and deletes it only at the end, so a
    /// failed assertion leaves the folder behind.
    /// </summary>
    public class EncryptExportTests
    {
        [Fact]
        public void EncPackEncryptsForTheEncryptionKeyAndAChangedByteFailsVerification()
        {
            string dir = NewDir();
            Certificate key = LoadKey(Path.Combine(dir, "key"));
            // Each repeat is 4 three-byte CJK characters plus 10 ASCII bytes, so 22 bytes; 60
            // repeats give 1320 bytes, which spans many AES blocks.
            byte[] bin = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("投标内容 bid data ", 60)));
            File.WriteAllBytes(Path.Combine(dir, "a.bin"), bin);
            string etnd = Path.Combine(dir, "a.etnd");
            var progress = new System.Collections.Generic.List<float>();
            var pack = new EncPack { GYSBH = "G1", XMBH = "X1", JMLX = "1" };

            // progress.Add is passed as the progress callback, so every reported fraction is
            // recorded in order.
            Assert.True(pack.EncryptFile(Path.Combine(dir, "a.bin"), etnd, key.GetSignCer, key.GetEncCer, progress.Add));
            Assert.Equal(0f, progress.First());
            Assert.Equal(1f, progress.Last());
            Assert.True(pack.VerifyEncryptedFile(etnd));

            // Only the encryption certificate's private key opens the bin again.
            byte[] file = File.ReadAllBytes(etnd);
            // The reads below follow the layout the packer writes: 4 leading bytes, three
            // length-prefixed strings, then three Int32-length-prefixed blocks, of which only the
            // first, the wrapped key, is kept. The rest of the file is the AES data.
            using (var r = new BinaryReader(new MemoryStream(file)))
            {
                r.ReadBytes(4);
                Assert.Equal(new[] { "G1", "X1", "1" }, new[] { r.ReadString(), r.ReadString(), r.ReadString() });
                byte[] wrapped = r.ReadBytes(r.ReadInt32());
                r.ReadBytes(r.ReadInt32());
                r.ReadBytes(r.ReadInt32());
                // ReadBytes with the whole file length returns only what is left, so data is
                // everything after the three blocks.
                byte[] data = r.ReadBytes(file.Length);
                var encKey = new X509Certificate2(Path.Combine(dir, "key", "enc.pfx"), "").GetRSAPrivateKey();
                // The unwrapped buffer holds a 32-byte AES key followed by the IV, split with Take
                // and Skip below.
                byte[] keyIv = encKey.Decrypt(wrapped, RSAEncryptionPadding.OaepSHA1);
                Assert.Equal(bin, new AESUtil(keyIv.Take(32).ToArray(), keyIv.Skip(32).ToArray()).Decrypt(data));
            }

            // One changed byte in the header, the middle or the data, or a cut file, fails.
            foreach (int at in new[] { 5, file.Length / 2, file.Length - 1 })
            {
                byte[] bad = (byte[])file.Clone();
                bad[at] ^= 1;
                File.WriteAllBytes(etnd, bad);
                Assert.False(pack.VerifyEncryptedFile(etnd));
            }
            // Cutting 16 bytes removes exactly one AES block, so verification must catch
            // truncation as well as changed bytes.
            File.WriteAllBytes(etnd, file.Take(file.Length - 16).ToArray());
            Assert.False(pack.VerifyEncryptedFile(etnd));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EncryptFileExportsTheProjectAndFailsWithoutCertificates()
        {
            // A fresh id keeps this project folder, which lives under the base directory and not
            // under dir, apart from other runs.
            string dir = NewDir(), id = "enc-" + Guid.NewGuid().ToString("N");
            string project = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work", "user", id);
            Directory.CreateDirectory(Path.Combine(project, "resources", "tb"));
            // XMMC starts the export folder's name, and GYSMC and ZBBH make up the "供应商_ZB-1" file
            // names checked below.
            File.WriteAllText(Path.Combine(project, "project.xml"), $"<PROJECT><ID>{id}</ID><ZBBH>ZB-1</ZBBH><XMMC>测试项目</XMMC><GYSBH>G-9</GYSBH><GYSMC>供应商</GYSMC><PSLB>1</PSLB><JMLX>1</JMLX></PROJECT>");
            File.WriteAllText(Path.Combine(project, "resources", "tb", "bid.pdf"), "%PDF-1.4 bid");
            // LX 1 marks project.xml and LX 4 the bid PDF; the export is expected to yield the
            // printable PDF copies from the LX 4 entry.
            File.WriteAllText(Path.Combine(project, "filelist.xml"), "<Root><FILE><LX>1</LX><PATH>project.xml</PATH></FILE><FILE><LX>4</LX><PATH>resources/tb/bid.pdf</PATH></FILE></Root>");
            Directory.CreateDirectory(EncryptExportLib.gProjectTempPath);
            // A leftover .etnd in the temp path lets the test show that the export empties that
            // folder.
            File.WriteAllText(Path.Combine(EncryptExportLib.gProjectTempPath, "old.etnd"), "old");
            GlobalSettings.projectDir = id;
            GlobalSettings.GYSBH = "G-9";
            // p.egpp does not exist yet, so its existence afterwards shows the export saved the
            // project there.
            GlobalSettings.zbFilePath = Path.Combine(dir, "p.egpp");
            GlobalSettings.isPhaseOne = false;
            GlobalSettings.isJmSave = false;
            Certificate key = LoadKey(Path.Combine(dir, "key"));
            string outDir = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;

            // The result carries a flag and a message; the message is shown if the assertion
            // fails.
            var result = EncryptExportLib.EncryptFile(outDir, key.GetSignCer, key.GetEncCer);

            Assert.True(result.result, result.message);
            // Single asserts that the export created exactly one folder in outDir.
            string export = Directory.GetDirectories(outDir).Single();
            Assert.StartsWith("测试项目", Path.GetFileName(export));
            Assert.True(new EncPack().VerifyEncryptedFile(Path.Combine(export, "供应商_ZB-1.etnd")));
            Assert.True(File.Exists(Path.Combine(export, "投标文件（供打印）.pdf")));
            Assert.True(File.Exists(Path.Combine(export, "备份", "投标文件（供打印）.pdf")));
            using (var zip = ZipFile.OpenRead(Path.Combine(export, "备份", "供应商_ZB-1.bin")))
                Assert.Contains(zip.Entries, e => e.FullName == "TBWorkList.xml");
            XElement work = XDocument.Load(Path.Combine(project, "TBWorkList.xml")).Root;
            Assert.Equal(new[] { id, "G-9", "1", "0" }, new[] { work.Element("XMBH").Value, work.Element("GYSBH").Value,
                work.Element("WORKITEM").Element("SXH").Value, work.Element("WORKITEM").Element("WORKTYPE").Value });
            Assert.Empty(Directory.GetFiles(EncryptExportLib.gProjectTempPath));
            Assert.True(File.Exists(GlobalSettings.zbFilePath));
            Assert.True(GlobalSettings.isJmSave);

            // A key holding no certificate gives none, and the export fails.
            Certificate none = LoadKey(Path.Combine(dir, "empty"), false);
            Assert.False(none.InitEncCer());
            // The flag is reset so the next assertions show that a failed export leaves isJmSave
            // false.
            GlobalSettings.isJmSave = false;
            Assert.False(EncryptExportLib.EncryptFile(outDir, none.GetSignCer, none.GetEncCer).result);
            Assert.False(GlobalSettings.isJmSave);
            // The project folder is removed separately because it lies under the application base
            // directory, outside dir.
            Directory.Delete(project, true);
            Directory.Delete(dir, true);
        }

        private static string NewDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>Points the CA key stand-in at keyDir, with a signing and an encryption .pfx in it when withCerts.</summary>
        private static Certificate LoadKey(string keyDir, bool withCerts = true)
        {
            // CAInit is expected to succeed even when the folder holds no certificate; the
            // certificate calls are checked only when withCerts is true.
            CaKey.Folder(keyDir, withCerts);
            var key = new Certificate();
            Assert.True(key.CAInit());
            if (withCerts)
            {
                // The && means InitSignCer is not called when InitEncCer fails.
                Assert.True(key.InitEncCer() && key.InitSignCer());
                Assert.Equal("签名公司", key.GetSignCer.FriendlyName);
            }
            return key;
        }
    }
}
