/*
 * Runs the executable at Constant.DriverExePath with the given arguments. The process is hidden,
 * its three standard streams are redirected and its output is read as UTF-8. The output is
 * collected and returned through Tools.ShellOutput. The start settings and the Process object are
 * static, so all instances share them. A constructor must run before Exec, because only _init
 * creates dpinstConsole.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using DORDETEC.Util;

namespace DORDETEC.Cmd
{
    public class DPInstModel
    {
        /// <summary>
        /// Shared by every instance: it is created once by _init and started again by each Exec
        /// call, so calls that overlap act on the same Process object.
        /// </summary>
        protected static Process dpinstConsole;
        protected static ProcessStartInfo si;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DPInstModel()
        {
            _init();
        }

        /// <summary>
        /// 初始化设置
        /// </summary>
        private static void _init()
        {
            // The settings are built only once, but FileName is set again on every construction,
            // so a changed Constant.DriverExePath takes effect for later calls.
            if (si == null)
            {
                si = new ProcessStartInfo();
                si.UseShellExecute = false;
                si.RedirectStandardOutput = true;
                si.RedirectStandardInput = true;
                si.RedirectStandardError = true;
                si.StandardOutputEncoding = Encoding.UTF8;
                si.CreateNoWindow = true;
                
            }
            si.FileName = Constant.DriverExePath;
            

            if (dpinstConsole == null)
            {
                dpinstConsole = new Process();
                dpinstConsole.StartInfo = si;
                
            }


        }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public string Exec(string command)
        {
            // A command of only whitespace returns an empty string without starting anything; a
            // null command throws at Trim.
            if (command.Trim() == "")
            {
                return string.Empty;
            }
            dpinstConsole.StartInfo.Arguments = command;
            dpinstConsole.StartInfo = si;
            try
            {
                dpinstConsole.Start();

            }
            catch (Exception e)
            {
                // A failed start is logged and passed on to the caller with its own cause.
                Log.Exception("DPInstModel-63:" + e.Message);
                throw;
            }
            // Input is flushed on each write, and then the redirected output is handed to
            // Tools.ShellOutput, which produces the returned text.
            dpinstConsole.StandardInput.AutoFlush = true;
          StreamReader sr = dpinstConsole.StandardOutput;
            var returnstr = Tools.ShellOutput(sr, dpinstConsole, command);
            return returnstr;

        }
    }
}
