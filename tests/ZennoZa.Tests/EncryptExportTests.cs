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
    public class EncryptExportTests
    {
        [Fact]
        public void EncPackEncryptsForTheEncryptionKeyAndAChangedByteFailsVerification()
        {
            string dir = NewDir();
            Certificate key = LoadKey(Path.Combine(dir, "key"));
            byte[] bin = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("投标内容 bid data ", 60)));
            File.WriteAllBytes(Path.Combine(dir, "a.bin"), bin);
            string etnd = Path.Combine(dir, "a.etnd");
            var progress = new System.Collections.Generic.List<float>();
            var pack = new EncPack { GYSBH = "G1", XMBH = "X1", JMLX = "1" };

            Assert.True(pack.EncryptFile(Path.Combine(dir, "a.bin"), etnd, key.GetSignCer, key.GetEncCer, progress.Add));
            Assert.Equal(0f, progress.First());
            Assert.Equal(1f, progress.Last());
            Assert.True(pack.VerifyEncryptedFile(etnd));

            // Only the encryption certificate's private key opens the bin again.
            byte[] file = File.ReadAllBytes(etnd);
            using (var r = new BinaryReader(new MemoryStream(file)))
            {
                r.ReadBytes(4);
                Assert.Equal(new[] { "G1", "X1", "1" }, new[] { r.ReadString(), r.ReadString(), r.ReadString() });
                byte[] wrapped = r.ReadBytes(r.ReadInt32());
                r.ReadBytes(r.ReadInt32());
                r.ReadBytes(r.ReadInt32());
                byte[] data = r.ReadBytes(file.Length);
                var encKey = new X509Certificate2(Path.Combine(dir, "key", "enc.pfx"), "").GetRSAPrivateKey();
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
            File.WriteAllBytes(etnd, file.Take(file.Length - 16).ToArray());
            Assert.False(pack.VerifyEncryptedFile(etnd));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EncryptFileExportsTheProjectAndFailsWithoutCertificates()
        {
            string dir = NewDir(), id = "enc-" + Guid.NewGuid().ToString("N");
            string project = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work", "user", id);
            Directory.CreateDirectory(Path.Combine(project, "resources", "tb"));
            File.WriteAllText(Path.Combine(project, "project.xml"), $"<PROJECT><ID>{id}</ID><ZBBH>ZB-1</ZBBH><XMMC>测试项目</XMMC><GYSBH>G-9</GYSBH><GYSMC>供应商</GYSMC><PSLB>1</PSLB><JMLX>1</JMLX></PROJECT>");
            File.WriteAllText(Path.Combine(project, "resources", "tb", "bid.pdf"), "%PDF-1.4 bid");
            File.WriteAllText(Path.Combine(project, "filelist.xml"), "<Root><FILE><LX>1</LX><PATH>project.xml</PATH></FILE><FILE><LX>4</LX><PATH>resources/tb/bid.pdf</PATH></FILE></Root>");
            Directory.CreateDirectory(EncryptExportLib.gProjectTempPath);
            File.WriteAllText(Path.Combine(EncryptExportLib.gProjectTempPath, "old.etnd"), "old");
            GlobalSettings.projectDir = id;
            GlobalSettings.GYSBH = "G-9";
            GlobalSettings.zbFilePath = Path.Combine(dir, "p.egpp");
            GlobalSettings.isPhaseOne = false;
            GlobalSettings.isJmSave = false;
            Certificate key = LoadKey(Path.Combine(dir, "key"));
            string outDir = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;

            var result = EncryptExportLib.EncryptFile(outDir, key.GetSignCer, key.GetEncCer);

            Assert.True(result.result, result.message);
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
            GlobalSettings.isJmSave = false;
            Assert.False(EncryptExportLib.EncryptFile(outDir, none.GetSignCer, none.GetEncCer).result);
            Assert.False(GlobalSettings.isJmSave);
            Directory.Delete(project, true);
            Directory.Delete(dir, true);
        }

        private static string NewDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>Points the CA key stand-in at keyDir, with a signing and an encryption .pfx in it when withCerts.</summary>
        private static Certificate LoadKey(string keyDir, bool withCerts = true)
        {
            Directory.CreateDirectory(keyDir);
            if (withCerts)
            {
                File.WriteAllBytes(Path.Combine(keyDir, "sign.pfx"), Pfx("签名公司", 0x80));
                File.WriteAllBytes(Path.Combine(keyDir, "enc.pfx"), Pfx("加密公司", 0x20));
            }
            Environment.SetEnvironmentVariable("CA_KEY_DIR", keyDir);
            var key = new Certificate();
            Assert.True(key.CAInit());
            if (withCerts)
            {
                Assert.True(key.InitEncCer() && key.InitSignCer());
                Assert.Equal("签名公司", key.GetSignCer.FriendlyName);
            }
            return key;
        }

        // A self-signed RSA certificate with the given keyUsage bits, in a PKCS#12 file with an empty
        // password (3DES-shrouded key, SHA-1 MAC, one iteration), as mono reads it.
        private static byte[] Pfx(string cn, byte usage)
        {
            var rsa = new RSACryptoServiceProvider(2048);
            var k = rsa.ExportParameters(true);
            byte[] alg = Der(0x30, Hex("06092A864886F70D01010B0500")), rsaAlg = Der(0x30, Hex("06092A864886F70D0101010500"));
            byte[] name = Der(0x30, Der(0x31, Der(0x30, Hex("0603550403"), Der(0x0C, Encoding.UTF8.GetBytes(cn)))));
            byte[] spki = Der(0x30, rsaAlg, Der(3, new byte[1], Der(0x30, Int(k.Modulus), Int(k.Exponent))));
            byte[] keyUsage = Der(0x30, Der(0x30, Hex("0603551D0F0101FF"), Der(4, Der(3, new byte[] { (byte)(usage == 0x80 ? 7 : 5), usage }))));
            byte[] validity = Der(0x30, Der(0x17, Encoding.ASCII.GetBytes("200101000000Z")), Der(0x17, Encoding.ASCII.GetBytes("491231000000Z")));
            byte[] tbs = Der(0x30, Der(0xA0, Int(new byte[] { 2 })), Int(new byte[] { 1 }), alg, name, validity, name, spki, Der(0xA3, keyUsage));
            byte[] cert = Der(0x30, tbs, alg, Der(3, new byte[1], rsa.SignData(tbs, CryptoConfig.MapNameToOID("SHA256"))));
            byte[] pkcs8 = Der(0x30, Int(new byte[1]), rsaAlg, Der(4, Der(0x30, Int(new byte[1]), Int(k.Modulus), Int(k.Exponent),
                Int(k.D), Int(k.P), Int(k.Q), Int(k.DP), Int(k.DQ), Int(k.InverseQ))));
            byte[] salt = new byte[8], one = Int(new byte[] { 1 });
            var des = TripleDES.Create();
            des.Key = Kdf(1, salt, 24);
            des.IV = Kdf(2, salt, 8);
            byte[] shrouded = Der(0x30, Der(0x30, Hex("060A2A864886F70D010C0103"), Der(0x30, Der(4, salt), one)), Der(4, des.CreateEncryptor().TransformFinalBlock(pkcs8, 0, pkcs8.Length)));
            byte[] bags = Der(0x30, Der(0x30, Hex("060B2A864886F70D010C0A0102"), Der(0xA0, shrouded)),
                Der(0x30, Hex("060B2A864886F70D010C0A0103"), Der(0xA0, Der(0x30, Hex("060A2A864886F70D01091601"), Der(0xA0, Der(4, cert))))));
            byte[] data = Hex("06092A864886F70D010701");
            byte[] safe = Der(0x30, Der(0x30, data, Der(0xA0, Der(4, bags))));
            byte[] mac = new HMACSHA1(Kdf(3, salt, 20)).ComputeHash(safe);
            return Der(0x30, Int(new byte[] { 3 }), Der(0x30, data, Der(0xA0, Der(4, safe))),
                Der(0x30, Der(0x30, Der(0x30, Hex("06052B0E03021A0500")), Der(4, mac)), Der(4, salt), one));
        }

        // PKCS#12 key derivation (RFC 7292 B.2), SHA-1, empty password, one iteration.
        private static byte[] Kdf(byte id, byte[] salt, int n)
        {
            byte[] x = new byte[128], r = new byte[0];
            for (int i = 0; i < 64; i++) x[i] = salt[i % salt.Length];
            while (r.Length < n)
            {
                byte[] a = SHA1.Create().ComputeHash(Enumerable.Repeat(id, 64).Concat(x).ToArray());
                r = r.Concat(a).ToArray();
                for (int j = 0; j < 128; j += 64)
                    for (int i = 63, c = 1; i >= 0; i--, c >>= 8) { c += x[j + i] + a[i % 20]; x[j + i] = (byte)c; }
            }
            return r.Take(n).ToArray();
        }

        private static byte[] Der(int tag, params byte[][] parts)
        {
            byte[] c = parts.SelectMany(p => p).ToArray();
            byte[] len = c.Length < 128 ? new[] { (byte)c.Length } : c.Length < 256 ? new byte[] { 0x81, (byte)c.Length } : new byte[] { 0x82, (byte)(c.Length >> 8), (byte)c.Length };
            return new[] { (byte)tag }.Concat(len).Concat(c).ToArray();
        }

        private static byte[] Int(byte[] v) => Der(2, v[0] >= 0x80 ? new byte[1].Concat(v).ToArray() : v);

        private static byte[] Hex(string h) => Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(i * 2, 2), 16)).ToArray();
    }
}
