namespace ZennoZa.Utils
{
	/// <summary>
	/// Outcome returned to callers instead of an exception: result is the success flag and
	/// message the text that was logged or should be shown.
	/// </summary>
	public class ResultInfo
	{
		public string message { get; set; }
		public bool result { get; set; }
	}
}
