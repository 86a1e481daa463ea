using System.Collections.Generic;

namespace ZennoZa.Models
{
	/// <summary>
	/// One evaluation method (PSBZ of the LX 60 file): its name, its scoring mode psfs ("1" shows
	/// the lowest and highest score) and its criteria.
	/// </summary>
	public class PBBFItem
	{
		public string Psbzmc { get; set; }
		public string psfs { get; set; }
		public List<PSXItem> PSXItems { get; set; } = new List<PSXItem>();
	}

	/// <summary>
	/// One criterion (PSX): item, standard, lowest and highest score as the file gives them.
	/// </summary>
	public class PSXItem
	{
		public string Psx { get; set; }
		public string Psbz { get; set; }
		public string zdf { get; set; }
		public string zgf { get; set; }
	}
}
