/*
 * Appends one key=value pair to a URL, choosing '?' when the URL's parsed query holds no pairs and
 * '&' otherwise.
 */
using System;
using System.Web;
using TALVITOR.CommonTool.Extension;

namespace TALVITOR.CommonTool.Http
{
    public class UrlHelper
    {
        public static string AppendQueryString(string url, string key, string val)
        {
            var tmp = url.SafeSubStringExclusiveFrom("?",string.Empty);
            var tmp2 = HttpUtility.ParseQueryString(tmp);
            // Dropping a trailing '?' means a URL that ends in '?' with no pairs yields "a?k=v"
            // rather than "a??k=v".
            url = url.TrimEnd('?');
            if (tmp2.Count == 0)
            {
                return url = url + '?' + key + '=' + val;
            }
            else
            {
                return url = url + "&" + key + "=" + val;
            }
        }
    }
}
