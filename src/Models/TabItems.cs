/*
 * Templates of the left tabs of the pages that use CustomTabs, in the order their
 * SelectedIndexChanged handlers switch on: ZBFiles (document, evaluation method, attachments) and
 * GCListPage1 (the bill of quantities as PDF, then as Excel). The pages add copies, never these
 * objects.
 */
using System.Collections.Generic;
using ZennoZa.UIControls;

namespace ZennoZa.Models
{
    public static class TabItems
    {
        public static readonly List<CustomTabPage> ZBTabPageItems = new List<CustomTabPage>
        {
            new CustomTabPage { Name = "tb_ZBFile", Text = "招标文件", Tag = "ZBFile" },
            new CustomTabPage { Name = "tb_PBBF", Text = "评标办法", Tag = "PBBF" },
            new CustomTabPage { Name = "tb_ZBGCList", Text = "附件", Tag = "ZBGCList" }
        };

        public static readonly List<CustomTabPage> QDTabPageItems = new List<CustomTabPage>
        {
            new CustomTabPage { Name = "tb_QDPdf", Text = "PDF", Tag = "QDPdf", FontSize = 8F },
            new CustomTabPage { Name = "tb_QDExcel", Text = "Excel", Tag = "QDExcel", FontSize = 8F }
        };
    }
}
