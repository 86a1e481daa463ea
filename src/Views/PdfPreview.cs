using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AntdUI;
using CefSharp;
using CefSharp.WinForms;
using EpQzDocShowAPI;
using ZennoZa;
using ZennoZa.Utils;

namespace ZennoZa.Views
{
    public partial class PdfPreview : UserControl
    {
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.Parent == null && !_isResourcesCleaned)
            {
                CleanupBrowserResources();
            }
        }
        private AntdUI.Window window;
        public ChromiumWebBrowser wb;
        public EpQzDocShowAPI.EpQzDocShowAPI qzApi;
        private static MainWindow mainWindow;
        private string qzFilePath = "";
        private string _filePath;
        private int _fileType;
        private bool _isHiddenBtn = true;
        private bool _isResourcesCleaned = false;
        private bool _isPdfLoaded = false;
        private int _retryCount = 0;
        private const int MaxRetryCount = 3;
        public PdfPreview(AntdUI.Window _window, string FilePath, int FileType, bool IsHiddenBtn)
        {
            window = _window;
            _filePath = FilePath;
            _fileType = FileType;
            _isHiddenBtn = IsHiddenBtn;
            if (_window is MainWindow)
            {
                mainWindow = (MainWindow)_window;
            }
            InitializeComponent();
            panel_pdf.Width = this.Width;
            panel_pdf.Height = this.Height;

            spin1.Visible = true;

            // 启用高DPI支持
            Cef.EnableHighDPISupport();

            initBrowser(Program.H5_URL);
            this.Disposed += PdfPreview_Disposed;
        }
        private void PdfPreview_Disposed(object sender, EventArgs e)
        {
            if (!_isResourcesCleaned)
            {
                CleanupBrowserResources();
            }
        }
        public static void flushMenu()
        {
            if (mainWindow != null)
            {
                //触发菜单重刷事件
                mainWindow.LoadMenu("");
            }
        }

        public class QzEvent : IQzEvent
        {
            private EpQzDocShowAPI.EpQzDocShowAPI _qzApi;
            private string _filePath;
            private int _fileType;
            private bool _isHiddenBtn;
            private PdfPreview _parent;
            public QzEvent(EpQzDocShowAPI.EpQzDocShowAPI qzApi, string filePath, int fileType, bool isHiddenBtn, PdfPreview parent)
            {
                this._qzApi = qzApi;
                this._filePath = filePath;
                this._fileType = fileType;
                this._isHiddenBtn = isHiddenBtn;
                this._parent = parent;
            }
            public void init()
            {
                Task.Run(async () =>
                {
                    await LoadPdfWithRetryAsync();
                });
            }

            private async Task LoadPdfWithRetryAsync()
            {
                try
                {
                    if (_isHiddenBtn)
                    {
                        _qzApi.showToolBarButton(0, false);
                        _qzApi.showToolBarButton(1, false);
                        _qzApi.showToolBarButton(33, false);
                        _qzApi.showToolBarButton(36, false);
                        _qzApi.showToolBarButton(330, true);
                        _qzApi.showToolBarButton(331, true);
                    }
                    _qzApi.evalScript("epTools.isOpenQztool = 'false'");
                    _qzApi.evalScript("epTools.noVerifySign='true'");//验章
                    _qzApi.evalScript("epTools.showToolBarButton(330, true);");
                    _qzApi.evalScript("epTools.showToolBarButton(331, true);");
                    _qzApi.evalScript("epTools.showToolBarButton(3310, true);");
                    _qzApi.evalScript("epTools.positionSign(pageNum, X, Y)");
                    _qzApi.evalScript("epTools.iweburl='https://sign.example';");
                    _qzApi.evalScript("epTools.iwebnetport='21345';");

                    await Task.Delay(1000);

                    bool isSuccess = false;
                    int retryCount = 0;

                    while (!isSuccess && retryCount < MaxRetryCount)
                    {
                        try
                        {
                            retryCount++;
                            LogHelper.WriteLog($"尝试加载PDF (第{retryCount}次): {_filePath}");

                            if (!File.Exists(_filePath))
                            {
                                throw new FileNotFoundException("PDF文件不存在: " + _filePath);
                            }

                            FileInfo fileInfo = new FileInfo(_filePath);
                            if (fileInfo.Length > 104857600)
                            {
                                LogHelper.WriteLog($"正在打开大PDF文件，大小: {fileInfo.Length/(1024*1024)}MB，路径: {_filePath}");
                            }

                            Task openFileTask = Task.Run(() =>
                            {
                                try
                                {
                                    _qzApi.closeFile();
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteLog("关闭已有文件失败: " + ex.Message);
                                }

                                _qzApi.evalScript("epTools.renderMode = 'high';");
                                _qzApi.evalScript("epTools.antiAlias = 'true';");

                                _qzApi.openFile(_filePath);
                                LogHelper.WriteLog("PDF文件打开成功: " + _filePath);

                                _qzApi.evalScript("setTimeout(function() { epTools.refreshView(); }, 500);");
                            });

                            if (await Task.WhenAny(openFileTask, Task.Delay(45000)) == openFileTask)
                            {
                                await openFileTask;
                                await Task.Delay(1000);

                                try
                                {
                                    _qzApi.evalScript("epTools.getPageCount()");
                                    isSuccess = true;
                                    _parent._isPdfLoaded = true;
                                    LogHelper.WriteLog("PDF加载验证成功，页面可以正常显示");
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteLog("PDF加载验证失败: " + ex.Message);
                                    isSuccess = false;
                                }
                            }
                            else
                            {
                                LogHelper.WriteLog("打开PDF文件超时: " + _filePath);
                                if (retryCount < MaxRetryCount)
                                {
                                    LogHelper.WriteLog("将在3秒后重试加载PDF...");
                                    await Task.Delay(3000);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog($"第{retryCount}次加载PDF失败: " + ex.Message);
                            if (retryCount < MaxRetryCount)
                            {
                                LogHelper.WriteLog("将在3秒后重试加载PDF...");
                                await Task.Delay(3000);
                            }
                        }
                    }

                    if (!isSuccess)
                    {
                        LogHelper.WriteLog("PDF文件加载失败，已达到最大重试次数: " + _filePath);
                        _parent.Invoke(new Action(() =>
                        {
                            _parent.wb.Reload();
                        }));
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("init失败: " + ex.Message);
                }
            }
            public void HandleScriptResult(string result)
            {
                if (Convert.ToInt32(result) > 0)
                {
                    if (_fileType == 2)
                    {
                        GlobalSettings.tbIsQz = true;
                    }
                    if (_fileType == 3)
                    {
                        GlobalSettings.tbListIsQz = true;
                    }
                }
            }
            public void afterSignPDF(string filepath)
            {
                _parent.qzFilePath = filepath;
                SaveFile(filepath);
            }

            public async void SaveFile(string filepath)
            {
                try
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        //获取对应的签章文件的路径，并保存此文件到指定的路径下
                        httpClient.Timeout = TimeSpan.FromSeconds(20);
                        using (HttpResponseMessage response = await httpClient.GetAsync(filepath, HttpCompletionOption.ResponseHeadersRead))
                        {
                            response.EnsureSuccessStatusCode();
                            using (FileStream fileStream = new FileStream(_filePath, FileMode.Create, FileAccess.Write))
                            using (Stream stream = await response.Content.ReadAsStreamAsync())
                            {
                                await stream.CopyToAsync(fileStream);
                                LogHelper.WriteLog("文件保存成功: " + _filePath);
                                if (_fileType == 2)
                                {
                                    GlobalSettings.tbIsQz = true;
                                }
                                else
                                {
                                    GlobalSettings.tbListIsQz = true;
                                }
                                if (GlobalSettings.isPhaseOne)
                                {
                                    if (GlobalSettings.tbIsQz)
                                    {
                                        GlobalSettings.isQz = true;
                                    }
                                }
                                else
                                {
                                    if (GlobalSettings.tbIsQz && GlobalSettings.tbListIsQz)
                                    {
                                        GlobalSettings.isQz = true;
                                    }
                                }
                                flushMenu();
                                SettingsHelper.SaveGlobalSettings();
                                string fileTypeName = _fileType == 2 ? "投标文件" : "投标工程量清单";
                                LogHelper.WriteProjectLog(GlobalSettings.ZBBH, GlobalSettings.GYSBH, $"{fileTypeName}签章成功，文件保存路径：{_filePath}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("保存文件失败: " + ex.Message);
                    LogHelper.WriteLog("失败的文件路径: " + filepath);
                    LogHelper.WriteLog("目标保存路径: " + _filePath);
                    AntdUI.Message.error(_parent.window, "签章文件保存失败: " + ex.Message);
                }
            }

            public void afterDelSignature()
            {
                //删除签章后不再重新下载之前的签章文件，只将对应文件标记为未签章
                if (_fileType == 2)
                {
                    GlobalSettings.tbIsQz = false;
                    GlobalSettings.isQz = false;
                }
                else
                {
                    GlobalSettings.tbListIsQz = false;
                    if (!GlobalSettings.isPhaseOne)
                    {
                        GlobalSettings.isQz = false;
                    }
                }
                flushMenu();
                SettingsHelper.SaveGlobalSettings();
            }
        }  
        // 初始化浏览器方法
        public void initBrowser(string url)
        {
            // 初始化CefSharp
            //浏览器引擎尚未初始化时才终止残留的进程，初始化后这些进程属于其他正在使用的浏览器
            if (!Cef.IsInitialized)
            {
                try
                {
                    //先强制终止残留的进程
                    LogHelper.WriteLog("初始化浏览器前，先强制终止所有CefSharp.BrowserSubprocess.exe进程");
                    System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("CefSharp.BrowserSubprocess");
                    foreach (System.Diagnostics.Process process in processes)
                    {
                        try
                        {
                            process.Kill();
                            process.WaitForExit(3000);
                            LogHelper.WriteLog($"已终止CefSharp.BrowserSubprocess.exe进程，PID: {process.Id}");
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("终止进程失败: " + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("强制终止进程失败: " + ex.Message);
                }
            }

            if (!Cef.IsInitialized)
            {
                CefSettings settings = new CefSettings
                {
                    CachePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CefSharp", "Cache"),
                    PersistSessionCookies = true,
                    BrowserSubprocessPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CefSharp.BrowserSubprocess.exe"),
                    LogSeverity = LogSeverity.Disable
                };
                // 添加GPU加速相关的命令行参数
                settings.CefCommandLineArgs.Add("disable-gpu", "false");
                settings.CefCommandLineArgs.Add("enable-gpu-rasterization", "1");
                settings.CefCommandLineArgs.Add("enable-native-gpu-memory-buffers", "1");
                settings.CefCommandLineArgs.Add("enable-accelerated-2d-canvas", "1");
                settings.CefCommandLineArgs.Add("disable-gpu-compositing", "0");
                settings.CefCommandLineArgs.Add("disable-gpu-vsync", "0");
                settings.CefCommandLineArgs.Add("disable-software-rasterizer", "1");
                settings.CefCommandLineArgs.Add("disable-extensions", "1");
                settings.CefCommandLineArgs.Add("disable-plugins", "1");
                settings.CefCommandLineArgs.Add("disable-dev-shm-usage", "1");

                Cef.Initialize(settings);
                LogHelper.WriteLog("CefSharp初始化成功");
            }

            // 创建CefSharp浏览器控件
            wb = new ChromiumWebBrowser(url)
            {
                Dock = DockStyle.Fill,
                BrowserSettings = new BrowserSettings
                {
                    WebGl = CefState.Enabled,
                    BackgroundColor = (uint)System.Drawing.Color.White.ToArgb(), // 设置为纯白背景
                    DefaultEncoding = "utf-8",
                    Javascript = CefState.Enabled,
                    Plugins = CefState.Disabled,
                    ImageLoading = CefState.Enabled
                }
            };

            // 加载状态改变事件
            wb.LoadingStateChanged += (object sender, LoadingStateChangedEventArgs e) =>
            {
                // 当页面完成加载时隐藏Spin组件
                Action setSpinVisibility = () =>
                {
                    if (e.IsLoading)
                    {
                        spin1.Visible = true;
                    }
                    else
                    {
                        spin1.Visible = false;
                    }
                };

                // 使用Invoke方法在UI线程上执行操作
                if (this.InvokeRequired)
                {
                    this.Invoke(setSpinVisibility);
                }
                else
                {
                    setSpinVisibility();
                }
            };

            // 添加页面加载完成事件
            wb.FrameLoadEnd += (object sender, FrameLoadEndEventArgs e) =>
            {
                if (e.Frame.IsMain)
                {
                    LogHelper.WriteLog("PDF预览页面加载完成: " + e.Url);
                }
            };

            // 添加页面加载错误处理
            wb.LoadError += (object sender, LoadErrorEventArgs e) =>
            {
                LogHelper.WriteLog($"页面加载错误: {e.FailedUrl}, 错误代码: {e.ErrorCode}, 错误文本: {e.ErrorText}");
            };

            // 将CefSharp控件添加到面板中
            panel_pdf.Controls.Add(wb);

            String path = AppDomain.CurrentDomain.BaseDirectory + "11";
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            EpQzDocShowAPI.EpQzDocShowAPI.ROOT_PATH = path;
            // 初始化签章API
            qzApi = new EpQzDocShowAPI.EpQzDocShowAPI();
          
            // 初始化文档处理功能
            EpQzDocShowAPI.IQzEvent qzEvent=new QzEvent(qzApi, _filePath, _fileType, _isHiddenBtn, this);

            string strKey=  "<SIGNATURE_LICENSE_KEY>";

            JsEvent jsEvent = new JsEvent(wb, qzEvent, "", "", strKey, "38", "214", "4","请使用APP扫码签章");
            qzApi.getInstance(wb, qzEvent, "", jsEvent) ;
        }
        // 处理控件大小变化
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // 调整面板大小
            panel_pdf.Width = this.Width;
            panel_pdf.Height = this.Height;
            // 调整CefSharp控件大小
            if (wb != null)
            {
                wb.Width = panel_pdf.Width;
                wb.Height = panel_pdf.Height;
            }
        }

        // 释放浏览器资源的方法
        public void CleanupBrowserResources()
        {
            LogHelper.WriteLog("进入CleanupBrowserResources方法");
            if (_isResourcesCleaned)
            {
                LogHelper.WriteLog("资源已经清理过，跳过重复清理");
                return;
            }
            _isResourcesCleaned = true;
            try
            {
                // 释放浏览器控件资源
                TryCleanupBrowser();

                TryCleanupQzApi();

                // 执行一次GC
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                LogHelper.WriteLog("CleanupBrowserResources方法执行完成");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("释放控件资源失败: " + ex.Message);
            }
        }

        private void TryCleanupBrowser()
        {
            
            ChromiumWebBrowser wbLocal = System.Threading.Interlocked.Exchange(ref wb, null);
            if (wbLocal == null)
            {
                return;
            }
            try
            {
                LogHelper.WriteLog("开始清理浏览器资源");

                // 先尝试停止加载
                try
                {
                    wbLocal.Stop();
                    LogHelper.WriteLog("已停止浏览器加载");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("停止浏览器加载失败: " + ex.Message);
                }

                // 关闭可能的开发者工具
                try
                {
                    wbLocal.CloseDevTools();
                    LogHelper.WriteLog("已关闭开发者工具");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("关闭开发者工具失败: " + ex.Message);
                }

                // 获取浏览器实例并关闭
                CefSharp.IBrowser browser = wbLocal.GetBrowser();
                if (browser != null)
                {
                    try
                    {
                        // 强制关闭浏览器
                        browser.CloseBrowser(true);
                        LogHelper.WriteLog("已关闭浏览器实例");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("关闭浏览器实例失败: " + ex.Message);
                    }

                    try
                    {
                        // 释放浏览器实例
                        browser.Dispose();
                        LogHelper.WriteLog("已释放浏览器主机资源");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("释放浏览器主机资源失败: " + ex.Message);
                    }
                }

                // 1. 从父控件移除
                if (wbLocal.Parent != null)
                {
                    try
                    {
                        wbLocal.Parent.Controls.Remove(wbLocal);
                        LogHelper.WriteLog("已从父控件移除浏览器");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("从父控件移除浏览器失败: " + ex.Message);
                    }
                }

                // 2. 执行Dispose
                wbLocal.Dispose();
                LogHelper.WriteLog("已执行浏览器Dispose");

                // 3. 尝试强制终止浏览器子进程
                Thread.Sleep(1500); // 增加等待时间确保Dispose操作完成
                try
                {
                    LogHelper.WriteLog("尝试强制终止CefSharp.BrowserSubprocess.exe进程");
                    // 使用WMI获取更精确的进程信息
                    System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(
                        "SELECT ProcessId FROM Win32_Process WHERE Name = 'CefSharp.BrowserSubprocess.exe'");
                    foreach (System.Management.ManagementObject process in searcher.Get())
                    {
                        try
                        {
                            int processId = Convert.ToInt32(process["ProcessId"]);
                            System.Diagnostics.Process.GetProcessById(processId).Kill();
                            LogHelper.WriteLog($"已终止CefSharp.BrowserSubprocess.exe进程，PID: {processId}");
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("终止进程失败: " + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("强制终止进程失败: " + ex.Message);
                }

                LogHelper.WriteLog("浏览器资源清理完成");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("释放浏览器资源失败: " + ex.Message);
                // 异常情况下的强制释放
                try
                {
                    wbLocal.Dispose();
                    LogHelper.WriteLog("异常情况下仍执行了浏览器Dispose");
                }
                catch (Exception forceEx)
                {
                    LogHelper.WriteLog("异常情况下执行Dispose也失败: " + forceEx.Message);
                }
            }
        }

        private void TryCleanupQzApi()
        {
            EpQzDocShowAPI.EpQzDocShowAPI qzApiLocal = System.Threading.Interlocked.Exchange(ref qzApi, null);
            if (qzApiLocal == null)
            {
                LogHelper.WriteLog("签章控件资源已清理，跳过重复清理");
                return;
            }

            try
            {
                LogHelper.WriteLog("开始清理签章控件资源");

                // 1. 尝试停止当前签章文件操作
                try
                {
                    qzApiLocal.closeFile();
                    LogHelper.WriteLog("已关闭签章控件中的文件");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("关闭签章控件文件失败: " + ex.Message);
                }

                // 2. 尝试调用签章控件的Dispose方法
                try
                {
                    ((object)qzApiLocal as System.IDisposable)?.Dispose();
                    LogHelper.WriteLog("已释放签章控件资源");
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("调用签章控件Dispose方法失败: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("释放签章控件资源失败: " + ex.Message);
            }
        }
    }
}
