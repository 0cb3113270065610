namespace DORDETEC.Util.exception
{
    /// <summary>
    /// 非ROOT异常
    /// </summary>
    public class NotRootException : ExceptionBase
    {
        /// <summary>
        /// 设备异常 错误码：1002
        /// </summary>
        public NotRootException() : base(ExceptionCode.E_1002) { }
        /// <summary>
        /// Allows the same exception type to be raised with a code other than E_1002.
        /// </summary>
        public NotRootException(Info.ExceptionCodeInfo codeinfo) : base(codeinfo) { }
    }
}
