/*
 * Starts the client: it sets the process DPI mode, hooks global exception logging and AntdUI
 * defaults, and then lets only one instance through a named mutex. That instance initializes
 * CefSharp, starts the iWebNet2 helper process that serves the viewer page at H5_URL, and opens a
 * window. With a command-line path it unpacks that file and opens MainWindow directly; otherwise
 * it opens FirstWindow. Each message loop blocks Main until its window closes, and
 * CleanupResources then shuts CEF down and releases the mutex. The order matters: DPI before any
 * window, CEF before any browser control, and settings loaded before MainWindow is built.
 */
using AntdUI;
using ZennoZa.Utils;
using System;
using System.Threading;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using System.Reflection;
using System.IO;
using EpQzDocShowAPI;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ZennoZa
{
    static class Program
    {
        /// <summary>
        /// Name of the system-wide mutex; any process opening the same string counts as a running
        /// instance.
        /// </summary>
        private const string MUTEX_GUID = "{5E3F5D39-8B2E-4A8D-8A56-8F53F86D9A12}";

        /// <summary>
        /// At most one of these two is set, depending on which start path ran;
        /// ShowExceptionNotification picks whichever exists.
        /// </summary>
        private static FirstWindow firstWindow;
        private static MainWindow mainWindow;

        /// <summary>
        /// Page served by the iWebNet2 process; its port must match the port=1030 value passed in
        /// IWEB_NET_ARGS.
        /// </summary>
        public const string H5_URL = "http://localhost:1030/generic/web/viewer.html";

        /// <summary>
        /// Marks the whole process system DPI aware; called only on systems older than version 6.3.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetProcessDPIAware();

        /// <summary>
        /// Exported by shcore only on Windows 8.1 and later, so it is reached only behind the
        /// version check; its HRESULT result is ignored.
        /// </summary>
        [DllImport("shcore.dll", SetLastError = true)]
        static extern int SetProcessDpiAwareness(ProcessDPIAwareness value);
        /// <summary>
        /// Passed straight to SetProcessDpiAwareness, so the numeric values must stay as they are.
        /// </summary>
        public enum ProcessDPIAwareness : int
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2
        }

        /// <summary>
        /// Chooses the API by OS version: 6.3 and above calls SetProcessDpiAwareness with the
        /// unaware value, and older systems call SetProcessDPIAware. Any failure, such as a missing
        /// entry point, is only logged and start-up continues.
        /// </summary>
        public static void SetDPIAware()
        {
            try
            {
                // Windows 8.1+
                if (Environment.OSVersion.Version >= new Version(6, 3))
                {
                    SetProcessDpiAwareness(ProcessDPIAwareness.Process_DPI_Unaware);
                }
                // Windows Vista to Windows 8
                else
                {
                    SetProcessDPIAware();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"设置DPI感知失败: {ex.Message}");
            }
        }

        /// <summary>
        /// Owned by this process from EnsureSingleInstance until CleanupResources; it is null when
        /// another instance already held the name.
        /// </summary>
        static Mutex mutex;

        /// <summary>
        /// 应用程序主入口点
        /// </summary>
        [STAThread]
        static void Main(string[] commandLineArgs)
        {
            SetDPIAware(); // 必须在任何UI操作前调用

            // Installed before anything else can throw, so later failures are logged rather than
            // shown in the default crash dialog.
            RegisterExceptionHandlers();
            InitializeAntdUI();

            try
            {
                // 1. 单实例检查
                if (!EnsureSingleInstance())
                {
                    // The finally block still runs; mutex is already null here, so only
                    // Cef.Shutdown acts.
                    return;
                }

                // 2. 初始化CefSharp
                InitializeCefSharp();

                // Started before any window opens; failures are logged inside and never stop
                // start-up.
                StartIWebNetProcess();
                // 3. 启动应用程序主流程
                RunApplication(commandLineArgs);
            }
            catch (Exception ex)
            {
                // Logs the full exception text; the user sees no message from this path.
                HandleUnhandledException(ex, "应用程序启动异常");
            }
            finally
            {
                // Runs on every exit path, including the early return after the mutex check.
                CleanupResources();
                LogHelper.WriteLog("应用程序完全退出");
            }
        }

        /// <summary>
        /// 确保应用程序单实例运行
        /// </summary>
        private static bool EnsureSingleInstance()
        {
            bool mutexCreated;
            // With initiallyOwned true, this thread owns the mutex only when mutexCreated comes
            // back true, and it keeps it for the whole run.
            mutex = new Mutex(true, MUTEX_GUID, out mutexCreated);

            if (!mutexCreated)
            {
                // Closed without ReleaseMutex because this thread never gained ownership; clearing
                // the field keeps CleanupResources from releasing it.
                mutex.Close();
                mutex = null;
                ShowSingleInstanceMessage();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 显示单实例运行提示
        /// </summary>
        private static void ShowSingleInstanceMessage()
        {
            MessageBox.Show("应用程序已在运行中，不允许打开多个实例，或请稍后再试",
                           "提示",
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Information);
        }

        /// <summary>
        /// 注册异常处理程序
        /// </summary>
        private static void RegisterExceptionHandlers()
        {
            // Routes UI-thread exceptions to ThreadException instead of the default dialog; this
            // must be set before any form or control is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Only logs, so the message loop keeps running after a UI-thread exception.
            Application.ThreadException += (sender, e) =>
            {
                LogHelper.WriteLog($"未处理的UI线程异常: {e.Exception}");
            };

            // Exceptions on other threads still end the process after this handler, so the log
            // line is the only record; ExceptionObject need not be an Exception, hence the
            // fallback text.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                string exceptionDetails = (e.ExceptionObject as Exception)?.ToString() ?? "未知异常";
                LogHelper.WriteLog($"未处理的非UI线程异常: {exceptionDetails}");
            };
        }

        /// <summary>
        /// 初始化UI组件
        /// </summary>
        private static void InitializeAntdUI()
        {
            // Set once before any AntdUI control is built, so every form gets the same language
            // and text rendering.
            AntdUI.Localization.DefaultLanguage = "zh-CN";
            Config.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Config.TextRenderingHighQuality = true;
        }

        /// <summary>
        /// 运行应用程序主流程
        /// </summary>
        private static void RunApplication(string[] commandLineArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // Any argument means a direct open of the first one as a package path; further
                // arguments are ignored.
                if (commandLineArgs != null && commandLineArgs.Length > 0)
                {
                    RunMainWindowWithFile(commandLineArgs[0]);
                }
                else
                {
                    RunFirstWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"应用程序启动失败: {ex}");
                // Rethrown so Main's catch logs it again and the finally cleanup still runs.
                throw;
            }
        }

        /// <summary>
        /// 使用指定的zb文件运行主窗口
        /// </summary>
        private static void RunMainWindowWithFile(string filePath)
        {
            // Clears read-only and other attributes so the package can be unpacked; throws if the
            // path does not exist.
            File.SetAttributes(filePath, FileAttributes.Normal);
            XmlFileDeal.ZBFileZip(filePath);

            // Loaded after unpacking and before the assignments below, so these values override
            // whatever the load set.
            SettingsHelper.LoadGlobalSettings();

            GlobalSettings.zbFilePath = filePath;
            SetupProjectListFile();

            // Persisted before MainWindow is built, in the same order UploadForm uses.
            SettingsHelper.SaveGlobalSettings();

            mainWindow = new MainWindow();
            // Blocks until MainWindow closes.
            Application.Run(mainWindow);
        }

        /// <summary>
        /// 设置项目列表文件路径
        /// </summary>
        private static void SetupProjectListFile()
        {
            string workDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "work\\user");
            string gcListFilePath = XmlFileDeal.getFileFromXML(UploadForm.GC_LIST_XML_ID).xmlFilePath;

            if (!string.IsNullOrEmpty(gcListFilePath) && File.Exists(gcListFilePath))
            {
                GlobalSettings.GCListFilePath = Path.Combine(
                    workDirectory,
                    GlobalSettings.projectDir,
                    "resources",
                    "tb",
                    Path.GetFileNameWithoutExtension(gcListFilePath));
                GlobalSettings.haveTBGCList = true;
            }
            else
            {
                // Both fields are reset, so a previous project's list is never carried over.
                GlobalSettings.GCListFilePath = string.Empty;
                GlobalSettings.haveTBGCList = false;
            }
        }

        /// <summary>
        /// 运行第一个窗口
        /// </summary>
        private static void RunFirstWindow()
        {
            firstWindow = new FirstWindow();
            Application.Run(firstWindow);
        }

        /// <summary>
        /// 初始化CefSharp浏览器引擎
        /// </summary>
        private static void InitializeCefSharp()
        {
            try
            {
                // Must run before Cef.Initialize and before any window is created.
                Cef.EnableHighDPISupport();

                var settings = new CefSharp.CefSettings();
                string appDir = GetApplicationDirectory();

                // Cache and log sit beside the executable, so the install folder needs write
                // access.
                settings.CachePath = Path.Combine(appDir, "Cache");
                settings.LogFile = Path.Combine(appDir, "CefSharp.log");

                ConfigureCefSharpDependencies(settings, appDir);

                CefSharp.Cef.Initialize(settings, true, false);
                LogHelper.WriteLog("CefSharp初始化成功");
            }
            catch (Exception ex)
            {
                // Shown but not rethrown, so start-up continues without a working browser engine.
                string errorMessage = $"CefSharp初始化失败: {ex.Message}";
                LogHelper.WriteLog(errorMessage);
                MessageBox.Show(errorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 配置CefSharp依赖项
        /// </summary>
        private static void ConfigureCefSharpDependencies(CefSharp.CefSettings settings, string appDir)
        {
            // Preferred folder for the bundled x86 CEF binaries; missing files there fall back as
            // handled below.
            string cefSharpDir = Path.Combine(appDir, "otherdll", "CefSharp.Common.49.0.1", "CefSharp", "x86");

            ConfigureBrowserSubprocessPath(settings, cefSharpDir, appDir);

            // Points CEF at resource and locale files in the application folder rather than the
            // subprocess folder.
            settings.CefCommandLineArgs.Add("resources-dir-path", appDir);
            settings.CefCommandLineArgs.Add("locales-dir-path", appDir);

            ConfigureLibCefPath(cefSharpDir);
        }

        /// <summary>
        /// 配置浏览器子进程路径
        /// </summary>
        private static void ConfigureBrowserSubprocessPath(
            CefSharp.CefSettings settings, string cefSharpDir, string appDir)
        {
            // Tries cefSharpDir first, then the application folder; if neither file exists,
            // BrowserSubprocessPath keeps its CefSettings default.
            string subprocessPath = Path.Combine(cefSharpDir, "CefSharp.BrowserSubprocess.exe");

            if (File.Exists(subprocessPath))
            {
                settings.BrowserSubprocessPath = subprocessPath;
            }
            else
            {
                subprocessPath = Path.Combine(appDir, "CefSharp.BrowserSubprocess.exe");
                if (File.Exists(subprocessPath))
                {
                    settings.BrowserSubprocessPath = subprocessPath;
                }
            }
        }

        /// <summary>
        /// 配置libcef路径
        /// </summary>
        private static void ConfigureLibCefPath(string cefSharpDir)
        {
            // Appends the CEF folder to this process's PATH before Cef.Initialize loads native
            // code; nothing changes when libcef.dll is absent there.
            string libCefPath = Path.Combine(cefSharpDir, "libcef.dll");
            if (!File.Exists(libCefPath))
                return;

            string directory = Path.GetDirectoryName(libCefPath);
            string currentPath = Environment.GetEnvironmentVariable("PATH");

            // A plain substring test on the whole PATH string, which keeps the folder from being
            // appended twice.
            if (!currentPath.Contains(directory))
            {
                Environment.SetEnvironmentVariable("PATH", $"{currentPath};{directory}");
            }
        }

        /// <summary>
        /// Passed as one argument string, of which only the first element is used; its port must
        /// agree with H5_URL.
        /// </summary>
        private static readonly string[] IWEB_NET_ARGS = new[] { "PDFType=200://CAType=260://port=1030" };

        /// <summary>
        /// 启动iWebNet进程
        /// </summary>
        public static void StartIWebNetProcess()
        {
            try
            {
                // Matched by process name only, so any running iWebNet2, from any folder, skips
                // the launch.
                if (IsProcessRunning("iWebNet2"))
                {
                    LogHelper.WriteLog("iWebNet2.exe已在运行，跳过启动");
                    return;
                }

                string iWebNetPath = GetIWebNetExecutablePath();
                if (!File.Exists(iWebNetPath))
                {
                    LogHelper.WriteLog("找不到iWebNet2.exe文件，无法启动");
                    return;
                }

                StartProcess(iWebNetPath, IWEB_NET_ARGS[0]);
                LogHelper.WriteLog($"成功启动iWebNet2.exe，路径：{iWebNetPath}");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"启动iWebNet2.exe失败：{ex.Message}");
            }
        }

        /// <summary>
        /// 检查进程是否正在运行
        /// </summary>
        private static bool IsProcessRunning(string processName)
        {
            return Process.GetProcessesByName(processName).Length > 0;
        }

        /// <summary>
        /// 获取iWebNet可执行文件路径
        /// </summary>
        private static string GetIWebNetExecutablePath()
        {
            // Looks beside the executable first; the fallback path is returned unchecked, and the
            // caller's File.Exists decides.
            string appDir = GetApplicationDirectory();
            string primaryPath = Path.Combine(appDir, "iWebNet2.exe");

            if (File.Exists(primaryPath))
            {
                return primaryPath;
            }

            return Path.Combine(appDir, "otherdll", "EpQzDocShowAPI", "iWebNet2.exe");
        }

        /// <summary>
        /// 获取应用程序目录
        /// </summary>
        private static string GetApplicationDirectory()
        {
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(assemblyLocation);
        }

        /// <summary>
        /// 启动外部进程
        /// </summary>
        private static void StartProcess(string fileName, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = arguments,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            // Disposing releases only the Process handle, and the started process keeps running;
            // the sleep below blocks start-up for a second.
            using (Process process = new Process { StartInfo = startInfo })
            {
                process.Start();
                Thread.Sleep(1000); // 等待进程启动
            }
        }


        /// <summary>
        /// 处理未处理的异常
        /// </summary>
        private static void HandleUnhandledException(Exception ex, string title)
        {
            string errorDetails = ex?.ToString() ?? "未知异常";
            LogHelper.WriteLog($"未处理的异常,{errorDetails}");
        }

        /// <summary>
        /// 显示异常通知
        /// </summary>
        private static void ShowExceptionNotification(Exception ex, string title)
        {
            // Prefers MainWindow, then FirstWindow, and falls back to a MessageBox before any
            // window exists; notifications close after 3 seconds.
            string errorMessage = ex?.Message ?? "未知异常";

            // 优先使用mainWindow，若无则使用firstWindow
            if (mainWindow != null)
            {
                Notification.error(mainWindow, title, errorMessage,
                    autoClose: 3);
            }
            else if (firstWindow != null)
            {
                Notification.error(firstWindow, title, errorMessage,
                    autoClose: 3);
            }
            else
            {
                MessageBox.Show($"{title}：{errorMessage}",
                    "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 清理资源
        /// </summary>
        private static void CleanupResources()
        {
            // Reached after the message loop has ended; the mutex is released only when this
            // process owns it, which EnsureSingleInstance ensures by nulling it otherwise.
            Cef.Shutdown();

            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
            }
        }
    }
}
