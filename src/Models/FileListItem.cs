/*
 * A row of the attachment table of ZBFiles: the file's display name, its path in the project
 * folder and the download button of the row (the CellLinks column).
 */
namespace ZennoZa.Models
{
    public class FileListItem
    {
        public string NRMC { get; set; }
        public string FilePath { get; set; }
        public AntdUI.CellLink[] CellLinks { get; set; }
    }
}
