/*
 * Builds the encrypted bid export and supplies the helpers it needs. EncryptFile first empties the
 * shared temp folder. It then creates a uniquely named output folder with a backup subfolder and
 * copies the printable PDFs into both. Next it writes TBWorkList.xml into the project directory
 * from machine identifiers gathered by the private probes, zips that directory into a .bin or .wzs
 * file, and hands it to EncPack to encrypt and verify. The project paths here derive from
 * GlobalSettings.projectDir, so it must be set before the lazy properties or EncryptFile are used.
 * Each probe logs and falls back to a default instead of throwing, so one failed probe does not
 * stop the work list being written.
 */
using ZennoZa.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Reflection;

namespace ZennoZa.Utils
{
	public class EncryptExportLib
	{
		public static int gYdzsjmbz = 0;
		/// <summary>
		/// Scratch folder below the application directory where the bin and .etnd files are built;
		/// EncryptFile deletes its files before and after each export.
		/// </summary>
		public static string gProjectTempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"work\tbclient\temp");
		private static string? _gProjectAnnexFile;
		private static string? _gXMLWorkFile;
		private static XDocument? _gXmlAnnex;
		public static string? gProjectAnnexFile => string.IsNullOrEmpty(_gProjectAnnexFile) && !string.IsNullOrEmpty(GlobalSettings.projectDir) ? _gProjectAnnexFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"work\user", GlobalSettings.projectDir, "filelist.xml") : _gProjectAnnexFile;
		/// <summary>
		/// Same lazy caching as gProjectAnnexFile, for TBWorkList.xml in the project directory.
		/// </summary>
		public static string? gXMLWorkFile => string.IsNullOrEmpty(_gXMLWorkFile) && !string.IsNullOrEmpty(GlobalSettings.projectDir) ? _gXMLWorkFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"work\user", GlobalSettings.projectDir, "TBWorkList.xml") : _gXMLWorkFile;
		public static XDocument? gXmlAnnex
		{
			get
			{
				// Loads at most once: the first successful read is cached, and a parse failure is
				// logged and replaced by an empty Root document.
				if (_gXmlAnnex == null && !string.IsNullOrEmpty(gProjectAnnexFile) && File.Exists(gProjectAnnexFile))
				{
					try
					{
						_gXmlAnnex = XDocument.Load(gProjectAnnexFile); // 加载XML文件
					}
					catch (Exception ex)
					{
						LogHelper.WriteLog("加载XML文件失败: " + ex.Message);
						_gXmlAnnex = new XDocument(new XElement("Root"));
					}

				}
				// Reached when projectDir is unset or filelist.xml is absent; this empty Root
				// document is cached too, so a file created later is not loaded by this property.
				if (_gXmlAnnex == null)
				{
					_gXmlAnnex = new XDocument(new XElement("Root"));
				}
				return _gXmlAnnex;
			}
		}
		/// <summary>
		/// Hashes the file as a stream and returns 32 uppercase hex characters, two per hash byte
		/// via "X2"; any failure, such as a missing file, is logged and gives an empty string.
		/// </summary>
		public static string GetFile_MD5(string filePath)
		{
			try
			{
				using (MD5 md5 = MD5.Create())
				{
					using (FileStream fileStream = File.OpenRead(filePath))
					{
						byte[] hash = md5.ComputeHash(fileStream);
						StringBuilder sb = new StringBuilder();
						for (int i = 0; i < hash.Length; i++)
						{
							sb.Append(hash[i].ToString("X2"));
						}
						return sb.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("获取文件MD5失败: " + ex.Message);
				return string.Empty;
			}
		}
		public static string RandomFileName()
		{
			// Format "N" gives 32 hex digits with no hyphens, used for temp file names that won't
			// collide.
			return Guid.NewGuid().ToString("N");
		}
		/// <summary>
		/// Writes the work list as a UTF-8 XML document whose element layout mirrors the TBWorkList
		/// object. With the default null work list, building the elements throws, and the catch
		/// turns that into result false with the exception text.
		/// </summary>
		public static ResultInfo CreateTBWorkListXml(string filePath, TBWorkList tbWorkList = null)
		{
			bool result = false;
			string message = "";
			try
			{
				// The old file is deleted and the directory created if missing, so Save always
				// writes a fresh file rather than merging with earlier content.
				string directoryPath = Path.GetDirectoryName(filePath);
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}
				if (!Directory.Exists(directoryPath))
				{
					Directory.CreateDirectory(directoryPath);
				}
				// 开始构建 XML 结构
				XDocument xmlDoc = new XDocument(
					new XDeclaration("1.0", "UTF-8", null),
					new XElement("TBWORK",
						new XElement("XMBH", tbWorkList.XMBH),
						new XElement("GYSBH", tbWorkList.GYSBH),
						new XElement("PCMachineGuid", tbWorkList.PCMachineGuid),
						new XElement("WORKITEM",
							new XElement("SXH", tbWorkList.WorkItem.SXH),
							new XElement("WORKTYPE", tbWorkList.WorkItem.WORKTYPE),
							new XElement("TIME", tbWorkList.WorkItem.TIME),
							new XElement("PARAMETERS",
								new XElement("CPUID", tbWorkList.WorkItem.Parameters.CPUID),
								new XElement("HDSerialNumber", tbWorkList.WorkItem.Parameters.HDSerialNumber),
								new XElement("IP", tbWorkList.WorkItem.Parameters.IP),
								new XElement("MAC", tbWorkList.WorkItem.Parameters.MAC),
								new XElement("SN", tbWorkList.WorkItem.Parameters.SN),
								new XElement("OS", tbWorkList.WorkItem.Parameters.OS),
								new XElement("PCMachineGuid", tbWorkList.WorkItem.Parameters.PCMachineGuid)
							),
							new XElement("CONTENTS",
								// 遍历每个内容并生成对应的 XML 元素
								tbWorkList.WorkItem.Contents.ContentList.Select(content =>
									new XElement("CONTENT",
										new XElement("TIME", content.TIME),
										new XElement("ID", content.ID),
										new XElement("NRMC", content.NRMC ?? ""), // 如果为 null，则替换为空字符串
										new XElement("TYPE", content.TYPE),
										new XElement("PKGID", content.PKGID ?? ""),   // 如果为 null，则替换为空字符串
										new XElement("PKGNAME", content.PKGNAME ?? "")  // 如果为 null，则替换为空字符串
									)
								)
							)
						)
					)
				);

				// 保存 XML 文件
				xmlDoc.Save(filePath);
				result = true;
				message = "TBWorkList.xml文件创建成功";
				
			}
			catch (Exception ex)
			{
				message = "创建TBWorkList.xml文件失败：" + ex.Message;
				LogHelper.WriteLog(message);
				result = false;
			}
			ResultInfo resultInfo = new ResultInfo()
			{
				result = result,
				message = message,
			};
			return resultInfo;
		}
		/// <summary>
		/// Gathers project data and machine identifiers into a TBWorkList with a single work item
		/// (SXH "1", WORKTYPE "0") and writes it through CreateTBWorkListXml; returns false, after
		/// logging, when any step throws.
		/// </summary>
		private static bool CreateTBWorkList(string filePath)
		{
			bool result = false;
			try
			{
				ProjectInfo projectInfo = XmlFileDeal.getProjectInfo();
				string xmbh = projectInfo.ID;
				string gysbh = GlobalSettings.GYSBH;
                    // Joins the registry machine GUID and the SMBIOS UUID with a semicolon, e.g.
                    // "A;B", then Base64-encodes the ANSI-code-page bytes of that text. The same
                    // encoded value fills both PCMachineGuid fields.
                    string pcMachineGuid = GetComputerGUID_Zcb()+";"+ GetSMBIOSGuid_Wmic();
                    byte[] bytes = Encoding.Default.GetBytes(pcMachineGuid);
                string base64Str = Convert.ToBase64String(bytes);
                base64Str = base64Str.Replace("\n", "").Replace("\r", "");
                TBWorkList tBWorkList = new TBWorkList()
				{
					XMBH = xmbh,
					GYSBH = gysbh,
					PCMachineGuid = base64Str
                    };
                tBWorkList.WorkItem.SXH = "1";
                tBWorkList.WorkItem.WORKTYPE = "0";
                // Local time as 14 digits, year down to seconds, with no separators.
                tBWorkList.WorkItem.TIME = DateTime.Now.ToString("yyyyMMddHHmmss");
                tBWorkList.WorkItem.Parameters.CPUID = GetCPUSerialNumber();
                tBWorkList.WorkItem.Parameters.HDSerialNumber = GetHDDSerialNumber();
                tBWorkList.WorkItem.Parameters.IP = GetLocalIPs();
                tBWorkList.WorkItem.Parameters.MAC = GetLocalMacs();
                tBWorkList.WorkItem.Parameters.SN = GetApplicationVersion();
                tBWorkList.WorkItem.Parameters.OS = GetOperatingSystemInfo();
                tBWorkList.WorkItem.Parameters.PCMachineGuid = base64Str;
                if (CreateTBWorkListXml(filePath, tBWorkList).result)
				{
					result = true;
				}
				else 
				{
					result = false;
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("创建TBWorkList失败: " + ex.Message);
				result = false;
			}
			return result;
		}
		/// <summary>
		/// 32 random bytes encode to a 44-character Base64 string; the CPU and disk probes use it
		/// as a filler, so each call yields a different value rather than a stable identifier.
		/// </summary>
		private static string GenerateBase64String()
		{
			using (RandomNumberGenerator rng = new RNGCryptoServiceProvider())
			{
				byte[] bytes = new byte[32]; // 32字节长度的情况下，保证安全性
				rng.GetBytes(bytes);
				return Convert.ToBase64String(bytes);
			}
		}
		/// <summary>
		/// Collects the IPv4 unicast addresses of every interface that is Up and joins them with ";
		/// "; any exception is logged and gives 0.0.0.0.
		/// </summary>
		private static string GetLocalIPs()
		{
			try
			{
				var ipAddresses = new List<string>();

				// 获取所有网络接口
				var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

				foreach (var networkInterface in networkInterfaces)
				{
					// 只选择处于 Up 状态的接口
					if (networkInterface.OperationalStatus == OperationalStatus.Up)
					{
						var ipProperties = networkInterface.GetIPProperties();
						foreach (var ip in ipProperties.UnicastAddresses)
						{
							if (ip.Address.AddressFamily == AddressFamily.InterNetwork) // IPv4
							{
								ipAddresses.Add(ip.Address.ToString());
							}
						}
					}
				}

				// 如果没有找到任何 IP 地址，则返回默认值
				if (ipAddresses.Count == 0)
				{
					// No Up interface with an IPv4 address gives the placeholder 0.0.0.0.
					return "0.0.0.0";
				}

				// 将 IP 地址分隔放到 SM 列
				var result = new List<string>();
				var hasZero = ipAddresses.All(ip => ip == "0.0.0.0");

				if (hasZero)
				{
					result.Add("0.0.0.0");
				}
				else
				{
					result.AddRange(ipAddresses.Where(ip => ip != "0.0.0.0"));
				}

				var ipAddressString = string.Join("; ", result);
				LogHelper.WriteLog("ip地址: " + ipAddressString);
				return ipAddressString;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("获取本地IP地址失败: " + ex.Message);
				return "0.0.0.0"; // 默认值
			}
		}


		/// <summary>
		/// Lists the hardware addresses of Up interfaces in dash-separated uppercase form, joined
		/// with "; "; an empty string, not a placeholder, means none was found or the lookup
		/// failed.
		/// </summary>
		private static string GetLocalMacs()
		{
			try
			{
				var macAddresses = new List<string>();

				// 获取所有网络接口
				var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

				foreach (var networkInterface in networkInterfaces)
				{
					if (networkInterface.OperationalStatus == OperationalStatus.Up) // 只选择处于 Up 状态的接口
					{
						 // 获取网络接口的MAC地址
						string macStr = networkInterface.GetPhysicalAddress().ToString();
                        // Interfaces without a hardware address give an empty string and are
                        // skipped.
                        if (!string.IsNullOrEmpty(macStr))
                        {
                            // 格式化为 xx-xx-xx-xx-xx-xx 格式
                            StringBuilder formattedMac = new StringBuilder();
                            // Splits the hex digits into pairs, so AABBCCDDEEFF becomes
                            // AA-BB-CC-DD-EE-FF.
                            for (int i = 0; i < macStr.Length; i += 2)
                            {
                                if (i > 0) formattedMac.Append('-');
                                formattedMac.Append(macStr.Substring(i, 2));
                            }
                            macAddresses.Add(formattedMac.ToString().ToUpper());
                        }
                    }
                }

				// 如果没有找到任何 MAC 地址，则返回默认值
				if (macAddresses.Count == 0)
				{
					return ""; // 默认值
				}

				// 将 MAC 地址拼接为一个分号分隔的字符串
				return string.Join("; ", macAddresses);
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("获取本地MAC地址失败: " + ex.Message);
				return ""; // 默认值
			}
		}
		/// <summary>
		/// Takes ProcessorId from the first Win32_Processor instance that has one; when none is
		/// found or the WMI query fails, a random Base64 string is returned, so the field is never
		/// empty.
		/// </summary>
		private static string GetCPUSerialNumber()
		{
			try
			{
				string cpuInfo = string.Empty;
				ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");

				foreach (ManagementObject managementObject in moSearcher.Get())
				{
					if (managementObject["ProcessorId"] != null)
					{
						cpuInfo = managementObject["ProcessorId"].ToString();
						break; // 只处理第一个CPU
					}
				}

				if (string.IsNullOrEmpty(cpuInfo))
				{
					// 如果无法获取 CPU 序列号，返回随机生成的 Base64 字符串
					return GenerateBase64String();
				}

				return cpuInfo;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("获取CPU序号失败: " + ex.Message);
				return GenerateBase64String();
			}
		}
		/// <summary>
		/// Formats the first Win32_OperatingSystem instance as "Caption (Version)", with Unknown
		/// for a missing property, e.g. caption X and no version give "X (Unknown)". No instance or
		/// a failed query gives "Unknown Operating System".
		/// </summary>
		private static string GetOperatingSystemInfo()
		{
			try
			{
				string osInfo = string.Empty;

				// 使用 ManagementObjectSearcher 查询操作系统信息
				ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

				foreach (ManagementObject managementObject in moSearcher.Get())
				{
					// 获取操作系统名称和版本号
					string osName = managementObject["Caption"]?.ToString() ?? "Unknown";
					string osVersion = managementObject["Version"]?.ToString() ?? "Unknown";

					// 返回合并后的操作系统描述
					osInfo = $"{osName} ({osVersion})";
					break; // 只获取第一个操作系统的信息
				}

				// 如果没有获取到操作系统信息，返回默认值
				if (string.IsNullOrEmpty(osInfo))
				{
					return "Unknown Operating System";
				}

				return osInfo;
			}
			catch (Exception ex)
			{
				// 捕获异常并返回默认值
				LogHelper.WriteLog("获取操作系统信息失败: " + ex.Message);
				return "Unknown Operating System";
			}
		}

		/// <summary>
		/// Takes the SerialNumber of the first Win32_DiskDrive that reports one, trimmed of padding
		/// spaces. A serial that trims to empty still ends the loop, and then the random Base64
		/// fallback is used, as in GetCPUSerialNumber.
		/// </summary>
		private static string GetHDDSerialNumber()
		{
			try
			{
				string hddSerialNumber = string.Empty;

				// 使用 ManagementObjectSearcher 查询硬盘数据
				ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

				foreach (ManagementObject managementObject in moSearcher.Get())
				{
					// 获取硬盘序列号
					if (managementObject["SerialNumber"] != null)
					{
						hddSerialNumber = managementObject["SerialNumber"].ToString().Trim();
						break; // 只获取第一个硬盘
					}
				}

				if (string.IsNullOrEmpty(hddSerialNumber))
				{
					// 如果无法获取硬盘序列号，返回随机生成的 Base64 字符串
					return GenerateBase64String();
				}

				return hddSerialNumber;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("获取硬盘序列号失败: " + ex.Message);
				return GenerateBase64String();
			}
		}
		/// <summary>
		/// Reads FileVersion from the version resource of the executing assembly's file; the work
		/// list stores it as SN, and on failure a fixed version string is returned.
		/// </summary>
		public static string GetApplicationVersion()
		{
			try
			{
				// 获取当前应用程序的版本号
				Assembly assembly = Assembly.GetExecutingAssembly();
				FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
				string version = fileVersionInfo.FileVersion;

				
				return version;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("获取应用程序版本号失败: " + ex.Message);
				return "5.3.6.25"; // 默认版本号
			}
		}

        /// <summary> 
        /// 获取计算机唯一标识符
        /// </summary> 
        /// <returns>计算机唯一标识符</returns> 
        public static String GetComputerGUID_Zcb()
        {
            // This all-zero GUID is returned when the HKLM key or its MachineGuid value is
            // missing.
            String MachineGuid = "00000000-0000-0000-0000-000000000000";
            try
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", false))
                {
                    if(rk!=null)
                    {
                        if(rk.GetValue("MachineGuid")!=null)
                        {
                            MachineGuid = rk.GetValue("MachineGuid").ToString();
                        }
                    }
                }
                // Because MachineGuid starts non-empty, this branch runs only when the HKLM value
                // exists but converts to an empty string; it then reads, or creates and stores, a
                // per-user GUID under HKCU.
                if (String.IsNullOrEmpty(MachineGuid))
                {
                    // 转到HKCU 中获取
                    using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                    {
                        if(rk!=null)
                        {
                            if(rk.GetValue("MachineGuid")!=null)
                            {
                                MachineGuid = rk.GetValue("MachineGuid").ToString();
                            }
                            else
                            {
                                // The new random GUID is stored so later calls for this user
                                // return the same value.
                                MachineGuid = Guid.NewGuid().ToString();
                                rk.SetValue("MachineGuid",MachineGuid);
                            }
                        }
                    }
                }
                // An empty value left after both lookups, and any exception such as denied
                // registry access, become the all-F GUID.
                if (String.IsNullOrEmpty(MachineGuid))
                {
                    MachineGuid = "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF";
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取计算机GUID失败: " + ex.Message);
                MachineGuid = "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF";
            }
            return MachineGuid;
        }

        /// <summary>
        /// 获取SMBIOS UUID（使用bat脚本执行wmic命令）
        /// </summary>
        /// <returns>SMBIOS UUID值，失败返回默认值</returns>
        public static string GetSMBIOSGuid_Wmic()
        {
            // Runs wmic through a generated batch file that redirects its output to a temp text
            // file, then parses the UUID= line; the all-zero GUID is returned when no such line is
            // read, and the all-F GUID after an exception.
            string uuid = "00000000-0000-0000-0000-000000000000";
            // 生成随机文件名避免冲突
            string tempTxtPath = Path.Combine(Path.GetTempPath(), $"{RandomFileName()}.txt");
            string tempBatPath = Path.Combine(Path.GetTempPath(), $"{RandomFileName()}.bat");
            try
            {
                // 构建批处理命令
                string batCommands = $"call wmic csproduct get UUID /value >\"{tempTxtPath}\"";

                // 写入批处理文件（使用GB2312编码）
                File.WriteAllText(tempBatPath, batCommands, Encoding.GetEncoding(936));

                // 执行批处理文件
                var processInfo = new ProcessStartInfo
                {
                    FileName = tempBatPath,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = true
                };
                // UseShellExecute lets the .bat path be started directly, and WaitForExit ensures
                // the redirect has finished writing before the output file is read.
                using (var process = Process.Start(processInfo))
                    process.WaitForExit();

                // 读取输出文件（使用ANSI编码）
                if (File.Exists(tempTxtPath) && new FileInfo(tempTxtPath).Length > 10)
                {
                    string[] outputLines = File.ReadAllLines(tempTxtPath, Encoding.Default);
                    foreach (string line in outputLines)
                    {
                        string trimmedLine = line.Trim();
                        if (trimmedLine.StartsWith("UUID=", StringComparison.OrdinalIgnoreCase))
                        {
                            // Substring(5) drops the five characters of "UUID=", so "UUID=X"
                            // yields "X".
                            uuid = trimmedLine.Substring(5).Trim();
                            break;
                        }
                    }
                }

                // 默认值处理
                if (string.IsNullOrEmpty(uuid))
                    uuid = "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF";
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"获取SMBIOS UUID失败: {ex.Message}");
                uuid = "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF";
            }
            finally
            {
                // 清理临时文件
                if (File.Exists(tempBatPath)) File.Delete(tempBatPath);
                if (File.Exists(tempTxtPath)) File.Delete(tempTxtPath);
            }
            return uuid;
        }

        /// <summary>
        /// Runs the whole export in order: clean the temp folder, create the output folder, copy
        /// the PDFs, write the work list, zip, encrypt, copy, verify, then clean up. exportDir is
        /// the parent of the new output folder, and SignCer, EncCer and progressCallback pass
        /// straight to EncPack.EncryptFile. Any exception is caught and returned as result false.
        /// </summary>
        public static ResultInfo EncryptFile(string exportDir, CertificateLib.CertificateXClass SignCer, CertificateLib.CertificateXClass EncCer, Action<float> progressCallback = null)
		{
			bool result = false;
			string message = "";
			string kzsFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"work\user");
			string kzsProjectPath = Path.Combine(kzsFilePath, GlobalSettings.projectDir);
			string[]? tempFiles = null;
			try
			{

				// Clears files left by earlier exports, logging and skipping any that can't be
				// deleted; tempFiles keeps this listing for the final cleanup.
				if (Directory.Exists(gProjectTempPath))
				{
					tempFiles = Directory.GetFiles(gProjectTempPath);
					foreach (var file in tempFiles) // 使用 foreach 遍历每个文件
					{
						try
						{
							File.Delete(file); // 删除文件
						}
						catch (Exception deleteEx)
						{
							LogHelper.WriteLog($"删除临时文件失败: {deleteEx.Message}"); // 记录删除失败的错误信息
						}
					}
				}
				else
				{
					Directory.CreateDirectory(gProjectTempPath);
				}
				ProjectInfo projectInfo = XmlFileDeal.getProjectInfo();
				// Appending a lowercase 32-digit GUID to the project name makes each export folder
				// new, so copies into it never meet files from a previous export.
				var exportFolderName = projectInfo.XMMC + Guid.NewGuid().ToString("N").ToLower();
				string backupFolderPath;
				string exportFolderPath = Path.Combine(exportDir, exportFolderName);
				if (!Directory.Exists(exportFolderPath))
				{
					Directory.CreateDirectory(exportFolderPath);
				}
				// Looks up the two printable PDFs by type code; each is copied, overwriting, into
				// both the output folder and its backup subfolder, and only when its path is set
				// and the file exists.
				FileFromXML projectPdf = XmlFileDeal.getFileFromXML("4");
				FileFromXML gcListPdf = XmlFileDeal.getFileFromXML("99");
				backupFolderPath = Path.Combine(exportFolderPath, $"备份");
				if (!Directory.Exists(backupFolderPath))
				{
					Directory.CreateDirectory(backupFolderPath);
				}
				if (!string.IsNullOrEmpty(projectPdf.xmlFilePath) && File.Exists(projectPdf.xmlFilePath))
				{
					var printCopyPath = Path.Combine(exportFolderPath, "投标文件（供打印）.pdf");
					var backupCopyPath = Path.Combine(backupFolderPath, "投标文件（供打印）.pdf");
					File.Copy(projectPdf.xmlFilePath, printCopyPath, true);
					File.Copy(projectPdf.xmlFilePath, backupCopyPath, true);
				}
				if (!string.IsNullOrEmpty(gcListPdf.xmlFilePath) && File.Exists(gcListPdf.xmlFilePath))
				{
					var printCopyPath = Path.Combine(exportFolderPath, "投标工程量清单（供打印）.pdf");
					var backupCopyPath = Path.Combine(backupFolderPath, "投标工程量清单（供打印）.pdf");
					File.Copy(gcListPdf.xmlFilePath, printCopyPath, true);
					File.Copy(gcListPdf.xmlFilePath, backupCopyPath, true);
				}
				// Outside phase one, the folder at GCListFilePath is removed before zipping; a
				// failure is logged and the export carries on.
				if (!GlobalSettings.isPhaseOne) 
				{
					if (!string.IsNullOrEmpty(GlobalSettings.GCListFilePath) && Directory.Exists(GlobalSettings.GCListFilePath))
					{
						try
						{
							Directory.Delete(GlobalSettings.GCListFilePath, true);
						}
						catch (Exception ex)
						{
							LogHelper.WriteLog("删除GCListFilePath文件夹失败: " + ex.Message);
						}
					}
				}
				// The work list is written into the project directory before the zip step so that
				// the archive includes it.
				string tbWorkListFilePath = Path.Combine(kzsProjectPath, "TBWorkList.xml");
				if (!CreateTBWorkList(tbWorkListFilePath))
				{
					return new ResultInfo() { result = false, message = "生成投标工作记录失败，请重试或联系管理员。 " };
				}

				//生成bin文件
				String settingsFilePath = Path.Combine(kzsProjectPath, "settings.json");
				var binFileName = "";
				var binFilePath = "";
				// PSLB "0" selects the .wzs extension and any other value selects .bin; both are
				// named GYSMC_ZBBH, e.g. A and B give A_B.bin.
				if (projectInfo.PSLB == "0")
				{
					binFileName = projectInfo.GYSMC +"_"+ projectInfo.ZBBH + ".wzs";
                    binFilePath = Path.Combine(gProjectTempPath, binFileName);
				}
				else 
				{
					binFileName = projectInfo.GYSMC + "_" + projectInfo.ZBBH + ".bin";
                    binFilePath = Path.Combine(gProjectTempPath, binFileName);
				}

				// CreateBinFile throws instead of returning false on failure, and that exception
				// lands in this method's catch.
				if (FileHelper.CreateBinFile(kzsProjectPath, binFilePath))
				{
					File.SetAttributes(binFilePath, FileAttributes.Normal);
					//生成备份目录的bin文件
					string backupBinFilePath = Path.Combine(backupFolderPath, Path.GetFileName(binFilePath));
					File.Copy(binFilePath, backupBinFilePath, true);

					//生成加密原文件
					EncPack encPack = new EncPack();
					encPack.GYSBH = projectInfo.GYSBH;
					encPack.XMBH = projectInfo.ID;
					encPack.JMLX = projectInfo.JMLX;
					var encFilePath = Path.Combine(gProjectTempPath, projectInfo.GYSMC + "_" + projectInfo.ZBBH + ".etnd");
					//解锁xml文件
					XmlFileDeal.UnlockFile();
					XmlFileDeal.PackageProject(GlobalSettings.zbFilePath);
					// settings.json is removed only after zipping, so a copy present at that point
					// is inside the bin.
					if (File.Exists(settingsFilePath))
					{
						try
						{
							File.Delete(settingsFilePath);
						}
						catch (Exception ex)
						{
							LogHelper.WriteLog("删除settings.json文件失败: " + ex.Message);
						}
					}
					if (encPack.EncryptFile(binFilePath, encFilePath, SignCer, EncCer, progressCallback))
					{
						// 投标文件加密验证
						var exportedEncFilePath = Path.Combine(exportFolderPath, Path.GetFileName(encFilePath));
						// A copy without overwrite is enough because exportFolderPath was created
						// fresh for this export; verification then runs on this copy, not on the
						// temp original.
						File.Copy(encFilePath, exportedEncFilePath);
						File.SetAttributes(exportedEncFilePath, FileAttributes.Normal);
						
						LogHelper.WriteLog($"开始验证加密导出文件: {exportedEncFilePath}");
						if (encPack.VerifyEncryptedFile(exportedEncFilePath))
						{
							LogHelper.WriteLog("加密导出文件验证成功");
							message = "加密导出文件验证成功。 ";
							result = true;
						}
						else
						{
							LogHelper.WriteLog("加密导出文件验证失败");
							message = "文件验证失败,文件资料不完整，请检查处理或联系管理员。 ";
							// A failed check deletes only the temp .etnd; the copy in the output
							// folder remains.
							if (File.Exists(encFilePath))
							{
								File.Delete(encFilePath);
							}
							result = false;
						}

						//删除bin文件
						if (File.Exists(binFilePath))
						{
							File.Delete(binFilePath);
						}

						//删除临时etnd
						if (Directory.Exists(gProjectTempPath))
						{
							// Listed again: the opening listing holds only files already deleted.
							tempFiles = Directory.GetFiles(gProjectTempPath);
							if (tempFiles.Length != 0)
							{
								foreach (var file in tempFiles) // 使用 foreach 遍历每个文件
								{
									try
									{
										File.Delete(file); // 删除文件
									}
									catch (Exception deleteEx)
									{
										LogHelper.WriteLog($"删除临时文件失败: {deleteEx.Message}"); // 记录删除失败的错误信息
									}
								}
							}
							else
                            {
								LogHelper.WriteLog($"tempFiles为空！");
							}
						}
						// Set after any successful encryption, including when verification failed.
						GlobalSettings.isJmSave = true;
					}
					else
					{
						message = "文件加密失败";
						result = false;
						LogHelper.WriteLog("文件加密失败,EncryptFile失败！");
					}
				}
			}
			catch (Exception ex)
			{
				// The message carries the whole exception, including its stack trace.
				message = "导出失败：" + ex;
				LogHelper.WriteLog(message);
				result = false;
			}

			return new ResultInfo()
			{
				result = result,
				message = message
			};
		}

		/// <summary>
		/// 字符串保存为文本文件
		/// </summary>
		/// <param name="fileName">文件路径和名称</param>
		/// <param name="source">字符串</param>
		/// <param name="encoding">编码</param>
		/// <param name="hasHead">是否包含文件头("<?xml")</param>
		/// <param name="hasBOM">编码是否有BOM头</param>
		public static void StringToFile_Enc(string fileName, string source, System.Text.Encoding encoding, bool hasHead = false, bool hasBOM = true)
		{
			///去除空字符串 或者NULL字符串
			if (String.IsNullOrEmpty(source)) return;
			// The empty check returns first, so an empty or null source creates no file and leaves
			// any existing file untouched.
			try
			{
				//创建目录
				string dir = System.IO.Path.GetDirectoryName(fileName);
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
				// 字符串添加XML文件头
				string str = source;
				// hasHead false means source lacks a declaration, so a UTF-8 XML declaration and a
				// newline are put in front of it.
				if (!hasHead)
				{
					str = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + source;
				}
				//获取字符串字节数据
				byte[] bytes = encoding.GetBytes(str);
				// FileMode.Create truncates an existing file, so it ends up holding only the
				// optional preamble and these bytes.
				using (FileStream stream = new FileStream(fileName, FileMode.Create))
				{
					//写入编码BOM字节(UTF-8编码写文件头的话，需要写入BOM)
					if (hasBOM)
					{
						// GetBytes never includes the preamble, so it is written separately here;
						// an encoding without one writes nothing extra.
						byte[] preamble = encoding.GetPreamble();
						if (preamble.Length > 0)
						{
							stream.Write(preamble, 0, preamble.Length);
						}
					}
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("保存文件失败: " + ex.Message);
				// The exception is rethrown after logging, so callers must handle failures
				// themselves.
				throw;
			}
		}
	}
}
