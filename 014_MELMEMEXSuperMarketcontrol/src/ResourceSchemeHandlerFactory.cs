using System;
using System.IO;
using CefSharp;

/// <summary>
/// Serves the pages at yccollector://view/... from the view folder beside the exe.
/// </summary>
public class ResourceSchemeHandlerFactory : ISchemeHandlerFactory
{
    public const string SchemeName = "yccollector";

    public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
    {
        Uri uri = new Uri(request.Url);
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, uri.Host + Uri.UnescapeDataString(uri.AbsolutePath));
        return File.Exists(file) ? ResourceHandler.FromFilePath(file, ResourceHandler.GetMimeType(Path.GetExtension(file))) : null;
    }
}
