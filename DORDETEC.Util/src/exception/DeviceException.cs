/*
 * Raises a device error with a given code, passed unchanged to ExceptionBase.
 */
namespace DORDETEC.Util.exception
{
    /// <summary>
    /// 无法挂载到设备异常
    /// </summary>
    public class DeviceException : ExceptionBase
    {
        public DeviceException(Info.ExceptionCodeInfo codeinfo) : base(codeinfo) {}
    }
}
