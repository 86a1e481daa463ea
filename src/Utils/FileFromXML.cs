namespace ZennoZa.Utils
{
	/// <summary>
	/// One FILE entry of the project's filelist.xml: xmlFilePath is its PATH made absolute under
	/// the project folder, NRMC its display name. Both are empty for an absent entry.
	/// </summary>
	public class FileFromXML
	{
		public string xmlFilePath { get; set; } = "";
		public string NRMC { get; set; } = "";
	}
}
