namespace DORDETEC.Cmd
{
    /// <summary>
    /// 设备状态
    /// </summary>
    public enum DeviceState
    {
        Normal = 1, //连接正常
        OffLine = 2,//offline
        NoDrive = 3,//无驱动
        /// <summary>
        /// Error is 0, so a default DeviceState value means Error.
        /// </summary>
        Error = 0,   //连续失败无返回

    }
    /// <summary>
    /// 重新挂mount
    /// https://support.google.com/android/forum/AAAAjn0TuA0U9Ed8cw6hcc/?hl=zh-Hans&gpf=%2Fforum%2Fsearchresults%3Fq%3Dremount%2520system%2520partition
    /// adb remount
    /// </summary>
    public enum RemountType
    {
        RW = 0,//挂载为可读可写
        R = 1,//挂载为只读
        W = 2,//挂载为只写
    }

    public enum ChmodType
    {
        /// <summary>
        /// Values are the octal chmod modes written as decimal numbers, so they read as mode text
        /// and do not hold the actual bits.
        /// </summary>
        Super = 777,
        General = 755,
        Lower = 555,
    }
}
