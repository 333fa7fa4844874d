namespace MELMEMEX.Model
{
    /// <summary>
    /// Generic envelope for a service call result; entity carries the payload and may be left at
    /// its default when the call fails.
    /// </summary>
    public class ApiResultModel<T>
    {
        public T entity { get; set; }
        /// <summary>
        /// 通讯状态
        /// </summary>
        public bool IsSucceed { get; set; }
        /// <summary>
        /// 通讯状态信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 通讯状态码
        /// </summary>
        public int StatusCode { get; set; }
    }
}
