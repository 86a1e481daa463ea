// Stands in for the EpQzDocShowAPI PDF viewing and signing SDK (with its local helper iWebNet2):
// it starts its caller's IQzEvent once the browser's page has loaded, opens a PDF by showing its
// name and page count in the browser stand-in, and records the tool bar and script calls. Signing
// needs a licence key the stand-in never accepts, so it refuses every signing call and never
// raises afterSignPDF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CefSharp;
using CefSharp.WinForms;

namespace EpQzDocShowAPI
{
    /// <summary>Callbacks the SDK raises on its caller.</summary>
    public interface IQzEvent
    {
        void init();
        void HandleScriptResult(string result);
        void afterSignPDF(string filepath);
        void afterDelSignature();
    }

    /// <summary>The page-side bridge that carries the licence key and the signing prompt.</summary>
    public class JsEvent
    {
        public JsEvent(ChromiumWebBrowser browser, IQzEvent qzEvent, string user, string password, string key,
            string width, string height, string mode, string prompt)
        {
        }

        /// <summary>The stand-in holds no licence, so the key given above is never accepted.</summary>
        internal bool KeyAccepted => false;
    }

    public class EpQzDocShowAPI
    {
        public static string ROOT_PATH;

        private ChromiumWebBrowser _browser;
        private JsEvent _jsEvent;

        /// <summary>Every call made on this instance, in order (tool bar, scripts, open and close, refusals).</summary>
        public List<string> Calls { get; } = new List<string>();

        public void getInstance(ChromiumWebBrowser browser, IQzEvent qzEvent, string url, JsEvent jsEvent)
        {
            _browser = browser;
            _jsEvent = jsEvent;
            browser.FrameLoadEnd += (s, e) => { if (e.Frame.IsMain) qzEvent.init(); };
            if (browser.IsLoaded)
                qzEvent.init();
        }

        public void showToolBarButton(int id, bool show) => Record($"showToolBarButton({id}, {show})");

        /// <summary>Records the script; a signing script is refused, since the licence key is not accepted.</summary>
        public void evalScript(string script)
        {
            Record(script);
            if (Regex.IsMatch(script, @"[sS]ign\w*\(") && !_jsEvent.KeyAccepted)
                Record("签章被拒绝：授权密钥无效");
        }

        public void openFile(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("文件不存在", path);
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(path));
            if (!text.StartsWith("%PDF-"))
                throw new InvalidDataException("不是PDF文件: " + path);
            int pages = Regex.Matches(text, @"/Type\s*/Page(?![A-Za-z])").Count;
            Record("openFile(" + path + ")");
            _browser.ShowDocument($"{Path.GetFileName(path)}（共{pages}页）");
        }

        public void closeFile()
        {
            Record("closeFile()");
            _browser?.ShowDocument(null);
        }

        private void Record(string call)
        {
            lock (Calls) Calls.Add(call);
        }
    }
}
