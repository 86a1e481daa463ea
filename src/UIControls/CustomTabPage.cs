/*
 * A page of CustomTabs. Its Text is the caption drawn in the left tab strip; FontSize, when above
 * zero, draws that caption at this size in the family and style of the strip's TabFont.
 */
using System.Windows.Forms;

namespace ZennoZa.UIControls
{
    public class CustomTabPage : TabPage
    {
        public float FontSize { get; set; }
    }
}
