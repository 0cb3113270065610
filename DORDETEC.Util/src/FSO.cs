using System.IO;
using System.Text;

namespace DORDETEC.Util
{
    /// <summary>
    /// 文件系统操作
    /// </summary>
    public class FSO
    {
        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="text">内容</param>
        /// <param name="append">是否追加</param>
        public static void WriteFile(string path, string text, bool append)
        {
            using (StreamWriter sw = new StreamWriter(path, append, Encoding.UTF8))
            {
                sw.Write(text);
            }
        }
    }
}
