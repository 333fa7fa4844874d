namespace MELMEMEX.Model
{
    /// <summary>
    /// Result from the card service; unlike ApiResultModel, Data is a raw string the caller must
    /// parse itself.
    /// </summary>
    public class ApiResultModel2<T>
    {
        /// <summary>
        /// 通卡返回的标识
        /// </summary>
        public string AccessCode { get; set; }

        /// <summary>
        /// 通卡业务返回码
        /// </summary>
        public string BizCode { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 是否成功返回
        /// </summary>
        public bool IsDefaultBizSuccess { get; set; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public string Data { get; set; }
    }
}
