/*
 * Persists a fixed set of GlobalSettings values for the current project to a settings.json
 * file and reads them back. Saving copies the values into an anonymous object, serializes it to
 * indented JSON, encodes the UTF-8 bytes as Base64 and overwrites the file. Loading reverses each
 * step into the private AppSettings class and copies every property back. Both directions build
 * the path from workDir and GlobalSettings.projectDir at call time, so projectDir must be set
 * first, and both swallow every exception.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json; // 添加 System.Text.Json 命名空间

namespace ZennoZa.Utils
{
    /// <summary>
    /// 设置辅助类，用于管理应用程序配置
    /// </summary>
    public static class SettingsHelper
    {
        // 全局工作目录变量，用于保存和读取设置文件
        public static string workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");

        /// <summary>
        /// 保存设置到文件，使用JSON方式，并对内容进行Base64编码
        /// </summary>
        public static void SaveGlobalSettings()
        {
            try
            {
                // Nothing here creates the project folder. If it is missing, WriteAllText throws
                // and the empty catch drops the save, as it does for any other failure.
                string settingsFilePath = Path.Combine(workDir, GlobalSettings.projectDir, "settings.json");

                // 将GlobalSettings的值保存到对象中
                var settingsToSave = new
                {
                    zbFilePath = GlobalSettings.zbFilePath,
                    isSave = GlobalSettings.isSave,
                    isPhaseOne = GlobalSettings.isPhaseOne,
                    haveTBFile = GlobalSettings.haveTBFile,
                    haveTBGCList = GlobalSettings.haveTBGCList,
                    tbIsQz = GlobalSettings.tbIsQz,
                    tbListIsQz = GlobalSettings.tbListIsQz,
                    isQz = GlobalSettings.isQz,
                    GCListFilePath = GlobalSettings.GCListFilePath,
                    ZBBH = GlobalSettings.ZBBH,
                    GYSBH = GlobalSettings.GYSBH,
                    isJmSave = GlobalSettings.isJmSave,
                    haveZBGCList = GlobalSettings.haveZBGCList
                };

                // 使用System.Text.Json将对象转换为JSON字符串
                string jsonString = System.Text.Json.JsonSerializer.Serialize(settingsToSave, new System.Text.Json.JsonSerializerOptions { WriteIndented = true });
                byte[] jsonBytes = System.Text.Encoding.UTF8.GetBytes(jsonString);
                // Convert.ToBase64String inserts no line breaks, so the whole file is one Base64
                // string that LoadGlobalSettings decodes in a single FromBase64String call.
                string encodedContent = Convert.ToBase64String(jsonBytes);

                // WriteAllText replaces any earlier file in full.
                File.WriteAllText(settingsFilePath, encodedContent);
            }
            catch (Exception)
            {
                // 保存失败时不抛出异常，避免影响程序正常运行
            }
        }

        /// <summary>
        /// 从文件加载设置，使用Base64解码后反序列化JSON，并设置到GlobalSettings
        /// </summary>
        public static void LoadGlobalSettings()
        {
            try
            {
                string settingsFilePath = Path.Combine(workDir, GlobalSettings.projectDir, "settings.json");

                // With no file, the call returns quietly and GlobalSettings keeps its current
                // values.
                if (File.Exists(settingsFilePath))
                {
                    string encodedContent = File.ReadAllText(settingsFilePath);
                    // Text that is not valid Base64 throws FormatException here, and malformed
                    // JSON throws in Deserialize. Both land in the empty catch before any
                    // assignment, so every setting stays unchanged.
                    byte[] jsonBytes = Convert.FromBase64String(encodedContent);
                    string jsonString = System.Text.Encoding.UTF8.GetString(jsonBytes);

                    // 直接反序列化到一个强类型对象
                    AppSettings settings = JsonSerializer.Deserialize<AppSettings>(jsonString);

                    // Deserialize returns null only when the JSON is the literal null. A property
                    // missing from the file still overwrites its GlobalSettings field with false
                    // or null.
                    if (settings != null)
                    {
                        // 直接赋值
                        GlobalSettings.zbFilePath = settings.zbFilePath;
                        GlobalSettings.isSave = settings.isSave;
                        GlobalSettings.isPhaseOne = settings.isPhaseOne;
                        GlobalSettings.haveTBFile = settings.haveTBFile;
                        GlobalSettings.haveTBGCList = settings.haveTBGCList;
                        GlobalSettings.tbIsQz = settings.tbIsQz;
                        GlobalSettings.tbListIsQz = settings.tbListIsQz;
                        GlobalSettings.isQz = settings.isQz;
                        GlobalSettings.GCListFilePath = settings.GCListFilePath;
                        GlobalSettings.ZBBH = settings.ZBBH;
                        GlobalSettings.GYSBH = settings.GYSBH;
                        GlobalSettings.isJmSave = settings.isJmSave;
                        GlobalSettings.haveZBGCList = settings.haveZBGCList;
                    }
                    else
                    {
                        LogHelper.WriteLog("settings为null，无法加载设置");
                    }
                }
            }
            catch (Exception)
            {
                // 如果读取失败，则不改变当前设置
            }
        }

        // 用于设置反序列化的强类型类（使用简化的类型）
        private class AppSettings
        {
            /// <summary>
            /// Names must match the anonymous object in SaveGlobalSettings exactly, because the
            /// default serializer options compare names case-sensitively. A mismatched name loads
            /// as its default, false or null.
            /// </summary>
            public string zbFilePath { get; set; }
            public bool isSave { get; set; }
            public bool isPhaseOne { get; set; }
            public bool haveTBFile { get; set; }
            public bool haveTBGCList { get; set; }
            public bool tbIsQz { get; set; }
            public bool tbListIsQz { get; set; }
            public bool isQz { get; set; }
            public string GCListFilePath { get; set; }
            public string ZBBH { get; set; }
            public string GYSBH { get; set; }
            public bool isJmSave { get; set; }
            public bool haveZBGCList { get; set; }
        }
    }
}
