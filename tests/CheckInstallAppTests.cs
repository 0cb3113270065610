using System.IO;
using DORDETEC.Util;
using Microsoft.Win32;
using Xunit;

namespace DORDETEC.Tests
{
    public class CheckInstallAppTests
    {
        const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

        static void Install(string key, string path)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(AppPaths + key))
            {
                k.SetValue("Path", path);
            }
        }

        static void Uninstall(string key)
        {
            Registry.LocalMachine.DeleteSubKeyTree(AppPaths + key, false);
        }

        [Fact]
        public void InstalledAppsAreFoundByTheirPath()
        {
            string exe = Path.GetTempFileName();
            try
            {
                Install("jelly", exe);
                Install("iRoot", exe);
                bool jelly, root;
                Assert.Equal(exe, new CheckInstallApp().JellyAppDir(out jelly));
                Assert.Equal(exe, new CheckInstallApp().RootAppDir(out root));
                Assert.True(jelly);
                Assert.True(root);
            }
            finally
            {
                Uninstall("jelly");
                Uninstall("iRoot");
                File.Delete(exe);
            }
        }

        [Fact]
        public void MissingKeyOrMissingFileIsNotInstalled()
        {
            bool isinstall;
            Uninstall("jelly");
            Assert.Equal("", new CheckInstallApp().JellyAppDir(out isinstall));
            Assert.False(isinstall);

            try
            {
                Install("jelly", Path.Combine(Path.GetTempPath(), "no-such-dir", "JellyFlash.exe"));
                Assert.Equal("", new CheckInstallApp().JellyAppDir(out isinstall));
                Assert.False(isinstall);
            }
            finally
            {
                Uninstall("jelly");
            }
        }
    }
}
