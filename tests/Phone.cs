using System.Diagnostics;
using System.IO;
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

        public static void SetMode(string mode)
        {
            System.IO.File.WriteAllText(File("/.mode"), mode + "\n");
        }
    }
}
