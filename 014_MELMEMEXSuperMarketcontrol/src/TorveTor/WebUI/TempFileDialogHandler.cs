/*
 * Replaces CEF's built-in file and folder pickers with WinForms dialogs. The chosen path is
 * reported both to CEF, through the callback, and to the page, through its setPath function.
 */
using CefSharp;
using CefSharp.WinForms;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TorveTor.WebUI
{
    public class TempFileDialogHandler : IDialogHandler
    {
        /// <summary>
        /// May be null; in that case only CEF receives the chosen path.
        /// </summary>
        private ChromiumWebBrowser Browser { get; set; }

        public TempFileDialogHandler(ChromiumWebBrowser browser)
        {
            Browser = browser;
        }

        public bool OnFileDialog(IWebBrowser browserControl, IBrowser browser, CefFileDialogMode mode, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback)
        {
            // The low type bits are compared, so only OpenFolder gets the folder dialog, Save gets a
            // save dialog and every other mode gets a single-file open dialog.
            if ((mode & CefFileDialogMode.TypeMask) == CefFileDialogMode.OpenFolder)//目录选择框
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                dlg.Description = "请选择文件路径";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    var path = dlg.SelectedPath;
                    // 0 is the selected accept-filter index, and the chosen path is the list's
                    // single entry.
                    callback.Continue(0, new List<string> { path }.ToList());
                    // Backslashes are doubled and single quotes escaped so the path stays a valid
                    // JavaScript string literal; C:\a'b becomes 'C:\\a\'b'.
                    if(Browser!=null) Browser.ExecuteScriptAsync($"setPath('{path.Replace(@"\", @"\\").Replace("'", @"\'")}');");
                    return true;
                }
            }
            else//文件选择框
            {
                FileDialog dlg = (mode & CefFileDialogMode.TypeMask) == CefFileDialogMode.Save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    var path = dlg.FileName;
                    callback.Continue(0, new List<string> { path }.ToList());
                    if (Browser != null) Browser.ExecuteScriptAsync($"setPath('{path.Replace(@"\", @"\\").Replace("'", @"\'")}');");
                    return true;
                }
            }
            // On cancel the callback receives filter 1 and no paths. Returning true in every case
            // keeps CEF from showing its own dialog.
            callback.Continue(1, null);
            return true;
        }
    }
}
