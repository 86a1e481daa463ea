/*
 * Filesystem helpers: CreateBinFile packs a directory into one zip archive at a chosen path, which
 * the export uses as the file it encrypts, and CopyDirectory copies a folder tree recursively.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace ZennoZa.Utils
{
    public class FileHelper
    {
        /// <summary>
        /// Zips sourceDir into a GUID-named temp file, then moves it onto binFilePath, with archive
        /// entries relative to sourceDir. It returns true on success and rethrows after logging on
        /// failure, so it never returns false.
        /// </summary>
        public static bool CreateBinFile(string sourceDir, string binFilePath)
        {
            bool result = false;
            string tempZipPath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.zip");

            try
            {
                // 删除旧临时zip（若存在）
                if (File.Exists(tempZipPath))
                {
                    File.Delete(tempZipPath);
                }

                // 创建临时zip文件
                ZipFile.CreateFromDirectory(sourceDir, tempZipPath);

                // 删除旧目标文件（若存在）
                if (File.Exists(binFilePath))
                {
                    File.Delete(binFilePath);
                }

                // 替换为最终文件
                File.Move(tempZipPath, binFilePath);
                result = true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("创建bin文件失败: " + ex.Message);
                throw;
            }
            finally
            {
                // 清理临时文件
                if (File.Exists(tempZipPath))
                {
                    try { File.Delete(tempZipPath); } catch { }
                }
            }

            return result;
        }
        /// <summary>
        /// Copies the files first, then recurses into each subfolder, overwriting same-named files.
        /// Files already in the destination that are not in the source are kept.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            // 创建目标文件夹（如果不存在）
            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            // 获取源文件夹中的所有文件
            string[] files = Directory.GetFiles(sourceDir);
            foreach (string file in files)
            {
                // 计算目标路径
                string sourceFileName = Path.GetFileName(file);
                string destFile = Path.Combine(destinationDir, sourceFileName);
                File.Copy(file, destFile, true); // true表示覆盖同名文件
            }

            // 递归复制子文件夹
            string[] subDirs = Directory.GetDirectories(sourceDir);
            foreach (string subDir in subDirs)
            {
                // 计算目标子文件夹路径
                string subDirName = Path.GetFileName(subDir);
                string destSubDir = Path.Combine(destinationDir, subDirName);
                CopyDirectory(subDir, destSubDir); // 递归调用
            }
        }
    }
}
