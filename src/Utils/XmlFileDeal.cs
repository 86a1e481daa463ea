/*
 * Opens, reads, edits and saves tender packages. A bidding package (.egp/.zs) or tender project
 * (.egpp/.zsp) is a zip whose filelist.xml lists the files by type code LX and category NRLB;
 * ZBFileZip unpacks it into work\user\<PROJECT/ID> and every other member works on that folder,
 * built from GlobalSettings.projectDir at call time as SettingsHelper builds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Spire.Xls;
using ZennoZa.Models;

namespace ZennoZa.Utils
{
	public static class XmlFileDeal
	{
		private static readonly XmlSerializer projectSerializer = new XmlSerializer(typeof(ProjectInfo));

		private static string ProjectPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user", GlobalSettings.projectDir ?? "");
		private static string FileListPath => Path.Combine(ProjectPath, "filelist.xml");

		private static ResultInfo Fail(string message)
		{
			LogHelper.WriteLog(message);
			return new ResultInfo { result = false, message = message };
		}

		private static ZipArchiveEntry Entry(ZipArchive zip, string path)
		{
			return zip.Entries.FirstOrDefault(e => string.Equals(e.FullName.Replace('\\', '/'), path.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Unpacks a bidding package or tender project into work\user\&lt;PROJECT/ID&gt;, replacing an
		/// earlier copy, and sets projectDir, isPhaseOne, ZBBH, GYSBH and XMMC from it. A file that
		/// is not such a package gives result false and a message for the user.
		/// </summary>
		public static ResultInfo ZBFileZip(string filePath)
		{
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(filePath))
				{
					ZipArchiveEntry listEntry = Entry(zip, "filelist.xml");
					if (listEntry == null)
					{
						return Fail("文件内容不完整（缺少filelist.xml），请检查招标文件是否正确。");
					}
					XDocument fileList;
					using (Stream s = listEntry.Open()) fileList = XDocument.Load(s);
					string projectXml = fileList.Root?.Elements("FILE").FirstOrDefault(f => (string)f.Element("LX") == "1")?.Element("PATH")?.Value;
					ZipArchiveEntry projectEntry = string.IsNullOrEmpty(projectXml) ? null : Entry(zip, projectXml);
					if (projectEntry == null)
					{
						return Fail("文件内容不完整（缺少项目信息文件），请检查招标文件是否正确。");
					}
					XElement project;
					using (Stream s = projectEntry.Open()) project = XDocument.Load(s).Root;
					string id = project?.Element("ID")?.Value;
					if (string.IsNullOrWhiteSpace(id))
					{
						return Fail("项目信息文件中缺少项目编号，请检查招标文件是否正确。");
					}

					GlobalSettings.projectDir = id;
					string projectPath = ProjectPath;
					if (Directory.Exists(projectPath))
					{
						UnlockFile();
						Directory.Delete(projectPath, true);
					}
					Directory.CreateDirectory(projectPath);
					zip.ExtractToDirectory(projectPath);

					string ext = Path.GetExtension(filePath).ToLowerInvariant();
					GlobalSettings.isPhaseOne = ext == ".zs" || ext == ".zsp";
					GlobalSettings.ZBBH = project.Element("ZBBH")?.Value;
					GlobalSettings.GYSBH = project.Element("GYSBH")?.Value;
					GlobalSettings.XMMC = project.Element("XMMC")?.Value;
				}
				LogHelper.WriteLog("解压文件成功: " + filePath);
				return new ResultInfo { result = true, message = "解压成功" };
			}
			catch (InvalidDataException ex)
			{
				return Fail("文件格式不正确，无法解压，请选择有效的招标或投标文件。" + ex.Message);
			}
			catch (System.Xml.XmlException ex)
			{
				return Fail("文件内容无法解析，请检查招标文件是否正确。" + ex.Message);
			}
			catch (Exception ex)
			{
				return Fail("解压文件失败：" + ex.Message);
			}
		}

		/// <summary>
		/// The project XML (LX 1) deserialized; null when there is none or it does not parse.
		/// </summary>
		public static ProjectInfo getProjectInfo()
		{
			string path = getFileFromXML("1").xmlFilePath;
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			try
			{
				using (FileStream fs = File.OpenRead(path))
				{
					return (ProjectInfo)projectSerializer.Deserialize(fs);
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("读取项目信息失败: " + ex.Message);
				return null;
			}
		}

		private static XDocument LoadFileList()
		{
			return File.Exists(FileListPath) ? XDocument.Load(FileListPath) : new XDocument(new XElement("Root"));
		}

		private static FileFromXML ToFile(XElement file)
		{
			string path = (string)file.Element("PATH") ?? "";
			return new FileFromXML
			{
				xmlFilePath = path == "" ? "" : Path.Combine(ProjectPath, path),
				NRMC = (string)file.Element("NRMC") ?? ""
			};
		}

		/// <summary>
		/// The first entry whose LX is lx; never null, with empty fields when there is none.
		/// </summary>
		public static FileFromXML getFileFromXML(string lx)
		{
			try
			{
				XElement file = LoadFileList().Root.Elements("FILE").FirstOrDefault(f => (string)f.Element("LX") == lx);
				return file == null ? new FileFromXML() : ToFile(file);
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("读取文件列表失败: " + ex.Message);
				return new FileFromXML();
			}
		}

		/// <summary>
		/// Every entry of category NRLB nrlb, in list order.
		/// </summary>
		public static List<FileFromXML> GetMostFilesFromXML(int nrlb)
		{
			try
			{
				return LoadFileList().Root.Elements("FILE").Where(f => (string)f.Element("NRLB") == nrlb.ToString()).Select(ToFile).ToList();
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("读取文件列表失败: " + ex.Message);
				return new List<FileFromXML>();
			}
		}

		/// <summary>
		/// Drops the entries of lx and their files, except the file at keep.
		/// </summary>
		private static void DropEntries(XDocument list, string lx, string keep)
		{
			foreach (XElement file in list.Root.Elements("FILE").Where(f => (string)f.Element("LX") == lx).ToList())
			{
				string path = ToFile(file).xmlFilePath;
				if (path != "" && path != keep && File.Exists(path))
				{
					File.SetAttributes(path, FileAttributes.Normal);
					File.Delete(path);
				}
				file.Remove();
			}
		}

		/// <summary>
		/// Records the file at path (inside resources\tb of the project) under lx, replacing the
		/// earlier entry of that lx.
		/// </summary>
		private static void Record(string lx, string path)
		{
			XDocument list = LoadFileList();
			DropEntries(list, lx, path);
			list.Root.Add(new XElement("FILE", new XElement("LX", lx), new XElement("NRLB", ""),
				new XElement("NRMC", Path.GetFileName(path)), new XElement("PATH", "resources/tb/" + Path.GetFileName(path))));
			list.Save(FileListPath);
		}

		/// <summary>
		/// Mode 1 copies filePath into resources\tb of the project and records it under lx; mode 2
		/// drops the entry of lx and its copied file (filePath may be empty).
		/// </summary>
		public static bool UpOrDeleteFile(string filePath, string lx, int type)
		{
			try
			{
				if (type == 1)
				{
					string target = Path.Combine(ProjectPath, "resources", "tb", Path.GetFileName(filePath));
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					if (!string.Equals(Path.GetFullPath(filePath), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
					{
						if (File.Exists(target)) File.SetAttributes(target, FileAttributes.Normal);
						File.Copy(filePath, target, true);
					}
					Record(lx, target);
				}
				else if (type == 2)
				{
					XDocument list = LoadFileList();
					DropEntries(list, lx, null);
					list.Save(FileListPath);
				}
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog($"文件处理失败({lx}): " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Zips the project folder into target through FileHelper.CreateBinFile.
		/// </summary>
		public static ResultInfo PackageProject(string target)
		{
			try
			{
				FileHelper.CreateBinFile(ProjectPath, target);
				return new ResultInfo { result = true, message = "保存成功" };
			}
			catch (Exception ex)
			{
				return Fail("保存项目文件失败：" + ex.Message);
			}
		}

		/// <summary>
		/// Clears read-only and other attributes on the project's files so that they can be
		/// rewritten and deleted.
		/// </summary>
		public static void UnlockFile()
		{
			try
			{
				if (!Directory.Exists(ProjectPath)) return;
				foreach (string file in Directory.GetFiles(ProjectPath, "*", SearchOption.AllDirectories))
				{
					File.SetAttributes(file, FileAttributes.Normal);
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("解除文件锁定失败: " + ex.Message);
			}
		}

		/// <summary>
		/// Writes the bid data (JHGHQ, ZLBZ, TBBJ) into the project XML, keeping everything else.
		/// </summary>
		public static bool EditTBFileXML(string jhghq, string zlbz, string tbbj)
		{
			try
			{
				string path = getFileFromXML("1").xmlFilePath;
				XDocument doc = XDocument.Load(path);
				doc.Root.SetElementValue("JHGHQ", jhghq ?? "");
				doc.Root.SetElementValue("ZLBZ", zlbz ?? "");
				doc.Root.SetElementValue("TBBJ", tbbj ?? "");
				File.SetAttributes(path, FileAttributes.Normal);
				doc.Save(path);
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("保存投标信息失败: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// The number of PACKAGES/PACKAGE of the project XML, one bid total each; 0 when unreadable.
		/// </summary>
		public static int GetControlPriceCount(string projectXmlPath)
		{
			try
			{
				return XDocument.Load(projectXmlPath).Root.Elements("PACKAGES").Elements("PACKAGE").Count();
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("读取标包数量失败: " + ex.Message);
				return 0;
			}
		}

		/// <summary>
		/// The evaluation methods of an LX 60 file: one PBBFItem per PBBF/PSBZ, one PSXItem per PSX.
		/// </summary>
		public static List<PBBFItem> GetPBBFItems(string path)
		{
			return XDocument.Load(path).Root.Elements("PSBZ").Select(b => new PBBFItem
			{
				Psbzmc = (string)b.Element("PSBZMC"),
				psfs = (string)b.Element("PSFS"),
				PSXItems = b.Elements("PSX").Select(x => new PSXItem
				{
					Psx = (string)x.Element("PSXMC"),
					Psbz = (string)x.Element("PSBZ"),
					zdf = (string)x.Element("ZDF"),
					zgf = (string)x.Element("ZGF")
				}).ToList()
			}).ToList();
		}

		/// <summary>
		/// The text of the first table/key element in the XML files under folder; empty when none.
		/// </summary>
		public static string GetDataFromXML(string folder, string table, string key)
		{
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return "";
			foreach (string file in Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories))
			{
				try
				{
					XElement value = XDocument.Load(file).Descendants(table).Elements(key).FirstOrDefault();
					if (value != null) return value.Value;
				}
				catch (Exception ex)
				{
					LogHelper.WriteLog($"读取{file}失败: " + ex.Message);
				}
			}
			return "";
		}

		/// <summary>
		/// Unpacks a .GWTB bill of quantities into resources\tb\&lt;name&gt;\ of the project and sets
		/// GlobalSettings.GCListFilePath to that folder.
		/// </summary>
		public static ResultInfo GCListFileZip(string gwtbPath)
		{
			try
			{
				string folder = Path.Combine(ProjectPath, "resources", "tb", Path.GetFileNameWithoutExtension(gwtbPath));
				if (Directory.Exists(folder)) Directory.Delete(folder, true);
				ZipFile.ExtractToDirectory(gwtbPath, folder);
				GlobalSettings.GCListFilePath = folder;
				return new ResultInfo { result = true, message = folder };
			}
			catch (Exception ex)
			{
				return Fail("工程量清单解压失败：" + ex.Message);
			}
		}

		/// <summary>
		/// Turns the workbook unpacked at GlobalSettings.GCListFilePath into resources\tb\&lt;name&gt;.pdf
		/// and records it as LX 99.
		/// </summary>
		public static ResultInfo ExcelToPDF()
		{
			try
			{
				string folder = GlobalSettings.GCListFilePath;
				string xlsx = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xlsx", SearchOption.AllDirectories).FirstOrDefault() : null;
				if (xlsx == null)
				{
					return Fail("工程量清单中没有Excel文件");
				}
				string pdf = Path.Combine(ProjectPath, "resources", "tb", Path.GetFileName(folder) + ".pdf");
				Workbook workbook = new Workbook();
				workbook.LoadFromFile(xlsx);
				workbook.SaveToFile(pdf, FileFormat.PDF);
				Record("99", pdf);
				return new ResultInfo { result = true, message = pdf };
			}
			catch (Exception ex)
			{
				return Fail("工程量清单转换PDF失败：" + ex.Message);
			}
		}
	}
}
