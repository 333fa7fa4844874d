// Stand-in for CefSharp's process-wide setup (Cef, CefSettings, CefSharpSettings): no Chromium
// here, so the settings are only kept.
using System.Collections.Generic;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Only sets the flag and returns true, whereas the library starts Chromium's processes and
        /// can return false on failure.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            IsInitialized = true;
            return true;
        }

        public static void EnableHighDPISupport()
        {
        }

        public static void DoMessageLoopWork()
        {
        }
    }

    public static class CefSharpSettings
    {
        public static bool ShutdownOnExit { get; set; }
    }

    public enum LogSeverity
    {
        Default,
        Verbose
    }

    public class CefSettings
    {
        public string CachePath { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public bool MultiThreadedMessageLoop { get; set; }
        public string Locale { get; set; }
        public string AcceptLanguageList { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }
}
