/*
 * Holds the program's shared settings as static members: device-side paths for an Android phone
 * reached over ADB, PC-side download, backup and driver folders, update file names, the commands
 * exchanged with the phone's client app, key codes, and Windows machine details read through WMI.
 * Everything is static and mutable, so any code that assigns SdCard, DownloadDir or another field
 * changes what every later reader sees. Members written as properties are recomputed on each read
 * and follow such changes. Plain fields are computed once, when their class is first used, and
 * keep the value they had then. SystemInfo combines several WMI queries into one machine code and
 * reports the system bitness that DriverExePath uses to pick a driver installer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using DORDETEC.Info;
namespace DORDETEC.Util
{
    /// <summary>
    /// 系统常量
    /// </summary>
    public class Constant
    {

        #region 基本变量

        /// <summary>
        /// Dos的HASH值
        /// </summary>
        public const string DosHash = "sjlexundoshash";
        /// <summary>
        /// 下载文件后缀名
        /// </summary>
        public const string DownTmpExt = ".tmp";
        /// <summary>
        /// 开启debug
        /// </summary>
        public static bool IsDebug = false;
        /// <summary>
        /// ADB服务端口号
        /// </summary>
        public static int AdbPort = 5037;
        /// <summary>
        /// ADB运行有最低电力值
        /// </summary>
        public static int BatteryMust = 20;
        /// <summary>
        /// 挂载的Sdcard
        /// </summary>
        public static List<MountSdcardInfo> SdcardMountList = new List<MountSdcardInfo>();//挂载的Sd集合
        //当前时间格式为" yyyy-MM-dd HH:mm:ss "
        public static string DateNow { get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); } }
        
        /// <summary>
        /// 常规存储卡
        /// </summary>
        public static string SdCard_Normal = "/mnt/sdcard/";//sned每使用那个存储卡
        /// <summary>
        /// 当前智能分类挂载的存储卡
        /// </summary>
        public static string SdCard = SdCard_Normal;//sned每使用那个存储卡

        /// <summary>
        /// dos的Shell前导符
        /// </summary>
        public static string ShellPrefix = "LXSJ:";
        //Recovery升级包名
        public static string RomName = "hxy.zip";
        public static string Welcomeword = "welcome to update.example";
        public static string Commandpath = "/cache/recovery/command";
        public static string Extendedcommandpath = "/cache/recovery/extendedcommand";
        /// <summary>
        /// Recomputed from SdCard on every read, so it follows SdCard; with the default
        /// "/mnt/sdcard/" it gives "/mnt/sdcard/clockworkmod".
        /// </summary>
        public static string Clockworkmodpath { get { return SdCard + "clockworkmod"; } }//clockworkmod的文件夹
        /// <summary>
        /// With the default SdCard this is "/mnt/sdcard/clockworkmod/.salted_hash".
        /// </summary>
        public static string Salted_hashpath { get { return Clockworkmodpath + "/.salted_hash"; } }//手机管理的hash文件

        public static bool UseBusybox = true;//使用busybox
        public static string BusyBoxname = "busybox";//busybox的文件名        
        public static string DataLocalTmpDir = "/data/local/tmp/";//手机可写目录，大部分工具都存放在这个目录里面。
        /// <summary>
        /// Built from SdCard on each read with no slash added before "lxsj", so SdCard must end in
        /// "/"; the default gives "/mnt/sdcard/lxsj".
        /// </summary>
        public static string TmpDir { get { return SdCard + "lxsj"; } }//主存储区域内的临时路径，主要用于文件的往返传输
        /// <summary>
        /// Computed once at class initialization from DataLocalTmpDir and BusyBoxname, which must
        /// stay declared above it because static fields initialize in textual order; later changes
        /// to either do not reach this value.
        /// </summary>
        public static string BusyBoxpath = DataLocalTmpDir + BusyBoxname;//手机内busybox的路径
        public static string Flash_image = "flash_image";//快启工具名称
        public static string Recovery = "recovery.img";//刷机卡刷包
        public static string Flash_imagepath = DataLocalTmpDir + Flash_image;//快刷工具路径
        public static string Recovery_imagepath = DataLocalTmpDir + Recovery;//刷机文件包
        /// <summary>
        /// Uses forward slashes throughout: a path like C:\Users\someone\Documents becomes
        /// C:/Users/someone/Documents, and the PC paths built on it below append their segments
        /// with "/".
        /// </summary>
        public static string MyDocument { get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal).TrimEnd('/').Replace("\\", "/"); } }
        /// <summary>
        /// Paths below append names directly to this value, so they rely on it ending in a
        /// separator, which the application base directory normally does.
        /// </summary>
        public static string AppDir { get { return AppDomain.CurrentDomain.BaseDirectory; } }//程序运行路径
        /// <summary>
        /// Fixed at class initialization; Tools builds its bin paths as this value plus "/bin/".
        /// </summary>
        public static string Resource = AppDir + "data";
        /// <summary>
        /// Prefers the installer next to the executable and otherwise returns the data/driver path
        /// without checking it. On a 64-bit system, where GetSystemBit returns 2, this is AppDir +
        /// "DPInst64.exe" if that file exists, else AppDir + "data/driver/DPInst64.exe"; on 32-bit
        /// the same choice is made for "DPInst.exe".
        /// </summary>
        public static string DriverExePath
        {
            get{
                int bit = SystemInfo.GetSystemBit;
                string filepath = AppDir + (bit == 2 ? "DPInst64.exe" : "DPInst.exe");

                if (FSO.FileExists(filepath))
                {
                    return filepath;
                }

                return AppDir + "data/driver/" + (bit == 2 ? "DPInst64.exe" : "DPInst.exe");
            } 
        }
        /// <summary>
        /// Each read stamps the current time to the second in the form yyyy-MM-dd.HH.mm.ss, so two
        /// reads a second apart name different folders; read it once and reuse the value for a
        /// single backup.
        /// </summary>
        public static string BackupSystemdir { get { return SdCard + "clockworkmod/backup/" + DateTime.Now.ToString("yyyy-MM-dd.HH.mm.ss"); } }
        /// <summary>
        /// Fixed when the class is first used, from TmpDir as SdCard stood at that moment;
        /// assigning SdCard later does not move this path, unlike TmpDir itself.
        /// </summary>
        public static string AndroidClientVersion = TmpDir + "/androidconnectvs.csv";//手机上保存的手机自动版本
        /// <summary>
        /// Read once from MyDocument. The DownloadDir setter can redirect it, and DownRomPath and
        /// DownApkPath follow because they read DownloadDir on every access, until they are set
        /// themselves.
        /// </summary>
        private static string downloadDir = MyDocument + "/lexunshuji/download";
        /// <summary>
        /// Tools.FormatSrOutput reads this object's ShellPrefix only when the field is not null,
        /// and uses an empty prefix otherwise.
        /// </summary>
        public static DeviceInfo Deviceinfo = null;
        #region 路径设置

        /// <summary>
        /// 下载的目录
        /// </summary>
        public static string DownloadDir { get { return downloadDir; } set { downloadDir = value; } }

        /// <summary>
        /// 检查更新
        /// </summary>
        public static bool ComparisonRom { get { return false; } }
        /// <summary>
        /// Backing field for DownRomPath; null or empty means the path follows DownloadDir, so
        /// assigning null or "" reverts to DownloadDir + "/rom".
        /// </summary>
        private static string downRomPath;
        /// <summary>
        /// 下载ROM的目录
        /// </summary>
        public static string DownRomPath { get { return string.IsNullOrEmpty(downRomPath) ? DownloadDir + "/rom" : downRomPath; } set { downRomPath = value; } }
        /// <summary>
        /// Backing field for DownApkPath; null or empty means DownloadDir + "/apk" is used instead.
        /// </summary>
        private static string downApkPath;
        /// <summary>
        /// 下载APK的目录
        /// </summary>
        public static string DownApkPath { get { return string.IsNullOrEmpty(downApkPath) ? DownloadDir + "/apk" : downApkPath; } set { downApkPath = value; } }
        /// <summary>
        /// Read once from MyDocument at class initialization; no other member here reads it, so
        /// setting BackUpDir affects only readers of that property.
        /// </summary>
        private static string backUpDir = MyDocument + "/lexunshuji/backup";
        /// <summary>
        /// 备份的目录
        /// </summary>
        public static string BackUpDir { get { return backUpDir; } set { backUpDir = value; } }
        
        //备份还原专用
        public static string ScreensHotPath = TmpDir + "/screenshot.png";//手机上的截屏路径
        public static string ScreenFileName = "fb2png";//手机上截屏工具的名称
        /// <summary>
        /// Fixed at initialization from DataLocalTmpDir and ScreenFileName, both declared above it.
        /// </summary>
        public static string ScreensTools = DataLocalTmpDir + ScreenFileName;//手机上的截屏工具路径(完整文件路径)

        #endregion

        //配置文件路径(高级功能)
        public static string ConfigIniPath = AppDir + "config.ini";
        //Kingroot文件所在路径(高级功能)
        public static string KingRootPath = AppDir + "kingroot/";
        /// <summary>
        /// Computed once from KingRootPath, which must stay declared above it for the value to
        /// include the folder.
        /// </summary>
        public static string KingRootExePath = KingRootPath + "KingRoot.exe";
        public static string KingRootDownPath = "http://update.example/client/res/kingroot.zip";
        public static string KingRootSvaePath = MyDocument + "/lexunshuji/root/";

        /// <summary>
        /// Same folder as KingRootSvaePath; both are fixed at initialization from MyDocument.
        /// </summary>
        public static string iRootSvaePath = MyDocument + "/lexunshuji/root/";


        /// <summary>
        /// 升级包下载目录 PC
        /// </summary>
        public static string DownLoadDriveDir { get { return MyDocument + "/lexunshuji/drive"; } }
        /// <summary>
        /// irootc下载目录 PC
        /// </summary>
        public static string IRootUnZipDriveDir { get { return MyDocument + "/lexunshuji/irootdrive"; } }
        
        /// <summary>
        /// irootc下载目录 PC
        /// </summary>
        public static string IRootUnZipRes { get { return MyDocument + "/lexunshuji/irootres"; } }



        //手机驱动安装目录
        public static string InstallDriverPath { get { return "C:/Drivers/lxsj"; } }

        /// <summary>
        /// Hard-coded under /sdcard instead of being built from SdCard, so this path and
        /// PreInstallAppPath do not follow the SdCard setting.
        /// </summary>
        public static string PatchDir = "/sdcard/lxsj/patch";

        public static string PatchSdcardPath = "/data/local/tmp/script.sh";

        public static string PreInstallAppPath = "/sdcard/lxsj/patch/app/";
        #endregion
    }
    /// <summary>
    /// 自动升级配置
    /// </summary>
    public class UseUpdating
    {
        public static string DowniRootUrl = "http://update.example/update/iRootSetup.exe";
        public static string DownJellyUrl = "http://update.example/update/JellySetup.exe";
        //启动升级配置项
        public static string Startup_Key = "startup";
        //主程序配置项
        public static string MainApp_Key = "mainapp";
        /// <summary>
        /// Paired with MainApp_Key; each *_Key name in this class has a matching *_Val file name.
        /// </summary>
        public static string MainApp_Val = "SJ.Client.exe";
        //辅助升级程序配置项
        public static string UpdateApp_Key = "updates";
        public static string UpdateApp_Val = "AutoUpdate.exe";

        public static string JellyApp_Key = "jelly";
        public static string JellyApp_Val = "JellyFlash.exe";


        //iroot
        public static string IROOT_MainApp_Key = "mainapp";
        /// <summary>
        /// The IROOT keys reuse the strings "mainapp" and "updates" of MainApp_Key and
        /// UpdateApp_Key, so both sets share those key names.
        /// </summary>
        public static string IROOT_UpdateApp_Key = "updates";
        public static string IROOT_JellyApp_Key = "iRoot";

        public static string IRoot_MainApp_Val = "SJ.IROOT.exe";
        public static string IRoot_UpdateApp_Val = "IROOT_AutoUpdate.exe";
        public static string IRoot_JellyApp_Val = "iRoot.exe";
        //升级中转文件
        public static string MainAppUpdateZip = Constant.AppDir + "update/main.zip";
        /// <summary>
        /// Computed once from AppDir and UpdateApp_Val, which must stay declared above it; the
        /// result lies in the update folder under the program directory.
        /// </summary>
        public static string UpdateAppUpdateExe = Constant.AppDir + "update/" + UpdateApp_Val;
        public static string JellyAppUpdateExe = Constant.AppDir + "update/" + JellyApp_Val;
    }
    /// <summary>
    /// 关于Client的操作
    /// </summary>
    public class ClientApk
    {
        /// <summary>
        /// Created on the first read of InterExtras and kept for all later reads.
        /// </summary>
        private static Dictionary<string, ClientInterExtras> _interExtras;
        /// <summary>
        /// 备份文件夹
        /// </summary>
        public static string BackUpDir { get { return Constant.SdCard + "lxsj"; } }
        /// <summary>
        /// Client包名
        /// </summary>
        public const string PackAge = "com.elvatec.lxsj";
        //启动Acitivity全名称
        public const string AmStartFullName = PackAge + "/.MainActivity";

        //通话记录备份文件名
        public const string CalllogBackUpFileName = "calllog_backup.csv";
        //联系人备份文件名
        public static string ContactBackupFileName = "contact_backup.vcf";
        public static string SmsBackupFileName = "sms_backup.csv";
        public static string AppListFileName = "appinfo_bak.csv";//第三方应用列表


        //第三方应用列表记录文件
        public static string AppList = BackUpDir + "/" + AppListFileName;
        //通话记录备份文件
        public static string CalllogBackup = BackUpDir + "/" + CalllogBackUpFileName;
        //联系人备份文件
        public static string ContactBackup = BackUpDir + "/" + ContactBackupFileName;
        /// <summary>
        /// Computed once from BackUpDir, which reads Constant.SdCard at that moment; changing
        /// SdCard later does not move these backup files, though BackUpDir itself follows it.
        /// </summary>
        public static string SmsBackup = BackUpDir + "/" + SmsBackupFileName;
        public static string AppBackup = BackUpDir + "/" + "app";
        /// <summary>
        /// 交互命令
        /// </summary>
        public static Dictionary<string, ClientInterExtras> InterExtras
        {
            get
            {
                // Builds the table once, so later reads return the same dictionary and any changes
                // callers make to it persist. Its keys are the same strings as the constants in
                // ClientInterExtras: InterExtras[ClientInterExtras.BACKUP_SMS_KEY] gives the pair
                // whose Key is "back_up_sms" and whose Value is "bsms".
                if (_interExtras == null)
                {
                    _interExtras = new Dictionary<string, ClientInterExtras>();
                    //备份短信
                    _interExtras.Add("BACKUP_SMS_KEY", new ClientInterExtras("back_up_sms", "bsms"));
                    //还原短信
                    _interExtras.Add("RESTORE_SMS_KEY", new ClientInterExtras("restore_sms", "rsms"));
                    //备份联系人
                    _interExtras.Add("BACKUP_CONTACT_KEY", new ClientInterExtras("back_up_contact", "bcontact"));
                    //还原联系人
                    _interExtras.Add("RESTORE_CONTACT_KEY", new ClientInterExtras("restore_contact", "rcontact"));
                    //备份通话记录
                    _interExtras.Add("BACKUP_CALLLOG_KEY", new ClientInterExtras("back_up_calllog", "bcalllog"));
                    //还原通话记录
                    _interExtras.Add("RESTORE_CALLLOG_KEY", new ClientInterExtras("restore_calllog", "rcalllog"));
                    //备份的统计个数
                    _interExtras.Add("BACKUP_COUNT_KEY", new ClientInterExtras("back_up_count", "bcount"));
                    //备份所有
                    _interExtras.Add("BACKUP_ALL_KEY", new ClientInterExtras("back_up_all", "ball"));
                    //还原所有
                    _interExtras.Add("RESTORE_ALL_KEY", new ClientInterExtras("restore_all", "rall"));

                }
                return _interExtras;
            }
        }
        /// <summary>
        /// Fixed at initialization, like the other backup paths built from BackUpDir.
        /// </summary>
        public static string CountNum = BackUpDir + "/countnumber.csv";
    }
    /// <summary>
    /// Client交互参数
    /// </summary>
    public class ClientInterExtras
    {
        /// <summary>
        /// Lookup keys for ClientApk.InterExtras; they name table entries, unlike the Key property,
        /// which holds the command word.
        /// </summary>
        public const string BACKUP_SMS_KEY = "BACKUP_SMS_KEY";
        public const string RESTORE_SMS_KEY = "RESTORE_SMS_KEY";
        public const string BACKUP_CONTACT_KEY = "BACKUP_CONTACT_KEY";
        public const string RESTORE_CONTACT_KEY = "RESTORE_CONTACT_KEY";
        public const string BACKUP_CALLLOG_KEY = "BACKUP_CALLLOG_KEY";
        public const string RESTORE_CALLLOG_KEY = "RESTORE_CALLLOG_KEY";
        public const string BACKUP_COUNT_KEY = "BACKUP_COUNT_KEY";
        public const string BACKUP_ALL_KEY = "BACKUP_ALL_KEY";
        public const string RESTORE_ALL_KEY = "RESTORE_ALL_KEY";

        string _key;
        string _value;

        public ClientInterExtras(string key, string value)
        {
            Key = key;
            Value = value;
        }
        /// <summary>
        /// 交互参数KEY
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// 交互参数值
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
    /// <summary>
    /// 标记关键值
    /// </summary>
    public class AndroidKeyCode
    {

        /// <summary>
        /// Android KeyEvent codes kept as strings instead of integers.
        /// </summary>
        public const string KEYCODE_SOFT_LEFT = "1";
        public const string KEYCODE_SOFT_RIGHT = "2";
        public const string KEYCODE_HOME = "3";
        public const string KEYCODE_BACK = "4";
        public const string KEYCODE_CALL = "5";
        public const string KEYCODE_ENDCALL = "6";
    }
    public class SystemInfo
    {
        /// <summary>
        /// 生成机械码
        /// </summary>
        /// <returns></returns>
        public static string GuidByPc
        {
            get
            {
                // Joins CPUID, MACAddress, HardDiskID and BoardModel in that order and passes the
                // result to Security.MD5. A null part adds nothing to the concatenation, so a
                // missing disk serial or MAC still yields a code, but replacing any of these parts
                // changes it. Each read runs all four WMI queries again.
                string code = CPUID + MACAddress + HardDiskID + BoardModel;
                string md5 = Security.MD5(code);

                return md5;

            }
        }
        public static string BoardModel
        {
            get {
                string strBoardModel = string.Empty;
                var searcher = new System.Management.ManagementObjectSearcher("select * from Win32_baseboard");
                // Only the first baseboard row is used; with no rows the result stays empty, and a
                // null Product becomes "" through Tools.ToString.
                foreach (System.Management.ManagementObject share in searcher.Get())
                {
                    strBoardModel = Tools.ToString(share["Product"]);
                    break;
                }
                return strBoardModel;
            }
        }
        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        public static string HardDiskID
        {
            get
            {
                // Any failure, including a row whose SerialNumber is null, returns an empty
                // string.
                try
                {
                    var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                    // Stays null when no rows come back, so the property then returns null instead
                    // of an empty string.
                    string strHardDiskID = null;
                    foreach (System.Management.ManagementObject share in searcher.Get())
                    {
                        strHardDiskID = share["SerialNumber"].ToString().Trim();
                        break;
                    }
                    return strHardDiskID;
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        public static string MACAddress
        {
            get
            {
                string strMac = null;

                var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");

                var moc2 = searcher.Get();

                // Every adapter is checked and the last one with IP enabled wins, so several
                // active adapters yield the address of whichever WMI lists last; with none the
                // result is null.
                foreach (System.Management.ManagementObject mo in moc2)
                {
                    if (mo["IPEnabled"].ToString() == "True")
                        strMac = mo["MacAddress"].ToString();

                }
                return strMac;
            }
        }

        /// <summary>
        /// CPUID
        /// </summary>
        public static string CPUID
        {
            get
            {
                //获取CPU序列号代码
                var cimobject1 = new System.Management.ManagementClass("win32_processor");
                var moc1 = cimobject1.GetInstances();
                var strCpuID = string.Empty;

                foreach (System.Management.ManagementObject mo in moc1)
                {
                    // Appends every processor's ID, so two processors give two IDs joined with
                    // nothing between them; a null ID adds nothing.
                    strCpuID += Tools.ToString(mo["processorid"]);
                }
                return strCpuID;
            }
        }

        public static string GetOsname
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                PlatformID pid = os.Platform;

                int major = os.Version.Major;
                int minor = os.Version.Minor;

                // Maps NT 5.1 to WindowsXp, 5.2 to Windows2003, 6.0 to WindowsVista, 6.1 to
                // Windows7 and 6.2 to Windows8; any other version, or a platform other than
                // Win32NT, falls through to WindowsXp.
                if (pid == PlatformID.Win32NT)
                {
                    if (major == 5)
                    {
                        if (minor == 2) return OsNameList.Windows2003;
                        if (minor == 1) return OsNameList.WindowsXp;
                    }
                    if (major == 6)
                    {
                        if (minor == 0) return OsNameList.WindowsVista;
                        if (minor == 1) return OsNameList.Windows7;
                        if (minor == 0 || minor == 1 || minor == 2) return OsNameList.Windows8;
                    }
                }
                return OsNameList.WindowsXp;
            }
        }
        /// <summary>
        /// 获取操作系统的位数
        /// </summary>
        public static int GetSystemBit
        {
            get
            {
                // Returns 2 for a 64-bit operating system and 1 otherwise, whatever the bitness of
                // this process; DriverExePath compares the result against 2.
                if (Environment.Is64BitOperatingSystem)
                {
                    return 2;
                }
                return 1;
            }
        }

        public static string SystemWindowPath { get { return Environment.GetFolderPath(Environment.SpecialFolder.Windows); } }
    }

    /// <summary>
    /// Display names returned by SystemInfo.GetOsname.
    /// </summary>
    public class OsNameList
    {
        public const string Windows2003 = "Windows 2003";
        public const string WindowsXp = "Windows xp";
        public const string WindowsVista = "Windows vista";
        public const string Windows7 = "Windows 7";
        public const string Windows8 = "Windows 8";
    }
}
