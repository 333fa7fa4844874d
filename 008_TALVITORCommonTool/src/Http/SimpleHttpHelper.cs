/*
 * Sends HTTP GET and POST requests through HttpWebRequest. Each call either blocks until the
 * response body has been read into a string or hands that string to a callback. Every method that
 * builds a request first sets the same process-wide ServicePointManager values. It then configures
 * one request, lets the caller's afterRequestCreate change it, writes any body, and reads the
 * response in the chosen encoding, which is UTF-8 if none is given. The string and form POST
 * helpers turn their input into bytes and pass it to the byte-level POST of the same kind, while
 * the multipart methods assemble their whole body in memory. Exceptions raised inside the try
 * blocks go to the optional whenError callback; the blocking methods then return an empty string.
 * The async methods carry their state in an AsyncContext and register a thread-pool wait that
 * aborts a request once its Timeout has passed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace TALVITOR.CommonTool.Http
{
    /// <summary>
    /// Every member is static, so the helper holds no per-instance state. The only state it changes
    /// is global: ServicePointManager's connection limit and its certificate callback, which each
    /// request method rewrites.
    /// </summary>
    public class SimpleHttpHelper
    {
        #region 常量及公共方法

        /// <summary>
        /// Every request method writes this value to ServicePointManager.DefaultConnectionLimit.
        /// That setting is process-wide and applies to service points created after the change, so
        /// it also affects HTTP code outside this class.
        /// </summary>
        private const int DEFAULT_CONNECTION_LIMIT = 1024;

        /// <summary>
        /// Used as the default Content-Type of the URL-encoded form POSTs. The multipart methods
        /// build their own Content-Type that includes a boundary.
        /// </summary>
        public const string FORM_CONTENT_TYPE = "application/x-www-form-urlencoded";
        public const string MULTIPART_FORM_CONTENT_TYPE = "multipart/form-data";

        /// <summary>
        /// These verbs are the only ones the request methods assign: GET for the GET methods and
        /// POST for all the others.
        /// </summary>
        public const string METHOD_GET = "GET";
        public const string METHOD_PUT = "PUT";
        public const string METHOD_POST = "POST";
        public const string METHOD_DELETE = "DELETE";
        public const string METHOD_HEAD = "HEAD";
        public const string METHOD_OPTIONS = "OPTIONS";
        public const string METHOD_TRACE = "TRACE";

        /// <summary>
        /// These properties only return the constants above, for callers that want properties
        /// rather than const fields.
        /// </summary>
        public static string FormContentType
        {
            get { return FORM_CONTENT_TYPE; }
        }

        public static string MethodGet
        {
            get { return METHOD_GET; }
        }

        public static string MethodPut
        {
            get { return METHOD_PUT; }
        }

        public static string MethodPost
        {
            get { return METHOD_POST; }
        }

        public static string MethodDelete
        {
            get { return METHOD_DELETE; }
        }

        public static string MethodHead
        {
            get { return METHOD_HEAD; }
        }

        public static string MethodOptions
        {
            get { return METHOD_OPTIONS; }
        }

        public static string MethodTrace
        {
            get { return METHOD_TRACE; }
        }

        /// <summary>
        /// Returns a new empty FormData. Fill it with chained AddData calls before passing it to a
        /// form or multipart method.
        /// </summary>
        public static FormData NewFormData()
        {
            return new FormData();
        }

        #endregion 常量及公共方法

        #region 同步的
        /// <summary>
        /// 同步的发起HTTP GET请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="contentType">HttpContentType</param>
        /// <param name="headerKeyValues">http头键值对</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        /// <returns>成功返回返回的数据字符串，错误返回空字符串</returns>
        public static string SyncGetRequest(string url,
                                            Action<HttpWebRequest> afterRequestCreate = null,
                                            bool useGzip = false,
                                            int timeout = 6000,
                                            bool keepAlive = false,
                                            WebProxy proxy = null,
                                            string contentType = null,
                                            Dictionary<string, string> headerKeyValues = null,
                                            Encoding responseEncoding = null,
                                            Action<HttpError> whenError = null)
        {
            // A null url, a URL that yields a non-HTTP request, a header rejected by the request,
            // or a failing response all end in one of the catch blocks below, so none of them
            // reaches the caller as an exception.
            try
            {
                // This is set again on every call. Lowering the constant therefore changes the
                // limit for the whole process the next time any request is made.
                ServicePointManager.DefaultConnectionLimit = DEFAULT_CONNECTION_LIMIT;
                // The certificate callback is installed only when a request goes to an https URL,
                // but it then stays in place for all later TLS requests in the process. That
                // includes plain-http calls that are redirected and requests made by other code.
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }
                if (responseEncoding == null)
                    responseEncoding = Encoding.UTF8;

                // WebRequest.Create picks the request type from the URL scheme. For a scheme such
                // as ftp the 'as' cast yields null, the next line throws NullReferenceException,
                // and the general catch reports it.
                var reqProperties = WebRequest.Create(url) as HttpWebRequest;
                reqProperties.Method = METHOD_GET;
                reqProperties.KeepAlive = keepAlive;
                // The timeout is in milliseconds, so the default 6000 is six seconds. Because the
                // callback runs later, it can still replace this value.
                reqProperties.Timeout = timeout;

                if (contentType != null)
                    reqProperties.ContentType = contentType;

                // Headers are added with Headers.Add before the callback runs. Headers that
                // HttpWebRequest exposes as properties, such as Content-Type or User-Agent, raise
                // an ArgumentException here, which ends in the catch and an empty result.
                if (headerKeyValues != null)
                {
                    foreach (var keyValuePair in headerKeyValues)
                    {
                        reqProperties.Headers.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                // The callback runs after method, keep-alive, timeout, content type and headers
                // have been set, so it can override any of them. The gzip and proxy steps come
                // after it, so a non-null proxy argument replaces any proxy the callback chose.
                if (afterRequestCreate != null)
                    afterRequestCreate(reqProperties);
                // AutomaticDecompression makes the response stream return the decompressed bytes.
                // The StreamReader below can therefore decode the text directly, whether or not
                // the server actually compressed it.
                if (useGzip)
                {
                    reqProperties.Headers.Add("Accept-Encoding", "gzip");
                    reqProperties.AutomaticDecompression = DecompressionMethods.GZip;
                }
                if (proxy != null)
                    reqProperties.Proxy = proxy;

                // GetResponse throws a WebException for error status codes such as 404 or 500, so
                // only successful responses reach the reader. Both usings dispose the reader and
                // the response, which frees the connection for reuse.
                using (var response = (HttpWebResponse) reqProperties.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream(), responseEncoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException webException)
            {
                // whenError is optional. Without it, the failure is visible only as the empty
                // return value.
                if (whenError != null)
                    whenError(new HttpError()
                        {InnerException = webException, ErrorMessage = webException.Message, Url = url});
                // An empty string here cannot be told apart from a successful response with an
                // empty body unless whenError is supplied.
                return string.Empty;
            }
            catch (Exception e)
            {
                if (whenError != null)
                    whenError(new HttpError() {InnerException = e, ErrorMessage = e.Message, Url = url});
                return string.Empty;
            }
        }

        /// <summary>
        /// 同步的发起一个单纯普通的POST请求
        /// </summary> 
        /// <param name="url">Url</param>
        /// <param name="postStr">POST的字符串</param>
        /// <param name="contentType">HttpContentType</param>
        /// <param name="headerKeyValues">http头键值对</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="requestEncoding">请求的编码，不传入时默认为UTF8</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        /// <returns>成功返回返回的数据字符串，错误返回空字符串</returns>
        public static string SyncPostStringRequest(string url,
                                                 string  postStr,
                                                 string  contentType,
                                                 Dictionary<string, string> headerKeyValues=null,
                                                 Action<HttpWebRequest> afterRequestCreate = null,
                                                 bool useGzip = false,
                                                 int timeout = 6000,
                                                 bool keepAlive = false,
                                                 WebProxy proxy = null,
                                                 Encoding requestEncoding = null,
                                                 Encoding responseEncoding = null,
                                                 Action<HttpError> whenError = null)
        {
            // Unlike the methods below, this one does its conversion outside any try block. A null
            // postStr makes GetBytes throw ArgumentNullException straight to the caller, and
            // whenError is not called.
            if (requestEncoding == null)
                requestEncoding = Encoding.UTF8;
            if (responseEncoding == null)
                responseEncoding = Encoding.UTF8;
           // The encoded bytes go unchanged to SyncPostSimpleRequest. contentType is passed as
           // given, so a null leaves the request's Content-Type unset.
           return SyncPostSimpleRequest(url,requestEncoding.GetBytes(postStr), afterRequestCreate, useGzip, timeout, keepAlive, contentType,
                headerKeyValues,proxy, responseEncoding, whenError);
        }
        /// <summary>
        /// 同步的发起一个简单普通的POST form表单请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="formData">Form表单数据请使用Http.NewFormData()并附加数据后传入</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="requestEncoding">请求的编码，不传入时默认为UTF8</param>
        /// <param name="contentType">HttpContentType</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="whenError">发生异常</param>
        /// <param name="headerKeyValues">http头键值对</param>
        /// <returns>成功返回返回的数据字符串，错误返回空字符串</returns>
        public static string SyncPostSimpleFormRequest(string url,
                                                 FormData formData,
                                                 Action<HttpWebRequest> afterRequestCreate = null,
                                                 bool useGzip = false,
                                                 int timeout = 6000,
                                                 bool keepAlive = false,
                                                 string contentType = null,
                                                Dictionary<string ,string> headerKeyValues =null ,
                                                 WebProxy proxy = null,
                                                 Encoding requestEncoding = null,
                                                 Encoding responseEncoding = null,
                                                 Action<HttpError> whenError = null)
        {
            // With a null or empty formData, data stays empty, and an empty body with
            // ContentLength 0 is posted.
            string data = string.Empty;
            if (requestEncoding == null)
                requestEncoding = Encoding.UTF8;
            if (responseEncoding == null)
                responseEncoding = Encoding.UTF8;

            // Only values are URL-encoded, using requestEncoding; keys are written as they are.
            // Example: AddData("name","a b").AddData("id","7") builds "name=a+b&id=7&", which is
            // trimmed to "name=a+b&id=7". A null value encodes to null and leaves just "key=".
            if (formData != null)
            {
                var npc = formData.GetPostData();
                foreach (var key in npc.AllKeys)
                {
                    data = data + key + "=" + HttpUtility.UrlEncode(npc[key], requestEncoding) + "&";
                }
                // TrimEnd removes the separator added after the last pair. Encoded values carry
                // '&' as %26, so that removal does not cut into a value.
                data = data.TrimEnd('&');
            }
            // A caller's contentType wins; otherwise the body is labelled as URL-encoded form
            // data.
            return SyncPostSimpleRequest(url, requestEncoding.GetBytes(data), afterRequestCreate, useGzip, timeout, keepAlive,
                contentType==null?FORM_CONTENT_TYPE:contentType,
                headerKeyValues,proxy , responseEncoding, whenError);
        }

        /// <summary>
        /// 同步的发起一个最底层，简单，普通的POST请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="requestData">POST的数据</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="contentType">HttpContentType</param>
        /// <param name="headerKeyValues">http头键值对</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        /// <returns>成功返回返回的数据字符串，错误返回空字符串</returns>
        public static string SyncPostSimpleRequest(string url,
                                                   byte[] requestData,
                                                   Action<HttpWebRequest> afterRequestCreate = null,
                                                   bool useGzip = false,
                                                   int timeout = 6000,
                                                   bool keepAlive = false,
                                                   string contentType = null,
                                                   Dictionary<string, string> headerKeyValues = null,
                                                   WebProxy proxy = null,
                                                   Encoding responseEncoding = null,
                                                   Action<HttpError> whenError = null)
        {
            // The setup below follows the same order as SyncGetRequest: global settings, request
            // properties, headers, callback, gzip, proxy. The body is written only after all of
            // them.
            try
            {
                ServicePointManager.DefaultConnectionLimit = DEFAULT_CONNECTION_LIMIT;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }

                if (responseEncoding == null)
                    responseEncoding = Encoding.UTF8;

                var reqProperties = WebRequest.Create(url) as HttpWebRequest;
                reqProperties.Method = METHOD_POST;
                reqProperties.KeepAlive = keepAlive;
                reqProperties.Timeout = timeout;
                if (contentType != null)
                    reqProperties.ContentType = contentType;

                if (headerKeyValues != null)
                {
                    foreach (var keyValuePair in headerKeyValues)
                    {
                        reqProperties.Headers.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                if (afterRequestCreate != null)
                    afterRequestCreate(reqProperties);
                if (useGzip)
                {
                    reqProperties.Headers.Add("Accept-Encoding", "gzip");
                    reqProperties.AutomaticDecompression = DecompressionMethods.GZip;
                }
                if (proxy != null)
                    reqProperties.Proxy = proxy;

                // ContentLength has to be set before GetRequestStream, and the number of bytes
                // written has to match it. Writing happens inside the try, so a connection or DNS
                // failure while opening the request stream is reported like any other error.
                if (requestData != null)
                {
                    reqProperties.ContentLength = requestData.Length;
                    using (var stream = reqProperties.GetRequestStream())
                    {
                        stream.Write(requestData, 0, requestData.Length);
                    }
                }
                else
                {
                    // A null body still sends a POST, declaring an empty body with ContentLength
                    // 0.
                    reqProperties.ContentLength = 0;
                }
                // The response is read only after the request stream has been closed by its using
                // block, which completes the upload.
                using (var response = (HttpWebResponse) reqProperties.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream(), responseEncoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException webException)
            {
                // Only this method marks timeouts. When the status is Timeout, " (TimeOut)" is
                // appended to the message so callers can tell it apart from other WebExceptions;
                // every other status passes the message through unchanged.
                if (webException.Status ==WebExceptionStatus.Timeout)
                {
                    if (whenError != null)
                        whenError(new HttpError()
                        {
                            InnerException = webException,
                            ErrorMessage = webException.Message + "(TimeOut)",
                            Url = url
                        });
                }
                else
                {
                    if (whenError != null)
                        whenError(new HttpError()
                        {
                            InnerException = webException,
                            ErrorMessage = webException.Message,
                            Url = url
                        });
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                // Other exceptions, for example from a header the request rejects, are reported
                // without a timeout check.
                if (whenError != null)
                    whenError(new HttpError() { InnerException = e, ErrorMessage = e.Message, Url = url });
                return string.Empty;
            }
        }

        /// <summary>
        /// 同步的发起一个POST Multipart Form请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="formData">Form表单数据请使用Http.NewFormData()并附加数据后传入</param>
        /// <param name="fileNameAndPath">表单文件,key是source name,值是文件路径及名称,这个文件的数据,会使用Form Multipart形式传递,请使用Http.NewFormData()并附加数据后传入</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeOut">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="requestEncoding">请求的编码，不传入时默认为UTF8</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        /// <returns>成功返回返回的数据字符串，错误返回空字符串</returns>
        public static string SyncPostMultipartFormRequest(string url, FormData formData, FormData fileNameAndPath,
                                                      Action<HttpWebRequest> afterRequestCreate = null,
                                                      bool useGzip = false,
                                                      int timeOut = 6000,
                                                      bool keepAlive = false,
                                                      WebProxy proxy = null,
                                                      Encoding requestEncoding = null,
                                                      Encoding responseEncoding = null,
                                                      Action<HttpError> whenError = null)
        {
            // Boundary building, file reads and the upload all happen inside this try. A missing
            // file therefore ends in the catch before anything is sent, because the body is read
            // in full before the request stream is opened.
            try
            {
                ServicePointManager.DefaultConnectionLimit = DEFAULT_CONNECTION_LIMIT;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }

                if (requestEncoding == null)
                    requestEncoding = Encoding.UTF8;
                if (responseEncoding == null)
                    responseEncoding = Encoding.UTF8;
                
                // The boundary is derived from the current clock ticks in hex. Example: if Ticks
                // were 255, the boundary would be "-----ff", each part separator
                // "\r\n-------ff\r\n" and the closing marker "\r\n-------ff--\r\n".
                var boundary = "-----" + DateTime.Now.Ticks.ToString("x");
                // Every part, including the first, starts with CRLF, "--" and the boundary. The
                // body therefore opens with a CRLF before the first delimiter, and each part's
                // data ends right where the next CRLF separator begins.
                var itemBoundaryBytes = requestEncoding.GetBytes("\r\n--" + boundary + "\r\n");
                var endBoundaryBytes = requestEncoding.GetBytes("\r\n--" + boundary + "--\r\n");
                var reqProperties = WebRequest.Create(url) as HttpWebRequest;
                reqProperties.Method = METHOD_POST;
                reqProperties.KeepAlive = keepAlive;
                reqProperties.Timeout = timeOut;
                // The Content-Type carries the same boundary that separates the parts. If
                // afterRequestCreate replaces ContentType, the declared boundary no longer matches
                // the body.
                reqProperties.ContentType = "multipart/form-data; boundary=" + boundary;

                if (afterRequestCreate != null)
                    afterRequestCreate(reqProperties);
                if (useGzip)
                {
                    reqProperties.Headers.Add("Accept-Encoding", "gzip");
                    reqProperties.AutomaticDecompression = DecompressionMethods.GZip;
                }
                if (proxy != null)
                    reqProperties.Proxy = proxy;

                // The whole body is assembled in a MemoryStream first, so its exact length is
                // known for ContentLength. Every file is therefore held in memory in full during
                // the upload.
                byte[] postData = null;
                using (var stream = new MemoryStream())
                {
                    // Each text field becomes: separator, a Content-Disposition header with the
                    // key as name, a blank line, then the value in requestEncoding. Example for
                    // ("a","1"): "\r\n--B\r\nContent-Disposition: form-data; name=\"a\"\r\n\r\n1".
                    if (formData != null)
                    {
                        var npc = formData.GetPostData();
                        foreach (var key in npc.AllKeys)
                        {
                            stream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
                            var itemStr = string.Format("Content-Disposition: form-data; name=\"{0}\"" +
                                                        "\r\n\r\n", key);
                            var itemData = requestEncoding.GetBytes(itemStr);
                            stream.Write(itemData, 0, itemData.Length);

                            // A null value makes GetBytes throw, which aborts the whole request
                            // through the catch below.
                            var bytes = requestEncoding.GetBytes(npc[key]);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }

                    // Keys in fileNameAndPath become part names, and values are local file paths.
                    // Only the file name part of the path, such as "b.png" from "C:\\x\\b.png", is
                    // sent as filename, always with the type application/octet-stream.
                    if (fileNameAndPath != null)
                    {
                        var npc = fileNameAndPath.GetPostData();
                        foreach (var key in npc.AllKeys)
                        {
                            var filepath = npc[key];
                            stream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
                            var itemStr = string.Format(
                                "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"" +
                                "\r\nContent-Type: application/octet-stream\r\n\r\n",
                                key, Path.GetFileName(filepath));
                            var itemData = requestEncoding.GetBytes(itemStr);
                            stream.Write(itemData, 0, itemData.Length);
                            // The file bytes are copied without conversion, unlike the headers and
                            // text fields, which go through requestEncoding.
                            var fileBytes = File.ReadAllBytes(filepath);
                            stream.Write(fileBytes, 0, fileBytes.Length);
                        }
                    }
                    // The closing marker is written even when both collections are null, giving a
                    // body that holds only the end boundary.
                    stream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                    postData = stream.ToArray();
                }
                // ContentLength is taken from the finished buffer before GetRequestStream, and the
                // buffer is then written in one call.
                reqProperties.ContentLength = postData.Length;
                using (var stream = reqProperties.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
                using (var response = (HttpWebResponse) reqProperties.GetResponse())
                {

                    using (var reader = new StreamReader(response.GetResponseStream(), responseEncoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException webException)
            {
                if (whenError != null)
                    whenError(new HttpError() { InnerException = webException, ErrorMessage = webException.Message, Url = url });
                return string.Empty;
            }
            catch (Exception e)
            {
                if (whenError != null)
                    whenError(new HttpError() { InnerException = e, ErrorMessage = e.Message, Url = url });
                return string.Empty;
            }
        }


        #region 错误提示信息
        /// <summary>
        /// This is the only error shape passed to whenError. It carries the caught exception, its
        /// message (with " (TimeOut)" added by SyncPostSimpleRequest for timeouts), and the URL. In
        /// the async callback the URL is the request's RequestUri rather than the string passed in.
        /// </summary>
        public class HttpError
        {
            public Exception InnerException { get; set; }
            public string ErrorMessage { get; set; }
            public string Url { get; set; }
        }
        #endregion
        #endregion 同步的请求
        #region 异步的
        /// <summary>
        /// 异步的发起HTTP Get请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="whenDone">完成后的回调Action</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        public static void AsyncGetRequest(string url, Action<string> whenDone,
                                           bool useGzip = false,
                                           int timeout = 6000,
                                           Action<HttpWebRequest> afterRequestCreate = null,
                                           bool keepAlive = false,
                                           WebProxy proxy = null,
                                           Encoding responseEncoding = null,
                                           Action<HttpError> whenError = null)
        {
            // Errors thrown before BeginGetResponse returns reach whenError synchronously on the
            // calling thread. Errors after that arrive later through
            // BeginGetResponseStringCallback, so whenError may run on either thread and whenDone
            // never runs for those failures.
            try
            {
                ServicePointManager.DefaultConnectionLimit = DEFAULT_CONNECTION_LIMIT;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }
                if (responseEncoding == null)
                    responseEncoding = Encoding.UTF8;

                // The same non-HTTP cast caveat as in SyncGetRequest applies here: the
                // NullReferenceException is caught and reported.
                var reqProperties = WebRequest.Create(url) as HttpWebRequest;
                reqProperties.Method = METHOD_GET;
                reqProperties.KeepAlive = keepAlive;
                reqProperties.Timeout = timeout;


                // This GET has no contentType or headerKeyValues parameters. Any headers have to
                // be set inside afterRequestCreate.
                if (afterRequestCreate != null)
                    afterRequestCreate(reqProperties);
                if (useGzip)
                {
                    reqProperties.Headers.Add("Accept-Encoding", "gzip");
                    reqProperties.AutomaticDecompression = DecompressionMethods.GZip;
                }
                if (proxy != null)
                    reqProperties.Proxy = proxy;
                // Everything the callback needs travels in this state object; the timeout wait
                // holds the request only to abort it.
                var asyncResult = reqProperties.BeginGetResponse(BeginGetResponseStringCallback, new AsyncContext()
                {
                    Request = reqProperties,
                    ResponseEncoding = responseEncoding,
                    CallbackWhenDone = whenDone,
                    WhenError = whenError
                });
                // HttpWebRequest's Timeout does not limit asynchronous BeginGetResponse calls, so
                // this wait enforces it instead. The wait reads Timeout after afterRequestCreate,
                // so a value set there is honoured, and Timeout.Infinite disables the abort. With
                // executeOnlyOnce set to true, the wait fires once: on completion it does nothing,
                // and on expiry it aborts the request.
                ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, AsyncTimeoutCallback, reqProperties, reqProperties.Timeout, true);


            }
            catch (WebException webException)
            {
                // Only failures during setup and the start of the request land here. The method
                // returns without any value either way.
                if (whenError != null)
                    whenError(new HttpError()
                        {InnerException = webException, ErrorMessage = webException.Message, Url = url});
            }
            catch (Exception e)
            {
                if (whenError != null)
                    whenError(new HttpError() {InnerException = e, ErrorMessage = e.Message, Url = url});
            }
        }

        /// <summary>
        /// 异步的发起一个简单普通的POST form表单请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="formData">Form表单数据请使用Http.NewFormData()并附加数据后传入</param>
        /// <param name="whenDone">完成后的回调Action</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="requestEncoding">请求的编码，不传入时默认为UTF8</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        public static void AsyncPostSimpleFormRequest(string url,
                                                 FormData formData,
                                                 Action<string> whenDone,
                                                 Action<HttpWebRequest> afterRequestCreate = null,
                                                 bool useGzip = false,
                                                 int timeout = 6000,
                                                 bool keepAlive = false,
                                                 WebProxy proxy = null,
                                                 Encoding requestEncoding = null,
                                                 Encoding responseEncoding = null,
                                                 Action<HttpError> whenError = null)
        {
            // Encoding mirrors SyncPostSimpleFormRequest: keys are raw, values are URL-encoded,
            // and the trailing '&' is trimmed. The result is sent as bytes in requestEncoding.
            string data = string.Empty;
            if (requestEncoding == null)
                requestEncoding = Encoding.UTF8;
            if (responseEncoding == null)
                responseEncoding = Encoding.UTF8;

            if (formData != null)
            {
                var npc = formData.GetPostData();
                foreach (var key in npc.AllKeys)
                {
                    data = data + key + "=" + HttpUtility.UrlEncode(npc[key], requestEncoding) + "&";
                }
                data = data.TrimEnd('&');
            }
            // Content-Type is always FORM_CONTENT_TYPE here, because this overload has no
            // contentType parameter. It also takes no headers, so extra headers must come from
            // afterRequestCreate.
            AsyncPostSimpleRequest(url, requestEncoding.GetBytes(data), whenDone, afterRequestCreate, useGzip, timeout, keepAlive, FORM_CONTENT_TYPE, proxy, responseEncoding, whenError);
        }

        /// <summary>
        /// 异步的发起一个最底层，简单，普通的POST请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="requestData">POST的数据</param>
        /// <param name="whenDone">完成后的回调Action</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeout">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="contentType">HttpContentType</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        public static void AsyncPostSimpleRequest(string url,
                                                   byte[] requestData,
                                                   Action<string> whenDone,
                                                   Action<HttpWebRequest> afterRequestCreate = null,
                                                   bool useGzip = false,
                                                   int timeout = 6000,
                                                   bool keepAlive = false,
                                                   string contentType = null,
                                                   WebProxy proxy = null,
                                                   Encoding responseEncoding = null,
                                                   Action<HttpError> whenError = null)
        {
            // Same setup as SyncPostSimpleRequest, except that there are no headerKeyValues and
            // the response is read in a callback instead.
            try
            {
                ServicePointManager.DefaultConnectionLimit = DEFAULT_CONNECTION_LIMIT;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }

                if (responseEncoding == null)
                    responseEncoding = Encoding.UTF8;

                var reqProperties = WebRequest.Create(url) as HttpWebRequest;
                reqProperties.Method = METHOD_POST;
                reqProperties.KeepAlive = keepAlive;
                reqProperties.Timeout = timeout;
                if (contentType != null)
                    reqProperties.ContentType = contentType;

                if (afterRequestCreate != null)
                    afterRequestCreate(reqProperties);
                if (useGzip)
                {
                    reqProperties.Headers.Add("Accept-Encoding", "gzip");
                    reqProperties.AutomaticDecompression = DecompressionMethods.GZip;
                }
                if (proxy != null)
                    reqProperties.Proxy = proxy;

                // The body is written synchronously, before the async part begins, so the caller
                // blocks while the connection opens and the upload runs. A failure here is
                // reported on the calling thread.
                if (requestData != null)
                {
                    reqProperties.ContentLength = requestData.Length;
                    using (var stream = reqProperties.GetRequestStream())
                    {
                        stream.Write(requestData, 0, requestData.Length);
                    }
                }
                else
                {
                    reqProperties.ContentLength = 0;
                }
                // BeginGetResponse starts only after the request stream has been closed, which is
                // required once a body has been written.
                var asyncResult = reqProperties.BeginGetResponse(BeginGetResponseStringCallback, new AsyncContext()
                {
                    Request = reqProperties,
                    ResponseEncoding = responseEncoding,
                    CallbackWhenDone = whenDone,
                    WhenError = whenError
                });
                // The abort wait covers only the response phase; the synchronous upload above is
                // limited by Timeout in the usual way.
                ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, AsyncTimeoutCallback, reqProperties, reqProperties.Timeout, true);
            }
            catch (WebException webException)
            {
                if (whenError != null)
                    whenError(new HttpError() { InnerException = webException, ErrorMessage = webException.Message, Url = url });
            }
            catch (Exception e)
            {
                if (whenError != null)
                    whenError(new HttpError() { InnerException = e, ErrorMessage = e.Message, Url = url });
            }
        }

        /// <summary>
        /// 异步的发起一个POST Multipart Form请求
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="formData">Form表单数据请使用Http.NewFormData()并附加数据后传入</param>
        /// <param name="fileNameAndPath">表单文件,key是source name,值是文件路径及名称,这个文件的数据,会使用Form Multipart形式传递,请使用Http.NewFormData()并附加数据后传入</param>
        /// <param name="whenDone">完成后的回调Action</param>
        /// <param name="afterRequestCreate">创建ReqProperties后调用，可用于设定各种属性，action处如果不需要做操作，传入null值就行</param>
        /// <param name="useGzip">是否开启Gzip压缩，如果服务器支持压缩支持，可获得13%的性能提升，默认不启用</param>
        /// <param name="timeOut">请求超时，默认6秒</param>
        /// <param name="keepAlive">开启KeepAlive</param>
        /// <param name="proxy">代理服务器</param>
        /// <param name="requestEncoding">请求的编码，不传入时默认为UTF8</param>
        /// <param name="responseEncoding">响应的编码，不传入时默认为UTF8</param>
        /// <param name="whenError">发生异常</param>
        public static void AsyncPostMultipartFormRequest(string url, FormData formData, FormData fileNameAndPath, Action<string> whenDone,
                                                      Action<HttpWebRequest> afterRequestCreate = null,
                                                      bool useGzip = false,
                                                      int timeOut = 6000,
                                                      bool keepAlive = false,
                                                      WebProxy proxy = null,
                                                      Encoding requestEncoding = null,
                                                      Encoding responseEncoding = null,
                                                      Action<HttpError> whenError = null)
        {
            // Same body construction as SyncPostMultipartFormRequest. The files are read and the
            // body is uploaded on the calling thread, and only the response is awaited
            // asynchronously.
            try
            {
                ServicePointManager.DefaultConnectionLimit = DEFAULT_CONNECTION_LIMIT;
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }

                if (requestEncoding == null)
                    requestEncoding = Encoding.UTF8;
                if (responseEncoding == null)
                    responseEncoding = Encoding.UTF8;

                // A separate boundary is built for each call from the clock ticks at that moment,
                // using the same layout as the synchronous version.
                var boundary = "-----" + DateTime.Now.Ticks.ToString("x");
                var itemBoundaryBytes = requestEncoding.GetBytes("\r\n--" + boundary + "\r\n");
                var endBoundaryBytes = requestEncoding.GetBytes("\r\n--" + boundary + "--\r\n");
                var reqProperties = WebRequest.Create(url) as HttpWebRequest;
                reqProperties.Method = METHOD_POST;
                reqProperties.KeepAlive = keepAlive;
                reqProperties.Timeout = timeOut;
                reqProperties.ContentType = "multipart/form-data; boundary=" + boundary;

                if (afterRequestCreate != null)
                    afterRequestCreate(reqProperties);
                if (useGzip)
                {
                    reqProperties.Headers.Add("Accept-Encoding", "gzip");
                    reqProperties.AutomaticDecompression = DecompressionMethods.GZip;
                }
                if (proxy != null)
                    reqProperties.Proxy = proxy;

                // The body is fully buffered here as well, so ContentLength is exact before the
                // upload.
                byte[] postData = null;
                using (var stream = new MemoryStream())
                {
                    if (formData != null)
                    {
                        var npc = formData.GetPostData();
                        foreach (var key in npc.AllKeys)
                        {
                            stream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
                            var itemStr = string.Format("Content-Disposition: form-data; name=\"{0}\"" +
                                                        "\r\n\r\n", key);
                            var itemData = requestEncoding.GetBytes(itemStr);
                            stream.Write(itemData, 0, itemData.Length);

                            var bytes = requestEncoding.GetBytes(npc[key]);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }

                    if (fileNameAndPath != null)
                    {
                        var npc = fileNameAndPath.GetPostData();
                        foreach (var key in npc.AllKeys)
                        {
                            var filepath = npc[key];
                            stream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
                            var itemStr = string.Format(
                                "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"" +
                                "\r\nContent-Type: application/octet-stream\r\n\r\n",
                                key, Path.GetFileName(filepath));
                            var itemData = requestEncoding.GetBytes(itemStr);
                            stream.Write(itemData, 0, itemData.Length);
                            var fileBytes = File.ReadAllBytes(filepath);
                            stream.Write(fileBytes, 0, fileBytes.Length);
                        }
                    }
                    stream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                    postData = stream.ToArray();
                }
                // ContentLength is set before GetRequestStream, just as in the other POST paths.
                reqProperties.ContentLength = postData.Length;
                using (var stream = reqProperties.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
                // The shared callback completes the request the same way for GET, simple POST and
                // multipart.
                var asyncResult = reqProperties.BeginGetResponse(BeginGetResponseStringCallback, new AsyncContext()
                {
                    Request = reqProperties,
                    ResponseEncoding = responseEncoding,
                    CallbackWhenDone = whenDone,
                    WhenError = whenError
                });
                ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, AsyncTimeoutCallback, reqProperties, reqProperties.Timeout, true);
            }
            catch (WebException webException)
            {
                if (whenError != null)
                    whenError(new HttpError() { InnerException = webException, ErrorMessage = webException.Message, Url = url });
            }
            catch (Exception e)
            {
                if (whenError != null)
                    whenError(new HttpError() { InnerException = e, ErrorMessage = e.Message, Url = url });
            }
        }

        #region 异步回调方法
        /// <summary>
        /// This is the completion routine for all three async methods. It recovers the AsyncContext
        /// passed as state, ends the request, reads the whole response into a string in the chosen
        /// encoding, and passes that string to CallbackWhenDone. It runs when a response arrives,
        /// when the request fails, or after AsyncTimeoutCallback aborts it.
        /// </summary>
        private static void BeginGetResponseStringCallback(IAsyncResult asyncResult)
        {
            // Without an IAsyncResult there is no context to recover, so neither callback is
            // invoked.
            if (asyncResult == null)
                return;
            var asyncContext = (AsyncContext) asyncResult.AsyncState;
            try
            {
                // EndGetResponse rethrows any failure of the request, including an error status
                // code or a cancellation caused by the timeout abort. All of these land in the
                // catch below.
                using (var response = (HttpWebResponse) asyncContext.Request.EndGetResponse(asyncResult))
                {
                    using (var reader = new StreamReader(response.GetResponseStream(), asyncContext.ResponseEncoding))
                    {
                        // whenDone is called while the response and reader are still open and
                        // inside the try. An exception thrown by whenDone is therefore also passed
                        // to WhenError.
                        if (asyncContext.CallbackWhenDone != null)
                            asyncContext.CallbackWhenDone(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                // When the request is aborted after a timeout, it surfaces here as a WebException,
                // not as a separate timeout message. No empty string is delivered to whenDone on
                // failure.
                if (asyncContext.WhenError != null)
                    asyncContext.WhenError(new HttpError()
                        {InnerException = e, ErrorMessage = e.Message, Url = asyncContext.Request.RequestUri.ToString()});
            }
        }

        /// <summary>
        /// This is the state object that travels through BeginGetResponse. It holds the request (so
        /// EndGetResponse can be called on it and its RequestUri read), the response encoding, and
        /// both caller callbacks.
        /// </summary>
        private class AsyncContext
        {
            public HttpWebRequest Request { get; set; }
            public Encoding ResponseEncoding { get; set; }
            public Action<string> CallbackWhenDone { get; set; }
            public Action<HttpError> WhenError { get; set; }
        }
        #endregion
        #endregion 异步的请求

        #region 本辅助类的辅助方法
        /// <summary>
        /// The thread-pool wait calls this with timedOut set to true only when the request's
        /// Timeout passed before its wait handle was signalled. Abort then makes the pending
        /// BeginGetResponse complete with an exception, which BeginGetResponseStringCallback
        /// reports through WhenError.
        /// </summary>
        private static void AsyncTimeoutCallback(object state, bool timedOut)
        {
            var request = state as HttpWebRequest;
            if (timedOut && request != null)
                request.Abort();
        }

        /// <summary>
        /// Installed as ServicePointManager.ServerCertificateValidationCallback for https URLs. It
        /// accepts a server certificate only when no SSL policy errors were reported; a name
        /// mismatch or an untrusted chain makes the request fail with a WebException. Because the
        /// property is global, this decision replaces any callback set elsewhere in the process.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
                                                  SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Copies a stream to its end in 2048-byte chunks, stopping when Read returns 0. The source
        /// is left open, and the caller owns the returned MemoryStream.
        /// </summary>
        private static MemoryStream ReadStreamToMemory(Stream stream)
        {
            var mem = new MemoryStream();
            int size;
            var buffer = new byte[2048];
            while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                mem.Write(buffer, 0, size);
            }
            // The position is rewound so the caller reads the copy from its first byte instead of
            // from the end.
            mem.Position = 0;
            return mem;
        }


        #endregion 本辅助类的辅助方法


        #region 辅助类：FormData
        /// <summary>
        /// 简易的FormData
        /// 请使用SimpleHttpHelper.NewFormData() 生成类.
        /// </summary>
        public class FormData
        {
            /// <summary>
            /// Backs every FormData. Each key holds one value, and the form and multipart builders
            /// enumerate the keys through AllKeys.
            /// </summary>
            private readonly NameValueCollection data = new NameValueCollection();

            /// <summary>
            /// Set replaces an earlier value for the same key instead of adding a second one.
            /// Returning this allows chains such as
            /// NewFormData().AddData("a","1").AddData("b","2").
            /// </summary>
            public FormData AddData(string key, string val)
            {
                data.Set(key, val);
                return this;
            }

            /// <summary>
            /// Returns the instance's own collection, not a copy, so changes made after this call
            /// show up in it.
            /// </summary>
            public NameValueCollection GetPostData()
            {
                return data;
            }
        }
        #endregion
    }
}
