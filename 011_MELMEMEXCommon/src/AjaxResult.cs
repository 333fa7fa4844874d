/*
 * Result envelope that page-bound objects serialize to JSON: IsError flags failure, Message is the
 * text to show, and Data holds any payload. Each factory sets only the fields it takes and leaves
 * the rest false or null.
 */
namespace MELMEMEX.Common
{
    /// <summary>
    /// 页面调用返回的 JSON 结构
    /// </summary>
    public class AjaxResult
    {
        public bool IsError { get; set; }

        public string Message { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// A single string argument binds to this overload, so Success("x") sets Message, not Data.
        /// </summary>
        public static AjaxResult Success(string message)
        {
            return new AjaxResult { Message = message };
        }

        public static AjaxResult Success(object data, string message = null)
        {
            return new AjaxResult { Data = data, Message = message };
        }

        /// <summary>
        /// Likewise Error("x") binds here and sets Message; pass two arguments to put something in
        /// Data.
        /// </summary>
        public static AjaxResult Error(string message = null)
        {
            return new AjaxResult { IsError = true, Message = message };
        }

        /// <summary>
        /// data 为错误码或附带数据，如 Error(1, msg)、Error("", msg)
        /// </summary>
        public static AjaxResult Error(object data, string message)
        {
            return new AjaxResult { IsError = true, Data = data, Message = message };
        }
    }
}
