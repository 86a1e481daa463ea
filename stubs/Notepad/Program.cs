// Stands in for Windows Notepad (notepad.exe), which MainWindow.GetVersionRecord starts with the path
// of 软件版本更新记录.txt: a window showing the text of the file named by its argument.
// Under mono a program named without a folder is found in the working directory.
using System;
using System.IO;
using System.Windows.Forms;

namespace Notepad
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string path = string.Join(" ", args);
            var text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Text = File.ReadAllText(path) };
            var form = new Form { Text = Path.GetFileName(path) + " - 记事本", Width = 800, Height = 600 };
            form.Controls.Add(text);
            form.Shown += (s, e) => text.Select(0, 0);
            Application.Run(form);
        }
    }
}
