/*
 * Finds the install folders of two companion programs in the Windows App Paths registry area. Both
 * methods walk the same key chain down from HKLM and read the Path value under a key name taken
 * from UseUpdating. They return that folder only if it exists on disk, and report the result
 * through the out flag. No state is shared, so each call reads the registry again.
 */
using Microsoft.Win32;
using System.IO;

namespace DORDETEC.Util
{
    /// <summary>
    /// Has no fields, so its two methods can be called on any instance, in any order.
    /// </summary>
    public class CheckInstallApp
    {
        /// <summary>
        /// 检查程序的APP目录
        /// </summary>
        /// <returns></returns>
        public string JellyAppDir(out bool isinstall)
        {
            // Reads the Path value under HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\App
            // Paths\<JellyApp_Key>. Any registry failure is swallowed and treated as not
            // installed.
            isinstall = false;

            string appdir = string.Empty;

            try
            {
                // Each parent is closed right after its child is opened; the child keeps its own
                // handle.
                RegistryKey hlm = Registry.LocalMachine;
                // OpenSubKey gives null for a missing key, and the next call on that null throws;
                // the catch below turns any break in the chain into not installed.
                RegistryKey software = hlm.OpenSubKey("SOFTWARE");
                hlm.Close();
                RegistryKey microsoft = software.OpenSubKey("Microsoft");
                software.Close();
                RegistryKey windows = microsoft.OpenSubKey("Windows");
                microsoft.Close();
                RegistryKey currentversion = windows.OpenSubKey("CurrentVersion");
                windows.Close();

                RegistryKey apppaths = currentversion.OpenSubKey("App Paths");
                currentversion.Close();
                // The subkey name here is "jelly".
                RegistryKey path = apppaths.OpenSubKey(UseUpdating.JellyApp_Key);
                apppaths.Close();
                if (path != null)
                {
                    // A missing Path value falls back to "", and Tools.ToString maps a null value
                    // to "", so appdir is never null here.
                    appdir = Tools.ToString(path.GetValue("Path", ""), "");
                }
                // When the subkey is absent, path is null and this call throws; the catch then
                // leaves appdir empty.
                path.Close();
            }
            catch
            {
                isinstall = false;
                appdir = string.Empty;
            }

            // isinstall is true only when Path is non-empty and names an existing folder;
            // otherwise an empty string is returned.
            if (!string.IsNullOrEmpty(appdir) && Directory.Exists(appdir))
            {
                isinstall = true;
            }
            else
            {
                // Clearing appdir means a non-empty path is returned only together with isinstall
                // set to true.
                appdir = "";
            }
            return appdir;
        }

        /// <summary>
        /// 检查程序的APP目录
        /// </summary>
        /// <returns></returns>
        public string RootAppDir(out bool isinstall)
        {
            // Same lookup as JellyAppDir, but under IROOT_JellyApp_Key.
            isinstall = false;

            string appdir = string.Empty;

            try
            {
                RegistryKey hlm = Registry.LocalMachine;
                RegistryKey software = hlm.OpenSubKey("SOFTWARE");
                hlm.Close();
                RegistryKey microsoft = software.OpenSubKey("Microsoft");
                software.Close();
                RegistryKey windows = microsoft.OpenSubKey("Windows");
                microsoft.Close();
                RegistryKey currentversion = windows.OpenSubKey("CurrentVersion");
                windows.Close();

                RegistryKey apppaths = currentversion.OpenSubKey("App Paths");
                currentversion.Close();
                // The subkey name here is "iRoot", so this finds a different program's folder than
                // JellyAppDir.
                RegistryKey path = apppaths.OpenSubKey(UseUpdating.IROOT_JellyApp_Key);
                apppaths.Close();
                if (path != null)
                {
                    appdir = Tools.ToString(path.GetValue("Path", ""), "");
                }
                path.Close();
            }
            catch
            {
                isinstall = false;
                appdir = string.Empty;
            }

            if (!string.IsNullOrEmpty(appdir) && Directory.Exists(appdir))
            {
                isinstall = true;
            }
            else
            {
                appdir = "";
            }
            return appdir;
        }
        
    }
}
