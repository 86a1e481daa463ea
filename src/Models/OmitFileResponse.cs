/*
 * JSON reply of the addenda list (appSettings omitFileListApi) as MainWindow reads it with
 * Json.NET; the property names are the JSON keys. state 1 with a non-empty data array means there
 * are files to download.
 */
namespace ZennoZa.Models
{
    public class OmitFileResponse
    {
        public int state { get; set; }
        public OmitFileInfo[] data { get; set; }
    }

    public class OmitFileInfo
    {
        public string downloadUrl { get; set; }
        public string showname { get; set; }
    }
}
