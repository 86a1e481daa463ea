/*
 * Stand-in for Spire.Xls (Excel to PDF), with only what the program calls: Workbook.LoadFromFile
 * reads the cell text of an .xlsx (a zip of XML: workbook, its relations, shared strings and
 * sheets), SaveToFile(path, FileFormat.PDF) writes a valid PDF with a page per sheet and a line
 * per row (the page grows to hold them), the cells of a row separated by spaces, in the standard
 * Chinese font STSong-Light.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Spire.Xls
{
    public enum FileFormat
    {
        PDF
    }

    public class Workbook
    {
        private static readonly XNamespace S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace P = "http://schemas.openxmlformats.org/package/2006/relationships";

        /// <summary>Rows of cell text, one list per sheet in workbook order.</summary>
        private readonly List<List<string>> sheets = new List<List<string>>();

        private static XDocument Load(ZipArchive zip, string name)
        {
            ZipArchiveEntry entry = zip.GetEntry(name);
            if (entry == null) return null;
            using (Stream s = entry.Open()) return XDocument.Load(s);
        }

        public void LoadFromFile(string fileName)
        {
            sheets.Clear();
            using (ZipArchive zip = ZipFile.OpenRead(fileName))
            {
                XDocument book = Load(zip, "xl/workbook.xml") ?? throw new InvalidDataException("not an xlsx workbook: " + fileName);
                var rels = (Load(zip, "xl/_rels/workbook.xml.rels")?.Root.Elements(P + "Relationship") ?? Enumerable.Empty<XElement>())
                    .ToDictionary(r => (string)r.Attribute("Id"), r => ((string)r.Attribute("Target")).TrimStart('/'));
                List<string> shared = Load(zip, "xl/sharedStrings.xml")?.Root.Elements(S + "si")
                    .Select(si => string.Concat(si.Descendants(S + "t").Select(t => t.Value))).ToList() ?? new List<string>();
                foreach (XElement sheet in book.Root.Elements(S + "sheets").Elements(S + "sheet"))
                {
                    string target = rels[(string)sheet.Attribute(R + "id")];
                    XDocument doc = Load(zip, target.StartsWith("xl/") ? target : "xl/" + target);
                    sheets.Add(doc.Root.Elements(S + "sheetData").Elements(S + "row")
                        .Select(row => string.Join("  ", row.Elements(S + "c").Select(c => CellText(c, shared)).Where(t => t != ""))).ToList());
                }
            }
        }

        private static string CellText(XElement c, List<string> shared)
        {
            string type = (string)c.Attribute("t");
            if (type == "inlineStr") return string.Concat(c.Descendants(S + "t").Select(t => t.Value));
            string v = (string)c.Element(S + "v") ?? "";
            return type == "s" && int.TryParse(v, out int i) && i < shared.Count ? shared[i] : v;
        }

        public void SaveToFile(string fileName, FileFormat fileFormat)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UCS2-H /DescendantFonts [4 0 R] >>",
                "<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /FontDescriptor 5 0 R /DW 1000 /W [1 95 500] >>",
                "<< /Type /FontDescriptor /FontName /STSong-Light /Flags 6 /FontBBox [-25 -254 1000 880] /ItalicAngle 0 /Ascent 880 /Descent -120 /CapHeight 880 /StemV 93 >>"
            };
            var kids = new List<string>();
            foreach (List<string> rows in sheets.Count > 0 ? sheets : new List<List<string>> { new List<string>() })
            {
                // A4, grown to hold every row and the longest line (10 pt, half width for ASCII),
                // up to the 14400-unit page limit of PDF viewers.
                int width = Math.Min(14400, Math.Max(595, 72 + rows.Select(r => r.Sum(ch => ch < 128 ? 5 : 10)).DefaultIfEmpty(0).Max()));
                int height = Math.Min(14400, Math.Max(842, 72 + rows.Count * 14));
                var text = new StringBuilder($"BT /F1 10 Tf 14 TL 36 {height - 36} Td\n");
                foreach (string row in rows)
                {
                    byte[] ucs2 = Encoding.BigEndianUnicode.GetBytes(row.Where(ch => !char.IsSurrogate(ch)).ToArray());
                    text.Append('<').Append(BitConverter.ToString(ucs2).Replace("-", "")).Append("> Tj T*\n");
                }
                text.Append("ET");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {width} {height}] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
                kids.Add($"{objects.Count} 0 R");
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllBytes(fileName, Encoding.ASCII.GetBytes(pdf.ToString()));
        }
    }
}
