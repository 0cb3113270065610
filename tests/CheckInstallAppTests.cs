/*
 * Tests CheckInstallApp against real registry keys under HKLM's App Paths. Each test writes a Path
 * value for the jelly or iRoot key and reads it back through JellyAppDir or RootAppDir. The
 * finally blocks delete the keys so that later runs start from a clean registry.
 */
using System;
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
            // The false argument makes a missing key no error, so Uninstall can run before
            // anything was installed.
            Registry.LocalMachine.DeleteSubKeyTree(AppPaths + key, false);
        }

        [Fact]
        public void InstalledAppsAreFoundByTheirFolder()
        {
            // A fresh GUID-named folder keeps the test independent of any folder already on the
            // machine.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Install("jelly", dir);
                Install("iRoot", dir);
                bool jelly, root;
                Assert.Equal(dir, new CheckInstallApp().JellyAppDir(out jelly));
                Assert.Equal(dir, new CheckInstallApp().RootAppDir(out root));
                Assert.True(jelly);
                Assert.True(root);
            }
            finally
            {
                Uninstall("jelly");
                Uninstall("iRoot");
                Directory.Delete(dir);
            }
        }

        [Fact]
        public void MissingKeyOrMissingFileIsNotInstalled()
        {
            bool isinstall;
            // The key is removed first, so this part checks the case where no key exists at all.
            Uninstall("jelly");
            Assert.Equal("", new CheckInstallApp().JellyAppDir(out isinstall));
            Assert.False(isinstall);

            try
            {
                // Here the key exists but points into a folder that doesn't exist. This shows that
                // the file system is checked as well as the registry, and the result is the same
                // empty directory and false flag.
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
