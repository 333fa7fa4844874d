/*
 * Wraps each command of the native AI scale library as a typed method. Each command method builds
 * an anonymous object whose type field names the command, serializes it with Json.NET, and hands
 * it to callAPI. callAPI copies the text into unmanaged memory through bufPost, calls
 * AIScale.AIScaleAPI, reads the reply and frees the request buffer. The reply is deserialized into
 * AIResult: code "1" means success and msg is passed back through an out parameter. The class has
 * no fields, so calls share no managed state, and the comment block above bufPost shows an example
 * request for each command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace TALVITOR.Hardware.AI
{
    public class AIScaleAPI
    {
        // storeno初始化开店，门店编号扫秤编号，密码
        //{"type":"initPre","modelPath":"model","storeno":"001","scaleNo":"001","pwd":"123456"}
        //返回 { "code":"1","msg":"this is a msg","result":[{"label":"label","similarity":99.88}]}   
        //{"type":"gallery","storeno":"001","imgPath":"path/to/picture.jpg","label":"label","labelcount":1,"pxy":{"http":"http","https":"https"},"token":1234567890}
        //{"type":"predict","storeno":"001","imgPath":"path/to/picture.jpg","topk":1,"pxy":{},"token":1234567890}
        //{"type":"query","storeno":"001","label":"label"}
        //{"type":"delete_img","storeno":"001","imgId":"1234"}
        //{"type":"delete_label","storeno":"001","label":"label"}
        //{"type":"delete_all","storeno":"001"}

        //{"type":"SDK_version"}


        //{"type":"update"}
        //{"type":"uploadimg","imgPath":"path/to/picture.jpg","pluNo":"888" }   pluNo  商品编码

        //{"type":"update_time_cost"}
        //{"type":"update_progress"}

        //{"type":"upload_data","pwd":"123456","labels":"label;label","groupNo":"1","userName":"name"}
        //{"type":"query_data","storeno":"001","scaleNo":"001","groupNo":"1"}
        //{"type":"download_data","storeno":"001","scaleNo":"001","groupNo":"1","version":"1.0","labels":"label;label"}
        //{"type":"delete_data","groupNo":"1","version":"1"}
        //{"type":"download_standard","labels":"label;label"}

        //{ "type":"data_cleansing","pwd":"123456","labels":"label;label","groupNo":"1","userName":"name"}
        //{"type":"data_cleaned_download","groupNo":"1"}
        public IntPtr bufPost(string postStr)
        {
            byte[] bytes = null;
            // The request is sent as UTF-8, so a non-ASCII character such as a Chinese label takes
            // three bytes and counts three times toward the allocation below.
            bytes = Encoding.UTF8.GetBytes(postStr);
            // One extra byte for the terminating zero, since the native side reads a C string. The
            // block is never freed here; callAPI frees it after the native call. Example: "{}" is 2
            // UTF-8 bytes, so 3 are allocated.
            IntPtr intPtr = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, intPtr, bytes.Length);
            Marshal.WriteByte(intPtr, bytes.Length, 0);
            return intPtr;
        }

        /// <summary>
        /// Single path to the native library for all command methods: allocate the request, call
        /// AIScaleAPI, convert the returned pointer to a string, then free the request.
        /// </summary>
        private string callAPI(string para)
        {
            IntPtr buf = bufPost(para);
            try
            {
                // The reply is read as an ANSI string up to its first zero byte. Only the request
                // buffer is released here; the returned pointer is read but not freed.
                return Marshal.PtrToStringAnsi(AIScale.AIScaleAPI(buf));
            }
            finally
            {
                // The finally block frees the buffer even when the native call or the string read
                // throws, so no request memory is left behind on failure.
                Marshal.FreeHGlobal(buf);
            }
        }

        /// <summary>
        /// 初始化
        /// result
        ///0==初始化成功
        ///1==已初始化
        ///2==未知原因初始化失败
        /// </summary>
        /// <param name="modelPath">模型路径</param>
        /// <param name="strstoreno">店编号</param>
        /// <param name="scaleNo">扫秤编号</param>
        /// <param name="pwd">密码</param>
        /// <param name="msg">msg</param>
        public bool initPre(string modelPath,string strstoreno,string scaleNo, string pwd, out string msg)
        {
            // Anonymous property names become the JSON keys, so strstoreno is sent under the key
            // storeno.
            string para = JsonConvert.SerializeObject(new { type = "initPre", modelPath = modelPath, storeno = strstoreno, scaleNo = scaleNo, pwd = pwd });
            try
            {
                // The native call and the parse sit inside the try, so a failing call, a null
                // reply or text that is not valid AIResult JSON ends in the catch with a false
                // result.
                string error = callAPI(para);
                AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
                // msg always begins with a digit and a comma. Any code other than "1" or "2" keeps
                // the "0," prefix; for example {"code":"2","msg":"x"} yields "2,x" and false, and
                // only code "1" returns true.
                msg = "0," + aiResult.msg;
                if (aiResult.code == "1")
                {
                    msg = "1," + aiResult.msg;
                    return true;
                }
                else if (aiResult.code == "2")
                {
                    msg = "2," + aiResult.msg;
                }
                return false;
            }
            catch (Exception e)
            {
                // Exceptions also use the "0," prefix, so callers cannot tell them apart from an
                // unknown reply code by the prefix alone.
                msg = "0," + e.Message;
                return false;
            }
        }


        /// <summary>
        /// 预录数据
        /// </summary>
        public bool gallery(string strstoreno, string imgPath, string label, int labelcount, string pxy, string token, out string msg)
        {
            // pxy is parsed into a JSON token so it is embedded as a nested object, not an escaped
            // string: "{\"http\":\"http\"}" becomes "pxy":{"http":"http"}. This parse is outside
            // the try, so invalid pxy JSON throws to the caller.
            object pxys = JsonConvert.DeserializeObject(pxy);
            string para = JsonConvert.SerializeObject(new { type = "gallery", storeno = strstoreno, imgPath = imgPath, label = label, labelcount = labelcount, pxy = pxys, token = token });
            try
            {
                string error = callAPI(para);
                AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
                // Unlike initPre, msg carries the library text without a numeric prefix, and an
                // exception yields just its message.
                msg = aiResult.msg;
                if (aiResult.code == "1")
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return false;
            }
        }

        public bool predict(string strstoreno, string imgPath, int topk, string pxy, string token, out string data, out string msg)
        {
            object pxys = JsonConvert.DeserializeObject(pxy);
            string para = JsonConvert.SerializeObject(new { type = "predict", storeno = strstoreno, imgPath = imgPath, topk = topk, pxy = pxys, token = token }); ;

            // predict has no try block, so a failed native call or an unparsable reply throws to
            // the caller, and the out values are not set.
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            // data is the whole reply re-serialized with default settings, so absent fields appear
            // as null, e.g. "result":null alongside "code" and "msg".
            data = JsonConvert.SerializeObject(aiResult);
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据label查询数据
        /// </summary>
        public bool query(string strstoreno, string label, out string data, out string msg)
        {
            string para = JsonConvert.SerializeObject(new { type = "query", storeno = strstoreno, label = label });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            // Null fields are dropped here, so a reply without result or Data gives data such as
            // {"code":"1","msg":"m","progress":0.0} with no null entries.
            data = JsonConvert.SerializeObject(aiResult,Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除单条记录
        /// </summary>
        public bool delete_img(string strstoreno, string imgId, out string msg)
        {
            // imgId is a string, so it is sent quoted, as "imgId":"1234".
            string para = JsonConvert.SerializeObject(new { type = "delete_img", storeno = strstoreno, imgId = imgId });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据label删除数据
        /// </summary>
        public bool delete_label(string strstoreno, string label, out string msg)
        {
            string para = JsonConvert.SerializeObject(new { type = "delete_label", storeno = strstoreno, label = label });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除当前商户下所有数据
        /// </summary>
        public bool delete_all(string strstoreno, out string msg)
        {
            // The request carries only the store number, so the command covers everything stored
            // under that store.
            string para = JsonConvert.SerializeObject(new { type = "delete_all", storeno = strstoreno });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;

        }


        /// <summary>
        /// 更新模型
        /// 更新预录图片识别特征
        /// </summary>
        /// <param name="msg">msg</param>
        public bool update(out string msg)
        {
            // The request holds only the type field; no store or scale number is sent.
            string para = JsonConvert.SerializeObject(new { type = "update" });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        public bool uploadimg(string imgPath, string pluNo, out string msg)
        {
            // pluNo is passed through unchanged as the product code for the image.
            string para = JsonConvert.SerializeObject(new { type = "uploadimg", imgPath = imgPath, pluNo = pluNo });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        public bool update_time_cost(out string msg)
        {
            // Only the reply's code and msg are read, so any timing the library reports reaches
            // the caller only through msg.
            string para = JsonConvert.SerializeObject(new { type = "update_time_cost" });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        public bool update_progress(out double progress, out string msg)
        {
            string para = JsonConvert.SerializeObject(new { type = "update_progress" });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            // progress is copied before the code check, so it is returned on failure too, and it
            // is 0 when the reply omits it.
            progress = aiResult.progress;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 用户手动调用上传数据。选择包含多个标签的预录数据和一个标签。
        /// </summary>
        /// <param name="username">服务端名称</param>
        /// <param name="pwd">服务端密码</param>
        /// <param name="labels">本机包含多个标签，以“;”分割</param>
        /// <param name="groupNo">数据分组</param>
        public bool upload_data(string username, string pwd, string labels, string groupNo, out string msg)
        {
            // The username parameter is sent under the key userName; parameter order does not
            // affect the JSON.
            string para = JsonConvert.SerializeObject(new { type = "upload_data", labels = labels, groupNo = groupNo, userName = username, pwd = pwd });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询上传到服务端的符合条件的数据
        /// </summary>
        public bool query_data(string strstoreno, string scaleNo, string groupNo, out List<SelectItem> data, out string msg)
        {
            string para = JsonConvert.SerializeObject(new { type = "query_data", storeno = strstoreno, scaleNo = scaleNo, groupNo = groupNo });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            // On success the reply's Data list must be non-null, since the loop below enumerates
            // it directly.
            List<string> resultlist = aiResult.Data;
            if (aiResult.code == "1")
            {
                List<SelectItem> dataitem = new List<SelectItem>();
                foreach (string s in resultlist)
                {
                    // Each string becomes both key and value, so ["1.0","1.1"] yields two items
                    // with key == value and an empty remark.
                    dataitem.Add(new SelectItem() { key = s.ToString(), value = s.ToString() });
                }
                data = dataitem;
                return true;
            }
            // On any code other than "1", data is null rather than an empty list.
            data = null;
            return false;
        }

        /// <summary>
        /// 查询上传的数据
        /// </summary>
        /// <param name="strstoreno">店编号</param>
        /// <param name="scaleNo">秤编号</param>
        /// <param name="groupNo">数据组编号</param>
        /// <param name="version">version</param>
        /// <param name="labels">多个标签，分割</param>
        public bool download_data(string strstoreno, string scaleNo, string groupNo, string version, string labels, out string msg)
        {
            // labels is one string; the example request above joins several labels with ";".
            string para = JsonConvert.SerializeObject(new { type = "download_data", storeno = strstoreno, scaleNo = scaleNo, groupNo = groupNo, version = version, labels = labels });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除上传的数据
        /// </summary>
        public bool delete_data(string groupNo, string version, out string msg)
        {
            // The request names only the group and version, with no store or scale number.
            string para = JsonConvert.SerializeObject(new { type = "delete_data", groupNo = groupNo, version = version });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 下载所有labels中的标准图片
        /// </summary>
        public bool download_standard(string labels, out string msg)
        {
            // labels uses the same ";"-joined form as download_data.
            string para = JsonConvert.SerializeObject(new { type = "download_standard", labels = labels });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  查询sdk版本
        /// </summary>
        /// <param name="data">返回实际数据</param>
        /// <param name="msg">返回提示信息</param>
        public bool SDK_version(out string data, out string msg)
        {
            string para = JsonConvert.SerializeObject(new { type = "SDK_version" });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            // The full reply, nulls included, is returned in data, so the version field can be
            // read from it.
            data = JsonConvert.SerializeObject(aiResult);
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        public bool data_cleansing(string username, string pwd, string labels, string groupNo, out string msg)
        {
            // Sends the same fields as upload_data; only the type value differs.
            string para = JsonConvert.SerializeObject(new { type = "data_cleansing", labels = labels, groupNo = groupNo, userName = username, pwd = pwd });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }


        public bool data_cleaned_download(string groupNo, out string msg)
        {
            // Only the group number is sent; the outcome is reported solely through code and msg.
            string para = JsonConvert.SerializeObject(new { type = "data_cleaned_download", groupNo = groupNo });
            string error = callAPI(para);
            AIResult aiResult = JsonConvert.DeserializeObject<AIResult>(error);
            msg = aiResult.msg;
            if (aiResult.code == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// List entry produced by query_data; the constructor fills every property with an empty
        /// string, so none of them is null.
        /// </summary>
        public class SelectItem
        {
            public SelectItem()
            {
                // With these defaults, a SelectItem that is never filled in serializes with "" in
                // place of null.
                key = string.Empty;
                value = string.Empty;
                remark = string.Empty;
            }
            public string key { get; set; }
            public string value { get; set; }
            public string remark { get; set; }
        }
    }
}
