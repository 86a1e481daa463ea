/*
 * Templates of the left tabs of SignPage, in the order its SelectedIndexChanged handler switches
 * on: the bid document, then the bill of quantities (tb_TBGCList, which SignPage leaves out in
 * the prequalification phase). SignPage adds copies, never these objects.
 */
using System.Collections.Generic;
using ZennoZa.UIControls;

namespace ZennoZa.Models
{
    public static class SignTabPages
    {
        public static readonly List<CustomTabPage> SignTabPageItems = new List<CustomTabPage>
        {
            new CustomTabPage { Name = "tb_TBFile", Text = "投标文件", Tag = "TBFile" },
            new CustomTabPage { Name = "tb_TBGCList", Text = "投标工程量文件", Tag = "TBGCList" }
        };
    }
}
