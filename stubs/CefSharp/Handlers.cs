// Stand-in for the CefSharp handler and browser interfaces the till implements or calls.
using System.Collections.Generic;

namespace CefSharp
{
    public interface IWebBrowser
    {
    }

    public interface IBrowser
    {
        List<long> GetFrameIdentifiers();
        IFrame GetFrame(long identifier);
    }

    public interface IFrame
    {
        void ExecuteJavaScriptAsync(string code);
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IFocusHandler
    {
    }

    public enum CefFileDialogMode
    {
        Open = 0,
        OpenFolder = 2,
        Save = 3,
        TypeMask = 0xFF
    }

    public interface IFileDialogCallback
    {
        void Continue(int selectedAcceptFilter, List<string> filePaths);
    }

    public interface IDialogHandler
    {
        bool OnFileDialog(IWebBrowser browserControl, IBrowser browser, CefFileDialogMode mode, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback);
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public interface IResourceHandler
    {
    }

    /// <summary>
    /// Answers a request with a file; the stand-in has no page to send it to.
    /// </summary>
    public class ResourceHandler : IResourceHandler
    {
        /// <summary>
        /// Ignores both arguments and returns an empty handler, whereas the library's handler
        /// serves the file's contents with the given MIME type.
        /// </summary>
        public static ResourceHandler FromFilePath(string fileName, string mimeType)
        {
            return new ResourceHandler();
        }

        public static string GetMimeType(string extension)
        {
            // Covers only these extensions and gives application/octet-stream for anything else,
            // while the library maps many more.
            switch ((extension ?? "").TrimStart('.').ToLowerInvariant())
            {
                case "html": case "htm": return "text/html";
                case "js": return "application/javascript";
                case "css": return "text/css";
                case "json": return "application/json";
                case "png": return "image/png";
                case "jpg": case "jpeg": return "image/jpeg";
                case "gif": return "image/gif";
                case "svg": return "image/svg+xml";
                case "ico": return "image/x-icon";
                case "woff": return "font/woff";
                case "woff2": return "font/woff2";
                case "ttf": return "font/ttf";
                case "mp3": return "audio/mpeg";
                case "wav": return "audio/wav";
                default: return "application/octet-stream";
            }
        }
    }
}
