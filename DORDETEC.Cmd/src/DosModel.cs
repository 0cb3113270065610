/*
 * Drives a command-line tool with verbs such as devices, push, pull, install and reboot, using the
 * inherited commandConsole process and its si settings, and turns the tool's text output into
 * results. Every call goes through Exec(command, useshell). That method kills any earlier run,
 * restarts the process with new arguments, can prefix "shell ", writes an echo marker and reads
 * the output through Tools.ShellOutput. Cat, Getprop, Df and GetDeviceState parse that text. Push
 * calls Df before sending, and Df hands any request other than "d" to a ShellModel. One process is
 * reused per instance, so calls on an instance must not overlap.
 */
using System;
using System.IO;
using DORDETEC.Info;
using DORDETEC.Util;
using System.Text.RegularExpressions;

namespace DORDETEC.Cmd
{
    /// <summary>
    /// adb 模块
    /// </summary>
    public class DosModel : Cmdbase
    {
        public DosModel()
        {

        }

        /// <summary>
        /// 关闭cmd的process窗体
        /// </summary>
        public void Close()
        {
            // Kill throws when no process has started or it has already exited; the empty catch
            // lets Exec call Close before every run.
            try
            {
                commandConsole.Kill();
                commandConsole.Close();
            }
            catch (Exception)
            {
            }
        }

        public string Exec(string command)
        {
            // The one-argument form never adds the shell prefix.
            return Exec(command, false);
        }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public string Exec(string command, bool useshell)
        {
            StreamReader sr;
            // 如果是空命令，则退出
            if (command.Trim() == "")
            {
                return string.Empty;
            }

            if (useshell)
            {
                // With useshell, for example "cat x" becomes "shell cat x".
                command = "shell " + command;
            }
            //关闭之前的命令进程
            Close();
            //重新启动命令进程
            commandConsole.StartInfo.Arguments = command;
            commandConsole.StartInfo = si;
            commandConsole.Start();

            commandConsole.StandardInput.AutoFlush = true;
            // A known marker line is echoed into stdin; Tools.ShellOutput reads the output stream
            // of this process. A command that has already exited has closed its stdin, and the
            // line is then dropped.
            try
            {
                commandConsole.StandardInput.WriteLine("echo " + Constant.DosHash);
            }
            catch (IOException)
            {
            }
            sr = commandConsole.StandardOutput;
            var returnstr = Tools.ShellOutput(sr, commandConsole, command);
            // The command is logged only after its output has been read.
            Log.Doscmd(command);
            return returnstr;
        }
        /// <summary>
        /// 类似linux中的cat命令
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string Cat(string path)
        {

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            // The path is quoted, so "/a b" runs as shell cat "/a b" and keeps its space.
            string commandstring = string.Format("cat \"{0}\" ", path);
            return Exec(commandstring, true);
        }

        /// <summary>
        /// 查询手机电量
        /// </summary>
        /// <returns></returns>
        public int Battery()
        {
            // The lowercase battery path is read first. The capitalized Battery path is tried only
            // when that read gives zero or less, and its value is returned even if it is also
            // zero.
            int bat = Tools.ToInt(Cat("/sys/class/power_supply/battery/capacity"));
            if (bat <= 0)
            {
                bat = Tools.ToInt(Cat("/sys/class/power_supply/Battery/capacity"));
            }
            return bat;

        }

        /// <summary>
        /// 将手机上的文件pull到电脑上
        /// </summary>
        /// <param name="from">源文件</param>
        /// <param name="to">目标文件</param>
        /// <returns></returns>
        public bool Pull(string from, string to)
        {
            string command = string.Format("pull \"{0}\" \"{1}\"", from, to);
            // The output text is dropped; the result comes from the exit code alone.
            Exec(command);
            // adb answers a failed pull with a non-zero exit code; its message may go to stderr.
            return commandConsole.ExitCode == 0;

        }

        /// <summary>
        /// 将电脑上的文件push到手机上
        /// [push] 不支持大于200M的文件
        /// </summary>
        /// <param name="from">源文件</param>
        /// <param name="to">目标文件</param>
        /// <returns></returns>
        public bool Push(string from, string to, out string message)
        {


            // Example: to = "/sdcard/DCIM/a.jpg" gives toarr = ["sdcard", "DCIM", "a.jpg"], so
            // mount starts as "sdcard".
            string[] toarr = to.Trim('/').Split('/');

            string mount = toarr[0];
            foreach (var mountinfo in Constant.SdcardMountList)
            {
                // An entry is chosen when its Mount_Point occurs anywhere in the slash-led target
                // and the target has more than one segment. The last matching entry in
                // SdcardMountList wins.
                if (("/" + to.TrimStart('/')).Contains(mountinfo.Mount_Point) && toarr.Length > 1)
                {
                    mount = mountinfo.Mount_Point.Trim('/');
                }
            }
            // The "d" flag makes Df run df here instead of passing the request to ShellModel.
            var mountfree = Df("/" + mount, "d");
            int size = Tools.GetFileSize(from);
            // The checks run in this order: a missing or empty source is reported first, then a
            // missing partition, then too little space, and each returns false with a message.
            if (size == 0)
            {
                message = "文件不存在或是空文件";
                return false;
            }
            if (mountfree == null)
            {
                message = "目标分区不存在";
                return false;
            }
            if (mountfree.Free <= size)
            {
                message = "目标分区空间不足以存放源文件";
                return false;
            }

            string command = string.Format("push \"{0}\" \"{1}\" ", from, to);
            string str = Exec(command);
            // Once the checks pass, true is returned whatever the push prints; the printed text
            // goes back in message.
            message = str;
            return true;
        }


        /// <summary>
        /// 获取系统系统属性值
        /// </summary>
        /// <param name="propname">属性名</param>
        /// <param name="props">属性值列表，键值对中间用"=" 比如：a=b
        /// 格式为：a=b\nc=d如果为空则用命令行查</param>
        /// <returns></returns>
        public string Getprop(string propname, string props)
        {
            string command = string.Format("getprop {0}", propname);
            // The device's value wins. props is parsed only when the command prints nothing, and
            // in that case props must not be null.
            string str = Exec(command, true).Trim();
            if (str == "")
            {
                var proparr = props.Replace("\r", "").Split('\n');
                for (int i = 0; i < proparr.Length; i++)
                {
                    // Only the text between the first and second "=" is used, so the line "a=b=c"
                    // gives "b" for key "a". The first line whose key matches ends the search.
                    var keyvalue = proparr[i].Split('=');
                    if (keyvalue == null || keyvalue.Length < 2)
                    {
                        continue;
                    }
                    if (keyvalue[0] == propname)
                    {
                        str = keyvalue[1];
                        break;
                    }

                }
            }
            return str;
        }

        /// <summary>
        /// 判断该系统中是否有SD卡(手机机身内存和内存卡)
        /// </summary>
        /// <param name="dfinfo"></param>
        /// <returns></returns>
        public bool HasSdcard(ref DfInfo dfinfo)
        {
            // dfinfo is overwritten even when false is returned, and it may be set to null.
            dfinfo = Df(Constant.SdCard.TrimEnd('/'), "d");
            if (dfinfo != null && dfinfo.Total > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// adb df 查询分区状态
        /// </summary>
        /// <returns></returns> 
        public DfInfo Df(string path)
        {
            // An empty param is not "d", so this overload always uses ShellModel.Df.
            return Df(path, "");
        }

        /// <summary>
        /// shell df 路径 [参数[-h人性化输出|-k以k为单位|-m以m为单位|-H以1000为换算]] 
        /// shell df参考 http://tech.chinaunix.net/a/android/2010/0123/1278552.shtml
        /// </summary>
        /// <param name="path"></param>
        /// <param name="param"></param>
        public DfInfo Df(string path, string param)
        {
            // Any param other than "d" is passed to a new ShellModel; "d" only marks that df runs
            // through this class.
            if (param != "d")
            {
                ShellModel shell = Instance.CreateShellModel();
                return shell.Df(path, param);
            }
            // Here param is always "d", so it is cleared, and the command becomes for example "df
            // /sdcard" with no flag.
            param = param == "d" ? "" : param;
            string command = string.Format("df {0} {1}", param, path);
            string resultstr = Exec(command, true).Trim();
            string regex = @"No such file or directory";
            DfInfo result = null;
            Match ma = Regex.Match(resultstr, regex, RegexOptions.IgnoreCase);

            // Any not-found text in the output gives null rather than a partial DfInfo.
            if (ma.Success)
            {
                return result;
            }
            bool isShellModelOid = false;
            char symbol = '\u0001';
            if (resultstr.Contains("\r\n"))
            {
                // 跳过未被shell调起的错误，命令会被重复输入，形如：
                // 已拒绝访问。 No such file or directory df /storage
                // 命令输出\r\n
                // total used free ...
                var tmpresult = resultstr.Replace("\r\n", symbol.ToString()).Split(symbol);
                if (tmpresult.Length > 1)
                {
                    // Only the text after the last CRLF is kept, and the flag turns on the loosest
                    // pattern below.
                    resultstr = tmpresult[tmpresult.Length - 1];
                    isShellModelOid = true;
                }
            }
            // shell df mountpoint：
            // /dev/block/platform/s3c-sdhci.0/by-name/DATAFS: 166207488 total, 153529704 used, 9565344 available, block size 4096

            regex = @"\/.*:(?<total>.*)total,(?<used>.*)used,(?<free>.*)available.*block.*size(?<block>[\s\d]+)";
            // For the sample line above, the groups capture " 166207488 ", " 153529704 ", "
            // 9565344 " and " 4096", spaces included.
            ma = Regex.Match(resultstr, regex, RegexOptions.IgnoreCase);

            if (!ma.Success)
            {
                // shell df -h mountpoint：
                // Filesystem     Size  Used  Free  Blksize
                // /dev/block/platform/s3c-sdhci.0/by-name/DATAFS:
                //                158M  146M    9M  4096

                regex = @"Filesystem\s*Size\s*Used\s*Free\s*Blksize";

                Match ma1 = Regex.Match(resultstr, regex, RegexOptions.IgnoreCase);
                // This is tried only when the header row is present. It needs the escaped path
                // followed by four letter-and-digit tokens, so values with dots such as 2.7G fail
                // here.
                if (ma1.Success)
                {
                    regex = string.Format(@"{0}\s+(?<total>[0-9a-zA-Z]+)\s+(?<used>[0-9a-zA-Z]+)\s+(?<free>[0-9a-zA-Z]+)\s+(?<block>[0-9a-zA-Z]+)", Tools.RegexToString(path));
                    ma = Regex.Match(resultstr, regex, RegexOptions.IgnoreCase);
                }
            }

            if (!ma.Success && isShellModelOid)
            {
                //Filesystem               Size     Used     Free   Blksize
                ///storage:               2.7G    17.4M     2.7G    512
                regex = @"\s+(?<total>[0-9a-zA-Z.]+)\s+(?<used>[0-9a-zA-Z.]+)\s+(?<free>[0-9a-zA-Z.]+)\s+(?<block>[0-9a-zA-Z.]+)";

                // The first four tokens that follow whitespace are taken, and dots are allowed.
                // For example "/storage:  2.7G  17.4M  2.7G  512" gives total 2.7G, used 17.4M,
                // free 2.7G and block 512.
                ma = Regex.Match(resultstr, regex, RegexOptions.IgnoreCase);
            }
            if (ma.Success)
            {
                // Each captured text is converted by Tools.GetSizeByOutput. DfInfo records the
                // requested path, not the device name printed in the output.
                int total = Tools.GetSizeByOutput(ma.Groups["total"].Value);
                int used = Tools.GetSizeByOutput(ma.Groups["used"].Value);
                int free = Tools.GetSizeByOutput(ma.Groups["free"].Value);
                int block = Tools.GetSizeByOutput(ma.Groups["block"].Value);
                result = new DfInfo(path, total, used, free, block);
            }

            return result;
        }
        /// <summary>
        /// 重启服务端
        /// </summary>
        /// <returns></returns>
        public bool Restart()
        {
            string command = "start-server";

            string str = Exec(command).Trim();
            // Empty output also counts as success, and the message check ignores case.
            return str == "" || str.ToLower().Contains("daemon started successfully");
        }
        /// <summary>
        /// 停止服务端
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            string command = "kill-server";
            Exec(command);
            // Always true; the output of kill-server is not checked.
            return true;
        }
        /// <summary>
        /// 重新启动手机
        /// </summary>
        /// <returns></returns>
        public string Reboot()
        {
            return Exec("reboot");
        }
        /// <summary>
        /// 将手机进入刷机模式
        /// </summary>
        /// <returns></returns>
        public string RebootRecovery(PhoneInfo phoneinfo)
        {
            if (phoneinfo != null)
            {
                // Devices whose Pid is 14959 are sent to recovery by writing boot-recovery to a
                // block device as root and then rebooting, instead of using reboot recovery.
                if (phoneinfo.Pid == 14959)
                {
                    return Exec("su -c \"echo -n boot-recovery | busybox dd of=/dev/block/mmcblk0p5 count=1 conv=sync ; sync; reboot\"", true);
                }
            }

            return Exec("reboot recovery");
        }
        /// <summary>
        /// 将手机进入快速刷机模式
        /// </summary>
        /// <returns></returns>
        public string RebootBootloader()
        {
            return Exec("reboot bootloader");
        }
        /// <summary>
        /// 返回手机是否连接本系统
        /// </summary>
        public bool Hasdrive
        {
            get
            {
                // Each read of Hasdrive, IsOffLine or IsNormalOs runs the devices command again;
                // Hasdrive and IsNormalOs give the same answer.
                DeviceState state = GetDeviceState();
                return state == DeviceState.Normal;
            }
        }
        /// <summary>
        /// 返回电脑是否连接成功
        /// </summary>
        public bool IsOffLine
        {
            get
            {
                DeviceState state = GetDeviceState();
                return state == DeviceState.OffLine;
            }
        }

        //device:连接正常
        //offline:offline
        //unauthorized: 未授权的设备
        public bool IsNormalOs
        {
            get
            {
                DeviceState state = GetDeviceState();
                return state == DeviceState.Normal;
            }
        }

        /// <summary>
        /// 获取手机状态
        /// </summary>
        /// <returns></returns>
        public DeviceState GetDeviceState()
        {
            string state = Exec("devices").Trim();
            // Output that is not empty and holds nothing besides the header, in any letter case,
            // means no device is listed.
            if (!string.IsNullOrEmpty(state) && state.ToLower().Replace("list of devices attached", "").Replace("\r", "").Replace("\n", "").Trim() == "")
            {
                //list of devices attached
                return DeviceState.NoDrive;
            }
            //SFSZ2OI18RV1HKBB device
            //SFSZ2OI18RV1HKBB offline

            if (state.Contains("\tdevice"))
            {
                // This is checked before offline, so if several devices are listed and any one
                // shows device, the result is Normal. Empty output, unauthorized and other states
                // fall through to Error.
                return DeviceState.Normal;
            }
            else if (state.Contains("\toffline"))
            {
                return DeviceState.OffLine;
            }
            else
                return DeviceState.Error;

        }

        /// <summary>
        /// 安装apk
        /// </summary>
        /// <param name="apkpath">apk文件路径</param>
        /// <returns></returns>
        public bool InstallApk(string apkpath)
        {
            // Defaults to reinstall, which adds -r so the app's existing data is kept.
            return InstallApk(apkpath, true);
        }

        /// <summary>
        /// 安装apk
        /// </summary>
        /// <param name="apkpath">apk文件路径</param>
        /// <param name="reinstall">是否保留原有数据</param>
        /// <returns></returns>
        public bool InstallApk(string apkpath, bool reinstall)
        {
            string reinst = reinstall ? " -r " : "";
            string command = string.Format("install {0} \"{1}\"", reinst, apkpath);
            string str = Exec(command);
            // Success is judged only by the word Success appearing anywhere in the output.
            return str.Contains("Success");
        }

        /// <summary>
        /// 等待设备连接
        /// </summary>
        /// <returns></returns>
        public string WaitDevice()
        {
            // The tool's output from wait-for-device is returned as Exec reads it.
            return Exec("wait-for-device");
        }
    }
}
