/*
 * Drives one long-lived interactive adb shell: StartShell launches adb shell on the shared
 * shellConsole and sets the prompt, and Exec writes each command followed by an echo of
 * Constant.DosHash into that same session, restarting it when it has exited. Because the session
 * persists, state carries across calls: UseRoot sends su, and later commands run in that root
 * shell until Exit leaves it. The helpers build a command string, pass it to Exec and read the
 * returned text; the boolean ones mostly treat empty output, or output free of known error
 * phrases, as success.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using DORDETEC.Util;
using DORDETEC.Info;


namespace DORDETEC.Cmd
{
    public class ShellModel : Cmdbase
    {
        public ShellModel()
        { }
        /// <summary>
        /// Static, so it is shared by all instances; it is set once StartShell has exported the
        /// prompt.
        /// </summary>
        public static bool is_PS1 = false;
        /// <summary>
        /// Kills any running shell first, ignoring failures, then starts a fresh one. Setting
        /// Arguments here alters the shared si that commandConsole also uses. The PS1 export makes
        /// Constant.ShellPrefix the prompt for the rest of the session.
        /// </summary>
        public Process StartShell()
        {
            Close();
            shellConsole.StartInfo.Arguments = "shell";
            shellConsole.StartInfo = si;
            shellConsole.Start();
            shellConsole.StandardInput.AutoFlush = true;
            shellConsole.StandardOutput.BaseStream.Flush();
            shellConsole.StandardInput.WriteLine("export PS1={0}", Constant.ShellPrefix);
            is_PS1 = true;
            return shellConsole;
        }
        public void Close()
        {
            try
            {
                shellConsole.Kill();
                shellConsole.Close();
            }
            catch (Exception ex)
            {
            }
        }
        public void Dispose()
        {
            Close();
        }

        #region 判断是否有busybox

        public bool HasBusybox()
        {
            string busyboxpath = Constant.BusyBoxpath;
            var res = Exec(busyboxpath).Trim();
            // True only for non-empty output that contains neither error phrase and does contain
            // 'busybox'; the comparison is case-sensitive.
            return res != "" && !res.Contains("No such file or directory") && !res.Contains("not found") && res.Contains("busybox");
        }

        #endregion

        #region Exec

        public string Exec(string command)
        {
            return Exec(command, false);
        }
        /// <summary>
        /// adb shell(ps1提示符)
        /// </summary>
        /// <param name="command"></param>
        /// <param name="usebusybox"></param>
        /// <returns></returns>
        public string Exec(string command, bool usebusybox)
        {
            if (command.Trim() == "") return string.Empty;

            if (usebusybox)
            {
                // Keeps su in front so that busybox prefixes the real command: 'su; ls /data'
                // becomes 'su; ' + BusyBoxpath + ' ls /data'. Substring(4) removes exactly the
                // four characters 'su; '.
                if (command.IndexOf("su; ") == 0)
                {
                    command = command.Substring(4);
                    command = "su; " + Constant.BusyBoxpath + " " + command;
                }
                else
                {
                    command = Constant.BusyBoxpath + " " + command;
                }
            }
            bool proexit;
            // HasExited throws for a process that was never started, so that case counts as exited
            // and the first command starts the shell.
            try
            {
                proexit = shellConsole.HasExited;
            }
            catch
            {
                proexit = true;
            }

            if (proexit)
            {
                StartShell();
            }

            shellConsole.StandardOutput.BaseStream.Flush();
            shellConsole.StandardInput.WriteLine(command);
            // The shell runs this echo only after the command finishes, so the marker follows the
            // command's output in the stream that Tools.ShellOutput reads.
            shellConsole.StandardInput.WriteLine("echo " + Constant.DosHash);
            StreamReader sr = shellConsole.StandardOutput;
            var ret = Tools.ShellOutput(sr, shellConsole, command);


            Log.Shellcmd(command);
            return ret;
        }

        #endregion

        #region 读取一个命令文件

        public string Cat(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;

            string command = string.Format("cat \"{0}\" ", path);
            return Exec(command, false);
        }

        public bool Cat(string from, string to)
        {
            string command = string.Format("cat \"{0}\" > \"{1}\" ", from, to);
            // The lower-cased reply is written to a local log.txt. Any of the four permission or
            // lookup phrases means failure, and every other reply, an empty one included, means
            // success.
            var ret = Exec(command).Trim().ToLower();
            FSO.WriteFile("log.txt", ret + "\n", true);
            if (ret.Contains("permission denied") || ret.Contains("operation not permitted") || ret.Contains("not found") || ret.Contains("you must be root")) return false;
            else return true;
        }
        #endregion

        #region 修改文件权限

        public string Chmod(string path)
        {
            return Chmod(path, ChmodType.General);
        }
        /// <summary>
        /// 设置chmod文件权限
        /// </summary>
        public string Chmod(string path, ChmodType ct)
        {
            string command = "chmod {0} {1}";
            // The mode is ct.GetHashCode() in decimal, which for an int-backed enum is the
            // member's value. chmod reads those digits as octal, so a member valued 755 gives
            // 'chmod 755 path'.
            string commandText = string.Format(command, ct.GetHashCode().ToString(), path);
            return Exec(commandText, false);
        }
        #endregion

        #region 当前用户

        public string CurrentUser()
        {
            string preuserId = "id";
            return Exec(preuserId, false);
        }

        #endregion

        #region 获取文件大小
        public int GetFileSize(string filepath)
        {

            string preGetFileSize = "ls -l \"{0}\"";
            string command = string.Format(preGetFileSize, filepath);

            // Runs through busybox and retries once when the reply is empty.
            string output = Exec(command, true).Trim();
            if (output == "")
            {

                output = Exec(command, true).Trim();
            }

            string pattern = "\\s+(?<size>\\d+)\\s+";
            Match m = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
            int size = 0;
            if (m.Success)
            {

                size = 0;
            }

            if (size == 0)
            {
                var temp = output = Regex.Replace(output, "\\s+", " ");

                // Field 4 is taken as the byte count, as in the 'perms links owner group size ...'
                // layout of ls -l. More than 1024 bytes gives whole kilobytes, 1 to 1024 gives 1,
                // and 0 gives 0: 5000 yields 5000/1024 = 4, and 1024 yields Math.Min(1024, 1) = 1.
                // A line with fewer than six fields leaves 0.
                string[] arrtemp = temp.Split(' ');

                if (arrtemp.Length > 5)
                {
                    long length = (long)Tools.ToDouble(arrtemp[4]);
                    size = Tools.ToInt(length > 1024 ? (length / 1024) : Math.Min(length, 1));
                }
            }
            return size;
        }

        #endregion
        #region 存在文件
        public bool ExitFile(string filepath)
        {

            string preCommand = "ls -l \"{0}\"";

            string command = string.Format(preCommand, filepath);

            // Only 'No such file or directory', in any letter case, means absent. Any other reply,
            // including a permission error or an empty reply, means present.
            string output = Exec(command, true).Trim();

            string pattern = "No such file or directory";
            return !Regex.IsMatch(output, pattern, RegexOptions.IgnoreCase);

        }
        #endregion
        #region 快速创建文件夹(目录)

        public string Mkdir(string path)
        {
            return Mkdir(path, "");
        }
        /// <summary>
        /// 创建文件夹
        /// </summary>
        public string Mkdir(string path, string param)
        {
            // Options go before the path and neither part is quoted; Mkdir(path) sends an empty
            // option.
            return Exec(string.Format("mkdir {0} {1}", param, path), true);
        }

        #endregion

        #region 挂载根目录

        public string Remount(string path)
        {
            return Remount(path, RemountType.RW);
        }
        /// <summary>
        /// 挂载根目录
        /// </summary>
        public string Remount(string path, RemountType rt)
        {
            // RW becomes 'mount -o remount,rw ' plus the path. The mount is then sent again behind
            // 'su; ', which Exec keeps ahead of busybox, and only that second reply is returned.
            string commandText = string.Format("mount -o remount,{0} {1}", Enum.GetName(typeof(RemountType), rt).ToLower(), path);
            Exec(commandText, true);
            commandText = string.Format("su; mount -o remount {0} {1}", Enum.GetName(typeof(RemountType), rt).ToLower(), path);
            return Exec(commandText, true);
        }

        #endregion

        #region 删除文件

        public bool Rm(string filepath)
        {
            return Rm(filepath, "", true);
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        public bool Rm(string filepath, string param, bool useRoot)
        {
            if (useRoot)
            {
                // Sends su into the persistent shell so the rm runs as root when su works. The
                // result of UseRoot is ignored, and the session stays in su afterwards.
                UseRoot();
            }

            string commandText=string.Empty;
            // A path with * stays unquoted so the shell expands the wildcard; other paths are
            // quoted to keep spaces intact. Success means rm printed nothing.
            if (filepath.Contains("*"))
            {
                commandText = string.Format("rm {0} {1} ", param, filepath);
            }
            else
            {
                commandText = string.Format("rm {0} \"{1}\" ", param, filepath);
            }

            var ret = Exec(commandText, true).Trim();
            return ret == "";
        }
        #endregion
        #region 获取当前shell "/system/bin/sh"
        /// <summary>
        /// 获取当前shell "/system/bin/sh"
        /// </summary>
        /// <returns></returns>
        public string ShellPrefix()
        {
            string commandText = "echo shellprefix";
            string output = Exec(commandText);
            // Removes line breaks and the echoed word, leaving whatever else the shell printed
            // around it.
            output = output.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("shellprefix", string.Empty).Replace(commandText, string.Empty);
            return output;
        }
        #endregion
        #region 写文件  echo "xxx">>xxx.txt
        /// <summary>
        /// 写文件
        /// </summary>
        public bool Echo(string filepath, string script, bool isAppend)
        {
            if (script == "") return false;
            bool output = false;
            // The script is wrapped in single quotes, so inner single quotes become double quotes:
            // a'b with append sends echo 'a"b' >> path.
            script = script.Replace("'", "\"");
            //单行 命令
            string redirect = isAppend ? ">>" : ">";
            string commandText = string.Format("echo '{0}' {1} {2}", script, redirect, filepath);
            string str = Exec(commandText, true).Trim();
            output = str == "";
            return output;
        }
        /// <summary>
        /// 写文件
        /// </summary>
        public bool Echo(string filepath, List<string> scriptlist)
        {

            bool output = false;
            bool append = false;
            // The first non-empty line uses > to replace the file, and later lines use >> to
            // append. Empty strings are skipped, only the last write's result is returned, and a
            // list with no non-empty line returns false.
            for (int i = 0; i < scriptlist.Count; i++)
            {
                if (scriptlist[i] != "")
                {
                    output = this.Echo(filepath, scriptlist[i], append);
                    append = true;
                }
            }
            return output;
        }
        #endregion

        public bool Mv(string from, string to)
        {
            string commandText = string.Format("mv \"{0}\" \"{1}\" ", from, to);
            return Exec(commandText).Trim() == "";
        }

        #region 使用sh命令更新刷新镜像区, 功能类似flash_image
        public bool FlashImage(string partition, string from)
        {
            return FlashImage(partition, from, false);
        }
        public bool FlashImage(string partition, string from, bool useRoot)
        {
            string useroot = useRoot ? "su; " : "";
            // The optional 'su; ' runs the flash tool under su; success means the tool printed
            // nothing.
            string command = string.Format("{0}{1} \"{2}\" \"{3}\" ", useroot, Constant.Flash_imagepath, partition, from);
            var ret = Exec(command);
            return ret.Trim() == "";
        }
        /// <summary>
        /// 刷入recovery image
        /// </summary>
        /// <param name="from"></param>
        /// <param name="partition"></param>
        /// <returns></returns>
        public bool FlashImage_V2(string from, string partition)
        {
            // Takes the file first and the partition second, the reverse order of FlashImage, and
            // never uses su.
            return FlashImage(partition, from, false);
        }
        #endregion
        #region 把flash_image修改为dd刷机,这样刷进去才可以开机 dd类似flash_image

        public bool Ddifof(string from, string to)
        {
            string command = string.Format("dd if={0} of={1}", from, to);
            var ret = Exec(command, true);
            // dd prints a transfer summary containing 'bytes', so that word marks success; an
            // error reply without it counts as failure.
            return ret.Contains("bytes");
        }

        #endregion

        #region 获取文件MD5值

        public string Md5sum(string path)
        {
            string command = string.Format("md5sum {0}", path);
            var ret = Exec(command);
            // md5sum prints the hash followed by the file name, so removing the path and trimming
            // leaves the hash: '<hash>  /x/y' gives '<hash>', lower-cased.
            ret = ret.Replace(path, "").Trim();
            return ret.ToLower();
        }


        #endregion

        #region 检查是否Root

        public bool UseRoot()
        {
            string rt = Exec("su").ToLower();
            // The su shell stays open in the session, so later commands run as root until Exit.
            // Any reply without 'not found' or 'denied', an empty one included, counts as success.
            bool ret = rt.Contains("not found") || rt.Contains("denied");
            return !ret;
        }

        #endregion

        #region others others others others others others others


        #region 无"\r\n"的值sync命令
        /// <summary>
        /// 同步并写入提交数据
        /// </summary>
        /// <returns></returns>
        public string Sync()
        {
            return Exec("sync");
        }

        /// <summary>
        /// 多次
        /// </summary>
        public void Sync(int times)
        {
            // Capped at 10 runs; a count of zero or less runs none.
            times = times > 10 ? 10 : times;
            for (int i = 0; i < times; i++)
            {
                Sync();
            }
        }
        #endregion

        #region 重启手机

        /// <summary>
        /// 重启当前手机
        /// </summary>
        /// <returns></returns>
        public string Reboot()
        {
            return Exec("reboot");
        }
        /// <summary>
        /// 重启手机到recovery模式
        /// </summary>
        /// <returns></returns>
        [Obsolete()]
        public string RebootRecovery()
        {
            return Exec("reboot recovery");
        }
        public string RebootBootloader()
        {
            return Exec("reboot bootloader");
        }
        #endregion

        #region 获取当前用户UID 0时(root)

        public bool IsRoot()
        {
            return this.CurrentId(true) == 0;
        }
        public int CurrentId()
        {
            return this.CurrentId(false);
        }
        public int CurrentId(bool useroot)
        {
            // With useroot, id runs once through su -c, which leaves the session's own user
            // unchanged. 'uid=0(root) gid=0(root)' gives 0, and a reply without uid= followed by
            // digits gives -1.
            string command = useroot ? "su -c id" : "id";
            string ret = Exec(command);

            Match match = Regex.Match(ret, @"uid=(?<userid>\d+)", RegexOptions.IgnoreCase);
            int userid = -1;
            if (match.Success)
            {

                userid = Tools.ToInt(match.Groups["userid"].Value);
            }
            return userid;
        }
        #endregion

        #region 退出shell

        public void Exit()
        {
            // Inside a su shell this returns to the outer shell. At the top level it ends adb
            // shell, and the next Exec starts a new shell because HasExited is then true.
            string command = "exit";
            this.Exec(command);
        }
        #endregion

        #region 获取列表中包含该pack的app

        public string GetAppListByPackAge(string package)
        {
            string commandText = "pm list packages {0}";
            return Exec(string.Format(commandText, package)).Trim();
        }

        public bool IsInstallApk(string package)
        {
            // A .apk ending is stripped so a file name can be passed; the result only has to
            // appear as a substring of the pm listing.
            if (package.EndsWith(".apk"))
            {
                package = package.Replace(".apk", string.Empty);
            }

            var output = GetAppListByPackAge(package);
            return output != "" && output.Contains(package);
        }

        #endregion
        #region 启动pack包
        /// <summary>
        /// 相当于从启动器启动pack包
        /// </summary>
        public bool AmStart(string package, string key, string val)
        {
            string command = String.Format("am start -n {0} -c category -e {1} {2} -f 67108864", package, key, val);
            string ret = Exec(command);
            // A reply containing both 'Stopped' and 'signal' triggers one retry. The session
            // leaves su shells one at a time while id still reports uid 0, stopping after 51
            // exits, and then resends the command. UseRoot re-enters su on either path, and
            // success is any non-empty reply without 'Warning'.
            if (ret.Contains("Stopped") && ret.Contains("signal"))
            {
                int count = 0;
                while (this.CurrentId() == 0)
                {
                    //退出su模式
                    this.Exit();
                    count++;
                    if (count > 50)
                    {
                        break;
                    }
                }
                command = String.Format("am start -n {0} -c category -e {1} {2} -f 67108864", package, key, val);
                ret = Exec(command);
            }
            this.UseRoot();
            return ret != "" && !ret.Contains("Warning");
        }

        public bool AmStart(string package, ClientInterExtras info)
        {
            return AmStart(package, info.Key, info.Value);
        }

        #endregion

        #region 清除启动过pack包的记录
        [Obsolete()]
        public bool ClearPackAge(string package)
        {
            return true;
        }
        #endregion

        #region 获取目录列表
        public string Ls(string path)
        {
            string preCommand = "ls \"{0}\"";
            string command = string.Format(preCommand, path);
            return Exec(command);
        }

        #endregion

        #region 文件复制
        /// <summary>
        /// 路径若包含空格则需要加双引号，可以是相对也可以是绝对，
        /// ..为上级目录，.为当前目录 ...
        /// </summary>
        /// <param name="from">绝对路径的源文件，可以带文件名，</param>
        /// <param name="to">绝对路径的目标路径，可以带文件名，如果带文件名则将源文件改名</param>
        public void Cp(string from, string to)
        {

            string preCommand = "cp \"{0}\" \"{1}\"";
            string command = string.Format(preCommand, from, to);

            Exec(command, true);
        }

        #endregion

        #region 截屏

        public void Screens()
        {
            string preCommand = "{0} {1}";
            string command = String.Format(preCommand, Constant.ScreensTools, Constant.ScreensHotPath);
            Exec(command);
        }
        #endregion

        #region 存储卡挂载点
        public string GetSdcardPath(PhoneInfo phoneinfo)
        {
            string path = Constant.SdCard;
            // With no phone info, or when the phone info does not ask for a check, Constant.SdCard
            // is returned as it is.
            if (phoneinfo == null || !phoneinfo.CheckSdcardPath)
            {
                return path;
            }
            string preCommand = "df /dev/block/mmcblk1p1";
            string output = Exec(preCommand, true);
            string pattern = "\\s+(?<total>[0-9a-zA-Z.]+)\\s+(?<used>[0-9a-zA-Z.]+)\\s+(?<free>[0-9a-zA-Z.]+)\\s+(?<block>[0-9a-zA-Z.%]+)\\s+(?<mount>[0-9a-zA-Z.%_/]+)";
            Match m = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
            string matchmount = string.Empty;
            if (m.Success)
            {
                matchmount = Tools.ToString(m.Groups["mount"].Value).Trim();
            }
            if (!string.IsNullOrEmpty(matchmount))
            {
                // The mount group, the fifth captured column, is normalised to one leading and one
                // trailing slash: 'mnt/sdcard' and '/mnt/sdcard/' both give '/mnt/sdcard/'. When
                // nothing matches, the constant is kept.
                path = "/" + matchmount.Trim('/') + "/";
            }
            return path;
        }
        public List<MountSdcardInfo> SdcardMountList()
        {
            List<MountSdcardInfo> listInfo = new List<MountSdcardInfo>();
            // Enters su to read vold.fstab; the Exit at the end leaves that su shell.
            this.UseRoot();
            var output = this.Cat("/system/etc/vold.fstab");
            // CR becomes LF so that either line ending splits the text, and the blank entries this
            // leaves are trimmed away. 'dev_mount sdcard /mnt/sdcard auto /devices/x' gives label
            // 'sdcard', mount point '/mnt/sdcard/' and part 'auto'. Lines with fewer than four
            // fields are dropped.
            output = output.Replace("\r", "\n");
            string[] split = output.Split('\n');
            string lineText = string.Empty;
            for (int i = 0; i < split.Length; i++)
            {
                lineText = split[i].Trim();
                if (lineText.StartsWith("dev_mount"))
                {
                    Regex reg = new Regex("\\s+");
                    lineText = reg.Replace(lineText, "\t");
                    string[] regarr = lineText.Split('\t');
                    if (regarr.Length > 3)
                    {
                        MountSdcardInfo m = new MountSdcardInfo();
                        m.Label = regarr[1].Trim();
                        m.Mount_Point = "/" + regarr[2].Trim().Trim('/') + "/";
                        m.Part = regarr[3].Trim();
                        listInfo.Add(m);
                    }
                }
            }
            this.Exit();
            return listInfo;
        }
        #endregion
        #region df
        public DfInfo Df(string path, string param)
        {
            string preDfCommand = "df {0} {1}";
            string command = string.Format(preDfCommand, param, path);
            string output = Exec(command, true).Trim();
            string pattern = "No such file or directory";
            Match m1 = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
            DfInfo info = null;
            // Null is returned for a missing path and also, further down, when no pattern matches.
            if (m1.Success)
            {
                return info;
            }
            bool IscontainsSymbol = false;
            char symbol = '\u0001';
            if (output.Contains("\r\n"))
            {
                string[] outputarr = output.Replace("\r\n", symbol.ToString())
                    .Split(symbol);
                if (outputarr.Length > 1)
                {
                    for (int i = 0; i < outputarr.Length; i++)
                    {
                        if (outputarr[i].Contains(path) && Regex.IsMatch(outputarr[i], "\\s+(?<total>[0-9a-zA-Z]+)\\s+(?<used>[0-9a-zA-Z]+)\\s+(?<free>[0-9a-zA-Z]+)\\s+(?<block>[0-9a-zA-Z]+)"))
                        {
                            output = outputarr[i];
                            break;
                        }
                    }
                    IscontainsSymbol = true;
                }
            }
            // The first format is one summary line: '/system: 512M total, 400M used, 112M
            // available (block size 4096)' gives total ' 512M ', used ' 400M ', free ' 112M ' and
            // block ' 4096'. Failing that, a 'Filesystem Size Used Free Blksize' header leads to
            // matching the row that starts with the path passed through Tools.RegexToString.
            pattern = "\\/.*:(?<total>.*)total,(?<used>.*)used,(?<free>.*)available.*block.*size(?<block>[\\s\\d]+)";
            Match m = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                pattern = "Filesystem\\s*Size\\s*Used\\s*Free\\s*Blksize";
                Match m2 = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
                if (m2.Success)
                {
                    pattern = string.Format("{0}\\s+(?<total>[0-9a-zA-Z]+)\\s+(?<used>[0-9a-zA-Z]+)\\s+(?<free>[0-9a-zA-Z]+)\\s+(?<block>[0-9a-zA-Z]+)", Tools.RegexToString(path));
                    m = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
                }
            }
            if (!m.Success && IscontainsSymbol)
            {
                // The loosest pattern, used only for multi-line output, takes the first spot where
                // four whitespace-led tokens of letters, digits or dots follow one another.
                pattern = @"\s+(?<total>[0-9a-zA-Z.]+)\s+(?<used>[0-9a-zA-Z.]+)\s+(?<free>[0-9a-zA-Z.]+)\s+(?<block>[0-9a-zA-Z.]+)";
                m = Regex.Match(output, pattern, RegexOptions.IgnoreCase);
            }
            if (m.Success)
            {
                int total = Tools.GetSizeByOutput(m.Groups["total"].Value);
                int used = Tools.GetSizeByOutput(m.Groups["used"].Value);
                int free = Tools.GetSizeByOutput(m.Groups["free"].Value);
                int block = Tools.GetSizeByOutput(m.Groups["block"].Value);
                info = new DfInfo(path, total, used, free, block);
            }
            return info;
        }
        #endregion
        #endregion
    }
}
