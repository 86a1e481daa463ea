/*
 * The toolbar of MainWindow: GetAllSegmentedItems returns a fresh list of the twelve items that
 * segmented1_ItemClick handles, in toolbar order. IsQD marks the two bill-of-quantities items,
 * which LoadSegmentedItems drops in the prequalification phase.
 */
using System.Collections.Generic;
using AntdUI;

namespace ZennoZa.Models
{
    public class SegmentedItemConfig
    {
        public string ID { get; set; }
        public string Text { get; set; }
        public string IconSvg { get; set; }
        /// <summary>
        /// True for the bill-of-quantities (清单) items.
        /// </summary>
        public bool IsQD { get; set; }

        private const string Icon = "<svg viewBox=\"0 0 1024 1024\" xmlns=\"http://www.w3.org/2000/svg\"><path fill=\"#096ED9\" d=\"M192 64h448l192 192v704H192z\"/></svg>";

        public static List<SegmentedItemConfig> GetAllSegmentedItems()
        {
            return new List<SegmentedItemConfig>
            {
                new SegmentedItemConfig { ID = "se_new", Text = "新建", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_open", Text = "打开", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_save", Text = "保存", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_saveAs", Text = "另存为", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_sign", Text = "签章", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_encry", Text = "加密导出", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_exportList", Text = "导出清单", IconSvg = Icon, IsQD = true },
                new SegmentedItemConfig { ID = "se_openListTool", Text = "清单工具", IconSvg = Icon, IsQD = true },
                new SegmentedItemConfig { ID = "se_hqby", Text = "获取补遗", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_czsc", Text = "操作手册", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_update", Text = "版本更新", IconSvg = Icon },
                new SegmentedItemConfig { ID = "se_versionRecord", Text = "更新记录", IconSvg = Icon }
            };
        }

        public SegmentedItem ToSegmentedItem()
        {
            return new SegmentedItem { ID = ID, Text = Text, IconSvg = IconSvg };
        }
    }
}
