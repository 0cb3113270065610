/*
 * Appends timestamped lines to log.txt under Constant.AppDir. Every public method tags its text
 * with a kind and forwards it to Write. Write opens, appends to and closes the file through
 * FSO.WriteFile on each call.
 */
using System;

namespace DORDETEC.Util
{
    /// <summary>
    /// 日志,写入程序目录下的log.txt
    /// </summary>
    public class Log
    {
        public static void Exception(string message)
        {
            Write("Exception", message);
        }

        public static void Exception(Exception ex)
        {
            // Only the message is logged; the stack trace and any inner exception are dropped.
            Write("Exception", ex.Message);
        }

        /// <summary>
        /// 记录adb命令
        /// </summary>
        public static void Doscmd(string command)
        {
            Write("Doscmd", command);
        }

        /// <summary>
        /// 记录shell命令
        /// </summary>
        public static void Shellcmd(string command)
        {
            Write("Shellcmd", command);
        }

        private static void Write(string kind, string text)
        {
            FSO.WriteFile(Constant.AppDir + "log.txt", string.Format("{0} {1} {2}\r\n", Constant.DateNow, kind, text), true);
        }
    }
}
