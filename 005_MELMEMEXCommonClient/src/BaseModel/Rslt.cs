namespace CL.BaseModel
{
    /// <summary>
    /// 业务结果: BizCode 1 is success; 0, also a new result's, an error described by Message (the
    /// callers read BizCode == 0 as failure).
    /// </summary>
    public class Rslt<T>
    {
        public int BizCode { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }

        public bool IsDefaultBizSuccess
        {
            get { return BizCode == 1; }
        }

        public Rslt<T> BizSuccessRslt(string message = null, T data = default(T))
        {
            BizCode = 1;
            Message = message;
            Data = data;
            return this;
        }

        public Rslt<T> BizErrorRslt(string message, T data = default(T))
        {
            BizCode = 0;
            Message = message;
            Data = data;
            return this;
        }
    }
}
