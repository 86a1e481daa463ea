/*
 * These tests drive XmlFileDeal through its main paths: unpacking a package into a project folder
 * under SettingsHelper.workDir, reading and editing that project's XML, attaching and dropping
 * files by LX code, packaging the project and reading it back, refusing malformed packages,
 * unpacking a .GWTB and converting its workbook to PDF, and parsing an evaluation method file. The
 * static GlobalSettings and the work directory are state shared across calls. So the tests clear
 * settings or delete the project folder where a later step must not see earlier results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    public class XmlFileDealTests
    {
        /// <summary>
        /// A GUID makes this scratch folder unique to each run; all tests in the class share it.
        /// </summary>
        private static readonly string Tmp = Path.Combine(Path.GetTempPath(), "xfd-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// This is built from GlobalSettings.projectDir, so it only points at the project after a
        /// successful ZBFileZip has set that value.
        /// </summary>
        private static string ProjectFolder => Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir);

        [Fact]
        public void BiddingPackageIsUnpackedEditedPackagedAndReadBack()
        {
            // A folder named after the new id is created first with a stray file. The later check
            // that stale.txt is gone shows unpacking empties an existing project folder.
            string id = "P" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(SettingsHelper.workDir, id));
            File.WriteAllText(Path.Combine(SettingsHelper.workDir, id, "stale.txt"), "old copy");

            ResultInfo unpacked = XmlFileDeal.ZBFileZip(Samples.BiddingPackage(id, bill: false));
            Assert.True(unpacked.result, unpacked.message);
            Assert.Equal(id, GlobalSettings.projectDir);
            Assert.False(GlobalSettings.isPhaseOne);
            Assert.Equal(("ZB-7", "G-9", "水泵采购"), (GlobalSettings.ZBBH, GlobalSettings.GYSBH, GlobalSettings.XMMC));
            Assert.False(File.Exists(Path.Combine(ProjectFolder, "stale.txt")));

            var project = XmlFileDeal.getProjectInfo();
            Assert.Equal("5.3.0.0", project.Version.ExeVersion);
            // The file under LX "1" holds two control prices in the sample.
            Assert.Equal(2, XmlFileDeal.GetControlPriceCount(XmlFileDeal.getFileFromXML("1").xmlFilePath));
            Assert.True(File.Exists(XmlFileDeal.getFileFromXML("0").xmlFilePath));
            Assert.Equal("附件一.docx", XmlFileDeal.GetMostFilesFromXML(1).Single().NRMC);
            Assert.Empty(XmlFileDeal.GetMostFilesFromXML(2));
            // A missing LX yields empty strings for both path and name, not null.
            var absent = XmlFileDeal.getFileFromXML("4");
            Assert.Equal(("", ""), (absent.xmlFilePath, absent.NRMC));

            // These three values come back unchanged after the package round trip as JHGHQ, ZLBZ
            // and TBBJ, trailing comma included.
            Assert.True(XmlFileDeal.EditTBFileXML("30天", "合格", "100.5,200,"));

            // Attaching under an LX replaces the earlier entry and its copy; dropping removes both.
            Directory.CreateDirectory(Path.Combine(Tmp, "src"));
            // The second file has a different name. After it replaces the first under LX "4", the
            // entry's name follows the newer file and the first copy is deleted.
            string first = Path.Combine(Tmp, "src", "投标文件v1.pdf"), second = Path.Combine(Tmp, "src", "投标文件.pdf");
            File.WriteAllText(first, "v1");
            File.WriteAllText(second, "v2");
            Assert.True(XmlFileDeal.UpOrDeleteFile(first, "4", 1));
            string firstCopy = XmlFileDeal.getFileFromXML("4").xmlFilePath;
            Assert.True(XmlFileDeal.UpOrDeleteFile(second, "4", 1));
            var bid = XmlFileDeal.getFileFromXML("4");
            Assert.Equal("投标文件.pdf", bid.NRMC);
            // Attached copies are placed in resources/tb inside the project folder.
            Assert.Equal(Path.Combine(ProjectFolder, "resources/tb/投标文件.pdf"), bid.xmlFilePath);
            Assert.True(File.Exists(bid.xmlFilePath));
            Assert.False(File.Exists(firstCopy));
            // Mode 1 attaches under LX "98". Mode 2 with an empty path then removes both the entry
            // and its copied file.
            Assert.True(XmlFileDeal.UpOrDeleteFile(first, "98", 1));
            string dropped = XmlFileDeal.getFileFromXML("98").xmlFilePath;
            Assert.True(XmlFileDeal.UpOrDeleteFile("", "98", 2));
            Assert.Equal("", XmlFileDeal.getFileFromXML("98").xmlFilePath);
            Assert.False(File.Exists(dropped));

            // The copy is made read-only so the test can show UnlockFile clears that flag.
            File.SetAttributes(bid.xmlFilePath, FileAttributes.ReadOnly);
            XmlFileDeal.UnlockFile();
            Assert.False(File.GetAttributes(bid.xmlFilePath).HasFlag(FileAttributes.ReadOnly));

            string tender = Path.Combine(Tmp, "out", "投标.zsp");
            Directory.CreateDirectory(Path.GetDirectoryName(tender));
            Assert.True(XmlFileDeal.PackageProject(tender).result);
            // The folder and settings are wiped so the read-back can only come from the packaged
            // .zsp file.
            Directory.Delete(ProjectFolder, true);
            GlobalSettings.ClearAllSettings();

            Assert.True(XmlFileDeal.ZBFileZip(tender).result);
            // Unpacking the repackaged tender sets isPhaseOne, unlike the first sample.
            Assert.True(GlobalSettings.isPhaseOne);
            project = XmlFileDeal.getProjectInfo();
            Assert.Equal((id, "30天", "合格", "100.5,200,"), (project.ID, project.JHGHQ, project.ZLBZ, project.TBBJ));
            Assert.Contains("<MC>泵</MC>", File.ReadAllText(XmlFileDeal.getFileFromXML("1").xmlFilePath));
            Assert.Equal("投标文件.pdf", XmlFileDeal.getFileFromXML("4").NRMC);
            Assert.Equal("v2", File.ReadAllText(XmlFileDeal.getFileFromXML("4").xmlFilePath));
            Directory.Delete(ProjectFolder, true);
        }

        [Fact]
        public void ZBFileZipRefusesFilesThatAreNotPackages()
        {
            // Settings are cleared first so the final null checks prove no refused package set a
            // project.
            GlobalSettings.ClearAllSettings();
            string notZip = Path.Combine(Tmp, "bad.egp");
            Directory.CreateDirectory(Tmp);
            File.WriteAllText(notZip, "plain text");
            // The inputs are: a non-zip file, a zip without filelist.xml, a file list without
            // project.xml, and a project.xml without ID.
            var refusals = new[]
            {
                XmlFileDeal.ZBFileZip(notZip),
                XmlFileDeal.ZBFileZip(Samples.Save(Path.Combine(Tmp, "nolist.egp"), Samples.Zip(("project.xml", "<PROJECT><ID>X</ID></PROJECT>")))),
                XmlFileDeal.ZBFileZip(Samples.Save(Path.Combine(Tmp, "noproject.egp"), Samples.Zip(("filelist.xml", "<Root>" + Samples.FileEntry("0", "", "a.pdf") + "</Root>"), ("a.pdf", "x")))),
                XmlFileDeal.ZBFileZip(Samples.Save(Path.Combine(Tmp, "noid.egp"), Samples.Zip(("filelist.xml", "<Root>" + Samples.FileEntry("1", "", "project.xml") + "</Root>"), ("project.xml", "<PROJECT><XMMC>x</XMMC></PROJECT>")))),
            };
            Assert.All(refusals, r => Assert.False(r.result));
            Assert.All(refusals, r => Assert.False(string.IsNullOrEmpty(r.message)));
            Assert.Null(GlobalSettings.projectDir);
            Assert.Null(XmlFileDeal.getProjectInfo());
        }

        /// <summary>
        /// This encodes text as UTF-16 big-endian bytes in uppercase hex with no dashes, the form
        /// the PDF's hex strings use. For example, "A" becomes "0041".
        /// </summary>
        private static string Hex(string s) => BitConverter.ToString(Encoding.BigEndianUnicode.GetBytes(s)).Replace("-", "");

        [Fact]
        public void GwtbIsUnpackedItsTotalsReadAndItsWorkbookRecordedAsPdf()
        {
            Assert.True(XmlFileDeal.ZBFileZip(Samples.BiddingPackage("P" + Guid.NewGuid().ToString("N"))).result);
            string hzb = "[{\"xh\":\"1\",\"mc\":\"泵\",\"je\":\"100.50\"}]";
            string gwtb = Samples.Save(Path.Combine(Tmp, "gw", "报价.GWTB"), Samples.Gwtb(hzb));

            Assert.True(XmlFileDeal.UpOrDeleteFile(gwtb, "98", 1));
            Assert.True(XmlFileDeal.GCListFileZip(XmlFileDeal.getFileFromXML("98").xmlFilePath).result);
            // The .GWTB is extracted into a folder named after the file without its extension.
            Assert.Equal(Path.Combine(ProjectFolder, "resources", "tb", "报价"), GlobalSettings.GCListFilePath);
            Assert.Equal(hzb, XmlFileDeal.GetDataFromXML(GlobalSettings.GCListFilePath, "工程信息及汇总", "HZB"));
            // An absent key returns an empty string rather than failing.
            Assert.Equal("", XmlFileDeal.GetDataFromXML(GlobalSettings.GCListFilePath, "工程信息及汇总", "none"));

            // The PDF is recorded under LX "99", named from the .GWTB base name plus .pdf.
            Assert.True(XmlFileDeal.ExcelToPDF().result);
            var pdf = XmlFileDeal.getFileFromXML("99");
            Assert.Equal("报价.pdf", pdf.NRMC);
            string text = File.ReadAllText(pdf.xmlFilePath);
            Assert.StartsWith("%PDF-1.4", text);
            Assert.EndsWith("%%EOF\n", text);
            Assert.Contains("/Count 2", text);
            Assert.Contains("<" + Hex("工程  Pump") + "> Tj", text);
            Assert.Contains("<" + Hex("合计  100.5") + "> Tj", text);
            string[] lines = text.Split('\n');
            // Because the text ends in "%%EOF\n", splitting gives [..., "startxref", offset,
            // "%%EOF", ""]. The third-from-last element is therefore the xref byte offset, which
            // must land on the "xref" keyword.
            int xref = int.Parse(lines[lines.Length - 3]);
            Assert.StartsWith("xref", text.Substring(xref));

            // A .GWTB without a workbook cannot be converted.
            Assert.True(XmlFileDeal.GCListFileZip(Samples.Save(Path.Combine(Tmp, "gw", "空.GWTB"), Samples.Zip(("a.xml", "<Root/>")))).result);
            Assert.False(XmlFileDeal.ExcelToPDF().result);
            Assert.False(XmlFileDeal.GCListFileZip(gwtb + ".missing").result);
            Directory.Delete(ProjectFolder, true);
        }

        [Fact]
        public void EvaluationTablesAreReadFromTheMethodFile()
        {
            string path = Path.Combine(Tmp, "pbbf.xml");
            Directory.CreateDirectory(Tmp);
            File.WriteAllText(path, Samples.Pbbf);
            // The method file yields one item per review stage, in file order.
            var items = XmlFileDeal.GetPBBFItems(path);
            Assert.Equal(new[] { "初步评审", "详细评审" }, items.Select(i => i.Psbzmc));
            // The first stage has scoring mode "0" and a single item. The second stage uses mode
            // "1", and its second item carries min and max scores 5 and 30.
            Assert.Equal(("0", 1), (items[0].psfs, items[0].PSXItems.Count));
            Assert.Equal("1", items[1].psfs);
            var scored = items[1].PSXItems[1];
            Assert.Equal(("报价", "最低价得满分", "5", "30"), (scored.Psx, scored.Psbz, scored.zdf, scored.zgf));
        }
    }
}
