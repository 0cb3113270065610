namespace DORDETEC.Util.exception
{
    /// <summary>
    /// 错误码
    /// </summary>
    public class ExceptionCode
    {
        /// <summary>
        /// 手机没有ROOT
        /// </summary>
        public static readonly Info.ExceptionCodeInfo E_1002 = new Info.ExceptionCodeInfo(1002, "手机没有ROOT权限");
        /// <summary>
        /// 网络连接失败
        /// </summary>
        public static readonly Info.ExceptionCodeInfo E_1030 = new Info.ExceptionCodeInfo(1030, "网络连接失败");
    }
}
