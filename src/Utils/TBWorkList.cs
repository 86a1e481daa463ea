using System.Collections.Generic;

namespace ZennoZa.Utils
{
	/// <summary>
	/// The tender work list written to TBWorkList.xml: the project, the supplier, the machine and
	/// one work item. Its parts exist right after construction.
	/// </summary>
	public class TBWorkList
	{
		public string XMBH { get; set; }//项目编号
		public string GYSBH { get; set; }//供应商编号
		public string PCMachineGuid { get; set; }
		public TBWorkItem WorkItem { get; set; } = new TBWorkItem();
	}

	public class TBWorkItem
	{
		public string SXH { get; set; }//顺序号
		public string WORKTYPE { get; set; }//操作类型
		public string TIME { get; set; }
		public TBWorkParameters Parameters { get; set; } = new TBWorkParameters();
		public TBWorkContents Contents { get; set; } = new TBWorkContents();
	}

	/// <summary>The machine identifiers of the work item.</summary>
	public class TBWorkParameters
	{
		public string CPUID { get; set; }
		public string HDSerialNumber { get; set; }
		public string IP { get; set; }
		public string MAC { get; set; }
		public string SN { get; set; }
		public string OS { get; set; }
		public string PCMachineGuid { get; set; }
	}

	public class TBWorkContents
	{
		public List<TBWorkContent> ContentList { get; set; } = new List<TBWorkContent>();
	}

	public class TBWorkContent
	{
		public string TIME { get; set; }
		public string ID { get; set; }
		public string NRMC { get; set; }//内容名称
		public string TYPE { get; set; }
		public string PKGID { get; set; }
		public string PKGNAME { get; set; }
	}
}
