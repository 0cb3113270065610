namespace DORDETEC.Info
{
    /// <summary>
    /// 手机本体信息
    /// </summary>
    public class PhoneInfo
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        public int Pid { get; set; }
        /// <summary>
        /// 是否查询外置存储卡的挂载点
        /// </summary>
        public bool CheckSdcardPath { get; set; }
    }
}
