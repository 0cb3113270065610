/*
 * Keeps the adb and fastboot process objects in static fields, so every wrapper instance drives
 * the same consoles. Each constructor calls _init, which builds one redirected, windowless start
 * info, points it at the adb.exe chosen by AdbServerPath and attaches it to the shell and command
 * consoles. A fastboot console with its own start info is added once the static Fastboot flag is
 * set. AdbServerPath asks AdbExistProcess, which parses netstat output from cmd.exe for the
 * process on Constant.AdbPort, and falls back to adb.exe in Constant.AppDir.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using DORDETEC.Util;

namespace DORDETEC.Cmd
{
    public class Cmdbase
    {
        public Cmdbase()
        {
            _init();
        }
        /// <summary>
        /// Sets the shared static flag before _init so the fastboot console is created on this
        /// call; the flag then stays set for every later instance of any subclass.
        /// </summary>
        public Cmdbase(bool isfastboot)
        {
            Fastboot = isfastboot;
            _init();
        }
        /// <summary>
        /// The process objects are created only on the first call, but FileName is resolved again
        /// on each construction, which reruns the netstat lookup. shellConsole and commandConsole
        /// hold the same si object, so an Arguments change made through one applies to both.
        /// </summary>
        private static void _init()
        {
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

            if (si != null)
            {
                si.FileName = AdbServerPath();
            }

            if (shellConsole == null)
            {
                shellConsole = new Process();
                shellConsole.StartInfo = si;
            }
            if (commandConsole == null)
            {
                commandConsole = new Process();
                commandConsole.StartInfo = si;
            }
            if (Fastboot && fastbootConsole == null)
            {
                fastbootConsole = new Process();
                // fastboot.exe gets a start info of its own, so the adb consoles keep adb.exe.
                fastbootConsole.StartInfo = new ProcessStartInfo(Constant.AppDir + @"fastboot.exe") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8, CreateNoWindow = true };
            }
        }

        protected static Process commandConsole;
        protected static Process shellConsole;
        protected static Process fastbootConsole;
        protected static ProcessStartInfo si;
        protected static Process adbProcess;

        #region 静态变量


        private static bool fastboot = false;
        protected static bool Fastboot
        {
            get
            {
                return fastboot;
            }
            set
            {
                fastboot = value;
            }
        }
        #endregion

        #region 公共方法

        ///<summary> 
        /// 查找正在运行的adb.exe路径,360手机助手中的adb.exe除外
        ///</summary> 
        public static string AdbServerPath()
        {
            string adbpath = string.Empty;
            Process ps = AdbExistProcess();

            // MainModule can throw for a process that cannot be inspected. The empty catch then
            // leaves the path empty, so the adb.exe in Constant.AppDir is used, as it also is for
            // a path containing a \360\ segment.
            try
            {
                if (ps != null)
                {
                    adbpath = ps.MainModule.FileName;
                }
                if (adbpath.Contains(@"\360\"))
                {
                    adbpath = string.Empty;
                }
            }
            catch (Exception)
            {
            }
            if (string.IsNullOrEmpty(adbpath))
            {
                adbpath = Constant.AppDir + "adb.exe";
            }
            return adbpath;
        }


        public static Process AdbExistProcess()
        {
            Process process = null;
            int pid = 0;
            Process p = null;
            string theOutput = string.Empty;
            try
            {
                p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // The format overload puts Constant.AdbPort into the findstr filter. The trailing
                // exit ends cmd.exe, which closes its output so the read loop below finishes.
                p.StandardInput.WriteLine("netstat -ano | findstr \"{0}\"", Constant.AdbPort);
                p.StandardInput.WriteLine("exit");
                Regex regex = new Regex(@"\s+", RegexOptions.Compiled);
                string AdbPortkey = ":" + Convert.ToString(Constant.AdbPort);
                while ((theOutput = p.StandardOutput.ReadLine()) != null)
                {
                    theOutput = theOutput.Trim();
                    if (theOutput.StartsWith("TCP", StringComparison.OrdinalIgnoreCase))
                    {
                        theOutput = regex.Replace(theOutput, ",");
                        var linestr = theOutput.Split(',');
                        if (linestr[1].EndsWith(AdbPortkey))
                        {
                            pid = Tools.ToInt(linestr[4]);
                            if (pid > 0)
                            {
                                break;
                            }
                        }
                    }
                    else if (theOutput.StartsWith("UDP", StringComparison.OrdinalIgnoreCase))
                    {
                        theOutput = regex.Replace(theOutput, ",");
                        var linestr = theOutput.Split(',');
                        if (linestr[1].EndsWith(AdbPortkey))
                        {
                            pid = Tools.ToInt(linestr[3]);
                            if (pid > 0)
                            {
                                break;
                            }
                        }
                    }
                }
                p.Close();
                p.Dispose();
                if (pid > 0)
                {
                    process = Process.GetProcessById(pid);
                }
            }
            catch (Exception ex)
            {
                pid = 0;
                process = null;
                Log.Exception(ex);
            }
            return process;
        }

        private static Process GetExistProcess(string filename)
        {
            Process process = new Process();
            return process;
        }

        #endregion

        #region 公共方法

        /// <summary> 
        /// 销毁dos和shell线程
        /// </summary> 
        public void CloseAll()
        {
            // Kill throws for a console that was never started or has already exited. Separate try
            // blocks let the shell console still be killed when the first Kill fails. The fastboot
            // console is not touched here.
            try
            {
                commandConsole.Kill();
            }
            catch (Exception ex)
            {
            }
            try
            {
                shellConsole.Kill();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

    }
}
