using System;
using System.IO;

namespace ZennoZa.Utils
{
    /// <summary>
    /// 日志辅助类，用于记录程序运行过程中的日志信息
    /// </summary>
    public static class LogHelper
    {
        // 日志文件夹路径
        private static readonly string _logDirectory;
        // 当前日志文件路径，格式为yyyyMMdd.log，按写入时的日期
        private static string _logFilePath => Path.Combine(_logDirectory, $"{DateTime.Now:yyyyMMdd}.log");

        /// <summary>
        /// 静态构造函数，初始化日志目录
        /// </summary>
        static LogHelper()
        {
            // 设置日志目录为应用程序启动目录下的log文件夹
            _logDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            
            // 确保日志目录存在
            if (!Directory.Exists(_logDirectory))
            {
                // The date in the general log's file name is taken at each write, so a process
                // running past midnight writes to the new day's file; this folder is created only
                // once, here.
                Directory.CreateDirectory(_logDirectory);
            }
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="message">日志内容</param>
        public static void WriteLog(string message)
        {
            // AppendAllText opens, appends and closes the file on every call, so no handle is held
            // between writes.
            try
            {
                // 格式化日志内容，添加时间戳
                string logContent = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}{Environment.NewLine}";
                
                // 写入日志文件
                File.AppendAllText(_logFilePath, logContent);
            }
            catch (Exception ex)
            {
                // 避免因日志写入失败导致程序崩溃
                // 使用Console输出错误信息，便于后续调试
                Console.WriteLine($"日志写入失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 写入项目特定日志
        /// </summary>
        /// <param name="zbbh">招标编号</param>
        /// <param name="gysbh">供应商编号</param>
        /// <param name="message">日志内容</param>
        public static void WriteProjectLog(string zbbh, string gysbh, string message)
        {
            try
            {
                // 构建基础目录路径：work/user/{projectDir}
                string workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
                // The folder comes from GlobalSettings.projectDir at call time, so the log follows
                // whatever value it holds when the message is written.
                string projectDirPath = Path.Combine(workDir, GlobalSettings.projectDir);

                // 确保项目专用目录存在
                if (!Directory.Exists(projectDirPath))
                {
                    Directory.CreateDirectory(projectDirPath);
                }

                // 构建项目日志文件路径：work/user/{projectDir}/{zbbh}_{gysbh}_{yyyyMMdd}.log
                string projectLogFileName = $"{zbbh}_{gysbh}_{DateTime.Now:yyyyMMdd}.log";
                string projectLogFilePath = Path.Combine(projectDirPath, projectLogFileName);

                // 构建日志内容，添加时间戳
                string logContent = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}{Environment.NewLine}";

                // 写入日志文件
                File.AppendAllText(projectLogFilePath, logContent);
            }
            catch (Exception ex)
            {
                // 避免因日志写入失败导致程序崩溃，使用Console输出错误信息
                Console.WriteLine($"项目日志写入失败: {ex.Message}");
                
                // 同时写入一般日志以记录错误
                WriteLog($"项目日志写入失败(zbbh={zbbh},gysbh={gysbh}): {ex.Message}");
            }
        }
        
        /// <summary>
        /// 写入主项目日志
        /// </summary>
        /// <param name="message">日志内容</param>
        public static void WriteEntLog(string message)
        {
            try
            {
                // 构建基础目录路径：work/user/{projectDir}
                string workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
                string projectDirPath = Path.Combine(workDir, GlobalSettings.projectDir);

                // 确保项目专用目录存在
                if (!Directory.Exists(projectDirPath))
                {
                    Directory.CreateDirectory(projectDirPath);
                }

                // 构建项目日志文件路径：work/user/{projectDir}/{yyyyMMdd}.log
                string projectLogFileName = $"{DateTime.Now:yyyyMMdd}.log";
                string projectLogFilePath = Path.Combine(projectDirPath, projectLogFileName);

                // 构建日志内容，添加时间戳
                string logContent = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {message}{Environment.NewLine}";

                // 写入日志文件
                File.AppendAllText(projectLogFilePath, logContent);
            }
            catch (Exception ex)
            {
                // 避免因日志写入失败导致程序崩溃，使用Console输出错误信息
                Console.WriteLine($"日志写入失败: {ex.Message}");

                // 同时写入一般日志以记录错误
                WriteLog($"日志写入失败: {ex.Message}");
            }
        }
    }
}
