namespace DORDETEC.Info
{
    /// <summary>
    /// vold.fstab中dev_mount的一条挂载信息
    /// </summary>
    public class MountSdcardInfo
    {
        /// <summary>
        /// 标签
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 挂载点,形如 /mnt/sdcard/
        /// </summary>
        public string Mount_Point { get; set; }
        /// <summary>
        /// 分区
        /// </summary>
        public string Part { get; set; }
    }
}
