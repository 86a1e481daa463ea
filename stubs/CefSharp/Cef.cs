// Stands in for CefSharp's Cef, CefSettings, BrowserSettings and their enums: the process-wide
// browser engine state that Program and PdfPreview set up and shut down.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EpQzDocShowAPI")]

namespace CefSharp
{
    public enum LogSeverity { Default, Disable }

    public enum CefState { Default, Enabled, Disabled }

    /// <summary>Engine settings; the stand-in keeps them as given.</summary>
    public class CefSettings
    {
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public bool PersistSessionCookies { get; set; }
        public string BrowserSubprocessPath { get; set; } = "CefSharp.BrowserSubprocess.exe";
        public LogSeverity LogSeverity { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    /// <summary>Per-browser settings; the stand-in paints with BackgroundColor.</summary>
    public class BrowserSettings
    {
        public CefState WebGl { get; set; }
        public uint BackgroundColor { get; set; }
        public string DefaultEncoding { get; set; }
        public CefState Javascript { get; set; }
        public CefState Plugins { get; set; }
        public CefState ImageLoading { get; set; }
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>No effect: the stand-in draws with Windows Forms at the system DPI.</summary>
        public static void EnableHighDPISupport() { }

        public static bool Initialize(CefSettings settings) => Initialize(settings, true, true);

        public static bool Initialize(CefSettings settings, bool shutdownOnProcessExit, bool performDependencyCheck)
        {
            return IsInitialized = true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }
}
