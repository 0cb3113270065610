namespace DORDETEC.Info
{
    /// <summary>
    /// 当前连接设备的信息
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 设备shell的提示符前导符
        /// </summary>
        public string ShellPrefix { get; set; }
    }
}
