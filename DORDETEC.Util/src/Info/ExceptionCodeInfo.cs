namespace DORDETEC.Info
{
    /// <summary>
    /// 错误码及其信息
    /// </summary>
    public class ExceptionCodeInfo
    {
        public ExceptionCodeInfo(int code, string message)
        {
            Code = code;
            Message = message;
        }
        /// <summary>
        /// 错误码
        /// </summary>
        public int Code { get; private set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; private set; }
    }
}
