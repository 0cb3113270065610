using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using DORDETEC.Cmd;
using DORDETEC.Util;

namespace DORDETEC.Tests
{
    /// <summary>
    /// The live phone that stubs/adb.exe makes beside the tests (phone.live), seen from the PC.
    /// </summary>
    static class Phone
    {
        public static string Live { get { return Constant.AppDir + "phone.live"; } }

        /// <summary>
        /// The PC path of a file of the phone.
        /// </summary>
        public static string File(string path)
        {
            return Live + path;
        }

        /// <summary>
        /// A fresh phone from the template, in device mode.
        /// </summary>
        public static void Reset()
        {
            Instance.CreateShellModel().Close();
            Process.Start("rm", "-rf \"" + Live + "\"").WaitForExit();
            Instance.CreateDosModel().WaitDevice();
        }

        /// <summary>
        /// A fresh phone with busybox pushed to Constant.BusyBoxpath and made runnable, as a program does.
        /// </summary>
        public static ShellModel ResetWithBusybox()
        {
            Reset();
            string message;
            Instance.CreateDosModel().Push("/bin/busybox", Constant.BusyBoxpath, out message);
            ShellModel shell = Instance.CreateShellModel();
            shell.Chmod(Constant.BusyBoxpath);
            return shell;
        }

        /// <summary>
        /// The size in KB of the file system that holds the phone's card, as the PC's df gives it.
        /// </summary>
        public static int CardTotal()
        {
            Process df = Process.Start(new ProcessStartInfo("df", "-kP \"" + File("/mnt/sdcard") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            return int.Parse(Regex.Split(df.StandardOutput.ReadToEnd().Split('\n')[1], @"\s+")[1]);
        }

        public static void SetMode(string mode)
        {
            System.IO.File.WriteAllText(File("/.mode"), mode + "\n");
        }
    }
}
