namespace DORDETEC.Info
{
    /// <summary>
    /// df查询到的分区大小(KB)
    /// </summary>
    public class DfInfo
    {
        public DfInfo(string path, int total, int used, int free, int block)
        {
            Total = total;
            Free = free;
        }
        /// <summary>
        /// 总大小
        /// </summary>
        public int Total { get; private set; }
        /// <summary>
        /// 可用大小
        /// </summary>
        public int Free { get; private set; }
    }
}
