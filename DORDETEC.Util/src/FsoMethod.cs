namespace DORDETEC.Util
{
    /// <summary>
    /// 文件系统操作的类型
    /// </summary>
    public enum FsoMethod
    {
        /// <summary>
        /// Selects whether an operation covers folders, files or both.
        /// </summary>
        Folder,    //文件夹
        File,         //文件
        All          //所有
    }
}
