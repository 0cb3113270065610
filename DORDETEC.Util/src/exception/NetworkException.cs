/*
 * Network error built from code E_1030 by default, or from a given ExceptionCodeInfo.
 */
namespace DORDETEC.Util.exception
{
    public class NetworkException : ExceptionBase
    {
        public NetworkException() : base(ExceptionCode.E_1030) { }
        public NetworkException(Info.ExceptionCodeInfo codeinfo) : base(codeinfo) { }
    }
}
