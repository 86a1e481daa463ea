/*
 * The left menu of MainWindow. GetAllMenuItems returns a fresh list on every call, one entry per
 * page that menu_inline_SelectChanged opens; the Tag is the page key it switches on and the ID is
 * what LoadMenu filters by phase and by the bill-of-quantities kind (GCList for a bidding with
 * its own list, GCList1 otherwise).
 */
using System.Collections.Generic;

namespace ZennoZa.Models
{
    public static class MenuManager
    {
        /// <summary>
        /// One left-menu entry; LoadMenu copies these fields into an AntdUI.MenuItem.
        /// </summary>
        public class MenuItemConfig
        {
            public string ID { get; set; }
            public string Text { get; set; }
            public string IconSvg { get; set; }
            public string IconActiveSvg { get; set; }
            public object Tag { get; set; }
        }

        private const string IconBaseInfo = "<svg viewBox=\"0 0 1024 1024\" xmlns=\"http://www.w3.org/2000/svg\"><path fill=\"#FFFFFF\" d=\"M160 128h704v768H160z\"/></svg>";
        private const string IconFiles = "<svg viewBox=\"0 0 1024 1024\" xmlns=\"http://www.w3.org/2000/svg\"><path fill=\"#FFFFFF\" d=\"M192 64h448l192 192v704H192z\"/></svg>";
        private const string IconList = "<svg viewBox=\"0 0 1024 1024\" xmlns=\"http://www.w3.org/2000/svg\"><path fill=\"#FFFFFF\" d=\"M128 192h768v96H128zM128 464h768v96H128zM128 736h768v96H128z\"/></svg>";

        public static List<MenuItemConfig> GetAllMenuItems()
        {
            return new List<MenuItemConfig>
            {
                Item("BaseInfo", "基本信息", IconBaseInfo),
                Item("ZBFiles", "招标文件", IconFiles),
                Item("TBFiles", "投标文件", IconFiles),
                Item("GCList", "工程量清单", IconList),
                Item("GCList1", "工程量清单", IconList)
            };
        }

        // The active icon is the same shape drawn in the menu's active colour.
        private static MenuItemConfig Item(string id, string text, string svg)
        {
            return new MenuItemConfig
            {
                ID = id,
                Tag = id,
                Text = text,
                IconSvg = svg,
                IconActiveSvg = svg.Replace("#FFFFFF", "#096ED9")
            };
        }
    }
}
