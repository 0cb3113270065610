using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Win32;
using LitJson;

namespace DORDETEC.Util
{
    /// <summary>
    /// 一些实用工具
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// 运行指定的exe
        /// </summary>
        /// <param name="exepath">exe的路径</param>
        public static void RunExe(string exepath)
        {
            try
            {
                // Launch failures are swallowed, so the caller gets no sign that nothing started.
                System.Diagnostics.Process.Start(exepath);
            }
            catch { }
        }

        /// <summary>
        /// 使用系统的默认浏览器打开页面
        /// </summary>
        /// <param name="url">网站</param>
        public static void OpenWebPage(string url)
        {
            try
            {
                // Reads the open command registered for http and drops its last five characters to
                // get the program, then passes the URL to it. A missing key or a value that is too
                // short throws, and execution falls through to letting the shell open the URL
                // directly.
                string runpath;
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\"))
                {
                    runpath = key.GetValue("").ToString();
                }
                System.Diagnostics.Process.Start(runpath.Substring(0, runpath.Length - 5), url);                
            }
            catch
            {
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch
                {
                }
            } 
        }

        /// <summary>
        /// 在资源管理器中自动打开指定文件夹中与选中文件
        /// </summary>
        /// <param name="filePath"></param>
        public static void OpenFolderAndSelectFile(string filePath)
        {
            try
            {
                // Explorer's /select switch opens the parent folder with the file highlighted.
                // Failures are logged rather than thrown.
                String directoryPath = Directory.GetParent(filePath).ToString();
                String CmdArguments = Path.GetFileName(filePath);
                System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo("Explorer.exe")
                    {
                        Arguments = "/e,/select," + directoryPath + "\\" + CmdArguments
                    });
            }
            catch (Exception exception)
            {
                Log.Exception(exception.Message);
            }
        }
        /// <summary>
        /// 打开目录路径
        /// </summary>
        /// <param name="dir"></param>
        public static void OpenDir(string dir)
        {
            try
            {
                // A network share keeps its leading double backslash.
                dir = (dir.StartsWith("\\\\") || dir.StartsWith("//") ? "\\" : "") + dir.Replace("/", "\\").Replace("\\\\", "\\");
                System.Diagnostics.Process.Start("explorer.exe", dir);
            }
            catch (Exception ex)
            {
                Log.Exception(ex.Message);
            }
        }
        public static void GetDataByJson(string json)
        {
            json = "{'name':'demo','id':10,'items':[{'itemid':1001,'itemname':'hello'},{'itemid':1002,'itemname':'hello2'}]}";
            JsonData data = new JsonData();
            JsonData obj = JsonMapper.ToObject(json);
            string name = (string)obj["name"];
            long id = (long)(obj["id"]);
            JsonData items = obj["items"];
            int howmany = items.Count;
            foreach (JsonData item in items)
            {
                int itemid = (int)item["itemid"];
                string itemname = (string)item["itemname"];
            }
        }

         #region 手机型号
        [Obsolete]
         /// <summary>
         /// 获取手机型号
         /// </summary>
         /// <param name="model">本体信息中手机型号的信息</param>
         /// <returns></returns>
         public static string GetModelName(string brand, string model)
         {
             // The brand must match exactly after lowercasing, unlike GetBrandName, which uses
             // Contains. Checks run in order and the first hit wins; gt-n7000 also maps to
             // GT-I9220.
             var m = model.ToLower();
             var b = brand.ToLower();

             if (b == "htc")
             {
                 if (m.Contains("desire"))
                 {
                     return "Desire";
                 }
                 if (m.Contains("incredible s"))
                 {
                     return "Incredible s";
                 }
             }
             if (b == "xiaomi")
             {
                 if (m.Contains("mi-one plus"))
                 {
                     return "Mi-one plus";
                 }
             }
             if (b == "samsung")
             {
                 if (m.Contains("gt-i9000"))
                 {
                     return "GT-I9000";
                 }
                 if (m.Contains("gt-i9108"))
                 {
                     return "GT-I9108";
                 }
                 if (m.Contains("gt-n7000") || m.Contains("gt-i9220"))
                 {
                     return "GT-I9220";
                 }

             }
             return "Unknown";
         }
         [Obsolete]
         /// <summary>
         /// 获取手机品牌
         /// </summary>
         /// <param name="brand">手机自身的品牌</param>
         /// <returns></returns>
         public static string GetBrandName(string brand)
         {
             // Substring match checked in order, so any brand text containing htc maps to HTC
             // before the other brands are tried.
             var b = brand.ToLower();
             if (b.Contains("htc"))
             {
                 return "HTC";
             }
             else if (b.Contains("samsung"))
             {
                 return "Samsung";
             }
             else if (b.Contains("xiaomi"))
             {
                 return "Xiaomi";
             }
             return "Unknown";
         }

         #endregion

         /// <summary>
         /// 获取卡刷包路径
         /// </summary>
         /// <param name="brand">本体手机的品牌</param>
         /// <param name="model">本体手机型号</param>
         /// <returns></returns>
         public static string RecoveryPath(string brand, string model)
         {

             // Both arguments are ignored; every device shares the one path under DownloadDir.
             return Constant.DownloadDir + "/" + Constant.Recovery;
             
         }
       
        private static Random rand = new Random();

        /// <summary>
        /// 生成一个随机的编辑
        /// </summary>
        /// <returns></returns>
        public static int RandNumber()
        {
            // One Random serves every call, so calls in quick succession give different values.
            // The upper bound is exclusive, giving 1 to 999998.
            return rand.Next(1, 999999);
        }
        
        /// <summary>
        /// 获取快刷工具路径
        /// </summary>
        /// <param name="brand">本体手机的品牌</param>
        /// <param name="model">本体手机型号</param>
        /// <returns></returns>
        public static string FlashImagePath(string brand, string model)
        {
            // Arguments are ignored; one local tool path serves every device.
            return Constant.Resource + "/bin/" + Constant.Flash_image;
        }
        
        /// <summary>
        /// 获取手机截屏的脚本
        /// </summary>
        /// <returns></returns>
        public static string ScreenScript()
        {
            return Constant.Resource + "/bin/"+Constant.ScreenFileName;
        }
        /// <summary>
        /// Client包路径
        /// </summary>
        /// <returns></returns>
        public static string ClientApkPath()
        {
            return Constant.Resource + "/bin/com.elvatec.lxsj.apk";
        }
       
        

        /// <summary>
        /// 获取文件或者文件夹的大小
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static int GetFileSize(string filename)
        {
            // Returns kilobytes, rounded down, and 1 for 1 to 1024 bytes: 1024 gives 1, 2048 gives
            // 2. The division is done on the long, so sizes beyond 2 GB are kept; an empty file
            // or a missing path returns 0.
            if (Directory.Exists(filename))
            {
                long len = GetDirectoryLength(filename);
                return ToInt(len > 1024 ? len / 1024 : Math.Min(len, 1));
            }
            else if (File.Exists(filename))
            {
                long len = new FileInfo(filename).Length;
                return ToInt(len > 1024 ? len / 1024 : Math.Min(len, 1));
            }
            return 0;
        }

        /// <summary>
        /// 获取文件或者文件夹的大小
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static int GetFileSizeByte(string filename)
        {
            // Bytes as an int. Anything above int.MaxValue, about 2 GB, becomes 0 through ToInt,
            // and a missing path returns 0.
            if (Directory.Exists(filename))
            {
                long len = GetDirectoryLength(filename);
                return ToInt(len);
            }
            else if (File.Exists(filename))
            {
                return ToInt(new FileInfo(filename).Length);
            }
            return 0;
        }

        /// <summary>
        /// 取得某文件夹大小(字节)
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static long GetDirectoryLength(string dirPath)
        {
            // Recurses into every subdirectory. An unreadable folder makes GetFiles or
            // GetDirectories throw, and that exception is not caught here.
            if (!Directory.Exists(dirPath))
                return 0;
            long len = 0;

            DirectoryInfo di = new DirectoryInfo(dirPath);
            foreach (FileInfo fi in di.GetFiles())
            {
                len += fi.Length;
            }
            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for(int i = 0;i < dis.Length;i++){
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }
            return len;
        }

        /// <summary>
        /// NET正则转PHP正则
        /// </summary>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static string RegexToString(string regex)
        {
            // Backslash must be escaped first; escaping it later would double the backslashes
            // added by the other replacements. Example: a.b(c) becomes a\.b\(c\).
            regex = regex.Replace("\\", "\\\\");
            regex = regex.Replace("/", "\\/");
            regex = regex.Replace("(", "\\(");
            regex = regex.Replace(")", "\\)");
            regex = regex.Replace("[", "\\[");
            regex = regex.Replace("]", "\\]");
            regex = regex.Replace("{", "\\{");
            regex = regex.Replace("}", "\\}");
            regex = regex.Replace("?", "\\?");
            regex = regex.Replace("$", "\\$");
            regex = regex.Replace("^", "\\^");
            regex = regex.Replace(".", "\\.");
            regex = regex.Replace("+", "\\+");
            regex = regex.Replace("*", "\\*");
            regex = regex.Replace("|", "\\|");
            regex = regex.Replace("<", "\\<");
            regex = regex.Replace(">", "\\>");
            return regex;
        }


        /// <summary>
        /// 获取SDCard输出的大小 
        /// 比如
        /// Mount Info:
        /// Filesystem            Size  Used  Avail Use% Mountedon 
        ///  /dev/block/mmcblk0p20 7.4G  6.5G  925.4M  87% /mnt/sdcard 
        /// </summary>
        /// <param name="str">待解析的字符串</param>
        /// <returns></returns>
        public static int GetSizeByOutput(string str)
        {
            // Parses one size token into kilobytes. K is taken as is, M is multiplied by 1024 and
            // G by 1024*1024, so 7.4G gives 7759462 and 925.4M gives 947610. B is stripped first,
            // so 925.4MB gives the same result. A bare number is treated as KB, and unparsable
            // text gives 0.
            if (string.IsNullOrEmpty(str)) return 0;
            str = str.Trim().ToUpper().Trim(new char[] { '\n', '\t' }).Replace("B", "");
            double dSize = 0;
            if (str.Contains("K"))
            {
                dSize = Tools.ToDouble(str.Replace("K", ""));
            }
            else if (str.Contains("M"))
            {
                dSize = Tools.ToDouble(str.Replace("M", "")) * 1024;
            }
            else if (str.Contains("G"))
            {
                dSize = Tools.ToDouble(str.Replace("G", "")) * 1024 * 1024;
            }
            else
            {
                dSize = Tools.ToDouble(str);
            }

            return ToInt(dSize);
        }

        /// <summary>
        /// Object Type to string
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string ToString(Object o)
        {
            return ToString(o, "");
        }
        /// <summary>
        /// Object Type to string
        /// </summary>
        /// <param name="o"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string ToString(Object o, string defval)
        {
            return o == null ? defval : o.ToString();
        }

        /// <summary>
        /// Object Type to int
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static int ToInt(Object o, int defval)
        {
            // Goes through double so text like 12.7 parses. Convert.ToInt32 rounds half to even,
            // so 12.5 gives 12 and 13.5 gives 14. A null o or a value outside int range returns
            // defval.
            try
            {
                double dval = ToDouble(o.ToString());
                return Convert.ToInt32(dval);
            }
            catch
            {
                return defval;
            }
        }
        /// <summary>
        /// Object Type to int
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static int ToInt(Object o)
        {
            return ToInt(o, 0);
        }

        /// <summary>
        /// Object Type to Bool
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool ToBool(Object o)
        {
            try
            {
                // Only True or False text parses, so the string "1" yields false; null also yields
                // false.
                return Convert.ToBoolean(o);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Object Type to double
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static double ToDouble(object o)
        {
            try
            {
                // Any conversion failure returns 0, which cannot be told apart from a real 0.
                return Convert.ToDouble(o);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Object Type to decimal
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static decimal ToDecimal(object o)
        {
            try
            {
                return Convert.ToDecimal(o);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 读取DOS返回结果
        /// </summary>
        /// <param name="sr"></param>
        /// <returns></returns>
        public static string ShellOutput(StreamReader sr)
        {
            return ShellOutput(sr, "");
        }

        /// <summary>
        /// 读取DOS返回结果
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="command">所执行的命令</param>
        /// <returns></returns>
        public static string ShellOutput(StreamReader sr, string command)
        {
            if (sr == null) return string.Empty;
            
            // Reads in pieces of up to 6020 chars until the command closes its output, so output
            // that arrives later or runs past that length is collected too.
            char[] buffer = new char[6020];
            int r;
            string str = string.Empty;
            while ((r = sr.Read(buffer, 0, buffer.Length)) > 0)
            {
                str += new string(buffer, 0, r);
            }           
            str = FormatSrOutput(str,command);
            return str;
        }

        /// <summary>
        /// 读取DOS返回结果
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="process"></param>
        /// <param name="command">所执行的命令</param>
        /// <returns></returns>
        public static string ShellOutput(StreamReader sr, Process process,string command)
        {
            if (sr == null) return string.Empty;
            char[] buffer = new char[20480];

            string str = string.Empty;

            while (!str.Contains(Constant.DosHash))
            {
                int r = 0;
                try
                {
                    // Stops once the process has exited and nothing is left to read. Peek gives -1
                    // after a short read even while the last piece that the process wrote as it
                    // exited is still in the pipe, so one more read is made; it is waited for only
                    // a moment, as a server that the process started may hold the pipe open. An
                    // exception from HasExited is ignored and reading continues.
                    if (process.HasExited && sr.Peek() <= 0)
                    {
                        Task<int> rest = sr.ReadAsync(buffer, 0, buffer.Length);
                        if (!rest.Wait(100) || (r = rest.Result) <= 0)
                        {
                            break;
                        }
                    }
                }
                catch (Exception) { }
               
                r = r > 0 ? r : sr.Read(buffer, 0, buffer.Length);
                if (r > 0)
                {
                    str += new string(buffer, 0, r);
                }
                // The echoed command line contains the marker too, so it is removed on each pass;
                // only the marker printed as output ends the loop.
                str = str.Replace("echo " + Constant.DosHash, "");
            }
            str = str.Replace(Constant.DosHash, "");
            str = FormatSrOutput(str,command);
            return str;
        }


        /// <summary>
        /// 格式化命令的返回值
        /// </summary>
        /// <param name="input">命令的返回值</param>
        /// <param name="command">本次命令</param>
        /// <returns></returns>
        public static string FormatSrOutput(string input, string command)
        {
            if (string.IsNullOrEmpty(input)) return string.Empty;
            // Collapse \r\r\n before splitting on \n; kept lines are rejoined with \r\n.
            input = input.Replace("\r\r\n", "\n");
            string[] arrstr = input.Split('\n');
            // With no Deviceinfo the prompt is empty, so blank lines are also dropped.
            string shellprefix = Constant.Deviceinfo == null ? "": Constant.Deviceinfo.ShellPrefix.Trim();//dos的提示符前导符
            string str = string.Empty;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < arrstr.Length; i++)
            {
                str = arrstr[i].Trim();
                // Besides prompts and the marker, lines containing the command text are dropped,
                // except for su, id, devices and pm list packages, where such lines are kept.
                if (str == shellprefix || str == "#" || str == "$" || str.Contains(Constant.ShellPrefix) || str == Constant.DosHash || (!string.IsNullOrEmpty(command) && command != "su" && command != "id" && command != "devices" && !command.Contains("pm list packages") && str.Contains(command)))
                {
                    continue;
                }
                sb.AppendFormat("{0}\r\n", arrstr[i]);
            }

            // Only the trailing line break is trimmed; leading blank content stays.
            return sb.ToString().TrimEnd(new char[] { '\n', '\r' });
        }

        /// <summary>
        /// 获取文件的MD5码
        /// </summary>
        /// <param name="fileName">文件绝对路径</param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                // Any failure returns an empty string instead of throwing, which no real hash is.
                // The file is closed whether or not the hash is computed.
                byte[] retVal;
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                    retVal = md5.ComputeHash(file);
                }

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString().ToLower();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
