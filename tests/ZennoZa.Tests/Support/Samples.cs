/*
 * Builds the sample inputs in memory and saves them under one temporary folder per test process.
 * Zip packs named entries, and Pdf and Xlsx produce minimal documents. BiddingPackage combines
 * them with project.xml and a generated filelist.xml into a package at Dir/id. The same file table
 * yields both the filelist.xml entries and the zip entries, so the two stay in step. Gwtb nests an
 * Xlsx zip inside another zip.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace ZennoZa.Tests
{
    /// <summary>The inputs a user would have (DESIGN §4), built in a temp folder.</summary>
    public static class Samples
    {
        /// <summary>
        /// A new GUID per process, so separate runs never share a folder; every package and key
        /// folder built by the tests lives below it.
        /// </summary>
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "zz-" + Guid.NewGuid().ToString("N"));

        /// <summary>Writes data at path; returns path.</summary>
        public static string Save(string path, byte[] data)
        {
            // Creates the parent folders first, so path must include a directory part.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>A zip; an entry's data is a string (UTF-8) or a byte[].</summary>
        public static byte[] Zip(params (string name, object data)[] entries)
        {
            // Entries are written in the given order; data that is neither a byte[] nor a string
            // fails the string cast.
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
                foreach (var (name, data) in entries)
                    using (Stream s = archive.CreateEntry(name).Open()) new MemoryStream(data as byte[] ?? Encoding.UTF8.GetBytes((string)data)).CopyTo(s);
            // The archive has been disposed by now, which writes the central directory and closes
            // the MemoryStream; ToArray still works on a closed MemoryStream.
            return zip.ToArray();
        }

        /// <summary>
        /// NRMC gets only the file name, while PATH keeps the full entry path that the zip uses.
        /// </summary>
        public static string FileEntry(string lx, string nrlb, string path) =>
            $"<FILE><LX>{lx}</LX><NRLB>{nrlb}</NRLB><NRMC>{Path.GetFileName(path)}</NRMC><PATH>{path}</PATH></FILE>";

        /// <summary>LX 60: a pass/fail review, a scored one of two items.</summary>
        public const string Pbbf = "<PBBF><PSBZ><PSBZMC>初步评审</PSBZMC><PSFS>0</PSFS><PSX><PSXMC>资格</PSXMC><PSBZ>合格</PSBZ></PSX></PSBZ>"
            + "<PSBZ><PSBZMC>详细评审</PSBZMC><PSFS>1</PSFS><PSX><PSXMC>技术方案</PSXMC><PSBZ>方案完整</PSBZ><ZDF>0</ZDF><ZGF>10</ZGF></PSX>"
            + "<PSX><PSXMC>报价</PSXMC><PSBZ>最低价得满分</PSBZ><ZDF>5</ZDF><ZGF>30</ZGF></PSX></PSBZ></PBBF>";

        /// <summary>
        /// A JSON array of two rows whose xh, mc and je values are all strings.
        /// </summary>
        public const string Hzb = "[{\"xh\":\"1\",\"mc\":\"泵\",\"je\":\"100.50\"},{\"xh\":\"2\",\"mc\":\"阀\",\"je\":\"20\"}]";

        /// <summary>
        /// Dir/id/招标{ext} (.egp, .zs; .egpp, .zsp serve as tender projects): project id (ZBBH ZB-7, GYSBH G-9,
        /// XMMC 水泵采购, 2 packages, exeVersion 5.3.0.0 fits client 5.3.x), LX 0 PDF, LX 60, NRLB 1 附件一.docx,
        /// with bill NRLB 2 清单.gwzb, 工程量清单.xlsx; extra entries (settings.json: not an initial bidding file).
        /// </summary>
        public static string BiddingPackage(string id, string ext = ".egp", bool bill = true, string exeVersion = "5.3.0.0", params (string name, object data)[] extra)
        {
            // lx marks the file kind and nrlb the attachment group; with bill false the Where
            // drops both NRLB 2 rows, leaving four of the six files.
            var files = new (string lx, string nrlb, string path, object data)[]
            {
                ("1", "", "project.xml", $"<PROJECT><ID>{id}</ID><ZBBH>ZB-7</ZBBH><XMMC>水泵采购</XMMC><GYSBH>G-9</GYSBH><GYSMC>泵业公司</GYSMC><DLJGMC>招标代理</DLJGMC>"
                    + "<KBSJ>2026-01-05 09:30</KBSJ><ZB_BMGYS_GYSLXR>王五</ZB_BMGYS_GYSLXR><ZB_BMGYS_GYSLXDH>13800000000</ZB_BMGYS_GYSLXDH>"
                    + "<PACKAGES><PACKAGE><ID>1</ID></PACKAGE><PACKAGE><ID>2</ID></PACKAGE></PACKAGES>"
                    + $"<PRODUCTS><PRODUCT><MC>泵</MC></PRODUCT></PRODUCTS><VERSION><EXE_VERSION>{exeVersion}</EXE_VERSION></VERSION></PROJECT>"),
                ("0", "", "resources/zb/招标文件.pdf", Pdf("Bidding document " + id)),
                ("60", "", "resources/zb/评标办法.xml", Pbbf),
                ("", "1", "resources/zb/附件一.docx", "doc"),
                ("", "2", "resources/zb/清单.gwzb", Gwtb()),
                ("", "2", "resources/zb/工程量清单.xlsx", Xlsx()),
            }.Where(f => bill || f.nrlb != "2");
            // filelist.xml comes first and lists only the built files, so extra entries are in the
            // zip without a listing. Two calls with the same id and ext write the same path, and
            // the later one replaces the earlier.
            return Save(Path.Combine(Dir, id, "招标" + ext), Zip(new[] { ("filelist.xml", (object)$"<Root>{string.Concat(files.Select(f => FileEntry(f.lx, f.nrlb, f.path)))}</Root>") }
                .Concat(files.Select(f => (f.path, f.data))).Concat(extra).ToArray()));
        }

        /// <summary>A valid one-page PDF (correct xref) showing the ASCII text line.</summary>
        public static byte[] Pdf(string line = "Sample")
        {
            // Backslashes are escaped before parentheses; in the other order the backslashes added
            // for the parentheses would be doubled. The Length below counts characters and the
            // output is ASCII-encoded, so line must stay ASCII.
            string text = $"BT /F1 14 Tf 72 770 Td ({line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET", pdf = "%PDF-1.4\n", xref = "";
            // Objects are numbered 1 to 5 in array order, matching the 2 0 R, 3 0 R, 4 0 R and 5 0
            // R references inside them.
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
            };
            for (int i = 0; i < objects.Length; i++)
            {
                // The offset is read before the object is appended, so it is that object's start:
                // the first is 9, the header's length, written as 0000000009.
                xref += $"{pdf.Length:D10} 00000 n \n";
                pdf += $"{i + 1} 0 obj\n{objects[i]}\nendobj\n";
            }
            // The xref holds 6 entries, the free entry 0 plus the five objects; startxref is
            // pdf.Length, the byte where the xref keyword begins.
            return Encoding.ASCII.GetBytes($"{pdf}xref\n0 6\n0000000000 65535 f \n{xref}trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n{pdf.Length}\n%%EOF\n");
        }

        /// <summary>
        /// Ns leaves its attribute value open so the caller can append the rest of the namespace
        /// and the closing quote, as the relationships part does; S is the complete spreadsheet
        /// namespace attribute.
        /// </summary>
        private const string Ns = "xmlns=\"http://schemas.openxmlformats.org/", S = Ns + "spreadsheetml/2006/main\"";

        /// <summary>.xlsx: sheet 汇总 rows "工程 Pump", "合计 100.5" (shared, rich, inline strings), empty 明细.</summary>
        public static byte[] Xlsx() => Zip(
            ("xl/workbook.xml", $"<workbook {S} xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">"
                + "<sheets><sheet name=\"汇总\" sheetId=\"1\" r:id=\"rId1\"/><sheet name=\"明细\" sheetId=\"2\" r:id=\"rId2\"/></sheets></workbook>"),
            ("xl/_rels/workbook.xml.rels", $"<Relationships {Ns}package/2006/relationships\">"
                + "<Relationship Id=\"rId1\" Target=\"worksheets/sheet1.xml\"/><Relationship Id=\"rId2\" Target=\"/xl/worksheets/sheet2.xml\"/></Relationships>"),
            ("xl/sharedStrings.xml", $"<sst {S}><si><t>工程</t></si><si><r><t>合</t></r><r><t>计</t></r></si></sst>"),
            ("xl/worksheets/sheet1.xml", $"<worksheet {S}><sheetData>"
                + "<row><c t=\"s\"><v>0</v></c><c t=\"inlineStr\"><is><t>Pump</t></is></c></row>"
                + "<row><c t=\"s\"><v>1</v></c><c><v>100.5</v></c></row></sheetData></worksheet>"),
            ("xl/worksheets/sheet2.xml", $"<worksheet {S}><sheetData/></worksheet>"));

        /// <summary>A .GWTB: 清单.xlsx (Xlsx) and data/清单.xml with hzb in 工程信息及汇总/HZB.</summary>
        public static byte[] Gwtb(string hzb = Hzb) => Zip(("data/清单.xml", $"<Root><工程信息及汇总><HZB>{hzb}</HZB></工程信息及汇总></Root>"), ("清单.xlsx", Xlsx()));
    }
}
