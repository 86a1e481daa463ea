/*
 * JSON reply of the update check (appSettings updateApiUrl) as MainWindow reads it with Json.NET;
 * the property names are the JSON keys. code 200 with data means a package is known, any other
 * code carries msg.
 */
namespace ZennoZa.Models
{
    public class UpdateInfoResponse
    {
        public int code { get; set; }
        public string msg { get; set; }
        public UpdateInfo data { get; set; }
    }

    public class UpdateInfo
    {
        public string version { get; set; }
        public string packageName { get; set; }
        public string downloadPath { get; set; }
        public long fileSize { get; set; }
    }
}
